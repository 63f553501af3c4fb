namespace EVMETOR.Common
{
    public static partial class SIString
    {
        /// <summary>
        /// 转字符串，null或DBNull时返回默认值
        /// </summary>
        public static string TryStr(object value, string defaultValue)
        {
            return value == null || value == System.DBNull.Value ? defaultValue : SIString.TryStr(value);
        }
    }
}
