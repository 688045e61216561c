/*
 * Exercises the bank-account endpoints over HTTP. Account builds a complete save body, Find reads
 * one account back by id, and the tests walk a save, list, partial update and delete, then the
 * refusals for a blank account number and an unknown id.
 */
using System.Net;

namespace Torleza.Tests.RPA
{
    public class BankAccountTests( ApiFactory api ) : IClassFixture<ApiFactory>
    {
        private static object Account( string? accountNo, decimal rate = 0 ) => new
        {
            bankBranchRef = 1, accountNo, accountTypeRef = 1, dlRef = 1, currencyRef = 1, rate, firstAmount = 1000,
            firstDate = "2026-04-01", balance = 1000, showBankFeeSeparately = true, owner = "شرکت نمونه"
        };

        /// <summary>
        /// A non-200 answer, which is how a deleted or missing account shows up, becomes null; a
        /// 200 must carry exactly one row in result.
        /// </summary>
        private async Task<JsonElement?> Find( int id )
        {
            var (status, body) = await api.PostAsync( "api/v1/BankAccount/Get", new { bankAccountId = id, take = 10, skip = 0 } );
            return status == HttpStatusCode.OK ? Assert.Single( body.GetProperty( "data" ).GetProperty( "result" ).EnumerateArray() ) : null;
        }

        [Fact]
        public async Task A_saved_account_is_listed_updated_and_deleted()
        {
            var (status, body) = await api.PostAsync( "api/v1/BankAccount/Save", new { bankAccount = Account( "0101-55" ) } );
            Assert.Equal( HttpStatusCode.OK, status );
            var id = body.GetProperty( "data" ).GetProperty( "createdId" ).GetInt32();

            var account = ( await Find( id ) )!.Value;
            Assert.Equal( "0101-55", account.GetProperty( "accountNo" ).GetString() );
            // Account used its default rate of 0, yet the stored rate reads back as 1, so a zero
            // rate is replaced on save.
            Assert.Equal( 1, account.GetProperty( "rate" ).GetDecimal() );
            Assert.Equal( 0, account.GetProperty( "blockedAmount" ).GetDecimal() );
            Assert.Equal( 1, account.GetProperty( "creator" ).GetInt32() );
            Assert.Equal( 1, account.GetProperty( "version" ).GetInt32() );
            await api.PostAsync( "api/v1/BankAccount/Save", new { bankAccount = Account( "0101-77", 42000.5m ) } );
            ( status, body ) = await api.PostAsync( "api/v1/BankAccount/Get", new { take = 10, skip = 0 } );
            // The unfiltered list must hold exactly these two rates in this order, so no other
            // account may exist in the shared fixture when this runs; the second account is never
            // deleted.
            Assert.Equal( new[] { 1m, 42000.5m }, body.GetProperty( "data" ).GetProperty( "result" ).EnumerateArray().Select( a => a.GetProperty( "rate" ).GetDecimal() ) );

            ( status, _ ) = await api.PostAsync( "api/v1/BankAccount/Update", new { bankAccount = new { bankAccountId = id, accountNo = "0101-66", balance = 250 } } );
            Assert.Equal( HttpStatusCode.OK, status );
            // The update sent only accountNo and balance, and owner below still holds the value
            // from the save, so omitted fields are kept.
            account = ( await Find( id ) )!.Value;
            Assert.Equal( "0101-66", account.GetProperty( "accountNo" ).GetString() );
            Assert.Equal( 250, account.GetProperty( "balance" ).GetDecimal() );
            Assert.Equal( "شرکت نمونه", account.GetProperty( "owner" ).GetString() );

            ( status, _ ) = await api.PostAsync( "api/v1/BankAccount/Delete", new { bankAccount = new { bankAccountId = id } } );
            Assert.Equal( HttpStatusCode.OK, status );
            Assert.Null( await Find( id ) );
        }

        [Fact]
        public async Task Save_without_an_account_number_is_refused()
        {
            // A whitespace-only account number counts as missing.
            var (status, body) = await api.PostAsync( "api/v1/BankAccount/Save", new { bankAccount = Account( " " ) } );

            Assert.Equal( HttpStatusCode.BadRequest, status );
            Assert.Equal( "AccountNo را وارد کنید", body.GetProperty( "message" ).GetString() );
        }

        [Fact]
        public async Task Updates_and_deletes_of_an_unknown_account_are_refused()
        {
            // An unknown id such as 999 is refused with 400 for both update and delete, each with
            // its own message.
            var (status, body) = await api.PostAsync( "api/v1/BankAccount/Update", new { bankAccount = new { bankAccountId = 999, accountNo = "x" } } );
            Assert.Equal( HttpStatusCode.BadRequest, status );
            Assert.Equal( "حساب بانکی ویرایش نشد", body.GetProperty( "message" ).GetString() );

            ( status, body ) = await api.PostAsync( "api/v1/BankAccount/Delete", new { bankAccount = new { bankAccountId = 999 } } );
            Assert.Equal( HttpStatusCode.BadRequest, status );
            Assert.Equal( "حساب بانکی حذف نشد", body.GetProperty( "message" ).GetString() );
        }
    }
}
