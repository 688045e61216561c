/*
 * Reads a page of grouping rows through Dapper, opening its own connection from the injected
 * factory per call. A positive GroupingId takes precedence over a title search, the sort column
 * comes from a fixed whitelist, and OFFSET/FETCH paging uses Skip 0 and Take 50 when unset.
 */
using Dapper;
using Torleza.Modules.GNR.DataModels.Grouping;
using Torleza.Modules.GNR.DTOs.Grouping;
using Torleza.Modules.Shared;
using Torleza.Modules.Shared.Utilities;
using System.Data;

namespace Torleza.Modules.GNR.Repositories.Grouping
{
    public class GroupingRepository : IGroupingRepository
    {
        private readonly IDbConnectionFactory _dbConnectionFactory;

        public GroupingRepository(IDbConnectionFactory dbConnectionFactory)
        {
            _dbConnectionFactory = dbConnectionFactory;
        }

        public async Task<List<DataModelsGetGrouping>> GetGroupingAsync(GetGroupingRequest grouping)
        {
            using var connection = _dbConnectionFactory.CreateConnection();
            if (connection.State != ConnectionState.Open)
                connection.Open();

            var AQuery = "SELECT * " +
                         "FROM GNR.Grouping " +
                         "WHERE GroupingId > 0";

            // A GroupingId above 0 filters by id alone and ignores any Search text.
            if (grouping.GroupingId is > 0)
                AQuery += " AND GroupingId = @GroupingId";
            else if (!string.IsNullOrWhiteSpace(grouping.Search))
                AQuery += " AND Title LIKE @Search";

            var SortableColumns =
                new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
                {
                    ["GroupingId"] = "GroupingId",
                    ["Title"] = "Title"
                };

            // Lookup is case-insensitive; null or unrecognised SortBy values sort by GroupingId.
            var SortColumn = SortableColumns.TryGetValue(grouping.SortBy ?? "", out var col)
                ? col
                : "GroupingId";

            var Direction = grouping.SortDesc ? "DESC" : "ASC";

            // Only the whitelisted column and the literal ASC or DESC are spliced into the text;
            // everything else is bound as a parameter.
            AQuery += $" ORDER BY {SortColumn} {Direction} OFFSET @Skip ROWS FETCH NEXT @Take ROWS ONLY";

            // Search always goes out wrapped in %, whether or not the WHERE clause uses @Search;
            // e.g. Skip null and Take null return rows 1 to 50.
            var result = await connection.QueryAsync<DataModelsGetGrouping>(AQuery, new
            {
                grouping.GroupingId,
                Search = $"%{LanguageConvertor.ArabicConvertor(grouping.Search)}%",
                Skip = grouping.Skip ?? 0,
                Take = grouping.Take ?? 50
            });

            return result.ToList();
        }
    }
}
