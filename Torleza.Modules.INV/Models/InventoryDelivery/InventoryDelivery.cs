/*
 * Header model for an inventory delivery, with its item rows held in a nullable list.
 */
using System;
using System.Collections.Generic;

namespace Torleza.Modules.INV.Models.InventoryDelivery
{
    public class InventoryDelivery
    {
        /// <summary>
        /// Every scalar is nullable, so an unset value stays null instead of reading as 0, false or
        /// default(DateTime).
        /// </summary>
        public int? InventoryDeliveryID { get; set; }
        public bool? IsReturn { get; set; }
        public int? Type { get; set; }
        public int? StockRef { get; set; }
        public int? ReceiverDLRef { get; set; }
        public int? Number { get; set; }
        public DateTime? Date { get; set; }
        public decimal? TotalPrice { get; set; }
        public int? AccountingVoucherRef { get; set; }
        public int? FiscalYearRef { get; set; }
        public int? DestinationStockRef { get; set; }
        public int? CreatorForm { get; set; }
        public int? Creator { get; set; }
        public DateTime? CreationDate { get; set; }
        public int? LastModifier { get; set; }
        public DateTime? LastModificationDate { get; set; }
        public int? Version { get; set; }
        /// <summary>
        /// Description is the one member declared non-nullable, yet it has no initializer and
        /// starts as null.
        /// </summary>
        public string Description { get; set; }
        /// <summary>
        /// A null list and an empty list are separate states, so code reading the rows must handle
        /// both.
        /// </summary>
        public List<InventoryDeliveryItem>? InventoryDeliveryItem { get; set; }
    }
}
