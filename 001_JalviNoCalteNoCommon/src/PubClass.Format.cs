/*
 * Formats dates, prices and quantities for display. The format strings come from the current login
 * context in GlobalContext.Gvar.Current. Dates go through ToDate, and numbers go through
 * SIConverter.TryDec, which the summaries say treats non-numbers as 0.
 */
using System;

namespace JalviNo.CalteNo.Common
{
    public partial class PubClass
    {
        /// <summary>
        /// 按登录上下文的日期格式（系统参数DateMask）格式化日期，非日期为空串
        /// </summary>
        public static string FormatDate(object value)
        {
            DateTime date;
            // Gvar.Current must hold a date format for the current context before this is called.
            return ToDate(value, out date) ? date.ToString(PublicComponent.GlobalContext.Gvar.Current.DateFormat) : string.Empty;
        }

        /// <summary>
        /// 日期加时间（日期格式后跟 HH:mm:ss），非日期为空串
        /// </summary>
        public static string FormatDateTime(object value)
        {
            DateTime date;
            // The time part always uses 24-hour HH:mm:ss after the context's date format.
            return ToDate(value, out date) ? date.ToString(PublicComponent.GlobalContext.Gvar.Current.DateFormat + " HH:mm:ss") : string.Empty;
        }

        /// <summary>
        /// 按价格格式（系统参数PriceMask）格式化价格，非数字按0
        /// </summary>
        public static string FormatPrice(object value)
        {
            return SIConverter.TryDec(value).ToString(PublicComponent.GlobalContext.Gvar.Current.PriceFormat);
        }

        /// <summary>
        /// 按数量格式（系统参数NumberMask）格式化数量，非数字按0
        /// </summary>
        public static string FormatNum(object value)
        {
            return SIConverter.TryDec(value).ToString(PublicComponent.GlobalContext.Gvar.Current.NumberFormat);
        }

        private static bool ToDate(object value, out DateTime date)
        {
            // A boxed DateTime is used as is, with no round trip through text.
            if (value is DateTime)
            {
                date = (DateTime)value;
                return true;
            }
            // Other values are parsed as text with the current culture. Null becomes an empty
            // string, which fails to parse, so the caller gets an empty string.
            return DateTime.TryParse(Convert.ToString(value), out date);
        }
    }
}
