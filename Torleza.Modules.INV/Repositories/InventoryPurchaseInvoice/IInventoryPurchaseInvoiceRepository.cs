using Torleza.Modules.INV.DataModels.InventoryPurchaseInvoice;
using Torleza.Modules.INV.DTOs.InventoryPurchaseInvoice;

namespace Torleza.Modules.INV.Repositories.InventoryPurchaseInvoice
{
    /// <summary>
    /// The Models types are written with their namespace, because inside this namespace the simple
    /// name InventoryPurchaseInvoice resolves to the namespace Repositories.InventoryPurchaseInvoice.
    /// Get may return null rather than a list.
    /// </summary>
    public interface IInventoryPurchaseInvoiceRepository
    {
        /// <summary>
        /// درج فاکتور خرید به همراه آیتم‌ها
        /// </summary>
        Task<int> InsertInventoryPurchaseInvoiceAsync(Models.InventoryPurchaseInvoice.InventoryPurchaseInvoice invoice,
            List<Models.InventoryPurchaseInvoice.InventoryPurchaseInvoiceItem> items);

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
