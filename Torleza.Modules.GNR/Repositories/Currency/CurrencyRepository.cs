/*
 * Reads a page of currency rows through Dapper on a connection opened from the injected factory on
 * each call. A positive id filter beats a title search, sorting uses a whitelisted column, and
 * paging uses OFFSET/FETCH with Skip 0 and Take 50 when unset.
 */
using Dapper;
using Torleza.Modules.GNR.DataModels.Currency;
using Torleza.Modules.GNR.DTOs.Currency;
using Torleza.Modules.Shared;
using Torleza.Modules.Shared.Utilities;
using System.Data;

namespace Torleza.Modules.GNR.Repositories.Currency
{
    public class CurrencyRepository : ICurrencyRepository
    {
        private readonly IDbConnectionFactory _dbConnectionFactory;

        public CurrencyRepository(IDbConnectionFactory dbConnectionFactory)
        {
            _dbConnectionFactory = dbConnectionFactory;
        }

        public async Task<List<DataModelsGetCurrency>> GetCurrencyAsync(GetCurrencyRequest currency)
        {
            using var connection = _dbConnectionFactory.CreateConnection();
            if (connection.State != ConnectionState.Open)
                connection.Open();

            var AQuery = "SELECT * " +
                         "FROM GNR.Currency " +
                         "WHERE CurrencyId > 0";

            // With CurrencyId above 0 the Search text is ignored, even when present.
            if (currency.CurrencyId is > 0)
                AQuery += " AND CurrencyId = @CurrencyId";
            else if (!string.IsNullOrWhiteSpace(currency.Search))
                AQuery += " AND Title LIKE @Search";

            var SortableColumns =
                new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
                {
                    ["CurrencyId"] = "CurrencyId",
                    ["Title"] = "Title"
                };

            // SortBy is matched case-insensitively, so "title" maps to Title; a null or unknown
            // name falls back to CurrencyId.
            var SortColumn = SortableColumns.TryGetValue(currency.SortBy ?? "", out var col)
                ? col
                : "CurrencyId";

            var Direction = currency.SortDesc ? "DESC" : "ASC";

            // Only whitelisted column names and ASC or DESC reach the SQL text; filter and paging
            // values stay parameters.
            AQuery += $" ORDER BY {SortColumn} {Direction} OFFSET @Skip ROWS FETCH NEXT @Take ROWS ONLY";

            // Search is wrapped in % for a contains match and sent on every call, even when the
            // query has no @Search placeholder.
            var result = await connection.QueryAsync<DataModelsGetCurrency>(AQuery, new
            {
                currency.CurrencyId,
                Search = $"%{LanguageConvertor.ArabicConvertor(currency.Search)}%",
                Skip = currency.Skip ?? 0,
                Take = currency.Take ?? 50
            });

            return result.ToList();
        }
    }
}
