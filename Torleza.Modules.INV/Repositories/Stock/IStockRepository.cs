using Torleza.Modules.INV.DataModels.Stock;
using Torleza.Modules.INV.DTOs.Stock;

namespace Torleza.Modules.INV.Repositories.Stock
{
    /// <summary>
    /// Get may return null as well as an empty list, so callers have to test both.
    /// </summary>
    public interface IStockRepository
    {
        /// <summary>
        /// درج انبار
        /// </summary>
        Task<int> InsertStockAsync(DataModelsCreateStock stock);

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
