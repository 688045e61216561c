/*
 * Describes an inventory delivery as read back, with its rows. The header carries its stored
 * values, audit fields and version, plus joined codes and titles for the stock, destination stock,
 * DL and fiscal year. Each row adds the item code and title. Non-nullable fields such as Number
 * and Date always hold a value, defaulting to 0 or DateTime.MinValue, while nullable ones such as
 * ReceiverDLRef, TotalPrice and AccountingVoucherRef can be null.
 */
using System;
using System.Collections.Generic;

namespace Torleza.Modules.INV.DataModels.InventoryDelivery
{
    public class DataModelsGetInventoryDelivery
    {
        public int InventoryDeliveryID { get; set; }
        public bool IsReturn { get; set; }
        public int Type { get; set; }
        public int StockRef { get; set; }
        public int? ReceiverDLRef { get; set; }
        public int Number { get; set; }
        public DateTime Date { get; set; }
        public decimal? TotalPrice { get; set; }
        public int? AccountingVoucherRef { get; set; }
        public int FiscalYearRef { get; set; }
        public int? DestinationStockRef { get; set; }
        public int CreatorForm { get; set; }
        public int Creator { get; set; }
        public DateTime CreationDate { get; set; }
        public int LastModifier { get; set; }
        public DateTime LastModificationDate { get; set; }
        public int Version { get; set; }
        public string Description { get; set; }
        public string StockCode { get; set; }
        public string StockTitle { get; set; }
        public string DestinationStockCode { get; set; }
        public string DestinationStockTitle { get; set; }
        public string DLCode { get; set; }
        public string DLTitle { get; set; }
        public string FiscalYearTitle { get; set; }

        // لیست سطرهای حواله از InventoryDeliveryItem
        public List<DataModelsGetInventoryDeliveryItem> InventoryDeliveryItem { get; set; } = new List<DataModelsGetInventoryDeliveryItem>();
    }

    /// <summary>
    /// Rows follow the header style: ItemRef, SLAccountRef and Quantity are non-nullable, while the
    /// source references, secondary quantities and Price may be null.
    /// </summary>
    public class DataModelsGetInventoryDeliveryItem
    {
        public int InventoryDeliveryItemID { get; set; }
        public int InventoryDeliveryRef { get; set; }
        public bool IsReturn { get; set; }
        public int? BaseInvoiceItem { get; set; }
        public int? BaseInventoryDeliveryItem { get; set; }
        public int? BaseReturnedInvoiceItem { get; set; }
        public int? QuotationItemRef { get; set; }
        public int ItemRef { get; set; }
        public int SLAccountRef { get; set; }
        public int? TracingRef { get; set; }
        public decimal Quantity { get; set; }
        public decimal? SecondaryQuantity { get; set; }
        /// <summary>
        /// RemainingQuantity reads 0 when nothing sets it, whereas RemainingSecondaryQuantity stays
        /// null.
        /// </summary>
        public decimal RemainingQuantity { get; set; }
        public decimal? RemainingSecondaryQuantity { get; set; }
        public decimal? Price { get; set; }
        public string Description { get; set; }
        public string ItemDescription { get; set; }
        public string ItemTitle { get; set; }
        public string ItemCode { get; set; }
    }
}
