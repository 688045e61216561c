/*
 * Handles returned-invoice endpoints: saving one with its items, deleting one by id or number, and
 * listing them. Every action validates the body where needed and makes a single call on
 * IReturnedInvoiceService. It wraps the outcome in an ApiResponse. Positive integers and non-empty
 * lists count as success; everything else is sent as BadRequest with HTTP status 400.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Torleza.Modules.SLS.DataModels.ReturnedInvoice;
using Torleza.Modules.SLS.DTOs.ReturnedInvoice;
using Torleza.Modules.SLS.Services.ReturnedInvoice;
using Torleza.Modules.Shared.Models;

namespace Torleza.Modules.SLS.Controllers
{
    [ApiController]
    [Route("api/v1/[controller]/[action]")]
    public class ReturnedInvoiceController : ControllerBase
    {
        /// <summary>
        /// Sole dependency; all reads and writes pass through it.
        /// </summary>
        private readonly IReturnedInvoiceService _returnedInvoiceService;

        public ReturnedInvoiceController(
        IReturnedInvoiceService returnedInvoiceService)
        {
            _returnedInvoiceService = returnedInvoiceService;
        }

        #region ReturnedInvoice

        #region Save
        /// <summary>
        /// Reached as POST api/v1/ReturnedInvoice/Save.
        /// </summary>
        [HttpPost]
        [Authorize]
        public async Task<IActionResult> Save([FromBody] CreateReturnedInvoiceRequest request)
        {
            // A body with no header, or with a null or empty ReturnedInvoiceItem list, is refused
            // before the service is called. So this action never stores a return with no lines.
            if (request == null ||
                request.ReturnedInvoice == null ||
                request.ReturnedInvoiceItem == null ||
                request.ReturnedInvoiceItem.Count == 0)
            {
                var responseError = ApiResponse<object>.FailResponse(404, "فاکتوری صادر یافت ");
                return BadRequest(responseError);
            }
            // A positive CustomerPartyRef suffices. Without it, the request fails only if the
            // code, the phone and the identification code are all placeholders. Example: Ref null
            // and code "C-7" passes at the first nested check.
            if (request.ReturnedInvoice.CustomerPartyRef == null || request.ReturnedInvoice.CustomerPartyRef <= 0)
            {
                // A placeholder is null, zero-length, "0" or one of the exact spellings listed.
                // Matching is case-sensitive and untrimmed, so " " or "nUll" count as supplied.
                if (
                    request.ReturnedInvoice.CustomerPartyCode?.Length == 0
                    || request.ReturnedInvoice.CustomerPartyCode == "null"
                    || request.ReturnedInvoice.CustomerPartyCode == null
                    || request.ReturnedInvoice.CustomerPartyCode == "0"
                    || request.ReturnedInvoice.CustomerPartyCode == "string"
                    || request.ReturnedInvoice.CustomerPartyCode == "String"
                    || request.ReturnedInvoice.CustomerPartyCode == "STRING"
                    || request.ReturnedInvoice.CustomerPartyCode == "NULL"
                    || request.ReturnedInvoice.CustomerPartyCode == "Null"
                )
                {
                    if (
                        request.ReturnedInvoice.CustomerPartyPhone?.Length == 0
                        || request.ReturnedInvoice.CustomerPartyPhone == "null"
                        || request.ReturnedInvoice.CustomerPartyPhone == null
                        || request.ReturnedInvoice.CustomerPartyPhone == "0"
                        || request.ReturnedInvoice.CustomerPartyPhone == "string"
                        || request.ReturnedInvoice.CustomerPartyPhone == "String"
                        || request.ReturnedInvoice.CustomerPartyPhone == "STRING"
                        || request.ReturnedInvoice.CustomerPartyPhone == "NULL"
                        || request.ReturnedInvoice.CustomerPartyPhone == "Null"
                    )
                    {
                        if (
                            request.ReturnedInvoice.CustomerPartyIdentificationCode?.Length == 0
                            || request.ReturnedInvoice.CustomerPartyIdentificationCode == "null"
                            || request.ReturnedInvoice.CustomerPartyIdentificationCode == null
                            || request.ReturnedInvoice.CustomerPartyIdentificationCode == "0"
                            || request.ReturnedInvoice.CustomerPartyIdentificationCode == "string"
                            || request.ReturnedInvoice.CustomerPartyIdentificationCode == "String"
                            || request.ReturnedInvoice.CustomerPartyIdentificationCode == "STRING"
                            || request.ReturnedInvoice.CustomerPartyIdentificationCode == "NULL"
                            || request.ReturnedInvoice.CustomerPartyIdentificationCode == "Null"
                        )
                        {
                            return BadRequest(ApiResponse<object>.FailResponse(500, "کد مشتری یا شناسه مشتری یا شماره موبایل مشتری یا کد ملی مشتری را وارد کنید"));
                        }
                    }
                }
            }

            // Header and item list are handed to the service in one call, and only the sign of the
            // returned integer is checked.
            var result = await _returnedInvoiceService.CreateReturnedInvoiceAsync(request.ReturnedInvoice, request.ReturnedInvoiceItem);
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
        /// <summary>
        /// Binds DataModelsDeleteReturnedInvoice straight from the body, with no request wrapper,
        /// and passes that same object to the service.
        /// </summary>
        [HttpPost]
        [Authorize]
        public async Task<IActionResult> Delete([FromBody] DataModelsDeleteReturnedInvoice request)
        {
            if (request == null)
            {
                var responseError = ApiResponse<object>.FailResponse(404, " فاکتوری صادر یافت ");
                return BadRequest(responseError);
            }
            // A positive ReturnedInvoiceID is enough; otherwise a positive Number is needed.
            // Example: ReturnedInvoiceID 0 and Number 42 passes, while both null is refused.
            if (request.ReturnedInvoiceID == null || request.ReturnedInvoiceID <= 0)
            {
                if (request.Number == null || request.Number <= 0)
                {
                    return BadRequest(ApiResponse<object>.FailResponse(500, "شناسه فاکتور یا شماره فاکتور را وارد کنید"));

                }
            }
            // Zero or a negative result is reported as a failed delete with HTTP 400.
            var result = await _returnedInvoiceService.DeleteReturnedInvoiceAsync(request);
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
        /// Filtering is left entirely to the service, and the request is forwarded without checks.
        /// </summary>
        [HttpPost]

 

        [Authorize]
        public async Task<IActionResult> Get([FromBody] GetReturnedInvoiceRequest request)
        {
            var Invoice = await _returnedInvoiceService.GetReturnedInvoiceAsync(request);
            // Null and an empty list both give 400, so a client cannot tell an empty match from a
            // failed lookup by status alone.
            if (Invoice != null && Invoice.Count > 0)
            {
                var response = ApiResponse<object>.SuccessResponse(new
                {
                    result = Invoice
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
        #endregion
    }
}
