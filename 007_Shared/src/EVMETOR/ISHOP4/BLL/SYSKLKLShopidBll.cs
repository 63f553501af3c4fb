/*
 * Maintains t_sys_branch_shopid, which pairs a branch with a shopid. It offers a paged search, an
 * existence check for each key, an insert guarded on both keys, updates keyed by branch, and
 * lookup or delete by the exact branch and shopid pair.
 */
using System.Collections.Generic;
using System.Data;
using EVMETOR.ISHOP4.DAL;
using EVMETOR.ISHOP4.MODEL;

namespace EVMETOR.ISHOP4.BLL
{
    /// <summary>
    /// 门店考拉考拉shopid（t_sys_branch_shopid，每门店一条）
    /// </summary>
    public class SYSKLKLShopidBll
    {
        /// <summary>
        /// 分店编码或shopid匹配like的记录，分页
        /// </summary>
        public PagingBase SelectAll(PagingBase pageModel, string like, Dictionary<string, string> htGrant)
        {
            // like is used as the whole LIKE pattern, so the caller supplies any % wildcards.
            // Either the branch number or the shopid may match.
            return PagingQuery.Fill(pageModel, "s.branch_no, b.branch_name, s.shopid, s.other, s.oper_date",
                "FROM t_sys_branch_shopid s LEFT JOIN t_bd_branch_info b ON b.branch_no = s.branch_no WHERE s.branch_no LIKE @kw OR s.shopid LIKE @kw",
                "s.branch_no", new[] { "branch_no", "shopid", "other", "oper_date" }, DBHelper.Param("@kw", like));
        }

        /// <summary>
        /// 分店是否已有记录
        /// </summary>
        public bool CheckBranch(string branchNo)
        {
            // Rows are fetched only to count them, and any match means the branch already has a
            // record.
            return DBHelper.GetData("SELECT branch_no FROM t_sys_branch_shopid WHERE branch_no = @branch_no", DBHelper.Param("@branch_no", branchNo)).Rows.Count > 0;
        }

        /// <summary>
        /// shopid是否已被登记
        /// </summary>
        public bool Exists(string shopid)
        {
            // Exact match on shopid, whatever branch holds it.
            return DBHelper.GetData("SELECT shopid FROM t_sys_branch_shopid WHERE shopid = @shopid", DBHelper.Param("@shopid", shopid)).Rows.Count > 0;
        }

        /// <summary>
        /// 分店与shopid都还没有记录时登记
        /// </summary>
        public int CheckAndInsert(t_sys_branch_shopid model)
        {
            // The NOT EXISTS guard blocks the insert when either the branch or the shopid is
            // already registered. The result is 1 when inserted and 0 when either key is taken.
            // CheckBranch and Exists tell which key was taken.
            return DBHelper.ExecuteNonQuery("INSERT INTO t_sys_branch_shopid (branch_no, shopid, other, oper_date) SELECT @branch_no, @shopid, @other, @oper_date "
                + "WHERE NOT EXISTS (SELECT 1 FROM t_sys_branch_shopid WHERE branch_no = @branch_no OR shopid = @shopid)",
                DBHelper.Param("@branch_no", model.branch_no), DBHelper.Param("@shopid", model.shopid), DBHelper.Param("@other", model.other ?? string.Empty), DBHelper.Param("@oper_date", model.oper_date));
        }

        /// <summary>
        /// 修改分店的shopid与备注
        /// </summary>
        public int UpdatePart(t_sys_branch_shopid model)
        {
            // The row is found by branch_no alone, so shopid, other and oper_date are all
            // overwritten. A null other is stored as an empty string. Returns 0 when the branch
            // has no row.
            return DBHelper.ExecuteNonQuery("UPDATE t_sys_branch_shopid SET shopid = @shopid, other = @other, oper_date = @oper_date WHERE branch_no = @branch_no",
                DBHelper.Param("@branch_no", model.branch_no), DBHelper.Param("@shopid", model.shopid), DBHelper.Param("@other", model.other ?? string.Empty), DBHelper.Param("@oper_date", model.oper_date));
        }

        /// <summary>
        /// Both keys must match. An empty table is returned when the pair is not on record.
        /// </summary>
        public DataTable SelectById(string branchNo, string shopid)
        {
            return DBHelper.GetData("SELECT branch_no, shopid, other, oper_date FROM t_sys_branch_shopid WHERE branch_no = @branch_no AND shopid = @shopid",
                DBHelper.Param("@branch_no", branchNo), DBHelper.Param("@shopid", shopid));
        }

        /// <summary>
        /// Deletes only when both branch and shopid match, so a shopid the branch no longer holds
        /// deletes nothing and returns 0.
        /// </summary>
        public int DeletePart(string branchNo, string shopid)
        {
            return DBHelper.ExecuteNonQuery("DELETE FROM t_sys_branch_shopid WHERE branch_no = @branch_no AND shopid = @shopid",
                DBHelper.Param("@branch_no", branchNo), DBHelper.Param("@shopid", shopid));
        }
    }
}
