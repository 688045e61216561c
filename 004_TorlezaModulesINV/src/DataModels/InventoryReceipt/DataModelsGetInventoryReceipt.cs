namespace Torleza.Modules.INV.DataModels.InventoryReceipt;

/// <summary>
/// Date and the ID, type and stock fields are non-nullable and read as their defaults if unset.
/// </summary>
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
    /// Starts as an empty list, so rows can be added or iterated without a null check unless it is
    /// set to null.
    /// </summary>
    public List<DataModelsGetInventoryReceiptItem> InventoryReceiptItem { get; set; } = new();
}
