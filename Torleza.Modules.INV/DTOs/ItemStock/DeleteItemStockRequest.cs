/*
 * Wraps the delete payload for an item stock record under ItemStock.
 */
using Microsoft.AspNetCore.Mvc;
using Torleza.Modules.INV.DataModels.ItemStock;
using Torleza.Modules.INV.DTOs;

namespace Torleza.Modules.INV.DTOs.ItemStock
{
    public class DeleteItemStockRequest
    {
        public DataModelsDeleteItemStock ItemStock { get; set; }
    }
}
