namespace Torleza.Modules.SLS.DataModels.Invoice
{
    /// <summary>
    /// Input shape for one invoice line, sent to the service together with its header. All members
    /// are nullable, so new lines may omit ids; InvoiceRef is not read, as the line is stored under
    /// that header.
    /// </summary>
    public class DataModelsCreateInvoiceItem
    {
        public int? InvoiceItemID { get; set; }
        public int? InvoiceRef { get; set; }
        public int? RowID { get; set; }
        /// <summary>
        /// ItemRef and ItemCode are both optional, so a line can name its item either way.
        /// </summary>
        public int? ItemRef { get; set; }
        public string? ItemCode { get; set; }
        public int? TracingRef { get; set; }
        public int? StockRef { get; set; }
        public decimal? Quantity { get; set; }
        public decimal? SecondaryQuantity { get; set; }
        public decimal? Fee { get; set; }
        public decimal? Price { get; set; }
        public decimal? PriceInBaseCurrency { get; set; }
        public decimal? Discount { get; set; }
        public decimal? DiscountInBaseCurrency { get; set; }
        public decimal? PriceInfoDiscountRate { get; set; }
        public decimal? PriceInfoPriceDiscount { get; set; }
        public decimal? PriceInfoPercentDiscount { get; set; }
        public decimal? CustomerDiscount { get; set; }
        public decimal? CustomerDiscountRate { get; set; }
        public decimal? AggregateAmountDiscountRate { get; set; }
        public decimal? AggregateAmountPriceDiscount { get; set; }
        public decimal? AggregateAmountPercentDiscount { get; set; }
        public decimal? Addition { get; set; }
        public decimal? AdditionInBaseCurrency { get; set; }
        public decimal? Tax { get; set; }
        public decimal? TaxInBaseCurrency { get; set; }
        public decimal? Duty { get; set; }
        public decimal? DutyInBaseCurrency { get; set; }
        public decimal? AdditionFactor_VatEffective { get; set; }
        public decimal? AdditionFactorInBaseCurrency_VatEffective { get; set; }
        public decimal? AdditionFactor_VatIneffective { get; set; }
        public decimal? AdditionFactorInBaseCurrency_VatIneffective { get; set; }
        public decimal? NetPriceInBaseCurrency { get; set; }
        public decimal? Rate { get; set; }
        /// <summary>
        /// QuotationItemRef and OrderItemRef link back to source lines, and either may be null.
        /// Set when the line is drawn from a quotation line.
        /// </summary>
        public int? QuotationItemRef { get; set; }
        public int? OrderItemRef { get; set; }
        public string? Description { get; set; }
        public string? Description_En { get; set; }
        /// <summary>
        /// DiscountInvoiceItemRef and DiscountItemGroupRef are optional links, null when not sent.
        /// </summary>
        public int? DiscountInvoiceItemRef { get; set; }
        public int? ProductPackRef { get; set; }
        public decimal? ProductPackQuantity { get; set; }
        public int? DiscountItemGroupRef { get; set; }
        public bool? IsAggregateDiscountInvoiceItem { get; set; }
        /// <summary>
        /// The bank fee amount and its base-currency twin are both optional.
        /// </summary>
        public decimal? BankFeeForCurrencySale { get; set; }
        public decimal? BankFeeForCurrencySaleInBaseCurrency { get; set; }
        /// <summary>
        /// This is nullable in the payload but non-nullable in InvoiceItem, where it reads 0 when
        /// not assigned.
        /// </summary>
        public decimal? TaxPayerCurrencyPurchaseRate { get; set; }
        public decimal? NetPrice { get; set; }
    }
}
