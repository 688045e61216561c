/*
 * Exposes authorized POST endpoints that create, list, update and delete bank accounts by checking
 * the request body and handing it to the injected IBankAccountService. Each action runs its checks
 * in order and returns at the first failure, so a body missing several fields reports only the
 * first one. Every rejection, and every non-positive or empty service result, becomes an HTTP 400
 * through BadRequest; the number given to FailResponse does not change that status. Save, Update
 * and Delete carry SwaggerIgnore and so stay out of the generated Swagger document, while Get is
 * listed.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Torleza.Modules.RPA.DTOs.BankAccount;
using Torleza.Modules.RPA.Services.BankAccount;
using Torleza.Modules.Shared.Models;
using Swashbuckle.AspNetCore.Annotations;

namespace Torleza.Modules.RPA.Controllers
{
    [ApiController]
    [Route("api/v1/[controller]/[action]")]
    public class BankAccountController : ControllerBase
    {
        /// <summary>
        /// Set once by the constructor from dependency injection; each action calls it only after
        /// its own checks pass.
        /// </summary>
        private readonly IBankAccountService _bankAccountService;

        public BankAccountController(IBankAccountService bankAccountService)
        {
            _bankAccountService = bankAccountService;
        }

        /// <summary>
        /// Creates an account after requiring BankBranchRef, AccountTypeRef, DlRef and CurrencyRef
        /// to be positive, AccountNo to hold a non-space character, and Rate, FirstAmount,
        /// FirstDate, Balance and ShowBankFeeSeparately to be present; other members of the account
        /// pass through unchecked.
        /// </summary>
        [SwaggerIgnore]
        [HttpPost]
        [Authorize]
        public async Task<IActionResult> Save([FromBody] CreateBankAccountRequest request)
        {
            if (request == null || request.BankAccount == null)
            {
                return BadRequest(ApiResponse<object>.FailResponse(404, "اطلاعات حساب بانکی وارد نشده است"));
            }

            // The null test is needed because a lifted comparison such as null <= 0 is false, so
            // without it a missing BankBranchRef would slip past; the same holds for the reference
            // checks below.
            if (request.BankAccount.BankBranchRef == null || request.BankAccount.BankBranchRef <= 0)
            {
                return BadRequest(ApiResponse<object>.FailResponse(500, "BankBranchRef را وارد کنید"));
            }

            // IsNullOrWhiteSpace rejects null, "" and "   " alike, while any non-blank text such
            // as "0" is accepted; for a body with AccountNo "  " and DlRef 0, this check runs
            // first and is the only error returned.
            if (string.IsNullOrWhiteSpace(request.BankAccount.AccountNo))
            {
                return BadRequest(ApiResponse<object>.FailResponse(500, "AccountNo را وارد کنید"));
            }

            if (request.BankAccount.AccountTypeRef == null || request.BankAccount.AccountTypeRef <= 0)
            {
                return BadRequest(ApiResponse<object>.FailResponse(500, "AccountTypeRef را وارد کنید"));
            }

            if (request.BankAccount.DlRef == null || request.BankAccount.DlRef <= 0)
            {
                return BadRequest(ApiResponse<object>.FailResponse(500, "DlRef را وارد کنید"));
            }

            if (request.BankAccount.CurrencyRef == null || request.BankAccount.CurrencyRef <= 0)
            {
                return BadRequest(ApiResponse<object>.FailResponse(500, "CurrencyRef را وارد کنید"));
            }

            // Rate, FirstAmount and Balance are tested only for presence, so 0 or a negative value
            // goes through.
            if (request.BankAccount.Rate == null)
            {
                return BadRequest(ApiResponse<object>.FailResponse(500, "Rate را وارد کنید"));
            }

            if (request.BankAccount.FirstAmount == null)
            {
                return BadRequest(ApiResponse<object>.FailResponse(500, "FirstAmount را وارد کنید"));
            }

            if (request.BankAccount.FirstDate == null)
            {
                return BadRequest(ApiResponse<object>.FailResponse(500, "FirstDate را وارد کنید"));
            }


            if (request.BankAccount.Balance == null)
            {
                return BadRequest(ApiResponse<object>.FailResponse(500, "Balance را وارد کنید"));
            }

            if (request.BankAccount.ShowBankFeeSeparately == null)
            {
                return BadRequest(ApiResponse<object>.FailResponse(500, "ShowBankFeeSeparately را وارد کنید"));
            }

            // The service's integer result decides the outcome: above zero it is returned as
            // createdId, while 0 or below falls to the 400 on the last line.
            var result = await _bankAccountService.CreateBankAccountAsync(request.BankAccount);

            if (result > 0)
            {
                return Ok(ApiResponse<object>.SuccessResponse(new { createdId = result }, "عملیات با موفقیت انجام شد"));
            }

            return BadRequest(ApiResponse<object>.FailResponse(500, "حساب بانکی ایجاد نشد"));
        }

        /// <summary>
        /// Lists accounts page by page; Take and Skip must both be present, Take at least 1 and
        /// Skip at least 0, so Take 20 with Skip 40 passes while Take 0 fails.
        /// </summary>
        [HttpPost]
        [Authorize]
        public async Task<IActionResult> Get([FromBody] GetBankAccountRequest request)
        {
            if (request == null)
            {
                return BadRequest(ApiResponse<object>.FailResponse(404, "اطلاعات جستجو وارد نشده است"));
            }

            // Nulls are rejected here first because the lifted comparisons on the next lines are
            // false for null and would not catch them.
            if (request.Take == null || request.Skip == null)
            {
                return BadRequest(ApiResponse<object>.FailResponse(500, "مقادیر Take و Skip را وارد کنید"));
            }

            if (request.Take <= 0)
            {
                return BadRequest(ApiResponse<object>.FailResponse(500, "مقدار Take باید بزرگتر از صفر باشد"));
            }

            if (request.Skip < 0)
            {
                return BadRequest(ApiResponse<object>.FailResponse(500, "مقدار Skip نمی‌تواند منفی باشد"));
            }

            var result = await _bankAccountService.GetBankAccountAsync(request);

            // A null or empty list ends in the 400 below rather than an Ok with no rows; found
            // rows go out under the property name result.
            if (result != null && result.Count > 0)
            {
                return Ok(ApiResponse<object>.SuccessResponse(new { result }, "عملیات با موفقیت انجام شد"));
            }

            return BadRequest(ApiResponse<object>.FailResponse(500, "حساب بانکی یافت نشد"));
        }

        /// <summary>
        /// Only BankAccountId is checked; every other member of request.BankAccount reaches the
        /// service as sent, nulls included.
        /// </summary>
        [HttpPost]
        [Authorize]
        [SwaggerIgnore]
        public async Task<IActionResult> Update([FromBody] UpdateBankAccountRequest request)
        {
            if (request == null || request.BankAccount == null)
            {
                return BadRequest(ApiResponse<object>.FailResponse(404, "اطلاعات حساب بانکی وارد نشده است"));
            }

            if (request.BankAccount.BankAccountId == null || request.BankAccount.BankAccountId <= 0)
            {
                return BadRequest(ApiResponse<object>.FailResponse(500, "شناسه حساب بانکی را وارد کنید"));
            }

            var result = await _bankAccountService.UpdateBankAccountAsync(request.BankAccount);

            if (result > 0)
            {
                // A positive result is sent back under createdId, the same property name Save
                // uses.
                return Ok(ApiResponse<object>.SuccessResponse(new { createdId = result }, "عملیات با موفقیت انجام شد"));
            }

            return BadRequest(ApiResponse<object>.FailResponse(500, "حساب بانکی ویرایش نشد"));
        }

        /// <summary>
        /// Requires a positive BankAccountId and nothing else before calling
        /// DeleteBankAccountAsync; a result of 0 or below becomes a 400.
        /// </summary>
        [SwaggerIgnore]
        [HttpPost]
        [Authorize]
        public async Task<IActionResult> Delete([FromBody] DeleteBankAccountRequest request)
        {
            if (request == null || request.BankAccount == null)
            {
                return BadRequest(ApiResponse<object>.FailResponse(404, "اطلاعات حساب بانکی وارد نشده است"));
            }

            if (request.BankAccount.BankAccountId == null || request.BankAccount.BankAccountId <= 0)
            {
                return BadRequest(ApiResponse<object>.FailResponse(500, "شناسه حساب بانکی را وارد کنید"));
            }

            var result = await _bankAccountService.DeleteBankAccountAsync(request.BankAccount);

            if (result > 0)
            {
                return Ok(ApiResponse<object>.SuccessResponse(new { createdId = result }, "عملیات با موفقیت انجام شد"));
            }

            return BadRequest(ApiResponse<object>.FailResponse(500, "حساب بانکی حذف نشد"));
        }
    }
}
