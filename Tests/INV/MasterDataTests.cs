/*
 * Drives the inventory master-data endpoints (units, stocks, items, item-stock links and stock
 * summaries) over HTTP through the shared ApiFactory fixture. Each test runs a save, edit, list
 * and delete round trip, and one theory checks the validation messages. Ok demands a 200 and
 * unwraps the data envelope, Single narrows a Get response to its only list entry, and AssertGone
 * expects a Get to fail after a delete. xUnit shares one fixture instance across the class, so
 * rows a test does not delete stay visible to the other tests.
 */
using System.Net;
using System.Text.Json.Nodes;

namespace Torleza.Tests.INV
{
    public class MasterDataTests( ApiFactory api ) : IClassFixture<ApiFactory>
    {
        /// <summary>
        /// Fails the test on any status but 200, so callers only see the payload under data; a
        /// create answers here with the new key, such as unitID, stockID or id.
        /// </summary>
        private async Task<JsonElement> Ok( string route, object body )
        {
            var (status, json) = await api.PostAsync( "api/v1/" + route, body );
            Assert.Equal( HttpStatusCode.OK, status );
            return json.GetProperty( "data" );
        }

        /// <summary>
        /// Appends /Get to the route and asserts the named array holds exactly one element; a
        /// filter matching zero or several rows fails the test instead of returning null.
        /// </summary>
        private async Task<JsonElement> Single( string route, string list, object request ) =>
            Assert.Single( ( await Ok( route + "/Get", request ) ).GetProperty( list ).EnumerateArray() );

        /// <summary>
        /// Only checks that the status is not 200: after a delete the Get route reports the empty
        /// result as an error, and the exact code or message is not pinned here.
        /// </summary>
        private async Task AssertGone( string route, object request ) =>
            Assert.NotEqual( HttpStatusCode.OK, ( await api.PostAsync( "api/v1/" + route + "/Get", request ) ).Status );

        [Fact]
        public async Task A_unit_is_created_edited_listed_and_deleted()
        {
            // A save without a unitID creates the row and returns its key; passing that key back
            // in the next save turns the same route into an edit.
            var id = ( await Ok( "Unit/Save", new { unit = new { title = "کیلوگرم" } } ) ).GetProperty( "unitID" ).GetInt32();
            await Ok( "Unit/Save", new { unit = new { unitID = id, title = "متر" } } );
            Assert.Equal( "متر", ( await Single( "Unit", "unit", new { unitID = id, take = 10, skip = 0 } ) ).GetProperty( "title" ).GetString() );

            await Ok( "Unit/Delete", new { unit = new { unitID = id } } );
            await AssertGone( "Unit", new { unitID = id, take = 10, skip = 0 } );
        }

        [Fact]
        public async Task A_stock_is_created_edited_listed_and_deleted()
        {
            // The code is sent as a JSON string but read back with GetInt32 below, so stock codes
            // come back as numbers: "72" in, 72 out.
            var id = ( await Ok( "Stock/Save", new { stock = new { code = "71", title = "انبار شرق" } } ) ).GetProperty( "stockID" ).GetInt32();
            await Ok( "Stock/Save", new { stock = new { stockID = id, code = "72", title = "انبار غرب" } } );
            var stock = await Single( "Stock", "stock", new { stockID = id, take = 10, skip = 0 } );
            Assert.Equal( 72, stock.GetProperty( "code" ).GetInt32() );
            Assert.Equal( "انبار غرب", stock.GetProperty( "title" ).GetString() );

            await Ok( "Stock/Delete", new { stock = new { stockID = id } } );
            await AssertGone( "Stock", new { stockID = id, take = 10, skip = 0 } );
        }

        [Fact]
        public async Task A_stock_title_with_persian_letters_is_found_as_typed_and_a_blank_code_is_generated()
        {
            var id = ( await Ok( "Stock/Save", new { stock = new { code = "", title = "انبار کوچکی" } } ) ).GetProperty( "stockID" ).GetInt32();

            // Only the last word of the title is searched, so the title filter matches part of the
            // stored text.
            var stock = await Single( "Stock", "stock", new { title = "کوچکی", take = 10, skip = 0 } );
            Assert.Equal( id, stock.GetProperty( "stockID" ).GetInt32() );
            // The generated code must lie between 10 and 98, and the next blank-code save must get
            // this code plus one, for example 15 then 16.
            Assert.InRange( stock.GetProperty( "code" ).GetInt32(), 10, 98 );
            var next = ( await Ok( "Stock/Save", new { stock = new { code = "", title = "انبار دیگر" } } ) ).GetProperty( "stockID" ).GetInt32();
            Assert.Equal( stock.GetProperty( "code" ).GetInt32() + 1, ( await Single( "Stock", "stock", new { stockID = next, take = 10, skip = 0 } ) ).GetProperty( "code" ).GetInt32() );
        }

        [Fact]
        public async Task An_item_is_created_with_defaults_edited_listed_and_deleted()
        {
            // Sellable and isActive are not sent but read back as true. Unlike a stock code, the
            // item code comes back as the string "8001".
            var id = ( await Ok( "Item/Save", new { item = new { type = 1, code = "8001", title = "پیچ", unitRef = 1, defaultStockRef = 1 } } ) ).GetProperty( "id" ).GetInt32();
            var item = await Single( "Item", "item", new { itemID = id, take = 10, skip = 0 } );
            Assert.Equal( "8001", item.GetProperty( "code" ).GetString() );
            Assert.True( item.GetProperty( "sellable" ).GetBoolean() );
            Assert.True( item.GetProperty( "isActive" ).GetBoolean() );

            // The edit omits unitRef, yet the tuple below still expects 1, so omitted fields keep
            // their stored values while sellable = false is applied.
            Assert.Equal( id, ( await Ok( "Item/Save", new { item = new { itemID = id, type = 2, code = "8001", title = "مهره", sellable = false } } ) ).GetProperty( "id" ).GetInt32() );
            item = await Single( "Item", "item", new { itemID = id, take = 10, skip = 0 } );
            Assert.Equal( ("مهره", 2, false, 1), (item.GetProperty( "title" ).GetString(), item.GetProperty( "type" ).GetInt32(), item.GetProperty( "sellable" ).GetBoolean(), item.GetProperty( "unitRef" ).GetInt32()) );

            await Ok( "Item/Delete", new { item = new { itemID = id } } );
            await AssertGone( "Item", new { itemID = id, take = 10, skip = 0 } );
        }

        [Fact]
        public async Task Item_stock_and_stock_summary_are_created_edited_listed_and_deleted_and_show_in_the_item_stock_query()
        {
            var item = ( await Ok( "Item/Save", new { item = new { type = 1, code = "8101", title = "واشر", unitRef = 1, defaultStockRef = 1 } } ) ).GetProperty( "id" ).GetInt32();
            var other = ( await Ok( "Item/Save", new { item = new { type = 1, code = "8102", title = "بست", unitRef = 1, defaultStockRef = 1 } } ) ).GetProperty( "id" ).GetInt32();

            var link = ( await Ok( "ItemStock/Save", new { itemStock = new { itemRef = other, stockRef = 1 } } ) ).GetProperty( "id" ).GetInt32();
            // This edit passes version = 1, the version of the new row, and re-points the link
            // from the other item to this one; the Get by itemRef then shows this item's code
            // 8101.
            await Ok( "ItemStock/Save", new { itemStock = new { itemStockID = link, itemRef = item, stockRef = 1, version = 1 } } );
            var row = await Single( "ItemStock", "itemStock", new { itemRef = item, take = 10, skip = 0 } );
            Assert.Equal( (link, "8101", 1), (row.GetProperty( "itemStockID" ).GetInt32(), row.GetProperty( "itemCode" ).GetString(), row.GetProperty( "stockRef" ).GetInt32()) );

            var summary = ( await Ok( "ItemStockSummary/Save", new { itemStockSummary = new { stockRef = 1, itemRef = item, unitRef = 1, fiscalYearRef = 1, inputQuantity = 5, outputQuantity = 1, quantity = 4 } } ) ).GetProperty( "id" ).GetInt32();
            await Ok( "ItemStockSummary/Save", new { itemStockSummary = new { itemStockSummaryID = summary, stockRef = 1, itemRef = item, unitRef = 1, fiscalYearRef = 1, inputQuantity = 9, outputQuantity = 2, quantity = 7 } } );
            row = await Single( "ItemStockSummary", "itemStockSummary", new { itemRef = item, take = 10, skip = 0 } );
            Assert.Equal( (summary, 9m, 7m), (row.GetProperty( "itemStockSummaryID" ).GetInt32(), row.GetProperty( "inputQuantity" ).GetDecimal(), row.GetProperty( "quantity" ).GetDecimal()) );

            // With query = "Stock,Price" the item row also carries stock figures (quantity and
            // sumQuantity both 7 from the single summary), its links and price data; with no price
            // notes that list is empty and fee is 0.
            var listed = await Single( "Item", "item", new { itemID = item, query = "Stock,Price", take = 10, skip = 0 } );
            Assert.Equal( 7m, listed.GetProperty( "quantity" ).GetDecimal() );
            Assert.Equal( 7m, listed.GetProperty( "sumQuantity" ).GetDecimal() );
            Assert.Equal( link, Assert.Single( listed.GetProperty( "itemStock" ).EnumerateArray() ).GetProperty( "itemStockID" ).GetInt32() );
            Assert.Empty( listed.GetProperty( "priceNoteItem" ).EnumerateArray() );
            Assert.Equal( 0m, listed.GetProperty( "fee" ).GetDecimal() );
            // Without the query option itemStock is JSON null rather than an empty array.
            Assert.Equal( JsonValueKind.Null, ( await Single( "Item", "item", new { itemID = item, take = 10, skip = 0 } ) ).GetProperty( "itemStock" ).ValueKind );

            await Ok( "ItemStockSummary/Delete", new { itemStockSummary = new { itemStockSummaryID = summary } } );
            await AssertGone( "ItemStockSummary", new { itemRef = item, take = 10, skip = 0 } );
            await Ok( "ItemStock/Delete", new { itemStock = new { itemStockID = link } } );
            await AssertGone( "ItemStock", new { itemRef = item, stockRef = 1, take = 10, skip = 0 } );
        }

        /// <summary>
        /// Each body is parsed into a JsonNode so it reaches the server exactly as written, such as
        /// a whitespace-only title, a non-numeric item code, type 3, or take without skip; every
        /// case must get 400 and the message for that rule.
        /// </summary>
        [Theory]
        [InlineData( "Unit/Save", """{"unit":{"title":" "}}""", "عنوان واحد را وارد کنید" )]
        [InlineData( "Stock/Save", """{"stock":{"code":"5","title":""}}""", "عنوان انبار را وارد کنید" )]
        [InlineData( "Item/Save", """{"item":{"type":1,"code":"string","title":"x"}}""", "کد کالا را وارد کنید" )]
        [InlineData( "Item/Save", """{"item":{"type":3,"code":"9","title":"x"}}""", "نوع کالا را وارد کنید" )]
        [InlineData( "Item/Delete", """{"item":{"code":"1001"}}""", "شناسه کالا را وارد کنید" )]
        [InlineData( "ItemStock/Save", """{"itemStock":{"stockRef":1}}""", "ItemRef را وارد کنید" )]
        [InlineData( "ItemStockSummary/Save", """{"itemStockSummary":{"stockRef":1,"itemRef":1,"fiscalYearRef":1,"inputQuantity":1,"outputQuantity":0}}""", "UnitRef را وارد کنید" )]
        [InlineData( "Unit/Get", """{"take":10}""", "مقادیر Take و Skip را وارد کنید" )]
        public async Task Blank_titles_and_missing_refs_are_refused( string route, string body, string message )
        {
            var (status, json) = await api.PostAsync( "api/v1/" + route, JsonNode.Parse( body ) );

            Assert.Equal( HttpStatusCode.BadRequest, status );
            Assert.Equal( message, json.GetProperty( "message" ).GetString() );
        }
    }
}
