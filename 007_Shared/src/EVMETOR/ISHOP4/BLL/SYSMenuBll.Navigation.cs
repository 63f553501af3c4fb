/*
 * Builds an operator's navigation lists: the submodules under a module, then the menus within a
 * submodule. Both lists only include menus where t_sys_oper_grant has grant0 = '1' for that
 * operator.
 */
using System.Collections.Generic;
using System.Data;
using EVMETOR.ISHOP4.DAL;
using EVMETOR.ISHOP4.MODEL;

namespace EVMETOR.ISHOP4.BLL
{
    public partial class SYSMenuBll
    {
        /// <summary>
        /// 模块（编号首字母moduleNo）下的子模块，经营类型为空或为tradeType的；操作员有其中菜单的查看权限（grant0）
        /// </summary>
        public IList<t_sys_menu_sub> GetSubMenu(string operId, string tradeType, string moduleNo)
        {
            var list = new List<t_sys_menu_sub>();
            // A submodule is listed only if at least one of its menus is viewable. Prefix matching
            // means moduleNo A selects every sub_id starting with A, and an empty moduleNo selects
            // all. Submodules with no trade_type show for any trade type.
            DataTable dt = DBHelper.GetData("SELECT s.sub_id, s.sub_name FROM t_sys_menu_sub s WHERE s.sub_id LIKE @module + '%' " +
                "AND (ISNULL(s.trade_type, '') = '' OR s.trade_type = @trade) AND EXISTS (SELECT 1 FROM t_sys_menu m JOIN t_sys_oper_grant g ON g.menu_id = m.menu_id " +
                "WHERE m.sub_id = s.sub_id AND g.oper_id = @oper AND g.grant0 = '1') ORDER BY s.sub_id",
                DBHelper.Param("@module", moduleNo ?? string.Empty), DBHelper.Param("@trade", tradeType ?? string.Empty), DBHelper.Param("@oper", operId ?? string.Empty));
            foreach (DataRow r in dt.Rows)
            {
                // sub_id is trimmed so it can be passed back as subId to GetModuMenu. Names are
                // kept as stored.
                list.Add(new t_sys_menu_sub { sub_id = r["sub_id"].ToString().Trim(), sub_name = r["sub_name"].ToString() });
            }
            return list;
        }

        /// <summary>
        /// 子模块中操作员有查看权限（grant0）的菜单（tradeType同GetSubMenu，由子模块决定）
        /// </summary>
        public IList<t_sys_menu> GetModuMenu(string operId, string tradeType, string subId)
        {
            var list = new List<t_sys_menu>();
            // Needs an exact sub_id match plus a grant0 = '1' row for this operator. Results are
            // ordered by menu_id.
            DataTable dt = DBHelper.GetData("SELECT m.menu_id, m.menu_name, m.sub_id FROM t_sys_menu m JOIN t_sys_oper_grant g ON g.menu_id = m.menu_id " +
                "WHERE m.sub_id = @sub AND g.oper_id = @oper AND g.grant0 = '1' ORDER BY m.menu_id",
                DBHelper.Param("@sub", subId ?? string.Empty), DBHelper.Param("@oper", operId ?? string.Empty));
            foreach (DataRow r in dt.Rows)
            {
                // menu_id and sub_id are trimmed in the same way as in GetSubMenu.
                list.Add(new t_sys_menu { menu_id = r["menu_id"].ToString().Trim(), menu_name = r["menu_name"].ToString(), sub_id = r["sub_id"].ToString().Trim() });
            }
            return list;
        }
    }
}
