/*
 * Wraps a list of price-note item rows so they can be returned as one response object.
 */
namespace Torleza.Modules.SLS.DTOs.PriceNoteItem
{
    public class PriceNoteItemResponse
    {
        public List<Torleza.Modules.SLS.DataModels.PriceNoteItem.DataModelsPriceNoteItem> PriceNoteItem { get; set; }
    }
}
