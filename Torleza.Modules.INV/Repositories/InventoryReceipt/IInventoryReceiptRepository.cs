using Torleza.Modules.INV.DataModels.InventoryReceipt;
using Torleza.Modules.INV.DTOs.InventoryReceipt;
using Torleza.Modules.INV.Models.InventoryReceipt;

namespace Torleza.Modules.INV.Repositories.InventoryReceipt
{
    /// <summary>
    /// Insert takes Models types, written in full because inside this namespace InventoryReceipt
    /// would resolve to the namespace itself. Get may return null.
    /// </summary>
    public interface IInventoryReceiptRepository
    {
        /// <summary>
        /// درج حواله ورود به انبار به همراه آیتم‌ها
        /// </summary>
        Task<int> InsertInventoryReceiptAsync(Torleza.Modules.INV.Models.InventoryReceipt.InventoryReceipt receipt, List<InventoryReceiptItem> items);

        /// <summary>
        /// حذف حواله ورود به انبار
        /// </summary>
        Task<int> DeleteInventoryReceiptAsync(DataModelsDeleteInventoryReceipt receipt);

        /// <summary>
        /// گرفتن حواله ورود به انبار
        /// </summary>
        Task<List<DataModelsGetInventoryReceipt>?> GetInventoryReceiptAsync(GetInventoryReceiptRequest request);
    }
}
