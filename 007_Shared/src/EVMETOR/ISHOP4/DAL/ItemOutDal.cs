/*
 * Builds paged queries over branch items, with t_pc_branch_price joined to item, branch and stock
 * data, and changes their sale_flag. Each query method gathers SqlParameters through Filter and
 * SaleLess into one list. It then appends the branch, status and caller condition fragments to a
 * WHERE that starts with 1 = 1 and passes the result to PagingQuery.Fill with a fixed column list,
 * order and sort set. Status changes run one UPDATE per item/branch pair, and combination items
 * can be updated in bulk through t_bd_item_combsplit.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using EVMETOR.ISHOP4.MODEL;

namespace EVMETOR.ISHOP4.DAL
{
    /// <summary>
    /// 商品淘汰、停售、停购与恢复：门店商品（t_pc_branch_price）的状态sale_flag（0正常，1停售，2淘汰，3停购）。
    /// 分店列表、状态列表、导入货号列表与附加条件是页面已转义、加引号的SQL片段。
    /// </summary>
    public class ItemOutDal
    {
        /// <summary>
        /// stock_qty falls back to 0 when a branch has no stock row for the item.
        /// </summary>
        private const string Columns = "p.branch_no, b.branch_name, a.item_no, a.item_name, a.item_subno, a.unit_no, a.item_size, a.item_clsno, a.item_brand,"
            + " a.main_supcust, a.sale_price, p.sale_flag, ISNULL(s.stock_qty, 0) AS stock_qty";

        /// <summary>
        /// WHERE 1 = 1 lets every appended fragment start with AND. The inner JOIN drops price rows
        /// whose item is missing from t_bd_item_info.
        /// </summary>
        private const string From = "FROM t_pc_branch_price p JOIN t_bd_item_info a ON a.item_no = p.item_no LEFT JOIN t_bd_branch_info b ON b.branch_no = p.branch_no"
            + " LEFT JOIN t_im_branch_stock s ON s.branch_no = p.branch_no AND s.item_no = p.item_no WHERE 1 = 1";

        private static readonly string[] Sortable = { "branch_no", "item_no", "item_name", "item_subno", "sale_price", "sale_flag", "stock_qty" };

        /// <summary>
        /// 关键字（货号、品名、自编码、助记码）、供应商、品牌、类别、年份、季节的条件
        /// </summary>
        private static string Filter(List<SqlParameter> ps, string query, string supNo, string brand, string cls, string year, string season)
        {
            // An empty query becomes '%%', which matches any non-null text, and " A1 " becomes
            // '%A1%'. An item whose four searched fields are all NULL never matches.
            ps.Add(DBHelper.Param("@q", "%" + (query ?? string.Empty).Trim() + "%"));
            ps.Add(DBHelper.Param("@sup", supNo ?? string.Empty));
            // Brand and class are prefix matches, so class '01' also matches '0101'. ISNULL lets
            // items with no brand or class through when the filter is empty.
            ps.Add(DBHelper.Param("@brand", (brand ?? string.Empty) + "%"));
            ps.Add(DBHelper.Param("@cls", (cls ?? string.Empty) + "%"));
            // An empty year or season applies no filter. Otherwise pro_code8 and pro_code9 must
            // match the value exactly.
            ps.Add(DBHelper.Param("@year", year ?? string.Empty));
            ps.Add(DBHelper.Param("@season", season ?? string.Empty));
            return " AND (a.item_no LIKE @q OR a.item_name LIKE @q OR a.item_subno LIKE @q OR a.item_rem LIKE @q) AND (@sup = '' OR a.main_supcust = @sup)"
                + " AND ISNULL(a.item_brand, '') LIKE @brand AND ISNULL(a.item_clsno, '') LIKE @cls AND (@year = '' OR a.pro_code8 = @year) AND (@season = '' OR a.pro_code9 = @season)";
        }

        private static string Branches(string branchList, bool stockNotNil)
        {
            // branchList is inserted into the SQL as given, and a blank list means all branches.
            // stockNotNil drops items whose stock is zero or has no stock row.
            return (string.IsNullOrWhiteSpace(branchList) ? string.Empty : " AND p.branch_no IN (" + branchList + ")") + (stockNotNil ? " AND ISNULL(s.stock_qty, 0) <> 0" : string.Empty);
        }

        private static PagingBase Fill(PagingBase page, string where, List<SqlParameter> ps)
        {
            // ps must hold every parameter that where refers to, so Filter and SaleLess have to
            // run before this call.
            return BLL.PagingQuery.Fill(page, Columns, From + where, "p.branch_no, a.item_no", Sortable, ps.ToArray());
        }

        /// <summary>
        /// 正常商品
        /// </summary>
        public PagingBase GetAll(PagingBase page, string query, string supNo, string brand, string cls, string year, string season, string branchList, bool stockNotNil, string cond)
        {
            var ps = new List<SqlParameter>();
            // A normal item has sale_flag '0' or NULL.
            return Fill(page, Filter(ps, query, supNo, brand, cls, year, season) + Branches(branchList, stockNotNil) + " AND ISNULL(p.sale_flag, '0') = '0'" + cond, ps);
        }

        /// <summary>
        /// 状态在saleFlags中的商品；timeStr为“开始|结束|数量”时只取期间销量少于该数量的
        /// </summary>
        public PagingBase GetItemsByState(PagingBase page, string query, string supNo, string brand, string cls, string year, string season, string branchList,
            bool stockNotNil, string timeStr, string purchaseNum, string saleFlags, string cond)
        {
            var ps = new List<SqlParameter>();
            // saleFlags is a comma list of quoted values such as '1','3'. A NULL flag counts as
            // '0'.
            string where = Filter(ps, query, supNo, brand, cls, year, season) + Branches(branchList, stockNotNil) + " AND ISNULL(p.sale_flag, '0') IN (" + saleFlags + ")" + cond;
            // Only a timeStr with exactly three parts adds the sales filter, and any other shape,
            // including empty, is ignored. A date or count that cannot be parsed throws
            // FormatException.
            string[] t = (timeStr ?? string.Empty).Split('|');
            if (t.Length == 3)
            {
                where += SaleLess(ps, DateTime.Parse(t[0]), DateTime.Parse(t[1]), int.Parse(t[2]));
            }
            return Fill(page, where, ps);
        }

        private static string SaleLess(List<SqlParameter> ps, DateTime begin, DateTime end, int qty)
        {
            ps.Add(DBHelper.Param("@begin", begin.Date));
            // The end moves to the next midnight and is used as an exclusive bound, so the whole
            // end day counts. When begin and end fall on the same day, the window is 24 hours.
            ps.Add(DBHelper.Param("@end", end.Date.AddDays(1)));
            ps.Add(DBHelper.Param("@qty", qty));
            // A NULL sum (no sales) counts as 0, so items with no sales pass whenever qty is above
            // 0.
            return " AND ISNULL((SELECT SUM(f.sale_qnty) FROM t_rm_saleflow f WHERE f.item_no = p.item_no AND f.branch_no = p.branch_no"
                + " AND f.oper_date >= @begin AND f.oper_date < @end), 0) < @qty";
        }

        /// <summary>
        /// 期间销量少于qty的正常商品
        /// </summary>
        public PagingBase GetSaleTotal(DateTime begin, DateTime end, int qty, PagingBase page, string query, string supNo, string brand, string cls, string year, string season)
        {
            var ps = new List<SqlParameter>();
            // Unlike GetAll, no branch or stock filter is applied.
            return Fill(page, Filter(ps, query, supNo, brand, cls, year, season) + " AND ISNULL(p.sale_flag, '0') = '0'" + SaleLess(ps, begin, end, qty), ps);
        }

        /// <summary>
        /// 最近days天没有销售的正常商品
        /// </summary>
        public PagingBase GetTotal(int days, PagingBase page, string query, string supNo, string brand, string cls, string year, string season)
        {
            var ps = new List<SqlParameter>();
            // qty 1 keeps only items with no sales in the window. The window runs from days days
            // ago through the end of today, so days 30 covers 31 calendar days.
            return Fill(page, Filter(ps, query, supNo, brand, cls, year, season) + " AND ISNULL(p.sale_flag, '0') = '0'" + SaleLess(ps, DateTime.Today.AddDays(-days), DateTime.Today, 1), ps);
        }

        /// <summary>
        /// 已淘汰的商品
        /// </summary>
        public PagingBase GetOutItem(PagingBase page, string query, string supNo, string brand, string cls, string year, string season)
        {
            var ps = new List<SqlParameter>();
            // Matches only rows stored as '2'. Here a NULL flag is not read as normal.
            return Fill(page, Filter(ps, query, supNo, brand, cls, year, season) + " AND p.sale_flag = '2'", ps);
        }

        /// <summary>
        /// 导入的货号（itemList）中状态在saleFlags内的商品；state为1时不限状态（停售、停购都看）
        /// </summary>
        public PagingBase GetItemsByImportNo(PagingBase page, string itemList, string branchList, string saleFlags, string state)
        {
            var ps = new List<SqlParameter>();
            // A blank itemList adds 1 = 0, so nothing is returned instead of every item. Filter is
            // not called, so ps stays empty.
            string where = Branches(branchList, false) + (string.IsNullOrWhiteSpace(itemList) ? " AND 1 = 0" : " AND a.item_no IN (" + itemList + ")")
                + (state == "1" ? string.Empty : " AND ISNULL(p.sale_flag, '0') IN (" + saleFlags + ")");
            return Fill(page, where, ps);
        }

        /// <summary>
        /// 把“货号/门店/货号/门店/…”中的门店商品置为状态saleFlag
        /// </summary>
        private static bool SetFlag(string itemBranchList, string saleFlag)
        {
            // Parts pair up as item then branch, so "A1/001/B2/002" updates A1 at 001 and B2 at
            // 002. Empty segments are dropped before pairing, and a trailing item without a branch
            // is ignored.
            string[] parts = (itemBranchList ?? string.Empty).Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            int n = 0;
            for (int i = 0; i + 1 < parts.Length; i += 2)
            {
                // Each pair is its own statement outside any transaction, so a failure partway
                // keeps the pairs already updated.
                n += DBHelper.ExecuteNonQuery("UPDATE t_pc_branch_price SET sale_flag = @flag WHERE item_no = @item_no AND branch_no = @branch_no",
                    DBHelper.Param("@flag", saleFlag), DBHelper.Param("@item_no", parts[i].Trim()), DBHelper.Param("@branch_no", parts[i + 1].Trim()));
            }
            // true when at least one row changed, and false for empty input or when no pair
            // matched.
            return n > 0;
        }

        /// <summary>
        /// OutItem, StopItem, StopBuyItem and ItemRecover differ only in the flag they pass: 2, 1,
        /// 3 and 0.
        /// </summary>
        public bool OutItem(string itemBranchList)
        {
            return SetFlag(itemBranchList, "2");
        }

        public bool StopItem(string itemBranchList)
        {
            return SetFlag(itemBranchList, "1");
        }

        public bool StopBuyItem(string itemBranchList)
        {
            return SetFlag(itemBranchList, "3");
        }

        public bool ItemRecover(string itemBranchList)
        {
            return SetFlag(itemBranchList, "0");
        }

        /// <summary>
        /// 自动转货组合商品随之改状态：门店branchNo（为空时全部门店）中与itemNos（逗号分隔）关联的商品置为saleFlag；
        /// type "2"时itemNos是成分（改其头商品），否则是头商品（改其成分）
        /// </summary>
        public int UpdateCombineItemSaleFlag(string branchNo, string itemNos, string saleFlag, string type)
        {
            // Any type other than "2", including null, takes the head-to-component direction.
            // dbo.split turns the comma list into rows of col.
            string related = type == "2"
                ? "SELECT comb_item_no FROM t_bd_item_combsplit WHERE item_no IN (SELECT col FROM dbo.split(@items, ','))"
                : "SELECT item_no FROM t_bd_item_combsplit WHERE comb_item_no IN (SELECT col FROM dbo.split(@items, ','))";
            // An empty branchNo updates every branch. The return value is the number of price rows
            // changed.
            return DBHelper.ExecuteNonQuery("UPDATE t_pc_branch_price SET sale_flag = @flag WHERE item_no IN (" + related + ") AND (@branch_no = '' OR branch_no = @branch_no)",
                DBHelper.Param("@items", itemNos ?? string.Empty), DBHelper.Param("@flag", saleFlag), DBHelper.Param("@branch_no", branchNo ?? string.Empty));
        }
    }
}
