/*
 * Reads one item's sale and bundle status flags by item number; a null number is sent as an empty
 * string.
 */
using System.Data;
using EVMETOR.ISHOP4.DAL;

namespace EVMETOR.ISHOP4.BLL
{
    public partial class BDItemInfoBll
    {
        /// <summary>
        /// 商品状态：sale_flag（0正常，1暂停，2淘汰）与combine_sta（1捆绑，0非捆绑，A混售）
        /// </summary>
        public DataTable GetItemStatus(string itemNo)
        {
            return DBHelper.GetData("SELECT item_no, sale_flag, combine_sta FROM t_bd_item_info WHERE item_no = @item_no", DBHelper.Param("@item_no", itemNo ?? string.Empty));
        }
    }
}
