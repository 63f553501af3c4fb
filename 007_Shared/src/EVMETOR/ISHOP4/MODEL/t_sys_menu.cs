/*
 * Three plain models for the menu tree: a menu points to a sub-module through sub_id, a sub-module
 * carries a name, and Navigation ties a menu and a trade type to HTML content.
 */
namespace EVMETOR.ISHOP4.MODEL
{
    /// <summary>
    /// 菜单（所属子模块sub_id）
    /// </summary>
    public class t_sys_menu
    {
        public string menu_id { get; set; }
        public string menu_name { get; set; }
        public string sub_id { get; set; }
    }

    /// <summary>
    /// 菜单的子模块（编号以模块号开头）
    /// </summary>
    public class t_sys_menu_sub
    {
        public string sub_id { get; set; }
        public string sub_name { get; set; }
    }

    /// <summary>
    /// 业务导航：某菜单的导航内容（HTML）
    /// </summary>
    public class Navigation
    {
        public string MenuId { get; set; }
        public string TradeType { get; set; }
        /// <summary>
        /// Content holds the HTML as a plain string; nothing here escapes or checks it.
        /// </summary>
        public string Content { get; set; }
    }
}
