namespace Torleza.Modules.Shared.Utilities
{
    /// <summary>
    /// تبدیل حروف ی و ک فارسی و عربی به یکدیگر
    /// </summary>
    public static class LanguageConvertor
    {
        // ی و ک فارسی به ي و ك عربی (شکل ذخیره شده)
        public static string ArabicConvertor( string? text ) =>
            text?.Replace( 'ی', 'ي' ).Replace( 'ک', 'ك' );

        // ي و ك عربی به ی و ک فارسی
        public static string PersianConvertor( string? text ) =>
            text?.Replace( 'ي', 'ی' ).Replace( 'ك', 'ک' );
    }
}
