/*
 * Holds a cash record's fields for creation: titles, DlRef and currency reference, rate, first
 * amount and date, balance, version and creator and modifier stamps. Each member is nullable, so
 * anything a caller leaves out stays null rather than 0.
 */
using System;

namespace Torleza.Modules.RPA.DataModels.Cash
{
    public class DataModelsCreateCash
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
        public int? Creator { get; set; }
        public DateTime? CreationDate { get; set; }
        public int? LastModifier { get; set; }
        public DateTime? LastModificationDate { get; set; }
        public decimal? Balance { get; set; }
    }
}
