/*
 * Declares data access for party addresses: an asynchronous query that takes a request DTO and
 * returns a list, plus create and delete calls that take data models and return an int.
 */
using Torleza.Modules.GNR.DataModels.PartyAddress;
using Torleza.Modules.GNR.DTOs.PartyAddress;

namespace Torleza.Modules.GNR.Repositories.PartyAddress
{
    public interface IPartyAddressRepository
    {
        Task<List<DataModelsGetPartyAddress>> GetPartyAddressAsync(GetPartyAddressRequest partyAddress);
        Task<int> CreatePartyAddressAsync(DataModelsCreatePartyAddress partyAddress);
        Task<int> DeletePartyAddressAsync(DataModelsDeletePartyAddress partyAddress);

    }
}
