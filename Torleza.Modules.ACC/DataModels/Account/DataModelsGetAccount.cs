namespace Torleza.Modules.ACC.DataModels.Account
{
    /// <summary>
    /// Read model for one account row returned by the account search; only ParentAccountRef may be
    /// null.
    /// </summary>
    public class DataModelsGetAccount
    {
        // شناسه حساب
        public int AccountId { get; set; }

        // شماره مرجع حساب والد
        public int? ParentAccountRef { get; set; }

        // نوع حساب
        public int Type { get; set; }

        // کد حساب
        public string? Code { get; set; }

        // عنوان حساب
        public string? Title { get; set; }

        // وضعیت حساب
        public bool IsActive { get; set; }
    }
}
