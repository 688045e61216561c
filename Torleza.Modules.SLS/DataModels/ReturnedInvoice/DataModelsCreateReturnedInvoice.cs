/*
 * Input shape for a returned-invoice header, sent with its line items in
 * CreateReturnedInvoiceRequest. Every value member is nullable, so an unset field reads null. The
 * customer strings have no initializers and also start null, unlike the empty-string defaults on
 * the invoice input shape.
 */
using System;

namespace Torleza.Modules.SLS.DataModels.ReturnedInvoice
{
    public class DataModelsCreateReturnedInvoice
    {
        public int? ReturnedInvoiceId { get; set; }
        public int? QuotationRef { get; set; }
        public int? CustomerPartyRef { get; set; }
        public string? CustomerRealName { get; set; }
        public string? CustomerPartyPhone { get; set; }
        public string? CustomerPartyIdentificationCode { get; set; }
        public string? CustomerPartyCode { get; set; }
        public int? SaleTypeRef { get; set; }
        public int? PartyAddressRef { get; set; }
        public int? Number { get; set; }
        public DateTime? Date { get; set; }
        public int? CurrencyRef { get; set; }
        public int? SLRef { get; set; }
        /// <summary>
        /// Price, Discount, Addition, Tax and Duty are listed first, then their InBaseCurrency
        /// twins; each pair is set independently, as nothing here applies Rate.
        /// </summary>
        public decimal? Price { get; set; }
        public decimal? Discount { get; set; }
        public decimal? Addition { get; set; }
        public decimal? Tax { get; set; }
        public decimal? Duty { get; set; }
        public decimal? PriceInBaseCurrency { get; set; }
        public decimal? DiscountInBaseCurrency { get; set; }
        public decimal? AdditionInBaseCurrency { get; set; }
        public decimal? TaxInBaseCurrency { get; set; }
        public decimal? DutyInBaseCurrency { get; set; }
        public decimal? Rate { get; set; }
        public decimal? NetPrice { get; set; }
        public int? Creator { get; set; }
        public DateTime? CreationDate { get; set; }
        public int? LastModifier { get; set; }
        public DateTime? LastModificationDate { get; set; }
        public int? FiscalYearRef { get; set; }
        public string? Description { get; set; }
    }
}
