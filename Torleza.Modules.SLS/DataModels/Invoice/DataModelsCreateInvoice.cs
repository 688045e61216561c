/*
 * Input shape for an invoice header, sent with its line items in CreateInvoiceRequest. Every int,
 * decimal, date and bool member is nullable, so a caller may leave any of them out, and the field
 * then reads null rather than 0 or DateTime.MinValue. Amounts come in plain and InBaseCurrency
 * pairs next to Rate.
 */
using System;

namespace Torleza.Modules.SLS.DataModels.Invoice
{
    public class DataModelsCreateInvoice
    {
        public int? InvoiceID { get; set; }
        public int? QuotationRef { get; set; }
        public int? OrderRef { get; set; }
        public int? CustomerPartyRef { get; set; }
        public int? SaleTypeRef { get; set; }
        public int? PartyAddressRef { get; set; }
        public int? Number { get; set; }
        public DateTime? Date { get; set; }
        public int? CurrencyRef { get; set; }
        /// <summary>
        /// When not set, the service takes the SL of the configured defaults.
        /// </summary>
        public int? SLRef { get; set; }
        public int? DeliveryLocationRef { get; set; }
        public int? State { get; set; }
        /// <summary>
        /// Price, Discount, Addition, Tax and Duty each have an InBaseCurrency twin; nothing in
        /// this type derives one from the other using Rate, so each holds only what the caller
        /// sets.
        /// </summary>
        public decimal? Price { get; set; }
        public decimal? PriceInBaseCurrency { get; set; }
        public decimal? Discount { get; set; }
        public decimal? DiscountInBaseCurrency { get; set; }
        public decimal? Addition { get; set; }
        public decimal? AdditionInBaseCurrency { get; set; }
        public decimal? Tax { get; set; }
        public decimal? TaxInBaseCurrency { get; set; }
        public decimal? Duty { get; set; }
        public decimal? DutyInBaseCurrency { get; set; }
        public decimal? NetPriceInBaseCurrency { get; set; }
        public decimal? Rate { get; set; }
        public int? Version { get; set; }
        public int? Creator { get; set; }
        public DateTime? CreationDate { get; set; }
        public int? LastModifier { get; set; }
        public DateTime? LastModificationDate { get; set; }
        public int? FiscalYearRef { get; set; }
        public int? VoucherRef { get; set; }
        public bool? ShouldControlCustomerCredit { get; set; }
        /// <summary>
        /// Guid is a string, not System.Guid, so this type does no format check on it.
        /// </summary>
        public string? Guid { get; set; }
        public bool? BaseOnInventoryDelivery { get; set; }
        /// <summary>
        /// Description lacks ? and an initializer, so it still starts null.
        /// </summary>
        public string Description { get; set; }
        public DateTime? TaxPayerBillIssueDateTime { get; set; }
        /// <summary>
        /// These four customer strings start empty, so an instance built without them holds ""
        /// rather than null; CustomerRealName_En has no initializer and starts null.
        /// </summary>
        public string? CustomerRealName { get; set; } = string.Empty;
        public string? CustomerPartyPhone { get; set; } = string.Empty;
        public string? CustomerPartyIdentificationCode { get; set; } = string.Empty;
        public string? CustomerPartyCode { get; set; } = string.Empty;
        public string? CustomerRealName_En { get; set; }
        public int? AgreementRef { get; set; }
        public decimal? AdditionFactor_VatEffective { get; set; }
        public decimal? AdditionFactorInBaseCurrency_VatEffective { get; set; }
        public decimal? AdditionFactor_VatIneffective { get; set; }
        public decimal? AdditionFactorInBaseCurrency_VatIneffective { get; set; }
        public int? SettlementType { get; set; }
        public int? SignatureRef { get; set; }
        public decimal? NetPrice { get; set; }
    }
}
