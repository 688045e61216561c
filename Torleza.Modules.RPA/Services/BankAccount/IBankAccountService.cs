/*
 * Declares create, update, delete and query operations for bank accounts. The signatures match
 * IBankAccountRepository, with CreateBankAccountAsync where the repository has
 * InsertBankAccountAsync.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Torleza.Modules.RPA.DataModels.BankAccount;
using Torleza.Modules.RPA.DTOs.BankAccount;

namespace Torleza.Modules.RPA.Services.BankAccount;

public interface IBankAccountService
{
    Task<int> CreateBankAccountAsync(DataModelsCreateBankAccount bankAccount);
    Task<int> UpdateBankAccountAsync(DataModelsUpdateBankAccount bankAccount);
    Task<int> DeleteBankAccountAsync(DataModelsDeleteBankAccount bankAccount);
    Task<List<DataModelsGetBankAccount>> GetBankAccountAsync(GetBankAccountRequest request);
}
