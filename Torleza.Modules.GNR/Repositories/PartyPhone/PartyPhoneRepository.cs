/*
 * Reads, creates or updates, and deletes rows of the GNR.PartyPhone table through Dapper. Each
 * method opens its own connection from the injected factory and runs its statements inside one
 * transaction on it. Reads build a filtered, sorted and paged SELECT from a request object. The
 * write method validates the incoming model, then either updates the phone of an existing row or
 * inserts a new one under an id drawn on the same connection and transaction. On failure each
 * method rolls back and throws a new Exception carrying only the original message.
 */
using Dapper;
using Torleza.Modules.GNR.DataModels.PartyPhone;
using Torleza.Modules.GNR.DTOs.PartyPhone;
using Torleza.Modules.GNR.Models.PartyPhone;
using Torleza.Modules.Shared;
using Torleza.Modules.Shared.Repositories;
using System.Data;

namespace Torleza.Modules.GNR.Repositories.PartyPhone
{
    public class PartyPhoneRepository: IPartyPhoneRepository
    {
        private readonly IDbConnectionFactory _dbConnectionFactory;
        private readonly IIdGenerationRepository _idGenerationRepository;

        public PartyPhoneRepository(IDbConnectionFactory dbConnectionFactory
            ,IIdGenerationRepository idGenerationRepository)
        {
            _dbConnectionFactory = dbConnectionFactory;
            _idGenerationRepository = idGenerationRepository;
        }

        /// <summary>
        /// Builds the query from fixed fragments and whitelisted column names, and passes every
        /// caller value as a Dapper parameter. A positive PartyPhoneId filters by id alone and
        /// ignores Search and PartyRef. Otherwise those two become conditions joined with OR, so a
        /// request with both returns rows matching either. With no usable filter, only the
        /// PartyPhoneID &gt; 0 base clause applies.
        /// </summary>
        public async Task<List<DataModelsGetPartyPhone>> GetPartyPhoneAsync(GetPartyPhoneRequest partyPhone)
        {
            using var connection = _dbConnectionFactory.CreateConnection();
            if (connection.State != ConnectionState.Open)
                connection.Open();
            using var transaction = connection.BeginTransaction();
            try
            {
                var AQuery = "SELECT * " +
                             "FROM GNR.PartyPhone " +
                             "WHERE PartyPhoneID > 0";

                var AConditions = new List<string>();

                if(partyPhone.PartyPhoneId is >0)
                    AConditions.Add("PartyPhoneId = @PartyPhoneId");

                else
                {
                    // Empty text, a single space and literal placeholder words such as "null" or
                    // "string" count as no search.
                    if (partyPhone.Search is not (null or "null" or "NULL" or "string"
                                                  or "STRING" or "String" or " " or ""))
                        AConditions.Add("Phone LIKE @Search");

                    if (partyPhone.PartyRef is > 0)
                        AConditions.Add("PartyRef = @PartyRef");
                }

                if (AConditions.Any())
                    AQuery += " AND (" + string.Join(" OR ", AConditions) + ")";

                var SortableColumns =
                    new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
                    {
                        ["PartyPhoneId"] = "PartyPhoneId",
                        ["Phone"] = "Phone"
                    };

                // SortBy is matched case-insensitively, and only the mapped dictionary value
                // enters the SQL. Null becomes "", and any unknown name falls back to
                // PartyPhoneId: "phone" sorts by Phone, while "Name" sorts by PartyPhoneId.
                var SortColumn = SortableColumns.TryGetValue(partyPhone.SortBy ?? "", out var col)
                    ? col
                    : "PartyPhoneId";

                var Direction = partyPhone.SortDesc ? "DESC" : "ASC";

                // OFFSET/FETCH needs the ORDER BY ahead of it. Skip defaults to 0 and Take to 50
                // in the parameter object below, so a request with neither returns the first 50
                // rows.
                AQuery += $" ORDER BY {SortColumn} {Direction} OFFSET @Skip ROWS FETCH NEXT @Take ROWS ONLY";

                // Search is wrapped in % on both sides, so "912" matches any phone containing it.
                // The parameter is sent even when the LIKE condition was not added.
                var result = await connection.QueryAsync<DataModelsGetPartyPhone>(AQuery, new
                {
                    partyPhone.PartyPhoneId,
                    partyPhone.PartyRef,
                    Search = $"%{partyPhone.Search}%",
                    Skip = partyPhone.Skip ?? 0,
                    Take = partyPhone.Take ?? 50
                }, transaction);

                // An empty page comes back as an empty list, so paging past the last row or a
                // party with no phones gives no rows rather than an error.
                return result.ToList();
            }
            catch (Exception e)
            {
                transaction.Rollback();
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// Returns the affected row's id, or 0 when the UPDATE or INSERT touched no row, in which
        /// case nothing is committed. All validation runs before any statement. Its exceptions go
        /// through the catch, which rolls back and rethrows.
        /// </summary>
        public async Task<int> CreatePartyPhoneAsync(DataModelsCreatePartyPhone partyPhone)
        {
            using var connection = _dbConnectionFactory.CreateConnection();
            if (connection.State != ConnectionState.Open)
                connection.Open();
            using var transaction = connection.BeginTransaction();
            try
            {
                if(partyPhone.PartyRef is <= 0 or null)
                    throw new Exception("مشتری انتخاب نشده است");

                // Phone must be exactly 11 characters long; a null Phone gives a null length,
                // which also fails.
                if(partyPhone.Phone?.Length != 11)
                    throw new Exception("شماره الگوی اشتباهی دارد");

                if(partyPhone.Type is <=0 or null)
                    throw new Exception("نوع وارد شده اشتباه است");

                // Only an IsMain of exactly 0 passes; null or any other value is rejected.
                if(partyPhone.IsMain is not 0)
                    throw new Exception("نوع فرعی اصلی اشتباه است");

                // Update
                if (partyPhone.PartyPhoneId is > 0)
                {
                    // Only Phone is written on update. PartyRef, Type and IsMain are validated
                    // above but not stored, and Version is left unchanged.
                    var AQuery = "UPDATE [GNR].[PartyPhone] " +
                                 "SET [Phone] = @Phone " +
                                 "WHERE PartyPhoneId = @PartyPhoneId";

                    var AParam = new DynamicParameters(new Models.PartyPhone.PartyPhone()
                    {
                        PartyPhoneId = (int)partyPhone.PartyPhoneId,
                        Phone = partyPhone.Phone ?? ""
                    });

                    var res = await connection.ExecuteAsync(AQuery, AParam, transaction);

                    if (res > 0)
                        transaction.Commit();
                    else
                        return 0;

                    return (int)partyPhone.PartyPhoneId;
                }

                // Create
                var id =await new IdGenerationRepository().GetNextIdAsync("GNR.PartyPhone",
                    connection, transaction);

                // The id is requested on this connection and transaction before the INSERT runs. A
                // new row always starts with Version 1 and IsMain 0.
                var Query = "INSERT INTO [GNR].[PartyPhone] " +
                            "([PartyPhoneId] " +
                            ",[PartyRef] " +
                            ",[IsMain] " +
                            ",[Type] " +
                            ",[Phone] " +
                            ",[Version]) " +
                            "VALUES " +
                            "(@PartyPhoneId " +
                            ",@PartyRef " +
                            ",@IsMain " +
                            ",@Type " +
                            ",@Phone " +
                            ",@Version)";

                var Param = new DynamicParameters(new Models.PartyPhone.PartyPhone()
                {
                    PartyPhoneId = id,
                    Phone = partyPhone.Phone ?? "",
                    Type = (int)partyPhone.Type,
                    IsMain = 0,
                    PartyRef = (int)partyPhone.PartyRef,
                    Version = 1
                });

                var r = await connection.ExecuteAsync(Query, Param, transaction);

                if (r > 0)
                    transaction.Commit();
                else
                    return 0;

                return id;
            }
            catch (Exception e)
            {
                transaction.Rollback();
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// Returns the number of rows deleted and commits only when that count is above zero. A
        /// request with neither a positive id nor a real phone value is rejected first, using a
        /// placeholder list like the search filter's.
        /// </summary>
        public async Task<int> DeletePartyPhoneAsync(DataModelsDeletePartyPhone partyPhone)
        {
            using var connection = _dbConnectionFactory.CreateConnection();
            if (connection.State != ConnectionState.Open)
                connection.Open();
            using var transaction = connection.BeginTransaction();
            try
            {
                if (partyPhone.PartyPhoneId is <= 0 or null && (partyPhone.Phone?.Length == 0 ||
                                                        partyPhone.Phone == null ||
                                                      partyPhone.Phone is "null" or "0" or
                                                    "string" or "String" or "STRING" or "NULL" or "Null"))
                    throw new Exception("جهت حذف باید یکی از شرط ها برقرار باشد");

                // A positive id takes precedence and removes only that row; without one, every
                // row holding that phone number is removed and the returned count can exceed one.
                var AQuery = "DELETE FROM [GNR].[PartyPhone] " +
                             "WHERE PartyPhoneId = @PartyPhoneId OR (@PartyPhoneId <= 0 AND Phone = @Phone)";
                // A null id becomes 0, which turns on the @PartyPhoneId <= 0 branch of the WHERE
                // clause. A null phone becomes "", a case the guard above has already rejected
                // whenever no id is given.
                var AParam = new DynamicParameters(new Models.PartyPhone.PartyPhone()
                {
                    PartyPhoneId = partyPhone.PartyPhoneId ?? 0,
                    Phone = partyPhone.Phone ?? ""
                });

                var result = await connection.ExecuteAsync(AQuery, AParam, transaction);

                // With zero rows deleted nothing is committed, and the caller receives 0 rather
                // than an exception.
                if (result > 0)
                    transaction.Commit();

                return result;
            }
            catch (Exception e)
            {
                transaction.Rollback();
                throw new Exception(e.Message);
            }
        }
    }
}
