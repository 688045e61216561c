/*
 * Declares asynchronous bank branch operations: one save method instead of separate create and
 * update methods, a delete, and a query filtered by GetBankBranchRequest.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Torleza.Modules.RPA.DataModels.BankBranch;
using Torleza.Modules.RPA.DTOs.BankBranch;

namespace Torleza.Modules.RPA.Services.BankBranch;

public interface IBankBranchService
{
    Task<int> SaveBankBranchAsync(DataModelsSaveBankBranch bankBranch);
    Task<int> DeleteBankBranchAsync(DataModelsDeleteBankBranch bankBranch);
    Task<List<DataModelsGetBankBranch>> GetBankBranchAsync(GetBankBranchRequest request);
}
