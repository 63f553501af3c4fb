/*
 * Carries a success flag and a message for an operation. Excute is a shorthand factory, and
 * SetData lifts the same outcome into ExecuteResult<T>.
 */
namespace JalviNo.CalteNo.Common
{
    /// <summary>
    /// 执行结果
    /// </summary>
    public class ExecuteResult
    {
        public ExecuteResult()
        {
        }

        public ExecuteResult(bool success, string message)
        {
            Success = success;
            Message = message;
        }

        public bool Success { get; set; }

        /// <summary>
        /// IsSuccess is a read-only alias of Success, so the two always agree.
        /// </summary>
        public bool IsSuccess { get { return Success; } }

        public string Message { get; set; }

        public static ExecuteResult Excute(bool success, string message = "")
        {
            return new ExecuteResult { Success = success, Message = message };
        }

        /// <summary>带上数据的同一结果</summary>
        public ExecuteResult<T> SetData<T>(T data)
        {
            // Returns a new object and leaves the original result unchanged.
            return new ExecuteResult<T> { Success = Success, Message = Message, Data = data };
        }
    }
}
