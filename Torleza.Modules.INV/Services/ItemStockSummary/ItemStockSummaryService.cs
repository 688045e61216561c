/*
 * Forwards item stock summary create, delete and read calls to the injected repository one to one;
 * each method awaits the call and returns its result unchanged.
 */
using Torleza.Modules.INV.DataModels.ItemStockSummary;
using Torleza.Modules.INV.DTOs.ItemStockSummary;
using Torleza.Modules.INV.Repositories.ItemStockSummary;

namespace Torleza.Modules.INV.Services.ItemStockSummary
{
    public class ItemStockSummaryService : IItemStockSummaryService
    {
        private readonly IItemStockSummaryRepository _itemStockSummaryRepository;

        public ItemStockSummaryService(IItemStockSummaryRepository itemStockSummaryRepository)
        {
            _itemStockSummaryRepository = itemStockSummaryRepository;
        }

        /// <summary>
        /// The request object goes to InsertItemStockSummaryAsync without copying, so this layer
        /// adds no defaults or checks.
        /// </summary>
        public async Task<int> CreateItemStockSummaryAsync(DataModelsCreateItemStockSummary itemStockSummary)
        {
            return await _itemStockSummaryRepository.InsertItemStockSummaryAsync(itemStockSummary);
        }

        public async Task<int> DeleteItemStockSummaryAsync(DataModelsDeleteItemStockSummary itemStockSummary)
        {
            return await _itemStockSummaryRepository.DeleteItemStockSummaryAsync(itemStockSummary);
        }

        /// <summary>
        /// The declared result allows null, so callers must handle a null list as well as an empty
        /// one.
        /// </summary>
        public async Task<List<DataModelsGetItemStockSummary>?> GetItemStockSummaryAsync(GetItemStockSummaryRequest request)
        {
            return await _itemStockSummaryRepository.GetItemStockSummaryAsync(request);
        }
    }
}
