using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Torleza.Modules.ACC.DataModels.Account;
using Torleza.Modules.ACC.DTOs.Account;
using Torleza.Modules.ACC.Services.Account;
using Torleza.Modules.Shared.Models;

namespace Torleza.Modules.ACC.Controllers
{
    /// <summary>
    /// کنترلر جستجوی حساب‌های کل و حساب‌های تجمیعی و معین در حسابداری سپیدار
    /// </summary>
    [ApiController]
    [Route("api/v1/[controller]/[action]")]
    public class AccountController : ControllerBase
    {
        private readonly IAccountService _accountService;

        public AccountController(IAccountService accountService)
        {
            _accountService = accountService;
        }


        /// <summary>
        /// دریافت حساب‌های کل و حساب‌های تجمیعی و معین حساب سپیدار
        /// </summary>
        /// <param name="request">فیلتراسیون پرس و جو برای جستجو در حساب سپیدار</param>
        /// <returns>در صورت موفقیت لیست حساب ها و در صورت بروز خطا بازگشت خطا</returns>
        [HttpPost]
        [Authorize]
        public async Task<IActionResult> Get([FromBody] GetAccountRequest request)
        {
            // A missing or unparsable body binds to null; this is answered with code 404 inside a
            // 400 response.
            if (request == null)
                return BadRequest(ApiResponse<object>.FailResponse(404, "اطلاعات جستجو وارد نشده است"));

            // Take must be at least 1 and Skip at least 0.
            if (request.Take <= 0)
                return BadRequest(ApiResponse<object>.FailResponse(500, "مقدار Take باید بزرگتر از صفر باشد"));
            if (request.Skip < 0)
                return BadRequest(
                    ApiResponse<object>.FailResponse(500, "مقدار Skip نمی‌تواند منفی باشد"));

            // No try/catch here, so a service exception is not wrapped in the uniform error
            // format.
            var account = await _accountService.GetAccountAsync(request);

            // An empty or null result is reported as a failure, not as an empty success list.
            if (account != null && account.Count > 0)
                return Ok(ApiResponse<object>.SuccessResponse(new { account }, "عملیات با موفقیت انجام شد"));
            return BadRequest(ApiResponse<object>.FailResponse(500, "حسابی یافت نشد"));
        }
    }
}
