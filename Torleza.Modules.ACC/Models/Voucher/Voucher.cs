/*
 * Plain property bag holding an accounting voucher's fields. These cover several numbers (Number,
 * ReferenceNumber, SecondaryNumber, DailyNumber), integer State and Type codes, descriptions in
 * two languages, the fiscal year link, and creator and modifier audit columns. It has no behavior
 * of its own.
 */
namespace Torleza.Modules.ACC.Models.Voucher
{
    public class Voucher
    {
        public int VoucherId { get; set; }
        public int Number { get; set; }
        public DateTime Date { get; set; }
        public int ReferenceNumber { get; set; }
        public int SecondaryNumber { get; set; }
        public int State { get; set; }
        public int Type { get; set; }
        //اشاره به کلید اصلی سال مالی
        public int FiscalYearRef { get; set; }
        public string? Description { get; set; }
        public string? Description_En { get; set; }
        public int Version { get; set; }
        public int Creator { get; set; }
        public DateTime CreationDate { get; set; }
        public int LastModifier { get; set; }
        public DateTime LastModificationDate { get; set; }
        public int DailyNumber { get; set; }
        public int IssuerSystem { get; set; }
        /// <summary>
        /// Only MergedIssuerSystem is nullable among the issuer fields, so it may be empty while
        /// IsMerged and IssuerSystem always carry a value.
        /// </summary>
        public bool IsMerged { get; set; }
        public int? MergedIssuerSystem { get; set; }
    }
}
