/*
 * Adds a typed payload to ExecuteResult while keeping its Success and Message.
 */
namespace JalviNo.CalteNo.Common
{
    /// <summary>
    /// 带数据的执行结果
    /// </summary>
    public class ExecuteResult<T> : ExecuteResult
    {
        public T Data { get; set; }
    }
}
