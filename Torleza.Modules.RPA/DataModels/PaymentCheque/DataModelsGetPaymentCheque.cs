/*
 * Holds one payment cheque as read back. Number starts as an empty string, while SecondNumber has
 * no initializer and starts null. Date is nullable but HeaderDate is not, so an unset HeaderDate
 * reads as DateTime.MinValue. Rate sits beside Amount and AmountInBaseCurrency as plain
 * properties, and the class computes neither amount from the others.
 */
using System;

namespace Torleza.Modules.RPA.DataModels.PaymentCheque
{
    public class DataModelsGetPaymentCheque
    {
        public int PaymentChequeId { get; set; }
        public string SecondNumber { get; set; }
        public string Number { get; set; } = string.Empty;
        public bool IsGuarantee { get; set; }
        public decimal Amount { get; set; }
        public DateTime? Date { get; set; }
        public string? Description { get; set; }
        public string? Description_En { get; set; }
        public int Version { get; set; }
        public int State { get; set; }
        public int PaymentHeaderRef { get; set; }
        public int BankAccountRef { get; set; }
        // از جدول هدر پرداخت
        public int HeaderNumber { get; set; }
        // از جدول هدر پرداخت
        public DateTime HeaderDate { get; set; }
        public int CurrencyRef { get; set; }
        public decimal Rate { get; set; }
        public decimal AmountInBaseCurrency { get; set; }
        public int DurationType { get; set; }
        public int DlRef { get; set; }
        public int Type { get; set; }
        public string? SayadCode { get; set; }
    }
}
