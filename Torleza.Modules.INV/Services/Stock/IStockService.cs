using Torleza.Modules.INV.DataModels.Stock;
using Torleza.Modules.INV.DTOs.Stock;

namespace Torleza.Modules.INV.Services.Stock
{
    /// <summary>
    /// StockController treats a positive Create or Delete result as success, and a null or empty
    /// Get list as failure.
    /// </summary>
    public interface IStockService
    {
        /// <summary>
        /// درج انبار
        /// </summary>
        Task<int> CreateStockAsync(DataModelsCreateStock stock);

        /// <summary>
        /// حذف انبار
        /// </summary>
        Task<int> DeleteStockAsync(DataModelsDeleteStock stock);

        /// <summary>
        /// گرفتن انبار
        /// </summary>
        Task<List<DataModelsGetStock>?> GetStockAsync(GetStockRequest request);
    }
}
