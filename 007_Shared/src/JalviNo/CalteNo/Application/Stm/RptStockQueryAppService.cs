/*
 * Builds SQL for stock statistics that group branch stock rows, joined to item data, by one
 * dimension. The generic base assembles SELECT, FROM, WHERE and GROUP BY from three pieces each
 * subclass supplies: the dimension columns, the GROUP BY expression and an optional extra join.
 * The sum columns and the filter come from StockSql, which the WS summary service also uses. For
 * each filter it adds, StockSql.Where also adds a SqlParameter to the caller's list. No date or
 * reportTime condition applies to these queries.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using JalviNo.CalteNo.Application.Core;
using Newtonsoft.Json.Linq;

namespace JalviNo.CalteNo.Application.Stm
{
    /// <summary>
    /// 库存统计（按门店、品牌、类别、商品）的共同部分：取分店库存 t_im_branch_stock 与商品资料，按维度合计
    /// 库存数量、库存金额（数量×成本价）、零售金额（数量×售价）。
    /// 条件：branch_no（ALL或空为全部）、item_clsno（含下级类别）、item_brand、item_no；范围按登录分店限定。库存没有时间，不受汇总时间限制。
    /// </summary>
    /// <typeparam name="T">报表行实体类</typeparam>
    public abstract class RptStockQueryAppService<T> : BaseReportAppService<T> where T : class, new()
    {
        /// <summary>
        /// SELECT 中的维度列（含别名）
        /// </summary>
        protected abstract string GroupSelect { get; }

        /// <summary>
        /// GROUP BY 的表达式
        /// </summary>
        protected abstract string GroupBy { get; }

        /// <summary>
        /// 维度需要的关联表
        /// </summary>
        protected virtual string GroupJoin { get { return string.Empty; } }

        protected override string CreateReportSql(Dictionary<string, JToken> dicParams, string operId, string branchNo, string tradeType,
            bool isAreaLogin, string areaNo, DateTime? reportTime, List<SqlParameter> parameters)
        {
            // GroupSelect must not end with a comma, since one is added before the sum columns.
            // GroupJoin must start with a space, as every subclass value does.
            return "SELECT " + GroupSelect + "," + StockSql.Columns
                + " FROM t_im_branch_stock k INNER JOIN t_bd_item_info i ON i.item_no = k.item_no" + GroupJoin
                + StockSql.Where(dicParams, branchNo, tradeType, isAreaLogin, areaNo, parameters)
                + " GROUP BY " + GroupBy;
        }
    }

    /// <summary>
    /// 库存数据（t_im_branch_stock k 关联商品资料 i）的数量金额列与条件
    /// </summary>
    internal static class StockSql
    {
        /// <summary>
        /// 数量、金额列
        /// </summary>
        public const string Columns = " SUM(k.stock_qty) AS stock_qty, SUM(k.stock_qty * ISNULL(k.cost_price, 0)) AS stock_amt,"
            + " SUM(k.stock_qty * ISNULL(i.sale_price, 0)) AS sale_amt";

        /// <summary>
        /// 库存数据的条件（以 WHERE 开头）
        /// </summary>
        public static string Where(Dictionary<string, JToken> dicParams, string branchNo, string tradeType, bool isAreaLogin, string areaNo, List<SqlParameter> parameters)
        {
            // WHERE 1 = 1 lets every filter below begin with AND, whether or not an earlier filter
            // was added.
            string where = " WHERE 1 = 1";
            string filterBranch = BaseAppService.ParamStr(dicParams, "branch_no");
            // ALL or an empty value means no branch filter; the login scope appended at the end
            // still applies.
            if (!string.IsNullOrEmpty(filterBranch) && filterBranch != "ALL")
            {
                where += " AND k.branch_no = @branch_no";
                parameters.Add(new SqlParameter("@branch_no", filterBranch));
            }
            string cls = BaseAppService.ParamStr(dicParams, "item_clsno");
            if (!string.IsNullOrEmpty(cls))
            {
                where += " AND i.item_clsno LIKE @item_clsno";
                // The trailing % makes this a prefix match, so class 01 also takes 0101 and 0102.
                parameters.Add(new SqlParameter("@item_clsno", cls + "%"));
            }
            string brand = BaseAppService.ParamStr(dicParams, "item_brand");
            if (!string.IsNullOrEmpty(brand))
            {
                where += " AND i.item_brand = @item_brand";
                parameters.Add(new SqlParameter("@item_brand", brand));
            }
            string item = BaseAppService.ParamStr(dicParams, "item_no");
            if (!string.IsNullOrEmpty(item))
            {
                where += " AND k.item_no = @item_no";
                parameters.Add(new SqlParameter("@item_no", item));
            }
            // The login branch scope goes last, so it limits rows even when branch_no is ALL.
            return where + BaseAppService.BranchScopeSql("k.branch_no", branchNo, tradeType, isAreaLogin, areaNo, parameters);
        }

    }

    /// <summary>
    /// 门店商品统计
    /// </summary>
    public class RptStockQueryBranchAnalyzeAppService : RptStockQueryAppService<RptStockQueryBranchAnalyzeDTO>
    {
        /// <summary>
        /// COUNT(DISTINCT) counts each item once per branch, however many stock rows it has.
        /// </summary>
        protected override string GroupSelect { get { return "k.branch_no, MAX(ISNULL(b.branch_name, '')) AS branch_name, COUNT(DISTINCT k.item_no) AS item_count"; } }

        protected override string GroupBy { get { return "k.branch_no"; } }

        protected override string GroupJoin { get { return " LEFT JOIN t_bd_branch_info b ON b.branch_no = k.branch_no"; } }

        protected override string DefaultSortField { get { return "branch_no"; } }
    }

    /// <summary>
    /// 品牌库存统计
    /// </summary>
    public class RptStockQueryBrandAnalyzeAppService : RptStockQueryAppService<RptStockQueryBrandAnalyzeDTO>
    {
        /// <summary>
        /// ISNULL puts items with no brand into one group with an empty code. The same expression
        /// must appear in GroupBy for the select to be valid.
        /// </summary>
        protected override string GroupSelect { get { return "ISNULL(i.item_brand, '') AS item_brand, MAX(ISNULL(d.item_brandname, '')) AS item_brandname, COUNT(DISTINCT k.item_no) AS item_count"; } }

        /// <summary>
        /// This must stay identical to the expression in GroupSelect.
        /// </summary>
        protected override string GroupBy { get { return "ISNULL(i.item_brand, '')"; } }

        protected override string GroupJoin { get { return " LEFT JOIN t_bd_item_brand d ON d.item_brand = i.item_brand"; } }

        protected override string DefaultSortField { get { return "item_brand"; } }
    }

    /// <summary>
    /// 类别库存统计
    /// </summary>
    public class RptStockQueryClsAnalyzeAppService : RptStockQueryAppService<RptStockQueryClsAnalyzeDTO>
    {
        /// <summary>
        /// Groups by the item's own class code, without rolling it up to a parent, so 0101 and 0102
        /// are separate rows; items with no class share the empty code.
        /// </summary>
        protected override string GroupSelect { get { return "ISNULL(i.item_clsno, '') AS item_clsno, MAX(ISNULL(c.item_clsname, '')) AS item_clsname, COUNT(DISTINCT k.item_no) AS item_count"; } }

        protected override string GroupBy { get { return "ISNULL(i.item_clsno, '')"; } }

        protected override string GroupJoin { get { return " LEFT JOIN t_bd_item_cls c ON c.item_clsno = i.item_clsno"; } }

        protected override string DefaultSortField { get { return "item_clsno"; } }
    }

    /// <summary>
    /// 商品库存统计（每个商品一行，合计各分店）
    /// </summary>
    public class RptStockQueryWsAnalyzeAppService : RptStockQueryAppService<RptStockQueryWsAnalyzeDTO>
    {
        /// <summary>
        /// No extra join is needed because the name and class come from i. MAX is there only
        /// because those columns are not in GROUP BY.
        /// </summary>
        protected override string GroupSelect { get { return "k.item_no, MAX(ISNULL(i.item_name, '')) AS item_name, MAX(ISNULL(i.item_clsno, '')) AS item_clsno"; } }

        /// <summary>
        /// One row per item, summed over every branch left after the filter and scope.
        /// </summary>
        protected override string GroupBy { get { return "k.item_no"; } }

        protected override string DefaultSortField { get { return "item_no"; } }
    }
}
