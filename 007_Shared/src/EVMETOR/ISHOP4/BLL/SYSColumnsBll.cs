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
            return DBHelper.GetData("SELECT field_name, field_caption, field_width FROM t_sys_columns " +
                "WHERE menu_id = @menu_id AND col_type = @col_type AND oper_id = @oper_id AND ISNULL(visible_flag, '1') = '1' ORDER BY field_order, field_name",
                DBHelper.Param("@menu_id", menuId ?? string.Empty), DBHelper.Param("@col_type", colType), DBHelper.Param("@oper_id", operId ?? string.Empty));
        }
    }
}
