/*
 * Declares data access for parties: an asynchronous query that takes a request DTO and returns a
 * list, plus create and delete calls that take data models and return an int.
 */
using Torleza.Modules.GNR.DataModels.Party;
using Torleza.Modules.GNR.DTOs.Party;

namespace Torleza.Modules.GNR.Repositories.Party
{
    public interface IPartyRepository
    {
        Task<List<DataModelsGetParty>> GetPartyAsync(GetPartyRequest party);
        Task<int> CreatePartyAsync(DataModelsCreateParty party);
        Task<int> DeletePartyAsync(DataModelsDeleteParty party);

    }
}
