/*
 * Exposes three authenticated POST actions that check a party request, pass it to IPartyService
 * and wrap the result in ApiResponse. A success returns 200, and every failure returns HTTP 400,
 * since BadRequest sets that status whatever code FailResponse puts in the body. The service
 * injected through the constructor is the only state, and all three actions share it.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Torleza.Modules.GNR.DataModels.Party;
using Torleza.Modules.GNR.DTOs.Party;
using Torleza.Modules.GNR.Services.Party;
using Torleza.Modules.Shared.Models;

namespace Torleza.Modules.GNR.Controllers
{
    [ApiController]
    [Route("api/v1/[controller]/[action]")]
    public class PartyController : ControllerBase
    {
        private readonly IPartyService _PartyService;

        public PartyController(IPartyService PartyService)
        {
            _PartyService = PartyService;
        }


        [HttpPost]
        [Authorize]
        public async Task<IActionResult> Save([FromBody] CreatePartyRequest request)
        {

            // A body that is missing or has no Party stops here, so the checks below can read
            // request.Party safely.
            if (request == null || request.Party == null)
            {
                return BadRequest(ApiResponse<object>.FailResponse(404, "فاکتوری صادر یافت "));
            }
            // A party is rejected only when all three are missing: Type is null or not positive,
            // Name is a placeholder, and LastName is a placeholder. For example, Type 0 with Name
            // "null" and LastName "" gives 400, while Type 1 with both names empty goes on. For a
            // nullable int, null <= 0 is false, which is why null is tested on its own.
            if (request.Party.Type <= 0 || request.Party.Type == null)
            {
                if (request.Party.Name is null or "" or "0" or "string" or "String" or "STRING" or "NULL" or "Null" or "null")
                {
                    if (request.Party.LastName is null or "" or "0" or "string" or "String" or "STRING" or "NULL" or "Null" or "null")
                    {
                        return BadRequest(ApiResponse<object>.FailResponse(500, "کد مشتری یا شناسه مشتری یا شماره موبایل مشتری یا کد ملی مشتری را وارد کنید"));

                    }
                }
            }
            int result = await _PartyService.CreatePartyAsync(request.Party);

            // Any positive int from the service is returned as Number, and zero or a negative
            // value counts as failure.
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
        public async Task<IActionResult> Delete([FromBody]DataModelsDeleteParty request)
        {
          
            if (request == null)
            {
                return BadRequest(ApiResponse<object>.FailResponse(404, " فاکتوری صادر یافت "));
            }
            // The request is refused only when PartyId and Number are both null or not positive,
            // so PartyId null with Number 7 passes.
            if (request.PartyId <= 0 || request.PartyId == null)
            {
                if (request.Number <= 0 || request.Number == null)
                {
                        return BadRequest(ApiResponse<object>.FailResponse(500, "شناسه فاکتور یا شماره فاکتور را وارد کنید"));

                    }
                }
            int result = await _PartyService.DeletePartyAsync(request);

            if (result > 0)
            {
                var response = ApiResponse<object>.SuccessResponse(new { Number = result }, "عملیات با موفقیت انجام شد");


                return Ok(response);
            }

            var failResponse = ApiResponse<object>.FailResponse(500, "پیش فاکتوری حذف نشد");

            return BadRequest(failResponse);
        }


        [HttpPost]
        [Authorize]
        public async Task<IActionResult> Get([FromBody] GetPartyRequest request)
        {
        
            // The request reaches the service without any check in this action.
            var result = await _PartyService.GetPartyAsync(request);

            // A null or empty list is reported as a 400 failure, not as an empty success.
            if (result != null && result.Count > 0)
            {
                var response = ApiResponse<object>.SuccessResponse(new { Party = result }, "عملیات با موفقیت انجام شد");


                return Ok(response);
            }

            var failResponse = ApiResponse<object>.FailResponse(500, "پیش فاکتوری یافت نشد");

            return BadRequest(failResponse);
        }
    }
}
