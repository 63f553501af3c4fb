namespace JalviNo.CalteNo.Common
{
    /// <summary>
    /// 执行结果
    /// </summary>
    public class ExecuteResult
    {
        public bool Success { get; set; }

        public string Message { get; set; }

        public static ExecuteResult Excute(bool success, string message = "")
        {
            return new ExecuteResult { Success = success, Message = message };
        }
    }
}
