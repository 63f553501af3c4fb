/*
 * Builds a stock summary whose grouping is chosen per request from branch, class, brand and item,
 * and can print it for a receipt printer. SelectedGroups reads groupFields and keeps the known
 * keys in Groups' order. CreateReportSql always returns all eight code and name columns, with
 * unchosen ones set to '', joins every lookup table, and groups only by the chosen expressions.
 * PosPrint runs the report and turns the rows into a PosPrintDTO that ends with a total line.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using JalviNo.CalteNo.Application.Core;
using Newtonsoft.Json.Linq;

namespace JalviNo.CalteNo.Application.Stm
{
    /// <summary>
    /// 商品库存汇总：按用户勾选的分组（groupFields：branch_no 分店、item_clsno 类别、item_brand 品牌、item_no 商品，可多选）合计库存；
    /// 没勾选的分组列返回空。条件与范围同库存统计。
    /// </summary>
    public class RptStockQueryWSSumAppService : BaseReportAppService<RptStockQueryWSSumDTO>
    {
        /// <summary>
        /// 可选的分组：分组列、名称列的取法
        /// </summary>
        private static readonly Dictionary<string, string[]> Groups = new Dictionary<string, string[]>
        {
            { "branch_no", new[] { "k.branch_no", "MAX(ISNULL(b.branch_name, ''))", "branch_name" } },
            { "item_clsno", new[] { "ISNULL(i.item_clsno, '')", "MAX(ISNULL(c.item_clsname, ''))", "item_clsname" } },
            { "item_brand", new[] { "ISNULL(i.item_brand, '')", "MAX(ISNULL(d.item_brandname, ''))", "item_brandname" } },
            { "item_no", new[] { "k.item_no", "MAX(ISNULL(i.item_name, ''))", "item_name" } },
        };

        /// <summary>
        /// Sorting on group_key follows the chosen groups in Groups' order.
        /// </summary>
        protected override string DefaultSortField { get { return "group_key"; } }

        /// <summary>
        /// 请求勾选的分组（按固定顺序），没有可用的分组时出错
        /// </summary>
        private static List<string> SelectedGroups(Dictionary<string, JToken> dicParams)
        {
            JToken token;
            // A missing key or a value that is not a JSON array gives an empty list, which the
            // check below rejects.
            List<string> wanted = dicParams.TryGetValue("groupFields", out token) && token is JArray
                ? token.ToObject<List<string>>() : new List<string>();
            // Filtering Groups.Keys drops unknown names and duplicates. The order follows Groups'
            // enumeration, not the request, so item_no and branch_no give branch_no, item_no.
            List<string> groups = Groups.Keys.Where(wanted.Contains).ToList();
            if (groups.Count == 0)
            {
                // Thrown when nothing usable was chosen, before any SQL is built.
                throw new ArgumentException("请选择汇总方式（分店、类别、品牌、商品）！");
            }
            return groups;
        }

        protected override string CreateReportSql(Dictionary<string, JToken> dicParams, string operId, string branchNo, string tradeType,
            bool isAreaLogin, string areaNo, DateTime? reportTime, List<SqlParameter> parameters)
        {
            List<string> groups = SelectedGroups(dicParams);
            var select = new List<string>();
            // Each of the four groups always adds two columns, so every row has the same shape.
            // Index 0 is the group expression, 1 the name aggregate and 2 the name alias.
            foreach (var g in Groups)
            {
                bool on = groups.Contains(g.Key);
                select.Add((on ? g.Value[0] : "''") + " AS " + g.Key);
                select.Add((on ? g.Value[1] : "''") + " AS " + g.Value[2]);
            }
            // Only the chosen expressions go into GROUP BY; names stay valid because they are
            // wrapped in MAX.
            string groupBy = string.Join(", ", groups.Select(g => Groups[g][0]));
            // group_key joins the chosen expressions with '|'. For example, branch 001 and class
            // 02 give 001|02.
            select.Add(string.Join(" + '|' + ", groups.Select(g => Groups[g][0])) + " AS group_key");
            // All three lookup tables are joined on every call. LEFT JOIN keeps stock rows that
            // have no matching branch, class or brand.
            return "SELECT " + string.Join(", ", select) + "," + StockSql.Columns
                + " FROM t_im_branch_stock k INNER JOIN t_bd_item_info i ON i.item_no = k.item_no"
                + " LEFT JOIN t_bd_branch_info b ON b.branch_no = k.branch_no"
                + " LEFT JOIN t_bd_item_cls c ON c.item_clsno = i.item_clsno"
                + " LEFT JOIN t_bd_item_brand d ON d.item_brand = i.item_brand"
                + StockSql.Where(dicParams, branchNo, tradeType, isAreaLogin, areaNo, parameters)
                + " GROUP BY " + groupBy;
        }

        /// <summary>
        /// 机顶盒（小票机）打印：按所选分组一行一项（名称、数量、金额），末行合计；没有数据时 errMsg 说明
        /// </summary>
        public PosPrintDTO PosPrint(Dictionary<string, JToken> dicParams, string operId, string branchNo, string tradeType,
            bool isAreaLogin, string areaNo, ref string errMsg)
        {
            List<RptStockQueryWSSumDTO> rows;
            try
            {
                // Only ArgumentException is caught: its message goes to errMsg and null is
                // returned, while other exceptions reach the caller.
                rows = Query(1, int.MaxValue, null, true, dicParams, operId, branchNo, tradeType, isAreaLogin, areaNo, null);
            }
            catch (ArgumentException ex)
            {
                errMsg = ex.Message;
                return null;
            }
            if (rows.Count == 0)
            {
                // An empty result yields null plus this message instead of a receipt with only a
                // total line.
                errMsg = "没有可打印的数据！";
                return null;
            }
            // The print time is the server's local clock.
            var print = new PosPrintDTO { title = "商品库存汇总", print_time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), oper_id = operId };
            foreach (var row in rows)
            {
                // The name joins the non-empty names in branch, class, brand and item order, so
                // unchosen groups, which come back as '', drop out. For example, branch A and
                // brand B print as A/B.
                string name = string.Join("/", new[] { row.branch_name, row.item_clsname, row.item_brandname, row.item_name }.Where(n => !string.IsNullOrEmpty(n)));
                // The quantity prints with up to two decimals and no trailing zeros, while the
                // amount always has two; 12.50 and 30 print as 12.5 30.00.
                print.lines.Add(string.Format("{0} {1:0.##} {2:0.00}", name, row.stock_qty, row.stock_amt));
            }
            // The totals are summed in memory over every returned row.
            print.lines.Add(string.Format("合计 {0:0.##} {1:0.00}", rows.Sum(r => r.stock_qty), rows.Sum(r => r.stock_amt)));
            return print;
        }
    }
}
