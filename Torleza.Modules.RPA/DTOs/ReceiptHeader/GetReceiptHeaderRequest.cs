/*
 * Query options for reading receipt headers: optional id, number, DlRef, type, state, currency and
 * fiscal year filters, a DateFrom/DateTo range, description and creator form text, plus sort
 * column, direction and paging counts.
 */
namespace Torleza.Modules.RPA.DTOs.ReceiptHeader
{
    public class GetReceiptHeaderRequest
    {
        public int? ReceiptHeaderId { get; set; }
        public int? Number { get; set; }
        public int? DlRef { get; set; }
        public int? Type { get; set; }
        public int? State { get; set; }
        public int? CurrencyRef { get; set; }
        public int? FiscalYearRef { get; set; }
        public DateTime? DateFrom { get; set; }
        public DateTime? DateTo { get; set; }
        public string? Description { get; set; }
        public string? CreatorForm { get; set; }
        public string? SortBy { get; set; }
        public bool SortDesc { get; set; }
        public long? Take { get; set; }
        public long? Skip { get; set; }
    }
}
