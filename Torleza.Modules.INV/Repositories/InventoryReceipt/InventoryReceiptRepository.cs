/*
 * Stores, removes and searches inventory receipts, each a header row in INV.InventoryReceipt with
 * child rows in INV.InventoryReceiptItem linked by InventoryReceiptRef. Every method opens its own
 * connection from the injected factory. The insert and the delete run their statements inside one
 * transaction, which is committed at the end or rolled back and rethrown on any exception. The
 * insert gets new IDs and the receipt number from the ID generation repository on that same
 * connection and transaction, then writes the header and each item. The search builds a filtered,
 * sorted, paged header query, then loads items for the returned headers in a second query and
 * attaches them in memory.
 */
using Dapper;
using Torleza.Modules.INV.DataModels.InventoryReceipt;
using Torleza.Modules.INV.DTOs.InventoryReceipt;
using Torleza.Modules.INV.Models.InventoryReceipt;
using Torleza.Modules.Shared;
using Torleza.Modules.Shared.Repositories;
using System.Data;

namespace Torleza.Modules.INV.Repositories.InventoryReceipt
{
    /// <summary>
    /// Implements IInventoryReceiptRepository with Dapper over connections from
    /// IDbConnectionFactory, and keeps no state between calls apart from the two injected
    /// dependencies.
    /// </summary>
    public class InventoryReceiptRepository : IInventoryReceiptRepository
    {
        /// <summary>
        /// Creates a fresh connection for each method call, which that method disposes through its
        /// using declaration.
        /// </summary>
        private readonly IDbConnectionFactory _connection;
        /// <summary>
        /// Supplies new row IDs and receipt numbers; the calls pass in the open connection and the
        /// active transaction, so the generator's work runs on this method's connection.
        /// </summary>
        private readonly IIdGenerationRepository _idGenerationRepository;

        /// <summary>
        /// Both dependencies are stored as given; nothing here checks them for null.
        /// </summary>
        public InventoryReceiptRepository(
            IDbConnectionFactory connection,
            IIdGenerationRepository idGenerationRepository)
        {
            _connection = connection;
            _idGenerationRepository = idGenerationRepository;
        }
        /// <summary>
        /// Inserts one receipt header and its items as a single transaction and returns the
        /// generated InventoryReceiptID, not the receipt Number. Both arguments are modified: the
        /// receipt gets its ID and Number, and each item gets its own ID and the header's ID as
        /// InventoryReceiptRef, so the caller can read these values afterwards. An empty items list
        /// commits the header alone.
        /// </summary>
        public async Task<int> InsertInventoryReceiptAsync(
                 Models.InventoryReceipt.InventoryReceipt receipt,
                    List<InventoryReceiptItem> items)
        {
            using var connection = _connection.CreateConnection();

            // A transaction can only be started on an open connection, so the connection is opened
            // here if the factory returns it closed.
            if (connection.State != ConnectionState.Open)
                connection.Open();
            using var transaction = connection.BeginTransaction();

            try
            {
                // --- 1. دریافت شماره‌های جدید ---
                int receiptId = await _idGenerationRepository.GetNextIdAsync("INV.InventoryReceipt", connection, transaction);
                // The Number comes from a separate generator call than the row ID, although both
                // are keyed on INV.InventoryReceipt. Both values are obtained under this
                // transaction before the header is written, because the header insert needs both.
                int receiptNumber = await _idGenerationRepository.GenerateNumberNoEntityAsync(
            connection,
            transaction,
                        "INV.InventoryReceipt"
            );
                // --- 2. مقداردهی شماره‌ها در مدل هدر ---
                receipt.InventoryReceiptID = receiptId;
                // Both values must be set on the model first, because Dapper fills the insert's
                // @-parameters from the receipt's properties by matching names.
                receipt.Number = receiptNumber;

                // --- 3. درج هدر رسید ---
                await connection.ExecuteAsync(@"
                INSERT INTO INV.InventoryReceipt
                (
                    InventoryReceiptID,
                    IsReturn,
                    Type,
                    PurchaseType,
                    StockRef,
                    DelivererDLRef,
                    SLAccountRef,
                    Number,
                    Date,
                    AccountingVoucherRef,
                    PaymentHeaderRef,
                    TransportBrokerSLAccountRef,
                    TransporterDLRef,
                    TotalPrice,
                    TotalTax,
                    TotalDuty,
                    TotalTransportPrice,
                    TotalNetPrice,
                    FiscalYearRef,
                    CreatorForm,
                    Creator,
                    CreationDate,
                    LastModifier,
                    LastModificationDate,
                    Version,
                    BasePurchaseInvoiceRef,
                    BaseInventoryDeliveryRef,
                    BaseImportPurchaseInvoiceRef,
                    Description,
                    TotalReturnedPrice,
                    TotalReturnedNetPrice,
                    TotalOtherCost,
                    IsWastage
                )
                VALUES
                (
                    @InventoryReceiptID,
                    @IsReturn,
                    @Type,
                    @PurchaseType,
                    @StockRef,
                    @DelivererDLRef,
                    @SLAccountRef,
                    @Number,
                    @Date,
                    @AccountingVoucherRef,
                    @PaymentHeaderRef,
                    @TransportBrokerSLAccountRef,
                    @TransporterDLRef,
                    @TotalPrice,
                    @TotalTax,
                    @TotalDuty,
                    @TotalTransportPrice,
                    @TotalNetPrice,
                    @FiscalYearRef,
                    @CreatorForm,
                    @Creator,
                    @CreationDate,
                    @LastModifier,
                    @LastModificationDate,
                    @Version,
                    @BasePurchaseInvoiceRef,
                    @BaseInventoryDeliveryRef,
                    @BaseImportPurchaseInvoiceRef,
                    @Description,
                    @TotalReturnedPrice,
                    @TotalReturnedNetPrice,
                    @TotalOtherCost,
                    @IsWastage
                )",
                                receipt,
                                transaction
                            );

                // --- 4. درج آیتم‌های رسید ---
                foreach (var item in items)
                {
                    // شماره جدید برای هر آیتم
                    int itemId = await _idGenerationRepository.GetNextIdAsync("INV.InventoryReceiptItem", connection, transaction);


                    // Each item costs one generator call, so a receipt with 10 items makes 10 item
                    // calls plus the header's two before anything is committed.
                    item.InventoryReceiptItemID = itemId;

                    // اتصال FK
                    item.InventoryReceiptRef = receiptId;

                    // Item columns that this insert does not list, such as NetPrice, are still
                    // read back by the search query.
                    await connection.ExecuteAsync(@"
                    INSERT INTO INV.InventoryReceiptItem
                    (
                        InventoryReceiptItemID,
                        InventoryReceiptRef,
                        IsReturn,
                        RowNumber,
                        Base,
                        ReturnBase,
                        ItemRef,
                        TracingRef,
                        Quantity,
                        SecondaryQuantity,
                        RemainingQuantity,
                        RemainingSecondaryQuantity,
                        CurrencyRef,
                        CurrencyRate,
                        CurrencyValue,
                        Price,
                        Tax,
                        TaxCurrencyValue,
                        Duty,
                        DutyCurrencyValue,
                        TransportPrice,
                        TransportTax,
                        TransportDuty,
                        TransportDescription,
                        Description,
                        Description_En,
                        Version,
                        BasePurchaseInvoiceItemRef,
                        BaseImportPurchaseInvoiceItemRef,
                        ParityCheck,
                        ProductOrderRef,
                        InventoryDeliveryItemRef,
                        WeighingRef,
                        ReturnedPrice,
                        OtherCostsAmount,
                        ImportOrderFinalFee,
                        ServiceInventoryPurchaseInvoiceRef,
                        AllotmenedOtherCostInBaseCurrency,
                        Fee,
                        ReturnedFee,
                        ReturnedNetPrice
                    )
                    VALUES
                    (
                        @InventoryReceiptItemID,
                        @InventoryReceiptRef,
                        @IsReturn,
                        @RowNumber,
                        @Base,
                        @ReturnBase,
                        @ItemRef,
                        @TracingRef,
                        @Quantity,
                        @SecondaryQuantity,
                        @RemainingQuantity,
                        @RemainingSecondaryQuantity,
                        @CurrencyRef,
                        @CurrencyRate,
                        @CurrencyValue,
                        @Price,
                        @Tax,
                        @TaxCurrencyValue,
                        @Duty,
                        @DutyCurrencyValue,
                        @TransportPrice,
                        @TransportTax,
                        @TransportDuty,
                        @TransportDescription,
                        @Description,
                        @Description_En,
                        @Version,
                        @BasePurchaseInvoiceItemRef,
                        @BaseImportPurchaseInvoiceItemRef,
                        @ParityCheck,
                        @ProductOrderRef,
                        @InventoryDeliveryItemRef,
                        @WeighingRef,
                        @ReturnedPrice,
                        @OtherCostsAmount,
                        @ImportOrderFinalFee,
                        @ServiceInventoryPurchaseInvoiceRef,
                        @AllotmenedOtherCostInBaseCurrency,
                        @Fee,
                        @ReturnedFee,
                        @ReturnedNetPrice
                    )",
                        item,
                        transaction
                    );
                }

                // Commit happens only after the header and every item have been written, so the ID
                // is returned only for data that is committed.
                transaction.Commit();
                return receiptId;
            }
            catch
            {
                // Any failure, including one from the ID generator or from a single item insert,
                // undoes every statement run under this transaction. The bare throw rethrows the
                // original exception with its stack trace.
                transaction.Rollback();
                throw;
            }
        }
        /// <summary>
        /// Deletes one receipt and all its items in one transaction and returns the deleted
        /// InventoryReceiptID. The receipt is found by InventoryReceiptID when that is positive,
        /// and otherwise by Number.
        /// </summary>
        public async Task<int> DeleteInventoryReceiptAsync(DataModelsDeleteInventoryReceipt receipt)
        {
            using var connection = _connection.CreateConnection();

            if (connection.State != ConnectionState.Open)
                connection.Open();

            // The item delete and the header delete share this transaction, so they succeed or
            // fail together. Items are removed first, so no item row is left pointing at a header
            // that no longer exists.
            using var transaction = connection.BeginTransaction();

            try
            {
                // -------------------------------
                // 1️⃣ تعیین ID رسید
                // -------------------------------

                int? receiptId = receipt.InventoryReceiptID;

                // -------------------------------
                // 2️⃣ اگر ID ارسال نشده → پیدا کردن با شماره
                // -------------------------------
                if (receiptId == null || receiptId <= 0)
                {
                    // QueryFirstOrDefaultAsync<int?> yields null when no receipt has this Number.
                    // If several receipts share the Number, the first row returned is used, and
                    // because the query has no ORDER BY the database decides which row that is.
                    // Example: InventoryReceiptID 0 with Number 1005 looks up the ID of receipt
                    // 1005.
                    receiptId = await connection.QueryFirstOrDefaultAsync<int?>(@"
                    SELECT InventoryReceiptID
                    FROM INV.InventoryReceipt
                    WHERE Number = @Number",
                        new { receipt.Number },
                        transaction
                    );
                }

                // Reached with null or a non-positive value when no ID was given and the Number
                // matched no row. The exception goes to the catch, which rolls back the
                // still-empty transaction and rethrows.
                if (receiptId == null || receiptId <= 0)
                {
                    throw new Exception("رسید انبار یافت نشد");
                }

                // -------------------------------
                // 3️⃣ حذف آیتم‌ها
                // -------------------------------

                await connection.ExecuteAsync(@"
                DELETE FROM INV.InventoryReceiptItem
                WHERE InventoryReceiptRef =
                    @InventoryReceiptID",
                    new { InventoryReceiptID = receiptId },
                    transaction
                );

                // -------------------------------
                // 4️⃣ حذف هدر
                // -------------------------------

                var rows = await connection.ExecuteAsync(@"
                DELETE FROM INV.InventoryReceipt
                WHERE InventoryReceiptID =
                    @InventoryReceiptID",
                    new { InventoryReceiptID = receiptId },
                    transaction
                );

                // rows counts the deleted header rows. A value of 0 means no header had this ID,
                // for example when a positive ID was passed that does not exist. Throwing here
                // rolls back the item delete above, so nothing is removed.
                if (rows == 0)
                {
                    throw new Exception("رسید انبار حذف نشد");
                }

                transaction.Commit();

                // receiptId was checked to be positive above, so .Value returns the ID that was
                // deleted.
                return receiptId.Value;
            }
            catch
            {
                transaction.Rollback();
                throw;
            }
        }
        /// <summary>
        /// Searches receipt headers with optional filters, sorting and paging, and returns each
        /// header with its items. A filter is applied only when its request value is set and, for
        /// the IDs, Type and Number, non-zero. When nothing matches, the result is a new empty
        /// list.
        /// </summary>
        public async Task<List<DataModelsGetInventoryReceipt>>
            GetInventoryReceiptAsync(GetInventoryReceiptRequest request)
        {
            using var connection = _connection.CreateConnection();

            // No transaction is used here; the two read queries run one after the other on this
            // connection.
            if (connection.State != ConnectionState.Open)
                connection.Open();

            // All joins are outer joins, so missing refs only leave their code and title columns
            // null.
            string sql = @"
        SELECT INV.InventoryReceipt.InventoryReceiptID, INV.InventoryReceipt.IsReturn, INV.InventoryReceipt.Type, INV.InventoryReceipt.PurchaseType, INV.InventoryReceipt.StockRef, INV.InventoryReceipt.DelivererDLRef, 
                  INV.InventoryReceipt.SLAccountRef, INV.InventoryReceipt.Number, INV.InventoryReceipt.Date, INV.InventoryReceipt.AccountingVoucherRef, INV.InventoryReceipt.PaymentHeaderRef, 
                  INV.InventoryReceipt.TransportBrokerSLAccountRef, INV.InventoryReceipt.TransporterDLRef, INV.InventoryReceipt.TotalPrice, INV.InventoryReceipt.TotalTax, INV.InventoryReceipt.TotalDuty, 
                  INV.InventoryReceipt.TotalTransportPrice, INV.InventoryReceipt.TotalNetPrice, INV.InventoryReceipt.FiscalYearRef, INV.InventoryReceipt.CreatorForm, INV.InventoryReceipt.Creator, 
                  INV.InventoryReceipt.CreationDate, INV.InventoryReceipt.LastModifier, INV.InventoryReceipt.LastModificationDate, INV.InventoryReceipt.Version, INV.InventoryReceipt.BasePurchaseInvoiceRef, 
                  INV.InventoryReceipt.BaseInventoryDeliveryRef, INV.InventoryReceipt.BaseImportPurchaseInvoiceRef, INV.InventoryReceipt.TotalReturnedPrice, INV.InventoryReceipt.TotalReturnedNetPrice, 
                  INV.InventoryReceipt.Description, INV.InventoryReceipt.TotalOtherCost, INV.InventoryReceipt.IsWastage, S.Code AS StockCode, S.Title AS StockTitle, D.Code AS DLCode, D.Title AS DLTitle, 
                  A.Code AS AccountCode, A.Title AS AccountTitle, V.Number AS VoucherNumber, V.Description AS VoucherDescription, T.Code AS TransportAccountCode, T.Title AS TransportAccountTitle, 
                  TD.Code AS TransportDLCode, TD.Title AS TransportDLTitle
FROM     INV.InventoryReceipt LEFT OUTER JOIN
                  ACC.Voucher AS V ON INV.InventoryReceipt.AccountingVoucherRef = V.VoucherId LEFT OUTER JOIN
                  ACC.Account AS T ON INV.InventoryReceipt.TransportBrokerSLAccountRef = T.AccountId LEFT OUTER JOIN
                  ACC.DL AS TD ON INV.InventoryReceipt.TransporterDLRef = TD.DLId LEFT OUTER JOIN
                  INV.Stock AS S ON INV.InventoryReceipt.StockRef = S.StockID LEFT OUTER JOIN
                  ACC.Account AS A ON INV.InventoryReceipt.SLAccountRef = A.AccountId LEFT OUTER JOIN
                  ACC.DL AS D ON INV.InventoryReceipt.DelivererDLRef = D.DLId
WHERE  (1=1)";

            // conditions collects SQL fragments and parameters collects their values. Each
            // fragment is added together with its parameter, so every @name in the final SQL has a
            // value.
            var conditions = new List<string>();
            var parameters = new DynamicParameters();

            // -------------------------
            // فیلترها
            // -------------------------

            if (request.InventoryReceiptID is not null && request.InventoryReceiptID > 0)
            {
                conditions.Add("INV.InventoryReceipt.InventoryReceiptID = @InventoryReceiptID");
                parameters.Add("InventoryReceiptID", request.InventoryReceiptID);
            }

            // IsReturn filters whenever it is non-null, so false selects non-return receipts
            // rather than meaning no filter.
            if (request.IsReturn is not null)
            {
                conditions.Add("INV.InventoryReceipt.IsReturn = @IsReturn");
                parameters.Add("IsReturn", request.IsReturn);
            }

            // Unlike IsReturn, a Type of 0 counts as no filter.
            if (request.Type is not null && request.Type != 0)
            {
                conditions.Add("INV.InventoryReceipt.[Type] = @Type");
                parameters.Add("Type", request.Type);
            }

            if (request.StockRef is not null && request.StockRef > 0)
            {
                conditions.Add("INV.InventoryReceipt.StockRef = @StockRef");
                parameters.Add("StockRef", request.StockRef);
            }

            if (request.DelivererDLRef is not null && request.DelivererDLRef > 0)
            {
                conditions.Add("INV.InventoryReceipt.DelivererDLRef = @DelivererDLRef");
                parameters.Add("DelivererDLRef", request.DelivererDLRef);
            }

            if (request.Number is not null && request.Number > 0)
            {
                conditions.Add("INV.InventoryReceipt.Number = @Number");
                parameters.Add("Number", request.Number);
            }

            // The item and tracing filters use EXISTS on the item table. A receipt therefore
            // matches once no matter how many of its items match, and a join cannot duplicate
            // headers.
            if (request.ItemRef is not null && request.ItemRef > 0)
            {
                conditions.Add(@"
                EXISTS
                (
                    SELECT 1
                    FROM INV.InventoryReceiptItem ii
                    WHERE ii.InventoryReceiptRef =
                        InventoryReceipt.InventoryReceiptID
                    AND ii.ItemRef = @ItemRef
                )");

                parameters.Add("ItemRef", request.ItemRef);
            }
            // This EXISTS check is separate from the ItemRef one, so when both are set, one item
            // of the receipt may match the ItemRef and a different item the TracingRef.
            if (request.TracingRef is not null && request.TracingRef > 0)
            {
                conditions.Add(@"
                EXISTS
                (
                    SELECT 1
                    FROM INV.InventoryReceiptItem ii
                    WHERE ii.InventoryReceiptRef =
                        InventoryReceipt.InventoryReceiptID
                    AND ii.TracingRef = @TracingRef
                )");

                parameters.Add("TracingRef", request.TracingRef);
            }
            // WHERE (1=1) lets every condition be joined with AND. For StockRef 3 and Number 12,
            // the text becomes WHERE (1=1) AND ...StockRef = @StockRef AND ...Number = @Number.
            if (conditions.Any())
            {
                sql += " AND " + string.Join(" AND ", conditions);
            }

            // -------------------------
            // Sorting
            // -------------------------

            var allowedSort = new Dictionary<string, string>
    (StringComparer.OrdinalIgnoreCase)
            {
                ["InventoryReceiptID"] = "InventoryReceiptID",
                ["Number"] = "Number",
                ["Date"] = "Date",
                ["StockRef"] = "StockRef",
                ["Type"] = "Type",
                ["IsReturn"] = "IsReturn"
            };

            // Only values from allowedSort are spliced into the ORDER BY text. The lookup ignores
            // case, so "number" gives Number, while a null, empty or unknown name falls back to
            // InventoryReceiptID.
            string sortColumn =
                allowedSort.TryGetValue(
                    request.SortBy ?? "",
                    out var v)
                ? v
                : "InventoryReceiptID";

            // SortDesc true gives DESC and false gives ASC, for whichever column was chosen above.
            string sortDir =
                request.SortDesc
                ? "DESC"
                : "ASC";

            // -------------------------
            // Paging
            // -------------------------

            long skip = request.Skip ?? 0;
            // With no Skip the offset is 0, and with no Take the page size is 50. A negative Skip
            // becomes 0 and a Take of 0 or less becomes 50. For Skip 20 and Take 10, the query
            // returns headers 21 to 30 of the sorted set. Take has no upper limit here.
            long take = request.Take ?? 50;

            if (skip < 0) skip = 0;
            if (take <= 0) take = 50;

            // OFFSET and FETCH need the ORDER BY in front of them. Paging counts headers only,
            // because items are loaded separately below.
            sql += $@"
            ORDER BY {sortColumn} {sortDir}
            OFFSET @Skip ROWS
            FETCH NEXT @Take ROWS ONLY";

            parameters.Add("Skip", skip);
            parameters.Add("Take", take);

            // -------------------------
            // Query 1 → Headers
            // -------------------------

            var receipts =
                (await connection.QueryAsync<DataModelsGetInventoryReceipt>(
                    sql,
                    parameters
                )).ToList();

            // Returning here skips the item query when there are no headers, so it never runs with
            // an empty ID list.
            if (receipts.Count == 0)
                return new List<DataModelsGetInventoryReceipt>();

            // These are the IDs of the current page only, so items are fetched just for the
            // headers being returned.
            var ids = receipts
                .Select(x => x.InventoryReceiptID)
                .ToArray();

            // -------------------------
            // Query 2 → Items
            // -------------------------

            var itemSql = @"
           SELECT TOP (100) PERCENT INV.InventoryReceiptItem.InventoryReceiptItemID, INV.InventoryReceiptItem.InventoryReceiptRef, INV.InventoryReceiptItem.IsReturn, INV.InventoryReceiptItem.RowNumber, INV.InventoryReceiptItem.Base, 
                  INV.InventoryReceiptItem.ReturnBase, INV.InventoryReceiptItem.ItemRef, INV.InventoryReceiptItem.TracingRef, INV.InventoryReceiptItem.Quantity, INV.InventoryReceiptItem.SecondaryQuantity, 
                  INV.InventoryReceiptItem.RemainingQuantity, INV.InventoryReceiptItem.RemainingSecondaryQuantity, INV.InventoryReceiptItem.CurrencyRef, INV.InventoryReceiptItem.CurrencyRate, 
                  INV.InventoryReceiptItem.CurrencyValue, INV.InventoryReceiptItem.Price, INV.InventoryReceiptItem.Tax, INV.InventoryReceiptItem.TaxCurrencyValue, INV.InventoryReceiptItem.Duty, 
                  INV.InventoryReceiptItem.DutyCurrencyValue, INV.InventoryReceiptItem.TransportPrice, INV.InventoryReceiptItem.TransportTax, INV.InventoryReceiptItem.TransportDuty, 
                  INV.InventoryReceiptItem.TransportDescription, INV.InventoryReceiptItem.Description, INV.InventoryReceiptItem.Description_En, INV.InventoryReceiptItem.Version, 
                  INV.InventoryReceiptItem.BasePurchaseInvoiceItemRef, INV.InventoryReceiptItem.BaseImportPurchaseInvoiceItemRef, INV.InventoryReceiptItem.ParityCheck, INV.InventoryReceiptItem.ProductOrderRef, 
                  INV.InventoryReceiptItem.InventoryDeliveryItemRef, INV.InventoryReceiptItem.WeighingRef, INV.InventoryReceiptItem.ReturnedPrice, INV.InventoryReceiptItem.OtherCostsAmount, 
                  INV.InventoryReceiptItem.ImportOrderFinalFee, INV.InventoryReceiptItem.ServiceInventoryPurchaseInvoiceRef, INV.InventoryReceiptItem.Fee, INV.InventoryReceiptItem.ReturnedFee, 
                  INV.InventoryReceiptItem.AllotmenedOtherCostInBaseCurrency, INV.InventoryReceiptItem.NetPrice, INV.InventoryReceiptItem.ReturnedNetPrice, INV.Item.Code AS ItemCode, 
                  INV.Item.Title AS ItemTitle
FROM     INV.InventoryReceiptItem INNER JOIN
                  INV.Item ON INV.InventoryReceiptItem.ItemRef = INV.Item.ItemID
WHERE  (INV.InventoryReceiptItem.InventoryReceiptRef IN @ReceiptIds) ORDER BY INV.InventoryReceiptItem.InventoryReceiptRef, INV.InventoryReceiptItem.RowNumber";

            // Dapper expands the ids array into the IN list. The INNER JOIN to INV.Item leaves out
            // any item whose ItemRef has no INV.Item row. Rows come back ordered by receipt and
            // then RowNumber.
            var items =
                (await connection.QueryAsync
                    <DataModelsGetInventoryReceiptItem>(
                        itemSql,
                        new { ReceiptIds = ids }
                    )).ToList();

            // -------------------------
            // Merge
            // -------------------------

            foreach (var receipt in receipts)
            {
                // Where keeps the query's order, so each receipt's list is in RowNumber order, and
                // a receipt with no items gets an empty list. Every header scans the whole item
                // list; for example, 50 headers and 400 items means 20,000 comparisons.
                receipt.InventoryReceiptItem =
                    items.Where(x =>
                            x.InventoryReceiptRef ==
                            receipt.InventoryReceiptID)
                         .ToList();
            }

            // Headers keep the sort order requested in the header query.
            return receipts;
        }
    }
}
