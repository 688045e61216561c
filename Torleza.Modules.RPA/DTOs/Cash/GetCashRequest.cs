/*
 * Query options for reading cash records: optional id and title filters, sort column and
 * direction, and paging counts.
 */
namespace Torleza.Modules.RPA.DTOs.Cash
{
    public class GetCashRequest
    {
        public int? CashId { get; set; }
        public string? Title { get; set; }
        public string? SortBy { get; set; }
        public bool SortDesc { get; set; }
        public long? Take { get; set; }
        public long? Skip { get; set; }
    }
}
