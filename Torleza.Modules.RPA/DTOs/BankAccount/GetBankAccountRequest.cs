/*
 * Query options for reading bank accounts: optional id, bank branch and account number filters,
 * sort column and direction, and paging counts.
 */
namespace Torleza.Modules.RPA.DTOs.BankAccount
{
    public class GetBankAccountRequest
    {
        public int? BankAccountId { get; set; }
        public int? BankBranchRef { get; set; }
        public string? AccountNo { get; set; }
        public string? SortBy { get; set; }
        public bool SortDesc { get; set; }
        public long? Take { get; set; }
        public long? Skip { get; set; }
    }
}
