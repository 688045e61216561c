/*
 * Keeps rows of INV.ItemStock, each pairing an ItemRef with a StockRef, using Dapper on a new
 * connection from the factory for every call. InsertItemStockAsync updates the row when given a
 * positive ItemStockID; otherwise it takes a new ID from the ID-generation repository and inserts.
 * Each write and DeleteItemStockAsync runs in one transaction. The transaction is committed on
 * success; on any exception it is rolled back and a plain Exception with the inner message is
 * thrown. GetItemStockAsync builds a filtered, sorted and paged query and throws when no row comes
 * back.
 */
using Dapper;
using Torleza.Modules.INV.DataModels.ItemStock;
using Torleza.Modules.INV.DTOs.ItemStock;
using Torleza.Modules.Shared;
using Torleza.Modules.Shared.Repositories;
using System.Data;

namespace Torleza.Modules.INV.Repositories.ItemStock;

public class ItemStockRepository : IItemStockRepository
{
    /// <summary>
    /// Every method creates its own connection from this factory and disposes it when the method
    /// ends.
    /// </summary>
    private readonly IDbConnectionFactory _connection;
    private readonly IIdGenerationRepository _idGenerationRepository;

    public ItemStockRepository(
        IDbConnectionFactory connection,
        IIdGenerationRepository idGenerationRepository)
    {
        _connection = connection;
        _idGenerationRepository = idGenerationRepository;
    }

    /// <summary>
    /// Returns the ID of the row written. An ItemStockID of null, 0 or -3 takes the insert path. An
    /// ID of 12 takes the update path and fails when row 12 does not exist.
    /// </summary>
    public async Task<int>
        InsertItemStockAsync(DataModelsCreateItemStock itemStock)
    {
        using IDbConnection connection = _connection.CreateConnection();

        // BeginTransaction needs an open connection, so Open is called only when the factory hands
        // back one that is not yet open.
        if (connection.State != ConnectionState.Open)
        {
            connection.Open();
        }

        using IDbTransaction transaction = connection.BeginTransaction();

        try
        {
            if (itemStock.ItemStockID is not null
                && itemStock.ItemStockID > 0)
            {
                int? exists = await connection.QueryFirstOrDefaultAsync<int?>(
                    @"
                    SELECT ItemStockID
                    FROM INV.ItemStock
                    WHERE ItemStockID = @ItemStockID",
                    new
                    {
                        itemStock.ItemStockID
                    },
                    transaction);

                if (exists is null)
                {
                    // This is thrown inside the try, so the catch below rolls back and wraps it,
                    // and the caller sees this message after the wrapping text.
                    throw new Exception(
                        "رکورد ItemStock برای ویرایش یافت نشد");
                }

                // Version is written as 1 on every update, whatever value was stored.
                int affectedRow = await connection.ExecuteAsync(
                    @"
                    UPDATE INV.ItemStock
                    SET
                        ItemRef = @ItemRef,
                        StockRef = @StockRef,
                        Version = @Version
                    WHERE ItemStockID = @ItemStockID",
                    new
                    {
                        itemStock.ItemStockID,
                        itemStock.ItemRef,
                        itemStock.StockRef,
                        Version = 1
                    },
                    transaction);

                if (affectedRow == 0)
                {
                    throw new Exception(
                        "رکورد ItemStock ویرایش نشد");
                }

                transaction.Commit();

                return itemStock.ItemStockID.Value;
            }

            // The generator gets the open connection and this transaction, and its result becomes
            // the new row's key. On this path the caller's ItemStockID is not used.
            int itemStockId =
                await _idGenerationRepository.GetNextIdAsync(
                    "INV.ItemStock",
                    connection,
                    transaction);

            await connection.ExecuteAsync(
                @"
                INSERT INTO INV.ItemStock
                (
                    ItemStockID,
                    ItemRef,
                    StockRef,
                    Version
                )
                VALUES
                (
                    @ItemStockID,
                    @ItemRef,
                    @StockRef,
                    @Version
                )",
                new
                {
                    ItemStockID = itemStockId,
                    itemStock.ItemRef,
                    itemStock.StockRef,
                    Version = 1
                },
                transaction);

            transaction.Commit();

            return itemStockId;
        }
        catch (Exception ex)
        {
            // The rollback undoes whatever this transaction has done. Callers receive only a plain
            // Exception whose Message ends with the inner exception's Message.
            transaction.Rollback();

            throw new Exception(
                $"خطایی در ثبت اطلاعات ItemStock رخ داده است : {ex.Message}");
        }
    }

    /// <summary>
    /// Returns the deleted ID. A null ItemStockID matches no row in the existence query, so the
    /// not-found exception is thrown before .Value is read.
    /// </summary>
    public async Task<int>
        DeleteItemStockAsync(DataModelsDeleteItemStock itemStock)
    {
        using IDbConnection connection = _connection.CreateConnection();

        if (connection.State != ConnectionState.Open)
        {
            connection.Open();
        }

        using IDbTransaction transaction = connection.BeginTransaction();

        try
        {
            int? exists = await connection.QueryFirstOrDefaultAsync<int?>(
                @"
                SELECT ItemStockID
                FROM INV.ItemStock
                WHERE ItemStockID = @ItemStockID",
                new
                {
                    itemStock.ItemStockID
                },
                transaction);

            if (exists is null)
            {
                throw new Exception(
                    "رکورد ItemStock یافت نشد");
            }

            int affectedRow = await connection.ExecuteAsync(
                @"
                DELETE FROM INV.ItemStock
                WHERE ItemStockID = @ItemStockID",
                new
                {
                    itemStock.ItemStockID
                },
                transaction);

            if (affectedRow == 0)
            {
                throw new Exception(
                    "رکورد ItemStock حذف نشد");
            }

            transaction.Commit();

            return itemStock.ItemStockID.Value;
        }
        catch (Exception ex)
        {
            transaction.Rollback();

            throw new Exception(
                $"خطایی در حذف اطلاعات ItemStock رخ داده است : {ex.Message}");
        }
    }

    public async Task<List<DataModelsGetItemStock>>
        GetItemStockAsync(GetItemStockRequest request)
    {
        using IDbConnection connection = _connection.CreateConnection();

        if (connection.State != ConnectionState.Open)
        {
            connection.Open();
        }

        // Item is right-joined, so every Item row appears. Items that have no ItemStock row come
        // back with null ItemStockID, ItemRef and StockRef. When an ItemRef or StockRef filter is
        // added, those rows drop out, because a null column never equals the parameter. WHERE 1 =
        // 1 lets each filter be appended with AND.
        string sql = @"
SELECT INV.ItemStock.StockRef, INV.ItemStock.ItemRef, INV.ItemStock.ItemStockID, INV.Item.Title AS ItemTitle, INV.Item.Code AS ItemCode, INV.Stock.Code AS StockCode, INV.Stock.Title AS StockTitle
FROM     INV.ItemStock LEFT OUTER JOIN
                  INV.Stock ON INV.ItemStock.StockRef = INV.Stock.StockID RIGHT OUTER JOIN
                  INV.Item ON INV.ItemStock.ItemRef = INV.Item.ItemID
            WHERE 1 = 1";

        List<string> conditions = [];

        DynamicParameters parameters = new();

        // Only positive values filter. A null, zero or negative value leaves that column
        // unfiltered.
        if (request.ItemRef is not null
            && request.ItemRef > 0)
        {
            conditions.Add(
                "INV.ItemStock.ItemRef = @ItemRef");

            parameters.Add(
                "ItemRef",
                request.ItemRef);
        }

        if (request.StockRef is not null
            && request.StockRef > 0)
        {
            conditions.Add(
                "INV.ItemStock.StockRef = @StockRef");

            parameters.Add(
                "StockRef",
                request.StockRef);
        }

        if (conditions.Any())
        {
            sql += " AND " +
                   string.Join(" AND ", conditions);
        }

        // SortBy is never put into the SQL itself. It only looks up a key in this case-insensitive
        // map, so "itemref" gives ItemRef, and an unknown or null name falls back to ItemStockID.
        Dictionary<string, string> sortableColumns =
            new(StringComparer.OrdinalIgnoreCase)
            {
                ["ItemStockID"] =
                    "ItemStockID",

                ["ItemRef"] =
                    "ItemRef",

                ["StockRef"] =
                    "StockRef",
            };

        string sortColumn =
            sortableColumns.TryGetValue(
                request.SortBy ?? "",
                out string? column)
            ? column
            : "ItemStockID";

        string sortDirection =
            request.SortDesc
            ? "DESC"
            : "ASC";

        // For example, Skip -5 with Take 0 becomes OFFSET 0 and FETCH NEXT 50. A null Take also
        // gives 50.
        long skip =
            request.Skip ?? 0;

        long take =
            request.Take ?? 50;

        if (skip < 0)
        {
            skip = 0;
        }

        if (take <= 0)
        {
            take = 50;
        }

        // SQL Server allows OFFSET/FETCH only after ORDER BY, so paging is appended together with
        // the sort, after all filters.
        sql += $@"
            ORDER BY {sortColumn} {sortDirection}
            OFFSET @Skip ROWS
            FETCH NEXT @Take ROWS ONLY";

        parameters.Add(
            "Skip",
            skip);

        parameters.Add(
            "Take",
            take);

        List<DataModelsGetItemStock> result = (
            await connection.QueryAsync<DataModelsGetItemStock>(
                sql,
                parameters))
            .ToList();

        // An empty page, including one past the last row, is reported as an exception rather than
        // as an empty list.
        if (result.Count == 0)
        {
            throw new Exception(
                "اطلاعات ItemStock یافت نشد");
        }

        return result;
    }
}
