/*
 * Builds the daily target-completion reports for cashiers and salespeople. The generic base
 * composes one SQL statement in which each row of a target table is left-joined to that person's
 * net sales for the same branch and day. The two subclasses supply only the table name, the person
 * columns and the name join. CreateReportSql produces the row query and fills the caller's
 * parameter list. CreateReportSum takes the totals row from the base and recomputes its rate from
 * the totals.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Reflection;
using JalviNo.CalteNo.Application.Core;
using Newtonsoft.Json.Linq;

namespace JalviNo.CalteNo.Application.Rpt
{
    /// <summary>
    /// 每日目标完成情况（收银员、营业员）的共同部分：以目标表的每一行（分店、人员、日期、目标金额）为报表行，
    /// 实销金额取该人员当天在该分店的销售流水（退货冲减），完成率 = 实销金额 / 目标金额。
    /// 条件：start_date、end_date（含当天）、branch_no（ALL或空为全部）、person_id（人员）；范围按登录分店限定。
    /// </summary>
    /// <typeparam name="T">报表行实体类，含 target_amt、real_amt、complete_rate</typeparam>
    public abstract class RptTargetDayAppService<T> : BaseReportAppService<T> where T : class, new()
    {
        /// <summary>
        /// 目标表
        /// </summary>
        protected abstract string TargetTable { get; }

        /// <summary>
        /// 目标表与销售流水中的人员列
        /// </summary>
        protected abstract string TargetPersonColumn { get; }

        /// <summary>
        /// 销售流水中对应的人员列
        /// </summary>
        protected abstract string FlowPersonColumn { get; }

        /// <summary>
        /// 人员名称（SELECT 中的列，含别名）及其关联
        /// </summary>
        protected abstract string PersonNameSelect { get; }

        /// <summary>
        /// This text is appended directly after the branch join with no separator, so it must start
        /// with a space. It refers to the target table as alias g and must join on the same column
        /// that TargetPersonColumn names.
        /// </summary>
        protected abstract string PersonNameJoin { get; }

        /// <summary>
        /// target_date is emitted as a yyyy-mm-dd string, so sorting it as text is also
        /// chronological.
        /// </summary>
        protected override string DefaultSortField
        {
            get { return "target_date"; }
        }

        protected override string CreateReportSql(Dictionary<string, JToken> dicParams, string operId, string branchNo, string tradeType,
            bool isAreaLogin, string areaNo, DateTime? reportTime, List<SqlParameter> parameters)
        {
            // Starting with 1 = 1 lets each optional filter below simply append an AND clause. The
            // finished string is placed after all joins, so every condition here filters target
            // rows (alias g).
            string where = " WHERE 1 = 1";
            // Conditions for the sales-flow subquery are kept apart because that subquery is
            // grouped before the join and does not see the target-row filters.
            string flowWhere = string.Empty;
            DateTime? startDate = ParamDate(dicParams, "start_date");
            if (startDate.HasValue)
            {
                where += " AND g.target_date >= @start_date";
                parameters.Add(new SqlParameter("@start_date", startDate.Value.Date));
            }
            DateTime? endDate = ParamDate(dicParams, "end_date");
            if (endDate.HasValue)
            {
                where += " AND g.target_date < @end_date";
                // The end date becomes an exclusive bound at the next midnight so the whole last
                // day is included: an end_date on day D, at any time, gives target_date < D+1
                // 00:00.
                parameters.Add(new SqlParameter("@end_date", endDate.Value.Date.AddDays(1)));
            }
            string filterBranch = ParamStr(dicParams, "branch_no");
            // An empty value or the literal ALL means no branch filter, apart from the login scope
            // added later.
            if (!string.IsNullOrEmpty(filterBranch) && filterBranch != "ALL")
            {
                where += " AND g.branch_no = @branch_no";
                parameters.Add(new SqlParameter("@branch_no", filterBranch));
            }
            string person = ParamStr(dicParams, "person_id");
            if (!string.IsNullOrEmpty(person))
            {
                where += " AND g." + TargetPersonColumn + " = @person_id";
                parameters.Add(new SqlParameter("@person_id", person));
            }
            if (reportTime.HasValue)
            {
                // The report time caps only the sales flow, not the target rows, so targets on
                // later days still appear with real_amt 0.
                flowWhere = " AND s.oper_date <= @report_time";
                parameters.Add(new SqlParameter("@report_time", reportTime.Value));
            }
            where += BranchScopeSql("g.branch_no", branchNo, tradeType, isAreaLogin, areaNo, parameters);

            // Net sales per branch, person and day come from the subquery, which negates rows with
            // sell_way 'B'. Both sides are compared as CONVERT style 120 yyyy-mm-dd strings, so
            // time of day is ignored. A missing sale or target counts as 0, and a zero target
            // gives a rate of 0 rather than a division error. For example, a target of 5000 with
            // sales of 4200 gives 0.84.
            return "SELECT CONVERT(varchar(10), g.target_date, 120) AS target_date, g.branch_no, ISNULL(b.branch_name, '') AS branch_name,"
                + " g." + TargetPersonColumn + " AS person_id, " + PersonNameSelect + ","
                + " ISNULL(g.target_amt, 0) AS target_amt, ISNULL(f.real_amt, 0) AS real_amt,"
                + " CASE WHEN ISNULL(g.target_amt, 0) = 0 THEN 0 ELSE ISNULL(f.real_amt, 0) / g.target_amt END AS complete_rate"
                + " FROM " + TargetTable + " g"
                + " LEFT JOIN t_bd_branch_info b ON b.branch_no = g.branch_no" + PersonNameJoin
                + " LEFT JOIN (SELECT s.branch_no, s." + FlowPersonColumn + " AS person_id, CONVERT(varchar(10), s.oper_date, 120) AS sale_date,"
                + " SUM(CASE WHEN s.sell_way = 'B' THEN -s.sale_money ELSE s.sale_money END) AS real_amt"
                + " FROM t_rm_saleflow s WHERE 1 = 1" + flowWhere
                + " GROUP BY s.branch_no, s." + FlowPersonColumn + ", CONVERT(varchar(10), s.oper_date, 120)) f"
                + " ON f.branch_no = g.branch_no AND f.person_id = g." + TargetPersonColumn + " AND f.sale_date = CONVERT(varchar(10), g.target_date, 120)"
                + where;
        }

        /// <summary>
        /// 合计行的完成率按合计的实销金额与目标金额计算（不是各行完成率之和）
        /// </summary>
        public override ReportSumDTO<T> CreateReportSum(Dictionary<string, JToken> dicParams, string operId, string branchNo, string tradeType,
            bool isAreaLogin, string areaNo)
        {
            // The base totals row is reused as it is; only complete_rate is overwritten.
            ReportSumDTO<T> reportSum = base.CreateReportSum(dicParams, operId, branchNo, tradeType, isAreaLogin, areaNo);
            // The properties are found by name through reflection, so every T must declare
            // target_amt, real_amt and complete_rate as decimal properties. If one is missing,
            // GetProperty returns null and the next call throws; a property of another type fails
            // the decimal cast.
            PropertyInfo target = typeof(T).GetProperty("target_amt");
            PropertyInfo real = typeof(T).GetProperty("real_amt");
            PropertyInfo rate = typeof(T).GetProperty("complete_rate");
            decimal targetAmt = (decimal)target.GetValue(reportSum.row);
            decimal realAmt = (decimal)real.GetValue(reportSum.row);
            // For example, totals of 12000 target and 10000 real give 0.8333 after rounding to
            // four places, and a zero target total gives 0.
            rate.SetValue(reportSum.row, targetAmt == 0 ? 0m : Math.Round(realAmt / targetAmt, 4));
            return reportSum;
        }
    }

    /// <summary>
    /// 收银员每日目标（目标表 t_rm_oper_target，实销按收银员 oper_id）
    /// </summary>
    public class RptTargetOperDayAppService : RptTargetDayAppService<RptTargetOperDayDTO>
    {
        /// <summary>
        /// Cashier targets use oper_id both in the target table and in the sales flow.
        /// </summary>
        protected override string TargetTable { get { return "t_rm_oper_target"; } }

        protected override string TargetPersonColumn { get { return "oper_id"; } }

        protected override string FlowPersonColumn { get { return "oper_id"; } }

        protected override string PersonNameSelect { get { return "ISNULL(o.oper_name, '') AS person_name"; } }

        protected override string PersonNameJoin { get { return " LEFT JOIN t_sys_operator o ON o.oper_id = g.oper_id"; } }
    }

    /// <summary>
    /// 营业员日目标（目标表 t_rm_saleman_target，实销按营业员 sale_man）
    /// </summary>
    public class RptTargetSellManDayAppService : RptTargetDayAppService<RptTargetSellManDayDTO>
    {
        protected override string TargetTable { get { return "t_rm_saleman_target"; } }

        /// <summary>
        /// The salesperson key is sale_id in the target table but sale_man in the flow. The
        /// subquery exposes sale_man as person_id, which is then matched to g.sale_id.
        /// </summary>
        protected override string TargetPersonColumn { get { return "sale_id"; } }

        protected override string FlowPersonColumn { get { return "sale_man"; } }

        protected override string PersonNameSelect { get { return "ISNULL(m.sale_name, '') AS person_name"; } }

        protected override string PersonNameJoin { get { return " LEFT JOIN t_rm_saleman m ON m.sale_id = g.sale_id"; } }
    }
}
