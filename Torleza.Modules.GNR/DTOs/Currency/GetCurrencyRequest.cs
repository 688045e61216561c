/*
 * Filter and paging input for currency queries: an optional id, free-text search, sort column and
 * direction, and Take/Skip counts.
 */
namespace Torleza.Modules.GNR.DTOs.Currency
{
    public class GetCurrencyRequest
    {
        public int? CurrencyId { get; set; }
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
