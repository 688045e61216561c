/*
 * Holds one returned-invoice line as read back. It has the same fields as DataModelGetInvoiceItem,
 * except that the key and parent reference are named for returned invoices.
 */
namespace Torleza.Modules.SLS.DataModels.ReturnedInvoice
{
    public class DataModelsGetReturnedInvoiceItem
    {
        /// <summary>
        /// These two ints and TaxRate are the only non-nullable members; every other number and
        /// string can be null.
        /// </summary>
        public int ReturnedInvoiceItemID { get; set; }
        public int ReturnedInvoiceRef { get; set; }
        public int? RowID { get; set; }
        public int? ItemRef { get; set; }
        public int? TracingRef { get; set; }
        public int? StockRef { get; set; }
        public decimal? Quantity { get; set; }
        public decimal? SecondaryQuantity { get; set; }
        /// <summary>
        /// Price, Discount, Addition and Tax each have a separate base-currency field, while Fee
        /// does not. This class derives none of them from another.
        /// </summary>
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
        public decimal? TaxInBaseCurrency { get; set; }
        public decimal? Rate { get; set; }
        /// <summary>
        /// Nullable, so a line can be held with no quotation line reference.
        /// </summary>
        public int? QuotationItemRef { get; set; }
        public string? Description { get; set; }
        /// <summary>
        /// Stored as given; nothing here computes it from Price, Discount, Addition or Tax.
        /// </summary>
        public decimal? NetPrice { get; set; }
        public decimal TaxRate { get; set; }
        public string? StockCode { get; set; }
        public string? StockTitle { get; set; }
        public string? UnitTitle { get; set; }
        public string? ItemCode { get; set; }
        public string? ItemTitle { get; set; }    
    }
}
