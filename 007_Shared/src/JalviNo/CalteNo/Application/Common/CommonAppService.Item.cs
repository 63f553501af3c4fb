/*
 * Item, item-category, VIP label category and base-code lookups for pickers and the mobile client,
 * read with parameterized SQL through the class's QueryRows and QueryPage helpers. QueryPage is
 * given a key column and hands back the total count. ItemWhere is the shared item filter: it reads
 * optional keys from a query dictionary and appends AND clauses while adding their parameters to
 * the caller's list. The returned text and that list must therefore reach the same query. The item
 * queries differ in which key holds the item text, whether it matches exactly, and whose stock is
 * shown. GetZJM turns text into an upper-case mnemonic code.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using JalviNo.CalteNo.Application.Core;
using JalviNo.CalteNo.Common;

namespace JalviNo.CalteNo.Application.Common
{
    /// <summary>
    /// 通用服务：商品、类别、基础代码
    /// </summary>
    public partial class CommonAppService
    {
        #region 商品

        /// <summary>
        /// 商品条件（以 AND 开头），取自查询字典：
        /// itemNo 货号或自编码（exact 为 true 时相等，否则与品名一起模糊匹配）；supNo 供应商的商品（主供应商或供应商商品）；
        /// measureFlag 计价方式（逗号分隔）；sale_flag 经营方式；combine_sta 组合状态；item_stock 为 1 时只取登录分店有库存的；
        /// bathClss / ItemCls / Subclass 类别（及下级）；bathBrand 品牌
        /// </summary>
        private static string ItemWhere(Dictionary<string, object> dic, string itemKey, bool exact, string branchNo, List<SqlParameter> ps)
        {
            // Each optional filter is added only when its key's value is non-empty; every
            // parameter goes into ps.
            string itemNo = DicStr(dic, itemKey);
            var sql = new StringBuilder();
            // Exact mode compares item_no and item_subno for equality; otherwise one pattern is
            // matched against number, subno and name.
            if (exact)
            {
                ps.Add(new SqlParameter("@item_no", itemNo));
                sql.Append(" AND (i.item_no = @item_no OR i.item_subno = @item_no)");
            }
            else if (itemNo != string.Empty)
            {
                // The SQL refers to @query, the parameter Like builds.
                ps.Add(Like(itemNo));
                sql.Append(" AND (i.item_no LIKE @query OR i.item_subno LIKE @query OR i.item_name LIKE @query)");
            }
            string supNo = DicStr(dic, "supNo");
            if (supNo != string.Empty)
            {
                ps.Add(new SqlParameter("@sup_no", supNo));
                // A supplier filter matches items whose main supplier it is or that it lists in
                // t_bd_supcust_item.
                sql.Append(" AND (i.main_supcust = @sup_no OR i.item_no IN (SELECT item_no FROM t_bd_supcust_item WHERE supcust_no = @sup_no))");
            }
            // measureFlag is split with Csv, so "1,2" allows either value; the other three filters
            // pass a single value.
            sql.Append(InSql("i.measure_flag", Csv(DicStr(dic, "measureFlag")), "measure_flag", ps));
            sql.Append(InSql("i.sale_flag", new[] { DicStr(dic, "sale_flag") }, "sale_flag", ps));
            sql.Append(InSql("i.combine_sta", new[] { DicStr(dic, "combine_sta") }, "combine_sta", ps));
            sql.Append(InSql("i.item_brand", new[] { DicStr(dic, "bathBrand") }, "brand", ps));
            // Each class key gets its own parameter name, so all three can apply at once; the
            // prefix match includes subcategories, e.g. "01" matches "0102".
            foreach (string key in new[] { "bathClss", "ItemCls", "Subclass" })
            {
                string cls = DicStr(dic, key);
                if (cls != string.Empty)
                {
                    ps.Add(new SqlParameter("@cls_" + key, cls));
                    sql.Append(" AND i.item_clsno LIKE @cls_" + key + " + '%'");
                }
            }
            // Only the exact value "1" restricts to items with positive stock in the login branch.
            if (DicStr(dic, "item_stock") == "1")
            {
                ps.Add(new SqlParameter("@stock_branch_no", branchNo ?? string.Empty));
                sql.Append(" AND EXISTS (SELECT 1 FROM t_im_branch_stock k WHERE k.item_no = i.item_no AND k.branch_no = @stock_branch_no AND k.stock_qty > 0)");
            }
            return sql.ToString();
        }

        /// <summary>
        /// id and name aliases feed pickers; WHERE 1 = 1 lets every ItemWhere fragment start with
        /// AND.
        /// </summary>
        private const string ItemSelect = "SELECT i.item_no AS id, i.item_name AS name, i.item_no, i.item_name, i.item_subno, i.item_clsno, i.item_brand, i.unit_no, i.item_size,"
            + " i.in_price AS price, i.sale_price, i.main_supcust FROM t_bd_item_info i WHERE 1 = 1";

        /// <summary>
        /// 选择商品：type 为单据类型（采购类 PO、PI、RO 只取 supNo 供应商的商品），queryString 为货号、自编码或品名
        /// </summary>
        public List<ItemDTO> LoadSelectItems(string type, string queryString, Dictionary<string, object> qps, string operId, string branchNo, int? page, int? rows, out int total)
        {
            // Copying keeps the caller's dictionary unchanged when query is set and supNo removed;
            // null qps gives an empty copy.
            var dic = new Dictionary<string, object>(qps ?? new Dictionary<string, object>());
            dic["query"] = queryString;
            // The supplier filter survives only for PO, PI and RO.
            if (type != "PO" && type != "PI" && type != "RO")
            {
                dic.Remove("supNo");
            }
            var ps = new List<SqlParameter>();
            return QueryPage<ItemDTO>(ItemSelect + ItemWhere(dic, "query", false, branchNo, ps), "id", ps, page, rows, out total);
        }

        /// <summary>
        /// 按货号（或自编码，qps 的 itemNo）选择商品
        /// </summary>
        public List<ItemDTO> LoadSelectItems(Dictionary<string, object> qps, string operId, string branchNo, int? page, int? rows, out int total)
        {
            var ps = new List<SqlParameter>();
            // Exact match on itemNo; any supNo in qps applies whatever the document type.
            return QueryPage<ItemDTO>(ItemSelect + ItemWhere(qps, "itemNo", true, branchNo, ps), "id", ps, page, rows, out total);
        }

        /// <summary>
        /// 手机端商品（带库存分店的库存）：前 topNum 条
        /// </summary>
        private static List<MItemDTO> QueryMItems(Dictionary<string, object> dic, string itemKey, string stockBranchNo, string branchNo)
        {
            var ps = new List<SqlParameter> { new SqlParameter("@stock_of", stockBranchNo ?? string.Empty) };
            // A non-positive topNum falls back to 20; TOP takes an integer, so it is concatenated
            // rather than parameterized.
            int top = SIConverter.TryInt(DicStr(dic, "topNum"), 20);
            // ORDER BY item_no makes TOP keep the lowest item numbers; stock_qty is NULL when the
            // branch has no stock rows.
            string sql = "SELECT TOP " + (top > 0 ? top : 20) + " i.item_no, i.item_name, i.item_subno, i.unit_no, i.item_size, i.in_price AS price, i.sale_price, i.main_supcust,"
                + " (SELECT SUM(k.stock_qty) FROM t_im_branch_stock k WHERE k.item_no = i.item_no AND k.branch_no = @stock_of) AS stock_qty FROM t_bd_item_info i WHERE 1 = 1"
                + ItemWhere(dic, itemKey, false, branchNo, ps) + " ORDER BY i.item_no";
            return QueryRows<MItemDTO>(sql, ps);
        }

        /// <summary>
        /// 手机端按单据类型查商品（itemNo 货号、自编码或品名；采购入库 PI 的库存取 pi_branch_no）
        /// </summary>
        public List<MItemDTO> MQueryItems(Dictionary<string, object> dic, string operId, string branchNo)
        {
            string stockBranch = DicStr(dic, "pi_branch_no");
            // Stock comes from pi_branch_no when given, else the login branch.
            return QueryMItems(dic, "itemNo", stockBranch == string.Empty ? branchNo : stockBranch, branchNo);
        }

        /// <summary>
        /// 手机端按单据类型查商品（新）：searchVal 货号、自编码或品名；库存取 branchNo（调拨 DO、PI 取 dBranchNo），都没有时取登录分店
        /// </summary>
        public List<MItemDTO> MQueryItemsNew(Dictionary<string, object> param, string operId, string branchNo)
        {
            string stockBranch = DicStr(param, "dBranchNo");
            // Order of preference is dBranchNo, then branchNo in param, then the login branch,
            // e.g. only branchNo "002" gives "002".
            stockBranch = stockBranch == string.Empty ? DicStr(param, "branchNo") : stockBranch;
            return QueryMItems(param, "searchVal", stockBranch == string.Empty ? branchNo : stockBranch, branchNo);
        }

        /// <summary>
        /// 手机端费用类型（分店费用代码，前 topNum 条）
        /// </summary>
        public List<MItemDTO> MQueryCostTypes(Dictionary<string, object> param, string operId, string branchNo)
        {
            // Same top rule as the item queries.
            int top = SIConverter.TryInt(DicStr(param, "topNum"), 20);
            var ps = new List<SqlParameter> { Like(DicStr(param, "searchVal")) };
            return QueryRows<MItemDTO>("SELECT TOP " + (top > 0 ? top : 20) + " cost_no AS item_no, cost_name AS item_name FROM t_bd_cost_way WHERE cost_flag = 'B'"
                + " AND (cost_no LIKE @query OR cost_name LIKE @query) ORDER BY cost_no", ps);
        }

        /// <summary>
        /// 手机端商品在分店的销售与库存（branch_no 须在登录分店的范围内）
        /// </summary>
        public List<MSaleInfoDTO> MQueryItemSaleInfo(Dictionary<string, object> queryDic, string operId, string branchNo)
        {
            var ps = new List<SqlParameter> { new SqlParameter("@item_no", DicStr(queryDic, "item_no")), new SqlParameter("@branch_no", DicStr(queryDic, "branch_no")) };
            // Rows with sell_way B count negatively, e.g. 10 sold and 3 under B give 7;
            // LoginScopeSql limits the branch to the login scope, so an out-of-scope branch
            // returns no row.
            string sql = "SELECT b.branch_no, @item_no AS item_no,"
                + " (SELECT SUM(CASE WHEN f.sell_way = 'B' THEN -f.sale_qnty ELSE f.sale_qnty END) FROM t_rm_saleflow f WHERE f.branch_no = b.branch_no AND f.item_no = @item_no) AS sale_qty,"
                + " (SELECT SUM(CASE WHEN f.sell_way = 'B' THEN -f.sale_money ELSE f.sale_money END) FROM t_rm_saleflow f WHERE f.branch_no = b.branch_no AND f.item_no = @item_no) AS sale_amt,"
                + " (SELECT SUM(k.stock_qty) FROM t_im_branch_stock k WHERE k.branch_no = b.branch_no AND k.item_no = @item_no) AS stock_qty"
                + " FROM t_bd_branch_info b WHERE b.branch_no = @branch_no" + LoginScopeSql("b.branch_no", branchNo, false, string.Empty, ps);
            return QueryRows<MSaleInfoDTO>(sql, ps);
        }

        /// <summary>
        /// 商品的助记码：汉字取拼音首字母（GB2312 一级汉字），字母、数字原样（大写）
        /// </summary>
        public string GetZJM(string text)
        {
            // initials has 23 letters and starts 24 bounds, so range i runs from starts[i] up to
            // but excluding starts[i + 1] and maps to initials[i].
            const string initials = "ABCDEFGHJKLMNOPQRSTWXYZ";
            int[] starts = { 0xB0A1, 0xB0C5, 0xB2C1, 0xB4EE, 0xB6EA, 0xB7A2, 0xB8C1, 0xB9FE, 0xBBF7, 0xBFA6, 0xC0AC, 0xC2E8, 0xC4C3, 0xC5B6, 0xC5BE, 0xC6DA, 0xC8BB, 0xC8F6, 0xCBFA, 0xCDDA, 0xCEF4, 0xD1B9, 0xD4D1, 0xD7FA };
            Encoding gb = Encoding.GetEncoding("GB2312");
            var result = new StringBuilder();
            foreach (char c in text ?? string.Empty)
            {
                // ASCII keeps letters and digits upper-cased and drops the rest, so "ab-1" gives
                // "AB1".
                if (c < 128)
                {
                    if (char.IsLetterOrDigit(c))
                    {
                        result.Append(char.ToUpperInvariant(c));
                    }
                    continue;
                }
                byte[] bytes = gb.GetBytes(c.ToString());
                // A character that does not encode to two GB2312 bytes gets code 0, below every
                // range, and is dropped; two bytes combine high byte first.
                int code = bytes.Length == 2 ? bytes[0] * 256 + bytes[1] : 0;
                for (int i = 0; i < initials.Length; i++)
                {
                    // A code outside every range adds nothing.
                    if (code >= starts[i] && code < starts[i + 1])
                    {
                        result.Append(initials[i]);
                        break;
                    }
                }
            }
            return result.ToString();
        }

        /// <summary>
        /// LEFT JOIN keeps serial numbers whose item is missing, with a null name.
        /// </summary>
        private const string ItemSnSelect = "SELECT s.sn_no AS id, i.item_name AS name, s.item_no, s.branch_no FROM t_bd_item_sn s LEFT JOIN t_bd_item_info i ON i.item_no = s.item_no";

        /// <summary>
        /// 按序列号查商品序列号
        /// </summary>
        public List<ItemSnDTO> QueryItemSnById(string id)
        {
            // id must not be null; it is trimmed before the exact match.
            return QueryRows<ItemSnDTO>(ItemSnSelect + " WHERE s.sn_no = @id", new List<SqlParameter> { new SqlParameter("@id", id.Trim()) });
        }

        /// <summary>
        /// 商品序列号（序列号、货号或品名）
        /// </summary>
        public List<ItemSnDTO> QueryItemSns(string query, int? page, int? rows, out int total)
        {
            return QueryPage<ItemSnDTO>(ItemSnSelect + " WHERE s.sn_no LIKE @query OR s.item_no LIKE @query OR i.item_name LIKE @query", "id", new List<SqlParameter> { Like(query) }, page, rows, out total);
        }

        #endregion

        #region 类别

        /// <summary>
        /// 操作员可用的商品类别：操作员有类别权限（item_cls_grant，逗号分隔）时只取这些类别及其下级
        /// </summary>
        public List<ItemClsDTO> QueryItemCls(string operId)
        {
            // An unknown operator yields no rows and so no category restriction.
            DataTable oper = GetData("SELECT item_cls_grant FROM t_sys_operator WHERE oper_id = @oper_id", new List<SqlParameter> { new SqlParameter("@oper_id", operId ?? string.Empty) });
            // Grants are split, trimmed and emptied entries discarded.
            var grants = oper.Rows.Count == 0 ? new string[0] : Csv(SIConverter.TryStr(oper.Rows[0]["item_cls_grant"])).Select(g => g.Trim()).Where(g => g != string.Empty).ToArray();
            var list = QueryRows<ItemClsDTO>("SELECT item_clsno AS id, item_clsname AS name, ISNULL(cls_parent, '') AS pid FROM t_bd_item_cls ORDER BY item_clsno", new List<SqlParameter>());
            // With no grants the full list returns; otherwise a prefix match keeps each granted
            // category and its descendants.
            return grants.Length == 0 ? list : list.Where(c => grants.Any(g => c.id.StartsWith(g))).ToList();
        }

        /// <summary>
        /// 类别的下级类别
        /// </summary>
        public List<ItemClsDTO> QuerySubclass(string subclass)
        {
            // Only direct children match, not deeper levels; null gives the empty parent.
            return QueryRows<ItemClsDTO>("SELECT item_clsno AS id, item_clsname AS name, cls_parent AS pid FROM t_bd_item_cls WHERE cls_parent = @pid ORDER BY item_clsno",
                new List<SqlParameter> { new SqlParameter("@pid", (subclass ?? string.Empty).Trim()) });
        }

        /// <summary>
        /// 按编号查会员标签类别
        /// </summary>
        public List<ItemClassDTO> QueryVipLabelClsById(string clsCode, string operId)
        {
            // clsCode must not be null.
            return QueryRows<ItemClassDTO>("SELECT label_clsno AS id, label_clsname AS name FROM t_rm_vip_label_cls WHERE label_clsno = @id",
                new List<SqlParameter> { new SqlParameter("@id", clsCode.Trim()) });
        }

        /// <summary>
        /// 会员标签类别
        /// </summary>
        public List<ItemClassDTO> QueryVipLabelCls(string query, string operId, int? page, int? rows, out int total)
        {
            return QueryPage<ItemClassDTO>("SELECT label_clsno AS id, label_clsname AS name FROM t_rm_vip_label_cls WHERE label_clsno LIKE @query OR label_clsname LIKE @query",
                "id", new List<SqlParameter> { Like(query) }, page, rows, out total);
        }

        #endregion

        #region 基础代码

        private const string BaseCodeSelect = "SELECT code_id AS id, code_name AS name, type_no, memo FROM t_bd_base_code WHERE type_no = @type_no";

        /// <summary>
        /// 按编码查在用的基础代码
        /// </summary>
        public List<BaseCodeDTO> QueryBaseCodeById(string id, string typeNo)
        {
            // A null display_flag counts as shown; only '0' hides a code.
            return QueryRows<BaseCodeDTO>(BaseCodeSelect + " AND code_id = @id AND ISNULL(display_flag, '1') <> '0'",
                new List<SqlParameter> { new SqlParameter("@type_no", typeNo ?? string.Empty), new SqlParameter("@id", id.Trim()) });
        }

        /// <summary>
        /// 一类在用的基础代码（编码或名称）
        /// </summary>
        public List<BaseCodeDTO> QueryBaseCodes(string query, string typeNo, int? page, int? rows, out int total)
        {
            var ps = new List<SqlParameter> { new SqlParameter("@type_no", typeNo ?? string.Empty), Like(query) };
            return QueryPage<BaseCodeDTO>(BaseCodeSelect + " AND ISNULL(display_flag, '1') <> '0' AND (code_id LIKE @query OR code_name LIKE @query)", "id", ps, page, rows, out total);
        }

        /// <summary>
        /// 一类在用的基础代码（年份 S8、季节 S9……）
        /// </summary>
        public List<BaseCodeDTO> QueryBaseCodesForList(string typeNo)
        {
            // Same as QueryBaseCodeByTypeNo with onlyValid true.
            return QueryBaseCodeByTypeNo(typeNo, true);
        }

        /// <summary>
        /// 一类基础代码；onlyValid 为 true 时不含停用的
        /// </summary>
        public List<BaseCodeDTO> QueryBaseCodeByTypeNo(string typeNo, bool onlyValid)
        {
            // With onlyValid false, codes flagged '0' are included too.
            return QueryRows<BaseCodeDTO>(BaseCodeSelect + (onlyValid ? " AND ISNULL(display_flag, '1') <> '0'" : string.Empty) + " ORDER BY code_id",
                new List<SqlParameter> { new SqlParameter("@type_no", typeNo ?? string.Empty) });
        }

        #endregion
    }
}
