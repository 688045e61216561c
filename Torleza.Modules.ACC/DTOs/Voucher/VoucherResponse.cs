/*
 * Wraps the list of voucher models that a voucher query returns.
 */
using Torleza.Modules.ACC.DataModels.Voucher;

namespace Torleza.Modules.ACC.DTOs.Voucher
{
    public class VoucherResponse
    {
        public List<DataModelsVoucher> Vouchers { get; set; }
    }
}
