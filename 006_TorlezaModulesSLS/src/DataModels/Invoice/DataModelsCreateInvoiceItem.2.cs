namespace Torleza.Modules.SLS.DataModels.Invoice
{
    /// <summary>
    /// Input shape for one invoice line. It carries no invoice key, so the header and lines go to
    /// the service together.
    /// </summary>
    public class DataModelsCreateInvoiceItem
    {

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
        public decimal? CustomerDiscount { get; set; }
        public decimal? CustomerDiscountRate { get; set; }
        public decimal? Addition { get; set; }
        public decimal? AdditionInBaseCurrency { get; set; }
        public decimal? Tax { get; set; }
        public decimal? Duty { get; set; }
        public decimal? TaxInBaseCurrency { get; set; }
        public decimal? DutyInBaseCurrency { get; set; }
        public decimal? Rate { get; set; }
        /// <summary>
        /// Set when the line is drawn from a quotation line.
        /// </summary>
        public int? QuotationItemRef { get; set; }
        public string? Description { get; set; }
        public decimal? NetPrice { get; set; }
    }
}
