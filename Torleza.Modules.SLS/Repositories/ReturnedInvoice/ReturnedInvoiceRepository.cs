/*
 * Saves, deletes and lists sales returns through Dapper. Each return is a header row in
 * SLS.ReturnedInvoice with its rows in SLS.ReturnedInvoiceItem, and each call opens its own
 * connection. Every public method opens the connection if needed and runs all its statements in
 * one transaction; on any exception it rolls back and throws a new Exception carrying the caught
 * message. Insert and edit share one method: a positive ReturnedInvoiceId takes the edit path,
 * which rewrites the header and replaces all rows, and otherwise a new header and rows are
 * inserted. Edit, delete and list only touch returns whose fiscal year is the one with the highest
 * FiscalYearId.
 */
namespace Torleza.Modules.SLS.Repositories.ReturnedInvoice;

using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Dapper;
using Torleza.Modules.Shared;
using Torleza.Modules.Shared.Repositories;
using Torleza.Modules.SLS.DataModels.ReturnedInvoice;
using Torleza.Modules.SLS.DTOs.ReturnedInvoice;
using Torleza.Modules.SLS.Models.ReturnedInvoice;

/// <summary>
/// Holds no state between calls besides its two injected services, so each method works only on the
/// connection and transaction it creates.
/// </summary>
public class ReturnedInvoiceRepository : IReturnedInvoiceRepository
{
    /// <summary>
    /// Produces a fresh connection for every call, which the method disposes through its using
    /// declaration when it returns or throws.
    /// </summary>
    private readonly IDbConnectionFactory _dbConnectionFactory;
    /// <summary>
    /// Hands out new row IDs and return numbers. It is always given the caller's connection and
    /// transaction, so what it reads or writes is rolled back together with the rest of the work.
    /// </summary>
    private readonly IIdGenerationRepository _idGenerationRepository;

    /// <summary>
    /// Stores the two services as given; nothing is checked or opened until a method runs.
    /// </summary>
    public ReturnedInvoiceRepository(IDbConnectionFactory dbConnectionFactory, IIdGenerationRepository idGenerationRepository)
    {
        _dbConnectionFactory = dbConnectionFactory;
        _idGenerationRepository = idGenerationRepository;
    }

    /// <summary>
    /// Returns the ID of the saved return. A positive Invoice.ReturnedInvoiceId edits a stored
    /// return or throws; any other value inserts a new one. In both paths, items are resolved and
    /// written in list order, and every exception inside the try is rolled back and rethrown with a
    /// fixed prefix before its message.
    /// </summary>
    public async Task<int> InsertReturnedInvoiceAsync(DataModelsCreateReturnedInvoice Invoice, List<DataModelsCreateReturnedInvoiceItem> items)
    {


        using IDbConnection connection = _dbConnectionFactory.CreateConnection();
        // The factory's connection may come back closed; BeginTransaction needs an open one, so it
        // is opened here.
        if (connection.State != ConnectionState.Open)
        {
            connection.Open();
        }


        using IDbTransaction transaction = connection.BeginTransaction();
        try
        {
            // Running row counter shared by the edit and insert loops, starting at 1. It supplies
            // RowID for items that carry none and advances once per item.
            int row = 1;

            if (Invoice.ReturnedInvoiceId > 0)
            {
                // Edit scope is the latest fiscal year only, by highest FiscalYearId. A row
                // matches on its ID or on its Number, so an ID that is not found can still pick up
                // a return that has the same number; a row with the ID comes first.
                string query = "SELECT * FROM SLS.ReturnedInvoice WHERE FiscalYearRef = (SELECT MAX(FiscalYearId) FROM FMK.FiscalYear) AND (ReturnedInvoiceID = @ReturnedInvoiceID OR Number = @Number) ORDER BY CASE WHEN ReturnedInvoiceID = @ReturnedInvoiceID THEN 0 ELSE 1 END";

                DataModelsGetReturnedInvoice edit_Invoice = await connection.QueryFirstOrDefaultAsync<DataModelsGetReturnedInvoice>(
                    query,
                    new { ReturnedInvoiceID = Invoice.ReturnedInvoiceId, Invoice.Number },
                    transaction);

                // A positive ID with no stored match in the latest year falls through to the throw
                // below, so an edit request never turns into an insert.
                if (edit_Invoice != null)
                {
                    // Only an empty list is rejected here; a list with at least one item
                    // continues.
                    if (items != null && items.Count == 0)
                    {
                        throw new Exception("هیچ سطری جهت ویرایش وجود ندارد");
                    }
                    // The customer is resolved as on insert: ref, DL code, phone, then
                    // identification code.
                    if (Invoice.CustomerPartyRef == null || Invoice.CustomerPartyRef <= 0) { Invoice.CustomerPartyRef = connection.QueryFirstOrDefault<int?>("SELECT PartyId FROM GNR.Party Where DLRef = (SELECT DLId FROM ACC.DL WHERE Code = @Code)", new { Code = Invoice.CustomerPartyCode }, transaction); }
                    if (Invoice.CustomerPartyRef == null || Invoice.CustomerPartyRef <= 0) { Invoice.CustomerPartyRef = connection.QueryFirstOrDefault<int?>("SELECT PartyId FROM GNR.Party Where PartyId = (SELECT PartyRef FROM GNR.PartyPhone WHERE Phone = @Phone)", new { Phone = Invoice.CustomerPartyPhone }, transaction); }
                    if (Invoice.CustomerPartyRef == null || Invoice.CustomerPartyRef <= 0) { Invoice.CustomerPartyRef = connection.QueryFirstOrDefault<int?>("SELECT PartyId FROM GNR.Party Where IdentificationCode = @IdentificationCode", new { IdentificationCode = Invoice.CustomerPartyIdentificationCode }, transaction); }
                    // Reached only when all three lookups found nothing or a non-positive ID. The
                    // throw lands in the catch and rolls back the transaction.
                    if (Invoice.CustomerPartyRef == null || Invoice.CustomerPartyRef <= 0) { throw new Exception("طرف حساب فاکتور یافت نشد"); }

                    const string updateQuery = @"UPDATE [SLS].[ReturnedInvoice] SET CustomerPartyRef = @CustomerPartyRef ,CustomerRealName = @CustomerRealName ,CustomerRealName_En = @CustomerRealName ,SaleTypeRef = @SaleTypeRef ,PartyAddressRef = @PartyAddressRef ,Number = @Number ,[Date] = @Date ,CurrencyRef = @CurrencyRef ,Price = @Price ,PriceInBaseCurrency = @PriceInBaseCurrency ,Discount = @Discount ,DiscountInBaseCurrency = @DiscountInBaseCurrency ,Addition = @Addition ,AdditionInBaseCurrency = @AdditionInBaseCurrency ,Tax = @Tax ,TaxInBaseCurrency = @TaxInBaseCurrency ,Duty = @Duty ,DutyInBaseCurrency = @DutyInBaseCurrency ,NetPriceInBaseCurrency = @NetPrice ,Rate = @Rate ,LastModifier = @LastModifier ,LastModificationDate = @LastModificationDate ,FiscalYearRef = @FiscalYearRef WHERE ReturnedInvoiceID = @ReturnedInvoiceID";

                    // Number is kept from the stored row, so an edit never renumbers a return, and a
                    // fiscal year left out keeps the stored one. A stored PartyAddressRef wins over
                    // the caller's value, so the caller's address applies only when the stored one
                    // is null. NetPriceInBaseCurrency takes NetPrice, or the amounts times Rate when
                    // it is left out.
                    DataModelsCreateReturnedInvoice editModel = new DataModelsCreateReturnedInvoice
                    {
                        ReturnedInvoiceId = edit_Invoice.ReturnedInvoiceID,
                        Addition = Invoice.Addition,
                        AdditionInBaseCurrency = Invoice.AdditionInBaseCurrency,
                        Creator = Invoice.Creator,
                        CurrencyRef = Invoice.CurrencyRef,
                        CustomerPartyCode = Invoice.CustomerPartyCode,
                        CustomerPartyIdentificationCode = Invoice.CustomerPartyIdentificationCode,
                        CustomerPartyPhone = Invoice.CustomerPartyPhone,
                        CustomerPartyRef = Invoice.CustomerPartyRef,
                        Price = Invoice.Price,
                        DiscountInBaseCurrency = Invoice.DiscountInBaseCurrency,
                        DutyInBaseCurrency = Invoice.DutyInBaseCurrency,
                        Date = Invoice.Date,
                        Rate = Invoice.Rate,
                        TaxInBaseCurrency = Invoice.TaxInBaseCurrency,
                        PriceInBaseCurrency = Invoice.PriceInBaseCurrency,
                        Discount = Invoice.Discount,
                        Tax = Invoice.Tax,
                        Duty = Invoice.Duty,
                        Number = edit_Invoice.Number,
                        CustomerRealName = Invoice.CustomerRealName,
                        NetPrice = Invoice.NetPrice ?? ((Invoice.Price ?? 0) + (Invoice.Tax ?? 0) + (Invoice.Duty ?? 0) + (Invoice.Addition ?? 0) - (Invoice.Discount ?? 0)) * (Invoice.Rate ?? 1),
                        PartyAddressRef = edit_Invoice.PartyAddressRef ?? Invoice.PartyAddressRef,
                        FiscalYearRef = Invoice.FiscalYearRef ?? edit_Invoice.FiscalYearRef,
                        SaleTypeRef = Invoice.SaleTypeRef
                    };

                    // CustomerPartyRef is the one resolved above. The English name column reuses
                    // CustomerRealName.
                    var parameters = new DynamicParameters(editModel);
                    // These two parameters are added beside the model's own properties.
                    // LastModifier is taken from Creator, and the time is local server time.
                    parameters.Add("@LastModifier", Invoice.Creator);
                    parameters.Add("@LastModificationDate", DateTime.Now);

                    // ExecuteAsync returns the affected row count; zero means the stored row
                    // vanished since the lookup, and the throw rolls everything back.
                    if (await connection.ExecuteAsync(updateQuery, parameters, transaction) == 0)
                    {
                        throw new Exception("پیش فاکتور ویرایش نشد");
                    }

                    // All stored rows of the return are removed and the loop below writes the
                    // given items as new rows with new IDs. Item IDs therefore change on every
                    // edit, and rows left out of the list are gone after commit.
                    await connection.ExecuteAsync(
                        "DELETE FROM SLS.ReturnedInvoiceItem Where ReturnedInvoiceRef = @ReturnedInvoiceRef",
                        new { ReturnedInvoiceRef = edit_Invoice.ReturnedInvoiceID },
                        transaction);

                    foreach (var item in items)
                    {
                        // A comparison with a null int? is false, so a null TracingRef stays null
                        // and only zero or negative values are cleared. The same holds for
                        // SecondaryQuantity below.
                        if (item.TracingRef <= 0)
                        {
                            item.TracingRef = null;
                        }
                        if (item.SecondaryQuantity <= 0)
                        {
                            item.SecondaryQuantity = null;
                        }

                        if (item.ItemRef == null || item.ItemRef <= 0)
                        {
                            item.ItemRef = await connection.QueryFirstOrDefaultAsync<int?>(
                            "SELECT ItemID FROM INV.Item WHERE ItemID = @ItemID",
                            new { ItemID = item.ItemRef },
                            transaction);
                        }
                        // The second lookup resolves the item by its code when the first step left
                        // no positive ID.
                        if (item.ItemRef == null || item.ItemRef <= 0)
                        {
                            item.ItemRef = await connection.QueryFirstOrDefaultAsync<int?>(
                            "SELECT ItemID FROM INV.Item WHERE Code = @Code",
                            new { Code = item.ItemCode },
                            transaction);
                        }

                        // An item that matches neither way aborts the whole save; headers and rows
                        // already written in this transaction are rolled back.
                        if (item.ItemRef == null || item.ItemRef <= 0)
                        {
                            throw new Exception("کالا / خدمات یافت نشد");
                        }

                        // One ID is drawn per item, inside the transaction, so IDs taken by a
                        // failed save are rolled back too.
                        int newEditItemID = await _idGenerationRepository.GetNextIdAsync(
                                "SLS.ReturnedInvoiceItem",
                                connection,
                                transaction);

                        // DiscountInBaseCurrency falls back to Discount and then 0, and
                        // AdditionInBaseCurrency falls back to Addition. Missing Price,
                        // PriceInBaseCurrency, Fee, Quantity and NetPrice become 0, and
                        // Description is copied into Description_En. The aggregate, price-info,
                        // addition-factor and pack fields are always written as zero, false or
                        // null.
                        ReturnedInvoiceItem editItem = new ReturnedInvoiceItem
                        {
                            Price = item.Price ?? 0,
                            Addition = item.Addition,
                            DiscountInBaseCurrency = item.DiscountInBaseCurrency ?? item.Discount ?? 0,
                            DutyInBaseCurrency = item.DutyInBaseCurrency,
                            Rate = item.Rate ?? 1,
                            TaxInBaseCurrency = item.TaxInBaseCurrency,
                            PriceInBaseCurrency = item.PriceInBaseCurrency ?? 0,
                            AdditionInBaseCurrency = item.AdditionInBaseCurrency ?? item.Addition,
                            Tax = item.Tax,
                            Discount = item.Discount ?? 0,
                            Duty = item.Duty,
                            RowID = item.RowID ?? row,
                            CustomerDiscount = item.CustomerDiscount ?? 0,
                            CustomerDiscountRate = item.CustomerDiscountRate ?? 0,
                            Description = item.Description ?? "",
                            Fee = item.Fee ?? 0,
                            ItemRef = item.ItemRef ?? 0,
                            Quantity = item.Quantity ?? 0,
                            SecondaryQuantity = item.SecondaryQuantity,
                            StockRef = item.StockRef,
                            TracingRef = item.TracingRef ?? null,
                            AdditionFactor_VatEffective = 0,
                            AdditionFactorInBaseCurrency_VatEffective = 0,
                            AdditionFactor_VatIneffective = 0,
                            AdditionFactorInBaseCurrency_VatIneffective = 0,
                            NetPriceInBaseCurrency = item.NetPrice ?? 0,
                            AggregateAmountDiscountRate = 0,
                            AggregateAmountPercentDiscount = 0,
                            AggregateAmountPriceDiscount = 0,
                            Description_En = item.Description ?? "",
                            IsAggregateDiscountInvoiceItem = false,
                            PriceInfoDiscountRate = 0,
                            PriceInfoPercentDiscount = 0,
                            PriceInfoPriceDiscount = 0,
                            ProductPackQuantity = 0,
                            ProductPackRef = null,
                            ReturnedInvoiceItemID = newEditItemID,
                            ReturnedInvoiceRef = edit_Invoice.ReturnedInvoiceID ?? 0,
                        };

                        // The caller's RowID wins when set, and the item is then overwritten with
                        // the counter value. Example: items with RowID null, 7, null are stored as
                        // 1, 7 and 3, and the caller's list ends up holding 1, 2 and 3.
                        item.RowID = row++;
                        const string editItemQuery = @"INSERT INTO [SLS].[ReturnedInvoiceItem] ([ReturnedInvoiceItemID] ,[ReturnedInvoiceRef] ,[RowID] ,[ItemRef] ,[TracingRef] ,[StockRef] ,[Quantity] ,[SecondaryQuantity] ,[Fee] ,[Price] ,[PriceInBaseCurrency] ,[Discount] ,[DiscountInBaseCurrency] ,[PriceInfoDiscountRate] ,[CustomerDiscount] ,[CustomerDiscountRate] ,[PriceInfoPriceDiscount] ,[PriceInfoPercentDiscount] ,[AggregateAmountDiscountRate] ,[AggregateAmountPriceDiscount] ,[AggregateAmountPercentDiscount] ,[Addition] ,[AdditionInBaseCurrency] ,[Tax] ,[TaxInBaseCurrency] ,[Duty] ,[DutyInBaseCurrency] ,[AdditionFactor_VatEffective] ,[AdditionFactorInBaseCurrency_VatEffective] ,[AdditionFactor_VatIneffective] ,[AdditionFactorInBaseCurrency_VatIneffective] ,[NetPriceInBaseCurrency] ,[Rate] ,[InvoiceItemRef] ,[ReturnOrderItemRef] ,[Description] ,[Description_En] ,[DiscountReturnedInvoiceItemRef] ,[ProductPackRef] ,[ProductPackQuantity] ,[ReturnReasonRef] ,[ForDiscountReturnedOrderItemRef] ,[IsAggregateDiscountInvoiceItem] ,[ForDiscountInvoiceItemRef]) VALUES (@ReturnedInvoiceItemID ,@ReturnedInvoiceRef ,@RowID ,@ItemRef ,@TracingRef ,@StockRef ,@Quantity ,@SecondaryQuantity ,@Fee ,@Price ,@PriceInBaseCurrency ,@Discount ,@DiscountInBaseCurrency ,@PriceInfoDiscountRate ,@CustomerDiscount ,@CustomerDiscountRate ,@PriceInfoPriceDiscount ,@PriceInfoPercentDiscount ,@AggregateAmountDiscountRate ,@AggregateAmountPriceDiscount ,@AggregateAmountPercentDiscount ,@Addition ,@AdditionInBaseCurrency ,@Tax ,@TaxInBaseCurrency ,@Duty ,@DutyInBaseCurrency ,@AdditionFactor_VatEffective ,@AdditionFactorInBaseCurrency_VatEffective ,@AdditionFactor_VatIneffective ,@AdditionFactorInBaseCurrency_VatIneffective ,@NetPriceInBaseCurrency ,@Rate ,@InvoiceItemRef ,@ReturnOrderItemRef ,@Description ,@Description_En ,@DiscountReturnedInvoiceItemRef ,@ProductPackRef ,@ProductPackQuantity ,@ReturnReasonRef ,@ForDiscountReturnedOrderItemRef ,@IsAggregateDiscountInvoiceItem ,@ForDiscountInvoiceItemRef)";

                        // Dapper binds the insert's parameters from the properties of editItem by
                        // name.
                        await connection.ExecuteAsync(editItemQuery, editItem, transaction);
                    }

                    // The header update and all row writes become visible together at this commit.
                    transaction.Commit();
                    // The ID comes from the stored row, not the request, so an edit matched by
                    // Number returns the stored ID.
                    return edit_Invoice.ReturnedInvoiceID ?? 0;
                }

                throw new Exception("پیش فاکتوری برای ویرایش یافت نشد");
            }

            // The new header ID is drawn before any lookup, so a later failure rolls back the draw
            // along with everything else.
            int newReturnedInvoiceId = await _idGenerationRepository.GetNextIdAsync(
                        "SLS.ReturnedInvoice",
                        connection,
                        transaction
                    );

            // A number is generated on every insert, even when the caller supplies one: the next
            // after the highest return number. It is used only if Invoice.Number is null or not
            // positive. FiscalYearRef defaults to 1 here and in the header.
            int newReturnedInvoiceNumber = await _idGenerationRepository.GenerateNumberAsync(
                connection,
                transaction,
                "SG.Sales.InvoiceManagement.Common.InvoiceRow",
                "SLS.ReturnedInvoice",
                Invoice.Number,
                Invoice.FiscalYearRef ?? 1,
                Invoice.SaleTypeRef,
                null
            );

            // The customer is resolved in a fixed order. A positive CustomerPartyRef is kept as
            // given; otherwise the party linked to the DL with CustomerPartyCode is tried, then
            // the party owning CustomerPartyPhone, then the one with
            // CustomerPartyIdentificationCode. The first lookup that yields a positive ID stops
            // the chain.
            if (Invoice.CustomerPartyRef == null || Invoice.CustomerPartyRef <= 0)
            {
                Invoice.CustomerPartyRef = connection
                    .QueryFirstOrDefault<int?>(
                        "SELECT PartyId FROM GNR.Party Where DLRef = (SELECT DLId FROM ACC.DL WHERE Code = @Code)",
                        new { Code = Invoice.CustomerPartyCode },
                        transaction
                    );
            }

            if (Invoice.CustomerPartyRef == null || Invoice.CustomerPartyRef <= 0)
            {
                Invoice.CustomerPartyRef = connection
                    .QueryFirstOrDefault<int?>(
                        "SELECT PartyId FROM GNR.Party Where PartyId = (SELECT PartyRef FROM GNR.PartyPhone WHERE Phone = @Phone)",
                        new { Phone = Invoice.CustomerPartyPhone },
                        transaction
                    );
            }

            if (Invoice.CustomerPartyRef == null || Invoice.CustomerPartyRef <= 0)
            {
                Invoice.CustomerPartyRef = connection
                       .QueryFirstOrDefault<int?>(
                           "SELECT PartyId FROM GNR.Party Where IdentificationCode = @IdentificationCode",
                           new { IdentificationCode = Invoice.CustomerPartyIdentificationCode },
                           transaction
                       );
            }



            // None of the given references led to a party, so the return is not saved.
            if (Invoice.CustomerPartyRef == null || Invoice.CustomerPartyRef <= 0)
            {
                throw new Exception("طرف حساب فاکتور یافت نشد");
            }

            // With no positive address given, the party's address with the highest PartyAddressId
            // is used. MAX over no rows yields NULL, so a party without addresses leaves
            // PartyAddressRef null.
            if (Invoice.PartyAddressRef == null || Invoice.PartyAddressRef <= 0)
            {
                Invoice.PartyAddressRef = connection
                        .QueryFirstOrDefault<int?>(
                            "SELECT MAX(PartyAddressId) FROM GNR.PartyAddress Where PartyRef = @CustomerPartyRef",
                            new { CustomerPartyRef = Invoice.CustomerPartyRef },
                            transaction
                        );
            }
            // A given positive number is kept; otherwise the generated one applies. The fallback
            // in the header's Number is therefore never reached.
            if (Invoice.Number == null || Invoice.Number <= 0)
            {
                Invoice.Number = newReturnedInvoiceNumber;
            }

            // A missing date defaults to today's local date, and the header stores only the date
            // part of either value.
            Invoice.Date = Invoice.Date ?? DateTime.Now.Date;


            // Header amounts with a null fallback default to 0, Rate defaults to 1, and Creator
            // doubles as LastModifier. NetPrice is Price + Tax + Duty + Addition - Discount, and
            // NetPriceInBaseCurrency is that times Rate; Invoice.NetPrice is not used here.
            // Example: Price 1000, Tax 90, Duty 0, Addition 10, Discount 100, Rate 2 gives
            // NetPrice 1000 and NetPriceInBaseCurrency 2000.
            ReturnedInvoice newReturnedInvoice = new ReturnedInvoice
            {
                ReturnedInvoiceId = newReturnedInvoiceId,
                Date = Invoice.Date.Value.Date,
                DiscountInBaseCurrency = Invoice.DiscountInBaseCurrency,
                DutyInBaseCurrency = Invoice.DutyInBaseCurrency,
                Price = Invoice.Price ?? 0,
                TaxInBaseCurrency = Invoice.TaxInBaseCurrency,
                Creator = Invoice.Creator ?? 1,
                Rate = Invoice.Rate ?? 1,
                Addition = Invoice.Addition,
                PriceInBaseCurrency = Invoice.PriceInBaseCurrency ?? Invoice.Price ?? 0,
                SaleTypeRef = Invoice.SaleTypeRef ?? 1,
                Number = Invoice.Number ?? newReturnedInvoiceNumber,
                AdditionInBaseCurrency = Invoice.AdditionInBaseCurrency ?? Invoice.Addition,
                Tax = Invoice.Tax,
                FiscalYearRef = Invoice.FiscalYearRef ?? 1,
                Discount = Invoice.Discount,
                Duty = Invoice.Duty,
                CurrencyRef = Invoice.CurrencyRef ?? 1,
                AdditionFactorInBaseCurrency_VatEffective = 0,
                AdditionFactorInBaseCurrency_VatIneffective = 0,
                AdditionFactor_VatEffective = 0,
                AdditionFactor_VatIneffective = 0,
                CreationDate = DateTime.Now,
                CustomerPartyRef = Invoice.CustomerPartyRef ?? 1,
                CustomerRealName = Invoice.CustomerRealName,
                CustomerRealName_En = Invoice.CustomerRealName,
                LastModificationDate = DateTime.Now,
                LastModifier = Invoice.Creator ?? 1,
                NetPriceInBaseCurrency = ((Invoice.Price ?? 0) + (Invoice.Tax ?? 0) + (Invoice.Duty ?? 0) + (Invoice.Addition ?? 0) - (Invoice.Discount ?? 0)) * (Invoice.Rate ?? 1),
                PartyAddressRef = Invoice.PartyAddressRef,
                Version = 1,
                Description = Invoice.Description ?? "",
                VoucherRef = null,
                SLRef = Invoice.SLRef ?? 420,
                TaxPayerBillIssueDateTime = DateTime.Now.Date,
                SignatureRef = null,
                Guid = null,
                QuotationRef = Invoice.QuotationRef ?? null,
                NetPrice = (Invoice.Price ?? 0) + (Invoice.Tax ?? 0) + (Invoice.Duty ?? 0) + (Invoice.Addition ?? 0) - (Invoice.Discount ?? 0)

            };
            const string sql = @"INSERT INTO [SLS].[ReturnedInvoice] ([ReturnedInvoiceId] ,[QuotationRef] ,[CustomerPartyRef] ,[CustomerRealName] ,[CustomerRealName_En] ,[SaleTypeRef] ,[PartyAddressRef] ,[Number] ,[Date] ,[CurrencyRef] ,[SLRef] ,[Price] ,[PriceInBaseCurrency] ,[Discount] ,[DiscountInBaseCurrency] ,[Addition] ,[AdditionInBaseCurrency] ,[Tax] ,[TaxInBaseCurrency] ,[Duty] ,[DutyInBaseCurrency] ,[AdditionFactor_VatEffective] ,[AdditionFactorInBaseCurrency_VatEffective] ,[AdditionFactor_VatIneffective] ,[AdditionFactorInBaseCurrency_VatIneffective] ,[NetPriceInBaseCurrency] ,[Rate] ,[Version] ,[Creator] ,[CreationDate] ,[LastModifier] ,[LastModificationDate] ,[FiscalYearRef] ,[VoucherRef] ,[PaymentHeaderRef] ,[Guid] ,[Description] ,[TaxPayerBillIssueDateTime] ,[SignatureRef]) VALUES (@ReturnedInvoiceId ,@QuotationRef ,@CustomerPartyRef ,@CustomerRealName ,@CustomerRealName_En ,@SaleTypeRef ,@PartyAddressRef ,@Number ,@Date ,@CurrencyRef ,@SLRef ,@Price ,@PriceInBaseCurrency ,@Discount ,@DiscountInBaseCurrency ,@Addition ,@AdditionInBaseCurrency ,@Tax ,@TaxInBaseCurrency ,@Duty ,@DutyInBaseCurrency ,@AdditionFactor_VatEffective ,@AdditionFactorInBaseCurrency_VatEffective ,@AdditionFactor_VatIneffective ,@AdditionFactorInBaseCurrency_VatIneffective ,@NetPriceInBaseCurrency ,@Rate ,@Version ,@Creator ,@CreationDate ,@LastModifier ,@LastModificationDate ,@FiscalYearRef ,@VoucherRef ,@PaymentHeaderRef ,@Guid ,@Description ,@TaxPayerBillIssueDateTime ,@SignatureRef)";

            // The header is written before its rows, inside the same transaction, so the rows'
            // ReturnedInvoiceRef points at a header row already present.
            await connection.ExecuteAsync(sql, newReturnedInvoice, transaction);



            // Each item is cleaned, resolved to a stored item, given a new ID and inserted,
            // following the same rules and RowID numbering as the edit loop.
            foreach (var item in items)
            {


                // As in the edit loop, only non-positive values are cleared, and null stays null.
                if (item.TracingRef <= 0)
                {
                    item.TracingRef = null;
                }
                if (item.SecondaryQuantity <= 0)
                {
                    item.SecondaryQuantity = null;
                }

                if (item.ItemRef == null || item.ItemRef <= 0)
                {
                    item.ItemRef = await connection.QueryFirstOrDefaultAsync<int?>(
                    "SELECT ItemID FROM INV.Item WHERE ItemID = @ItemID",
                    new { ItemID = item.ItemRef },
                    transaction);
                }
                if (item.ItemRef == null || item.ItemRef <= 0)
                {
                    item.ItemRef = await connection.QueryFirstOrDefaultAsync<int?>(
                    "SELECT ItemID FROM INV.Item WHERE Code = @Code",
                    new { Code = item.ItemCode },
                    transaction);
                }

                // An unresolved item aborts the whole insert, including the header written above.
                if (item.ItemRef == null || item.ItemRef <= 0)
                {
                    throw new Exception("کالا / خدمات یافت نشد");
                }

                // Each row gets its own ID from the generator, in list order.
                int newItemID = await _idGenerationRepository.GetNextIdAsync(
                        "SLS.ReturnedInvoiceItem",
                        connection,
                        transaction);

                ReturnedInvoiceItem returnedInvoiceItem = new ReturnedInvoiceItem
                {
                    Price = item.Price ?? 0,
                    Addition = item.Addition,
                    DiscountInBaseCurrency = item.DiscountInBaseCurrency ?? item.Discount ?? 0,
                    DutyInBaseCurrency = item.DutyInBaseCurrency,
                    Rate = item.Rate ?? 1,
                    TaxInBaseCurrency = item.TaxInBaseCurrency,
                    PriceInBaseCurrency = item.PriceInBaseCurrency ?? 0,
                    AdditionInBaseCurrency = item.AdditionInBaseCurrency ?? item.Addition,
                    Tax = item.Tax,
                    Discount = item.Discount ?? 0,
                    Duty = item.Duty,
                    RowID = item.RowID ?? row,
                    CustomerDiscount = item.CustomerDiscount ?? 0,
                    CustomerDiscountRate = item.CustomerDiscountRate ?? 0,
                    Description = item.Description ?? "",
                    Fee = item.Fee ?? 0,
                    ItemRef = item.ItemRef ?? 0,
                    Quantity = item.Quantity ?? 0,
                    SecondaryQuantity = item.SecondaryQuantity,
                    StockRef = item.StockRef,
                    TracingRef = item.TracingRef ?? null,
                    AdditionFactor_VatEffective = 0,
                    AdditionFactorInBaseCurrency_VatEffective = 0,
                    AdditionFactor_VatIneffective = 0,
                    AdditionFactorInBaseCurrency_VatIneffective = 0,
                    NetPriceInBaseCurrency = item.NetPrice ?? 0,
                    AggregateAmountDiscountRate = 0,
                    AggregateAmountPercentDiscount = 0,
                    AggregateAmountPriceDiscount = 0,
                    Description_En = item.Description ?? "",
                    IsAggregateDiscountInvoiceItem = false,
                    PriceInfoDiscountRate = 0,
                    PriceInfoPercentDiscount = 0,
                    PriceInfoPriceDiscount = 0,
                    ProductPackQuantity = 0,
                    ProductPackRef = null,
                    ReturnedInvoiceItemID = newItemID,
                    ReturnedInvoiceRef = newReturnedInvoiceId,
                };

                // After the insert the caller's item holds the counter value, whatever RowID was
                // stored.
                item.RowID = row++;
                const string insertItemQuery = @"INSERT INTO [SLS].[ReturnedInvoiceItem] ([ReturnedInvoiceItemID] ,[ReturnedInvoiceRef] ,[RowID] ,[ItemRef] ,[TracingRef] ,[StockRef] ,[Quantity] ,[SecondaryQuantity] ,[Fee] ,[Price] ,[PriceInBaseCurrency] ,[Discount] ,[DiscountInBaseCurrency] ,[PriceInfoDiscountRate] ,[CustomerDiscount] ,[CustomerDiscountRate] ,[PriceInfoPriceDiscount] ,[PriceInfoPercentDiscount] ,[AggregateAmountDiscountRate] ,[AggregateAmountPriceDiscount] ,[AggregateAmountPercentDiscount] ,[Addition] ,[AdditionInBaseCurrency] ,[Tax] ,[TaxInBaseCurrency] ,[Duty] ,[DutyInBaseCurrency] ,[AdditionFactor_VatEffective] ,[AdditionFactorInBaseCurrency_VatEffective] ,[AdditionFactor_VatIneffective] ,[AdditionFactorInBaseCurrency_VatIneffective] ,[NetPriceInBaseCurrency] ,[Rate] ,[InvoiceItemRef] ,[ReturnOrderItemRef] ,[Description] ,[Description_En] ,[DiscountReturnedInvoiceItemRef] ,[ProductPackRef] ,[ProductPackQuantity] ,[ReturnReasonRef] ,[ForDiscountReturnedOrderItemRef] ,[IsAggregateDiscountInvoiceItem] ,[ForDiscountInvoiceItemRef]) VALUES (@ReturnedInvoiceItemID ,@ReturnedInvoiceRef ,@RowID ,@ItemRef ,@TracingRef ,@StockRef ,@Quantity ,@SecondaryQuantity ,@Fee ,@Price ,@PriceInBaseCurrency ,@Discount ,@DiscountInBaseCurrency ,@PriceInfoDiscountRate ,@CustomerDiscount ,@CustomerDiscountRate ,@PriceInfoPriceDiscount ,@PriceInfoPercentDiscount ,@AggregateAmountDiscountRate ,@AggregateAmountPriceDiscount ,@AggregateAmountPercentDiscount ,@Addition ,@AdditionInBaseCurrency ,@Tax ,@TaxInBaseCurrency ,@Duty ,@DutyInBaseCurrency ,@AdditionFactor_VatEffective ,@AdditionFactorInBaseCurrency_VatEffective ,@AdditionFactor_VatIneffective ,@AdditionFactorInBaseCurrency_VatIneffective ,@NetPriceInBaseCurrency ,@Rate ,@InvoiceItemRef ,@ReturnOrderItemRef ,@Description ,@Description_En ,@DiscountReturnedInvoiceItemRef ,@ProductPackRef ,@ProductPackQuantity ,@ReturnReasonRef ,@ForDiscountReturnedOrderItemRef ,@IsAggregateDiscountInvoiceItem ,@ForDiscountInvoiceItemRef)";

                // Dapper maps the insert's parameters to returnedInvoiceItem's properties by name.
                await connection.ExecuteAsync(insertItemQuery, returnedInvoiceItem, transaction);
            }




            // The generator is called once more for each of the two tables after all rows are
            // written, and both returned IDs are discarded.
            await _idGenerationRepository.GetNextIdAsync(
                "SLS.ReturnedInvoice",
                connection,
                transaction
            );


            await _idGenerationRepository.GetNextIdAsync(
                "SLS.ReturnedInvoiceItem",
                connection,
                transaction
            );


            // Commits the header, all rows and the generator calls at once; the return value is
            // the header ID drawn at the start.
            transaction.Commit();
            return newReturnedInvoiceId;
        }
        catch (Exception ex)
        {
            // Everything written since BeginTransaction is undone, including generator calls made
            // on this transaction. Callers get a plain Exception whose message is the fixed prefix
            // followed by the caught message.
            transaction.Rollback();
            throw new Exception("خطایی در ثبت فاکتور رخ داده است : " + ex.Message);
        }
    }

    /// <summary>
    /// Returns the number of header rows deleted, which is zero when nothing matches; no match is
    /// not treated as an error. Only SLS.ReturnedInvoice is touched by this statement.
    /// </summary>
    public async Task<int> DeleteReturnedInvoiceAsync(DataModelsDeleteReturnedInvoice Invoice)
    {
        using IDbConnection connection = _dbConnectionFactory.CreateConnection();
        if (connection.State != ConnectionState.Open)
        {
            connection.Open();
        }
        using IDbTransaction transaction = connection.BeginTransaction();
        try
        {
            // A row is deleted when its ID or its Number matches, limited to the latest fiscal
            // year, so one call can remove more than one return.
            const string query = "DELETE FROM SLS.ReturnedInvoice WHERE FiscalYearRef = (SELECT MAX(FiscalYearId) FROM FMK.FiscalYear) AND ( ReturnedInvoiceID = @ReturnedInvoiceID OR Number = @Number)";
            var result = await connection.ExecuteAsync(query, new { Invoice.ReturnedInvoiceID, Invoice.Number }, transaction);
            // Committed straight away; a failing statement instead reaches the catch and is rolled
            // back.
            transaction.Commit();
            return result;
        }
        catch (Exception ex)
        {
            // The rollback runs before the new Exception is built, and the original message is
            // appended to a fixed prefix.
            transaction.Rollback();
            throw new Exception("خطایی توی حذف فاکتور رخ داده است " + ex.Message);
        }
    }

    /// <summary>
    /// Returns one page of return headers from the latest fiscal year, each with its rows attached.
    /// Filters, sort column, direction and paging come from the request, and an empty page throws
    /// instead of returning an empty list.
    /// </summary>
    public async Task<List<DataModelsGetReturnedInvoice>> GetReturnedInvoiceAsync(GetReturnedInvoiceRequest Invoice)
    {
        using IDbConnection connection = _dbConnectionFactory.CreateConnection();
        if (connection.State != ConnectionState.Open)
        {
            connection.Open();
        }
        using IDbTransaction transaction = connection.BeginTransaction();

        try
        {
            // Every list is limited to the fiscal year with the highest FiscalYearId; the optional
            // filters are appended to this base query.
            string query = "SELECT * FROM SLS.ReturnedInvoice WHERE FiscalYearRef = (SELECT MAX(FiscalYearId) FROM FMK.FiscalYear)";

            List<string> availableParameterQuery = new();


            // Only a positive ref adds this filter; zero, negative or absent values leave it out.
            if (Invoice.CustomerPattyRef > 0)
            {
                availableParameterQuery.Add("CustomerPartyRef = @CustomerPartyRef");
            }
            // A code that is null, empty, "0", or a spelling of "null" or "string" from this fixed
            // set counts as no filter. Any other text filters through the party linked to the DL
            // with that code.
            if (Invoice.CustomerPartyCode != null &&
                Invoice.CustomerPartyCode != "null" &&
                Invoice.CustomerPartyCode != "NULL" &&
                Invoice.CustomerPartyCode != "Null" &&
                Invoice.CustomerPartyCode != "String" &&
                Invoice.CustomerPartyCode != "STRING" &&
                Invoice.CustomerPartyCode != "string" &&
                Invoice.CustomerPartyCode != "0" &&
                Invoice.CustomerPartyCode != ""
                )
            {
                availableParameterQuery.Add("CustomerPartyRef = ( SELECT PartyId FROM GNR.Party WHERE DLRef = ( SELECT DLId FROM ACC.DL WHERE Code = @CustomerPartyCode ) )");

            }
            // Number and ID filters follow the same rule, applied only when positive.
            if (Invoice.Number > 0)
            {
                availableParameterQuery.Add("Number = @Number");
            }
            if (Invoice.ReturnedInvoiceId > 0)
            {
                availableParameterQuery.Add("ReturnedInvoiceID = @ReturnedInvoiceID");
            }
            if (availableParameterQuery.Any())
            {
                // Filters are combined with AND, so a row must match every criterion. With no
                // filters, every return in the year is listed.
                query += " AND (" + string.Join(" AND ", availableParameterQuery) + ")";
            }
            // The sort column is spliced into the SQL text, so only these four names can ever
            // reach it. The lookup ignores case and returns the canonical spelling.
            var allowedSortColumns = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
            {
                { "ReturnedInvoiceID", "ReturnedInvoiceID" },
                { "Number", "Number" },
                { "Date", "Date" },
                { "CustomerPartyRef", "CustomerPartyRef" }
            };

            // A null, empty or unknown SortBy sorts by ReturnedInvoiceID.
            var sortColumn = allowedSortColumns.TryGetValue(Invoice.SortBy ?? "", out var col)
                ? col
                : "ReturnedInvoiceID";

            var sortDirection = Invoice.SortDesc ? "DESC" : "ASC";

            // OFFSET/FETCH needs the ORDER BY in front of it. Example: Skip 100 and Take 50 return
            // rows 101 to 150 in the chosen order.
            query += $" ORDER BY {sortColumn} {sortDirection} OFFSET @Skip ROWS FETCH NEXT @Take ROWS ONLY";




            // All four filter values are always bound, even when their condition was left out of
            // the SQL; unused parameters have no effect. Skip defaults to 0 and Take to 50.
            var res = await connection.QueryAsync<DataModelsGetReturnedInvoice>(
                sql: query,
                new
                {
                    Invoice.ReturnedInvoiceId,
                    Invoice.Number,
                    CustomerPartyRef = Invoice.CustomerPattyRef,
                    Invoice.CustomerPartyCode,
                    Skip = Invoice.Skip ?? 0,
                    Take = Invoice.Take ?? 50
                }, transaction);


            // An empty page, including one past the last row, takes the else branch and throws.
            if (res.Any())
            {
                List<DataModelsGetReturnedInvoice> finalModel = new List<DataModelsGetReturnedInvoice>();
                // One extra query is run for each header on the page, so a page of 50 costs 51
                // queries.
                foreach (DataModelsGetReturnedInvoice model in res)
                {
                    // The RIGHT OUTER JOIN keeps every row of the return, even one whose item or
                    // unit is missing. In that case ItemCode, ItemTitle and UnitTitle come back
                    // null, and StockCode and StockTitle are null when the stock is missing.
                    string selectItemsQuery = "SELECT SLS.ReturnedInvoiceItem.*, INV.Item.Code AS ItemCode, INV.Item.Title AS ItemTitle, INV.Stock.Code AS StockCode, INV.Stock.Title AS StockTitle, INV.Unit.Title AS UnitTitle FROM INV.Unit LEFT OUTER JOIN INV.Item ON INV.Unit.UnitID = INV.Item.UnitRef RIGHT OUTER JOIN SLS.ReturnedInvoiceItem ON INV.Item.ItemID = SLS.ReturnedInvoiceItem.ItemRef LEFT OUTER JOIN INV.Stock ON SLS.ReturnedInvoiceItem.StockRef = INV.Stock.StockID WHERE (SLS.ReturnedInvoiceItem.ReturnedInvoiceRef = @ReturnedInvoiceRef)";


                    var itemres = await connection.QueryAsync<DataModelsGetReturnedInvoiceItem>(
                                            sql: selectItemsQuery,
                                            new
                                            {
                                                ReturnedInvoiceRef = model.ReturnedInvoiceID,
                                            }, transaction
                                        );

                    // Each header gets its own list, empty when the return has no rows.
                    model.ReturnedInvoiceItem = itemres.ToList();
                    finalModel.Add(model);



                }
                return finalModel;

            }
            else { throw new Exception("پیش فاکتوری یافت نشد"); }


        }
        catch (Exception e)
        {
            // The transaction only read data, so rolling it back changes nothing stored. The new
            // Exception keeps only the caught message, including the one for an empty result.
            transaction.Rollback();
            throw new Exception(e.Message);
        }
    }


}
