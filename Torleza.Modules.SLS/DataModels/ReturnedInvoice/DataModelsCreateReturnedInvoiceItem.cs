/*
 * Input shape for one returned-invoice line, with every member nullable. Unlike the invoice and
 * quotation line shapes, it declares no line id and no reference to its header, so nothing in it
 * names the header it belongs to.
 */
namespace Torleza.Modules.SLS.DataModels.ReturnedInvoice
{
    public class DataModelsCreateReturnedInvoiceItem
    {
        public int? RowID { get; set; }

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
        /// QuotationItemRef is nullable, so a returned line need not point at a quotation line.
        /// </summary>
        public int? QuotationItemRef { get; set; }

        public string? Description { get; set; }

        public decimal? NetPrice { get; set; }
    }
}
