/*
 * Handles items through authorized POST actions for save, delete and paged search. Each action
 * validates the body in order and stops at the first failing check with a BadRequest carrying
 * ApiResponse.FailResponse. Only then does it call the injected IItemService, mapping a positive
 * int or a non-empty list to Ok and anything else to BadRequest.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Swashbuckle.AspNetCore.Annotations;
using Torleza.Modules.INV.Services.Item;
using Torleza.Modules.Shared.Models;

namespace Torleza.Modules.INV.Controllers;

[ApiController]
[Route("api/v1/[controller]/[action]")]
public class ItemController : ControllerBase
{
    private readonly IItemService _itemService;

    public ItemController(IItemService itemService)
    {
        _itemService = itemService;
    }

    [HttpPost]
    [Authorize]
    public async Task<IActionResult> Save(
        [FromBody] DTOs.Item.CreateItemRequest request)
    {
        if (request == null || request.Item == null)
        {
            return BadRequest(
                ApiResponse<object>.FailResponse(404,
                "اطلاعات کالا وارد نشده است")
            );
        }

        // The pattern accepts only Type 1 or 2; null, 0, negatives and values of 3 or more are
        // rejected.
        if (request.Item.Type is null or < 1 or > 2)
        {
            return BadRequest(
                ApiResponse<object>.FailResponse(500,
                "نوع کالا را وارد کنید")
            );
        }

        // Only these exact values are rejected: null, empty, a single space and "string" in three
        // casings. Other text passes, such as two spaces or "sTring".
        if (request.Item.Code is null or "" or "string" or "String" or "STRING" or " ")
        {
            return BadRequest(
                ApiResponse<object>.FailResponse(500,
                "کد کالا را وارد کنید")
            );
        }

        // Title is checked against the same exact-value list as Code.
        if (request.Item.Title is null or "" or "string" or "String" or "STRING" or " ")
        {
            return BadRequest(
                ApiResponse<object>.FailResponse(500,
                "عنوان کالا را وارد کنید")
            );
        }

        // A positive result is treated as the new item's ID.
        int response = await _itemService.CreateItemAsync(request.Item);

        if (response > 0)
        {
            ApiResponse<object> result = ApiResponse<object>.SuccessResponse(
                    new { ID = response },
                    "عملیات با موفقیت انجام شد");

            return Ok(result);
        }

        return BadRequest(
            ApiResponse<object>.FailResponse(500,
            "کالا ثبت نشد")
        );
    }

    [HttpPost]
    [Authorize]
    public async Task<IActionResult> Delete(
        [FromBody] DTOs.Item.DeleteItemRequest request)
    {
        if (request == null || request.Item == null)
        {
            return BadRequest(
                ApiResponse<object>.FailResponse(404,
                "اطلاعات کالا وارد نشده است")
            );
        }

        // The ID must be present and at least 1 before the service is called.
        if (!request.Item.ItemID.HasValue ||
            request.Item.ItemID.Value <= 0)
        {
            return BadRequest(
                ApiResponse<object>.FailResponse(500,
                "شناسه کالا را وارد کنید")
            );
        }

        int response = await _itemService.DeleteItemAsync(request.Item);

        if (response > 0)
        {
            // The success body echoes the ItemID from the request rather than the service's return
            // value, which is only tested for being positive.
            ApiResponse<object> result = ApiResponse<object>.SuccessResponse(
                    new { ID = request.Item.ItemID },
                    "عملیات با موفقیت انجام شد");

            return Ok(result);
        }

        return BadRequest(
            ApiResponse<object>.FailResponse(500,
            "کالا حذف نشد")
        );
    }

    [HttpPost]
    [Authorize]
    public async Task<IActionResult> Get(
        [FromBody] DTOs.Item.GetItemRequest request)
    {
        if (request == null)
        {
            return BadRequest(
                ApiResponse<object>.FailResponse(404,
                "اطلاعات جستجو وارد نشده است")
            );
        }

        // Both paging values are required; after this, Take must be at least 1 and Skip at least
        // 0.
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

        List<DataModels.Item.DataModelsGetItem>? response =
            await _itemService.GetItemAsync(request);

        // A null or empty list gets the not-found BadRequest rather than an empty Ok.
        if (response != null && response.Count > 0)
        {
            ApiResponse<object> result = ApiResponse<object>.SuccessResponse(
                    new { Item = response },
                    "عملیات با موفقیت انجام شد");

            return Ok(result);
        }

        return BadRequest(
            ApiResponse<object>.FailResponse(500,
            "کالایی یافت نشد")
        );
    }
}
