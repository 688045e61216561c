/*
 * Input for deleting one party address by its optional PartyAddressId.
 */
namespace Torleza.Modules.GNR.DataModels.PartyAddress
{
    public class DataModelsDeletePartyAddress
    {
        public int? PartyAddressId { get; set; }
    }
}
