/*
 * Carries the filter, sort and paging values for a query over inventory deliveries, plus the list
 * that comes back from it. Every filter is nullable, so a caller can leave any of them unset.
 */
using Torleza.Modules.INV.DataModels.InventoryDelivery;
using System.ComponentModel;

namespace Torleza.Modules.INV.DTOs.InventoryDelivery;

public class GetInventoryDeliveryRequest
{
    /// <summary>
    /// DefaultValue only records metadata, such as 0 here or 10 on Take. It does not assign the
    /// property, so a new request still holds null until something sets it.
    /// </summary>
    [DefaultValue(0)]
    public int? InventoryDeliveryID { get; set; }

    [DefaultValue(false)]
    public bool? IsReturn { get; set; }

    [DefaultValue(1)]
    public int? Type { get; set; }

    [DefaultValue(0)]
    public int? StockRef { get; set; }

    [DefaultValue(0)]
    public int? ReceiverDLRef { get; set; }

    [DefaultValue(0)]
    public int? Number { get; set; }

    [DefaultValue(0)]
    public int? DestinationStockRef { get; set; }

    [DefaultValue(0)]
    public int? BaseInvoiceItem { get; set; }

    [DefaultValue(0)]
    public int? BaseInventoryDeliveryItem { get; set; }

    [DefaultValue(0)]
    public int? BaseReturnedInvoiceItem { get; set; }

    [DefaultValue(0)]
    public int? QuotationItemRef { get; set; }

    [DefaultValue(0)]
    public int? ItemRef { get; set; }

    public string? SortBy { get; set; }

    /// <summary>
    /// Unlike the attribute-tagged members, this initializer really sets the value, so a new
    /// request has SortDesc true.
    /// </summary>
    public bool SortDesc { get; set; } = true;

    [DefaultValue(10)]
    public long? Take { get; set; }

    public long? Skip { get; set; }
}

public class InventoryDeliveryResponse
{
    public List<DataModelsGetInventoryDelivery>? InventoryDelivery { get; set; }
}
