/*
 * Declares data access for party phones: an asynchronous query that takes a request DTO and
 * returns a list, plus create and delete calls that take data models and return an int.
 */
using Torleza.Modules.GNR.DataModels.PartyPhone;
using Torleza.Modules.GNR.DTOs.PartyPhone;

namespace Torleza.Modules.GNR.Repositories.PartyPhone
{
    public interface IPartyPhoneRepository
    {
        Task<List<DataModelsGetPartyPhone>> GetPartyPhoneAsync(GetPartyPhoneRequest partyPhone);
        Task<int> CreatePartyPhoneAsync(DataModelsCreatePartyPhone partyPhone);
        Task<int> DeletePartyPhoneAsync(DataModelsDeletePartyPhone partyPhone);

    }
}
