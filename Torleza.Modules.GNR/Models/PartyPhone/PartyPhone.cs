/*
 * Property bag for one party phone row, with the same members as DataModelsGetPartyPhone.
 */
namespace Torleza.Modules.GNR.Models.PartyPhone
{
    public class PartyPhone
    {
        public int PartyPhoneId { get; set; }
        public int PartyRef { get; set; }
        public int IsMain { get; set; }
        public int Type { get; set; }
        public string? Phone { get; set; }
        public int Version { get; set; }
    }
}
