/*
 * Calls GNR services directly from a DI scope of the test host rather than over HTTP. It checks
 * currency, grouping and location lookups against the seeded rows, and the create, list and delete
 * cycle of a party address. Scoped services have to be resolved from a created scope, and `using`
 * disposes it when each test ends.
 */
using Torleza.Modules.GNR.DataModels.PartyAddress;
using Torleza.Modules.GNR.DTOs.Currency;
using Torleza.Modules.GNR.DTOs.Grouping;
using Torleza.Modules.GNR.DTOs.Location;
using Torleza.Modules.GNR.DTOs.PartyAddress;
using Torleza.Modules.GNR.Services.Currency;
using Torleza.Modules.GNR.Services.Grouping;
using Torleza.Modules.GNR.Services.Location;
using Torleza.Modules.GNR.Services.PartyAddress;

namespace Torleza.Tests.GNR
{
    public class ServiceTests( ApiFactory api ) : IClassFixture<ApiFactory>
    {
        [Fact]
        public async Task Currency_grouping_and_location_are_looked_up_by_id_and_by_title()
        {
            using var scope = api.Services.CreateScope();
            var services = scope.ServiceProvider;

            var currencies = services.GetRequiredService<ICurrencyService>();
            // Currency 1 and a title search each find exactly one row.
            Assert.Equal( "ريال", Assert.Single( await currencies.GetCurrencyAsync( new GetCurrencyRequest { CurrencyId = 1 } ) ).Title );
            Assert.Equal( 2, Assert.Single( await currencies.GetCurrencyAsync( new GetCurrencyRequest { Search = "دلار" } ) ).CurrencyId );

            // With SortDesc false, groupings come back by ascending id, and the seeded data holds
            // exactly 1 and 2.
            var groupings = await services.GetRequiredService<IGroupingService>().GetGroupingAsync( new GetGroupingRequest { SortDesc = false } );
            Assert.Equal( new[] { 1, 2 }, groupings.Select( g => g.GroupingId ) );

            var city = Assert.Single( await services.GetRequiredService<ILocationService>().GetLocationAsync( new GetLocationRequest { Search = "کاشان" } ) );
            // The location found by title has LocationId 4 and Parent 3.
            Assert.Equal( (4, 3), (city.LocationId, city.Parent) );
            // An unknown id gives an empty list rather than an exception.
            Assert.Empty( await currencies.GetCurrencyAsync( new GetCurrencyRequest { CurrencyId = 999 } ) );
        }

        [Fact]
        public async Task A_party_address_is_created_listed_by_party_and_deleted()
        {
            using var scope = api.Services.CreateScope();
            var addresses = scope.ServiceProvider.GetRequiredService<IPartyAddressService>();
            // The party is made over HTTP because the address needs an existing PartyRef. The HTTP
            // host and the scoped service share one database folder.
            var (_, body) = await api.PostAsync( "api/v1/Party/Save", new { party = new { type = 2, name = "نشانی دار" } } );
            var party = body.GetProperty( "data" ).GetProperty( "number" ).GetInt32();

            var id = await addresses.CreatePartyAddressAsync( new DataModelsCreatePartyAddress { PartyRef = party, Address = "خیابان کارگر شمالی", LocationRef = 2, ZipCode = "1411" } );

            var address = Assert.Single( await addresses.GetPartyAddressAsync( new GetPartyAddressRequest { PartyRef = party } ) );
            // The address comes back in Arabic letter forms, and IsMain reads 0 because it was
            // never set.
            Assert.Equal( (id, "خيابان كارگر شمالي", 2, "1411", 0), (address.PartyAddressId, address.Address, address.LocationRef, address.ZipCode, address.IsMain) );
            // Delete returns 1 for the single address removed, and the following Get by its id is
            // empty.
            Assert.Equal( 1, await addresses.DeletePartyAddressAsync( new DataModelsDeletePartyAddress { PartyAddressId = id } ) );
            Assert.Empty( await addresses.GetPartyAddressAsync( new GetPartyAddressRequest { PartyAddressId = id } ) );
            // An address with no PartyRef makes the create throw.
            await Assert.ThrowsAnyAsync<Exception>( () => addresses.CreatePartyAddressAsync( new DataModelsCreatePartyAddress { Address = "بی طرف حساب" } ) );
        }
    }
}
