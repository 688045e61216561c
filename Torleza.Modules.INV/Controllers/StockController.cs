/*
 * Exposes authorized POST endpoints that create, delete and page through stock records. Each
 * action checks the JSON body, hands it to IStockService and wraps the outcome in ApiResponse.
 * Every failure path, whether a validation miss or a service result that signals nothing was done,
 * returns HTTP 400. The 404 or 500 passed to FailResponse travels only inside the response body.
 * The service's int result is read so that anything above zero counts as success.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Torleza.Modules.INV.DTOs.Stock;
using Torleza.Modules.INV.Services.Stock;
using Torleza.Modules.Shared.Models;

namespace Torleza.Modules.INV.Controllers
{
    [ApiController]
    [Route("api/v1/[controller]/[action]")]
    public class StockController : ControllerBase
    {
        /// <summary>
        /// The injected service is the only route to storage; the controller keeps no other state
        /// between requests.
        /// </summary>
        private readonly IStockService _stockService;

        public StockController(IStockService stockService)
        {
            _stockService = stockService;
        }

        [HttpPost]
        [Authorize]
        public async Task<IActionResult> Save(
            [FromBody] CreateStockRequest request)
        {
            if (request == null ||
                request.Stock == null)
            {
                // A missing body and a body without a Stock object get the same reply, so a client
                // cannot tell them apart.
                return BadRequest(
                    ApiResponse<object>.FailResponse(404, "اطلاعات انبار وارد نشده است"));
            }

            // Only null is rejected here: an empty or blank Code reaches the service, unlike
            // Title, which is checked for whitespace below.
            if (request.Stock.Code == null)
            {
                return BadRequest(
                    ApiResponse<object>.FailResponse(500, "کد انبار را وارد کنید"));
            }

            if (string.IsNullOrWhiteSpace(request.Stock.Title))
            {
                return BadRequest(
                    ApiResponse<object>.FailResponse(500, "عنوان انبار را وارد کنید"));
            }

            // A positive return is sent back as StockID; zero or a negative value falls through to
            // the failure reply below.
            int result = await _stockService.CreateStockAsync(request.Stock);

            if (result > 0)
            {
                return Ok(ApiResponse<object>.SuccessResponse(
                    new { StockID = result },
                    "عملیات با موفقیت انجام شد"));
            }

            return BadRequest(
                ApiResponse<object>.FailResponse(500, "انبار ثبت نشد"));
        }

        [HttpPost]
        [Authorize]
        public async Task<IActionResult> Delete(
            [FromBody] DeleteStockRequest request)
        {
            if (request == null ||
                request.Stock == null)
            {
                return BadRequest(
                    ApiResponse<object>.FailResponse(404, "اطلاعات انبار وارد نشده است"));
            }

            // StockID is nullable, so null, 0 and negative values such as -5 are all refused
            // before the service is called.
            if (request.Stock.StockID == null || request.Stock.StockID <= 0)
            {
                return BadRequest(
                    ApiResponse<object>.FailResponse(500, "شناسه انبار را وارد کنید"));
            }

            int result = await _stockService.DeleteStockAsync(request.Stock);

            if (result > 0)
            {
                // Echoes the ID from the request rather than the service result, which is only
                // tested for being above zero.
                return Ok(ApiResponse<object>.SuccessResponse(
                    new { StockID = request.Stock.StockID },
                    "عملیات با موفقیت انجام شد"));
            }

            return BadRequest(
                ApiResponse<object>.FailResponse(500, "انبار حذف نشد"));
        }
        
        [HttpPost]
        [Authorize]
        public async Task<IActionResult> Get(
            [FromBody] GetStockRequest request)
        {
            if (request == null)
            {
                return BadRequest(
                    ApiResponse<object>.FailResponse(404, "اطلاعات جستجو وارد نشده است"));
            }

            // Both paging values are required; Take 10 with Skip 20 passes all three checks, while
            // Take 0 or Skip -1 is refused.
            if (request.Take == null || request.Skip == null)
            {
                return BadRequest(
                    ApiResponse<object>.FailResponse(500, "مقادیر Take و Skip را وارد کنید"));
            }

            if (request.Take <= 0)
            {
                return BadRequest(
                    ApiResponse<object>.FailResponse(500, "مقدار Take باید بزرگتر از صفر باشد"));
            }

            if (request.Skip < 0)
            {
                return BadRequest(
                    ApiResponse<object>.FailResponse(500, "مقدار Skip نمی‌تواند منفی باشد"));
            }

            var result = await _stockService.GetStockAsync(request);

            // A null or empty list from the service is reported as a failure with HTTP 400, so a
            // Skip beyond the last record looks the same as a search with no matches.
            if (result != null && result.Count > 0)
            {
                return Ok(ApiResponse<object>.SuccessResponse(
                    new { Stock = result },
                    "عملیات با موفقیت انجام شد"));
            }

            return BadRequest(
                ApiResponse<object>.FailResponse(500, "انباری یافت نشد"));
        }
    }
}
