/*
 * Exposes one authorized POST endpoint, reached as api/v1/PriceNoteItem/Get with the query in the
 * JSON body. It passes the query to IPriceNoteItemService and wraps the returned list in an
 * ApiResponse. A null or empty list is reported as a failure with HTTP status 400.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Torleza.Modules.SLS.DTOs.PriceNoteItem;
using Torleza.Modules.Shared.Models;

namespace Torleza.Modules.SLS.Controllers
{
    [ApiController]
    [Route("api/v1/[controller]/[action]")]
    public class PriceNoteItemController : ControllerBase
    {
        private readonly IPriceNoteItemService _PriceNoteItemService;
        public PriceNoteItemController(
            IPriceNoteItemService PriceNoteItemService)
        {
            _PriceNoteItemService = PriceNoteItemService;
        }

        #region PriceNoteItem


        [HttpPost]

 

        [Authorize]
        public async Task<IActionResult> Get([FromBody] GetPriceNoteItemRequest request)
        {
            // Null and a zero-count list take the same branch, so a query that matches nothing
            // answers 400 rather than 200 with an empty result.
            var PriceNoteItem = await _PriceNoteItemService.GetPriceNoteItemAsync(request);
            if (PriceNoteItem != null && PriceNoteItem.Count > 0)
            {
                var response = ApiResponse<object>.SuccessResponse(new
                {
                    result = PriceNoteItem
                },
                "عملیات با موفقیت انجام شد");
                return Ok(response);
            }
            else
            {
                // The 500 passed to FailResponse appears only in the body; BadRequest sets the
                // HTTP status to 400.
                var response = ApiResponse<object>.FailResponse(500, "نوع فروش یافت نشد");
                return BadRequest(response);
            }

        }
        #endregion
    }
}
