/*
 * Gives shared access to system parameters through PubClass, hands out daily sheet numbers from
 * the t_sys_sheet_no counter, reads menu names and menu button rights, and makes sure the
 * service-fee item exists.
 */
using System.Data;
using EVMETOR.ISHOP4.DAL;
using JalviNo.CalteNo.Common;

namespace EVMETOR.ISHOP4.BLL
{
    /// <summary>
    /// 公共业务：系统参数、菜单名称、菜单按钮权限
    /// </summary>
    public static partial class CommonBLL
    {
        /// <summary>
        /// 取系统参数值，不存在时返回默认值
        /// </summary>
        public static string GetSystemValue(string varId, string defaultValue)
        {
            return PubClass.GetSystemValue(varId, defaultValue);
        }

        /// <summary>
        /// 取新单号：单据类型+门店+yyMMdd+4位序号（序号按类型、门店、日期记在t_sys_sheet_no中）
        /// </summary>
        public static string GetSheetNo(string transNo, string branchNo)
        {
            // The counter starts again each day because the day is part of its key.
            string day = System.DateTime.Now.ToString("yyMMdd");
            var ps = new[] { DBHelper.Param("@trans", transNo), DBHelper.Param("@branch", branchNo ?? string.Empty), DBHelper.Param("@day", day) };
            // The counter is increased first. Zero affected rows means there is no counter yet for
            // this type, branch and day, so one is inserted starting at 1.
            if (DBHelper.ExecuteNonQuery("UPDATE t_sys_sheet_no SET max_no = max_no + 1 WHERE trans_no = @trans AND branch_no = @branch AND sheet_day = @day", ps) == 0)
            {
                DBHelper.ExecuteNonQuery("INSERT INTO t_sys_sheet_no (trans_no, branch_no, sheet_day, max_no) VALUES (@trans, @branch, @day, 1)",
                    DBHelper.Param("@trans", transNo), DBHelper.Param("@branch", branchNo ?? string.Empty), DBHelper.Param("@day", day));
            }
            object no = DBHelper.ExecuteScalar("SELECT max_no FROM t_sys_sheet_no WHERE trans_no = @trans AND branch_no = @branch AND sheet_day = @day",
                DBHelper.Param("@trans", transNo), DBHelper.Param("@branch", branchNo ?? string.Empty), DBHelper.Param("@day", day));
            // E.g. transNo "PI", branch "01" and the third request of the day give max_no 3 and
            // "PI01" + yyMMdd + "0003". From 10000 on, the number takes five digits. A null branch
            // adds nothing to the text and is stored as ''.
            return transNo + branchNo + day + System.Convert.ToInt32(no).ToString("0000");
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
            // No row and a NULL name both give an empty string.
            return name == null || name == System.DBNull.Value ? string.Empty : name.ToString();
        }

        /// <summary>
        /// 菜单的按钮权限（t_sys_menu_buttons）：GRANT_ID 权限号，BUTTONS 逗号分隔的按钮ID
        /// </summary>
        public static DataTable GetRightButtons(string menuId)
        {
            // The returned columns are aliased to the upper-case names GRANT_ID and BUTTONS.
            return DBHelper.GetData("SELECT grant_id AS GRANT_ID, buttons AS BUTTONS FROM t_sys_menu_buttons WHERE menu_id = @menu_id",
                DBHelper.Param("@menu_id", menuId));
        }

        /// <summary>
        /// 服务费对应的特殊商品编号（不可删除）
        /// </summary>
        public const string ServiceFeeItemNo = "ESHOPFWF";

        /// <summary>
        /// 启用服务费管理时初始化服务费商品：没有时增加
        /// </summary>
        public static void initServiceFeeItem()
        {
            // NOT EXISTS means only the first call adds anything: the item is added once with only
            // item_no and item_name, and an existing item is left unchanged.
            DBHelper.ExecuteNonQuery("INSERT INTO t_bd_item_info (item_no, item_name) SELECT @item_no, @item_name WHERE NOT EXISTS (SELECT 1 FROM t_bd_item_info WHERE item_no = @item_no)",
                DBHelper.Param("@item_no", ServiceFeeItemNo), DBHelper.Param("@item_name", "服务费"));
        }
    }
}
