/*
 * Passes item stock create, delete and read calls straight to the injected repository and returns
 * its results unchanged, adding no validation, mapping or defaults.
 */
using Torleza.Modules.INV.DataModels.ItemStock;
using Torleza.Modules.INV.DTOs.ItemStock;
using Torleza.Modules.INV.Repositories.ItemStock;

namespace Torleza.Modules.INV.Services.ItemStock
{
    public class ItemStockService : IItemStockService
    {
        private readonly IItemStockRepository _itemStockRepository;

        public ItemStockService(IItemStockRepository itemStockRepository)
        {
            _itemStockRepository = itemStockRepository;
        }

        /// <summary>
        /// Unlike ItemService, the create request reaches the repository as is, with no model
        /// mapping or default values applied.
        /// </summary>
        public async Task<int> CreateItemStockAsync(DataModelsCreateItemStock itemStock)
        {
            return await _itemStockRepository.InsertItemStockAsync(itemStock);
        }

        public async Task<int> DeleteItemStockAsync(DataModelsDeleteItemStock itemStock)
        {
            return await _itemStockRepository.DeleteItemStockAsync(itemStock);
        }

        public async Task<List<DataModelsGetItemStock>?> GetItemStockAsync(GetItemStockRequest request)
        {
            return await _itemStockRepository.GetItemStockAsync(request);
        }
    }
}
