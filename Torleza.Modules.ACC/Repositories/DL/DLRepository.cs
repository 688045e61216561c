/*
 * Inserts, deletes and reads ACC.DL rows with Dapper over connections from the factory.
 * InsertDLAsync validates the model, takes the next id from the id repository and inserts, all
 * inside one transaction. DeleteDLAsync resolves the id from DLId or Code and deletes inside a
 * transaction. GetDLAsync builds a filtered, paged SELECT with a whitelisted sort and no
 * transaction. Titles pass through LanguageConvertor.ArabicConvertor on insert, and title and
 * search terms pass through it on read, so both sides compare the same converted text.
 */
using Torleza.Modules.ACC.DataModels.DL;
using Torleza.Modules.ACC.DTOs.DL;
using Torleza.Modules.Shared;
using Torleza.Modules.Shared.Repositories;
using Torleza.Modules.Shared.Utilities;
using Dapper;
using System.Data;
using System.Collections.Generic;

namespace Torleza.Modules.ACC.Repositories.DL
{
    public class DLRepository : IDLRepository
    {
        private readonly IDbConnectionFactory _dbConnectionFactory;
        private readonly IIdGenerationRepository _idGenerationRepository;
        public DLRepository(IDbConnectionFactory dbConnectionFactory, IIdGenerationRepository idGenerationRepository)
        {
            _dbConnectionFactory = dbConnectionFactory;
            _idGenerationRepository = idGenerationRepository;
        }

        public async Task<int> InsertDLAsync(DataModelsCreateDL dl)
        {
            using var connection = _dbConnectionFactory.CreateConnection();

            if (connection.State != ConnectionState.Open)
                connection.Open();

            // Validation runs inside the try, so a rejected model also rolls back the transaction
            // just opened before the exception is rethrown.
            using var transaction = connection.BeginTransaction();
            try
            {
                // Code, Title and Title_En are rejected when null, empty, a single space or the
                // placeholder text null or string in the listed casings. Other whitespace, such as
                // two spaces, passes.
                if (dl.Code is null or "" or "null" or "Null" or "NULL" or "string" or "String" or "STRING" or " ")
                    throw new Exception("کد تفصیلی الزامی است.");

                if (dl.Title is null or "" or "null" or "Null" or "NULL" or "string" or "String" or "STRING" or " ")
                    throw new Exception("عنوان تفصیلی الزامی است.");

                if (dl.Title_En is null or "" or "null" or "Null" or "NULL" or "string" or "String" or "STRING" or " ")
                    throw new Exception("عنوان انگلیسی تفصیلی الزامی است.");

                // Type must be positive, and IsActive must be given; false is accepted.
                if (dl.Type == null || dl.Type <= 0)
                    throw new Exception("نوع تفصیلی الزامی است.");

                if (dl.IsActive == null)
                    throw new Exception("وضعیت فعال بودن الزامی است.");


                // ایجاد شماره
                var dlId = await _idGenerationRepository.GetNextIdAsync(
                    "ACC.DL",
                    connection,
                    transaction);

                // The id above was obtained with this connection and transaction under the key
                // ACC.DL. One timestamp is taken so that CreationDate and LastModificationDate are
                // equal.
                var date = DateTime.Now;
                const string sql = @"
            INSERT INTO ACC.DL
            (
                DLId,
                Code,
                Title,
                Title_En,
                Type,
                Version,
                Creator,
                CreationDate,
                LastModifier,
                LastModificationDate,
                IsActive
            )
            VALUES
            (
                @DLId,
                @Code,
                @Title,
                @Title_En,
                @Type,
                @Version,
                @Creator,
                @CreationDate,
                @LastModifier,
                @LastModificationDate,
                @IsActive
            )";

                // Titles are stored in their ArabicConvertor form and Code as given. Version
                // starts at 1, and Creator and LastModifier are set to the constant 1.
                await connection.ExecuteAsync(
                    sql,
                    new
                    {
                        DLId = dlId,
                        Code = dl.Code,
                        Title = LanguageConvertor.ArabicConvertor(dl.Title),
                        Title_En = LanguageConvertor.ArabicConvertor(dl.Title_En),
                        Type = dl.Type,
                        Version = 1,
                        Creator = 1,
                        CreationDate = date,
                        LastModifier = 1,
                        LastModificationDate = date,
                        IsActive = dl.IsActive
                    },
                    transaction);

                // The commit happens only after the insert returns; the generated id is then
                // returned to the caller.
                transaction.Commit();

                return dlId;
            }
            catch
            {
                // Any failure, validation included, rolls back and rethrows with the original
                // stack trace.
                transaction.Rollback();
                throw;
            }
        }

        /// <summary>
        /// Deletes one DL row and returns its id. A positive DLId wins, and Code is then ignored.
        /// </summary>
        public async Task<int> DeleteDLAsync(DataModelsDeleteDL dl)
        {
            using var connection = _dbConnectionFactory.CreateConnection();

            if (connection.State != ConnectionState.Open)
                connection.Open();

            using var transaction = connection.BeginTransaction();
            try
            {
                var dlId = dl.DLId;

                // Without a positive DLId, the row is found by an exact Code match. For example,
                // DLId 0 with Code "A1" looks up the id (say 15), deletes row 15 and returns 15.
                if (dlId == null || dlId <= 0)
                {
                    if (string.IsNullOrWhiteSpace(dl.Code))
                        throw new Exception("شناسه تفصیلی یا کد تفصیلی را وارد کنید.");

                    // QuerySingleOrDefaultAsync yields null when no row has this code and throws
                    // when more than one row has it.
                    dlId = await connection.QuerySingleOrDefaultAsync<int?>(
                        @"
                    SELECT DLId
                    FROM ACC.DL
                    WHERE Code = @Code",
                        new
                        {
                            Code = dl.Code
                        },
                        transaction);

                    if (dlId == null)
                        throw new Exception("تفصیلی مورد نظر یافت نشد.");
                }

                var affectedRows =
                    await connection.ExecuteAsync(
                        @"
                DELETE FROM ACC.DL
                WHERE DLId = @DLId",
                        new
                        {
                            DLId = dlId.Value
                        },
                        transaction);

                // A positive DLId that matches no row deletes nothing and ends here, which rolls
                // back the transaction.
                if (affectedRows <= 0)
                    throw new Exception("تفصیلی حذف نشد.");

                transaction.Commit();

                return dlId.Value;
            }
            catch
            {
                transaction.Rollback();
                throw;
            }
        }
        public async Task<List<DataModelsGetDL>> GetDLAsync(GetDLRequest request)
        {
            using var connection = _dbConnectionFactory.CreateConnection();

            if (connection.State != ConnectionState.Open)
                connection.Open();

            // The 1 = 1 predicate lets each filter be appended as " AND ..." with no special case
            // for the first one.
            string sql = @"
        SELECT *
        FROM ACC.DL
        WHERE 1 = 1";

            var conditions = new List<string>();
            var parameters = new DynamicParameters();

            if (request.DLId != null && request.DLId > 0)
            {
                conditions.Add("DLId = @DLId");

                parameters.Add(
                    "DLId",
                    request.DLId);
            }

            // Null is not in the skip list, so a null Code adds Code LIKE '%%', which matches any
            // non-null Code.
            if (request.Code is not (" " or "string" or "STRING" or "String" or "Null" or "NULL" or "null" or ""))
            {
                conditions.Add("Code LIKE @Code");

                parameters.Add(
                    "Code",
                    "%" + request.Code + "%");
            }

            // Null reaches this branch too, hence the ?? "". The term passes through
            // ArabicConvertor before matching, as Save stores the title.
            if (request.Title is not (" " or "string" or "STRING" or "String" or "Null" or "NULL" or "null" or ""))
            {
                conditions.Add("Title LIKE @Title");

                parameters.Add(
                    "Title",
                    "%" + LanguageConvertor.ArabicConvertor(request.Title ?? "") + "%");
            }

            // A zero or negative Type means no type filter.
            if (request.Type != null && request.Type > 0)
            {
                conditions.Add("Type = @Type");

                parameters.Add(
                    "Type",
                    request.Type);
            }

            // Only null skips this filter; false returns inactive rows only.
            if (request.IsActive != null)
            {
                conditions.Add("IsActive = @IsActive");

                parameters.Add(
                    "IsActive",
                    request.IsActive);
            }

            // Search uses the placeholder skip list rather than a whitespace check, so two spaces
            // are searched. A null Search gives %% through ?? "", and the term is converted like
            // Title and matched against both Code and Title.
            if (request.Search is not (" " or "string" or "STRING" or "String" or "Null" or "NULL" or "null" or ""))
            {
                conditions.Add(@"
        (
            Code LIKE @Search
            OR Title LIKE @Search
        )");

                parameters.Add(
                    "Search",
                    "%" + LanguageConvertor.ArabicConvertor(request.Search ?? "") + "%");
            }

            if (conditions.Count > 0)
            {
                sql += " AND " +
                       string.Join(" AND ", conditions);
            }

            // A case-insensitive whitelist; only its values enter the ORDER BY text. An unknown or
            // null SortBy, such as ParentAccountRef, falls back to DLId.
            var allowedSort =
                new Dictionary<string, string>(
                    StringComparer.OrdinalIgnoreCase)
                {
                    ["DLId"] = "DLId",
                    ["Code"] = "Code",
                    ["Title"] = "Title",
                    ["Type"] = "Type",
                    ["IsActive"] = "IsActive"
                };

            var sortBy =
                allowedSort.TryGetValue(
                        request.SortBy ?? "",
                        out var sortColumn)
                    ? sortColumn
                    : "DLId";

            var sortOrder =
                request.SortDesc
                    ? "DESC"
                    : "ASC";

            // Paging is validated before any query runs. For example, Skip 0 with Take 10 returns
            // the first ten rows in the chosen order.
            if (request.Take <= 0)
                throw new Exception(
                    "Take باید بزرگتر از صفر باشد.");

            if (request.Skip < 0)
                throw new Exception(
                    "Skip نمی‌تواند منفی باشد.");

            // ORDER BY must come before OFFSET and FETCH; both paging values are passed as
            // parameters.
            sql += $@"
        ORDER BY {sortBy} {sortOrder}
        OFFSET @Skip ROWS
        FETCH NEXT @Take ROWS ONLY";

            parameters.Add(
                "Skip",
                request.Skip);

            parameters.Add(
                "Take",
                request.Take);

            var result =
                await connection.QueryAsync<DataModelsGetDL>(
                    sql,
                    parameters);

            return result.ToList();
        }
    }
}
