/*
 * Base of DataModelsUpdatePos and, through it, of DataModelsGetPos: six nullable fields and no id.
 */
namespace Torleza.Modules.RPA.DataModels.Pos
{
    public class DataModelsCreatePos
    {
        public int? BankAccountRef { get; set; }
        public string? TerminalNo { get; set; }
        public int? DlRef { get; set; }
        public decimal? FirstAmount { get; set; }
        public decimal? Rate { get; set; }
        public int? CurrencyRef { get; set; }
    }
}
