/*
 * Wraps the delete payload for an inventory delivery in a single request property.
 */
using Microsoft.AspNetCore.Mvc;
using Torleza.Modules.INV.DataModels.InventoryDelivery;

namespace Torleza.Modules.INV.DTOs.InventoryDelivery
{
    public class DeleteInventoryDeliveryRequest
    {
        public DataModelsDeleteInventoryDelivery InventoryDelivery { get; set; }
    }
}
