/*
 * Filters for a returned-invoice lookup by number, customer, quotation or returned-invoice id;
 * SortDesc starts true, and Take and Skip are nullable longs.
 */
namespace Torleza.Modules.SLS.DTOs.ReturnedInvoice
{
    public class GetReturnedInvoiceRequest
    {
        public int? Number { get; set; }
        public int? CustomerPattyRef { get; set; }
        public string CustomerPartyCode { get; set; }
        public int? QuotationId { get; set; }
        public int? ReturnedInvoiceId { get; set; }
        public string SortBy { get; set; }
        public bool SortDesc { get; set; } = true;
        public long? Take { get; set; }
        public long? Skip { get; set; }
    }
}
