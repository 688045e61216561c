/*
 * Builds purchase invoice records from incoming data and passes delete and query calls through to
 * the repository. CreateInventoryPurchaseInvoiceAsync copies the header and each item into model
 * objects and treats zero or negative numbers as absent. It numbers the item rows from 1, then
 * lets ApplyDefaultsIfEmpty fill remaining gaps from the configured defaults. A single repository
 * insert then receives the header and its items together. GetInventoryPurchaseInvoiceAsync applies
 * the same non-positive-means-absent rule to its request filters before querying.
 */
using Microsoft.Extensions.Options;
using Torleza.Modules.INV.DataModels.InventoryPurchaseInvoice;
using Torleza.Modules.INV.DTOs.InventoryPurchaseInvoice;
using Torleza.Modules.INV.Models.InventoryPurchaseInvoice;
using Torleza.Modules.INV.Repositories.InventoryPurchaseInvoice;
using Torleza.Modules.Shared.Models;

namespace Torleza.Modules.INV.Services.InventoryPurchaseInvoice
{
    using InventoryPurchaseInvoice = Torleza.Modules.INV.Models.InventoryPurchaseInvoice.InventoryPurchaseInvoice;

    // ServiceImpl
    public class InventoryPurchaseInvoiceService : IInventoryPurchaseInvoiceService
    {
        // Repository
        private readonly IInventoryPurchaseInvoiceRepository _inventoryPurchaseInvoiceRepository;

        // Settings
        private readonly TorlezaSettings _settings;

        public InventoryPurchaseInvoiceService(
        IInventoryPurchaseInvoiceRepository inventoryPurchaseInvoiceRepository,
        IOptions<TorlezaSettings> settings)
        {
            _inventoryPurchaseInvoiceRepository = inventoryPurchaseInvoiceRepository;
            // The settings snapshot is taken once here, and ApplyDefaultsIfEmpty reads its
            // Defaults on every create call made on this instance.
            _settings = settings.Value;
        }

        /// <summary>
        /// Normalizes the header, then the items, then applies defaults, and returns whatever
        /// InsertInventoryPurchaseInvoiceAsync returns; a null or empty items list still inserts
        /// the header, with an empty item list.
        /// </summary>
        public async Task<int> CreateInventoryPurchaseInvoiceAsync(DataModelsCreateInventoryPurchaseInvoice invoice, List<DataModelsCreateInventoryPurchaseInvoiceItem> items)
        {
            // Used as the fallback for both an item's currency rate and its secondary quantity, so
            // either one becomes 1 when missing or non-positive.
            int factorCurrencyRate = 1;
            // FiscalYearRef, Creator, Version, LastModifier and the audit dates are not copied
            // from the input; ApplyDefaultsIfEmpty sets them when they are null or non-positive.
            InventoryPurchaseInvoice invoicePurchase = new()
            {
                InventoryPurchaseInvoiceID = invoice.InventoryPurchaseInvoiceID, VendorDLRef = invoice.VendorDLRef, Number = invoice.Number, InvoiceNumber = invoice.InvoiceNumber, Date = invoice.Date,
                CurrencyRef = invoice.CurrencyRef, CurrencyRate = invoice.CurrencyRate, TotalPrice = invoice.TotalPrice,
                TotalPriceInBaseCurrency = invoice.TotalPriceInBaseCurrency, TotalTax = invoice.TotalTax, TotalDuty = invoice.TotalDuty,
                TotalTransportPrice = invoice.TotalTransportPrice, TotalNetPrice = invoice.TotalNetPrice, TotalNetPriceInBaseCurrency = invoice.TotalNetPriceInBaseCurrency,
                PaymentHeaderRef = invoice.PaymentHeaderRef, Type = invoice.Type, PartyAddressRef = invoice.PartyAddressRef, Description = invoice.Description
            };
            List<InventoryPurchaseInvoiceItem> invoicePurchaseItems = new();
            // PRE PROCESS
            if (invoice.Number == null || invoice.Number <= 0) invoicePurchase.Number = null;
            // A zero or negative value counts as absent, e.g. a CurrencyRate of 0 becomes null
            // here and then 1 in ApplyDefaultsIfEmpty.
            if (invoice.CurrencyRate == null || invoice.CurrencyRate <= 0) invoicePurchase.CurrencyRate = null;
            // A nulled CurrencyRef is later replaced by the configured default currency.
            if (invoice.CurrencyRef == null || invoice.CurrencyRef <= 0) invoicePurchase.CurrencyRef = null;
            // Unlike the currency fields, these references and the invoice number get no later
            // default and are stored as null.
            if (invoice.InvoiceNumber == null || invoice.InvoiceNumber <= 0) invoicePurchase.InvoiceNumber = null;
            if (invoice.PartyAddressRef == null || invoice.PartyAddressRef <= 0) invoicePurchase.PartyAddressRef = null;
            if (invoice.PaymentHeaderRef == null || invoice.PaymentHeaderRef <= 0) invoicePurchase.PaymentHeaderRef = null;
            if (invoice.Type == null || invoice.Type <= 0) invoicePurchase.Type = null;
            if (invoice.VendorDLRef == null || invoice.VendorDLRef <= 0) invoicePurchase.VendorDLRef = null;
            // Non-positive totals are stored as null rather than 0, and nothing below recomputes
            // them from the items.
            if (invoice.TotalTransportPrice == null || invoice.TotalTransportPrice <= 0) invoicePurchase.TotalTransportPrice = null;
            if (invoice.TotalTax == null || invoice.TotalTax <= 0) invoicePurchase.TotalTax = null;
            if (invoice.TotalPriceInBaseCurrency == null || invoice.TotalPriceInBaseCurrency <= 0) invoicePurchase.TotalPriceInBaseCurrency = null;
            if (invoice.TotalPrice == null || invoice.TotalPrice <= 0) invoicePurchase.TotalPrice = null;
            if (invoice.TotalNetPriceInBaseCurrency == null || invoice.TotalNetPriceInBaseCurrency <= 0) invoicePurchase.TotalNetPriceInBaseCurrency = null;
            if (invoice.TotalNetPrice == null || invoice.TotalNetPrice <= 0) invoicePurchase.TotalNetPrice = null;
            if (invoice.TotalDuty == null || invoice.TotalDuty <= 0) invoicePurchase.TotalDuty = null;
            if (invoice.PartyAddressRef == null || invoice.PartyAddressRef <= 0) invoicePurchase.PartyAddressRef = null;


            // ITEMS
            invoicePurchaseItems = new();
            // When items is null or empty the list stays empty but not null, so the loop in
            // ApplyDefaultsIfEmpty still runs without error.
            if (items != null && items.Count > 0)
            {
                // Row numbers follow the order of the incoming list, starting at 1.
                int currentRowNumber = 1;
                foreach (var itemDto in items)
                {
                    InventoryPurchaseInvoiceItem invoicePurchaseItem = new()
                    {
                        ItemRef = itemDto.ItemRef, Quantity = itemDto.Quantity, SecondaryQuantity = itemDto.SecondaryQuantity,
                        RemainingQuantity = itemDto.RemainingQuantity, RemainingSecondaryQuantity = itemDto.RemainingSecondaryQuantity,
                        CurrencyRate = itemDto.CurrencyRate, Fee = itemDto.Fee, FeeInBaseCurrency = itemDto.FeeInBaseCurrency,
                        Price = itemDto.Price, PriceInBaseCurrency = itemDto.PriceInBaseCurrency, Discount = itemDto.Discount,
                        DiscountInBaseCurrentcy = itemDto.DiscountInBaseCurrentcy, Addition = itemDto.Addition, AdditionInBaseCurrency = itemDto.AdditionInBaseCurrency,
                        Tax = itemDto.Tax, TaxInBaseCurrency = itemDto.TaxInBaseCurrency, Duty = itemDto.Duty, DutyInBaseCurrency = itemDto.DutyInBaseCurrency,
                        TransportPrice = itemDto.TransportPrice, TransportTax = itemDto.TransportTax, TransportDuty = itemDto.TransportDuty,
                        TransportDescription = itemDto.TransportDescription, NetPriceInBaseCurrency = itemDto.NetPriceInBaseCurrency, Description = itemDto.Description
                    };

                    // Placeholder text is matched exactly against this list, so a description such
                    // as "sTring" or two spaces is kept as given.
                    if (itemDto.Description is null or "string" or "String" or "STRING" or "Null" or "NULL" or "null" or "" or " ")
                        invoicePurchaseItem.Description = null;

                    // A missing or non-positive item reference is stored as null; the item is
                    // still added.
                    if (itemDto.ItemRef == null || itemDto.ItemRef <= 0)
                        invoicePurchaseItem.ItemRef = null;

                    // Additions, discounts and taxes, in both currencies, become null rather than
                    // 0 when not positive.
                    if (itemDto.Addition == null || itemDto.Addition <= 0)
                            invoicePurchaseItem.Addition = null;

                    if (itemDto.AdditionInBaseCurrency == null || itemDto.AdditionInBaseCurrency <= 0)
                            invoicePurchaseItem.AdditionInBaseCurrency = null;

                    if (itemDto.CurrencyRate == null || itemDto.CurrencyRate <= 0)
                            invoicePurchaseItem.CurrencyRate = null;

                    // After this step an item's currency rate is either the positive value sent or
                    // 1, never null.
                    if (itemDto.CurrencyRate == null || itemDto.CurrencyRate <= 0)
                            invoicePurchaseItem.CurrencyRate = factorCurrencyRate;

                    if (itemDto.Discount == null || itemDto.Discount <= 0)
                            invoicePurchaseItem.Discount = null;

                    if (itemDto.DiscountInBaseCurrentcy == null || itemDto.DiscountInBaseCurrentcy <= 0)
                            invoicePurchaseItem.DiscountInBaseCurrentcy = null;

                    if (itemDto.Tax == null || itemDto.Tax <= 0)
                            invoicePurchaseItem.Tax = null;

                    if (itemDto.TaxInBaseCurrency == null || itemDto.TaxInBaseCurrency <= 0)
                            invoicePurchaseItem.TaxInBaseCurrency = null;

                    // Fee, fee in base currency and quantity fall back to 0 rather than null; a
                    // missing remaining quantity is left null and later takes the quantity.
                    if (itemDto.Fee == null || itemDto.Fee <= 0)
                            invoicePurchaseItem.Fee = 0;

                    if (itemDto.FeeInBaseCurrency == null || itemDto.FeeInBaseCurrency <= 0)
                            invoicePurchaseItem.FeeInBaseCurrency = 0;

                    if (itemDto.RemainingQuantity == null || itemDto.RemainingQuantity <= 0)
                            invoicePurchaseItem.RemainingQuantity = null;

                    // With a quantity of 0 and no remaining quantity, ApplyDefaultsIfEmpty sets
                    // RemainingQuantity to 0 as well.
                    if (itemDto.Quantity == null || itemDto.Quantity <= 0)
                            invoicePurchaseItem.Quantity = 0;

                            // A missing or non-positive secondary quantity becomes 1, the value
                            // held in factorCurrencyRate.
                            if (itemDto.SecondaryQuantity == null || itemDto.SecondaryQuantity <= 0)
                        invoicePurchaseItem.SecondaryQuantity = factorCurrencyRate;


                    // With three items the rows are numbered 1, 2 and 3 in list order.
                    invoicePurchaseItem.RowNumber = currentRowNumber;

                    if (itemDto.ItemRef == null || itemDto.ItemRef <= 0)
                        invoicePurchaseItem.ItemRef = null;

                    // Every new item starts at version 1, matching the header default set in
                    // ApplyDefaultsIfEmpty.
                    invoicePurchaseItem.Version = 1;
                    currentRowNumber++;
                    invoicePurchaseItems.Add(invoicePurchaseItem);
                }
            }

            // POST PROCESS
            ApplyDefaultsIfEmpty(invoicePurchase, invoicePurchaseItems);

            // The header and all items go to the repository in one call, after defaults have been
            // applied.
            return await _inventoryPurchaseInvoiceRepository.InsertInventoryPurchaseInvoiceAsync(invoicePurchase, invoicePurchaseItems);
        }


        /// <summary>
        /// Passes the request straight to the repository with no checks and returns its result.
        /// </summary>
        public async Task<int> DeleteInventoryPurchaseInvoiceAsync(DataModelsDeleteInventoryPurchaseInvoice invoice)
        {
            return await _inventoryPurchaseInvoiceRepository.DeleteInventoryPurchaseInvoiceAsync(invoice);
        }


        /// <summary>
        /// The filters are rewritten on the caller's request object itself, so after the call any
        /// zero or negative InvoiceNumber, Number, InventoryPurchaseInvoiceID or VendorDLRef reads
        /// as null.
        /// </summary>
        public async Task<List<DataModelsGetInventoryPurchaseInvoice>> GetInventoryPurchaseInvoiceAsync(GetInventoryPurchaseInvoiceRequest request)
        {
            // #### integer ####
            if (request.InvoiceNumber == null || request.InvoiceNumber <= 0) request.InvoiceNumber = null;
            if (request.Number == null || request.Number <= 0) request.Number = null;
            if (request.InventoryPurchaseInvoiceID == null || request.InventoryPurchaseInvoiceID <= 0) request.InventoryPurchaseInvoiceID = null;
            if (request.VendorDLRef == null || request.VendorDLRef <= 0) request.VendorDLRef = null;
            // The normalized request, not a copy, goes to the repository.
            return await _inventoryPurchaseInvoiceRepository.GetInventoryPurchaseInvoiceAsync(request);
        }
        // ==========  SET DEFAULT  ==========	
        private void ApplyDefaultsIfEmpty(InventoryPurchaseInvoice invoice, List<InventoryPurchaseInvoiceItem> items)
        {
            // The base-currency rate of 1 and the starting version of 1 used for both header and
            // items.
            int basicValueOfCurrencyRate = 1;
            int valueOfVersion = 1;
            // ==========  SETTING  ==========	
            DefaultsSettings defaults = _settings.Defaults;

            // ==========  MASTER  ==========	
            // Foreign
            if (invoice.FiscalYearRef == null || invoice.FiscalYearRef <= 0)
                invoice.FiscalYearRef = defaults.FiscalYearRef;

            // Currency, fiscal year and creator fall back to the configured defaults; a value of 0
            // counts as missing, like null.
            if (invoice.CurrencyRef == null || invoice.CurrencyRef <= 0)
                invoice.CurrencyRef = defaults.CurrencyRef;

            if (invoice.Creator == null || invoice.Creator <= 0)
                invoice.Creator = defaults.UserRef;

            // Uses the local date at midnight, so an invoice with no date is dated today.
            if (invoice.Date == null)
                invoice.Date = DateTime.Now.Date;

            // Numerical
            if (invoice.CurrencyRate == null || invoice.CurrencyRate <= 0)
                invoice.CurrencyRate = basicValueOfCurrencyRate;

            // Version is set to 1 only when absent; a positive version already on the model is
            // kept.
            if (invoice.Version == null || invoice.Version <= 0)
                invoice.Version = valueOfVersion;

            // Auto Process
            if (invoice.LastModifier == null || invoice.LastModifier <= 0)
                invoice.LastModifier = invoice.Creator;

            // LastModifier must follow the Creator step above, so an invoice with neither gets the
            // default user for both.
            if (invoice.CreationDate == null)
                invoice.CreationDate = DateTime.Now;

            // Unlike the other fields this is overwritten on every call, whatever value it held.
            invoice.LastModificationDate = DateTime.Now;

            // ==========  ITEM  ==========		
            foreach (InventoryPurchaseInvoiceItem item in items)
            {
                // Foreign
                if (item.CurrencyRate == null || item.CurrencyRate <= 0)
                    item.CurrencyRate = invoice.CurrencyRate;

                // Numerical
                if (item.Version == null || item.Version <= 0)
                    item.Version = valueOfVersion;

                // IndexOf scans the list for each item, so the fallback row number is the item's
                // 1-based position in the list.
                if (item.RowNumber == null || item.RowNumber <= 0)
                    item.RowNumber = items.IndexOf(item) + 1;

                // Copies the quantity, or 0 when the quantity is null, so a quantity of 5 with no
                // remaining quantity gives 5 remaining.
                if (item.RemainingQuantity == null)
                    item.RemainingQuantity = item.Quantity.GetValueOrDefault();
            }
        }
    }
}
