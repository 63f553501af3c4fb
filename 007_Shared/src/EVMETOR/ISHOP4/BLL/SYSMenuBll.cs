/*
 * Checks whether a menu id exists in t_sys_menu.
 */
using System;
using EVMETOR.ISHOP4.DAL;

namespace EVMETOR.ISHOP4.BLL
{
    /// <summary>
    /// 系统菜单
    /// </summary>
    public partial class SYSMenuBll
    {
        /// <summary>
        /// 菜单是否存在（t_sys_menu）
        /// </summary>
        public bool Exists(string menuId)
        {
            // Any count above zero means the id exists.
            return Convert.ToInt32(DBHelper.ExecuteScalar("SELECT COUNT(*) FROM t_sys_menu WHERE menu_id = @menu_id", DBHelper.Param("@menu_id", menuId))) > 0;
        }
    }
}
