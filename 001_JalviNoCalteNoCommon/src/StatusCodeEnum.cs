namespace JalviNo.CalteNo.Common
{
    /// <summary>
    /// 状态码
    /// </summary>
    public enum StatusCodeEnum
    {
        /// <summary>
        /// 成功
        /// </summary>
        Success = 0,

        /// <summary>
        /// 提示
        /// </summary>
        Info = 10,

        /// <summary>
        /// 警告
        /// </summary>
        Warn = 200,

        /// <summary>
        /// 失败
        /// </summary>
        Fail = 9999
    }
}
