using Torleza.Modules.INV.DataModels.InventoryPurchaseInvoice;
using Torleza.Modules.INV.DTOs.InventoryPurchaseInvoice;

namespace Torleza.Modules.INV.Services.InventoryPurchaseInvoice
{
    /// <summary>
    /// Takes DataModels create types for the invoice and its items, whereas the repository insert
    /// takes the types under Models.InventoryPurchaseInvoice.
    /// </summary>
    public interface IInventoryPurchaseInvoiceService
    {
        /// <summary>
        /// درج فاکتور خرید به همراه آیتم‌ها
        /// </summary>
        Task<int> CreateInventoryPurchaseInvoiceAsync(DataModelsCreateInventoryPurchaseInvoice invoice,List<DataModelsCreateInventoryPurchaseInvoiceItem> items);

        /// <summary>
        /// حذف فاکتور خرید
        /// </summary>
        Task<int> DeleteInventoryPurchaseInvoiceAsync(DataModelsDeleteInventoryPurchaseInvoice invoice);

        /// <summary>
        /// گرفتن فاکتور خرید
        /// </summary>
        Task<List<DataModelsGetInventoryPurchaseInvoice>?> GetInventoryPurchaseInvoiceAsync(GetInventoryPurchaseInvoiceRequest request);
    }
}
