/*
 * Reads accounts from ACC.Account with Dapper. GetAccountAsync opens a factory connection, builds
 * a WHERE clause from the request's id, type, code, title and search fields, and picks the ORDER
 * BY column from a fixed whitelist. It then pages the result with OFFSET/FETCH. Filter values
 * travel as parameters, and no transaction is used.
 */
using Torleza.Modules.ACC.DataModels.Account;
using Torleza.Modules.ACC.DTOs.Account;
using Torleza.Modules.Shared;
using Torleza.Modules.Shared.Repositories;
using Dapper;
using System.Data;
using System.Collections.Generic;

namespace Torleza.Modules.ACC.Repositories.Account
{
    public class AccountRepository : IAccountRepository
    {
        private readonly IDbConnectionFactory _dbConnectionFactory;
        private readonly IIdGenerationRepository _idGenerationRepository;
        public AccountRepository(IDbConnectionFactory dbConnectionFactory, IIdGenerationRepository idGenerationRepository)
        {
            _dbConnectionFactory = dbConnectionFactory;
            _idGenerationRepository = idGenerationRepository;
        }

        public async Task<List<DataModelsGetAccount>> GetAccountAsync(GetAccountRequest request)
        {
            using var connection = _dbConnectionFactory.CreateConnection();

            // The factory's connection may arrive closed, so it is opened here; the using disposes
            // it when the method ends.
            if (connection.State != ConnectionState.Open)
                connection.Open();

            // The constant 1 = 1 predicate lets every later filter be appended as " AND ..."
            // without tracking which filter comes first.
            string sql = @"
        SELECT
            *
        FROM ACC.Account
        WHERE 1 = 1";

            var conditions = new List<string>();
            var parameters = new DynamicParameters();


            // A zero or negative id, like null, means no id filter.
            if (request.AccountId != null && request.AccountId > 0)
            {
                conditions.Add("AccountId = @AccountId");

                parameters.Add(
                    "AccountId",
                    request.AccountId);
            }

            if (request.Type != null && request.Type > 0)
            {
                conditions.Add("Type = @Type");

                parameters.Add(
                    "Type",
                    request.Type);
            }

            // Skips the filter for an empty string, a single space and the placeholder texts null
            // or string in the listed casings. Null is not in the list, so a null Code adds the
            // filter with the pattern %%, which matches any non-null Code.
            if (request.Code is not (" " or "string" or "STRING" or "String" or "Null" or "NULL" or "null" or ""))
            {
                conditions.Add("Code LIKE @Code");

                parameters.Add(
                    "Code",
                    "%" + request.Code + "%");
            }

            if (request.Title is not (" " or "string" or "STRING" or "String" or "Null" or "NULL" or "null" or ""))
            {
                conditions.Add("Title LIKE @Title");

                parameters.Add(
                    "Title",
                    "%" + request.Title + "%");
            }

            // Unlike Code and Title, Search is skipped for any null or whitespace text, but a
            // literal "string" is searched. The term matches either column; for example "ab"
            // becomes %ab%.
            if (!string.IsNullOrWhiteSpace(request.Search))
            {
                conditions.Add(@"
        (
            Code LIKE @Search
            OR Title LIKE @Search
        )");

                parameters.Add(
                    "Search",
                    "%" + request.Search + "%");
            }

            if (conditions.Count > 0)
            {
                sql += " AND " +
                       string.Join(" AND ", conditions);
            }

            // A case-insensitive whitelist; only its values reach the ORDER BY text. "title" maps
            // to Title, and an unknown or null SortBy falls back to AccountId.
            var allowedSort =
                new Dictionary<string, string>(
                    StringComparer.OrdinalIgnoreCase)
                {
                    ["AccountId"] = "AccountId",
                    ["ParentAccountRef"] = "ParentAccountRef",
                    ["Type"] = "Type",
                    ["Code"] = "Code",
                    ["Title"] = "Title",
                    ["IsActive"] = "IsActive"
                };

            var sortBy =
                allowedSort.TryGetValue(
                        request.SortBy ?? "",
                        out var sortColumn)
                    ? sortColumn
                    : "AccountId";

            var sortOrder =
                request.SortDesc
                    ? "DESC"
                    : "ASC";

            var take = request.Take;
            var skip = request.Skip;

            // Checked before the query runs. For example, Skip 20 with Take 10 returns rows 21 to
            // 30 of the sorted result.
            if (take <= 0)
                throw new Exception(
                    "Take باید بزرگتر از صفر باشد.");

            if (skip < 0)
                throw new Exception(
                    "Skip نمی‌تواند منفی باشد.");

            sql += $@"
        ORDER BY {sortBy} {sortOrder}
        OFFSET @Skip ROWS
        FETCH NEXT @Take ROWS ONLY";

            parameters.Add("Skip", skip);
            parameters.Add("Take", take);

            var result =
                await connection.QueryAsync<DataModelsGetAccount>(
                    sql,
                    parameters);

            return result.ToList();
        }
    }
}
