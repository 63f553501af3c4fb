namespace JalviNo.CalteNo.Application.Core
{
    /// <summary>
    /// 带结果码的响应结果（看板等接口）
    /// </summary>
    /// <typeparam name="T">数据类型</typeparam>
    public class CodeResponseDTO<T>
    {
        /// <summary>
        /// 一个响应从成功开始
        /// </summary>
        public CodeResponseDTO()
        {
            success = true;
            message = string.Empty;
        }

        /// <summary>
        /// 结果码（0-正常）
        /// </summary>
        public int code { get; set; }

        /// <summary>
        /// 是否成功
        /// </summary>
        public bool success { get; set; }

        /// <summary>
        /// 提示信息
        /// </summary>
        public string message { get; set; }

        /// <summary>
        /// 响应数据
        /// </summary>
        public T data { get; set; }
    }
}
