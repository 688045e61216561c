using Torleza.Modules.ACC.DataModels.Account;
using Torleza.Modules.ACC.DTOs.Account;

namespace Torleza.Modules.ACC.Services.Account
{
    /// <summary>
    /// Account search service called by AccountController.
    /// Contract for looking up accounts by a request.
    /// </summary>
    public interface IAccountService
    {
        /// <summary>
        /// Returning null or an empty list makes the controller answer with an error.
        /// </summary>
        Task<List<DataModelsGetAccount>> GetAccountAsync(GetAccountRequest request);
    }
}
