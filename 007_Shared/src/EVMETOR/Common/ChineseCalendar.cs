/*
 * Converts between Gregorian dates and lunar year, month and day using .NET's
 * ChineseLunisolarCalendar. It maps that calendar's month sequence numbers, 1 to 13 in a leap
 * year, to month names 1 to 12 in both directions. An instance does not change after construction.
 * Input outside the supported range, or naming a day that does not exist, raises
 * ChineseCalendarException.
 */
using System;
using System.Globalization;

namespace EVMETOR.Common
{
    /// <summary>
    /// 农历日期：公历日期换算为农历年、月、日，或农历年、月、日换算为公历日期（1901-02-19 至 2101-01-28 之间）
    /// </summary>
    public class ChineseCalendar
    {
        private static readonly ChineseLunisolarCalendar _calendar = new ChineseLunisolarCalendar();

        /// <summary>由公历日期构造</summary>
        public ChineseCalendar(DateTime dt)
        {
            // The time of day is dropped before the range check and the conversion.
            Date = dt.Date;
            if (Date < _calendar.MinSupportedDateTime || Date > _calendar.MaxSupportedDateTime)
            {
                throw new ChineseCalendarException("农历换算只支持 " + _calendar.MinSupportedDateTime.ToString("yyyy-MM-dd")
                    + " 至 " + _calendar.MaxSupportedDateTime.ToString("yyyy-MM-dd") + " 之间的日期");
            }
            ChineseYear = _calendar.GetYear(Date);
            ChineseDay = _calendar.GetDayOfMonth(Date);
            // GetMonth 按该年的月序返回 1..13：闰月及其后各月的序号比月名大 1
            int month = _calendar.GetMonth(Date);
            int leapMonth = _calendar.GetLeapMonth(ChineseYear);
            // Example: if GetLeapMonth returns 7, sequence 7 is the leap month following month 6.
            // Sequences 7 and 8 then become 6 and 7, while 1 to 6 stay unchanged.
            if (leapMonth > 0 && month >= leapMonth)
            {
                month--;
            }
            ChineseMonth = month;
        }

        /// <summary>由农历年、月、日（leapMonth为闰月）构造；日期不存在时抛出ChineseCalendarException</summary>
        public ChineseCalendar(int year, int month, int day, bool leapMonth)
        {
            if (year < 1901 || year > 2100 || month < 1 || month > 12)
            {
                throw new ChineseCalendarException("非法农历日期");
            }
            int leap = _calendar.GetLeapMonth(year);
            // A leap month is accepted only when the year's leap sequence number is month+1,
            // meaning the leap month follows the named month.
            if (leapMonth && leap != month + 1)
            {
                throw new ChineseCalendarException(string.Format("农历{0}年没有闰{1}月", year, month));
            }
            // Converts a month name to a sequence number. With leap 7, ordinary month 6 stays 6,
            // leap month 6 becomes 7, and months 7 to 12 become 8 to 13. Years without a leap
            // month use the name directly.
            int index = (leap > 0 && (month >= leap || (leapMonth && month + 1 == leap))) ? month + 1 : month;
            // The day is checked against that month's actual length, so a nonexistent day fails
            // here with a readable message instead of inside ToDateTime.
            if (day < 1 || day > _calendar.GetDaysInMonth(year, index))
            {
                throw new ChineseCalendarException(string.Format("农历{0}年{1}月没有{2}日", year, month, day));
            }
            Date = _calendar.ToDateTime(year, index, day, 0, 0, 0, 0);
            ChineseYear = year;
            ChineseMonth = month;
            ChineseDay = day;
        }

        /// <summary>公历日期</summary>
        public DateTime Date { get; private set; }

        /// <summary>农历年</summary>
        public int ChineseYear { get; private set; }

        /// <summary>农历月（1-12，闰月与正常月同名）</summary>
        public int ChineseMonth { get; private set; }

        /// <summary>农历日（1-30）</summary>
        public int ChineseDay { get; private set; }
    }

    /// <summary>农历日期不合法</summary>
    public class ChineseCalendarException : Exception
    {
        public ChineseCalendarException(string message) : base(message)
        {
        }
    }
}
