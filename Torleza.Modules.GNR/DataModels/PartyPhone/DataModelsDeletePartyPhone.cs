/*
 * Input for deleting a party phone, which carries an optional PartyPhoneId and an optional Phone
 * text.
 */
namespace Torleza.Modules.GNR.DataModels.PartyPhone
{
    public class DataModelsDeletePartyPhone
    {
        public int? PartyPhoneId { get; set; }
        public string? Phone { get; set; }
    }
}
