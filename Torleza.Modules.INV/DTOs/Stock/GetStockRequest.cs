/*
 * Query parameters for listing stocks by ID, code, title and active flag, with sorting and paging.
 */
using Microsoft.AspNetCore.Mvc;
using System.ComponentModel;

namespace Torleza.Modules.INV.DTOs.Stock
{
    public class GetStockRequest
    {
        /// <summary>
        /// DefaultValue here is documentation metadata only; every nullable filter is null until
        /// sent.
        /// </summary>
        [DefaultValue(0)]
        public int? StockID { get; set; }
        [DefaultValue("")]
        public string? Code { get; set; }
        [DefaultValue("")]
        public string? Title { get; set; }
        [DefaultValue(true)]
        public bool? IsActive { get; set; }
        public string? SortBy { get; set; }
        public bool SortDesc { get; set; } = true;
        [DefaultValue(10)]
        public long? Take { get; set; }
        /// <summary>
        /// Skip advertises 0, but it has no initializer, so an omitted Skip is still null.
        /// </summary>
        [DefaultValue(0)]
        public long? Skip { get; set; }
    }
}
