/*
 * Routes bank branch save, delete and lookup requests to the injected repository one-for-one,
 * returning its integer result or list without change. Save is a single call with no separate
 * create and update paths, and no defaults are filled in here, so any default values must come
 * from the caller or the repository.
 */
using Torleza.Modules.RPA.DataModels.BankBranch;
using Torleza.Modules.RPA.DTOs.BankBranch;
using Torleza.Modules.RPA.Repositories.BankBranch;

namespace Torleza.Modules.RPA.Services.BankBranch
{
    public class BankBranchService : IBankBranchService
    {
        private readonly IBankBranchRepository _bankBranchRepository;

        public BankBranchService(IBankBranchRepository bankBranchRepository)
        {
            _bankBranchRepository = bankBranchRepository;
        }

        public async Task<int> SaveBankBranchAsync(DataModelsSaveBankBranch bankBranch)
        {
            return await _bankBranchRepository.SaveBankBranchAsync(bankBranch);
        }

        public async Task<int> DeleteBankBranchAsync(DataModelsDeleteBankBranch bankBranch)
        {
            return await _bankBranchRepository.DeleteBankBranchAsync(bankBranch);
        }

        public async Task<List<DataModelsGetBankBranch>> GetBankBranchAsync(GetBankBranchRequest request)
        {
            return await _bankBranchRepository.GetBankBranchAsync(request);
        }
    }
}
