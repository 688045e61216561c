using Torleza.Modules.INV.DataModels.InventoryDelivery;
using Torleza.Modules.INV.DTOs.InventoryDelivery;

namespace Torleza.Modules.INV.Services.InventoryDelivery
{
    /// <summary>
    /// Takes DataModels create types, whereas the repository insert takes Models types.
    /// </summary>
    public interface IInventoryDeliveryService
    {
        /// <summary>
        /// درج حواله خروج انبار به همراه آیتم‌ها
        /// </summary>
        Task<int> CreateInventoryDeliveryAsync(DataModelsCreateInventoryDelivery delivery, List<DataModelsCreateInventoryDeliveryItem> items);

        /// <summary>
        /// حذف حواله خروج انبار
        /// </summary>
        Task<int> DeleteInventoryDeliveryAsync(DataModelsDeleteInventoryDelivery delivery);

        /// <summary>
        /// گرفتن حواله خروج انبار
        /// </summary>
        Task<List<DataModelsGetInventoryDelivery>?> GetInventoryDeliveryAsync(GetInventoryDeliveryRequest request);
    }
}
