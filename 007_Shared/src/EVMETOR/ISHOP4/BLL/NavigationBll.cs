/*
 * Reads business navigation HTML from an XML file and checks which report menus exist in
 * t_sys_menu.
 */
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using EVMETOR.ISHOP4.DAL;
using EVMETOR.ISHOP4.MODEL;

namespace EVMETOR.ISHOP4.BLL
{
    /// <summary>
    /// 业务导航：站点Xml/navigation.xml中每个navigation元素（属性menuId、tradeType，内容为导航HTML）
    /// </summary>
    public partial class NavigationBll
    {
        /// <summary>
        /// 菜单的业务导航：menuId相同、tradeType为空或相同的第一个；文件或导航不存在时为null
        /// </summary>
        public Navigation GetNavigation(string menuId, string path, string tradeType)
        {
            if (!File.Exists(path))
            {
                return null;
            }
            // A missing tradeType attribute and a null tradeType argument both count as empty, and
            // elements with an empty tradeType also match. Document order decides, so with
            // tradeType A an earlier element with no tradeType wins over a later one with A.
            XElement nav = XDocument.Load(path).Root.Elements("navigation")
                .FirstOrDefault(e => (string)e.Attribute("menuId") == menuId && new[] { string.Empty, tradeType ?? string.Empty }.Contains((string)e.Attribute("tradeType") ?? string.Empty));
            return nav == null ? null : new Navigation { MenuId = menuId, TradeType = (string)nav.Attribute("tradeType") ?? string.Empty, Content = nav.Value };
        }

        /// <summary>
        /// 列表（如 'C301','C302'）中已有的报表菜单（menu_id）
        /// </summary>
        public DataTable GetRptCode(string menuIdList)
        {
            var ps = new List<System.Data.SqlClient.SqlParameter>();
            foreach (string id in (menuIdList ?? string.Empty).Split(','))
            {
                // Each item gets its own parameter with spaces and quotes stripped: 'C301','C302'
                // becomes @m0 = C301 and @m1 = C302. An empty list gives one empty parameter.
                ps.Add(DBHelper.Param("@m" + ps.Count, id.Trim().Trim('\'')));
            }
            return DBHelper.GetData("SELECT menu_id FROM t_sys_menu WHERE menu_id IN (" + string.Join(", ", ps.Select(p => p.ParameterName)) + ")", ps.ToArray());
        }
    }
}
