/*
 * Names a stock to delete by its nullable ID.
 */
namespace Torleza.Modules.INV.DataModels.Stock;

public class DataModelsDeleteStock
{
    public int? StockID { get; set; }
}
