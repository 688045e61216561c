/*
 * Holds a received cheque's fields as nullable settable properties, with no id of its own;
 * DataModelsGetReceiptCheque adds ReceiptChequeId and ReceiptHeaderRef. The branch appears both as
 * BankRef and BankBranchRef and as the free-text BranchCode and BranchTitle. InitState sits beside
 * State. The class sets no rule between any of these fields.
 */
using System;

namespace Torleza.Modules.RPA.DataModels.ReceiptCheque
{
    public class DataModelsCreateReceiptCheque
    {
        public string? Number { get; set; }
        public string? SecondNumber { get; set; }
        public bool? IsGuarantee { get; set; }
        public string? AccountNo { get; set; }
        public decimal? Amount { get; set; }
        public DateTime? Date { get; set; }
        public string? Description { get; set; }
        public string? Description_En { get; set; }
        public int? Version { get; set; }
        public int? State { get; set; }
        public int? CashRef { get; set; }
        public int? BankRef { get; set; }
        public string? BranchCode { get; set; }
        public string? BranchTitle { get; set; }
        public int? LocationRef { get; set; }
        public int? CurrencyRef { get; set; }
        public decimal? Rate { get; set; }
        public decimal? AmountInBaseCurrency { get; set; }
        public int? BankBranchRef { get; set; }
        public int? DlRef { get; set; }
        public int? Type { get; set; }
        public int? InitState { get; set; }
        public string? SayadCode { get; set; }
        public string? ChequeOwner { get; set; }
    }
}
