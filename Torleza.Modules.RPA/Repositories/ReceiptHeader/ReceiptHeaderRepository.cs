/*
 * Writes, deletes and pages through receipt headers and their cheque, draft and POS child rows
 * with Dapper, over connections from the injected factory. Each public method opens its own
 * connection and transaction, so no connection state is shared between calls. Inserting asks the
 * id repository for a key for the header and for each child, inside one transaction. It stamps
 * each child with that header key plus the header's Number and Date, and commits only after all
 * rows are written. Deleting finds the header by id or by Number and removes that header row.
 * Reading runs a filtered, sorted, paged header query, then loads the children of the returned
 * headers in three batched queries and attaches them in memory.
 */
using Dapper;
using Torleza.Modules.RPA.DataModels.ReceiptCheque;
using Torleza.Modules.RPA.DataModels.ReceiptDraft;
using Torleza.Modules.RPA.DataModels.ReceiptHeader;
using Torleza.Modules.RPA.DataModels.ReceiptPos;
using Torleza.Modules.RPA.DTOs.ReceiptHeader;
using Torleza.Modules.Shared.Repositories;
using Torleza.Modules.Shared;
using System.Data;

namespace Torleza.Modules.RPA.Repositories.ReceiptHeader
{
    /// <summary>
    /// The two injected services are the only state the repository holds; each method opens and
    /// disposes its own connection and transaction.
    /// </summary>
    public class ReceiptHeaderRepository : IReceiptHeaderRepository
    {
        /// <summary>
        /// Gives a new connection on every method call; the using declaration in each method
        /// disposes it when that method ends.
        /// </summary>
        private readonly IDbConnectionFactory _dbConnectionFactory;
        /// <summary>
        /// Hands out primary keys by table name; it receives the current connection and transaction
        /// on every call.
        /// </summary>
        private readonly IIdGenerationRepository _idGenerationRepository;

        public ReceiptHeaderRepository(IDbConnectionFactory dbConnectionFactory, IIdGenerationRepository idGenerationRepository)
        {
            _dbConnectionFactory = dbConnectionFactory;
            _idGenerationRepository = idGenerationRepository;
        }

        /// <summary>
        /// Inserts one header and any cheques, drafts and POS rows as a single transaction and
        /// returns the generated header key. A child list may be null or empty, and either way
        /// nothing is written for that kind. ReceiptHeaderRef on every child is the freshly
        /// generated header key, not a value from the child models.
        /// </summary>
        public async Task<int> InsertReceiptHeaderAsync(
            DataModelsCreateReceiptHeader receiptHeader,
            List<DataModelsCreateReceiptCheque> cheques,
            List<DataModelsCreateReceiptDraft> drafts,
            List<DataModelsCreateReceiptPos> poses)
        {
            using var connection = _dbConnectionFactory.CreateConnection();

            // The factory may return a connection that is already open, so Open runs only when it
            // is not. BeginTransaction needs an open connection.
            if (connection.State != ConnectionState.Open)
            {
                connection.Open();
            }

            using var transaction = connection.BeginTransaction();

            try
            {
                // The header key must exist before any child insert, because every child row
                // stores it as ReceiptHeaderRef.
                var receiptHeaderId = await _idGenerationRepository.GetNextIdAsync("RPA.ReceiptHeader", connection, transaction);

                const string headerSql = @"
INSERT INTO RPA.ReceiptHeader
(
    ReceiptHeaderId,
    Type,
    AccountSlRef,
    DlRef,
    Number,
    Date,
    CurrencyRef,
    Description,
    Description_En,
    Discount,
    TotalAmount,
    ItemType,
    State,
    CreatorForm,
    Creator,
    CreationDate,
    LastModifier,
    LastModificationDate,
    Version,
    Rate,
    CashRef,
    Amount,
    AmountInBaseCurrency,
    FiscalYearRef,
    VoucherRef,
    DiscountRate,
    DiscountInBaseCurrency,
    Guid,
    TotalAmountInBaseCurrency
)
VALUES
(
    @ReceiptHeaderId,
    @Type,
    @AccountSlRef,
    @DlRef,
    @Number,
    @Date,
    @CurrencyRef,
    @Description,
    @Description_En,
    @Discount,
    @TotalAmount,
    @ItemType,
    @State,
    @CreatorForm,
    @Creator,
    @CreationDate,
    @LastModifier,
    @LastModificationDate,
    @Version,
    @Rate,
    @CashRef,
    @Amount,
    @AmountInBaseCurrency,
    @FiscalYearRef,
    @VoucherRef,
    @DiscountRate,
    @DiscountInBaseCurrency,
    @Guid,
    @TotalAmountInBaseCurrency
)";

                // Dapper binds each property of the anonymous object to the matching @name, and
                // the generated key fills ReceiptHeaderId. Passing the transaction keeps the
                // insert inside the unit of work that the final commit or rollback covers.
                await connection.ExecuteAsync(
                    headerSql,
                    new
                    {
                        ReceiptHeaderId = receiptHeaderId,
                        receiptHeader.Type,
                        receiptHeader.AccountSlRef,
                        receiptHeader.DlRef,
                        receiptHeader.Number,
                        receiptHeader.Date,
                        receiptHeader.CurrencyRef,
                        receiptHeader.Description,
                        receiptHeader.Description_En,
                        receiptHeader.Discount,
                        receiptHeader.TotalAmount,
                        receiptHeader.ItemType,
                        receiptHeader.State,
                        receiptHeader.CreatorForm,
                        receiptHeader.Creator,
                        receiptHeader.CreationDate,
                        receiptHeader.LastModifier,
                        receiptHeader.LastModificationDate,
                        receiptHeader.Version,
                        receiptHeader.Rate,
                        receiptHeader.CashRef,
                        receiptHeader.Amount,
                        receiptHeader.AmountInBaseCurrency,
                        receiptHeader.FiscalYearRef,
                        receiptHeader.VoucherRef,
                        receiptHeader.DiscountRate,
                        receiptHeader.DiscountInBaseCurrency,
                        receiptHeader.Guid,
                        receiptHeader.TotalAmountInBaseCurrency
                    },
                    transaction);

                // A null list is skipped rather than enumerated. One key is fetched per cheque, so
                // N cheques cost N key requests plus N inserts, all run one after another on the
                // one connection.
                if (cheques is not null)
                {
                    foreach (var cheque in cheques)
                    {
                        var receiptChequeId = await _idGenerationRepository.GetNextIdAsync("RPA.ReceiptCheque", connection, transaction);

                        const string chequeSql = @"
INSERT INTO RPA.ReceiptCheque
(
    ReceiptChequeId,
    Number,
    SecondNumber,
    IsGuarantee,
    AccountNo,
    Amount,
    Date,
    Description,
    Description_En,
    Version,
    State,
    CashRef,
    ReceiptHeaderRef,
    BankRef,
    BranchCode,
    BranchTitle,
    LocationRef,
    HeaderNumber,
    HeaderDate,
    CurrencyRef,
    Rate,
    AmountInBaseCurrency,
    BankBranchRef,
    DlRef,
    Type,
    InitState,
    SayadCode,
    ChequeOwner
)
VALUES
(
    @ReceiptChequeId,
    @Number,
    @SecondNumber,
    @IsGuarantee,
    @AccountNo,
    @Amount,
    @Date,
    @Description,
    @Description_En,
    @Version,
    @State,
    @CashRef,
    @ReceiptHeaderRef,
    @BankRef,
    @BranchCode,
    @BranchTitle,
    @LocationRef,
    @HeaderNumber,
    @HeaderDate,
    @CurrencyRef,
    @Rate,
    @AmountInBaseCurrency,
    @BankBranchRef,
    @DlRef,
    @Type,
    @InitState,
    @SayadCode,
    @ChequeOwner
)";

                        // HeaderNumber and HeaderDate come from the header model, not from the
                        // cheque, so each child row repeats the header's number and date.
                        // ReceiptHeaderRef links the row to the key generated above.
                        await connection.ExecuteAsync(
                            chequeSql,
                            new
                            {
                                ReceiptChequeId = receiptChequeId,
                                cheque.Number,
                                cheque.SecondNumber,
                                cheque.IsGuarantee,
                                cheque.AccountNo,
                                cheque.Amount,
                                cheque.Date,
                                cheque.Description,
                                cheque.Description_En,
                                cheque.Version,
                                cheque.State,
                                cheque.CashRef,
                                ReceiptHeaderRef = receiptHeaderId,
                                cheque.BankRef,
                                cheque.BranchCode,
                                cheque.BranchTitle,
                                cheque.LocationRef,
                                HeaderNumber = receiptHeader.Number,
                                HeaderDate = receiptHeader.Date,
                                cheque.CurrencyRef,
                                cheque.Rate,
                                cheque.AmountInBaseCurrency,
                                cheque.BankBranchRef,
                                cheque.DlRef,
                                cheque.Type,
                                cheque.InitState,
                                cheque.SayadCode,
                                cheque.ChequeOwner
                            },
                            transaction);
                    }
                }

                // Drafts follow the same pattern as cheques: a key for each row from the id
                // repository, then an insert that links to the new header and copies its Number
                // and Date.
                if (drafts is not null)
                {
                    foreach (var draft in drafts)
                    {
                        var receiptDraftId = await _idGenerationRepository.GetNextIdAsync("RPA.ReceiptDraft", connection, transaction);

                        const string draftSql = @"
INSERT INTO RPA.ReceiptDraft
(
    ReceiptDraftId,
    Number,
    Date,
    Amount,
    BankAccountRef,
    Description,
    Description_En,
    Version,
    ReceiptHeaderRef,
    HeaderNumber,
    HeaderDate,
    CurrencyRef,
    Rate,
    AmountInBaseCurrency
)
VALUES
(
    @ReceiptDraftId,
    @Number,
    @Date,
    @Amount,
    @BankAccountRef,
    @Description,
    @Description_En,
    @Version,
    @ReceiptHeaderRef,
    @HeaderNumber,
    @HeaderDate,
    @CurrencyRef,
    @Rate,
    @AmountInBaseCurrency
)";

                        await connection.ExecuteAsync(
                            draftSql,
                            new
                            {
                                ReceiptDraftId = receiptDraftId,
                                draft.Number,
                                draft.Date,
                                draft.Amount,
                                draft.BankAccountRef,
                                draft.Description,
                                draft.Description_En,
                                draft.Version,
                                ReceiptHeaderRef = receiptHeaderId,
                                HeaderNumber = receiptHeader.Number,
                                HeaderDate = receiptHeader.Date,
                                draft.CurrencyRef,
                                draft.Rate,
                                draft.AmountInBaseCurrency
                            },
                            transaction);
                    }
                }

                // POS rows follow the same pattern, taking PosRef, TrackingCode and the amount
                // fields from each item.
                if (poses is not null)
                {
                    foreach (var pos in poses)
                    {
                        var receiptPosId = await _idGenerationRepository.GetNextIdAsync("RPA.ReceiptPos", connection, transaction);

                        const string posSql = @"
INSERT INTO RPA.ReceiptPos
(
    ReceiptPosId,
    PosRef,
    Amount,
    state,
    Version,
    ReceiptHeaderRef,
    HeaderNumber,
    HeaderDate,
    CurrencyRef,
    Rate,
    AmountInBaseCurrency,
    TrackingCode
)
VALUES
(
    @ReceiptPosId,
    @PosRef,
    @Amount,
    @State,
    @Version,
    @ReceiptHeaderRef,
    @HeaderNumber,
    @HeaderDate,
    @CurrencyRef,
    @Rate,
    @AmountInBaseCurrency,
    @TrackingCode
)";

                        await connection.ExecuteAsync(
                            posSql,
                            new
                            {
                                ReceiptPosId = receiptPosId,
                                pos.PosRef,
                                pos.Amount,
                                pos.State,
                                pos.Version,
                                ReceiptHeaderRef = receiptHeaderId,
                                HeaderNumber = receiptHeader.Number,
                                HeaderDate = receiptHeader.Date,
                                pos.CurrencyRef,
                                pos.Rate,
                                pos.AmountInBaseCurrency,
                                pos.TrackingCode
                            },
                            transaction);
                    }
                }

                // Commit runs only after the header and every child insert have succeeded, so the
                // caller gets either all rows stored or none.
                transaction.Commit();

                return receiptHeaderId;
            }
            catch
            {
                // Any exception from key generation or an insert rolls back everything written so
                // far, header included. The bare throw rethrows the original exception with its
                // stack trace.
                transaction.Rollback();
                throw;
            }
        }

        /// <summary>
        /// Deletes one header row, found by ReceiptHeaderId or, when that is not given, by Number.
        /// Returns the deleted key, or 0 when nothing matched.
        /// </summary>
        public async Task<int> DeleteReceiptHeaderAsync(DataModelsDeleteReceiptHeader receiptHeader)
        {
            using var connection = _dbConnectionFactory.CreateConnection();

            if (connection.State != ConnectionState.Open)
            {
                connection.Open();
            }

            using var transaction = connection.BeginTransaction();

            try
            {
                var receiptHeaderId = receiptHeader.ReceiptHeaderId;

                // A null, zero or negative id means the header is looked up by Number instead.
                // Example: Id null with Number 1005 runs the lookup below, while Id 42 skips it.
                if (receiptHeaderId is null or <= 0)
                {
                    const string selectSql = @"
SELECT ReceiptHeaderId
FROM RPA.ReceiptHeader
WHERE Number = @Number";

                    // QuerySingleOrDefaultAsync yields null when no row has that Number and throws
                    // when more than one does. The throw lands in the catch below and rolls back.
                    receiptHeaderId = await connection.QuerySingleOrDefaultAsync<int?>(
                        selectSql,
                        new { receiptHeader.Number },
                        transaction);
                }

                // Checks again after the lookup. Returning 0 here leaves the transaction
                // uncommitted with nothing changed, and the using declaration disposes it.
                if (receiptHeaderId is null or <= 0)
                {
                    return 0;
                }

                const string deleteSql = @"
DELETE FROM RPA.ReceiptHeader
WHERE ReceiptHeaderId = @ReceiptHeaderId";

                // ExecuteAsync returns the number of affected rows, which shows whether the key
                // matched a header.
                var affectedRows = await connection.ExecuteAsync(
                    deleteSql,
                    new { ReceiptHeaderId = receiptHeaderId },
                    transaction);

                // Zero rows means the given id matched no header, so the method rolls back and
                // reports 0, the same result as a failed Number lookup.
                if (affectedRows <= 0)
                {
                    transaction.Rollback();
                    return 0;
                }

                transaction.Commit();

                // receiptHeaderId is non-null here because of the earlier checks, so .Value cannot
                // throw.
                return receiptHeaderId.Value;
            }
            catch
            {
                transaction.Rollback();
                throw;
            }
        }

        /// <summary>
        /// Returns one page of headers that match the request, each with its cheques, drafts and
        /// POS rows attached. Filters are combined with AND, and a request with nothing set returns
        /// the first 50 headers by ascending ReceiptHeaderId.
        /// </summary>
        public async Task<List<DataModelsGetReceiptHeader>> GetReceiptHeaderAsync(GetReceiptHeaderRequest request)
        {
            using var connection = _dbConnectionFactory.CreateConnection();

            if (connection.State != ConnectionState.Open)
            {
                connection.Open();
            }

            using var transaction = connection.BeginTransaction();

            try
            {
                // WHERE 1 = 1 lets the filter list be appended after a leading AND, with no
                // special case for the first filter.
                var sql = @"
SELECT *
FROM RPA.ReceiptHeader
WHERE 1 = 1";

                var filters = new List<string>();
                var parameters = new DynamicParameters();

                // Numeric filters apply only when greater than zero, so 0 or a negative value
                // means no filter on that column. Only the column text enters the SQL; each value
                // goes into DynamicParameters under a matching name.
                if (request.ReceiptHeaderId > 0)
                {
                    filters.Add("ReceiptHeaderId = @ReceiptHeaderId");
                    parameters.Add("ReceiptHeaderId", request.ReceiptHeaderId);
                }

                if (request.Number > 0)
                {
                    filters.Add("Number = @Number");
                    parameters.Add("Number", request.Number);
                }

                if (request.DlRef > 0)
                {
                    filters.Add("DlRef = @DlRef");
                    parameters.Add("DlRef", request.DlRef);
                }

                if (request.Type > 0)
                {
                    filters.Add("Type = @Type");
                    parameters.Add("Type", request.Type);
                }

                if (request.State > 0)
                {
                    filters.Add("State = @State");
                    parameters.Add("State", request.State);
                }

                if (request.CurrencyRef > 0)
                {
                    filters.Add("CurrencyRef = @CurrencyRef");
                    parameters.Add("CurrencyRef", request.CurrencyRef);
                }

                if (request.FiscalYearRef > 0)
                {
                    filters.Add("FiscalYearRef = @FiscalYearRef");
                    parameters.Add("FiscalYearRef", request.FiscalYearRef);
                }

                // DateFrom is inclusive and used exactly as given, time part included.
                if (request.DateFrom.HasValue)
                {
                    filters.Add("Date >= @DateFrom");
                    parameters.Add("DateFrom", request.DateFrom.Value);
                }

                // DateTo covers its whole day: the time is dropped, one day is added, and rows are
                // compared with <. Example: DateTo of day D at 14:30 becomes midnight at the start
                // of D+1, so a row at 23:59 on day D still matches.
                if (request.DateTo.HasValue)
                {
                    filters.Add("Date < @DateTo");
                    parameters.Add("DateTo", request.DateTo.Value.Date.AddDays(1));
                }

                // Text filters are skipped when blank or equal to the literal "null" or "string".
                // Otherwise the value is wrapped in % for a contains match, so "rent" also matches
                // "current", and any % or _ in the input still acts as a wildcard.
                if (!string.IsNullOrWhiteSpace(request.Description) &&
                    request.Description != "null" &&
                    request.Description != "string")
                {
                    filters.Add("Description LIKE @Description");
                    parameters.Add("Description", $"%{request.Description}%");
                }

                if (!string.IsNullOrWhiteSpace(request.CreatorForm) &&
                    request.CreatorForm != "null" &&
                    request.CreatorForm != "string")
                {
                    filters.Add("CreatorForm LIKE @CreatorForm");
                    parameters.Add("CreatorForm", $"%{request.CreatorForm}%");
                }

                if (filters.Count > 0)
                {
                    // Filters join in the order they were added above, which does not change the
                    // result set.
                    sql += " AND " + string.Join(" AND ", filters);
                }

                // The sort column is interpolated into the SQL text, so only these nine
                // whitelisted names can appear there, matched without regard to case. Example:
                // "date" maps to Date, while null, "Description" or any other value falls back to
                // ReceiptHeaderId.
                var allowedSortColumns = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
                {
                    ["ReceiptHeaderId"] = "ReceiptHeaderId",
                    ["Number"] = "Number",
                    ["Date"] = "Date",
                    ["DlRef"] = "DlRef",
                    ["Type"] = "Type",
                    ["State"] = "State",
                    ["TotalAmount"] = "TotalAmount",
                    ["Amount"] = "Amount",
                    ["CreationDate"] = "CreationDate"
                };

                var sortColumn = allowedSortColumns.TryGetValue(request.SortBy ?? "", out var column)
                    ? column
                    : "ReceiptHeaderId";

                // SortDesc only switches the direction; it applies to whichever column was chosen
                // above.
                var sortDirection = request.SortDesc ? "DESC" : "ASC";

                // OFFSET and FETCH page the sorted rows and need the ORDER BY placed before them.
                sql += $@"
ORDER BY {sortColumn} {sortDirection}
OFFSET @Skip ROWS
FETCH NEXT @Take ROWS ONLY";

                // A missing Skip starts at row 0 and a missing Take returns 50 rows. Example: Skip
                // 100 with Take 25 returns rows 101 to 125 of the sorted set.
                parameters.Add("Skip", request.Skip ?? 0);
                parameters.Add("Take", request.Take ?? 50);

                var result = (await connection.QueryAsync<DataModelsGetReceiptHeader>(
                    sql,
                    parameters,
                    transaction)).ToList();

                // With no headers there are no children to load, so the three child queries are
                // skipped.
                if (result.Count == 0)
                {
                    return result;
                }

                // Holds only the keys of the current page, so the child queries fetch rows for
                // these headers and no others.
                var headerIds = result
                    .Select(x => x.ReceiptHeaderId)
                    .ToArray();

                // Dapper expands IN @HeaderIds into one parameter for each array element, so a
                // page of 50 headers sends 50 parameters in each child query.
                const string chequeSql = @"
SELECT *
FROM RPA.ReceiptCheque
WHERE ReceiptHeaderRef IN @HeaderIds";

                const string draftSql = @"
SELECT *
FROM RPA.ReceiptDraft
WHERE ReceiptHeaderRef IN @HeaderIds";

                const string posSql = @"
SELECT *
FROM RPA.ReceiptPos
WHERE ReceiptHeaderRef IN @HeaderIds";

                // The three child queries run one after another on the same connection and
                // transaction.
                var cheques = (await connection.QueryAsync<DataModelsGetReceiptCheque>(
                    chequeSql,
                    new { HeaderIds = headerIds },
                    transaction)).ToList();

                var drafts = (await connection.QueryAsync<DataModelsGetReceiptDraft>(
                    draftSql,
                    new { HeaderIds = headerIds },
                    transaction)).ToList();

                var poses = (await connection.QueryAsync<DataModelsGetReceiptPos>(
                    posSql,
                    new { HeaderIds = headerIds },
                    transaction)).ToList();

                // Children are matched to headers in memory by ReceiptHeaderRef, and a header with
                // no children gets empty lists rather than null.
                foreach (var header in result)
                {
                    header.ReceiptCheques = cheques
                        .Where(x => x.ReceiptHeaderRef == header.ReceiptHeaderId)
                        .ToList();

                    header.ReceiptDrafts = drafts
                        .Where(x => x.ReceiptHeaderRef == header.ReceiptHeaderId)
                        .ToList();

                    header.ReceiptPoses = poses
                        .Where(x => x.ReceiptHeaderRef == header.ReceiptHeaderId)
                        .ToList();
                }

                // The transaction wraps only reads here; committing ends it before the connection
                // is disposed.
                transaction.Commit();

                return result;
            }
            catch
            {
                // A failure in any query rolls back the transaction and rethrows the original
                // exception.
                transaction.Rollback();
                throw;
            }
        }
    }
}
