/*
 * Derives from the create model and adds a non-nullable ReceiptHeaderId and three child lists for
 * cheques, drafts and POS lines. Each list starts empty and is null only if assigned null.
 */
using Torleza.Modules.RPA.DataModels.ReceiptCheque;
using Torleza.Modules.RPA.DataModels.ReceiptDraft;
using Torleza.Modules.RPA.DataModels.ReceiptPos;

namespace Torleza.Modules.RPA.DataModels.ReceiptHeader
{
    public class DataModelsGetReceiptHeader : DataModelsCreateReceiptHeader
    {
        public int ReceiptHeaderId { get; set; }
        public List<DataModelsGetReceiptCheque> ReceiptCheques { get; set; } = new();
        public List<DataModelsGetReceiptDraft> ReceiptDrafts { get; set; } = new();
        public List<DataModelsGetReceiptPos> ReceiptPoses { get; set; } = new();
    }
}
