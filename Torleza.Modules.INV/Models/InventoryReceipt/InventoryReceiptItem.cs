/*
 * Property bag for one inventory receipt line: it links to its receipt, item, optional tracing and
 * several optional source lines such as purchase invoice, import invoice, delivery and weighing,
 * and holds quantities, remaining amounts, currency data and cost figures including returned
 * prices and fees.
 */
namespace Torleza.Modules.INV.Models.InventoryReceipt
{
    public class InventoryReceiptItem
    {
        /// <summary>
        /// Ids, row number, item, quantity, remaining quantity and version are non-nullable here
        /// and read 0 when unset, unlike the all-nullable purchase invoice line.
        /// </summary>
        public int InventoryReceiptItemID { get; set; }
        public int InventoryReceiptRef { get; set; }
        /// <summary>
        /// A plain bool, so a line whose flag is never set reads as not a return.
        /// </summary>
        public bool IsReturn { get; set; }
        public int RowNumber { get; set; }
        public int? Base { get; set; }
        public int? ReturnBase { get; set; }
        public int ItemRef { get; set; }
        public int? TracingRef { get; set; }
        public decimal Quantity { get; set; }
        public decimal? SecondaryQuantity { get; set; }
        public decimal RemainingQuantity { get; set; }
        public decimal? RemainingSecondaryQuantity { get; set; }
        public int? CurrencyRef { get; set; }
        public decimal? CurrencyRate { get; set; }
        public decimal? CurrencyValue { get; set; }
        public decimal? Price { get; set; }
        public decimal? Tax { get; set; }
        public decimal? TaxCurrencyValue { get; set; }
        public decimal? Duty { get; set; }
        public decimal? DutyCurrencyValue { get; set; }
        public decimal? TransportPrice { get; set; }
        public decimal? TransportTax { get; set; }
        public decimal? TransportDuty { get; set; }
        public string? TransportDescription { get; set; }
        public string? Description { get; set; }
        public string? Description_En { get; set; }
        public int Version { get; set; }
        public int? BasePurchaseInvoiceItemRef { get; set; }
        public int? BaseImportPurchaseInvoiceItemRef { get; set; }
        public string? ParityCheck { get; set; }
        public int? ProductOrderRef { get; set; }
        public int? InventoryDeliveryItemRef { get; set; }
        public int? WeighingRef { get; set; }
        public decimal? ReturnedPrice { get; set; }
        /// <summary>
        /// These two amounts are non-nullable and read 0 when unset, while most other money figures
        /// on this line are nullable.
        /// </summary>
        public decimal OtherCostsAmount { get; set; }
        public decimal ImportOrderFinalFee { get; set; }
        public int? ServiceInventoryPurchaseInvoiceRef { get; set; }
        public decimal? AllotmenedOtherCostInBaseCurrency { get; set; }
        public decimal? Fee { get; set; }
        public decimal? ReturnedFee { get; set; }
        public decimal? NetPrice { get; set; }
        public decimal? ReturnedNetPrice { get; set; }
    }
}
