/*
 * Names an item to delete by ID or code. Both start null, since DefaultValue only records
 * metadata.
 */
using System.ComponentModel;

namespace Torleza.Modules.INV.DataModels.Item;

public class DataModelsDeleteItem
{
    [DefaultValue(0)]
    public int? ItemID { get; set; }

    [DefaultValue("")]
    public string? Code { get; set; }
}
