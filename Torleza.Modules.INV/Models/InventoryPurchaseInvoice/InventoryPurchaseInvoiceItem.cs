/*
 * Property bag for one inventory purchase invoice line: it refers to its invoice, item, tracing
 * and purchase order line, holds quantities in primary and secondary units with remaining amounts,
 * and pairs each money figure, from fee and price through discount, addition, tax, duty,
 * transport, insurance and withholding tax to net price, with a base-currency twin next to a
 * currency rate.
 */
namespace Torleza.Modules.INV.Models.InventoryPurchaseInvoice
{
    public class InventoryPurchaseInvoiceItem
    {
        /// <summary>
        /// Every member, the id included, is nullable, so unset values read as null rather than 0.
        /// </summary>
        public int? InventoryPurchaseInvoiceItemID { get; set; }
        public int? InventoryPurchaseInvoiceRef { get; set; }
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
        /// <summary>
        /// Spelled DiscountInBaseCurrentcy; anything that binds by property name has to use that
        /// exact spelling.
        /// </summary>
        public decimal? DiscountInBaseCurrentcy { get; set; }
        public decimal? Addition { get; set; }
        public decimal? AdditionInBaseCurrency { get; set; }
        public decimal? Tax { get; set; }
        public decimal? TaxInBaseCurrency { get; set; }
        public decimal? Duty { get; set; }
        public decimal? DutyInBaseCurrency { get; set; }
        public decimal? TransportPrice { get; set; }
        public decimal? TransportPriceInBaseCurrency { get; set; }
        public decimal? TransportTax { get; set; }
        public decimal? TransportTaxInBaseCurrency { get; set; }
        public decimal? TransportDuty { get; set; }
        public decimal? TransportDutyInBaseCurrency { get; set; }
        public string? TransportDescription { get; set; }
        public decimal? NetPriceInBaseCurrency { get; set; }
        public string? Description { get; set; }
        public string? Description_En { get; set; }
        public int? Version { get; set; }
        public int? CostServiceAccountSLRef { get; set; }
        public decimal? InsuranceAmount { get; set; }
        public decimal? InsuranceAmountInBaseCurrency { get; set; }
        public decimal? WithHoldingTaxAmount { get; set; }
        public decimal? WithHoldingTaxAmountInBaseCurrency { get; set; }
        public int? TracingRef { get; set; }
        public int? PurchaseOrderItemRef { get; set; }
        /// <summary>
        /// No member here computes NetPrice or its base-currency twin from the other amounts;
        /// whoever fills the object sets them.
        /// </summary>
        public decimal? NetPrice { get; set; }
    }
}
