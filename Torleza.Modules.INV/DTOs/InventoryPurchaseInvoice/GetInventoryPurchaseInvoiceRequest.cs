/*
 * Filter, sort and paging parameters for listing inventory purchase invoices.
 */
using Microsoft.AspNetCore.Mvc;
using System.ComponentModel;

namespace Torleza.Modules.INV.DTOs.InventoryPurchaseInvoice
{
    public class GetInventoryPurchaseInvoiceRequest
    {
        /// <summary>
        /// DefaultValue is metadata for serializers and API docs and assigns nothing, so each int?
        /// filter here is null unless the caller sends it.
        /// </summary>
        [DefaultValue(0)]
        public int? InventoryPurchaseInvoiceID { get; set; }
        [DefaultValue(0)]
        public int? VendorDLRef { get; set; }
        [DefaultValue(0)]
        public int? Number { get; set; }
        [DefaultValue(0)]
        public int? InvoiceNumber { get; set; }
        [DefaultValue(1)]
        public int? Type { get; set; }
        public string? SortBy { get; set; }
        /// <summary>
        /// This initializer does set a value, so sorting is descending unless the caller passes
        /// false.
        /// </summary>
        public bool SortDesc { get; set; } = true;
        [DefaultValue(10)]
        public long? Take { get; set; }
        public long? Skip { get; set; }
    }
}
