/*
 * Calls the Account Get endpoint through the shared ApiFactory's signed-in client. It checks
 * filtering, sorting and paging, the refusal of bad Take and Skip values, the reply when nothing
 * matches, and the refusal of a request with no token. One ApiFactory, and so one database folder,
 * serves every test in the class.
 */
using System.Net;

namespace Torleza.Tests.ACC
{
    public class AccountTests( ApiFactory api ) : IClassFixture<ApiFactory>
    {
        [Fact]
        public async Task Get_filters_sorts_and_pages_the_accounts()
        {
            // Of the type 1 accounts sorted by code ascending, take 1 with skip 1 keeps only the
            // second, which the seeded data makes code 1102.
            var (status, body) = await api.PostAsync( "api/v1/Account/Get", new { type = 1, sortBy = "Code", sortDesc = false, take = 1, skip = 1 } );

            Assert.Equal( HttpStatusCode.OK, status );
            var account = Assert.Single( body.GetProperty( "data" ).GetProperty( "account" ).EnumerateArray() );
            Assert.Equal( "1102", account.GetProperty( "code" ).GetString() );
        }

        [Theory]
        [InlineData( 0, 0, "مقدار Take باید بزرگتر از صفر باشد" )]
        [InlineData( 10, -1, "مقدار Skip نمی‌تواند منفی باشد" )]
        public async Task Get_refuses_bad_paging( int take, int skip, string message )
        {
            // Take 0 is refused with the Take message; with a valid take of 10, skip -1 is refused
            // with the Skip message.
            var (status, body) = await api.PostAsync( "api/v1/Account/Get", new { take, skip } );

            Assert.Equal( HttpStatusCode.BadRequest, status );
            Assert.Equal( message, body.GetProperty( "message" ).GetString() );
        }

        [Fact]
        public async Task Get_answers_no_match_as_accounts_not_found()
        {
            // A filter that matches nothing is answered 400 with a message, not 200 with an empty
            // list.
            var (status, body) = await api.PostAsync( "api/v1/Account/Get", new { code = "no-such-code", take = 10 } );

            Assert.Equal( HttpStatusCode.BadRequest, status );
            Assert.Equal( "حسابی یافت نشد", body.GetProperty( "message" ).GetString() );
        }

        [Fact]
        public async Task A_request_without_a_token_is_refused()
        {
            // A client fresh from CreateClient has no Authorization header, so the JWT middleware
            // answers 401 before the controller runs.
            var (status, _) = await api.PostAsync( "api/v1/Account/Get", new { take = 10 }, api.CreateClient() );

            Assert.Equal( HttpStatusCode.Unauthorized, status );
        }
    }
}
