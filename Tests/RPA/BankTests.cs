/*
 * Checks paging, sorting and title search on the bank list, plus the refusals for bad paging or no
 * match, reading only the bank ids from each page.
 */
using System.Net;

namespace Torleza.Tests.RPA
{
    public class BankTests( ApiFactory api ) : IClassFixture<ApiFactory>
    {
        private async Task<List<int>> Ids( object request )
        {
            var (status, body) = await api.PostAsync( "api/v1/Bank/Get", request );
            Assert.Equal( HttpStatusCode.OK, status );
            return body.GetProperty( "data" ).GetProperty( "banks" ).EnumerateArray().Select( b => b.GetProperty( "bankId" ).GetInt32() ).ToList();
        }

        [Fact]
        public async Task Get_pages_the_banks_and_searches_by_title()
        {
            // Sorted by id ascending, skip 1 and take 2 give ids 2 and 3; descending with no
            // sortBy gives 4 then 3, so id 4 comes first under the default sort.
            Assert.Equal( new[] { 2, 3 }, await Ids( new { sortBy = "BankId", sortDesc = false, take = 2, skip = 1 } ) );
            Assert.Equal( new[] { 4, 3 }, await Ids( new { sortDesc = true, take = 2, skip = 0 } ) );
            Assert.Equal( new[] { 2 }, await Ids( new { title = "ملت", take = 10, skip = 0 } ) );
        }

        [Theory]
        [InlineData( 0, 0, "مقدار Take باید بزرگتر از صفر باشد" )]
        [InlineData( 10, -1, "مقدار Skip نمی‌تواند منفی باشد" )]
        public async Task Get_refuses_bad_paging( int take, int skip, string message )
        {
            var (status, body) = await api.PostAsync( "api/v1/Bank/Get", new { take, skip } );

            Assert.Equal( HttpStatusCode.BadRequest, status );
            Assert.Equal( message, body.GetProperty( "message" ).GetString() );
        }

        [Fact]
        public async Task Get_answers_no_match_as_not_found()
        {
            // A search that matches nothing is answered with 400, not an empty banks array.
            var (status, body) = await api.PostAsync( "api/v1/Bank/Get", new { title = "no-such-bank", take = 10, skip = 0 } );

            Assert.Equal( HttpStatusCode.BadRequest, status );
            Assert.Equal( "بانکی یافت نشد", body.GetProperty( "message" ).GetString() );
        }
    }
}
