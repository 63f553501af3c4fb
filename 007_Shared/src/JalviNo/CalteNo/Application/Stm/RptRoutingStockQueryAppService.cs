/*
 * Builds SQL for in-transit stock reports, which show the quantity still not arrived on approved,
 * unfinished DO, PO and SS sheets. RoutingSql.Source produces the shared FROM, JOIN and WHERE
 * text. For each filter clause it adds, it also adds a SqlParameter to the caller's list, so the
 * SQL and that list must be used together. The three detail services each fix one sheet type
 * through TransNo and share one SELECT in the generic base. The group service passes no type, sums
 * per branch and item, and splits the quantity into one column per sheet type.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using JalviNo.CalteNo.Application.Core;
using Newtonsoft.Json.Linq;

namespace JalviNo.CalteNo.Application.Stm
{
    /// <summary>
    /// 在途库存：已审核（approve_flag 1）、未结束（order_status 不是 2）的单据中还没到的数量（订货数 - 已到数）。
    /// 单据 t_pm_sheet_master / t_pm_sheet_detail，trans_no：DO 配送出库（在途到收货分店）、PO 采购订单、SS 门店要货。
    /// 条件：start_date、end_date（单据日期，含当天）、branch_no（ALL或空为全部）、item_no；范围按单据的分店限定；
    /// 汇总时间有值时只取那以前的单据。
    /// </summary>
    internal static class RoutingSql
    {
        /// <summary>
        /// 在途明细的数据源（别名 m 单据头、d 明细、i 商品、b 分店），transNo 为空时取三种单据
        /// </summary>
        public static string Source(string transNo, Dictionary<string, JToken> dicParams, string branchNo, string tradeType, bool isAreaLogin, string areaNo,
            DateTime? reportTime, List<SqlParameter> parameters)
        {
            // The base filter keeps approved sheets whose status is not 2 and lines still short. A
            // line ordered 10 with real_qnty NULL counts as 0 arrived and stays; once 10 have
            // arrived it drops out.
            string where = " WHERE m.approve_flag = '1' AND ISNULL(m.order_status, '0') <> '2' AND d.order_qnty > ISNULL(d.real_qnty, 0)";
            // A null or empty transNo takes all three sheet types, which is how the group report
            // gets DO, PO and SS in one pass.
            if (string.IsNullOrEmpty(transNo))
            {
                where += " AND m.trans_no IN ('DO', 'PO', 'SS')";
            }
            else
            {
                where += " AND m.trans_no = @trans_no";
                // Each parameter is added only together with its clause, so the names in the SQL
                // and in the list always match.
                parameters.Add(new SqlParameter("@trans_no", transNo));
            }
            DateTime? startDate = BaseAppService.ParamDate(dicParams, "start_date");
            if (startDate.HasValue)
            {
                where += " AND m.oper_date >= @start_date";
                // The start date is cut to midnight, so a value with a time part still includes
                // that whole first day.
                parameters.Add(new SqlParameter("@start_date", startDate.Value.Date));
            }
            DateTime? endDate = BaseAppService.ParamDate(dicParams, "end_date");
            if (endDate.HasValue)
            {
                where += " AND m.oper_date < @end_date";
                // The end date becomes 00:00 of the next day and is compared with a strict
                // less-than, so sheets dated late on the end day are kept.
                parameters.Add(new SqlParameter("@end_date", endDate.Value.Date.AddDays(1)));
            }
            string filterBranch = BaseAppService.ParamStr(dicParams, "branch_no");
            // ALL or an empty value means no branch filter here; the login scope added below still
            // limits the branches.
            if (!string.IsNullOrEmpty(filterBranch) && filterBranch != "ALL")
            {
                where += " AND m.branch_no = @branch_no";
                parameters.Add(new SqlParameter("@branch_no", filterBranch));
            }
            string item = BaseAppService.ParamStr(dicParams, "item_no");
            if (!string.IsNullOrEmpty(item))
            {
                where += " AND d.item_no = @item_no";
                // The item filter is on the detail line, so a sheet with several items contributes
                // only its matching lines.
                parameters.Add(new SqlParameter("@item_no", item));
            }
            if (reportTime.HasValue)
            {
                where += " AND m.oper_date <= @report_time";
                // reportTime keeps its time part, unlike the two dates above, so sheets dated
                // after that moment are left out.
                parameters.Add(new SqlParameter("@report_time", reportTime.Value));
            }
            where += BaseAppService.BranchScopeSql("m.branch_no", branchNo, tradeType, isAreaLogin, areaNo, parameters);
            // The text starts with FROM and ends with the WHERE clause, so callers put their
            // SELECT list in front of it and may append GROUP BY. Item and branch are LEFT JOINs,
            // so a line with no matching item or branch row still counts; the callers' ISNULL
            // turns its name into an empty string.
            return " FROM t_pm_sheet_master m INNER JOIN t_pm_sheet_detail d ON d.sheet_no = m.sheet_no"
                + " LEFT JOIN t_bd_item_info i ON i.item_no = d.item_no LEFT JOIN t_bd_branch_info b ON b.branch_no = m.branch_no" + where;
        }
    }

    /// <summary>
    /// 在途库存明细（每张单据的每个商品一行）
    /// </summary>
    /// <typeparam name="T">报表行实体类</typeparam>
    public abstract class RptRoutingStockQueryDetailAppService<T> : BaseReportAppService<T> where T : class, new()
    {
        /// <summary>
        /// 单据类型
        /// </summary>
        protected abstract string TransNo { get; }

        /// <summary>
        /// Detail rows sort by sheet number unless the request names another field.
        /// </summary>
        protected override string DefaultSortField { get { return "sheet_no"; } }

        protected override string CreateReportSql(Dictionary<string, JToken> dicParams, string operId, string branchNo, string tradeType,
            bool isAreaLogin, string areaNo, DateTime? reportTime, List<SqlParameter> parameters)
        {
            // Each row is one sheet line, and the column aliases match the DTO property names.
            // routing_qnty is ordered minus arrived, and routing_amt multiplies that by
            // item_price. For example, 10 ordered, 4 arrived and price 2.5 give 6 and 15.
            return "SELECT m.sheet_no, CONVERT(varchar(10), m.oper_date, 120) AS oper_date, m.branch_no, ISNULL(b.branch_name, '') AS branch_name,"
                + " d.item_no, ISNULL(i.item_name, '') AS item_name, d.order_qnty, ISNULL(d.real_qnty, 0) AS real_qnty,"
                + " d.order_qnty - ISNULL(d.real_qnty, 0) AS routing_qnty, (d.order_qnty - ISNULL(d.real_qnty, 0)) * ISNULL(d.item_price, 0) AS routing_amt"
                + RoutingSql.Source(TransNo, dicParams, branchNo, tradeType, isAreaLogin, areaNo, reportTime, parameters);
        }
    }

    /// <summary>
    /// 在途库存-配送出库
    /// </summary>
    public class RptRoutingStockQueryDOAppService : RptRoutingStockQueryDetailAppService<RptRoutingStockQueryDODTO>
    {
        /// <summary>
        /// Fixes this report to DO sheets; PO and SS below differ only in this value.
        /// </summary>
        protected override string TransNo { get { return "DO"; } }
    }

    /// <summary>
    /// 在途库存-采购订单
    /// </summary>
    public class RptRoutingStockQueryPOAppService : RptRoutingStockQueryDetailAppService<RptRoutingStockQueryPODTO>
    {
        protected override string TransNo { get { return "PO"; } }
    }

    /// <summary>
    /// 在途库存-门店要货
    /// </summary>
    public class RptRoutingStockQuerySSAppService : RptRoutingStockQueryDetailAppService<RptRoutingStockQuerySSDTO>
    {
        protected override string TransNo { get { return "SS"; } }
    }

    /// <summary>
    /// 在途库存汇总：每个分店每个商品一行，分列三种单据的在途数量
    /// </summary>
    public class RptRoutingStockQueryGroupAppService : BaseReportAppService<RptRoutingStockQueryGroupDTO>
    {
        /// <summary>
        /// Sorting on group_key orders rows by branch and then item.
        /// </summary>
        protected override string DefaultSortField { get { return "group_key"; } }

        protected override string CreateReportSql(Dictionary<string, JToken> dicParams, string operId, string branchNo, string tradeType,
            bool isAreaLogin, string areaNo, DateTime? reportTime, List<SqlParameter> parameters)
        {
            // group_key joins branch and item with '|', so each output row has one key. MAX is
            // needed only because the names are not in GROUP BY. Each type column sums just its
            // own sheets, so do_qnty, po_qnty and ss_qnty add up to routing_qnty. For example, DO
            // 3 and SS 2 for one branch and item give 3, 0, 2 and 5.
            return "SELECT m.branch_no + '|' + d.item_no AS group_key, m.branch_no, MAX(ISNULL(b.branch_name, '')) AS branch_name,"
                + " d.item_no, MAX(ISNULL(i.item_name, '')) AS item_name,"
                + " SUM(CASE WHEN m.trans_no = 'DO' THEN d.order_qnty - ISNULL(d.real_qnty, 0) ELSE 0 END) AS do_qnty,"
                + " SUM(CASE WHEN m.trans_no = 'PO' THEN d.order_qnty - ISNULL(d.real_qnty, 0) ELSE 0 END) AS po_qnty,"
                + " SUM(CASE WHEN m.trans_no = 'SS' THEN d.order_qnty - ISNULL(d.real_qnty, 0) ELSE 0 END) AS ss_qnty,"
                + " SUM(d.order_qnty - ISNULL(d.real_qnty, 0)) AS routing_qnty"
                + RoutingSql.Source(null, dicParams, branchNo, tradeType, isAreaLogin, areaNo, reportTime, parameters)
                + " GROUP BY m.branch_no, d.item_no";
        }
    }
}
