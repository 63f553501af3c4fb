/*
 * A thin static pass-through: DESDecrypt hands the text and key straight to PubClass and returns
 * its result unchanged.
 */
namespace EVMETOR.Common.Common
{
    /// <summary>
    /// 加解密帮助类
    /// </summary>
    public static class RsaHelper
    {
        /// <summary>
        /// DES解密Base64文本（密钥由调用方给出，同PubClass.DESDecrypt）
        /// </summary>
        public static string DESDecrypt(string text, string key)
        {
            return JalviNo.CalteNo.Common.PubClass.DESDecrypt(text, key);
        }
    }
}
