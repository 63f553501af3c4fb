/*
 * Maintains the ingredient lists of mixed-sale items for each branch. Reads use the branch table
 * when OwnElements finds rows for that branch and fall back to the head-office list otherwise.
 * Every write goes through SaveElements, which replaces the whole list for one item and branch in
 * a single batched command. RetsetElement chains these steps: it reads the list in effect, weighs
 * each ingredient by its inbound quantity over a date range, and saves the shares under the given
 * branch.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using EVMETOR.ISHOP4.DAL;
using EVMETOR.ISHOP4.MODEL;

namespace EVMETOR.ISHOP4.BLL
{
    /// <summary>
    /// 混售商品成分设置：总部的成分（branch为ALL时）在t_bd_item_element，机构自己的成分在t_bd_item_element_branch；
    /// 机构还没有自己的成分时用总部的
    /// </summary>
    public partial class BDItemElementBll
    {
        /// <summary>
        /// 混售商品（有成分的商品）列表，itemNo为编码、名称、自编码关键字（空为全部）；分页
        /// </summary>
        public PagingBase SelectQurey(string itemNo, PagingBase page)
        {
            // Only items with at least one head-office ingredient row are listed; an empty keyword
            // makes the OR block true and drops the keyword filter.
            return PagingQuery.Fill(page, "a.item_no, a.item_name, a.item_subno, a.unit_no, a.item_size, a.sale_price",
                "FROM t_bd_item_info a WHERE EXISTS (SELECT 1 FROM t_bd_item_element e WHERE e.comb_item_no = a.item_no)"
                + " AND (@kw = '' OR a.item_no LIKE '%' + @kw + '%' OR a.item_name LIKE '%' + @kw + '%' OR a.item_subno LIKE '%' + @kw + '%')",
                "a.item_no", new[] { "item_no", "item_name", "item_subno", "sale_price" }, DBHelper.Param("@kw", (itemNo ?? string.Empty).Trim()));
        }

        /// <summary>
        /// 混售商品在机构的成分：货号、品名、零售价、数量（branchNo为ALL时总部的成分）
        /// </summary>
        public DataTable SelectBranchMessage(string combItemNo, string branchNo)
        {
            // The branch table is used only if this branch already has rows there; otherwise,
            // including for ALL, the head-office list is shown.
            string table = OwnElements(combItemNo, branchNo) ? "t_bd_item_element_branch" : "t_bd_item_element";
            // The branch filter is added only for the branch table, because head-office rows are
            // read without a branch_no condition; the LEFT JOIN keeps ingredients whose item
            // record is missing, with a null name and price.
            return DBHelper.GetData("SELECT e.item_no, i.item_name, i.sale_price, e.item_qty FROM " + table + " e LEFT JOIN t_bd_item_info i ON i.item_no = e.item_no"
                + " WHERE e.comb_item_no = @comb" + (table == "t_bd_item_element" ? string.Empty : " AND e.branch_no = @branch") + " ORDER BY e.item_no",
                DBHelper.Param("@comb", (combItemNo ?? string.Empty).Trim()), DBHelper.Param("@branch", branchNo));
        }

        /// <summary>
        /// 保存混售商品在机构的成分（dt的item_no、item_qty），替换原有的
        /// </summary>
        public void UpdateItemQty(string combItemNo, string branchNo, DataTable dt)
        {
            // dt must carry item_no and item_qty; on save, rows marked deleted or with a blank
            // item_no are skipped.
            SaveElements(combItemNo, branchNo, dt);
        }

        /// <summary>
        /// 把所选机构的成分（dt）复制为机构toBranchNo的成分
        /// </summary>
        public bool CopyElement(string combItemNo, string fromBranchNo, string toBranchNo, DataTable dt)
        {
            // An empty source table returns false without touching the target, so a copy cannot
            // wipe the target's list; otherwise the target's rows are replaced, and true means at
            // least one was written.
            return dt.Rows.Count > 0 && SaveElements(combItemNo, toBranchNo.Trim(), dt) > 0;
        }

        /// <summary>
        /// 成分重算：按日期范围内各成分商品在机构的入库数量占比重设成分数量；有成分商品在此期间没有入库时不改，返回false
        /// </summary>
        public bool RetsetElement(string combItemNo, string branchNo, string beginDate, string endDate)
        {
            DateTime begin, end;
            // Dates that cannot be parsed return false before any query runs.
            if (!DateTime.TryParse(beginDate, out begin) || !DateTime.TryParse(endDate, out end))
            {
                return false;
            }
            DataTable dt = SelectBranchMessage(combItemNo, branchNo);
            var inQty = new Dictionary<string, decimal>();
            decimal total = 0;
            foreach (DataRow dr in dt.Rows)
            {
                string item = dr["item_no"].ToString().Trim();
                // Sums inbound ('+') flow quantities for the item in the range; the end bound is
                // the start of the day after endDate, so the whole end day counts. Branch ALL sums
                // every branch.
                decimal qty = Convert.ToDecimal(DBHelper.ExecuteScalar("SELECT ISNULL(SUM(qnty), 0) FROM t_im_flow WHERE item_no = @item AND db_no = '+'"
                    + " AND (@branch = 'ALL' OR branch_no = @branch) AND oper_date >= @begin AND oper_date < @end",
                    DBHelper.Param("@item", item), DBHelper.Param("@branch", branchNo), DBHelper.Param("@begin", begin.Date), DBHelper.Param("@end", end.Date.AddDays(1))));
                // A single ingredient with no inbound in the range stops the whole recalculation
                // and leaves the stored quantities untouched.
                if (qty <= 0)
                {
                    return false;
                }
                inQty[item] = qty;
                total += qty;
            }
            // This is reached only when dt is empty, because each counted row added a positive
            // amount.
            if (total <= 0)
            {
                return false;
            }
            foreach (DataRow dr in dt.Rows)
            {
                // Each quantity becomes its share of total inbound, rounded to 4 places: inbound
                // of 30 and 10 gives 0.75 and 0.25. Because of rounding the shares may not sum
                // exactly to 1; three equal items give 0.3333 each.
                dr["item_qty"] = Math.Round(inQty[dr["item_no"].ToString().Trim()] / total, 4);
            }
            // The shares are saved under the branch given, so a branch that was reading
            // head-office data now gets its own list.
            return SaveElements(combItemNo, branchNo, dt) > 0;
        }

        /// <summary>
        /// Returns false for an empty branch or ALL without querying, which sends those reads to
        /// the head-office table.
        /// </summary>
        private static bool OwnElements(string combItemNo, string branchNo)
        {
            return !string.IsNullOrEmpty(branchNo) && branchNo != "ALL"
                && DBHelper.GetData("SELECT item_no FROM t_bd_item_element_branch WHERE comb_item_no = @comb AND branch_no = @branch",
                    DBHelper.Param("@comb", (combItemNo ?? string.Empty).Trim()), DBHelper.Param("@branch", branchNo)).Rows.Count > 0;
        }

        /// <summary>
        /// 替换混售商品在机构（ALL为总部）的成分，返回写入的成分数
        /// </summary>
        private static int SaveElements(string combItemNo, string branchNo, DataTable dt)
        {
            // An empty branch or ALL means head office, whose inserts carry no branch_no column.
            bool head = string.IsNullOrEmpty(branchNo) || branchNo == "ALL";
            string table = head ? "t_bd_item_element" : "t_bd_item_element_branch";
            string branchCond = head ? string.Empty : " AND branch_no = @branch";
            // combItemNo is trimmed directly, so it must not be null; @branch is added even for
            // head office, where the SQL does not use it.
            var ps = new List<SqlParameter> { DBHelper.Param("@comb", combItemNo.Trim()), DBHelper.Param("@branch", branchNo ?? string.Empty) };
            // The delete comes first in the same batch, so the list is replaced rather than
            // merged.
            string sql = "DELETE FROM " + table + " WHERE comb_item_no = @comb" + branchCond + ";";
            int n = 0;
            foreach (DataRow dr in dt.Rows)
            {
                // RowState is tested first so that the short-circuit never reads a field of a
                // deleted row, which would throw.
                if (dr.RowState == DataRowState.Deleted || dr["item_no"].ToString().Trim() == string.Empty)
                {
                    continue;
                }
                // Each kept row gets numbered parameters, so the third kept row uses @i2 and @q2
                // and the values stay bound rather than written into the SQL.
                sql += " INSERT INTO " + table + " (" + (head ? string.Empty : "branch_no, ") + "comb_item_no, item_no, item_qty, modify_date) VALUES ("
                    + (head ? string.Empty : "@branch, ") + "@comb, @i" + n + ", @q" + n + ", GETDATE());";
                ps.Add(DBHelper.Param("@i" + n, dr["item_no"].ToString().Trim()));
                // A NULL quantity is saved as 0.
                ps.Add(DBHelper.Param("@q" + n, dr["item_qty"] == DBNull.Value ? 0m : Convert.ToDecimal(dr["item_qty"])));
                n++;
            }
            // The batch runs even when no row was kept; that clears the list and returns 0.
            DBHelper.ExecuteNonQuery(sql, ps.ToArray());
            return n;
        }
    }
}
