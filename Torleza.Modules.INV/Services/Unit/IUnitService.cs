using Torleza.Modules.INV.DataModels.Unit;
using Torleza.Modules.INV.DTOs.Unit;

namespace Torleza.Modules.INV.Services.Unit
{
    /// <summary>
    /// UnitController treats a positive Create or Delete result as success, and a null or empty Get
    /// list as failure.
    /// </summary>
    public interface IUnitService
    {
        /// <summary>
        /// درج واحد
        /// </summary>
        Task<int> CreateUnitAsync(DataModelsCreateUnit unit);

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
