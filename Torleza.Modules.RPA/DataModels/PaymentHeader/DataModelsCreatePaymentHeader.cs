/*
 * Gathers a payment header's fields as nullable settable properties, so the id, the audit stamps
 * and every amount can be left unset. It has no cheque or draft lists.
 * IPaymentHeaderRepository.InsertPaymentAsync takes those as separate arguments beside this model.
 * Discount, DiscountRate and DiscountInBaseCurrency are independent values, as are TotalAmount and
 * TotalAmountInBaseCurrency, because the class computes none of them from the others.
 */
using System;

namespace Torleza.Modules.RPA.DataModels.PaymentHeader
{
    public class DataModelsCreatePaymentHeader
    {
        public int? PaymentHeaderId { get; set; }
        public int? Type { get; set; }
        public int? AccountSlRef { get; set; }
        public int? DlRef { get; set; }
        public int? Number { get; set; }
        public DateTime? Date { get; set; }
        public int? CurrencyRef { get; set; }
        public string? Description { get; set; }
        public string? Description_En { get; set; }
        public decimal? Discount { get; set; }
        public decimal? TotalAmount { get; set; }
        public int? ItemType { get; set; }
        public int? State { get; set; }
        public string? CreatorForm { get; set; }
        public int? Creator { get; set; }
        public DateTime? CreationDate { get; set; }
        public int? LastModifier { get; set; }
        public DateTime? LastModificationDate { get; set; }
        public int? Version { get; set; }
        public decimal? Rate { get; set; }
        public int? CashRef { get; set; }
        public decimal? Amount { get; set; }
        public decimal? AmountInBaseCurrency { get; set; }
        public int? ReceiptHeaderRef { get; set; }
        public int? FiscalYearRef { get; set; }
        public int? VoucherRef { get; set; }
        public decimal? DiscountRate { get; set; }
        public decimal? DiscountInBaseCurrency { get; set; }
        public int? BankFeeSlRef { get; set; }
        public decimal? TotalAmountInBaseCurrency { get; set; }
    }
}
