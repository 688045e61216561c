/*
 * Holds one invoice line as read back, pairing stored references and amounts with stock, unit and
 * item codes and titles.
 */
namespace Torleza.Modules.SLS.DataModels.Invoice
{
    public class DataModelGetInvoiceItem
    {
        /// <summary>
        /// These two ints are the only non-nullable integers. Every other number here stays null
        /// rather than 0 when unset.
        /// </summary>
        public int InvoiceItemID { get; set; }
        public int InvoiceRef { get; set; }
        public int? RowID { get; set; }
        public int? ItemRef { get; set; }
        public int? TracingRef { get; set; }
        public int? StockRef { get; set; }
        public decimal? Quantity { get; set; }
        public decimal? SecondaryQuantity { get; set; }
        public decimal? Fee { get; set; }
        public decimal? Price { get; set; }
        /// <summary>
        /// Price, Discount, Addition and Tax each keep a separate InBaseCurrency value. Fee has
        /// none, and the class converts nothing.
        /// </summary>
        public decimal? PriceInBaseCurrency { get; set; }
        public decimal? Discount { get; set; }
        public decimal? DiscountInBaseCurrency { get; set; }
        public decimal? CustomerDiscount { get; set; }
        public decimal? CustomerDiscountRate { get; set; }
        public decimal? Addition { get; set; }
        public decimal? AdditionInBaseCurrency { get; set; }
        public decimal? Tax { get; set; }
        public decimal? TaxInBaseCurrency { get; set; }
        public decimal? Rate { get; set; }
        public int? QuotationItemRef { get; set; }
        public string? Description { get; set; }
        public decimal? NetPrice { get; set; }
        /// <summary>
        /// Unlike the other amounts, TaxRate is not nullable and reads 0 when unset, so a zero rate
        /// looks the same as a missing one.
        /// </summary>
        public decimal TaxRate { get; set; }
        /// <summary>
        /// These five strings are descriptive text next to StockRef and ItemRef, and all may be
        /// null.
        /// </summary>
        public string? StockCode { get; set; }
        public string? StockTitle { get; set; }
        public string? UnitTitle { get; set; }
        public string? ItemCode { get; set; }
        public string? ItemTitle { get; set; }
      
    }
}
