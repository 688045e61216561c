/*
 * Query options for reading bank branches: optional id, bank, code and title filters, sort column
 * and direction, and paging counts.
 */
namespace Torleza.Modules.RPA.DTOs.BankBranch
{
    public class GetBankBranchRequest
    {
        public int? BankBranchId { get; set; }
        public int? BankRef { get; set; }
        public string? Code { get; set; }
        public string? Title { get; set; }
        public string? SortBy { get; set; }
        public bool SortDesc { get; set; }
        public long? Take { get; set; }
        public long? Skip { get; set; }
    }
}
