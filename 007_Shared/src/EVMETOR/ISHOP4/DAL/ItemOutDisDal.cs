/*
 * Moves product records between the live archive t_bd_item_info and the discard table
 * t_bd_item_info_dis, and pages through either table for the grid. Filter turns tree and grid
 * conditions into a WHERE clause, Idle appends no-recent-sales and build-date conditions, and
 * Where combines both with an explicit item-number list from an ItemOutRequest. Each public method
 * creates one SqlParameter list that these builders fill in turn, so the SQL text and its
 * parameters stay in step. Move first reads the matching item numbers, then copies and deletes
 * those rows in one batch keyed only by that list.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using EVMETOR.ISHOP4.MODEL;

namespace EVMETOR.ISHOP4.DAL
{
    /// <summary>
    /// 商品废弃及恢复：废弃的商品从商品档案t_bd_item_info移到t_bd_item_info_dis，恢复时移回（档案里已有的货号跳过）。
    /// </summary>
    public class ItemOutDisDal
    {
        /// <summary>
        /// Select list used for both tables through the alias a, so both tables must have every
        /// column named here.
        /// </summary>
        private const string Columns = "a.item_no, a.item_name, a.item_subno, a.unit_no, a.item_size, a.item_clsno, a.item_brand, a.main_supcust, a.sale_price, a.build_date";

        /// <summary>
        /// Column names handed to BLL.PagingQuery.Fill with each query, alongside the default sort
        /// a.item_no.
        /// </summary>
        private static readonly string[] Sortable = { "item_no", "item_name", "item_subno", "sale_price", "build_date" };

        /// <summary>
        /// 树形与查询条件（供应商、品牌、类别、年份、季节、货号）
        /// </summary>
        private static string Filter(List<SqlParameter> ps, string treeSup, string treeBrand, string treeCls, string treeYear, string treeSeason,
            string sup, string itemNo, string brand, string cls, string year, string season)
        {
            // Names and values pair by position, so adding a condition means adding to both arrays
            // at the same index.
            string[] names = { "@tsup", "@tbrand", "@tcls", "@tyear", "@tseason", "@sup", "@item", "@brand", "@cls", "@year", "@season" };
            string[] values = { treeSup, treeBrand, treeCls, treeYear, treeSeason, sup, itemNo, brand, cls, year, season };
            for (int i = 0; i < names.Length; i++)
            {
                // Every name is added even when its value is empty, because the SQL below
                // references all eleven; null becomes '' before trimming, and the clauses read ''
                // as "no condition".
                ps.Add(DBHelper.Param(names[i], (values[i] ?? string.Empty).Trim()));
            }
            // Equality conditions are skipped by the "@x = ''" test, while brand and class match
            // by prefix: cls "01" gives LIKE '01%', matching "0101"; an empty value gives LIKE
            // '%', which with ISNULL also matches rows whose column is null. Tree and grid values
            // for the same column are ANDed, so both must hold.
            return " WHERE (@tsup = '' OR a.main_supcust = @tsup) AND (@sup = '' OR a.main_supcust = @sup) AND (@item = '' OR a.item_no = @item)"
                + " AND ISNULL(a.item_brand, '') LIKE @tbrand + '%' AND ISNULL(a.item_brand, '') LIKE @brand + '%'"
                + " AND ISNULL(a.item_clsno, '') LIKE @tcls + '%' AND ISNULL(a.item_clsno, '') LIKE @cls + '%'"
                + " AND (@tyear = '' OR a.pro_code8 = @tyear) AND (@year = '' OR a.pro_code8 = @year) AND (@tseason = '' OR a.pro_code9 = @tseason) AND (@season = '' OR a.pro_code9 = @season)";
        }

        /// <summary>
        /// 最近month个月没有销售（month为0时不限）、建档日期早于buildDate（为空时不限）的条件
        /// </summary>
        private static string Idle(List<SqlParameter> ps, int month, string buildDate)
        {
            string where = string.Empty;
            // A month of zero or less adds nothing; month 3 sets @since to today at midnight minus
            // three months, and any t_rm_saleflow row for the item on or after that excludes the
            // item.
            if (month > 0)
            {
                ps.Add(DBHelper.Param("@since", DateTime.Today.AddMonths(-month)));
                where += " AND NOT EXISTS (SELECT 1 FROM t_rm_saleflow f WHERE f.item_no = a.item_no AND f.oper_date >= @since)";
            }
            DateTime d;
            // A null, empty or unparsable buildDate fails TryParse and leaves the build-date
            // condition out; parsing follows the current culture.
            if (DateTime.TryParse(buildDate, out d))
            {
                // The time of day is dropped and the comparison is strict, so items built on the
                // given day itself are not included.
                ps.Add(DBHelper.Param("@build", d.Date));
                where += " AND a.build_date < @build";
            }
            // The returned text starts with " AND", so it only works appended after a clause that
            // begins with WHERE, such as Filter's.
            return where;
        }

        private static PagingBase Fill(PagingBase page, string table, string where, List<SqlParameter> ps)
        {
            // Prepends "FROM table a", so where must begin with WHERE or be empty, and must use
            // the alias a.
            return BLL.PagingQuery.Fill(page, Columns, "FROM " + table + " a" + where, "a.item_no", Sortable, ps.ToArray());
        }

        /// <summary>
        /// 可废弃的正常商品
        /// </summary>
        public PagingBase GetAll(PagingBase page, string treeSup, string treeBrand, string treeCls, string treeYear, string treeSeason,
            string sup, string itemNo, string brand, string cls, string year, string season, int month, string buildDate)
        {
            var ps = new List<SqlParameter>();
            // The operands of + are evaluated left to right, so Filter supplies the WHERE and its
            // parameters before Idle appends its AND clauses to the same ps list.
            return Fill(page, "t_bd_item_info", Filter(ps, treeSup, treeBrand, treeCls, treeYear, treeSeason, sup, itemNo, brand, cls, year, season) + Idle(ps, month, buildDate), ps);
        }

        /// <summary>
        /// 已废弃的商品
        /// </summary>
        public PagingBase GetItemsByState(PagingBase page, string treeSup, string treeBrand, string treeCls, string treeYear, string treeSeason,
            string sup, string itemNo, string brand, string cls, string year, string season)
        {
            var ps = new List<SqlParameter>();
            // Discarded items get only the tree and grid filters, with no sales or build-date
            // conditions.
            return Fill(page, "t_bd_item_info_dis", Filter(ps, treeSup, treeBrand, treeCls, treeYear, treeSeason, sup, itemNo, brand, cls, year, season), ps);
        }

        /// <summary>
        /// 导入的货号（页面已加引号的列表itemList）：discarded为true时取已废弃的，否则取正常的
        /// </summary>
        public PagingBase GetItemsByImportNo(PagingBase page, string itemList, bool discarded)
        {
            // A blank list gives WHERE 1 = 0, an empty page, instead of the whole table; otherwise
            // itemList goes into the IN list as given, so it must already be comma-separated,
            // quoted item numbers.
            string where = string.IsNullOrWhiteSpace(itemList) ? " WHERE 1 = 0" : " WHERE a.item_no IN (" + itemList + ")";
            return Fill(page, discarded ? "t_bd_item_info_dis" : "t_bd_item_info", where, new List<SqlParameter>());
        }

        /// <summary>
        /// 请求的商品条件：ItemNos（“货号/货号/…”）不为空时只取这些货号，否则按树形与查询条件全选
        /// </summary>
        private static string Where(List<SqlParameter> ps, ItemOutRequest req, bool withIdle)
        {
            // GridItemNo is passed only when withIdle is true; otherwise null becomes '' in Filter
            // and the single-item filter is off, so recovery ignores it.
            string where = Filter(ps, req.TreeSupNo, req.TreeBrand, req.TreeClsNo, req.TreeYearNo, req.TreeSeasonId,
                req.GridSupNo, withIdle ? req.GridItemNo : null, req.GridBrand, req.GridClsNo, req.GridYearNo, req.GridSeasonId);
            if (!string.IsNullOrWhiteSpace(req.ItemNos))
            {
                // "A1/B2" becomes "A1,B2", which dbo.split receives with ',' as separator; the IN
                // condition narrows the tree and grid filter rather than replacing it.
                ps.Add(DBHelper.Param("@items", req.ItemNos.Replace('/', ',')));
                where += " AND a.item_no IN (SELECT col FROM dbo.split(@items, ','))";
            }
            // Idle comes last so its AND clauses follow the WHERE from Filter.
            return withIdle ? where + Idle(ps, req.Month, req.BuildDate) : where;
        }

        /// <summary>
        /// 把from中满足条件的商品移到to，返回移动的货号数
        /// </summary>
        private static int Move(string from, string to, string where, List<SqlParameter> ps)
        {
            var nos = new List<string>();
            // Matching item numbers are read first with the caller's where and ps; the later
            // statements use only this list, not those parameters.
            foreach (System.Data.DataRow r in DBHelper.GetData("SELECT a.item_no FROM " + from + " a" + where, ps.ToArray()).Rows)
            {
                nos.Add(r["item_no"].ToString());
            }
            // When nothing matches, 0 is returned without running the INSERT and DELETE.
            if (nos.Count == 0)
            {
                return 0;
            }
            // For item numbers "A1" and "B2", @nos below is "A1,B2" and this clause selects
            // exactly those two rows.
            string list = " WHERE item_no IN (SELECT col FROM dbo.split(@nos, ','))";
            // INSERT ... SELECT * copies columns by position, so both tables need the same column
            // order; the DELETE then removes the same numbers from the source, and both are sent
            // as one command.
            DBHelper.ExecuteNonQuery("INSERT INTO " + to + " SELECT * FROM " + from + list + "; DELETE FROM " + from + list, DBHelper.Param("@nos", string.Join(",", nos)));
            // This is the count of numbers selected, not the rows affected by the INSERT or
            // DELETE.
            return nos.Count;
        }

        /// <summary>
        /// 废弃：商品移入t_bd_item_info_dis
        /// </summary>
        public bool OutItem(ItemOutRequest req)
        {
            var ps = new List<SqlParameter>();
            // True only when at least one item moved; database errors are not caught here and
            // reach the caller.
            return Move("t_bd_item_info", "t_bd_item_info_dis", Where(ps, req, true), ps) > 0;
        }

        /// <summary>
        /// 恢复：废弃的商品移回商品档案，档案里已有的货号跳过（留在废弃表）
        /// </summary>
        public bool ItemRecover(ItemOutRequest req, ref string error)
        {
            var ps = new List<SqlParameter>();
            try
            {
                // NOT EXISTS leaves out numbers already in t_bd_item_info, so those stay in the
                // discard table and the INSERT never meets them.
                Move("t_bd_item_info_dis", "t_bd_item_info", Where(ps, req, false) + " AND NOT EXISTS (SELECT 1 FROM t_bd_item_info i WHERE i.item_no = a.item_no)", ps);
                // True even when nothing moved, since Move's count is ignored.
                return true;
            }
            catch (Exception ex)
            {
                // On any exception the message goes to error and false is returned.
                error = ex.Message;
                return false;
            }
        }
    }
}
