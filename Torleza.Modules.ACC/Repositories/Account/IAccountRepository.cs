/*
 * Declares one async lookup that turns a GetAccountRequest filter into a list of
 * DataModelsGetAccount rows.
 */
using Torleza.Modules.ACC.DataModels.Account;
using Torleza.Modules.ACC.DTOs.Account;

namespace Torleza.Modules.ACC.Repositories.Account
{
    public interface IAccountRepository
    {
        Task<List<DataModelsGetAccount>> GetAccountAsync(GetAccountRequest request);
    }
}
