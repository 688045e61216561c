/*
 * Stored quotation line, tied to its header through QuotationRef. Nearly all amounts are plain
 * decimals that read 0 when unset; only SecondaryQuantity, Tax, Duty, their base-currency twins,
 * UsedQuantity and ProductPackQuantity are nullable.
 */
namespace Torleza.Modules.SLS.Models.Quotation
{
    public class QuotationItem
    {
        public int QuotationItemID { get; set; }
        public int QuotationRef { get; set; }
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
        public decimal PriceInfoDiscountRate { get; set; }
        public decimal PriceInfoPriceDiscount { get; set; }
        public decimal PriceInfoPercentDiscount { get; set; }
        public decimal AggregateAmountDiscountRate { get; set; }
        public decimal AggregateAmountPriceDiscount { get; set; }
        public decimal AggregateAmountPercentDiscount { get; set; }
        public decimal CustomerDiscount { get; set; }
        public decimal CustomerDiscountRate { get; set; }
        /// <summary>
        /// Addition and AdditionInBaseCurrency are non-nullable here, unlike InvoiceItem, where
        /// they are decimal?.
        /// </summary>
        public decimal Addition { get; set; }
        public decimal AdditionInBaseCurrency { get; set; }
        public decimal? Tax { get; set; }
        public decimal? TaxInBaseCurrency { get; set; }
        public decimal? Duty { get; set; }
        public decimal? DutyInBaseCurrency { get; set; }
        public decimal AdditionFactor_VatEffective { get; set; }
        public decimal AdditionFactorInBaseCurrency_VatEffective { get; set; }
        public decimal AdditionFactor_VatIneffective { get; set; }
        public decimal AdditionFactorInBaseCurrency_VatIneffective { get; set; }
        public decimal NetPriceInBaseCurrency { get; set; }
        public decimal Rate { get; set; }
        /// <summary>
        /// UsedQuantity is nullable, so null and 0 remain distinct here.
        /// </summary>
        public decimal? UsedQuantity { get; set; }
        public string Description { get; set; }
        public string Description_En { get; set; }
        public int? DiscountQuotationItemRef { get; set; }
        public int? ProductPackRef { get; set; }
        public decimal? ProductPackQuantity { get; set; }
        /// <summary>
        /// Both flags are plain bool and read false when unset.
        /// </summary>
        public bool IsAggregateDiscountInvoiceItem { get; set; }
        public bool IsReadyForProductOrder { get; set; }
        /// <summary>
        /// TaxRate and DutyRate are plain decimals that read 0 when unset, while the input line
        /// shape leaves them nullable.
        /// </summary>
        public decimal TaxRate { get; set; }
        public decimal DutyRate { get; set; }
    }
}
