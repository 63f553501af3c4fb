/*
 * Pages through the suppliers or customers of one flag, and deletes records that nothing refers
 * to. Each public query adds only its own filter fragment and parameters and hands them to Fill.
 * Fill adds the flag filter, the joint-branch visibility rule taken from the conditions
 * dictionary, and the shared columns and joins, then runs PagingQuery.Fill. Del reports its
 * outcome in AlterMessage, so read that after the call.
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
    /// 供应商、客户资料（t_bd_supcust_info，supcust_flag：S供应商、C客户；区域supcust_clsno，经销方式sale_way为基础代码SW）
    /// </summary>
    public partial class BDSupcustItemBll
    {
        private const string Columns = "s.supcust_no, s.sup_name, s.supcust_flag, s.supcust_clsno, c.supcust_clsname, s.sale_way, w.code_name AS sale_way_name, s.branch_no";
        /// <summary>
        /// The region join matches both clsno and flag, so supplier and customer regions that share
        /// a code do not pick up each other's names. sale_way names come from base codes of type
        /// SW.
        /// </summary>
        private const string From = "FROM t_bd_supcust_info s LEFT JOIN t_bd_supcust_cls c ON c.supcust_clsno = s.supcust_clsno AND c.supcust_flag = s.supcust_flag " +
            "LEFT JOIN t_bd_base_code w ON w.type_no = 'SW' AND w.code_id = s.sale_way ";
        /// <summary>
        /// Passed to PagingQuery.Fill as the sortable column names, together with the default sort
        /// s.supcust_no.
        /// </summary>
        private static readonly string[] Sortable = { "supcust_no", "sup_name", "supcust_clsno", "sale_way" };

        /// <summary>删除等操作的提示</summary>
        public string AlterMessage { get; private set; }

        /// <summary>
        /// 关键字（编码、名称）查询，分页；联营分店（条件IsBranchLeague）只查本分店（LoginBranchNo）的资料
        /// </summary>
        public PagingBase SelectQurey(string key, string flag, PagingBase pageModel, Dictionary<string, string> conditions)
        {
            // A null key becomes empty, and LIKE '%%' then matches every non-NULL code or name, so
            // the whole visible list is returned.
            return Fill(pageModel, flag, conditions, " AND (s.supcust_no LIKE '%' + @kw + '%' OR s.sup_name LIKE '%' + @kw + '%')", DBHelper.Param("@kw", key ?? string.Empty));
        }

        /// <summary>
        /// 全部，分页（可见范围同SelectQurey）
        /// </summary>
        public PagingBase SelectAll(string flag, PagingBase pageModel, Dictionary<string, string> conditions)
        {
            return Fill(pageModel, flag, conditions, string.Empty);
        }

        /// <summary>
        /// 按经销方式saleWay或区域clsno（及其下级）查询，分页（可见范围同SelectQurey）
        /// </summary>
        public PagingBase TVSelect(string saleWay, string clsno, string flag, PagingBase pageModel, Dictionary<string, string> conditions)
        {
            // An empty saleWay or clsno turns that filter off. clsno is a prefix match, so "01"
            // also finds regions "0101" and "0102".
            return Fill(pageModel, flag, conditions, " AND (@way = '' OR s.sale_way = @way) AND (@cls = '' OR s.supcust_clsno LIKE @cls + '%')",
                DBHelper.Param("@way", saleWay ?? string.Empty), DBHelper.Param("@cls", clsno ?? string.Empty));
        }

        /// <summary>
        /// 客户列表：区域regionNo（及其下级）、关键字，联营分店只查本分店branchNo的客户；分页
        /// </summary>
        public PagingBase GetCustomerList(string tradeType, string key, string regionNo, string branchNo, PagingBase pageModel, string operId, bool isBranchLeague)
        {
            // bool.ToString gives "True" or "False", and Fill compares that value against "True"
            // ignoring case.
            var conditions = new Dictionary<string, string> { { "IsBranchLeague", isBranchLeague.ToString() }, { "LoginBranchNo", branchNo } };
            return Fill(pageModel, "C", conditions, " AND (@cls = '' OR s.supcust_clsno LIKE @cls + '%') AND (s.supcust_no LIKE '%' + @kw + '%' OR s.sup_name LIKE '%' + @kw + '%')",
                DBHelper.Param("@cls", regionNo ?? string.Empty), DBHelper.Param("@kw", key ?? string.Empty));
        }

        /// <summary>
        /// 删除供应商/客户：已有商品（t_bd_supcust_item）或单据（t_pm_sheet_master）时不删；结果在AlterMessage
        /// </summary>
        public bool Del(string supcustNo, string flag)
        {
            string who = flag == "C" ? "客户" : "供应商";
            // References are counted by code only, in both the item-supplier table and the sheet
            // master. Any single reference blocks the delete.
            if (Convert.ToInt32(DBHelper.ExecuteScalar("SELECT (SELECT COUNT(*) FROM t_bd_supcust_item WHERE supcust_no = @no) + (SELECT COUNT(*) FROM t_pm_sheet_master WHERE supcust_no = @no)",
                DBHelper.Param("@no", supcustNo))) > 0)
            {
                AlterMessage = "该" + who + "已有商品或单据，不能删除！";
                return false;
            }
            // The delete also matches the flag, so if no row has this code under this flag,
            // nothing is removed and the result is false.
            bool ok = DBHelper.ExecuteNonQuery("DELETE FROM t_bd_supcust_info WHERE supcust_no = @no AND supcust_flag = @flag",
                DBHelper.Param("@no", supcustNo), DBHelper.Param("@flag", flag)) > 0;
            AlterMessage = ok ? "删除成功！" : "删除失败！";
            return ok;
        }

        private static PagingBase Fill(PagingBase pageModel, string flag, Dictionary<string, string> conditions, string where, params SqlParameter[] ps)
        {
            string league, branch;
            // conditions must not be null. A missing key leaves the value null, which counts as
            // not a joint branch and as no login branch.
            conditions.TryGetValue("IsBranchLeague", out league);
            conditions.TryGetValue("LoginBranchNo", out branch);
            // The caller's parameters come first and the three shared ones are added after them,
            // so a fragment must not reuse @flag, @league or @login_branch.
            var all = new List<SqlParameter>(ps) { DBHelper.Param("@flag", flag), DBHelper.Param("@league", "True".Equals(league, StringComparison.OrdinalIgnoreCase) ? "1" : "0"),
                DBHelper.Param("@login_branch", branch ?? string.Empty) };
            // For a joint branch, only rows with no branch or with the login branch are visible;
            // e.g. login branch "02" sees rows whose branch_no is NULL, '' or "02", but not "03".
            // Each fragment starts with " AND" because it is added after this WHERE.
            return PagingQuery.Fill(pageModel, Columns, From + "WHERE s.supcust_flag = @flag AND (@league = '0' OR ISNULL(s.branch_no, '') IN ('', @login_branch))" + where,
                "s.supcust_no", Sortable, all.ToArray());
        }
    }
}
