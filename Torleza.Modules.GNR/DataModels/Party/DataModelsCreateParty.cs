/*
 * Input for saving a party. Every field is nullable, so a body may leave any of them out,
 * including PartyId. Besides names and the economic, identification and registration codes, it
 * holds a single phone and a single address with zip code and LocationRef. It also carries a
 * ConfigTypeParty text and the blacklist, vendor, broker, employee and customer flags.
 */
namespace Torleza.Modules.GNR.DataModels.Party
{
    public class DataModelsCreateParty
    {
        public int? PartyId { get; set; }
        public int? Type { get; set; }
        public string? Name { get; set; }
        public string? LastName { get; set; }
        public string? EconomicCode { get; set; }
        public string? IdentificationCode { get; set; }
        public string? RegistrationCode { get; set; }
        public string? Phone { get; set; }
        public string? Address { get; set; }
        public string? ZipCode { get; set; }
        public int? LocationRef { get; set; }
        public int? Creator { get; set; }
        public string? ConfigTypeParty { get; set; }
        public bool? IsInBlacklist { get; set; }
        public bool? IsVendor { get; set; }
        public bool? IsBroker { get; set; }
        public bool? IsEmployee { get; set; }
        public bool? IsCustomer { get; set; }
    }
}
