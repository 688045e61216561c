/*
 * Contract with a single save method instead of separate insert and update, plus delete and a
 * request-filtered list read.
 */
using Torleza.Modules.RPA.DataModels.BankBranch;
using Torleza.Modules.RPA.DTOs.BankBranch;

namespace Torleza.Modules.RPA.Repositories.BankBranch;

public interface IBankBranchRepository
{
  Task<int> SaveBankBranchAsync(DataModelsSaveBankBranch bankBranch);
  Task<int> DeleteBankBranchAsync(DataModelsDeleteBankBranch bankBranch);
  Task<List<DataModelsGetBankBranch>> GetBankBranchAsync(GetBankBranchRequest request);
}
