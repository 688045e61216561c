/*
 * Exposes inventory receipt save, delete and search as authorized POST actions that read a JSON
 * body. Each action runs its checks in a fixed order and returns a BadRequest wrapping
 * ApiResponse.FailResponse at the first failure, so the client learns of one problem per call.
 * Only after every check passes does it call the injected IInventoryReceiptService. It then maps a
 * positive int or a non-empty list to Ok with SuccessResponse, and anything else to BadRequest.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Torleza.Modules.INV.Services.InventoryReceipt;
using Torleza.Modules.Shared.Models;

namespace Torleza.Modules.INV.Controllers;

[ApiController]
[Route("api/v1/[controller]/[action]")]
public class InventoryReceiptController : ControllerBase
{
    /// <summary>
    /// Set once by the constructor and shared by all three actions; the controller holds no other
    /// state.
    /// </summary>
    private readonly IInventoryReceiptService _inventoryReceiptService;

    public InventoryReceiptController(
        IInventoryReceiptService inventoryReceiptService)
    {
        _inventoryReceiptService = inventoryReceiptService;
    }

    [HttpPost]
    [Authorize]
    public async Task<IActionResult> Save(
        [FromBody] DTOs.InventoryReceipt.CreateInventoryReceiptRequest request)
    {
        // A null row list is rejected here, but an empty list passes: the row loop then runs zero
        // times and the receipt reaches the service with no rows. The 404 is only the code
        // argument given to FailResponse, while the HTTP status comes from BadRequest.
        if (request == null || request.Receipt == null ||
            request.Receipt.InventoryReceiptItem == null)
        {
            return BadRequest(
                ApiResponse<object>.FailResponse(404,
                "اطلاعات رسید انبار یا سطرهای آن وارد نشده است")
            );
        }

        // Type, PurchaseType and StockRef must each be present and at least 1, checked in this
        // order, so a body missing all three is reported only for Type.
        if (!request.Receipt.Type.HasValue ||
            request.Receipt.Type.Value <= 0)
        {
            return BadRequest(
                ApiResponse<object>.FailResponse(500,
                "Type را وارد کنید")
            );
        }

        if (!request.Receipt.PurchaseType.HasValue ||
            request.Receipt.PurchaseType.Value <= 0)
        {
            return BadRequest(
                ApiResponse<object>.FailResponse(500,
                "PurchaseType را وارد کنید")
            );
        }

        if (!request.Receipt.StockRef.HasValue ||
            request.Receipt.StockRef.Value <= 0)
        {
            return BadRequest(
                ApiResponse<object>.FailResponse(500,
                "StockRef را وارد کنید")
            );
        }

        // Rows are checked in list order and the first bad row ends the request; the message
        // counts from 1, so index 0 is reported as row 1.
        for (int i = 0; i < request.Receipt.InventoryReceiptItem.Count; i ++)
        {
            DataModels.InventoryReceipt.DataModelsCreateInventoryReceiptItem item =
                request.Receipt.InventoryReceiptItem[i];

            if (!item.ItemRef.HasValue ||
                item.ItemRef.Value <= 0)
            {
                return BadRequest(
                    ApiResponse<object>.FailResponse(500,
                    $"ItemRef سطر {i + 1} را وارد کنید")
                );
            }

            // Quantity is only checked for presence, so zero or negative quantities reach the
            // service.
            if (!item.Quantity.HasValue)
            {
                return BadRequest(
                    ApiResponse<object>.FailResponse(500,
                    $"Quantity سطر {i + 1} را وارد کنید")
                );
            }
        }

        // The same row list goes in both inside Receipt and as its own argument. A positive result
        // is returned to the client as the new ID, and zero or less is reported as not saved.
        int response = await
            _inventoryReceiptService.CreateInventoryReceiptAsync(
                request.Receipt,
                request.Receipt.InventoryReceiptItem);

        if (response > 0)
        {
            return Ok(
                ApiResponse<object>.SuccessResponse(
                    new { ID = response },
                    "عملیات با موفقیت انجام شد")
            );
        }

        return BadRequest(
            ApiResponse<object>.FailResponse(500,
            "رسید انبار ثبت نشد")
        );
    }

    [HttpPost]
    [Authorize]
    public async Task<IActionResult> Delete(
        [FromBody] DTOs.InventoryReceipt.DeleteInventoryReceiptRequest request)
    {
        if (request == null || request.Receipt == null)
        {
            return BadRequest(
                ApiResponse<object>.FailResponse(404,
                "اطلاعات رسید انبار وارد نشده است")
            );
        }

        // The request fails only when neither InventoryReceiptID nor Number is positive; for
        // example, a null ID with Number 7 passes.
        if (
            (!request.Receipt.InventoryReceiptID.HasValue ||
            request.Receipt.InventoryReceiptID.Value <= 0)
            &&
            (!request.Receipt.Number.HasValue ||
            request.Receipt.Number.Value <= 0)
        )
        {
            return BadRequest(
                ApiResponse<object>.FailResponse(500,
                "شناسه یا شماره رسید انبار را وارد کنید")
            );
        }

        int response = await
            _inventoryReceiptService.DeleteInventoryReceiptAsync(
                request.Receipt);

        if (response > 0)
        {
            return Ok(
                ApiResponse<object>.SuccessResponse(
                    new { ID = response },
                    "عملیات با موفقیت انجام شد")
            );
        }

        return BadRequest(
            ApiResponse<object>.FailResponse(500,
            "رسید انبار حذف نشد")
        );
    }

    [HttpPost]
    [Authorize]
    public async Task<IActionResult> Get(
        [FromBody] DTOs.InventoryReceipt.GetInventoryReceiptRequest request)
    {
        if (request == null)
        {
            return BadRequest(
                ApiResponse<object>.FailResponse(404,
                "اطلاعات جستجو وارد نشده است")
            );
        }

        // Take and Skip are nullable, so presence is checked first. After that, Take must be at
        // least 1 and Skip at least 0, so Take 1 with Skip 0 is the smallest accepted pair.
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

        List<DataModels.InventoryReceipt.DataModelsGetInventoryReceipt>?
            response = await
            _inventoryReceiptService.GetInventoryReceiptAsync(request);

        // A null result and an empty list both end in the same not-found BadRequest rather than an
        // Ok with no rows.
        if (response != null && response.Count > 0)
        {
            return Ok(
                ApiResponse<object>.SuccessResponse(
                    new { InventoryReceipt = response },
                    "عملیات با موفقیت انجام شد")
            );
        }

        return BadRequest(
            ApiResponse<object>.FailResponse(500,
            "رسید انبار یافت نشد")
        );
    }
}
