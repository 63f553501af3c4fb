/*
 * Maintains supplier and customer areas, told apart by supcust_flag S or C and arranged in a tree
 * through supcust_cls_parent. Reads come as full lists, single rows, pages or children of a
 * parent, all through one column list that turns a null parent into an empty string. DeleteFlag
 * checks for child areas and then for members before deleting. It leaves its result text in
 * AlterMessage for the caller to read after the call.
 */
using System;
using System.Data;
using EVMETOR.ISHOP4.DAL;
using EVMETOR.ISHOP4.MODEL;

namespace EVMETOR.ISHOP4.BLL
{
    /// <summary>
    /// 供应商/客户区域（t_bd_supcust_cls；供应商、客户的区域为t_bd_supcust_info.supcust_clsno）
    /// </summary>
    public partial class BDSupcustClsBll
    {
        private const string Columns = "supcust_clsno, supcust_clsname, ISNULL(supcust_cls_parent, '') AS supcust_cls_parent, supcust_flag";
        private static readonly string[] Sortable = { "supcust_clsno", "supcust_clsname" };

        /// <summary>删除等操作的提示</summary>
        public string AlterMessage { get; private set; }

        /// <summary>
        /// 某类（S供应商、C客户）的全部区域
        /// </summary>
        public DataTable Select(string flag)
        {
            return DBHelper.GetData("SELECT " + Columns + " FROM t_bd_supcust_cls WHERE supcust_flag = @flag ORDER BY supcust_clsno", DBHelper.Param("@flag", flag));
        }

        /// <summary>
        /// 客户区域（同Select）
        /// </summary>
        public DataTable GetLeaguerTypeList(string flag)
        {
            return Select(flag);
        }

        /// <summary>
        /// 一个区域
        /// </summary>
        public DataTable Select(string clsno, string flag)
        {
            // Both number and flag are matched, so a number used only under the other flag is not
            // returned.
            return DBHelper.GetData("SELECT " + Columns + " FROM t_bd_supcust_cls WHERE supcust_clsno = @cls AND supcust_flag = @flag",
                DBHelper.Param("@cls", clsno), DBHelper.Param("@flag", flag));
        }

        /// <summary>
        /// 某类的全部区域，分页
        /// </summary>
        public PagingBase Select(string flag, PagingBase pageModel)
        {
            return PagingQuery.Fill(pageModel, Columns, "FROM t_bd_supcust_cls WHERE supcust_flag = @flag", "supcust_clsno", Sortable, DBHelper.Param("@flag", flag));
        }

        /// <summary>
        /// 某区域及其下级区域（编码以其开头），按编码、名称关键字过滤，分页
        /// </summary>
        public PagingBase Select(string clsno, string query, string flag, PagingBase pageModel)
        {
            // The area filter is a prefix match, so 01 also returns 0101 and 0102. An empty
            // keyword skips the keyword test; otherwise the keyword is matched anywhere in the
            // number or name.
            return PagingQuery.Fill(pageModel, Columns,
                "FROM t_bd_supcust_cls WHERE supcust_flag = @flag AND supcust_clsno LIKE @cls + '%' AND (@kw = '' OR supcust_clsno LIKE '%' + @kw + '%' OR supcust_clsname LIKE '%' + @kw + '%')",
                "supcust_clsno", Sortable, DBHelper.Param("@flag", flag), DBHelper.Param("@cls", clsno ?? string.Empty), DBHelper.Param("@kw", query ?? string.Empty));
        }

        /// <summary>
        /// 下级区域
        /// </summary>
        public DataTable SelectByParentNo(string parentNo, string flag)
        {
            // ISNULL lets a null parent compare as empty, so a null or empty parentNo returns the
            // top-level areas.
            return DBHelper.GetData("SELECT " + Columns + " FROM t_bd_supcust_cls WHERE supcust_flag = @flag AND ISNULL(supcust_cls_parent, '') = @parent ORDER BY supcust_clsno",
                DBHelper.Param("@flag", flag), DBHelper.Param("@parent", parentNo ?? string.Empty));
        }

        public bool Exists(string clsno, string flag)
        {
            return Select(clsno, flag).Rows.Count > 0;
        }

        /// <summary>
        /// 同类的其他区域是否已用此名称
        /// </summary>
        public bool ExistsSupClsName(string name, string flag, string clsno)
        {
            // The area's own number is excluded, so saving an area under its current name is not a
            // clash.
            return Convert.ToInt32(DBHelper.ExecuteScalar("SELECT COUNT(*) FROM t_bd_supcust_cls WHERE supcust_flag = @flag AND supcust_clsname = @name AND supcust_clsno <> @cls",
                DBHelper.Param("@flag", flag), DBHelper.Param("@name", name), DBHelper.Param("@cls", clsno))) > 0;
        }

        public int InsertCls(t_bd_supcust_cls model)
        {
            // A null parent is stored as empty; the rate goes as a decimal parameter, DBNull when
            // the model value is null.
            return DBHelper.ExecuteNonQuery("INSERT INTO t_bd_supcust_cls (supcust_clsno, supcust_flag, supcust_clsname, supcust_cls_parent, supcust_display_flag, supcust_comp_rate) " +
                "VALUES (@cls, @flag, @name, @parent, @display, @rate)",
                DBHelper.Param("@cls", model.supcust_clsno), DBHelper.Param("@flag", model.supcust_flag), DBHelper.Param("@name", model.supcust_clsname),
                DBHelper.Param("@parent", model.supcust_cls_parent ?? string.Empty), DBHelper.Param("@display", model.supcust_display_flag), new System.Data.SqlClient.SqlParameter("@rate", SqlDbType.Decimal) { Value = (object)model.supcust_comp_rate ?? DBNull.Value });
        }

        /// <summary>
        /// 修改区域名称
        /// </summary>
        public int UpdateCls(t_bd_supcust_cls model)
        {
            // Only the name changes; number and flag select the row.
            return DBHelper.ExecuteNonQuery("UPDATE t_bd_supcust_cls SET supcust_clsname = @name WHERE supcust_clsno = @cls AND supcust_flag = @flag",
                DBHelper.Param("@cls", model.supcust_clsno), DBHelper.Param("@flag", model.supcust_flag), DBHelper.Param("@name", model.supcust_clsname));
        }

        /// <summary>
        /// 删除区域：有下级区域或仍有供应商/客户在此区域时不删；结果在AlterMessage。supcustCls为系统参数supcust_cls（是否启用区域树）
        /// </summary>
        public bool DeleteFlag(string clsno, string flag, string supcustCls)
        {
            // Child areas are checked first, so an area with both children and members reports the
            // child message.
            if (Convert.ToInt32(DBHelper.ExecuteScalar("SELECT COUNT(*) FROM t_bd_supcust_cls WHERE supcust_flag = @flag AND supcust_cls_parent = @cls",
                DBHelper.Param("@flag", flag), DBHelper.Param("@cls", clsno))) > 0)
            {
                AlterMessage = "该区域下存在子区域，不能删除！";
                return false;
            }
            if (Convert.ToInt32(DBHelper.ExecuteScalar("SELECT COUNT(*) FROM t_bd_supcust_info WHERE supcust_flag = @flag AND supcust_clsno = @cls",
                DBHelper.Param("@flag", flag), DBHelper.Param("@cls", clsno))) > 0)
            {
                // Flag C names customers in the message; any other flag names suppliers.
                AlterMessage = "该区域下存在" + (flag == "C" ? "客户" : "供应商") + "，不能删除！";
                return false;
            }
            bool ok = DBHelper.ExecuteNonQuery("DELETE FROM t_bd_supcust_cls WHERE supcust_clsno = @cls AND supcust_flag = @flag",
                DBHelper.Param("@cls", clsno), DBHelper.Param("@flag", flag)) > 0;
            // No matching row, e.g. one already deleted, gives the failure message and false.
            AlterMessage = ok ? "删除成功！" : "删除失败！";
            return ok;
        }
    }
}
