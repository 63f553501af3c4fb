/*
 * Looks up mixed-sale ingredient relations in the head-office table only, in both directions:
 * which item uses a given item as an ingredient, and whether an item has any ingredients.
 */
using System.Data;
using EVMETOR.ISHOP4.DAL;

namespace EVMETOR.ISHOP4.BLL
{
    /// <summary>
    /// 混售商品的成分（t_bd_item_element：comb_item_no为混售商品，item_no为成分商品，item_qty数量）
    /// </summary>
    public partial class BDItemElementBll
    {
        /// <summary>
        /// 以该商品为成分的混售商品货号（不是成分时为空串）
        /// </summary>
        public string itemCombExists(string itemNo)
        {
            DataTable dt = DBHelper.GetData("SELECT comb_item_no FROM t_bd_item_element WHERE item_no = @item_no", DBHelper.Param("@item_no", itemNo));
            // Only the first matching parent is returned, trimmed; no match gives an empty string.
            return dt.Rows.Count > 0 ? dt.Rows[0][0].ToString().Trim() : string.Empty;
        }

        /// <summary>
        /// 商品有无成分商品
        /// </summary>
        public bool itemNumExists(string itemNo)
        {
            // Here itemNo is the parent; branch-specific lists are not consulted.
            return DBHelper.GetData("SELECT item_no FROM t_bd_item_element WHERE comb_item_no = @item_no", DBHelper.Param("@item_no", itemNo)).Rows.Count > 0;
        }
    }
}
