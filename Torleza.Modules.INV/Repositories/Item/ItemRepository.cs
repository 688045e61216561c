/*
 * Stores and reads inventory items in the INV.Item table through Dapper. Each public method opens
 * its own connection from the injected factory and disposes it on return. InsertItemAsync works as
 * an upsert: a positive ItemID updates the existing row, and any other value takes a new key from
 * the ID generation repository and inserts a row, both inside one transaction. DeleteItemAsync
 * removes rows by ID or code inside a transaction. GetItemAsync builds a filtered, sorted and
 * paged SELECT, then, depending on words in the request's Query text, attaches stock rows,
 * latest-fiscal-year stock summaries and price note rows to each item. Failures inside each
 * method's try block come back as a plain Exception that carries the original message.
 */
using System.Data;
using Dapper;
using Torleza.Modules.INV.DataModels.Item;
using Torleza.Modules.INV.DataModels.ItemStock;
using Torleza.Modules.INV.DataModels.ItemStockSummary;
using Torleza.Modules.INV.DTOs.Item;
using Torleza.Modules.INV.Models.Item;
using Torleza.Modules.Shared;
using Torleza.Modules.Shared.Repositories;

namespace Torleza.Modules.INV.Repositories.Item
{
    /// <summary>
    /// Keeps only the two injected readonly dependencies and no per-call state, so each call works
    /// on its own connection and transaction.
    /// </summary>
    public class ItemRepository : IItemRepository
    {
        /// <summary>
        /// Produces a connection for each method call. The methods open it if needed, and their
        /// using declarations dispose it.
        /// </summary>
        private readonly IDbConnectionFactory _connection;
        /// <summary>
        /// Supplies new ItemID values for inserts. It is handed the open connection and the current
        /// transaction, so the key is requested in the same unit of work as the INSERT.
        /// </summary>
        private readonly IIdGenerationRepository _idGenerationRepository;

        public ItemRepository(IDbConnectionFactory connection, IIdGenerationRepository idGenerationRepository)
        {
            _connection = connection;
            _idGenerationRepository = idGenerationRepository;
        }

        /// <summary>
        /// Inserts or updates one item and returns its ItemID. An item.ItemID above zero means an
        /// update of an existing row. Zero or a negative value means an insert with a freshly
        /// generated key, so callers cannot choose the ID of a new row. Both paths commit before
        /// returning. Any exception inside the try rolls the transaction back and is rethrown as a
        /// new Exception whose message is a fixed prefix followed by the original message.
        /// </summary>
        public async Task<int> InsertItemAsync(Torleza.Modules.INV.Models.Item.Item item)
        {
            using var connection = _connection.CreateConnection();

            // BeginTransaction needs an open connection, so the connection is opened here unless
            // the factory already returned it open.
            if (connection.State != ConnectionState.Open)
                connection.Open();

            using var transaction = connection.BeginTransaction();

            try
            {
                // ============================
                // UPDATE
                // ============================
                if (item.ItemID > 0)
                {
                    // Checks inside the transaction that the row exists, so an unknown ID fails
                    // with its own message before any UPDATE is built. The query returns null when
                    // no row matches.
                    var exists = await connection.QueryFirstOrDefaultAsync<int?>(@"
                        SELECT ItemID
                        FROM INV.Item
                        WHERE ItemID = @ItemID",
                        new { item.ItemID },
                        transaction
                    );

                    if (exists == null)
                        throw new Exception("کالا برای ویرایش یافت نشد");

                    // setClauses and updateParams grow in step: each clause names one @parameter
                    // that is added right after it. The Version clause is the exception and needs
                    // no parameter. Null optional fields are skipped, so an update can never set
                    // those columns to NULL and leaves the stored value in place. Code, Title and
                    // Title_En are also skipped when they are whitespace, but BarCode is skipped
                    // only when null, so an empty barcode is written as given.
                    var setClauses = new List<string>();
                    var updateParams = new DynamicParameters();

                    updateParams.Add("ItemID", item.ItemID);
                    // Type, the boolean flags, TaxRate, DutyRate and the audit columns are always
                    // written, so the model must carry their intended values on every update.
                    setClauses.Add("Type = @Type");
                    updateParams.Add("Type", item.Type);

                    if (!string.IsNullOrWhiteSpace(item.Code))
                    {
                        setClauses.Add("Code = @Code");
                        updateParams.Add("Code", item.Code);
                    }

                    if (!string.IsNullOrWhiteSpace(item.Title))
                    {
                        setClauses.Add("Title = @Title");
                        updateParams.Add("Title", item.Title);
                    }

                    if (!string.IsNullOrWhiteSpace(item.Title_En))
                    {
                        setClauses.Add("Title_En = @Title_En");
                        updateParams.Add("Title_En", item.Title_En);
                    }

                    if (item.BarCode != null)
                    {
                        setClauses.Add("BarCode = @BarCode");
                        updateParams.Add("BarCode", item.BarCode);
                    }

                    if (item.UnitRef != null)
                    {
                        setClauses.Add("UnitRef = @UnitRef");
                        updateParams.Add("UnitRef", item.UnitRef);
                    }

                    if (item.SecondaryUnitRef != null)
                    {
                        setClauses.Add("SecondaryUnitRef = @SecondaryUnitRef");
                        updateParams.Add("SecondaryUnitRef", item.SecondaryUnitRef);
                    }
                    setClauses.Add("IsUnitRatioConstant = @IsUnitRatioConstant");
                    updateParams.Add("IsUnitRatioConstant", item.IsUnitRatioConstant);

                    if (item.UnitsRatio != null)
                    {
                        setClauses.Add("UnitsRatio = @UnitsRatio");
                        updateParams.Add("UnitsRatio", item.UnitsRatio);
                    }

                    if (item.MinimumAmount != null)
                    {
                        setClauses.Add("MinimumAmount = @MinimumAmount");
                        updateParams.Add("MinimumAmount", item.MinimumAmount);
                    }

                    if (item.MaximumAmount != null)
                    {
                        setClauses.Add("MaximumAmount = @MaximumAmount");
                        updateParams.Add("MaximumAmount", item.MaximumAmount);
                    }

                    setClauses.Add("CanHaveTracing = @CanHaveTracing");
                    updateParams.Add("CanHaveTracing", item.CanHaveTracing);

                    if (item.TracingCategoryRef != null)
                    {
                        setClauses.Add("TracingCategoryRef = @TracingCategoryRef");
                        updateParams.Add("TracingCategoryRef", item.TracingCategoryRef);
                    }

                    setClauses.Add("IsPricingBasedOnTracing = @IsPricingBasedOnTracing");
                    updateParams.Add("IsPricingBasedOnTracing", item.IsPricingBasedOnTracing);

                    setClauses.Add("TaxExempt = @TaxExempt");
                    updateParams.Add("TaxExempt", item.TaxExempt);

                    setClauses.Add("TaxExemptPurchase = @TaxExemptPurchase");
                    updateParams.Add("TaxExemptPurchase", item.TaxExemptPurchase);

                    setClauses.Add("Sellable = @Sellable");
                    updateParams.Add("Sellable", item.Sellable);

                    if (item.DefaultStockRef != null)
                    {
                        setClauses.Add("DefaultStockRef = @DefaultStockRef");
                        updateParams.Add("DefaultStockRef", item.DefaultStockRef);
                    }

                    if (item.PurchaseGroupRef != null)
                    {
                        setClauses.Add("PurchaseGroupRef = @PurchaseGroupRef");
                        updateParams.Add("PurchaseGroupRef", item.PurchaseGroupRef);
                    }

                    if (item.SaleGroupRef != null)
                    {
                        setClauses.Add("SaleGroupRef = @SaleGroupRef");
                        updateParams.Add("SaleGroupRef", item.SaleGroupRef);
                    }

                    if (item.CompoundBarcodeRef != null)
                    {
                        setClauses.Add("CompoundBarcodeRef = @CompoundBarcodeRef");
                        updateParams.Add("CompoundBarcodeRef", item.CompoundBarcodeRef);
                    }

                    setClauses.Add("IsActive = @IsActive");
                    updateParams.Add("IsActive", item.IsActive);

                    setClauses.Add("TaxRate = @TaxRate");
                    updateParams.Add("TaxRate", item.TaxRate);

                    setClauses.Add("DutyRate = @DutyRate");
                    updateParams.Add("DutyRate", item.DutyRate);

                    setClauses.Add("SerialTracking = @SerialTracking");
                    updateParams.Add("SerialTracking", item.SerialTracking);

                    setClauses.Add("LastModifier = @LastModifier");
                    // The modifier is the constant 1, not a value taken from the model.
                    updateParams.Add("LastModifier", 1);

                    setClauses.Add("LastModificationDate = @LastModificationDate");
                    updateParams.Add("LastModificationDate", DateTime.Now);

                    // ISNULL treats a missing version as 0. A row with NULL Version becomes 1, and
                    // a row at 4 becomes 5. The increment is done in SQL, so no parameter is
                    // added.
                    setClauses.Add("Version = ISNULL(Version, 0) + 1");

                    if (setClauses.Count == 3)
                    {
                        transaction.Rollback();
                        return 0;
                    }

                    // Only clause text built from literals in this method enters the SQL, and
                    // every value is bound as a parameter. The UPDATE never touches
                    // ItemCategoryRef, AccountSLRef, CodingGroupRef, Weight, Volume, IranCode or
                    // ConsumerFee; only the insert branch writes them.
                    var updateSql = @"
            UPDATE INV.Item
            SET
                " + string.Join(",\n                ", setClauses) + @"
            WHERE ItemID = @ItemID";

                    var updated = await connection.ExecuteAsync(
                        updateSql,
                        updateParams,
                        transaction
                    );

                    // A zero row count after the existence check means the row disappeared in
                    // between, so the update is rolled back by the catch below.
                    if (updated <= 0)
                    {
                        throw new Exception("کالا ویرایش نشد");
                    }

                    transaction.Commit();
                    return item.ItemID;
                }

                // ============================
                // INSERT
                // ============================

                int itemId = await _idGenerationRepository.GetNextIdAsync(
                    "INV.Item",
                    connection,
                    transaction
                );
                // A single timestamp is reused, so a new row starts with CreationDate equal to
                // LastModificationDate.
                var now = DateTime.Now;

                // columns and values are parallel lists: the n-th column name pairs with the n-th
                // @placeholder, and each placeholder gets its value in insertParams. Adding to one
                // list without the other misaligns the INSERT.
                var columns = new List<string>
        {
            "ItemID"
        };

                var values = new List<string>
        {
            "@ItemID"
        };

                var insertParams = new DynamicParameters();
                // The key is the generated itemId, never item.ItemID, which is zero or negative on
                // this path.
                insertParams.Add("ItemID", itemId);

                columns.Add("Type");
                values.Add("@Type");
                insertParams.Add("Type", item.Type);

                // Optional columns are left out of the statement entirely when null or blank, so
                // the column's database default, or NULL, applies to them.
                if (!string.IsNullOrWhiteSpace(item.Code))
                {
                    columns.Add("Code");
                    values.Add("@Code");
                    insertParams.Add("Code", item.Code);
                }

                if (!string.IsNullOrWhiteSpace(item.Title))
                {
                    columns.Add("Title");
                    values.Add("@Title");
                    insertParams.Add("Title", item.Title);
                }

                if (!string.IsNullOrWhiteSpace(item.Title_En))
                {
                    columns.Add("Title_En");
                    values.Add("@Title_En");
                    insertParams.Add("Title_En", item.Title_En);
                }

                // Unlike the update branch, BarCode here is skipped when it is whitespace as well
                // as when it is null.
                if (!string.IsNullOrWhiteSpace(item.BarCode))
                {
                    columns.Add("BarCode");
                    values.Add("@BarCode");
                    insertParams.Add("BarCode", item.BarCode);
                }

                if (item.UnitRef != null)
                {
                    columns.Add("UnitRef");
                    values.Add("@UnitRef");
                    insertParams.Add("UnitRef", item.UnitRef);
                }

                if (item.SecondaryUnitRef != null)
                {
                    columns.Add("SecondaryUnitRef");
                    values.Add("@SecondaryUnitRef");
                    insertParams.Add("SecondaryUnitRef", item.SecondaryUnitRef);
                }

                columns.Add("IsUnitRatioConstant");
                values.Add("@IsUnitRatioConstant");
                insertParams.Add("IsUnitRatioConstant", item.IsUnitRatioConstant);

                if (item.UnitsRatio != null)
                {
                    columns.Add("UnitsRatio");
                    values.Add("@UnitsRatio");
                    insertParams.Add("UnitsRatio", item.UnitsRatio);
                }

                if (item.MinimumAmount != null)
                {
                    columns.Add("MinimumAmount");
                    values.Add("@MinimumAmount");
                    insertParams.Add("MinimumAmount", item.MinimumAmount);
                }

                if (item.MaximumAmount != null)
                {
                    columns.Add("MaximumAmount");
                    values.Add("@MaximumAmount");
                    insertParams.Add("MaximumAmount", item.MaximumAmount);
                }

                columns.Add("CanHaveTracing");
                values.Add("@CanHaveTracing");
                insertParams.Add("CanHaveTracing", item.CanHaveTracing);

                if (item.TracingCategoryRef != null)
                {
                    columns.Add("TracingCategoryRef");
                    values.Add("@TracingCategoryRef");
                    insertParams.Add("TracingCategoryRef", item.TracingCategoryRef);
                }

                columns.Add("IsPricingBasedOnTracing");
                values.Add("@IsPricingBasedOnTracing");
                insertParams.Add("IsPricingBasedOnTracing", item.IsPricingBasedOnTracing);

                columns.Add("TaxExempt");
                values.Add("@TaxExempt");
                insertParams.Add("TaxExempt", item.TaxExempt);

                columns.Add("TaxExemptPurchase");
                values.Add("@TaxExemptPurchase");
                insertParams.Add("TaxExemptPurchase", item.TaxExemptPurchase);

                columns.Add("Sellable");
                values.Add("@Sellable");
                insertParams.Add("Sellable", item.Sellable);

                columns.Add("IsActive");
                values.Add("@IsActive");
                insertParams.Add("IsActive", item.IsActive);

                if (item.DefaultStockRef != null)
                {
                    columns.Add("DefaultStockRef");
                    values.Add("@DefaultStockRef");
                    insertParams.Add("DefaultStockRef", item.DefaultStockRef);
                }

                if (item.PurchaseGroupRef != null)
                {
                    columns.Add("PurchaseGroupRef");
                    values.Add("@PurchaseGroupRef");
                    insertParams.Add("PurchaseGroupRef", item.PurchaseGroupRef);
                }

                if (item.SaleGroupRef != null)
                {
                    columns.Add("SaleGroupRef");
                    values.Add("@SaleGroupRef");
                    insertParams.Add("SaleGroupRef", item.SaleGroupRef);
                }



                if (item.CompoundBarcodeRef != null)
                {
                    columns.Add("CompoundBarcodeRef");
                    values.Add("@CompoundBarcodeRef");
                    insertParams.Add("CompoundBarcodeRef", item.CompoundBarcodeRef);
                }

                if (item.ItemCategoryRef != null)
                {
                    columns.Add("ItemCategoryRef");
                    values.Add("@ItemCategoryRef");
                    insertParams.Add("ItemCategoryRef", item.ItemCategoryRef);
                }

                if (item.AccountSLRef != null)
                {
                    columns.Add("AccountSLRef");
                    values.Add("@AccountSLRef");
                    insertParams.Add("AccountSLRef", item.AccountSLRef);
                }



                columns.Add("TaxRate");
                values.Add("@TaxRate");
                insertParams.Add("TaxRate", item.TaxRate);

                columns.Add("DutyRate");
                values.Add("@DutyRate");
                insertParams.Add("DutyRate", item.DutyRate);

                if (item.CodingGroupRef != null)
                {
                    columns.Add("CodingGroupRef");
                    values.Add("@CodingGroupRef");
                    insertParams.Add("CodingGroupRef", item.CodingGroupRef);
                }

                columns.Add("SerialTracking");
                values.Add("@SerialTracking");
                insertParams.Add("SerialTracking", item.SerialTracking);

                if (item.Weight != null)
                {
                    columns.Add("Weight");
                    values.Add("@Weight");
                    insertParams.Add("Weight", item.Weight);
                }

                if (item.Volume != null)
                {
                    columns.Add("Volume");
                    values.Add("@Volume");
                    insertParams.Add("Volume", item.Volume);
                }

                if (!string.IsNullOrWhiteSpace(item.IranCode))
                {
                    columns.Add("IranCode");
                    values.Add("@IranCode");
                    insertParams.Add("IranCode", item.IranCode);
                }

                if (item.ConsumerFee != null)
                {
                    columns.Add("ConsumerFee");
                    values.Add("@ConsumerFee");
                    insertParams.Add("ConsumerFee", item.ConsumerFee);
                }

                // Creator and LastModifier are the constant 1. Version starts at 1, and each
                // update branch call then increments it.
                columns.Add("Creator");
                values.Add("@Creator");
                insertParams.Add("Creator", 1);

                columns.Add("CreationDate");
                values.Add("@CreationDate");
                insertParams.Add("CreationDate", now);

                columns.Add("LastModifier");
                values.Add("@LastModifier");
                insertParams.Add("LastModifier", 1);

                columns.Add("LastModificationDate");
                values.Add("@LastModificationDate");
                insertParams.Add("LastModificationDate", now);

                columns.Add("Version");
                values.Add("@Version");
                insertParams.Add("Version", 1);

                // The column and placeholder lists come only from literals in this method, so the
                // interpolation adds no caller text to the SQL; values bind through insertParams.
                var insertSql = $@"
    INSERT INTO INV.Item
    (
        {string.Join(", ", columns)}
    )
    VALUES
    (
        {string.Join(", ", values)}
    )";

                // A failing INSERT, such as a key or constraint violation, raises an exception
                // that the catch turns into a rollback.
                await connection.ExecuteAsync(
                    insertSql,
                    insertParams,
                    transaction
                );

                transaction.Commit();
                return itemId;
            }
            catch (Exception ex)
            {
                // The rollback also covers the not-found and not-updated exceptions thrown above.
                // Only the message is carried into the new exception, not the original exception
                // object, its type or its stack trace.
                transaction.Rollback();
                throw new Exception("خطایی در ثبت کالا رخ داده است : " + ex.Message);
            }
        }

        /// <summary>
        /// Deletes every row whose ItemID equals item.ItemID or whose Code equals item.Code, and
        /// returns how many rows were removed. One call can therefore remove two different rows
        /// when the ID of one and the code of another are given. A null Code matches no row under
        /// standard SQL null comparison, so only the ID decides. Zero deleted rows counts as a
        /// failure: it is caught, the transaction is rolled back, and a new Exception with a
        /// prefixed message is thrown.
        /// </summary>
        public async Task<int> DeleteItemAsync(Torleza.Modules.INV.DataModels.Item.DataModelsDeleteItem item)
        {
            using var connection = _connection.CreateConnection();

            if (connection.State != ConnectionState.Open)
                connection.Open();

            using var transaction = connection.BeginTransaction();

            try
            {
                int deleted = await connection.ExecuteAsync(
                    @"DELETE FROM INV.Item WHERE ItemID = @ItemID OR Code = @Code",
                    new { item.ItemID, item.Code },
                    transaction
                );

                // Throwing instead of returning 0 means callers never receive a zero count; the
                // catch below wraps this exception like any other.
                if (deleted == 0)
                    throw new Exception("کالای مورد نظر یافت نشد");

                transaction.Commit();
                return deleted;
            }
            catch (Exception ex)
            {
                transaction.Rollback();
                throw new Exception("خطایی در حذف کالا رخ داده است : " + ex.Message);
            }
        }

        /// <summary>
        /// Returns one page of items that match the request's filters, sorted by a whitelisted
        /// column and optionally enriched with stock or price data. It never returns an empty list:
        /// no match throws, and the catch rethrows as a new Exception with the same message. None
        /// of these queries uses a transaction.
        /// </summary>
        public async Task<List<DataModelsGetItem>> GetItemAsync(GetItemRequest request)
        {
            using var connection = _connection.CreateConnection();

            if (connection.State != ConnectionState.Open)
                connection.Open();

            try
            {
                // WHERE 1 = 1 lets every filter be appended with AND without tracking which one
                // comes first.
                string baseQuery = "SELECT * FROM INV.Item WHERE 1 = 1";
                List<string> where = new();
                DynamicParameters parameters = new();

                // ============================
                // Filters
                // ============================

                if (request.ItemID != null && request.ItemID > 0)
                {
                    where.Add("ItemID = @ItemID");
                    // Numeric filters apply only when the value is present and positive, so 0 or a
                    // negative value means no filter rather than a match on 0.
                    parameters.Add("ItemID", request.ItemID);
                }

                if (request.Type != null && request.Type > 0)
                {
                    where.Add("Type = @Type");
                    parameters.Add("Type", request.Type);
                }

                // Text filters ignore null, empty, a single space and the word string in three
                // casings; any other value is used, including longer whitespace. The value is
                // wrapped in % for a contains match, so Code "AB" becomes "%AB%" and matches
                // "XAB1". A %, _ or [ typed by the caller still acts as a LIKE wildcard.
                if (request.Code is not null and not ""
                    and not " " and not "string"
                    and not "String" and not "STRING")
                {
                    where.Add("Code LIKE @Code");
                    parameters.Add("Code", "%" + request.Code + "%");
                }

                if (request.Title is not null and not ""
                    and not " " and not "string"
                    and not "String" and not "STRING")
                {
                    where.Add("Title LIKE @Title");
                    parameters.Add("Title", "%" + request.Title + "%");
                }

                if (request.BarCode is not null and not ""
                    and not " " and not "string"
                    and not "String" and not "STRING")
                {
                    where.Add("BarCode LIKE @BarCode");
                    parameters.Add("BarCode", "%" + request.BarCode + "%");
                }

                if (request.UnitRef != null && request.UnitRef > 0)
                {
                    where.Add("UnitRef = @UnitRef");
                    parameters.Add("UnitRef", request.UnitRef);
                }

                // Sellable and IsActive are nullable: null skips the filter, while false selects
                // the rows stored as false.
                if (request.Sellable != null)
                {
                    where.Add("Sellable = @Sellable");
                    parameters.Add("Sellable", request.Sellable);
                }

                // StockRef filters on the DefaultStockRef column. The same StockRef later chooses
                // the stock summary query.
                if (request.StockRef != null && request.StockRef > 0)
                {
                    where.Add("DefaultStockRef = @DefaultStockRef");
                    parameters.Add("DefaultStockRef", request.StockRef);
                }

                if (request.PurchaseGroupRef != null && request.PurchaseGroupRef > 0)
                {
                    where.Add("PurchaseGroupRef = @PurchaseGroupRef");
                    parameters.Add("PurchaseGroupRef", request.PurchaseGroupRef);
                }

                if (request.SaleGroupRef != null && request.SaleGroupRef > 0)
                {
                    where.Add("SaleGroupRef = @SaleGroupRef");
                    parameters.Add("SaleGroupRef", request.SaleGroupRef);
                }

                if (request.IsActive != null)
                {
                    where.Add("IsActive = @IsActive");
                    parameters.Add("IsActive", request.IsActive);
                }

                if (where.Any())
                {
                    baseQuery += " AND " + string.Join(" AND ", where);
                }

                // ============================
                // Sorting
                // ============================

                var allowedSortColumns = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
                {
                    ["ItemID"] = "ItemID",
                    ["Type"] = "Type",
                    ["Code"] = "Code",
                    ["Title"] = "Title",
                    ["BarCode"] = "BarCode",
                    ["UnitRef"] = "UnitRef",
                    ["SecondaryUnitRef"] = "SecondaryUnitRef",
                    ["SaleUnitRef"] = "SaleUnitRef",
                    ["Sellable"] = "Sellable",
                    ["DefaultStockRef"] = "DefaultStockRef",
                    ["PurchaseGroupRef"] = "PurchaseGroupRef",
                    ["SaleGroupRef"] = "SaleGroupRef",
                    ["IsActive"] = "IsActive"
                };

                // The sort key is looked up case-insensitively in the whitelist, and only the
                // dictionary's value is interpolated into ORDER BY, so request text never reaches
                // the SQL. For example, "title" maps to Title, while a null, empty or unknown
                // SortBy falls back to ItemID.
                string sortColumn = allowedSortColumns.TryGetValue(
                    request.SortBy ?? "",
                    out var col)
                    ? col
                    : "ItemID";

                // SortDesc is a plain bool, so leaving it unset gives ascending order.
                string sortDirection = request.SortDesc ? "DESC" : "ASC";

                // ============================
                // Pagination
                // ============================

                long skip = request.Skip ?? 0;
                // Skip defaults to 0, and negatives are raised to 0. Take defaults to 50, and zero
                // or negatives are reset to 50. So Skip -5 with Take 0 becomes OFFSET 0, FETCH
                // NEXT 50. No upper limit is applied to Take.
                long take = request.Take ?? 50;

                if (skip < 0)
                    skip = 0;

                if (take <= 0)
                    take = 50;

                // OFFSET/FETCH needs an ORDER BY in SQL Server, which is why a sort column is
                // always present.
                baseQuery += $@"
                    ORDER BY {sortColumn} {sortDirection}
                    OFFSET @Skip ROWS
                    FETCH NEXT @Take ROWS ONLY";

                parameters.Add("Skip", skip);
                parameters.Add("Take", take);

                // ============================
                // Execute
                // ============================

                var result = await connection.QueryAsync<DataModelsGetItem>(
                    baseQuery,
                    parameters
                );

                // Runs when Query contains "Stock" anywhere, ignoring case, so a value like
                // "PriceStock" triggers both enrichment blocks; an empty page skips it. Dapper
                // buffers query results by default, so listItem holds the same objects as result,
                // and the properties set below show up in the returned list.
                if ((request.Query?.Contains("Stock", StringComparison.OrdinalIgnoreCase) ?? false) && result.Any())
                {
                    var listItem = result.ToList();
                    // The page's IDs are collected once, so stock rows and summaries each take a
                    // single query, with Dapper expanding the array into an IN list.
                    var itemIds = listItem.Select(x => x.ItemID).Distinct().ToArray();
                    var itemStocks = (await connection.QueryAsync<DataModelsGetItemStock>(@"
        SELECT *
        FROM INV.ItemStock
        WHERE ItemRef IN @ItemIds", new { ItemIds = itemIds })).ToList();

                    var sqlSummary = "";

                    // The check is false when StockRef is null, which selects the all-stores
                    // query.
                    if (request.StockRef > 0) //در صورت فیلتر در استور روش زیر را برای جمع موجودی ها استفاده کن
                    {
                        // Summaries come only from the fiscal year with the highest FiscalYearId,
                        // limited to the requested store.
                        sqlSummary = @"
        SELECT *
        FROM INV.ItemStockSummary
        WHERE FiscalYearRef = (SELECT MAX(FiscalYearId) FROM [FMK].[FiscalYear]) AND StockRef = @StockRef AND ItemRef IN @ItemIds";
                    }
                    else // در صورتی که تمام استور ها جمع زده شود
                    {
                        sqlSummary = @"
        SELECT *
        FROM INV.ItemStockSummary
        WHERE FiscalYearRef = (SELECT MAX(FiscalYearId) FROM [FMK].[FiscalYear]) AND ItemRef IN @ItemIds";
                    }
                    // StockRef is passed in both cases; the all-stores SQL simply doesn't
                    // reference it.
                    var itemStocksSummary = (await connection.QueryAsync<DataModelsGetItemStockSummary>(sqlSummary,
                        new
                        {
                            ItemIds = itemIds,
                            request.StockRef
                        })).ToList();

                    // Grouping by ItemRef gives one lookup per item. Items without rows get an
                    // empty list below, never null.
                    var itemStockMap = itemStocks
                        .GroupBy(x => x.ItemRef)
                        .ToDictionary(x => x.Key, x => x.ToList());

                    var itemStockSummaryMap = itemStocksSummary.GroupBy(x => x.ItemRef).ToDictionary(x => x.Key, x => x.ToList());

                    foreach (var item in listItem)
                    {
                        item.ItemStock = itemStockMap.TryGetValue(item.ItemID, out var stocks)
                            ? stocks
                            : new List<DataModelsGetItemStock>();

                        item.ItemStockSummary = itemStockSummaryMap.TryGetValue(item.ItemID, out var stocksummary)
                            ? stocksummary
                            : new List<DataModelsGetItemStockSummary>();

                        // SumQuantity adds every summary row whatever its store or unit. Quantity
                        // adds only the rows for the item's DefaultStockRef and UnitRef, and null
                        // quantities count as 0. Example: rows (store 1, unit 1, 5), (store 2,
                        // unit 1, 3) and (store 1, unit 2, null) for an item with DefaultStockRef
                        // 1 and UnitRef 1 give SumQuantity 8 and Quantity 5.
                        item.SumQuantity = item.ItemStockSummary
                        .Sum(x => x.Quantity ?? 0);
                        item.Quantity = item.ItemStockSummary.Where(c => c.StockRef == item.DefaultStockRef
                            && c.UnitRef == item.UnitRef).Sum(x => x.Quantity ?? 0);
                    }
                }
                // Checked independently of the Stock block. It runs one query per item on the
                // page, so a page of 50 items costs 50 extra round trips.
                if ((request.Query?.Contains("Price", StringComparison.OrdinalIgnoreCase) ?? false) && result.Any())
                {
                    foreach (var item in result)
                    {
                        // Without SaleTypeRef, all price note rows for the item are loaded; with
                        // it, only that sale type's rows are loaded.
                        if (request.SaleTypeRef == null)
                        {
                            var sqlPrice = "SELECT * FROM [SLS].[PriceNoteItem] WHERE [ItemRef] = @ItemRef ";
                            var PriceNoteByItems = await connection.QueryAsync<DataModelsPriceNoteItem>(sqlPrice, new
                            {
                                ItemRef = item.ItemID,
                            });
                            item.PriceNoteItem = PriceNoteByItems.ToList();
                            // Fee is the first row's Fee, or 0 when there is no row. The query has
                            // no ORDER BY, so the first row is whatever the database returns
                            // first. MaxFee is set only when that fee is positive, and is then the
                            // highest Fee of all loaded rows: fees 12 then 20 give Fee 12 and
                            // MaxFee 20.
                            item.Fee = PriceNoteByItems.FirstOrDefault()
                           ?.Fee ?? 0;

                            if (item.Fee > 0)
                                item.MaxFee = item.PriceNoteItem
                                    .Max(c => c.Fee);
                        }
                        else
                        {
                            var sqlPrice = "SELECT * FROM [SLS].[PriceNoteItem] WHERE [ItemRef] = @ItemRef AND [SaleTypeRef] = @SaleTypeRef";
                            var PriceNoteByItems = await connection.QueryAsync<DataModelsPriceNoteItem>(sqlPrice, new
                            {
                                ItemRef = item.ItemID,
                                request.SaleTypeRef
                            });
                            item.PriceNoteItem = PriceNoteByItems.ToList();
                            item.Fee = PriceNoteByItems.FirstOrDefault()
                           ?.Fee ?? 0;

                            if (item.Fee > 0)
                                item.MaxFee = item.PriceNoteItem
                                    .Max(c => c.Fee);
                        }
                    }

                }

                // An empty page throws instead of returning an empty list; this includes a Skip
                // past the last row.
                var resultList = result.ToList();
                if (resultList.Count == 0)
                {
                    throw new Exception("کالایی یافت نشد");
                }
                return resultList;
            }
            catch (Exception ex)
            {
                // Only the message survives; the original exception type and stack trace are
                // replaced.
                throw new Exception(ex.Message);
            }
        }
    }
}
