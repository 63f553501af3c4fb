/*
 * Manages item brands in t_bd_item_brand, arranged as a tree by brand_parent. Reads share
 * BrandColumns. SelectBrand can limit results to a comma-separated grant list, and SelectBrandList
 * then keeps one parent's children in memory. The paged search matches brand codes that begin with
 * a parent code. Insert and Update go through ModelSql. Delete removes one row without the checks
 * that ExistsBrand and IsHaveSubBrand offer.
 */
using System.Data;
using EVMETOR.ISHOP4.DAL;
using EVMETOR.ISHOP4.MODEL;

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
            // A null or blank grant, or "ALL" in any case, returns every brand. Any other value is
            // split on commas by dbo.split.
            string g = (grant ?? string.Empty).Trim();
            return DBHelper.GetData("SELECT " + BrandColumns + " FROM t_bd_item_brand"
                + (g == string.Empty || g.ToUpper() == "ALL" ? string.Empty : " WHERE item_brand IN (SELECT col FROM dbo.split(@grant, ','))")
                + " ORDER BY item_brand", DBHelper.Param("@grant", g));
        }

        /// <summary>
        /// 打印设置：品牌的商品
        /// </summary>
        public DataTable GetItemPrintInfoByBrand(string brandNo)
        {
            // PrintInfoSql is joined without an added space, so it has to end with whitespace
            // before WHERE.
            return DBHelper.GetData(BDItemInfoBll.PrintInfoSql + "WHERE i.item_brand = @brand ORDER BY i.item_no", DBHelper.Param("@brand", brandNo));
        }

        /// <summary>
        /// 操作员有数据权限的品牌（t_sys_oper_data_grant，data_type 1）
        /// </summary>
        public DataTable SelectBrandByOperDataGrant(string operId)
        {
            // Only grant rows with data_type '1' and data_grant '1' count.
            return DBHelper.GetData("SELECT b.item_brand, b.item_brandname, b.brand_parent, b.comp_rate, b.licence_type FROM t_bd_item_brand b JOIN t_sys_oper_data_grant g ON g.data_no = b.item_brand"
                + " AND g.data_type = '1' AND g.data_grant = '1' WHERE g.oper_id = @oper_id ORDER BY b.item_brand", DBHelper.Param("@oper_id", operId));
        }

        /// <summary>
        /// 上级品牌parentNo的下级品牌（parentNo为空时一级品牌）；grant见SelectBrand
        /// </summary>
        public DataTable SelectBrandList(string grant, string parentNo)
        {
            DataTable result = SelectBrand(grant);
            // Single quotes in parentNo are doubled so they stay inside the filter literal. A NULL
            // parent reads as '', so an empty parentNo keeps the top-level brands. Select returns
            // an array, so removing rows while looping over it is allowed.
            foreach (DataRow dr in result.Select("ISNULL(brand_parent, '') <> '" + (parentNo ?? string.Empty).Trim().Replace("'", "''") + "'"))
            {
                result.Rows.Remove(dr);
            }
            return result;
        }

        /// <summary>
        /// This column list is shared by every brand read in this class.
        /// </summary>
        private const string BrandColumns = "item_brand, item_brandname, brand_parent, comp_rate, licence_type";

        /// <summary>
        /// 上级品牌的下级品牌
        /// </summary>
        public DataTable SelectByParentNo(string parentNo)
        {
            // ISNULL lets an empty parentNo find top-level brands stored as NULL or ''.
            return DBHelper.GetData("SELECT " + BrandColumns + " FROM t_bd_item_brand WHERE ISNULL(brand_parent, '') = @parent ORDER BY item_brand", DBHelper.Param("@parent", parentNo ?? string.Empty));
        }

        /// <summary>
        /// 编码或名称含关键字的品牌（打印、导出）
        /// </summary>
        public DataTable SelectBrand1(string key)
        {
            // This uses an empty parent, so @node is '%' and the search covers all brands.
            // GeAllData is set and the table is taken from ResultDt.
            return SelectBrand(key, new PagingBase { GeAllData = true }, string.Empty).ResultDt;
        }

        /// <summary>
        /// 品牌parentNo及其下级中编码或名称含关键字的品牌，分页
        /// </summary>
        public PagingBase SelectBrand(string key, PagingBase pageModel, string parentNo)
        {
            // @node is parentNo plus '%', so "01" matches "01" itself and "0101". An empty key
            // becomes '%%', which matches any brand.
            return PagingQuery.Fill(pageModel, BrandColumns, "FROM t_bd_item_brand WHERE item_brand LIKE @node AND (item_brand LIKE @key OR item_brandname LIKE @key)",
                "item_brand", new[] { "item_brand", "item_brandname", "brand_parent", "comp_rate" },
                DBHelper.Param("@node", (parentNo ?? string.Empty) + "%"), DBHelper.Param("@key", "%" + (key ?? string.Empty) + "%"));
        }

        /// <summary>
        /// 一个品牌的全部资料
        /// </summary>
        public DataTable SelectMoreBrand(string brandNo)
        {
            return DBHelper.GetData("SELECT " + BrandColumns + " FROM t_bd_item_brand WHERE item_brand = @item_brand", DBHelper.Param("@item_brand", brandNo));
        }

        /// <summary>
        /// 另一品牌是否已用此名称
        /// </summary>
        public bool ExistsBrandName(string name, string brandNo)
        {
            // A null brandNo becomes '', so every brand with this name counts unless its code is
            // ''.
            return DBHelper.GetData("SELECT item_brand FROM t_bd_item_brand WHERE item_brandname = @name AND item_brand <> @item_brand",
                DBHelper.Param("@name", name), DBHelper.Param("@item_brand", brandNo ?? string.Empty)).Rows.Count > 0;
        }

        /// <summary>
        /// 品牌是否被商品使用
        /// </summary>
        public bool ExistsBrand(string brandNo)
        {
            // Any item row with this brand makes the result true.
            return DBHelper.GetData("SELECT item_no FROM t_bd_item_info WHERE item_brand = @item_brand", DBHelper.Param("@item_brand", brandNo)).Rows.Count > 0;
        }

        /// <summary>
        /// 品牌是否有下级品牌
        /// </summary>
        public bool IsHaveSubBrand(string brandNo)
        {
            // Counts only direct children, through SelectByParentNo.
            return SelectByParentNo(brandNo).Rows.Count > 0;
        }

        public int Insert(t_bd_item_brand model)
        {
            // The row is built by ModelSql from the model and the table name.
            return ModelSql.Insert("t_bd_item_brand", model);
        }

        public int Update(t_bd_item_brand model)
        {
            // The update is keyed on item_brand.
            return ModelSql.Update("t_bd_item_brand", model, "item_brand");
        }

        public int Delete(string brandNo)
        {
            // Does not call ExistsBrand or IsHaveSubBrand first.
            return DBHelper.ExecuteNonQuery("DELETE FROM t_bd_item_brand WHERE item_brand = @item_brand", DBHelper.Param("@item_brand", brandNo));
        }
    }
}
