/*
 * Declares the party service's query, create and delete operations, with the same parameter and
 * return types as the matching IPartyRepository methods.
 */
using System.Collections.Generic;
using Torleza.Modules.GNR.DataModels.Party;
using Torleza.Modules.GNR.DTOs.Party;

namespace Torleza.Modules.GNR.Services.Party
{
    public interface IPartyService
    {
        Task<List<DataModelsGetParty>> GetPartyAsync(GetPartyRequest party);
        Task<int> CreatePartyAsync(DataModelsCreateParty party);
        Task<int> DeletePartyAsync(DataModelsDeleteParty party);

    }
}
