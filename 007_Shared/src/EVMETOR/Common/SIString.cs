/*
 * Provides SIString extension-method forms of the SIConverter conversions and of PubClass
 * decryption. The only rule added here is TryStr's empty-to-default replacement.
 */
using JalviNo.CalteNo.Common;

namespace EVMETOR.Common
{
    /// <summary>
    /// 字符串转换（转换失败时返回默认值；转换本身由 SIConverter 完成）
    /// </summary>
    public static partial class SIString
    {
        /// <summary>
        /// Takes no default here and returns whatever SIConverter.TryStr produces.
        /// </summary>
        public static string TryStr(this object value)
        {
            return SIConverter.TryStr(value);
        }

        /// <summary>
        /// 转字符串，空值时返回默认值
        /// </summary>
        public static string TryStr(this object value, string defaultValue)
        {
            string s = SIConverter.TryStr(value);
            // Only a zero-length result is replaced, so text made only of spaces is returned as it
            // is.
            return s.Length == 0 ? defaultValue : s;
        }

        /// <summary>
        /// 字符串转整数（转换失败时返回默认值）
        /// </summary>
        public static int TryInt(this string value, int defaultValue = 0)
        {
            return SIConverter.TryInt(value, defaultValue);
        }

        /// <summary>
        /// 转整数（如文本长度等非字符串值），转换失败时返回默认值
        /// </summary>
        public static int TryInt(this object value, int defaultValue = 0)
        {
            return SIConverter.TryInt(value, defaultValue);
        }

        /// <summary>
        /// 字符串转小数（转换失败时返回默认值）
        /// </summary>
        public static decimal TryDec(object value, decimal defaultValue = 0)
        {
            // This overload is not an extension method; a string argument binds to the string
            // overload below.
            return SIConverter.TryDec(value, defaultValue);
        }

        /// <summary>
        /// 字符串转小数（转换失败时返回默认值）
        /// </summary>
        public static decimal TryDec(this string value, decimal defaultValue = 0)
        {
            return SIConverter.TryDec(value, defaultValue);
        }

        /// <summary>
        /// DES解密（密钥取设置DesKey，同PubClass.DESDecrypt）
        /// </summary>
        public static string DESDecrypt(string text)
        {
            // The key comes from PubClass itself, unlike RsaHelper.DESDecrypt, which takes the key
            // from the caller.
            return PubClass.DESDecrypt(text);
        }
    }
}
