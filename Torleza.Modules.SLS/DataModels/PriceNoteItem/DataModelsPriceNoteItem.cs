/*
 * Holds one price-note item row as plain settable properties with no logic of its own. Integer
 * references point to a note, sale type, item and unit, and a decimal fee is carried alongside
 * them. Nullable members such as currency, discount and the two margins may be absent.
 * Non-nullable members default to zero or false when not set.
 */
namespace Torleza.Modules.SLS.DataModels.PriceNoteItem
{
    public class DataModelsPriceNoteItem
    {
        public int PriceNoteItemID { get; set; }
        public int PriceNoteRef { get; set; }
        public int SaleTypeRef { get; set; }
        public int ItemRef { get; set; }
        public int UnitRef { get; set; }
        public decimal Fee { get; set; }
        public int? CurrencyRef { get; set; }
        public decimal? Discount { get; set; }
        public bool CanChangeInvoiceFee { get; set; }
        public bool CanChangeInvoiceDiscount { get; set; }
        public decimal AdditionRate { get; set; }
        public int? TracingRef { get; set; }
        public int? CustomerGroupingRef { get; set; }
        public decimal? LowerMargin { get; set; }
        public decimal? UpperMargin { get; set; }
        public bool EnforceFeeMargins { get; set; }
    }
}
