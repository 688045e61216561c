using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Torleza.Modules.ACC.DataModels.DL;
using Torleza.Modules.ACC.DTOs.DL;
using Torleza.Modules.ACC.Services.DL;
using Torleza.Modules.Shared.Models;

namespace Torleza.Modules.ACC.Controllers
{
    /// <summary>
    /// Every action is a POST taking a JSON body; all require an authenticated caller.
    /// </summary>
    [ApiController]
    [Route("api/v1/[controller]/[action]")]
    public class DLController : ControllerBase
    {
        private readonly IDLService _dlService;

        /// <summary>
        /// کنترلر تفصیلی در حسابداری سپیدار
        /// </summary>
        /// <param name="dlService">سرویس تفصیلی در حسابداری سپیدار</param>
        public DLController(IDLService dlService)
        {
            _dlService = dlService;
        }

        /// <summary>
        /// تعریف تفصیلی جدید در حساب سپیدار
        /// </summary>
        /// <param name="request">مدل انتقال تفصیلی ایجاد در حسابداری سپیدار</param>
        /// <returns>در صورت موفقیت شناسه تفصیلی و در صورت بروز خطا بازگشت خطا</returns>
        [HttpPost]
        [Authorize]
        public async Task<IActionResult> Save([FromBody] DataModelsCreateDL request)
        {
            // A null body means nothing was sent or it could not be bound.
            if (request == null)
                return BadRequest(ApiResponse<object>.FailResponse(404, "اطلاعات تفصیلی ارسال نشده است"));

            try
            {
                // Only a positive return counts as success; zero or negative is reported as not
                // created.
                int res = await _dlService.CreateDLAsync(request);
                if (res > 0)
                    return Ok(ApiResponse<object>.SuccessResponse(new { res },
                        "عملیات با موفقیت انجام شد"));
                return BadRequest(ApiResponse<object>.FailResponse(500, "تفصیلی ایجاد نشد"));
            }
            catch (Exception ex)
            {
                // Any service exception is returned as a 400 with the exception message as the
                // error text.
                return BadRequest(ApiResponse<object>.FailResponse(500, ex.Message));
            }
        }

        /// <summary>
        /// حذف تفصیلی از حساب سپیدار
        /// </summary>
        /// <param name="request">مدل انتقال تفصیلی حذف در حسابداری سپیدار</param>
        /// <returns>در صورت موفقیت شناسه تفصیلی و در صورت بروز خطا بازگشت خطا</returns>
        [HttpPost]
        [Authorize]
        public async Task<IActionResult> Delete([FromBody] DataModelsDeleteDL request)
        {
            if (request == null)
                return BadRequest(ApiResponse<object>.FailResponse(404, "اطلاعات تفصیلی ارسال نشده است"));

            // At least one key is required: a positive DLId or a non-blank Code. Either alone
            // passes.
            if ((request.DLId == null || request.DLId <= 0) &&
                string.IsNullOrWhiteSpace(request.Code))
                return BadRequest(ApiResponse<object>.FailResponse(500, "شناسه تفصیلی یا کد تفصیلی را وارد کنید"));

            try
            {
                var res = await _dlService.DeleteDLAsync(request);
                // A positive result means something was deleted; zero means no match or no change.
                if (res > 0)
                    return Ok(ApiResponse<object>.SuccessResponse(new { res },
                        "عملیات با موفقیت انجام شد"));
                return BadRequest(ApiResponse<object>.FailResponse(500, "تفصیلی حذف نشد"));
            }
            catch (Exception ex)
            {
                return BadRequest(ApiResponse<object>.FailResponse(500, ex.Message));
            }
        }

        /// <summary>
        /// دریافت لیست تفصیلی‌های موجود در حساب سپیدار
        /// </summary>
        /// <param name="request">مدل انتقال اطلاعات فیلترینگ پرس و جوی تفصیلی در حسابداری سپیدار</param>
        /// <returns>در صورت موفقیت لیست تفصیلی و در صورت بروز خطا بازگشت خطا</returns>
        [HttpPost]
        [Authorize]
        public async Task<IActionResult> Get([FromBody] GetDLRequest request)
        {
            if (request == null)
                return BadRequest(ApiResponse<object>.FailResponse(404, "درخواست نامعتبر است"));

            // Paging rule: Take at least 1, Skip not negative, checked before the service is
            // called.
            if (request.Take <= 0)
                return BadRequest(ApiResponse<object>.FailResponse(500, "Take باید بزرگتر از صفر باشد"));
            if (request.Skip < 0)
                return BadRequest(ApiResponse<object>.FailResponse(500, "Skip نمی‌تواند منفی باشد"));

            try
            {
                var dl = await _dlService.GetDLAsync(request);

                // An empty list is answered as an error so that callers never get an empty
                // success.
                if (dl != null && dl.Count > 0)
                    return Ok(ApiResponse<object>.SuccessResponse(new { dl }, "عملیات با موفقیت انجام شد"));
                return BadRequest(ApiResponse<object>.FailResponse(500, "تفصیلی یافت نشد"));
            }
            catch (Exception ex)
            {
                return BadRequest(ApiResponse<object>.FailResponse(500, ex.Message));
            }
        }
    }
}
