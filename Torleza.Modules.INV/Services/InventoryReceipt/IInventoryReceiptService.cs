using Torleza.Modules.INV.DataModels.InventoryReceipt;
using Torleza.Modules.INV.DTOs.InventoryReceipt;

namespace Torleza.Modules.INV.Services.InventoryReceipt
{
    /// <summary>
    /// Takes DataModels create types for the receipt and its items, whereas the repository insert
    /// takes Models types.
    /// </summary>
    public interface IInventoryReceiptService
    {
        /// <summary>
        /// درج حواله ورود به انبار به همراه آیتم‌ها
        /// </summary>
        Task<int> CreateInventoryReceiptAsync(DataModelsCreateInventoryReceipt receipt, List<DataModelsCreateInventoryReceiptItem> items);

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
