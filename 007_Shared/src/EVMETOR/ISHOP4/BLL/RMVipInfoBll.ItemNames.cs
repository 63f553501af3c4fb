/*
 * Resolves POS item lines to category, brand or item names by running one lookup query per item
 * through SumByName. The three public methods differ only in the SQL that maps an item number to a
 * name. Each returns the summed quantity as text and the distinct names through an out parameter.
 */
using System.Collections.Generic;
using EVMETOR.ISHOP4.DAL;

namespace EVMETOR.ISHOP4.BLL
{
    /// <summary>
    /// 会员服务：按商品找类别、品牌与商品名称（POS判断赠送、兑换条件用）
    /// </summary>
    public partial class RMVipInfoBll
    {
        /// <summary>
        /// items为分号分隔的“商品编码,数量”：返回能找到名称的商品数量之和，range为找到的名称（去重，逗号分隔）
        /// </summary>
        private static string SumByName(string items, string nameSql, out string range)
        {
            decimal qty = 0m;
            var names = new List<string>();
            // Null items is treated as an empty string, and entries with a blank code are skipped.
            foreach (string entry in (items ?? string.Empty).Split(';'))
            {
                string[] parts = entry.Split(',');
                if (parts[0].Trim().Length == 0) continue;
                object name = DBHelper.ExecuteScalar(nameSql, DBHelper.Param("@item", parts[0].Trim()));
                // An item with no name row is left out of both the quantity and the names.
                if (name == null || name == System.DBNull.Value) continue;
                decimal n;
                // A missing or unparsable quantity counts as 1. For example, "A,2;B;C,x" with all
                // three found gives 2 + 1 + 1 = 4.
                qty += parts.Length > 1 && decimal.TryParse(parts[1].Trim(), out n) ? n : 1m;
                // Names keep their first-seen order. A repeated name is listed once, but its
                // quantity still counts.
                if (!names.Contains(name.ToString().Trim())) names.Add(name.ToString().Trim());
            }
            range = string.Join(",", names);
            // The result has at most two decimals and no trailing zeros, so 4.50 gives "4.5" and 3
            // gives "3".
            return qty.ToString("0.##");
        }

        /// <summary>商品的类别</summary>
        public string GetItemClassNames(string items, out string itemClassRange)
        {
            return SumByName(items, "SELECT c.item_clsname FROM t_bd_item_info i JOIN t_bd_item_cls c ON c.item_clsno = i.item_clsno WHERE i.item_no = @item", out itemClassRange);
        }

        /// <summary>商品的品牌</summary>
        public string GetItemBrandNames(string items, out string itemBrandRange)
        {
            return SumByName(items, "SELECT b.item_brandname FROM t_bd_item_info i JOIN t_bd_item_brand b ON b.item_brand = i.item_brand WHERE i.item_no = @item", out itemBrandRange);
        }

        /// <summary>商品名称</summary>
        public string GetItemNames(string items, out string itemRange)
        {
            return SumByName(items, "SELECT item_name FROM t_bd_item_info WHERE item_no = @item", out itemRange);
        }
    }
}
