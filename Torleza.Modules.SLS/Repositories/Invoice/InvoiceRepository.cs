/*
 * Stores, edits, deletes and lists sales invoices and their lines through Dapper. Each public
 * method opens its own connection from the injected factory and works inside one transaction.
 * InsertInvoiceAsync edits an invoice of the latest fiscal year when given a positive InvoiceID,
 * replacing all of its lines; otherwise it creates a new invoice, with ids and a number drawn from
 * the id-generation repository. Both paths resolve the customer and each line's item through
 * fallback lookups, and they fill missing amounts with defaults before writing. GetInvoiceAsync
 * builds a filtered, sorted and paged query, then loads each invoice's lines with one extra query
 * per invoice. On failure, every method rolls back and throws a plain Exception that carries the
 * inner message.
 */
using Dapper;
using Torleza.Modules.Shared;
using Torleza.Modules.Shared.Repositories;
using Torleza.Modules.SLS.DataModels.Invoice;
using Torleza.Modules.SLS.DTOs.Invoice;
using Torleza.Modules.SLS.Models.Invoice;
using Torleza.Modules.SLS.Models.Quotation;

namespace Torleza.Modules.SLS.Repositories.Invoice
{
    /// <summary>
    /// Holds no state between calls except the two injected services, so one instance can serve
    /// many calls; each call gets a fresh connection and transaction.
    /// </summary>
    public class InvoiceRepository : IInvoiceRepository
    {
        /// <summary>
        /// Produces a new connection for every call; the method that asks for it owns it and
        /// disposes it at the end of its using block.
        /// </summary>
        private readonly IDbConnectionFactory _dbConnectionFactory;
        /// <summary>
        /// Supplies invoice and invoice-line ids and invoice numbers. Each call receives the
        /// current connection and transaction, so its work commits or rolls back together with the
        /// invoice rows.
        /// </summary>
        private readonly IIdGenerationRepository _idGenerationRepository;
        public InvoiceRepository(IDbConnectionFactory dbConnectionFactory, IIdGenerationRepository idGenerationRepository)
        {
            _dbConnectionFactory = dbConnectionFactory;
            _idGenerationRepository = idGenerationRepository;
        }

        /// <summary>
        /// Returns the id of the invoice that was edited or created. The edit path returns before
        /// the insert code, and it throws when no invoice matches, so an edit request never falls
        /// through into creating a new invoice. Along the way it changes the caller's objects: it
        /// fills CustomerPartyRef, PartyAddressRef, Number and Date on the header, and ItemRef,
        /// RowID, TracingRef and SecondaryQuantity on the lines.
        /// </summary>
        public async Task<int> InsertInvoiceAsync(DataModelsCreateInvoice Invoice, List<DataModelsCreateInvoiceItem> items)
        {
            // The factory may hand back a connection that is already open, so Open is only called
            // when it is needed.
            using (var connection = _dbConnectionFactory.CreateConnection())
            {
                if (connection.State != System.Data.ConnectionState.Open)
                {
                    connection.Open();
                }

                // Every read and write on both paths runs in this one transaction. The catch below
                // rolls it back, so a failure at any line leaves no partial invoice and no
                // half-replaced lines.
                using (var transaction = connection.BeginTransaction())
                {
                    try
                    {
                        // Line counter shared by both paths. It starts at 1 and goes up by one per
                        // line, so three lines sent without a RowID are stored as 1, 2 and 3.
                        var row = 1;
                        // A positive InvoiceID selects the edit path. Zero, a negative value or a
                        // missing id goes on to create a new invoice.
                        if (Invoice.InvoiceID > 0)
                        {
                            // Matches on InvoiceID or on Number, limited to the latest fiscal
                            // year. If the id and the number point at different invoices, the
                            // one with the id is edited.
                            string selectInvoiceQuery = "SELECT * FROM SLS.Invoice WHERE FiscalYearRef = (SELECT MAX(FiscalYearId) FROM FMK.FiscalYear) AND (InvoiceID = @InvoiceID OR Number = @Number) ORDER BY CASE WHEN InvoiceID = @InvoiceID THEN 0 ELSE 1 END";

                            // Only the first row is used. If the id or number matches nothing in
                            // the latest fiscal year, the result is null and the else branch
                            // throws.
                            var edit_Invoice = await connection.QueryFirstOrDefaultAsync<DataModelsGetInvoice>(selectInvoiceQuery, new
                            {
                                Invoice.InvoiceID,
                                Invoice.Number
                            }, transaction);
                            if (edit_Invoice != null)
                            {
                                // An empty line list is rejected here, so an edit cannot leave an
                                // invoice with no lines. The check applies only when the list is
                                // present and empty.
                                if (items != null && items.Count == 0)
                                {
                                    throw new Exception("هیچ سطری جهت ویرایش وجود ندارد");
                                }
                                // The customer is resolved as on insert: ref, DL code, phone, then
                                // identification code.
                                if (Invoice.CustomerPartyRef == null || Invoice.CustomerPartyRef <= 0) { Invoice.CustomerPartyRef = connection.QueryFirstOrDefault<int?>("SELECT PartyId FROM GNR.Party Where DLRef = (SELECT DLId FROM ACC.DL WHERE Code = @Code)", new { Code = Invoice.CustomerPartyCode }, transaction); }
                                if (Invoice.CustomerPartyRef == null || Invoice.CustomerPartyRef <= 0) { Invoice.CustomerPartyRef = connection.QueryFirstOrDefault<int?>("SELECT PartyId FROM GNR.Party Where PartyId = (SELECT PartyRef FROM GNR.PartyPhone WHERE Phone = @Phone)", new { Phone = Invoice.CustomerPartyPhone }, transaction); }
                                if (Invoice.CustomerPartyRef == null || Invoice.CustomerPartyRef <= 0) { Invoice.CustomerPartyRef = connection.QueryFirstOrDefault<int?>("SELECT PartyId FROM GNR.Party Where IdentificationCode = @IdentificationCode", new { IdentificationCode = Invoice.CustomerPartyIdentificationCode }, transaction); }
                                // The throw lands in the catch below, which rolls back and adds
                                // its own prefix to the message.
                                if (Invoice.CustomerPartyRef == null || Invoice.CustomerPartyRef <= 0) { throw new Exception("طرف حساب فاکتور یافت نشد"); }
                                // Number is written back from the stored row, so an edit never
                                // changes the invoice number. CustomerRealName_En takes the same
                                // value as CustomerRealName, and NetPriceInBaseCurrency is filled
                                // from NetPrice, or from the amounts times Rate when it is left out.
                                string editQuery = @"UPDATE [SLS].[Invoice] SET
                          CustomerPartyRef = @CustomerPartyRef
                        ,CustomerRealName = @CustomerRealName
                        ,CustomerRealName_En = @CustomerRealName
                        ,SaleTypeRef = @SaleTypeRef
                        ,PartyAddressRef = @PartyAddressRef
                        ,Number = @Number
                        ,[Date] = @Date
                        ,CurrencyRef = @CurrencyRef
                        ,Price = @Price
                        ,PriceInBaseCurrency = @PriceInBaseCurrency
                        ,Discount = @Discount
                        ,DiscountInBaseCurrency = @DiscountInBaseCurrency
                        ,Addition = @Addition
                        ,AdditionInBaseCurrency = @AdditionInBaseCurrency
                        ,Tax = @Tax
                        ,TaxInBaseCurrency = @TaxInBaseCurrency
                        ,Duty = @Duty
                        ,DutyInBaseCurrency = @DutyInBaseCurrency
                        ,NetPriceInBaseCurrency = @NetPrice
                        ,Rate = @Rate
                        ,LastModifier = @LastModifier
                        ,LastModificationDate = @LastModificationDate
                        ,FiscalYearRef = @FiscalYearRef
WHERE InvoiceID = @InvoiceID";

                                // Id and Number come from the stored row, and so does a fiscal year
                                // left out. Every other field comes from the incoming data.
                                var Data = new DataModelsCreateInvoice
                                {
                                    InvoiceID = edit_Invoice.InvoiceID,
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
                                    NetPrice = Invoice.NetPrice ?? ((Invoice.Price ?? 0) + (Invoice.Tax ?? 0) + (Invoice.Duty ?? 0) + (Invoice.Addition ?? 0) - (Invoice.Discount ?? 0)) * (Invoice.Rate ?? 1)
                                };

                                // Unlike the other fields, the stored address wins. The incoming
                                // PartyAddressRef is used only when the stored invoice has none.
                                Data.PartyAddressRef = edit_Invoice.PartyAddressRef ?? Invoice.PartyAddressRef;

                                // Here the incoming fiscal year wins, and the stored one fills in
                                // when it is left out. SaleTypeRef, by contrast, is taken as sent,
                                // even when that is null.
                                Data.FiscalYearRef = Invoice.FiscalYearRef ?? edit_Invoice.FiscalYearRef;
                                Data.SaleTypeRef = Invoice.SaleTypeRef;

                                // The parameters are built from Data's properties. The two audit
                                // values are then added for the UPDATE, and the incoming Creator
                                // is recorded as the modifier.
                                var param = new DynamicParameters(Data);
                                param.Add("@LastModifier", Invoice.Creator);
                                param.Add("@LastModificationDate", DateTime.Now);


                                // The UPDATE matches on the stored InvoiceID, so it normally
                                // touches exactly one row.
                                var affectedRows = await connection.ExecuteAsync(editQuery, param, transaction);

                                // Zero rows means the invoice vanished after it was read. Throwing
                                // here rolls back the transaction, so the lines are not deleted.
                                if (affectedRows == 0)
                                {
                                    throw new Exception("پیش فاکتور ویرایش نشد");
                                }

                                // All stored lines of the invoice are removed and then rebuilt
                                // from the list. A stored line that is missing from the list
                                // disappears, and every kept line gets a new InvoiceItemID.
                                await connection.ExecuteAsync("DELETE FROM SLS.InvoiceItem Where InvoiceRef = @InvoiceRef", new
                                {
                                    InvoiceRef = edit_Invoice.InvoiceID
                                }, transaction);
                                foreach (var item in items)
                                {

                                    // Zero or a negative value is treated as "no tracing". A null
                                    // value fails the comparison and stays null.
                                    if (item.TracingRef <= 0)
                                    {
                                        item.TracingRef = null;
                                    }

                                    // Same rule as TracingRef: a non-positive secondary quantity
                                    // is stored as null.
                                    if (item.SecondaryQuantity <= 0)
                                    {
                                        item.SecondaryQuantity = null;
                                    }
                                    // The item is resolved first by ItemRef and then by ItemCode.
                                    // A failed lookup becomes 0 through the ?? operator, so the
                                    // next check catches it.
                                    if (item.ItemRef == null || item.ItemRef <= 0) { item.ItemRef = await connection.QueryFirstOrDefaultAsync<int?>("SELECT ItemID FROM INV.Item WHERE ItemID = @ItemID", new { ItemID = item.ItemRef }, transaction) ?? 0; }
                                    if (item.ItemRef == null || item.ItemRef <= 0) { item.ItemRef = await connection.QueryFirstOrDefaultAsync<int?>("SELECT ItemID FROM INV.Item WHERE Code = @Code", new { Code = item.ItemCode }, transaction) ?? 0; }

                                    // One unresolved item aborts the whole edit, including the
                                    // header update and the line deletion, because all of them
                                    // share the transaction.
                                    if (item.ItemRef == null || item.ItemRef <= 0)
                                    {
                                        throw new Exception("کالا / خدمات یافت نشد");
                                    }
                                    // Each line draws its own id inside the transaction, so the
                                    // lines of one call get distinct ids.
                                    var newInvoiceItemId =
    await _idGenerationRepository.GetNextIdAsync(
        "SLS.InvoiceItem",
        connection,
        transaction
    );
                                    // Missing amounts default per field. DiscountInBaseCurrency
                                    // falls back to Discount and then 0, AdditionInBaseCurrency
                                    // falls back to Addition, and PriceInBaseCurrency becomes 0.
                                    // NetPriceInBaseCurrency is item.NetPrice or 0 and is not
                                    // computed from the other amounts. Columns not set here, such
                                    // as QuotationItemRef, keep whatever InvoiceItem gives them by
                                    // default.
                                    var invoiceItem = new InvoiceItem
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
                                        DiscountInvoiceItemRef = null,
                                        IsAggregateDiscountInvoiceItem = false,
                                        PriceInfoDiscountRate = 0,
                                        PriceInfoPercentDiscount = 0,
                                        PriceInfoPriceDiscount = 0,
                                        ProductPackQuantity = 0,
                                        ProductPackRef = null,
                                        InvoiceItemID = newInvoiceItemId,
                                        InvoiceRef = edit_Invoice.InvoiceID ?? 0,
                                    };

                                    // The counter is written back to the caller's line after it
                                    // has been used. Example: lines sent with RowID 5 and then
                                    // null are stored as 5 and 2, because the counter is at 2 by
                                    // the second line. Both caller objects end up holding 1 and 2.
                                    item.RowID = row;
                                    row += 1;

                                    string insertInvoiceItem = @"INSERT INTO [SLS].[InvoiceItem]
           ([InvoiceItemID]
           ,[InvoiceRef]
           ,[RowID]
           ,[ItemRef]
           ,[TracingRef]
           ,[StockRef]
           ,[Quantity]
           ,[SecondaryQuantity]
           ,[Fee]
           ,[Price]
           ,[PriceInBaseCurrency]
           ,[Discount]
           ,[DiscountInBaseCurrency]
           ,[PriceInfoDiscountRate]
           ,[PriceInfoPriceDiscount]
           ,[PriceInfoPercentDiscount]
           ,[CustomerDiscount]
           ,[CustomerDiscountRate]
           ,[AggregateAmountDiscountRate]
           ,[AggregateAmountPriceDiscount]
           ,[AggregateAmountPercentDiscount]
           ,[Addition]
           ,[AdditionInBaseCurrency]
           ,[Tax]
           ,[TaxInBaseCurrency]
           ,[Duty]
           ,[DutyInBaseCurrency]
           ,[AdditionFactor_VatEffective]
           ,[AdditionFactorInBaseCurrency_VatEffective]
           ,[AdditionFactor_VatIneffective]
           ,[AdditionFactorInBaseCurrency_VatIneffective]
           ,[NetPriceInBaseCurrency]
           ,[Rate]
           ,[QuotationItemRef]
           ,[OrderItemRef]
           ,[Description]
           ,[Description_En]
           ,[DiscountInvoiceItemRef]
           ,[ProductPackRef]
           ,[ProductPackQuantity]
           ,[DiscountItemGroupRef]
           ,[IsAggregateDiscountInvoiceItem]
           ,[BankFeeForCurrencySale]
           ,[BankFeeForCurrencySaleInBaseCurrency]
           ,[TaxPayerCurrencyPurchaseRate])
     VALUES
           (@InvoiceItemID
           ,@InvoiceRef
           ,@RowID
           ,@ItemRef
           ,@TracingRef
           ,@StockRef
           ,@Quantity
           ,@SecondaryQuantity
           ,@Fee
           ,@Price
           ,@PriceInBaseCurrency
           ,@Discount
           ,@DiscountInBaseCurrency
           ,@PriceInfoDiscountRate
           ,@PriceInfoPriceDiscount
           ,@PriceInfoPercentDiscount
           ,@CustomerDiscount
           ,@CustomerDiscountRate
           ,@AggregateAmountDiscountRate
           ,@AggregateAmountPriceDiscount
           ,@AggregateAmountPercentDiscount
           ,@Addition
           ,@AdditionInBaseCurrency
           ,@Tax
           ,@TaxInBaseCurrency
           ,@Duty
           ,@DutyInBaseCurrency
           ,@AdditionFactor_VatEffective
           ,@AdditionFactorInBaseCurrency_VatEffective
           ,@AdditionFactor_VatIneffective
           ,@AdditionFactorInBaseCurrency_VatIneffective
           ,@NetPriceInBaseCurrency
           ,@Rate
           ,@QuotationItemRef
           ,@OrderItemRef
           ,@Description
           ,@Description_En
           ,@DiscountInvoiceItemRef
           ,@ProductPackRef
           ,@ProductPackQuantity
           ,@DiscountItemGroupRef
           ,@IsAggregateDiscountInvoiceItem
           ,@BankFeeForCurrencySale
           ,@BankFeeForCurrencySaleInBaseCurrency
           ,@TaxPayerCurrencyPurchaseRate)";
                                    // The same column list is used on both paths; only the values
                                    // bound to it differ.
                                    await connection.ExecuteAsync(insertInvoiceItem, invoiceItem, transaction);
                                }
                                
                                // The commit comes only after the header update and every line
                                // insert have succeeded.
                                transaction.Commit();

                                // InvoiceID is read from the stored row, so it is the id that was
                                // actually edited. That may differ from the incoming id when only
                                // the Number matched.
                                return edit_Invoice.InvoiceID ?? 0;

                            }
                            else
                            {
                                // No invoice of the latest fiscal year matches the id or the
                                // number, so the request fails instead of creating a new invoice.
                                throw new Exception("پیش فاکتوری برای ویرایش یافت نشد");
                            }
                        }

                        //این جا ثبت مستقیم شروع میشود
                        var newInvoiceId =
    await _idGenerationRepository.GetNextIdAsync(
        "SLS.Invoice",
        connection,
        transaction
    );
                        // A number is generated on every insert, even when the caller supplies
                        // one. The incoming Number, the fiscal year (1 when left out) and
                        // SaleTypeRef are passed to the generator, and its result is used only
                        // when Number is missing or non-positive.
                        var number = await _idGenerationRepository.GenerateNumberAsync(
    connection,
    transaction,
    "SG.Sales.InvoiceManagement.Common.InvoiceRow",
    "SLS.Invoice",
    Invoice.Number,
    Invoice.FiscalYearRef ?? 1,
    Invoice.SaleTypeRef,
    null);
                        // The customer is tried in order: the given ref, then the party linked to
                        // the DL code, then the party owning the phone, then the identification
                        // code. Each step runs only while no positive ref has been found.
                        if (Invoice.CustomerPartyRef == null || Invoice.CustomerPartyRef <= 0)
                        {
                            Invoice.CustomerPartyRef = connection.QueryFirstOrDefault<int?>("SELECT PartyId FROM GNR.Party Where DLRef = (SELECT DLId FROM ACC.DL WHERE Code = @Code)", new
                            {
                                Code = Invoice.CustomerPartyCode
                            }, transaction);
                        }
                        if (Invoice.CustomerPartyRef == null || Invoice.CustomerPartyRef <= 0)
                        {
                            Invoice.CustomerPartyRef = connection.QueryFirstOrDefault<int?>("SELECT PartyId FROM GNR.Party Where PartyId = (SELECT PartyRef FROM GNR.PartyPhone WHERE Phone = @Phone)", new
                            {
                                Phone = Invoice.CustomerPartyPhone
                            }, transaction);
                        }
                        if (Invoice.CustomerPartyRef == null || Invoice.CustomerPartyRef <= 0)
                        {
                            Invoice.CustomerPartyRef = connection.QueryFirstOrDefault<int?>("SELECT PartyId FROM GNR.Party Where IdentificationCode = @IdentificationCode", new
                            {
                                IdentificationCode = Invoice.CustomerPartyIdentificationCode
                            }, transaction);
                        }

                        // No step produced a customer, so the invoice is not created.
                        if (Invoice.CustomerPartyRef == null || Invoice.CustomerPartyRef <= 0)
                        {
                            throw new Exception("طرف حساب فاکتور یافت نشد");
                        }

                        // With no address given, the customer's address with the highest
                        // PartyAddressId is used. If the customer has no address, this stays null.
                        if (Invoice.PartyAddressRef == null || Invoice.PartyAddressRef <= 0)
                        {
                            Invoice.PartyAddressRef = connection.QueryFirstOrDefault<int?>("SELECT MAX(PartyAddressId) FROM GNR.PartyAddress Where PartyRef = @CustomerPartyRef", new
                            {
                                CustomerPartyRef = Invoice.CustomerPartyRef
                            }, transaction);
                        }

                        //number control
                        if (Invoice.Number == null || Invoice.Number <= 0)
                        {
                            Invoice.Number = number;
                        }

                        // A missing date becomes today. The model below also drops any time part
                        // from a supplied date.
                        Invoice.Date = Invoice.Date ?? DateTime.Now.Date;
                        // NetPrice is Price + Tax + Duty + Addition - Discount, an omitted amount
                        // counting as 0. For example, Price 1000, Tax 90, Duty 0, Addition 10 and
                        // Discount 100 give 1000; NetPriceInBaseCurrency is that times Rate. Other
                        // missing values default to the constants shown, and State and Version
                        // both start at 1.
                        var data = new Models.Invoice.Invoice
                        {
                            InvoiceID = newInvoiceId,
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
                            Number = Invoice.Number ?? number,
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
                            DeliveryLocationRef = 1,
                            LastModificationDate = DateTime.Now,
                            LastModifier = Invoice.Creator ?? 1,
                            NetPriceInBaseCurrency = ((Invoice.Price ?? 0) + (Invoice.Tax ?? 0) + (Invoice.Duty ?? 0) + (Invoice.Addition ?? 0) - (Invoice.Discount ?? 0)) * (Invoice.Rate ?? 1),
                            PartyAddressRef = Invoice.PartyAddressRef,
                            Version = 1,
                            SettlementType = 1,
                            Description = Invoice.Description ?? "",
                            VoucherRef = null,
                            State = 1,
                            SLRef = Invoice.SLRef ?? 420,
                            TaxPayerBillIssueDateTime = DateTime.Now.Date,
                            SignatureRef = null,
                            AgreementRef = null,
                            BaseOnInventoryDelivery = false,
                            Guid = null,
                            ShouldControlCustomerCredit = true,
                            QuotationRef = Invoice.QuotationRef ?? null,
                            OrderRef = null,
                            NetPrice = (Invoice.Price ?? 0) + (Invoice.Tax ?? 0) + (Invoice.Duty ?? 0) + (Invoice.Addition ?? 0) - (Invoice.Discount ?? 0),
                        };




                        // The header row is written before any line, and the lines then point at
                        // newInvoiceId through InvoiceRef.
                        var insertInvoiceQuery = @"INSERT INTO [SLS].[Invoice]
           ([InvoiceId]
           ,[QuotationRef]
           ,[OrderRef]
           ,[CustomerPartyRef]
           ,[CustomerRealName]
           ,[CustomerRealName_En]
           ,[SaleTypeRef]
           ,[PartyAddressRef]
           ,[Number]
           ,[Date]
           ,[CurrencyRef]
           ,[SLRef]
           ,[DeliveryLocationRef]
           ,[State]
           ,[Price]
           ,[PriceInBaseCurrency]
           ,[Discount]
           ,[DiscountInBaseCurrency]
           ,[Addition]
           ,[AdditionInBaseCurrency]
           ,[Tax]
           ,[TaxInBaseCurrency]
           ,[Duty]
           ,[DutyInBaseCurrency]
           ,[AdditionFactor_VatEffective]
           ,[AdditionFactorInBaseCurrency_VatEffective]
           ,[AdditionFactor_VatIneffective]
           ,[AdditionFactorInBaseCurrency_VatIneffective]
           ,[NetPriceInBaseCurrency]
           ,[Rate]
           ,[Version]
           ,[Creator]
           ,[CreationDate]
           ,[LastModifier]
           ,[LastModificationDate]
           ,[FiscalYearRef]
           ,[VoucherRef]
           ,[ShouldControlCustomerCredit]
           ,[Guid]
           ,[BaseOnInventoryDelivery]
           ,[Description]
           ,[TaxPayerBillIssueDateTime]
           ,[AgreementRef]
           ,[SettlementType]
           ,[SignatureRef])
     VALUES
           (@InvoiceId
           ,@QuotationRef
           ,@OrderRef
           ,@CustomerPartyRef
           ,@CustomerRealName
           ,@CustomerRealName_En
           ,@SaleTypeRef
           ,@PartyAddressRef
           ,@Number
           ,@Date
           ,@CurrencyRef
           ,@SLRef
           ,@DeliveryLocationRef
           ,@State
           ,@Price
           ,@PriceInBaseCurrency
           ,@Discount
           ,@DiscountInBaseCurrency
           ,@Addition
           ,@AdditionInBaseCurrency
           ,@Tax
           ,@TaxInBaseCurrency
           ,@Duty
           ,@DutyInBaseCurrency
           ,@AdditionFactor_VatEffective
           ,@AdditionFactorInBaseCurrency_VatEffective
           ,@AdditionFactor_VatIneffective
           ,@AdditionFactorInBaseCurrency_VatIneffective
           ,@NetPriceInBaseCurrency
           ,@Rate
           ,@Version
           ,@Creator
           ,@CreationDate
           ,@LastModifier
           ,@LastModificationDate
           ,@FiscalYearRef
           ,@VoucherRef
           ,@ShouldControlCustomerCredit
           ,@Guid
           ,@BaseOnInventoryDelivery
           ,@Description
           ,@TaxPayerBillIssueDateTime
           ,@AgreementRef
           ,@SettlementType
           ,@SignatureRef)";

                        // Dapper binds each @name in the statement to the property of the same
                        // name on data.
                        await connection.ExecuteAsync(insertInvoiceQuery, data, transaction);


                        // The new invoice's lines are resolved and defaulted as on the edit path.
                        // The row counter starts at 1 here as well.
                        foreach (var item in items)
                        {
                            if (item.TracingRef <= 0)
                            {
                                item.TracingRef = null;
                            }

                            if (item.SecondaryQuantity <= 0)
                            {
                                item.SecondaryQuantity = null;
                            }
                            // The item is resolved first by ItemRef and then by ItemCode, and each
                            // failed lookup becomes 0.
                            if (item.ItemRef == null || item.ItemRef <= 0)
                            {
                                item.ItemRef = await connection.QueryFirstOrDefaultAsync<int?>("SELECT ItemID FROM INV.Item WHERE ItemID = @ItemID", new { ItemID = item.ItemRef }, transaction) ?? 0;
                            }
                            if (item.ItemRef == null || item.ItemRef <= 0)
                            {
                                item.ItemRef = await connection.QueryFirstOrDefaultAsync<int?>("SELECT ItemID FROM INV.Item WHERE Code = @Code", new
                                {
                                    Code = item.ItemCode
                                }, transaction) ?? 0;
                            }

                            // An unresolved item aborts the whole insert, header included.
                            if (item.ItemRef == null || item.ItemRef <= 0)
                            {
                                throw new Exception("کالا / خدمات یافت نشد");
                            }
                            var newInvoiceItemId =
    await _idGenerationRepository.GetNextIdAsync(
        "SLS.InvoiceItem",
        connection,
        transaction
    );
                            // Compared with the edit path, this mapping also carries
                            // QuotationItemRef from the incoming line and sets the bank-fee,
                            // order, discount-group and tax-payer rate columns explicitly.
                            var invoiceItem = new InvoiceItem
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
                                DiscountInvoiceItemRef = null,
                                IsAggregateDiscountInvoiceItem = false,
                                PriceInfoDiscountRate = 0,
                                PriceInfoPercentDiscount = 0,
                                PriceInfoPriceDiscount = 0,
                                ProductPackQuantity = 0,
                                ProductPackRef = null,
                                InvoiceItemID = newInvoiceItemId,
                                InvoiceRef = newInvoiceId,
                                BankFeeForCurrencySale = 0,
                                BankFeeForCurrencySaleInBaseCurrency = 0,
                                DiscountItemGroupRef = null,
                                OrderItemRef = null,
                                QuotationItemRef = item.QuotationItemRef,
                                TaxPayerCurrencyPurchaseRate = 0
                            };


                            // As on the edit path, the caller's line receives the counter value
                            // after it has been used.
                            item.RowID = row;
                            row += 1;

                            string insertInvoiceItem = @"INSERT INTO [SLS].[InvoiceItem]
           ([InvoiceItemID]
           ,[InvoiceRef]
           ,[RowID]
           ,[ItemRef]
           ,[TracingRef]
           ,[StockRef]
           ,[Quantity]
           ,[SecondaryQuantity]
           ,[Fee]
           ,[Price]
           ,[PriceInBaseCurrency]
           ,[Discount]
           ,[DiscountInBaseCurrency]
           ,[PriceInfoDiscountRate]
           ,[PriceInfoPriceDiscount]
           ,[PriceInfoPercentDiscount]
           ,[CustomerDiscount]
           ,[CustomerDiscountRate]
           ,[AggregateAmountDiscountRate]
           ,[AggregateAmountPriceDiscount]
           ,[AggregateAmountPercentDiscount]
           ,[Addition]
           ,[AdditionInBaseCurrency]
           ,[Tax]
           ,[TaxInBaseCurrency]
           ,[Duty]
           ,[DutyInBaseCurrency]
           ,[AdditionFactor_VatEffective]
           ,[AdditionFactorInBaseCurrency_VatEffective]
           ,[AdditionFactor_VatIneffective]
           ,[AdditionFactorInBaseCurrency_VatIneffective]
           ,[NetPriceInBaseCurrency]
           ,[Rate]
           ,[QuotationItemRef]
           ,[OrderItemRef]
           ,[Description]
           ,[Description_En]
           ,[DiscountInvoiceItemRef]
           ,[ProductPackRef]
           ,[ProductPackQuantity]
           ,[DiscountItemGroupRef]
           ,[IsAggregateDiscountInvoiceItem]
           ,[BankFeeForCurrencySale]
           ,[BankFeeForCurrencySaleInBaseCurrency]
           ,[TaxPayerCurrencyPurchaseRate])
     VALUES
           (@InvoiceItemID
           ,@InvoiceRef
           ,@RowID
           ,@ItemRef
           ,@TracingRef
           ,@StockRef
           ,@Quantity
           ,@SecondaryQuantity
           ,@Fee
           ,@Price
           ,@PriceInBaseCurrency
           ,@Discount
           ,@DiscountInBaseCurrency
           ,@PriceInfoDiscountRate
           ,@PriceInfoPriceDiscount
           ,@PriceInfoPercentDiscount
           ,@CustomerDiscount
           ,@CustomerDiscountRate
           ,@AggregateAmountDiscountRate
           ,@AggregateAmountPriceDiscount
           ,@AggregateAmountPercentDiscount
           ,@Addition
           ,@AdditionInBaseCurrency
           ,@Tax
           ,@TaxInBaseCurrency
           ,@Duty
           ,@DutyInBaseCurrency
           ,@AdditionFactor_VatEffective
           ,@AdditionFactorInBaseCurrency_VatEffective
           ,@AdditionFactor_VatIneffective
           ,@AdditionFactorInBaseCurrency_VatIneffective
           ,@NetPriceInBaseCurrency
           ,@Rate
           ,@QuotationItemRef
           ,@OrderItemRef
           ,@Description
           ,@Description_En
           ,@DiscountInvoiceItemRef
           ,@ProductPackRef
           ,@ProductPackQuantity
           ,@DiscountItemGroupRef
           ,@IsAggregateDiscountInvoiceItem
           ,@BankFeeForCurrencySale
           ,@BankFeeForCurrencySaleInBaseCurrency
           ,@TaxPayerCurrencyPurchaseRate)";
                            await connection.ExecuteAsync(insertInvoiceItem, invoiceItem, transaction);
                        }
                        //این خطوط برای یکسان سازی و حفظ ساختمان دیتابیس اضافه شده است تا نمبر های گرفته شده همچنان همانند زمان ثبت باشند
                        

                            await _idGenerationRepository.GetNextIdAsync("SLS.Invoice", connection, transaction);
                            // The values returned by these two calls are discarded.
                            await _idGenerationRepository.GetNextIdAsync("SLS.InvoiceItem", connection, transaction);
                        
                        
                        

                        // The commit comes only after the header, every line and the two extra id
                        // requests have succeeded.
                        transaction.Commit();
                        return newInvoiceId;
                    }
                    catch (Exception ex)
                    {
                        // The rollback undoes everything done in this call, including the ids and
                        // the number drawn inside the transaction, since those calls used the same
                        // transaction.
                        transaction.Rollback();
                        // Callers receive a plain Exception whose message is the prefix followed
                        // by the inner message. The inner exception object is not attached.
                        throw new Exception("خطایی در ثبت فاکتور رخ داده است : " + ex.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the number of invoice rows removed. That is 0 when nothing matches, and it can
        /// be more than 1 when the id and the number point at different invoices.
        /// </summary>
        public async Task<int> DeleteInvoiceAsync(DataModelsDeleteInvoice Invoice)
        {
            using (var connection = _dbConnectionFactory.CreateConnection())
            {
                if (connection.State != System.Data.ConnectionState.Open)
                {
                    connection.Open();
                }

                using (var transaction = connection.BeginTransaction())
                {
                    try
                    {
                        // Matching uses OR, so an invoice is deleted if either the id or the
                        // number fits. Only invoices of the latest fiscal year are considered, and
                        // the statement names only SLS.Invoice.
                        var deleteInvoiceQuery = "DELETE FROM SLS.Invoice WHERE FiscalYearRef = (SELECT MAX(FiscalYearId) FROM FMK.FiscalYear) AND ( InvoiceID = @InvoiceID OR Number = @Number)";


                        // The anonymous object supplies @InvoiceId for the @InvoiceID placeholder
                        // and @Number for @Number.
                        var changes = await connection.ExecuteAsync(deleteInvoiceQuery, new
                        {
                            Invoice.InvoiceId,
                            Invoice.Number
                        }, transaction);
                        // The commit happens even when no row was deleted, and the caller then
                        // receives 0.
                        transaction.Commit();
                        return changes;
                    }
                    catch (Exception ex)
                    {
                        transaction.Rollback();
                        throw new Exception("خطایی توی حذف فاکتور رخ داده است " + ex.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Returns matching invoices of the latest fiscal year, each with its lines. If nothing
        /// matches, it throws instead of returning an empty list.
        /// </summary>
        public async Task<List<DataModelsGetInvoice>> GetInvoiceAsync(GetInvoiceRequest Invoice)
        {
            using (var connection = _dbConnectionFactory.CreateConnection())
            {
                if (connection.State != System.Data.ConnectionState.Open)
                {
                    connection.Open();
                }

                using (var transaction = connection.BeginTransaction())
                {
                    try
                    {
                        // The fiscal-year condition is always present, so the filters below are
                        // added to it with AND.
                        var sql = "SELECT * FROM SLS.Invoice WHERE FiscalYearRef = (SELECT MAX(FiscalYearId) FROM FMK.FiscalYear)";
                        var conditions = new List<string>();
                        // Each filter is added only when it holds a real value. Filters are joined
                        // with AND, so a row must match every one of them. With no filters, every
                        // invoice of the year is listed.
                        if (Invoice.CustomerPattyRef > 0)
                        {
                            // Bound from CustomerPattyRef in the parameter object below.
                            conditions.Add("CustomerPartyRef = @CustomerPartyRef");
                        }

                        // Placeholder values such as null, "null", "string", "0" and the empty
                        // string are ignored, so no customer-code filter is added for them. Any
                        // other text filters by the party linked to that DL code.
                        switch (Invoice.CustomerPartyCode)
                        {
                            case null:
                            case "null":
                            case "NULL":
                            case "Null":
                            case "String":
                            case "STRING":
                            case "string":
                            case "0":
                            case "":
                                break;
                            default:
                                // If the code matches no party, the subquery yields no row and the
                                // filter matches nothing, so the request ends in the not-found
                                // exception.
                                conditions.Add("CustomerPartyRef = ( SELECT PartyId FROM GNR.Party WHERE DLRef = ( SELECT DLId FROM ACC.DL WHERE Code = @CustomerPartyCode ) )");
                                break;
                        }
                        // A positive Number filters on it. If both Number and InvoiceId are given,
                        // a row must match both.
                        if (Invoice.Number > 0)
                        {
                            conditions.Add("Number = @Number");
                        }
                        if (Invoice.InvoiceId > 0)
                        {
                            conditions.Add("InvoiceID = @InvoiceID");
                        }
                        // The quotation filter is bound as @QuotationId from the request's
                        // QuotationId.
                        if (Invoice.QuotationId > 0)
                        {
                            conditions.Add("QuotationRef = @QuotationId");
                        }

                        if (conditions.Any())
                        {
                            // The filter group is wrapped in parentheses and combines with the
                            // fiscal-year condition through AND.
                            sql += " AND (" + string.Join(" AND ", conditions) + ")";
                        }
                        // بعد از ساختن where ...
                        var Cols = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
                        {
                            ["InvoiceID"] = "InvoiceID",
                            ["Number"] = "Number",
                            ["Date"] = "Date",
                            ["CustomerPartyRef"] = "CustomerPartyRef",
                        };
                        // SortBy is looked up in a fixed case-insensitive map, so only one of the
                        // four listed column names can reach the SQL text. A null, empty or
                        // unknown value sorts by InvoiceID.
                        var sortCol = Cols.TryGetValue(Invoice.SortBy ?? "", out var col) ? col : "InvoiceID";
                        // SortDesc picks DESC; otherwise the order is ascending.
                        var sortDir = Invoice.SortDesc ? "DESC" : "ASC";

                        // مهم: صفحه‌بندی حتماً بعد از OR/AND ساخته شود
                        sql += $" ORDER BY {sortCol} {sortDir} OFFSET @Skip ROWS FETCH NEXT @Take ROWS ONLY";

                        // Skip defaults to 0 and Take to 50. For example, Skip 100 and Take 50
                        // return rows 101 to 150 of the sorted result. Every parameter is sent
                        // even when its filter is absent, and the SQL ignores the unused ones.
                        var InvoiceList = await connection.QueryAsync<DataModelsGetInvoice>(sql, new
                        {
                            Invoice.InvoiceId,
                            Invoice.QuotationId,
                            Invoice.Number,
                            CustomerPartyRef = Invoice.CustomerPattyRef,
                            Invoice.CustomerPartyCode,
                            Skip = Invoice.Skip ?? 0,
                            Take = Invoice.Take ?? 50
                        },
                        transaction);
                        // Any() and the loop below both walk the same query result.
                        if (InvoiceList.Any())
                        {
                            var finalModel = new List<DataModelsGetInvoice>();


                            foreach (var item in InvoiceList)
                            {
                                // The RIGHT OUTER JOIN keeps every line of the invoice, even when
                                // its item is missing. In that case ItemCode, ItemTitle and
                                // UnitTitle come back null, and a line without a matching stock
                                // has null StockCode and StockTitle.
                                var selectInvoiceItems = "SELECT SLS.InvoiceItem.*, INV.Item.Code AS ItemCode, INV.Item.Title AS ItemTitle, INV.Stock.Code AS StockCode, INV.Stock.Title AS StockTitle, INV.Unit.Title AS UnitTitle, SLS.InvoiceItem.CustomerDiscount FROM INV.Unit LEFT OUTER JOIN INV.Item ON INV.Unit.UnitID = INV.Item.UnitRef RIGHT OUTER JOIN SLS.InvoiceItem ON INV.Item.ItemID = SLS.InvoiceItem.ItemRef LEFT OUTER JOIN INV.Stock ON SLS.InvoiceItem.StockRef = INV.Stock.StockID WHERE (SLS.InvoiceItem.InvoiceRef = @InvoiceRef)";
                                // One query runs per invoice, so a page of 50 invoices costs 51
                                // round trips.
                                item.InvoiceItem = (await connection.QueryAsync<DataModelGetInvoiceItem>(selectInvoiceItems, new
                                {
                                    InvoiceRef = item.InvoiceID
                                }, transaction)).ToList();
                                finalModel.Add(item);
                            }


                            return finalModel;
                        }
                        else
                        {
                            // This throw is caught below and rethrown as a new Exception with the
                            // same message.
                            throw new Exception("پیش فاکتوری یافت نشد");
                        }
                    }
                    catch (Exception ex)
                    {
                        // The transaction only serves reads. On success it is never committed and
                        // ends when it is disposed, and here it is rolled back before the message
                        // is rethrown.
                        transaction.Rollback();
                        throw new Exception(ex.Message);
                    }

                }
            }
        }

    }
}
