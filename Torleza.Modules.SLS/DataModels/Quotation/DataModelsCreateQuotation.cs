/*
 * Input shape for a quotation header, sent with its line items in CreateQuotationRequest. Most
 * members are nullable, but Price, Discount, Addition, Tax and Duty are plain decimals, so an
 * instance that never sets them holds 0, and a missing value cannot be told apart from a real
 * zero. Their InBaseCurrency twins stay nullable.
 */
using System;

namespace Torleza.Modules.SLS.DataModels.Quotation
{
    public class DataModelsCreateQuotation
    {
        public int? QuotationID { get; set; }
        public int? CustomerPartyRef { get; set; }
        public string? CustomerPartyCode { get; set; }
        public string? CustomerPartyPhone { get; set; }
        public string? CustomerPartyIdentificationCode { get; set; }
        public string? CustomerRealName { get; set; }
        public int? SaleTypeRef { get; set; }
        public int? PartyAddressRef { get; set; }
        public int? Number { get; set; }
        public DateTime? Date { get; set; }
        public DateTime? ExpirationDate { get; set; }
        public int? CurrencyRef { get; set; }
        public int? DeliveryLocationRef { get; set; }
        /// <summary>
        /// A non-nullable decimal: when unset it reads 0. For example, a header built with only
        /// Number = 5 reports Price 0 while PriceInBaseCurrency is null.
        /// </summary>
        public decimal Price { get; set; }
        public decimal? PriceInBaseCurrency { get; set; }
        public decimal Discount { get; set; }
        public decimal? DiscountInBaseCurrency { get; set; }
        public decimal Addition { get; set; }
        public decimal? AdditionInBaseCurrency { get; set; }
        public decimal Tax { get; set; }
        public decimal? TaxInBaseCurrency { get; set; }
        public decimal Duty { get; set; }
        public decimal? DutyInBaseCurrency { get; set; }
        public decimal? NetPriceInBaseCurrency { get; set; }
        public decimal? NetPrice { get; set; }
        public decimal? Rate { get; set; }
        public int? Version { get; set; }
        public int? Creator { get; set; }
        public DateTime? CreationDate { get; set; }
        public int? LastModifier { get; set; }
        public DateTime? LastModificationDate { get; set; }
        /// <summary>
        /// Closed is bool? here but bool in the stored Quotation, so any copy into that type must
        /// choose a value when this is null.
        /// </summary>
        public bool? Closed { get; set; }
        public int? FiscalYearRef { get; set; }
        public int? ReceiptRef { get; set; }
        public int? PaymentRef { get; set; }
        public bool? ShouldControlCustomerCredit { get; set; }
        public string? Guid { get; set; }
        public string? CustomerRealName_En { get; set; }
        public decimal? AdditionFactor_VatEffective { get; set; }
        public decimal? AdditionFactorInBaseCurrency_VatEffective { get; set; }
        public decimal? AdditionFactor_VatIneffective { get; set; }
        public decimal? AdditionFactorInBaseCurrency_VatIneffective { get; set; }
        public string? Description { get; set; }
    }
}
