/*
 * Maintains per-branch category commission rates in t_bd_duduct_cls_set. BranchWhere builds the
 * branch limit for these listings and RMDuductBrandBll's. Saving a rate is delete-then-insert, so
 * a pair of branch and category holds at most one rate written through AddSet. ItemSetCopy copies
 * one branch's rates to another in two statements that share one source filter, so the rows
 * deleted at the target are the ones about to be inserted.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using EVMETOR.ISHOP4.DAL;
using EVMETOR.ISHOP4.MODEL;

namespace EVMETOR.ISHOP4.BLL
{
    /// <summary>
    /// 门店按类别的提成设置（t_bd_duduct_cls_set）
    /// </summary>
    public class RMDuductClsBll
    {
        /// <summary>
        /// 提成设置列表的门店条件（别名s）：指定门店时只查该门店；非总部登录时只查登录门店
        /// </summary>
        internal static string BranchWhere(string branchNo, string loginBranchNo, out SqlParameter[] ps)
        {
            // Nulls become empty strings so the SQL's empty-string tests can switch the filters
            // off.
            ps = new[] { DBHelper.Param("@branch_no", branchNo ?? string.Empty), DBHelper.Param("@login_branch", loginBranchNo ?? string.Empty) };
            // Example: branch "" with login "0000" returns all branches. Branch "0102" with login
            // "0101" must satisfy both clauses and returns nothing.
            return "(@branch_no = '' OR s.branch_no = @branch_no) AND (@login_branch = '0000' OR s.branch_no = @login_branch)";
        }

        /// <summary>
        /// 类别提成列表：key匹配类别编码或名称，分页
        /// </summary>
        public PagingBase SelectAll(PagingBase pageModel, string key, string branchNo, string tradeType, string loginBranchNo)
        {
            SqlParameter[] ps;
            string where = BranchWhere(branchNo, loginBranchNo, out ps);
            return PagingQuery.Fill(pageModel, "s.branch_no, b.branch_name, s.item_clsno, c.item_clsname, s.cls_rate, s.memo",
                "FROM t_bd_duduct_cls_set s LEFT JOIN t_bd_branch_info b ON b.branch_no = s.branch_no LEFT JOIN t_bd_item_cls c ON c.item_clsno = s.item_clsno WHERE "
                + where + " AND (@kw = '' OR s.item_clsno LIKE '%' + @kw + '%' OR c.item_clsname LIKE '%' + @kw + '%')",
                "s.branch_no, s.item_clsno", new[] { "branch_no", "item_clsno", "cls_rate" }, ps[0], ps[1], DBHelper.Param("@kw", key ?? string.Empty));
        }

        /// <summary>
        /// Returns null when no rate is set. Codes are trimmed. A NULL cls_rate makes
        /// Convert.ToDecimal throw, while a NULL memo becomes an empty string.
        /// </summary>
        public t_bd_duduct_cls_set GetItemSet(string branchNo, string itemClsNo)
        {
            DataTable dt = DBHelper.GetData("SELECT branch_no, item_clsno, cls_rate, memo FROM t_bd_duduct_cls_set WHERE branch_no = @branch_no AND item_clsno = @item_clsno",
                DBHelper.Param("@branch_no", branchNo), DBHelper.Param("@item_clsno", itemClsNo));
            if (dt.Rows.Count == 0)
            {
                return null;
            }
            DataRow dr = dt.Rows[0];
            return new t_bd_duduct_cls_set { branch_no = dr["branch_no"].ToString().Trim(), item_clsno = dr["item_clsno"].ToString().Trim(), cls_rate = Convert.ToDecimal(dr["cls_rate"]), memo = Convert.ToString(dr["memo"]) };
        }

        /// <summary>
        /// 保存门店一个类别的提成：已有则修改
        /// </summary>
        public int AddSet(t_bd_duduct_cls_set model)
        {
            // Removing any existing rate first turns the insert into an overwrite. The return is
            // the insert's count only.
            DelSet(model.branch_no, model.item_clsno);
            return DBHelper.ExecuteNonQuery("INSERT INTO t_bd_duduct_cls_set (branch_no, item_clsno, cls_rate, memo) VALUES (@branch_no, @item_clsno, @cls_rate, @memo)",
                DBHelper.Param("@branch_no", model.branch_no), DBHelper.Param("@item_clsno", model.item_clsno), DBHelper.Param("@cls_rate", model.cls_rate), DBHelper.Param("@memo", model.memo ?? string.Empty));
        }

        /// <summary>
        /// Returns the number of rows removed, 0 when none.
        /// </summary>
        public int DelSet(string branchNo, string itemClsNo)
        {
            return DBHelper.ExecuteNonQuery("DELETE FROM t_bd_duduct_cls_set WHERE branch_no = @branch_no AND item_clsno = @item_clsno",
                DBHelper.Param("@branch_no", branchNo), DBHelper.Param("@item_clsno", itemClsNo));
        }

        /// <summary>
        /// 把model门店的类别提成（clsNo非空时只取该类别及其下级）复制到toBranch，覆盖其同类别的设置；返回复制的条数
        /// </summary>
        public int ItemSetCopy(t_bd_duduct_cls_set model, string toBranch, string clsNo)
        {
            // The factory builds a new parameter array for each call, so the two statements never
            // get the same SqlParameter objects.
            var ps = new Func<SqlParameter[]>(() => new[] { DBHelper.Param("@from", model.branch_no), DBHelper.Param("@to", toBranch), DBHelper.Param("@cls", clsNo ?? string.Empty) });
            // The prefix LIKE also takes subcategories: clsNo "01" matches "01" and "0101". An
            // empty clsNo takes every rate of the source branch.
            const string source = "FROM t_bd_duduct_cls_set f WHERE f.branch_no = @from AND (@cls = '' OR f.item_clsno LIKE @cls + '%')";
            // Clears the target's rates for the same categories first so the insert doesn't leave
            // two rates for one category.
            DBHelper.ExecuteNonQuery("DELETE FROM t_bd_duduct_cls_set WHERE branch_no = @to AND item_clsno IN (SELECT f.item_clsno " + source + ")", ps());
            // Returns how many rates were inserted at the target.
            return DBHelper.ExecuteNonQuery("INSERT INTO t_bd_duduct_cls_set (branch_no, item_clsno, cls_rate, memo) SELECT @to, f.item_clsno, f.cls_rate, f.memo " + source, ps());
        }
    }
}
