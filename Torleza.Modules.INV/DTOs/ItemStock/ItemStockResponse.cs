/*
 * Returns the matching item stock read models as ItemStocks.
 */
using Microsoft.AspNetCore.Mvc;
using Torleza.Modules.INV.DataModels.ItemStock;

namespace Torleza.Modules.INV.DTOs.ItemStock
{
    public class ItemStockResponse
    {
        public List<DataModelsGetItemStock> ItemStocks { get; set; }
    }
}
