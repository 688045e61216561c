/*
 * Carries an optional voucher id and number for a delete request.
 */
namespace Torleza.Modules.ACC.DTOs.Voucher
{
    public class DeleteVoucherRequest
    {
        public int? VoucherId { get; set; }
        public int? Number { get; set; }
    }
}
