/*
 * Holds one bank account as read back. Most members are non-nullable value types, so an unset one
 * reads as 0, false or DateTime.MinValue rather than null. Only the creator and modifier stamps,
 * BillFirstAmount, BlockedAmount, ShebaNumber, ClearFormatName and the owner fields allow null,
 * and AccountNo and CreditCardNumber have no initializer, so they stay null until assigned.
 */
using System;

namespace Torleza.Modules.RPA.DataModels.BankAccount
{
    public class DataModelsGetBankAccount
    {
        public int BankAccountId { get; set; }
        public int BankBranchRef { get; set; }
        public string AccountNo { get; set; }
        public int AccountTypeRef { get; set; }
        public int DlRef { get; set; }
        public int CurrencyRef { get; set; }
        public decimal Rate { get; set; }
        public decimal FirstAmount { get; set; }
        public DateTime FirstDate { get; set; }
        public int Version { get; set; }
        public int? Creator { get; set; }
        public DateTime? CreationDate { get; set; }
        public int? LastModifier { get; set; }
        public DateTime? LastModificationDate { get; set; }
        public decimal Balance { get; set; }
        public decimal? BillFirstAmount { get; set; }
        public decimal? BlockedAmount { get; set; }
        public bool ShowBankFeeSeparately { get; set; }
        public string CreditCardNumber { get; set; }
        public string? ShebaNumber { get; set; }
        public string? ClearFormatName { get; set; }
        public string? Owner { get; set; }
        public string? Owner_En { get; set; }
    }
}
