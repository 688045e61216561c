/*
 * Inserts, updates, deletes and queries ACC.Cash rows through Dapper, with each method creating,
 * opening and disposing its own connection. Only the insert uses a transaction, and it hands that
 * transaction to the id generator so the new CashId is drawn in the same unit of work as the
 * INSERT. Update and delete report success by returning the row's CashId, or 0 when no row
 * matched. The query builds a filtered, sorted and paged SELECT from the request, clamping paging
 * values before binding them.
 */
using Dapper;
using System.Data;
using Torleza.Modules.Shared;
using Torleza.Modules.Shared.Repositories;
using Torleza.Modules.RPA.DataModels.Cash;
using Torleza.Modules.RPA.DTOs.Cash;

namespace Torleza.Modules.RPA.Repositories.Cash
{
    public class CashRepository : ICashRepository
    {
        private readonly IDbConnectionFactory _connection;
        /// <summary>
        /// Supplies the next CashId; it is given the caller's connection and transaction rather
        /// than opening its own.
        /// </summary>
        private readonly IIdGenerationRepository _idGenerationRepository;

        public CashRepository(IDbConnectionFactory connection, IIdGenerationRepository idGenerationRepository)
        {
            _connection = connection;
            _idGenerationRepository = idGenerationRepository;
        }

        public async Task<int> InsertCashAsync(
            DataModelsCreateCash cash)
        {
            using var connection = _connection.CreateConnection();

            if (connection.State != ConnectionState.Open)
            {
                connection.Open();
            }

            // BeginTransaction needs the open connection from the step above, so the order of
            // these steps matters.
            using var transaction = connection.BeginTransaction();

            try
            {
                // The id is requested under the key "ACC.Cash" on this connection and transaction,
                // so it is obtained inside the same transaction as the insert.
                var cashId = await _idGenerationRepository.GetNextIdAsync(
                    "ACC.Cash",
                    connection,
                    transaction);

                // The generated id is written back onto the caller's model, so the object carries
                // the new CashId as well as the return value, and Dapper binds @CashId from it.
                cash.CashId = cashId;

                // Each @name binds to the property of cash with the same name; Creator and
                // CreationDate are written only here, since the update leaves them out.
                await connection.ExecuteAsync(
                    @"
                INSERT INTO ACC.Cash
                (
                    CashId,
                    Title,
                    Title_En,
                    DlRef,
                    CurrencyRef,
                    Rate,
                    FirstAmount,
                    FirstDate,
                    Version,
                    Creator,
                    CreationDate,
                    LastModifier,
                    LastModificationDate,
                    Balance
                )
                VALUES
                (
                    @CashId,
                    @Title,
                    @Title_En,
                    @DlRef,
                    @CurrencyRef,
                    @Rate,
                    @FirstAmount,
                    @FirstDate,
                    @Version,
                    @Creator,
                    @CreationDate,
                    @LastModifier,
                    @LastModificationDate,
                    @Balance
                )",
                    cash,
                    transaction);

                transaction.Commit();

                return cashId;
            }
            catch
            {
                // A failure in either id generation or the insert rolls the transaction back, and
                // throw; rethrows the original exception to the caller.
                transaction.Rollback();
                throw;
            }
        }

        public async Task<int> UpdateCashAsync(
            DataModelsUpdateCash cash)
        {
            using var connection = _connection.CreateConnection();

            if (connection.State != ConnectionState.Open)
            {
                connection.Open();
            }

            // Runs without a transaction; every listed column is overwritten from the model, while
            // Creator and CreationDate keep their insert-time values.
            var affectedRows = await connection.ExecuteAsync(
                @"
            UPDATE ACC.Cash
            SET
                Title = @Title,
                Title_En = @Title_En,
                DlRef = @DlRef,
                CurrencyRef = @CurrencyRef,
                Rate = @Rate,
                FirstAmount = @FirstAmount,
                FirstDate = @FirstDate,
                Version = @Version,
                LastModifier = @LastModifier,
                LastModificationDate = @LastModificationDate,
                Balance = @Balance
            WHERE CashId = @CashId",
                cash);

            // No affected rows means no row had that CashId, so updating CashId 7 returns 7 on
            // success and 0 otherwise.
            return affectedRows > 0
                ? cash.CashId.Value
                : 0;
        }

        public async Task<int> DeleteCashAsync(
            DataModelsDeleteCash cash)
        {
            using var connection = _connection.CreateConnection();

            if (connection.State != ConnectionState.Open)
            {
                connection.Open();
            }

            // The statement uses only CashId from the model to pick the row.
            var affectedRows = await connection.ExecuteAsync(
                @"
            DELETE FROM ACC.Cash
            WHERE CashId = @CashId",
                cash);

            return affectedRows > 0
                ? cash.CashId.Value
                : 0;
        }

        /// <summary>
        /// Builds one SELECT over ACC.Cash from optional filters, a sort choice and paging values.
        /// </summary>
        public async Task<List<DataModelsGetCash>> GetCashAsync(GetCashRequest request)
        {
            using var connection = _connection.CreateConnection();

            if (connection.State != ConnectionState.Open)
            {
                connection.Open();
            }

            // WHERE 1 = 1 allows each filter to be appended with AND without tracking which one
            // comes first.
            var sql = @"
            SELECT
                *
            FROM ACC.Cash
            WHERE 1 = 1";

            var whereClauses = new List<String>();
            var parameters = new DynamicParameters();

            // A CashId of zero or below is treated as no filter and returns all rows.
            if (request.CashId.HasValue &&
                request.CashId.Value > 0)
            {
                whereClauses.Add("CashId = @CashId");
                parameters.Add("CashId", request.CashId);
            }

            if (!string.IsNullOrWhiteSpace(request.Title))
            {
                whereClauses.Add("Title LIKE @Title");
                // The title is wrapped in wildcards for a contains match, so "box" binds as
                // "%box%".
                parameters.Add("Title", $"%{request.Title}%");
            }

            if (whereClauses.Count > 0)
            {
                sql += " AND " + string.Join(" AND ", whereClauses);
            }

            // Only CashId or Title can be placed into ORDER BY; lookup ignores case, and a null,
            // empty or unknown SortBy falls back to CashId.
            var sortColumns = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
            {
                ["CashId"] = "CashId",
                ["Title"] = "Title"
            };

            var sortBy = sortColumns.TryGetValue(request.SortBy ?? "", out var resolvedSort)
                ? resolvedSort
                : "CashId";

            var sortDirection = request.SortDesc
                ? "DESC"
                : "ASC";

            long skip = request.Skip ?? 0;
            long take = request.Take ?? 50;

            // Negative skip is reset to 0 and take of zero or below to 50, so Skip null with Take
            // -1 returns the first 50 rows.
            if (skip < 0)
                skip = 0;

            if (take <= 0)
                take = 50;

            // OFFSET and FETCH come after ORDER BY, which gives the paging a stable row order.
            sql += $@"
            ORDER BY {sortBy} {sortDirection}
            OFFSET @Skip ROWS
            FETCH NEXT @Take ROWS ONLY";

            parameters.Add("Skip", skip);
            parameters.Add("Take", take);

            var result = await connection.QueryAsync<DataModelsGetCash>(
                sql,
                parameters);

            return result.ToList();
        }
    }
}
