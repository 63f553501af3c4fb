/*
 * Converts raw database field values, which may be null or DBNull, to a nullable date or a string
 * without throwing.
 */
using System;

namespace BLL
{
    /// <summary>
    /// 取值转换工具（数据库字段可能为 DBNull）
    /// </summary>
    public static class SIGfunc
    {
        /// <summary>
        /// 转为日期；null、DBNull 或无法转换时返回 null
        /// </summary>
        public static DateTime? TryDateTime(object value)
        {
            if (value == null || value == DBNull.Value)
            {
                return null;
            }
            if (value is DateTime)
            {
                return (DateTime)value;
            }
            DateTime result;
            // Anything that is not already a DateTime is parsed from its ToString() text under the
            // current culture, and unparsable text yields null.
            if (DateTime.TryParse(value.ToString(), out result))
            {
                return result;
            }
            return null;
        }

        /// <summary>
        /// 转为字符串；null、DBNull 返回空字符串
        /// </summary>
        public static string TryStr(object value)
        {
            if (value == null || value == DBNull.Value)
            {
                return string.Empty;
            }
            // For example a boxed 12 gives "12".
            return value.ToString();
        }
    }
}
