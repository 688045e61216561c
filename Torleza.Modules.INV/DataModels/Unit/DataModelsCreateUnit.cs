/*
 * Input for creating a unit by title. Unset members stay null, since DefaultValue only records
 * metadata.
 */
using System.ComponentModel;

namespace Torleza.Modules.INV.DataModels.Unit;

public class DataModelsCreateUnit
{
    [DefaultValue(0)]
    public int? UnitID { get; set; }

    [DefaultValue("")]
    public string? Title { get; set; }
}
