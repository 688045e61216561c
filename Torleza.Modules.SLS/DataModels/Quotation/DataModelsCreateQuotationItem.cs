/*
 * Defines the input shape of a single quotation line. Quantity, Fee, Price, Discount, Addition,
 * Tax and Duty are plain decimals that read 0 when left unset, while every other amount, rate and
 * flag is nullable and reads null.
 */
namespace Torleza.Modules.SLS.DataModels.Quotation
{
    /// <summary>
    /// Input shape for one quotation line, sent to the service together with its header.
    /// QuotationItemID and QuotationRef are nullable, so a new line may omit them; QuotationRef is
    /// not read, as the line is stored under that header.
    /// </summary>
    public class DataModelsCreateQuotationItem
    {
        public int? QuotationItemID { get; set; }
        public int? QuotationRef { get; set; }
        public int? RowID { get; set; }
        public int? ItemRef { get; set; }
        public string? ItemCode { get; set; }
        public int? TracingRef { get; set; }
        public int? StockRef { get; set; }
        /// <summary>
        /// Quantity defaults to 0 when not given. For example, a line sent with only ItemRef and
        /// Fee = 12.5 carries Quantity 0 and Price 0; nothing here computes Price from Quantity and
        /// Fee.
        /// </summary>
        public decimal Quantity { get; set; }
        public decimal? SecondaryQuantity { get; set; }
        public decimal Fee { get; set; }
        public decimal Price { get; set; }
        public decimal? PriceInBaseCurrency { get; set; }
        public decimal Discount { get; set; }
        public decimal? DiscountInBaseCurrency { get; set; }
        public decimal? PriceInfoDiscountRate { get; set; }
        public decimal? PriceInfoPriceDiscount { get; set; }
        public decimal? PriceInfoPercentDiscount { get; set; }
        public decimal? AggregateAmountDiscountRate { get; set; }
        public decimal? AggregateAmountPriceDiscount { get; set; }
        public decimal? AggregateAmountPercentDiscount { get; set; }
        public decimal? CustomerDiscount { get; set; }
        public decimal? CustomerDiscountRate { get; set; }
        public decimal Addition { get; set; }
        public decimal? AdditionInBaseCurrency { get; set; }
        public decimal Tax { get; set; }
        public decimal? TaxInBaseCurrency { get; set; }
        public decimal Duty { get; set; }
        public decimal? DutyInBaseCurrency { get; set; }
        public decimal? AdditionFactor_VatEffective { get; set; }
        public decimal? AdditionFactorInBaseCurrency_VatEffective { get; set; }
        public decimal? AdditionFactor_VatIneffective { get; set; }
        public decimal? AdditionFactorInBaseCurrency_VatIneffective { get; set; }
        public decimal? NetPriceInBaseCurrency { get; set; }
        public decimal? NetPrice { get; set; }
        public decimal? Rate { get; set; }
        public decimal? UsedQuantity { get; set; }
        public string? Description { get; set; }
        public string? Description_En { get; set; }
        public int? DiscountQuotationItemRef { get; set; }
        public int? ProductPackRef { get; set; }
        public decimal? ProductPackQuantity { get; set; }
        /// <summary>
        /// IsAggregateDiscountInvoiceItem and IsReadyForProductOrder are bool? here but bool in
        /// QuotationItem, so any copy into that type must pick a value for null.
        /// </summary>
        public bool? IsAggregateDiscountInvoiceItem { get; set; }
        public bool? IsReadyForProductOrder { get; set; }
        /// <summary>
        /// TaxRate and DutyRate are nullable here but plain decimals in QuotationItem; a copy there
        /// has to substitute a value such as 0 when these are null.
        /// </summary>
        public decimal? TaxRate { get; set; }
        public decimal? DutyRate { get; set; }
    }
}
