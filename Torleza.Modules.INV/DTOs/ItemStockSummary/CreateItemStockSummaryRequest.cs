/*
 * Wraps the create payload for an item stock summary under ItemStockSummary.
 */
using Microsoft.AspNetCore.Mvc;
using Torleza.Modules.INV.DataModels.ItemStockSummary;
using Torleza.Modules.INV.DTOs;

namespace Torleza.Modules.INV.DTOs.ItemStockSummary
{
    public class CreateItemStockSummaryRequest
    {
        public DataModelsCreateItemStockSummary ItemStockSummary { get; set; }
    }
}
