/*
 * Tests the bank-branch endpoints over HTTP. A branch is saved, found by code and by id, edited
 * and deleted, with each edit raising its version, and saves, edits, deletes and lists with bad
 * input are refused with 400.
 */
using System.Net;

namespace Torleza.Tests.RPA
{
    public class BankBranchTests( ApiFactory api ) : IClassFixture<ApiFactory>
    {
        private async Task<(HttpStatusCode Status, JsonElement Body)> Get( object request ) => await api.PostAsync( "api/v1/BankBranch/Get", request );

        [Fact]
        public async Task A_saved_branch_is_listed_edited_and_deleted()
        {
            // A save without bankBranchId creates the branch; its key comes back as savedId, which
            // Delete also uses in its answer.
            var (status, body) = await api.PostAsync( "api/v1/BankBranch/Save", new { bankBranch = new { bankRef = 2, code = "0101", title = "شعبه مرکزي" } } );
            Assert.Equal( HttpStatusCode.OK, status );
            var id = body.GetProperty( "data" ).GetProperty( "savedId" ).GetInt32();

            ( status, body ) = await Get( new { code = "0101", take = 10, skip = 0 } );
            Assert.Equal( HttpStatusCode.OK, status );
            var branch = Assert.Single( body.GetProperty( "data" ).GetProperty( "bankBranches" ).EnumerateArray() );
            Assert.Equal( id, branch.GetProperty( "bankBranchId" ).GetInt32() );
            Assert.Equal( 2, branch.GetProperty( "bankRef" ).GetInt32() );
            Assert.Equal( 1, branch.GetProperty( "version" ).GetInt32() );

            ( status, _ ) = await api.PostAsync( "api/v1/BankBranch/Save", new { bankBranch = new { bankBranchId = id, title = "شعبه بازار" } } );
            // The edit sent only a title, so the code must still be 0101 below and the version
            // must have moved from 1 to 2.
            Assert.Equal( HttpStatusCode.OK, status );
            ( _, body ) = await Get( new { bankBranchId = id, take = 10, skip = 0 } );
            branch = Assert.Single( body.GetProperty( "data" ).GetProperty( "bankBranches" ).EnumerateArray() );
            Assert.Equal( "شعبه بازار", branch.GetProperty( "title" ).GetString() );
            Assert.Equal( "0101", branch.GetProperty( "code" ).GetString() );
            Assert.Equal( 2, branch.GetProperty( "version" ).GetInt32() );

            ( status, body ) = await api.PostAsync( "api/v1/BankBranch/Delete", new { bankBranch = new { bankBranchId = id } } );
            Assert.Equal( HttpStatusCode.OK, status );
            Assert.Equal( id, body.GetProperty( "data" ).GetProperty( "savedId" ).GetInt32() );
            ( status, body ) = await Get( new { bankBranchId = id, take = 10, skip = 0 } );
            // A Get that matches nothing answers 400 with a not-found message instead of an empty
            // list.
            Assert.Equal( HttpStatusCode.BadRequest, status );
            Assert.Equal( "شعبه بانکی یافت نشد", body.GetProperty( "message" ).GetString() );
        }

        [Theory]
        [InlineData( null, "شعبه", "بانک را وارد کنید" )]
        [InlineData( 1, " ", "عنوان شعبه را وارد کنید" )]
        public async Task Save_of_a_new_branch_needs_a_bank_and_a_title( int? bankRef, string title, string message )
        {
            // A null bankRef is written into the JSON as null, and a whitespace-only title is
            // refused like an empty one.
            var (status, body) = await api.PostAsync( "api/v1/BankBranch/Save", new { bankBranch = new { bankRef, title } } );

            Assert.Equal( HttpStatusCode.BadRequest, status );
            Assert.Equal( message, body.GetProperty( "message" ).GetString() );
        }

        [Fact]
        public async Task Edits_and_deletes_of_an_unknown_branch_are_refused()
        {
            // A save carrying an unknown bankBranchId is taken as an edit and fails instead of
            // creating a new branch.
            var (status, body) = await api.PostAsync( "api/v1/BankBranch/Save", new { bankBranch = new { bankBranchId = 999, title = "x" } } );
            Assert.Equal( HttpStatusCode.BadRequest, status );
            Assert.Equal( "شعبه بانک ایجاد یا ویرایش نشد", body.GetProperty( "message" ).GetString() );

            ( status, body ) = await api.PostAsync( "api/v1/BankBranch/Delete", new { bankBranch = new { bankBranchId = 999 } } );
            Assert.Equal( HttpStatusCode.BadRequest, status );
            Assert.Equal( "شعبه بانک حذف نشد", body.GetProperty( "message" ).GetString() );
        }

        [Fact]
        public async Task Get_needs_take_and_skip()
        {
            var (status, body) = await Get( new { take = 10 } );

            Assert.Equal( HttpStatusCode.BadRequest, status );
            // The error body repeats the status as a numeric code field.
            Assert.Equal( 400, body.GetProperty( "code" ).GetInt32() );
        }
    }
}
