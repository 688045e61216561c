/*
 * Stored quotation header. Unlike Invoice, Number and Date are nullable here, and the four
 * addition factors are decimal? rather than decimal. CustomerPartyRef, SaleTypeRef, CurrencyRef,
 * Price, PriceInBaseCurrency, NetPriceInBaseCurrency, Rate and the audit fields are non-nullable
 * and read 0 or DateTime.MinValue when unset.
 */
using System;

namespace Torleza.Modules.SLS.Models.Quotation
{
    public class Quotation
    {
        public int QuotationID { get; set; }
        public int CustomerPartyRef { get; set; }
        /// <summary>
        /// The customer names have no initializers, so unlike Invoice they start null.
        /// </summary>
        public string CustomerRealName { get; set; } 
        public string CustomerRealName_En { get; set; }
        public int SaleTypeRef { get; set; }
        public int? PartyAddressRef { get; set; }
        public int? Number { get; set; }
        public DateTime? Date { get; set; }
        public DateTime? ExpirationDate { get; set; }
        public int CurrencyRef { get; set; }
        public int? DeliveryLocationRef { get; set; }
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
        public decimal? AdditionFactor_VatEffective { get; set; }
        public decimal? AdditionFactorInBaseCurrency_VatEffective { get; set; }
        public decimal? AdditionFactor_VatIneffective { get; set; }
        public decimal? AdditionFactorInBaseCurrency_VatIneffective { get; set; }
        public decimal NetPriceInBaseCurrency { get; set; }
        public decimal Rate { get; set; }
        public int Version { get; set; }
        public int Creator { get; set; }
        public DateTime CreationDate { get; set; }
        public int LastModifier { get; set; }
        public DateTime LastModificationDate { get; set; }
        /// <summary>
        /// Closed is a plain bool and reads false when unset, while the input shape allows null.
        /// </summary>
        public bool Closed { get; set; }
        public int FiscalYearRef { get; set; }
        public int? ReceiptRef { get; set; }
        public int? PaymentRef { get; set; }
    }
}
