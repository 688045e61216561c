/*
 * Exposes authorized POST endpoints that save, delete and page through inventory deliveries. Each
 * action follows the same path: it checks the body in a fixed order, answers the first problem
 * with a 400 and an ApiResponse failure, and otherwise calls the injected delivery service. The
 * service result then becomes either a 200 success or a 400 failure. The controller keeps no state
 * beyond the service reference, so the actions do not depend on call order.
 */
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Torleza.Modules.INV.DTOs.InventoryDelivery;
using Torleza.Modules.INV.Services.InventoryDelivery;
using Torleza.Modules.Shared.Models;

namespace Torleza.Modules.INV.Controllers
{
    [ApiController]
    [Route("api/v1/[controller]/[action]")]
    public class InventoryDeliveryController : ControllerBase
    {
        private readonly IInventoryDeliveryService _inventoryDeliveryService;

        public InventoryDeliveryController(IInventoryDeliveryService inventoryDeliveryService)
        {
            _inventoryDeliveryService = inventoryDeliveryService;
        }

        /// <summary>
        /// Checks run in order and the first one that fails returns, so a client sees one error at
        /// a time; the service is called only after the header and every row pass.
        /// </summary>
        [HttpPost]
        [Authorize]
        public async Task<IActionResult> Save([FromBody] CreateInventoryDeliveryRequest request)
        {
            if (request == null ||
                request.InventoryDelivery == null ||
                request.InventoryDelivery.InventoryDeliveryItem == null ||
                request.InventoryDelivery.InventoryDeliveryItem.Count == 0)
            {
                return BadRequest(
                    ApiResponse<object>.FailResponse(404, "اطلاعات حواله انبار یا سطرهای آن وارد نشده است")
                );
            }

            // The explicit null test is needed because a lifted comparison such as null <= 0 is
            // false in C#, so a missing StockRef would otherwise pass; ReceiverDLRef and Type use
            // the same pattern.
            if (request.InventoryDelivery.StockRef == null || request.InventoryDelivery.StockRef <= 0)
            {
                return BadRequest(
                    ApiResponse<object>.FailResponse(500, "StockRef را وارد کنید")
                );
            }

            if (request.InventoryDelivery.ReceiverDLRef == null || request.InventoryDelivery.ReceiverDLRef <= 0)
            {
                return BadRequest(
                    ApiResponse<object>.FailResponse(500, "ReceiverDLRef را وارد کنید")
                );
            }

            if (request.InventoryDelivery.Type == null || request.InventoryDelivery.Type <= 0)
            {
                return BadRequest(
                    ApiResponse<object>.FailResponse(500, "Type را وارد کنید")
                );
            }

            // Rows are numbered from 1 in messages: if the third row lacks ItemRef, the loop stops
            // at i = 2 and reports row 3.
            for (var i = 0; i < request.InventoryDelivery.InventoryDeliveryItem.Count; i++)
            {
                var item = request.InventoryDelivery.InventoryDeliveryItem[i];

                if (item.ItemRef == null || item.ItemRef <= 0)
                {
                    return BadRequest(
                        ApiResponse<object>.FailResponse(500, $"ItemRef سطر {i + 1} را وارد کنید")
                    );
                }

                // Only a missing Quantity is rejected here; zero or negative quantities reach the
                // service without a check in this controller.
                if (item.Quantity == null)
                {
                    return BadRequest(
                        ApiResponse<object>.FailResponse(500, $"Quantity سطر {i + 1} را وارد کنید")
                    );
                }
            }

            // The header and its own row list are passed as two arguments. A positive return
            // counts as success and is echoed as InventoryDeliveryID, while zero or a negative
            // value becomes a 400.
            var result = await _inventoryDeliveryService.CreateInventoryDeliveryAsync(
                request.InventoryDelivery,
                request.InventoryDelivery.InventoryDeliveryItem
            );

            if (result > 0)
            {
                return Ok(ApiResponse<object>.SuccessResponse(new { InventoryDeliveryID = result }, "عملیات با موفقیت انجام شد"));
            }

            return BadRequest(
                ApiResponse<object>.FailResponse(500, "حواله انبار ثبت نشد")
            );
        }

        [HttpPost]
        [Authorize]
        public async Task<IActionResult> Delete([FromBody] DeleteInventoryDeliveryRequest request)
        {
            if (request == null || request.InventoryDelivery == null)
            {
                return BadRequest(
                    ApiResponse<object>.FailResponse(404, "اطلاعات حواله انبار وارد نشده است")
                );
            }

            // Either identifier is enough: ID 0 with Number 15 passes, while both null or both
            // non-positive is rejected.
            if ((request.InventoryDelivery.InventoryDeliveryID == null || request.InventoryDelivery.InventoryDeliveryID <= 0) &&
                (request.InventoryDelivery.Number == null || request.InventoryDelivery.Number <= 0))
            {
                return BadRequest(
                    ApiResponse<object>.FailResponse(500, "شناسه یا شماره حواله انبار را وارد کنید")
                );
            }

            var result = await _inventoryDeliveryService.DeleteInventoryDeliveryAsync(request.InventoryDelivery);

            if (result > 0)
            {
                return Ok(ApiResponse<object>.SuccessResponse(new { InventoryDeliveryID = result }, "عملیات با موفقیت انجام شد"));
            }

            return BadRequest(
                ApiResponse<object>.FailResponse(500, "حواله انبار حذف نشد")
            );
        }

        [HttpPost]
        [Authorize]
        public async Task<IActionResult> Get([FromBody] GetInventoryDeliveryRequest request)
        {
            if (request == null)
            {
                return BadRequest(
                    ApiResponse<object>.FailResponse(404, "اطلاعات جستجو وارد نشده است")
                );
            }

            // Both paging values are required before the range checks run; Take must be 1 or more
            // and Skip 0 or more, and null is tested first because null compared with 0 is false.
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

            var result = await _inventoryDeliveryService.GetInventoryDeliveryAsync(request);

            // A null or empty result list is answered with a 400 failure rather than an empty 200
            // success.
            if (result != null && result.Count > 0)
            {
                return Ok(ApiResponse<object>.SuccessResponse(new { InventoryDelivery = result }, "عملیات با موفقیت انجام شد"));
            }

            return BadRequest(
                ApiResponse<object>.FailResponse(500, "حواله انبار یافت نشد")
            );
        }
    }
}
