/*
 * Flat property bag for one party: names in two forms, registration codes, contact details, role
 * flags for vendor, broker, employee, customer and purchasing agent with their settings, credit
 * limits, and creator and modifier stamps. It has no behaviour of its own.
 */
namespace Torleza.Modules.GNR.Models.Party
{
    public class Party
    {
        public int PartyId { get; set; }
        public int Type { get; set; }
        public int SubType { get; set; }
        public string? Name { get; set; }
        public string? LastName { get; set; }
        public string? Name_En { get; set; }
        public string? LastName_En { get; set; }
        public string? EconomicCode { get; set; }
        public string? IdentificationCode { get; set; }
        public string? RegistrationCode { get; set; }
        public string? Website { get; set; }
        public string? Email { get; set; }
        public int DLRef { get; set; }
        public bool IsInBlacklist { get; set; }
        public bool IsVendor { get; set; }
        /// <summary>
        /// Nullable, so it may stay unset even when IsVendor is true; nothing in this class ties
        /// the two together.
        /// </summary>
        public int? VendorGroupingRef { get; set; }
        public bool IsBroker { get; set; }
        /// <summary>
        /// Non-nullable decimals such as CommissionRate and DiscountRate read 0 when never
        /// assigned.
        /// </summary>
        public decimal CommissionRate { get; set; }
        public decimal? BrokerOpeningBalance { get; set; }
        public int? BrokerOpeningBalanceType { get; set; }
        public bool IsEmployee { get; set; }
        public bool IsCustomer { get; set; }
        public int? SalespersonPartyRef { get; set; }
        public decimal DiscountRate { get; set; }
        public decimal? MaximumCredit { get; set; }
        public int? CustomerGroupingRef { get; set; }
        public int CustomerCategoryForTax { get; set; }
        public DateTime? BirthDate { get; set; }
        public DateTime? MarriageDate { get; set; }
        public int Version { get; set; }
        public int Creator { get; set; }
        public DateTime CreationDate { get; set; }
        public int LastModifier { get; set; }
        public DateTime LastModificationDate { get; set; }
        /// <summary>
        /// HasCredit and MaximumCredit are separate members, so a limit can be present while
        /// HasCredit is false; the same holds for the quantity credit pair below.
        /// </summary>
        public bool HasCredit { get; set; }
        public int CreditCheckingType { get; set; }
        public decimal? CustomerRemaining { get; set; }
        public int? BrokerGroupingRef { get; set; }
        public Guid? Guid { get; set; }
        public string? PassportNumber { get; set; }
        public bool IsPurchasingAgent { get; set; }
        public decimal? MaximumQuantityCredit { get; set; }
        public bool HasQuantityCredit { get; set; }
        public int QuantityCreditCheckingType { get; set; }
    }
}
