using Torleza.Modules.ACC.DataModels.Voucher;
using Torleza.Modules.ACC.DTOs.Voucher;

namespace Torleza.Modules.ACC.Services.Voucher
{
    /// <summary>
    /// Voucher service behind VoucherController; all int results count as success only when
    /// positive.
    /// Contract for writing, deleting and reading journal vouchers; create and update both take the
    /// header and its full list of line items together.
    /// </summary>
    public interface IVoucherService
    {
        /// <summary>
        /// Items are passed alongside the voucher rather than read from its VoucherItems.
        /// </summary>
        Task<int> CreateVoucherAsync(DataModelsVoucher voucher, List<DataModelsVoucherItem> items);
        Task<int> UpdateVoucherAsync(DataModelsVoucher voucher, List<DataModelsVoucherItem> items);
        Task<int> DeleteVoucherAsync(DeleteVoucherRequest request);
        Task<List<DataModelsVoucher>> GetVoucherAsync(GetVoucherRequest request);
    }
}
