/*
 * Carries the success flag and message returned by the scan-to-buy interface.
 */
namespace JalviNo.CalteNo.Common.Smg
{
    /// <summary>
    /// 扫码购接口的应答
    /// </summary>
    public class BaseResult
    {
        public bool success { get; set; }

        public string message { get; set; }
    }
}
