/*
 * Filters for a price-note item lookup by number, item, sale type or id; SortDesc starts true, and
 * Take and Skip are nullable longs.
 */
namespace Torleza.Modules.SLS.DTOs.PriceNoteItem
{
    public class GetPriceNoteItemRequest
    {
        public int? Number { get; set; }
        public int? ItemRef { get; set; }
        public int? SaleTypeRef { get; set; }
        public int? PriceNoteItemID { get; set; }
        public string SortBy { get; set; }
        public bool SortDesc { get; set; } = true;
        public long? Take { get; set; }
        public long? Skip { get; set; }
    }
}
