using System;

namespace Torleza.Modules.SLS.DataModels.Invoice
{
    /// <summary>
    /// Invoice header payload. Every member is nullable, so omitted fields bind as null, while the
    /// stored Invoice model uses non-nullable defaults.
    /// </summary>
    public class DataModelsCreateInvoice
    {
        public int? InvoiceID { get; set; }
        /// <summary>
        /// QuotationRef and OrderRef are both optional links, so an invoice may carry either, both
        /// or none.
        /// </summary>
        public int? QuotationRef { get; set; }
        public int? OrderRef { get; set; }
        public int? CustomerPartyRef { get; set; }
        public int? SaleTypeRef { get; set; }
        public int? PartyAddressRef { get; set; }
        public int? Number { get; set; }
        public DateTime? Date { get; set; }
        public int? CurrencyRef { get; set; }
        public int? SLRef { get; set; }
        public int? DeliveryLocationRef { get; set; }
        /// <summary>
        /// State and SettlementType are plain ints, and their allowed values are not defined here.
        /// </summary>
        public int? State { get; set; }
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
        public string? Guid { get; set; }
        public bool? BaseOnInventoryDelivery { get; set; }
        public string? Description { get; set; }
        /// <summary>
        /// This is nullable here and in the stored model, so an invoice may lack this timestamp.
        /// </summary>
        public DateTime? TaxPayerBillIssueDateTime { get; set; }
        public string? CustomerRealName { get; set; }
        public string? CustomerRealName_En { get; set; }
        public int? AgreementRef { get; set; }
        public decimal? AdditionFactor_VatEffective { get; set; }
        public decimal? AdditionFactorInBaseCurrency_VatEffective { get; set; }
        public decimal? AdditionFactor_VatIneffective { get; set; }
        public decimal? AdditionFactorInBaseCurrency_VatIneffective { get; set; }
        public int? SettlementType { get; set; }
        public int? SignatureRef { get; set; }
        /// <summary>
        /// NetPrice sits beside NetPriceInBaseCurrency, and both are carried as sent.
        /// </summary>
        public decimal? NetPrice { get; set; }
    }
}
