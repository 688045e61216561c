/*
 * Carries one invoice header as read back. It includes the customer name, dates, and totals in
 * both document and base currency. It also holds audit fields and the lines in InvoiceItem.
 */
namespace Torleza.Modules.SLS.DataModels.Invoice
{
    public class DataModelsGetInvoice
    {
        public int? QuotationRef { get; set; }
        /// <summary>
        /// InvoiceID and Number are both nullable, so a model can exist with neither set.
        /// </summary>
        public int? InvoiceID { get; set; }
        public int? CustomerPartyRef { get; set; }
        public string CustomerRealName { get; set; }
        public int SaleTypeRef { get; set; }
        public int? PartyAddressRef { get; set; }
        public int? Number { get; set; }
        public DateTime? Date { get; set; }
        public DateTime? ExpirationDate { get; set; }
        public int CurrencyRef { get; set; }
        public int? DeliveryLocationRef { get; set; }
        /// <summary>
        /// Price, PriceInBaseCurrency and Rate are non-nullable and read 0 when unset. Discount,
        /// addition and tax may be null.
        /// </summary>
        public decimal Price { get; set; }
        public decimal PriceInBaseCurrency { get; set; }
        public decimal? Discount { get; set; }
        public decimal? DiscountInBaseCurrency { get; set; }
        public decimal? Addition { get; set; }
        public decimal? AdditionInBaseCurrency { get; set; }
        public decimal? Tax { get; set; }
        public decimal? TaxInBaseCurrency { get; set; }
        public decimal Rate { get; set; }
        public int Version { get; set; }
        public int Creator { get; set; }
        public DateTime CreationDate { get; set; }
        public int LastModifier { get; set; }
        public DateTime LastModificationDate { get; set; }
        public bool Closed { get; set; }
        public int FiscalYearRef { get; set; }
        public int? ReceiptRef { get; set; }
        public int? PaymentRef { get; set; }
        /// <summary>
        /// Has no initializer, so it is null until assigned; readers should expect null as well as
        /// an empty list.
        /// </summary>
        public List<DataModelGetInvoiceItem> InvoiceItem { get; set; }

    }
}
