/*
 * Wraps the list of account rows that an account query returns.
 */
using Torleza.Modules.ACC.DataModels.Account;

namespace Torleza.Modules.ACC.DTOs.Account
{
    public class AccountResponse
    {
        public List<DataModelsGetAccount> Accounts { get; set; }
    }
}
