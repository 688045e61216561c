/*
 * Input carrying an item reference, a stock reference and a Version, all nullable.
 */
namespace Torleza.Modules.INV.DataModels.ItemStock;

public class DataModelsCreateItemStock
{
    public int? ItemStockID { get; set; }

    public int? ItemRef { get; set; }

    public int? StockRef { get; set; }

    public int? Version { get; set; }
}
