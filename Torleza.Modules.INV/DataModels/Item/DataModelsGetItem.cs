/*
 * Holds an item as read back, together with nested stock summary, price note and stock lists. The
 * three lists are nullable and have no initializer, so each may be null rather than empty when
 * nothing was loaded.
 */
using Torleza.Modules.INV.DataModels.ItemStock;
using Torleza.Modules.INV.DataModels.ItemStockSummary;

namespace Torleza.Modules.INV.DataModels.Item;

public class DataModelsGetItem
{
    public int ItemID { get; set; }

    public int Type { get; set; }

    public string? Code { get; set; }

    public string? Title { get; set; }

    public string? BarCode { get; set; }

    public int? UnitRef { get; set; }

    public int? SecondaryUnitRef { get; set; }

    /// <summary>
    /// SaleUnitRef has no counterpart in the create model.
    /// </summary>
    public int? SaleUnitRef { get; set; }

    public bool Sellable { get; set; }

    public int? DefaultStockRef { get; set; }

    public int? PurchaseGroupRef { get; set; }

    public int? SaleGroupRef { get; set; }

    public bool IsActive { get; set; }

    public decimal? Quantity { get; set; }

    public decimal? SumQuantity { get; set; }

    public decimal? Fee { get; set; }

    public decimal? MaxFee { get; set; }

    public List<DataModelsGetItemStockSummary>? ItemStockSummary { get; set; }

    public List<DataModelsPriceNoteItem>? PriceNoteItem { get; set; }

    public List<DataModelsGetItemStock>? ItemStock { get; set; }
}

/// <summary>
/// Every member of a price note row is non-nullable, so a fresh row holds zeros rather than null.
/// </summary>
public class DataModelsPriceNoteItem
{
    public int PriceNoteItemID { get; set; }
    public int SaleTypeRef { get; set; }
    public int ItemRef { get; set; }
    public int UnitRef { get; set; }
    public decimal Fee { get; set; }
}
