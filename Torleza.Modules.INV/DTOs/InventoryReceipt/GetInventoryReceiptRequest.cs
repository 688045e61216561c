/*
 * Query parameters for filtering, sorting and paging inventory receipts.
 */
using Microsoft.AspNetCore.Mvc;
using System.ComponentModel;

namespace Torleza.Modules.INV.DTOs.InventoryReceipt
{
    public class GetInventoryReceiptRequest
    {
        /// <summary>
        /// The DefaultValue attributes only describe defaults to tooling; at runtime each nullable
        /// filter, IsReturn included, is null until supplied.
        /// </summary>
        [DefaultValue(0)]
        public int? InventoryReceiptID { get; set; }
        [DefaultValue(false)]
        public bool? IsReturn { get; set; }
        [DefaultValue(1)]
        public int? Type { get; set; }
        [DefaultValue(0)]
        public int? StockRef { get; set; }
        [DefaultValue(0)]
        public int? DelivererDLRef { get; set; }
        [DefaultValue(0)]
        public int? Number { get; set; }
        [DefaultValue(0)]
        public int? ItemRef { get; set; }
        [DefaultValue(0)]
        public int? TracingRef { get; set; }
        public string? SortBy { get; set; }
        /// <summary>
        /// The one member with a real initializer: sorting is descending unless the caller sends
        /// false.
        /// </summary>
        public bool SortDesc { get; set; } = true;
        /// <summary>
        /// Take and Skip have no initializer, so a request that omits them leaves both null despite
        /// the advertised 10 for Take.
        /// </summary>
        [DefaultValue(10)]
        public long? Take { get; set; }
        public long? Skip { get; set; }
    }
}
