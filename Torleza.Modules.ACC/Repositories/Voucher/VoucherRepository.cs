/*
 * Stores and reads accounting vouchers and their line items in ACC.Voucher and ACC.VoucherItem
 * through Dapper. Each public method creates its own connection from the factory and runs all its
 * statements in one transaction. It commits on success, and on any exception it rolls back and
 * rethrows. Insert and update get new row identifiers from the ID-generation repository, and
 * insert also gets voucher numbers from it when none are supplied; these calls receive the same
 * connection and transaction. Update replaces a voucher's items as a whole, and the read method
 * loads one page of vouchers first, then attaches the items of just that page with a second query.
 */
using Dapper;
using Torleza.Modules.ACC.Models.Voucher;
using Torleza.Modules.ACC.DataModels.Voucher;
using Torleza.Modules.ACC.DTOs.Voucher;
using Torleza.Modules.Shared;
using Torleza.Modules.Shared.Repositories;

namespace Torleza.Modules.ACC.Repositories.Voucher;

/// <summary>
/// Holds no per-call state in fields; each method builds, uses and disposes its own connection and
/// transaction.
/// </summary>
public class VoucherRepository : IVoucherRepository
{
    /// <summary>
    /// Source of a fresh connection for every method; each method opens it itself when it comes
    /// back closed.
    /// </summary>
    private readonly IDbConnectionFactory _dbConnectionFactory;

    /// <summary>
    /// Supplies new primary keys and voucher numbers, and always receives the caller's current
    /// connection and transaction.
    /// </summary>
    private readonly IIdGenerationRepository _idGenerationRepository;

    public VoucherRepository(
        IDbConnectionFactory dbConnectionFactory,
        IIdGenerationRepository idGenerationRepository)
    {
        _dbConnectionFactory = dbConnectionFactory;
        _idGenerationRepository = idGenerationRepository;
    }

    #region InsertVoucher

    /// <summary>
    /// Inserts the header and then one row per item, and returns the generated VoucherId. Number
    /// and ReferenceNumber values of zero or less on the caller's voucher object are overwritten in
    /// place with generated ones.
    /// </summary>
    public async Task<int> InsertVoucherAsync(
    Models.Voucher.Voucher voucher,
    List<VoucherItem> items)
    {
        // The using declarations dispose the transaction before the connection, because the
        // transaction is declared later.
        using var connection = _dbConnectionFactory.CreateConnection();

        // BeginTransaction needs an open connection, so a closed one from the factory is opened
        // synchronously here.
        if (connection.State != System.Data.ConnectionState.Open)
            connection.Open();

        using var transaction = connection.BeginTransaction();

        try
        {
            // The id is taken before the insert so that every item row below can use it as its
            // VoucherRef.
            var voucherId = await _idGenerationRepository.GetNextIdAsync(
                "ACC.Voucher",
                connection,
                transaction);

            // A value of zero or less means "not supplied": Number 0 gets a generated number,
            // while Number 125 is kept as given.
            if (voucher.Number <= 0)
            {
                voucher.Number = await _idGenerationRepository.GenerateNumberNoEntityAsync(
                    connection,
                    transaction,
                    "ACC.Voucher");
            }

            // This is a separate generator call, so ReferenceNumber gets its own generated value
            // rather than a copy of Number.
            if (voucher.ReferenceNumber <= 0)
            {
                voucher.ReferenceNumber = await _idGenerationRepository.GenerateNumberNoEntityAsync(
                    connection,
                    transaction,
                    "ACC.Voucher");
            }

            // One timestamp is reused, so CreationDate and LastModificationDate are equal on a new
            // row.
            var now = DateTime.Now;

            // The stored FiscalYearRef comes from the subquery, which picks the highest
            // FiscalYearId, so the FiscalYearRef = 0 in the parameter object is not what lands in
            // the column.
            var sql = @"
INSERT INTO ACC.Voucher
(
    VoucherId,
    Number,
    Date,
    ReferenceNumber,
    SecondaryNumber,
    State,
    Type,
    FiscalYearRef,
    Description,
    Description_En,
    Version,
    Creator,
    CreationDate,
    LastModifier,
    LastModificationDate,
    DailyNumber,
    IssuerSystem,
    IsMerged,
    MergedIssuerSystem
)
VALUES
(
    @VoucherId,
    @Number,
    @Date,
    @ReferenceNumber,
    @SecondaryNumber,
    @State,
    @Type,
    (SELECT MAX(FiscalYearId) FROM FMK.FiscalYear),
    @Description,
    @Description_En,
    @Version,
    @Creator,
    @CreationDate,
    @LastModifier,
    @LastModificationDate,
    @DailyNumber,
    @IssuerSystem,
    @IsMerged,
    @MergedIssuerSystem
)";

            // Only the needed values are copied into a new object. Version, Creator and
            // LastModifier are fixed at 1, and Description_En receives the same text as
            // Description.
            await connection.ExecuteAsync(
                sql,
                new DynamicParameters(new Models.Voucher.Voucher
                {
                    VoucherId = voucherId,
                    Number = voucher.Number,
                    Date = voucher.Date,
                    ReferenceNumber = voucher.ReferenceNumber,
                    SecondaryNumber = voucher.SecondaryNumber,
                    State = voucher.State,
                    Type = voucher.Type,
                    Description = voucher.Description,
                    Description_En = voucher.Description,
                    Version = 1,
                    Creator = 1,
                    CreationDate = now,
                    LastModifier = 1,
                    LastModificationDate = now,
                    DailyNumber = voucher.DailyNumber,
                    IssuerSystem = voucher.IssuerSystem,
                    IsMerged = voucher.IsMerged,
                    MergedIssuerSystem = voucher.MergedIssuerSystem,
                    FiscalYearRef = 0
                }),
                transaction);

            // A null or empty list inserts the header alone.
            if (items != null && items.Count > 0)
            {
                foreach (var item in items)
                {
                    // One id request per item, so a voucher with five items makes five generator
                    // calls.
                    var voucherItemId = await _idGenerationRepository.GetNextIdAsync(
                        "ACC.VoucherItem",
                        connection,
                        transaction);

                    var itemSql = @"
INSERT INTO ACC.VoucherItem
(
    VoucherItemId,
    VoucherRef,
    RowNumber,
    AccountSLRef,
    DLRef,
    Debit,
    Credit,
    CurrencyRef,
    CurrencyRate,
    CurrencyDebit,
    CurrencyCredit,
    TrackingNumber,
    TrackingDate,
    IssuerEntityName,
    IssuerEntityRef,
    Description,
    Description_En,
    Version
)
VALUES
(
    @VoucherItemId,
    @VoucherRef,
    @RowNumber,
    @AccountSLRef,
    @DLRef,
    @Debit,
    @Credit,
    @CurrencyRef,
    @CurrencyRate,
    @CurrencyDebit,
    @CurrencyCredit,
    @TrackingNumber,
    @TrackingDate,
    @IssuerEntityName,
    @IssuerEntityRef,
    @Description,
    @Description_En,
    @Version
)";

                    // VoucherRef is always the newly generated voucherId, whatever VoucherRef the
                    // incoming item carries; Description_En again copies Description.
                    await connection.ExecuteAsync(
                        itemSql,
                        new DynamicParameters(new VoucherItem
                        {
                            VoucherItemId = voucherItemId,
                            VoucherRef = voucherId,
                            RowNumber = item.RowNumber,
                            AccountSLRef = item.AccountSLRef,
                            DLRef = item.DLRef,
                            Debit = item.Debit,
                            Credit = item.Credit,
                            CurrencyRef = item.CurrencyRef,
                            CurrencyRate = item.CurrencyRate,
                            CurrencyDebit = item.CurrencyDebit,
                            CurrencyCredit = item.CurrencyCredit,
                            TrackingNumber = item.TrackingNumber,
                            TrackingDate = item.TrackingDate,
                            IssuerEntityName = item.IssuerEntityName,
                            IssuerEntityRef = item.IssuerEntityRef,
                            Description = item.Description,
                            Version = 1,
                            Description_En = item.Description
                        }),
                        transaction);
                }
            }

            // Commit runs only after the header and every item succeed, so a failure on any item
            // leaves none of this call's rows committed.
            transaction.Commit();
            return voucherId;
        }
        catch
        {
            // Rollback, then a bare throw, which keeps the original exception and its stack trace
            // for the caller.
            transaction.Rollback();
            throw;
        }
    }

    #endregion

    #region UpdateVoucher

    /// <summary>
    /// Overwrites the header found by VoucherId, replaces all its items, and returns the VoucherId
    /// that was passed in.
    /// </summary>
    public async Task<int> UpdateVoucherAsync(
    Models.Voucher.Voucher voucher,
    List<VoucherItem> items)
    {
        using var connection = _dbConnectionFactory.CreateConnection();

        if (connection.State != System.Data.ConnectionState.Open)
            connection.Open();

        using var transaction = connection.BeginTransaction();

        try
        {
            // Version is raised from the stored value, with ISNULL treating null as 0: a stored 3
            // becomes 4, and a null becomes 1. The Version property in the parameters does not set
            // it.
            var sql = @"
UPDATE ACC.Voucher
SET
    Number = @Number,
    Date = @Date,
    ReferenceNumber = @ReferenceNumber,
    SecondaryNumber = @SecondaryNumber,
    State = @State,
    Type = @Type,
    FiscalYearRef = @FiscalYearRef,
    Description = @Description,
    Description_En = @Description_En,
    LastModifier = @LastModifier,
    LastModificationDate = @LastModificationDate,
    Version = ISNULL(Version, 0) + 1,
    DailyNumber = @DailyNumber,
    IssuerSystem = @IssuerSystem,
    IsMerged = @IsMerged,
    MergedIssuerSystem = @MergedIssuerSystem
WHERE VoucherId = @VoucherId";

            // Date.Date drops the time part, so a value at 14:30 is stored as midnight of the same
            // day. The UPDATE statement sets neither Creator nor CreationDate, even though the
            // object carries them.
            var affectedRows = await connection.ExecuteAsync(
                sql,
                new DynamicParameters(new Models.Voucher.Voucher
                {
                    VoucherId = voucher.VoucherId,
                    Number = voucher.Number,
                    Date = voucher.Date.Date,
                    ReferenceNumber = voucher.ReferenceNumber,
                    SecondaryNumber = voucher.SecondaryNumber,
                    State = voucher.State,
                    Type = voucher.Type,
                    FiscalYearRef = voucher.FiscalYearRef,
                    Description = voucher.Description,
                    Description_En = voucher.Description,
                    DailyNumber = voucher.DailyNumber,
                    IssuerSystem = voucher.IssuerSystem,
                    IsMerged = voucher.IsMerged,
                    MergedIssuerSystem = voucher.MergedIssuerSystem,
                    LastModifier = voucher.LastModifier,
                    LastModificationDate = DateTime.Now,
                    Creator = voucher.Creator,
                    CreationDate = DateTime.Now,
                    Version = 1
                }),
                transaction);

            // Zero affected rows means no voucher has this id; throwing here rolls back before any
            // item is touched.
            if (affectedRows == 0)
                throw new Exception("سند مورد نظر یافت نشد.");

            // All existing items are deleted first and then re-inserted from the list. Each update
            // therefore gives the items new VoucherItemIds, and ids from an earlier save do not
            // survive.
            await connection.ExecuteAsync(
                @"
DELETE FROM ACC.VoucherItem
WHERE VoucherRef = @VoucherRef",
                new
                {
                    VoucherRef = voucher.VoucherId
                },
                transaction);

            // A null or empty list leaves the voucher with no items after the delete above.
            if (items != null && items.Count > 0)
            {
                foreach (var item in items)
                {
                    var voucherItemId = await _idGenerationRepository.GetNextIdAsync(
                        "ACC.VoucherItem",
                        connection,
                        transaction);

                    var itemSql = @"
INSERT INTO ACC.VoucherItem
(
    VoucherItemId,
    VoucherRef,
    RowNumber,
    AccountSLRef,
    DLRef,
    Debit,
    Credit,
    CurrencyRef,
    CurrencyRate,
    CurrencyDebit,
    CurrencyCredit,
    TrackingNumber,
    TrackingDate,
    IssuerEntityName,
    IssuerEntityRef,
    Description,
    Description_En,
    Version
)
VALUES
(
    @VoucherItemId,
    @VoucherRef,
    @RowNumber,
    @AccountSLRef,
    @DLRef,
    @Debit,
    @Credit,
    @CurrencyRef,
    @CurrencyRate,
    @CurrencyDebit,
    @CurrencyCredit,
    @TrackingNumber,
    @TrackingDate,
    @IssuerEntityName,
    @IssuerEntityRef,
    @Description,
    @Description_En,
    @Version
)";

                    // Unlike the insert path, Description_En here is taken from the item's own
                    // Description_En.
                    await connection.ExecuteAsync(
                        itemSql,
                        new DynamicParameters(new VoucherItem
                        {
                            VoucherItemId = voucherItemId,
                            VoucherRef = voucher.VoucherId,
                            RowNumber = item.RowNumber,
                            AccountSLRef = item.AccountSLRef,
                            DLRef = item.DLRef,
                            Debit = item.Debit,
                            Credit = item.Credit,
                            CurrencyRef = item.CurrencyRef,
                            CurrencyRate = item.CurrencyRate,
                            CurrencyDebit = item.CurrencyDebit,
                            CurrencyCredit = item.CurrencyCredit,
                            TrackingNumber = item.TrackingNumber,
                            TrackingDate = item.TrackingDate,
                            IssuerEntityName = item.IssuerEntityName,
                            IssuerEntityRef = item.IssuerEntityRef,
                            Description = item.Description,
                            Description_En = item.Description_En,
                            Version = 1
                        }),
                        transaction);
                }
            }

            // Committing here makes the header change, the item delete and the re-insert visible
            // together.
            transaction.Commit();

            return voucher.VoucherId;
        }
        catch
        {
            transaction.Rollback();
            throw;
        }
    }

    #endregion

    #region DeleteVoucher

    /// <summary>
    /// Resolves the voucher id from the request, deletes that header row, and returns the deleted
    /// id.
    /// </summary>
    public async Task<int> DeleteVoucherAsync(DeleteVoucherRequest request)
    {
        using var connection = _dbConnectionFactory.CreateConnection();

        if (connection.State != System.Data.ConnectionState.Open)
            connection.Open();

        using var transaction = connection.BeginTransaction();

        try
        {
            var voucherId = request.VoucherId;

            // Number is consulted only when VoucherId is missing or not positive; a valid
            // VoucherId wins even when Number is also given.
            if (voucherId == null || voucherId <= 0)
            {
                if (request.Number != null && request.Number > 0)
                {
                    // ORDER BY DESC picks the highest id among vouchers sharing a number: ids 10
                    // and 42 with Number 57 resolve to 42. No match yields null.
                    voucherId = await connection.QuerySingleOrDefaultAsync<int?>(
                        @"
SELECT TOP 1 VoucherId
FROM ACC.Voucher
WHERE Number = @Number
ORDER BY VoucherId DESC",
                        new
                        {
                            Number = request.Number
                        },
                        transaction);
                }
            }

            // Covers both cases: neither value supplied, or the Number lookup finding nothing.
            if (voucherId == null || voucherId <= 0)
                throw new Exception("شناسه یا شماره سند یافت نشد.");

            var sql = @"
DELETE FROM ACC.Voucher
WHERE VoucherId = @VoucherId";

            var affectedRows = await connection.ExecuteAsync(
                sql,
                new
                {
                    VoucherId = voucherId.Value
                },
                transaction);

            // Zero rows, for example when the id does not exist, throws and rolls back.
            if (affectedRows == 0)
                throw new Exception("سند حذف نشد.");

            transaction.Commit();

            return voucherId.Value;
        }
        catch
        {
            transaction.Rollback();
            throw;
        }
    }

    #endregion

    #region GetVoucher

    /// <summary>
    /// Returns one page of vouchers that match the optional filters, each carrying its items in
    /// RowNumber order. The work runs in a transaction even though it only reads.
    /// </summary>
    public async Task<List<DataModelsVoucher>> GetVoucherAsync(GetVoucherRequest request)
    {
        using var connection = _dbConnectionFactory.CreateConnection();

        if (connection.State != System.Data.ConnectionState.Open)
            connection.Open();

        using var transaction = connection.BeginTransaction();

        try
        {
            // WHERE 1 = 1 lets every filter be appended with AND, without checking whether it is
            // the first one.
            var sql = @"
SELECT *
FROM ACC.Voucher
WHERE 1 = 1";

            var whereConditions = new List<string>();
            var parameters = new DynamicParameters();

            // Each numeric filter applies only when it is set and positive; null or 0 means "no
            // filter", and filters that are present combine with AND.
            if (request.VoucherId != null && request.VoucherId > 0)
            {
                whereConditions.Add("VoucherId = @VoucherId");
                parameters.Add("VoucherId", request.VoucherId);
            }

            if (request.Number != null && request.Number > 0)
            {
                whereConditions.Add("Number = @Number");
                parameters.Add("Number", request.Number);
            }

            if (request.ReferenceNumber != null && request.ReferenceNumber > 0)
            {
                whereConditions.Add("ReferenceNumber = @ReferenceNumber");
                parameters.Add("ReferenceNumber", request.ReferenceNumber);
            }

            if (request.SecondaryNumber != null && request.SecondaryNumber > 0)
            {
                whereConditions.Add("SecondaryNumber = @SecondaryNumber");
                parameters.Add("SecondaryNumber", request.SecondaryNumber);
            }

            if (request.State != null && request.State > 0)
            {
                whereConditions.Add("State = @State");
                parameters.Add("State", request.State);
            }

            if (request.Type != null && request.Type > 0)
            {
                whereConditions.Add("Type = @Type");
                parameters.Add("Type", request.Type);
            }

            // Search is skipped when it is null, empty, a single space or one of the listed
            // placeholder words. Other whitespace-only strings pass and trim to empty, which gives
            // the pattern "%%".
            if (request.Search is not null
                && request.Search !=
                " "
                && request.Search !=
                "null"
                && request.Search !=
                "NULL"
                && request.Search !=
                "Null"
                && request.Search !=
                "String"
                && request.Search !=
                "STRING"
                && request.Search !=
                "string"
                && request.Search !=
                "")
            {
                // Casting the numbers to text allows partial matches: Search "12" becomes "%12%"
                // and matches VoucherId 312 or Number 1205. The parentheses keep the ORs from
                // escaping the surrounding ANDs.
                whereConditions.Add(@"
(
    CAST(VoucherId AS VARCHAR(50)) LIKE @Search
    OR CAST(Number AS VARCHAR(50)) LIKE @Search
    OR CAST(ReferenceNumber AS VARCHAR(50)) LIKE @Search
)");

                parameters.Add(
                    "Search",
                    "%" + request.Search.Trim() + "%");
            }

            // With VoucherId and State set, the text becomes "WHERE 1 = 1 AND VoucherId =
            // @VoucherId AND State = @State".
            if (whereConditions.Count > 0)
            {
                sql += " AND " +
                       string.Join(" AND ", whereConditions);
            }

            // SortBy is looked up case-insensitively in this fixed map, and only map values are
            // written into the SQL text. So "date" becomes "Date", while null or an unknown name
            // falls back to VoucherId.
            var sortColumn = new Dictionary<string, string>(
                StringComparer.OrdinalIgnoreCase)
            {
                ["VoucherId"] = "VoucherId",
                ["Number"] = "Number",
                ["Date"] = "Date",
                ["ReferenceNumber"] = "ReferenceNumber",
                ["State"] = "State",
                ["Type"] = "Type"
            }
            .TryGetValue(request.SortBy ?? "", out var sortBy)
                ? sortBy
                : "VoucherId";

            var sortDirection = request.SortDesc
                ? "DESC"
                : "ASC";

            // OFFSET/FETCH needs an ORDER BY in SQL Server; Skip 20 with Take 10 returns rows 21
            // to 30 of the sorted result.
            sql += $@"
ORDER BY {sortColumn} {sortDirection}
OFFSET @Skip ROWS
FETCH NEXT @Take ROWS ONLY";

            parameters.Add("Skip", request.Skip);
            parameters.Add("Take", request.Take);

            var vouchers =
                (await connection.QueryAsync<DataModelsVoucher>(
                    sql,
                    parameters,
                    transaction))
                .ToList();

            // An empty page throws instead of returning an empty list, and that includes a Skip
            // beyond the last row.
            if (vouchers.Count == 0)
                throw new Exception("سندی یافت نشد.");

            var voucherIds = vouchers
                .Select(x => x.VoucherId)
                .ToArray();

            // Dapper expands the id array into a parameter list for IN. The ORDER BY keeps each
            // voucher's items in RowNumber order.
            var itemSql = @"
SELECT *
FROM ACC.VoucherItem
WHERE VoucherRef IN @VoucherIds
ORDER BY VoucherRef, RowNumber";

            var items =
                (await connection.QueryAsync<DataModelsVoucherItem>(
                    itemSql,
                    new
                    {
                        VoucherIds = voucherIds
                    },
                    transaction))
                .ToList();

            // GroupBy keeps the source order within each group, so every list stays sorted by
            // RowNumber.
            var itemsLookup = items
                .GroupBy(x => x.VoucherRef)
                .ToDictionary(

                    x => x.Key,

                    x => x.ToList()
                );

            // Vouchers without items get an empty list rather than null; a null VoucherId is
            // looked up as key 0.
            foreach (var voucher in vouchers)
            {
                voucher.VoucherItems =
                    itemsLookup.TryGetValue(
                        voucher.VoucherId ?? 0,
                        out var voucherItems)
                        ? voucherItems
                        : new List<DataModelsVoucherItem>();
            }

            // Commit ends the read transaction before the page is returned.
            transaction.Commit();

            return vouchers;

        }
        catch
        {
            transaction.Rollback();
            throw;
        }
    }

    #endregion
}
