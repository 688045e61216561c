/*
 * Adds non-nullable ReceiptPosId and ReceiptHeaderRef, and the header's nullable number and date,
 * to the create fields.
 */
using System;

namespace Torleza.Modules.RPA.DataModels.ReceiptPos
{
    public class DataModelsGetReceiptPos : DataModelsCreateReceiptPos
    {
        public int ReceiptPosId { get; set; }
        public int ReceiptHeaderRef { get; set; }
        public int? HeaderNumber { get; set; }
        public DateTime? HeaderDate { get; set; }
    }
}
