/*
 * Forwards unit create, delete and read calls to the injected repository, awaiting each and
 * returning its result unchanged with no mapping or checks.
 */
using Torleza.Modules.INV.DataModels.Unit;
using Torleza.Modules.INV.DTOs.Unit;
using Torleza.Modules.INV.Repositories.Unit;

namespace Torleza.Modules.INV.Services.Unit
{
    public class UnitService : IUnitService
    {
        private readonly IUnitRepository _unitRepository;

        public UnitService(IUnitRepository unitRepository)
        {
            _unitRepository = unitRepository;
        }

        /// <summary>
        /// Returns the repository's int result as is; its meaning is set by InsertUnitAsync.
        /// </summary>
        public async Task<int> CreateUnitAsync(DataModelsCreateUnit unit)
        {
            return await _unitRepository.InsertUnitAsync(unit);
        }

        public async Task<int> DeleteUnitAsync(DataModelsDeleteUnit unit)
        {
            return await _unitRepository.DeleteUnitAsync(unit);
        }

        public async Task<List<DataModelsGetUnit>?> GetUnitAsync(GetUnitRequest request)
        {
            return await _unitRepository.GetUnitAsync(request);
        }
    }
}
