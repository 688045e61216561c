/*
 * Tests the PartyPhone endpoints together with Party/Save, which creates a party along with its
 * first phone. Post asserts OK and reads data.number: the id of what was saved, or for Delete the
 * value 1. Phones returns id and phone pairs from Get. The tests show that a phone belongs to a
 * party through partyRef, that one number can belong to two parties, and which phone values get
 * through.
 */
using System.Net;

namespace Torleza.Tests.GNR
{
    public class PartyPhoneTests( ApiFactory api ) : IClassFixture<ApiFactory>
    {
        private async Task<int> Post( string route, object body )
        {
            var (status, answer) = await api.PostAsync( route, body );
            Assert.Equal( HttpStatusCode.OK, status );
            return answer.GetProperty( "data" ).GetProperty( "number" ).GetInt32();
        }

        private async Task<List<(int Id, string? Phone)>> Phones( object request )
        {
            var (status, body) = await api.PostAsync( "api/v1/PartyPhone/Get", request );
            Assert.Equal( HttpStatusCode.OK, status );
            return body.GetProperty( "data" ).GetProperty( "phones" ).EnumerateArray()
                .Select( p => (p.GetProperty( "partyPhoneId" ).GetInt32(), p.GetProperty( "phone" ).GetString()) ).ToList();
        }

        [Fact]
        public async Task A_phone_is_added_changed_listed_by_party_and_deleted()
        {
            var party = await Post( "api/v1/Party/Save", new { party = new { type = 1, name = "تلفن", lastName = "دار", phone = "09131110001" } } );
            var other = await Post( "api/v1/Party/Save", new { party = new { type = 1, name = "دیگری", lastName = "دار", phone = "09131110009" } } );

            // Adds a second phone to the first party. Saving again with that partyPhoneId changes
            // it in place and returns the same id.
            var id = await Post( "api/v1/PartyPhone/Save", new { partyPhone = new { partyRef = party, phone = "09351110001", type = 1, isMain = 0 } } );
            Assert.Equal( id, await Post( "api/v1/PartyPhone/Save", new { partyPhone = new { partyPhoneId = id, partyRef = party, phone = "09131110009", type = 1, isMain = 0 } } ) );

            // Sorted ascending by PartyPhoneId, the phone from Party/Save comes first and the
            // edited one second. The edited value equals the other party's phone.
            Assert.Equal( new[] { "09131110001", "09131110009" }, ( await Phones( new { partyRef = party, sortBy = "PartyPhoneId", sortDesc = false } ) ).Select( p => p.Phone ) );

            // This Delete sends both the id and the phone and answers 1.
            Assert.Equal( 1, await Post( "api/v1/PartyPhone/Delete", new { partyPhone = new { partyPhoneId = id, phone = "09131110009" } } ) );
            Assert.Equal( new[] { "09131110001" }, ( await Phones( new { partyRef = party } ) ).Select( p => p.Phone ) );
            // Only this party's row was deleted; the other party's identical number is still
            // listed.
            Assert.Equal( new[] { "09131110009" }, ( await Phones( new { partyRef = other } ) ).Select( p => p.Phone ) );
        }

        [Fact]
        public async Task A_phone_that_is_not_11_digits_is_refused()
        {
            // A party saved without a phone has no phone rows, and Get for it answers 400 rather
            // than an empty list.
            var party = await Post( "api/v1/Party/Save", new { party = new { type = 2, name = "تلفن کوتاه" } } );
            var (status, _) = await api.PostAsync( "api/v1/PartyPhone/Get", new { partyRef = party } );
            Assert.Equal( HttpStatusCode.BadRequest, status );
            (status, _) = await api.PostAsync( "api/v1/PartyPhone/Save", new { partyPhone = new { phone = "", type = 1, isMain = 0 } } );
            // An empty phone with no partyRef is refused with 400.
            Assert.Equal( HttpStatusCode.BadRequest, status );

            (status, _) = await api.PostAsync( "api/v1/PartyPhone/Save", new { partyPhone = new { partyRef = party, phone = "0935111000", type = 1, isMain = 0 } } );
            // A 10-digit number gets past the controller but fails further down with 500; the
            // 11-digit number that follows is accepted.
            Assert.Equal( HttpStatusCode.InternalServerError, status );
            (status, _) = await api.PostAsync( "api/v1/PartyPhone/Save", new { partyPhone = new { partyRef = party, phone = "09351110000", type = 1, isMain = 0 } } );
            Assert.Equal( HttpStatusCode.OK, status );
        }

        [Fact]
        public async Task Delete_needs_an_id_or_a_phone()
        {
            // partyPhoneId 0 with no phone counts as no key.
            var (status, _) = await api.PostAsync( "api/v1/PartyPhone/Delete", new { partyPhone = new { partyPhoneId = 0 } } );

            Assert.Equal( HttpStatusCode.BadRequest, status );
        }
    }
}
