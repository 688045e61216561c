/*
 * Offers save, delete and paged search of item-stock records as authorized POST actions. Save and
 * Delete carry SwaggerIgnore, which leaves them out of the generated Swagger document but keeps
 * them routed and behind Authorize, while Get stays documented. Each action checks its body in
 * order and returns a BadRequest at the first failure. It then calls IItemStockService, mapping a
 * positive int or a non-empty list to Ok.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Swashbuckle.AspNetCore.Annotations;
using Torleza.Modules.INV.Services.ItemStock;
using Torleza.Modules.Shared.Models;

namespace Torleza.Modules.INV.Controllers;

[ApiController]
[Route("api/v1/[controller]/[action]")]
public class ItemStockController : ControllerBase
{
    private readonly IItemStockService _itemStockService;

    public ItemStockController(IItemStockService itemStockService)
    {
        _itemStockService = itemStockService;
    }

    [SwaggerIgnore]
    [HttpPost]
    [Authorize]
    public async Task<IActionResult> Save(
        [FromBody] DTOs.ItemStock.CreateItemStockRequest request)
    {
        if (request == null || request.ItemStock == null)
        {
            return BadRequest(
                ApiResponse<object>.FailResponse(404,
                "اطلاعات ItemStock وارد نشده است")
            );
        }

        // A record needs both a positive ItemRef and a positive StockRef, and ItemRef is checked
        // first.
        if (!request.ItemStock.ItemRef.HasValue ||
            request.ItemStock.ItemRef.Value <= 0)
        {
            return BadRequest(
                ApiResponse<object>.FailResponse(500,
                "ItemRef را وارد کنید")
            );
        }

        if (!request.ItemStock.StockRef.HasValue ||
            request.ItemStock.StockRef.Value <= 0)
        {
            return BadRequest(
                ApiResponse<object>.FailResponse(500,
                "StockRef را وارد کنید")
            );
        }

        // A missing, zero or negative Version is not an error. It is written as 1 onto the request
        // object itself before that object is passed to the service, so Version -3 reaches the
        // service as 1.
        if (!request.ItemStock.Version.HasValue ||
            request.ItemStock.Version.Value <= 0)
        {
            request.ItemStock.Version = 1;
        }

        // A positive result is reported as the new record's ID.
        int response = await
            _itemStockService.CreateItemStockAsync(request.ItemStock);

        if (response > 0)
        {
            ApiResponse<object> result = ApiResponse<object>.SuccessResponse(
                    new { ID = response },
                    "عملیات با موفقیت انجام شد");

            return Ok(result);
        }

        return BadRequest(
            ApiResponse<object>.FailResponse(500,
            "اطلاعات ItemStock ثبت نشد")
        );
    }

    [SwaggerIgnore]
    [HttpPost]
    [Authorize]
    public async Task<IActionResult> Delete(
        [FromBody] DTOs.ItemStock.DeleteItemStockRequest request)
    {
        if (request == null || request.ItemStock == null)
        {
            return BadRequest(
                ApiResponse<object>.FailResponse(404,
                "اطلاعات ItemStock وارد نشده است")
            );
        }

        // The ID must be present and at least 1, or the service is never called.
        if (!request.ItemStock.ItemStockID.HasValue ||
            request.ItemStock.ItemStockID.Value <= 0)
        {
            return BadRequest(
                ApiResponse<object>.FailResponse(500,
                "ItemStockID را وارد کنید")
            );
        }

        int response = await
            _itemStockService.DeleteItemStockAsync(request.ItemStock);

        if (response > 0)
        {
            // Here the success body carries the service's return value as ID, not the ItemStockID
            // that was sent, unlike Delete in ItemController.
            ApiResponse<object> result = ApiResponse<object>.SuccessResponse(
                    new { ID = response },
                    "عملیات با موفقیت انجام شد");

            return Ok(result);
        }

        return BadRequest(
            ApiResponse<object>.FailResponse(500,
            "اطلاعات ItemStock حذف نشد")
        );
    }

    [HttpPost]
    [Authorize]
    public async Task<IActionResult> Get(
        [FromBody] DTOs.ItemStock.GetItemStockRequest request)
    {
        if (request == null)
        {
            return BadRequest(
                ApiResponse<object>.FailResponse(404,
                "اطلاعات جستجو وارد نشده است")
            );
        }

        // Take and Skip are required. Take must then be at least 1 and Skip may be 0 or more.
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

        if (request.Skip < 0)
        {
            return BadRequest(
                ApiResponse<object>.FailResponse(500,
                "مقدار Skip نمی‌تواند منفی باشد")
            );
        }

        List<DataModels.ItemStock.DataModelsGetItemStock>? response =
            await _itemStockService.GetItemStockAsync(request);

        // Null and empty results both fall through to the not-found BadRequest.
        if (response != null && response.Count > 0)
        {
            ApiResponse<object> result = ApiResponse<object>.SuccessResponse(
                    new { ItemStock = response },
                    "عملیات با موفقیت انجام شد");

            return Ok(result);
        }

        return BadRequest(
            ApiResponse<object>.FailResponse(500,
            "اطلاعات ItemStock یافت نشد")
        );
    }
}
