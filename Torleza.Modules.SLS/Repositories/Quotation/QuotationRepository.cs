/*
 * Stores, lists, deletes and converts sales quotations with Dapper, and each public method opens
 * its own connection and transaction from the factory. The save method has two paths. It either
 * replaces the header and all lines of an open quotation in the newest fiscal year, or inserts a
 * new header with its lines, taking row IDs and a quotation number from the ID generator on the
 * same connection and transaction. The read method builds a filtered, sorted, paged header query
 * and then loads each quotation's lines with one more query per quotation. The conversion method
 * finds a quotation, reloads it through the read method and hands its header and lines to the
 * invoice service. The delete method refuses any quotation that an invoice references through
 * QuotationRef, which is the link the conversion writes.
 */
using Torleza.Modules.Shared;
using Torleza.Modules.Shared.Repositories;
using Torleza.Modules.SLS.DataModels.Invoice;
using Torleza.Modules.SLS.DataModels.Quotation;
using Torleza.Modules.SLS.Models.Quotation;
using Torleza.Modules.SLS.Services.Invoice;
using Dapper;
using System.Data;

namespace Torleza.Modules.SLS.Repositories.Quotation
{
    /// <summary>
    /// Every lookup by ID or number in this class is limited to the fiscal year with the highest
    /// FiscalYearId. A quotation saved under any other year is therefore invisible to the edit,
    /// delete, read and conversion lookups alike.
    /// </summary>
    public class QuotationRepository : IQuotationRepository
    {
        /// <summary>
        /// Supplies a fresh connection for each method call; each method opens it if it is closed
        /// and disposes it when it exits.
        /// </summary>
        private readonly IDbConnectionFactory _dbConnectionFactory;
        /// <summary>
        /// Produces table row IDs and quotation numbers. Every call in this class passes the
        /// method's own connection and transaction, so the generator's work joins that method's
        /// unit of work.
        /// </summary>
        private readonly IIdGenerationRepository _idGenerationRepository;
        /// <summary>
        /// Used only by the quotation-to-invoice conversion, which passes it the header and line
        /// models but not this class's connection or transaction.
        /// </summary>
        private readonly IInvoiceService _invoiceService;

        public QuotationRepository(
            IDbConnectionFactory dbConnectionFactory,
            IIdGenerationRepository idGenerationRepository,
            IInvoiceService invoiceService)
        {
            _dbConnectionFactory = dbConnectionFactory;
            _idGenerationRepository = idGenerationRepository;
            _invoiceService = invoiceService;
        }
        /// <summary>
        /// Creates a new quotation, or replaces an open one when a positive ID is given (found by its
        /// ID, or else by its number). A null item list stores a new quotation without lines. Either
        /// path returns the QuotationID. Any failure rolls back everything written in this call.
        /// </summary>
        public async Task<int> InsertQuotationAsync(DataModelsCreateQuotation quotation,List<DataModelsCreateQuotationItem>? items)
        {
            // defaultRate is never changed, so it only supplies the rate of 1.
            int defaultRate = 1;
            using var connection = _dbConnectionFactory.CreateConnection();
            // The connection is opened only when the factory hands it back closed;
            // BeginTransaction below needs an open connection.
            if (connection.State != ConnectionState.Open)
            {
                connection.Open();
            }
            // All later reads and writes run on this transaction, including the customer and item
            // lookups and the ID generation. A throw at any step reaches the catch block, which
            // undoes the earlier writes.
            using var transaction = connection.BeginTransaction();
            try
            {
                // Counter for line RowIDs. It starts at 1 and advances once for each saved line,
                // whether or not the caller supplied its own RowID.
                int row = 1;
                // Set only on the insert path from the number generator; the edit path keeps the
                // stored number and never assigns this variable.
                int number;
                DataModelsGetQuotation? edit_quotation = null;
                // An edit is recognised only when the caller supplies a positive ID; a new quotation
                // may carry its own number. The lookup is limited to the newest fiscal year (highest
                // FiscalYearId) and to quotations with Closed = '0', so closed or older quotations
                // cannot be edited and raise "not found" instead.
                if (quotation.QuotationID > 0)
                {
                    // ID and Number are matched with OR, and the row whose ID matches comes first,
                    // so the Number finds the quotation only when no quotation has the ID.
                    edit_quotation = await connection.QueryFirstOrDefaultAsync<DataModelsGetQuotation>(
                        @"SELECT * FROM SLS.Quotation WHERE FiscalYearRef = (SELECT MAX(FiscalYearId) FROM FMK.FiscalYear) AND (QuotationID = @QuotationID OR Number = @Number) AND (Closed = '0') ORDER BY CASE WHEN QuotationID = @QuotationID THEN 0 ELSE 1 END",
                        new { quotation.QuotationID , quotation.Number },
                        transaction: transaction
                    ); //* پیش فاکتور قدیمی جهت ویرایش
                    // The ID was positive but no open quotation in the newest fiscal year matched
                    // the ID or the Number. The call then fails instead of falling back to an
                    // insert.
                    if (edit_quotation == null)
                    {
                        throw new Exception("پیش فاکتوری برای ویرایش یافت نشد");
                    }
                }

                // A zero or negative QuotationID always leads to the insert branch, even when its
                // Number equals one that is already stored.
                if (edit_quotation != null)
                {
                    // A null or empty list is rejected here.
                    if (items == null || items.Count == 0)
                    {
                        throw new Exception("هیچ سطری جهت ویرایش وجود ندارد");
                    }
                    // The customer is resolved as on insert: an explicit positive PartyRef, then the
                    // DL code, then a phone number, then the identification code.
                    if (quotation.CustomerPartyRef == null || quotation.CustomerPartyRef <= 0) { quotation.CustomerPartyRef = connection.QueryFirstOrDefault<int?>("SELECT PartyId FROM GNR.Party Where DLRef = (SELECT DLId FROM ACC.DL WHERE Code = @Code)", new { Code = quotation.CustomerPartyCode }, transaction: transaction); }
                    // Reached only when the DL code gave no party. It matches the party whose
                    // PartyId is the PartyRef on the phone row with this number.
                    if (quotation.CustomerPartyRef == null || quotation.CustomerPartyRef <= 0) { quotation.CustomerPartyRef = connection.QueryFirstOrDefault<int?>("SELECT PartyId FROM GNR.Party Where PartyId = (SELECT PartyRef FROM GNR.PartyPhone WHERE Phone = @Phone)", new { Phone = quotation.CustomerPartyPhone }, transaction: transaction); }
                    // Last fallback: the party whose IdentificationCode equals the one sent with
                    // the request.
                    if (quotation.CustomerPartyRef == null || quotation.CustomerPartyRef <= 0) { quotation.CustomerPartyRef = connection.QueryFirstOrDefault<int?>("SELECT PartyId FROM GNR.Party Where IdentificationCode = @IdentificationCode", new { IdentificationCode = quotation.CustomerPartyIdentificationCode }, transaction: transaction); }
                    // None of the sources produced a positive party ID, so the edit aborts before
                    // the header row is touched.
                    if (quotation.CustomerPartyRef == null || quotation.CustomerPartyRef <= 0) { throw new Exception("طرف حساب فاکتور یافت نشد"); }
                    //* Update Quotation
                    string update = @"UPDATE [SLS].[Quotation] SET CustomerPartyRef = @CustomerPartyRef ,CustomerRealName = @CustomerRealName ,CustomerRealName_En = @CustomerRealName ,SaleTypeRef = @SaleTypeRef ,PartyAddressRef = @PartyAddressRef ,Number = @Number ,[Date] = @Date ,ExpirationDate = @ExpirationDate ,CurrencyRef = @CurrencyRef ,Price = @Price ,PriceInBaseCurrency = @PriceInBaseCurrency ,Discount = @Discount ,DiscountInBaseCurrency = @DiscountInBaseCurrency ,Addition = @Addition ,AdditionInBaseCurrency = @AdditionInBaseCurrency ,Tax = @Tax ,TaxInBaseCurrency = @TaxInBaseCurrency ,Duty = @Duty ,DutyInBaseCurrency = @DutyInBaseCurrency ,NetPriceInBaseCurrency = @NetPriceInBaseCurrency ,Rate = @Rate ,LastModifier = @LastModifier ,LastModificationDate = @LastModificationDate ,Closed = @Closed ,FiscalYearRef = @FiscalYearRef WHERE QuotationID = @QuotationID";
                    // A missing date becomes today at midnight; a supplied date has its time part
                    // removed when the model below is built.
                    if(quotation.Date == null)
                    {
                        quotation.Date = DateTime.Now.Date;
                    }
                    if (quotation.ExpirationDate == null)
                    {
                        // A missing expiry also becomes today, so the quotation expires on its own
                        // date unless the caller sends a later one.
                        quotation.ExpirationDate = DateTime.Now.Date;
                    }
                    // A null Rate fails this test, because comparing null with 0 yields false.
                    // Such a rate stays null in the model, while the net price formula treats it
                    // as 1. Example: a Rate of -3 becomes 1, and a Rate of 2.5 is kept.
                    if(quotation.Rate <=0)
                    {
                        quotation.Rate=defaultRate;
                    }
                    // The ID and Number are taken from the stored row, not from the request, so an
                    // edit never renumbers a quotation. A missing fiscal year keeps the stored one,
                    // NetPriceInBaseCurrency is rebuilt from the amounts times Rate, and the other
                    // fields come from the request as given.
                    var dataModelQuotation = new DataModelsCreateQuotation
                    {
                        QuotationID = edit_quotation.QuotationID,
                        Addition = quotation.Addition,
                        AdditionInBaseCurrency = quotation.AdditionInBaseCurrency,
                        Closed = false,
                        Creator = quotation.Creator,
                        CurrencyRef = quotation.CurrencyRef,
                        CustomerPartyCode = quotation.CustomerPartyCode,
                        CustomerPartyIdentificationCode = quotation.CustomerPartyIdentificationCode,
                        CustomerPartyPhone = quotation.CustomerPartyPhone,
                        CustomerPartyRef = quotation.CustomerPartyRef,
                        Price = quotation.Price,
                        DiscountInBaseCurrency = quotation.DiscountInBaseCurrency,
                        DutyInBaseCurrency = quotation.DutyInBaseCurrency,
                        Date = quotation.Date.Value.Date,
                        Rate = quotation.Rate,
                        NetPriceInBaseCurrency = (quotation.Price + quotation.Tax + quotation.Duty + quotation.Addition - quotation.Discount) * (quotation.Rate ?? 1),
                        TaxInBaseCurrency = quotation.TaxInBaseCurrency,
                        PriceInBaseCurrency = quotation.PriceInBaseCurrency,
                        ExpirationDate = quotation.ExpirationDate.Value.Date,
                        Discount = quotation.Discount,
                        Tax = quotation.Tax,
                        Duty = quotation.Duty,
                        Number = edit_quotation.Number,
                        CustomerRealName = quotation.CustomerRealName,
                        PartyAddressRef = quotation.PartyAddressRef == null ? edit_quotation.PartyAddressRef : quotation.PartyAddressRef,
                        FiscalYearRef = quotation.FiscalYearRef ?? edit_quotation.FiscalYearRef,
                        SaleTypeRef = quotation.SaleTypeRef
                    };

                    // Dapper reads the parameters from the model's properties. The two audit
                    // values are added on top because the SET list also names @LastModifier and
                    // @LastModificationDate. The modifier recorded is the Creator sent with this
                    // request.
                    var parameters = new DynamicParameters(dataModelQuotation);
                    parameters.Add("@LastModifier", quotation.Creator);
                    parameters.Add("@LastModificationDate", DateTime.Now);

                    // Zero affected rows means no row with the found QuotationID was updated, and
                    // the whole edit aborts. The SET list leaves Creator, CreationDate,
                    // DeliveryLocationRef and Version as stored, and it writes CustomerRealName
                    // into CustomerRealName_En as well.
                    if (await connection.ExecuteAsync(update, parameters, transaction: transaction)==0)
                    {
                        throw new Exception("پیش فاکتور ویرایش نشد");
                    }
                    //* End Quotation
                    //* Start Quotation Items


                    _ = await connection.ExecuteAsync("DELETE FROM SLS.QuotationItem Where QuotationRef = @QuotationRef",
                        new { QuotationRef = edit_quotation.QuotationID },
                        transaction: transaction
                    );

                    // All existing lines were deleted just before this loop, so the request's list
                    // becomes the complete new set of lines. Each line gets a newly generated
                    // QuotationItemID, which means line IDs change on every edit.
                    foreach (DataModelsCreateQuotationItem item in items)
                    {

                        // A zero or negative tracing reference or secondary quantity is stored as
                        // NULL; a value that is already null stays null.
                        if (item.TracingRef <= 0) { item.TracingRef = null; }
                        if (item.SecondaryQuantity <= 0) { item.SecondaryQuantity = null; }

                        // A positive ItemRef is kept as sent, with no check against INV.Item.
                        if (item.ItemRef == null || item.ItemRef<=0) { item.ItemRef = await connection.QueryFirstOrDefaultAsync<int?>("SELECT ItemID FROM INV.Item WHERE ItemID = @ItemID", new { ItemID = item.ItemRef }, transaction: transaction); }
                        // When the ItemRef is still missing or not positive, the line's item Code
                        // is looked up in INV.Item.
                        if (item.ItemRef == null || item.ItemRef<=0) { item.ItemRef = await connection.QueryFirstOrDefaultAsync<int?>("SELECT ItemID FROM INV.Item WHERE Code = @Code", new { Code = item.ItemCode }, transaction: transaction); }
                        // No item could be resolved for this line. The rollback undoes the header
                        // update, the line deletion and any lines already inserted.
                        if (item.ItemRef == null || item.ItemRef<=0) { throw new Exception("کالا / خدمات یافت نشد"); }
                        // The placeholder texts "string" and "null", in the three casings listed,
                        // and the empty string are stored as an empty description. A null
                        // description takes the default branch and becomes empty through the ?? ""
                        // below, while any other text is kept unchanged.
                        switch (item.Description)
                        {
                            case "string":
                            case "STRING":
                            case "String":
                            case "NULL":
                            case "Null":
                            case "null":
                            case "":
                                item.Description = "";
                                break;
                            default:
                                break;
                        }
                        // One generated ID per line, drawn through the same connection and
                        // transaction as the line insert.
                        var newItemId = await _idGenerationRepository.GetNextIdAsync("SLS.QuotationItem", connection, transaction);

                        // Fallbacks differ by amount: the base-currency discount and addition fall
                        // back to the plain amounts, the base-currency price and net price fall
                        // back to 0, and Rate falls back to 1. The stored net price is the
                        // NetPrice the caller sent, not a value computed here. The aggregate,
                        // price-info and VAT-effect fields start at 0, UsedQuantity starts at 0,
                        // and each line is marked ready for product order.
                        var itemModel = new QuotationItem
                        {
                            Price = item.Price,
                            Addition = item.Addition,
                            DiscountInBaseCurrency = item.DiscountInBaseCurrency ?? item.Discount,
                            DutyInBaseCurrency = item.DutyInBaseCurrency,
                            Rate = item.Rate ?? 1,
                            TaxInBaseCurrency = item.TaxInBaseCurrency,
                            PriceInBaseCurrency = item.PriceInBaseCurrency ?? 0,
                            AdditionInBaseCurrency = item.AdditionInBaseCurrency ?? item.Addition,
                            Tax = item.Tax,
                            Discount = item.Discount,
                            Duty = item.Duty,
                            RowID = item.RowID ?? row,
                            CustomerDiscount = item.CustomerDiscount ?? 0,
                            CustomerDiscountRate = item.CustomerDiscountRate ?? 0,
                            Description = item.Description ?? "",
                            DutyRate = item.DutyRate ?? 0,
                            Fee = item.Fee,
                            ItemRef = item.ItemRef ?? 1,
                            Quantity = item.Quantity,
                            SecondaryQuantity = item.SecondaryQuantity,
                            StockRef = item.StockRef,
                            TaxRate = item.TaxRate ?? 0,
                            TracingRef = item.TracingRef ?? null,
                            UsedQuantity = 0,
                            AdditionFactor_VatEffective = 0,
                            AdditionFactorInBaseCurrency_VatEffective = 0,
                            AdditionFactor_VatIneffective = 0,
                            AdditionFactorInBaseCurrency_VatIneffective = 0,
                            NetPriceInBaseCurrency = item.NetPrice ?? 0,
                            AggregateAmountDiscountRate = 0,
                            AggregateAmountPercentDiscount = 0,
                            AggregateAmountPriceDiscount = 0,
                            Description_En = item.Description ?? "",
                            DiscountQuotationItemRef = null,
                            IsAggregateDiscountInvoiceItem = false,
                            IsReadyForProductOrder = true,
                            PriceInfoDiscountRate = 0,
                            PriceInfoPercentDiscount = 0,
                            PriceInfoPriceDiscount = 0,
                            ProductPackQuantity = null,
                            ProductPackRef = null,
                            QuotationItemID = newItemId,
                            QuotationRef = edit_quotation.QuotationID,
                        };
                        // The stored RowID is the caller's RowID when one is given and the counter
                        // otherwise. The counter advances either way, and its value is written
                        // back into the request item. Example: lines sent with RowIDs null, 5 and
                        // null are stored as 1, 5 and 3, and the request items end up with 1, 2
                        // and 3.
                        item.RowID = row++;
                        // Each @name in VALUES is bound by name to a property of itemModel. A new
                        // column needs the column, its parameter and a matching property on
                        // QuotationItem.
                        string insert_item = "INSERT INTO SLS.QuotationItem (QuotationItemID, QuotationRef, RowID, ItemRef, TracingRef, StockRef, Quantity, SecondaryQuantity, Fee, Price, PriceInBaseCurrency, Discount, DiscountInBaseCurrency, PriceInfoDiscountRate, PriceInfoPriceDiscount, PriceInfoPercentDiscount, AggregateAmountDiscountRate, AggregateAmountPriceDiscount, AggregateAmountPercentDiscount, CustomerDiscount, CustomerDiscountRate, Addition, AdditionInBaseCurrency, Tax, TaxInBaseCurrency, Duty, DutyInBaseCurrency, AdditionFactor_VatEffective, AdditionFactorInBaseCurrency_VatEffective, AdditionFactor_VatIneffective, AdditionFactorInBaseCurrency_VatIneffective, NetPriceInBaseCurrency, Rate, UsedQuantity, Description, Description_En, DiscountQuotationItemRef, ProductPackRef, ProductPackQuantity, IsAggregateDiscountInvoiceItem, IsReadyForProductOrder ) VALUES (@QuotationItemID, @QuotationRef, @RowID, @ItemRef, @TracingRef, @StockRef, @Quantity, @SecondaryQuantity, @Fee, @Price, @PriceInBaseCurrency, @Discount, @DiscountInBaseCurrency, @PriceInfoDiscountRate, @PriceInfoPriceDiscount, @PriceInfoPercentDiscount, @AggregateAmountDiscountRate, @AggregateAmountPriceDiscount, @AggregateAmountPercentDiscount, @CustomerDiscount, @CustomerDiscountRate, @Addition, @AdditionInBaseCurrency, @Tax, @TaxInBaseCurrency, @Duty, @DutyInBaseCurrency, @AdditionFactor_VatEffective, @AdditionFactorInBaseCurrency_VatEffective, @AdditionFactor_VatIneffective, @AdditionFactorInBaseCurrency_VatIneffective, @NetPriceInBaseCurrency, @Rate, @UsedQuantity, @Description, @Description_En, @DiscountQuotationItemRef, @ProductPackRef, @ProductPackQuantity, @IsAggregateDiscountInvoiceItem, @IsReadyForProductOrder )";
                        await connection.ExecuteAsync(
                            insert_item,
                            itemModel,
                            transaction: transaction
                        );
                    }
                    // The commit happens only after the header update and every line insert have
                    // succeeded. The ID returned is the stored one, which can differ from the ID
                    // sent when the match came through the Number.
                    transaction.Commit();
                    return edit_quotation.QuotationID;
                    //* End Quotation Items
                }
                else
                {
               
                    //* Insert Quotation
                    var newQuotationId = await _idGenerationRepository.GetNextIdAsync("SLS.Quotation", 
                        connection, 
                        transaction
                     );
                    // The generator receives the caller's Number, the fiscal year (1 when none is
                    // sent) and the sale type. Its result replaces the request's Number only when
                    // that Number is missing or not positive. The header's own ID was drawn just
                    // above on the same transaction.
                    number = await _idGenerationRepository.GenerateNumberAsync(
                        connection,
                        transaction,
                        "SG.Sales.InvoiceManagement.Common.QuotationRow",
                        "SLS.Quotation",
                        quotation.Number,
                        quotation.FiscalYearRef ?? 1,
                        quotation.SaleTypeRef,
                        null
                    );
                    // The customer is resolved in the same order as on the edit branch, and each
                    // query runs only while no positive party ID has been found.
                    if (quotation.CustomerPartyRef == null || quotation.CustomerPartyRef <= 0) { quotation.CustomerPartyRef = connection.QueryFirstOrDefault<int?>("SELECT PartyId FROM GNR.Party Where DLRef = (SELECT DLId FROM ACC.DL WHERE Code = @Code)", new { Code = quotation.CustomerPartyCode }, transaction: transaction); }
                    if (quotation.CustomerPartyRef == null || quotation.CustomerPartyRef <= 0) { quotation.CustomerPartyRef = connection.QueryFirstOrDefault<int?>("SELECT PartyId FROM GNR.Party Where PartyId = (SELECT PartyRef FROM GNR.PartyPhone WHERE Phone = @Phone)", new { Phone = quotation.CustomerPartyPhone }, transaction: transaction); }
                    if (quotation.CustomerPartyRef == null || quotation.CustomerPartyRef <= 0) { quotation.CustomerPartyRef = connection.QueryFirstOrDefault<int?>("SELECT PartyId FROM GNR.Party Where IdentificationCode = @IdentificationCode", new { IdentificationCode = quotation.CustomerPartyIdentificationCode }, transaction: transaction); }
                    // An unresolved customer aborts the insert before any row is written, apart
                    // from what the generator did on this transaction, which the rollback also
                    // covers.
                    if (quotation.CustomerPartyRef == null ||  quotation.CustomerPartyRef <= 0) { throw new Exception("طرف حساب فاکتور یافت نشد"); }
                    // Without a positive address reference, the party's address with the highest
                    // PartyAddressId is used. A party with no address leaves the reference null,
                    // since MAX over no rows yields NULL.
                    if (quotation.PartyAddressRef == null || quotation.PartyAddressRef <= 0) { quotation.PartyAddressRef = connection.QueryFirstOrDefault<int?>("SELECT MAX(PartyAddressId) FROM GNR.PartyAddress Where PartyRef = @CustomerPartyRef", new { quotation.CustomerPartyRef }, transaction: transaction); }
                    // Example: a Number of null or 0 takes the generated number, while a Number of
                    // 42 is kept as sent.
                    if (quotation.Number is null or <= 0)
                    {
                        quotation.Number = number;
                    }
                    if (quotation.Date == null)
                    {
                        quotation.Date = DateTime.Now.Date;
                    }
                    if (quotation.ExpirationDate == null)
                    {
                        quotation.ExpirationDate = DateTime.Now.Date;
                    }
                    // As on the edit path, only a zero or negative rate is replaced here. A null
                    // rate passes this test, and the insert model turns it into 1 through Rate ??
                    // 1.
                    if (quotation.Rate <= 0)
                    {
                        quotation.Rate = defaultRate;
                    }
                    // Missing creator, sale type, fiscal year and currency default to 1,
                    // DeliveryLocationRef is fixed at 1, and Version starts at 1. The creation and
                    // modification times are both now. The net price is (Price + Tax + Duty +
                    // Addition - Discount) times Rate. Example: Price 1000, Tax 90, Duty 0,
                    // Addition 10, Discount 100 and Rate 2 give (1000 + 90 + 0 + 10 - 100) × 2 =
                    // 2000.
                    var newQuotation = new Models.Quotation.Quotation
                    {
                        QuotationID = newQuotationId,
                        Date = quotation.Date.Value.Date,
                        DiscountInBaseCurrency= quotation.DiscountInBaseCurrency,
                        DutyInBaseCurrency= quotation.DutyInBaseCurrency,
                        Price = quotation.Price,
                        TaxInBaseCurrency= quotation.TaxInBaseCurrency,
                        Creator = quotation.Creator ?? 1,
                        Rate = quotation.Rate ?? 1,
                        Addition=quotation.Addition,
                        PriceInBaseCurrency = quotation.PriceInBaseCurrency ?? quotation.Price,
                        SaleTypeRef = quotation.SaleTypeRef ?? 1,
                        Number = quotation.Number ?? number,
                        ExpirationDate = quotation.ExpirationDate.Value.Date,
                        AdditionInBaseCurrency = quotation.AdditionInBaseCurrency ?? quotation.Addition,
                        Tax = quotation.Tax,
                        FiscalYearRef = quotation.FiscalYearRef ?? 1,
                        Discount = quotation.Discount,
                        Duty = quotation.Duty,
                        CurrencyRef = quotation.CurrencyRef ?? 1,
                        AdditionFactorInBaseCurrency_VatEffective=0,
                        AdditionFactorInBaseCurrency_VatIneffective=0,
                        AdditionFactor_VatEffective=0,
                        AdditionFactor_VatIneffective=0,
                        Closed = false,
                        CreationDate = DateTime.Now,
                        CustomerPartyRef = quotation.CustomerPartyRef ?? 1,
                        CustomerRealName = quotation.CustomerRealName,
                        CustomerRealName_En = quotation.CustomerRealName,
                        DeliveryLocationRef = 1,
                        LastModificationDate = DateTime.Now,
                        LastModifier = quotation.Creator ?? 1,
                        NetPriceInBaseCurrency = (quotation.Price + quotation.Tax + quotation.Duty + quotation.Addition - quotation.Discount) * (quotation.Rate ?? 1),
                        PartyAddressRef = quotation.PartyAddressRef,
                        PaymentRef = null,
                        ReceiptRef = null,
                        Version = 1,

                    };

                    // Each @name in VALUES is bound by name to a property of newQuotation.
                    // ReceiptRef and PaymentRef are written as NULL, and Closed is written as
                    // false.
                    var insert = "INSERT INTO SLS.Quotation (QuotationId, CustomerPartyRef, CustomerRealName, CustomerRealName_En, SaleTypeRef, PartyAddressRef, Number, Date, ExpirationDate, CurrencyRef, DeliveryLocationRef, Price, PriceInBaseCurrency, Discount, DiscountInBaseCurrency, Addition, AdditionInBaseCurrency, Tax, TaxInBaseCurrency, Duty, DutyInBaseCurrency, AdditionFactor_VatEffective, AdditionFactorInBaseCurrency_VatEffective, AdditionFactor_VatIneffective, AdditionFactorInBaseCurrency_VatIneffective, NetPriceInBaseCurrency, Rate, Version, Creator, CreationDate, LastModifier, LastModificationDate, Closed, FiscalYearRef, ReceiptRef, PaymentRef ) VALUES (@QuotationId, @CustomerPartyRef, @CustomerRealName, @CustomerRealName_En, @SaleTypeRef, @PartyAddressRef, @Number, @Date, @ExpirationDate, @CurrencyRef, @DeliveryLocationRef, @Price, @PriceInBaseCurrency, @Discount, @DiscountInBaseCurrency, @Addition, @AdditionInBaseCurrency, @Tax, @TaxInBaseCurrency, @Duty, @DutyInBaseCurrency, @AdditionFactor_VatEffective, @AdditionFactorInBaseCurrency_VatEffective, @AdditionFactor_VatIneffective, @AdditionFactorInBaseCurrency_VatIneffective, @NetPriceInBaseCurrency, @Rate, @Version, @Creator, @CreationDate, @LastModifier, @LastModificationDate, @Closed, @FiscalYearRef, @ReceiptRef, @PaymentRef)";
                    await connection.ExecuteAsync(
                        insert,
                        newQuotation,
                        transaction: transaction
                    );
                    //* End Quotation
                    //* Start Quotation Items

                    foreach (DataModelsCreateQuotationItem item in items ?? [])
                    {
                        // Lines are prepared as in the edit loop: zero or negative optional values
                        // become NULL, the item is found by Code when no positive ItemRef is
                        // given, and placeholder descriptions are blanked.
                        if (item.TracingRef <= 0) { item.TracingRef = null; }
                        if (item.SecondaryQuantity <= 0) { item.SecondaryQuantity = null; }
                        if (item.ItemRef == null || item.ItemRef <= 0) { item.ItemRef = await connection.QueryFirstOrDefaultAsync<int?>("SELECT ItemID FROM INV.Item WHERE ItemID = @ItemID", new { ItemID = item.ItemRef }, transaction: transaction); }
                        if (item.ItemRef == null || item.ItemRef <= 0) { item.ItemRef = await connection.QueryFirstOrDefaultAsync<int?>("SELECT ItemID FROM INV.Item WHERE Code = @Code", new { Code = item.ItemCode }, transaction: transaction); }
                        // An unresolved item on any line rolls back the new header and every line
                        // inserted before it.
                        if (item.ItemRef == null || item.ItemRef <= 0) { throw new Exception("کالا / خدمات یافت نشد"); }
                        switch (item.Description)
                        {
                            case "string":
                            case "STRING":
                            case "String":
                            case "NULL":
                            case "Null":
                            case "null":
                            case "":
                                item.Description = "";
                                break;
                            default:
                                break;
                        }
                        var newItemId = await _idGenerationRepository.GetNextIdAsync("SLS.QuotationItem", connection, transaction);

                        // Built the same way as an edited line, except that QuotationRef is the
                        // newly generated header ID.
                        var itemModel = new QuotationItem
                        {
                            Price = item.Price,
                            Addition = item.Addition,
                            DiscountInBaseCurrency = item.DiscountInBaseCurrency ?? item.Discount,
                            DutyInBaseCurrency = item.DutyInBaseCurrency,
                            Rate = item.Rate ?? 1,
                            TaxInBaseCurrency = item.TaxInBaseCurrency,
                            PriceInBaseCurrency = item.PriceInBaseCurrency ?? 0,
                            AdditionInBaseCurrency = item.AdditionInBaseCurrency ?? item.Addition,
                            Tax = item.Tax,
                            Discount = item.Discount,
                            Duty = item.Duty,
                            RowID = item.RowID ?? row,
                            CustomerDiscount = item.CustomerDiscount ?? 0,
                            CustomerDiscountRate = item.CustomerDiscountRate ?? 0,
                            Description = item.Description ?? "",
                            DutyRate = item.DutyRate ?? 0,
                            Fee = item.Fee,
                            ItemRef = item.ItemRef ?? 1,
                            Quantity = item.Quantity,
                            SecondaryQuantity = item.SecondaryQuantity,
                            StockRef = item.StockRef,
                            TaxRate = item.TaxRate ?? 0,
                            TracingRef = item.TracingRef ?? null,
                            UsedQuantity = 0,
                            AdditionFactor_VatEffective = 0,
                            AdditionFactorInBaseCurrency_VatEffective = 0,
                            AdditionFactor_VatIneffective = 0,
                            AdditionFactorInBaseCurrency_VatIneffective = 0,
                            NetPriceInBaseCurrency = item.NetPrice ?? 0,
                            AggregateAmountDiscountRate = 0,
                            AggregateAmountPercentDiscount = 0,
                            AggregateAmountPriceDiscount = 0,
                            Description_En = item.Description ?? "",
                            DiscountQuotationItemRef = null,
                            IsAggregateDiscountInvoiceItem = false,
                            IsReadyForProductOrder = true,
                            PriceInfoDiscountRate = 0,
                            PriceInfoPercentDiscount = 0,
                            PriceInfoPriceDiscount = 0,
                            ProductPackQuantity = null,
                            ProductPackRef = null,
                            QuotationItemID = newItemId,
                            QuotationRef = newQuotationId,
                        };
                        // RowID follows the same counter rule as on the edit path, and the counter
                        // value is written back into the request item.
                        item.RowID = row++;
                        string insert_item = "INSERT INTO SLS.QuotationItem (QuotationItemID, QuotationRef, RowID, ItemRef, TracingRef, StockRef, Quantity, SecondaryQuantity, Fee, Price, PriceInBaseCurrency, Discount, DiscountInBaseCurrency, PriceInfoDiscountRate, PriceInfoPriceDiscount, PriceInfoPercentDiscount, AggregateAmountDiscountRate, AggregateAmountPriceDiscount, AggregateAmountPercentDiscount, CustomerDiscount, CustomerDiscountRate, Addition, AdditionInBaseCurrency, Tax, TaxInBaseCurrency, Duty, DutyInBaseCurrency, AdditionFactor_VatEffective, AdditionFactorInBaseCurrency_VatEffective, AdditionFactor_VatIneffective, AdditionFactorInBaseCurrency_VatIneffective, NetPriceInBaseCurrency, Rate, UsedQuantity, Description, Description_En, DiscountQuotationItemRef, ProductPackRef, ProductPackQuantity, IsAggregateDiscountInvoiceItem, IsReadyForProductOrder ) VALUES (@QuotationItemID, @QuotationRef, @RowID, @ItemRef, @TracingRef, @StockRef, @Quantity, @SecondaryQuantity, @Fee, @Price, @PriceInBaseCurrency, @Discount, @DiscountInBaseCurrency, @PriceInfoDiscountRate, @PriceInfoPriceDiscount, @PriceInfoPercentDiscount, @AggregateAmountDiscountRate, @AggregateAmountPriceDiscount, @AggregateAmountPercentDiscount, @CustomerDiscount, @CustomerDiscountRate, @Addition, @AdditionInBaseCurrency, @Tax, @TaxInBaseCurrency, @Duty, @DutyInBaseCurrency, @AdditionFactor_VatEffective, @AdditionFactorInBaseCurrency_VatEffective, @AdditionFactor_VatIneffective, @AdditionFactorInBaseCurrency_VatIneffective, @NetPriceInBaseCurrency, @Rate, @UsedQuantity, @Description, @Description_En, @DiscountQuotationItemRef, @ProductPackRef, @ProductPackQuantity, @IsAggregateDiscountInvoiceItem, @IsReadyForProductOrder )";
                        await connection.ExecuteAsync(
                            insert_item,
                            itemModel,
                            transaction: transaction
                        );
                    }
                    //* End Quotation Items
                    await _idGenerationRepository.GetNextIdAsync("SLS.Quotation", 
                        connection, 
                        transaction
                     );

                    await _idGenerationRepository.GetNextIdAsync("SLS.QuotationItem",
                        connection,
                        transaction
                    );

                    // The commit covers the header, every line and the generator calls made on
                    // this transaction.
                    transaction.Commit();
                    return newQuotationId;
                }
            }
            catch (Exception e)
            {
                // The rollback undoes every write made through this transaction. The caller then
                // receives a new Exception that carries only the original message.
                transaction.Rollback();
                throw new Exception(e.Message);
            }
            finally
            {
                if(transaction!=null)transaction.Dispose();
                if(connection!=null)connection.Dispose();
            }
        }
        /// <summary>
        /// Deletes one quotation header in the newest fiscal year, found by ID or Number, unless an
        /// invoice references it. Returns the number of rows the DELETE affected.
        /// </summary>
        public async Task<int> DeleteQuotationAsync(DataModelsDeleteQuotation quotation)
        {
            using var connection = _dbConnectionFactory.CreateConnection();

            if (connection.State != ConnectionState.Open)
            {
                connection.Open();
            }

            using var transaction = connection.BeginTransaction();

            try
            {
                // 1. بررسی وجود پیش‌فاکتور
                var quotationId = await connection.QueryFirstOrDefaultAsync<int?>(
                    @"
            SELECT QuotationID
            FROM SLS.Quotation
            WHERE FiscalYearRef = (
                SELECT MAX(FiscalYearId)
                FROM FMK.FiscalYear
            )
            AND (
                QuotationID = @QuotationID
                OR Number = @Number
            );",
                    new
                    {
                        quotation.QuotationId,
                        quotation.Number
                    },
                    transaction: transaction
                );

                // This lookup does not check Closed, so a closed quotation of the newest fiscal
                // year can be deleted too. An ID or Number that matches nothing ends the call
                // here.
                if (quotationId == null)
                {
                    throw new Exception("پیش‌فاکتور مورد نظر در سیستم وجود ندارد.");
                }

                // 2. بررسی استفاده شدن در فاکتور
                var usedInInvoice = await connection.ExecuteScalarAsync<int>(
                    @"
            SELECT COUNT(1)
            FROM SLS.Invoice
            WHERE QuotationRef = @QuotationRef;",
                    new { QuotationRef = quotationId.Value },
                    transaction: transaction
                );

                // Any invoice whose QuotationRef is this quotation blocks the delete.
                // QuotationToInvoiceAsync sets that reference on the invoice it creates.
                if (usedInInvoice > 0)
                {
                    throw new Exception("این پیش‌فاکتور قبلاً در فاکتور استفاده شده و امکان حذف آن وجود ندارد.");
                }

                // 3. حذف پیش‌فاکتور
                var deleteResult = await connection.ExecuteAsync(
                    @"
            DELETE FROM SLS.Quotation
            WHERE FiscalYearRef = (
                SELECT MAX(FiscalYearId)
                FROM FMK.FiscalYear
            )
            AND QuotationID = @QuotationID;",
                    new { QuotationID = quotationId.Value },
                    transaction: transaction
                );

                // The count is normally 1, because the row found above is deleted by its ID under
                // the same fiscal-year filter and transaction.
                transaction.Commit();
                return deleteResult; // تعداد رکورد حذف‌شده
            }
            catch (Exception ex)
            {
                transaction.Rollback();
                throw new Exception(ex.Message);
            }
            finally
            {
                transaction?.Dispose();
                connection?.Dispose();
            }
        }

        /// <summary>
        /// Returns one page of quotations from the newest fiscal year, each with its lines
        /// attached. Results are filtered by any positive customer ID, a usable customer code, a
        /// positive number and a positive ID, and the method throws when the page is empty.
        /// </summary>
        public async Task<List<DataModelsGetQuotation>> GetQuotationAsync(DTOs.Quotation.GetQuotationRequest quotation)
        {
            using var connection = _dbConnectionFactory.CreateConnection();
            if (connection.State != ConnectionState.Open)
            {
                connection.Open();
            }
            using var transaction = connection.BeginTransaction();
            try
            {
                string query = "SELECT * FROM SLS.Quotation WHERE FiscalYearRef = (SELECT MAX(FiscalYearId) FROM FMK.FiscalYear)";
                var conditions = new List<string>();
                // Filters are AND-ed. Example: customer 12 together with number 5 returns
                // quotation 5 only if it belongs to customer 12.
                if (quotation.CustomerPattyRef > 0)
                    conditions.Add("CustomerPartyRef = @CustomerPartyRef");
                // Null, empty, "0" and the placeholder texts listed here do not count as a code.
                // Any other code filters by the party linked to the DL that has that code.
                if (quotation.CustomerPartyCode is not null and not "" and not "0" and not "String" and not "STRING" and not "string" and not "null" and not "NULL" and not "Null")
                    conditions.Add("CustomerPartyRef = ( SELECT PartyId FROM GNR.Party WHERE DLRef = ( SELECT DLId FROM ACC.DL WHERE Code = @CustomerPartyCode ) )");
                // A zero or negative number or ID adds no filter, so sending 0 means any value.
                if (quotation.Number > 0)
                    conditions.Add("Number = @Number");
                if (quotation.QuotationId > 0)
                    conditions.Add("QuotationID = @QuotationID");
                // With no filter set, the query returns the quotations of the newest fiscal year,
                // paged. Otherwise the shape is FiscalYearRef = (...) AND (first AND second ...).
                if (conditions.Any())
                {
                    query += " AND (" + string.Join(" AND ", conditions) + ")";
                }
                // لیست امن برای مرتب‌سازی (جلوگیری از SQL Injection)
                var allowedSortBy = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
                {
                    ["QuotationID"] = "QuotationID",
                    ["Number"] = "Number",
                    ["Date"] = "Date",
                    ["CustomerPartyRef"] = "CustomerPartyRef"
                };
                // The sort column comes only from this map, looked up case-insensitively. Example:
                // "date" sorts by Date, and an unknown or missing SortBy sorts by QuotationID.
                string sortColumn = allowedSortBy.TryGetValue(quotation.SortBy ?? "", out var column) ? column : "QuotationID";
                // Ascending unless SortDesc is set.
                string sortDirection = quotation.SortDesc ? "DESC" : "ASC";
                // OFFSET and FETCH need the ORDER BY in front of them. Example: Skip 100 and Take
                // 50 return rows 101 to 150 of the sorted result, and without either value the
                // first 50 rows are returned.
                query += $" ORDER BY {sortColumn} {sortDirection} OFFSET @Skip ROWS FETCH NEXT @Take ROWS ONLY";
                // Every value is sent even when its filter was not added; the SQL uses only the
                // ones it names.
                var values = await connection.QueryAsync<DataModelsGetQuotation>(query, new
                {
                    quotation.QuotationId,
                    quotation.Number,
                    CustomerPartyRef = quotation.CustomerPattyRef,
                    quotation.CustomerPartyCode,
                    Skip = quotation.Skip ?? 0,
                    Take = quotation.Take ?? 50,
                }, transaction: transaction);
                if (values.Any())
                {
                    List<DataModelsGetQuotation> finalModel = [];

                    foreach (var model in values)
                    {
                        // QuotationItem is the right side of a RIGHT OUTER JOIN, so a line whose
                        // ItemRef matches no item is still returned, with null item code, title
                        // and unit. The unit is reached through the item's UnitRef and the stock
                        // through the line's StockRef.
                        string query_items = "SELECT SLS.QuotationItem.QuotationItemID, SLS.QuotationItem.RowID, SLS.QuotationItem.ItemRef, SLS.QuotationItem.TracingRef, SLS.QuotationItem.StockRef, SLS.QuotationItem.Quantity, SLS.QuotationItem.SecondaryQuantity, SLS.QuotationItem.Fee, SLS.QuotationItem.Price, SLS.QuotationItem.PriceInBaseCurrency, SLS.QuotationItem.Discount, SLS.QuotationItem.DiscountInBaseCurrency, SLS.QuotationItem.CustomerDiscountRate, SLS.QuotationItem.Addition, SLS.QuotationItem.AdditionInBaseCurrency, SLS.QuotationItem.Tax, SLS.QuotationItem.TaxInBaseCurrency, SLS.QuotationItem.Duty, SLS.QuotationItem.DutyInBaseCurrency, SLS.QuotationItem.NetPriceInBaseCurrency, SLS.QuotationItem.Rate, SLS.QuotationItem.UsedQuantity, SLS.QuotationItem.Description, SLS.QuotationItem.NetPrice, INV.Item.Code AS ItemCode, INV.Item.Title AS ItemTitle, INV.Stock.Code AS StockCode, INV.Stock.Title AS StockTitle, INV.Unit.Title AS UnitTitle, SLS.QuotationItem.CustomerDiscount FROM INV.Unit LEFT OUTER JOIN INV.Item ON INV.Unit.UnitID = INV.Item.UnitRef RIGHT OUTER JOIN SLS.QuotationItem ON INV.Item.ItemID = SLS.QuotationItem.ItemRef LEFT OUTER JOIN INV.Stock ON SLS.QuotationItem.StockRef = INV.Stock.StockID WHERE (SLS.QuotationItem.QuotationRef = @QuotationRef)";
                        // One query per quotation on the page, so a full page of 50 quotations
                        // costs 51 queries in all.
                        var items = await connection.QueryAsync<DataModels.Quotation.DataModelGetQuotationItem>(query_items, new
                        {
                            QuotationRef = model.QuotationID
                        }, transaction: transaction);
                        model.QuotationItem = [.. items];
                        finalModel.Add(model);
                    }
                    return finalModel;
                }
                // An empty page is reported as an error, not as an empty list; this is how
                // QuotationToInvoiceAsync learns that no quotation matched.
                throw new Exception("پیش فاکتوری یافت نشد");
            }
            catch (Exception e)
            {
                // Only reads run on this transaction, so the rollback changes no data.
                transaction.Rollback();
                throw new Exception(e.Message);
            }
            finally
            {
                if (transaction != null) transaction.Dispose();
                if (connection != null) connection.Dispose();
            }
        }

        /// <summary>
        /// Creates an invoice from one quotation of the newest fiscal year, found by Number or ID,
        /// and returns the new invoice's ID.
        /// </summary>
        public async Task<int> QuotationToInvoiceAsync(DTOs.Quotation.GetQuotationRequest quotation)
        {
            using var connection = _dbConnectionFactory.CreateConnection();
            if (connection.State != ConnectionState.Open)
            {
                connection.Open();
            }
            using var transaction = connection.BeginTransaction();
            try
            {
                // The ID found here overwrites the request's QuotationId, and this lookup does not
                // check Closed. When a Number and an ID match different rows, either row may come
                // back, since no ORDER BY ranks them.
                quotation.QuotationId = connection.QueryFirstOrDefault<int?>("SELECT QuotationID FROM SLS.Quotation Where (Number = @Number OR QuotationID = @QuotationId) AND FiscalYearRef = (SELECT MAX(FiscalYearID) FROM FMK.FiscalYear)",new { quotation.Number, quotation.QuotationId },transaction:transaction);
                if (quotation.QuotationId is null or <= 0)
                {
                    // A request with neither a matching Number nor a matching ID fails here,
                    // before any reload.
                    throw new Exception("خطایی در ثبت فاکتور رخ داده است :  پیش فاکتوری یافت نشد");
                } 
                // The quotation is reloaded with its lines through GetQuotationAsync, which uses
                // its own connection and transaction and the default first page of 50 sorted by
                // QuotationID. That method throws when nothing matches, so that case reaches the
                // catch below.
                var quotation_result = await GetQuotationAsync(new DTOs.Quotation.GetQuotationRequest
                {
                    QuotationId = quotation.QuotationId
                });
                if (quotation_result != null && quotation_result.Count <= 0)
                {
                    throw new Exception("خطایی در ثبت فاکتور رخ داده است :  پیش فاکتوری یافت نشد");
                }
                else
                {
                    // The method commits and returns inside the first pass of this loop, so only
                    // the first quotation of the result is converted. A filter on a single
                    // QuotationId normally yields just one.
                    foreach (var model in quotation_result)
                    {
                        var items = new List<DataModelsCreateInvoiceItem>();

                        // A quotation without lines passes an empty line list to the invoice
                        // service.
                        if (model.QuotationItem != null  && model.QuotationItem.Count > 0)
                        {
                            foreach (var item in model.QuotationItem)
                            {
                                // Invoice NetPrice takes the line's net base price, which the invoice
                                // stores as its NetPriceInBaseCurrency.
                                items.Add(new DataModelsCreateInvoiceItem
                                {
                                    Tax = item.Tax,
                                    Price = item.Price,
                                    PriceInBaseCurrency = item.PriceInBaseCurrency,
                                    Discount = item.Discount,
                                    DiscountInBaseCurrency = item.DiscountInBaseCurrency,
                                    Addition = item.Addition,
                                    AdditionInBaseCurrency = item.AdditionInBaseCurrency,
                                    Duty = item.Duty,
                                    TaxInBaseCurrency = item.TaxInBaseCurrency,
                                    DutyInBaseCurrency = item.DutyInBaseCurrency,
                                    Rate = item.Rate,
                                    Description = item.Description,
                                    NetPrice = item.NetPriceInBaseCurrency,
                                    CustomerDiscount = item.CustomerDiscount,
                                    CustomerDiscountRate = item.CustomerDiscountRate,
                                    Fee = item.Fee,
                                    ItemCode = item.ItemCode,
                                    ItemRef = item.ItemRef,
                                    Quantity = item.Quantity,
                                    QuotationItemRef = item.QuotationItemID,
                                    RowID = item.RowID,
                                    SecondaryQuantity = item.SecondaryQuantity,
                                    StockRef = item.StockRef,
                                    TracingRef = item.TracingRef
                                });
                            }
                        }
                        // The invoice service creates the invoice from the data alone; this
                        // method's connection and transaction are not passed to it. Number is left
                        // null, Creator is fixed at 1, and the customer is given only as
                        // CustomerPartyRef, with an empty code, phone and identification code.
                        // QuotationRef links the invoice back to the quotation, which later blocks
                        // DeleteQuotationAsync, and each line carries its QuotationItemID as
                        // QuotationItemRef.
                        int newInvoiceId = await _invoiceService.CreateInvoiceAsync(new DataModelsCreateInvoice
                        {
                            Number = null,
                            Addition = model.Addition,
                            AdditionInBaseCurrency = model.AdditionInBaseCurrency,
                            Creator = 1,
                            CurrencyRef = model.CurrencyRef,
                            CustomerPartyCode = "",
                            CustomerPartyIdentificationCode = "",
                            CustomerPartyRef = model.CustomerPartyRef,
                            CustomerRealName = model.CustomerRealName,
                            Date = model.Date ?? DateTime.Now.Date,
                            Description = "",
                            Duty = model.Duty,
                            Discount = model.Discount,
                            CustomerPartyPhone = "",
                            DiscountInBaseCurrency = model.DiscountInBaseCurrency,
                            DutyInBaseCurrency = model.DutyInBaseCurrency,
                            FiscalYearRef = model.FiscalYearRef,
                            InvoiceID = 0,
                            NetPrice = model.NetPriceInBaseCurrency,
                            Price = model.Price,
                            PartyAddressRef = model.PartyAddressRef,
                            PriceInBaseCurrency = model.PriceInBaseCurrency,
                            QuotationRef = model.QuotationID,
                            Rate = model.Rate,
                            SaleTypeRef = model.SaleTypeRef,
                            Tax = model.Tax,
                            TaxInBaseCurrency = model.TaxInBaseCurrency,
                        }, items);

                        await _idGenerationRepository.GetNextIdAsync("SLS.Quotation",
                            connection,
                            transaction
                        );

                        await _idGenerationRepository.GetNextIdAsync("SLS.QuotationItem",
                            connection,
                            transaction
                        );

                        // Only the generator calls above ran on this transaction, so the commit
                        // covers those; the invoice itself was written by the service.
                        transaction.Commit();
                        return newInvoiceId;
                    }
                }
                return 0;
            }
            catch (Exception e)
            {
                transaction.Rollback();
                // Any failure, including one inside the invoice service, is rethrown as a plain
                // Exception with a fixed prefix placed before the original message.
                throw new Exception("خطایی در ثبت فاکتور رخ داده است : " + e.Message);
            }
            finally
            {
                if (transaction != null) transaction.Dispose();
                if (connection != null) connection.Dispose();
            }
        }
    }
}
