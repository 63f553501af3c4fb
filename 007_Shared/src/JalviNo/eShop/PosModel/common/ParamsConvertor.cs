/*
 * Converts number strings sent by the POS into nullable decimals.
 */
using System.Globalization;

namespace JalviNo.eShop.PosModel.common
{
    /// <summary>
    /// POS传来的字符串参数的转换
    /// </summary>
    public static class ParamsConvertor
    {
        /// <summary>
        /// 数字字符串转为decimal，空或不是数字时为null
        /// </summary>
        public static decimal? ConvertToDecimal(string value)
        {
            decimal result;
            // Parses with the invariant culture, so "1,234.5" gives 1234.5 whatever the server's
            // culture; null, "" or "abc" give null.
            return decimal.TryParse(value, NumberStyles.Number, CultureInfo.InvariantCulture, out result) ? result : (decimal?)null;
        }
    }
}
