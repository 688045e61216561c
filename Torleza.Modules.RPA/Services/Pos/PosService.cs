/*
 * Prepares point-of-sale records for the repository: create fills in a default rate and opening
 * amount, while update, delete and lookup forward the caller's object untouched. No audit fields
 * are defaulted here, so creator and dates reach the repository as given.
 */
using Microsoft.Extensions.Options;
using Torleza.Modules.RPA.DataModels.Pos;
using Torleza.Modules.RPA.DTOs.Pos;
using Torleza.Modules.RPA.Repositories.Pos;
using Torleza.Modules.Shared.Models;

namespace Torleza.Modules.RPA.Services.Pos
{
    public class PosService : IPosService
    {
        private readonly IPosRepository _posRepository;
        private readonly TorlezaSettings _settings;

        public PosService(IPosRepository posRepository, IOptions<TorlezaSettings> settings)
        {
            _posRepository  = posRepository;
            _settings       = settings.Value;
        }

        public async Task<int> CreatePosAsync(DataModelsCreatePos pos)
        {
            ApplyDefaultsIfEmpty(pos);
            return await _posRepository.InsertPosAsync(pos);
        }

        public async Task<int> UpdatePosAsync(DataModelsUpdatePos pos)
        {
            return await _posRepository.UpdatePosAsync(pos);
        }

        public async Task<int> DeletePosAsync(DataModelsDeletePos pos)
        {
            return await _posRepository.DeletePosAsync(pos);
        }

        public async Task<List<DataModelsGetPos>> GetPosAsync(GetPosRequest request)
        {
            return await _posRepository.GetPosAsync(request);
        }

        private void ApplyDefaultsIfEmpty(DataModelsCreatePos pos)
        {
            decimal defaultRate = 1;

            // A missing, zero or negative rate becomes 1, so a rate of -2 is stored as 1;
            // FirstAmount only replaces null, so a negative amount stays.
            if (pos.Rate is null or <= 0)
                pos.Rate = defaultRate;

            if (pos.FirstAmount is null)
                pos.FirstAmount = 0;
        }
    }
}
