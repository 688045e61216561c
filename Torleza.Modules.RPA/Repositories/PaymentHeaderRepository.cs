/*
 * Saves, deletes and pages through payment documents, each made of one RPA.PaymentHeader row plus
 * any number of RPA.PaymentCheque and RPA.PaymentDraft rows that point back to it through
 * PaymentHeaderRef. Each public method opens its own connection and runs all of its SQL inside one
 * transaction on it, rolling back and rethrowing on any exception. Inserts take every new key from
 * the id-generation repository on that same connection and transaction, and they build column
 * lists dynamically so that null or blank values are left out of the INSERT. Reads fetch a
 * filtered, sorted page of headers first, then load the children of just those headers with two IN
 * queries and attach them in memory.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Dapper;
using Torleza.Modules.RPA.DataModels.PaymentCheque;
using Torleza.Modules.RPA.DataModels.PaymentDraft;
using Torleza.Modules.RPA.DataModels.PaymentHeader;
using Torleza.Modules.RPA.DTOs.PaymentHeader;
using Torleza.Modules.RPA.Repositories.PaymentHeader;
using Torleza.Modules.Shared;
using Torleza.Modules.Shared.Repositories;

namespace Torleza.Modules.RPA.Repositories
{
    /// <summary>
    /// Holds no state between calls apart from the two injected dependencies, so every method call
    /// works on its own fresh connection.
    /// </summary>
    public class PaymentHeaderRepository : IPaymentHeaderRepository
    {
        /// <summary>
        /// Produces the IDbConnection each method opens, and the using declaration in that method
        /// disposes of it.
        /// </summary>
        private readonly IDbConnectionFactory _dbConnectionFactory;
        /// <summary>
        /// Hands out the next primary key for a table, and is always called with this class's
        /// connection and transaction so the key is taken inside the same unit of work as the
        /// insert.
        /// </summary>
        private readonly IIdGenerationRepository _idGenerationRepository;

        public PaymentHeaderRepository(
            IDbConnectionFactory dbConnectionFactory,
            IIdGenerationRepository idGenerationRepository)
        {
            _dbConnectionFactory = dbConnectionFactory;
            _idGenerationRepository = idGenerationRepository;
        }

        /// <summary>
        /// Inserts the header first, then each cheque, then each draft, all in one transaction, and
        /// returns the generated header id. It also writes the generated ids back into the
        /// passed-in objects, so the caller can read them afterwards. A null cheques or drafts list
        /// is treated as empty.
        /// </summary>
        public async Task<int> InsertPaymentAsync(
            DataModelsCreatePaymentHeader payment,
            List<DataModelsCreatePaymentCheque>? cheques,
            List<DataModelsCreatePaymentDraft>? drafts)
        {
            // Disposed when the method exits, whether by return or by the rethrown exception.
            using var connection = _dbConnectionFactory.CreateConnection();

            // The factory may hand back a connection that is already open, so Open is only called
            // when it is not.
            if (connection.State != ConnectionState.Open)
            {
                connection.Open();
            }

            // Every id request and every INSERT below passes this transaction, so a failure in any
            // child row also undoes the header and any ids taken.
            using var transaction = connection.BeginTransaction();

            try
            {
                // ساخت شماره خود سند
                int paymentHeaderId = await _idGenerationRepository.GetNextIdAsync(
                    tableName: "RPA.PaymentHeader",
                    connection: connection,
                    transaction: transaction
                );

                // Read once, so CreationDate and LastModificationDate get exactly the same
                // timestamp when the caller leaves both unset.
                DateTime now = DateTime.Now;

                // Mutates the caller's object so the new key is visible to it after the call.
                payment.PaymentHeaderId = paymentHeaderId;

                // Column names and parameter names are kept in matching order in two parallel
                // lists; AddIfHasValue always appends to both together, so position N in one
                // matches position N in the other.
                var paymentColumns = new List<string>
                {
                    "PaymentHeaderId"
                };

                var paymentParameterNames = new List<string>
                {
                    "@PaymentHeaderId"
                };

                // The values are bound by name under the same names that go into the VALUES list,
                // so no value is ever pasted into the SQL text.
                var paymentParameters = new DynamicParameters();
                paymentParameters.Add("PaymentHeaderId", paymentHeaderId);

                // Each call adds the column only when the value is non-null and, for strings, not
                // blank. A skipped column is simply absent from the INSERT, so the table's own
                // default or NULL applies to it.
                AddIfHasValue(paymentColumns, paymentParameterNames, paymentParameters, "Type", payment.Type);
                AddIfHasValue(paymentColumns, paymentParameterNames, paymentParameters, "AccountSlRef", payment.AccountSlRef);
                AddIfHasValue(paymentColumns, paymentParameterNames, paymentParameters, "DlRef", payment.DlRef);
                AddIfHasValue(paymentColumns, paymentParameterNames, paymentParameters, "Number", payment.Number);
                AddIfHasValue(paymentColumns, paymentParameterNames, paymentParameters, "Date", payment.Date);
                AddIfHasValue(paymentColumns, paymentParameterNames, paymentParameters, "CurrencyRef", payment.CurrencyRef);
                AddIfHasValue(paymentColumns, paymentParameterNames, paymentParameters, "Description", payment.Description);
                AddIfHasValue(paymentColumns, paymentParameterNames, paymentParameters, "Description_En", payment.Description_En);
                AddIfHasValue(paymentColumns, paymentParameterNames, paymentParameters, "Discount", payment.Discount);
                AddIfHasValue(paymentColumns, paymentParameterNames, paymentParameters, "TotalAmount", payment.TotalAmount);
                AddIfHasValue(paymentColumns, paymentParameterNames, paymentParameters, "ItemType", payment.ItemType);
                AddIfHasValue(paymentColumns, paymentParameterNames, paymentParameters, "State", payment.State);
                AddIfHasValue(paymentColumns, paymentParameterNames, paymentParameters, "CreatorForm", payment.CreatorForm);
                AddIfHasValue(paymentColumns, paymentParameterNames, paymentParameters, "Creator", payment.Creator);
                // The only fields given defaults here are the two dates and Version, so these
                // three columns are always part of the header INSERT.
                AddIfHasValue(paymentColumns, paymentParameterNames, paymentParameters, "CreationDate", payment.CreationDate ?? now);
                AddIfHasValue(paymentColumns, paymentParameterNames, paymentParameters, "LastModifier", payment.LastModifier);
                AddIfHasValue(paymentColumns, paymentParameterNames, paymentParameters, "LastModificationDate", payment.LastModificationDate ?? now);
                // A caller-supplied Version wins, and a null one becomes 1; for example, Version =
                // 3 inserts 3, and null inserts 1.
                AddIfHasValue(paymentColumns, paymentParameterNames, paymentParameters, "Version", payment.Version ?? 1);
                AddIfHasValue(paymentColumns, paymentParameterNames, paymentParameters, "Rate", payment.Rate);
                AddIfHasValue(paymentColumns, paymentParameterNames, paymentParameters, "CashRef", payment.CashRef);
                AddIfHasValue(paymentColumns, paymentParameterNames, paymentParameters, "Amount", payment.Amount);
                AddIfHasValue(paymentColumns, paymentParameterNames, paymentParameters, "AmountInBaseCurrency", payment.AmountInBaseCurrency);
                AddIfHasValue(paymentColumns, paymentParameterNames, paymentParameters, "ReceiptHeaderRef", payment.ReceiptHeaderRef);
                AddIfHasValue(paymentColumns, paymentParameterNames, paymentParameters, "FiscalYearRef", payment.FiscalYearRef);
                AddIfHasValue(paymentColumns, paymentParameterNames, paymentParameters, "VoucherRef", payment.VoucherRef);
                AddIfHasValue(paymentColumns, paymentParameterNames, paymentParameters, "DiscountRate", payment.DiscountRate);
                AddIfHasValue(paymentColumns, paymentParameterNames, paymentParameters, "DiscountInBaseCurrency", payment.DiscountInBaseCurrency);
                AddIfHasValue(paymentColumns, paymentParameterNames, paymentParameters, "BankFeeSlRef", payment.BankFeeSlRef);
                AddIfHasValue(paymentColumns, paymentParameterNames, paymentParameters, "TotalAmountInBaseCurrency", payment.TotalAmountInBaseCurrency);

                // Only column names from the literals above reach the SQL text, so the
                // interpolation cannot carry caller data. The key column is always present, which
                // means the lists are never empty and the statement is always well-formed.
                string insertPaymentSql = $@"
                    INSERT INTO RPA.PaymentHeader
                    (
                        {string.Join(", ", paymentColumns)}
                    )
                    VALUES
                    (
                        {string.Join(", ", paymentParameterNames)}
                    );";

                // Any database error here jumps to the catch block, which rolls back before
                // rethrowing.
                await connection.ExecuteAsync(
                    insertPaymentSql,
                    paymentParameters,
                    transaction: transaction
                );

                // ذخیره چک‌ها
                foreach (var cheque in cheques ?? new List<DataModelsCreatePaymentCheque>())
                {
                    // A new key is requested for each cheque inside the loop, so N cheques mean N
                    // calls to the id generator, all within the open transaction.
                    int paymentChequeId = await _idGenerationRepository.GetNextIdAsync(
                        tableName: "RPA.PaymentCheque",
                        connection: connection,
                        transaction: transaction
                    );

                    // Written back to the caller's cheque object, in the same way as the header
                    // id.
                    cheque.PaymentChequeId = paymentChequeId;

                    var chequeColumns = new List<string>
                    {
                        "PaymentChequeId"
                    };

                    var chequeParameterNames = new List<string>
                    {
                        "@PaymentChequeId"
                    };

                    var chequeParameters = new DynamicParameters();
                    chequeParameters.Add("PaymentChequeId", paymentChequeId);

                    // Same rule as for the header: null or whitespace values leave the column out
                    // of the INSERT.
                    AddIfHasValue(chequeColumns, chequeParameterNames, chequeParameters, "Number", cheque.Number);
                    AddIfHasValue(chequeColumns, chequeParameterNames, chequeParameters, "SecondNumber", cheque.SecondNumber);
                    AddIfHasValue(chequeColumns, chequeParameterNames, chequeParameters, "IsGuarantee", cheque.IsGuarantee);
                    AddIfHasValue(chequeColumns, chequeParameterNames, chequeParameters, "Amount", cheque.Amount);
                    AddIfHasValue(chequeColumns, chequeParameterNames, chequeParameters, "Date", cheque.Date);
                    AddIfHasValue(chequeColumns, chequeParameterNames, chequeParameters, "Description", cheque.Description);
                    AddIfHasValue(chequeColumns, chequeParameterNames, chequeParameters, "Description_En", cheque.Description_En);
                    AddIfHasValue(chequeColumns, chequeParameterNames, chequeParameters, "Version", cheque.Version ?? 1);
                    AddIfHasValue(chequeColumns, chequeParameterNames, chequeParameters, "State", cheque.State);
                    // Always set from the header id generated above, so whatever the cheque object
                    // carried for this link is not used.
                    AddIfHasValue(chequeColumns, chequeParameterNames, chequeParameters, "PaymentHeaderRef", paymentHeaderId);
                    AddIfHasValue(chequeColumns, chequeParameterNames, chequeParameters, "BankAccountRef", cheque.BankAccountRef);
                    // These four lines fall back to the header's values when the cheque leaves
                    // them null. For example, a cheque with no CurrencyRef on a header whose
                    // CurrencyRef is 2 is stored with 2; if both are null, the column is skipped.
                    AddIfHasValue(chequeColumns, chequeParameterNames, chequeParameters, "HeaderNumber", cheque.HeaderNumber ?? payment.Number);
                    AddIfHasValue(chequeColumns, chequeParameterNames, chequeParameters, "HeaderDate", cheque.HeaderDate ?? payment.Date);
                    AddIfHasValue(chequeColumns, chequeParameterNames, chequeParameters, "CurrencyRef", cheque.CurrencyRef ?? payment.CurrencyRef);
                    AddIfHasValue(chequeColumns, chequeParameterNames, chequeParameters, "Rate", cheque.Rate ?? payment.Rate);
                    AddIfHasValue(chequeColumns, chequeParameterNames, chequeParameters, "AmountInBaseCurrency", cheque.AmountInBaseCurrency);
                    AddIfHasValue(chequeColumns, chequeParameterNames, chequeParameters, "DurationType", cheque.DurationType);
                    AddIfHasValue(chequeColumns, chequeParameterNames, chequeParameters, "DlRef", cheque.DlRef);
                    AddIfHasValue(chequeColumns, chequeParameterNames, chequeParameters, "Type", cheque.Type);
                    AddIfHasValue(chequeColumns, chequeParameterNames, chequeParameters, "SayadCode", cheque.SayadCode);

                    // Built in the same way as the header SQL, but for each cheque separately,
                    // because each cheque may have a different set of non-null columns.
                    string insertChequeSql = $@"
                        INSERT INTO RPA.PaymentCheque
                        (
                            {string.Join(", ", chequeColumns)}
                        )
                        VALUES
                        (
                            {string.Join(", ", chequeParameterNames)}
                        );";

                    await connection.ExecuteAsync(
                        insertChequeSql,
                        chequeParameters,
                        transaction: transaction
                    );
                }

                // ذخیره حواله‌ها
                foreach (var draft in drafts ?? new List<DataModelsCreatePaymentDraft>())
                {
                    // Drafts get their keys from the id generator in the same way as cheques, one
                    // call per draft, after all the cheques have been inserted.
                    int paymentDraftId = await _idGenerationRepository.GetNextIdAsync(
                        tableName: "RPA.PaymentDraft",
                        connection: connection,
                        transaction: transaction
                    );

                    // Written back to the caller's draft object.
                    draft.PaymentDraftId = paymentDraftId;

                    var draftColumns = new List<string>
                    {
                        "PaymentDraftId"
                    };

                    var draftParameterNames = new List<string>
                    {
                        "@PaymentDraftId"
                    };

                    var draftParameters = new DynamicParameters();
                    draftParameters.Add("PaymentDraftId", paymentDraftId);

                    AddIfHasValue(draftColumns, draftParameterNames, draftParameters, "Number", draft.Number);
                    AddIfHasValue(draftColumns, draftParameterNames, draftParameters, "Date", draft.Date);
                    AddIfHasValue(draftColumns, draftParameterNames, draftParameters, "Amount", draft.Amount);
                    AddIfHasValue(draftColumns, draftParameterNames, draftParameters, "BankAccountRef", draft.BankAccountRef);
                    AddIfHasValue(draftColumns, draftParameterNames, draftParameters, "Description", draft.Description);
                    AddIfHasValue(draftColumns, draftParameterNames, draftParameters, "Description_En", draft.Description_En);
                    AddIfHasValue(draftColumns, draftParameterNames, draftParameters, "Version", draft.Version ?? 1);
                    // Linked to the newly inserted header in the same way as cheques.
                    AddIfHasValue(draftColumns, draftParameterNames, draftParameters, "PaymentHeaderRef", paymentHeaderId);
                    // The same fallback to header values as for cheques covers HeaderNumber,
                    // HeaderDate, CurrencyRef and Rate. The bank-fee fields below have no
                    // fallback.
                    AddIfHasValue(draftColumns, draftParameterNames, draftParameters, "HeaderNumber", draft.HeaderNumber ?? payment.Number);
                    AddIfHasValue(draftColumns, draftParameterNames, draftParameters, "HeaderDate", draft.HeaderDate ?? payment.Date);
                    AddIfHasValue(draftColumns, draftParameterNames, draftParameters, "CurrencyRef", draft.CurrencyRef ?? payment.CurrencyRef);
                    AddIfHasValue(draftColumns, draftParameterNames, draftParameters, "Rate", draft.Rate ?? payment.Rate);
                    AddIfHasValue(draftColumns, draftParameterNames, draftParameters, "AmountInBaseCurrency", draft.AmountInBaseCurrency);
                    AddIfHasValue(draftColumns, draftParameterNames, draftParameters, "BankFeeAmount", draft.BankFeeAmount);
                    AddIfHasValue(draftColumns, draftParameterNames, draftParameters, "BankFeeAmountInBaseCurrency", draft.BankFeeAmountInBaseCurrency);
                    AddIfHasValue(draftColumns, draftParameterNames, draftParameters, "BankFeeAmountRate", draft.BankFeeAmountRate);

                    // The column set can differ from one draft to the next, so the SQL is rebuilt
                    // on each pass.
                    string insertDraftSql = $@"
                        INSERT INTO RPA.PaymentDraft
                        (
                            {string.Join(", ", draftColumns)}
                        )
                        VALUES
                        (
                            {string.Join(", ", draftParameterNames)}
                        );";

                    await connection.ExecuteAsync(
                        insertDraftSql,
                        draftParameters,
                        transaction: transaction
                    );
                }

                // commit
                transaction.Commit();

                // Returned only after Commit has succeeded. If Commit throws, the catch still runs
                // Rollback.
                return paymentHeaderId;
            }
            catch
            {
                // rollback
                transaction.Rollback();
                // The rethrow keeps the original exception and stack trace after the rollback.
                throw;
            }
        }

        /// <summary>
        /// Shared by all three insert sections. It appends the column name, its "@"-prefixed
        /// parameter name and the value together, so the three collections stay in step.
        /// </summary>
        private static void AddIfHasValue(
            List<string> columns,
            List<string> values,
            DynamicParameters parameters,
            string column,
            object? value)
        {
            // A boxed null, such as a nullable int with no value, arrives here as null and is
            // skipped.
            if (value == null)
            {
                return;
            }

            // Empty or whitespace-only strings are treated like null, so "  " never reaches the
            // database. Non-string values such as 0 or false are still inserted.
            if (value is string stringValue && string.IsNullOrWhiteSpace(stringValue))
            {
                return;
            }

            // The parameter is added without the "@" prefix while the SQL text uses "@"+column,
            // which is how Dapper matches the two.
            columns.Add(column);
            values.Add("@" + column);
            parameters.Add(column, value);
        }

        /// <summary>
        /// Deletes a single header row, chosen by PaymentHeaderId, or by Number when no positive id
        /// is given, and returns the id that was deleted. Throws InvalidOperationException when no
        /// target can be found or when nothing gets deleted.
        /// </summary>
        public async Task<int> DeletePaymentAsync(DataModelsDeletePaymentHeader payment)
        {
            using var connection = _dbConnectionFactory.CreateConnection();

            if (connection.State != ConnectionState.Open)
            {
                connection.Open();
            }

            using var transaction = connection.BeginTransaction();

            try
            {
                // A null, zero or negative id counts as "not given" in the check below.
                int? paymentHeaderId = payment.PaymentHeaderId;

                // اگر شناسه سند دریافت نشده باشد، با شماره سند پیدا می‌شود
                // چون شماره سند به تنهایی ساختار نیست، آخرین سند با این شماره حذف می‌شود
                if ((!paymentHeaderId.HasValue || paymentHeaderId.Value <= 0)
                    && payment.Number.HasValue
                    && payment.Number.Value > 0)
                {
                    // Several headers can share a Number. TOP 1 ordered by PaymentHeaderId DESC
                    // picks the one with the highest id; for example, headers 10 and 15 both with
                    // Number 7 resolve to 15. If no row matches, the result is null.
                    paymentHeaderId = await connection.QuerySingleOrDefaultAsync<int?>(
                        @"
                                SELECT TOP 1 PaymentHeaderId
                                FROM RPA.PaymentHeader
                                WHERE Number = @Number
                                ORDER BY PaymentHeaderId DESC",
                                new { Number = payment.Number },
                                transaction: transaction
                            );
                }

                // Reached with no usable id when neither a positive id nor a positive Number was
                // given, or when the Number lookup found nothing.
                if (!paymentHeaderId.HasValue || paymentHeaderId.Value <= 0)
                {
                    throw new InvalidOperationException("شناسه یا شماره پرداخت یافت نشد.");
                }

                // Only the header row is deleted here. The statement does not touch
                // RPA.PaymentCheque or RPA.PaymentDraft.
                string deleteSql = @"
                    DELETE FROM RPA.PaymentHeader
                    WHERE PaymentHeaderId = @PaymentHeaderId";

                // Returns the affected-row count. That count is 0 when the id does not exist,
                // which the next check turns into an exception.
                int deletedRows = await connection.ExecuteAsync(
                    deleteSql,
                    new { PaymentHeaderId = paymentHeaderId.Value },
                    transaction: transaction);

                // Throwing here also leads to the catch block, so the transaction is rolled back
                // rather than committed with no effect.
                if (deletedRows <= 0)
                {
                    throw new InvalidOperationException("پرداخت حذف نشد.");
                }

                transaction.Commit();

                // When the Number lookup was used, this is the id it resolved, not the caller's
                // original PaymentHeaderId.
                return paymentHeaderId.Value;
            }
            catch
            {
                transaction.Rollback();
                throw;
            }
        }

        /// <summary>
        /// Returns one page of headers that match all the filters given, each with its cheques and
        /// drafts attached. It takes three queries in all: the header page, then the cheques and
        /// drafts for just those header ids.
        /// </summary>
        public async Task<List<DataModelsGetPaymentHeader>> GetPaymentAsync(GetPaymentRequest request)
        {
            using var connection = _dbConnectionFactory.CreateConnection();

            if (connection.State != ConnectionState.Open)
            {
                connection.Open();
            }

            // A transaction is opened even though this method only reads, and the validation
            // throws below happen after it has started, so they also pass through Rollback.
            using var transaction = connection.BeginTransaction();

            try
            {
                // Checked inside the try, so the ArgumentNullException is raised only after the
                // connection and transaction already exist.
                if (request == null)
                {
                    throw new ArgumentNullException(nameof(request));
                }

                // Take must be given and positive; it becomes the FETCH NEXT row count.
                if (request.Take == null || request.Take <= 0)
                {
                    throw new ArgumentException("Take الزامی است و باید بزرگتر از صفر باشد.");
                }

                // A missing or negative Skip is changed to 0 on the caller's request object
                // itself, not on a copy.
                if (request.Skip == null || request.Skip < 0)
                {
                    request.Skip = 0;
                }

                // WHERE 1 = 1 lets every optional filter below be appended as " AND ...",
                // whichever of them are present.
                StringBuilder sql = new StringBuilder(@"
                    SELECT *
                    FROM RPA.PaymentHeader
                    WHERE 1 = 1");

                DynamicParameters parameters = new DynamicParameters();

                // In each numeric filter, null and values of 0 or below mean "no filter", so a
                // State of 0 cannot be searched for.
                if (request.PaymentHeaderId != null && request.PaymentHeaderId > 0)
                {
                    sql.Append(" AND PaymentHeaderId = @PaymentHeaderId");
                    parameters.Add("PaymentHeaderId", request.PaymentHeaderId);
                }

                if (request.Number != null && request.Number > 0)
                {
                    sql.Append(" AND Number = @Number");
                    parameters.Add("Number", request.Number);
                }

                if (request.DlRef != null && request.DlRef > 0)
                {
                    sql.Append(" AND DlRef = @DlRef");
                    parameters.Add("DlRef", request.DlRef);
                }

                if (request.CurrencyRef != null && request.CurrencyRef > 0)
                {
                    sql.Append(" AND CurrencyRef = @CurrencyRef");
                    parameters.Add("CurrencyRef", request.CurrencyRef);
                }

                if (request.FiscalYearRef != null && request.FiscalYearRef > 0)
                {
                    sql.Append(" AND FiscalYearRef = @FiscalYearRef");
                    parameters.Add("FiscalYearRef", request.FiscalYearRef);
                }

                if (request.Type != null && request.Type > 0)
                {
                    sql.Append(" AND Type = @Type");
                    parameters.Add("Type", request.Type);
                }

                if (request.State != null && request.State > 0)
                {
                    sql.Append(" AND State = @State");
                    parameters.Add("State", request.State);
                }

                if (request.ItemType != null && request.ItemType > 0)
                {
                    sql.Append(" AND ItemType = @ItemType");
                    parameters.Add("ItemType", request.ItemType);
                }

                if (request.CashRef != null && request.CashRef > 0)
                {
                    sql.Append(" AND CashRef = @CashRef");
                    parameters.Add("CashRef", request.CashRef);
                }

                if (request.AccountSlRef != null && request.AccountSlRef > 0)
                {
                    sql.Append(" AND AccountSlRef = @AccountSlRef");
                    parameters.Add("AccountSlRef", request.AccountSlRef);
                }

                if (request.VoucherRef != null && request.VoucherRef > 0)
                {
                    sql.Append(" AND VoucherRef = @VoucherRef");
                    parameters.Add("VoucherRef", request.VoucherRef);
                }

                if (request.ReceiptHeaderRef != null && request.ReceiptHeaderRef > 0)
                {
                    sql.Append(" AND ReceiptHeaderRef = @ReceiptHeaderRef");
                    parameters.Add("ReceiptHeaderRef", request.ReceiptHeaderRef);
                }

                // Wrapped in % wildcards, so this is a contains match on CreatorForm after
                // trimming the input.
                if (!string.IsNullOrWhiteSpace(request.CreatorForm))
                {
                    sql.Append(" AND CreatorForm LIKE @CreatorForm");
                    parameters.Add("CreatorForm", "%" + request.CreatorForm.Trim() + "%");
                }

                // FromDate is compared as given, including any time part.
                if (request.FromDate.HasValue)
                {
                    sql.Append(" AND Date >= @FromDate");
                    parameters.Add("FromDate", request.FromDate.Value);
                }

                // The upper bound is exclusive at the midnight that starts the next day. For
                // example, a ToDate of some day at 15:30 becomes 00:00 on the following day, so
                // every row on that day matches, whatever its time.
                if (request.ToDate.HasValue)
                {
                    sql.Append(" AND Date < @ToDate");
                    parameters.Add("ToDate", request.ToDate.Value.Date.AddDays(1));
                }

                // One contains-pattern is matched against several columns with OR. The numeric
                // columns are converted to nvarchar first, so a search of "12" also matches ids
                // such as 112 or 1205.
                if (!string.IsNullOrWhiteSpace(request.Search))
                {
                    sql.Append(@"
                        AND
                        (
                            CONVERT(nvarchar(50), PaymentHeaderId) LIKE @Search
                            OR CONVERT(nvarchar(50), Number) LIKE @Search
                            OR Description LIKE @Search
                            OR Description_En LIKE @Search
                            OR CreatorForm LIKE @Search
                            OR CONVERT(nvarchar(50), DlRef) LIKE @Search
                            OR CONVERT(nvarchar(50), CurrencyRef) LIKE @Search
                            OR CONVERT(nvarchar(50), Type) LIKE @Search
                            OR CONVERT(nvarchar(50), State) LIKE @Search
                        )");

                    parameters.Add("Search", "%" + request.Search.Trim() + "%");
                }

                // Only these keys can reach ORDER BY, because the column name is pasted into the
                // SQL text. The lookup ignores case, so "number" maps to Number.
                Dictionary<string, string> sortColumns = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
                {
                    ["PaymentHeaderId"] = "PaymentHeaderId",
                    ["Number"] = "Number",
                    ["Date"] = "Date",
                    ["DlRef"] = "DlRef",
                    ["CurrencyRef"] = "CurrencyRef",
                    ["Type"] = "Type",
                    ["State"] = "State",
                    ["Amount"] = "Amount",
                    ["TotalAmount"] = "TotalAmount",
                    ["CreationDate"] = "CreationDate",
                    ["Version"] = "Version"
                };

                // A missing or unknown SortBy falls back to PaymentHeaderId instead of failing.
                string sortBy = sortColumns.TryGetValue(request.SortBy ?? string.Empty, out string? safeSortBy)
                    ? safeSortBy
                    : "PaymentHeaderId";

                string sortDirection = request.SortDesc ? "DESC" : "ASC";

                // OFFSET and FETCH need an ORDER BY clause, which is why sorting is always present
                // here.
                sql.Append($@"
                    ORDER BY {sortBy} {sortDirection}
                    OFFSET @Skip ROWS
                    FETCH NEXT @Take ROWS ONLY");

                // Skip.Value is known to be non-null here because of the normalisation above, and
                // Take.Value because of the check above.
                parameters.Add("Skip", request.Skip.Value);
                parameters.Add("Take", request.Take.Value);

                IEnumerable<DataModelsGetPaymentHeader> paymentResult =
                    await connection.QueryAsync<DataModelsGetPaymentHeader>(
                        sql.ToString(),
                        parameters,
                        transaction: transaction
                    );

                List<DataModelsGetPaymentHeader> payments = paymentResult.ToList();

                // With no headers there is nothing to attach, so the two child queries are skipped
                // and an empty list is returned.
                if (payments.Count == 0)
                {
                    transaction.Commit();
                    return new List<DataModelsGetPaymentHeader>();
                }

                // These ids are used to load only the children of the headers on this page.
                int[] paymentIds = payments.Select(x => x.PaymentHeaderId).ToArray();

                // Dapper expands the array parameter into a list of values for IN. Ordering by
                // PaymentChequeId keeps each header's cheques in key order inside its group.
                string chequesSql = @"
                    SELECT *
                    FROM RPA.PaymentCheque
                    WHERE PaymentHeaderRef IN @PaymentHeaderIds
                    ORDER BY PaymentHeaderRef, PaymentChequeId";

                IEnumerable<DataModelsGetPaymentCheque> chequeResult =
                    await connection.QueryAsync<DataModelsGetPaymentCheque>(
                        chequesSql,
                        new { PaymentHeaderIds = paymentIds },
                        transaction: transaction
                    );

                List<DataModelsGetPaymentCheque> cheques = chequeResult.ToList();

                string draftsSql = @"
                    SELECT *
                    FROM RPA.PaymentDraft
                    WHERE PaymentHeaderRef IN @PaymentHeaderIds
                    ORDER BY PaymentHeaderRef, PaymentDraftId";

                IEnumerable<DataModelsGetPaymentDraft> draftResult =
                    await connection.QueryAsync<DataModelsGetPaymentDraft>(
                        draftsSql,
                        new { PaymentHeaderIds = paymentIds },
                        transaction: transaction
                    );

                List<DataModelsGetPaymentDraft> drafts = draftResult.ToList();

                // Grouping keeps the order from the query, so each list is already sorted by
                // PaymentChequeId.
                Dictionary<int, List<DataModelsGetPaymentCheque>> chequesByPaymentHeaderId =
                    cheques
                        .GroupBy(x => x.PaymentHeaderRef)
                        .ToDictionary(
                            x => x.Key,
                            x => x.ToList()
                        );

                Dictionary<int, List<DataModelsGetPaymentDraft>> draftsByPaymentHeaderId =
                    drafts
                        .GroupBy(x => x.PaymentHeaderRef)
                        .ToDictionary(
                            x => x.Key,
                            x => x.ToList()
                        );

                // A header with no matching cheques or drafts is left with whatever those
                // properties already hold, since no assignment is made for it.
                foreach (DataModelsGetPaymentHeader payment in payments)
                {
                    if (chequesByPaymentHeaderId.TryGetValue(
                        payment.PaymentHeaderId,
                        out List<DataModelsGetPaymentCheque>? paymentCheques))
                    {
                        // The grouped list itself is assigned, not a copy.
                        payment.PaymentCheques = paymentCheques;
                    }

                    if (draftsByPaymentHeaderId.TryGetValue(
                        payment.PaymentHeaderId,
                        out List<DataModelsGetPaymentDraft>? paymentDrafts))
                    {
                        payment.PaymentDrafts = paymentDrafts;
                    }
                }

                // Committed even though nothing was written, which ends the transaction before the
                // connection is disposed.
                transaction.Commit();

                return payments;
            }
            catch
            {
                // Rolls back on both validation errors and query failures, then rethrows the
                // original exception.
                transaction.Rollback();
                throw;
            }
        }


    }
}
