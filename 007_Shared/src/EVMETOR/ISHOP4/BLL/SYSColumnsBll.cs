/*
 * Reads and writes per-operator grid column settings in t_sys_columns, keyed by menu, grid type
 * and operator. GetColumns returns visible columns in display order. HasColumns counts every row,
 * including hidden ones. CopyColumnsSet replaces other operators' settings with those of a source
 * operator.
 */
using System.Data;
using EVMETOR.ISHOP4.DAL;

namespace EVMETOR.ISHOP4.BLL
{
    /// <summary>
    /// 菜单表格的列设置（t_sys_columns）
    /// </summary>
    public class SYSColumnsBll
    {
        /// <summary>
        /// 某菜单、表格类型、操作员的显示列，按顺序
        /// </summary>
        public DataTable GetColumns(string menuId, int colType, string operId)
        {
            // A NULL visible_flag counts as visible. Ties in field_order are broken by field_name.
            return DBHelper.GetData("SELECT field_name, field_caption, field_width FROM t_sys_columns " +
                "WHERE menu_id = @menu_id AND col_type = @col_type AND oper_id = @oper_id AND ISNULL(visible_flag, '1') = '1' ORDER BY field_order, field_name",
                DBHelper.Param("@menu_id", menuId ?? string.Empty), DBHelper.Param("@col_type", colType), DBHelper.Param("@oper_id", operId ?? string.Empty));
        }

        /// <summary>
        /// 操作员是否已有某菜单、表格类型的列设置（含不显示的列）
        /// </summary>
        public bool HasColumns(string menuId, int colType, string operId)
        {
            // Hidden columns are counted too, so an operator who hid every column still has
            // settings.
            return System.Convert.ToInt32(DBHelper.ExecuteScalar("SELECT COUNT(*) FROM t_sys_columns WHERE menu_id = @menu_id AND col_type = @col_type AND oper_id = @oper_id",
                DBHelper.Param("@menu_id", menuId ?? string.Empty), DBHelper.Param("@col_type", colType), DBHelper.Param("@oper_id", operId ?? string.Empty))) > 0;
        }

        /// <summary>
        /// 增加一列设置
        /// </summary>
        public int Insert(string menuId, int colType, string operId, string fieldName, string caption, int order, bool visible)
        {
            // field_width is not written, so it gets the table's default or NULL. visible is
            // stored as '1' or '0'.
            return DBHelper.ExecuteNonQuery("INSERT INTO t_sys_columns (menu_id, col_type, oper_id, field_name, field_caption, field_order, visible_flag) " +
                "VALUES (@menu_id, @col_type, @oper_id, @field_name, @field_caption, @field_order, @visible_flag)",
                DBHelper.Param("@menu_id", menuId ?? string.Empty), DBHelper.Param("@col_type", colType), DBHelper.Param("@oper_id", operId ?? string.Empty),
                DBHelper.Param("@field_name", fieldName), DBHelper.Param("@field_caption", caption ?? string.Empty), DBHelper.Param("@field_order", order),
                DBHelper.Param("@visible_flag", visible ? "1" : "0"));
        }

        /// <summary>
        /// 把源操作员的列设置复制给各操作员（替换其原有设置）
        /// </summary>
        public void CopyColumnsSet(string sourceOper, string[] operIds)
        {
            foreach (string operId in operIds)
            {
                // Blank ids are skipped, and so is the source itself, since deleting its rows
                // first would leave nothing to copy.
                if (string.IsNullOrEmpty(operId) || operId == sourceOper)
                {
                    continue;
                }
                // Every row of the target is removed for all menus, so the target ends up with
                // exactly the source's set.
                DBHelper.ExecuteNonQuery("DELETE FROM t_sys_columns WHERE oper_id = @oper_id", DBHelper.Param("@oper_id", operId));
                // Copies every setting column of the source rows, width included, with only
                // oper_id replaced by the target.
                DBHelper.ExecuteNonQuery("INSERT INTO t_sys_columns (menu_id, col_type, oper_id, field_name, field_caption, field_width, field_order, visible_flag) " +
                    "SELECT menu_id, col_type, @oper_id, field_name, field_caption, field_width, field_order, visible_flag FROM t_sys_columns WHERE oper_id = @source",
                    DBHelper.Param("@oper_id", operId), DBHelper.Param("@source", sourceOper));
            }
        }
    }
}
