/*
 * Builds the new-item application list from t_bd_appitem_info, joining in the class, brand,
 * supplier and applying-branch names. Both public methods fill a fresh parameter list through
 * AppListFromWhere and run the returned FROM/WHERE text with those same parameters. One returns a
 * page through PagingQuery.Fill and the other returns a full table for export, so both show the
 * same rows. The clause gains a condition, and the list a parameter, only for each filter that has
 * a value.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using EVMETOR.ISHOP4.DAL;
using EVMETOR.ISHOP4.MODEL;

namespace EVMETOR.ISHOP4.BLL
{
    /// <summary>
    /// 新品申请列表（t_bd_appitem_info）：按关键字、供应商、类别、品牌、年份、季节查询，总部看全部分店的申请，分店只看本店的
    /// </summary>
    public partial class BDItemInfoBll
    {
        /// <summary>
        /// Select list shared by the paged and export queries; the aliases a, b, c, sp and br must
        /// match the joins built in AppListFromWhere.
        /// </summary>
        private const string AppListColumns = "a.*, c.item_clsname, b.item_brandname AS brand_name, sp.sup_name AS supcust_name, br.branch_name AS app_branch_name";

        /// <summary>
        /// 新品申请列表，分页
        /// </summary>
        public PagingBase GetItmeInfoAppList(string itemNo, string mainSupcust, string itemClsno, string itemBrand, string year, string season,
            string dataGrantType, string clsGrant, string brandGrant, string loginBranchNo, PagingBase pageModel)
        {
            var ps = new List<SqlParameter>();
            string fromWhere = AppListFromWhere(ps, itemNo, mainSupcust, itemClsno, itemBrand, year, season, clsGrant, brandGrant, loginBranchNo);
            return PagingQuery.Fill(pageModel, AppListColumns, fromWhere, "a.item_no",
                new[] { "item_no", "item_subno", "item_name", "item_clsno", "item_brand", "main_supcust", "price", "sale_price", "build_date", "app_branch_no" }, ps.ToArray());
        }

        /// <summary>
        /// 新品申请列表的全部行（导出）
        /// </summary>
        public DataTable ImportItmeInfoAppList(string itemNo, string mainSupcust, string itemClsno, string itemBrand, string year, string season,
            string dataGrantType, string clsGrant, string brandGrant, string loginBranchNo)
        {
            var ps = new List<SqlParameter>();
            string fromWhere = AppListFromWhere(ps, itemNo, mainSupcust, itemClsno, itemBrand, year, season, clsGrant, brandGrant, loginBranchNo);
            return DBHelper.GetData("SELECT " + AppListColumns + " " + fromWhere + " ORDER BY a.item_no", ps.ToArray());
        }

        private static string AppListFromWhere(List<SqlParameter> ps, string itemNo, string mainSupcust, string itemClsno, string itemBrand, string year, string season,
            string clsGrant, string brandGrant, string loginBranchNo)
        {
            string where = " WHERE 1 = 1";
            // Each row holds a parameter name, the raw value and the condition appended when the
            // trimmed value is not empty. Row 0 is the keyword and the only one wrapped in %
            // signs, so " 12 " becomes %12% and is matched against number, name, sub-number and
            // mnemonic. The class filter is a prefix match, so 01 also takes 0101.
            string[,] filters = { { "@q", itemNo, " AND (a.item_no LIKE @q OR a.item_name LIKE @q OR a.item_subno LIKE @q OR a.item_rem LIKE @q)" },
                { "@sup", mainSupcust, " AND a.main_supcust = @sup" }, { "@cls", itemClsno, " AND a.item_clsno LIKE @cls + '%'" },
                { "@brand", itemBrand, " AND a.item_brand = @brand" }, { "@year", year, " AND a.pro_code8 = @year" }, { "@season", season, " AND a.pro_code9 = @season" } };
            for (int i = 0; i < filters.GetLength(0); i++)
            {
                string v = (filters[i, 1] ?? string.Empty).Trim();
                if (v.Length > 0)
                {
                    ps.Add(DBHelper.Param(filters[i, 0], i == 0 ? "%" + v + "%" : v));
                    where += filters[i, 2];
                }
            }
            // An empty branch number or 0000 adds no branch condition, so applications from every
            // branch are listed; any other value limits the rows to that branch.
            if (!string.IsNullOrEmpty(loginBranchNo) && loginBranchNo != "0000")
            {
                ps.Add(DBHelper.Param("@app_branch", loginBranchNo));
                where += " AND a.app_branch_no = @app_branch";
            }
            where += Granted(ps, "@cls_grant", clsGrant, "a.item_clsno LIKE s.col + '%'") + Granted(ps, "@brand_grant", brandGrant, "a.item_brand = s.col");
            return "FROM t_bd_appitem_info a LEFT JOIN t_bd_item_cls c ON c.item_clsno = a.item_clsno LEFT JOIN t_bd_item_brand b ON b.item_brand = a.item_brand"
                + " LEFT JOIN t_bd_supcust_info sp ON sp.supcust_no = a.main_supcust LEFT JOIN t_bd_branch_info br ON br.branch_no = a.app_branch_no" + where;
        }
    }
}
