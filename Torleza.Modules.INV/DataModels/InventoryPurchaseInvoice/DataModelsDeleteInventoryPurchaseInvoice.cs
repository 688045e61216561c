/*
 * Names a purchase invoice to delete by ID or number. DefaultValue is metadata only, so unset
 * members stay null.
 */
using System.ComponentModel;

namespace Torleza.Modules.INV.DataModels.InventoryPurchaseInvoice;

public class DataModelsDeleteInventoryPurchaseInvoice
{
    [DefaultValue(0)]
    public int? InventoryPurchaseInvoiceID { get; set; }

    [DefaultValue(0)]
    public int? Number { get; set; }
}
