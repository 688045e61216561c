/*
 * Holds a draft's fields as nullable settable properties, so any of them, the id included, may
 * stay null. Each amount has a base-currency counterpart. The bank fee also has its own
 * BankFeeAmountRate beside Rate, and nothing here derives one value from another.
 */
using System;

namespace Torleza.Modules.RPA.DataModels.PaymentDraft
{
    public class DataModelsCreatePaymentDraft
    {
        public int? PaymentDraftId { get; set; }
        public string? Number { get; set; }
        public DateTime? Date { get; set; }
        public decimal? Amount { get; set; }
        public int? BankAccountRef { get; set; }
        public string? Description { get; set; }
        public string? Description_En { get; set; }
        public int? Version { get; set; }
        public int? HeaderNumber { get; set; }
        public DateTime? HeaderDate { get; set; }
        public int? CurrencyRef { get; set; }
        public decimal? Rate { get; set; }
        public decimal? AmountInBaseCurrency { get; set; }
        public decimal? BankFeeAmount { get; set; }
        public decimal? BankFeeAmountInBaseCurrency { get; set; }
        public decimal? BankFeeAmountRate { get; set; }
    }
}
