/*
 * Shapes the input for creating an inventory receipt: a header of references, a date and totals,
 * plus a list of item rows. Every member is nullable, so any field may be omitted, and validation
 * rests with the consumer. The header and each row both carry an IsReturn flag, and nothing here
 * keeps the two equal.
 */
namespace Torleza.Modules.INV.DataModels.InventoryReceipt;

public class DataModelsCreateInventoryReceipt
{
    public int? InventoryReceiptID { get; set; }
    public bool? IsReturn { get; set; }
    public int? Type { get; set; }
    public int? PurchaseType { get; set; }
    public int? StockRef { get; set; }
    public int? DelivererDLRef { get; set; }
    public int? SLAccountRef { get; set; }
    public int? Number { get; set; }
    public DateTime? Date { get; set; }
    public int? AccountingVoucherRef { get; set; }
    public int? PaymentHeaderRef { get; set; }
    public int? TransportBrokerSLAccountRef { get; set; }
    public int? TransporterDLRef { get; set; }
    public decimal? TotalPrice { get; set; }
    public decimal? TotalTax { get; set; }
    public decimal? TotalDuty { get; set; }
    public decimal? TotalTransportPrice { get; set; }
    public decimal? TotalNetPrice { get; set; }
    /// <summary>
    /// Three Base...Ref members point at source documents. All are optional, so a receipt may name
    /// none, one or several of them.
    /// </summary>
    public int? BasePurchaseInvoiceRef { get; set; }
    public int? BaseInventoryDeliveryRef { get; set; }
    public int? BaseImportPurchaseInvoiceRef { get; set; }
    public string? Description { get; set; }
    public decimal? TotalReturnedPrice { get; set; }
    public decimal? TotalReturnedNetPrice { get; set; }
    public decimal? TotalOtherCost { get; set; }
    public bool? IsWastage { get; set; }
    /// <summary>
    /// Null when no rows are sent. There is no initializer, so a consumer must treat null and empty
    /// alike.
    /// </summary>
    public List<DataModelsCreateInventoryReceiptItem>? InventoryReceiptItem { get; set; }

}

/// <summary>
/// A row has no field for its parent receipt. It is linked to one only by being in that receipt's
/// list.
/// </summary>
public class DataModelsCreateInventoryReceiptItem
{
    public bool? IsReturn { get; set; }
    public int? RowNumber { get; set; }
    public int? Base { get; set; }
    public int? ReturnBase { get; set; }
    public int? ItemRef { get; set; }
    public int? TracingRef { get; set; }
    public decimal? Quantity { get; set; }
    public decimal? SecondaryQuantity { get; set; }
    public decimal? RemainingQuantity { get; set; }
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
    public int? BasePurchaseInvoiceItemRef { get; set; }
    public int? BaseImportPurchaseInvoiceItemRef { get; set; }
    /// <summary>
    /// Fee and the Returned... amounts sit at row level, beside the header's TotalReturnedPrice and
    /// TotalReturnedNetPrice. Nothing here derives those totals from the rows.
    /// </summary>
    public decimal? Fee { get; set; }
    public decimal? ReturnedFee { get; set; }
    public decimal? ReturnedPrice { get; set; }
    public decimal? ReturnedNetPrice { get; set; }

}
