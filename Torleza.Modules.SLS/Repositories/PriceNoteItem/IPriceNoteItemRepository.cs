/*
 * Declares a single read that returns the price-note items matching a request as a list that may
 * be null.
 */
using Torleza.Modules.SLS.DataModels.PriceNoteItem;
using Torleza.Modules.SLS.DTOs.PriceNoteItem;

namespace Torleza.Modules.SLS.Repositories.PriceNoteItem
{
    public interface IPriceNoteItemRepository
    {
        #region PriceNoteItem

        Task<List<DataModelsPriceNoteItem>?> GetPriceNoteItemAsync(GetPriceNoteItemRequest PriceNoteItem);
        #endregion
    }
}
