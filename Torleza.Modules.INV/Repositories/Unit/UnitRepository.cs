/*
 * Inserts, updates, deletes and pages through INV.Unit rows with Dapper, following the same
 * pattern as the stock repository. Each call opens its own connection from the injected factory,
 * and writes run in a transaction that is rolled back and rethrown on failure. InsertUnitAsync
 * inserts when UnitID is missing or below 1, using an id from the id-generation repository on the
 * same transaction; otherwise it updates the existing row. Titles here are stored and searched
 * exactly as given, with no text conversion. GetUnitAsync filters by id and title, sorts by a
 * whitelisted column and pages the result.
 */
using Dapper;
using Microsoft.AspNetCore.Mvc;
using Torleza.Modules.INV.DataModels.Unit;
using Torleza.Modules.INV.DTOs.Unit;
using Torleza.Modules.Shared;
using Torleza.Modules.Shared.Repositories;
using Torleza.Modules.Shared.Utilities;
using System.Data;

namespace Torleza.Modules.INV.Repositories.Unit
{
    public class UnitRepository : IUnitRepository
    {
        private readonly IDbConnectionFactory _dbConnectionFactory;
        private readonly IIdGenerationRepository _idGenerationRepository;
        public UnitRepository(IDbConnectionFactory dbConnectionFactory, IIdGenerationRepository idGenerationRepository)
        {
            _dbConnectionFactory = dbConnectionFactory;
            _idGenerationRepository = idGenerationRepository;
        }
        /// <summary>
        /// Returns the new UnitID on insert, or the stored row's UnitID on update. Creator and
        /// LastModifier are fixed at 1.
        /// </summary>
        public async Task<int> InsertUnitAsync(DataModelsCreateUnit unit)
        {
            using var connection=_dbConnectionFactory.CreateConnection();
            // The connection is opened only if needed, because BeginTransaction below requires an
            // open connection.
            if(connection.State!=ConnectionState.Open)
                connection.Open();
            using var transaction=connection.BeginTransaction();
            try
            {
                if (unit.UnitID ==null || unit.UnitID<1)
                {
                    // The id is requested with the current connection and transaction, so the
                    // lookup takes part in the same transaction as the insert.
                    var newUnitId=await _idGenerationRepository.GetNextIdAsync("INV.Unit",connection,transaction);
                    var now=DateTime.Now;

                    var insertQuery=@"
                    INSERT INTO INV.Unit
                    (
                        UnitID,
                        Title,
                        Title_En,
                        Version,
                        Creator,
                        CreationDate,
                        LastModifier,
                        LastModificationDate
                    )
                    VALUES
                    (
                        @UnitID,
                        @Title,
                        @Title_En,
                        @Version,
                        @Creator,
                        @CreationDate,
                        @LastModifier,
                        @LastModificationDate
                    )";
                    // Title_En is filled with the same Title value. Version starts at 1, and both
                    // timestamps share the same moment.
                    await connection.ExecuteAsync(insertQuery, new
                    {
                        UnitID = newUnitId,
                        Title = unit.Title,
                        Title_En = unit.Title,
                        Version = 1,
                        Creator = 1,
                        CreationDate = now,
                        LastModifier = 1,
                        LastModificationDate = now
                    },transaction);
                    transaction.Commit();
                    return newUnitId;
                }
                else
                {
                    // The whole row is loaded, and its UnitID, rather than the caller's value,
                    // drives both the update and the return value.
                    var existingUnit=await connection.QueryFirstOrDefaultAsync<DataModelsGetUnit>(@"
                        SELECT *
                        FROM INV.Unit
                        WHERE UnitID = @UnitID", new { UnitID = unit.UnitID },transaction );
                    if(existingUnit==null)
                        throw new Exception("واحد مورد نظر برای ویرایش یافت نشد");
                    // Version goes up by one on each edit, and a null Version counts as 0.
                    var updateQuery=@"
                        UPDATE INV.Unit
                        SET
                            Title = @Title,
                            Title_En = @Title_En,
                            LastModifier = @LastModifier,
                            LastModificationDate = @LastModificationDate,
                            Version = ISNULL(Version, 0) + 1
                        WHERE UnitID = @UnitID";
                    var affected=await connection.ExecuteAsync(updateQuery, new
                    {
                        UnitID = existingUnit.UnitID,
                        Title = unit.Title,
                        Title_En = unit.Title,
                        LastModifier = 1,
                        LastModificationDate = DateTime.Now
                    },transaction);
                    // Zero updated rows throws, so control jumps to the catch and the transaction
                    // is rolled back instead of committed.
                    if(affected==0)
                        throw new Exception("واحد ویرایش نشد");
                    transaction.Commit();
                    return existingUnit.UnitID;
                }
            }
            catch (Exception ex)
            {
                // The caller receives a new Exception whose message is this prefix followed by the
                // original message.
                transaction.Rollback();
                throw new Exception("خطایی در ثبت واحد رخ داده است : " + ex.Message);
            }
        }
        /// <summary>
        /// Returns the count of deleted rows. Zero rows throws, so a normal return is never 0.
        /// </summary>
        public async Task<int> DeleteUnitAsync(DataModelsDeleteUnit unit)
        {
            using var connection=_dbConnectionFactory.CreateConnection();
            if(connection.State!=ConnectionState.Open)
                connection.Open();
            using var transaction=connection.BeginTransaction();
            try
            {
                var query=@"
                    DELETE FROM INV.Unit
                    WHERE UnitID = @UnitID";
                var affected=await connection.ExecuteAsync(query,new { UnitID = unit.UnitID }, transaction);
                if(affected==0)
                    throw new Exception("واحد مورد نظر یافت نشد");
                transaction.Commit();
                return affected;
            }
            catch (Exception ex)
            {
                transaction.Rollback();
                throw new Exception("خطایی در حذف واحد رخ داده است : " + ex.Message);
            }
        }
        /// <summary>
        /// Read-only, so no transaction is used. WHERE 1 = 1 lets each optional filter be added
        /// with AND.
        /// </summary>
        public async Task<List<DataModelsGetUnit>> GetUnitAsync(GetUnitRequest request)
        {
            using var connection=_dbConnectionFactory.CreateConnection();
            if(connection.State!=ConnectionState.Open)
                connection.Open();
            try
            {
                var query=$@"SELECT * FROM INV.Unit WHERE 1 = 1 ";
                var filters=new List<string>();
                var parameters=new DynamicParameters();

                #region Filtring 
                // The UnitID filter is used only when the value is positive.
                if(request.UnitID!=null && request.UnitID >0)
                {
                    filters.Add("UnitID = @UnitID");
                    parameters.Add("UnitID", request.UnitID);
                }
                // Null, empty or "string" in these three casings skips the title filter. Otherwise
                // the raw text is wrapped as %text% for a substring match.
                if(request.Title==null || request.Title=="" ||request.Title=="STRING"||request.Title=="string"|| request.Title=="String")
                {}
                else
                {
                    filters.Add("Title LIKE @Title");
                    parameters.Add("Title",$"%{request.Title}%");
                }
                if(filters.Any())
                    query+=" AND "+string.Join(" AND ",filters);
                #endregion
                #region Sort
                // Sort keys match case-insensitively, and only map values reach the SQL. For
                // example, "unitid" sorts by UnitID, while null or unknown values also fall back
                // to UnitID.
                var sortMap=new Dictionary<string,string>(StringComparer.OrdinalIgnoreCase)
                {
                    ["UnitID"]="UnitID",
                    ["Title"]="Title"
                }; 
                var sortBy=sortMap.TryGetValue(request.SortBy??"",out var mappedSort)? mappedSort:"UnitID";
                var sortDir=request.SortDesc? "DESC":"ASC";
                #endregion
                #region Pagination
                // A negative Skip becomes 0, and a null, zero or negative Take becomes 50. For
                // example, Skip = -1 and Take = null give OFFSET 0 and FETCH 50.
                long skip=request.Skip??0;
                long take=request.Take??50;
                if(skip<0)
                    skip=0;
                if(take<=0)
                    take=50;
                #endregion
                query+=$@"
                    ORDER BY {sortBy} {sortDir}
                    OFFSET @Skip ROWS
                    FETCH NEXT @Take ROWS ONLY";
                parameters.Add("Skip",skip);
                parameters.Add("Take",take);
                var Result=(await connection.QueryAsync<DataModelsGetUnit>(query,parameters)).ToList();
                // An empty result throws rather than returning an empty list. The catch rethrows
                // it as a new Exception carrying only the message.
                if (Result.Count==0)
                    throw new Exception("واحدی یافت نشد");
                return Result;
            }
            catch(Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
    }
}
