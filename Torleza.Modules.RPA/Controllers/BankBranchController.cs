/*
 * Handles authorized POST calls to save, delete and list bank branches, checking the body and
 * passing it to the injected IBankBranchService. Save takes bodies with or without a positive
 * BankBranchId and requires bank and title only when there is none. Each check returns a 400 at
 * the first failure, and a non-positive or empty service result does the same. Save and Delete are
 * hidden from Swagger by SwaggerIgnore, while Get is listed.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Torleza.Modules.RPA.DTOs.BankBranch;
using Torleza.Modules.RPA.Services.BankBranch;
using Torleza.Modules.Shared.Models;
using Swashbuckle.AspNetCore.Annotations;

namespace Torleza.Modules.RPA.Controllers
{
    [ApiController]
    [Route("api/v1/[controller]/[action]")]
    public class BankBranchController : ControllerBase
    {
        private readonly IBankBranchService _bankBranchService;

        public BankBranchController(IBankBranchService bankBranchService)
        {
            _bankBranchService = bankBranchService;
        }

        /// <summary>
        /// A positive BankBranchId skips the BankRef and Title checks, so a body with only
        /// BankBranchId 7 reaches SaveBankBranchAsync, while BankBranchId 0 with a Title but no
        /// BankRef fails on the bank check.
        /// </summary>
        [SwaggerIgnore]
        [HttpPost]
        [Authorize]
        public async Task<IActionResult> Save([FromBody] CreateBankBranchRequest request)
        {
            if (request == null || request.BankBranch == null)
            {
                return BadRequest(ApiResponse<object>.FailResponse(404, "اطلاعات شعبه بانک وارد نشده است"));
            }

            if (request.BankBranch.BankBranchId == null || request.BankBranch.BankBranchId <= 0)
            {
                if (request.BankBranch.BankRef == null || request.BankBranch.BankRef <= 0)
                {
                    return BadRequest(ApiResponse<object>.FailResponse(500, "بانک را وارد کنید"));
                }

                if (string.IsNullOrWhiteSpace(request.BankBranch.Title))
                {
                    return BadRequest(ApiResponse<object>.FailResponse(500, "عنوان شعبه را وارد کنید"));
                }
            }

            // Above zero, the service result is returned as savedId; 0 or below gives the 400 at
            // the end.
            var result = await _bankBranchService.SaveBankBranchAsync(request.BankBranch);

            if (result > 0)
            {
                return Ok(ApiResponse<object>.SuccessResponse(new { savedId = result }, "عملیات با موفقیت انجام شد"));
            }

            return BadRequest(ApiResponse<object>.FailResponse(500, "شعبه بانک ایجاد یا ویرایش نشد"));
        }

        /// <summary>
        /// Needs only a positive BankBranchId; a positive result is echoed under savedId, as in
        /// Save.
        /// </summary>
        [SwaggerIgnore]
        [HttpPost]
        [Authorize]
        public async Task<IActionResult> Delete([FromBody] DeleteBankBranchRequest request)
        {
            if (request == null || request.BankBranch == null)
            {
                return BadRequest(ApiResponse<object>.FailResponse(404, "اطلاعات شعبه بانک وارد نشده است"));
            }

            if (request.BankBranch.BankBranchId == null || request.BankBranch.BankBranchId <= 0)
            {
                return BadRequest(ApiResponse<object>.FailResponse(500, "شناسه شعبه بانک را وارد کنید"));
            }

            var result = await _bankBranchService.DeleteBankBranchAsync(request.BankBranch);

            if (result > 0)
            {
                return Ok(ApiResponse<object>.SuccessResponse(new { savedId = result }, "عملیات با موفقیت انجام شد"));
            }

            return BadRequest(ApiResponse<object>.FailResponse(500, "شعبه بانک حذف نشد"));
        }

        [HttpPost]
        [Authorize]
        public async Task<IActionResult> Get([FromBody] GetBankBranchRequest request)
        {
            if (request == null)
            {
                return BadRequest(ApiResponse<object>.FailResponse(400, "درخواست نامعتبر است"));
            }

            // Null and range are tested in one condition per value, with null first so a missing
            // Take or Skip is caught before the lifted comparison, which is false for null.
            if (request.Take == null || request.Take <= 0)
            {
                return BadRequest(ApiResponse<object>.FailResponse(400, "Take الزامی است و باید بزرگتر از صفر باشد"));
            }

            if (request.Skip == null || request.Skip < 0)
            {
                return BadRequest(ApiResponse<object>.FailResponse(400, "Skip الزامی است و نمی‌تواند منفی باشد"));
            }

            var result = await _bankBranchService.GetBankBranchAsync(request);

            // Rows go out under bankBranches; a null or empty list falls through to the 400.
            if (result != null && result.Count > 0)
            {
                return Ok(ApiResponse<object>.SuccessResponse(new { bankBranches = result }, "عملیات با موفقیت انجام شد"));
            }

            return BadRequest(ApiResponse<object>.FailResponse(500, "شعبه بانکی یافت نشد"));
        }
    }
}
