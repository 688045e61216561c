/*
 * Holds two nullable integers, InventoryDeliveryID and Number, and either one may be left null.
 */
namespace Torleza.Modules.INV.DataModels.InventoryDelivery
{
    public class DataModelsDeleteInventoryDelivery
    {
        public int? InventoryDeliveryID { get; set; }
        public int? Number { get; set; }
    }
}
