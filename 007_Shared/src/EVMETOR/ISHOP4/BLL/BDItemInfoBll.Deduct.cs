using System.Data;
using EVMETOR.ISHOP4.DAL;

namespace EVMETOR.ISHOP4.BLL
{
    public partial class BDItemInfoBll
    {
        /// <summary>
        /// 商品资料（带类别名称）
        /// </summary>
        public DataTable GetItemInfoByItem(string itemNo)
        {
            return DBHelper.GetData("SELECT a.*, c.item_clsname FROM t_bd_item_info a LEFT JOIN t_bd_item_cls c ON c.item_clsno = a.item_clsno WHERE a.item_no = @item_no",
                DBHelper.Param("@item_no", itemNo));
        }

        /// <summary>
        /// 商品是否存在
        /// </summary>
        public bool Exists(string itemNo)
        {
            return DBHelper.GetData("SELECT item_no FROM t_bd_item_info WHERE item_no = @item_no", DBHelper.Param("@item_no", itemNo)).Rows.Count > 0;
        }
    }
}
