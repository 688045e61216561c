/*
 * Exposes one authorized POST endpoint, api/v1/SaleType/Get, that forwards the body to
 * ISaleTypeService and returns the list inside an ApiResponse.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Torleza.Modules.SLS.DTOs.SaleType;
using Torleza.Modules.SLS.Services.SaleType;
using Torleza.Modules.Shared.Models;

namespace Torleza.Modules.SLS.Controllers
{
    [ApiController]
    [Route("api/v1/[controller]/[action]")]
    public class SaleTypeController : ControllerBase
    {
        /// <summary>
        /// Injected in the constructor and the controller's only state.
        /// </summary>
        private readonly ISaleTypeService _saleTypeService;
        public SaleTypeController(
            ISaleTypeService saleTypeService)
        {
            _saleTypeService = saleTypeService;
        }


        #region SaleType
        #region Get

        [HttpPost]

 
        [Authorize]
        public async Task<IActionResult> Get([FromBody] GetSaleTypeRequest request)
        {
            var SaleType = await _saleTypeService.GetSaleTypeAsync(request);
            // Null and an empty list both go to the failure branch. BadRequest makes the HTTP
            // status 400, and the 500 passed to FailResponse appears only in the body.
            if (SaleType != null && SaleType.Count > 0)
            {
                var response = ApiResponse<object>.SuccessResponse(new
                {
                    result = SaleType
                },
                "عملیات با موفقیت انجام شد");
                return Ok(response);
            }
            else
            {
                var response = ApiResponse<object>.FailResponse(500, "نوع فروش یافت نشد");
                return BadRequest(response);
            }

        }
        #endregion
        #endregion
    }
}
