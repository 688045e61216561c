/*
 * Row shape for currency lists: a non-nullable id and an optional title.
 */
namespace Torleza.Modules.GNR.DataModels.Currency
{
    public class DataModelsGetCurrency
    {
        public int CurrencyId { get; set; }
        public string? Title { get; set; }
    }
}
