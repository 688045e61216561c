using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Torleza.Modules.ACC.DataModels.Voucher;
using Torleza.Modules.ACC.DTOs.Voucher;
using Torleza.Modules.ACC.Services.Voucher;
using Torleza.Modules.Shared.Models;

namespace Torleza.Modules.ACC.Controllers
{
    /// <summary>
    /// کنترلر سند حسابداری در حسابداری سپیدار
    /// </summary>
    [ApiController]
    [Route("api/v1/[controller]/[action]")]
    public class VoucherController : ControllerBase
    {
        private readonly IVoucherService _voucherService;

        /// <summary>
        /// کنترلر سند حسابداری در حسابداری سپیدار
        /// </summary>
        /// <param name="voucherService">سرویس سند حسابداری در حسابداری سپیدار</param>
        public VoucherController(IVoucherService voucherService)
        {
            _voucherService = voucherService;
        }

        /// <summary>
        /// ایجاد سند جدید در حساب سپیدار
        /// </summary>
        /// <param name="request">مدل انتقال سند جدید در حسابداری سپیدار</param>
        /// <returns>در صورت موفقیت شناسه سند و در صورت بروز خطا بازگشت خطا</returns>
        [HttpPost]
        [Authorize]
        public async Task<IActionResult> Save([FromBody] CreateVoucherRequest request)
        {
            // Body and its Voucher object must both be present; a missing body is answered with
            // code 404.
            if (request == null || request.Voucher == null)
                return BadRequest(ApiResponse<object>.FailResponse(404, "اطلاعات سند وارد نشده است"));

            // A voucher with no items is rejected before any item is checked.
            if (request.Voucher.VoucherItems == null || !request.Voucher.VoucherItems.Any())
                return BadRequest(ApiResponse<object>.FailResponse(500, "حداقل یک ردیف سند باید وارد شود"));

            // Validation stops at the first bad item; later items are not checked. IssuerEntityRef
            // is a non-nullable int, so a missing value binds as 0 and fails.
            foreach (var item in request.Voucher.VoucherItems)
            {
                if ((item.AccountSLRef == null || item.AccountSLRef <= 0))
                    return BadRequest(ApiResponse<object>.FailResponse(500, "حساب معین ردیف سند الزامی است"));
                if (item.IssuerEntityRef <= 0)
                    return BadRequest(ApiResponse<object>.FailResponse(500, "IssuerEntityRef الزامی است"));
                if (string.IsNullOrWhiteSpace(item.IssuerEntityName))
                    return BadRequest(ApiResponse<object>.FailResponse(500, "IssuerEntityName الزامی است"));
                if (string.IsNullOrWhiteSpace(item.Description))
                    return BadRequest(ApiResponse<object>.FailResponse(500, "شرح ردیف سند الزامی است"));
            }

            // The items are passed separately from the voucher even though they come from the same
            // object.
            int res = await _voucherService.CreateVoucherAsync(request.Voucher, request.Voucher.VoucherItems);
            // The returned positive value is sent back as id; zero or less means the voucher was
            // not created.
            if (res > 0)
                return Ok(ApiResponse<object>.SuccessResponse(new { id = res }, "عملیات با موفقیت انجام شد"));
            return BadRequest(ApiResponse<object>.FailResponse(500, "سند ایجاد نشد"));
        }

        /// <summary>
        /// ویرایش سند ایجاد شده در حساب سپیدار
        /// </summary>
        /// <param name="request">مدل انتقال سند ویرایش در حسابداری سپیدار</param>
        /// <returns>در صورت موفقیت شناسه سند و در صورت بروز خطا بازگشت خطا</returns>
        [HttpPost]
        [Authorize]
        public async Task<IActionResult> Update([FromBody] CreateVoucherRequest request)
        {
            // VoucherId is required for update; a null id is treated as 0 and rejected.
            if (request == null || request.Voucher == null || (request.Voucher.VoucherId ?? 0) <= 0)
                return BadRequest(ApiResponse<object>.FailResponse(500, "شناسه سند برای ویرایش الزامی است"));

            // Unlike Save, items are not validated field by field here.
            if (request.Voucher.VoucherItems == null || !request.Voucher.VoucherItems.Any())
                return BadRequest(ApiResponse<object>.FailResponse(500, "حداقل یک ردیف سند باید وارد شود"));

            int res = await _voucherService.UpdateVoucherAsync(request.Voucher, request.Voucher.VoucherItems);
            if (res > 0)
                return Ok(ApiResponse<object>.SuccessResponse(new { id = res }, "عملیات با موفقیت انجام شد"));
            return BadRequest(ApiResponse<object>.FailResponse(500, "سند ویرایش نشد"));
        }

        /// <summary>
        /// حذف سند ایجاد شده در حساب سپیدار
        /// </summary>
        /// <param name="request">مدل انتقال سند حذف در حسابداری سپیدار</param>
        /// <returns>در صورت موفقیت شناسه سند و در صورت بروز خطا بازگشت خطا</returns>
        [HttpPost]
        [Authorize]
        public async Task<IActionResult> Delete([FromBody] DeleteVoucherRequest request)
        {
            if (request == null)
                return BadRequest(ApiResponse<object>.FailResponse(500, "اطلاعات حذف وارد نشده است"));

            // Either a positive VoucherId or a positive Number must be given.
            if ((request.VoucherId == null || request.VoucherId <= 0) &&
                (request.Number == null || request.Number <= 0))
                return BadRequest(ApiResponse<object>.FailResponse(500, "شناسه یا شماره سند را وارد کنید"));

            int res = await _voucherService.DeleteVoucherAsync(request);
            if (res > 0)
                return Ok(ApiResponse<object>.SuccessResponse(new { id = res }, "عملیات با موفقیت انجام شد"));
            return BadRequest(ApiResponse<object>.FailResponse(500, "سند حذف نشد"));
        }

        /// <summary>
        /// دریافت اسناد حساب سپیدار
        /// </summary>
        /// <param name="request">مدل انتقال فیلترینگ پرس و جوی دریافت سند از حسابداری سپیدار</param>
        /// <returns>در صورت موفقیت لیست سند و در صورت بروز خطا بازگشت خطا</returns>
        [HttpPost]
        [Authorize]
        public async Task<IActionResult> Get([FromBody] GetVoucherRequest request)
        {
            // Unlike the other controllers, a missing body here returns code 500.
            if (request == null)
                return BadRequest(ApiResponse<object>.FailResponse(500, "اطلاعات درخواست وارد نشده است"));

            // Take must be at least 1 and Skip at least 0.
            if (request.Take <= 0)
                return BadRequest(ApiResponse<object>.FailResponse(500, "Take باید بزرگتر از صفر باشد"));
            if (request.Skip < 0)
                return BadRequest(ApiResponse<object>.FailResponse(500, "Skip نمی‌تواند منفی باشد"));

            var vouchers = await _voucherService.GetVoucherAsync(request);
            // No vouchers found is answered as an error response.
            if (vouchers != null && vouchers.Count > 0)
                return Ok(ApiResponse<object>.SuccessResponse(new { vouchers },
                    "عملیات با موفقیت انجام شد"));
            return BadRequest(ApiResponse<object>.FailResponse(500, "سندی یافت نشد"));
        }
    }
}
