/*
 * Covers the Voucher endpoints: saving, reading back, updating and deleting one voucher,
 * consecutive numbering, and the controller's refusals. Line builds one voucher item with a debit
 * or a credit and an issuer entity name. Get asserts OK and exactly one voucher for an id. Update
 * and Delete address the voucher by the number read back after saving, so each step needs the one
 * before it.
 */
using System.Net;

namespace Torleza.Tests.ACC
{
    public class VoucherTests( ApiFactory api ) : IClassFixture<ApiFactory>
    {
        /// <summary>
        /// Debit and credit are nullable so a line can send null for the unused side, as the update
        /// does with credit.
        /// </summary>
        private static object Line( int sl, decimal? debit, decimal? credit, string issuerEntityName = "Sales" ) =>
            new { accountSLRef = sl, debit, credit, issuerEntityRef = 1, issuerEntityName, description = "فروش" };

        private async Task<JsonElement> Get( int voucherId )
        {
            var (status, body) = await api.PostAsync( "api/v1/Voucher/Get", new { voucherId, take = 10 } );
            Assert.Equal( HttpStatusCode.OK, status );
            return Assert.Single( body.GetProperty( "data" ).GetProperty( "vouchers" ).EnumerateArray() );
        }

        [Fact]
        public async Task A_voucher_is_saved_read_back_updated_and_deleted()
        {
            // A balanced two-line voucher: 1250.5 debited to SL 1 and 1250.5 credited to SL 3, the
            // second line with a different issuer name.
            var (status, body) = await api.PostAsync( "api/v1/Voucher/Save",
                new { voucher = new { description = "سند فروش", voucherItems = new[] { Line( 1, 1250.5m, 0 ), Line( 3, 0, 1250.5m, "ReceiptChequeBanking" ) } } } );
            Assert.Equal( HttpStatusCode.OK, status );
            var id = body.GetProperty( "data" ).GetProperty( "id" ).GetInt32();

            var voucher = await Get( id );
            // The number is given by the server on save; the test only checks that it is positive.
            Assert.True( voucher.GetProperty( "number" ).GetInt32() > 0 );
            // Lines come back in the order they were saved: SL 1, then SL 3.
            Assert.Equal( new[] { 1, 3 }, voucher.GetProperty( "voucherItems" ).EnumerateArray().Select( i => i.GetProperty( "accountSLRef" ).GetInt32() ) );
            // The short issuer name that was sent is stored in a longer type-name form, so only
            // the part up to the comma is compared.
            Assert.StartsWith( "SG.ReceiptAndPayment.ReceiptManagement.Common.dsReceiptChequeBanking,", voucher.GetProperty( "voucherItems" )[1].GetProperty( "issuerEntityName" ).GetString() );

            (status, _) = await api.PostAsync( "api/v1/Voucher/Update",
                new { voucher = new { voucherId = id, number = voucher.GetProperty( "number" ).GetInt32(), description = "اصلاح", voucherItems = new[] { Line( 2, 70, null ) } } } );
            Assert.Equal( HttpStatusCode.OK, status );
            voucher = await Get( id );
            Assert.Equal( "اصلاح", voucher.GetProperty( "description" ).GetString() );
            // The update replaced both lines with the single debit-70 line, so exactly one line
            // remains.
            var line = Assert.Single( voucher.GetProperty( "voucherItems" ).EnumerateArray() );
            Assert.Equal( 70m, line.GetProperty( "debit" ).GetDecimal() );

            (status, body) = await api.PostAsync( "api/v1/Voucher/Delete", new { number = voucher.GetProperty( "number" ).GetInt32() } );
            // Delete by number returns the voucher's id; after that, Get for that id no longer
            // answers OK.
            Assert.Equal( HttpStatusCode.OK, status );
            Assert.Equal( id, body.GetProperty( "data" ).GetProperty( "id" ).GetInt32() );
            (status, _) = await api.PostAsync( "api/v1/Voucher/Get", new { voucherId = id, take = 10 } );
            Assert.NotEqual( HttpStatusCode.OK, status );
        }

        [Fact]
        public async Task Save_takes_the_next_number()
        {
            var numbers = new List<int>();
            // Tests in one xUnit class run one at a time, so no other save here lands between
            // these two; if the first gets number 41, the second must get 42.
            for ( var i = 0; i < 2; i++ )
            {
                var (_, body) = await api.PostAsync( "api/v1/Voucher/Save", new { voucher = new { voucherItems = new[] { Line( 1, 1, null ) } } } );
                numbers.Add( ( await Get( body.GetProperty( "data" ).GetProperty( "id" ).GetInt32() ) ).GetProperty( "number" ).GetInt32() );
            }

            Assert.Equal( numbers[0] + 1, numbers[1] );
        }

        [Theory]
        [InlineData( "api/v1/Voucher/Save", false, "حداقل یک ردیف سند باید وارد شود" )]
        [InlineData( "api/v1/Voucher/Save", true, "حساب معین ردیف سند الزامی است" )]
        [InlineData( "api/v1/Voucher/Update", true, "شناسه سند برای ویرایش الزامی است" )]
        public async Task Save_and_update_refuse_what_the_controller_requires( string route, bool withLine, string message )
        {
            // SL 0 means no account. With no lines the line-count check fires; with a line, the
            // account check fires. Update with a line but no voucherId fails on the id check
            // first.
            var lines = withLine ? new[] { Line( 0, 1, null ) } : Array.Empty<object>();
            var (status, body) = await api.PostAsync( route, new { voucher = new { voucherItems = lines } } );

            Assert.Equal( HttpStatusCode.BadRequest, status );
            Assert.Equal( message, body.GetProperty( "message" ).GetString() );
        }
    }
}
