/*
 * Looks up a brand's name by its exact code and trims the padding from the stored value.
 */
using EVMETOR.ISHOP4.DAL;

namespace EVMETOR.ISHOP4.BLL
{
    public partial class BDItemBrandBll
    {
        /// <summary>品牌名称，品牌不存在时为空串</summary>
        public string getBrandName(string brandNo)
        {
            // Convert.ToString turns a missing row or a NULL name into an empty string, so Trim
            // never receives null.
            return System.Convert.ToString(DBHelper.ExecuteScalar("SELECT item_brandname FROM t_bd_item_brand WHERE item_brand = @brand", DBHelper.Param("@brand", brandNo))).Trim();
        }
    }
}
