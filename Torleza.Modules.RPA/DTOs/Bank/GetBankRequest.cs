/*
 * Query options for reading banks: optional id and title filters, sort column and direction, and
 * paging counts.
 */
namespace Torleza.Modules.RPA.DTOs.Bank
{
    public class GetBankRequest
    {
        public int? BankId { get; set; }
        public string? Title { get; set; }
        public string? SortBy { get; set; }
        public bool SortDesc { get; set; }
        public long? Take { get; set; }
        public long? Skip { get; set; }
    }
}
