/*
 * Tests the inventory document endpoints (deliveries, receipts and purchase invoices) over HTTP,
 * plus one direct call into the purchase invoice repository. Ok posts under api/v1, asserts 200
 * and returns the data element. Single calls a document's Get route and asserts exactly one
 * document in the named list. Column reads one decimal field from each line in order. Each
 * document test saves, reads back field by field, deletes by id and by number, then confirms Get
 * fails. A theory sends bodies that each lack one required value.
 */
using System.Net;
using System.Text.Json.Nodes;
using Torleza.Modules.INV.Repositories.InventoryPurchaseInvoice;
using Torleza.Modules.INV.Models.InventoryPurchaseInvoice;

namespace Torleza.Tests.INV
{
    public class DocumentTests( ApiFactory api ) : IClassFixture<ApiFactory>
    {
        private async Task<JsonElement> Ok( string route, object body )
        {
            var (status, json) = await api.PostAsync( "api/v1/" + route, body );
            Assert.Equal( HttpStatusCode.OK, status );
            return json.GetProperty( "data" );
        }

        private async Task<JsonElement> Single( string route, string list, object request ) =>
            Assert.Single( ( await Ok( route + "/Get", request ) ).GetProperty( list ).EnumerateArray() );

        /// <summary>
        /// GetDecimal also reads integer JSON numbers, which is how itemRef and rowNumber are
        /// compared as decimals.
        /// </summary>
        private static List<decimal> Column( JsonElement document, string lines, string name ) =>
            document.GetProperty( lines ).EnumerateArray().Select( l => l.GetProperty( name ).GetDecimal() ).ToList();

        [Fact]
        public async Task A_delivery_with_two_lines_is_numbered_read_back_and_deleted_by_id_and_by_number()
        {
            // Both deliveries get the same two lines and differ only in description; the second
            // line has tracingRef 0 and empty texts.
            object Delivery( string description ) => new { inventoryDelivery = new { stockRef = 1, receiverDLRef = 1, type = 1, description,
                inventoryDeliveryItem = new[] { new { itemRef = 1, quantity = 7m, price = 500m, tracingRef = 3, description = "ردیف", itemDescription = "پیچ" }, new { itemRef = 2, quantity = 1.5m, price = 900m, tracingRef = 0, description = "", itemDescription = "" } } } };
            // Save returns the new id under data.inventoryDeliveryID.
            var id = ( await Ok( "InventoryDelivery/Save", Delivery( "حواله یکم" ) ) ).GetProperty( "inventoryDeliveryID" ).GetInt32();
            var second = ( await Ok( "InventoryDelivery/Save", Delivery( "حواله دوم" ) ) ).GetProperty( "inventoryDeliveryID" ).GetInt32();

            var delivery = await Single( "InventoryDelivery", "inventoryDelivery", new { inventoryDeliveryID = id, take = 10, skip = 0 } );
            // itemCode is never sent; Get fills it from the item, giving 1001 for itemRef 1.
            Assert.Equal( ("حواله یکم", 1, 1, "1001"), (delivery.GetProperty( "description" ).GetString(), delivery.GetProperty( "stockRef" ).GetInt32(),
                delivery.GetProperty( "receiverDLRef" ).GetInt32(), delivery.GetProperty( "inventoryDeliveryItem" )[0].GetProperty( "itemCode" ).GetString()) );
            Assert.Equal( new[] { 7m, 1.5m }, Column( delivery, "inventoryDeliveryItem", "quantity" ) );
            Assert.Equal( new[] { 500m, 900m }, Column( delivery, "inventoryDeliveryItem", "price" ) );
            // On a fresh delivery remainingQuantity equals the quantity: 7 and 1.5.
            Assert.Equal( new[] { 7m, 1.5m }, Column( delivery, "inventoryDeliveryItem", "remainingQuantity" ) );
            Assert.Equal( "ردیف", delivery.GetProperty( "inventoryDeliveryItem" )[0].GetProperty( "description" ).GetString() );
            Assert.Equal( 3, delivery.GetProperty( "inventoryDeliveryItem" )[0].GetProperty( "tracingRef" ).GetInt32() );
            var number = delivery.GetProperty( "number" ).GetInt32();
            // Numbers follow save order, so the second delivery has the first's number plus one,
            // and Get by that number finds it.
            Assert.Equal( second, ( await Single( "InventoryDelivery", "inventoryDelivery", new { number = number + 1, take = 10, skip = 0 } ) ).GetProperty( "inventoryDeliveryID" ).GetInt32() );

            // Delete by id and Delete by number each return the id of the delivery removed.
            Assert.Equal( id, ( await Ok( "InventoryDelivery/Delete", new { inventoryDelivery = new { inventoryDeliveryID = id } } ) ).GetProperty( "inventoryDeliveryID" ).GetInt32() );
            Assert.Equal( second, ( await Ok( "InventoryDelivery/Delete", new { inventoryDelivery = new { number = number + 1 } } ) ).GetProperty( "inventoryDeliveryID" ).GetInt32() );
            // After both deletes, Get answers 400 with a not-found message instead of an empty
            // list.
            var (status, body) = await api.PostAsync( "api/v1/InventoryDelivery/Get", new { inventoryDeliveryID = id, take = 10, skip = 0 } );
            Assert.Equal( HttpStatusCode.BadRequest, status );
            Assert.Equal( "حواله انبار یافت نشد", body.GetProperty( "message" ).GetString() );
        }

        [Fact]
        public async Task A_receipt_with_two_lines_and_no_voucher_is_listed_and_deleted_by_id_and_by_number()
        {
            // Both receipts are identical. Each price is quantity times fee (4 × 200 = 800, 5 ×
            // 300 = 1500), and returnedPrice 36 is 4 × returnedFee 9.
            object Receipt() => new { receipt = new { type = 1, purchaseType = 1, stockRef = 1, delivererDLRef = 1, description = "رسید",
                inventoryReceiptItem = new[] { new { itemRef = 1, quantity = 4m, price = 800m, fee = 200m, returnedFee = 9m, returnedPrice = 36m }, new { itemRef = 2, quantity = 5m, price = 1500m, fee = 300m, returnedFee = 0m, returnedPrice = 0m } } } };
            // Receipt Save returns the new id under data.id, unlike the delivery's named id field.
            var id = ( await Ok( "InventoryReceipt/Save", Receipt() ) ).GetProperty( "id" ).GetInt32();
            var second = ( await Ok( "InventoryReceipt/Save", Receipt() ) ).GetProperty( "id" ).GetInt32();

            var receipt = await Single( "InventoryReceipt", "inventoryReceipt", new { inventoryReceiptID = id, sortBy = "Number", take = 10, skip = 0 } );
            // No voucher is made for the receipt, so accountingVoucherRef is null.
            Assert.Equal( ("رسید", 1, JsonValueKind.Null), (receipt.GetProperty( "description" ).GetString(), receipt.GetProperty( "delivererDLRef" ).GetInt32(),
                receipt.GetProperty( "accountingVoucherRef" ).ValueKind) );
            Assert.Equal( new[] { 4m, 5m }, Column( receipt, "inventoryReceiptItem", "quantity" ) );
            Assert.Equal( new[] { 800m, 1500m }, Column( receipt, "inventoryReceiptItem", "price" ) );
            // rowNumber is never sent; the lines are numbered 1 and 2 in the order given.
            Assert.Equal( new[] { 1m, 2m }, Column( receipt, "inventoryReceiptItem", "rowNumber" ) );
            Assert.Equal( new[] { 36m, 0m }, Column( receipt, "inventoryReceiptItem", "returnedPrice" ) );
            Assert.Equal( new[] { 200m, 300m }, Column( receipt, "inventoryReceiptItem", "fee" ) );
            var number = receipt.GetProperty( "number" ).GetInt32();

            // Receipt Delete takes either the id or the number inside a receipt object.
            await Ok( "InventoryReceipt/Delete", new { receipt = new { inventoryReceiptID = id } } );
            Assert.Equal( second, ( await Ok( "InventoryReceipt/Delete", new { receipt = new { number = number + 1 } } ) ).GetProperty( "id" ).GetInt32() );
            // After deletion, Get for the second receipt answers 400.
            Assert.Equal( HttpStatusCode.BadRequest, ( await api.PostAsync( "api/v1/InventoryReceipt/Get", new { inventoryReceiptID = second, take = 10, skip = 0 } ) ).Status );
        }

        [Fact]
        public async Task A_purchase_invoice_keeps_the_values_sent_takes_defaults_where_missing_and_is_deleted_by_id_and_by_number()
        {
            // The first line sends only the basic values; the second adds secondaryQuantity,
            // currencyRate and tax. The header totalPrice 3700 is 1000 + 2700.
            var id = ( await Ok( "InventoryPurchaseInvoice/Save", new { inventoryPurchaseInvoice = new { vendorDLRef = 1, currencyRef = 1, type = 2, invoiceNumber = 4711,
                description = "فاکتور خرید", totalPrice = 3700m, inventoryPurchaseInvoiceItem = new object[] {
                    new { itemRef = 1, quantity = 2m, fee = 500m, price = 1000m, description = "string" },
                    new { itemRef = 2, quantity = 3m, fee = 900m, price = 2700m, secondaryQuantity = 6m, currencyRate = 2m, tax = 40m, description = "خط دوم" } } } } ) )
                .GetProperty( "inventoryPurchaseInvoiceID" ).GetInt32();

            var invoice = await Single( "InventoryPurchaseInvoice", "inventoryPurchaseInvoice", new { inventoryPurchaseInvoiceID = id, take = 10, skip = 0 } );
            // currencyRate and fiscalYearRef were never sent on the header and come back as 1.
            Assert.Equal( (1, 2, 4711, "فاکتور خرید", 3700m, 1m, 1), (invoice.GetProperty( "vendorDLRef" ).GetInt32(), invoice.GetProperty( "type" ).GetInt32(),
                invoice.GetProperty( "invoiceNumber" ).GetInt32(), invoice.GetProperty( "description" ).GetString(), invoice.GetProperty( "totalPrice" ).GetDecimal(),
                invoice.GetProperty( "currencyRate" ).GetDecimal(), invoice.GetProperty( "fiscalYearRef" ).GetInt32()) );
            Assert.Equal( new[] { 1m, 2m }, Column( invoice, "inventoryPurchaseInvoiceItem", "itemRef" ) );
            Assert.Equal( new[] { 2m, 3m }, Column( invoice, "inventoryPurchaseInvoiceItem", "quantity" ) );
            Assert.Equal( new[] { 500m, 900m }, Column( invoice, "inventoryPurchaseInvoiceItem", "fee" ) );
            Assert.Equal( new[] { 1000m, 2700m }, Column( invoice, "inventoryPurchaseInvoiceItem", "price" ) );
            Assert.Equal( new[] { 1m, 6m }, Column( invoice, "inventoryPurchaseInvoiceItem", "secondaryQuantity" ) );
            Assert.Equal( new[] { 1m, 2m }, Column( invoice, "inventoryPurchaseInvoiceItem", "currencyRate" ) );
            // remainingQuantity equals the quantity on a fresh invoice: 2 and 3.
            Assert.Equal( new[] { 2m, 3m }, Column( invoice, "inventoryPurchaseInvoiceItem", "remainingQuantity" ) );
            var lines = invoice.GetProperty( "inventoryPurchaseInvoiceItem" );
            // The first line's description "string" comes back null, while the second line keeps
            // its text and its tax of 40.
            Assert.Equal( (JsonValueKind.Null, "خط دوم", 40m), (lines[0].GetProperty( "description" ).ValueKind, lines[1].GetProperty( "description" ).GetString(), lines[1].GetProperty( "tax" ).GetDecimal()) );

            var number = invoice.GetProperty( "number" ).GetInt32();

            // An edit replaces the lines in one transaction; one that fails on a line keeps the lines it found.
            var repository = api.Services.CreateScope().ServiceProvider.GetRequiredService<IInventoryPurchaseInvoiceRepository>();
            // Builds an invoice with the saved id and the required header values but no lines.
            InventoryPurchaseInvoice Edit() => new() { InventoryPurchaseInvoiceID = id, VendorDLRef = 1, CurrencyRef = 1, Type = 2, FiscalYearRef = 1 };
            // An edit sent with the id replaces both lines with one line of quantity 5.
            Assert.Equal( id, ( await Ok( "InventoryPurchaseInvoice/Save", new { inventoryPurchaseInvoice = new { inventoryPurchaseInvoiceID = id, vendorDLRef = 1, currencyRef = 1, type = 2,
                inventoryPurchaseInvoiceItem = new[] { new { itemRef = 2, quantity = 5m, fee = 1m, price = 5m } } } } ) ).GetProperty( "inventoryPurchaseInvoiceID" ).GetInt32() );
            // The line has no ItemRef, so the call throws, and the read-back below still shows the
            // single line of quantity 5.
            await Assert.ThrowsAnyAsync<Exception>( () => repository.InsertInventoryPurchaseInvoiceAsync( Edit(), new() { new() { Quantity = 1m, Fee = 1m, Price = 1m } } ) );
            Assert.Equal( new[] { 5m }, Column( await Single( "InventoryPurchaseInvoice", "inventoryPurchaseInvoice", new { inventoryPurchaseInvoiceID = id, take = 10, skip = 0 } ), "inventoryPurchaseInvoiceItem", "quantity" ) );

            // Purchase invoice Delete wraps its key in purchaseInvoice, not in the
            // inventoryPurchaseInvoice used by Save.
            await Ok( "InventoryPurchaseInvoice/Delete", new { purchaseInvoice = new { inventoryPurchaseInvoiceID = id } } );
            var second = ( await Ok( "InventoryPurchaseInvoice/Save", new { inventoryPurchaseInvoice = new { vendorDLRef = 1, currencyRef = 1, type = 1,
                inventoryPurchaseInvoiceItem = new[] { new { itemRef = 1, quantity = 1m, fee = 10m, price = 10m } } } } ) ).GetProperty( "inventoryPurchaseInvoiceID" ).GetInt32();
            var secondNumber = ( await Single( "InventoryPurchaseInvoice", "inventoryPurchaseInvoice", new { inventoryPurchaseInvoiceID = second, take = 10, skip = 0 } ) ).GetProperty( "number" ).GetInt32();
            // The invoice saved after the delete, of type 1, gets the same number the deleted
            // invoice had.
            Assert.Equal( number, secondNumber );
            Assert.Equal( second, ( await Ok( "InventoryPurchaseInvoice/Delete", new { purchaseInvoice = new { number = secondNumber } } ) ).GetProperty( "inventoryPurchaseInvoiceID" ).GetInt32() );
            // After deleting by number, Get for that invoice no longer answers OK.
            Assert.NotEqual( HttpStatusCode.OK, ( await api.PostAsync( "api/v1/InventoryPurchaseInvoice/Get", new { inventoryPurchaseInvoiceID = second, take = 10, skip = 0 } ) ).Status );
        }

        /// <summary>
        /// The cases are: a delivery line without quantity, a delivery without receiverDLRef, a
        /// Delete with no key, a receipt without stockRef and with no lines, a receipt line without
        /// itemRef, an invoice line without fee, and an invoice without currencyRef. Attribute
        /// arguments must be constants, so each body is a raw JSON string that JsonNode.Parse turns
        /// into a body.
        /// </summary>
        [Theory]
        [InlineData( "InventoryDelivery/Save", """{"inventoryDelivery":{"stockRef":1,"receiverDLRef":1,"type":1,"inventoryDeliveryItem":[{"itemRef":1}]}}""" )]
        [InlineData( "InventoryDelivery/Save", """{"inventoryDelivery":{"stockRef":1,"type":1,"inventoryDeliveryItem":[{"itemRef":1,"quantity":1}]}}""" )]
        [InlineData( "InventoryDelivery/Delete", """{"inventoryDelivery":{}}""" )]
        [InlineData( "InventoryReceipt/Save", """{"receipt":{"type":1,"purchaseType":1,"inventoryReceiptItem":[]}}""" )]
        [InlineData( "InventoryReceipt/Save", """{"receipt":{"type":1,"purchaseType":1,"stockRef":1,"inventoryReceiptItem":[{"quantity":1}]}}""" )]
        [InlineData( "InventoryPurchaseInvoice/Save", """{"inventoryPurchaseInvoice":{"vendorDLRef":1,"currencyRef":1,"type":1,"inventoryPurchaseInvoiceItem":[{"itemRef":1,"quantity":1,"price":1}]}}""" )]
        [InlineData( "InventoryPurchaseInvoice/Save", """{"inventoryPurchaseInvoice":{"vendorDLRef":1,"type":1,"inventoryPurchaseInvoiceItem":[{"itemRef":1,"quantity":1,"fee":1,"price":1}]}}""" )]
        public async Task Documents_missing_a_required_value_are_refused( string route, string body ) =>
            Assert.Equal( HttpStatusCode.BadRequest, ( await api.PostAsync( "api/v1/" + route, JsonNode.Parse( body ) ) ).Status );
    }
}
