/*
 * Carries one bank row as read back: BankId and Version are required values, while titles, tax
 * file code and creator and modifier stamps may be null.
 */
using System;

namespace Torleza.Modules.RPA.DataModels.Bank
{
    public class DataModelsGetBank
    {
        public int BankId { get; set; }
        public string? Title { get; set; }
        public string? Title_En { get; set; }
        public int Version { get; set; }
        public int? Creator { get; set; }
        public DateTime? CreationDate { get; set; }
        public int? LastModifier { get; set; }
        public DateTime? LastModificationDate { get; set; }
        public string? TaxFileCode { get; set; }
    }
}
