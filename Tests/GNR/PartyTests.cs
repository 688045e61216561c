/*
 * Tests the Party endpoints over HTTP, plus direct use of IPartyAddressService and of the host's
 * database connection. Save posts a party and returns data.number, which is the party id; Get
 * returns the data.party list. A query value of partyphone or partyphoneaddress is sent whenever
 * phone or address fields are read. The expectations show saved Persian letters coming back in
 * Arabic forms and a title built from name and last name.
 */
using System.Net;
using Dapper;
using Torleza.Modules.GNR.DTOs.PartyAddress;
using Torleza.Modules.GNR.Services.PartyAddress;
using Torleza.Modules.Shared;

namespace Torleza.Tests.GNR
{
    public class PartyTests( ApiFactory api ) : IClassFixture<ApiFactory>
    {
        private async Task<int> Save( object party )
        {
            var (status, body) = await api.PostAsync( "api/v1/Party/Save", new { party } );
            Assert.Equal( HttpStatusCode.OK, status );
            return body.GetProperty( "data" ).GetProperty( "number" ).GetInt32();
        }

        private async Task<List<JsonElement>> Get( object request )
        {
            var (status, body) = await api.PostAsync( "api/v1/Party/Get", request );
            Assert.Equal( HttpStatusCode.OK, status );
            return body.GetProperty( "data" ).GetProperty( "party" ).EnumerateArray().ToList();
        }

        /// <summary>
        /// GetString returns null for a JSON null, which several of the tuples below compare
        /// against.
        /// </summary>
        private static string? Text( JsonElement e, string name ) => e.GetProperty( name ).GetString();

        [Fact]
        public async Task A_person_is_saved_with_phone_and_address_and_read_back_with_city_and_province()
        {
            // locationRef 2 is read back with the city and province titles asserted below.
            var id = await Save( new { type = 1, name = "علی", lastName = "کاظمی", phone = "09121110001", address = "خیابان ولیعصر پلاک ۱۲", locationRef = 2, zipCode = "1234567890" } );

            var party = Assert.Single( await Get( new { partyId = id, query = "partyphoneaddress" } ) );
            // The expected text differs from what was sent in letter form: ی and ک come back as ي
            // and ك. Digits such as ۱۲ in the address are unchanged.
            Assert.Equal( ("علي", "كاظمي", 1), (Text( party, "name" ), Text( party, "lastName" ), party.GetProperty( "type" ).GetInt32()) );
            // The title is the name and last name joined by one space.
            Assert.Equal( "علي كاظمي", Text( party, "title" ) );
            Assert.Equal( "09121110001", Text( party, "phone" ) );
            Assert.Equal( ("خيابان وليعصر پلاك ۱۲", "1234567890", "تهران", "تهران"), (Text( party, "address" ), Text( party, "zipCode" ), Text( party, "cityTitle" ), Text( party, "provinceTitle" )) );
        }

        [Fact]
        public async Task A_party_without_last_name_is_saved_as_type_2_with_a_new_code()
        {
            var first = await Save( new { type = 2, name = "شرکت یکم" } );
            var id = await Save( new { type = 2, name = "شرکت دوم", lastName = "" } );

            var party = Assert.Single( await Get( new { partyId = id, query = "partyphone" } ) );
            // An empty lastName comes back null, as does the phone, which was never sent.
            Assert.Equal( (2, "شركت دوم", null, null), (party.GetProperty( "type" ).GetInt32(), Text( party, "name" ), Text( party, "lastName" ), Text( party, "phone" )) );
            // Codes are numeric strings given in save order; if the first party got 1007, the next
            // gets 1008.
            var firstCode = int.Parse( Text( Assert.Single( await Get( new { partyId = first } ) ), "code" )! );
            Assert.Equal( firstCode + 1, int.Parse( Text( party, "code" )! ) );

            // A database at version 5.10.0.0 is older than 6, so the party is stored without the newer columns.
            using var scope = api.Services.CreateScope();
            // The connection comes from the same factory the API uses, so the version row written
            // here is seen by the next request.
            using var connection = scope.ServiceProvider.GetRequiredService<IDbConnectionFactory>().CreateConnection();
            // Adds version row 2 for exactly one save and then deletes it, so later saves in the
            // class see the usual version.
            connection.Execute( "INSERT INTO FMK.[Version] ( VersionID, Major, Minor, Build, Revision ) VALUES ( 2, 5, 10, 0, 0 )" );
            var older = await Save( new { type = 2, name = "شرکت قدیمی" } );
            connection.Execute( "DELETE FROM FMK.[Version] WHERE VersionID = 2" );
            Assert.Equal( (3, JsonValueKind.Null), (party.GetProperty( "quantityCreditCheckingType" ).GetInt32(), Assert.Single( await Get( new { partyId = older } ) ).GetProperty( "quantityCreditCheckingType" ).ValueKind) );
        }

        [Fact]
        public async Task An_edit_changes_name_phone_and_address_and_keeps_the_type()
        {
            var id = await Save( new { type = 1, name = "رضا", lastName = "احمدی", phone = "09121110002", address = "میدان انقلاب کوچه ۳", locationRef = 2 } );

            // Saving with partyId updates that party and returns the same id. Last name, phone,
            // address, location and zip code are all replaced.
            Assert.Equal( id, await Save( new { partyId = id, type = 1, name = "رضا", lastName = "کریمی", phone = "09121110003", address = "میدان امام شماره ۵", locationRef = 4, zipCode = "8731" } ) );

            var party = Assert.Single( await Get( new { partyId = id, query = "partyphoneaddress" } ) );
            Assert.Equal( ("كريمي", "رضا كريمي", 1), (Text( party, "lastName" ), Text( party, "title" ), party.GetProperty( "type" ).GetInt32()) );
            Assert.Equal( ("09121110003", "ميدان امام شماره ۵", "8731"), (Text( party, "phone" ), Text( party, "address" ), Text( party, "zipCode" )) );
            // locationRef 4 reads back as a different city and province from locationRef 2.
            Assert.Equal( ("كاشان", "اصفهان"), (Text( party, "cityTitle" ), Text( party, "provinceTitle" )) );
            using var scope = api.Services.CreateScope();
            // The service is called directly to check Adress_En, which holds the same text as the
            // address.
            var address = await scope.ServiceProvider.GetRequiredService<IPartyAddressService>().GetPartyAddressAsync( new GetPartyAddressRequest { PartyRef = id } );
            Assert.Equal( "ميدان امام شماره ۵", Assert.Single( address ).Adress_En );
        }

        [Fact]
        public async Task Get_finds_a_party_by_name_written_with_persian_letters_and_by_search_without_query()
        {
            var id = await Save( new { type = 1, name = "کیوان", lastName = "یکتا", phone = "09121110004" } );
            List<int> Ids( List<JsonElement> parties ) => parties.Select( p => p.GetProperty( "partyId" ).GetInt32() ).ToList();

            // The name filters use Persian letter forms while stored text uses Arabic forms, yet
            // the party is found. Contains allows other parties to match as well.
            Assert.Contains( id, Ids( await Get( new { partyName = "کیوان", partyLastName = "یکتا" } ) ) );
            // Search matches either the phone number or the full name, with no query value; sortBy
            // Phone leaves a one-row result unchanged.
            Assert.Equal( new[] { id }, Ids( await Get( new { search = "09121110004" } ) ) );
            Assert.Equal( new[] { id }, Ids( await Get( new { search = "کیوان یکتا", sortBy = "Phone" } ) ) );
            // The partyPhone filter is sent together with query partyphone.
            Assert.Equal( new[] { id }, Ids( await Get( new { partyPhone = "09121110004", query = "partyphone" } ) ) );
        }

        [Fact]
        public async Task Delete_removes_a_party_by_id_and_by_number_with_its_phone_and_address()
        {
            var byId = await Save( new { type = 1, name = "حذف", lastName = "یکم", phone = "09121110005", address = "نشانی برای حذف" } );
            var byNumber = await Save( new { type = 2, name = "حذف دوم" } );
            var kept = await Save( new { type = 2, name = "ماندنی" } );
            // The second party's code is used as the number key for Delete.
            var number = int.Parse( Text( Assert.Single( await Get( new { partyId = byNumber } ) ), "code" )! );

            // Both forms of Delete answer with the deleted party's id under data.number.
            var (status, body) = await api.PostAsync( "api/v1/Party/Delete", new { partyId = byId } );
            Assert.Equal( (HttpStatusCode.OK, byId), (status, body.GetProperty( "data" ).GetProperty( "number" ).GetInt32()) );
            (status, body) = await api.PostAsync( "api/v1/Party/Delete", new { number } );
            Assert.Equal( (HttpStatusCode.OK, byNumber), (status, body.GetProperty( "data" ).GetProperty( "number" ).GetInt32()) );

            // take 1000 is enough to list every party this class creates.
            var left = Ids( await Get( new { take = 1000 } ) );
            Assert.Contains( kept, left );
            Assert.DoesNotContain( left, i => i == byId || i == byNumber );
            (status, _) = await api.PostAsync( "api/v1/Party/Delete", new { partyId = byId } );
            Assert.Equal( HttpStatusCode.BadRequest, status );

            // Local functions may be declared after the statements that call them.
            static List<int> Ids( List<JsonElement> parties ) => parties.Select( p => p.GetProperty( "partyId" ).GetInt32() ).ToList();
        }

        [Fact]
        public async Task Save_and_delete_refuse_requests_without_keys_and_an_unknown_party()
        {
            var (status, body) = await api.PostAsync( "api/v1/Party/Save", new { party = new { phone = "09121110006" } } );
            // A party with neither type nor name gets HTTP 400 while the body's own code field is
            // 500.
            Assert.Equal( (HttpStatusCode.BadRequest, 500), (status, body.GetProperty( "code" ).GetInt32()) );

            (status, _) = await api.PostAsync( "api/v1/Party/Save", new { party = new { partyId = 99999, type = 1, name = "ناشناس" } } );
            // A partyId that matches no party is refused with 400 instead of creating a new party.
            Assert.Equal( HttpStatusCode.BadRequest, status );

            (status, _) = await api.PostAsync( "api/v1/Party/Delete", new { partyId = 0 } );
            // partyId 0 counts as no key for Delete.
            Assert.Equal( HttpStatusCode.BadRequest, status );
        }
    }
}
