/*
 * Reads rows from RPA.Bank with Dapper, building one SELECT from a request that may filter by id
 * and title, choose a sort column and direction, and page the result. Filters are appended as
 * parameterised AND clauses, the sort column is picked from a fixed map, and skip and take are
 * clamped before being bound to OFFSET and FETCH. Each call creates, opens and disposes its own
 * connection.
 */
using Dapper;
using System.Data;
using Torleza.Modules.Shared;
using Torleza.Modules.Shared.Repositories;
using Torleza.Modules.RPA.DataModels.Bank;
using Torleza.Modules.RPA.DTOs.Bank;

namespace Torleza.Modules.RPA.Repositories.Bank
{
    public class BankRepository : IBankRepository
    {

        /// <summary>
        /// Supplies a new connection for each call; the repository keeps no connection between
        /// calls.
        /// </summary>
        private readonly IDbConnectionFactory _connection;

        public BankRepository(IDbConnectionFactory connection)
        {
            _connection = connection;
        }

        public async Task<List<DataModelsGetBank>> GetBankAsync(
   GetBankRequest request)
        {
            using var connection = _connection.CreateConnection();

            // The factory may hand back an open connection, so Open is called only when it is not.
            if (connection.State != ConnectionState.Open)
            {
                connection.Open();
            }

            // WHERE 1 = 1 lets each filter be appended with a leading AND without checking whether
            // it is the first.
            var sql = @"
            SELECT
                *
            FROM RPA.Bank
            WHERE 1 = 1";

            var whereClauses = new List<string>();
            var parameters = new DynamicParameters();

            // An id of zero or below counts as no filter, so BankId 0 returns all banks.
            if (request.BankId.HasValue &&
                request.BankId.Value > 0)
            {
                whereClauses.Add("BankId = @BankId");
                parameters.Add("BankId", request.BankId);
            }

            if (!string.IsNullOrWhiteSpace(request.Title))
            {
                whereClauses.Add("Title LIKE @Title");
                // Wildcards on both sides give a contains match: Title "nor" binds as "%nor%".
                parameters.Add("Title", $"%{request.Title}%");
            }

            if (whereClauses.Count > 0)
            {
                sql += " AND " + string.Join(" AND ", whereClauses);
            }

            // Only names in this case-insensitive map reach the interpolated ORDER BY; "title"
            // resolves to "Title", and null, empty or unknown names fall back to BankId.
            var sortColumns = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
            {
                ["BankId"] = "BankId",
                ["Title"] = "Title"
            };

            var sortBy = sortColumns.TryGetValue(request.SortBy ?? "", out var resolvedSort)
                ? resolvedSort
                : "BankId";

            var sortDirection = request.SortDesc
                ? "DESC"
                : "ASC";

            // Null or negative Skip becomes 0 and null, zero or negative Take becomes 50, so Skip
            // -3 with Take 0 returns the first 50 rows.
            long skip = request.Skip ?? 0;

            long take = request.Take ?? 50;

            if (skip < 0)
                skip = 0;

            if (take <= 0)
                take = 50;

            sql += $@"
            ORDER BY {sortBy} {sortDirection}
            OFFSET @Skip ROWS
            FETCH NEXT @Take ROWS ONLY";

            parameters.Add("Skip", skip);

            parameters.Add("Take", take);

            var result = await connection.QueryAsync<DataModelsGetBank>(
                sql,
                parameters);

            return result.ToList();
        }
    }
}
