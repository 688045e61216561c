/*
 * Holds cash record fields for an update, all nullable; like the bank account update shape, it
 * keeps the modifier stamps but has no Creator or CreationDate.
 */
using System;

namespace Torleza.Modules.RPA.DataModels.Cash
{
    public class DataModelsUpdateCash
    {
        public int? CashId { get; set; }
        public string? Title { get; set; }
        public string? Title_En { get; set; }
        public int? DlRef { get; set; }
        public int? CurrencyRef { get; set; }
        public decimal? Rate { get; set; }
        public decimal? FirstAmount { get; set; }
        public DateTime? FirstDate { get; set; }
        public int? Version { get; set; }
        public int? LastModifier { get; set; }
        public DateTime? LastModificationDate { get; set; }
        public decimal? Balance { get; set; }
    }
}
