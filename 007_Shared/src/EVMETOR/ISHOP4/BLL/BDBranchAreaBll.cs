/*
 * Manages branch areas in t_bd_branch_area, which form a tree through branch_cls_parent, with
 * top-level areas holding an empty or NULL parent. All reads share Columns, so each result shows
 * the parent as '' rather than NULL, and an empty keyword means no filter. Exists and
 * ExistsBranchClsName serve as checks before Insert and Update. IsHaveSubCls and GetBranchByareaNo
 * report an area's child areas and branches. Delete removes only the area's own row.
 */
using System;
using System.Data;
using EVMETOR.ISHOP4.DAL;
using EVMETOR.ISHOP4.MODEL;

namespace EVMETOR.ISHOP4.BLL
{
    /// <summary>
    /// 分店区域（t_bd_branch_area；分店的区域为t_bd_branch_info.branch_clsno）
    /// </summary>
    public partial class BDBranchAreaBll
    {
        /// <summary>
        /// ISNULL turns a missing parent into '', so callers can compare with an empty string and
        /// need no DBNull check.
        /// </summary>
        private const string Columns = "branch_clsno, branch_clsname, ISNULL(branch_cls_parent, '') AS branch_cls_parent";

        /// <summary>
        /// 全部区域（search为编码、名称的关键字，空为全部）
        /// </summary>
        public DataTable GetBranchAreaAll(string search)
        {
            // A null or empty search returns every area sorted by code. Otherwise the search is a
            // substring match on code or name.
            return DBHelper.GetData("SELECT " + Columns + " FROM t_bd_branch_area WHERE @kw = '' OR branch_clsno LIKE '%' + @kw + '%' OR branch_clsname LIKE '%' + @kw + '%' ORDER BY branch_clsno",
                DBHelper.Param("@kw", search ?? string.Empty));
        }

        /// <summary>
        /// 全部区域（编码、名称）
        /// </summary>
        public DataTable Select()
        {
            // This is the same as GetBranchAreaAll with no keyword, so it returns every area.
            return GetBranchAreaAll(string.Empty);
        }

        /// <summary>
        /// 打印的区域（关键字同GetBranchAreaAll）
        /// </summary>
        public DataTable GetBranch(string search)
        {
            return GetBranchAreaAll(search);
        }

        /// <summary>
        /// 下级区域
        /// </summary>
        public DataTable SelectByParentNo(string parentNo)
        {
            // Comparing ISNULL(parent, '') lets an empty or null parentNo return top-level areas,
            // whether they are stored as NULL or ''.
            return DBHelper.GetData("SELECT " + Columns + " FROM t_bd_branch_area WHERE ISNULL(branch_cls_parent, '') = @parent ORDER BY branch_clsno",
                DBHelper.Param("@parent", parentNo ?? string.Empty));
        }

        /// <summary>
        /// 某区域下的区域（clsno为空时全部），按关键字过滤，分页
        /// </summary>
        public PagingBase GetBranchByID(string search, string clsno, PagingBase pageModel)
        {
            // Here the parent is compared without ISNULL, so a non-empty clsno returns only direct
            // children, not deeper levels. An empty clsno lists all areas. Results are paged and
            // ordered by branch_clsno.
            return PagingQuery.Fill(pageModel, Columns,
                "FROM t_bd_branch_area WHERE (@cls = '' OR branch_cls_parent = @cls) AND (@kw = '' OR branch_clsno LIKE '%' + @kw + '%' OR branch_clsname LIKE '%' + @kw + '%')",
                "branch_clsno", new[] { "branch_clsno", "branch_clsname", "branch_cls_parent" },
                DBHelper.Param("@cls", clsno ?? string.Empty), DBHelper.Param("@kw", search ?? string.Empty));
        }

        /// <summary>
        /// 区域编码是否已有（flag为区域类别，分店区域为B）
        /// </summary>
        public bool Exists(string clsno, string flag)
        {
            // flag is not used in the query, so any area row with this code counts.
            return Convert.ToInt32(DBHelper.ExecuteScalar("SELECT COUNT(*) FROM t_bd_branch_area WHERE branch_clsno = @cls", DBHelper.Param("@cls", clsno))) > 0;
        }

        /// <summary>
        /// 其他区域是否已用此名称
        /// </summary>
        public bool ExistsBranchClsName(string name, string clsno)
        {
            // Excluding clsno lets an area keep its own name when updated. For an insert, the new
            // area's code is passed here.
            return Convert.ToInt32(DBHelper.ExecuteScalar("SELECT COUNT(*) FROM t_bd_branch_area WHERE branch_clsname = @name AND branch_clsno <> @cls",
                DBHelper.Param("@name", name), DBHelper.Param("@cls", clsno))) > 0;
        }

        public int Insert(t_bd_branch_area model)
        {
            // A null parent is stored as '', which matches how the reads treat top-level areas.
            return DBHelper.ExecuteNonQuery("INSERT INTO t_bd_branch_area (branch_clsno, branch_clsname, branch_cls_parent) VALUES (@cls, @name, @parent)",
                DBHelper.Param("@cls", model.branch_clsno), DBHelper.Param("@name", model.branch_clsname), DBHelper.Param("@parent", model.branch_cls_parent ?? string.Empty));
        }

        /// <summary>
        /// 修改区域名称
        /// </summary>
        public int Update(t_bd_branch_area model)
        {
            // Only the name changes; the code and the parent stay as they are.
            return DBHelper.ExecuteNonQuery("UPDATE t_bd_branch_area SET branch_clsname = @name WHERE branch_clsno = @cls",
                DBHelper.Param("@cls", model.branch_clsno), DBHelper.Param("@name", model.branch_clsname));
        }

        /// <summary>
        /// 一个区域的资料
        /// </summary>
        public DataTable GetBranchClsInfo(string clsno)
        {
            return DBHelper.GetData("SELECT " + Columns + " FROM t_bd_branch_area WHERE branch_clsno = @cls", DBHelper.Param("@cls", clsno));
        }

        /// <summary>
        /// 区域下的分店
        /// </summary>
        public DataTable GetBranchByareaNo(string clsno)
        {
            return DBHelper.GetData("SELECT branch_no, branch_name FROM t_bd_branch_info WHERE branch_clsno = @cls", DBHelper.Param("@cls", clsno));
        }

        /// <summary>
        /// 是否有下级区域
        /// </summary>
        public bool IsHaveSubCls(string clsno)
        {
            // Counts only direct children, and rows with a NULL parent never match.
            return Convert.ToInt32(DBHelper.ExecuteScalar("SELECT COUNT(*) FROM t_bd_branch_area WHERE branch_cls_parent = @cls", DBHelper.Param("@cls", clsno))) > 0;
        }

        public int Delete(string clsno, string flag)
        {
            // flag is unused. Branches and child areas that point at this code are left alone
            // here; IsHaveSubCls and GetBranchByareaNo are the separate checks for them.
            return DBHelper.ExecuteNonQuery("DELETE FROM t_bd_branch_area WHERE branch_clsno = @cls", DBHelper.Param("@cls", clsno));
        }
    }
}
