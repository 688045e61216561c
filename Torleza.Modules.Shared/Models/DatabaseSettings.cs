namespace Torleza.Modules.Shared.Models
{
    public class DatabaseSettings
    {
        public string ConnectionString { get; set; } = string.Empty;
        // پوشه‌ی پایگاه داده‌ی جایگزین SQL Server؛ خالی یعنی SQL Server واقعی
        public string? StandIn { get; set; }
    }
    public class CompanySettings { }
    public class FileInfoSettings { }
}
