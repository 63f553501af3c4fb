using EVMETOR.ISHOP4.DAL;

namespace EVMETOR.ISHOP4.BLL
{
    public partial class BDItemBrandBll
    {
        /// <summary>
        /// 品牌编码是否存在
        /// </summary>
        public bool Exists(string brandNo)
        {
            return DBHelper.GetData("SELECT item_brand FROM t_bd_item_brand WHERE item_brand = @item_brand", DBHelper.Param("@item_brand", brandNo)).Rows.Count > 0;
        }
    }
}
