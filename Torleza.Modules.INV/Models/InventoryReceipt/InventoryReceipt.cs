/*
 * Inventory receipt header model, holding stock, party, accounting and total fields plus a
 * nullable list of item rows.
 */
namespace Torleza.Modules.INV.Models.InventoryReceipt
{
    public class InventoryReceipt
    {
        /// <summary>
        /// Unlike the delivery and invoice models, the core fields here are non-nullable value
        /// types, so an unset ID, flag or number reads as 0 or false, not null.
        /// </summary>
        public int InventoryReceiptID { get; set; }
        public bool IsReturn { get; set; }
        public int Type { get; set; }
        public int PurchaseType { get; set; }
        public int StockRef { get; set; }
        public int? DelivererDLRef { get; set; }
        public int? SLAccountRef { get; set; }
        public int Number { get; set; }
        /// <summary>
        /// Date, CreationDate and LastModificationDate are non-nullable and fall back to
        /// default(DateTime) if never assigned.
        /// </summary>
        public DateTime Date { get; set; }
        public int? AccountingVoucherRef { get; set; }
        public int? PaymentHeaderRef { get; set; }
        public int? TransportBrokerSLAccountRef { get; set; }
        public int? TransporterDLRef { get; set; }
        public decimal? TotalPrice { get; set; }
        public decimal? TotalTax { get; set; }
        public decimal? TotalDuty { get; set; }
        public decimal? TotalTransportPrice { get; set; }
        public decimal? TotalNetPrice { get; set; }
        public int FiscalYearRef { get; set; }
        public int CreatorForm { get; set; }
        public int Creator { get; set; }
        public DateTime CreationDate { get; set; }
        public int LastModifier { get; set; }
        public DateTime LastModificationDate { get; set; }
        public int Version { get; set; }
        /// <summary>
        /// The three Base reference keys are optional links to other documents; any of them may be
        /// null.
        /// </summary>
        public int? BasePurchaseInvoiceRef { get; set; }
        public int? BaseInventoryDeliveryRef { get; set; }
        public int? BaseImportPurchaseInvoiceRef { get; set; }
        public decimal? TotalReturnedPrice { get; set; }
        public decimal? TotalReturnedNetPrice { get; set; }
        public string Description { get; set; }
        public decimal? TotalOtherCost { get; set; }

        /// <summary>
        /// IsWastage is a plain bool and reads false unless set.
        /// </summary>
        public bool IsWastage { get; set; }
        public List<InventoryReceiptItem>? InventoryReceiptItem { get; set; }
    }
}
