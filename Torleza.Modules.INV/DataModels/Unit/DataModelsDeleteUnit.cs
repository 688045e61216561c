/*
 * Names a unit to delete by its nullable ID.
 */
using System.ComponentModel;

namespace Torleza.Modules.INV.DataModels.Unit;

public class DataModelsDeleteUnit
{
    [DefaultValue(0)]
    public int? UnitID { get; set; }
}
