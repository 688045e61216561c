/*
 * Reads, creates, edits and deletes parties in a SQL Server database through Dapper. Each public
 * method opens its own connection from the injected factory and runs its statements in one
 * transaction on it. A created party spans several tables: a Type 2 row in ACC.DL holding its code
 * and display title, a GNR.Party row that points to it through DLRef, an optional main phone and
 * main address, and an FMK.ExtraData row. Every new id comes from the id repository on the same
 * connection and transaction. Editing rewrites the DL title and the party, phone and address
 * columns in place, and deleting removes the phone, address and party rows of one party found by
 * id or by numeric DL code.
 */
using Dapper;
using Torleza.Modules.GNR.DataModels.Party;
using Torleza.Modules.GNR.DataModels.PartyAddress;
using Torleza.Modules.GNR.DataModels.PartyPhone;
using Torleza.Modules.GNR.DTOs.Party;
using DL = Torleza.Modules.ACC.DataModels.DL.DataModelsGetDL;
using Torleza.Modules.GNR.Models.ExtraData;
using Torleza.Modules.GNR.Models.PartyAddress;
using Torleza.Modules.GNR.Models.PartyPhone;
using Torleza.Modules.Shared;
using Torleza.Modules.Shared.Repositories;
using Torleza.Modules.Shared.Utilities;
using System.Data;

namespace Torleza.Modules.GNR.Repositories.Party
{
    /// <summary>
    /// Holds no state besides its two injected dependencies, so each call works on a connection
    /// that it creates and disposes itself.
    /// </summary>
    public class PartyRepository : IPartyRepository
    {
        /// <summary>
        /// Gives a new connection for every call; each method disposes it through using.
        /// </summary>
        private readonly IDbConnectionFactory _dbConnectionFactory;
        /// <summary>
        /// Hands out the next primary key for a named table; create passes it the open connection
        /// and transaction so the ids are taken within the same unit of work as the inserts.
        /// </summary>
        private readonly IIdGenerationRepository _idGenerationRepository;

        /// <summary>
        /// Both dependencies are stored as given; no null check is made here.
        /// </summary>
        public PartyRepository(IDbConnectionFactory dbConnectionFactory, IIdGenerationRepository idGenerationRepository)
        {
            _dbConnectionFactory = dbConnectionFactory;
            _idGenerationRepository = idGenerationRepository;
        }

        /// <summary>
        /// Returns one page of parties with their DL code and title. It picks the column set from
        /// party.Query and filters either by one id or by any mix of search fields. The WHERE
        /// fragments refer only to named parameters and the sort column comes from a fixed map, so
        /// request text is bound as values and not joined into the SQL. An empty result becomes an
        /// exception rather than an empty list, so a page past the last row also throws.
        /// </summary>
        public async Task<List<DataModelsGetParty>> GetPartyAsync(GetPartyRequest party)
        {
            // The factory's connection may arrive closed, so it is opened before BeginTransaction,
            // which needs an open connection.
            using var connection = _dbConnectionFactory.CreateConnection();
            if (connection.State != ConnectionState.Open)
                connection.Open();

            // Only reads run under this transaction; it gives the catch block something to roll
            // back.
            using var transaction = connection.BeginTransaction();
            // Only exceptions thrown inside this block are rolled back and rewrapped; opening the
            // connection and starting the transaction happen before it.
            try
            {
                // ---------- Base SQL ----------
                var sql = "";

                // Query is matched exactly and case-sensitively. Null or any other value uses the
                // default query, which joins the main phone for filtering but returns no phone or address.
                switch (party.Query)
                {
                    case "partyphone":
                        // Adds the main phone (IsMain = '1') as a left join, so parties without a
                        // main phone still appear with a null Phone. Every base query ends in a
                        // WHERE clause, so later filters can be appended with AND.
                        sql = @"SELECT GNR.Party.*, GNR.PartyPhone.Phone, ACC.DL.Code, ACC.DL.Title FROM GNR.Party INNER JOIN ACC.DL ON GNR.Party.DLRef = ACC.DL.DLId LEFT OUTER JOIN GNR.PartyPhone ON GNR.Party.PartyId = GNR.PartyPhone.PartyRef AND GNR.PartyPhone.IsMain = '1' WHERE GNR.Party.PartyID > 0";
                        break;
                    case "partyphoneaddress":
                        // Starts from GNR.Location and chains right outer joins so that every
                        // party row is kept. The alias City is the location of the party's main
                        // address, and the unaliased GNR.Location is that city's Parent, returned
                        // as the province. A party without a main address gets nulls in the
                        // address, city and province columns.
                        sql = @"SELECT GNR.Party.*, GNR.PartyPhone.Phone, ACC.DL.Code, ACC.DL.Title, GNR.PartyAddress.Address, GNR.PartyAddress.LocationRef AS CityRef, GNR.PartyAddress.ZipCode, City.Title AS CityTitle, GNR.Location.Title AS ProvinceTitle, GNR.Location.LocationId AS ProvinceRef FROM GNR.Location RIGHT OUTER JOIN GNR.Location AS City ON GNR.Location.LocationId = City.Parent RIGHT OUTER JOIN GNR.PartyAddress ON City.LocationId = GNR.PartyAddress.LocationRef RIGHT OUTER JOIN GNR.Party INNER JOIN ACC.DL ON GNR.Party.DLRef = ACC.DL.DLId ON GNR.PartyAddress.PartyRef = GNR.Party.PartyId AND GNR.PartyAddress.IsMain = '1' LEFT OUTER JOIN GNR.PartyPhone ON GNR.Party.PartyId = GNR.PartyPhone.PartyRef AND GNR.PartyPhone.IsMain = '1' WHERE (GNR.Party.PartyId > 0)";
                        break;
                    default:
                        // The PartyPhone join stays even though no phone column is selected,
                        // because the Search and PartyPhone filters and the Phone sort refer to
                        // GNR.PartyPhone.Phone.
                        sql = "SELECT GNR.Party.*, ACC.DL.Code, ACC.DL.Title FROM GNR.Party INNER JOIN ACC.DL ON GNR.Party.DLRef = ACC.DL.DLId LEFT OUTER JOIN GNR.PartyPhone ON GNR.Party.PartyId = GNR.PartyPhone.PartyRef AND GNR.PartyPhone.IsMain = '1' WHERE GNR.Party.PartyID > 0";
                        break;

                }
                // ---------- WHERE ----------
                var whereClauses = new List<string>();

                // A positive PartyId is an exact lookup: every other filter, Type included, is
                // skipped even when filled in.
                if (party.PartyId > 0)
                {
                    whereClauses.Add("GNR.Party.PartyId = @PartyId");
                }
                else
                {
                    // ---------- Search ----------
                    if (!string.IsNullOrWhiteSpace(party.Search) && !new[] { "null", "string" }.Contains(party.Search, StringComparer.OrdinalIgnoreCase))
                    {
                        // A blank Search, or the literal "null" or "string" in any case, counts
                        // as absent.
                        whereClauses.Add(@"
        (
            GNR.Party.Name LIKE @Search
            OR GNR.Party.LastName LIKE @Search
            OR GNR.PartyPhone.Phone LIKE @Search
            OR ACC.DL.Code LIKE @Search
            OR ACC.DL.Title LIKE @Search
            OR GNR.Party.IdentificationCode LIKE @Search
        )");
                    }

                    // Each text filter below uses the same absence test as Search and adds one
                    // LIKE clause. Filters that are present are combined with AND, so all of them
                    // must match.
                    if (!string.IsNullOrWhiteSpace(party.PartyLastName) && !new[] { "null", "string" }.Contains(party.PartyLastName, StringComparer.OrdinalIgnoreCase))
                    {
                        whereClauses.Add("GNR.Party.LastName LIKE @PartyLastName");
                    }

                    if (!string.IsNullOrWhiteSpace(party.PartyName) && !new[] { "null", "string" }.Contains(party.PartyName, StringComparer.OrdinalIgnoreCase))
                    {
                        whereClauses.Add("GNR.Party.Name LIKE @PartyName");
                    }

                    if (!string.IsNullOrWhiteSpace(party.PartyPhone) && !new[] { "null", "string" }.Contains(party.PartyPhone, StringComparer.OrdinalIgnoreCase))
                    {
                        whereClauses.Add("GNR.PartyPhone.Phone LIKE @PartyPhone");
                    }

                    if (!string.IsNullOrWhiteSpace(party.PartyCode) && !new[] { "null", "string" }.Contains(party.PartyCode, StringComparer.OrdinalIgnoreCase))
                    {
                        whereClauses.Add("ACC.DL.Code LIKE @PartyCode");
                    }

                    if (!string.IsNullOrWhiteSpace(party.PartyIdentification) && !new[] { "null", "string" }.Contains(party.PartyIdentification, StringComparer.OrdinalIgnoreCase))
                    {
                        whereClauses.Add("GNR.Party.IdentificationCode LIKE @PartyIdentification");
                    }

                    // A Type of 0 or less means no type filter.
                    if (party.Type > 0)
                        whereClauses.Add("GNR.Party.Type = @Type");
                }

                // Example: PartyName "ab" and Type 1 with no PartyId append " AND (GNR.Party.Name
                // LIKE @PartyName AND GNR.Party.Type = @Type)" to the base query. With no filters
                // nothing is appended, and every party with a positive id qualifies.
                if (whereClauses.Any())
                    sql += " AND (" + string.Join(" AND ", whereClauses) + ")";

                // ---------- ORDER BY (White List) ----------
                var allowedSortFields = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
                {
                    ["PartyId"] = "GNR.Party.PartyId",
                    ["Name"] = "GNR.Party.Name",
                    ["LastName"] = "GNR.Party.LastName",
                    ["Phone"] = "GNR.PartyPhone.Phone",
                    ["IdentificationCode"] = "GNR.Party.IdentificationCode",
                    ["Code"] = "ACC.DL.Code"
                };

                // SortBy is matched case-insensitively against the map keys, so "name" sorts by
                // GNR.Party.Name; a null, empty or unknown value falls back to PartyId.
                var sortColumn = allowedSortFields.TryGetValue(party.SortBy ?? "", out var col)
                    ? col
                    : "GNR.Party.PartyId";

                // The sort is ascending unless SortDesc is true.
                var sortDirection = party.SortDesc ? "DESC" : "ASC";

                // OFFSET and FETCH are valid in SQL Server only after an ORDER BY, which is why
                // the sort is always appended before the paging.
                sql += $@"
    ORDER BY {sortColumn} {sortDirection}
    OFFSET @Skip ROWS
    FETCH NEXT @Take ROWS ONLY";


                // Every property is supplied whether or not its clause was added; what filters the
                // rows is only which clauses are in the SQL. Only Search and the two name filters
                // pass through LanguageConvertor.ArabicConvertor; phone, code and identification
                // are wrapped in % as received. For example, PartyCode "12" becomes "%12%" and
                // matches codes 12, 112 and 1205. Skip defaults to 0 and Take to 50 when they are
                // null.
                var parties = await connection.QueryAsync<DataModelsGetParty>(
                        sql,
                        new
                        {
                            party.PartyId,
                            Search = $"%{LanguageConvertor.ArabicConvertor(party.Search)}%",
                            PartyLastName = $"%{LanguageConvertor.ArabicConvertor(party.PartyLastName)}%",
                            PartyName = $"%{LanguageConvertor.ArabicConvertor(party.PartyName)}%",
                            PartyPhone = $"%{party.PartyPhone}%",
                            PartyCode = $"%{party.PartyCode}%",
                            PartyIdentification = $"%{party.PartyIdentification}%",
                            party.Type,
                            Skip = party.Skip ?? 0,
                            Take = party.Take ?? 50
                        },
                        transaction
                    );
                // This exception is raised inside the try, so it also goes through the rollback
                // and rewrapping in the catch below.
                if (parties.Any()) return parties.ToList();
                else throw new Exception("نوع فروشپ یافت نشد");
            }
            catch (Exception ex)
            {
                // The rethrown exception is a plain Exception with the same message text that
                // carries the original as its inner exception.
                transaction.Rollback();
                throw new Exception(ex.Message, ex);
            }
        }


        /// <summary>
        /// Creates a party when PartyId is missing, zero or negative and returns the new id. Otherwise edits
        /// the existing party and returns its id, or 0 when it is not found.
        /// </summary>
        public async Task<int> CreatePartyAsync(DataModelsCreateParty party)
        {
            // Opened here if needed, because BeginTransaction requires an open connection.
            using var connection = _dbConnectionFactory.CreateConnection();
            if (connection.State != ConnectionState.Open)
                connection.Open();

            // Everything below, id generation included, uses this one transaction. There is no
            // try/catch, so an exception from any step leaves the method before Commit is reached,
            // and nothing from this call is committed.
            using var transaction = connection.BeginTransaction();

            // A null, zero or negative PartyId creates a new party; a positive one edits an
            // existing party.
            if (party.PartyId is null or <= 0)
            {

                // The DL id is taken first because the party row stores it as DLRef.
                var dlId = await _idGenerationRepository.GetNextIdAsync(
                "ACC.DL",
                connection,
                transaction);


                //----- تابع کد طرف حساب - هماهنگ با فروشپ
                var max_DL_code = "SELECT TOP 1 CAST(Code AS INT) + 1 AS PartyCode FROM ACC.DL WHERE Type = 2 AND ISNUMERIC(Code) = 1 ORDER BY CAST(Code AS INT) DESC";

                // Reads the highest numeric Code among Type 2 DL rows, plus one, into PartyCode of
                // a GetPartyRequest. Example: codes "7", "0012" and "A5" give 13, since ISNUMERIC
                // filters out "A5" and "0012" casts to 12. When there is no numeric Type 2 code,
                // no row comes back, nextDlCode is null and each branch below falls back to
                // "00001".
                var nextDlCode = await connection.QueryFirstOrDefaultAsync<GetPartyRequest>(max_DL_code, transaction: transaction);

                // The three branches below run this same insert and differ only in how Title and
                // Title_En are built. Any ConfigTypeParty other than the two exact strings takes
                // the name-only form. With Name "N" and LastName "L": NameFamilyPhone and Phone
                // "09120000000" give "N L(09120000000)", NameFamilyCode with next code 13 gives "N
                // L(13)", and the fallback gives "N L". Concatenation treats a null part as an
                // empty string.
                var create_DL = "INSERT INTO [ACC].[DL] ([DLId] ,[Code] ,[Title] ,[Title_En] ,[Type] ,[Version] ,[Creator] ,[CreationDate] ,[LastModifier] ,[LastModificationDate] ,[IsActive]) VALUES (@DLId ,@Code ,@Title ,@Title_En ,@Type ,@Version ,@Creator ,@CreationDate ,@LastModifier ,@LastModificationDate ,@IsActive)";

                // ---- تغییر موقت روش نام گذاری طرف  حساب کاربردر فرم ثبت نام
                if (party.ConfigTypeParty == "NameFamilyPhone")
                {
                    // ---------------------- نام و نام خانوادگی همراه با شماره تماس
                    await connection.ExecuteScalarAsync<string>(create_DL, new DL
                    {
                        Code = nextDlCode?.PartyCode ?? "00001",
                        Version = 1,
                        CreationDate = DateTime.Now,
                        Creator = party.Creator ?? 1,
                        DLId = dlId,
                        IsActive = true,
                        LastModificationDate = DateTime.Now,
                        LastModifier = party.Creator ?? 1,

                        Title = LanguageConvertor.ArabicConvertor(
                                        party.Name + " " + party.LastName + "(" + party.Phone + ")"
                                    ),
                        Title_En = LanguageConvertor.ArabicConvertor(
                                        party.Name + " " + party.LastName + "(" + party.Phone + ")"
                                    ),
                        Type = 2
                    }, transaction: transaction);
                }
                else if (party.ConfigTypeParty == "NameFamilyCode")
                {
                    // ---------------------- // نام و نام خانوادگی همراه با کد طرف حساب
                    await connection.ExecuteScalarAsync<string>(create_DL, new DL
                    {
                        Code = nextDlCode?.PartyCode ?? "00001",
                        Version = 1,
                        CreationDate = DateTime.Now,
                        Creator = party.Creator ?? 1,
                        DLId = dlId,
                        IsActive = true,
                        LastModificationDate = DateTime.Now,
                        LastModifier = party.Creator ?? 1,

                        Title = LanguageConvertor.ArabicConvertor(
                                        party.Name + " " + party.LastName + "(" + (nextDlCode?.PartyCode ?? "00001") + ")"
                                    ),
                        Title_En = LanguageConvertor.ArabicConvertor(
                                        party.Name + " " + party.LastName + "(" + (nextDlCode?.PartyCode ?? "00001") + ")"
                                    ),
                        Type = 2
                    }, transaction: transaction);
                }
                else
                {
                    //===================== // نام و نام خانوادگی
                    await connection.ExecuteScalarAsync<string>(create_DL, new DL
                    {
                        Code = nextDlCode?.PartyCode ?? "00001",
                        Version = 1,
                        CreationDate = DateTime.Now,
                        Creator = party.Creator ?? 1,
                        DLId = dlId,
                        IsActive = true,
                        LastModificationDate = DateTime.Now,
                        LastModifier = party.Creator ?? 1,

                        Title = LanguageConvertor.ArabicConvertor(
                                        party.Name + " " + party.LastName
                                    ),
                        Title_En = LanguageConvertor.ArabicConvertor(
                                        party.Name + " " + party.LastName
                                    ),
                        Type = 2
                    }, transaction: transaction);
                }

                // Drawn here and reused as PartyRef for the phone and address rows and as
                // EntityRef for the extra data row.
                var partyId = await _idGenerationRepository.GetNextIdAsync(
                    "GNR.Party",
                    connection,
                    transaction);


                // -------- ورژن فروشپ
                var version_query = "SELECT TOP(1)  CONCAT(Major, '.', Minor, '.', Build, '.', Revision) AS Version FROM FMK.[Version] ORDER BY VersionID DESC";
                // Reads the newest FMK.Version row as a dotted string; the result decides which of
                // the two party inserts below is used.
                var databaseVersion = await connection.QueryFirstOrDefaultAsync<string>(version_query, transaction: transaction);

                // Throws before any party row is written, and the DL row inserted above stays
                // uncommitted because Commit is never reached. Version.Parse below also throws if
                // the text is not two to four numeric parts.
                if (databaseVersion == null) { throw new Exception("ورژن پیدا نشد"); }

                // The version is the four parts joined with dots and compared part by part. Major 5,
                // Minor 10, Build 3 and Revision 1 give 5.10.3.1, which is not above 6.0.0.0, so the
                // shorter insert is used. Only the newer insert writes IsPurchasingAgent and the
                // quantity-credit columns.
                if (Version.Parse(databaseVersion) > new Version(6, 0, 0, 0))
                {
                    var create_party = "INSERT INTO [GNR].[Party] ([PartyId] ,[Type] ,[SubType] ,[Name] ,[LastName] ,[Name_En] ,[LastName_En] ,[EconomicCode] ,[IdentificationCode] ,[RegistrationCode] ,[Website] ,[Email] ,[DLRef] ,[IsInBlacklist] ,[IsVendor] ,[VendorGroupingRef] ,[IsBroker] ,[CommissionRate] ,[BrokerOpeningBalance] ,[BrokerOpeningBalanceType] ,[IsEmployee] ,[IsCustomer] ,[SalespersonPartyRef] ,[DiscountRate] ,[MaximumCredit] ,[CustomerGroupingRef] ,[CustomerCategoryForTax] ,[BirthDate] ,[MarriageDate] ,[Version] ,[Creator] ,[CreationDate] ,[LastModifier] ,[LastModificationDate] ,[HasCredit] ,[CreditCheckingType] ,[CustomerRemaining] ,[BrokerGroupingRef] ,[Guid] ,[PassportNumber] ,[IsPurchasingAgent] ,[MaximumQuantityCredit] ,[HasQuantityCredit] ,[QuantityCreditCheckingType]) VALUES (@PartyId ,@Type ,@SubType ,@Name ,@LastName ,@Name_En ,@LastName_En ,@EconomicCode ,@IdentificationCode ,@RegistrationCode ,@Website ,@Email ,@DLRef ,@IsInBlacklist ,@IsVendor ,@VendorGroupingRef ,@IsBroker ,@CommissionRate ,@BrokerOpeningBalance ,@BrokerOpeningBalanceType ,@IsEmployee ,@IsCustomer ,@SalespersonPartyRef ,@DiscountRate ,@MaximumCredit ,@CustomerGroupingRef ,@CustomerCategoryForTax ,@BirthDate ,@MarriageDate ,@Version ,@Creator ,@CreationDate ,@LastModifier ,@LastModificationDate ,@HasCredit ,@CreditCheckingType ,@CustomerRemaining ,@BrokerGroupingRef ,@Guid ,@PassportNumber ,@IsPurchasingAgent ,@MaximumQuantityCredit ,@HasQuantityCredit ,@QuantityCreditCheckingType)";

                    // Only Type 1 and Type 2 are accepted. Type 1 keeps the last name, and Type 2
                    // stores LastName and LastName_En as null. Both are written as customers with
                    // SubType 7, no credit, and zero discount and commission. The English name
                    // columns receive the same converted text as the local ones.
                    if (party.Type == 1)
                    {
                        // Creator and LastModifier default to 1 when the request has no Creator,
                        // the same default used for the DL row above.
                        await connection.ExecuteScalarAsync<string>(create_party, new Models.Party.Party
                        {
                            PartyId = partyId,
                            Version = 1,
                            CustomerGroupingRef = null,
                            Name = LanguageConvertor.ArabicConvertor(party.Name),
                            LastName = LanguageConvertor.ArabicConvertor(party.LastName),
                            BirthDate = null,
                            BrokerGroupingRef = null,
                            BrokerOpeningBalance = null,
                            BrokerOpeningBalanceType = null,
                            CommissionRate = 0.0m,
                            CreationDate = DateTime.Now,
                            Creator = party.Creator ?? 1,
                            LastModificationDate = DateTime.Now,
                            LastModifier = party.Creator ?? 1,
                            CreditCheckingType = 3,
                            CustomerCategoryForTax = 2,
                            CustomerRemaining = null,
                            DLRef = dlId,
                            DiscountRate = 0.0m,
                            EconomicCode = party.EconomicCode,
                            Email = null,
                            Guid = null,
                            HasCredit = false,
                            HasQuantityCredit = false,
                            IdentificationCode = party.IdentificationCode,
                            IsBroker = false,
                            IsCustomer = true,
                            IsEmployee = false,
                            IsInBlacklist = false,
                            IsPurchasingAgent = false,
                            IsVendor = false,
                            LastName_En = LanguageConvertor.ArabicConvertor(party.LastName),
                            MarriageDate = null,
                            MaximumCredit = null,
                            MaximumQuantityCredit = null,
                            Name_En = LanguageConvertor.ArabicConvertor(party.Name),
                            PassportNumber = null,
                            QuantityCreditCheckingType = 3,
                            RegistrationCode = null,
                            SalespersonPartyRef = null,
                            SubType = 7,
                            Type = 1,
                            VendorGroupingRef = null,
                            Website = null,
                        }, transaction: transaction);
                    }
                    else if (party.Type == 2)
                    {
                        // Same row as the Type 1 case except that the last name columns are null,
                        // so a last name sent with Type 2 is not stored on the party, though it
                        // already went into the DL title above.
                        await connection.ExecuteScalarAsync<string>(create_party, new Models.Party.Party
                        {
                            PartyId = partyId,
                            Version = 1,
                            CustomerGroupingRef = null,
                            Name = LanguageConvertor.ArabicConvertor(party.Name),
                            LastName = null,
                            BirthDate = null,
                            BrokerGroupingRef = null,
                            BrokerOpeningBalance = null,
                            BrokerOpeningBalanceType = null,
                            CommissionRate = 0.0m,
                            CreationDate = DateTime.Now,
                            Creator = party.Creator ?? 1,
                            LastModificationDate = DateTime.Now,
                            LastModifier = party.Creator ?? 1,
                            CreditCheckingType = 3,
                            CustomerCategoryForTax = 2,
                            CustomerRemaining = null,
                            DLRef = dlId,
                            DiscountRate = 0.0m,
                            EconomicCode = party.EconomicCode,
                            Email = null,
                            Guid = null,
                            HasCredit = false,
                            HasQuantityCredit = false,
                            IdentificationCode = party.IdentificationCode,
                            IsBroker = false,
                            IsCustomer = true,
                            IsEmployee = false,
                            IsInBlacklist = false,
                            IsPurchasingAgent = false,
                            IsVendor = false,
                            LastName_En = null,
                            MarriageDate = null,
                            MaximumCredit = null,
                            MaximumQuantityCredit = null,
                            Name_En = LanguageConvertor.ArabicConvertor(party.Name),
                            PassportNumber = null,
                            QuantityCreditCheckingType = 3,
                            RegistrationCode = null,
                            SalespersonPartyRef = null,
                            SubType = 7,
                            Type = 2,
                            VendorGroupingRef = null,
                            Website = null,
                        }, transaction: transaction);
                    }
                    else
                    {
                        // Any other Type fails after the DL row has been inserted; Commit is not
                        // reached, so nothing from this call is committed.
                        throw new Exception("نوع طرف حساب یافت نشد");
                    }


                }
                else
                {
                    // Same insert as the newer one without the purchasing-agent and
                    // quantity-credit columns; the Party objects below leave those properties
                    // unset.
                    var create_party = "INSERT INTO [GNR].[Party] ([PartyId] ,[Type] ,[SubType] ,[Name] ,[LastName] ,[Name_En] ,[LastName_En] ,[EconomicCode] ,[IdentificationCode] ,[RegistrationCode] ,[Website] ,[Email] ,[DLRef] ,[IsInBlacklist] ,[IsVendor] ,[VendorGroupingRef] ,[IsBroker] ,[CommissionRate] ,[BrokerOpeningBalance] ,[BrokerOpeningBalanceType] ,[IsEmployee] ,[IsCustomer] ,[SalespersonPartyRef] ,[DiscountRate] ,[MaximumCredit] ,[CustomerGroupingRef] ,[CustomerCategoryForTax] ,[BirthDate] ,[MarriageDate] ,[Version] ,[Creator] ,[CreationDate] ,[LastModifier] ,[LastModificationDate] ,[HasCredit] ,[CreditCheckingType] ,[CustomerRemaining] ,[BrokerGroupingRef] ,[Guid] ,[PassportNumber] ) VALUES (@PartyId ,@Type ,@SubType ,@Name ,@LastName ,@Name_En ,@LastName_En ,@EconomicCode ,@IdentificationCode ,@RegistrationCode ,@Website ,@Email ,@DLRef ,@IsInBlacklist ,@IsVendor ,@VendorGroupingRef ,@IsBroker ,@CommissionRate ,@BrokerOpeningBalance ,@BrokerOpeningBalanceType ,@IsEmployee ,@IsCustomer ,@SalespersonPartyRef ,@DiscountRate ,@MaximumCredit ,@CustomerGroupingRef ,@CustomerCategoryForTax ,@BirthDate ,@MarriageDate ,@Version ,@Creator ,@CreationDate ,@LastModifier ,@LastModificationDate ,@HasCredit ,@CreditCheckingType ,@CustomerRemaining ,@BrokerGroupingRef ,@Guid ,@PassportNumber )";

                    // Same Type 1 and Type 2 split as in the newer branch.
                    if (party.Type == 1)
                    {
                        await connection.ExecuteScalarAsync<string>(create_party, new Models.Party.Party
                        {
                            PartyId = partyId,
                            Version = 1,
                            CustomerGroupingRef = null,
                            Name = LanguageConvertor.ArabicConvertor(party.Name),
                            LastName = LanguageConvertor.ArabicConvertor(party.LastName),
                            BirthDate = null,
                            BrokerGroupingRef = null,
                            BrokerOpeningBalance = null,
                            BrokerOpeningBalanceType = null,
                            CommissionRate = 0.0m,
                            CreationDate = DateTime.Now,
                            Creator = party.Creator ?? 1,
                            LastModificationDate = DateTime.Now,
                            LastModifier = party.Creator ?? 1,
                            CreditCheckingType = 3,
                            CustomerCategoryForTax = 2,
                            CustomerRemaining = null,
                            DLRef = dlId,
                            DiscountRate = 0.0m,
                            EconomicCode = party.EconomicCode,
                            Email = null,
                            Guid = null,
                            HasCredit = false,
                            IdentificationCode = party.IdentificationCode,
                            IsBroker = false,
                            IsCustomer = true,
                            IsEmployee = false,
                            IsInBlacklist = false,
                            IsVendor = false,
                            LastName_En = LanguageConvertor.ArabicConvertor(party.LastName),
                            MarriageDate = null,
                            MaximumCredit = null,
                            Name_En = LanguageConvertor.ArabicConvertor(party.Name),
                            PassportNumber = null,
                            RegistrationCode = null,
                            SalespersonPartyRef = null,
                            SubType = 7,
                            Type = 1,
                            VendorGroupingRef = null,
                            Website = null,
                        }, transaction: transaction);
                    }
                    else if (party.Type == 2)
                    {
                        // As in the newer branch, the last name columns are null for Type 2.
                        await connection.ExecuteScalarAsync<string>(create_party, new Models.Party.Party
                        {
                            PartyId = partyId,
                            Version = 1,
                            CustomerGroupingRef = null,
                            Name = LanguageConvertor.ArabicConvertor(party.Name),
                            LastName = null,
                            BirthDate = null,
                            BrokerGroupingRef = null,
                            BrokerOpeningBalance = null,
                            BrokerOpeningBalanceType = null,
                            CommissionRate = 0.0m,
                            CreationDate = DateTime.Now,
                            Creator = party.Creator ?? 1,
                            LastModificationDate = DateTime.Now,
                            LastModifier = party.Creator ?? 1,
                            CreditCheckingType = 3,
                            CustomerCategoryForTax = 2,
                            CustomerRemaining = null,
                            DLRef = dlId,
                            DiscountRate = 0.0m,
                            EconomicCode = party.EconomicCode,
                            Email = null,
                            Guid = null,
                            HasCredit = false,
                            IdentificationCode = party.IdentificationCode,
                            IsBroker = false,
                            IsCustomer = true,
                            IsEmployee = false,
                            IsInBlacklist = false,
                            IsVendor = false,
                            LastName_En = null,
                            MarriageDate = null,
                            MaximumCredit = null,
                            Name_En = LanguageConvertor.ArabicConvertor(party.Name),
                            PassportNumber = null,
                            RegistrationCode = null,
                            SalespersonPartyRef = null,
                            SubType = 7,
                            Type = 2,
                            VendorGroupingRef = null,
                            Website = null,
                        }, transaction: transaction);
                    }
                    else { throw new Exception("نوع طرف حساب یافت نشد"); }
                }


                // The main phone is written only when Phone has exactly 11 characters. Any other
                // length, null or empty included, creates the party without a phone and without an
                // error, while a NameFamilyPhone title above still contains Phone as sent.
                if (!string.IsNullOrEmpty(party.Phone) && party.Phone.Length == 11)
                {

                    // This id is drawn only when a phone row will be written.
                    var partyPhoneId = await _idGenerationRepository.GetNextIdAsync(
                    "GNR.PartyPhone",
                    connection,
                    transaction);

                    var create_party_phone = "INSERT INTO [GNR].[PartyPhone] ([PartyPhoneId] ,[PartyRef] ,[IsMain] ,[Type] ,[Phone] ,[Version]) VALUES (@PartyPhoneId ,@PartyRef ,@IsMain ,@Type ,@Phone ,@Version)";

                    // Stored as the main phone (IsMain 1) with Type 2, which is the row
                    // GetPartyAsync joins on and the edit path updates.
                    await connection.ExecuteScalarAsync<string>(create_party_phone, new Models.PartyPhone.PartyPhone
                    {
                        Version = 1,
                        Type = 2,
                        Phone = party.Phone,
                        IsMain = 1,
                        PartyPhoneId = partyPhoneId,
                        PartyRef = partyId

                    }, transaction: transaction);
                }

                // A null address, or one of 5 characters or fewer, is skipped silently: "12345" is
                // skipped and "123456" is written.
                if (!string.IsNullOrEmpty(party.Address) && party.Address.Length > 5)
                {

                    // This id is drawn only when an address row will be written.
                    var partyAddressId = await _idGenerationRepository.GetNextIdAsync(
                    "GNR.PartyAddress",
                    connection,
                    transaction);

                    var create_party_address = "INSERT INTO [GNR].[PartyAddress] ([PartyAddressId] ,[PartyRef] ,[IsMain] ,[Type] ,[Address] ,[LocationRef] ,[ZipCode] ,[Adress_En] ,[Version] ,[Latitude] ,[Longitude] ,[Title] ,[Guid] ,[BranchCode]) VALUES (@PartyAddressId ,@PartyRef ,@IsMain ,@Type ,@Address ,@LocationRef ,@ZipCode ,@Adress_En ,@Version ,@Latitude ,@Longitude ,@Title ,@Guid ,@BranchCode)";

                    // Stored as the main address with Type 6; LocationRef and ZipCode are copied
                    // without checks, and the same converted text goes to both Address and
                    // Adress_En.
                    await connection.ExecuteScalarAsync<string>(create_party_address, new Models.PartyAddress.PartyAddress
                    {
                        Version = 1,
                        Type = 6,
                        Address = LanguageConvertor.ArabicConvertor(party.Address),
                        Title = null,
                        PartyRef = partyId,
                        IsMain = 1,
                        Guid = null,
                        Adress_En = LanguageConvertor.ArabicConvertor(party.Address),
                        BranchCode = null,
                        Latitude = null,
                        LocationRef = party.LocationRef,
                        Longitude = null,
                        PartyAddressId = partyAddressId,
                        ZipCode = party.ZipCode,
                    }, transaction: transaction);
                }



                // Unlike the phone and address rows, this row is written for every new party.
                var extraDataId = await _idGenerationRepository.GetNextIdAsync(
                    "FMK.ExtraData",
                    connection,
                    transaction);

                var create_extra_data = "INSERT INTO [FMK].[ExtraData] ([ExtraDataID] ,[EntityTypeName] ,[EntityRef], [Version]) VALUES (@ExtraDataID ,@EntityTypeName ,@EntityRef, @Version)";

                // Links the extra data row to the party through EntityRef and the fixed entity
                // type name.
                await connection.ExecuteScalarAsync<string>(create_extra_data, new ExtraData
                {
                    Version = 1,
                    EntityRef = partyId,
                    EntityTypeName = "SG.General.PartyManagement.Common.DsParty",
                    ExtraDataID = extraDataId
                }, transaction: transaction);

                // Commit comes only after all inserts, so the DL, party, phone, address and extra
                // data rows become visible together.
                transaction.Commit();



                // Returns the id issued by the id repository, not a value read back from the
                // table.
                return partyId;
            }
            else
            {
                // -------------------- Edit


                var get_party_info = "SELECT GNR.Party.*, ACC.DL.Code FROM GNR.Party INNER JOIN ACC.DL ON GNR.Party.DLRef = ACC.DL.DLId WHERE GNR.Party.PartyId = @PartyId";

                // Reads the party with its DL code. The DLRef and Code found here drive the title
                // update, and a missing party leads to the return of 0 below.
                var partyInfo = await connection.QueryFirstOrDefaultAsync<DataModelsGetParty>(get_party_info, new { PartyId = party.PartyId }, transaction: transaction);

                if (partyInfo != null)
                {
                    // تغییر نام برای طرف حساب

                    var update_dl = "UPDATE [ACC].[DL] SET Title = @Title WHERE DLId = @DLRef";

                    // Title is rebuilt from the request in the same three forms as on create, but
                    // NameFamilyCode uses the stored DL Code instead of a new one, so the code
                    // itself never changes on edit. Only Title is updated; Title_En keeps its
                    // value from creation.
                    if (party.ConfigTypeParty == "NameFamilyPhone")
                    {
                        await connection.ExecuteScalarAsync<int?>(update_dl, new
                        {
                            partyInfo.DLRef,
                            Title = LanguageConvertor.ArabicConvertor(party.Name + " " + party.LastName + "(" + party.Phone + ")")
                        }, transaction: transaction);
                    }
                    else if (party.ConfigTypeParty == "NameFamilyCode")
                    {
                        await connection.ExecuteScalarAsync<int?>(update_dl, new
                        {
                            partyInfo.DLRef,
                            Title = LanguageConvertor.ArabicConvertor(party.Name + " " + party.LastName + "(" + (partyInfo?.Code ?? "00001") + ")")
                        }, transaction: transaction);
                    }
                    else
                    {
                        await connection.ExecuteScalarAsync<int?>(update_dl, new
                        {
                            partyInfo.DLRef,
                            Title = LanguageConvertor.ArabicConvertor(party.Name + " " + party.LastName)
                        }, transaction: transaction);
                    }



                    // --- ویرایش طرف حساب

                    var update_party = "UPDATE [GNR].[Party] SET Type = @Type ,Name = @Name ,LastName = @LastName ,Name_En = @Name ,LastName_En = @LastName ,EconomicCode = @EconomicCode ,IdentificationCode = @IdentificationCode ,RegistrationCode = @RegistrationCode ,IsInBlacklist = @IsInBlacklist ,IsVendor = @IsVendor ,IsBroker = @IsBroker ,IsEmployee = @IsEmployee ,IsCustomer = @IsCustomer  WHERE PartyId = @PartyId";

                    // The DataModelsGetParty object serves only as the source of parameters. Every
                    // column in the SET list is overwritten: a null EconomicCode,
                    // IdentificationCode or RegistrationCode sets that column to null, and null
                    // flags become false. Name_En and LastName_En take the same values as Name and
                    // LastName.
                    await connection.ExecuteScalarAsync<int?>(update_party, new DynamicParameters(new DataModelsGetParty()
                    {
                        Type = party.Type,
                        Name = LanguageConvertor.ArabicConvertor(party.Name),
                        LastName = LanguageConvertor.ArabicConvertor(party.LastName),
                        EconomicCode = party.EconomicCode,
                        IdentificationCode = party.IdentificationCode,
                        RegistrationCode = party.RegistrationCode,
                        IsBroker = party.IsBroker ?? false,
                        IsCustomer = party.IsCustomer ?? false,
                        IsEmployee = party.IsEmployee ?? false,
                        IsInBlacklist = party.IsInBlacklist ?? false,
                        IsVendor = party.IsVendor ?? false,
                        PartyId = party.PartyId ?? 0
                    }), transaction: transaction);



                    // --- ویرایش شماره تماس طرف حساب

                    if (party.Phone != null)
                    {
                        // Updates only an existing main phone; if the party has none, no row
                        // matches and no phone is added. The 11-character rule from create is not
                        // applied here.
                        var update_party_phone = "UPDATE [GNR].[PartyPhone] SET Phone = @Phone WHERE PartyRef = @PartyRef AND IsMain = 1";

                        await connection.ExecuteScalarAsync<int?>(update_party_phone, new DynamicParameters(new DataModelsGetPartyPhone()
                        {
                            PartyRef = party.PartyId ?? 0,
                            Phone = party.Phone,
                        }), transaction: transaction);
                    }




                    // --- ویرایش آدرس طرف حساب

                    if (party.Address != null || party.LocationRef != null)
                    {
                        // Runs when either Address or LocationRef is given, and writes all four
                        // columns from the request each time, so a request that sets only
                        // LocationRef also writes Address and ZipCode from whatever it holds. A
                        // party without a main address still has none afterwards.
                        var update_party_address = "UPDATE [GNR].[PartyAddress] SET Address = @Address ,Adress_En = @Address ,LocationRef = @LocationRef ,ZipCode = @ZipCode WHERE PartyRef = @PartyRef AND IsMain = 1";

                        await connection.ExecuteScalarAsync<int?>(update_party_address, new DynamicParameters(new DataModelsGetPartyAddress()
                        {
                            PartyRef = party.PartyId ?? 0,
                            Address = LanguageConvertor.ArabicConvertor(party.Address),
                            LocationRef = party.LocationRef,
                            ZipCode = party.ZipCode

                        }), transaction: transaction);
                    }

                    // Commits the DL, party, phone and address updates together.
                    transaction.Commit();



                    // Returns the id read from the database, which equals the requested PartyId.
                    return partyInfo.PartyId;


                }
                else
                {

                    // No row was changed here, and this path returns without calling Commit.
                    return 0;
                }


            }

        }

        /// <summary>
        /// Deletes one party's phone, address and party rows, finding the party by PartyId when it
        /// is positive and otherwise by its numeric DL code in Number. Returns the deleted party's
        /// id, or 0 when none matched.
        /// </summary>
        public async Task<int> DeletePartyAsync(DataModelsDeleteParty party)
        {
            using var connection = _dbConnectionFactory.CreateConnection();
            if (connection.State != ConnectionState.Open)
                connection.Open();
            using var transaction = connection.BeginTransaction();

            // Without a positive PartyId the code is compared as a number, so Number 13 matches a
            // Type 2 DL Code of "13" or "0013"; non-numeric codes never match.
            var get_party_id = party.PartyId > 0
                ? "SELECT PartyId FROM GNR.Party WHERE PartyId = @PartyId"
                : "SELECT GNR.Party.PartyId FROM GNR.Party INNER JOIN ACC.DL ON GNR.Party.DLRef = ACC.DL.DLId WHERE ACC.DL.Type = 2 AND ISNUMERIC(ACC.DL.Code) = 1 AND CAST(ACC.DL.Code AS INT) = @Number";

            // Both values are passed, and each query uses only the one it names. If several
            // parties match, the first row returned is used.
            var partyId = await connection.QueryFirstOrDefaultAsync<int?>(get_party_id, new { party.PartyId, party.Number }, transaction: transaction);

            // Nothing matched, so nothing is deleted or committed.
            if (partyId == null)
                return 0;

            // Phone and address rows that reference the party are removed before the party row.
            // Every phone and address of the party is removed, not only the main ones.
            await connection.ExecuteAsync("DELETE FROM [GNR].[PartyPhone] WHERE PartyRef = @PartyId", new { PartyId = partyId }, transaction);
            await connection.ExecuteAsync("DELETE FROM [GNR].[PartyAddress] WHERE PartyRef = @PartyId", new { PartyId = partyId }, transaction);
            // The ACC.DL and FMK.ExtraData rows written on create are not touched here.
            await connection.ExecuteAsync("DELETE FROM [GNR].[Party] WHERE PartyId = @PartyId", new { PartyId = partyId }, transaction);

            // All three deletes become visible together; an exception in any of them leaves the
            // method before this point.
            transaction.Commit();

            // partyId is non-null here, so the cast cannot fail.
            return (int)partyId;
        }
    }
}
