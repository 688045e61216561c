/*
 * Holds one POS receipt line as nullable fields: PosRef, the amount with its currency, rate and
 * base-currency amount, and a tracking code.
 */
namespace Torleza.Modules.RPA.DataModels.ReceiptPos
{
    public class DataModelsCreateReceiptPos
    {
        public int? PosRef { get; set; }
        public decimal? Amount { get; set; }
        public int? State { get; set; }
        public int? Version { get; set; }
        public int? CurrencyRef { get; set; }
        public decimal? Rate { get; set; }
        public decimal? AmountInBaseCurrency { get; set; }
        public string? TrackingCode { get; set; }
    }
}
