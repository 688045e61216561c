/*
 * Wraps one create payload for an inventory delivery as the request body's single property.
 */
using Microsoft.AspNetCore.Mvc;
using Torleza.Modules.INV.DataModels.InventoryDelivery;

namespace Torleza.Modules.INV.DTOs.InventoryDelivery
{
    public class CreateInventoryDeliveryRequest
    {
        public DataModelsCreateInventoryDelivery InventoryDelivery { get; set; }
    }
}
