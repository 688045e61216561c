/*
 * Returns the matching inventory receipt read models as the Receipts list.
 */
using Torleza.Modules.INV.DataModels.InventoryReceipt;

namespace Torleza.Modules.INV.DTOs.InventoryReceipt
{
    public class InventoryReceiptResponse
    {
        public List<DataModelsGetInventoryReceipt> Receipts { get; set; }
    }
}
