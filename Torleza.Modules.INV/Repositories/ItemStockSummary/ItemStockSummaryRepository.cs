/*
 * Keeps INV.ItemStockSummary rows, which hold quantity columns for a stock, an item and a fiscal
 * year. Each call opens a new connection, and each write runs in one transaction. Any failure is
 * rolled back and thrown again as a plain Exception carrying the inner message.
 * InsertItemStockSummaryAsync updates the row when given a positive ItemStockSummaryID; otherwise
 * it draws a new ID and inserts. DeleteItemStockSummaryAsync removes a row by ID.
 * GetItemStockSummaryAsync builds a paged query with optional filters and a fixed set of sort
 * columns, joined to item, stock, unit and fiscal-year titles.
 */
using Dapper;
using Torleza.Modules.INV.DataModels.ItemStockSummary;
using Torleza.Modules.INV.DTOs.ItemStockSummary;
using Torleza.Modules.Shared;
using Torleza.Modules.Shared.Repositories;
using System.Data;

namespace Torleza.Modules.INV.Repositories.ItemStockSummary;

public class ItemStockSummaryRepository : IItemStockSummaryRepository
{
    /// <summary>
    /// Every method creates a connection from this factory and disposes it at the end of that
    /// method.
    /// </summary>
    private readonly IDbConnectionFactory _connection;
    /// <summary>
    /// Used only when inserting, to produce the new ItemStockSummaryID.
    /// </summary>
    private readonly IIdGenerationRepository _idGenerationRepository;

    public ItemStockSummaryRepository(
        IDbConnectionFactory connection,
        IIdGenerationRepository idGenerationRepository)
    {
        _connection = connection;
        _idGenerationRepository = idGenerationRepository;
    }

    /// <summary>
    /// Returns the ID written. A positive ItemStockSummaryID updates that row. A null ID, or one of
    /// zero or below, inserts a new row with a generated ID.
    /// </summary>
    public async Task<int>
        InsertItemStockSummaryAsync(
            DataModelsCreateItemStockSummary itemStockSummary)
    {
        using IDbConnection connection = _connection.CreateConnection();

        // Opened only when needed, because BeginTransaction below requires an open connection.
        if (connection.State != ConnectionState.Open)
        {
            connection.Open();
        }

        using IDbTransaction transaction = connection.BeginTransaction();

        try
        {
            if (itemStockSummary.ItemStockSummaryID is not null &&
                itemStockSummary.ItemStockSummaryID > 0)
            {
                // The existence check runs inside the transaction, so a missing ID fails with a
                // not-found message before the UPDATE runs. The catch then wraps that message.
                int? exists = await connection.QueryFirstOrDefaultAsync<int?>(
                    @"
                    SELECT ItemStockSummaryID
                    FROM INV.ItemStockSummary
                    WHERE ItemStockSummaryID = @ItemStockSummaryID",
                    new
                    {
                        itemStockSummary.ItemStockSummaryID
                    },
                    transaction);

                if (exists is null)
                {
                    throw new Exception(
                        "رکورد موجودی کالا برای ویرایش یافت نشد");
                }

                // Order is a reserved SQL word, so the column name is bracketed here and in the
                // INSERT and SELECT. Every column except the ID is overwritten, so input fields
                // left null are written as NULL. FeedFromClosingOperation is the exception: when
                // unset, it is sent as its type's default instead of NULL.
                int affectedRow = await connection.ExecuteAsync(
                    @"
                    UPDATE INV.ItemStockSummary
                    SET
                        StockRef = @StockRef,
                        ItemRef = @ItemRef,
                        TracingRef = @TracingRef,
                        [Order] = @Order,
                        UnitRef = @UnitRef,
                        InputQuantity = @InputQuantity,
                        OutputQuantity = @OutputQuantity,
                        Quantity = @Quantity,
                        SaleQuantity = @SaleQuantity,
                        SaleWithReserveQuantity =
                            @SaleWithReserveQuantity,
                        FiscalYearRef = @FiscalYearRef,
                        FeedFromClosingOperation =
                            @FeedFromClosingOperation
                    WHERE ItemStockSummaryID =
                        @ItemStockSummaryID",
                    new
                    {
                        itemStockSummary.ItemStockSummaryID,

                        itemStockSummary.StockRef,
                        itemStockSummary.ItemRef,
                        itemStockSummary.TracingRef,

                        itemStockSummary.Order,
                        itemStockSummary.UnitRef,

                        itemStockSummary.InputQuantity,
                        itemStockSummary.OutputQuantity,
                        itemStockSummary.Quantity,

                        itemStockSummary.SaleQuantity,
                        itemStockSummary.SaleWithReserveQuantity,

                        itemStockSummary.FiscalYearRef,

                        FeedFromClosingOperation =
                            itemStockSummary.FeedFromClosingOperation.GetValueOrDefault()
                    },
                    transaction);

                // Even after a successful existence check, an UPDATE that affects zero rows aborts
                // and rolls back.
                if (affectedRow == 0)
                {
                    throw new Exception(
                        "رکورد موجودی کالا ویرایش نشد");
                }

                transaction.Commit();

                return itemStockSummary.ItemStockSummaryID.Value;
            }

            // The generator gets this connection and transaction and runs before the INSERT, which
            // uses its result as the key. On this path the caller's ItemStockSummaryID is not
            // used.
            int itemStockSummaryId =
                await _idGenerationRepository.GetNextIdAsync(
                    "INV.ItemStockSummary",
                    connection,
                    transaction);

            await connection.ExecuteAsync(
                @"
                INSERT INTO INV.ItemStockSummary
                (
                    ItemStockSummaryID,
                    StockRef,
                    ItemRef,
                    TracingRef,
                    [Order],
                    UnitRef,
                    InputQuantity,
                    OutputQuantity,
                    Quantity,
                    SaleQuantity,
                    SaleWithReserveQuantity,
                    FiscalYearRef,
                    FeedFromClosingOperation
                )
                VALUES
                (
                    @ItemStockSummaryID,
                    @StockRef,
                    @ItemRef,
                    @TracingRef,
                    @Order,
                    @UnitRef,
                    @InputQuantity,
                    @OutputQuantity,
                    @Quantity,
                    @SaleQuantity,
                    @SaleWithReserveQuantity,
                    @FiscalYearRef,
                    @FeedFromClosingOperation
                )",
                new
                {
                    ItemStockSummaryID = itemStockSummaryId,

                    itemStockSummary.StockRef,
                    itemStockSummary.ItemRef,
                    itemStockSummary.TracingRef,

                    itemStockSummary.Order,
                    itemStockSummary.UnitRef,

                    itemStockSummary.InputQuantity,
                    itemStockSummary.OutputQuantity,
                    itemStockSummary.Quantity,

                    itemStockSummary.SaleQuantity,
                    itemStockSummary.SaleWithReserveQuantity,

                    itemStockSummary.FiscalYearRef,

                    FeedFromClosingOperation =
                        itemStockSummary.FeedFromClosingOperation.GetValueOrDefault()
                },
                transaction);

            transaction.Commit();

            return itemStockSummaryId;
        }
        catch (Exception ex)
        {
            // This rollback covers failures from the existence check, the UPDATE, the ID generator
            // and the INSERT. The caller receives a new Exception whose message ends with the
            // inner message.
            transaction.Rollback();

            throw new Exception(
                $"خطایی در ثبت اطلاعات موجودی کالا رخ داده است : {ex.Message}");
        }
    }

    /// <summary>
    /// No SELECT runs first; the affected-row count alone detects a missing row. A null
    /// ItemStockSummaryID compares as NULL in SQL, deletes nothing and fails with the not-found
    /// exception. So .Value at the return is reached only when the ID has a value.
    /// </summary>
    public async Task<int>
        DeleteItemStockSummaryAsync(
            DataModelsDeleteItemStockSummary itemStockSummary)
    {
        using IDbConnection connection = _connection.CreateConnection();

        if (connection.State != ConnectionState.Open)
        {
            connection.Open();
        }

        using IDbTransaction transaction = connection.BeginTransaction();

        try
        {
            int affectedRow = await connection.ExecuteAsync(
                @"
                DELETE FROM INV.ItemStockSummary
                WHERE ItemStockSummaryID =
                    @ItemStockSummaryID",
                new
                {
                    itemStockSummary.ItemStockSummaryID
                },
                transaction);

            if (affectedRow == 0)
            {
                throw new Exception(
                    "رکورد موجودی کالا یافت نشد");
            }

            transaction.Commit();

            return itemStockSummary.ItemStockSummaryID.Value;
        }
        catch (Exception ex)
        {
            transaction.Rollback();

            throw new Exception(
                $"خطایی در حذف اطلاعات موجودی کالا رخ داده است : {ex.Message}");
        }
    }

    /// <summary>
    /// Reads outside any transaction. Returns at most one page and throws instead of returning an
    /// empty list.
    /// </summary>
    public async Task<List<DataModelsGetItemStockSummary>>
        GetItemStockSummaryAsync(
            GetItemStockSummaryRequest request)
    {
        using IDbConnection connection = _connection.CreateConnection();

        if (connection.State != ConnectionState.Open)
        {
            connection.Open();
        }

        // FMK.FiscalYear is inner-joined, so a summary row whose FiscalYearRef has no matching
        // fiscal year is never returned. Unit, Item and Stock are left-joined, so a missing one
        // only leaves its Title and Code columns null. WHERE (1 = 1) lets the filters be appended
        // with AND.
        string sql = @"
            SELECT INV.ItemStockSummary.ItemStockSummaryID, INV.ItemStockSummary.StockRef, INV.ItemStockSummary.ItemRef, INV.ItemStockSummary.TracingRef, INV.ItemStockSummary.[Order], INV.ItemStockSummary.UnitRef, INV.ItemStockSummary.InputQuantity, INV.ItemStockSummary.OutputQuantity, INV.ItemStockSummary.Quantity, INV.ItemStockSummary.SaleQuantity, INV.ItemStockSummary.SaleWithReserveQuantity, INV.ItemStockSummary.FiscalYearRef, INV.Item.Code AS ItemCode, INV.Item.Title AS ItemTitle, INV.Stock.Code AS StockCode, INV.Stock.Title AS StockTitle, INV.Unit.Title AS UnitTitle, FMK.FiscalYear.Title AS FiscalYearTitle FROM INV.ItemStockSummary INNER JOIN FMK.FiscalYear ON INV.ItemStockSummary.FiscalYearRef = FMK.FiscalYear.FiscalYearId LEFT OUTER JOIN INV.Unit ON INV.ItemStockSummary.UnitRef = INV.Unit.UnitID LEFT OUTER JOIN INV.Item ON INV.ItemStockSummary.ItemRef = INV.Item.ItemID LEFT OUTER JOIN INV.Stock ON INV.ItemStockSummary.StockRef = INV.Stock.StockID WHERE (1 = 1) ";

        List<string> conditions = [];

        DynamicParameters parameters = new();

        // Each of the five filters applies only for a positive value; a null, zero or negative
        // value leaves that column unfiltered. For example, StockRef 4 with ItemRef 0 appends only
        // "AND INV.ItemStockSummary.StockRef = @StockRef".
        if (request.StockRef is not null
            && request.StockRef > 0)
        {
            conditions.Add(
                "INV.ItemStockSummary.StockRef = @StockRef");

            parameters.Add(
                "StockRef",
                request.StockRef);
        }

        if (request.ItemRef is not null
            && request.ItemRef > 0)
        {
            conditions.Add(
                "INV.ItemStockSummary.ItemRef = @ItemRef");

            parameters.Add(
                "ItemRef",
                request.ItemRef);
        }

        if (request.TracingRef is not null
            && request.TracingRef > 0)
        {
            conditions.Add(
                "INV.ItemStockSummary.TracingRef = @TracingRef");

            parameters.Add(
                "TracingRef",
                request.TracingRef);
        }

        if (request.UnitRef is not null
            && request.UnitRef > 0)
        {
            conditions.Add(
                "INV.ItemStockSummary.UnitRef = @UnitRef");

            parameters.Add(
                "UnitRef",
                request.UnitRef);
        }

        if (request.FiscalYearRef is not null
            && request.FiscalYearRef > 0)
        {
            conditions.Add(
                "INV.ItemStockSummary.FiscalYearRef = @FiscalYearRef");

            parameters.Add(
                "FiscalYearRef",
                request.FiscalYearRef);
        }

        if (conditions.Any())
        {
            sql += " AND " +
                   string.Join(" AND ", conditions);
        }

        // Only these four names, matched case-insensitively, can choose the ORDER BY column, so
        // request text never reaches the SQL. ItemStockSummaryID is not a key, so asking for it,
        // or for any other name, gives the default order by ItemStockSummaryID.
        Dictionary<string, string> sortableColumns =
            new(StringComparer.OrdinalIgnoreCase)
            {
                ["StockRef"] =
                    "StockRef",

                ["ItemRef"] =
                    "ItemRef",

                ["TracingRef"] =
                    "TracingRef",

                ["FiscalYearRef"] =
                    "FiscalYearRef"
            };

        string sortColumn =
            sortableColumns.TryGetValue(
                request.SortBy ?? "",
                out string? column)
            ? column
            : "ItemStockSummaryID";

        string sortDirection =
            request.SortDesc
            ? "DESC"
            : "ASC";

        // A negative Skip becomes 0, and a null, zero or negative Take becomes 50. For example,
        // Skip 100 with Take null fetches rows 101 to 150 of the sorted result.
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

        // SQL Server accepts OFFSET/FETCH only after ORDER BY, so paging is appended with the
        // sort. Skip and Take are bound as parameters, while the sort column and direction are
        // inlined from fixed values.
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

        List<DataModelsGetItemStockSummary> result = (
            await connection.QueryAsync<DataModelsGetItemStockSummary>(
                sql,
                parameters))
            .ToList();

        // A page past the last row also ends up here, so callers cannot tell an out-of-range page
        // from filters that match nothing.
        if (result.Count == 0)
        {
            throw new Exception(
                "اطلاعات موجودی کالا یافت نشد");
        }

        return result;
    }
}
