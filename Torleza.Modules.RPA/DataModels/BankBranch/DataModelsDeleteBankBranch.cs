/*
 * Holds only the nullable BankBranchId of the branch to delete.
 */
namespace Torleza.Modules.RPA.DataModels.BankBranch
{
    public class DataModelsDeleteBankBranch
    {
        public int? BankBranchId { get; set; }
    }
}
