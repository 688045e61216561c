/*
 * Reads rows of SLS.PriceNoteItem with optional filters, a checked sort column and paging, and
 * maps them to DataModelsPriceNoteItem. Each call gets its own connection from the injected
 * factory and builds the SQL text step by step. Filters are appended as AND conditions, then an
 * ORDER BY and OFFSET/FETCH clause. The query runs through Dapper inside a transaction on that
 * connection.
 */
using Dapper;
using Microsoft.Extensions.Options;
using Torleza.Modules.Shared;
using Torleza.Modules.Shared.Repositories;
using Torleza.Modules.SLS.DataModels.PriceNoteItem;
using Torleza.Modules.SLS.DTOs.PriceNoteItem;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace Torleza.Modules.SLS.Repositories.PriceNoteItem
{
    public class PriceNoteItemRepository : IPriceNoteItemRepository
    {
        private readonly IDbConnectionFactory _dbConnectionFactory;
        private readonly IIdGenerationRepository _idGenerationRepository;

        public PriceNoteItemRepository(
            IDbConnectionFactory dbConnectionFactory,
            IIdGenerationRepository idGenerationRepository)
        {
            _dbConnectionFactory = dbConnectionFactory;
            _idGenerationRepository = idGenerationRepository;
        }

      

        /// <summary>
        /// Each filter field counts as set only when it is above zero, so 0 and negative values
        /// turn that filter off rather than match rows.
        /// </summary>
        public async Task<List<DataModelsPriceNoteItem>> GetPriceNoteItemAsync(GetPriceNoteItemRequest PriceNoteItem)
        {
            using var connection = _dbConnectionFactory.CreateConnection();
            // BeginTransaction needs an open connection, so the connection is opened here unless
            // the factory already opened it.
            if (connection.State != ConnectionState.Open)
            {
                connection.Open();
            }

            using var transaction = connection.BeginTransaction();
            try
            {
                // The fixed PriceNoteItemID > 0 clause lets the optional conditions always be
                // appended with a leading AND.
                string query = @"SELECT * FROM SLS.PriceNoteItem  WHERE PriceNoteItemID > 0 ";

                var conditions = new List<string>();

                if (PriceNoteItem.ItemRef > 0)
                {
                    conditions.Add("ItemRef = @ItemRef");
                }

                if (PriceNoteItem.PriceNoteItemID > 0)
                {
                    conditions.Add("PriceNoteItemID = @PriceNoteItemID");
                }


                if (PriceNoteItem.SaleTypeRef > 0)
                {
                    conditions.Add("SaleTypeRef= @SaleTypeRef");
                }

                if (conditions.Any())
                {
                    // The set filters are joined with AND, so a row must match every one of them;
                    // with no filter set, every row with a positive ID is returned.
                    query += " AND (" + string.Join(" AND ", conditions) + ")";
                }




                // An ORDER BY column cannot be a SQL parameter, so only names found in this
                // case-insensitive map reach the SQL text; for example "itemref" becomes ItemRef.
                var sortMap = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
                {
                    ["PriceNoteItemID"] = "PriceNoteItemID",
                    ["ItemRef"] = "ItemRef",
                    ["SaleTypeRef"] = "SaleTypeRef",

                };

                // A null, empty or unknown SortBy falls back to PriceNoteItemID.
                var sortColumn = sortMap.TryGetValue(
                    PriceNoteItem.SortBy ?? "",
                    out var resolved) ? resolved : "PriceNoteItemID";

                var sortDirection = PriceNoteItem.SortDesc ? "DESC" : "ASC";

                // SQL Server allows OFFSET/FETCH only after an ORDER BY, which is why the two
                // clauses are appended together.
                query += $" ORDER BY {sortColumn} {sortDirection}" +
                         " OFFSET @Skip ROWS FETCH NEXT @Take ROWS ONLY";

                // Every filter value is sent even when its condition was left out, and SQL Server
                // ignores parameters the text does not use. With Skip=100 and Take unset, rows 101
                // to 150 of the sorted result are returned.
                var PriceNoteItemResult = await connection.QueryAsync<DataModelsPriceNoteItem>(query,
                    new
                    {
                        PriceNoteItem.SaleTypeRef,
                        PriceNoteItem.PriceNoteItemID,
                        PriceNoteItem.ItemRef,
                        Skip = PriceNoteItem.Skip ?? 0,
                        Take = PriceNoteItem.Take ?? 50
                    }, transaction);

                if (PriceNoteItemResult.Any())
                {
                    return PriceNoteItemResult.ToList();
                }
                else
                {
                    // An empty result is returned as an empty list, which the controller answers
                    // as not found.
                    return new List<DataModelsPriceNoteItem>();
                }

            }
            catch (Exception ex)
            {
                // Query failures end here; the transaction is rolled back and the original
                // exception is passed on.
                transaction.Rollback();
                throw;

            }
        }
    }
}
