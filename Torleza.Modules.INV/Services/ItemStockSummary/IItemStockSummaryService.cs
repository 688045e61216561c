using Torleza.Modules.INV.DataModels.ItemStockSummary;
using Torleza.Modules.INV.DTOs.ItemStockSummary;

namespace Torleza.Modules.INV.Services.ItemStockSummary
{
    /// <summary>
    /// Service and repository share the same DataModels types. Get may return null as well as an
    /// empty list.
    /// </summary>
    public interface IItemStockSummaryService
    {
        /// <summary>
        /// درج خلاصه کالا در انبار
        /// </summary>
        Task<int> CreateItemStockSummaryAsync(DataModelsCreateItemStockSummary itemStockSummary);

        /// <summary>
        /// حذف خلاصه کالا از انبار
        /// </summary>
        Task<int> DeleteItemStockSummaryAsync(DataModelsDeleteItemStockSummary itemStockSummary);

        /// <summary>
        /// گرفتن خلاصه کالا از انبار
        /// </summary>
        Task<List<DataModelsGetItemStockSummary>?> GetItemStockSummaryAsync(GetItemStockSummaryRequest request);
    }
}
