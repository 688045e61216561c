/*
 * Inserts, updates, deletes and pages through rows of the INV.BankBranch table, using Dapper over
 * connections from an injected factory. Saving and deleting run inside their own connection and
 * transaction, committing on success and rolling back on an early return or an exception. An
 * insert gets its new key from the ID generator within that same transaction. Insert and update
 * SQL list only the fields that carry a value, so blank text and absent references are left out of
 * the statement. Reads combine optional filters, a whitelisted sort column and OFFSET/FETCH
 * paging.
 */
using System.Linq;
using Dapper;
using Torleza.Modules.Shared;
using Torleza.Modules.Shared.Repositories;
using Torleza.Modules.RPA.DataModels.BankBranch;
using Torleza.Modules.RPA.DTOs.BankBranch;

namespace Torleza.Modules.RPA.Repositories.BankBranch;

public class BankBranchRepository : IBankBranchRepository
{
  private readonly IDbConnectionFactory _connection;
  private readonly IIdGenerationRepository _idGenerationRepository;

  public BankBranchRepository(IDbConnectionFactory connection, IIdGenerationRepository idGenerationRepository)
  {
    _connection = connection;
    _idGenerationRepository = idGenerationRepository;
  }

  /// <summary>
  /// A null or non-positive BankBranchId selects the insert path, and any positive one selects the
  /// update path. Returns the new or updated id, or 0 when an update has nothing to set or matches
  /// no row.
  /// </summary>
  public async Task<int> SaveBankBranchAsync(DataModelsSaveBankBranch bankBranch)
  {
    using var connection = _connection.CreateConnection();
    if (connection.State != System.Data.ConnectionState.Open)
    {
      connection.Open();
    }
    using var transaction = connection.BeginTransaction();
    try
    {

      if (bankBranch.BankBranchId == null || bankBranch.BankBranchId <= 0)
      {
        // The open connection and transaction are passed in, so the ID request runs within this
        // save's transaction.
        var bankBranchId = await _idGenerationRepository.GetNextIdAsync("INV.BankBranch", connection, transaction);
        // One timestamp is captured so that CreationDate and LastModificationDate get the same
        // value on insert.
        var now = DateTime.Now;

        var columns = new List<string> { "BankBranchId", "Version" };
        var values = new List<string> { "@BankBranchId", "@Version" };
        var parameters = new DynamicParameters();
        parameters.Add("BankBranchId", bankBranchId);
        parameters.Add("Version", 1);

        // On insert, BankRef is written only when it is positive, so a value of 0 leaves the
        // column out of the statement. The update path below writes any non-null BankRef.
        if (bankBranch.BankRef != null && bankBranch.BankRef > 0)
        {
          columns.Add("BankRef");
          values.Add("@BankRef");
          parameters.Add("BankRef", bankBranch.BankRef);
        }
        if (!string.IsNullOrWhiteSpace(bankBranch.Code))
        {
          columns.Add("Code");
          values.Add("@Code");
          parameters.Add("Code", bankBranch.Code);
        }
        if (!string.IsNullOrWhiteSpace(bankBranch.Title))
        {
          columns.Add("Title");
          values.Add("@Title");
          parameters.Add("Title", bankBranch.Title);
        }
        if (!string.IsNullOrWhiteSpace(bankBranch.Title_En))
        {
          columns.Add("Title_En");
          values.Add("@Title_En");
          parameters.Add("Title_En", bankBranch.Title_En);
        }
        if (bankBranch.LocationRef != null)
        {
          columns.Add("LocationRef");
          values.Add("@LocationRef");
          parameters.Add("LocationRef", bankBranch.LocationRef);
        }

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

        // Column names come only from the fixed literals above, and values always go through
        // parameters. With Code and Title set, the columns are BankBranchId, Version, Code, Title,
        // Creator, CreationDate, LastModifier and LastModificationDate.
        var query = $@"
                INSERT INTO INV.BankBranch
                (
                    {string.Join(", ", columns)}
                )
                VALUES
                (
                    {string.Join(", ", values)}
                )";

        await connection.ExecuteAsync(
            query,
            parameters,
            transaction: transaction
        );
        transaction.Commit();
        return bankBranchId;
      }
      else
      {
        var setClauses = new List<string>();
        var parameters = new DynamicParameters();

        parameters.Add("BankBranchId", bankBranch.BankBranchId);

        if (bankBranch.BankRef != null)
        {
          setClauses.Add("BankRef = @BankRef");
          parameters.Add("BankRef", bankBranch.BankRef);
        }
        if (!string.IsNullOrWhiteSpace(bankBranch.Code))
        {
          setClauses.Add("Code = @Code");
          parameters.Add("Code", bankBranch.Code);
        }
        if (!string.IsNullOrWhiteSpace(bankBranch.Title))
        {
          setClauses.Add("Title = @Title");
          parameters.Add("Title", bankBranch.Title);
        }
        if (!string.IsNullOrWhiteSpace(bankBranch.Title_En))
        {
          setClauses.Add("Title_En = @Title_En");
          parameters.Add("Title_En", bankBranch.Title_En);
        }
        if (bankBranch.LocationRef != null)
        {
          setClauses.Add("LocationRef = @LocationRef");
          parameters.Add("LocationRef", bankBranch.LocationRef);
        }

        // When the request has no field to change, nothing is written and 0 is returned, so
        // LastModifier, LastModificationDate and Version stay untouched.
        if (setClauses.Count == 0)
        {
          transaction.Rollback();
          return 0;
        }

        setClauses.Add("LastModifier = @LastModifier");
        parameters.Add("LastModifier", 1);

        setClauses.Add("LastModificationDate = @LastModificationDate");
        parameters.Add("LastModificationDate", DateTime.Now);

        // Version is incremented in SQL. ISNULL treats a missing version as 0, so such a row gets
        // 1.
        setClauses.Add("Version = ISNULL(Version, 0) + 1");

        var query = $@"
            UPDATE INV.BankBranch
            SET
                {string.Join(",\n                ", setClauses)}
            WHERE BankBranchId = @BankBranchId";

        var rowsAffected = await connection.ExecuteAsync(
            query, parameters,
            transaction: transaction
        );
        // Zero affected rows means no row has this id. The transaction is rolled back and 0 is
        // returned instead of throwing.
        if (rowsAffected <= 0)
        {
          transaction.Rollback();
          return 0;
        }
        transaction.Commit();
        // BankBranchId cannot be null here, because the null case took the insert branch.
        return bankBranch.BankBranchId!.Value;
      }

    }
    catch
    {
      // The transaction is rolled back before the rethrow, so the original exception propagates
      // and no open transaction is left behind.
      transaction.Rollback();
      throw;
    }
  }

  /// <summary>
  /// A null or non-positive id returns 0 without opening a connection. Otherwise it returns the
  /// deleted id, or 0 when no row matched.
  /// </summary>
  public async Task<int> DeleteBankBranchAsync(DataModelsDeleteBankBranch bankBranch)
  {
    if (bankBranch.BankBranchId == null || bankBranch.BankBranchId <= 0)
    {
      return 0;
    }
    using var connection = _connection.CreateConnection();
    if (connection.State != System.Data.ConnectionState.Open)
    {
      connection.Open();
    }
    using var transaction = connection.BeginTransaction();
    try
    {



      var query = @"
            DELETE FROM INV.BankBranch
            WHERE BankBranchId = @BankBranchId";

      var rowsAffected = await connection.ExecuteAsync(
          query,
          new
          {
            bankBranch.BankBranchId
          },
          transaction: transaction
      );
      if (rowsAffected <= 0)
      {
        transaction.Rollback();
        return 0;
      }
      transaction.Commit();
      return bankBranch.BankBranchId!.Value;
    }
    catch
    {
      transaction.Rollback();
      throw;
    }
  }

  /// <summary>
  /// Filters are joined with AND. With no usable filter, the query pages over the whole table.
  /// </summary>
  public async Task<List<DataModelsGetBankBranch>> GetBankBranchAsync(GetBankBranchRequest request)
  {
    using var connection = _connection.CreateConnection();
    if (connection.State != System.Data.ConnectionState.Open)
    {
      connection.Open();
    }

    var whereClauses = new List<string>();
    var parameters = new DynamicParameters();

    if (request.BankBranchId != null && request.BankBranchId > 0)
    {
      whereClauses.Add("BankBranchId = @BankBranchId");
      parameters.Add("BankBranchId", request.BankBranchId);
    }
    if (request.BankRef != null && request.BankRef > 0)
    {
      whereClauses.Add("BankRef = @BankRef");
      parameters.Add("BankRef", request.BankRef);
    }
    // Code is matched as a substring, so "12" becomes the pattern %12%. Placeholder inputs such as
    // "string", "null", "" or a single space are treated as no filter.
    if (request.Code != null && !new[] { "null", "NULL", "string", "STRING", "String", " ", "" }.Contains(request.Code))
    {
      whereClauses.Add("Code LIKE @Code");
      parameters.Add("Code", $"%{request.Code}%");
    }
    if (request.Title != null && !new[] { "null", "NULL", "string", "STRING", "String", " ", "" }.Contains(request.Title))
    {
      whereClauses.Add("Title LIKE @Title");
      parameters.Add("Title", $"%{request.Title}%");
    }

    var whereSql = whereClauses.Count > 0 ? "WHERE " + string.Join(" AND ", whereClauses) : "";
    // SortBy reaches ORDER BY only through this case-insensitive map, so only these four column
    // names can appear there. An unknown or blank value falls back to BankBranchId.
    var sortableColumns = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
    {
      ["BankBranchId"] = "BankBranchId",
      ["BankRef"] = "BankRef",
      ["Code"] = "Code",
      ["Title"] = "Title"
    };

    var sortColumn = "BankBranchId";
    if (!string.IsNullOrWhiteSpace(request.SortBy) && sortableColumns.TryGetValue(request.SortBy, out var mappedColumn))
    {
      sortColumn = mappedColumn;
    }

    // SortDesc selects descending order, and ascending order is used otherwise.
    var sortDirection = request.SortDesc ? "DESC" : "ASC";
    // Take and Skip must be supplied by the caller, because .Value on a null throws
    // InvalidOperationException. For example, Skip 20 with Take 10 returns rows 21 to 30 of the
    // sorted result.
    var take = request.Take!.Value;
    var skip = request.Skip!.Value;

    // Rows are always ordered, because OFFSET/FETCH is only valid after an ORDER BY.
    var query = $@"
        SELECT
          *
        FROM INV.BankBranch
        {whereSql}
        ORDER BY {sortColumn} {sortDirection}
        OFFSET @Skip ROWS
        FETCH NEXT @Take ROWS ONLY";

    parameters.Add("Skip", skip);
    parameters.Add("Take", take);

    var result = await connection.QueryAsync<DataModelsGetBankBranch>(
        query,
        parameters
    );

    // The query result is copied into a list before the connection is disposed.
    return [.. result];
  }
}
