/*
 * Carries voucher filters (id, several numbers, state, type and search text) plus sort and paging.
 * Take has no initialiser, so it is zero until set.
 */
namespace Torleza.Modules.ACC.DTOs.Voucher
{
    public class GetVoucherRequest
    {
        public int? VoucherId { get; set; }
        public int? Number { get; set; }
        public int? ReferenceNumber { get; set; }
        public int? SecondaryNumber { get; set; }
        public int? State { get; set; }
        public int? Type { get; set; }
        public string? Search { get; set; }
        public string? SortBy { get; set; }
        public bool SortDesc { get; set; } = true;

        public long Take { get; set; }
        public long Skip { get; set; } = 0;

    }

}
