/*
 * Passes party address reads, creations and deletions to an injected repository. Unlike party
 * creation, no defaults or cleanup are applied here, so each model reaches the repository exactly
 * as the caller built it.
 */
using Torleza.Modules.GNR.DataModels.PartyAddress;
using Torleza.Modules.GNR.DTOs.PartyAddress;
using Torleza.Modules.GNR.Repositories.PartyAddress;

namespace Torleza.Modules.GNR.Services.PartyAddress
{
    public class PartyAddressService : IPartyAddressService
    {
        private readonly IPartyAddressRepository _PartyAddressRepository;

        public PartyAddressService(IPartyAddressRepository PartyAddressRepository)
        {
            _PartyAddressRepository = PartyAddressRepository;
        }

        public async Task<List<DataModelsGetPartyAddress>> GetPartyAddressAsync(GetPartyAddressRequest partyAddress)
        {
            return await _PartyAddressRepository.GetPartyAddressAsync(partyAddress);
        }

        public async Task<int> CreatePartyAddressAsync(DataModelsCreatePartyAddress partyAddress)
        {
            // The integer comes straight from the repository; nothing here checks it or the input.
            return await _PartyAddressRepository.CreatePartyAddressAsync(partyAddress);
        }

        public async Task<int> DeletePartyAddressAsync(DataModelsDeletePartyAddress partyAddress)
        {
            // Deletion is delegated as is, with no existence check before the repository call.
            return await _PartyAddressRepository.DeletePartyAddressAsync(partyAddress);
        }
    }
}
