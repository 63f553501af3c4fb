/*
 * Forms the shared SQL for the sales summary reports. Subclasses supply only the dimension through
 * GroupSelect, GroupBy and an optional GroupJoin. CreateReportSql adds the WHERE conditions in
 * order: date range, optional branch, report time, then the branch scope from the login. Each
 * value goes into the caller's parameter list, and the returned statement groups by the subclass's
 * dimension and computes the same sale, return and net columns for every report.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using JalviNo.CalteNo.Application.Core;
using Newtonsoft.Json.Linq;

namespace JalviNo.CalteNo.Application.Rpt
{
    /// <summary>
    /// 销售汇总分析（按月份、日期、会员类型、营业员、供应商、类别）的共同部分：
    /// 取销售流水 t_rm_saleflow（sell_way B 为退货，其余为销售），按分析维度分组合计数量、金额与单数。
    /// 条件：start_date、end_date（含当天）、branch_no（ALL或空为全部）；范围按登录分店限定。
    /// </summary>
    /// <typeparam name="T">报表行实体类</typeparam>
    public abstract class RptSaleSummaryAppService<T> : BaseReportAppService<T> where T : class, new()
    {
        /// <summary>
        /// 分组列：SELECT 中的维度列（含别名）
        /// </summary>
        protected abstract string GroupSelect { get; }

        /// <summary>
        /// 分组列：GROUP BY 的表达式
        /// </summary>
        protected abstract string GroupBy { get; }

        /// <summary>
        /// 维度需要的关联表（写在 FROM t_rm_saleflow s 之后）
        /// </summary>
        protected virtual string GroupJoin { get { return string.Empty; } }

        protected override string CreateReportSql(Dictionary<string, JToken> dicParams, string operId, string branchNo, string tradeType,
            bool isAreaLogin, string areaNo, DateTime? reportTime, List<SqlParameter> parameters)
        {
            // The always-true "1 = 1" lets every later condition be appended with a leading AND,
            // whichever of them are present.
            string where = " WHERE 1 = 1";
            DateTime? startDate = ParamDate(dicParams, "start_date");
            if (startDate.HasValue)
            {
                where += " AND s.oper_date >= @start_date";
                parameters.Add(new SqlParameter("@start_date", startDate.Value.Date));
            }
            DateTime? endDate = ParamDate(dicParams, "end_date");
            if (endDate.HasValue)
            {
                where += " AND s.oper_date < @end_date";
                // The end date is moved to the next midnight and compared with <, so sales at any
                // time on the end date are included.
                parameters.Add(new SqlParameter("@end_date", endDate.Value.Date.AddDays(1)));
            }
            string filterBranch = ParamStr(dicParams, "branch_no");
            // Both "ALL" and an empty value mean no branch filter. The login's branch scope below
            // still applies.
            if (!string.IsNullOrEmpty(filterBranch) && filterBranch != "ALL")
            {
                where += " AND s.branch_no = @branch_no";
                parameters.Add(new SqlParameter("@branch_no", filterBranch));
            }
            // With a report time, rows after that moment are also excluded, on top of the date
            // range.
            if (reportTime.HasValue)
            {
                where += " AND s.oper_date <= @report_time";
                parameters.Add(new SqlParameter("@report_time", reportTime.Value));
            }
            where += BranchScopeSql("s.branch_no", branchNo, tradeType, isAreaLogin, areaNo, parameters);

            // GroupSelect's non-aggregate column must be the same expression as GroupBy, or SQL
            // Server rejects the statement. GroupJoin is placed directly after the table alias, so
            // it must start with a space.
            return "SELECT " + GroupSelect + ","
                + " SUM(CASE WHEN s.sell_way = 'B' THEN 0 ELSE s.sale_qnty END) AS sale_qnty,"
                + " SUM(CASE WHEN s.sell_way = 'B' THEN 0 ELSE s.sale_money END) AS sale_amt,"
                + " SUM(CASE WHEN s.sell_way = 'B' THEN s.sale_qnty ELSE 0 END) AS ret_qnty,"
                + " SUM(CASE WHEN s.sell_way = 'B' THEN s.sale_money ELSE 0 END) AS ret_amt,"
                + " SUM(CASE WHEN s.sell_way = 'B' THEN -s.sale_qnty ELSE s.sale_qnty END) AS real_qnty,"
                + " SUM(CASE WHEN s.sell_way = 'B' THEN -s.sale_money ELSE s.sale_money END) AS real_amt,"
                + " COUNT(DISTINCT CASE WHEN s.sell_way = 'B' THEN NULL ELSE s.flow_no END) AS bill_count"
                + " FROM t_rm_saleflow s" + GroupJoin
                + where
                + " GROUP BY " + GroupBy;
        }
    }
}
