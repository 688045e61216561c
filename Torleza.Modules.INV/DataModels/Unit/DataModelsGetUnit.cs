/*
 * A unit as read back. UnitID is non-nullable, so DefaultValue(0) matches its real default of
 * zero.
 */
using System.ComponentModel;

namespace Torleza.Modules.INV.DataModels.Unit;

public class DataModelsGetUnit
{
    [DefaultValue(0)]
    public int UnitID { get; set; }

    [DefaultValue("")]
    public string? Title { get; set; }
}
