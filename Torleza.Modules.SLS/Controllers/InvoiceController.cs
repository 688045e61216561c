/*
 * Exposes invoice save, delete and query as authorized POST endpoints that check the request body
 * and pass it to an injected IInvoiceService. Each action wraps the service's answer in
 * ApiResponse. Save and Delete get a number back and return Ok when it is positive. Get gets a
 * list back and returns Ok when it has entries. Every other outcome returns BadRequest.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Torleza.Modules.Shared.Models;
using Torleza.Modules.SLS.DataModels.Invoice;
using Torleza.Modules.SLS.DTOs.Invoice;
using Torleza.Modules.SLS.Services.Invoice;
namespace Torleza.Modules.SLS.Controllers
{

    /// <summary>
    /// With the [action] token, each method is reached at api/v1/Invoice/ plus its own name, for
    /// example api/v1/Invoice/Save.
    /// </summary>
    [ApiController]
    [Route("api/v1/[controller]/[action]")]
    public class InvoiceController : ControllerBase
    {
        /// <summary>
        /// Set once by the constructor through dependency injection; it is the controller's only
        /// state.
        /// </summary>
        private readonly IInvoiceService _invoiceService;

        public InvoiceController(IInvoiceService invoiceService)
        {
            _invoiceService=invoiceService;
        }


        
        [HttpPost]
        [Authorize]
        public async Task<IActionResult> Save([FromBody] CreateInvoiceRequest request)
        {

            // A body with an empty InvoiceItems list fails here just like a missing one.
            // BadRequest sends HTTP 400; the 404 is only the code inside the ApiResponse body.
            if (request == null
            || request.Invoice == null
            || request.InvoiceItems == null
            || request.InvoiceItems.Count == 0)
            {
                return BadRequest(ApiResponse<object>.FailResponse(404, "فاکتوری صادر یافت "));
            }
            // A positive CustomerPartyRef identifies the customer and skips the nested checks.
            // Otherwise code, phone and identification code are tried in turn, and the request is
            // rejected only when all three count as empty.
            if (request.Invoice.CustomerPartyRef == null || request.Invoice.CustomerPartyRef <= 0)
            {
                // A value counts as empty when it is null, zero length, "0", or exactly "null" or
                // "string" in lower, title or upper case. Matches are exact, so "nULL" counts as
                // given. Example: Ref 0, code "string", phone "12345" passes on the phone.
                if (request.Invoice.CustomerPartyCode?.Length == 0 || request.Invoice.CustomerPartyCode == "null" || request.Invoice.CustomerPartyCode == null || request.Invoice.CustomerPartyCode == "0" || request.Invoice.CustomerPartyCode == "string" || request.Invoice.CustomerPartyCode == "String" || request.Invoice.CustomerPartyCode == "STRING" || request.Invoice.CustomerPartyCode == "NULL" || request.Invoice.CustomerPartyCode == "Null")
                {
                    if (request.Invoice.CustomerPartyPhone?.Length == 0 || request.Invoice.CustomerPartyPhone == "null" || request.Invoice.CustomerPartyPhone == null || request.Invoice.CustomerPartyPhone == "0" || request.Invoice.CustomerPartyPhone == "string" || request.Invoice.CustomerPartyPhone == "String" || request.Invoice.CustomerPartyPhone == "STRING" || request.Invoice.CustomerPartyPhone == "NULL" || request.Invoice.CustomerPartyPhone == "Null")
                    {
                        if (request.Invoice.CustomerPartyIdentificationCode?.Length == 0 || request.Invoice.CustomerPartyIdentificationCode == "null" || request.Invoice.CustomerPartyIdentificationCode == null || request.Invoice.CustomerPartyIdentificationCode == "0" || request.Invoice.CustomerPartyIdentificationCode == "string" || request.Invoice.CustomerPartyIdentificationCode == "String" || request.Invoice.CustomerPartyIdentificationCode == "STRING" || request.Invoice.CustomerPartyIdentificationCode == "NULL" || request.Invoice.CustomerPartyIdentificationCode == "Null")
                        {
                            return BadRequest(ApiResponse<object>.FailResponse(500, "کد مشتری یا شناسه مشتری یا شماره موبایل مشتری یا کد ملی مشتری را وارد کنید"));
                        }
                    }
                }
            }
            // Any positive return is success and goes back to the client as the result property.
            // Zero or less gives BadRequest with code 500 in the body.
            var result = await _invoiceService.CreateInvoiceAsync(request.Invoice, request.InvoiceItems);
            if (result > 0)
            {
                var response = ApiResponse<object>.SuccessResponse(new { result }, "عملیات با موفقیت انجام شد");
                return Ok(response);
            }
            else
            {
                var response = ApiResponse<object>.FailResponse(500, "پیش فاکتوری صادر نشد");
                return BadRequest(response);
            }


        }



        [HttpPost]
        [Authorize]
        public async Task<IActionResult> Delete([FromBody] DeleteInvoiceRequest request)
        {
            
            // Unlike Save, a delete needs no items, only the header.
            if (request == null
            || request.Invoice == null)
            {
                return BadRequest(ApiResponse<object>.FailResponse(404, " فاکتوری صادر یافت "));
            }
            // Either identifier is enough; InvoiceId 0 with Number 15 is accepted.
            if (request.Invoice.InvoiceId == null || request.Invoice.InvoiceId <= 0)
            {
                if (request.Invoice.Number == null || request.Invoice.Number <= 0)
                {
                  return BadRequest(ApiResponse<object>.FailResponse(500, "شناسه فاکتور یا شماره فاکتور را وارد کنید"));
                }
            }
            var result = await _invoiceService.DeleteInvoiceAsync(request.Invoice);
            if (result > 0)
            {
                var response = ApiResponse<object>.SuccessResponse(new { result }, "عملیات با موفقیت انجام شد");
                return Ok(response);
            }
            else
            {
                var response = ApiResponse<object>.FailResponse(500, "پیش فاکتوری حذف نشد");
                return BadRequest(response);
            }


        }



        [HttpPost]
        [Authorize]
        public async Task<IActionResult> Get([FromBody] GetInvoiceRequest request)
        {

            // A null result and an empty list both end in BadRequest, so a query that matches
            // nothing never returns Ok.
            var result = await _invoiceService.GetInvoiceAsync(request);
            if (result != null && result.Count > 0)
            {
                var response = ApiResponse<object>.SuccessResponse(new { result }, "عملیات با موفقیت انجام شد");
                return Ok(response);
            }
            else
            {
                var response = ApiResponse<object>.FailResponse(500, "پیش فاکتوری یافت نشد");
                return BadRequest(response);
            }


        }



    }
}
