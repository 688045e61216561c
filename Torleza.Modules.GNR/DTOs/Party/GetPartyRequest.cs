/*
 * Filter and paging input for party queries. Besides an id and Type, it carries a general Query
 * and Search text and separate fields for last name, name, phone, code and identification. Sorting
 * and Take/Skip paging work as in the other Get requests.
 */
namespace Torleza.Modules.GNR.DTOs.Party
{
    public class GetPartyRequest
    {
        public int? PartyId { get; set; }
        public int? Type { get; set; }
        public string? Query { get; set; }
        public string? Search { get; set; }
        public string? PartyLastName { get; set; }
        public string? PartyName { get; set; }
        public string? PartyPhone { get; set; }
        public string? PartyCode { get; set; }
        public string? PartyIdentification { get; set; }
        public string? SortBy { get; set; }
        /// <summary>
        /// Sorting is descending unless the caller sends false.
        /// </summary>
        public bool SortDesc { get; set; } = true;
        public long? Take { get; set; }
        public long? Skip { get; set; }
    }
}
