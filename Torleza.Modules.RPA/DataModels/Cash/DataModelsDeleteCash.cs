/*
 * Holds only the nullable CashId of the cash record to delete.
 */
namespace Torleza.Modules.RPA.DataModels.Cash
{
    public class DataModelsDeleteCash
    {
        public int? CashId { get; set; }
    }
}
