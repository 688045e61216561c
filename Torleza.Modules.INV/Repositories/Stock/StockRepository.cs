/*
 * Inserts, updates, deletes and pages through INV.Stock rows with Dapper, and each call opens and
 * disposes its own connection from the injected factory. InsertStockAsync both creates and edits:
 * a missing or non-positive StockID means insert, and anything else means update. The new id comes
 * from the id-generation repository on the same connection and transaction. Writes run in a
 * transaction that is rolled back on any exception and rethrown as a plain Exception with a
 * prefixed message. GetStockAsync builds a parameterised SELECT from the request's optional
 * filters, then adds a sort column taken from a fixed map and OFFSET/FETCH paging.
 */
using Dapper;
using Microsoft.AspNetCore.Mvc;
using Torleza.Modules.INV.DataModels.Stock;
using Torleza.Modules.INV.DTOs.Stock;
using Torleza.Modules.INV.Repositories.Unit;
using Torleza.Modules.Shared;
using Torleza.Modules.Shared.Repositories;
using Torleza.Modules.Shared.Utilities;
using System.Data;

namespace Torleza.Modules.INV.Repositories.Stock
{
    public class StockRepository : IStockRepository
    {
        private readonly IDbConnectionFactory _connection;
        private readonly IIdGenerationRepository _idGenerationRepository;
        public StockRepository(IDbConnectionFactory connection, IIdGenerationRepository idGenerationRepository)
        {
            _connection = connection;
            _idGenerationRepository = idGenerationRepository;
        }
        /// <summary>
        /// Returns the generated StockID after an insert, or the caller's StockID after an update.
        /// Creator and LastModifier are always written as 1.
        /// </summary>
        public async Task<int> InsertStockAsync(DataModelsCreateStock stock)
        {
            using var connection=_connection.CreateConnection();
            // BeginTransaction needs an open connection, so the connection is opened here unless
            // the factory already returned it open.
            if(connection.State!=ConnectionState.Open)
                connection.Open();
            using var transaction=connection.BeginTransaction();
            try
            {
                if(stock.StockID==null || stock.StockID<1)
                {
                    // ایجاد انبار جدید
                    var newStockId= await _idGenerationRepository.GetNextIdAsync("INV.Stock",connection,transaction);
                    var now = DateTime.Now;

                    // An empty or null code, or the literal text "string" in any of these three
                    // casings, counts as no code supplied, so one is generated.
                    if(stock.Code == "" || stock.Code == "string" || stock.Code == "String" || stock.Code == "STRING" || stock.Code == null)
                    {
                        // The code is one above the highest numeric code stored, 10 for the first
                        // warehouse, so a generated code never repeats one in use.
                        var codes = await connection.QueryAsync<string>("SELECT Code FROM INV.Stock", null, transaction);
                        // Non-numeric codes count as 0. For example, stored codes "10", "15" and
                        // "A3" parse to 10, 15 and 0, so the new code is "16".
                        stock.Code = (codes.Select(c => long.TryParse(c, out var n) ? n : 0).DefaultIfEmpty(9).Max() + 1).ToString();
                    }
                    var insertQuery=@"
                    INSERT INTO INV.Stock
                    (
                        StockID,
                        Code,
                        Title,
                        Title_En,
                        IsActive,
                        Creator,
                        CreationDate,
                        LastModifier,
                        LastModificationDate,
                        Version
                    )
                    VALUES
                    (
                        @StockID,
                        @Code,
                        @Title,
                        @Title_En,
                        @IsActive,
                        @Creator,
                        @CreationDate,
                        @LastModifier,
                        @LastModificationDate,
                        @Version
                    )";
                    // Title and Title_En both get the converted Title, and a null Title is stored
                    // as the converted empty string. Creation and modification share one
                    // timestamp, with Version starting at 1.
                    await connection.ExecuteAsync(insertQuery, new
                    {
                        StockID = newStockId,
                        Code = stock.Code,
                        Title = LanguageConvertor.ArabicConvertor(stock.Title ?? ""),
                        Title_En = LanguageConvertor.ArabicConvertor(stock.Title ?? ""),
                        IsActive = 1,
                        Creator = 1,
                        CreationDate = now,
                        LastModifier = 1,
                        LastModificationDate = now,
                        Version=1
                    }, transaction);
                    transaction.Commit();
                    return newStockId;
                }
                else
                {
                    //ویرایش انبار موجود
                    var existingStock= await connection.QueryFirstOrDefaultAsync<int?>(@"
                        SELECT StockID
                        FROM INV.Stock
                        WHERE StockID = @StockID", new { StockID = stock.StockID }, transaction);
                    if(existingStock==null)
                        throw new Exception("انبار مورد نظر برای ویرایش یافت نشد");
                    int affected = 0;
                    // The same placeholder rule as on insert applies: a placeholder code leaves
                    // the stored Code untouched, while any other value overwrites it. Both
                    // branches bump Version, and ISNULL treats a null Version as 0, so it becomes
                    // 1.
                    if(stock.Code == "" || stock.Code == "string" || stock.Code == "String" || stock.Code == "STRING" || stock.Code == null)
                    {
                        var updateQuery =@"
                        UPDATE INV.Stock
                        SET
                            Title = @Title,
                            Title_En = @Title,
                            LastModifier = @LastModifier,
                            LastModificationDate = @LastModificationDate,
                            Version = ISNULL(Version, 0) + 1
                        WHERE StockID = @StockID";
                        affected=await connection.ExecuteAsync(updateQuery, new
                        {
                            StockID = stock.StockID,
                            Title = LanguageConvertor.ArabicConvertor(stock.Title ?? ""),
                            LastModifier=1,
                            LastModificationDate=DateTime.Now
                           
                        }, transaction);
                    }
                    else
                    {
                        var updateQuery=@"
                        UPDATE INV.Stock
                        SET
                            Code = @Code,
                            Title = @Title,
                            Title_En = @Title,
                            LastModifier = @LastModifier,
                            LastModificationDate = @LastModificationDate,
                            Version = ISNULL(Version, 0) + 1
                        WHERE StockID = @StockID";
                         affected=await connection.ExecuteAsync(updateQuery, new
                        {
                            StockID = stock.StockID,
                            Code = stock.Code,
                            Title = LanguageConvertor.ArabicConvertor(stock.Title ?? ""),
                            LastModifier = 1,
                            LastModificationDate = DateTime.Now

                        }, transaction);
                    }

                    // Zero affected rows is raised as an error, so the catch below rolls the
                    // transaction back rather than committing.
                    if (affected == 0)
                        throw new Exception("انبار ویرایش نشد");
                    transaction.Commit();
                    // StockID is non-null and at least 1 on this branch, so the cast cannot fail
                    // on null.
                    return (int)stock.StockID;
                }
            }
            catch(Exception ex)
            {
                // Every exception from the try block, including the not-found ones thrown above,
                // ends here. The caller gets only a new Exception whose message joins this prefix
                // and the original message.
                transaction.Rollback(); 
                throw new Exception("خطایی در ثبت انبار رخ داده است : "+ex.Message);
            }
        }
        /// <summary>
        /// Returns the number of rows deleted. A result of 0 is turned into an exception, so a
        /// successful return is never 0.
        /// </summary>
        public async Task<int> DeleteStockAsync(DataModelsDeleteStock stock)
        {
            using var connection = _connection.CreateConnection();
            if (connection.State != ConnectionState.Open)
                connection.Open();
            using var transaction = connection.BeginTransaction();
            try
            {
                var query = @"
                    DELETE FROM INV.Stock
                    WHERE StockID = @StockID";
                var affected= await connection.ExecuteAsync(query,new { StockID = stock.StockID }, transaction);
                if(affected==0)
                    throw new Exception("انبار مورد نظر یافت نشد");
                transaction.Commit();
                return affected;
            }
            catch (Exception ex)
            {
                transaction.Rollback();
                throw new Exception("خطایی در حذف انبار رخ داده است : " + ex.Message);
            }
        }
        /// <summary>
        /// Runs without a transaction. The query starts with WHERE 1 = 1 so that each filter can be
        /// appended with a leading AND.
        /// </summary>
        public async Task<List<DataModelsGetStock>> GetStockAsync(GetStockRequest request)
        {
            using var connection = _connection.CreateConnection();
            if (connection.State != ConnectionState.Open)
                connection.Open();
            try
            {
                var query = $@"
                    SELECT
                        *
                    FROM INV.Stock
                    WHERE 1 = 1";
                var filters=new List<string>();
                var parameters=new DynamicParameters();
                #region Filtring
                // The StockID filter is applied only for positive values. Null, 0 or a negative
                // value leaves the id unfiltered.
                if (request.StockID != null && request.StockID > 0)
                {
                    filters.Add("StockID = @StockID");
                    parameters.Add("StockID", request.StockID);
                }
                // An exact Code match is used unless the code is null, empty or the "string"
                // placeholder in these casings, in which case no Code filter is added.
                if (request.Code == null || request.Code == "" || request.Code == "String" || request.Code == "STRING" || request.Code=="string")
                {
                }
                else
                {
                    filters.Add("Code = @Code");
                    parameters.Add("Code", request.Code);
                }
                if (request.Title == null || request.Title == "" || request.Title == "String" || request.Title == "STRING" || request.Title=="string")
                {
                }
                else
                {
                    // This is a substring match. The search text passes through the same
                    // ArabicConvertor used when titles are written, so it compares like with like.
                    filters.Add("Title LIKE @Title");
                    parameters.Add("Title", $"%{LanguageConvertor.ArabicConvertor(request.Title)}%");
                }
                if (filters.Any())
                    query += " AND " + string.Join(" AND ", filters);
                #endregion

                #region Sorting
                // Only values from this map are ever placed into the SQL text. Keys match
                // case-insensitively, so "title" sorts by Title, while a null or unknown SortBy
                // falls back to StockID.
                var sortMap=new Dictionary<string,string>(StringComparer.OrdinalIgnoreCase)
                {
                    ["StockID"]="StockID",
                    ["Code"]="Code",
                    ["Title"]="Title"
                };
                var sortBy=sortMap.TryGetValue(request.SortBy??"",out var mappedSort)? mappedSort:"StockID";
                var sortDir=request.SortDesc? "DESC":"ASC";
                #endregion
                #region Pagination
                // For example, Skip = -5 and Take = 0 become OFFSET 0 and FETCH 50, and null
                // values take the same defaults.
                long skip=request.Skip??0;
                long take = request.Take ?? 50;
                if (skip < 0)
                    skip = 0;
                if (take <= 0)
                    take = 50;
                #endregion
                // OFFSET/FETCH is only valid after an ORDER BY, so the ORDER BY is always
                // appended, even when no sort was requested.
                query += $@"
                    ORDER BY {sortBy} {sortDir}
                    OFFSET @Skip ROWS
                    FETCH NEXT @Take ROWS ONLY";
                parameters.Add("Skip",skip);
                parameters.Add("Take",take);
                var Result = (await connection.QueryAsync<DataModelsGetStock>(query,parameters)).ToList();
                // An empty page, such as a Skip beyond the last row, throws instead of returning
                // an empty list. The catch below rethrows it with only the message kept.
                if (Result.Count == 0)
                    throw new Exception("انباری یافت نشد");
                return Result;
            }
            catch(Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
    }
}
