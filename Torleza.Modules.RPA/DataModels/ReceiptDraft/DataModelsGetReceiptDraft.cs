/*
 * Adds non-nullable ReceiptDraftId and ReceiptHeaderRef, and the header's nullable number and
 * date, to the create fields.
 */
using System;

namespace Torleza.Modules.RPA.DataModels.ReceiptDraft
{
    public class DataModelsGetReceiptDraft : DataModelsCreateReceiptDraft
    {
        public int ReceiptDraftId { get; set; }
        public int ReceiptHeaderRef { get; set; }
        public int? HeaderNumber { get; set; }
        public DateTime? HeaderDate { get; set; }
    }
}
