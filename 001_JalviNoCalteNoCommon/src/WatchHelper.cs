using System.Diagnostics;

namespace JalviNo.CalteNo.Common
{
    /// <summary>
    /// 计时（耗时日志用）
    /// </summary>
    public class WatchHelper : Stopwatch
    {
    }
}
