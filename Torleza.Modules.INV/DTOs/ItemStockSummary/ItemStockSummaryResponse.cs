/*
 * Returns the matching item stock summary read models as ItemStockSummaries.
 */
using Microsoft.AspNetCore.Mvc;
using Torleza.Modules.INV.DataModels.ItemStockSummary;

namespace Torleza.Modules.INV.DTOs.ItemStockSummary
{
    public class ItemStockSummaryResponse
    {
        public List<DataModelsGetItemStockSummary> ItemStockSummaries { get; set; }
    }
}
