/*
 * Builds the one-day sales dashboard from the sale flow table: a total summary, a per-branch
 * ranking, member and return rates, and an hourly curve. Every query reuses the same half-open day
 * window from DayParameters and DayWhere, and the same aggregate columns from AmountColumns, so
 * all figures follow one rule: rows with sell_way B are returns and count negatively. Each public
 * method wraps its work in Run, which MonthlySalesReportService also calls, so a failed query
 * comes back as a response with an error message instead of an exception.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using JalviNo.CalteNo.Application.Core;
using JalviNo.CalteNo.Common;

namespace JalviNo.CalteNo.Application.Rpt
{
    /// <summary>
    /// 销售看板-当日：一天内全部分店的销售流水（t_rm_saleflow，sell_way B 为退货）汇总
    /// </summary>
    public class DailySalesReportService : BaseAppService
    {
        /// <summary>
        /// 当天的销售流水条件
        /// </summary>
        private static List<SqlParameter> DayParameters(DateTime date)
        {
            // date.Date drops the time of day, so a call at 15:40 still covers the whole day: from
            // midnight up to, but not including, the next midnight.
            return new List<SqlParameter>
            {
                new SqlParameter("@day_start", date.Date),
                new SqlParameter("@day_end", date.Date.AddDays(1))
            };
        }

        /// <summary>
        /// Uses &lt; on the end bound so a sale stamped exactly at the next midnight belongs to the
        /// next day only.
        /// </summary>
        private const string DayWhere = " WHERE s.oper_date >= @day_start AND s.oper_date < @day_end";

        /// <summary>
        /// Example: a 100 card sale, a 30 card return (B) and a 50 sale without a card give
        /// sale_amt 150, ret_amt 30, real_amt 120, vip_amt 70, and bill_count 2. COUNT DISTINCT
        /// skips the NULL that returns produce, so return bills are not counted.
        /// </summary>
        private const string AmountColumns =
            " ISNULL(SUM(CASE WHEN s.sell_way = 'B' THEN 0 ELSE s.sale_money END), 0) AS sale_amt,"
            + " ISNULL(SUM(CASE WHEN s.sell_way = 'B' THEN s.sale_money ELSE 0 END), 0) AS ret_amt,"
            + " ISNULL(SUM(CASE WHEN s.sell_way = 'B' THEN -s.sale_money ELSE s.sale_money END), 0) AS real_amt,"
            + " ISNULL(SUM(CASE WHEN ISNULL(s.card_id, '') = '' THEN 0 WHEN s.sell_way = 'B' THEN -s.sale_money ELSE s.sale_money END), 0) AS vip_amt,"
            + " COUNT(DISTINCT CASE WHEN s.sell_way = 'B' THEN NULL ELSE s.flow_no END) AS bill_count";

        /// <summary>
        /// 当日总销售：销售、退货、实销金额，会员实销金额，单数与客单价
        /// </summary>
        public CodeResponseDTO<object> GetSalesSummeries(DateTime date)
        {
            return Run(() =>
            {
                // An aggregate without GROUP BY always yields exactly one row, so Rows[0] exists
                // even on a day with no sales; ISNULL then turns the sums into 0.
                DataRow row = GetData("SELECT" + AmountColumns + " FROM t_rm_saleflow s" + DayWhere, DayParameters(date)).Rows[0];
                decimal realAmt = SIConverter.TryDec(row["real_amt"]);
                int billCount = SIConverter.TryInt(row["bill_count"]);
                // avg_bill_amt divides net sales, with returns already subtracted, by sale bills
                // only. With 120 over 2 bills it is 60.00, and it is 0 when there are no bills.
                return new
                {
                    date = date.ToString("yyyy-MM-dd"),
                    sale_amt = SIConverter.TryDec(row["sale_amt"]),
                    ret_amt = SIConverter.TryDec(row["ret_amt"]),
                    real_amt = realAmt,
                    vip_amt = SIConverter.TryDec(row["vip_amt"]),
                    bill_count = billCount,
                    avg_bill_amt = billCount == 0 ? 0m : Math.Round(realAmt / billCount, 2)
                };
            });
        }

        /// <summary>
        /// 各门店当日销售（按实销金额从高到低）
        /// </summary>
        public CodeResponseDTO<object> GetBranchSales(DateTime date)
        {
            return Run(() =>
            {
                // The LEFT JOIN keeps branches that are missing from the branch table, with an
                // empty name. MAX is needed only because branch_name is not in the GROUP BY.
                // Branches with no sales that day do not appear.
                DataTable dt = GetData("SELECT s.branch_no, MAX(ISNULL(b.branch_name, '')) AS branch_name," + AmountColumns
                    + " FROM t_rm_saleflow s LEFT JOIN t_bd_branch_info b ON b.branch_no = s.branch_no" + DayWhere
                    + " GROUP BY s.branch_no", DayParameters(date));
                // Sorting happens in memory by net amount, highest first, and ties fall back to
                // the branch number for a stable order.
                return dt.Rows.Cast<DataRow>()
                    .Select(r => new
                    {
                        branch_no = SIConverter.TryStr(r["branch_no"]).Trim(),
                        branch_name = SIConverter.TryStr(r["branch_name"]).Trim(),
                        real_amt = SIConverter.TryDec(r["real_amt"]),
                        bill_count = SIConverter.TryInt(r["bill_count"])
                    })
                    .OrderByDescending(r => r.real_amt).ThenBy(r => r.branch_no)
                    .ToList();
            });
        }

        /// <summary>
        /// 当日各项比例：会员销售占比（会员实销/实销）、退货率（退货/销售）
        /// </summary>
        public CodeResponseDTO<object> GetDailyRates(DateTime date)
        {
            return Run(() =>
            {
                DataRow row = GetData("SELECT" + AmountColumns + " FROM t_rm_saleflow s" + DayWhere, DayParameters(date)).Rows[0];
                decimal saleAmt = SIConverter.TryDec(row["sale_amt"]);
                decimal realAmt = SIConverter.TryDec(row["real_amt"]);
                // The same one-row query as GetSalesSummeries. From the example above, vip_rate is
                // 70/120 = 0.5833 and ret_rate is 30/150 = 0.2, both rounded to 4 places and 0
                // when the divisor is 0.
                return new
                {
                    vip_rate = realAmt == 0 ? 0m : Math.Round(SIConverter.TryDec(row["vip_amt"]) / realAmt, 4),
                    ret_rate = saleAmt == 0 ? 0m : Math.Round(SIConverter.TryDec(row["ret_amt"]) / saleAmt, 4)
                };
            });
        }

        /// <summary>
        /// 每小时的销售（0-23点，没有销售的小时为0）
        /// </summary>
        public CodeResponseDTO<object> GetHourSales(DateTime date)
        {
            return Run(() =>
            {
                // Style 120 renders the time as "yyyy-mm-dd hh:mi:ss", and varchar(13) cuts it to
                // "yyyy-mm-dd hh", so each group is one clock hour.
                DataTable dt = GetData("SELECT CONVERT(varchar(13), s.oper_date, 120) AS sale_hour," + AmountColumns
                    + " FROM t_rm_saleflow s" + DayWhere + " GROUP BY CONVERT(varchar(13), s.oper_date, 120)", DayParameters(date));
                // Characters 11–12 of "yyyy-mm-dd hh" are the hour. GROUP BY makes each hour
                // unique, so ToDictionary gets no duplicate key.
                var byHour = dt.Rows.Cast<DataRow>().ToDictionary(r => SIConverter.TryInt(SIConverter.TryStr(r["sale_hour"]).Substring(11, 2)));
                // Always returns 24 entries, for hours 0 through 23, and hours with no rows get
                // zeros.
                return Enumerable.Range(0, 24).Select(h => new
                {
                    hour = h,
                    real_amt = byHour.ContainsKey(h) ? SIConverter.TryDec(byHour[h]["real_amt"]) : 0m,
                    bill_count = byHour.ContainsKey(h) ? SIConverter.TryInt(byHour[h]["bill_count"]) : 0
                }).ToList();
            });
        }

        /// <summary>
        /// 执行看板查询：成功时 code 0 带数据，出错时 success=false、code -1 带出错信息
        /// </summary>
        internal static CodeResponseDTO<object> Run(Func<object> query)
        {
            // Only data is set on success, so the other fields keep whatever CodeResponseDTO
            // starts with.
            var response = new CodeResponseDTO<object>();
            try
            {
                response.data = query();
            }
            catch (Exception ex)
            {
                // Any exception thrown by the query, including one from the database, ends here.
                // Only its message is passed back, and data stays unset.
                response.success = false;
                response.code = -1;
                response.message = ex.Message;
            }
            return response;
        }
    }
}
