/*
 * Builds the filtered, paged item list and deletes items. GetItmeInfoList grows one WHERE string
 * and one parameter list together. It adds clauses for the keyword or imported list, each filled
 * filter, the category and brand grants from Granted, and sale status, then passes both to
 * PagingQuery.Fill. Del refuses items that CheckBusiness reports as used; otherwise it removes the
 * item and its dependent rows in one batch and reports through AlterMessage.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using EVMETOR.ISHOP4.DAL;
using EVMETOR.ISHOP4.MODEL;

namespace EVMETOR.ISHOP4.BLL
{
    /// <summary>
    /// 商品资料列表：查询（类别、品牌、供应商、年份、季节、关键字或导入的货号）与删除
    /// </summary>
    public partial class BDItemInfoBll
    {
        /// <summary>
        /// 删除的结果提示
        /// </summary>
        public string AlterMessage { get; private set; }

        /// <summary>
        /// These are the columns for every page; net_flag is turned into an on-shelf or off-shelf
        /// label in the query, and rownum numbers the rows by item number.
        /// </summary>
        private const string ListColumns = "a.item_no, a.item_subno, a.item_name, a.unit_no, a.item_size, a.item_clsno, c.item_clsname, a.item_brand, a.main_supcust,"
            + " a.price, a.sale_price, a.vip_price, a.sale_flag, a.build_date, a.pro_code1, a.pro_code2, a.pro_code3, a.pro_code4, a.pro_code5, a.pro_code6, a.pro_code8, a.pro_code9,"
            + " CASE WHEN a.net_flag = '1' THEN '已上架' ELSE '未上架' END AS net_flag, ROW_NUMBER() OVER (ORDER BY a.item_no) AS rownum";

        /// <summary>
        /// 商品列表，分页。conditions：QureyStr（关键字；以单引号开头时是导入的“'货号','货号'”列表）、ClsNo、Brand、SupNo、YearNo、SeasonNo；
        /// 类别、品牌权限（逗号分隔，ALL或空为不限）；isOut为false时不列停售、淘汰、停购的商品；isPreciseMatch时关键字按货号、自编码、条码精确匹配
        /// </summary>
        public PagingBase GetItmeInfoList(Dictionary<string, string> conditions, string dataGrantType, string clsGrant, string brandGrant, PagingBase page,
            bool isOut, bool isPreciseMatch, bool selectAll)
        {
            string v;
            var ps = new List<SqlParameter>();
            string where = " WHERE 1 = 1";
            // A missing or null keyword becomes empty and adds no clause.
            string query = conditions.TryGetValue("QureyStr", out v) ? (v ?? string.Empty).Trim() : string.Empty;
            // A leading single quote marks an imported list already written as quoted item
            // numbers, and it is placed into the IN clause as given.
            if (query.StartsWith("'"))
            {
                where += " AND a.item_no IN (" + query + ")";
            }
            else if (query.Length > 0)
            {
                // Precise mode compares the item number, sub-number and barcode exactly; otherwise
                // the keyword is wrapped in % and is also searched in the name, the remark and the
                // barcodes.
                ps.Add(DBHelper.Param("@q", isPreciseMatch ? query : "%" + query + "%"));
                where += isPreciseMatch
                    ? " AND (a.item_no = @q OR a.item_subno = @q OR EXISTS (SELECT 1 FROM t_bd_item_barcode b WHERE b.item_no = a.item_no AND b.item_barcode = @q))"
                    : " AND (a.item_no LIKE @q OR a.item_name LIKE @q OR a.item_subno LIKE @q OR a.item_rem LIKE @q"
                      + " OR EXISTS (SELECT 1 FROM t_bd_item_barcode b WHERE b.item_no = a.item_no AND b.item_barcode LIKE @q))";
            }
            // Each pair holds a condition key and its clause, and the parameter name is @ plus the
            // key, so ClsNo binds @ClsNo. Category is a prefix match that includes sub-categories;
            // the others are exact.
            string[,] filters = { { "ClsNo", " AND a.item_clsno LIKE @ClsNo + '%'" }, { "Brand", " AND a.item_brand = @Brand" }, { "SupNo", " AND a.main_supcust = @SupNo" },
                { "YearNo", " AND a.pro_code8 = @YearNo" }, { "SeasonNo", " AND a.pro_code9 = @SeasonNo" } };
            for (int i = 0; i < filters.GetLength(0); i++)
            {
                // A missing, null or blank value skips its filter.
                if (conditions.TryGetValue(filters[i, 0], out v) && !string.IsNullOrWhiteSpace(v))
                {
                    ps.Add(DBHelper.Param("@" + filters[i, 0], v.Trim()));
                    where += filters[i, 1];
                }
            }
            where += Granted(ps, "@cls_grant", clsGrant, "a.item_clsno LIKE s.col + '%'") + Granted(ps, "@brand_grant", brandGrant, "a.item_brand = s.col");
            // Unless isOut is set, items whose sale_flag is 1, 2 or 3 are hidden; a NULL flag
            // counts as '0' and stays.
            if (!isOut)
            {
                where += " AND ISNULL(a.sale_flag, '0') NOT IN ('1', '2', '3')";
            }
            if (selectAll)
            {
                // selectAll can only set GeAllData; false leaves the caller's page setting as it
                // was.
                page.GeAllData = true;
            }
            // The WHERE text and the parameter list built above are passed together, so every
            // @name in the text has a matching parameter.
            return PagingQuery.Fill(page, ListColumns, "FROM t_bd_item_info a LEFT JOIN t_bd_item_cls c ON c.item_clsno = a.item_clsno" + where, "a.item_no",
                new[] { "item_no", "item_subno", "item_name", "item_clsno", "item_brand", "main_supcust", "price", "sale_price", "build_date" }, ps.ToArray());
        }

        /// <summary>
        /// 数据权限条件：grant为空或ALL时不限，否则只取逗号分隔列出的
        /// </summary>
        private static string Granted(List<SqlParameter> ps, string name, string grant, string match)
        {
            // A grant such as "01,02" becomes one parameter that SQL splits on commas; the match
            // text decides between prefix and exact comparison.
            string g = (grant ?? string.Empty).Trim();
            if (g == string.Empty || g.ToUpper() == "ALL")
            {
                return string.Empty;
            }
            // The parameter is added only when a clause that refers to it is returned.
            ps.Add(DBHelper.Param(name, g));
            return " AND EXISTS (SELECT 1 FROM dbo.split(" + name + ", ',') s WHERE " + match + ")";
        }

        /// <summary>
        /// 删除商品及其条码、供应商、门店价格与组合关系；已发生业务的商品不删。返回删除的商品数，AlterMessage说明结果
        /// </summary>
        public int Del(string itemNo)
        {
            // An item with stock flow, sheet detail or sales flow rows is refused before anything
            // is deleted.
            if (CheckBusiness(itemNo))
            {
                AlterMessage = "该商品已发生业务，不允许删除！";
                return 0;
            }
            // Dependent rows go first and the item row last, all in one batch; combination rows
            // are removed only where this item is the parent.
            int n = DBHelper.ExecuteNonQuery("DELETE FROM t_bd_item_barcode WHERE item_no = @item_no; DELETE FROM t_bd_supcust_item WHERE item_no = @item_no;"
                + " DELETE FROM t_pc_branch_price WHERE item_no = @item_no; DELETE FROM t_bd_item_combsplit WHERE comb_item_no = @item_no;"
                + " DELETE FROM t_bd_item_info WHERE item_no = @item_no", DBHelper.Param("@item_no", itemNo));
            // n comes from the whole batch; the return is reduced to 1 or 0 so it counts items,
            // not rows.
            AlterMessage = n > 0 ? "删除成功！" : "该商品不存在！";
            return n > 0 ? 1 : 0;
        }
    }
}
