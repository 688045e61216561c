namespace Torleza.Modules.SLS.DataModels.Quotation
{
 /// <summary>
 /// Input shape for a quotation header. Every key is nullable, so a caller may identify the
 /// customer by ref, code, phone or identification code.
 /// </summary>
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
    /// <summary>
    /// Price, Discount, Addition, Tax and Duty are non-nullable and become 0 when omitted. Their
    /// *InBaseCurrency counterparts stay null instead.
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
    public decimal? NetPrice { get; set; }
    public decimal? Rate { get; set; }
    public int? Creator { get; set; }
    public bool? Closed { get; set; }
    public int? FiscalYearRef { get; set; }

 }
}
