/*
 * Shapes the input for creating an item. Each member is nullable and tagged with a DefaultValue,
 * but the attribute only records metadata. So every property, including Sellable and IsActive
 * marked true, stays null until set.
 */
using System.ComponentModel;

namespace Torleza.Modules.INV.DataModels.Item;

public class DataModelsCreateItem
{
    [DefaultValue(0)]
    public int? ItemID { get; set; }

    [DefaultValue(1)]
    public int? Type { get; set; }

    [DefaultValue("")]
    public string? Code { get; set; }

    [DefaultValue("")]
    public string? Title { get; set; }

    [DefaultValue("")]
    public string? BarCode { get; set; }

    [DefaultValue(0)]
    public int? UnitRef { get; set; }

    [DefaultValue(0)]
    public int? SecondaryUnitRef { get; set; }

    /// <summary>
    /// UnitsRatio is a float, unlike the decimal quantities used elsewhere.
    /// </summary>
    [DefaultValue(0)]
    public float? UnitsRatio { get; set; }

    [DefaultValue(true)]
    public bool? Sellable { get; set; }

    [DefaultValue(0)]
    public int? DefaultStockRef { get; set; }

    [DefaultValue(0)]
    public int? PurchaseGroupRef { get; set; }

    [DefaultValue(0)]
    public int? SaleGroupRef { get; set; }

    [DefaultValue(true)]
    public bool? IsActive { get; set; }
}
