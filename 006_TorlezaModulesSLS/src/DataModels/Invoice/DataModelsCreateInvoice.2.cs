namespace Torleza.Modules.SLS.DataModels.Invoice
{
    /// <summary>
    /// Input shape for an invoice header. The controller's Save accepts it when CustomerPartyRef is
    /// positive or one of the code, phone or identification code strings is set.
    /// </summary>
    public class DataModelsCreateInvoice
    {
        public int? InvoiceID { get; set; }
        public int? QuotationRef { get; set; }
        public int? CustomerPartyRef { get; set; }
        public int? SaleTypeRef { get; set; }
        public int? PartyAddressRef { get; set; }
        public int? Number { get; set; }
        public DateTime? Date { get; set; }
        public int? CurrencyRef { get; set; }
        public decimal? Price { get; set; }
        public decimal? PriceInBaseCurrency { get; set; }
        public decimal? Discount { get; set; }
        public decimal? DiscountInBaseCurrency { get; set; }
        public decimal? DutyInBaseCurrency { get; set; }
        public decimal? Duty { get; set; }
        public decimal? Addition { get; set; }
        public decimal? AdditionInBaseCurrency { get; set; }
        public decimal? Tax { get; set; }
        public decimal? TaxInBaseCurrency { get; set; }
        public decimal? Rate { get; set; }
        public int? Creator { get; set; }
        public int? FiscalYearRef { get; set; }
        /// <summary>
        /// Carried as is; nothing shown reads it.
        /// </summary>
        public int? SLRef { get; set; }
		/// <summary>
		/// Non-nullable string with no initialiser, so it is null when the caller omits it.
		/// </summary>
		public string Description { get; set; }
        public decimal? NetPrice { get; set; }
        /// <summary>
        /// These default to an empty string only when the property is absent from the request. An
        /// explicit JSON null still sets null, which Save also rejects.
        /// </summary>
        public string? CustomerRealName { get; set; } = string.Empty;
        public string? CustomerPartyPhone { get; set; } = string.Empty;
        public string? CustomerPartyIdentificationCode { get; set; } = string.Empty;
        public string? CustomerPartyCode { get; set; } = string.Empty;
    }
}
