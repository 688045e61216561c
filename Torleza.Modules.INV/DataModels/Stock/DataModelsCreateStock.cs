/*
 * Input for creating a stock by code and title. DefaultValue is metadata only, so unset members
 * stay null.
 */
using System.ComponentModel;

namespace Torleza.Modules.INV.DataModels.Stock;

public class DataModelsCreateStock
{
    [DefaultValue(0)]
    public int? StockID { get; set; }

    [DefaultValue("")]
    public string? Code { get; set; }

    [DefaultValue("")]
    public string? Title { get; set; }
}
