/*
 * Builds inventory delivery documents from incoming request models and passes them to a repository
 * for storage, reading, or deletion. Creation goes through two passes.
 * CreateInventoryDeliveryAsync normalises the request fields and copies them into header and item
 * entities. ApplyDefaultsIfEmpty then fills audit fields, settings-based defaults and row numbers
 * before the repository insert. The delete and query methods forward their arguments unchanged.
 * Fallback user, fiscal year and account references come from the TorlezaSettings defaults
 * captured at construction.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.Extensions.Options;
using Torleza.Modules.INV.Models.InventoryDelivery;
using Torleza.Modules.INV.Repositories.InventoryDelivery;
using Torleza.Modules.Shared.Models;

namespace Torleza.Modules.INV.Services.InventoryDelivery;

public class InventoryDeliveryService : IInventoryDeliveryService
{

    #region Fields & Constructors

    private readonly IInventoryDeliveryRepository _inventoryDeliveryRepository;
    /// <summary>
    /// Holds settings.Value as read once in the constructor; ApplyDefaultsIfEmpty reads its
    /// Defaults on every create.
    /// </summary>
    private readonly TorlezaSettings _settings;

    public InventoryDeliveryService(IInventoryDeliveryRepository inventoryDeliveryRepository,
        IOptions<TorlezaSettings> settings)
    {
        _inventoryDeliveryRepository = inventoryDeliveryRepository;
        _settings = settings.Value;
    }

    #endregion


    #region Methods

    /// <summary>
    /// Returns whatever int the repository's insert yields. The caller's delivery and item objects
    /// are modified in place as they are normalised.
    /// </summary>
    public async Task<int> CreateInventoryDeliveryAsync(
        DataModels.InventoryDelivery.DataModelsCreateInventoryDelivery delivery,
        List<DataModels.InventoryDelivery.DataModelsCreateInventoryDeliveryItem> items)
    {
        delivery.IsReturn ??= false;
        // This must run before the initializer below reads Date.Value, which would throw on a null
        // Date.
        delivery.Date ??= System.DateTime.Now.Date;
        delivery.Type ??= 1;
        delivery.Number ??= 0;
        delivery.InventoryDeliveryID ??= 0;

        // Only these exact spellings are cleared, so a value such as two spaces or "nULL" is kept
        // as written.
        if (delivery.Description is "String" or "STRING" or "string" or "NULL" or "Null" or "null" or " " or "")
            delivery.Description = null;

        // A missing destination becomes 0 here and then null in ApplyDefaultsIfEmpty, so it is
        // stored as null.
        delivery.DestinationStockRef ??= 0;



        var inventoryDelivery = new Models.InventoryDelivery.InventoryDelivery()
        {
            Date = delivery.Date.Value.Date,
            AccountingVoucherRef = null,
            Description = delivery.Description,
            Type = delivery.Type,
            IsReturn = delivery.IsReturn,
            TotalPrice = delivery.TotalPrice,
            StockRef = delivery.StockRef,
            ReceiverDLRef = delivery.ReceiverDLRef,
            Number = delivery.Number,
            DestinationStockRef = delivery.DestinationStockRef,
            CreatorForm = 1,
            InventoryDeliveryID = delivery.InventoryDeliveryID,
            Version = 1
        };


        // Items are numbered from 1 in input order, so ApplyDefaultsIfEmpty never has to assign
        // row numbers for this flow.
        var rowNumber = 1;

        var inventoryItems = new List<InventoryDeliveryItem>();

        foreach (var item in items)
        {
            if(item.Description is "String" or "STRING" or "string" or "NULL" or "Null" or "null" or " " or "")
                item.Description = null;
            
            if (item.ItemDescription is "String" or "STRING" or "string" or "NULL" or "Null" or "null" or " " or "")
                item.ItemDescription = null;

            // Zero or negative base references become null, so only positive values are stored as
            // links.
            if (item.BaseInventoryDeliveryItem is null or <= 0)
                item.BaseInventoryDeliveryItem = null;

            if (item.BaseInvoiceItem is null or <= 0)
                item.BaseInvoiceItem = null;

            if (item.BaseReturnedInvoiceItem is null or <= 0)
                item.BaseReturnedInvoiceItem = null;

            if (item.QuotationItemRef is null or <= 0)
                item.QuotationItemRef = null;

            if (item.ItemRef is null or <= 0)
                item.ItemRef = null;

            // Set to false here, so an item never inherits the delivery's IsReturn through the
            // fallback in ApplyDefaultsIfEmpty.
            item.IsReturn ??= false;

            item.RemainingSecondaryQuantity ??= default;

            item.SecondaryQuantity ??= default;

            // TracingRef is copied to the stored item, where a zero or negative one becomes null.
            item.TracingRef ??= default;

            item.Price ??= default;

            item.Fee ??= default;

            var inventoryItem = new InventoryDeliveryItem()
            {
                ItemDescription = item.ItemDescription,
                Description = item.Description,
                Fee = item.Fee,
                Version = 1,
                IsReturn = item.IsReturn,
                QuotationItemRef = item.QuotationItemRef,
                Quantity = item.Quantity,
                Price = item.Price,
                ItemRef = item.ItemRef,
                TracingRef = item.TracingRef,
                SecondaryQuantity = item.SecondaryQuantity,
                BaseInventoryDeliveryItem = item.BaseInventoryDeliveryItem,
                RemainingSecondaryQuantity = item.RemainingSecondaryQuantity,
                BaseInvoiceItem = item.BaseInvoiceItem,
                BaseReturnedInvoiceItem = item.BaseReturnedInvoiceItem,
                Description_En = item.Description,
                ItemRequestItemRef = null,
                ParityCheck = null,
                ProductOrderRef = null,
                RemainingQuantity = item.RemainingQuantity,
                RowNumber = rowNumber,
                WeighingRef = null
            };

            rowNumber++;

            // Each item is paired with the header only at insert time; no delivery id is set on
            // the item here.
            inventoryItems.Add(inventoryItem);
        }

        // This runs after every item is built because it also writes item fields, such as
        // InventoryDeliveryItemID and SLAccountRef.
        ApplyDefaultsIfEmpty(inventoryDelivery, inventoryItems);

        return await _inventoryDeliveryRepository.InsertInventoryDeliveryAsync(inventoryDelivery, inventoryItems);
    }



    /// <summary>
    /// Passes the request straight to the repository and returns its int result unchanged.
    /// </summary>
    public async Task<int> DeleteInventoryDeliveryAsync(
        DataModels.InventoryDelivery.DataModelsDeleteInventoryDelivery delivery)
    {
        return await _inventoryDeliveryRepository.DeleteInventoryDeliveryAsync(delivery);
    }



    /// <summary>
    /// Passes the request straight to the repository and returns its list unchanged.
    /// </summary>
    public async Task<List<DataModels.InventoryDelivery.DataModelsGetInventoryDelivery>> GetInventoryDeliveryAsync(
        DTOs.InventoryDelivery.GetInventoryDeliveryRequest request)
    {
        return await _inventoryDeliveryRepository.GetInventoryDeliveryAsync(request);
    }



    /// <summary>
    /// Fills only values that are null or not positive, apart from LastModificationDate,
    /// InventoryDeliveryItemID and SLAccountRef, which are always overwritten.
    /// </summary>
    private void ApplyDefaultsIfEmpty(Models.InventoryDelivery.InventoryDelivery delivery, List<InventoryDeliveryItem> items)
    {
        var defaults = _settings.Defaults;
        
        if (delivery.FiscalYearRef == null || delivery.FiscalYearRef <= 0)
            delivery.FiscalYearRef = defaults.FiscalYearRef;

        // Creator is settled before LastModifier so the fallback below copies a defaulted creator
        // rather than null.
        if (delivery.Creator == null || delivery.Creator <= 0)
            delivery.Creator = defaults.UserRef;
        
        delivery.Date ??= System.DateTime.Now.Date;

        // CreationDate is not set in CreateInventoryDeliveryAsync, so new deliveries get the
        // current local time.
        delivery.CreationDate ??= System.DateTime.Now;

        if (delivery.LastModifier == null || delivery.LastModifier <= 0)
            delivery.LastModifier = delivery.Creator;

        delivery.LastModificationDate = System.DateTime.Now;

        if (delivery.Version == null || delivery.Version <= 0)
            delivery.Version = 1;
        
        if (delivery.DestinationStockRef == null || delivery.DestinationStockRef <= 0)
            delivery.DestinationStockRef = null;

        foreach (var item in items)
        {
            // Uses the item's position found by IndexOf, so a third item with no row number would
            // get 3.
            if (item.RowNumber == null || item.RowNumber <= 0)
                item.RowNumber = items.IndexOf(item) + 1;
            
            // For example, Quantity 5 with no RemainingQuantity gives 5, and both null gives 0.
            item.RemainingQuantity ??= item.Quantity ?? 0;

            if (item.Version == null || item.Version <= 0)
                item.Version = 1;
            
            item.IsReturn ??= delivery.IsReturn;

            // Forced to 0 on every item, so any id the caller supplied is discarded.
            item.InventoryDeliveryItemID = 0;

            // Every item gets the configured SL reference, whatever the request held.
            item.SLAccountRef = defaults.SLRef;

            if (item.BaseInvoiceItem == null || item.BaseInvoiceItem <= 0)
                item.BaseInvoiceItem = null;
            
            if (item.BaseInventoryDeliveryItem == null || item.BaseInventoryDeliveryItem <= 0)
                item.BaseInventoryDeliveryItem = null;

            if (item.BaseReturnedInvoiceItem == null || item.BaseReturnedInvoiceItem <= 0)
                item.BaseReturnedInvoiceItem = null;

            if (item.QuotationItemRef == null || item.QuotationItemRef <= 0)
                item.QuotationItemRef = null;
            
            if (item.TracingRef == null || item.TracingRef <= 0)
                item.TracingRef = null;
            
            if (item.WeighingRef == null || item.WeighingRef <= 0)
                item.WeighingRef = null;
            
            if (item.ItemRequestItemRef == null || item.ItemRequestItemRef <= 0)
                item.ItemRequestItemRef = null;
        }
    }

    #endregion
}
