/*
 * Wraps one voucher model sent to create a voucher.
 */
using Torleza.Modules.ACC.DataModels.Voucher;

namespace Torleza.Modules.ACC.DTOs.Voucher
{
    public class CreateVoucherRequest
    {
        public DataModelsVoucher Voucher { get; set; }
    }
}
