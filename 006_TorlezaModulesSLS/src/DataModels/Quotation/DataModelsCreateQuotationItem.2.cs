namespace Torleza.Modules.SLS.DataModels.Quotation
{
 /// <summary>
 /// Input shape for one quotation line. It carries no quotation key, so the owning quotation is
 /// supplied separately.
 /// </summary>
 public class DataModelsCreateQuotationItem
 {   
    public int? ItemRef { get; set; }
    public string? ItemCode { get; set; }
    public int? TracingRef { get; set; }
    public int? RowID { get; set; }
    public int? StockRef { get; set; }
    /// <summary>
    /// Quantity, Fee, Price, Discount, Addition, Tax and Duty default to 0 when omitted, never
    /// null.
    /// </summary>
    public decimal Quantity { get; set; }
    public decimal? SecondaryQuantity { get; set; }
    public decimal Fee { get; set; }
    public decimal Price { get; set; }
    public decimal? PriceInBaseCurrency { get; set; }
    public decimal Discount { get; set; }
    public decimal? DiscountInBaseCurrency { get; set; }
    public decimal? CustomerDiscount { get; set; }
    public decimal? CustomerDiscountRate { get; set; }
    public decimal Addition { get; set; }
    public decimal? AdditionInBaseCurrency { get; set; }
    public decimal Tax { get; set; }
    public decimal? TaxInBaseCurrency { get; set; }
    public decimal Duty { get; set; }
    public decimal? DutyInBaseCurrency { get; set; }
    public decimal? NetPrice { get; set; }
    public decimal? Rate { get; set; }
    public decimal? UsedQuantity { get; set; }
    public decimal ? DutyRate { get; set; }
    public decimal ? TaxRate { get; set; }
    public string ? Description { get; set; }
}
}
