/*
 * Wraps the create payload for an inventory receipt under Receipt.
 */
using Torleza.Modules.INV.DataModels.InventoryReceipt;


namespace Torleza.Modules.INV.DTOs.InventoryReceipt
{
    public class CreateInventoryReceiptRequest
    {
        public DataModelsCreateInventoryReceipt Receipt { get; set; }
    }
}
