/*
 * Query parameters for listing item stock records by item and stock, with sorting and paging.
 */
using Microsoft.AspNetCore.Mvc;
using System.ComponentModel;

namespace Torleza.Modules.INV.DTOs.ItemStock
{
    public class GetItemStockRequest
    {
        [DefaultValue(0)]
        public int? ItemRef { get; set; }
        [DefaultValue(0)]
        public int? StockRef { get; set; }
        public string? SortBy { get; set; }
        public bool SortDesc { get; set; } = true;
        /// <summary>
        /// The advertised Take of 10 is metadata only; an omitted Take is null.
        /// </summary>
        [DefaultValue(10)]
        public long? Take { get; set; }
        public long? Skip { get; set; }
    }
}
