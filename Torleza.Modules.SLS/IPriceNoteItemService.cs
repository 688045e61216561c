using Torleza.Modules.SLS.DataModels.PriceNoteItem;
using Torleza.Modules.SLS.DTOs.PriceNoteItem;

namespace Torleza.Modules.SLS;

/// <summary>
/// Lookup of price list items.
/// </summary>
public interface IPriceNoteItemService
{
    #region PriceNoteItem

    /// <summary>
    /// Null or an empty list is treated as not found by the controller.
    /// </summary>
    Task<List<DataModelsPriceNoteItem>?> GetPriceNoteItemAsync(GetPriceNoteItemRequest question);
    #endregion

}
