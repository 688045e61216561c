/*
 * Inserts, updates, deletes and pages through rows of RPA.BankAccount with Dapper. Each method
 * opens its own connection from the injected factory and disposes it when done. Each write runs in
 * a transaction on that connection and rolls back and rethrows on an exception. Insert asks
 * IIdGenerationRepository for the new id, passing it the same connection and transaction. Update
 * and delete return 0 for a null or non-positive id or when no row changed, and return the id
 * otherwise.
 */
using System.Data;
using Dapper;
using Torleza.Modules.RPA.DTOs.BankAccount;
using Torleza.Modules.RPA.DataModels.BankAccount;
using Torleza.Modules.Shared;
using Torleza.Modules.Shared.Repositories;

namespace Torleza.Modules.RPA.Repositories.BankAccount;

public class BankAccountRepository : IBankAccountRepository
{
    private readonly IDbConnectionFactory _connection;
    private readonly IIdGenerationRepository _idGenerationRepository;

    public BankAccountRepository(IDbConnectionFactory connection, IIdGenerationRepository idGenerationRepository)
    {
        _connection = connection;
        _idGenerationRepository = idGenerationRepository;
    }

    /// <summary>
    /// Overwrites any BankAccountId the caller set with the generated one, inserts all listed
    /// columns with null properties written as NULL, commits and returns that id. If the INSERT
    /// fails, the model still carries the new id after the rollback.
    /// </summary>
    public async Task<int> InsertBankAccountAsync(DataModelsCreateBankAccount bankAccount)
    {
        using var connection = _connection.CreateConnection();

        // BeginTransaction needs an open connection, so a connection the factory returns closed is
        // opened first.
        if (connection.State != ConnectionState.Open)
        {
            connection.Open();
        }

        using var transaction = connection.BeginTransaction();

        try
        {
            // The id must be set before the INSERT, because the statement reads @BankAccountId
            // from the model.
            bankAccount.BankAccountId = await _idGenerationRepository
     .GetNextIdAsync("RPA.BankAccount", connection, transaction);

            // Dapper fills each @name from the model property of the same name, so a placeholder
            // with no matching property is left unbound.
            await connection.ExecuteAsync(
            @"
            INSERT INTO RPA.BankAccount
            (
                BankAccountId, BankBranchRef, AccountNo, AccountTypeRef, DlRef, CurrencyRef, Rate,
                FirstAmount, FirstDate, Version, Creator, CreationDate, LastModifier, LastModificationDate,
                Balance, BillFirstAmount, BlockedAmount, ShowBankFeeSeparately, CreditCardNumber,
                ShebaNumber, ClearFormatName, Owner, Owner_En
            )
            VALUES
            (
                @BankAccountId, @BankBranchRef, @AccountNo, @AccountTypeRef, @DlRef, @CurrencyRef, @Rate,
                @FirstAmount, @FirstDate, @Version, @Creator, @CreationDate, @LastModifier, @LastModificationDate,
                @Balance, @BillFirstAmount, @BlockedAmount, @ShowBankFeeSeparately, @CreditCardNumber,
                @ShebaNumber, @ClearFormatName, @Owner, @Owner_En
            )",
                bankAccount,
                transaction
            );

            transaction.Commit();
            return bankAccount.BankAccountId.Value;
        }
        catch
        {
            transaction.Rollback();
            throw;
        }
    }

    /// <summary>
    /// Partial update: only non-null properties reach the SET list, so no column can be set to NULL
    /// here, and Creator and CreationDate are never touched. It returns 0 without updating when the
    /// id is null or not positive or when every field is null, and returns 0 after a rollback when
    /// no row has that id.
    /// </summary>
    public async Task<int> UpdateBankAccountAsync(DataModelsUpdateBankAccount bankAccount)
    {
        if (bankAccount.BankAccountId == null || bankAccount.BankAccountId <= 0)
            return 0;

        using var connection = _connection.CreateConnection();

        if (connection.State != ConnectionState.Open)
        {
            connection.Open();
        }

        using var transaction = connection.BeginTransaction();

        try
        {
            // Column names are fixed strings because they are concatenated into the SQL text; only
            // the values travel as parameters.
            var fields = new (string Column, object? Value)[]
            {
                ("BankBranchRef", bankAccount.BankBranchRef),
                ("AccountNo", bankAccount.AccountNo),
                ("AccountTypeRef", bankAccount.AccountTypeRef),
                ("DlRef", bankAccount.DlRef),
                ("CurrencyRef", bankAccount.CurrencyRef),
                ("Rate", bankAccount.Rate),
                ("FirstAmount", bankAccount.FirstAmount),
                ("FirstDate", bankAccount.FirstDate),
                ("Version", bankAccount.Version),
                ("LastModifier", bankAccount.LastModifier),
                ("LastModificationDate", bankAccount.LastModificationDate),
                ("Balance", bankAccount.Balance),
                ("BillFirstAmount", bankAccount.BillFirstAmount),
                ("BlockedAmount", bankAccount.BlockedAmount),
                ("ShowBankFeeSeparately", bankAccount.ShowBankFeeSeparately),
                ("CreditCardNumber", bankAccount.CreditCardNumber),
                ("ShebaNumber", bankAccount.ShebaNumber),
                ("ClearFormatName", bankAccount.ClearFormatName),
                ("Owner", bankAccount.Owner),
                ("Owner_En", bankAccount.Owner_En),
            };

            var sets = new List<string>();
            var parameters = new DynamicParameters();
            // The id is bound as a parameter but is not in the fields list, so it is only matched,
            // never rewritten.
            parameters.Add("BankAccountId", bankAccount.BankAccountId);

            foreach (var (column, value) in fields)
            {
                // Only null is skipped, so false or 0 is still written. For example, with
                // AccountNo "5521" and Balance 0 set and all else null, the SET list reads
                // "AccountNo = @AccountNo, Balance = @Balance" and three parameters are bound.
                if (value != null)
                {
                    sets.Add(column + " = @" + column);
                    parameters.Add(column, value);
                }
            }

            if (sets.Count == 0)
                return 0;

            var sql = @"
            UPDATE RPA.BankAccount
            SET
                " + string.Join(",\n                ", sets) + @"
            WHERE BankAccountId = @BankAccountId";

            var affected = await connection.ExecuteAsync(
                sql,
                parameters,
                transaction
            );

            // No row has that id, so the transaction is rolled back and 0 returned. That is the
            // same value as the early returns, so a caller cannot tell these cases apart.
            if (affected <= 0)
            {
                transaction.Rollback();
                return 0;
            }

            transaction.Commit();
            return bankAccount.BankAccountId.Value;
        }
        catch
        {
            transaction.Rollback();
            throw;
        }
    }

    /// <summary>
    /// Returns the id after deleting its row, or 0 for a null or non-positive id or when no row
    /// matched.
    /// </summary>
    public async Task<int> DeleteBankAccountAsync(DataModelsDeleteBankAccount bankAccount)
    {
        if (bankAccount.BankAccountId == null || bankAccount.BankAccountId <= 0)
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
            DELETE FROM RPA.BankAccount
            WHERE BankAccountId = @BankAccountId",
                new
                {
                    bankAccount.BankAccountId
                },
                transaction
            );
            if (affected <= 0)
            {
                transaction.Rollback();
                return 0;
            }

            transaction.Commit();
            return bankAccount.BankAccountId.Value;
        }
        catch
        {
            transaction.Rollback();
            throw;
        }
    }

    /// <summary>
    /// Returns one page of matching rows, outside any transaction. The id and branch filters apply
    /// only to positive values. AccountNo matches as a substring, so "12" finds "0012345", and a %
    /// or _ in the input acts as a LIKE wildcard. With no filter, every row qualifies.
    /// </summary>
    public async Task<List<DataModelsGetBankAccount>> GetBankAccountAsync(GetBankAccountRequest request)
    {
        using var connection = _connection.CreateConnection();

        if (connection.State != ConnectionState.Open)
        {
            connection.Open();
        }

        var whereClauses = new List<string>();
        var parameters = new DynamicParameters();

        if (request.BankAccountId != null && request.BankAccountId > 0)
        {
            whereClauses.Add("BankAccountId = @BankAccountId");
            parameters.Add("BankAccountId", request.BankAccountId);
        }
        if (request.BankBranchRef != null && request.BankBranchRef > 0)
        {
            whereClauses.Add("BankBranchRef = @BankBranchRef");
            parameters.Add("BankBranchRef", request.BankBranchRef);
        }
        if (!string.IsNullOrWhiteSpace(request.AccountNo))
        {
            whereClauses.Add("AccountNo LIKE @AccountNo");
            parameters.Add("AccountNo", "%" + request.AccountNo + "%");
        }

        var whereClause = whereClauses.Count > 0
            ? "WHERE " + string.Join(" AND ", whereClauses)
            : "";

        // Only these keys reach ORDER BY, matched ignoring case, so "accountno" sorts by
        // AccountNo. An empty or unknown SortBy keeps BankAccountId.
        var sortableColumns = new Dictionary<string, string>(
            StringComparer.OrdinalIgnoreCase
        )
        {
            ["BankAccountId"] = "BankAccountId",
            ["BankBranchRef"] = "BankBranchRef",
            ["AccountNo"] = "AccountNo",
        };

        var sortBy = "BankAccountId";

        if (!string.IsNullOrWhiteSpace(request.SortBy) &&
            sortableColumns.TryGetValue(request.SortBy, out var mappedColumn))
        {
            sortBy = mappedColumn;
        }

        var sortDirection = request.SortDesc ? "DESC" : "ASC";

        // A null or negative Skip becomes 0, and a null or non-positive Take becomes 50, so Skip
        // -3 with Take 0 returns the first 50 rows.
        var skip = request.Skip is null || request.Skip.Value < 0
            ? 0L
            : request.Skip.Value;

        var take = request.Take is null || request.Take.Value <= 0
            ? 50L
            : request.Take.Value;

        // SQL Server accepts OFFSET … FETCH only after an ORDER BY, which is always present here.
        // Dapper maps the selected columns to DataModelsGetBankAccount properties by name.
        var sql = $@"
        SELECT
            *
        FROM RPA.BankAccount
        {whereClause}
        ORDER BY {sortBy} {sortDirection}
        OFFSET @Skip ROWS
        FETCH NEXT @Take ROWS ONLY";

        parameters.Add("Skip", skip);
        parameters.Add("Take", take);

        var result = await connection.QueryAsync<DataModelsGetBankAccount>(
            sql,
            parameters
        );

        return result.ToList();
    }
}
