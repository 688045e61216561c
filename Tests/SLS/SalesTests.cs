/*
 * Tests the sales HTTP API end to end through one ApiFactory fixture. Each test posts JSON to the
 * Invoice, ReturnedInvoice, Quotation, SaleType and PriceNoteItem routes and reads the results
 * back. Save and GetOne wrap PostAsync: they assert an OK status and unwrap data.result, either as
 * an int or as the single row a filter matched. Row and Run open their own DI scope and database
 * connection to read or change rows directly, so the tests also check stored columns and ID
 * counters that the responses do not show. All tests in the class share the fixture, so several
 * checks first read a current value and then compare against it.
 */
using System.Net;
using System.Text.Json;
using Dapper;
using Microsoft.Extensions.DependencyInjection;
using Torleza.Modules.Shared;
using Torleza.Modules.SLS.DataModels.Quotation;
using Torleza.Modules.SLS.Repositories.Quotation;

namespace Torleza.Tests.SLS
{
    // Seeds: customer party 1 (DL code 100001, phone 09121234567, identification code 0012345678, address 1),
    // items 1 (code 1001) and 2 (code 1002), sale types 1 and 2, price note line 1.
    public class SalesTests : IClassFixture<ApiFactory>
    {
        /// <summary>
        /// Supplied once by xUnit through IClassFixture and reused by every test here; it gives
        /// both PostAsync and the application's service provider.
        /// </summary>
        private readonly ApiFactory _api;

        public SalesTests( ApiFactory api ) => _api = api;

        /// <summary>
        /// Fails with the whole response JSON as the message unless the status is 200, then returns
        /// data.result as an int. Save routes return the row id, Delete routes return a value the
        /// tests compare with 1, and ToInvoice returns the new invoice id.
        /// </summary>
        private async Task<int> Save( string route, object body )
        {
            var (status, json) = await _api.PostAsync( route, body );
            Assert.True( status == HttpStatusCode.OK, json.ToString() );
            return json.GetProperty( "data" ).GetProperty( "result" ).GetInt32();
        }

        /// <summary>
        /// Assert.Single fails the test when the filter matches no rows or more than one, so each
        /// call also checks that the filter is selective.
        /// </summary>
        private async Task<JsonElement> GetOne( string route, object filter )
        {
            var (status, json) = await _api.PostAsync( route, filter );
            Assert.True( status == HttpStatusCode.OK, json.ToString() );
            return Assert.Single( json.GetProperty( "data" ).GetProperty( "result" ).EnumerateArray() );
        }

        /// <summary>
        /// The refs are sorted so the comparison does not depend on the order in which the API
        /// returns lines.
        /// </summary>
        private static int[] ItemRefs( JsonElement document, string lines ) =>
            document.GetProperty( lines ).EnumerateArray().Select( l => l.GetProperty( "itemRef" ).GetInt32() ).OrderBy( i => i ).ToArray();

        /// <summary>
        /// Each call makes a new scope so the connection is disposed with it. Dapper's QuerySingle
        /// throws unless exactly one row comes back, and a tuple T is filled from the columns by
        /// position.
        /// </summary>
        private T Row<T>( string sql, object? parameters = null )
        {
            using var scope = _api.Services.CreateScope();
            using var connection = scope.ServiceProvider.GetRequiredService<IDbConnectionFactory>().CreateConnection();
            connection.Open();
            return connection.QuerySingle<T>( sql, parameters );
        }

        /// <summary>
        /// Same as Row but for statements with no result, used here to add rows the seed lacks.
        /// </summary>
        private void Run( string sql )
        {
            using var scope = _api.Services.CreateScope();
            using var connection = scope.ServiceProvider.GetRequiredService<IDbConnectionFactory>().CreateConnection();
            connection.Open();
            connection.Execute( sql );
        }

        /// <summary>
        /// Covers the whole invoice life cycle: create with two lines, read, edit down to one line,
        /// delete, then read again.
        /// </summary>
        [Fact]
        public async Task Invoice_is_saved_read_edited_and_deleted()
        {
            var id = await Save( "api/v1/Invoice/Save", new
            {
                invoice = new { customerPartyRef = 1, price = 1550 },
                invoiceItems = new object[] { new { itemRef = 1, quantity = 2.5, fee = 500, price = 1250 }, new { itemCode = "1002", quantity = 1, fee = 300, price = 300 } }
            } );
            var invoice = await GetOne( "api/v1/Invoice/Get", new { invoiceId = id } );
            // No number is sent, so a positive number must come from the server.
            Assert.True( invoice.GetProperty( "number" ).GetInt32() > 0 );
            Assert.Equal( new[] { 1, 2 }, ItemRefs( invoice, "invoiceItem" ) );
            // rowID follows the order the lines were sent (1, 2), and the fractional quantity 2.5
            // comes back unchanged as a decimal.
            Assert.Equal( new[] { (1, 2.5m), (2, 1m) }, invoice.GetProperty( "invoiceItem" ).EnumerateArray().Select( l => (l.GetProperty( "rowID" ).GetInt32(), l.GetProperty( "quantity" ).GetDecimal()) ) );

            // Sending invoiceID makes this an edit of the same row, so Save answers with the same
            // id.
            Assert.Equal( id, await Save( "api/v1/Invoice/Save", new
            {
                invoice = new { invoiceID = id, customerPartyRef = 1, price = 500 },
                invoiceItems = new object[] { new { itemCode = "1001", quantity = 5, fee = 100, price = 500 } }
            } ) );
            invoice = await GetOne( "api/v1/Invoice/Get", new { invoiceId = id } );
            Assert.Equal( 500m, invoice.GetProperty( "price" ).GetDecimal() );
            // With no tax, addition or rate sent, the stored net base-currency amount equals the
            // price, 500.
            Assert.Equal( 500m, Row<decimal>( "SELECT NetPriceInBaseCurrency FROM SLS.Invoice WHERE InvoiceId = @id", new { id } ) );
            // Exactly one line is left, so the edit replaced both earlier lines instead of adding
            // to them.
            Assert.Equal( 5m, Assert.Single( invoice.GetProperty( "invoiceItem" ).EnumerateArray() ).GetProperty( "quantity" ).GetDecimal() );

            Assert.Equal( 1, await Save( "api/v1/Invoice/Delete", new { invoice = new { invoiceId = id } } ) );
            // After the delete, Get for that id answers with a non-OK status rather than an empty
            // list.
            Assert.NotEqual( HttpStatusCode.OK, ( await _api.PostAsync( "api/v1/Invoice/Get", new { invoiceId = id } ) ).Status );
        }

        /// <summary>
        /// Each case gives the customer by a different seeded key, and every case must resolve to
        /// party 1.
        /// </summary>
        [Theory]
        [InlineData( "customerPartyCode", "100001" )]
        [InlineData( "customerPartyPhone", "09121234567" )]
        [InlineData( "customerPartyIdentificationCode", "0012345678" )]
        public async Task Invoice_customer_is_found_by_code_phone_or_identification_code( string field, string value )
        {
            // A Dictionary is used because the name of the customer property changes from case to
            // case.
            var id = await Save( "api/v1/Invoice/Save", new
            {
                invoice = new Dictionary<string, object> { [field] = value, ["price"] = 100 },
                invoiceItems = new object[] { new { itemRef = 2, quantity = 1, fee = 100, price = 100 } }
            } );
            var invoice = await GetOne( "api/v1/Invoice/Get", new { invoiceId = id } );
            Assert.Equal( 1, invoice.GetProperty( "customerPartyRef" ).GetInt32() );
            // No address was sent, so the invoice takes address 1 from the resolved party.
            Assert.Equal( 1, invoice.GetProperty( "partyAddressRef" ).GetInt32() );
        }

        [Fact]
        public async Task ReturnedInvoice_is_saved_read_edited_by_number_and_deleted()
        {
            // Number 6666 is set explicitly so the next save can find this return by its number.
            var id = await Save( "api/v1/ReturnedInvoice/Save", new
            {
                returnedInvoice = new { customerPartyPhone = "09121234567", number = 6666, price = 400 },
                returnedInvoiceItem = new object[] { new { itemCode = "1001", quantity = 1, fee = 100, price = 100 }, new { itemRef = 2, quantity = 1, fee = 300, price = 300 } }
            } );
            var returned = await GetOne( "api/v1/ReturnedInvoice/Get", new { returnedInvoiceId = id } );
            Assert.Equal( 1, returned.GetProperty( "customerPartyRef" ).GetInt32() );
            Assert.Equal( new[] { 1, 2 }, ItemRefs( returned, "returnedInvoiceItem" ) );

            // An id that matches nothing with the return's number: the row found by number is edited and its lines replaced.
            Assert.Equal( id, await Save( "api/v1/ReturnedInvoice/Save", new
            {
                returnedInvoice = new { returnedInvoiceId = 99999, number = 6666, customerPartyIdentificationCode = "0012345678", price = 900 },
                returnedInvoiceItem = new object[] { new { itemRef = 2, quantity = 3, fee = 300, price = 900 } }
            } ) );
            // The edit used the identification code, which still resolves to party 1. The price is
            // 3 × 300 = 900.
            returned = await GetOne( "api/v1/ReturnedInvoice/Get", new { returnedInvoiceId = id } );
            Assert.Equal( (900m, 1), (returned.GetProperty( "price" ).GetDecimal(), returned.GetProperty( "customerPartyRef" ).GetInt32()) );
            Assert.Equal( new[] { 2 }, ItemRefs( returned, "returnedInvoiceItem" ) );
            // The stored net amount follows the edited price of 900.
            Assert.Equal( 900m, Row<decimal>( "SELECT NetPriceInBaseCurrency FROM SLS.ReturnedInvoice WHERE ReturnedInvoiceId = @id", new { id } ) );

            // This Delete body puts returnedInvoiceID at the top level, whereas Invoice/Delete and
            // Quotation/Delete nest the id in an inner object.
            Assert.Equal( 1, await Save( "api/v1/ReturnedInvoice/Delete", new { returnedInvoiceID = id } ) );
            Assert.NotEqual( HttpStatusCode.OK, ( await _api.PostAsync( "api/v1/ReturnedInvoice/Get", new { returnedInvoiceId = id } ) ).Status );
        }

        /// <summary>
        /// Covers a quotation through two saves, conversion to an invoice, a refused delete, and
        /// direct repository calls on a second quotation.
        /// </summary>
        [Fact]
        public async Task Quotation_is_saved_listed_edited_turned_into_an_invoice_and_deleted()
        {
            // The header gives price 2000 and tax 100, checked below as a net of 2100. The second
            // line sends only itemRef and quantity.
            var id = await Save( "api/v1/Quotation/Save", new
            {
                quotation = new { customerPartyCode = "100001", price = 2000, tax = 100 },
                quotationItems = new object[] { new { itemCode = "1001", quantity = 2, fee = 1000, price = 2000, tax = 100 }, new { itemRef = 2, quantity = 1 } }
            } );
            var quotation = await GetOne( "api/v1/Quotation/Get", new { quotationId = id } );
            Assert.Equal( 2100m, quotation.GetProperty( "netPriceInBaseCurrency" ).GetDecimal() );
            Assert.Equal( new[] { 1, 2 }, ItemRefs( quotation, "quotationItem" ) );

            // The edit switches to currency 2 at rate 2 and sends a single line. The header's base
            // price becomes 500 × 2 = 1000, and the net becomes 1000 + 20 × 2 = 1040 because the
            // addition is also scaled by the rate.
            Assert.Equal( id, await Save( "api/v1/Quotation/Save", new
            {
                quotation = new { quotationID = id, customerPartyCode = "100001", price = 500, addition = 20, rate = 2, currencyRef = 2 },
                quotationItems = new object[] { new { itemRef = 1, quantity = 5, fee = 100, price = 500, discount = 50, priceInBaseCurrency = 1000, netPrice = 900 } }
            } ) );
            quotation = await GetOne( "api/v1/Quotation/Get", new { quotationId = id } );
            Assert.Equal( new[] { 1 }, ItemRefs( quotation, "quotationItem" ) );
            Assert.Equal( (1, 1000m, 1040m), (quotation.GetProperty( "customerPartyRef" ).GetInt32(), quotation.GetProperty( "priceInBaseCurrency" ).GetDecimal(), quotation.GetProperty( "netPriceInBaseCurrency" ).GetDecimal()) );

            // ToInvoice answers with the id of the invoice it created.
            var invoiceId = await Save( "api/v1/Quotation/ToInvoice", new { quotationId = id } );
            // Invoice/Get can also filter by the quotation an invoice came from.
            var invoice = await GetOne( "api/v1/Invoice/Get", new { quotationId = id } );
            Assert.Equal( (invoiceId, id), (invoice.GetProperty( "invoiceID" ).GetInt32(), invoice.GetProperty( "quotationRef" ).GetInt32()) );
            var line = Assert.Single( invoice.GetProperty( "invoiceItem" ).EnumerateArray() );
            // The invoice line carries the quotation line's quantity, discount and base-currency
            // price.
            Assert.Equal( (5m, 50m, 1000m), (line.GetProperty( "quantity" ).GetDecimal(), line.GetProperty( "discount" ).GetDecimal(), line.GetProperty( "priceInBaseCurrency" ).GetDecimal()) );
            // The header's addition, base-currency price and currency come over from the edited
            // quotation.
            Assert.Equal( (20m, 1000m, 2), (invoice.GetProperty( "addition" ).GetDecimal(), invoice.GetProperty( "priceInBaseCurrency" ).GetDecimal(), invoice.GetProperty( "currencyRef" ).GetInt32()) );
            // The same quotationId combined with a number no invoice has gives no OK answer, so
            // both filters must match.
            Assert.NotEqual( HttpStatusCode.OK, ( await _api.PostAsync( "api/v1/Invoice/Get", new { quotationId = id, number = 999999 } ) ).Status );
            // A quotation that an invoice was made from stays.
            Assert.NotEqual( HttpStatusCode.OK, ( await _api.PostAsync( "api/v1/Quotation/Delete", new { quotation = new { quotationId = id } } ) ).Status );

            // A second quotation with the explicit number 7777 and no invoice made from it, used
            // for the repository checks and the final delete.
            var other = await Save( "api/v1/Quotation/Save", new { quotation = new { customerPartyRef = 1, number = 7777 }, quotationItems = new object[] { new { itemRef = 1, quantity = 1 } } } );
            using ( var scope = _api.Services.CreateScope() )
            {
                // Through the repository: a null line list, and an edit that leaves out the fiscal year.
                var quotations = scope.ServiceProvider.GetRequiredService<IQuotationRepository>();
                // InsertQuotationAsync accepts a null line list when inserting and still returns a
                // positive id.
                Assert.True( await quotations.InsertQuotationAsync( new DataModelsCreateQuotation { CustomerPartyRef = 1, SaleTypeRef = 1, FiscalYearRef = 1 }, null ) > 0 );
                // With QuotationID set but no SaleTypeRef, the repository throws a plain Exception
                // with this exact message, while the same call with SaleTypeRef 1 just below
                // succeeds.
                Assert.Equal( "هیچ سطری جهت ویرایش وجود ندارد", ( await Assert.ThrowsAsync<Exception>( () => quotations.InsertQuotationAsync( new DataModelsCreateQuotation { QuotationID = other, CustomerPartyRef = 1 }, null ) ) ).Message );
                // This edit sets the sale type and one line but leaves out FiscalYearRef.
                await quotations.InsertQuotationAsync( new DataModelsCreateQuotation { QuotationID = other, CustomerPartyRef = 1, SaleTypeRef = 1 }, [new DataModelsCreateQuotationItem { ItemRef = 1, Quantity = 1 }] );
            }
            // After that edit the number 7777 is kept and FiscalYearRef is still 1. FiscalYearRef
            // is read as int? so a null would show up as a mismatch instead of a mapping error.
            Assert.Equal( (7777, 1), Row<(int, int?)>( "SELECT Number, FiscalYearRef FROM SLS.Quotation WHERE QuotationId = @other", new { other } ) );
            // No invoice was made from this quotation, so its delete succeeds, unlike the first
            // one.
            Assert.Equal( 1, await Save( "api/v1/Quotation/Delete", new { quotation = new { quotationId = other } } ) );
            Assert.NotEqual( HttpStatusCode.OK, ( await _api.PostAsync( "api/v1/Quotation/Get", new { quotationId = other } ) ).Status );
        }

        [Fact]
        public async Task SaleType_and_PriceNoteItem_are_listed()
        {
            var saleType = await GetOne( "api/v1/SaleType/Get", new { saleTypeId = 1 } );
            // SaleType's number comes back as a JSON string, not as a number.
            Assert.Equal( "1", saleType.GetProperty( "number" ).GetString() );
            var price = await GetOne( "api/v1/PriceNoteItem/Get", new { priceNoteItemID = 1 } );
            Assert.Equal( 1000m, price.GetProperty( "fee" ).GetDecimal() );
            // Adds a price for item 1 under sale type 2 so the lookup by item and sale type below
            // has a second row to pick.
            Run( "INSERT INTO SLS.PriceNoteItem (PriceNoteItemID, SaleTypeRef, ItemRef, UnitRef, Fee) VALUES (2, 2, 1, 1, 1200)" );
            Assert.Equal( 1200m, ( await GetOne( "api/v1/PriceNoteItem/Get", new { itemRef = 1, saleTypeRef = 2 } ) ).GetProperty( "fee" ).GetDecimal() );
            // An id that matches nothing gives BadRequest specifically, not just some non-OK
            // status.
            Assert.Equal( HttpStatusCode.BadRequest, ( await _api.PostAsync( "api/v1/PriceNoteItem/Get", new { priceNoteItemID = 99 } ) ).Status );
        }

        /// <summary>
        /// Each body lacks a usable customer in a different way: no customer field at all, a code
        /// equal to the text "null", or an empty phone.
        /// </summary>
        [Theory]
        [InlineData( "api/v1/Invoice/Save", "{\"invoice\":{\"price\":1},\"invoiceItems\":[{\"itemRef\":1}]}" )]
        [InlineData( "api/v1/ReturnedInvoice/Save", "{\"returnedInvoice\":{\"customerPartyCode\":\"null\"},\"returnedInvoiceItem\":[{\"itemRef\":1}]}" )]
        [InlineData( "api/v1/Quotation/Save", "{\"quotation\":{\"customerPartyPhone\":\"\"},\"quotationItems\":[{\"itemRef\":1}]}" )]
        public async Task A_save_without_customer_is_refused( string route, string body )
        {
            // The raw JSON is parsed and its root element is posted, so these exact bodies are
            // sent, including the literal string "null" and the empty phone.
            var (status, json) = await _api.PostAsync( route, JsonDocument.Parse( body ).RootElement );
            Assert.Equal( HttpStatusCode.BadRequest, status );
            Assert.False( json.GetProperty( "success" ).GetBoolean() );
        }

        /// <summary>
        /// The first body has a customer code that matches no party; the second has a valid
        /// customer but an item code that matches no item.
        /// </summary>
        [Theory]
        [InlineData( "{\"invoice\":{\"customerPartyCode\":\"no-such-code\"},\"invoiceItems\":[{\"itemRef\":1}]}" )]
        [InlineData( "{\"invoice\":{\"customerPartyRef\":1},\"invoiceItems\":[{\"itemCode\":\"no-such-item\"}]}" )]
        public async Task An_unknown_customer_or_item_saves_nothing( string body )
        {
            // The SLS.Invoice ID counter is read before and after the post. An equal value shows
            // the refused save used up no invoice id.
            var before = Row<int>( "SELECT LastId FROM FMK.IDGeneration WHERE TableName = 'SLS.Invoice'" );
            Assert.NotEqual( HttpStatusCode.OK, ( await _api.PostAsync( "api/v1/Invoice/Save", JsonDocument.Parse( body ).RootElement ) ).Status );
            Assert.Equal( before, Row<int>( "SELECT LastId FROM FMK.IDGeneration WHERE TableName = 'SLS.Invoice'" ) );
        }

        [Fact]
        public async Task Numbers_run_per_sale_type_and_a_given_number_is_kept()
        {
            // Builds an invoice body for the given sale type, with number left null unless one is
            // passed.
            object Body( int saleTypeRef, int? number = null ) => new
            {
                invoice = new { customerPartyRef = 1, saleTypeRef, number },
                invoiceItems = new object[] { new { itemRef = 1, quantity = 1 } }
            };
            // Saves the body, reads the new invoice back by its id, and returns the number it was
            // given.
            async Task<int> Number( object body ) => ( await GetOne( "api/v1/Invoice/Get", new { invoiceId = await Save( "api/v1/Invoice/Save", body ) } ) ).GetProperty( "number" ).GetInt32();

            // The first number depends on invoices saved earlier, so the next one is compared with
            // first + 1.
            var first = await Number( Body( 1 ) );
            Assert.Equal( first + 1, await Number( Body( 1 ) ) );
            // Sale type 2 has its own sequence starting at 1. This holds only if no earlier
            // invoice used sale type 2.
            Assert.Equal( 1, await Number( Body( 2 ) ) );
            Assert.Equal( 2, await Number( Body( 2 ) ) );
            // A number sent by the caller is stored as given instead of being drawn from the
            // sequence.
            Assert.Equal( 7000, await Number( Body( 1, 7000 ) ) );
        }

        [Fact]
        public async Task Invoice_takes_configured_defaults_and_counts_omitted_amounts_as_zero()
        {
            // Only customer, price and tax are sent, so the other header fields must come from
            // defaults.
            var id = await Save( "api/v1/Invoice/Save", new
            {
                invoice = new { customerPartyRef = 1, price = 1000, tax = 90 },
                invoiceItems = new object[] { new { itemRef = 1, quantity = 1 } }
            } );
            // The tuple's element names are for readability only; Dapper fills them by column
            // position.
            var row = Row<(int SLRef, decimal Net, int FiscalYearRef, int SaleTypeRef, int CurrencyRef, int Creator)>(
                "SELECT SLRef, NetPriceInBaseCurrency, FiscalYearRef, SaleTypeRef, CurrencyRef, Creator FROM SLS.Invoice WHERE InvoiceId = @id", new { id } );
            // The defaults all come out as 1. The net is 1000 + 90 = 1090, with the omitted
            // addition and discount counted as 0.
            Assert.Equal( (1, 1090m, 1, 1, 1, 1), row );

            id = await Save( "api/v1/Invoice/Save", new
            {
                invoice = new { customerPartyRef = 1, price = 1000, tax = 90, rate = 2 },
                invoiceItems = new object[] { new { itemRef = 1, quantity = 1 } }
            } );
            // At rate 2 both amounts double in base currency: 1000 × 2 = 2000 and 90 × 2 = 180,
            // for a net of 2180.
            Assert.Equal( (2000m, 180m, 2180m), Row<(decimal, decimal, decimal)>( "SELECT PriceInBaseCurrency, TaxInBaseCurrency, NetPriceInBaseCurrency FROM SLS.Invoice WHERE InvoiceId = @id", new { id } ) );
        }

        [Fact]
        public async Task Invoice_edited_by_number_replaces_its_own_lines()
        {
            var id = await Save( "api/v1/Invoice/Save", new
            {
                invoice = new { customerPartyRef = 1, number = 5555 },
                invoiceItems = new object[] { new { itemRef = 1, quantity = 1 }, new { itemRef = 2, quantity = 1 } }
            } );
            // The id 99999 matches nothing, so the row with number 5555 is edited and its id is
            // returned. The customer is now given by phone and must still resolve to party 1.
            Assert.Equal( id, await Save( "api/v1/Invoice/Save", new
            {
                invoice = new { invoiceID = 99999, number = 5555, customerPartyPhone = "09121234567" },
                invoiceItems = new object[] { new { itemCode = "1002", quantity = 4 } }
            } ) );
            var invoice = await GetOne( "api/v1/Invoice/Get", new { invoiceId = id } );
            // Only item 2, from code 1002, remains, so both original lines were replaced.
            Assert.Equal( new[] { 2 }, ItemRefs( invoice, "invoiceItem" ) );
            Assert.Equal( 1, invoice.GetProperty( "customerPartyRef" ).GetInt32() );
        }

        [Fact]
        public async Task Returned_invoice_lines_draw_ids_from_their_own_counter()
        {
            // Reads the invoice-line counter first, to prove below that return lines do not draw
            // from it.
            var invoiceItems = Row<int>( "SELECT LastId FROM FMK.IDGeneration WHERE TableName = 'SLS.InvoiceItem'" );
            var id = await Save( "api/v1/ReturnedInvoice/Save", new
            {
                returnedInvoice = new { customerPartyRef = 1 },
                returnedInvoiceItem = new object[] { new { itemRef = 1, quantity = 1 } }
            } );
            Assert.Equal( invoiceItems, Row<int>( "SELECT LastId FROM FMK.IDGeneration WHERE TableName = 'SLS.InvoiceItem'" ) );
            var line = Assert.Single( ( await GetOne( "api/v1/ReturnedInvoice/Get", new { returnedInvoiceId = id } ) ).GetProperty( "returnedInvoiceItem" ).EnumerateArray() );
            // The return line's id is within the SLS.ReturnedInvoiceItem counter, so it came from
            // that counter.
            Assert.True( line.GetProperty( "returnedInvoiceItemID" ).GetInt32() <= Row<int>( "SELECT LastId FROM FMK.IDGeneration WHERE TableName = 'SLS.ReturnedInvoiceItem'" ) );
            // The next return is numbered after this one.
            var next = await Save( "api/v1/ReturnedInvoice/Save", new { returnedInvoice = new { customerPartyRef = 1 }, returnedInvoiceItem = new object[] { new { itemRef = 1, quantity = 1 } } } );
            // Both returns use the default sale type, and the second one's number is the first
            // one's number + 1.
            Assert.Equal( Row<int>( "SELECT Number + 1 FROM SLS.ReturnedInvoice WHERE ReturnedInvoiceId = @id", new { id } ), Row<int>( "SELECT Number FROM SLS.ReturnedInvoice WHERE ReturnedInvoiceId = @next", new { next } ) );
        }
    }
}
