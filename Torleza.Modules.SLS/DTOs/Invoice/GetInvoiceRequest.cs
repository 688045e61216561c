/*
 * Query filters for an invoice lookup: each filter is nullable so an unset one stays null,
 * SortDesc starts true, and Take and Skip are nullable longs.
 */
namespace Torleza.Modules.SLS.DTOs.Invoice
{
    public class GetInvoiceRequest
    {
        public int? Number { get; set; }
        public int? CustomerPattyRef { get; set; }
        public string CustomerPartyCode { get; set; }
        public int? QuotationId { get; set; }
        public int? InvoiceId { get; set; }
        public string SortBy { get; set; }
        public bool SortDesc { get; set; } = true;
        public long? Take { get; set; }
        public long? Skip { get; set; }
    }
}
