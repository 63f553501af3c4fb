namespace JalviNo.CalteNo.Common
{
    /// <summary>
    /// 接口返回的提示信息
    /// </summary>
    public static class Message
    {
        /// <summary>
        /// 参数为空，{0}为参数名
        /// </summary>
        public const string ArgNull = "参数【{0}】不能为空！";
    }
}
