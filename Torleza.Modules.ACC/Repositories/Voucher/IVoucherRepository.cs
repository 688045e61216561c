/*
 * Declares async voucher persistence: insert and update take a voucher entity with its VoucherItem
 * rows, delete takes a DeleteVoucherRequest, reads return DataModelsVoucher lists.
 */
using Torleza.Modules.ACC.Models.Voucher;
using Torleza.Modules.ACC.DataModels.Voucher;
using Torleza.Modules.ACC.DTOs.Voucher;

namespace Torleza.Modules.ACC.Repositories.Voucher
{
    public interface IVoucherRepository
    {
        /// <summary>
        /// Full qualification is needed because a bare Voucher here resolves to the enclosing
        /// namespace segment.
        /// </summary>
        Task<int> InsertVoucherAsync(Torleza.Modules.ACC.Models.Voucher.Voucher voucher, List<VoucherItem> items);
        Task<int> UpdateVoucherAsync(Torleza.Modules.ACC.Models.Voucher.Voucher voucher, List<VoucherItem> items);
        Task<int> DeleteVoucherAsync(DeleteVoucherRequest request);
        Task<List<DataModelsVoucher>> GetVoucherAsync(GetVoucherRequest request);
    }
}
