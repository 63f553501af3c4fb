/*
 * Queries and maintains operators. The three paged searches share one column list, join and
 * sortable set, and differ only in their WHERE text, which goes to PagingQuery.Fill with o.oper_id
 * as key. DelOperator removes the operator, then its menu grants and column settings, and reports
 * in AlterMessage. CopyOperRightForMuti replaces target operators' menu grants with the source's.
 * The rest list or count operators.
 */
using System;
using System.Data;
using EVMETOR.ISHOP4.DAL;
using EVMETOR.ISHOP4.MODEL;

namespace EVMETOR.ISHOP4.BLL
{
    /// <summary>
    /// 操作员（t_sys_operator，角色role_id，菜单权限t_sys_oper_grant）
    /// </summary>
    public partial class SYSOperatorBll
    {
        private const string ListColumns = "o.oper_id, o.oper_name, o.branch_no, b.branch_name, b.branch_clsno, o.role_id, r.role_name, o.oper_status";
        /// <summary>
        /// Left joins keep operators whose branch or role row is missing. Their branch and role
        /// columns come back NULL.
        /// </summary>
        private const string ListFrom = "FROM t_sys_operator o LEFT JOIN t_bd_branch_info b ON b.branch_no = o.branch_no LEFT JOIN t_sys_role r ON r.role_id = o.role_id";
        /// <summary>
        /// Column names offered to PagingQuery.Fill as sort choices.
        /// </summary>
        private static readonly string[] Sortable = { "oper_id", "oper_name", "branch_no", "role_id" };

        /// <summary>删除等操作的提示</summary>
        public string AlterMessage { get; private set; }

        /// <summary>
        /// 关键字（操作员编码、姓名、机构编码、区域编码）查询，分页
        /// </summary>
        public PagingBase SelectQurey(string key, PagingBase pageModel)
        {
            // Any one of the four fields matching is enough. A null key becomes '', which makes
            // every pattern '%%' and leaves the search effectively unfiltered.
            return PagingQuery.Fill(pageModel, ListColumns, ListFrom +
                " WHERE o.oper_id LIKE '%' + @kw + '%' OR o.oper_name LIKE '%' + @kw + '%' OR o.branch_no LIKE '%' + @kw + '%' OR b.branch_clsno LIKE '%' + @kw + '%'",
                "o.oper_id", Sortable, DBHelper.Param("@kw", key ?? string.Empty));
        }

        /// <summary>
        /// 全部操作员，分页
        /// </summary>
        public PagingBase SelectAll(PagingBase pageModel)
        {
            // Same columns and join as the searches, with no WHERE.
            return PagingQuery.Fill(pageModel, ListColumns, ListFrom, "o.oper_id", Sortable);
        }

        /// <summary>
        /// 按角色、分店区域、分店（空为不限）查询，分页
        /// </summary>
        public PagingBase TVSelect(string roleId, string areaId, string branchId, PagingBase pageModel)
        {
            // Each filter is off when its value is empty. The area filter tests the joined
            // branch's branch_clsno, so operators with no branch row drop out once an area is
            // given.
            return PagingQuery.Fill(pageModel, ListColumns, ListFrom +
                " WHERE (@role = '' OR o.role_id = @role) AND (@area = '' OR b.branch_clsno = @area) AND (@branch = '' OR o.branch_no = @branch)",
                "o.oper_id", Sortable, DBHelper.Param("@role", roleId ?? string.Empty), DBHelper.Param("@area", areaId ?? string.Empty), DBHelper.Param("@branch", branchId ?? string.Empty));
        }

        /// <summary>
        /// 删除操作员及其菜单权限、列设置，提示在AlterMessage
        /// </summary>
        public bool DelOperator(string operId)
        {
            // The operator row goes first. Grants and column settings are removed only when that
            // deleted a row, so an unknown id touches nothing else.
            bool ok = DBHelper.ExecuteNonQuery("DELETE FROM t_sys_operator WHERE oper_id = @oper_id", DBHelper.Param("@oper_id", operId)) > 0;
            if (ok)
            {
                DBHelper.ExecuteNonQuery("DELETE FROM t_sys_oper_grant WHERE oper_id = @oper_id", DBHelper.Param("@oper_id", operId));
                DBHelper.ExecuteNonQuery("DELETE FROM t_sys_columns WHERE oper_id = @oper_id", DBHelper.Param("@oper_id", operId));
            }
            // The message is set on every call, replacing the previous one.
            AlterMessage = ok ? "删除成功！" : "删除失败！";
            return ok;
        }

        /// <summary>
        /// 把源操作员的菜单权限复制给各操作员（替换其原有权限）
        /// </summary>
        public void CopyOperRightForMuti(string sourceOper, string[] operIds)
        {
            foreach (string operId in operIds)
            {
                // Skipping the source keeps its grants from being deleted before they are copied.
                if (string.IsNullOrEmpty(operId) || operId == sourceOper)
                {
                    continue;
                }
                // All of the target's grants are removed first, so menus the source lacks end up
                // revoked for the target.
                DBHelper.ExecuteNonQuery("DELETE FROM t_sys_oper_grant WHERE oper_id = @oper_id", DBHelper.Param("@oper_id", operId));
                // Copies grant0 to grant6 and grant12 for every menu of the source, under the
                // target's oper_id.
                DBHelper.ExecuteNonQuery("INSERT INTO t_sys_oper_grant (oper_id, menu_id, grant0, grant1, grant2, grant3, grant4, grant5, grant6, grant12) " +
                    "SELECT @oper_id, menu_id, grant0, grant1, grant2, grant3, grant4, grant5, grant6, grant12 FROM t_sys_oper_grant WHERE oper_id = @source",
                    DBHelper.Param("@oper_id", operId), DBHelper.Param("@source", sourceOper));
            }
        }

        /// <summary>
        /// 除某操作员外的操作员（编码、姓名）
        /// </summary>
        public DataTable SelectOperators(string exceptOperId)
        {
            // Passing an empty role means any role.
            return SelectOperators(exceptOperId, string.Empty);
        }

        /// <summary>
        /// 除某操作员外某角色（空为全部）的操作员（编码、姓名）
        /// </summary>
        public DataTable SelectOperators(string exceptOperId, string roleId)
        {
            // A null exceptOperId becomes '', so then only an operator with an empty id would be
            // left out.
            return DBHelper.GetData("SELECT oper_id, oper_name FROM t_sys_operator WHERE oper_id <> @oper_id AND (@role = '' OR role_id = @role) ORDER BY oper_id",
                DBHelper.Param("@oper_id", exceptOperId ?? string.Empty), DBHelper.Param("@role", roleId ?? string.Empty));
        }

        /// <summary>
        /// 机构下的操作员数
        /// </summary>
        public int SelectOperatorCount(string branchNo)
        {
            // Counts operators whose own branch_no equals the given branch.
            return Convert.ToInt32(DBHelper.ExecuteScalar("SELECT COUNT(*) FROM t_sys_operator WHERE branch_no = @branch", DBHelper.Param("@branch", branchNo)));
        }
    }
}
