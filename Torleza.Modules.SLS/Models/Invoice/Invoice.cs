/*
 * Stored invoice header. Keys, Date, State, Price, PriceInBaseCurrency, the addition factors,
 * NetPriceInBaseCurrency, Rate, SettlementType and the audit fields are non-nullable and read 0,
 * false or DateTime.MinValue when unset. Discount, Addition, Tax, Duty and their base-currency
 * twins, NetPrice and the optional references stay nullable.
 */
using System;

namespace Torleza.Modules.SLS.Models.Invoice
{
    public class Invoice
    {
        public int InvoiceID { get; set; }
        public int? QuotationRef { get; set; }
        public int? OrderRef { get; set; }
        public int CustomerPartyRef { get; set; }
        public int SaleTypeRef { get; set; }
        public int? PartyAddressRef { get; set; }
        /// <summary>
        /// Number is int here but int? in DataModelsCreateInvoice, so a copy from that input must
        /// supply a value when it is null, or the header keeps 0.
        /// </summary>
        public int Number { get; set; }
        public DateTime Date { get; set; }
        public int CurrencyRef { get; set; }
        public int SLRef { get; set; }
        public int DeliveryLocationRef { get; set; }
        public int State { get; set; }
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
        public bool ShouldControlCustomerCredit { get; set; }
        /// <summary>
        /// Guid is a string without initializer, so it starts null even though the customer names
        /// below start empty.
        /// </summary>
        public string Guid { get; set; }
        public bool? BaseOnInventoryDelivery { get; set; }
        public string Description { get; set; }
        public DateTime? TaxPayerBillIssueDateTime { get; set; }
        /// <summary>
        /// Both names start as empty strings, so a header read without them holds "" instead of
        /// null.
        /// </summary>
        public string CustomerRealName { get; set; } = string.Empty;
        public string CustomerRealName_En { get; set; } = string.Empty;
        public int? AgreementRef { get; set; }
        public int SettlementType { get; set; }
        public int? SignatureRef { get; set; }
        public decimal? NetPrice { get; set; }
    }
}
