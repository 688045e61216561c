/*
 * Returns the matching inventory item read models as the Items list.
 */
using Microsoft.AspNetCore.Mvc;
using Torleza.Modules.INV.DataModels.Item;

namespace Torleza.Modules.INV.DTOs.Item
{
    public class ItemResponse
    {
        public List<DataModelsGetItem> Items { get; set; }
    }
}
