/*
 * Adds to the fields of DataModelsSaveBankBranch a non-nullable Version and nullable creator and
 * modification fields.
 */
using System;

namespace Torleza.Modules.RPA.DataModels.BankBranch
{
    public class DataModelsGetBankBranch : DataModelsSaveBankBranch
    {
        public int Version { get; set; }
        public int? Creator { get; set; }
        public DateTime? CreationDate { get; set; }
        public int? LastModifier { get; set; }
        public DateTime? LastModificationDate { get; set; }
    }
}
