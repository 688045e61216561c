using Torleza.Modules.INV.DataModels.Unit;
using Torleza.Modules.INV.DTOs.Unit;

namespace Torleza.Modules.INV.Repositories.Unit
{
    /// <summary>
    /// Get may return null as well as an empty list, so callers have to test both.
    /// </summary>
    public interface IUnitRepository
    {
        /// <summary>
        /// درج واحد
        /// </summary>
        Task<int> InsertUnitAsync(DataModelsCreateUnit unit);

        /// <summary>
        /// حذف واحد
        /// </summary>
        Task<int> DeleteUnitAsync(DataModelsDeleteUnit unit);

        /// <summary>
        /// گرفتن واحد
        /// </summary>
        Task<List<DataModelsGetUnit>?> GetUnitAsync(GetUnitRequest request);
    }
}
