using Torleza.Modules.INV.DataModels.InventoryDelivery;
using Torleza.Modules.INV.DTOs.InventoryDelivery;
using Torleza.Modules.INV.Models.InventoryDelivery;

namespace Torleza.Modules.INV.Repositories.InventoryDelivery
{
    /// <summary>
    /// Insert takes the Models types rather than DataModels. The type is written in full because
    /// inside this namespace InventoryDelivery would resolve to the namespace itself. Get may
    /// return null.
    /// </summary>
    public interface IInventoryDeliveryRepository
    {
        /// <summary>
        /// درج حواله خروج انبار به همراه آیتم‌ها
        /// </summary>
        Task<int> InsertInventoryDeliveryAsync(Torleza.Modules.INV.Models.InventoryDelivery.InventoryDelivery delivery,List<InventoryDeliveryItem> items);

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
