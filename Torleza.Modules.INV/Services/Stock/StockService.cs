/*
 * Forwards stock create, delete and read calls to the injected repository and returns each result
 * unchanged; this layer applies no defaults or checks.
 */
using Torleza.Modules.INV.DataModels.Stock;
using Torleza.Modules.INV.DTOs.Stock;
using Torleza.Modules.INV.Repositories.Stock;

namespace Torleza.Modules.INV.Services.Stock
{
    public class StockService : IStockService
    {
        private readonly IStockRepository _stockRepository;

        public StockService(IStockRepository stockRepository)
        {
            _stockRepository = stockRepository;
        }

        public async Task<int> CreateStockAsync(DataModelsCreateStock stock)
        {
            return await _stockRepository.InsertStockAsync(stock);
        }

        public async Task<int> DeleteStockAsync(DataModelsDeleteStock stock)
        {
            return await _stockRepository.DeleteStockAsync(stock);
        }

        /// <summary>
        /// The declared result allows null, so callers must handle both a null and an empty list.
        /// </summary>
        public async Task<List<DataModelsGetStock>?> GetStockAsync(GetStockRequest request)
        {
            return await _stockRepository.GetStockAsync(request);
        }
    }
}
