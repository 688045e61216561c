using Torleza.Modules.INV.DataModels.ItemStock;
using Torleza.Modules.INV.DTOs.ItemStock;

namespace Torleza.Modules.INV.Repositories.ItemStock
{
    /// <summary>
    /// Get may return null as well as an empty list, so callers have to test both before reading
    /// Count.
    /// </summary>
    public interface IItemStockRepository
    {
        /// <summary>
        /// درج کالا در انبار
        /// </summary>
        Task<int> InsertItemStockAsync(DataModelsCreateItemStock itemStock);

        /// <summary>
        /// حذف کالا از انبار
        /// </summary>
        Task<int> DeleteItemStockAsync(DataModelsDeleteItemStock itemStock);

        /// <summary>
        /// گرفتن کالا از انبار
        /// </summary>
        Task<List<DataModelsGetItemStock>?> GetItemStockAsync(GetItemStockRequest request);
    }
}
