using EVMETOR.ISHOP4.DAL;

namespace EVMETOR.ISHOP4.BLL
{
    /// <summary>
    /// 商品类别（t_bd_item_cls，下级类别编码以上级编码开头）
    /// </summary>
    public partial class BDItemClsBll
    {
        /// <summary>
        /// 类别编码是否存在；flag为"1"时只认末级类别（没有下级的）
        /// </summary>
        public bool Exists(string clsNo, string flag)
        {
            return DBHelper.GetData("SELECT item_clsno FROM t_bd_item_cls a WHERE item_clsno = @item_clsno"
                + (flag == "1" ? " AND NOT EXISTS (SELECT 1 FROM t_bd_item_cls b WHERE b.item_clsno <> a.item_clsno AND b.item_clsno LIKE a.item_clsno + '%')" : string.Empty),
                DBHelper.Param("@item_clsno", clsNo)).Rows.Count > 0;
        }
    }
}
