/*
 * Input for an item stock summary row. Every member is nullable, so the quantities, the fiscal
 * year and the closing-operation flag may all be omitted.
 */
namespace Torleza.Modules.INV.DataModels.ItemStockSummary;

public class DataModelsCreateItemStockSummary
{
    public int? ItemStockSummaryID { get; set; }

    public int? StockRef { get; set; }

    public int? ItemRef { get; set; }

    public int? TracingRef { get; set; }

    public int? Order { get; set; }

    public int? UnitRef { get; set; }

    /// <summary>
    /// Input, output and the other quantities are independent decimals. Nothing here computes
    /// Quantity from InputQuantity and OutputQuantity.
    /// </summary>
    public decimal? InputQuantity { get; set; }

    public decimal? OutputQuantity { get; set; }

    public decimal? Quantity { get; set; }

    public decimal? SaleQuantity { get; set; }

    public decimal? SaleWithReserveQuantity { get; set; }

    public int? FiscalYearRef { get; set; }

    public bool? FeedFromClosingOperation { get; set; }
}
