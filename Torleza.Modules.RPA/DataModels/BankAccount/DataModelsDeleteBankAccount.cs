/*
 * Holds just the nullable BankAccountId naming the account to remove.
 */
namespace Torleza.Modules.RPA.DataModels.BankAccount
{
    public class DataModelsDeleteBankAccount
    {
        public int? BankAccountId { get; set; }
    }
}
