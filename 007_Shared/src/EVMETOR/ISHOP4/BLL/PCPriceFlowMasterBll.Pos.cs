/*
 * Looks up the bundle items that each listed single item belongs to in t_bd_item_combsplit,
 * together with the bundle's name.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using EVMETOR.ISHOP4.DAL;

namespace EVMETOR.ISHOP4.BLL
{
    /// <summary>
    /// 价格与商品组合
    /// </summary>
    public partial class PCPriceFlowMasterBll
    {
        /// <summary>
        /// 自动替换单品行：所列单品各自所属的捆绑商品（item_no、comb_item_no、item_qty每份捆绑中单品的数量）
        /// </summary>
        public DataTable GetAutoConvertMainItemsDT(string[] itemNos)
        {
            var ps = new List<SqlParameter>();
            var names = new List<string>();
            foreach (string itemNo in itemNos ?? new string[0])
            {
                // Blank entries are skipped, and each other number gets its own parameter: @i0,
                // @i1 and so on.
                if (string.IsNullOrWhiteSpace(itemNo)) continue;
                names.Add("@i" + names.Count);
                ps.Add(DBHelper.Param(names[names.Count - 1], itemNo.Trim()));
            }
            // IN ('') keeps the SQL valid when no numbers remain. The LEFT JOIN keeps split rows
            // whose bundle is missing from t_bd_item_info, with comb_item_name NULL.
            return DBHelper.GetData("SELECT c.item_no, c.comb_item_no, c.item_qty, i.item_name AS comb_item_name FROM t_bd_item_combsplit c " +
                "LEFT JOIN t_bd_item_info i ON i.item_no = c.comb_item_no WHERE c.item_no IN (" + (names.Count == 0 ? "''" : string.Join(",", names)) + ") ORDER BY c.item_no",
                ps.ToArray());
        }
    }
}
