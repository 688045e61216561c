/*
 * Wraps the create payload for an inventory item under Item.
 */
using Microsoft.AspNetCore.Mvc;
using Torleza.Modules.INV.DataModels.Item;
using Torleza.Modules.INV.DTOs;

namespace Torleza.Modules.INV.DTOs.Item
{
    public class CreateItemRequest
    {
        public DataModelsCreateItem Item { get; set; }
    }
}
