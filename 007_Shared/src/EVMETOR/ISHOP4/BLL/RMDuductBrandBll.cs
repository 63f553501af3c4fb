/*
 * Lists and deletes per-branch brand commission rates in t_bd_deduct_brand_set. The listing reuses
 * RMDuductClsBll.BranchWhere for its branch limits and passes a keyword filter to
 * PagingQuery.Fill.
 */
using System.Data.SqlClient;
using EVMETOR.ISHOP4.DAL;
using EVMETOR.ISHOP4.MODEL;

namespace EVMETOR.ISHOP4.BLL
{
    /// <summary>
    /// 门店按品牌的提成设置（t_bd_deduct_brand_set）
    /// </summary>
    public class RMDuductBrandBll
    {
        /// <summary>
        /// 品牌提成列表：key匹配品牌编码或名称，分页
        /// </summary>
        public PagingBase SelectAll(PagingBase pageModel, string key, string branchNo, string tradeType, string loginBranchNo)
        {
            SqlParameter[] ps;
            // ps[0] is @branch_no and ps[1] is @login_branch; both must be passed to Fill because
            // the where text uses them.
            string where = RMDuductClsBll.BranchWhere(branchNo, loginBranchNo, out ps);
            // LEFT JOINs keep rates whose branch or brand has no master row; their names come back
            // NULL. An empty key matches every row, otherwise it matches part of the brand code or
            // brand name.
            return PagingQuery.Fill(pageModel, "s.branch_no, b.branch_name, s.item_brand, d.item_brandname, s.brand_rate, s.memo",
                "FROM t_bd_deduct_brand_set s LEFT JOIN t_bd_branch_info b ON b.branch_no = s.branch_no LEFT JOIN t_bd_item_brand d ON d.item_brand = s.item_brand WHERE "
                + where + " AND (@kw = '' OR s.item_brand LIKE '%' + @kw + '%' OR d.item_brandname LIKE '%' + @kw + '%')",
                "s.branch_no, s.item_brand", new[] { "branch_no", "item_brand", "brand_rate" }, ps[0], ps[1], DBHelper.Param("@kw", key ?? string.Empty));
        }

        /// <summary>
        /// Removes one branch-and-brand rate. Returns 0 when no such rate exists.
        /// </summary>
        public int DelSet(string branchNo, string itemBrand)
        {
            return DBHelper.ExecuteNonQuery("DELETE FROM t_bd_deduct_brand_set WHERE branch_no = @branch_no AND item_brand = @item_brand",
                DBHelper.Param("@branch_no", branchNo), DBHelper.Param("@item_brand", itemBrand));
        }
    }
}
