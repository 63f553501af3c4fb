/*
 * Builds the two branch stock reports. Both share the column list and StockFromWhere, which
 * appends one condition and one parameter for each filter key that has a value. The sales variant
 * adds a per-row subquery that sums sales within an optional date range. All parameters collect in
 * one list: the date parameters are added first, then the filter parameters, and the list goes to
 * the query as a whole.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using EVMETOR.ISHOP4.DAL;

namespace EVMETOR.ISHOP4.BLL
{
    /// <summary>
    /// 查询报表：门店库存分布、门店库存分布（含销售）
    /// </summary>
    public partial class RptQueryBll
    {
        /// <summary>
        /// Null prices and quantities show as 0. The aliases are the Chinese column names used in
        /// the result.
        /// </summary>
        private const string BranchStockColumns = "s.branch_no AS 机构编码, b.branch_name AS 机构名称, i.item_no AS 货号, i.item_subno AS 自编码, i.item_name AS 品名, "
            + "ISNULL(i.in_price, 0) AS 进价, ISNULL(i.sale_price, 0) AS 零售价, ISNULL(s.stock_qty, 0) AS 库存数量";

        /// <summary>
        /// 门店库存分布：条件branch_no、item_no、item_clsno（类别及其下级）、item_subno、item_brand、sup_no、branch_area（机构区域）
        /// </summary>
        public DataTable GetBranchStock(Dictionary<string, string> dic)
        {
            var ps = new List<SqlParameter>();
            // ps starts empty, and StockFromWhere fills it while it builds the WHERE text.
            return DBHelper.GetData("SELECT " + BranchStockColumns + StockFromWhere(dic, ps) + " ORDER BY s.branch_no, i.item_no", ps.ToArray());
        }

        /// <summary>
        /// 门店库存分布（含销售）：库存加上start_time至end_time的销售数量（退货减）；进价列名为含税进价
        /// </summary>
        public DataTable GetBranchStockSale(Dictionary<string, string> dic)
        {
            var ps = new List<SqlParameter>();
            // Sales with sell_way B count as negative and all others as positive: 5 sold plus 2
            // with B gives 3. The subquery is tied to each stock row's branch and item, and ISNULL
            // gives 0 when there are no sales.
            string sale = "SELECT ISNULL(SUM(CASE WHEN f.sell_way = 'B' THEN -f.sale_qnty ELSE f.sale_qnty END), 0) FROM t_rm_saleflow f "
                + "WHERE f.branch_no = s.branch_no AND f.item_no = s.item_no";
            // start_time is inclusive. Either key may be absent, which leaves that side of the
            // range open. DateTime.Parse throws on an empty value or on text that is not a date.
            if (dic.ContainsKey("start_time"))
            {
                sale += " AND f.oper_date >= @start_time";
                ps.Add(DBHelper.Param("@start_time", System.DateTime.Parse(dic["start_time"])));
            }
            if (dic.ContainsKey("end_time"))
            {
                sale += " AND f.oper_date < @end_time";
                // One day is added and a strict less-than is used, so the whole end day is
                // included.
                ps.Add(DBHelper.Param("@end_time", System.DateTime.Parse(dic["end_time"]).AddDays(1)));
            }
            // Only the in_price alias changes. The Replace depends on the exact text " AS 进价," in
            // BranchStockColumns.
            return DBHelper.GetData("SELECT " + BranchStockColumns.Replace(" AS 进价,", " AS 含税进价,") + ", (" + sale + ") AS 销售数量" + StockFromWhere(dic, ps) + " ORDER BY s.branch_no, i.item_no", ps.ToArray());
        }

        private static string StockFromWhere(Dictionary<string, string> dic, List<SqlParameter> ps)
        {
            // WHERE 1 = 1 lets every added condition begin with AND.
            string sql = " FROM t_im_branch_stock s INNER JOIN t_bd_item_info i ON i.item_no = s.item_no LEFT JOIN t_bd_branch_info b ON b.branch_no = s.branch_no WHERE 1 = 1";
            // item_clsno matches the given category and every code that begins with it, so 01
            // matches both 01 and 0102. Each parameter is named @ plus its key, which matches the
            // name in the SQL text.
            var conds = new[]
            {
                new[] { "branch_no", " AND s.branch_no = @branch_no" },
                new[] { "item_no", " AND i.item_no = @item_no" },
                new[] { "item_clsno", " AND i.item_clsno LIKE @item_clsno + '%'" },
                new[] { "item_subno", " AND i.item_subno = @item_subno" },
                new[] { "item_brand", " AND i.item_brand = @item_brand" },
                new[] { "sup_no", " AND i.main_supcust = @sup_no" },
                new[] { "branch_area", " AND b.area_no = @branch_area" }
            };
            foreach (var c in conds)
            {
                string v;
                // A key that is absent or has an empty value adds neither a condition nor a
                // parameter.
                if (dic.TryGetValue(c[0], out v) && !string.IsNullOrEmpty(v))
                {
                    sql += c[1];
                    ps.Add(DBHelper.Param("@" + c[0], v));
                }
            }
            return sql;
        }
    }
}
