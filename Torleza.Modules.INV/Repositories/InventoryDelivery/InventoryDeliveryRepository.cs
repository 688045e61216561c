/*
 * Writes, deletes and reads inventory delivery headers and their item rows with Dapper. Each
 * public method creates its own connection from the factory, opens it if needed and disposes it on
 * return. Insert and delete run all their statements in one transaction that is committed at the
 * end, or rolled back and rethrown on any exception. Insert gets the header id, the header number
 * and one id per item from the id-generation repository before writing rows, and writes those
 * values back onto the caller's objects. Reading builds a filtered, sorted, paged header query,
 * then loads the items for the returned headers in a second query and attaches them to their
 * parents in memory.
 */
using Dapper;
using Torleza.Modules.INV.DataModels.InventoryDelivery;
using Torleza.Modules.INV.DTOs.InventoryDelivery;
using Torleza.Modules.Shared;
using Torleza.Modules.Shared.Repositories;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace Torleza.Modules.INV.Repositories.InventoryDelivery
{
    /// <summary>
    /// Keeps no per-call state in fields; each method holds its connection and transaction only in
    /// locals.
    /// </summary>
    public class InventoryDeliveryRepository
        : IInventoryDeliveryRepository
    {
        /// <summary>
        /// Called once per method to get a fresh connection, which that method disposes through its
        /// using declaration.
        /// </summary>
        private readonly IDbConnectionFactory _connection;
        /// <summary>
        /// Supplies header ids, header numbers and item ids during insert; it is handed the
        /// insert's connection and transaction on every call.
        /// </summary>
        private readonly IIdGenerationRepository _idGenerationRepository;

        public InventoryDeliveryRepository(IDbConnectionFactory connection, IIdGenerationRepository idGenerationRepository)
        {
            _connection = connection;
            _idGenerationRepository = idGenerationRepository;
        }

        /* =========================================================
           INSERT
        ========================================================= */

        public async Task<int> InsertInventoryDeliveryAsync(
            Torleza.Modules.INV.Models.InventoryDelivery.InventoryDelivery delivery,
            List<Torleza.Modules.INV.Models.InventoryDelivery.InventoryDeliveryItem> items
        )
        {
            // Using declarations are disposed in reverse order, so the transaction is disposed
            // before this connection when the method returns.
            using var connection = _connection.CreateConnection();

            // The connection is opened only when the factory did not return it already open,
            // because BeginTransaction needs an open connection.
            if (connection.State != ConnectionState.Open)
                connection.Open();

            using var transaction = connection.BeginTransaction();

            // All work after the transaction starts sits inside try, so any failure rolls back
            // before rethrowing, including a null items list failing in the foreach.
            try
            {
                // The id is requested before the header insert because the INSERT supplies
                // InventoryDeliveryID explicitly rather than reading back a key produced by the
                // database.
                int deliveryId =
                    await _idGenerationRepository.GetNextIdAsync(
                        "INV.InventoryDelivery",
                        connection,
                        transaction
                    );

                // A separate call produces the delivery's Number, which is stored apart from the
                // id, so the two values need not match.
                int generatedNumber =
                    await _idGenerationRepository.GenerateNumberNoEntityAsync(
                        connection,
                        transaction,
                        "INV.InventoryDelivery"
                    );

                // Writing the values onto the caller's object lets Dapper bind them as
                // @InventoryDeliveryID and @Number. The caller keeps these values even if a later
                // step fails and the transaction rolls back.
                delivery.InventoryDeliveryID = deliveryId;
                delivery.Number = generatedNumber;

                /* =====================================================
                   INSERT HEADER
                ===================================================== */

                await connection.ExecuteAsync(@"
                INSERT INTO INV.InventoryDelivery
                (
                    InventoryDeliveryID,
                    IsReturn,
                    Type,
                    StockRef,
                    ReceiverDLRef,
                    Number,
                    Date,
                    TotalPrice,
                    AccountingVoucherRef,
                    FiscalYearRef,
                    DestinationStockRef,
                    CreatorForm,
                    Creator,
                    CreationDate,
                    LastModifier,
                    LastModificationDate,
                    Version,
                    Description
                )
                VALUES
                (
                    @InventoryDeliveryID,
                    @IsReturn,
                    @Type,
                    @StockRef,
                    @ReceiverDLRef,
                    @Number,
                    @Date,
                    @TotalPrice,
                    @AccountingVoucherRef,
                    @FiscalYearRef,
                    @DestinationStockRef,
                    @CreatorForm,
                    @Creator,
                    @CreationDate,
                    @LastModifier,
                    @LastModificationDate,
                    @Version,
                    @Description
                )", delivery, transaction);

                /* =====================================================
                   INSERT ITEMS
                ===================================================== */

                foreach (var item in items)
                {
                    // One id request is made per item, in list order, on the same transaction. For
                    // n items this means n id requests plus n inserts.
                    int itemId =
                        await _idGenerationRepository.GetNextIdAsync(
                            "INV.InventoryDeliveryItem",
                            connection,
                            transaction
                        );

                    // Each item is linked to the new header here, so any InventoryDeliveryRef the
                    // caller set beforehand is overwritten.
                    item.InventoryDeliveryItemID = itemId;
                    item.InventoryDeliveryRef = deliveryId;

                    // Dapper maps each @name to the item property of the same name. RowNumber and
                    // the other fields are stored exactly as the caller set them, with no
                    // renumbering.
                    await connection.ExecuteAsync(@"
                    INSERT INTO INV.InventoryDeliveryItem
                    (
                        InventoryDeliveryItemID,
                        InventoryDeliveryRef,
                        IsReturn,
                        RowNumber,
                        BaseInvoiceItem,
                        BaseInventoryDeliveryItem,
                        BaseReturnedInvoiceItem,
                        QuotationItemRef,
                        ItemRef,
                        TracingRef,
                        Quantity,
                        SecondaryQuantity,
                        RemainingQuantity,
                        RemainingSecondaryQuantity,
                        SLAccountRef,
                        Price,
                        Description,
                        Description_En,
                        Version,
                        ProductOrderRef,
                        ParityCheck,
                        WeighingRef,
                        ItemRequestItemRef,
                        ItemDescription
                    )
                    VALUES
                    (
                        @InventoryDeliveryItemID,
                        @InventoryDeliveryRef,
                        @IsReturn,
                        @RowNumber,
                        @BaseInvoiceItem,
                        @BaseInventoryDeliveryItem,
                        @BaseReturnedInvoiceItem,
                        @QuotationItemRef,
                        @ItemRef,
                        @TracingRef,
                        @Quantity,
                        @SecondaryQuantity,
                        @RemainingQuantity,
                        @RemainingSecondaryQuantity,
                        @SLAccountRef,
                        @Price,
                        @Description,
                        @Description_En,
                        @Version,
                        @ProductOrderRef,
                        @ParityCheck,
                        @WeighingRef,
                        @ItemRequestItemRef,
                        @ItemDescription
                    )", item, transaction);
                }

                // The commit happens only after the header and every item are written. An empty
                // items list commits a header with no items.
                transaction.Commit();

                // The generated id is returned, and by now it also sits on
                // delivery.InventoryDeliveryID.
                return deliveryId;
            }
            catch
            {
                // Rollback undoes the header and any items already inserted. A bare throw rethrows
                // the original exception with its stack trace.
                transaction.Rollback();
                throw;
            }
        }



        /* =========================================================
           DELETE
        ========================================================= */

        public async Task<int> DeleteInventoryDeliveryAsync(Torleza.Modules.INV.DataModels.InventoryDelivery.DataModelsDeleteInventoryDelivery delivery)
        {
            // Uses the same pattern as the insert: one connection per call, disposed on return,
            // with commit at the end and rollback on failure.
            using var connection = _connection.CreateConnection();

            if (connection.State != ConnectionState.Open)
                connection.Open();

            using var transaction = connection.BeginTransaction();

            try
            {
                // A positive id wins; otherwise Number serves as the lookup key. Example: an ID of
                // null with a Number of 1024 looks up the header whose Number is 1024.
                int? deliveryId = delivery.InventoryDeliveryID;

                if (deliveryId == null || deliveryId <= 0)
                {
                    // QueryFirstOrDefaultAsync<int?> gives null when no row matches. With several
                    // matches it takes whichever row comes first, because the query has no ORDER
                    // BY. The lookup runs on the open transaction.
                    deliveryId = await connection.QueryFirstOrDefaultAsync<int?>(@"
                    SELECT InventoryDeliveryID
                    FROM INV.InventoryDelivery
                    WHERE Number = @Number",
                        new { delivery.Number },
                        transaction
                    );
                }

                // This is reached with null when neither a positive id nor a matching Number was
                // found. The exception is thrown inside try, so the still-unchanged transaction is
                // rolled back.
                if (deliveryId == null || deliveryId <= 0)
                    throw new Exception("حواله انبار یافت نشد");

                // Items are deleted before the header so that no item row is left referring to a
                // removed header. The item count is not checked, so a header with no items can
                // still be deleted.
                await connection.ExecuteAsync(@"
                DELETE FROM INV.InventoryDeliveryItem
                WHERE InventoryDeliveryRef =
                    @InventoryDeliveryID",
                    new { InventoryDeliveryID = deliveryId },
                    transaction
                );

                // Only this count decides success. Zero rows means the id did not exist, even when
                // it came straight from the request.
                int rowsAffected = await connection.ExecuteAsync(@"
                DELETE FROM INV.InventoryDelivery
                WHERE InventoryDeliveryID =
                    @InventoryDeliveryID",
                    new { InventoryDeliveryID = deliveryId },
                    transaction
                );

                // Throwing here rolls back the item delete above, so a failed header delete leaves
                // the items in place.
                if (rowsAffected == 0)
                    throw new Exception("حواله انبار حذف نشد");

                transaction.Commit();

                // The resolved id is returned, and it differs from the request's id when the
                // lookup by Number was used.
                return deliveryId.Value;
            }
            catch
            {
                transaction.Rollback();
                throw;
            }
        }


        /* =========================================================
           SELECT
        ========================================================= */

        public async Task<List<Torleza.Modules.INV.DataModels.InventoryDelivery.DataModelsGetInventoryDelivery>> GetInventoryDeliveryAsync(GetInventoryDeliveryRequest request)
        {
            // No transaction is used for reading; the header and item queries run as separate
            // statements on this connection.
            using var connection = _connection.CreateConnection();

            if (connection.State != ConnectionState.Open)
                connection.Open();

            /*
            ==========================================================
            MAIN QUERY
            ==========================================================
            */

            string sql =
            @"SELECT INV.InventoryDelivery.InventoryDeliveryID, INV.InventoryDelivery.IsReturn, INV.InventoryDelivery.Type, INV.InventoryDelivery.StockRef, INV.InventoryDelivery.ReceiverDLRef, INV.InventoryDelivery.Number, INV.InventoryDelivery.Date, INV.InventoryDelivery.TotalPrice, INV.InventoryDelivery.AccountingVoucherRef, INV.InventoryDelivery.FiscalYearRef, INV.InventoryDelivery.DestinationStockRef, INV.InventoryDelivery.CreatorForm, INV.InventoryDelivery.Creator, INV.InventoryDelivery.CreationDate, INV.InventoryDelivery.LastModifier, INV.InventoryDelivery.LastModificationDate, INV.InventoryDelivery.Version, INV.InventoryDelivery.Description, S.Code AS StockCode, S.Title AS StockTitle, DS.Code AS DestinationStockCode, DS.Title AS DestinationStockTitle, ACC.DL.Code AS DLCode, ACC.DL.Title AS DLTitle, FY.Title AS FiscalYearTitle FROM INV.InventoryDelivery LEFT OUTER JOIN FMK.FiscalYear AS FY ON INV.InventoryDelivery.FiscalYearRef = FY.FiscalYearId LEFT OUTER JOIN ACC.DL ON INV.InventoryDelivery.ReceiverDLRef = ACC.DL.DLId LEFT OUTER JOIN INV.Stock AS DS ON INV.InventoryDelivery.DestinationStockRef = DS.StockID LEFT OUTER JOIN INV.Stock AS S ON INV.InventoryDelivery.StockRef = S.StockID WHERE 1 = 1";

            // Each active filter adds one SQL fragment here and one matching parameter below. The
            // WHERE 1 = 1 in the base query lets every fragment be joined with a leading AND.
            var conditions =
                new List<string>();

            var parameters =
                new DynamicParameters();

            /*
            ==========================================================
            INVENTORY DELIVERY FILTERS
            ==========================================================
            */

            if (request.InventoryDeliveryID != null && request.InventoryDeliveryID > 0)
            {
                // Numeric filters apply only when the value is present and positive, so 0 or a
                // negative number means no filter rather than a match on that value.
                conditions.Add(@"INV.InventoryDelivery.InventoryDeliveryID = @InventoryDeliveryID");

                parameters.Add(
                    "InventoryDeliveryID",
                    request.InventoryDeliveryID
                );
            }

            // IsReturn is checked only for null, so false is a real filter that keeps only
            // non-return deliveries.
            if (request.IsReturn != null)
            {
                conditions.Add(@"INV.InventoryDelivery.IsReturn = @IsReturn");

                parameters.Add(
                    "IsReturn",
                    request.IsReturn
                );
            }

            // Because of the positive check, a Type of 0 cannot be filtered on; it simply turns
            // this filter off.
            if (request.Type != null && request.Type > 0)
            {
                conditions.Add(@"INV.InventoryDelivery.Type = @Type");

                parameters.Add(
                    "Type",
                    request.Type
                );
            }

            if (request.StockRef != null && request.StockRef > 0)
            {
                conditions.Add(@"INV.InventoryDelivery.StockRef = @StockRef");

                parameters.Add(
                    "StockRef",
                    request.StockRef
                );
            }

            if (request.ReceiverDLRef != null && request.ReceiverDLRef > 0)
            {
                conditions.Add(@"INV.InventoryDelivery.ReceiverDLRef = @ReceiverDLRef");

                parameters.Add(
                    "ReceiverDLRef",
                    request.ReceiverDLRef
                );
            }

            if (request.Number != null && request.Number > 0)
            {
                conditions.Add(@"INV.InventoryDelivery.Number = @Number");

                parameters.Add(
                    "Number",
                    request.Number
                );
            }

            if (request.DestinationStockRef != null && request.DestinationStockRef > 0)
            {
                conditions.Add(@"INV.InventoryDelivery.DestinationStockRef = @DestinationStockRef");

                parameters.Add(
                    "DestinationStockRef",
                    request.DestinationStockRef
                );
            }

            /*
            ==========================================================
            ITEM LEVEL FILTERS
            ==========================================================
            */

            if (request.ItemRef != null && request.ItemRef > 0)
            {
                // Item filters use EXISTS, so a header with several matching items still appears
                // once and only header columns are selected. Each subquery is tied to the outer
                // header row through its InventoryDeliveryID.
                conditions.Add(@"
                EXISTS
                (
                    SELECT 1
                    FROM INV.InventoryDeliveryItem ii
                    WHERE ii.InventoryDeliveryRef =
                        InventoryDelivery.InventoryDeliveryID
                    AND ii.ItemRef = @ItemRef
                )");

                parameters.Add(
                    "ItemRef",
                    request.ItemRef
                );
            }

            // Item filters combine with AND as separate EXISTS clauses, so different items of the
            // same delivery can satisfy them. Example: ItemRef 5 with BaseInvoiceItem 9 matches a
            // delivery whose item A has ItemRef 5 and whose item B has BaseInvoiceItem 9.
            if (request.BaseInvoiceItem != null && request.BaseInvoiceItem > 0)
            {
                conditions.Add(@"
                EXISTS
                (
                    SELECT 1
                    FROM INV.InventoryDeliveryItem ii
                    WHERE ii.InventoryDeliveryRef =
                        InventoryDelivery.InventoryDeliveryID
                    AND ii.BaseInvoiceItem =
                        @BaseInvoiceItem
                )");

                parameters.Add(
                    "BaseInvoiceItem",
                    request.BaseInvoiceItem
                );
            }

            if (request.BaseInventoryDeliveryItem != null && request.BaseInventoryDeliveryItem > 0)
            {
                conditions.Add(@"
                EXISTS
                (
                    SELECT 1
                    FROM INV.InventoryDeliveryItem ii
                    WHERE ii.InventoryDeliveryRef =
                        InventoryDelivery.InventoryDeliveryID
                    AND ii.BaseInventoryDeliveryItem =
                        @BaseInventoryDeliveryItem
                )");

                parameters.Add(
                    "BaseInventoryDeliveryItem",
                    request.BaseInventoryDeliveryItem
                );
            }

            if (request.BaseReturnedInvoiceItem != null && request.BaseReturnedInvoiceItem > 0)
            {
                conditions.Add(@"
                EXISTS
                (
                    SELECT 1
                    FROM INV.InventoryDeliveryItem ii
                    WHERE ii.InventoryDeliveryRef =
                        InventoryDelivery.InventoryDeliveryID
                    AND ii.BaseReturnedInvoiceItem =
                        @BaseReturnedInvoiceItem
                )");

                parameters.Add(
                    "BaseReturnedInvoiceItem",
                    request.BaseReturnedInvoiceItem
                );
            }

            if (request.QuotationItemRef != null && request.QuotationItemRef > 0)
            {
                conditions.Add(@"
                EXISTS
                (
                    SELECT 1
                    FROM INV.InventoryDeliveryItem ii
                    WHERE ii.InventoryDeliveryRef =
                        InventoryDelivery.InventoryDeliveryID
                    AND ii.QuotationItemRef =
                        @QuotationItemRef
                )");

                parameters.Add(
                    "QuotationItemRef",
                    request.QuotationItemRef
                );
            }

            /*
            ==========================================================
            APPLY CONDITIONS
            ==========================================================
            */

            if (conditions.Any())
            {
                // Example: with IsReturn and StockRef set, the query ends in WHERE 1 = 1 AND
                // INV.InventoryDelivery.IsReturn = @IsReturn AND INV.InventoryDelivery.StockRef =
                // @StockRef.
                sql += " AND " + string.Join(" AND ", conditions);
            }

            /*
            ==========================================================
            SORT WHITELIST
            ==========================================================
            */

            var sortMap =
                new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
                {
                    ["InventoryDeliveryID"] =
                        "InventoryDeliveryID",

                    ["Number"] =
                        "Number",

                    ["Date"] =
                        "Date",

                    ["StockRef"] =
                        "StockRef",

                    ["Type"] =
                        "Type",

                    ["IsReturn"] =
                        "IsReturn"
                };

            // Only values from the map reach the ORDER BY text, because SortBy itself is never
            // interpolated. A null, empty or unknown name falls back to InventoryDeliveryID, and
            // the lookup ignores case, so "date" maps to Date.
            string sortColumn =
                sortMap.TryGetValue(
                    request.SortBy ?? "",
                    out var mappedSortColumn)
                    ? mappedSortColumn
                    : "InventoryDeliveryID";

            // The direction is one of two literals chosen by a bool, so it is never taken from
            // input text either.
            string sortDirection =
                request.SortDesc
                    ? "DESC"
                    : "ASC";

            // Defaults and clamps work like this: Skip -5 with Take 0 becomes OFFSET 0 and FETCH
            // NEXT 50, and Skip null with Take 20 becomes OFFSET 0 and FETCH NEXT 20.
            long skip =
                request.Skip ?? 0;

            long take =
                request.Take ?? 50;

            if (skip < 0)
                skip = 0;

            if (take <= 0)
                take = 50;

            // OFFSET/FETCH needs the ORDER BY placed before it. The paging values are passed as
            // parameters, while the column and direction are inlined from the fixed choices above.
            sql += $@"
            ORDER BY {sortColumn} {sortDirection}
            OFFSET @Skip ROWS
            FETCH NEXT @Take ROWS ONLY";

            parameters.Add(
                "Skip",
                skip
            );

            parameters.Add(
                "Take",
                take
            );

            /*
            ==========================================================
            QUERY DELIVERIES
            ==========================================================
            */

            var deliveries =
                (await connection.QueryAsync
                    <
                        Torleza.Modules.INV.DataModels.InventoryDelivery.DataModelsGetInventoryDelivery>
                        (
                            sql,
                            parameters
                        ))
                .ToList();

            // An empty page returns an empty list at once and skips the item query.
            if (deliveries.Count == 0)
            {
                return new();
            }

            /*
            ==========================================================
            QUERY ITEMS
            ==========================================================
            */

            var deliveryIds =
                deliveries
                    .Select(x => x.InventoryDeliveryID)
                    .ToArray();

            // Dapper expands IN @DeliveryIds into one parameter per id, so the ids go in batches
            // that stay under SQL Server's 2100 parameters. An empty array must never reach here,
            // which the early return above guarantees.
            var items = new List<Torleza.Modules.INV.DataModels.InventoryDelivery.DataModelsGetInventoryDeliveryItem>();
            // Within a batch, items come back ordered by header id and RowNumber, and the batches
            // are appended in the order of the paged header ids.
            foreach (var batch in deliveryIds.Chunk(2000))
                items.AddRange(await connection.QueryAsync
                    <
                        Torleza.Modules.INV.DataModels.InventoryDelivery.DataModelsGetInventoryDeliveryItem>
                        (
                            @"
SELECT INV.InventoryDeliveryItem.InventoryDeliveryItemID, INV.InventoryDeliveryItem.InventoryDeliveryRef, INV.InventoryDeliveryItem.IsReturn, INV.InventoryDeliveryItem.RowNumber, INV.InventoryDeliveryItem.BaseInvoiceItem, INV.InventoryDeliveryItem.BaseInventoryDeliveryItem, INV.InventoryDeliveryItem.BaseReturnedInvoiceItem, INV.InventoryDeliveryItem.QuotationItemRef, INV.InventoryDeliveryItem.ItemRef, INV.InventoryDeliveryItem.TracingRef, INV.InventoryDeliveryItem.Quantity, INV.InventoryDeliveryItem.SecondaryQuantity, INV.InventoryDeliveryItem.RemainingQuantity, INV.InventoryDeliveryItem.RemainingSecondaryQuantity, INV.InventoryDeliveryItem.SLAccountRef, INV.InventoryDeliveryItem.Price, INV.InventoryDeliveryItem.Description, INV.InventoryDeliveryItem.ItemDescription, INV.InventoryDeliveryItem.Fee, INV.Item.Code AS ItemCode, INV.Item.Title AS ItemTitle FROM INV.InventoryDeliveryItem LEFT OUTER JOIN INV.Item ON INV.InventoryDeliveryItem.ItemRef = INV.Item.ItemID WHERE (INV.InventoryDeliveryItem.InventoryDeliveryRef IN @DeliveryIds)  ORDER BY INV.InventoryDeliveryItem.InventoryDeliveryRef, INV.InventoryDeliveryItem.RowNumber
            ",
                            new
                            {
                                DeliveryIds = batch
                            }
                        ));

            /*
            ==========================================================
            BUILD PARENT-CHILD STRUCTURE
            ==========================================================
            */

            foreach (var delivery in deliveries)
            {
                // Each header scans the whole item list, so the cost grows with headers times
                // items. Where keeps the list's order, so each delivery's items stay sorted by
                // RowNumber, and a delivery with no items gets an empty list rather than null.
                delivery.InventoryDeliveryItem =
                    items
                        .Where(x =>
                            x.InventoryDeliveryRef ==
                            delivery.InventoryDeliveryID)
                        .ToList();
            }

            // Headers keep the requested sort order, because the loop above only fills in their
            // item lists.
            return deliveries;
        }
    }
}
