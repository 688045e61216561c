using Torleza.Modules.RPA.DataModels.BankBranch;

namespace Torleza.Modules.RPA.DTOs.BankBranch
{
    /// <summary>
    /// Wraps bank branch save data for creation in one nullable property.
    /// </summary>
    public class CreateBankBranchRequest
    {
        public DataModelsSaveBankBranch? BankBranch { get; set; }
    }
}
