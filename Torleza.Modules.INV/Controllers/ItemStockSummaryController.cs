/*
 * Manages item stock summary records keyed by StockRef, ItemRef, UnitRef and FiscalYearRef and
 * carrying input and output quantities, through authorized POST actions. Save and Delete are
 * hidden from the Swagger document by SwaggerIgnore but stay routed, while Get is documented. Each
 * action validates in a fixed order and returns a BadRequest at the first failure. It then calls
 * the injected IItemStockSummaryService, turning a positive int or a non-empty list into Ok and
 * anything else into BadRequest.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Swashbuckle.AspNetCore.Annotations;
using Torleza.Modules.INV.Services.ItemStockSummary;
using Torleza.Modules.Shared.Models;

namespace Torleza.Modules.INV.Controllers;

[ApiController]
[Route("api/v1/[controller]/[action]")]
public class ItemStockSummaryController : ControllerBase
{
    /// <summary>
    /// Set once in the constructor and used by every action.
    /// </summary>
    private readonly IItemStockSummaryService _itemStockSummaryService;

    public ItemStockSummaryController(
        IItemStockSummaryService itemStockSummaryService)
    {
        _itemStockSummaryService = itemStockSummaryService;
    }

    [SwaggerIgnore]
    [HttpPost]
    [Authorize]
    public async Task<IActionResult> Save(
        [FromBody] DTOs.ItemStockSummary.CreateItemStockSummaryRequest request)
    {
        if (request == null || request.ItemStockSummary == null)
        {
            return BadRequest(
                ApiResponse<object>.FailResponse(404,
                "اطلاعات موجودی کالا وارد نشده است")
            );
        }

        // The four references are checked in this order: StockRef, ItemRef, UnitRef,
        // FiscalYearRef. Each must be at least 1, and only the first failing one is reported.
        if (!request.ItemStockSummary.StockRef.HasValue ||
            request.ItemStockSummary.StockRef.Value <= 0)
        {
            return BadRequest(
                ApiResponse<object>.FailResponse(500,
                "StockRef را وارد کنید")
            );
        }

        if (!request.ItemStockSummary.ItemRef.HasValue ||
            request.ItemStockSummary.ItemRef.Value <= 0)
        {
            return BadRequest(
                ApiResponse<object>.FailResponse(500,
                "ItemRef را وارد کنید")
            );
        }

        if (!request.ItemStockSummary.UnitRef.HasValue ||
            request.ItemStockSummary.UnitRef.Value <= 0)
        {
            return BadRequest(
                ApiResponse<object>.FailResponse(500,
                "UnitRef را وارد کنید")
            );
        }

        if (!request.ItemStockSummary.FiscalYearRef.HasValue ||
            request.ItemStockSummary.FiscalYearRef.Value <= 0)
        {
            return BadRequest(
                ApiResponse<object>.FailResponse(500,
                "FiscalYearRef را وارد کنید")
            );
        }

        // Both quantities only need to be present, so zero or negative values are accepted and
        // passed on unchanged.
        if (!request.ItemStockSummary.InputQuantity.HasValue)
        {
            return BadRequest(
                ApiResponse<object>.FailResponse(500,
                "InputQuantity را وارد کنید")
            );
        }

        if (!request.ItemStockSummary.OutputQuantity.HasValue)
        {
            return BadRequest(
                ApiResponse<object>.FailResponse(500,
                "OutputQuantity را وارد کنید")
            );
        }

        // A positive result becomes the ID in the success body, and zero or less is reported as
        // not saved.
        int response = await
            _itemStockSummaryService.CreateItemStockSummaryAsync(
                request.ItemStockSummary);

        if (response > 0)
        {
            ApiResponse<object> result = ApiResponse<object>.SuccessResponse(
                    new { ID = response },
                    "عملیات با موفقیت انجام شد");

            return Ok(result);
        }

        return BadRequest(
            ApiResponse<object>.FailResponse(500,
            "اطلاعات موجودی کالا ثبت نشد")
        );
    }

    [SwaggerIgnore]
    [HttpPost]
    [Authorize]
    public async Task<IActionResult> Delete(
        [FromBody] DTOs.ItemStockSummary.DeleteItemStockSummaryRequest request)
    {
        if (request == null || request.ItemStockSummary == null)
        {
            return BadRequest(
                ApiResponse<object>.FailResponse(404,
                "اطلاعات موجودی کالا وارد نشده است")
            );
        }

        // A missing or non-positive ItemStockSummaryID is rejected before the service is called.
        if (!request.ItemStockSummary.ItemStockSummaryID.HasValue ||
            request.ItemStockSummary.ItemStockSummaryID.Value <= 0)
        {
            return BadRequest(
                ApiResponse<object>.FailResponse(500,
                "شناسه موجودی کالا را وارد کنید")
            );
        }

        int response = await
            _itemStockSummaryService.DeleteItemStockSummaryAsync(
                request.ItemStockSummary);

        if (response > 0)
        {
            // Echoes the ItemStockSummaryID from the request, not the service's return value,
            // which is only tested for being positive.
            ApiResponse<object> result = ApiResponse<object>.SuccessResponse(
                    new { ID = request.ItemStockSummary.ItemStockSummaryID },
                    "عملیات با موفقیت انجام شد");

            return Ok(result);
        }

        return BadRequest(
            ApiResponse<object>.FailResponse(500,
            "اطلاعات موجودی کالا حذف نشد")
        );
    }

    [HttpPost]
    [Authorize]
    public async Task<IActionResult> Get(
        [FromBody] DTOs.ItemStockSummary.GetItemStockSummaryRequest request)
    {
        if (request == null)
        {
            return BadRequest(
                ApiResponse<object>.FailResponse(404,
                "اطلاعات جستجو وارد نشده است")
            );
        }

        // Paging values are required, and the checks that follow assume they are non-null.
        if (request.Take == null || request.Skip == null)
        {
            return BadRequest(
                ApiResponse<object>.FailResponse(500,
                "مقادیر Take و Skip را وارد کنید")
            );
        }

        if (request.Take <= 0)
        {
            return BadRequest(
                ApiResponse<object>.FailResponse(500,
                "مقدار Take باید بزرگتر از صفر باشد")
            );
        }

        // Skip 0 is allowed, while Take 0 was already rejected above.
        if (request.Skip < 0)
        {
            return BadRequest(
                ApiResponse<object>.FailResponse(500,
                "مقدار Skip نمی‌تواند منفی باشد")
            );
        }

        List<DataModels.ItemStockSummary.DataModelsGetItemStockSummary>? response =
            await _itemStockSummaryService.GetItemStockSummaryAsync(request);

        // A null or empty list yields the not-found BadRequest rather than an empty Ok.
        if (response != null && response.Count > 0)
        {
            ApiResponse<object> result = ApiResponse<object>.SuccessResponse(
                    new { ItemStockSummary = response },
                    "عملیات با موفقیت انجام شد");

            return Ok(result);
        }

        return BadRequest(
            ApiResponse<object>.FailResponse(500,
            "اطلاعات موجودی کالا یافت نشد")
        );
    }
}
