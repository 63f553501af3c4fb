using System.Data;
using EVMETOR.ISHOP4.DAL;

namespace EVMETOR.ISHOP4.BLL
{
    /// <summary>
    /// 商品资料：商品档案页的查询、检查与保存
    /// </summary>
    public partial class BDItemInfoBll
    {
        /// <summary>
        /// 商品资料（带类别、品牌、主供应商名称）
        /// </summary>
        public DataTable GetItemInfoByItem(string itemNo)
        {
            return DBHelper.GetData("SELECT a.*, c.item_clsname, b.item_brandname AS brand_name, s.sup_name FROM t_bd_item_info a"
                + " LEFT JOIN t_bd_item_cls c ON c.item_clsno = a.item_clsno LEFT JOIN t_bd_item_brand b ON b.item_brand = a.item_brand"
                + " LEFT JOIN t_bd_supcust_info s ON s.supcust_no = a.main_supcust WHERE a.item_no = @item_no", DBHelper.Param("@item_no", itemNo));
        }
    }
}
