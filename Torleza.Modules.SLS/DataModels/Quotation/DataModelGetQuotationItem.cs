/*
 * Describes one quotation line as read back, with more detail than an invoice line. It keeps
 * separate discount sources, duty, and addition factors split by VAT effect. It also holds product
 * pack data and used quantity.
 */
namespace Torleza.Modules.SLS.DataModels.Quotation
{
 public class DataModelGetQuotationItem
 {
    /// <summary>
    /// Most numbers here are non-nullable, unlike DataModelGetInvoiceItem. An unset quantity, fee
    /// or discount therefore reads as 0 rather than null.
    /// </summary>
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
    /// <summary>
    /// The PriceInfo, AggregateAmount and Customer discount groups are kept side by side. This
    /// class does not add them into Discount.
    /// </summary>
    public decimal PriceInfoDiscountRate { get; set; }
    public decimal PriceInfoPriceDiscount { get; set; }
    public decimal PriceInfoPercentDiscount { get; set; }
    public decimal AggregateAmountDiscountRate { get; set; }
    public decimal AggregateAmountPriceDiscount { get; set; }
    public decimal AggregateAmountPercentDiscount { get; set; }
    public decimal CustomerDiscount { get; set; }
    public decimal CustomerDiscountRate { get; set; }
    public decimal Addition { get; set; }
    public decimal AdditionInBaseCurrency { get; set; }
    /// <summary>
    /// Tax and Duty, with their base-currency forms, are among the few nullable amounts, so null
    /// here can differ from a zero charge.
    /// </summary>
    public decimal? Tax { get; set; }
    public decimal? TaxInBaseCurrency { get; set; }
    public decimal? Duty { get; set; }
    public decimal? DutyInBaseCurrency { get; set; }
    /// <summary>
    /// The addition factor is stored in two parts, VatEffective and VatIneffective, and each has a
    /// base-currency form.
    /// </summary>
    public decimal AdditionFactor_VatEffective { get; set; }
    public decimal AdditionFactorInBaseCurrency_VatEffective { get; set; }
    public decimal AdditionFactor_VatIneffective { get; set; }
    public decimal AdditionFactorInBaseCurrency_VatIneffective { get; set; }
    public decimal NetPriceInBaseCurrency { get; set; }
    public decimal Rate { get; set; }
    /// <summary>
    /// UsedQuantity is nullable while Quantity is not, so a line with no recorded use holds null
    /// here.
    /// </summary>
    public decimal? UsedQuantity { get; set; }
    public string? Description { get; set; }
    public string? Description_En { get; set; }
    public int? DiscountQuotationItemRef { get; set; }
    public int? ProductPackRef { get; set; }
    public decimal? ProductPackQuantity { get; set; }
    /// <summary>
    /// Both flags read false when unset.
    /// </summary>
    public bool IsAggregateDiscountInvoiceItem { get; set; }
    public bool IsReadyForProductOrder { get; set; }
    public decimal TaxRate { get; set; }
    /// <summary>
    /// These non-nullable strings have no initializer, so they hold null until assigned.
    /// </summary>
    public string StockCode { get; set; }
    public string StockTitle { get; set; }
    public string UnitTitle { get; set; }
    public string ItemCode { get; set; }
    public string ItemTitle { get; set; }  
 }
}
