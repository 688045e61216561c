/*
 * Holds one voucher row: its voucher and row number, account and optional DL references, debit and
 * credit with optional currency amounts and rate, tracking data, issuer and descriptions.
 */
namespace Torleza.Modules.ACC.Models.Voucher
{
    public class VoucherItem
    {
        public int VoucherItemId { get; set; }
        public int VoucherRef { get; set; }
        public int RowNumber { get; set; }
        //اشاره به کلید اصلی حساب معین
        public int AccountSLRef { get; set; }
        //اشاره به کلید اصلی تفصیلی
        public int? DLRef { get; set; }
        public decimal? Debit { get; set; }
        public decimal? Credit { get; set; }
        //اشاره به کلید اصلی ارز
        public int? CurrencyRef { get; set; }
        public decimal? CurrencyRate { get; set; }
        public decimal? CurrencyDebit { get; set; }
        public decimal? CurrencyCredit { get; set; }
        public string? TrackingNumber { get; set; }
        public DateTime? TrackingDate { get; set; }
        /// <summary>
        /// null! only silences the nullable warning; the property stays null until it is assigned.
        /// </summary>
        public string IssuerEntityName { get; set; } = null!;
        public int IssuerEntityRef { get; set; }
        public string? Description { get; set; }
        public string? Description_En { get; set; }
        public int Version { get; set; }
    }
}
