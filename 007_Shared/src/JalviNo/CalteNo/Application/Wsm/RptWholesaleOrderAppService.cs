/*
 * Builds the SS order-sheet reports on RptWholesaleAppService by switching TransWhere to
 * OrderSheets. The ranking reports put a ROW_NUMBER window into the measure fragment, and the item
 * statistics use the Order measure. The state reports group by order sheet and item and narrow the
 * sheets through StateWhere. QuerySheetNoList reuses the same StateWhere, so the popup lists only
 * sheets in its report's state.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using JalviNo.CalteNo.Common;

namespace JalviNo.CalteNo.Application.Wsm
{
    // 批发订货单（SS，订货会）：订货排行、货品统计，以及过期、终止的订货单。

    /// <summary>
    /// 订货排行：每个商品一行，名次 rank_no 按订货金额（或数量）从高到低，默认按名次排序
    /// </summary>
    /// <typeparam name="T">报表行实体类</typeparam>
    public abstract class RptWholesaleRankingAppService<T> : RptWholesaleAppService<T> where T : class, new()
    {
        /// <summary>
        /// ROW_NUMBER runs after GROUP BY, so rankBy must be an aggregate over each item. Ties fall
        /// back to item_no ascending, so ranks are unique. For example, items 1001 and 1002 at 500
        /// and item 1003 at 300 rank 1, 2 and 3.
        /// </summary>
        protected RptWholesaleRankingAppService(string rankBy)
            : base("ROW_NUMBER() OVER (ORDER BY " + rankBy + " DESC, d.item_no) AS rank_no, SUM(d.order_qnty) AS order_qnty,"
                + " SUM(d.order_qnty * d.item_price) AS order_amt", WsmDim.Item)
        {
        }

        protected override string TransWhere { get { return OrderSheets; } }

        /// <summary>
        /// Overrides the item_no sort that the single Item dimension would give.
        /// </summary>
        protected override string DefaultSortField { get { return "rank_no"; } }
    }

    /// <summary>
    /// 订货金额统计表
    /// </summary>
    public class RptWholesaleRankingByAmtAppService : RptWholesaleRankingAppService<RptWholesaleRankingByAmtDTO>
    {
        public RptWholesaleRankingByAmtAppService() : base("SUM(d.order_qnty * d.item_price)")
        {
        }
    }

    /// <summary>
    /// 订货数量统计表
    /// </summary>
    public class RptWholesaleRankingByNumAppService : RptWholesaleRankingAppService<RptWholesaleRankingByNumDTO>
    {
        public RptWholesaleRankingByNumAppService() : base("SUM(d.order_qnty)")
        {
        }
    }

    /// <summary>
    /// 货品统计表：订货单按商品合计订货、已出货、未出货
    /// </summary>
    public class RptSSItemQueryAppService : RptWholesaleAppService<RptSSItemQueryDTO>
    {
        public RptSSItemQueryAppService() : base(WsmColumns.Order, WsmDim.Item)
        {
        }

        /// <summary>
        /// The Order measures count unshipped real_qnty as 0. For example, an order of 10 at price
        /// 5 with 4 shipped gives left_qnty 6 and left_amt 30.
        /// </summary>
        protected override string TransWhere { get { return OrderSheets; } }
    }

    /// <summary>
    /// 订货单的状态报表（每张订货单每个商品一行），以及选单号的弹出列表（同样状态的订货单）
    /// </summary>
    /// <typeparam name="T">报表行实体类</typeparam>
    public abstract class RptOrderStateAppService<T> : RptWholesaleAppService<T> where T : class, new()
    {
        /// <summary>
        /// OrderSheet then Item, so each row is one item on one sheet and group_key is sheet|item.
        /// </summary>
        protected RptOrderStateAppService() : base(WsmColumns.Order, WsmDim.OrderSheet, WsmDim.Item)
        {
        }

        protected override string TransWhere { get { return OrderSheets; } }

        /// <summary>
        /// 子弹出列表：某类单据中状态相符、单号或客户名称包含 query 的已审核单据，按单号分页（page 从1开始，没有页时取全部）；
        /// 范围按登录分店限定，total 为相符的单据数
        /// </summary>
        public List<RptOrderSheetNoDTO> QuerySheetNoList(string transNo, string branchNo, string tradeType, string query, int? page, int? rows, out int total)
        {
            // Builds the query text and adds its parameters, including StateWhere's, to the list
            // it is given. It runs once for the count and once for the page, so each query gets
            // its own SqlParameter objects.
            Func<List<SqlParameter>, string> source = parameters =>
            {
                parameters.Add(new SqlParameter("@trans_no", transNo ?? string.Empty));
                // A null or empty query becomes %%, which matches every sheet.
                parameters.Add(new SqlParameter("@query", "%" + (query ?? string.Empty) + "%"));
                return "SELECT m.sheet_no, CONVERT(varchar(10), m.oper_date, 120) AS oper_date, CONVERT(varchar(10), m.valid_date, 120) AS valid_date,"
                    + " ISNULL(m.supcust_no, '') AS supcust_no, ISNULL(s.sup_name, '') AS sup_name"
                    + " FROM t_pm_sheet_master m LEFT JOIN t_bd_supcust_info s ON s.supcust_no = m.supcust_no"
                    + " WHERE m.approve_flag = '1' AND m.trans_no = @trans_no" + StateWhere(parameters)
                    + " AND (m.sheet_no LIKE @query OR ISNULL(s.sup_name, '') LIKE @query)"
                    + BranchScopeSql("m.branch_no", branchNo, tradeType, false, null, parameters);
            };
            var countParameters = new List<SqlParameter>();
            total = SIConverter.TryInt(GetData("SELECT COUNT(1) AS total FROM (" + source(countParameters) + ") t", countParameters).Rows[0]["total"]);
            var pageParameters = new List<SqlParameter>();
            // page defaults to 1, and page 2 with rows 20 gives rows 21 to 40. Without rows, every
            // row is returned whatever the page.
            int minRowNo = ((page ?? 1) - 1) * (rows ?? 0) + 1;
            pageParameters.Add(new SqlParameter("@min_row_no", rows.HasValue ? minRowNo : 1));
            pageParameters.Add(new SqlParameter("@max_row_no", rows.HasValue ? minRowNo + rows.Value - 1 : int.MaxValue));
            DataTable dt = GetData("SELECT * FROM (SELECT ROW_NUMBER() OVER (ORDER BY t.sheet_no) AS rn, t.* FROM (" + source(pageParameters) + ") t) r"
                + " WHERE r.rn BETWEEN @min_row_no AND @max_row_no ORDER BY r.rn", pageParameters);
            // Codes and names are trimmed, and the dates already come as yyyy-MM-dd from CONVERT
            // style 120.
            return dt.Rows.Cast<DataRow>().Select(r => new RptOrderSheetNoDTO
            {
                sheet_no = SIConverter.TryStr(r["sheet_no"]).Trim(),
                oper_date = SIConverter.TryStr(r["oper_date"]),
                valid_date = SIConverter.TryStr(r["valid_date"]),
                supcust_no = SIConverter.TryStr(r["supcust_no"]).Trim(),
                sup_name = SIConverter.TryStr(r["sup_name"]).Trim()
            }).ToList();
        }
    }

    /// <summary>
    /// 过期订货会查询：有效期（valid_date）已过、没有结束（order_status 不是 2）也没有终止（stop_flag 不是 1）的订货单
    /// </summary>
    public class RptExpiredOrderQueryAppService : RptOrderStateAppService<RptExpiredOrderQueryDTO>
    {
        protected override string StateWhere(List<SqlParameter> parameters)
        {
            // DateTime.Today has no time part, so a sheet whose valid date is today is not yet
            // expired. A null order_status or stop_flag counts as open.
            parameters.Add(new SqlParameter("@today", DateTime.Today));
            return " AND m.valid_date < @today AND ISNULL(m.order_status, '0') <> '2' AND ISNULL(m.stop_flag, '0') <> '1'";
        }
    }

    /// <summary>
    /// 停订货会查询：已终止（stop_flag 1）的订货单
    /// </summary>
    public class RptStopOrderQueryAppService : RptOrderStateAppService<RptStopOrderQueryDTO>
    {
        protected override string StateWhere(List<SqlParameter> parameters)
        {
            return " AND m.stop_flag = '1'";
        }
    }
}
