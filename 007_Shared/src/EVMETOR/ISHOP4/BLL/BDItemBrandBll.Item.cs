using System.Data;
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

        /// <summary>
        /// 品牌；grant不是ALL或空时只取其中（逗号分隔）列出的品牌
        /// </summary>
        public DataTable SelectBrand(string grant)
        {
            string g = (grant ?? string.Empty).Trim();
            return DBHelper.GetData("SELECT item_brand, item_brandname FROM t_bd_item_brand"
                + (g == string.Empty || g.ToUpper() == "ALL" ? string.Empty : " WHERE item_brand IN (SELECT col FROM dbo.split(@grant, ','))")
                + " ORDER BY item_brand", DBHelper.Param("@grant", g));
        }

        /// <summary>
        /// 打印设置：品牌的商品
        /// </summary>
        public DataTable GetItemPrintInfoByBrand(string brandNo)
        {
            return DBHelper.GetData(BDItemInfoBll.PrintInfoSql + "WHERE i.item_brand = @brand ORDER BY i.item_no", DBHelper.Param("@brand", brandNo));
        }
    }
}
