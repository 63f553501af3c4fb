/*
 * Lists t_rm_payflow rows, one per payment, with the branch name, for the report base class.
 * CreateReportSql builds a WHERE clause from optional date, branch, payment way, card and
 * report-time filters plus the login-branch scope. It adds each value as a SqlParameter to the
 * caller's list, so the returned SQL and that list must be used together.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using JalviNo.CalteNo.Application.Core;
using Newtonsoft.Json.Linq;

namespace JalviNo.CalteNo.Application.Rtm
{
    /// <summary>
    /// 港澳网上消费数据视图：收银付款流水 t_rm_payflow 的逐笔明细（sell_way B 退货，金额记负）。
    /// 条件：start_date、end_date（含当天）、branch_no（ALL或空为全部）、pay_way（付款方式）、card_id；范围按登录分店限定；
    /// 汇总时间有值时只取那以前的流水。
    /// </summary>
    public class RptPayFlowHKAppService : BaseReportAppService<RptPayFlowHKDTO>
    {
        /// <summary>
        /// com_no is the default sort key, and the row class maps it as an int.
        /// </summary>
        protected override string DefaultSortField { get { return "com_no"; } }

        protected override string CreateReportSql(Dictionary<string, JToken> dicParams, string operId, string branchNo, string tradeType,
            bool isAreaLogin, string areaNo, DateTime? reportTime, List<SqlParameter> parameters)
        {
            string where = " WHERE 1 = 1";
            DateTime? startDate = ParamDate(dicParams, "start_date");
            if (startDate.HasValue)
            {
                where += " AND p.oper_date >= @start_date";
                parameters.Add(new SqlParameter("@start_date", startDate.Value.Date));
            }
            DateTime? endDate = ParamDate(dicParams, "end_date");
            if (endDate.HasValue)
            {
                where += " AND p.oper_date < @end_date";
                // The end day is included by comparing against the following midnight: oper_date <
                // end_date + 1 day.
                parameters.Add(new SqlParameter("@end_date", endDate.Value.Date.AddDays(1)));
            }
            string filterBranch = ParamStr(dicParams, "branch_no");
            // Empty or ALL leaves every branch in, subject to the login scope added below.
            if (!string.IsNullOrEmpty(filterBranch) && filterBranch != "ALL")
            {
                where += " AND p.branch_no = @branch_no";
                parameters.Add(new SqlParameter("@branch_no", filterBranch));
            }
            string payWay = ParamStr(dicParams, "pay_way");
            if (!string.IsNullOrEmpty(payWay))
            {
                where += " AND p.pay_way = @pay_way";
                parameters.Add(new SqlParameter("@pay_way", payWay));
            }
            string card = ParamStr(dicParams, "card_id");
            if (!string.IsNullOrEmpty(card))
            {
                where += " AND p.card_id = @card_id";
                parameters.Add(new SqlParameter("@card_id", card));
            }
            if (reportTime.HasValue)
            {
                where += " AND p.oper_date <= @report_time";
                // When end_date and the report time are both set, the earlier bound wins, since
                // both conditions are joined with AND.
                parameters.Add(new SqlParameter("@report_time", reportTime.Value));
            }
            where += BranchScopeSql("p.branch_no", branchNo, tradeType, isAreaLogin, areaNo, parameters);
            // oper_date is cut to the 19 characters of style 120, giving yyyy-mm-dd hh:mi:ss.
            // pay_amount is negated for sell_way 'B', and a null sale_amount counts as 0, so a
            // refund of 50 shows as -50.
            return "SELECT p.com_no, p.flow_no, CONVERT(varchar(19), p.oper_date, 120) AS oper_date, p.branch_no, ISNULL(b.branch_name, '') AS branch_name,"
                + " ISNULL(p.pay_way, '') AS pay_way, ISNULL(p.card_id, '') AS card_id, p.sell_way,"
                + " CASE WHEN p.sell_way = 'B' THEN -ISNULL(p.sale_amount, 0) ELSE ISNULL(p.sale_amount, 0) END AS pay_amount"
                + " FROM t_rm_payflow p LEFT JOIN t_bd_branch_info b ON b.branch_no = p.branch_no"
                + where;
        }
    }
}
