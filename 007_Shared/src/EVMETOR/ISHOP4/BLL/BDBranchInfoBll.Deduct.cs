/*
 * Provides branch lookups for commission setup and for deciding whether the logged-in user may use
 * a branch. BranchExist and GetBranchName read t_bd_branch_info by number. Exists adds the login
 * rules on top of that lookup. GetBranchDeductList picks its scope from the trade type and the
 * branch given.
 */
using System;
using System.Data;
using EVMETOR.ISHOP4.DAL;

namespace EVMETOR.ISHOP4.BLL
{
    public partial class BDBranchInfoBll
    {
        /// <summary>
        /// 机构是否存在
        /// </summary>
        public bool BranchExist(string branchNo)
        {
            return DBHelper.GetData("SELECT branch_no FROM t_bd_branch_info WHERE branch_no = @branch_no", DBHelper.Param("@branch_no", branchNo ?? string.Empty)).Rows.Count > 0;
        }

        /// <summary>
        /// 机构名称，不存在时为空串
        /// </summary>
        public string GetBranchName(string branchNo)
        {
            object name = DBHelper.ExecuteScalar("SELECT branch_name FROM t_bd_branch_info WHERE branch_no = @branch_no", DBHelper.Param("@branch_no", branchNo ?? string.Empty));
            // A missing branch or a NULL name gives ''. Otherwise the name is trimmed.
            return name == null || name == DBNull.Value ? string.Empty : name.ToString().Trim();
        }

        /// <summary>
        /// 机构存在且登录者可用：总部登录可用全部机构（区域操作员只限其区域branch_area_no下的），门店登录只可用本门店
        /// </summary>
        public bool Exists(string branchNo, string loginBranchNo, string tradeType, bool isAreaOper, string operId)
        {
            // A row matches when it is the login branch itself, or when the login is '0000' and
            // either the user is not an area operator or the branch's area code starts with the
            // operator's branch_area_no. For example, area "01" matches clsno "0102". tradeType is
            // not used.
            return DBHelper.GetData("SELECT b.branch_no FROM t_bd_branch_info b WHERE b.branch_no = @branch_no AND (b.branch_no = @login_branch OR (@login_branch = '0000' AND "
                + "(@area_oper = 0 OR b.branch_clsno LIKE (SELECT ISNULL(o.branch_area_no, '') FROM t_sys_operator o WHERE o.oper_id = @oper_id) + '%')))",
                DBHelper.Param("@branch_no", branchNo ?? string.Empty), DBHelper.Param("@login_branch", loginBranchNo ?? string.Empty),
                DBHelper.Param("@area_oper", isAreaOper ? 1 : 0), DBHelper.Param("@oper_id", operId ?? string.Empty)).Rows.Count > 0;
        }

        /// <summary>
        /// 提成设置页的机构树：tradeType为"99"时branchNo是区域，列出区域下的机构；总部（0000）列出全部；门店只列出本门店
        /// </summary>
        public DataTable GetBranchDeductList(string tradeType, string branchNo)
        {
            // With tradeType "99", this is a prefix match on area: "01" lists branches in "01" and
            // "0102". Otherwise '0000' lists all branches, and any other number lists only itself.
            return DBHelper.GetData("SELECT branch_no, branch_name FROM t_bd_branch_info WHERE "
                + (tradeType == "99" ? "branch_clsno LIKE @branch_no + '%'" : "(@branch_no = '0000' OR branch_no = @branch_no)") + " ORDER BY branch_no",
                DBHelper.Param("@branch_no", branchNo ?? string.Empty));
        }
    }
}
