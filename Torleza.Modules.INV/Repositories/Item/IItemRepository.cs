using Torleza.Modules.INV.DataModels.Item;
using Torleza.Modules.INV.DTOs.Item;

namespace Torleza.Modules.INV.Repositories.Item
{
    /// <summary>
    /// The insert parameter is written Models.Item.Item because Item alone would resolve to the
    /// namespace Repositories.Item. Get may return null.
    /// </summary>
    public interface IItemRepository
    {
        /// <summary>
        /// درج کالا
        /// </summary>
        Task<int> InsertItemAsync(Models.Item.Item item);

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
