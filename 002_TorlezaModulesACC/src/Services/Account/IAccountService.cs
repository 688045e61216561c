using Torleza.Modules.ACC.DataModels.Account;
using Torleza.Modules.ACC.DTOs.Account;

namespace Torleza.Modules.ACC.Services.Account;

/// <summary>
/// Contract for looking up accounts by a request.
/// </summary>
public interface IAccountService
{
    Task<List<DataModelsGetAccount>> GetAccountAsync(GetAccountRequest account);
}
