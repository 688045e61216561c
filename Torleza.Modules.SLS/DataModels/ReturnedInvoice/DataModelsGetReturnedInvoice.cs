/*
 * Carries one returned-invoice header as read back. Its fields match DataModelsGetInvoice, except
 * that the key is ReturnedInvoiceID and the lines sit in ReturnedInvoiceItem.
 */
namespace Torleza.Modules.SLS.DataModels.ReturnedInvoice
{
    public class DataModelsGetReturnedInvoice
    {
        /// <summary>
        /// QuotationRef, ReturnedInvoiceID and CustomerPartyRef are all nullable, so a header may
        /// carry none of them.
        /// </summary>
        public int? QuotationRef { get; set; }
    public int? ReturnedInvoiceID { get; set; }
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
    /// Price, PriceInBaseCurrency and Rate are non-nullable and read 0 when unset. The discount,
    /// addition and tax amounts can be null.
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
        /// No initializer, so this is null until assigned.
        /// </summary>
        public List<DataModelsGetReturnedInvoiceItem> ReturnedInvoiceItem {get;set;}
    }
}
