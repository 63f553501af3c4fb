/*
 * Builds the report SQL for four supplier-fund reports over the supplier account table; each
 * subclass returns one query for BaseReportAppService to page and total. The shared base supplies
 * three pieces: the supplier-name column, shown or masked by the IsSupVisible condition; the WHERE
 * clause for supplier, branch, login scope and report cut-off time; and the period date
 * parameters. Summary reports group by supplier and split amounts by trans_type and date with CASE
 * inside SUM. The detail report returns one row per account entry.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using JalviNo.CalteNo.Application.Core;
using Newtonsoft.Json.Linq;

namespace JalviNo.CalteNo.Application.Fim
{
    /// <summary>
    /// 供应商资金报表的共同部分：供应商往来 t_pm_supcust_account（trans_type：JH 进货、TH 退货、FK 付款、YF 预付款、YK 预付款冲抵），
    /// 应付余额 = 进货 - 退货 - 付款 - 预付冲抵，预付余额 = 预付款 - 预付冲抵。
    /// 条件：supcust_no、branch_no（ALL或空为全部）；范围按登录分店限定；IsSupVisible 为假时供应商名称显示为 ****（由控制器按登录分店放入）。
    /// </summary>
    /// <typeparam name="T">报表行实体类</typeparam>
    public abstract class RptSupplierFundsAppService<T> : BaseReportAppService<T> where T : class, new()
    {
        /// <summary>
        /// 供应商名称列（看不到供应商时为 ****），a 为往来、sp 为供应商资料
        /// </summary>
        protected static string SupNameSql(Dictionary<string, JToken> dicParams, List<SqlParameter> parameters)
        {
            // Only the text "true", in any case, shows names; a missing or different value masks
            // them.
            bool visible = string.Equals(ParamStr(dicParams, "IsSupVisible"), "true", StringComparison.OrdinalIgnoreCase);
            // The choice travels as a parameter and is decided by the CASE in SQL, so the SQL text
            // is the same whether names are visible or not.
            parameters.Add(new SqlParameter("@sup_visible", visible ? "1" : "0"));
            return "CASE WHEN @sup_visible = '1' THEN ISNULL(sp.sup_name, '') ELSE '****' END";
        }

        /// <summary>
        /// 往来数据的条件（供应商、分店、登录范围；汇总时间有值时只取那以前的往来），以 WHERE 开头
        /// </summary>
        protected static string AccountWhere(Dictionary<string, JToken> dicParams, string branchNo, string tradeType, bool isAreaLogin, string areaNo,
            DateTime? reportTime, List<SqlParameter> parameters)
        {
            // There is no date condition here, unlike DateBranchWhere. Each report applies its own
            // dates through the parameters it adds itself.
            string where = " WHERE 1 = 1";
            string sup = ParamStr(dicParams, "supcust_no");
            if (!string.IsNullOrEmpty(sup))
            {
                where += " AND a.supcust_no = @supcust_no";
                parameters.Add(new SqlParameter("@supcust_no", sup));
            }
            string filterBranch = ParamStr(dicParams, "branch_no");
            if (!string.IsNullOrEmpty(filterBranch) && filterBranch != "ALL")
            {
                where += " AND a.branch_no = @branch_no";
                parameters.Add(new SqlParameter("@branch_no", filterBranch));
            }
            if (reportTime.HasValue)
            {
                where += " AND a.oper_date <= @report_time";
                parameters.Add(new SqlParameter("@report_time", reportTime.Value));
            }
            return where + BranchScopeSql("a.branch_no", branchNo, tradeType, isAreaLogin, areaNo, parameters);
        }

        /// <summary>
        /// 期间：start_date（含）到 end_date（含当天）；没有开始日期时从最早，没有结束日期时到最后
        /// </summary>
        protected static void Period(Dictionary<string, JToken> dicParams, List<SqlParameter> parameters)
        {
            DateTime? start = ParamDate(dicParams, "start_date");
            DateTime? end = ParamDate(dicParams, "end_date");
            // Without a start date a far-past bound is used, so begin balances come out as zero
            // and the period covers everything from the first entry.
            parameters.Add(new SqlParameter("@start_date", start.HasValue ? start.Value.Date : new DateTime(1900, 1, 1)));
            // The end bound is an exclusive midnight after the end date. Without an end date, a
            // far-future bound lets the period run to the last entry.
            parameters.Add(new SqlParameter("@end_date", end.HasValue ? end.Value.Date.AddDays(1) : new DateTime(9999, 1, 1)));
        }

        /// <summary>
        /// Summary reports group by supplier, so the supplier number is unique per row and serves
        /// as both the default and the tie-breaking sort.
        /// </summary>
        protected override string DefaultSortField { get { return "supcust_no"; } }
    }

    /// <summary>
    /// 供应商资金-查询历史账：期初应付、本期进货、退货、付款（含预付冲抵）、期末应付
    /// </summary>
    public class RptSupplierFundsQueryHistoricalAccountAppService : RptSupplierFundsAppService<RptSupplierFundsQueryHistoricalAccountDTO>
    {
        /// <summary>
        /// The columns reconcile as begin_amt + jh_amt - th_amt - paid_amt = end_amt, because
        /// paid_amt covers both FK and YK. For example, begin 100, purchases 50, returns 10 and
        /// payments 30 give an end balance of 110.
        /// </summary>
        protected override string CreateReportSql(Dictionary<string, JToken> dicParams, string operId, string branchNo, string tradeType,
            bool isAreaLogin, string areaNo, DateTime? reportTime, List<SqlParameter> parameters)
        {
            // Period must run before the SQL is built, because the CASE expressions refer to
            // @start_date and @end_date.
            Period(dicParams, parameters);
            // Purchases add to the payable balance, while returns, payments and prepayment offsets
            // subtract from it. Prepayments (YF) are excluded by the trans_type filter, so they
            // lower the payable only once offset.
            const string payable = "CASE a.trans_type WHEN 'JH' THEN a.sheet_amt WHEN 'TH' THEN -a.sheet_amt WHEN 'FK' THEN -a.sheet_amt WHEN 'YK' THEN -a.sheet_amt ELSE 0 END";
            // MAX only satisfies GROUP BY; the name expression is the same for every entry of one
            // supplier.
            return "SELECT a.supcust_no, MAX(" + SupNameSql(dicParams, parameters) + ") AS sup_name,"
                + " SUM(CASE WHEN a.oper_date < @start_date THEN " + payable + " ELSE 0 END) AS begin_amt,"
                + " SUM(CASE WHEN a.oper_date >= @start_date AND a.oper_date < @end_date AND a.trans_type = 'JH' THEN a.sheet_amt ELSE 0 END) AS jh_amt,"
                + " SUM(CASE WHEN a.oper_date >= @start_date AND a.oper_date < @end_date AND a.trans_type = 'TH' THEN a.sheet_amt ELSE 0 END) AS th_amt,"
                + " SUM(CASE WHEN a.oper_date >= @start_date AND a.oper_date < @end_date AND a.trans_type IN ('FK', 'YK') THEN a.sheet_amt ELSE 0 END) AS paid_amt,"
                + " SUM(CASE WHEN a.oper_date < @end_date THEN " + payable + " ELSE 0 END) AS end_amt"
                + " FROM t_pm_supcust_account a LEFT JOIN t_bd_supcust_info sp ON sp.supcust_no = a.supcust_no"
                + AccountWhere(dicParams, branchNo, tradeType, isAreaLogin, areaNo, reportTime, parameters)
                + " AND a.trans_type IN ('JH', 'TH', 'FK', 'YK')"
                + " GROUP BY a.supcust_no";
        }
    }

    /// <summary>
    /// 供应商资金-到期账：截至 due_date（没有时为今天）已到付款日的应付与未到期的应付
    /// </summary>
    public class RptSupplierFundsQueryMaturityAccountAppService : RptSupplierFundsAppService<RptSupplierFundsQueryMaturityAccountDTO>
    {
        protected override string CreateReportSql(Dictionary<string, JToken> dicParams, string operId, string branchNo, string tradeType,
            bool isAreaLogin, string areaNo, DateTime? reportTime, List<SqlParameter> parameters)
        {
            DateTime? due = ParamDate(dicParams, "due_date");
            // The due date becomes an exclusive bound at the next midnight, so entries payable on
            // the due date itself count as due. With no due_date, today is used.
            parameters.Add(new SqlParameter("@due_date", (due ?? DateTime.Today).Date.AddDays(1)));
            // Purchases and returns are split by pay_date, falling back to oper_date when pay_date
            // is NULL. Payments and offsets count in due_amt whatever their date, so due_amt +
            // not_due_amt = payable_amt. For example, a due purchase of 80, a not-yet-due purchase
            // of 40 and a payment of 50 give due 30, not due 40 and payable 70.
            return "SELECT a.supcust_no, MAX(" + SupNameSql(dicParams, parameters) + ") AS sup_name,"
                + " SUM(CASE WHEN a.trans_type = 'JH' AND ISNULL(a.pay_date, a.oper_date) < @due_date THEN a.sheet_amt"
                + " WHEN a.trans_type = 'TH' AND ISNULL(a.pay_date, a.oper_date) < @due_date THEN -a.sheet_amt"
                + " WHEN a.trans_type IN ('FK', 'YK') THEN -a.sheet_amt ELSE 0 END) AS due_amt,"
                + " SUM(CASE WHEN a.trans_type = 'JH' AND ISNULL(a.pay_date, a.oper_date) >= @due_date THEN a.sheet_amt"
                + " WHEN a.trans_type = 'TH' AND ISNULL(a.pay_date, a.oper_date) >= @due_date THEN -a.sheet_amt ELSE 0 END) AS not_due_amt,"
                + " SUM(CASE a.trans_type WHEN 'JH' THEN a.sheet_amt WHEN 'TH' THEN -a.sheet_amt WHEN 'FK' THEN -a.sheet_amt WHEN 'YK' THEN -a.sheet_amt ELSE 0 END) AS payable_amt"
                + " FROM t_pm_supcust_account a LEFT JOIN t_bd_supcust_info sp ON sp.supcust_no = a.supcust_no"
                + AccountWhere(dicParams, branchNo, tradeType, isAreaLogin, areaNo, reportTime, parameters)
                + " AND a.trans_type IN ('JH', 'TH', 'FK', 'YK')"
                + " GROUP BY a.supcust_no";
        }
    }

    /// <summary>
    /// 供应商资金-预付款明细：期间内的每笔预付款与冲抵
    /// </summary>
    public class RptSupplierFundsQueryPrePaymentDetailAppService : RptSupplierFundsAppService<RptSupplierFundsQueryPrePaymentDetailDTO>
    {
        /// <summary>
        /// Detail rows are single entries, so the sheet number replaces the supplier as the default
        /// sort.
        /// </summary>
        protected override string DefaultSortField { get { return "sheet_no"; } }

        protected override string CreateReportSql(Dictionary<string, JToken> dicParams, string operId, string branchNo, string tradeType,
            bool isAreaLogin, string areaNo, DateTime? reportTime, List<SqlParameter> parameters)
        {
            Period(dicParams, parameters);
            // Style 120 gives yyyy-mm-dd hh:mi:ss, and varchar(10) keeps only the date part. Rows
            // are not grouped, so each entry fills either add_amt (YF) or use_amt (YK) with the
            // other at 0.
            return "SELECT a.sheet_no, CONVERT(varchar(10), a.oper_date, 120) AS oper_date, a.branch_no, a.supcust_no, "
                + SupNameSql(dicParams, parameters) + " AS sup_name, a.trans_type,"
                + " CASE WHEN a.trans_type = 'YF' THEN a.sheet_amt ELSE 0 END AS add_amt,"
                + " CASE WHEN a.trans_type = 'YK' THEN a.sheet_amt ELSE 0 END AS use_amt"
                + " FROM t_pm_supcust_account a LEFT JOIN t_bd_supcust_info sp ON sp.supcust_no = a.supcust_no"
                + AccountWhere(dicParams, branchNo, tradeType, isAreaLogin, areaNo, reportTime, parameters)
                + " AND a.trans_type IN ('YF', 'YK') AND a.oper_date >= @start_date AND a.oper_date < @end_date";
        }
    }

    /// <summary>
    /// 供应商资金-预付款汇总：期初预付余额、本期预付、本期冲抵、期末预付余额
    /// </summary>
    public class RptSupplierFundsQueryPrepaidAccountsSummaryAppService : RptSupplierFundsAppService<RptSupplierFundsQueryPrepaidAccountsSummaryDTO>
    {
        protected override string CreateReportSql(Dictionary<string, JToken> dicParams, string operId, string branchNo, string tradeType,
            bool isAreaLogin, string areaNo, DateTime? reportTime, List<SqlParameter> parameters)
        {
            Period(dicParams, parameters);
            // Prepayments add to the prepaid balance and offsets subtract, so begin_amt + add_amt
            // - use_amt = end_amt; for example, 200 + 50 - 120 = 130.
            const string prepaid = "CASE a.trans_type WHEN 'YF' THEN a.sheet_amt WHEN 'YK' THEN -a.sheet_amt ELSE 0 END";
            return "SELECT a.supcust_no, MAX(" + SupNameSql(dicParams, parameters) + ") AS sup_name,"
                + " SUM(CASE WHEN a.oper_date < @start_date THEN " + prepaid + " ELSE 0 END) AS begin_amt,"
                + " SUM(CASE WHEN a.oper_date >= @start_date AND a.oper_date < @end_date AND a.trans_type = 'YF' THEN a.sheet_amt ELSE 0 END) AS add_amt,"
                + " SUM(CASE WHEN a.oper_date >= @start_date AND a.oper_date < @end_date AND a.trans_type = 'YK' THEN a.sheet_amt ELSE 0 END) AS use_amt,"
                + " SUM(CASE WHEN a.oper_date < @end_date THEN " + prepaid + " ELSE 0 END) AS end_amt"
                + " FROM t_pm_supcust_account a LEFT JOIN t_bd_supcust_info sp ON sp.supcust_no = a.supcust_no"
                + AccountWhere(dicParams, branchNo, tradeType, isAreaLogin, areaNo, reportTime, parameters)
                + " AND a.trans_type IN ('YF', 'YK')"
                + " GROUP BY a.supcust_no";
        }
    }
}
