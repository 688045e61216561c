using Torleza.Modules.INV.DataModels.ItemStock;
using Torleza.Modules.INV.DTOs.ItemStock;

namespace Torleza.Modules.INV.Services.ItemStock
{
    /// <summary>
    /// Service and repository take the same DataModels types here, unlike delivery, receipt and
    /// purchase invoice.
    /// </summary>
    public interface IItemStockService
    {
        /// <summary>
        /// درج کالا در انبار
        /// </summary>
        Task<int> CreateItemStockAsync(DataModelsCreateItemStock itemStock);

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
