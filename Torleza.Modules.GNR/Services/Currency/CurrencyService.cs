/*
 * Passes currency lookup requests straight to an injected repository and returns its list of
 * results, with no filtering or change in between.
 */
using Torleza.Modules.GNR.DataModels.Currency;
using Torleza.Modules.GNR.DTOs.Currency;
using Torleza.Modules.GNR.Repositories.Currency;

namespace Torleza.Modules.GNR.Services.Currency
{
    public class CurrencyService : ICurrencyService
    {
        private readonly ICurrencyRepository _CurrencyRepository;

        public CurrencyService(ICurrencyRepository CurrencyRepository)
        {
            _CurrencyRepository = CurrencyRepository;
        }

        /// <summary>
        /// Awaits the repository call, so any exception it throws reaches the caller unchanged.
        /// </summary>
        public async Task<List<DataModelsGetCurrency>> GetCurrencyAsync(GetCurrencyRequest currency)
        {
            return await _CurrencyRepository.GetCurrencyAsync(currency);
        }
    }
}
