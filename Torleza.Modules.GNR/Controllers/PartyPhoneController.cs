/*
 * Exposes authenticated POST actions that add, remove and list a party's phone numbers through
 * IPartyPhoneService. Each action checks its input, calls the service, and returns 200 with
 * ApiResponse when it gets a positive result or a non-empty list. Otherwise it returns HTTP 400,
 * whatever code the body carries. Placeholder text such as "null" or "string" counts as a missing
 * value, the same as in the party actions.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Torleza.Modules.GNR.DataModels.PartyPhone;
using Torleza.Modules.GNR.DTOs.PartyPhone;
using Torleza.Modules.GNR.Services.PartyPhone;
using Torleza.Modules.Shared.Models;

namespace Torleza.Modules.GNR.Controllers
{
    [ApiController]
    [Route("api/v1/[controller]/[action]")]
    public class PartyPhoneController : ControllerBase
    {
        private readonly IPartyPhoneService _PartyPhoneService;

        public PartyPhoneController(IPartyPhoneService PartyPhoneService)
        {
            _PartyPhoneService = PartyPhoneService;
        }


        [HttpPost]
        [Authorize]
        public async Task<IActionResult> Save([FromBody] CreatePartyPhoneRequest request)
        {


            // A missing body or PartyPhone object stops here, so the field checks below can
            // dereference it.
            if (request == null || request.PartyPhone == null)
            {
                return BadRequest(ApiResponse<object>.FailResponse(404, "فاکتوری صادر یافت "));
            }
            // This uses the same placeholder list as the party controller, so "0" or "null"
            // sent as text counts as no phone. A missing PartyRef, a placeholder Phone, a Type
            // above 2 or an IsMain above 1 each returns 400 on its own.
            if (request.PartyPhone.PartyRef <= 0 || request.PartyPhone.PartyRef == null
                || request.PartyPhone.Phone is null or "" or "0" or "string" or "String" or "STRING" or "NULL" or "Null" or "null"
                || request.PartyPhone.Type > 2 || request.PartyPhone.IsMain > 1)
            {
                // Only a Type above 2 or an IsMain above 1 is rejected. Lower values pass, and so
                // does a null value, because a lifted comparison with null is false.
                return BadRequest(ApiResponse<object>.FailResponse(500, "شماره مشتری ، نوع شماره ، اصلی یا فرعی را وارد کنید"));
            }

            // Only the nested PartyPhone object is sent to the service, and a positive result is
            // returned as Number.
            int result = await _PartyPhoneService.CreatePartyPhoneAsync(request.PartyPhone);

            if (result > 0)
            {
                var response = ApiResponse<object>.SuccessResponse(new { Number = result }, "عملیات با موفقیت انجام شد");


                return Ok(response);
            }

            var failResponse = ApiResponse<object>.FailResponse(500, "پیش فاکتوری صادر نشد");

            return BadRequest(failResponse);
        }


        [HttpPost]
        [Authorize]
        public async Task<IActionResult> Delete([FromBody] DeletePartyPhoneRequest request)
        {


            if (request == null || request.PartyPhone == null)
            {
                return BadRequest(ApiResponse<object>.FailResponse(404, " شماره تلفن یافت  نشد"));
            }
            // The is-pattern binds tighter than &&, so the request is rejected only when the id is
            // missing and Phone is also a placeholder. For example, PartyPhoneId 0 with Phone
            // "null" gives 400, while PartyPhoneId 0 with Phone "12345" goes on.
            if ((request.PartyPhone.PartyPhoneId <= 0 || request.PartyPhone.PartyPhoneId == null) && request.PartyPhone.Phone is null or "" or "0" or "string" or "String" or "STRING" or "NULL" or "Null" or "null")
            {
              
                return BadRequest(ApiResponse<object>.FailResponse(500, "شماره تلفن یا شناسه شماره تلفن را وارد کنید"));
            }
            // The nested object goes to the service with both identifiers as received, where the
            // party delete passes the whole request.
            int result = await _PartyPhoneService.DeletePartyPhoneAsync(request.PartyPhone);

            if (result > 0)
            {
                var response = ApiResponse<object>.SuccessResponse(new { Number = result }, "عملیات با موفقیت انجام شد");


                return Ok(response);
            }

            var failResponse = ApiResponse<object>.FailResponse(500, "شماره تلفن حذف نشد");

            return BadRequest(failResponse);
        }


        [HttpPost]
        [Authorize]
        public async Task<IActionResult> Get([FromBody] GetPartyPhoneRequest request)
        {

            // The request reaches the service without any check in this action.
            var result = await _PartyPhoneService.GetPartyPhoneAsync(request);

            // A null or empty list gives 400, and any phones found are returned under the key
            // Phones.
            if (result != null && result.Count > 0)
            {
                var response = ApiResponse<object>.SuccessResponse(new { Phones = result }, "عملیات با موفقیت انجام شد");


                return Ok(response);
            }

            var failResponse = ApiResponse<object>.FailResponse(500, "پیش فاکتوری یافت نشد");

            return BadRequest(failResponse);
        }
    }
}
