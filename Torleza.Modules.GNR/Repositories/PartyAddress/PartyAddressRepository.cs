/*
 * Reads, inserts and deletes party address rows through Dapper, opening a fresh connection from
 * the injected factory on each call. The read joins optional filters into one bracketed AND group,
 * with an id filter overriding the search and party filters, then sorts by a whitelisted column
 * and pages with OFFSET/FETCH. The insert runs in one transaction: it takes the next id from the
 * id-generation repository, handing it the same connection and transaction, then inserts a row
 * built from the request and commits only when a row was written.
 */
using Dapper;
using Torleza.Modules.GNR.DataModels.PartyAddress;
using Torleza.Modules.GNR.DTOs.PartyAddress;
using Torleza.Modules.Shared;
using Torleza.Modules.Shared.Repositories;
using Torleza.Modules.Shared.Utilities;
using System.Data;

namespace Torleza.Modules.GNR.Repositories.PartyAddress
{
    public class PartyAddressRepository : IPartyAddressRepository
    {
        private readonly IDbConnectionFactory _dbConnectionFactory;
        private readonly IIdGenerationRepository _idGenerationRepository;

        public PartyAddressRepository(IDbConnectionFactory dbConnectionFactory
            ,IIdGenerationRepository idGenerationRepository)
        {
            _dbConnectionFactory = dbConnectionFactory;
            _idGenerationRepository = idGenerationRepository;
        }

        public async Task<List<DataModelsGetPartyAddress>> GetPartyAddressAsync(GetPartyAddressRequest partyAddress)
        {
            using var connection = _dbConnectionFactory.CreateConnection();
            if (connection.State != ConnectionState.Open)
                connection.Open();

            var AQuery = "SELECT * " +
                         "FROM GNR.PartyAddress " +
                         "WHERE PartyAddressId > 0";

            // Filters are collected first and joined into one bracketed group; with none, only the
            // base WHERE remains.
            var AConditions = new List<string>();

            // A positive id skips both other filters, e.g. PartyAddressId 7 with PartyRef 3
            // filters on the id alone.
            if (partyAddress.PartyAddressId is > 0)
                AConditions.Add("PartyAddressId = @PartyAddressId");
            else
            {
                if (!string.IsNullOrWhiteSpace(partyAddress.Search))
                    AConditions.Add("Address LIKE @Search");

                if (partyAddress.PartyRef is > 0)
                    AConditions.Add("PartyRef = @PartyRef");
            }

            // E.g. Search "x" and PartyRef 3 append " AND (Address LIKE @Search AND PartyRef =
            // @PartyRef)".
            if (AConditions.Any())
                AQuery += " AND (" + string.Join(" AND ", AConditions) + ")";

            var SortableColumns =
                new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
                {
                    ["PartyAddressId"] = "PartyAddressId",
                    ["Address"] = "Address"
                };

            // Case-insensitive lookup; a null or unknown SortBy sorts by PartyAddressId.
            var SortColumn = SortableColumns.TryGetValue(partyAddress.SortBy ?? "", out var col)
                ? col
                : "PartyAddressId";

            var Direction = partyAddress.SortDesc ? "DESC" : "ASC";

            AQuery += $" ORDER BY {SortColumn} {Direction} OFFSET @Skip ROWS FETCH NEXT @Take ROWS ONLY";

            // All filter values are sent whether used or not; Search is wrapped in % for a
            // contains match and Take defaults to 50.
            var result = await connection.QueryAsync<DataModelsGetPartyAddress>(AQuery, new
            {
                partyAddress.PartyAddressId,
                partyAddress.PartyRef,
                Search = $"%{LanguageConvertor.ArabicConvertor(partyAddress.Search)}%",
                Skip = partyAddress.Skip ?? 0,
                Take = partyAddress.Take ?? 50
            });

            return result.ToList();
        }

        /// <summary>
        /// Returns the new id on success, 0 when the insert affects no rows, and on any exception
        /// rolls back and throws a new Exception with the same message.
        /// </summary>
        public async Task<int> CreatePartyAddressAsync(DataModelsCreatePartyAddress partyAddress)
        {
            using var connection = _dbConnectionFactory.CreateConnection();
            if (connection.State != ConnectionState.Open)
                connection.Open();
            using var transaction = connection.BeginTransaction();
            try
            {
                // Checked inside the try, so this throw passes through the rollback in the catch
                // before leaving; no id has been requested yet.
                if (partyAddress.PartyRef is <= 0 or null)
                    throw new Exception("مشتری انتخاب نشده است");

                var id = await _idGenerationRepository.GetNextIdAsync("GNR.PartyAddress",
                    connection, transaction);

                var Query = "INSERT INTO [GNR].[PartyAddress] ([PartyAddressId] ,[PartyRef] ,[IsMain] ,[Type] ,[Address] ,[LocationRef] ,[ZipCode] ,[Adress_En] ,[Version] ,[Latitude] ,[Longitude] ,[Title] ,[Guid] ,[BranchCode]) VALUES (@PartyAddressId ,@PartyRef ,@IsMain ,@Type ,@Address ,@LocationRef ,@ZipCode ,@Adress_En ,@Version ,@Latitude ,@Longitude ,@Title ,@Guid ,@BranchCode)";

                // DynamicParameters reads the model's public properties, so each name must match
                // an @ placeholder; IsMain is forced to 0, Type defaults to 6, Version starts at
                // 1, Adress_En repeats the converted Address, and Latitude, Longitude, Guid and
                // BranchCode stay null.
                var Param = new DynamicParameters(new Models.PartyAddress.PartyAddress()
                {
                    PartyAddressId = id,
                    PartyRef = (int)partyAddress.PartyRef,
                    IsMain = 0,
                    Type = partyAddress.Type ?? 6,
                    Address = LanguageConvertor.ArabicConvertor(partyAddress.Address),
                    Adress_En = LanguageConvertor.ArabicConvertor(partyAddress.Address),
                    LocationRef = partyAddress.LocationRef,
                    ZipCode = partyAddress.ZipCode,
                    Title = LanguageConvertor.ArabicConvertor(partyAddress.Title),
                    Version = 1
                });

                var r = await connection.ExecuteAsync(Query, Param, transaction);

                // With no affected row it returns 0 without committing, so the transaction is
                // disposed uncommitted.
                if (r > 0)
                    transaction.Commit();
                else
                    return 0;

                return id;
            }
            catch (Exception e)
            {
                transaction.Rollback();
                // Only the message is carried over; the original exception type, inner exception
                // and stack trace are not.
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// A null id is sent as 0; the result is the affected row count, so 0 means no row matched.
        /// </summary>
        public async Task<int> DeletePartyAddressAsync(DataModelsDeletePartyAddress partyAddress)
        {
            using var connection = _dbConnectionFactory.CreateConnection();
            if (connection.State != ConnectionState.Open)
                connection.Open();

            return await connection.ExecuteAsync("DELETE FROM [GNR].[PartyAddress] WHERE PartyAddressId = @PartyAddressId",
                new { PartyAddressId = partyAddress.PartyAddressId ?? 0 });
        }
    }
}
