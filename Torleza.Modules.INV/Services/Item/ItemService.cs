/*
 * Thin service over the item repository: create maps the request onto an Item model with defaults
 * before inserting it, while delete and get pass requests through and return the repository's
 * results unchanged.
 */
using Torleza.Modules.INV.DataModels.Item;
using Torleza.Modules.INV.DTOs.Item;
using Torleza.Modules.INV.Repositories.Item;

namespace Torleza.Modules.INV.Services.Item
{
    public class ItemService : IItemService
    {
        private readonly IItemRepository _itemRepository;

        public ItemService(IItemRepository itemRepository)
        {
            _itemRepository = itemRepository;
        }

        public async Task<int> CreateItemAsync(DataModelsCreateItem item)
        {
            // Unlisted members such as Title_En, TaxRate and the tax-exempt flags keep their type
            // defaults; e.g. a request carrying only Code yields ItemID 0, Type 1, and Sellable
            // and IsActive true.
            var model = new Models.Item.Item
            {
                ItemID = item.ItemID ?? 0,
                Type = item.Type ?? 1,
                Code = item.Code,
                Title = item.Title,
                BarCode = item.BarCode,
                UnitRef = item.UnitRef,
                SecondaryUnitRef = item.SecondaryUnitRef,
                UnitsRatio = item.UnitsRatio,
                Sellable = item.Sellable ?? true,
                DefaultStockRef = item.DefaultStockRef,
                PurchaseGroupRef = item.PurchaseGroupRef,
                SaleGroupRef = item.SaleGroupRef,
                IsActive = item.IsActive ?? true
            };
            return await _itemRepository.InsertItemAsync(model);
        }

        public async Task<int> DeleteItemAsync(DataModelsDeleteItem item)
        {
            return await _itemRepository.DeleteItemAsync(item);
        }

        /// <summary>
        /// Returns whatever the repository gives, a null result included.
        /// </summary>
        public async Task<List<DataModelsGetItem>?> GetItemAsync(GetItemRequest request)
        {
            return await _itemRepository.GetItemAsync(request);
        }
    }
}
