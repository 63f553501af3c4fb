/*
 * Checks whether an item falls within an operator's data permissions by item class and brand. The
 * reason for a failed check is left in AlterMessage.
 */
using System;
using System.Data;
using System.Linq;
using EVMETOR.ISHOP4.DAL;

namespace EVMETOR.ISHOP4.BLL
{
    /// <summary>
    /// 单据公共检查
    /// </summary>
    public class SheetManageBLL
    {
        /// <summary>
        /// 最近一次检查不通过的提示
        /// </summary>
        public string AlterMessage { get; set; }

        /// <summary>
        /// 商品是否在操作员的数据权限内：数据权限类型非空且非"0"时，类别须以类别权限（逗号分隔）之一开头、
        /// 品牌须在品牌权限中（权限为空时不限）
        /// </summary>
        public bool GetItemDataGrantBranch(string itemNo, string clsGrant, string brandGrant, string grantType, string branchNo, string transNo)
        {
            // Cleared first, so a passing check never carries an earlier failure's message.
            AlterMessage = string.Empty;
            // A null, empty or "0" grant type means no data restriction, so the item is not even
            // looked up.
            if (string.IsNullOrEmpty(grantType) || grantType == "0")
            {
                return true;
            }
            DataTable dt = DBHelper.GetData("SELECT item_clsno, item_brand FROM t_bd_item_info WHERE item_no = @item_no", DBHelper.Param("@item_no", itemNo));
            if (dt.Rows.Count == 0)
            {
                AlterMessage = "商品[" + itemNo + "]不存在！";
                return false;
            }
            string cls = Convert.ToString(dt.Rows[0]["item_clsno"]).Trim();
            string brand = Convert.ToString(dt.Rows[0]["item_brand"]).Trim();
            // Empty entries are dropped. An empty or null grant string gives an empty list, which
            // leaves that dimension unrestricted.
            string[] clsList = (clsGrant ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            string[] brandList = (brandGrant ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            // Class grants are prefixes, so grant 01 admits class 0102, while brand grants must
            // equal the brand exactly. When both lists are non-empty, both class and brand must
            // pass.
            if ((clsList.Length > 0 && !clsList.Any(c => cls.StartsWith(c.Trim()))) || (brandList.Length > 0 && !brandList.Any(b => b.Trim() == brand)))
            {
                AlterMessage = "商品[" + itemNo + "]不在您的数据权限内！";
                return false;
            }
            return true;
        }
    }
}
