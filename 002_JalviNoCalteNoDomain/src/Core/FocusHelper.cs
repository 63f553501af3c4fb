namespace JalviNo.CalteNo.Domain.Core
{
    /// <summary>
    /// 验证失败时前台需定位的控件信息
    /// </summary>
    public class FocusHelper
    {
    }
}
