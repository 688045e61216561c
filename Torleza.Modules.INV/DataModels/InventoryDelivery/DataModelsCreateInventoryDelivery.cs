/*
 * Describes the input shape for creating an inventory delivery: a header with stock, receiver,
 * type, number, date and total fields, and a list of rows carrying item, quantity, price and
 * source references. Every scalar is nullable and has no initializer, so a value missing from the
 * input stays null and can be told apart from an explicit 0.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

    namespace Torleza.Modules.INV.DataModels.InventoryDelivery
    {
        public class DataModelsCreateInventoryDelivery
        {
            /// <summary>
            /// DefaultValue attributes only record metadata for serializers and tooling and never
            /// assign the value, so a new instance holds null here, not 0.
            /// </summary>
            [DefaultValue(0)]
            public int? InventoryDeliveryID { get; set; }

            [DefaultValue(false)]
            public bool? IsReturn { get; set; }

            /// <summary>
            /// Type is marked with a default of 1, yet it is still null until something sets it.
            /// </summary>
            [DefaultValue(1)]
            public int? Type { get; set; }

            [DefaultValue(0)]
            public int? StockRef { get; set; }

            [DefaultValue(0)]
            public int? ReceiverDLRef { get; set; }

            [DefaultValue(0)]
            public int? Number { get; set; }

            public DateTime? Date { get; set; }

            [DefaultValue(0)]
            public decimal? TotalPrice { get; set; }

            [DefaultValue(0)]
            public int? DestinationStockRef { get; set; }

            [DefaultValue("")]
            public string Description { get; set; }

            /// <summary>
            /// The row list has no initializer, so it is null unless the caller supplies one.
            /// </summary>
            public List<DataModelsCreateInventoryDeliveryItem> InventoryDeliveryItem { get; set; }
        }

        public class DataModelsCreateInventoryDeliveryItem
        {
            [DefaultValue(false)]
            public bool? IsReturn { get; set; }

            [DefaultValue(0)]
            public int? BaseInvoiceItem { get; set; }

            [DefaultValue(0)]
            public int? BaseInventoryDeliveryItem { get; set; }

            [DefaultValue(0)]
            public int? BaseReturnedInvoiceItem { get; set; }

            [DefaultValue(0)]
            public int? QuotationItemRef { get; set; }

            [DefaultValue(0)]
            public int? ItemRef { get; set; }

            [DefaultValue(0)]
            public int? TracingRef { get; set; }

            /// <summary>
            /// Quantities use decimal, so fractional amounts such as 2.5 are stored exactly.
            /// </summary>
            [DefaultValue(0)]
            public decimal? Quantity { get; set; }

            [DefaultValue(0)]
            public decimal? SecondaryQuantity { get; set; }

            [DefaultValue(0)]
            public decimal? RemainingQuantity { get; set; }

            [DefaultValue(0)]
            public decimal? RemainingSecondaryQuantity { get; set; }

            [DefaultValue(0)]
            public decimal? Price { get; set; }

            [DefaultValue("")]
            public string Description { get; set; }

            [DefaultValue("")]
            public string ItemDescription { get; set; }

            [DefaultValue(0)]
            public decimal? Fee { get; set; }
        }
    }
