/*
 * Holds one returned invoice line as settable properties, tied by the int ReturnedInvoiceRef and
 * numbered by RowID. The discount is stored in several parts: the PriceInfo and AggregateAmount
 * groups each have a DiscountRate, a PriceDiscount and a PercentDiscount, and CustomerDiscount has
 * an amount and a rate. The class neither sums these parts nor checks them against Discount.
 * Unlike on the header, Discount and DiscountInBaseCurrency are non-nullable here, while Rate is
 * nullable.
 */
namespace Torleza.Modules.SLS.Models.ReturnedInvoice
{
    public class ReturnedInvoiceItem
    {
        /// <summary>
        /// Spelled with ID, unlike ReturnedInvoiceId on the header, so code naming this property
        /// must use this exact casing.
        /// </summary>
        public int ReturnedInvoiceItemID { get; set; }
        public int ReturnedInvoiceRef { get; set; }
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
        public int? InvoiceItemRef { get; set; }
        public int? ReturnOrderItemRef { get; set; }
        /// <summary>
        /// Neither description has an initializer, so both stay null until assigned.
        /// </summary>
        public string Description { get; set; }
        public string Description_En { get; set; }
        /// <summary>
        /// This and the other discount links, ForDiscountReturnedOrderItemRef and
        /// ForDiscountInvoiceItemRef, are optional nullable ints. The class ties none of them to
        /// IsAggregateDiscountInvoiceItem, which defaults to false.
        /// </summary>
        public int? DiscountReturnedInvoiceItemRef { get; set; }
        public int? ProductPackRef { get; set; }
        public decimal? ProductPackQuantity { get; set; }
        public int? ReturnReasonRef { get; set; }
        public int? ForDiscountReturnedOrderItemRef { get; set; }
        public bool IsAggregateDiscountInvoiceItem { get; set; }
        public int? ForDiscountInvoiceItemRef { get; set; }
    }
}
