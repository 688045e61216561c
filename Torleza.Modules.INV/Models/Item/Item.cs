/*
 * Property bag for one inventory item: code, titles and barcode, primary and secondary units with
 * their ratio, stock limits, tracing, tax and duty settings, stock and group references, and
 * weight and volume. ItemService fills only a subset of these when creating an item.
 */
namespace Torleza.Modules.INV.Models.Item
{
    public class Item
    {
        public int ItemID { get; set; }
        public int Type { get; set; }
        public string? Code { get; set; }
        public string? Title { get; set; }
        public string? Title_En { get; set; }
        public string? BarCode { get; set; }
        public int? UnitRef { get; set; }
        public int? SecondaryUnitRef { get; set; }
        public bool IsUnitRatioConstant { get; set; }
        /// <summary>
        /// A float, unlike the decimal amounts elsewhere in this class.
        /// </summary>
        public float? UnitsRatio { get; set; }
        public decimal? MinimumAmount { get; set; }
        public decimal? MaximumAmount { get; set; }
        public bool CanHaveTracing { get; set; }
        public int? TracingCategoryRef { get; set; }
        public bool IsPricingBasedOnTracing { get; set; }
        public bool TaxExempt { get; set; }
        public bool TaxExemptPurchase { get; set; }
        public bool Sellable { get; set; }
        public int? DefaultStockRef { get; set; }
        public int? PurchaseGroupRef { get; set; }
        public int? SaleGroupRef { get; set; }
        public int? CompoundBarcodeRef { get; set; }
        /// <summary>
        /// ItemService sets this and Sellable to true when the create request leaves them null.
        /// </summary>
        public bool IsActive { get; set; }
        /// <summary>
        /// Non-nullable, so it reads 0 when unset; ItemService's create does not assign it.
        /// </summary>
        public decimal TaxRate { get; set; }
        public decimal DutyRate { get; set; }
        public bool SerialTracking { get; set; }
        public int? ItemCategoryRef { get; set; }
        public int? AccountSLRef { get; set; }
        public int? CodingGroupRef { get; set; }
        public decimal? Weight { get; set; }
        public decimal? Volume { get; set; }
        public string? IranCode { get; set; }
        public decimal? ConsumerFee { get; set; }
    }
}
