using Torleza.Modules.RPA.DataModels.BankBranch;

namespace Torleza.Modules.RPA.DTOs.BankBranch
{
    /// <summary>
    /// Wraps the bank branch data to delete in one nullable property.
    /// </summary>
    public class DeleteBankBranchRequest
    {
        public DataModelsDeleteBankBranch? BankBranch { get; set; }
    }
}
