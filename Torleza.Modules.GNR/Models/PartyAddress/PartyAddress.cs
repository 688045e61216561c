/*
 * Property bag for one party address row; PartyAddressRepository passes an instance to
 * DynamicParameters for its INSERT, so property names must match the @ placeholders there.
 */
namespace Torleza.Modules.GNR.Models.PartyAddress
{
    public class PartyAddress
    {
        public int PartyAddressId { get; set; }
        public int PartyRef { get; set; }
        public int IsMain { get; set; }
        public int Type { get; set; }
        public string? Address { get; set; }
        public int? LocationRef { get; set; }
        public string? ZipCode { get; set; }
        public string? Adress_En { get; set; }
        public int Version { get; set; }
        public decimal? Latitude { get; set; }
        public decimal? Longitude { get; set; }
        public string? Title { get; set; }
        public Guid? Guid { get; set; }
        public string? BranchCode { get; set; }
    }
}
