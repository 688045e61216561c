namespace Torleza.Modules.ACC.DataModels.DL
{
    /// <summary>
    /// دیتا مدل انتقال اطلاعات حذف تفصیلی میان لایه‌ها
    /// </summary>
    public class DataModelsDeleteDL
    {
        // شناسه تفصیلی
        public int? DLId { get; set; }

        // کد تفصیلی
        public string? Code { get; set; }

    }
}
