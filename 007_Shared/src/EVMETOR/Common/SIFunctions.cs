/*
 * Splits long sheet numbers into dash-separated segments for display.
 */
namespace EVMETOR.Common
{
    /// <summary>
    /// 页面显示用的格式化
    /// </summary>
    public static class SIFunctions
    {
        /// <summary>
        /// 单号分段显示：单据类型+机构+yyMMdd+4位序号写作“类型机构-日期-序号”（查询时再去掉“-”）；不足此长度的原样返回
        /// </summary>
        public static string FormatSheetNo(string sheetNo)
        {
            if (string.IsNullOrEmpty(sheetNo) || sheetNo.Length <= 10)
            {
                return sheetNo;
            }
            // The last 4 characters are the sequence and the 6 before them are the date part; for
            // example "AB129999990001" becomes "AB12-999999-0001".
            int seq = sheetNo.Length - 4;
            int date = seq - 6;
            return sheetNo.Substring(0, date) + "-" + sheetNo.Substring(date, 6) + "-" + sheetNo.Substring(seq);
        }
    }
}
