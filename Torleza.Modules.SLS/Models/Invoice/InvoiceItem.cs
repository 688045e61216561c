/*
 * Stored invoice line, tied to an Invoice through InvoiceRef. Quantity, Fee, Price, Discount and
 * the discount breakdowns are plain decimals that read 0 when unset, while Addition, Tax, Duty and
 * their base-currency twins stay nullable, as do Rate and NetPrice.
 */
namespace Torleza.Modules.SLS.Models.Invoice
{
    public class InvoiceItem
    {
        public int InvoiceItemID { get; set; }
        /// <summary>
        /// InvoiceRef is a plain int here, while the input line shape leaves it nullable; an unset
        /// value reads 0.
        /// </summary>
        public int InvoiceRef { get; set; }
        public int RowID { get; set; }
        public int ItemRef { get; set; }
        public int? TracingRef { get; set; }
        public int? StockRef { get; set; }
        public decimal Quantity { get; set; }
        public decimal? SecondaryQuantity { get; set; }
        public decimal Fee { get; set; }
        public decimal Price { get; set; }
        public decimal PriceInBaseCurrency { get; set; }
        public decimal Discount { get; set; }
        public decimal DiscountInBaseCurrency { get; set; }
        /// <summary>
        /// Three discount breakdowns follow, PriceInfo, Customer and AggregateAmount, each
        /// non-nullable, so a line without them reports 0 for every part.
        /// </summary>
        public decimal PriceInfoDiscountRate { get; set; }
        public decimal PriceInfoPriceDiscount { get; set; }
        public decimal PriceInfoPercentDiscount { get; set; }
        public decimal CustomerDiscount { get; set; }
        public decimal CustomerDiscountRate { get; set; }
        public decimal AggregateAmountDiscountRate { get; set; }
        public decimal AggregateAmountPriceDiscount { get; set; }
        public decimal AggregateAmountPercentDiscount { get; set; }
        public decimal? Addition { get; set; }
        public decimal? AdditionInBaseCurrency { get; set; }
        public decimal? Tax { get; set; }
        public decimal? TaxInBaseCurrency { get; set; }
        public decimal? Duty { get; set; }
        public decimal? DutyInBaseCurrency { get; set; }
        public decimal AdditionFactor_VatEffective { get; set; }
        public decimal AdditionFactorInBaseCurrency_VatEffective { get; set; }
        public decimal AdditionFactor_VatIneffective { get; set; }
        public decimal AdditionFactorInBaseCurrency_VatIneffective { get; set; }
        public decimal NetPriceInBaseCurrency { get; set; }
        public decimal? Rate { get; set; }
        /// <summary>
        /// QuotationItemRef and OrderItemRef are both nullable, so a line may point at either
        /// source, both or neither.
        /// </summary>
        public int? QuotationItemRef { get; set; }
        public int? OrderItemRef { get; set; }
        public string Description { get; set; }
        public string Description_En { get; set; }
        public int? DiscountInvoiceItemRef { get; set; }
        public int? ProductPackRef { get; set; }
        public decimal? ProductPackQuantity { get; set; }
        public int? DiscountItemGroupRef { get; set; }
        public bool IsAggregateDiscountInvoiceItem { get; set; }
        public decimal? BankFeeForCurrencySale { get; set; }
        public decimal? BankFeeForCurrencySaleInBaseCurrency { get; set; }
        /// <summary>
        /// TaxPayerCurrencyPurchaseRate is a plain decimal while its input counterpart is nullable,
        /// so an unset rate reads 0.
        /// </summary>
        public decimal TaxPayerCurrencyPurchaseRate { get; set; }
        public decimal? NetPrice { get; set; }
    }
}
