/*
 * Holds an inventory receipt as read back, with its rows nested in a list that starts empty.
 * Identity, flag, type, stock, number and date are non-nullable, so a fresh instance holds zero,
 * false or DateTime.MinValue for them. Descriptive strings for stock, transport, account and
 * voucher sit beside the numeric references and have no counterpart in the create model.
 */
namespace Torleza.Modules.INV.DataModels.InventoryReceipt;

public class DataModelsGetInventoryReceipt
{
    public int InventoryReceiptID { get; set; }
    public bool IsReturn { get; set; }
    public int Type { get; set; }
    public int PurchaseType { get; set; }
    public int StockRef { get; set; }
    public int? DelivererDLRef { get; set; }
    public int? SLAccountRef { get; set; }
    public int Number { get; set; }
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
    public string? Description { get; set; }
    public decimal? TotalReturnedPrice { get; set; }
    public decimal? TotalReturnedNetPrice { get; set; }
    public decimal? TotalOtherCost { get; set; }

    /// <summary>
    /// These titles and codes are nullable and absent from the create model. They can only come
    /// from whatever fills this read model.
    /// </summary>
    public string? TransportAccountTitle { get; set; }
    public string? TransportDLCode { get; set; }
    public string? TransportDLTitle { get; set; }
    public string? DLTitle { get; set; }
    public string? DLCode { get; set; }
    public string? StockTitle { get; set; }
    public string? StockCode { get; set; }

    public string? AccountCode { get; set; }
    public string? AccountTitle { get; set; }
    public string? VoucherDescription { get; set; }
    public string? VoucherNumber { get; set; }


    /// <summary>
    /// Starts as an empty list, so callers can enumerate it without a null check even when no rows
    /// were loaded.
    /// </summary>
    public List<DataModelsGetInventoryReceiptItem> InventoryReceiptItem { get; set; } = new();
}

/// <summary>
/// The read row adds its own ID, an InventoryReceiptRef and a Version number, none of which the
/// create row has. This lets a row be traced to its receipt outside the list.
/// </summary>
public class DataModelsGetInventoryReceiptItem
{
    public int InventoryReceiptItemID { get; set; }
    public int InventoryReceiptRef { get; set; }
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
    /// <summary>
    /// From Description_En down, many members exist only on this read row, including ParityCheck,
    /// ProductOrderRef, WeighingRef and OtherCostsAmount. None of them can be set through the
    /// create row.
    /// </summary>
    public string? Description_En { get; set; }
    public int Version { get; set; }
    public int? BasePurchaseInvoiceItemRef { get; set; }
    public int? BaseImportPurchaseInvoiceItemRef { get; set; }
    public string? ParityCheck { get; set; }
    public int? ProductOrderRef { get; set; }
    public int? InventoryDeliveryItemRef { get; set; }
    public int? WeighingRef { get; set; }
    public decimal? ReturnedPrice { get; set; }
    public decimal? OtherCostsAmount { get; set; }
    public decimal? ImportOrderFinalFee { get; set; }
    public int? ServiceInventoryPurchaseInvoiceRef { get; set; }
    public decimal? Fee { get; set; }
    public decimal? ReturnedFee { get; set; }
    public decimal? AllotmenedOtherCostInBaseCurrency { get; set; }
    /// <summary>
    /// NetPrice and the item code and title have no create counterpart either.
    /// </summary>
    public decimal? NetPrice { get; set; }
    public decimal? ReturnedNetPrice { get; set; }
    public string? ItemCode { get; set; }
    public string? ItemTitle { get; set; }
}
