/*
 * Provides authorized POST endpoints that save, delete and page through purchase invoices, with
 * the same flow as the delivery controller. Each action validates the body in a fixed order and
 * returns a 400 with an ApiResponse failure at the first problem. Otherwise it calls the injected
 * purchase invoice service and turns the result into a 200 success or a 400 failure. Save requires
 * a vendor, a currency, a type and at least one row, and each row needs ItemRef, Quantity, Fee and
 * Price.
 */
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Torleza.Modules.INV.DTOs.InventoryPurchaseInvoice;
using Torleza.Modules.INV.Services.InventoryPurchaseInvoice;
using Torleza.Modules.Shared.Models;

namespace Torleza.Modules.INV.Controllers
{
    /// <summary>
    /// Routes resolve to api/v1/InventoryPurchaseInvoice/{action}, so all three actions, Get
    /// included, are POST calls with JSON bodies.
    /// </summary>
    [ApiController]
    [Route("api/v1/[controller]/[action]")]
    public class InventoryPurchaseInvoiceController : ControllerBase
    {
        private readonly IInventoryPurchaseInvoiceService _inventoryPurchaseInvoiceService;

        public InventoryPurchaseInvoiceController(IInventoryPurchaseInvoiceService inventoryPurchaseInvoiceService)
        {
            _inventoryPurchaseInvoiceService = inventoryPurchaseInvoiceService;
        }

        [HttpPost]
        [Authorize]
        public async Task<IActionResult> Save([FromBody] CreateInventoryPurchaseInvoiceRequest request)
        {
            // A missing body, header or row list, or an empty row list, all fail this first check,
            // so a header without rows cannot be saved.
            if (request == null || 
                request.InventoryPurchaseInvoice == null || 
                request.InventoryPurchaseInvoice.InventoryPurchaseInvoiceItem == null ||
                request.InventoryPurchaseInvoice.InventoryPurchaseInvoiceItem.Count == 0)
            {
                return BadRequest(
                    ApiResponse<object>.FailResponse(404, "اطلاعات فاکتور خرید یا سطرهای آن وارد نشده است")
                );
            }

            // Each header reference is tested for null before <= 0 because a lifted comparison
            // with null is false. VendorDLRef 0 or -1 fails here, and only a positive value lets
            // CurrencyRef be checked next.
            if (request.InventoryPurchaseInvoice.VendorDLRef == null || request.InventoryPurchaseInvoice.VendorDLRef <= 0)
            {
                return BadRequest(
                    ApiResponse<object>.FailResponse(500, "VendorDLRef را وارد کنید")
                );
            }

            if (request.InventoryPurchaseInvoice.CurrencyRef == null || request.InventoryPurchaseInvoice.CurrencyRef <= 0)
            {
                return BadRequest(
                    ApiResponse<object>.FailResponse(500, "CurrencyRef را وارد کنید")
                );
            }

            if (request.InventoryPurchaseInvoice.Type == null || request.InventoryPurchaseInvoice.Type <= 0)
            {
                return BadRequest(
                    ApiResponse<object>.FailResponse(500, "Type را وارد کنید")
                );
            }

            // Rows are checked field by field in the order ItemRef, Quantity, Fee, Price, and the
            // first gap ends the request. A row missing both Fee and Price is reported only for
            // Fee, with its 1-based row number.
            for (var i = 0; i < request.InventoryPurchaseInvoice.InventoryPurchaseInvoiceItem.Count; i++)
            {
                var item = request.InventoryPurchaseInvoice.InventoryPurchaseInvoiceItem[i];

                if (item.ItemRef == null || item.ItemRef <= 0)
                {
                    return BadRequest(
                        ApiResponse<object>.FailResponse(500, $"ItemRef سطر {i + 1} را وارد کنید")
                    );
                }

                if (item.Quantity == null)
                {
                    return BadRequest(
                        ApiResponse<object>.FailResponse(500, $"Quantity سطر {i + 1} را وارد کنید")
                    );
                }

                // Fee and Price only have to be present; their values, including zero or
                // negatives, are not compared with each other or with Quantity here.
                if (item.Fee == null)
                {
                    return BadRequest(
                        ApiResponse<object>.FailResponse(500, $"Fee سطر {i + 1} را وارد کنید")
                    );
                }

                if (item.Price == null)
                {
                    return BadRequest(
                        ApiResponse<object>.FailResponse(500, $"Price سطر {i + 1} را وارد کنید")
                    );
                }
            }

            // The header and its row list go to the service as separate arguments; only a positive
            // return counts as success and is echoed as InventoryPurchaseInvoiceID.
            var result = await _inventoryPurchaseInvoiceService.CreateInventoryPurchaseInvoiceAsync(
                request.InventoryPurchaseInvoice,
                request.InventoryPurchaseInvoice.InventoryPurchaseInvoiceItem
            );

            if (result > 0)
            {
                var response = ApiResponse<object>.SuccessResponse(
                    new { InventoryPurchaseInvoiceID = result },
                    "عملیات با موفقیت انجام شد"
                );
                return Ok(response);
            }

            return BadRequest(
                ApiResponse<object>.FailResponse(500, "فاکتور خرید ثبت نشد")
            );
        }

        [HttpPost]
        [Authorize]
        public async Task<IActionResult> Delete([FromBody] DeleteInventoryPurchaseInvoiceRequest request)
        {
            // Deletion reads the PurchaseInvoice property of its request, unlike the
            // InventoryPurchaseInvoice property that Save reads.
            if (request == null || request.PurchaseInvoice == null)
            {
                return BadRequest(
                    ApiResponse<object>.FailResponse(404, "اطلاعات فاکتور خرید وارد نشده است")
                );
            }

            // At least one identifier must be positive: ID null with Number 7 passes, ID 12 with
            // Number 0 passes, and both missing or non-positive fail.
            if ((request.PurchaseInvoice.InventoryPurchaseInvoiceID == null || request.PurchaseInvoice.InventoryPurchaseInvoiceID <= 0) &&
                (request.PurchaseInvoice.Number == null || request.PurchaseInvoice.Number <= 0))
            {
                return BadRequest(
                    ApiResponse<object>.FailResponse(500, "شناسه یا شماره فاکتور خرید را وارد کنید")
                );
            }

            var result = await _inventoryPurchaseInvoiceService.DeleteInventoryPurchaseInvoiceAsync(request.PurchaseInvoice);

            // Whatever positive value the service returns is sent back under
            // InventoryPurchaseInvoiceID; zero or below becomes a 400 failure.
            if (result > 0)
            {
                var response = ApiResponse<object>.SuccessResponse(
                    new { InventoryPurchaseInvoiceID = result },
                    "عملیات با موفقیت انجام شد"
                );
                return Ok(response);
            }

            return BadRequest(
                ApiResponse<object>.FailResponse(500, "فاکتور خرید حذف نشد")
            );
        }

        [HttpPost]
        [Authorize]
        public async Task<IActionResult> Get([FromBody] GetInventoryPurchaseInvoiceRequest request)
        {
            if (request == null)
            {
                return BadRequest(
                    ApiResponse<object>.FailResponse(404, "اطلاعات جستجو وارد نشده است")
                );
            }

            // Take and Skip must both be present, then Take must be at least 1 and Skip at least
            // 0; null is caught first because null <= 0 evaluates to false.
            if (request.Take == null || request.Skip == null)
            {
                return BadRequest(
                    ApiResponse<object>.FailResponse(500, "مقادیر Take و Skip را وارد کنید")
                );
            }

            if (request.Take <= 0)
            {
                return BadRequest(
                    ApiResponse<object>.FailResponse(500, "مقدار Take باید بزرگتر از صفر باشد")
                );
            }

            if (request.Skip < 0)
            {
                return BadRequest(
                    ApiResponse<object>.FailResponse(500, "مقدار Skip نمی‌تواند منفی باشد")
                );
            }

            var result = await _inventoryPurchaseInvoiceService.GetInventoryPurchaseInvoiceAsync(request);

            // A null or empty list is answered with a 400 failure rather than an empty 200
            // success.
            if (result != null && result.Count > 0)
            {
                var response = ApiResponse<object>.SuccessResponse(
                    new { InventoryPurchaseInvoice = result },
                    "عملیات با موفقیت انجام شد"
                );
                return Ok(response);
            }

            return BadRequest(
                ApiResponse<object>.FailResponse(500, "فاکتور خرید یافت نشد")
            );
        }
    }
}
