/*
 * Names an item stock summary row to delete by its nullable ID.
 */
namespace Torleza.Modules.INV.DataModels.ItemStockSummary;

public class DataModelsDeleteItemStockSummary
{
    public int? ItemStockSummaryID { get; set; }
}
