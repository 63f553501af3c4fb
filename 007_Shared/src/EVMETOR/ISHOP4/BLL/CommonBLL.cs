using System.Data;
using EVMETOR.ISHOP4.DAL;
using JalviNo.CalteNo.Common;

namespace EVMETOR.ISHOP4.BLL
{
    /// <summary>
    /// 公共业务：系统参数、菜单名称、菜单按钮权限
    /// </summary>
    public static class CommonBLL
    {
        /// <summary>
        /// 取系统参数值，不存在时返回默认值
        /// </summary>
        public static string GetSystemValue(string varId, string defaultValue)
        {
            return PubClass.GetSystemValue(varId, defaultValue);
        }

        /// <summary>
        /// 写系统参数
        /// </summary>
        public static bool SetSystemValue(string varId, string value)
        {
            return PubClass.SetSystemValue(varId, value);
        }

        /// <summary>
        /// 菜单名称（t_sys_menu），没有时为空串
        /// </summary>
        public static string GetMenuName(string menuId)
        {
            object name = DBHelper.ExecuteScalar("SELECT menu_name FROM t_sys_menu WHERE menu_id = @menu_id", DBHelper.Param("@menu_id", menuId));
            return name == null || name == System.DBNull.Value ? string.Empty : name.ToString();
        }

        /// <summary>
        /// 菜单的按钮权限（t_sys_menu_buttons）：GRANT_ID 权限号，BUTTONS 逗号分隔的按钮ID
        /// </summary>
        public static DataTable GetRightButtons(string menuId)
        {
            return DBHelper.GetData("SELECT grant_id AS GRANT_ID, buttons AS BUTTONS FROM t_sys_menu_buttons WHERE menu_id = @menu_id",
                DBHelper.Param("@menu_id", menuId));
        }
    }
}
