/*
 * Passes an account lookup request straight to the injected repository and returns its list
 * unchanged, adding no filtering, defaults or error handling of its own.
 */
using Torleza.Modules.ACC.DataModels.Account;
using Torleza.Modules.ACC.DTOs.Account;
using Torleza.Modules.ACC.Repositories.Account;

namespace Torleza.Modules.ACC.Services.Account;

public class AccountService : IAccountService
{
    private readonly IAccountRepository _accountRepository;

    public AccountService(IAccountRepository accountRepository)
    {
        _accountRepository = accountRepository;
    }

    public async Task<List<DataModelsGetAccount>> GetAccountAsync(GetAccountRequest request)
    {
        return await _accountRepository.GetAccountAsync(request);
    }
}
