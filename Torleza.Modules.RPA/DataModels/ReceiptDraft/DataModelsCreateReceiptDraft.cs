/*
 * Holds a received draft's fields as nullable settable properties with no id. Unlike the payment
 * draft model, it has no header or bank fee fields.
 */
using System;

namespace Torleza.Modules.RPA.DataModels.ReceiptDraft
{
    public class DataModelsCreateReceiptDraft
    {
        public string? Number { get; set; }
        public DateTime? Date { get; set; }
        public decimal? Amount { get; set; }
        public int? BankAccountRef { get; set; }
        public string? Description { get; set; }
        public string? Description_En { get; set; }
        public int? Version { get; set; }
        public int? CurrencyRef { get; set; }
        public decimal? Rate { get; set; }
        public decimal? AmountInBaseCurrency { get; set; }
    }
}
