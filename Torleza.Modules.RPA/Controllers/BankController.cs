/*
 * Offers one authorized POST action, Get, that pages through banks via the injected IBankService
 * after requiring Take and Skip. Checks run in order and stop at the first failure; a null or
 * empty result, like any failed check, comes back as a 400 through BadRequest.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Torleza.Modules.RPA.DTOs.Bank;
using Torleza.Modules.RPA.Services.Bank;
using Torleza.Modules.Shared.Models;

namespace Torleza.Modules.RPA.Controllers
{
    [ApiController]
    [Route("api/v1/[controller]/[action]")]
    public class BankController : ControllerBase
    {
        private readonly IBankService _bankService;

        public BankController(IBankService bankService)
        {
            _bankService = bankService;
        }

        [HttpPost]
        [Authorize]
        public async Task<IActionResult> Get([FromBody] GetBankRequest request)
        {
            if (request == null)
            {
                return BadRequest(ApiResponse<object>.FailResponse(404, "اطلاعات جستجو وارد نشده است"));
            }

            // Nulls must be caught here because the lifted comparisons below are false for null;
            // Take 10 with Skip 0 passes all three checks.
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

            var result = await _bankService.GetBankAsync(request);

            if (result != null && result.Count > 0)
            {
                // Found rows are wrapped under the banks property.
                return Ok(ApiResponse<object>.SuccessResponse(new { banks = result }, "عملیات با موفقیت انجام شد"));
            }

            return BadRequest(ApiResponse<object>.FailResponse(500, "بانکی یافت نشد"));
        }
    }
}
