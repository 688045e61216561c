/*
 * Query parameters for listing inventory items by identity, grouping, stock and activity, plus
 * sorting and paging.
 */
using Microsoft.AspNetCore.Mvc;
using System.ComponentModel;

namespace Torleza.Modules.INV.DTOs.Item
{
    public class GetItemRequest
    {
        /// <summary>
        /// DefaultValue only annotates the property for serializers and docs; it assigns nothing,
        /// so every filter the caller leaves out arrives as null.
        /// </summary>
        [DefaultValue(0)]
        public int? ItemID { get; set; }
        [DefaultValue(1)]
        public int? Type { get; set; }
        [DefaultValue("")]
        public string? Code { get; set; }
        [DefaultValue("")]
        public string? Title { get; set; }
        [DefaultValue("")]
        public string? BarCode { get; set; }
        [DefaultValue(0)]
        public int? UnitRef { get; set; }
        [DefaultValue(true)]
        public bool? Sellable { get; set; }
        /// <summary>
        /// StockRef and SaleTypeRef advertise null as their default, while the other reference
        /// filters advertise 0.
        /// </summary>
        [DefaultValue(null)]
        public int? StockRef { get; set; }
        [DefaultValue(0)]
        public int? PurchaseGroupRef { get; set; }
        [DefaultValue(0)]
        public int? SaleGroupRef { get; set; }
        [DefaultValue(null)]
        public int? SaleTypeRef { get; set; }
        [DefaultValue(true)]
        public bool? IsActive { get; set; }
        /// <summary>
        /// Query is a plain string taken as given; nothing in this class limits it to known values.
        /// </summary>
        [DefaultValue("ItemStockPrice")]
        public string? Query { get; set; }
        public string? SortBy { get; set; }
        /// <summary>
        /// SortDesc is the only member given a value at construction, so results sort descending by
        /// default.
        /// </summary>
        public bool SortDesc { get; set; } = true;
        [DefaultValue(10)]
        public long? Take { get; set; }
        public long? Skip { get; set; }
    }
}
