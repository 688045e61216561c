/*
 * Holds a purchase invoice as read back, with its item rows nested in a list. Core header and row
 * fields typed as plain int, decimal or DateTime are non-nullable, so they cannot hold null and
 * read as zero or DateTime.MinValue when unset. Optional amounts and references stay nullable.
 * Extra string fields carry titles, codes and voucher text alongside the numeric references.
 */
namespace Torleza.Modules.INV.DataModels.InventoryPurchaseInvoice;

public class DataModelsGetInventoryPurchaseInvoice
{
    public int InventoryPurchaseInvoiceID { get; set; }

    public int VendorDLRef { get; set; }

    public int Number { get; set; }

    public int? InvoiceNumber { get; set; }

    public DateTime Date { get; set; }

    public int CurrencyRef { get; set; }

    public decimal CurrencyRate { get; set; }

    public decimal? TotalPrice { get; set; }

    public decimal? TotalPriceInBaseCurrency { get; set; }

    public decimal? TotalTax { get; set; }

    public decimal? TotalDuty { get; set; }

    public decimal? TotalTransportPrice { get; set; }

    public decimal? TotalNetPrice { get; set; }

    public decimal? TotalNetPriceInBaseCurrency { get; set; }

    /// <summary>
    /// This total, the next one and FiscalYearRef below have no counterpart in the create model, so
    /// they cannot be supplied through that payload.
    /// </summary>
    public decimal? TotalWithHoldingTaxAmount { get; set; }

    public decimal? TotalInsuranceAmount { get; set; }

    public int FiscalYearRef { get; set; }

    public int? PaymentHeaderRef { get; set; }

    public int Type { get; set; }

    public int? PartyAddressRef { get; set; }

    public string? Description { get; set; }


    /// <summary>
    /// These descriptive strings have no counterpart in the create model. They are nullable and
    /// stay null unless the reader fills them.
    /// </summary>
    public string? AccountTitle { get; set; }
    public string? AccountCode { get; set; }
    public string? VoucherDescription { get; set; }
    public string? VoucherNumber { get; set; }

    public string? VendorDLTitle { get; set; }
    public string? VendorDLCode { get; set; }

    /// <summary>
    /// Initialised to an empty list, so a fresh instance never holds null here and can be added to
    /// or enumerated directly.
    /// </summary>
    public List<DataModelsGetInventoryPurchaseInvoiceItem> InventoryPurchaseInvoiceItem { get; set; } = new();
}

/// <summary>
/// Unlike the create row, this row carries its own ID and InventoryPurchaseInvoiceRef. That lets a
/// row be matched back to its header after it is taken out of the list.
/// </summary>
public class DataModelsGetInventoryPurchaseInvoiceItem
{
    public int InventoryPurchaseInvoiceItemID { get; set; }

    public int InventoryPurchaseInvoiceRef { get; set; }

    public int RowNumber { get; set; }

    public int ItemRef { get; set; }

    public decimal Quantity { get; set; }

    public decimal? SecondaryQuantity { get; set; }

    public decimal RemainingQuantity { get; set; }

    public decimal? RemainingSecondaryQuantity { get; set; }

    public decimal CurrencyRate { get; set; }

    public decimal Fee { get; set; }

    public decimal? FeeInBaseCurrency { get; set; }

    public decimal Price { get; set; }

    public decimal? PriceInBaseCurrency { get; set; }

    public decimal? Discount { get; set; }

    public decimal? DiscountInBaseCurrentcy { get; set; }

    public decimal? Addition { get; set; }

    public decimal? AdditionInBaseCurrency { get; set; }

    public decimal? Tax { get; set; }

    public decimal? TaxInBaseCurrency { get; set; }

    public decimal? Duty { get; set; }

    public decimal? DutyInBaseCurrency { get; set; }

    /// <summary>
    /// Each transport amount here has an InBaseCurrency twin. The create row has no such twin for
    /// transport price, tax or duty.
    /// </summary>
    public decimal? TransportPrice { get; set; }

    public decimal? TransportPriceInBaseCurrency { get; set; }

    public decimal? TransportTax { get; set; }

    public decimal? TransportTaxInBaseCurrency { get; set; }

    public decimal? TransportDuty { get; set; }

    public decimal? TransportDutyInBaseCurrency { get; set; }

    public string? TransportDescription { get; set; }

    public decimal? NetPriceInBaseCurrency { get; set; }

    public string? Description { get; set; }

    public string? ItemCode { get; set; }
    public string? ItemTitle { get; set; }
    public decimal? NetPrice { get; set; }
}
