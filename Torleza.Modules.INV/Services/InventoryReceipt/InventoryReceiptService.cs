/*
 * Normalises an inventory receipt request and stores it through the repository, and passes delete
 * and query requests straight through. CreateInventoryReceiptAsync first replaces zero, negative,
 * null and placeholder-text values on the incoming header. It then builds the header model and one
 * item model per incoming line, numbering the lines from 1. ApplyDefaultsIfEmpty then fills the
 * header's fiscal year, creator and modifier from configured defaults. The repository's integer
 * result is returned to the caller.
 */
using Torleza.Modules.INV.DataModels.InventoryReceipt;
using Torleza.Modules.INV.DTOs.InventoryReceipt;
using Torleza.Modules.INV.Models.InventoryReceipt;
using Torleza.Modules.INV.Repositories.InventoryReceipt;
using Torleza.Modules.Shared.Models;
using Microsoft.Extensions.Options;

namespace Torleza.Modules.INV.Services.InventoryReceipt
{
    public class InventoryReceiptService : IInventoryReceiptService
    {
        private readonly IInventoryReceiptRepository _inventoryReceiptRepository;
        private readonly TorlezaSettings _settings;

        public InventoryReceiptService(IInventoryReceiptRepository inventoryReceiptRepository, IOptions<TorlezaSettings> settings)
        {
            _inventoryReceiptRepository = inventoryReceiptRepository;
            // The options value is read once here, so later calls all use the settings captured at
            // construction.
            _settings = settings.Value;
        }

        /// <summary>
        /// Items are read from receipt.InventoryReceiptItem, and each header field is cleaned in
        /// place on the incoming object before being copied to the model.
        /// </summary>
        public async Task<int> CreateInventoryReceiptAsync(DataModelsCreateInventoryReceipt receipt, List<DataModelsCreateInventoryReceiptItem> items)
        {

            // Non-positive IDs become null, so a caller sending 0 or -1 is treated the same as one
            // sending nothing.
            if (receipt.InventoryReceiptID <= 0) receipt.InventoryReceiptID = null;
            // Only a missing date is defaulted; the model later keeps just the calendar day, so a
            // supplied 14:30 timestamp is stored as midnight of that day.
            if (receipt.Date == null) { receipt.Date = DateTime.Now; }
            if (receipt.IsReturn == null) { receipt.IsReturn = false; }
            // The comparison is exact and case-sensitive, so "  " (two spaces) or "sTRING" are
            // kept as real descriptions.
            if (receipt.Description == "" ||
                receipt.Description == " " ||
                receipt.Description == "String" ||
                receipt.Description == "string" ||
                receipt.Description == "STRING" ||
                receipt.Description == "NULL" ||
                receipt.Description == "null" ||
                receipt.Description == "Null") { receipt.Description = null; }
            // Type and PurchaseType fall back to 1 rather than null, so a value of 0 or -3 becomes
            // 1.
            if (receipt.Type == null ||
                receipt.Type <= 0) { receipt.Type = 1; }
            if (receipt.AccountingVoucherRef == null ||
                receipt.AccountingVoucherRef <= 0) { receipt.AccountingVoucherRef = null; }
            if (receipt.BaseImportPurchaseInvoiceRef == null ||
                receipt.BaseImportPurchaseInvoiceRef <= 0) { receipt.BaseImportPurchaseInvoiceRef = null; }
            if (receipt.BaseInventoryDeliveryRef == null ||
                receipt.BaseInventoryDeliveryRef <= 0) { receipt.BaseInventoryDeliveryRef = null; }
            if (receipt.BasePurchaseInvoiceRef == null ||
                receipt.BasePurchaseInvoiceRef <= 0) { receipt.BasePurchaseInvoiceRef = null; }
            if (receipt.Number == null ||
                receipt.Number <= 0) { receipt.Number = null; }
            if (receipt.IsWastage == null) { receipt.IsWastage = false; }
            if (receipt.DelivererDLRef == null ||
                receipt.DelivererDLRef <= 0) { receipt.DelivererDLRef = null; }
            if (receipt.PurchaseType == null ||
                receipt.PurchaseType <= 0) { receipt.PurchaseType = 1; }
            if (receipt.StockRef == null ||
                receipt.StockRef <= 0) { receipt.StockRef = null; }
            // The money totals are clamped at zero; for example a TotalDuty of -50 is stored as 0,
            // not as null.
            if (receipt.TotalDuty == null ||
                receipt.TotalDuty <= 0) { receipt.TotalDuty = 0; }
            if (receipt.TotalOtherCost == null ||
                receipt.TotalOtherCost <= 0) { receipt.TotalOtherCost = 0; }
            if (receipt.TotalPrice == null ||
                receipt.TotalPrice <= 0) { receipt.TotalPrice = 0; }
            if (receipt.TotalTax == null ||
                receipt.TotalTax <= 0) { receipt.TotalTax = 0; }
            if (receipt.TotalReturnedPrice == null ||
                receipt.TotalReturnedPrice <= 0) { receipt.TotalReturnedPrice = 0; }
            if (receipt.TotalTransportPrice == null ||
                receipt.TotalTransportPrice <= 0) { receipt.TotalTransportPrice = 0; }
            if (receipt.TransporterDLRef == null ||
                receipt.TransporterDLRef <= 0) { receipt.TransporterDLRef = null; }
            if (receipt.TransportBrokerSLAccountRef == null ||
                receipt.TransportBrokerSLAccountRef <= 0) { receipt.TransportBrokerSLAccountRef = null; }
            if (receipt.PaymentHeaderRef == null ||
                receipt.PaymentHeaderRef <= 0) { receipt.PaymentHeaderRef = null; }


            // FiscalYearRef, Creator and LastModifier start at 0 so ApplyDefaultsIfEmpty replaces
            // them; StockRef and Number become 0 when still null after cleaning. SLAccountRef,
            // TotalNetPrice and TotalReturnedNetPrice are copied without any cleaning.
            var inventoryReceipt = new Models.InventoryReceipt.InventoryReceipt
            {
                InventoryReceiptID = 0,
                Date = receipt.Date.Value.Date,
                Description = receipt.Description,
                Version = 1,
                Type = receipt.Type ?? 1,
                StockRef = receipt.StockRef ?? 0,
                DelivererDLRef = receipt.DelivererDLRef,
                TransporterDLRef = receipt.TransporterDLRef,
                FiscalYearRef = 0,
                Creator = 0,
                TotalDuty = receipt.TotalDuty,
                Number = receipt.Number ?? 0,
                IsWastage = receipt.IsWastage ?? false,
                BaseInventoryDeliveryRef = receipt.BaseInventoryDeliveryRef,
                AccountingVoucherRef = receipt.AccountingVoucherRef,
                BaseImportPurchaseInvoiceRef = receipt.BaseImportPurchaseInvoiceRef,
                BasePurchaseInvoiceRef = receipt.BasePurchaseInvoiceRef,
                CreationDate = DateTime.Now,
                CreatorForm = 1,
                IsReturn = receipt.IsReturn ?? false,
                LastModificationDate = DateTime.Now,
                LastModifier = 0,
                PaymentHeaderRef = receipt.PaymentHeaderRef,
                PurchaseType = receipt.PurchaseType ?? 1,
                SLAccountRef = receipt.SLAccountRef,
                TotalNetPrice = receipt.TotalNetPrice,
                TotalOtherCost = receipt.TotalOtherCost,
                TotalPrice = receipt.TotalPrice,
                TotalReturnedNetPrice = receipt.TotalReturnedNetPrice,
                TotalReturnedPrice = receipt.TotalReturnedPrice,
                TotalTax = receipt.TotalTax,
                TotalTransportPrice = receipt.TotalTransportPrice,
                TransportBrokerSLAccountRef = receipt.TransportBrokerSLAccountRef,
            };
            var inventoryReceiptItems = new List<InventoryReceiptItem>();
            // A null or empty item list produces an empty list, and the header is still inserted.
            if (receipt.InventoryReceiptItem != null && receipt.InventoryReceiptItem.Count > 0)
            {
                // Row numbers follow input order from 1, so three incoming lines become rows 1, 2
                // and 3.
                var rowNum = 1;
                foreach (var item in receipt.InventoryReceiptItem)
                {
                    // NetPrice, ParityCheck, the weighing and order references, and the other-cost
                    // amounts are fixed to null or zero rather than taken from the request. A null
                    // quantity or remaining quantity starts as 0, and a null ItemRef becomes 0.
                    var inventoryReceiptItem = new InventoryReceiptItem
                    {
                        DutyCurrencyValue = item.DutyCurrencyValue,
                        Price = item.Price,
                        TransportDuty = item.TransportDuty,
                        TransportPrice = item.TransportPrice,
                        TracingRef = item.TracingRef,
                        TransportDescription = item.TransportDescription,
                        TransportTax = item.TransportTax,
                        TaxCurrencyValue = item.TaxCurrencyValue,
                        Tax = item.Tax,
                        SecondaryQuantity = item.SecondaryQuantity,
                        RowNumber = rowNum,
                        Base = item.Base,
                        Version = 1,
                        ReturnedPrice = item.ReturnedPrice,
                        ReturnedNetPrice = item.ReturnedNetPrice,
                        ReturnedFee = item.ReturnedFee,
                        ReturnBase = item.ReturnBase,
                        RemainingQuantity = item.RemainingQuantity ?? 0,
                        Quantity = item.Quantity ?? 0,
                        ProductOrderRef = null,
                        ParityCheck = null,
                        NetPrice = null,
                        ItemRef = item.ItemRef ?? 0,
                        IsReturn = item.IsReturn ?? false,
                        OtherCostsAmount = decimal.Zero,
                        ImportOrderFinalFee = decimal.Zero,
                        Duty = item.Duty,
                        Fee = item.Fee,
                        Description_En = item.Description,
                        Description = item.Description,
                        CurrencyRef = item.CurrencyRef,
                        CurrencyRate = item.CurrencyRate,
                        CurrencyValue = item.CurrencyValue,
                        RemainingSecondaryQuantity = item.RemainingSecondaryQuantity,
                        BasePurchaseInvoiceItemRef = item.BasePurchaseInvoiceItemRef,
                        BaseImportPurchaseInvoiceItemRef = item.BaseImportPurchaseInvoiceItemRef,
                        AllotmenedOtherCostInBaseCurrency = null,
                        ServiceInventoryPurchaseInvoiceRef = null,
                        WeighingRef = null,
                        InventoryReceiptItemID = 0,
                        InventoryReceiptRef = 0,
                        InventoryDeliveryItemRef = null
                    };
                    // Description_En has already been set from the raw text, so only Description
                    // is blanked; a line sent as "string" keeps "string" in Description_En.
                    if (item.Description == "" ||
                        item.Description == " " ||
                        item.Description == "String" ||
                        item.Description == "string" ||
                        item.Description == "STRING" ||
                        item.Description == "NULL" ||
                        item.Description == "null" ||
                        item.Description == "Null") { inventoryReceiptItem.Description = null; }
                    if (item.IsReturn == null) { item.IsReturn = false; }
                    // A null or negative quantity becomes 1, while an explicit 0 stays 0 from the
                    // initializer above.
                    if (item.Quantity == null || item.Quantity < decimal.Zero) { inventoryReceiptItem.Quantity = decimal.One; }
                    // Only negative currency references are cleared; 0 passes through unchanged.
                    if (item.CurrencyRef == null || item.CurrencyRef < 0) { inventoryReceiptItem.CurrencyRef = null; }
                    inventoryReceiptItems.Add(inventoryReceiptItem);
                    rowNum++;
                }
            }

            // Defaults run after both models are built so the zero header values set above are the
            // ones replaced.
            ApplyDefaultsIfEmpty(inventoryReceipt, inventoryReceiptItems);

            // Header and items are passed together in one repository call, and its integer result
            // is returned unchanged.
            return await _inventoryReceiptRepository.InsertInventoryReceiptAsync(inventoryReceipt, inventoryReceiptItems);
        }

        public async Task<int> DeleteInventoryReceiptAsync(DataModelsDeleteInventoryReceipt receipt)
        {
            // No cleaning or checks happen here; the request goes to the repository as received.
            return await _inventoryReceiptRepository.DeleteInventoryReceiptAsync(receipt);
        }

        public async Task<List<DataModelsGetInventoryReceipt>> GetInventoryReceiptAsync(GetInventoryReceiptRequest request)
        {
            // The request and the returned list are passed through without filtering or mapping.
            return await _inventoryReceiptRepository.GetInventoryReceiptAsync(request);
        }

        /// <summary>
        /// Fills header and item fields that are still zero or negative and leaves positive values
        /// untouched.
        /// </summary>
        private void ApplyDefaultsIfEmpty(
            Models.InventoryReceipt.InventoryReceipt receipt,
            List<InventoryReceiptItem> items)
        {
            // Defaults come from the settings captured at construction.
            var defaults = _settings.Defaults;

            // Header
            if (receipt.FiscalYearRef <= 0) receipt.FiscalYearRef = defaults.FiscalYearRef;
            // With Creator at 0 from CreateInventoryReceiptAsync, the configured UserRef is used.
            if (receipt.Creator <= 0) receipt.Creator = defaults.UserRef;
            // This must follow the Creator line so the modifier copies the already-defaulted
            // creator, not 0.
            if (receipt.LastModifier <= 0) receipt.LastModifier = receipt.Creator;
            // Always overwritten, so this replaces the value set while building the model.
            receipt.LastModificationDate = DateTime.Now;
            if (receipt.Version <= 0) receipt.Version = 1;

            // Items
            foreach (var item in items)
            {
                // IndexOf plus one gives the 1-based position in the list, matching the numbering
                // used when the rows were built.
                if (item.RowNumber <= 0) item.RowNumber = items.IndexOf(item) + 1;
                if (item.Version <= 0) item.Version = 1;
            }
        }
    }
}
