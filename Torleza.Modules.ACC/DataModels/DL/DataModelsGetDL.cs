namespace Torleza.Modules.ACC.DataModels.DL
{
    /// <summary>
    /// Read model for a detail account as listed by DLController.Get; unlike the create model,
    /// identifiers, type and audit fields are non-nullable here.
    /// </summary>
    public class DataModelsGetDL
    {
        // شناسه تفصیلی
        public int DLId { get; set; }

        // کد تفصیلی
        public string? Code { get; set; }

        // عنوان تفصیلی
        public string? Title { get; set; }

        // عنوان انگلیسی تفصیلی
        public string? Title_En { get; set; }

        // نوع تفصیلی
        public int Type { get; set; }

        // شماره ورژن
        public int Version { get; set; }

        // شماره شخصی که رکورد را ایجاد نموده است
        public int Creator { get; set; }

        // تاریخ ایجاد رکورد
        public DateTime CreationDate { get; set; }

        // شماره آخرین شخصی که رکورد را ویرایش کرده است
        public int LastModifier { get; set; }

        // تاریخ آخرین ویرایش
        public DateTime LastModificationDate { get; set; }

        ///  true = فعال   false = غیرفعال 
        public bool IsActive { get; set; }
    }
}
