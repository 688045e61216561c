/*
 * Request body that nests a single DataModelsDeletePartyPhone under the PartyPhone property.
 */
using Torleza.Modules.GNR.DataModels.PartyPhone;

namespace Torleza.Modules.GNR.DTOs.PartyPhone
{
    public class DeletePartyPhoneRequest
    {
        public DataModelsDeletePartyPhone PartyPhone { get; set; }
    }
}
