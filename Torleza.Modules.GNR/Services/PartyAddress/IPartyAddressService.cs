/*
 * Declares the party address service's query, create and delete operations, whose parameter and
 * return types match IPartyAddressRepository method for method, so each call lines up one to one.
 */
using Torleza.Modules.GNR.DataModels.PartyAddress;
using Torleza.Modules.GNR.DTOs.PartyAddress;

namespace Torleza.Modules.GNR.Services.PartyAddress
{
    public interface IPartyAddressService
    {
        Task<List<DataModelsGetPartyAddress>> GetPartyAddressAsync(GetPartyAddressRequest partyAddress);
        Task<int> CreatePartyAddressAsync(DataModelsCreatePartyAddress partyAddress);
        Task<int> DeletePartyAddressAsync(DataModelsDeletePartyAddress partyAddress);

    }
}
