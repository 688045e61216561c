/*
 * One row of an inventory delivery, tied to its header and to other documents only through
 * nullable integer keys.
 */
namespace Torleza.Modules.INV.Models.InventoryDelivery
{

    public class InventoryDeliveryItem
    {
        public int? InventoryDeliveryItemID { get; set; }
        /// <summary>
        /// InventoryDeliveryRef is a plain key with no navigation property, so a row does not hold
        /// its header object.
        /// </summary>
        public int? InventoryDeliveryRef { get; set; }
        public bool? IsReturn { get; set; }
        public int? RowNumber { get; set; }
        /// <summary>
        /// The Base keys are separate optional links to rows of other documents; any of them may be
        /// null.
        /// </summary>
        public int? BaseInvoiceItem { get; set; }
        public int? BaseInventoryDeliveryItem { get; set; }
        public int? BaseReturnedInvoiceItem { get; set; }
        public int? QuotationItemRef { get; set; }
        public int? ItemRef { get; set; }
        public int? TracingRef { get; set; }
        /// <summary>
        /// Quantities and their remaining counterparts are separately stored values; nothing in
        /// this class derives one from another.
        /// </summary>
        public decimal? Quantity { get; set; }
        public decimal? SecondaryQuantity { get; set; }
        public decimal? RemainingQuantity { get; set; }
        public decimal? RemainingSecondaryQuantity { get; set; }
        public int? SLAccountRef { get; set; }
        public decimal? Price { get; set; }
        public string? Description { get; set; }
        public string? Description_En { get; set; }
        public int? Version { get; set; }
        public int? ProductOrderRef { get; set; }
        /// <summary>
        /// ParityCheck is a string stored and returned as given; this class neither computes nor
        /// checks it.
        /// </summary>
        public string? ParityCheck { get; set; }
        public int? WeighingRef { get; set; }
        public int? ItemRequestItemRef { get; set; }
        public string? ItemDescription { get; set; }
        public decimal? Fee { get; set; }
    }
}
