using System;

namespace EVMETOR.Common
{
    /// <summary>
    /// 字符串转换（转换失败时返回默认值）
    /// </summary>
    public static class SIString
    {
        public static string TryStr(object value)
        {
            return value == null || value == DBNull.Value ? string.Empty : value.ToString();
        }

        /// <summary>
        /// 字符串转整数（转换失败时返回默认值）
        /// </summary>
        public static int TryInt(this string value, int defaultValue = 0)
        {
            int result;
            return int.TryParse((value ?? string.Empty).Trim(), out result) ? result : defaultValue;
        }

        /// <summary>
        /// 转整数（如文本长度等非字符串值），转换失败时返回默认值
        /// </summary>
        public static int TryInt(object value, int defaultValue = 0)
        {
            return TryInt(TryStr(value), defaultValue);
        }

        /// <summary>
        /// 字符串转小数（转换失败时返回默认值）
        /// </summary>
        public static decimal TryDec(string value, decimal defaultValue = 0)
        {
            decimal result;
            return decimal.TryParse((value ?? string.Empty).Trim(), out result) ? result : defaultValue;
        }

        /// <summary>
        /// DES解密（密钥取设置DesKey，同PubClass.DESDecrypt）
        /// </summary>
        public static string DESDecrypt(string text)
        {
            return JalviNo.CalteNo.Common.PubClass.DESDecrypt(text);
        }
    }
}
