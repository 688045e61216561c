/*
 * Returns the matching stock read models as Stocks.
 */
using Microsoft.AspNetCore.Mvc;
using Torleza.Modules.INV.DataModels.Stock;

namespace Torleza.Modules.INV.DTOs.Stock
{
    public class StockResponse
    {
        public List<DataModelsGetStock> Stocks { get; set; }
    }
}
