/*
 * Parses text with the current thread's culture. Null or unparsable text gives null instead of
 * throwing.
 */
using System;

namespace EVMETOR.Common
{
    public static partial class SIString
    {
        /// <summary>
        /// 字符串转日期，转换失败时为null
        /// </summary>
        public static DateTime? TryDateTime(string value)
        {
            DateTime date;
            return DateTime.TryParse(value, out date) ? date : (DateTime?)null;
        }
    }
}
