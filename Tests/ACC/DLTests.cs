/*
 * Drives the DL endpoints over HTTP. Save returns the new id under data.res, Get lists records
 * under data.dl, and Delete takes either a dlId or a code. The Save helper asserts OK itself, so a
 * failed save stops the test there. Codes turns any non-OK Get into an empty list, so "nothing
 * found" and "refused" both read as empty. All tests in the class share one database, so each test
 * uses its own codes.
 */
using System.Net;

namespace Torleza.Tests.ACC
{
    public class DLTests( ApiFactory api ) : IClassFixture<ApiFactory>
    {
        private async Task<int> Save( string code, string title )
        {
            var (status, body) = await api.PostAsync( "api/v1/DL/Save", new { code, title, title_En = "Cake", type = 1, isActive = true } );
            Assert.Equal( HttpStatusCode.OK, status );
            return body.GetProperty( "data" ).GetProperty( "res" ).GetInt32();
        }

        private async Task<List<string?>> Codes( object request )
        {
            var (status, body) = await api.PostAsync( "api/v1/DL/Get", request );
            return status == HttpStatusCode.OK
                ? body.GetProperty( "data" ).GetProperty( "dl" ).EnumerateArray().Select( d => d.GetProperty( "code" ).GetString() ).ToList()
                : new();
        }

        [Fact]
        public async Task A_saved_detail_account_is_listed_and_deleted_by_id_and_by_code()
        {
            var id = await Save( "7001", "کیک یکم" );
            await Save( "7002", "کاکائو" );

            // The code filter finds only 7001, a fragment of the first title finds only the first
            // record, and a search fragment finds only the second.
            Assert.Equal( new[] { "7001" }, await Codes( new { code = "7001", take = 10 } ) );
            Assert.Equal( new[] { "7001" }, await Codes( new { title = "کیک", take = 10 } ) );
            Assert.Equal( new[] { "7002" }, await Codes( new { search = "کاکا", take = 10 } ) );

            // Delete by id returns the deleted id under data.res.
            var (status, body) = await api.PostAsync( "api/v1/DL/Delete", new { dlId = id } );
            Assert.Equal( HttpStatusCode.OK, status );
            Assert.Equal( id, body.GetProperty( "data" ).GetProperty( "res" ).GetInt32() );
            (status, _) = await api.PostAsync( "api/v1/DL/Delete", new { code = "7002" } );
            Assert.Equal( HttpStatusCode.OK, status );
            // A search on the shared prefix 700 would match both codes, so an empty result shows
            // both deletes took effect.
            Assert.Empty( await Codes( new { search = "700", take = 10 } ) );
        }

        [Fact]
        public async Task Save_refuses_a_missing_title()
        {
            // The title is left out. Program turns off MVC's implicit required checks, so this 400
            // and its message come from the controller.
            var (status, body) = await api.PostAsync( "api/v1/DL/Save", new { code = "7101", title_En = "x", type = 1, isActive = true } );

            Assert.Equal( HttpStatusCode.BadRequest, status );
            Assert.Equal( "عنوان تفصیلی الزامی است.", body.GetProperty( "message" ).GetString() );
        }

        [Fact]
        public async Task Delete_needs_a_key_and_answers_an_unknown_code_as_not_found()
        {
            // An empty body has neither dlId nor code, and that is refused before any lookup.
            var (status, body) = await api.PostAsync( "api/v1/DL/Delete", new { } );
            Assert.Equal( HttpStatusCode.BadRequest, status );
            Assert.Equal( "شناسه تفصیلی یا کد تفصیلی را وارد کنید", body.GetProperty( "message" ).GetString() );

            (status, body) = await api.PostAsync( "api/v1/DL/Delete", new { code = "no-such-code" } );
            Assert.Equal( HttpStatusCode.BadRequest, status );
            Assert.Equal( "تفصیلی مورد نظر یافت نشد.", body.GetProperty( "message" ).GetString() );
        }

        [Fact]
        public async Task Get_refuses_take_zero()
        {
            // Take 0 is refused here as it is for accounts.
            var (status, _) = await api.PostAsync( "api/v1/DL/Get", new { take = 0 } );

            Assert.Equal( HttpStatusCode.BadRequest, status );
        }
    }
}
