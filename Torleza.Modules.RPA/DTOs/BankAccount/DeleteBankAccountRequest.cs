using Torleza.Modules.RPA.DataModels.BankAccount;

namespace Torleza.Modules.RPA.DTOs.BankAccount
{
    /// <summary>
    /// Wraps the bank account data to delete in one nullable property.
    /// </summary>
    public class DeleteBankAccountRequest
    {
        public DataModelsDeleteBankAccount? BankAccount { get; set; }
    }
}
