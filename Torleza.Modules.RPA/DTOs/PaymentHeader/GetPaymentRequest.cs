/*
 * Query options for reading payments: optional filters on id, number, DlRef, currency, fiscal
 * year, type, state, item type, cash, account, voucher and receipt references, creator form, a
 * FromDate/ToDate range and free text, plus sort column, direction and paging counts. Every filter
 * is nullable; SortDesc is the one plain bool.
 */
namespace Torleza.Modules.RPA.DTOs.PaymentHeader
{
    public class GetPaymentRequest
    {
        public int? PaymentHeaderId { get; set; }
        public int? Number { get; set; }
        public int? DlRef { get; set; }
        public int? CurrencyRef { get; set; }
        public int? FiscalYearRef { get; set; }
        public int? Type { get; set; }
        public int? State { get; set; }
        public int? ItemType { get; set; }
        public int? CashRef { get; set; }
        public int? AccountSlRef { get; set; }
        public int? VoucherRef { get; set; }
        public int? ReceiptHeaderRef { get; set; }
        public string? CreatorForm { get; set; }
        public DateTime? FromDate { get; set; }
        public DateTime? ToDate { get; set; }
        public string? Search { get; set; }
        public string? SortBy { get; set; }
        public bool SortDesc { get; set; }
        public long? Take { get; set; }
        public long? Skip { get; set; }
    }
}
