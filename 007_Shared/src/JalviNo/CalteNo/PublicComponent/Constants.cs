namespace JalviNo.CalteNo.PublicComponent
{
    /// <summary>
    /// 产品常量：页面与小票上显示的产品名称
    /// </summary>
    public static class Constants
    {
        /// <summary>产品简称（支付应用名等）</summary>
        public const string ProductSubShortName = "JalviNo";

        /// <summary>产品全称（小票标题默认值、提示信息）</summary>
        public const string ProductSubFullName = "JalviNo 零售管理系统";
    }
}
