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

        /// <summary>
        /// 操作员有数据权限的品牌（t_sys_oper_data_grant，data_type 1）
        /// </summary>
        public DataTable SelectBrandByOperDataGrant(string operId)
        {
            return DBHelper.GetData("SELECT b.item_brand, b.item_brandname FROM t_bd_item_brand b JOIN t_sys_oper_data_grant g ON g.data_no = b.item_brand"
                + " AND g.data_type = '1' AND g.data_grant = '1' WHERE g.oper_id = @oper_id ORDER BY b.item_brand", DBHelper.Param("@oper_id", operId));
        }

        /// <summary>
        /// 上级品牌parentNo的下级品牌（parentNo为空时一级品牌：编码不以其它品牌编码开头）；grant见SelectBrand
        /// </summary>
        public DataTable SelectBrandList(string grant, string parentNo)
        {
            DataTable all = SelectBrand(grant);
            DataTable result = all.Clone();
            foreach (DataRow dr in all.Rows)
            {
                string no = dr["item_brand"].ToString().Trim();
                string parent = string.Empty;
                foreach (DataRow other in all.Rows)
                {
                    string o = other["item_brand"].ToString().Trim();
                    if (o != no && no.StartsWith(o) && o.Length > parent.Length)
                    {
                        parent = o;
                    }
                }
                if (parent == (parentNo ?? string.Empty).Trim())
                {
                    result.ImportRow(dr);
                }
            }
            return result;
        }
    }
}
