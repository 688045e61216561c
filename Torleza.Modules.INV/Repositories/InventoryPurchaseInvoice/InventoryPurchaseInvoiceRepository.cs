/*
 * Saves, deletes and lists purchase invoices, each a header row in INV.InventoryPurchaseInvoice
 * with its lines in INV.InventoryPurchaseInvoiceItem, using Dapper over a connection the factory
 * creates for each call. Writes open one transaction per call, and any exception rolls back every
 * statement before it is rethrown. On save, an invoice with a positive ID takes the update branch;
 * any other ID gets a new ID and a new Number from the id-generation repository. Lines are always
 * inserted one at a time through InsertItemAsync, which gives each line its own ID. Reads fetch a
 * page of headers first, then load the lines of that page in one query and attach them to their
 * headers.
 */
using Dapper;
using Torleza.Modules.INV.DataModels.InventoryPurchaseInvoice;
using Torleza.Modules.INV.DTOs.InventoryPurchaseInvoice;
using Torleza.Modules.INV.Models.InventoryPurchaseInvoice;
using Torleza.Modules.Shared;
using Torleza.Modules.Shared.Repositories;
using System.Data;

namespace Torleza.Modules.INV.Repositories.InventoryPurchaseInvoice
{
    /// <summary>
    /// Holds no per-call state: each public method opens its own connection and disposes it on
    /// return, so one instance can serve calls one after another without sharing a connection or a
    /// transaction.
    /// </summary>
    public class InventoryPurchaseInvoiceRepository : IInventoryPurchaseInvoiceRepository
    {
        /// <summary>
        /// Supplies a new IDbConnection for each call; the connection is disposed by the using
        /// declaration at the end of the method that created it.
        /// </summary>
        private readonly IDbConnectionFactory _connection;
        /// <summary>
        /// Hands out header IDs, line IDs and invoice Numbers, always on the caller's connection
        /// and transaction.
        /// </summary>
        private readonly IIdGenerationRepository _idGenerationRepository;

        public InventoryPurchaseInvoiceRepository(IDbConnectionFactory connection, IIdGenerationRepository idGenerationRepository)
        {
            _connection = connection;
            _idGenerationRepository = idGenerationRepository;
        }
        /// <summary>
        /// Returns the invoice ID: the existing one after an update, or the newly generated one
        /// after an insert. The passed invoice and item objects are changed in place (IDs, Number
        /// and the line reference), so the caller sees the stored values afterwards.
        /// </summary>
        public async Task<int> InsertInventoryPurchaseInvoiceAsync(Models.InventoryPurchaseInvoice.InventoryPurchaseInvoice invoice, List<InventoryPurchaseInvoiceItem> items)
        {
            using IDbConnection connection = _connection.CreateConnection();
            // BeginTransaction needs an open connection; the check avoids opening twice if the
            // factory hands back one that is already open.
            if (connection.State != ConnectionState.Open)
                connection.Open();

            using IDbTransaction transaction = connection.BeginTransaction();

            // Both branches commit before they return, and the shared catch rolls back whatever
            // branch was running, so a header is never saved without its lines.
            try
            {
                // =========================
                // UPDATE
                // =========================
                if (invoice.InventoryPurchaseInvoiceID.HasValue &&
                    invoice.InventoryPurchaseInvoiceID.Value > 0)
                {
                    // QueryFirstOrDefaultAsync<int?> yields null when no row matches, which is how
                    // a positive but unknown ID is told apart from a real one.
                    var exists = await connection.QueryFirstOrDefaultAsync<int?>(@"
                    SELECT InventoryPurchaseInvoiceID
                    FROM INV.InventoryPurchaseInvoice
                    WHERE InventoryPurchaseInvoiceID =
                        @InventoryPurchaseInvoiceID",
                        new
                        {
                            invoice.InventoryPurchaseInvoiceID
                        },
                        transaction);

                    // Throws rather than falling through to the insert branch, so a stale ID never
                    // turns into a new invoice.
                    if (exists == null)
                        throw new Exception("فاکتور خرید برای ویرایش یافت نشد");

                    // Number, Creator and CreationDate are not in the SET list, so an edit keeps
                    // their stored values whatever the passed object holds; Version and the
                    // modifier fields are written exactly as supplied.
                    await connection.ExecuteAsync(@"
                    UPDATE INV.InventoryPurchaseInvoice
                    SET
                        VendorDLRef = @VendorDLRef,
                        InvoiceNumber = @InvoiceNumber,
                        Date = @Date,
                        CurrencyRef = @CurrencyRef,
                        CurrencyRate = @CurrencyRate,
                        TotalPrice = @TotalPrice,
                        TotalPriceInBaseCurrency =
                            @TotalPriceInBaseCurrency,
                        TotalTax = @TotalTax,
                        TotalDuty = @TotalDuty,
                        TotalTransportPrice =
                            @TotalTransportPrice,
                        TotalNetPrice = @TotalNetPrice,
                        TotalNetPriceInBaseCurrency =
                            @TotalNetPriceInBaseCurrency,
                        TotalWithHoldingTaxAmount =
                            @TotalWithHoldingTaxAmount,
                        TotalInsuranceAmount =
                            @TotalInsuranceAmount,
                        FiscalYearRef = @FiscalYearRef,
                        LastModifier = @LastModifier,
                        LastModificationDate =
                            @LastModificationDate,
                        Version = @Version,
                        PaymentHeaderRef =
                            @PaymentHeaderRef,
                        Type = @Type,
                        AccountingVoucherRef =
                            @AccountingVoucherRef,
                        SLAccountRef = @SLAccountRef,
                        CostCenterRef = @CostCenterRef,
                        AssetAcquisitionPurchaseSLRef =
                            @AssetAcquisitionPurchaseSLRef,
                        PartyAddressRef =
                            @PartyAddressRef,
                        Description = @Description,
                        Description_En = @Description_En,
                        PurchasingAgentPartyRef =
                            @PurchasingAgentPartyRef,
                        PurchaseOrderRef =
                            @PurchaseOrderRef
                    WHERE InventoryPurchaseInvoiceID =
                        @InventoryPurchaseInvoiceID",
                        invoice,
                        transaction);

                    // Existing lines are removed only when new lines are supplied. With an empty
                    // list the header is updated and the stored lines stay as they were. The delete
                    // runs in this transaction, so a failed edit keeps the old lines.
                    if (items.Count > 0)
                        await connection.ExecuteAsync(@"
                    DELETE FROM INV.InventoryPurchaseInvoiceItem
                    WHERE InventoryPurchaseInvoiceRef = @InventoryPurchaseInvoiceID",
                        new { invoice.InventoryPurchaseInvoiceID }, transaction);

                    // Every line, old or new, is inserted again with a fresh line ID, because the
                    // stored lines were deleted just above when this list is not empty.
                    foreach (var item in items)
                    {
                        // Links the line to the header being edited before insert; the value
                        // already on the item is overwritten.
                        item.InventoryPurchaseInvoiceRef = invoice.InventoryPurchaseInvoiceID;
                        // Each call fetches its own line ID, so ten lines mean ten ID requests and
                        // ten inserts in order.
                        await InsertItemAsync(connection,transaction,item);
                    }
                    // Commits only after the header update and every line insert succeed.
                    transaction.Commit();
                    // HasValue was checked on entry to this branch, so .Value cannot throw here.
                    return invoice.InventoryPurchaseInvoiceID.Value;
                }

                // =========================
                // INSERT
                // =========================
                int invoiceId = await _idGenerationRepository.GetNextIdAsync("INV.InventoryPurchaseInvoice", connection, transaction);
                // Both values come from the repository inside this transaction; the ID keys the
                // row and the Number is the stored document number that
                // DeleteInventoryPurchaseInvoiceAsync can also search by.
                int generatedNumber = await _idGenerationRepository.GenerateNumberNoEntityAsync(connection, transaction, "INV.InventoryPurchaseInvoice");

                // Writing the values back onto the invoice lets Dapper bind
                // @InventoryPurchaseInvoiceID and @Number from the same object in the INSERT
                // below.
                invoice.InventoryPurchaseInvoiceID = invoiceId;
                invoice.Number = generatedNumber;

                // Unlike the update branch, this INSERT also writes Number, Creator and
                // CreationDate, all taken from the invoice object.
                await connection.ExecuteAsync(@"
                INSERT INTO INV.InventoryPurchaseInvoice
                (
                    InventoryPurchaseInvoiceID,
                    VendorDLRef,
                    Number,
                    InvoiceNumber,
                    Date,
                    CurrencyRef,
                    CurrencyRate,
                    TotalPrice,
                    TotalPriceInBaseCurrency,
                    TotalTax,
                    TotalDuty,
                    TotalTransportPrice,
                    TotalNetPrice,
                    TotalNetPriceInBaseCurrency,
                    TotalWithHoldingTaxAmount,
                    TotalInsuranceAmount,
                    FiscalYearRef,
                    Creator,
                    CreationDate,
                    LastModifier,
                    LastModificationDate,
                    Version,
                    PaymentHeaderRef,
                    Type,
                    AccountingVoucherRef,
                    SLAccountRef,
                    CostCenterRef,
                    AssetAcquisitionPurchaseSLRef,
                    PartyAddressRef,
                    Description,
                    Description_En,
                    PurchasingAgentPartyRef,
                    PurchaseOrderRef
                )
                VALUES
                (
                    @InventoryPurchaseInvoiceID,
                    @VendorDLRef,
                    @Number,
                    @InvoiceNumber,
                    @Date,
                    @CurrencyRef,
                    @CurrencyRate,
                    @TotalPrice,
                    @TotalPriceInBaseCurrency,
                    @TotalTax,
                    @TotalDuty,
                    @TotalTransportPrice,
                    @TotalNetPrice,
                    @TotalNetPriceInBaseCurrency,
                    @TotalWithHoldingTaxAmount,
                    @TotalInsuranceAmount,
                    @FiscalYearRef,
                    @Creator,
                    @CreationDate,
                    @LastModifier,
                    @LastModificationDate,
                    @Version,
                    @PaymentHeaderRef,
                    @Type,
                    @AccountingVoucherRef,
                    @SLAccountRef,
                    @CostCenterRef,
                    @AssetAcquisitionPurchaseSLRef,
                    @PartyAddressRef,
                    @Description,
                    @Description_En,
                    @PurchasingAgentPartyRef,
                    @PurchaseOrderRef
                )",
                    invoice,
                    transaction);

                // An empty list is allowed here and stores a header with no lines.
                foreach (var item in items)
                {
                    // Uses the local invoiceId, which equals the value just set on the header.
                    item.InventoryPurchaseInvoiceRef = invoiceId;
                    await InsertItemAsync(
                        connection,
                        transaction,
                        item);
                }

                // Nothing is visible to other connections until this commit; a failure on any line
                // rolls back the header too.
                transaction.Commit();

                return invoiceId;
            }
            catch
            {
                // Undoes the header and any lines written so far, then rethrows the original
                // exception unchanged.
                transaction.Rollback();
                throw;
            }
        }
        /// <summary>
        /// Must run inside the caller's transaction; it sets the line's own ID and then inserts it,
        /// leaving RowNumber and every amount as the caller set them.
        /// </summary>
        private async Task InsertItemAsync(IDbConnection connection, IDbTransaction transaction, InventoryPurchaseInvoiceItem item)
        {
            // Line IDs come from their own sequence key, separate from the header's.
            int itemId = await _idGenerationRepository.GetNextIdAsync("INV.InventoryPurchaseInvoiceItem", connection, transaction);
            // Stored on the item so that @InventoryPurchaseInvoiceItemID binds from the object,
            // and so the caller can read the new ID afterwards.
            item.InventoryPurchaseInvoiceItemID = itemId;

            // Dapper binds each @ name to the item property of the same name, so a renamed
            // property or column must change in both the list and the values.
            await connection.ExecuteAsync(@"
            INSERT INTO INV.InventoryPurchaseInvoiceItem
            (
                InventoryPurchaseInvoiceItemID,
                InventoryPurchaseInvoiceRef,
                RowNumber,
                ItemRef,
                Quantity,
                SecondaryQuantity,
                RemainingQuantity,
                RemainingSecondaryQuantity,
                CurrencyRate,
                Fee,
                FeeInBaseCurrency,
                Price,
                PriceInBaseCurrency,
                Discount,
                DiscountInBaseCurrentcy,
                Addition,
                AdditionInBaseCurrency,
                Tax,
                TaxInBaseCurrency,
                Duty,
                DutyInBaseCurrency,
                TransportPrice,
                TransportPriceInBaseCurrency,
                TransportTax,
                TransportTaxInBaseCurrency,
                TransportDuty,
                TransportDutyInBaseCurrency,
                TransportDescription,
                NetPriceInBaseCurrency,
                Description,
                Description_En,
                Version,
                CostServiceAccountSLRef,
                InsuranceAmount,
                InsuranceAmountInBaseCurrency,
                WithHoldingTaxAmount,
                WithHoldingTaxAmountInBaseCurrency,
                TracingRef,
                PurchaseOrderItemRef,
                NetPrice
            )
            VALUES
            (
                @InventoryPurchaseInvoiceItemID,
                @InventoryPurchaseInvoiceRef,
                @RowNumber,
                @ItemRef,
                @Quantity,
                @SecondaryQuantity,
                @RemainingQuantity,
                @RemainingSecondaryQuantity,
                @CurrencyRate,
                @Fee,
                @FeeInBaseCurrency,
                @Price,
                @PriceInBaseCurrency,
                @Discount,
                @DiscountInBaseCurrentcy,
                @Addition,
                @AdditionInBaseCurrency,
                @Tax,
                @TaxInBaseCurrency,
                @Duty,
                @DutyInBaseCurrency,
                @TransportPrice,
                @TransportPriceInBaseCurrency,
                @TransportTax,
                @TransportTaxInBaseCurrency,
                @TransportDuty,
                @TransportDutyInBaseCurrency,
                @TransportDescription,
                @NetPriceInBaseCurrency,
                @Description,
                @Description_En,
                @Version,
                @CostServiceAccountSLRef,
                @InsuranceAmount,
                @InsuranceAmountInBaseCurrency,
                @WithHoldingTaxAmount,
                @WithHoldingTaxAmountInBaseCurrency,
                @TracingRef,
                @PurchaseOrderItemRef,
                @NetPrice
            )",
                item,
                transaction);
        }


        /// <summary>
        /// Finds the invoice by ID, or by Number when the ID is missing or not positive, then
        /// deletes its lines and the header in one transaction and returns the ID it removed. For
        /// example, ID null with Number 12 looks up the header with Number 12; if that is 345, the
        /// lines and header of 345 are deleted and 345 is returned.
        /// </summary>
        public async Task<int> DeleteInventoryPurchaseInvoiceAsync(DataModelsDeleteInventoryPurchaseInvoice invoice)
        {
            using IDbConnection connection = _connection.CreateConnection();
            // Same open-before-transaction rule as in the save method.
            if (connection.State != ConnectionState.Open)
                connection.Open();

            using IDbTransaction transaction = connection.BeginTransaction();

            try
            {
                // The ID wins when both ID and Number are given; Number is only read when the ID
                // is null or not positive.
                int? invoiceId = invoice.InventoryPurchaseInvoiceID;

                // =========================
                // FIND BY NUMBER
                // =========================
                if (invoiceId == null || invoiceId <= 0)
                {
                    // Fails fast when neither key is usable, before any query runs.
                    if (invoice.Number == null || invoice.Number <= 0)
                        throw new Exception("شناسه یا شماره فاکتور خرید وارد نشده است");

                    // Matches on Number alone; if no row matches, the result is null and the check
                    // below throws.
                    invoiceId = await connection.QueryFirstOrDefaultAsync<int?>(@"
                    SELECT InventoryPurchaseInvoiceID
                    FROM INV.InventoryPurchaseInvoice
                    WHERE Number = @Number",
                        new { invoice.Number },
                        transaction);
                }

                // Catches both a missing ID and a Number that found nothing.
                if (invoiceId == null || invoiceId <= 0)
                    throw new Exception("فاکتور خرید یافت نشد");

                // =========================
                // DELETE ITEMS FIRST
                // (Foreign Key Safety)
                // =========================

                await connection.ExecuteAsync(@"
                DELETE FROM INV.InventoryPurchaseInvoiceItem
                WHERE InventoryPurchaseInvoiceRef =
                    @InventoryPurchaseInvoiceID",
                    new { InventoryPurchaseInvoiceID = invoiceId },
                    transaction);

                // =========================
                // DELETE HEADER
                // =========================

                int affectedRows = await connection.ExecuteAsync(@"
                DELETE FROM INV.InventoryPurchaseInvoice
                WHERE InventoryPurchaseInvoiceID =
                    @InventoryPurchaseInvoiceID",
                    new { InventoryPurchaseInvoiceID = invoiceId },
                    transaction);

                // A zero count means no header row was removed; throwing sends control to the
                // rollback, which also restores the lines deleted above.
                if (affectedRows == 0)
                    throw new Exception("فاکتور خرید حذف نشد");

                // Lines and header are committed together, so a line is never left without its
                // header, nor a header without the lines it had.
                transaction.Commit();

                // invoiceId is known to be positive here because of the check after the lookup.
                return invoiceId.Value;
            }
            catch
            {
                transaction.Rollback();
                throw;
            }
        }
        /// <summary>
        /// Removes every line of one invoice but keeps the header, and returns the invoice ID.
        /// </summary>
        public async Task<int> DeleteInventoryPurchaseInvoiceItemAsync(int invoice)
        {
            using IDbConnection connection = _connection.CreateConnection();
            if (connection.State != ConnectionState.Open)
                connection.Open();

            using IDbTransaction transaction = connection.BeginTransaction();

            try
            {
                // Copied into a nullable so that the same null-or-not-positive checks and the
                // nullable query result can share one variable.
                int? invoiceID = invoice;

                if (invoiceID == null || invoiceID <= 0)
                {
                    invoiceID = await connection.QueryFirstOrDefaultAsync<int?>(@"
                    SELECT InventoryPurchaseInvoiceID
                    FROM INV.InventoryPurchaseInvoice
                    WHERE InventoryPurchaseInvoiceID = @InventoryPurchaseInvoiceID",
                        new { InventoryPurchaseInvoiceID = invoiceID },
                        transaction);
                }

                // A positive ID from the caller goes straight past this check to the delete.
                if (invoiceID == null || invoiceID <= 0)
                    throw new Exception("فاکتور خرید یافت نشد");

                // Deleting zero lines is not an error, so an invoice that already has no lines
                // still commits and returns its ID.
                await connection.ExecuteAsync(@"
                DELETE FROM INV.InventoryPurchaseInvoiceItem
                WHERE InventoryPurchaseInvoiceRef =
                    @InventoryPurchaseInvoiceID",
                    new { InventoryPurchaseInvoiceID = invoiceID },
                    transaction);

                // The commit covers the single DELETE; the rollback in catch applies only if the
                // DELETE or the commit throws.
                transaction.Commit();

                return invoiceID.Value;
            }
            catch
            {
                transaction.Rollback();
                throw;
            }
        }
        /// <summary>
        /// Returns one page of headers, each with its lines attached, filtered by any filter the
        /// request sets. The base query keeps only invoices whose FiscalYearRef equals the highest
        /// FiscalYearId in FMK.FiscalYear, and it throws when the page is empty, so callers get an
        /// exception rather than an empty list.
        /// </summary>
        public async Task<List<DataModelsGetInventoryPurchaseInvoice>> GetInventoryPurchaseInvoiceAsync(GetInventoryPurchaseInvoiceRequest request)
        {
            using IDbConnection connection = _connection.CreateConnection();
            if (connection.State != ConnectionState.Open)
                connection.Open();

            // The LEFT OUTER JOINs add vendor, voucher and account codes and titles without
            // dropping headers that have no matching row; those extra columns come back null. The
            // trailing 1 = 1 keeps the WHERE valid before the " AND " added below.
            var sql = @"SELECT INV.InventoryPurchaseInvoice.InventoryPurchaseInvoiceID, INV.InventoryPurchaseInvoice.VendorDLRef, INV.InventoryPurchaseInvoice.Number, INV.InventoryPurchaseInvoice.InvoiceNumber, INV.InventoryPurchaseInvoice.Date, INV.InventoryPurchaseInvoice.CurrencyRef, INV.InventoryPurchaseInvoice.CurrencyRate, INV.InventoryPurchaseInvoice.TotalPrice, INV.InventoryPurchaseInvoice.TotalPriceInBaseCurrency, INV.InventoryPurchaseInvoice.TotalTax, INV.InventoryPurchaseInvoice.TotalDuty, INV.InventoryPurchaseInvoice.TotalTransportPrice, INV.InventoryPurchaseInvoice.TotalNetPrice, INV.InventoryPurchaseInvoice.TotalNetPriceInBaseCurrency, INV.InventoryPurchaseInvoice.TotalWithHoldingTaxAmount, INV.InventoryPurchaseInvoice.TotalInsuranceAmount, INV.InventoryPurchaseInvoice.FiscalYearRef, INV.InventoryPurchaseInvoice.Creator, INV.InventoryPurchaseInvoice.CreationDate, INV.InventoryPurchaseInvoice.LastModifier, INV.InventoryPurchaseInvoice.LastModificationDate, INV.InventoryPurchaseInvoice.Version, INV.InventoryPurchaseInvoice.PaymentHeaderRef, INV.InventoryPurchaseInvoice.Type, INV.InventoryPurchaseInvoice.AccountingVoucherRef, INV.InventoryPurchaseInvoice.SLAccountRef, INV.InventoryPurchaseInvoice.CostCenterRef, INV.InventoryPurchaseInvoice.AssetAcquisitionPurchaseSLRef, INV.InventoryPurchaseInvoice.Description, INV.InventoryPurchaseInvoice.Description_En, INV.InventoryPurchaseInvoice.PartyAddressRef, INV.InventoryPurchaseInvoice.PurchasingAgentPartyRef, INV.InventoryPurchaseInvoice.PurchaseOrderRef, ACC.DL.Code AS VendorDLCode, ACC.DL.Title AS VendorDLTitle, ACC.Voucher.Number AS VoucherNumber, ACC.Voucher.Description AS VoucherDescription, ACC.Account.Code AS AccountCode, ACC.Account.Title AS AccountTitle FROM INV.InventoryPurchaseInvoice LEFT OUTER JOIN ACC.Account ON INV.InventoryPurchaseInvoice.SLAccountRef = ACC.Account.AccountId LEFT OUTER JOIN ACC.Voucher ON INV.InventoryPurchaseInvoice.AccountingVoucherRef = ACC.Voucher.VoucherId LEFT OUTER JOIN ACC.DL ON INV.InventoryPurchaseInvoice.VendorDLRef = ACC.DL.DLId WHERE INV.InventoryPurchaseInvoice.FiscalYearRef = (SELECT MAX(FiscalYearId) AS Expr1 FROM FMK.FiscalYear) AND 1 = 1 ";

            // Conditions and parameters are built in step: each filter adds one SQL fragment and
            // its matching named parameter, so values are never pasted into the SQL text.
            var conditions = new List<string>();
            var parameters = new DynamicParameters();

            // =========================
            // FILTERS
            // =========================
            if (request.InventoryPurchaseInvoiceID > 0)
            {
                // Numeric filters apply only when positive; zero or a negative value means that
                // field is not filtered.
                conditions.Add(
                    "INV.InventoryPurchaseInvoice.InventoryPurchaseInvoiceID = @InventoryPurchaseInvoiceID");

                parameters.Add("InventoryPurchaseInvoiceID",
                    request.InventoryPurchaseInvoiceID);
            }

            if (request.VendorDLRef > 0)
            {
                conditions.Add(
                    "INV.InventoryPurchaseInvoice.VendorDLRef = @VendorDLRef");

                parameters.Add("VendorDLRef",
                    request.VendorDLRef);
            }

            if (request.Number > 0)
            {
                conditions.Add(
                    "INV.InventoryPurchaseInvoice.Number = @Number");

                parameters.Add("Number",
                    request.Number);
            }

            // Unlike the numeric filters, InvoiceNumber is tested only for null, so any non-null
            // value becomes an equality filter.
            if (request.InvoiceNumber != null)
            {
                conditions.Add(
                    "INV.InventoryPurchaseInvoice.InvoiceNumber = @InvoiceNumber");

                parameters.Add("InvoiceNumber",
                    request.InvoiceNumber);
            }

            if (request.Type > 0)
            {
                conditions.Add(
                    "INV.InventoryPurchaseInvoice.Type = @Type");

                parameters.Add("Type",
                    request.Type);
            }

            // With no filters the SQL keeps only the fiscal-year condition.
            if (conditions.Any())
            {
                sql += " AND " + string.Join(" AND ", conditions);
            }

            // =========================
            // SORT SAFE
            // =========================
            var allowedSort = new Dictionary<string, string>(
                StringComparer.OrdinalIgnoreCase)
            {
                ["InventoryPurchaseInvoiceID"] = "InventoryPurchaseInvoiceID",
                ["VendorDLRef"] = "VendorDLRef",
                ["Number"] = "Number",
                ["InvoiceNumber"] = "InvoiceNumber",
                ["Date"] = "Date",
                ["Type"] = "Type"
            };

            // Only names in the dictionary reach the ORDER BY text, matched without regard to
            // case; for example "date" maps to Date, while null, an empty value or any unknown
            // name falls back to InventoryPurchaseInvoiceID.
            var sortBy = allowedSort.TryGetValue(request.SortBy ?? "", out var col)
                ? col
                : "InventoryPurchaseInvoiceID";

            // The direction comes from a bool, so only ASC or DESC can appear in the SQL.
            var sortDirection = request.SortDesc ? "DESC" : "ASC";

            // =========================
            // PAGING SAFE
            // =========================
            var skip = request.Skip ?? 0;
            // Defaults when unset: skip 0, take 50.
            var take = request.Take ?? 50;

            // Clamps bad values rather than failing: Skip -5 with Take 0 becomes skip 0 and take
            // 50, so the first 50 rows are returned.
            if (skip < 0) skip = 0;
            if (take <= 0) take = 50;

            // OFFSET and FETCH need an ORDER BY, which is why sorting is always applied even when
            // the request names no column.
            sql += $@"
            ORDER BY {sortBy} {sortDirection}
            OFFSET @Skip ROWS
            FETCH NEXT @Take ROWS ONLY";

            parameters.Add("Skip", skip);
            parameters.Add("Take", take);

            // =========================
            // GET HEADERS
            // =========================
            var invoices = (await connection.QueryAsync<DataModelsGetInventoryPurchaseInvoice>(sql,parameters)).ToList();

            // The header query runs without a transaction; an empty page throws here, before the
            // line query runs.
            if (invoices.Count == 0)
                throw new Exception("فاکتور خرید یافت نشد");

            // =========================
            // GET ITEMS
            // =========================
            var invoiceIds = invoices
                .Select(x => x.InventoryPurchaseInvoiceID)
                .ToArray();

            // Dapper expands the array bound to IN @InvoiceIds into one parameter per ID, so a
            // page of 50 headers sends 50 values. Lines come back sorted by header and then
            // RowNumber, and that order is kept when they are grouped below.
            var itemsSql = @"
  SELECT 
      INV.InventoryPurchaseInvoiceItem.*,
      INV.Item.ItemID, 
      INV.Item.Code AS ItemCode, 
      INV.Item.Title AS ItemTitle 
  FROM INV.InventoryPurchaseInvoiceItem 
  LEFT OUTER JOIN INV.Item 
      ON INV.InventoryPurchaseInvoiceItem.ItemRef = INV.Item.ItemID 
  WHERE INV.InventoryPurchaseInvoiceItem.InventoryPurchaseInvoiceRef IN @InvoiceIds
  ORDER BY
      INV.InventoryPurchaseInvoiceItem.InventoryPurchaseInvoiceRef,
      INV.InventoryPurchaseInvoiceItem.RowNumber";

            // Lines are loaded only for the headers on this page, in one round trip instead of one
            // query per header.
            var items =(await connection.QueryAsync<DataModelsGetInventoryPurchaseInvoiceItem>(itemsSql,new { InvoiceIds = invoiceIds })).ToList();

            // Each header scans the whole line list, so the work grows with headers times lines; a
            // header with no lines gets an empty list, not null.
            foreach (var invoice in invoices)
            {
                invoice.InventoryPurchaseInvoiceItem =items.Where(x => x.InventoryPurchaseInvoiceRef == invoice.InventoryPurchaseInvoiceID).ToList();
            }

            // Headers keep the order set by ORDER BY, and each one now carries its lines.
            return invoices;
        }
    }
}
