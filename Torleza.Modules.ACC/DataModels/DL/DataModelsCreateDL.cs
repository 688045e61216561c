namespace Torleza.Modules.ACC.DataModels.DL
{
    /// <summary>
    /// دیتا مدل انتقال اطلاعات ایجاد و ویرایش تفصیلی میان لایه‌ها
    /// </summary>
    public class DataModelsCreateDL
    {
        // شناسه تفصیلی
        public int? DLId { get; set; }

        // کد تفصیلی
        public string Code { get; set; }

        // عنوان تفصیلی
        public string? Title { get; set; }

        // عنوان انگلیسی تفصیلی
        public string? Title_En { get; set; }

        // نوع تفصیلی
        public int? Type { get; set; }

        ///  true = فعال   false = غیرفعال 
        public bool? IsActive { get; set; }
    }
}
