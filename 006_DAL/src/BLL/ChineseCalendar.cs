/*
 * Converts a Gregorian date into a lunar year, month and day once, in the constructor, and exposes
 * the three values as read-only properties. It uses a single static ChineseLunisolarCalendar. The
 * only step that is not obvious turns the calendar's month ordinal, which gives a leap month its
 * own slot, back into the month's name number.
 */
using System;
using System.Globalization;

namespace BLL
{
    /// <summary>
    /// 农历日期：把公历日期换算为农历年、月、日（1901-02-19 至 2101-01-28 之间）
    /// </summary>
    public class ChineseCalendar
    {
        private static readonly ChineseLunisolarCalendar _calendar = new ChineseLunisolarCalendar();

        private readonly int _chineseYear;
        private readonly int _chineseMonth;
        private readonly int _chineseDay;

        /// <summary>
        /// 由公历日期构造农历日期
        /// </summary>
        /// <param name="dt">公历日期（只取日期部分）</param>
        public ChineseCalendar(DateTime dt)
        {
            DateTime date = dt.Date;
            // Dates outside the span are rejected up front, so the error names the supported span
            // instead of coming from deeper inside the calendar.
            if (date < _calendar.MinSupportedDateTime || date > _calendar.MaxSupportedDateTime)
            {
                throw new ArgumentOutOfRangeException("dt", "农历换算只支持 " + _calendar.MinSupportedDateTime.ToString("yyyy-MM-dd")
                    + " 至 " + _calendar.MaxSupportedDateTime.ToString("yyyy-MM-dd") + " 之间的日期");
            }

            _chineseYear = _calendar.GetYear(date);
            _chineseDay = _calendar.GetDayOfMonth(date);

            // GetMonth 按该年的月序返回 1..13：闰年里闰月及其后各月的序号比月名大 1，
            // 闰月本身与它前面的正常月同名（例如闰四月记为 4）。
            int month = _calendar.GetMonth(date);
            int leapMonth = _calendar.GetLeapMonth(_chineseYear);
            // GetLeapMonth returns the ordinal of the leap month, or 0 when the year has none. In
            // a year with a leap fourth month it returns 5. Ordinal 5 (the leap month) then
            // becomes 4 and ordinal 6 (the fifth month) becomes 5, while ordinals 1 to 4 are kept
            // as they are.
            if (leapMonth > 0 && month >= leapMonth)
            {
                month--;
            }
            _chineseMonth = month;
        }

        /// <summary>
        /// 农历年（以公历纪年数表示，如 2024）
        /// </summary>
        public int ChineseYear
        {
            get { return _chineseYear; }
        }

        /// <summary>
        /// 农历月（1-12，闰月与正常月同名）
        /// </summary>
        public int ChineseMonth
        {
            get { return _chineseMonth; }
        }

        /// <summary>
        /// 农历日（1-30）
        /// </summary>
        public int ChineseDay
        {
            get { return _chineseDay; }
        }
    }
}
