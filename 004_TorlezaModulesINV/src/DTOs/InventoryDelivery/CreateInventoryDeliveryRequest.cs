using Microsoft.AspNetCore.Mvc;
using Torleza.Modules.INV.DataModels.InventoryDelivery;

namespace Torleza.Modules.INV.DTOs.InventoryDelivery
{
    public class CreateInventoryDeliveryRequest
    {
        /// <summary>
        /// The name is fully qualified because the type sits in a nested namespace that the using
        /// directive does not import.
        /// </summary>
        public Torleza.Modules.INV.DataModels.InventoryDelivery.Torleza.Modules.INV.DataModels.InventoryDelivery.DataModelsCreateInventoryDelivery InventoryDelivery { get; set; }
    }
}
