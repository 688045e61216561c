namespace Torleza.Modules.Shared.Models
{
    /// <summary>
    /// پاسخ یکسان همه‌ی کنترلرها: کد، پیام و داده، جدا از وضعیت HTTP
    /// </summary>
    public class ApiResponse<T>
    {
        public bool Success { get; set; }
        public int Code { get; set; }
        public string Message { get; set; } = string.Empty;
        public T? Data { get; set; }

        public static ApiResponse<T> SuccessResponse( T data, string message ) =>
            new() { Success = true, Code = 200, Message = message, Data = data };

        public static ApiResponse<T> FailResponse( int code, string message ) =>
            new() { Success = false, Code = code, Message = message };
    }
}
