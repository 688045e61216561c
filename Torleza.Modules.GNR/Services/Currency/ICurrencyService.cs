/*
 * Declares the service-level currency query, which has the same signature as
 * ICurrencyRepository.GetCurrencyAsync: it takes a currency request and returns a list of currency
 * data models.
 */
using Torleza.Modules.GNR.DataModels.Currency;
using Torleza.Modules.GNR.DataModels.Grouping;
using Torleza.Modules.GNR.DTOs.Currency;
using Torleza.Modules.GNR.DTOs.Grouping;

namespace Torleza.Modules.GNR.Services.Currency
{
    public interface ICurrencyService
    {
        Task<List<DataModelsGetCurrency>> GetCurrencyAsync(GetCurrencyRequest currency);

    }
}
