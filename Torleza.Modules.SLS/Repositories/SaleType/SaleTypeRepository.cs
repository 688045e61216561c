/*
 * Reads sale type rows from SLS.SaleType with Dapper, optionally narrowed to one id, then sorted
 * and paged. Each call opens its own connection and wraps the query in a transaction. An empty
 * result raises an exception instead of returning an empty list.
 */
using Dapper;
using System.Data;
using System.Linq;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Torleza.Modules.Shared;
using Torleza.Modules.Shared.Repositories;
using Torleza.Modules.SLS.DataModels.SaleType;
using Torleza.Modules.SLS.DTOs.SaleType;

namespace Torleza.Modules.SLS.Repositories.SaleType;

public class SaleTypeRepository(IDbConnectionFactory dbConnectionFactory, IIdGenerationRepository idGenerationRepository)
    : ISaleTypeRepository
{
    private readonly IDbConnectionFactory _dbConnectionFactory = dbConnectionFactory;
    private readonly IIdGenerationRepository _idGenerationRepository = idGenerationRepository;
 
    public async Task<List<DataModelsGetSaleType>> GetSaleTypeAsync(GetSaleTypeRequest SaleType)
    {
        using var connection = _dbConnectionFactory.CreateConnection();

        if (connection.State != ConnectionState.Open)
        {
            connection.Open();
        }

        using var transaction = connection.BeginTransaction();

        try
        {

            var sql = @"SELECT * FROM SLS.SaleType   WHERE SaleTypeID > 0 ";

                  
            var filters = new List<string>();

            
            // An id of zero or less adds no filter, so every row with a positive id is returned.
            if (SaleType.SaleTypeId > 0) filters.Add("SaleTypeId = @SaleTypeId");

          
           if (filters.Any())
             {
                    sql = sql + " AND (" + string.Join(" OR ", filters) + ")";
             }
            
            


            var allowedSort = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
            {
                ["SaleTypeId"] = "SaleTypeId"
            };
            // SortBy is matched case-insensitively, and a null or unknown value falls back to
            // SaleTypeId, so only whitelisted names reach the SQL text.
            var sortCol = allowedSort.TryGetValue(SaleType.SortBy ?? "", out var c) ? c : "SaleTypeId";
            var sortDir = (SaleType.SortDesc) ? "DESC" : "ASC";
            sql += $" ORDER BY {sortCol} {sortDir} OFFSET @Skip ROWS FETCH NEXT @Take ROWS ONLY";


            // Missing Skip and Take default to 0 and 50, so a request with neither returns the
            // first 50 rows.
            var saleTypes = await connection.QueryAsync<DataModelsGetSaleType>(sql, new
            {
                SaleType.SaleTypeId,
                Skip = SaleType.Skip ?? 0,
                Take = SaleType.Take ?? 50
            }, transaction);

            if (saleTypes.Any())
            {
                return saleTypes.ToList();
            }
            else
            {
                throw new Exception("نوع فروشپ یافت نشد");
            }


        }
        catch (Exception ex)
        {
            // Rollback runs on any failure, including the not-found exception above, and only the
            // message is kept in the rethrown exception.
            transaction.Rollback();
            throw new Exception(ex.Message);

        }


    }
}
