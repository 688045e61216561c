/*
 * Shapes the input for creating an inventory purchase invoice: a header of references, amounts and
 * totals, plus a list of item rows. Every member is nullable, so a partly filled payload binds
 * without error, and any required-field checks fall to whatever consumes it. Amounts are decimal,
 * so base-currency and per-row values are held in base ten without binary rounding.
 */
namespace Torleza.Modules.INV.DataModels.InventoryPurchaseInvoice;

public class DataModelsCreateInventoryPurchaseInvoice
{
    public int? InventoryPurchaseInvoiceID { get; set; }

    public int? VendorDLRef { get; set; }

    public int? Number { get; set; }

    public int? InvoiceNumber { get; set; }

    public DateTime? Date { get; set; }

    public int? CurrencyRef { get; set; }

    public decimal? CurrencyRate { get; set; }

    public decimal? TotalPrice { get; set; }

    public decimal? TotalPriceInBaseCurrency { get; set; }

    public decimal? TotalTax { get; set; }

    public decimal? TotalDuty { get; set; }

    public decimal? TotalTransportPrice { get; set; }

    public decimal? TotalNetPrice { get; set; }

    public decimal? TotalNetPriceInBaseCurrency { get; set; }

    public int? PaymentHeaderRef { get; set; }

    public int? Type { get; set; }

    public int? PartyAddressRef { get; set; }

    public string? Description { get; set; }

    /// <summary>
    /// Left null when no rows are sent, because nothing here creates an empty list. A consumer must
    /// handle null as well as empty.
    /// </summary>
    public List<DataModelsCreateInventoryPurchaseInvoiceItem>? InventoryPurchaseInvoiceItem { get; set; }
}

/// <summary>
/// One row of the invoice. It has no field pointing back to its header, so it is tied to an invoice
/// only by being in that header's list.
/// </summary>
public class DataModelsCreateInventoryPurchaseInvoiceItem
{
    public int? RowNumber { get; set; }

    public int? ItemRef { get; set; }

    public decimal? Quantity { get; set; }

    public decimal? SecondaryQuantity { get; set; }

    public decimal? RemainingQuantity { get; set; }

    public decimal? RemainingSecondaryQuantity { get; set; }

    public decimal? CurrencyRate { get; set; }

    public decimal? Fee { get; set; }

    public decimal? FeeInBaseCurrency { get; set; }

    public decimal? Price { get; set; }

    public decimal? PriceInBaseCurrency { get; set; }

    public decimal? Discount { get; set; }

    public decimal? DiscountInBaseCurrentcy { get; set; }

    public decimal? Addition { get; set; }

    public decimal? AdditionInBaseCurrency { get; set; }

    public decimal? Tax { get; set; }

    public decimal? TaxInBaseCurrency { get; set; }

    public decimal? Duty { get; set; }

    public decimal? DutyInBaseCurrency { get; set; }

    public decimal? TransportPrice { get; set; }

    public decimal? TransportTax { get; set; }

    public decimal? TransportDuty { get; set; }

    public string? TransportDescription { get; set; }

    public decimal? NetPriceInBaseCurrency { get; set; }

    public string? Description { get; set; }
}
