/*
 * Query options for reading Pos records: optional id, bank account and terminal number filters,
 * sort column and direction, and paging counts.
 */
namespace Torleza.Modules.RPA.DTOs.Pos
{
    public class GetPosRequest
    {
        public int? PosId { get; set; }
        public int? BankAccountRef { get; set; }
        public string? TerminalNo { get; set; }
        public string? SortBy { get; set; }
        public bool SortDesc { get; set; }
        public long? Take { get; set; }
        public long? Skip { get; set; }
    }
}
