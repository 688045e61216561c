/*
 * Names an item-stock record to delete by its ID, which is nullable.
 */
namespace Torleza.Modules.INV.DataModels.ItemStock;

public class DataModelsDeleteItemStock
{
    public int? ItemStockID { get; set; }
}
