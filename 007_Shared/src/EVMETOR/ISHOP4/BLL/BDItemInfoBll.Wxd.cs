/*
 * Reads one item with its class name, picture and online-shop status for listing or delisting it
 * on the web shop.
 */
using System.Data;
using EVMETOR.ISHOP4.DAL;

namespace EVMETOR.ISHOP4.BLL
{
    public partial class BDItemInfoBll
    {
        /// <summary>
        /// 上架、下架网店的商品资料（含类别名称、图片、网店状态net_flag：1已上架）
        /// </summary>
        public DataTable GetItemInfoForUpDownWxd(string itemNo)
        {
            // The LEFT JOIN keeps an item whose class is missing, with a null class name.
            return DBHelper.GetData("SELECT a.item_no, a.item_name, a.item_subno, a.item_clsno, c.item_clsname, a.unit_no, a.item_size, a.sale_price, a.vip_price,"
                + " a.item_rem, a.item_brand, a.item_picture, a.net_flag FROM t_bd_item_info a LEFT JOIN t_bd_item_cls c ON c.item_clsno = a.item_clsno WHERE a.item_no = @item_no",
                DBHelper.Param("@item_no", itemNo));
        }
    }
}
