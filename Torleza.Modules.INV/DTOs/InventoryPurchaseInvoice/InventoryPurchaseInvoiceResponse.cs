/*
 * Returns the list of purchase invoice read models under the PurchaseInvoice property.
 */
using Torleza.Modules.INV.DataModels.InventoryPurchaseInvoice;


namespace Torleza.Modules.INV.DTOs.InventoryPurchaseInvoice
{
    public class InventoryPurchaseInvoiceResponse
    {
        public List<DataModelsGetInventoryPurchaseInvoice> PurchaseInvoice { get; set; }
    }
}
