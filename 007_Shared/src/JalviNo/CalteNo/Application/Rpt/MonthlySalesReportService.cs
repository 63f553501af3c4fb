/*
 * Builds the monthly sales dashboard for one branch, or for all branches when the branch is empty:
 * a summary, daily figures, a bill-size histogram, target completion and a member split. Every
 * public method first rejects a null month with MonthInvalid, then runs its queries through
 * DailySalesReportService.Run. Each query gets its own parameter list, which MonthWhere fills with
 * the month window and an optional branch filter. MonthAmounts supplies the shared one-row totals
 * for the summary, completion and member methods.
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
    /// 销售看板-月度：一个月内的销售流水（t_rm_saleflow，sell_way B 为退货），分店为空时统计全部分店
    /// </summary>
    public class MonthlySalesReportService : BaseAppService
    {
        /// <summary>
        /// 金额分布的分段上限（单笔实销金额小于上限归入该段，最后一段不设上限）
        /// </summary>
        private static readonly decimal[] AmountLevels = { 50m, 100m, 200m, 500m };

        /// <summary>
        /// 月份与分店条件；月份为空时不能统计
        /// </summary>
        private static string MonthWhere(DateTime month, string branchNo, List<SqlParameter> parameters, string dateColumn = "s.oper_date", string branchColumn = "s.branch_no")
        {
            // Any day in the month is normalised to its first day, so the window is the first of
            // the month up to, but not including, the first of the next month.
            DateTime first = new DateTime(month.Year, month.Month, 1);
            parameters.Add(new SqlParameter("@month_start", first));
            parameters.Add(new SqlParameter("@month_end", first.AddMonths(1)));
            string where = " WHERE " + dateColumn + " >= @month_start AND " + dateColumn + " < @month_end";
            // An empty or null branch adds no filter, so every branch is counted. The column
            // parameters let the same window apply to t_rm_oper_target.
            if (!string.IsNullOrEmpty(branchNo))
            {
                where += " AND " + branchColumn + " = @branch_no";
                parameters.Add(new SqlParameter("@branch_no", branchNo));
            }
            return where;
        }

        /// <summary>
        /// Adds vip_bill_count to the daily column set: the distinct sale bills (not returns) that
        /// carry a non-empty card_id.
        /// </summary>
        private const string AmountColumns =
            " ISNULL(SUM(CASE WHEN s.sell_way = 'B' THEN 0 ELSE s.sale_money END), 0) AS sale_amt,"
            + " ISNULL(SUM(CASE WHEN s.sell_way = 'B' THEN s.sale_money ELSE 0 END), 0) AS ret_amt,"
            + " ISNULL(SUM(CASE WHEN s.sell_way = 'B' THEN -s.sale_money ELSE s.sale_money END), 0) AS real_amt,"
            + " ISNULL(SUM(CASE WHEN ISNULL(s.card_id, '') = '' THEN 0 WHEN s.sell_way = 'B' THEN -s.sale_money ELSE s.sale_money END), 0) AS vip_amt,"
            + " COUNT(DISTINCT CASE WHEN s.sell_way = 'B' THEN NULL ELSE s.flow_no END) AS bill_count,"
            + " COUNT(DISTINCT CASE WHEN s.sell_way = 'B' OR ISNULL(s.card_id, '') = '' THEN NULL ELSE s.flow_no END) AS vip_bill_count";

        /// <summary>
        /// 月份不能识别时的回答
        /// </summary>
        private static CodeResponseDTO<object> MonthInvalid()
        {
            // Returned before any query runs, so a null month never reaches the database.
            return new CodeResponseDTO<object> { success = false, code = -1, message = "月份格式不正确，请按yyyy-MM输入！" };
        }

        private static DataRow MonthAmounts(DateTime month, string branchNo)
        {
            // A fresh list is needed each time, because MonthWhere always adds the same parameter
            // names and one SqlCommand cannot take duplicates.
            var parameters = new List<SqlParameter>();
            return GetData("SELECT" + AmountColumns + " FROM t_rm_saleflow s" + MonthWhere(month, branchNo, parameters), parameters).Rows[0];
        }

        /// <summary>
        /// 一个月的销售汇总：销售、退货、实销金额，单数、客单价、日均实销
        /// </summary>
        public CodeResponseDTO<object> GetSalesSummeries(DateTime? monthDesc, string branchNo)
        {
            // The same null guard opens every public method in this class.
            if (!monthDesc.HasValue)
            {
                return MonthInvalid();
            }
            DateTime month = monthDesc.Value;
            return DailySalesReportService.Run(() =>
            {
                DataRow row = MonthAmounts(month, branchNo);
                decimal realAmt = SIConverter.TryDec(row["real_amt"]);
                int billCount = SIConverter.TryInt(row["bill_count"]);
                // The divisor is the full length of the month, never 0, whatever the number of
                // days with sales. For example, 3100 in a 31-day month gives avg_day_amt 100.00.
                int days = DateTime.DaysInMonth(month.Year, month.Month);
                return new
                {
                    month = month.ToString("yyyy-MM"),
                    sale_amt = SIConverter.TryDec(row["sale_amt"]),
                    ret_amt = SIConverter.TryDec(row["ret_amt"]),
                    real_amt = realAmt,
                    bill_count = billCount,
                    avg_bill_amt = billCount == 0 ? 0m : Math.Round(realAmt / billCount, 2),
                    avg_day_amt = Math.Round(realAmt / days, 2)
                };
            });
        }

        /// <summary>
        /// 一个月内每天的实销金额与单数（没有销售的日子为0）
        /// </summary>
        public CodeResponseDTO<object> GetDailySales(DateTime? monthDesc, string branchNo)
        {
            if (!monthDesc.HasValue)
            {
                return MonthInvalid();
            }
            DateTime month = monthDesc.Value;
            return DailySalesReportService.Run(() =>
            {
                var parameters = new List<SqlParameter>();
                DataTable dt = GetData("SELECT CONVERT(varchar(10), s.oper_date, 120) AS sale_date," + AmountColumns
                    + " FROM t_rm_saleflow s" + MonthWhere(month, branchNo, parameters)
                    + " GROUP BY CONVERT(varchar(10), s.oper_date, 120)", parameters);
                // Keys come from style 120 cut to varchar(10), "yyyy-mm-dd", and must match the
                // .NET "yyyy-MM-dd" strings built below for the lookup to hit.
                var byDay = dt.Rows.Cast<DataRow>().ToDictionary(r => SIConverter.TryStr(r["sale_date"]));
                // Produces one entry for every calendar day of the month, filling days without
                // sales with zeros.
                return Enumerable.Range(1, DateTime.DaysInMonth(month.Year, month.Month)).Select(d =>
                {
                    string day = new DateTime(month.Year, month.Month, d).ToString("yyyy-MM-dd");
                    return new
                    {
                        sale_date = day,
                        real_amt = byDay.ContainsKey(day) ? SIConverter.TryDec(byDay[day]["real_amt"]) : 0m,
                        bill_count = byDay.ContainsKey(day) ? SIConverter.TryInt(byDay[day]["bill_count"]) : 0
                    };
                }).ToList();
            });
        }

        /// <summary>
        /// 一个月内的金额分布：各金额段的销售单数（单笔实销金额，退货单不计）
        /// </summary>
        public CodeResponseDTO<object> GetAmountDistribution(DateTime? monthDesc, string branchNo)
        {
            if (!monthDesc.HasValue)
            {
                return MonthInvalid();
            }
            DateTime month = monthDesc.Value;
            return DailySalesReportService.Run(() =>
            {
                var parameters = new List<SqlParameter>();
                // Each bill's amount is the sum of its non-return rows. Unlike the other queries,
                // a NULL sell_way is made explicit with ISNULL so those rows still count as sales.
                DataTable dt = GetData("SELECT s.flow_no, SUM(s.sale_money) AS bill_amt FROM t_rm_saleflow s"
                    + MonthWhere(month, branchNo, parameters) + " AND ISNULL(s.sell_way, '') <> 'B' GROUP BY s.flow_no", parameters);
                List<decimal> bills = dt.Rows.Cast<DataRow>().Select(r => SIConverter.TryDec(r["bill_amt"])).ToList();
                var ranges = new List<object>();
                decimal lower = 0m;
                // The ranges are [0,50), [50,100), [100,200) and [200,500), each with an inclusive
                // lower and exclusive upper bound; a 75.00 bill falls in "50-100".
                foreach (decimal upper in AmountLevels)
                {
                    decimal from = lower;
                    ranges.Add(new { range = string.Format("{0:0}-{1:0}", from, upper), bill_count = bills.Count(a => a >= from && a < upper) });
                    lower = upper;
                }
                // After the loop, lower is 500, so this open-ended range takes every bill of 500
                // or more.
                ranges.Add(new { range = string.Format("{0:0}以上", lower), bill_count = bills.Count(a => a >= lower) });
                return ranges;
            });
        }

        /// <summary>
        /// 一个月的完成率：当月实销金额 / 当月收银员日目标之和（t_rm_oper_target）
        /// </summary>
        public CodeResponseDTO<object> GetCompletedRate(DateTime? monthDesc, string branchNo)
        {
            if (!monthDesc.HasValue)
            {
                return MonthInvalid();
            }
            DateTime month = monthDesc.Value;
            return DailySalesReportService.Run(() =>
            {
                // Net sales come from the same totals query as the summary, while the target uses
                // its own parameter list because MonthWhere repeats the names.
                decimal realAmt = SIConverter.TryDec(MonthAmounts(month, branchNo)["real_amt"]);
                var parameters = new List<SqlParameter>();
                // Targets are summed over target_date and branch_no in the same month window. For
                // example, 90000 against 120000 gives a complete_rate of 0.75, and the rate is 0
                // when no target exists.
                decimal targetAmt = SIConverter.TryDec(GetData("SELECT ISNULL(SUM(g.target_amt), 0) AS target_amt FROM t_rm_oper_target g"
                    + MonthWhere(month, branchNo, parameters, "g.target_date", "g.branch_no"), parameters).Rows[0]["target_amt"]);
                return new
                {
                    target_amt = targetAmt,
                    real_amt = realAmt,
                    complete_rate = targetAmt == 0 ? 0m : Math.Round(realAmt / targetAmt, 4)
                };
            });
        }

        /// <summary>
        /// 一个月内的会员销售：会员与非会员的实销金额、单数，会员销售占比
        /// </summary>
        public CodeResponseDTO<object> GetMemberSalesSummeries(DateTime? monthDesc, string branchNo)
        {
            if (!monthDesc.HasValue)
            {
                return MonthInvalid();
            }
            DateTime month = monthDesc.Value;
            return DailySalesReportService.Run(() =>
            {
                DataRow row = MonthAmounts(month, branchNo);
                decimal realAmt = SIConverter.TryDec(row["real_amt"]);
                decimal vipAmt = SIConverter.TryDec(row["vip_amt"]);
                int billCount = SIConverter.TryInt(row["bill_count"]);
                int vipBillCount = SIConverter.TryInt(row["vip_bill_count"]);
                // Non-member figures are derived by subtraction. With real 1000, vip 400, 50 bills
                // and 20 member bills, other_amt is 600, other_bill_count is 30 and vip_rate is
                // 0.4.
                return new
                {
                    vip_amt = vipAmt,
                    vip_bill_count = vipBillCount,
                    other_amt = realAmt - vipAmt,
                    other_bill_count = billCount - vipBillCount,
                    vip_rate = realAmt == 0 ? 0m : Math.Round(vipAmt / realAmt, 4)
                };
            });
        }
    }
}
