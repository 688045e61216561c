/*
 * An item-stock record as read back. The IDs and references are non-nullable, with nullable stock
 * and item titles and codes beside them.
 */
namespace Torleza.Modules.INV.DataModels.ItemStock;

public class DataModelsGetItemStock
{
    public int ItemStockID { get; set; }

    public int ItemRef { get; set; }

    public int StockRef { get; set; }

    public string? StockCode { get; set; }

    public string? StockTitle { get; set; }

    public string? ItemTitle { get; set; }

    public string? ItemCode { get; set; }
}
