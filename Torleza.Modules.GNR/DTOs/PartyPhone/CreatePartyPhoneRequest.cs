/*
 * Request body that nests a single DataModelsCreatePartyPhone under the PartyPhone property.
 */
using Torleza.Modules.GNR.DataModels.PartyPhone;

namespace Torleza.Modules.GNR.DTOs.PartyPhone
{
    public class CreatePartyPhoneRequest
    {
        public DataModelsCreatePartyPhone PartyPhone { get; set; }
    }
}
