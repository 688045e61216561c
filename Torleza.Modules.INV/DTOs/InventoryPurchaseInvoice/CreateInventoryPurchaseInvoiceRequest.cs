/*
 * Carries the create payload for an inventory purchase invoice as the request's only property.
 */
using Microsoft.AspNetCore.Mvc;
using Torleza.Modules.INV.DataModels.InventoryPurchaseInvoice;


namespace Torleza.Modules.INV.DTOs.InventoryPurchaseInvoice
{
    public class CreateInventoryPurchaseInvoiceRequest
    {
        public DataModelsCreateInventoryPurchaseInvoice InventoryPurchaseInvoice { get; set; }
    }
}
