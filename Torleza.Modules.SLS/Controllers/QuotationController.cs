/*
 * Handles quotation endpoints: saving a quotation with its items, deleting one by id or number,
 * listing them, and turning one into an invoice. Each action is an authorized POST that checks its
 * input where needed and calls IQuotationService once. It wraps the outcome in an ApiResponse.
 * Integer results above zero and non-empty lists become 200 responses. Anything else becomes
 * BadRequest, so the HTTP status is 400 whatever code is put inside the body.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Torleza.Modules.SLS.DTOs.Quotation;
using Torleza.Modules.SLS.Services.Quotation;
using Torleza.Modules.Shared.Models;

namespace Torleza.Modules.SLS.Controllers
{
    [ApiController]
    [Route("api/v1/[controller]/[action]")]
    public class QuotationController : ControllerBase
    {
        /// <summary>
        /// Injected service through which every action reaches the data; the controller keeps no
        /// other state.
        /// </summary>
        private readonly IQuotationService _quotationService;
        public QuotationController(
            IQuotationService quotationService)
        {
            _quotationService = quotationService;
        }


        #region Quotation

        #region Save
        /// <summary>
        /// Reached as POST api/v1/Quotation/Save, because the route template is filled with the
        /// controller and action names.
        /// </summary>
        [HttpPost]
        [Authorize]
        public async Task<IActionResult> Save([FromBody] CreateQuotationRequest request)
        {
            // A missing body, a missing header or an empty item list is refused before any service
            // call, so this action never creates a quotation with no items.
            if (request == null ||
                request.Quotation == null || 
                request.QuotationItems == null ||
                request.QuotationItems.Count == 0)
            {
                var responseError = ApiResponse<object>.FailResponse(404, "پیش فاکتوری صادر یافت ");
                return BadRequest(responseError);
            }
            // The customer must be identified somehow, and a positive CustomerPartyRef is enough
            // on its own. Without it, the three nested checks refuse the request only when the
            // code, the phone and the identification code are all placeholders. Example: Ref 0,
            // code "null" and phone "12345" passes, because the phone check is false.
            if (request.Quotation.CustomerPartyRef == null || request.Quotation.CustomerPartyRef <= 0)
            {
                // A value counts as a placeholder when it is null, zero-length, "0", or one of the
                // exact spellings listed. Matching is case-sensitive and untrimmed, so "nULL" or a
                // single space counts as a supplied value.
                if (
                    request.Quotation.CustomerPartyCode?.Length == 0
                    || request.Quotation.CustomerPartyCode == "null"
                    || request.Quotation.CustomerPartyCode == null
                    || request.Quotation.CustomerPartyCode == "0"
                    || request.Quotation.CustomerPartyCode == "string"
                    || request.Quotation.CustomerPartyCode == "String"
                    || request.Quotation.CustomerPartyCode == "STRING"
                    || request.Quotation.CustomerPartyCode == "NULL"
                    || request.Quotation.CustomerPartyCode == "Null"
                )
                {
                    if (
                        request.Quotation.CustomerPartyPhone?.Length == 0
                        || request.Quotation.CustomerPartyPhone == "null"
                        || request.Quotation.CustomerPartyPhone == null
                        || request.Quotation.CustomerPartyPhone == "0"
                        || request.Quotation.CustomerPartyPhone == "string"
                        || request.Quotation.CustomerPartyPhone == "String"
                        || request.Quotation.CustomerPartyPhone == "STRING"
                        || request.Quotation.CustomerPartyPhone == "NULL"
                        || request.Quotation.CustomerPartyPhone == "Null"
                    )
                    {
                        if (
                            request.Quotation.CustomerPartyIdentificationCode?.Length == 0
                            || request.Quotation.CustomerPartyIdentificationCode == "null"
                            || request.Quotation.CustomerPartyIdentificationCode == null
                            || request.Quotation.CustomerPartyIdentificationCode == "0"
                            || request.Quotation.CustomerPartyIdentificationCode == "string"
                            || request.Quotation.CustomerPartyIdentificationCode == "String"
                            || request.Quotation.CustomerPartyIdentificationCode == "STRING"
                            || request.Quotation.CustomerPartyIdentificationCode == "NULL"
                            || request.Quotation.CustomerPartyIdentificationCode == "Null"
                        )
                        {
                            // Reached only when none of the four customer identifiers is usable.
                            return BadRequest(ApiResponse<object>.FailResponse(500, "کد مشتری یا شناسه مشتری یا شماره موبایل مشتری یا کد ملی مشتری را وارد کنید"));
                        }
                    }
                }
            }

            // Header and items go to the service in one call. Only the sign of the returned
            // integer is tested: zero or a negative value means the quotation was not saved and
            // yields 400.
            var result = await _quotationService.CreateQuotationAsync(request.Quotation,request.QuotationItems);
            if (result > 0)
            {
                var response = ApiResponse<object>.SuccessResponse(new
                {
                    result = result
                },
                "عملیات با موفقیت انجام شد");
                return Ok(response);
            }
            else
            {
                var response = ApiResponse<object>.FailResponse(500, "پیش فاکتوری صادر نشد");
                return BadRequest(response);
            }
        }
        #endregion
        #region Delete
        [HttpPost]
        [Authorize]
        public async Task<IActionResult> Delete([FromBody] DeleteQuotationRequest request)
        {
            // An absent body or Quotation model returns 400, with 404 as the code inside the body.
            if (request == null ||
                request.Quotation == null)
            {
                var responseError = ApiResponse<object>.FailResponse(404, "پیش فاکتوری صادر یافت ");
                return BadRequest(responseError);
            }
            // Either key is enough: a positive QuotationId, or failing that a positive Number.
            // Example: QuotationId null and Number 15 passes, while both null or both 0 are
            // refused.
            if (request.Quotation.QuotationId == null || request.Quotation.QuotationId <= 0)
            {
                if(request.Quotation.Number == null || request.Quotation.Number <= 0)
                {
                    return BadRequest(ApiResponse<object>.FailResponse(500, "شناسه پیش فاکتور یا شماره پیش فاکتور را وارد کنید"));

                }
            }
            // The whole delete model, with whichever key was supplied, goes to the service. A
            // result of zero or less is reported as a failed delete.
            var result = await _quotationService.DeleteQuotationAsync(request.Quotation);
            if (result > 0)
            {
                var response = ApiResponse<object>.SuccessResponse(new
                {
                    result = result
                },
                "عملیات با موفقیت انجام شد");
                return Ok(response);
            }
            else
            {
                var response = ApiResponse<object>.FailResponse(500, "پیش فاکتوری حذف نشد");
                return BadRequest(response);
            }
        }
        #endregion

        #region Get

        /// <summary>
        /// The request is forwarded to the service without any checks.
        /// </summary>
        [HttpPost]

 

        [Authorize]
        public async Task<IActionResult> Get([FromBody] GetQuotationRequest request)
        {
            var Quotation = await _quotationService.GetQuotationAsync(request);
            // Null and an empty list share the failure branch, so a filter that matches no
            // quotations answers 400 rather than 200 with an empty list.
            if (Quotation != null && Quotation.Count > 0)
            {
                var response = ApiResponse<object>.SuccessResponse(new
                {
                    result = Quotation
                },
                "عملیات با موفقیت انجام شد");
                return Ok(response);
            }
            else
            {
                var response = ApiResponse<object>.FailResponse(500, "پیش فاکتوری یافت نشد");
                return BadRequest(response);
            }

        }
        #endregion
        #region QuotationToInvoice

        /// <summary>
        /// Conversion takes the same request type as Get. A positive integer from the service is
        /// returned in the result field; zero or less gives 400.
        /// </summary>
        [HttpPost]

        [Authorize]
        public async Task<IActionResult> ToInvoice([FromBody] GetQuotationRequest request)
        {
            var QuotationToInvoice = await _quotationService.QuotationToInvoiceAsync(request);
            if (QuotationToInvoice >0)
            {
                var response = ApiResponse<object>.SuccessResponse(new
                {
                    result = QuotationToInvoice
                },
                "عملیات با موفقیت انجام شد");
                return Ok(response);
            }
            else
            {
                var response = ApiResponse<object>.FailResponse(500, "پیش فاکتوری صادر نشد");
                return BadRequest(response);
            }
        }
        #endregion
        #endregion
    }
}
