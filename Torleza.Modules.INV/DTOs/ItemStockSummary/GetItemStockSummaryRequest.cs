/*
 * Query parameters for listing item stock summaries by stock, item, tracing, unit and fiscal year,
 * with sorting and paging.
 */
using Microsoft.AspNetCore.Mvc;
using System.ComponentModel;


namespace Torleza.Modules.INV.DTOs.ItemStockSummary
{
    public class GetItemStockSummaryRequest
    {
        /// <summary>
        /// These DefaultValue(0) attributes assign nothing; unsent filters stay null.
        /// </summary>
        [DefaultValue(0)]
        public int? StockRef { get; set; }
        [DefaultValue(0)]
        public int? ItemRef { get; set; }
        [DefaultValue(0)]
        public int? TracingRef { get; set; }
        [DefaultValue(0)]
        public int? UnitRef { get; set; }
        [DefaultValue(0)]
        public int? FiscalYearRef { get; set; }
        public string? SortBy { get; set; }
        /// <summary>
        /// Only SortDesc is initialized, so descending order applies unless the caller sends false.
        /// </summary>
        public bool SortDesc { get; set; } = true;
        [DefaultValue(10)]
        public long? Take { get; set; }
        public long? Skip { get; set; }
    }
}
