/*
 * Filter and paging input for party address queries. PartyRef narrows the results to one party's
 * addresses, and PartyAddressId selects a single address.
 */
namespace Torleza.Modules.GNR.DTOs.PartyAddress
{
    public class GetPartyAddressRequest
    {
        public int? PartyAddressId { get; set; }
        public int? PartyRef { get; set; }
        public string? Search { get; set; }
        public string? SortBy { get; set; }
        /// <summary>
        /// Sorting is descending unless the caller sends false.
        /// </summary>
        public bool SortDesc { get; set; } = true;
        public long? Take { get; set; }
        public long? Skip { get; set; }
    }
}
