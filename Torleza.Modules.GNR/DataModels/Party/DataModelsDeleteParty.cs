/*
 * Input for deleting a party, which carries an optional PartyId and an optional Number.
 */
namespace Torleza.Modules.GNR.DataModels.Party
{
    public class DataModelsDeleteParty
    {
        public int? PartyId { get; set; }
        public int? Number { get; set; }
    }
}
