using Torleza.Modules.RPA.DataModels.BankAccount;

namespace Torleza.Modules.RPA.DTOs.BankAccount
{
    /// <summary>
    /// Wraps the bank account data to create in one nullable property.
    /// </summary>
    public class CreateBankAccountRequest
    {
        public DataModelsCreateBankAccount? BankAccount { get; set; }
    }
}
