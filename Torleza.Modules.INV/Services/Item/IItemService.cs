using Torleza.Modules.INV.DataModels.Item;
using Torleza.Modules.INV.DTOs.Item;

namespace Torleza.Modules.INV.Services.Item
{
    /// <summary>
    /// CreateItemAsync takes DataModelsCreateItem, while the repository insert takes
    /// Models.Item.Item.
    /// </summary>
    public interface IItemService
    {
        /// <summary>
        /// درج کالا
        /// </summary>
        Task<int> CreateItemAsync(DataModelsCreateItem item);

        /// <summary>
        /// حذف کالا
        /// </summary>
        Task<int> DeleteItemAsync(DataModelsDeleteItem item);

        /// <summary>
        /// گرفتن کالا
        /// </summary>
        Task<List<DataModelsGetItem>?> GetItemAsync(GetItemRequest request);
    }
}
