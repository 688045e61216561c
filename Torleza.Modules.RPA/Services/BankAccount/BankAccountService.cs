/*
 * Fills in audit and amount defaults on bank account records before inserting them, and stamps
 * modifier and time on updates; delete and lookup pass straight through to the repository. The
 * fallback user comes from the Defaults section of the injected settings. The caller's object is
 * changed in place, so it comes back with the defaults set.
 */
using Microsoft.Extensions.Options;
using Torleza.Modules.RPA.DataModels.BankAccount;
using Torleza.Modules.RPA.DTOs.BankAccount;
using Torleza.Modules.RPA.Repositories.BankAccount;
using Torleza.Modules.Shared.Models;

namespace Torleza.Modules.RPA.Services.BankAccount
{
    public class BankAccountService : IBankAccountService
    {
        private readonly IBankAccountRepository _bankAccountRepository;
        private readonly TorlezaSettings _settings;

        public BankAccountService(IBankAccountRepository bankAccountRepository, IOptions<TorlezaSettings> settings)
        {
            _bankAccountRepository = bankAccountRepository;
            // Settings are captured once here, and every default user reference below reads this
            // copy.
            _settings = settings.Value;
        }

        public async Task<int> CreateBankAccountAsync(DataModelsCreateBankAccount bankAccount)
        {
            ApplyCreateDefaults(bankAccount);
            return await _bankAccountRepository.InsertBankAccountAsync(bankAccount);
        }

        public async Task<int> UpdateBankAccountAsync(DataModelsUpdateBankAccount bankAccount)
        {
            // Only null is replaced on update, so a zero or negative modifier reaches the
            // repository as sent, unlike the create path.
            bankAccount.LastModifier = bankAccount.LastModifier ?? _settings.Defaults.UserRef;
            bankAccount.LastModificationDate = bankAccount.LastModificationDate ?? DateTime.Now;
            return await _bankAccountRepository.UpdateBankAccountAsync(bankAccount);
        }

        public async Task<int> DeleteBankAccountAsync(DataModelsDeleteBankAccount bankAccount)
        {
            return await _bankAccountRepository.DeleteBankAccountAsync(bankAccount);
        }

        public async Task<List<DataModelsGetBankAccount>> GetBankAccountAsync(GetBankAccountRequest request)
        {
            return await _bankAccountRepository.GetBankAccountAsync(request);
        }

        private void ApplyCreateDefaults(DataModelsCreateBankAccount bankAccount)
        {
            decimal defaultRate = 1;
            DefaultsSettings defaults = _settings.Defaults;

            // Creator must be resolved before LastModifier, which copies it: with Creator 0,
            // LastModifier null and a default UserRef of 5, both end as 5.
            if (bankAccount.Creator is null or <= 0)
                bankAccount.Creator = defaults.UserRef;

            bankAccount.CreationDate ??= DateTime.Now;

            if (bankAccount.LastModifier is null or <= 0)
                bankAccount.LastModifier = bankAccount.Creator;

            bankAccount.LastModificationDate ??= DateTime.Now;

            if (bankAccount.Version is null or <= 0)
                bankAccount.Version = 1;

            // A null, zero or negative rate becomes 1, while a rate of 2.5 is kept.
            if (bankAccount.Rate is null or <= 0)
                bankAccount.Rate = defaultRate;

            bankAccount.BillFirstAmount ??= 0;
            bankAccount.BlockedAmount ??= 0;
        }
    }
}
