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
        /// DES解密（密钥取设置DesKey，同PubClass.DESDecrypt）
        /// </summary>
        public static string DESDecrypt(string text)
        {
            return JalviNo.CalteNo.Common.PubClass.DESDecrypt(text);
        }
    }
}
