/*
 * Input for saving a party phone: an optional id, the owning PartyRef, the phone text, a Type, and
 * an int IsMain, all nullable.
 */
namespace Torleza.Modules.GNR.DataModels.PartyPhone
{
    public class DataModelsCreatePartyPhone
    {
        public int? PartyPhoneId { get; set; }
        public int? PartyRef { get; set; }
        public string? Phone { get; set; }
        public int? Type { get; set; }
        public int? IsMain { get; set; }
    }
}
