/*
 * Forwards party phone reads, creations and deletions to an injected repository. No phone-length
 * or placeholder cleanup happens here, unlike party creation, so input passes through exactly as
 * received.
 */
using Torleza.Modules.GNR.DataModels.PartyPhone;
using Torleza.Modules.GNR.DTOs.PartyPhone;
using Torleza.Modules.GNR.Repositories.PartyPhone;

namespace Torleza.Modules.GNR.Services.PartyPhone
{
    public class PartyPhoneService : IPartyPhoneService
    {
        private readonly IPartyPhoneRepository _PartyPhoneRepository;

        public PartyPhoneService(IPartyPhoneRepository PartyPhoneRepository)
        {
            _PartyPhoneRepository = PartyPhoneRepository;
        }

        public async Task<List<DataModelsGetPartyPhone>> GetPartyPhoneAsync(GetPartyPhoneRequest partyPhone)
        {
            return await _PartyPhoneRepository.GetPartyPhoneAsync(partyPhone);
        }

        public async Task<int> CreatePartyPhoneAsync(DataModelsCreatePartyPhone partyPhone)
        {
            // The repository's integer result is returned unchanged; its meaning is set by the
            // repository.
            return await _PartyPhoneRepository.CreatePartyPhoneAsync(partyPhone);
        }

        public async Task<int> DeletePartyPhoneAsync(DataModelsDeletePartyPhone partyPhone)
        {
            // Exceptions from the repository surface to the caller through the await.
            return await _PartyPhoneRepository.DeletePartyPhoneAsync(partyPhone);
        }
    }
}
