/*
 * Names an inventory receipt to delete by ID or number. DefaultValue is metadata only, so unset
 * members stay null.
 */
using System.ComponentModel;

namespace Torleza.Modules.INV.DataModels.InventoryReceipt;

public class DataModelsDeleteInventoryReceipt
{
    [DefaultValue(0)]
    public int? InventoryReceiptID { get; set; }

    [DefaultValue(0)]
    public int? Number { get; set; }
}
