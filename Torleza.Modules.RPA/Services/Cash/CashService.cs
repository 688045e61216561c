/*
 * Prepares cash records for the repository: create fills in audit defaults, update stamps the
 * modifier and modification time, and delete and lookup pass through untouched. The default user
 * reference comes from the injected settings, and the record passed in is changed in place.
 */
using Microsoft.Extensions.Options;
using Torleza.Modules.RPA.DataModels.Cash;
using Torleza.Modules.RPA.DTOs.Cash;
using Torleza.Modules.RPA.Repositories.Cash;
using Torleza.Modules.Shared.Models;

namespace Torleza.Modules.RPA.Services.Cash
{
    public class CashService : ICashService
    {
        private readonly ICashRepository _cashRepository;
        private readonly TorlezaSettings _settings;

        public CashService(ICashRepository cashRepository, IOptions<TorlezaSettings> settings)
        {
            _cashRepository = cashRepository;
            _settings = settings.Value;
        }

        public async Task<int> CreateCashAsync(DataModelsCreateCash cash)
        {
            ApplyCreateDefaults(cash);
            return await _cashRepository.InsertCashAsync(cash);
        }

        public async Task<int> UpdateCashAsync(DataModelsUpdateCash cash)
        {
            // Only a null modifier or date is replaced here, so a zero modifier is kept as given,
            // while create treats zero as missing.
            cash.LastModifier = cash.LastModifier ?? _settings.Defaults.UserRef;
            cash.LastModificationDate = cash.LastModificationDate ?? DateTime.Now;
            return await _cashRepository.UpdateCashAsync(cash);
        }

        public async Task<int> DeleteCashAsync(DataModelsDeleteCash cash)
        {
            return await _cashRepository.DeleteCashAsync(cash);
        }

        public async Task<List<DataModelsGetCash>> GetCashAsync(GetCashRequest request)
        {
            return await _cashRepository.GetCashAsync(request);
        }

        private void ApplyCreateDefaults(DataModelsCreateCash cash)
        {
            DefaultsSettings defaults = _settings.Defaults;

            // Order matters because LastModifier falls back to the already resolved Creator rather
            // than straight to the settings user.
            if (cash.Creator is null or <= 0)
                cash.Creator = defaults.UserRef;

            // CreationDate and LastModificationDate each read the clock separately, so when both
            // are missing they can differ slightly.
            cash.CreationDate ??= DateTime.Now;

            if (cash.LastModifier is null or <= 0)
                cash.LastModifier = cash.Creator;

            cash.LastModificationDate ??= DateTime.Now;

            if (cash.Version is null or <= 0)
                cash.Version = 1;
        }
    }
}
