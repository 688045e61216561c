using Torleza.Modules.RPA.DataModels.BankAccount;

namespace Torleza.Modules.RPA.DTOs.BankAccount
{
    /// <summary>
    /// Wraps the bank account update data in one nullable property.
    /// </summary>
    public class UpdateBankAccountRequest
    {
        public DataModelsUpdateBankAccount? BankAccount { get; set; }
    }
}
