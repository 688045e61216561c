using Torleza.Modules.INV.DataModels.ItemStockSummary;
using Torleza.Modules.INV.DTOs.ItemStockSummary;

namespace Torleza.Modules.INV.Repositories.ItemStockSummary
{
    /// <summary>
    /// Create and Delete return an int, and Get returns a list that may be null. Callers have to
    /// check for null before using the result.
    /// </summary>
    public interface IItemStockSummaryRepository
    {
        /// <summary>
        /// درج خلاصه کالا در انبار
        /// </summary>
        Task<int> InsertItemStockSummaryAsync(DataModelsCreateItemStockSummary itemStockSummary);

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
