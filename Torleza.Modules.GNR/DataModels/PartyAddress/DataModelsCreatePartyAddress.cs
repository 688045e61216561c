/*
 * Input for saving an address for the party given by PartyRef: type, address text, location, zip
 * code and title, all optional.
 */
namespace Torleza.Modules.GNR.DataModels.PartyAddress
{
    public class DataModelsCreatePartyAddress
    {
        public int? PartyRef { get; set; }
        public int? Type { get; set; }
        public string? Address { get; set; }
        public int? LocationRef { get; set; }
        public string? ZipCode { get; set; }
        public string? Title { get; set; }
    }
}
