/*
 * Declares the party phone service's query, create and delete operations, whose parameter and
 * return types match IPartyPhoneRepository method for method, so each call lines up one to one.
 */
using Torleza.Modules.GNR.DataModels.PartyPhone;
using Torleza.Modules.GNR.DTOs.PartyPhone;

namespace Torleza.Modules.GNR.Services.PartyPhone
{
    public interface IPartyPhoneService
    {
        Task<List<DataModelsGetPartyPhone>> GetPartyPhoneAsync(GetPartyPhoneRequest partyPhone);
        Task<int> CreatePartyPhoneAsync(DataModelsCreatePartyPhone partyPhone);
        Task<int> DeletePartyPhoneAsync(DataModelsDeletePartyPhone partyPhone);

    }
}
