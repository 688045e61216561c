/*
 * Wraps the create payload for a stock under Stock.
 */
using Microsoft.AspNetCore.Mvc;
using Torleza.Modules.INV.DataModels.Stock;
using Torleza.Modules.INV.DTOs;

namespace Torleza.Modules.INV.DTOs.Stock
{
    public class CreateStockRequest
    {
        public DataModelsCreateStock Stock { get; set; }
    }
}
