/*
 * Writes, changes, removes and lists rows of the INV.Pos table through Dapper, and each call opens
 * its own connection from the factory. Insert, update and delete each run in one transaction that
 * commits on success and rolls back and rethrows on any exception. Insert and update build their
 * SQL only from the optional fields that are set, so an unset field is left out of the statement
 * and is not written as null. The listing query adds optional filters, a sort column taken from a
 * fixed list, and offset paging.
 */
using System.Data;
using Dapper;
using Torleza.Modules.RPA.DTOs.Pos;
using Torleza.Modules.RPA.DataModels.Pos;
using Torleza.Modules.Shared;
using Torleza.Modules.Shared.Repositories;

namespace Torleza.Modules.RPA.Repositories.Pos;

public class PosRepository : IPosRepository
{
    /// <summary>
    /// Factory that hands out a new connection on each call; every method here disposes the
    /// connection it gets.
    /// </summary>
    private readonly IDbConnectionFactory _connection;
    private readonly IIdGenerationRepository _idGenerationRepository;

    public PosRepository(IDbConnectionFactory connection, IIdGenerationRepository idGenerationRepository)
    {
        _connection = connection;
        _idGenerationRepository = idGenerationRepository;
    }

    /// <summary>
    /// Returns the PosId that was generated for the new row. Version always starts at 1.
    /// </summary>
    public async Task<int> InsertPosAsync(DataModelsCreatePos pos)
    {
        using var connection = _connection.CreateConnection();

        if (connection.State != ConnectionState.Open)
        {
            connection.Open();
        }

        using var transaction = connection.BeginTransaction();

        try
        {
            // The open connection and transaction are passed in, so the id lookup runs in the same
            // unit of work as the INSERT that follows.
            var posId = await _idGenerationRepository
     .GetNextIdAsync("INV.Pos", connection, transaction);
            // A single timestamp fills both CreationDate and LastModificationDate, so the two
            // match exactly on a new row.
            var now = DateTime.Now;

            // columns and values must stay in lockstep: every column added needs its placeholder
            // at the same position and a parameter of the same name, or the INSERT fails.
            var columns = new List<string>
            {
                "PosId",
                "Version",
            };

            var values = new List<string>
            {
                "@PosId",
                "@Version",
            };

            var parameters = new DynamicParameters();
            parameters.Add("PosId", posId);
            parameters.Add("Version", 1);

            if (pos.BankAccountRef.HasValue)
            {
                columns.Add("BankAccountRef");
                values.Add("@BankAccountRef");

                parameters.Add("BankAccountRef", pos.BankAccountRef);
            }
            // A TerminalNo that is empty or only whitespace counts as unset and is not written.
            if (!string.IsNullOrWhiteSpace(pos.TerminalNo))
            {
                columns.Add("TerminalNo");
                values.Add("@TerminalNo");

                parameters.Add("TerminalNo", pos.TerminalNo);
            }
            if (pos.DlRef.HasValue)
            {
                columns.Add("DlRef");
                values.Add("@DlRef");

                parameters.Add("DlRef", pos.DlRef);
            }
            if (pos.FirstAmount.HasValue)
            {
                columns.Add("FirstAmount");
                values.Add("@FirstAmount");

                parameters.Add("FirstAmount", pos.FirstAmount);
            }
            if (pos.Rate.HasValue)
            {
                columns.Add("Rate");
                values.Add("@Rate");

                parameters.Add("Rate", pos.Rate);
            }
            if (pos.CurrencyRef.HasValue)
            {
                columns.Add("CurrencyRef");
                values.Add("@CurrencyRef");

                parameters.Add("CurrencyRef", pos.CurrencyRef);
            }

            // The audit user ids are fixed to 1 for both creator and last modifier.
            columns.Add("Creator");
            values.Add("@Creator");
            parameters.Add("Creator", 1);

            columns.Add("CreationDate");
            values.Add("@CreationDate");
            parameters.Add("CreationDate", now);

            columns.Add("LastModifier");
            values.Add("@LastModifier");
            parameters.Add("LastModifier", 1);

            columns.Add("LastModificationDate");
            values.Add("@LastModificationDate");
            parameters.Add("LastModificationDate", now);

            // Only fixed column literals are joined into the SQL text, and all values travel as
            // parameters. For example, when only TerminalNo is set, the columns are PosId,
            // Version, TerminalNo, Creator, CreationDate, LastModifier and LastModificationDate.
            var sql = $"""
            INSERT INTO INV.Pos
            (
                {string.Join(", ", columns)}
            )
            VALUES
            (
                {string.Join(", ", values)}
            )
            """;

            await connection.ExecuteAsync(
                sql,
                parameters,
                transaction
            );

            transaction.Commit();
            return posId;
        }
        catch
        {
            // Any failure, including one from id generation, undoes the transaction, and throw;
            // then rethrows the original exception with its stack trace.
            transaction.Rollback();
            throw;
        }
    }

    /// <summary>
    /// Returns the PosId on success. It returns 0 when the id is missing or not positive, when no
    /// field is set, or when no row matches. A null field means "leave unchanged", so this method
    /// cannot set a column to null.
    /// </summary>
    public async Task<int> UpdatePosAsync(DataModelsUpdatePos pos)
    {
        if (pos.PosId == null || pos.PosId <= 0)
            return 0;

        using var connection = _connection.CreateConnection();

        if (connection.State != ConnectionState.Open)
        {
            connection.Open();
        }

        using var transaction = connection.BeginTransaction();

        try
        {
            var sets = new List<string>();
            var parameters = new DynamicParameters();

            parameters.Add("PosId", pos.PosId);

            if (pos.BankAccountRef != null)
            {
                sets.Add("BankAccountRef = @BankAccountRef");
                parameters.Add("BankAccountRef", pos.BankAccountRef);
            }
            if (!string.IsNullOrWhiteSpace(pos.TerminalNo))
            {
                sets.Add("TerminalNo = @TerminalNo");
                parameters.Add("TerminalNo", pos.TerminalNo);
            }
            if (pos.DlRef != null)
            {
                sets.Add("DlRef = @DlRef");
                parameters.Add("DlRef", pos.DlRef);
            }
            if (pos.FirstAmount != null)
            {
                sets.Add("FirstAmount = @FirstAmount");
                parameters.Add("FirstAmount", pos.FirstAmount);
            }
            if (pos.Rate != null)
            {
                sets.Add("Rate = @Rate");
                parameters.Add("Rate", pos.Rate);
            }
            if (pos.CurrencyRef != null)
            {
                sets.Add("CurrencyRef = @CurrencyRef");
                parameters.Add("CurrencyRef", pos.CurrencyRef);
            }

            // This check runs before the audit columns are added, so those columns alone never
            // cause an UPDATE, and no SQL has been sent yet.
            if (sets.Count == 0)
                return 0;

            sets.Add("LastModifier = @LastModifier");
            parameters.Add("LastModifier", 1);

            sets.Add("LastModificationDate = @LastModificationDate");
            parameters.Add("LastModificationDate", DateTime.Now);

            // Version is raised inside the SQL from the stored value. A row whose Version is null
            // becomes 1.
            sets.Add("Version = ISNULL(Version, 0) + 1");

            // With only Rate set, for example, the statement becomes SET Rate = @Rate,
            // LastModifier = @LastModifier, LastModificationDate = @LastModificationDate, Version
            // = ISNULL(Version, 0) + 1 WHERE PosId = @PosId.
            var sql = @"
            UPDATE INV.Pos
            SET
                " + string.Join(",\n                ", sets) + @"
            WHERE PosId = @PosId";

            var affected = await connection.ExecuteAsync(
                sql,
                parameters,
                transaction
            );

            // Zero affected rows means no row has this PosId. The caller gets 0, the same value as
            // for invalid input.
            if (affected <= 0)
            {
                transaction.Rollback();
                return 0;
            }

            transaction.Commit();
            return pos.PosId.Value;
        }
        catch
        {
            transaction.Rollback();
            throw;
        }
    }

    /// <summary>
    /// Removes the row for good and returns its PosId. It returns 0 if the id is invalid or no row
    /// was deleted.
    /// </summary>
    public async Task<int> DeletePosAsync(DataModelsDeletePos pos)
    {
        if (pos.PosId == null || pos.PosId <= 0)
            return 0;

        using var connection = _connection.CreateConnection();

        if (connection.State != ConnectionState.Open)
        {
            connection.Open();
        }

        using var transaction = connection.BeginTransaction();
        try
        {
            var affected = await connection.ExecuteAsync(
            @"
            DELETE FROM INV.Pos
            WHERE PosId = @PosId",
                new
                {
                    pos.PosId
                },
                transaction
            );
            if (affected <= 0)
            {
                transaction.Rollback();
                return 0;
            }

            transaction.Commit();
            return pos.PosId.Value;
        }
        catch
        {
            transaction.Rollback();
            throw;
        }
    }

    /// <summary>
    /// This method has no transaction. The connection is not in a using, so the finally block
    /// disposes it on both success and failure.
    /// </summary>
    public async Task<List<DataModelsGetPos>> GetPosAsync(GetPosRequest request)
    {
        var connection = _connection.CreateConnection();

        try
        {
            if (connection.State != ConnectionState.Open)
            {
                connection.Open();
            }

            var whereClauses = new List<string>();
            var parameters = new DynamicParameters();

            if (request.PosId != null && request.PosId > 0)
            {
                whereClauses.Add("PosId = @PosId");
                parameters.Add("PosId", request.PosId);
            }
            if (request.BankAccountRef != null && request.BankAccountRef > 0)
            {
                whereClauses.Add("BankAccountRef = @BankAccountRef");
                parameters.Add("BankAccountRef", request.BankAccountRef);
            }
            // The filter is skipped for null, for an empty string, for a single space, and for the
            // literal texts null and string in the casings listed. Other input, such as two
            // spaces, still filters. Matching is by substring, because of the % on both sides.
            if (request.TerminalNo is not (null or "null" or "NULL" or "string" or "STRING" or "String" or " " or ""))
            {
                whereClauses.Add("TerminalNo LIKE @TerminalNo");
                parameters.Add("TerminalNo", "%" + request.TerminalNo + "%");
            }

            var whereClause = whereClauses.Count > 0
                ? "WHERE " + string.Join(" AND ", whereClauses)
                : "";

            // Lookup ignores case and maps to fixed column names, so only these three names can
            // reach ORDER BY. An unknown or blank SortBy falls back to PosId.
            var sortableColumns = new Dictionary<string, string>(
                StringComparer.OrdinalIgnoreCase
            )
            {
                ["PosId"] = "PosId",
                ["BankAccountRef"] = "BankAccountRef",
                ["TerminalNo"] = "TerminalNo",
            };

            var sortBy = "PosId";

            if (!string.IsNullOrWhiteSpace(request.SortBy) &&
                sortableColumns.TryGetValue(request.SortBy, out var mappedColumn))
            {
                sortBy = mappedColumn;
            }

            var sortDirection = request.SortDesc ? "DESC" : "ASC";

            // A null or negative Skip becomes 0, and a null, zero or negative Take becomes 50. For
            // example, Skip = -5 with Take = 0 returns the first 50 rows in sort order. Take has
            // no upper bound here.
            var skip = request.Skip is null || request.Skip.Value < 0
                ? 0L
                : request.Skip.Value;

            var take = request.Take is null || request.Take.Value <= 0
                ? 50L
                : request.Take.Value;

            // OFFSET and FETCH depend on the ORDER BY clause. Sort column and direction are put
            // into the text because they cannot be parameters, and both come only from the fixed
            // choices above.
            var sql = $@"
        SELECT
            *
        FROM INV.Pos
        {whereClause}
        ORDER BY {sortBy} {sortDirection}
        OFFSET @Skip ROWS
        FETCH NEXT @Take ROWS ONLY";

            parameters.Add("Skip", skip);
            parameters.Add("Take", take);

            var result = await connection.QueryAsync<DataModelsGetPos>(
                sql,
                parameters
            );

            // The rows are turned into a list before the finally block disposes the connection.
            return result.ToList();
        }
        finally
        {
            connection.Dispose();
        }
    }
}
