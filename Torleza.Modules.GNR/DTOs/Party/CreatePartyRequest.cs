/*
 * Request body that nests a single DataModelsCreateParty under the Party property.
 */
using Torleza.Modules.GNR.DataModels.Party;

namespace Torleza.Modules.GNR.DTOs.Party
{
    public class CreatePartyRequest
    {
        public DataModelsCreateParty Party { get; set; }
    }
}
