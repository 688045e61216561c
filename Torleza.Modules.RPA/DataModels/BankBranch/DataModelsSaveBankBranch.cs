/*
 * Holds a branch's id, bank, code, titles and location, all nullable, so it fits rows with or
 * without an id.
 */
namespace Torleza.Modules.RPA.DataModels.BankBranch
{
    public class DataModelsSaveBankBranch
    {
        public int? BankBranchId { get; set; }
        public int? BankRef { get; set; }
        public string? Code { get; set; }
        public string? Title { get; set; }
        public string? Title_En { get; set; }
        public int? LocationRef { get; set; }
    }
}
