/*
 * An item stock summary row as read back. Stock, item, unit, fiscal year and the input and output
 * quantities are non-nullable. The other quantities and the order may be null.
 */
namespace Torleza.Modules.INV.DataModels.ItemStockSummary;

public class DataModelsGetItemStockSummary
{
    public int ItemStockSummaryID { get; set; }

    public int StockRef { get; set; }

    public int ItemRef { get; set; }

    public int? TracingRef { get; set; }

    public int? Order { get; set; }

    public int UnitRef { get; set; }

    public decimal InputQuantity { get; set; }

    public decimal OutputQuantity { get; set; }

    public decimal? Quantity { get; set; }

    public decimal? SaleQuantity { get; set; }

    public decimal? SaleWithReserveQuantity { get; set; }

    public int FiscalYearRef { get; set; }

    public bool FeedFromClosingOperation { get; set; }

    /// <summary>
    /// These title and code strings have no counterpart in the create model.
    /// </summary>
    public string? ItemTitle { get; set; }

    public string? ItemCode { get; set; }

    public string? StockCode { get; set; }

    public string? StockTitle { get; set; }

    public string? UnitTitle { get; set; }

    public string? FiscalYearTitle { get; set; }
}
