/*
 * Reads a page of location rows through Dapper on a connection created by the injected factory for
 * each call. An id above 0 overrides the title search, sorting picks a whitelisted column and
 * direction, and OFFSET/FETCH paging defaults to Skip 0 and Take 50.
 */
using Dapper;
using Torleza.Modules.GNR.DataModels.Location;
using Torleza.Modules.GNR.DTOs.Location;
using Torleza.Modules.Shared;
using Torleza.Modules.Shared.Utilities;
using System.Data;

namespace Torleza.Modules.GNR.Repositories.Location
{
    public class LocationRepository : ILocationRepository
    {
        private readonly IDbConnectionFactory _dbConnectionFactory;

        public LocationRepository(IDbConnectionFactory dbConnectionFactory)
        {
            _dbConnectionFactory = dbConnectionFactory;
        }

        public async Task<List<DataModelsGetLocation>> GetLocationAsync(GetLocationRequest location)
        {
            using var connection = _dbConnectionFactory.CreateConnection();
            if (connection.State != ConnectionState.Open)
                connection.Open();

            var AQuery = "SELECT * " +
                         "FROM GNR.Location " +
                         "WHERE LocationId > 0";

            // When LocationId is above 0 the title search is skipped entirely.
            if (location.LocationId is > 0)
                AQuery += " AND LocationId = @LocationId";
            else if (!string.IsNullOrWhiteSpace(location.Search))
                AQuery += " AND Title LIKE @Search";

            var SortableColumns =
                new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
                {
                    ["LocationId"] = "LocationId",
                    ["Title"] = "Title"
                };

            // Case-insensitive match against the whitelist; anything else, including null, sorts
            // by LocationId.
            var SortColumn = SortableColumns.TryGetValue(location.SortBy ?? "", out var col)
                ? col
                : "LocationId";

            var Direction = location.SortDesc ? "DESC" : "ASC";

            // Only known column names and ASC or DESC enter the SQL string, so SortBy text never
            // reaches the query directly.
            AQuery += $" ORDER BY {SortColumn} {Direction} OFFSET @Skip ROWS FETCH NEXT @Take ROWS ONLY";

            // Every parameter is sent each call, with Search wrapped in % for a contains match
            // even if unused.
            var result = await connection.QueryAsync<DataModelsGetLocation>(AQuery, new
            {
                location.LocationId,
                Search = $"%{LanguageConvertor.ArabicConvertor(location.Search)}%",
                Skip = location.Skip ?? 0,
                Take = location.Take ?? 50
            });

            return result.ToList();
        }
    }
}
