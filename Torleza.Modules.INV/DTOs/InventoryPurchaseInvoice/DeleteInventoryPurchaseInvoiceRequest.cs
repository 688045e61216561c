/*
 * Carries the delete payload for a purchase invoice under a property named PurchaseInvoice, not
 * InventoryPurchaseInvoice.
 */
using Microsoft.AspNetCore.Mvc;
using Torleza.Modules.INV.DataModels.InventoryPurchaseInvoice;


namespace Torleza.Modules.INV.DTOs.InventoryPurchaseInvoice
{
    public class DeleteInventoryPurchaseInvoiceRequest
    {
        public DataModelsDeleteInventoryPurchaseInvoice PurchaseInvoice { get; set; }
    }
}
