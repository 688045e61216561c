/*
 * Holds a returned invoice header as settable properties. Each money field is paired with an
 * InBaseCurrency counterpart, with one Rate beside them, and the class computes neither from the
 * other. Required references, Number, Date, the prices and the audit fields are non-nullable, so
 * an unset one reads as 0 or DateTime.MinValue. Optional links such as QuotationRef, VoucherRef
 * and PaymentHeaderRef are nullable. Guid and Description have no initializer and stay null until
 * assigned, whereas both CustomerRealName fields start as empty strings.
 */
using System;

namespace Torleza.Modules.SLS.Models.ReturnedInvoice
{
    public class ReturnedInvoice
    {
        public int ReturnedInvoiceId { get; set; }
        public int? QuotationRef { get; set; }
        public int CustomerPartyRef { get; set; }
        public int SaleTypeRef { get; set; }
        public int? PartyAddressRef { get; set; }
        public int Number { get; set; }
        public DateTime Date { get; set; }
        public int CurrencyRef { get; set; }
        public int SLRef { get; set; }
        public decimal Price { get; set; }
        public decimal PriceInBaseCurrency { get; set; }
        public decimal? Discount { get; set; }
        public decimal? DiscountInBaseCurrency { get; set; }
        public decimal? Addition { get; set; }
        public decimal? AdditionInBaseCurrency { get; set; }
        public decimal? Tax { get; set; }
        public decimal? TaxInBaseCurrency { get; set; }
        public decimal? Duty { get; set; }
        public decimal? DutyInBaseCurrency { get; set; }
        public decimal AdditionFactor_VatEffective { get; set; }
        public decimal AdditionFactorInBaseCurrency_VatEffective { get; set; }
        public decimal AdditionFactor_VatIneffective { get; set; }
        public decimal AdditionFactorInBaseCurrency_VatIneffective { get; set; }
        public decimal NetPriceInBaseCurrency { get; set; }
        public decimal Rate { get; set; }
        public int Version { get; set; }
        public int Creator { get; set; }
        public DateTime CreationDate { get; set; }
        public int LastModifier { get; set; }
        public DateTime LastModificationDate { get; set; }
        public int FiscalYearRef { get; set; }
        public int? VoucherRef { get; set; }
        public int? PaymentHeaderRef { get; set; }
        public string Guid { get; set; }
        public string Description { get; set; }
        public DateTime? TaxPayerBillIssueDateTime { get; set; }
        public string CustomerRealName { get; set; } = string.Empty;
        public string CustomerRealName_En { get; set; } = string.Empty;
        public int? SignatureRef { get; set; }
        /// <summary>
        /// Nullable, unlike NetPriceInBaseCurrency, so a row can carry the base-currency net price
        /// while this one stays null.
        /// </summary>
        public decimal? NetPrice { get; set; }
    }
}
