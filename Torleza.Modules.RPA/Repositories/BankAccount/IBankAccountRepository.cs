/*
 * Declares asynchronous insert, update, delete and query operations for bank accounts. Each write
 * takes its own data model type, and the query filters by GetBankAccountRequest.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Torleza.Modules.RPA.DataModels.BankAccount;
using Torleza.Modules.RPA.DTOs.BankAccount;

namespace Torleza.Modules.RPA.Repositories.BankAccount;

public interface IBankAccountRepository
{
    Task<int> InsertBankAccountAsync(DataModelsCreateBankAccount bankAccount);
    Task<int> UpdateBankAccountAsync(DataModelsUpdateBankAccount bankAccount);
    Task<int> DeleteBankAccountAsync(DataModelsDeleteBankAccount bankAccount);
    Task<List<DataModelsGetBankAccount>> GetBankAccountAsync(GetBankAccountRequest request);
}
