namespace Torleza.Modules.ACC.DataModels.Voucher
{
    /// <summary>
    /// دیتا مدل انتقال اطلاعات سند حسابداری میان لایه‌ها
    /// </summary>
    public class DataModelsVoucher
    {
        /// <summary>شناسه سند (در ویرایش الزامی است)</summary>
        public int? VoucherId { get; set; }

        /// <summary>شماره سند</summary>
        public int? Number { get; set; }

        /// <summary>تاریخ سند</summary>
        public DateTime? Date { get; set; }

        /// <summary>شماره مرجع سند</summary>
        public int? ReferenceNumber { get; set; }

        /// <summary>شماره فرعی سند</summary>
        public int? SecondaryNumber { get; set; }

        /// <summary>وضعیت سند</summary>
        public int? State { get; set; }

        /// <summary>نوع سند</summary>
        public int? Type { get; set; }

        /// <summary>شرح کلی سند</summary>
        public string? Description { get; set; }

        /// <summary>شماره روزانه سند</summary>
        public int? DailyNumber { get; set; }

        /// <summary>سامانه صادرکننده سند</summary>
        public int? IssuerSystem { get; set; }

        /// <summary>ردیف‌های سند</summary>
        public List<DataModelsVoucherItem>? VoucherItems { get; set; }
    }

    /// <summary>
    /// دیتا مدل انتقال اطلاعات ردیف سند حسابداری میان لایه‌ها
    /// </summary>
    public class DataModelsVoucherItem
    {
        /// <summary>شماره مرجع سند</summary>
        public int? VoucherRef { get; set; }

        /// <summary>شماره ردیف سند</summary>
        public int? RowNumber { get; set; }

        /// <summary>حساب معین</summary>
        public int? AccountSLRef { get; set; }

        /// <summary>حساب تفصیلی</summary>
        public int? DLRef { get; set; }

        /// <summary>مبلغ بدهکار</summary>
        public decimal? Debit { get; set; }

        /// <summary>مبلغ بستانکار</summary>
        public decimal? Credit { get; set; }

        /// <summary>مرجع ارز</summary>
        public int? CurrencyRef { get; set; }

        /// <summary>نرخ ارز</summary>
        public decimal? CurrencyRate { get; set; }

        /// <summary>بدهکار ارزی</summary>
        public decimal? CurrencyDebit { get; set; }

        /// <summary>بستانکار ارزی</summary>
        public decimal? CurrencyCredit { get; set; }

        /// <summary>شماره پیگیری</summary>
        public string? TrackingNumber { get; set; }

        /// <summary>تاریخ پیگیری</summary>
        public DateTime? TrackingDate { get; set; }

        /// <summary>نام سیستم صادرکننده ردیف سند</summary>
        public string? IssuerEntityName { get; set; }

        /// <summary>شماره مرجع سیستم صادرکننده ردیف سند</summary>
        public int IssuerEntityRef { get; set; }

        /// <summary>شرح ردیف سند</summary>
        public string? Description { get; set; }
    }

}
