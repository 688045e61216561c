/*
 * Adds non-nullable ReceiptChequeId and ReceiptHeaderRef, and the header's nullable number and
 * date, to the create fields.
 */
using System;

namespace Torleza.Modules.RPA.DataModels.ReceiptCheque
{
    public class DataModelsGetReceiptCheque : DataModelsCreateReceiptCheque
    {
        public int ReceiptChequeId { get; set; }
        public int ReceiptHeaderRef { get; set; }
        public int? HeaderNumber { get; set; }
        public DateTime? HeaderDate { get; set; }
    }
}
