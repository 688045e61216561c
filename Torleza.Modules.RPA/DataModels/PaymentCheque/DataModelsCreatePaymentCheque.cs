/*
 * Holds one cheque's fields as settable properties. Every property is nullable, so a caller can
 * leave any of them unset, PaymentChequeId included. Amount, Rate and AmountInBaseCurrency are
 * three separate values. The class computes none of them from the others and checks nothing
 * between them.
 */
using System;

namespace Torleza.Modules.RPA.DataModels.PaymentCheque
{
    public class DataModelsCreatePaymentCheque
    {
        public int? PaymentChequeId { get; set; }
        public string? Number { get; set; }
        public string? SecondNumber { get; set; }
        public bool? IsGuarantee { get; set; }
        public decimal? Amount { get; set; }
        public DateTime? Date { get; set; }
        public string? Description { get; set; }
        public string? Description_En { get; set; }
        public int? Version { get; set; }
        public int? State { get; set; }
        public int? BankAccountRef { get; set; }
        public int? HeaderNumber { get; set; }
        public DateTime? HeaderDate { get; set; }
        public int? CurrencyRef { get; set; }
        public decimal? Rate { get; set; }
        public decimal? AmountInBaseCurrency { get; set; }
        public int? DurationType { get; set; }
        public int? DlRef { get; set; }
        public int? Type { get; set; }
        public string? SayadCode { get; set; }
    }
}
