/*
 * Serves authorized POST endpoints for saving, deleting and listing units through IUnitService. It
 * mirrors the stock controller's checks and replies. Each action validates the body first and
 * calls the service only when every check passes. Any rejection, including a service result of
 * zero or less, comes back as HTTP 400 carrying an ApiResponse whose own code is 404 or 500.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Torleza.Modules.INV.DTOs.Unit;
using Torleza.Modules.INV.Services.Unit;
using Torleza.Modules.Shared.Models;

namespace Torleza.Modules.INV.Controllers
{
    [ApiController]
    [Route("api/v1/[controller]/[action]")]
    public class UnitController : ControllerBase
    {
        /// <summary>
        /// Set once by the constructor and used by all three actions; there is no other shared
        /// state.
        /// </summary>
        private readonly IUnitService _unitService;

        public UnitController(IUnitService unitService)
        {
            _unitService = unitService;
        }

        [HttpPost]
        [Authorize]
        public async Task<IActionResult> Save(
            [FromBody] CreateUnitRequest request)
        {
            if (request == null ||
                request.Unit == null)
            {
                return BadRequest(
                    ApiResponse<object>.FailResponse(404, "اطلاعات واحد وارد نشده است"));
            }

            // Title is the only unit field checked, and whitespace-only text counts as missing;
            // every other field goes to the service as sent.
            if (string.IsNullOrWhiteSpace(request.Unit.Title))
            {
                return BadRequest(
                    ApiResponse<object>.FailResponse(500, "عنوان واحد را وارد کنید"));
            }

            // The service result is used as the new UnitID when above zero; any other value leads
            // to the generic failure reply.
            int result = await _unitService.CreateUnitAsync(request.Unit);

            if (result > 0)
            {
                return Ok(ApiResponse<object>.SuccessResponse(
                    new { UnitID = result },
                    "عملیات با موفقیت انجام شد"));
            }

            return BadRequest(
                ApiResponse<object>.FailResponse(500, "واحد ثبت نشد"));
        }

        [HttpPost]
        [Authorize]
        public async Task<IActionResult> Delete(
            [FromBody] DeleteUnitRequest request)
        {
            if (request == null ||
                request.Unit == null)
            {
                return BadRequest(
                    ApiResponse<object>.FailResponse(404, "اطلاعات واحد وارد نشده است"));
            }

            // UnitID may be null; null, 0 and negative values stop the request before the service
            // sees it.
            if (request.Unit.UnitID == null || request.Unit.UnitID <= 0)
            {
                return BadRequest(
                    ApiResponse<object>.FailResponse(500, "شناسه واحد را وارد کنید"));
            }

            int result = await _unitService.DeleteUnitAsync(request.Unit);

            if (result > 0)
            {
                // The reply repeats the UnitID from the request, since the service's return value
                // is only checked for being positive.
                return Ok(ApiResponse<object>.SuccessResponse(
                    new { UnitID = request.Unit.UnitID },
                    "عملیات با موفقیت انجام شد"));
            }

            return BadRequest(
                ApiResponse<object>.FailResponse(500, "واحد حذف نشد"));
        }
        
        [HttpPost]
        [Authorize]
        public async Task<IActionResult> Get(
            [FromBody] GetUnitRequest request)
        {
            if (request == null)
            {
                return BadRequest(
                    ApiResponse<object>.FailResponse(404, "اطلاعات جستجو وارد نشده است"));
            }

            // Take must be at least 1 and Skip at least 0, so Take 5 with Skip 0 is accepted and
            // Take -2 is not.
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

            var result = await _unitService.GetUnitAsync(request);

            // An empty page, such as one past the last unit, yields HTTP 400 rather than an empty
            // success list.
            if (result != null && result.Count > 0)
            {
                return Ok(ApiResponse<object>.SuccessResponse(
                    new { Unit = result },
                    "عملیات با موفقیت انجام شد"));
            }

            return BadRequest(
                ApiResponse<object>.FailResponse(500, "واحدی یافت نشد"));
        }
    }
}
