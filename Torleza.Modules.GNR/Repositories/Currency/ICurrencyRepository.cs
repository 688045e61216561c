/*
 * Declares a single asynchronous query that maps a currency request to a list of currency data
 * models.
 */
using Torleza.Modules.GNR.DataModels.Currency;
using Torleza.Modules.GNR.DTOs.Currency;

namespace Torleza.Modules.GNR.Repositories.Currency
{
    public interface ICurrencyRepository
    {
        Task<List<DataModelsGetCurrency>> GetCurrencyAsync(GetCurrencyRequest currency);

    }
}
