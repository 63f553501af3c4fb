/*
 * Builds parameterised SQL for the lookup lists that pages and the mobile client use, and runs
 * each statement through GetData, QueryRows or QueryPage. InSql, OperBranchSql, LoginScopeSql and
 * BranchScopeSql each return a fragment that starts with " AND " and add their SqlParameter
 * objects to the caller's list, so a fragment and its list must go to the same query. Branch
 * visibility comes from the login branch, area or operator passed in. System values are read
 * through one SysSettingService held per service object.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using JalviNo.CalteNo.Application.Core;
using JalviNo.CalteNo.Common;
using JalviNo.CalteNo.Domain.Admin.Implement;
using Newtonsoft.Json;

namespace JalviNo.CalteNo.Application.Common
{
    /// <summary>
    /// 通用服务：各页面、手机端的选择框数据（分店、收银机、供应商、客户、人员、商品、付款方式……）与系统设置。
    /// 分店、供应商、客户的可见范围一律由调用方传入的登录上下文决定。
    /// </summary>
    public partial class CommonAppService : BaseAppService
    {
        /// <summary>
        /// Created with each CommonAppService instance. Only GetSystemVarById reads through it.
        /// </summary>
        private readonly SysSettingService _sysSetting = new SysSettingService();

        #region 辅助

        /// <summary>
        /// 逗号分隔的值转成 IN 条件（以 AND 开头）；值为空时为空串
        /// </summary>
        protected static string InSql(string column, IEnumerable<string> values, string name, List<SqlParameter> parameters, bool not = false)
        {
            // A null list, null entries and blank entries are dropped after trimming, so " 1, ,2"
            // becomes ["1","2"]. If nothing is left, no condition is added at all, which means no
            // filter rather than an empty IN.
            var list = (values ?? Enumerable.Empty<string>()).Select(v => (v ?? string.Empty).Trim()).Where(v => v != string.Empty).ToList();
            if (list.Count == 0)
            {
                return string.Empty;
            }
            var names = new List<string>();
            for (int i = 0; i < list.Count; i++)
            {
                // Names are the prefix plus an index, so two InSql calls on one parameter list
                // need different prefixes. QueryBranchesNotlimited uses trade_type and filter_type
                // for this reason.
                names.Add("@" + name + i);
                parameters.Add(new SqlParameter("@" + name + i, list[i]));
            }
            // For column trade_type, name trade_type and values 1,3, this returns " AND trade_type
            // IN (@trade_type0, @trade_type1)". When not is set, the result uses NOT IN.
            return " AND " + column + (not ? " NOT IN (" : " IN (") + string.Join(", ", names) + ")";
        }

        private static string[] Csv(string value)
        {
            // A null value becomes one empty piece, which InSql then discards.
            return (value ?? string.Empty).Split(',');
        }

        /// <summary>
        /// 登录分店的查询范围（以 AND 开头）：登录分店的经营类型取自分店资料
        /// </summary>
        protected static string LoginScopeSql(string branchColumn, string branchNo, bool isArea, string areaNo, List<SqlParameter> parameters)
        {
            // The trade type is read from the branch table rather than taken from the caller. An
            // unknown branch returns no row and gives an empty trade type.
            DataTable dt = GetData("SELECT trade_type FROM t_bd_branch_info WHERE branch_no = @login_branch_no",
                new List<SqlParameter> { new SqlParameter("@login_branch_no", branchNo ?? string.Empty) });
            string tradeType = dt.Rows.Count == 0 ? string.Empty : SIConverter.TryStr(dt.Rows[0]["trade_type"]).Trim();
            return BranchScopeSql(branchColumn, branchNo, tradeType, isArea, areaNo, parameters);
        }

        /// <summary>
        /// 操作员有权限的分店（以 AND 开头）：授权给他的分店（t_sys_oper_branch）和他所属的分店
        /// </summary>
        protected static string OperBranchSql(string branchColumn, string operId, List<SqlParameter> parameters)
        {
            // The name @grant_oper_id is fixed, so this fragment can be added to a given parameter
            // list only once. Both subqueries share the same parameter.
            parameters.Add(new SqlParameter("@grant_oper_id", operId ?? string.Empty));
            return " AND (" + branchColumn + " IN (SELECT branch_no FROM t_sys_oper_branch WHERE oper_id = @grant_oper_id)"
                + " OR " + branchColumn + " IN (SELECT branch_no FROM t_sys_operator WHERE oper_id = @grant_oper_id))";
        }

        /// <summary>
        /// 按编号查一条：返回行数，恰好一行时 dto 为该行，否则 message 为提示
        /// </summary>
        protected static int QueryOne<T>(List<T> list, string notFound, out T dto, out string message) where T : class
        {
            // dto is set only when exactly one row matched. With zero rows message is notFound,
            // with two or more it is the duplicate-code text, and with one it is empty; the
            // returned count tells the three cases apart.
            dto = list.Count == 1 ? list[0] : null;
            message = list.Count == 0 ? notFound : list.Count > 1 ? "编码重复！" : string.Empty;
            return list.Count;
        }

        #endregion

        #region 分店、收银机

        /// <summary>
        /// 不受权限限制的分店（仓库）：clsNo 分店类别，tradeType 只取这些经营类型，filterTradeType 排除这些经营类型（逗号分隔）
        /// </summary>
        public List<BranchDTO> QueryBranchesNotlimited(string branchNo, bool isArea, string areaNo, string clsNo, string tradeType, string filterTradeType,
            string query, int? page, int? rows, out int total)
        {
            // A blank clsNo makes the @cls_no = '' test true, so no class filter applies.
            var ps = new List<SqlParameter> { Like(query), new SqlParameter("@cls_no", (clsNo ?? string.Empty).Trim()) };
            // The exclusion wraps trade_type in ISNULL because NOT IN against a NULL value is
            // never true in SQL. Without it, branches with no trade type would drop out of the
            // list.
            string sql = "SELECT branch_no AS id, branch_name AS name FROM t_bd_branch_info WHERE (branch_no LIKE @query OR branch_name LIKE @query)"
                + " AND (@cls_no = '' OR branch_clsno = @cls_no)"
                + InSql("trade_type", Csv(tradeType), "trade_type", ps) + InSql("ISNULL(trade_type, '')", Csv(filterTradeType), "filter_type", ps, true);
            return QueryPage<BranchDTO>(sql, "id", ps, page, rows, out total);
        }

        /// <summary>
        /// 分店树的一层：pid 为上级（店头）分店，空为顶层；只含操作员有权限的分店
        /// </summary>
        public List<BranchDTO> QueryBranches(string pid, string operId)
        {
            var ps = new List<SqlParameter> { new SqlParameter("@pid", (pid ?? string.Empty).Trim()) };
            // ISNULL turns a missing header into an empty string, so an empty pid returns the
            // headerless branches as the top level. Each call returns only one level.
            string sql = "SELECT branch_no AS id, branch_name AS name FROM t_bd_branch_info WHERE ISNULL(branch_header, '') = @pid"
                + OperBranchSql("branch_no", operId, ps) + " ORDER BY branch_no";
            return QueryRows<BranchDTO>(sql, ps);
        }

        /// <summary>
        /// 分店与其收银机（type B 分店、P 收银机，收银机的 pid 为分店）：区域操作员为本区域分店，其他为有权限的分店
        /// </summary>
        public List<BranchTreeDTO> LoadBranchAndPos(string operId, bool isArea, string areaNo)
        {
            var ps = new List<SqlParameter>();
            // Area operators are scoped by area alone, with an empty branch and trade type, and
            // operId is not used for them. Other operators get the branches granted to them plus
            // their own branch.
            string scope = isArea ? BranchScopeSql("b.branch_no", string.Empty, string.Empty, true, areaNo, ps) : OperBranchSql("b.branch_no", operId, ps);
            return QueryBranchTree("t_sys_pos_status", scope, ps);
        }

        /// <summary>
        /// 有收银机设置的分店与收银机
        /// </summary>
        public List<BranchTreeDTO> LoadPosSetting()
        {
            // Both halves of the tree are limited to branches that have a row in the POS setting
            // table.
            return QueryBranchTree("t_sys_pos_setting", " AND b.branch_no IN (SELECT branch_no FROM t_sys_pos_setting)", new List<SqlParameter>());
        }

        /// <summary>
        /// Branch rows sort by branch_no and POS rows by branch_no + '.' + pos_id. For branch 001
        /// with POS 01 and 02, the order is 001, 001.01, 001.02, so each branch is followed by its
        /// own machines, whose pid is the branch number.
        /// </summary>
        private static List<BranchTreeDTO> QueryBranchTree(string posTable, string scope, List<SqlParameter> ps)
        {
            // The scope fragment is inserted into both halves of the UNION, once against the
            // branch rows and once through the join for POS rows. Its parameters are referenced by
            // name in both places, so ps is filled only once.
            string sql = "SELECT id, name, pid, type FROM ("
                + "SELECT b.branch_no AS id, b.branch_name AS name, '' AS pid, 'B' AS type, b.branch_no AS sort_no FROM t_bd_branch_info b WHERE 1 = 1" + scope
                + " UNION ALL SELECT p.pos_id AS id, p.pos_id AS name, p.branch_no AS pid, 'P' AS type, p.branch_no + '.' + p.pos_id AS sort_no FROM " + posTable
                + " p INNER JOIN t_bd_branch_info b ON b.branch_no = p.branch_no WHERE 1 = 1" + scope + ") t ORDER BY sort_no";
            return QueryRows<BranchTreeDTO>(sql, ps);
        }

        /// <summary>
        /// 分店区域（t_bd_branch_area，编号分级）：pid 下级的区域（编号以 pid 开头），pid 为空时为全部；区域操作员只看到自己的区域
        /// </summary>
        public List<BranchAreaDTO> QueryBranchAreas(string pid, string operId)
        {
            // Operators flagged is_area_oper = '1' see only the area equal to their
            // branch_area_no. Everyone else, including an operator id with no row, sees all
            // matching areas.
            var ps = new List<SqlParameter> { new SqlParameter("@pid", (pid ?? string.Empty).Trim()), new SqlParameter("@oper_id", operId ?? string.Empty) };
            // The prefix match returns areas under pid at every depth, not just direct children.
            // pid 01 returns 0101 and 010101 but not 01 itself, and an empty pid returns every
            // area. Each row's pid echoes the trimmed pid that was requested.
            string sql = "SELECT branch_clsno AS id, branch_clsname AS name, @pid AS pid FROM t_bd_branch_area WHERE branch_clsno LIKE @pid + '%' AND branch_clsno <> @pid"
                + " AND (NOT EXISTS (SELECT 1 FROM t_sys_operator WHERE oper_id = @oper_id AND is_area_oper = '1')"
                + " OR branch_clsno IN (SELECT branch_area_no FROM t_sys_operator WHERE oper_id = @oper_id)) ORDER BY branch_clsno";
            return QueryRows<BranchAreaDTO>(sql, ps);
        }

        /// <summary>
        /// 开单可选的分店（手机端）：按登录分店（loginBranchNo、loginTradeType）或区域限定，query 为编号或名称
        /// </summary>
        public List<BranchDTO> MQueryBranchesForSheet(bool isArea, string areaNo, Dictionary<string, object> queryDic)
        {
            var ps = new List<SqlParameter> { Like(DicStr(queryDic, "query")) };
            // Unlike LoginScopeSql, this takes the login trade type from the request dictionary
            // instead of the branch table.
            string sql = "SELECT branch_no AS id, branch_name AS name FROM t_bd_branch_info WHERE (branch_no LIKE @query OR branch_name LIKE @query)"
                + BranchScopeSql("branch_no", DicStr(queryDic, "loginBranchNo"), DicStr(queryDic, "loginTradeType"), isArea, areaNo, ps) + " ORDER BY branch_no";
            return QueryRows<BranchDTO>(sql, ps);
        }

        /// <summary>
        /// 分店的库存分店：mode 1 为其中有库存的分店，2 为它们的店头（没有店头的为自己）
        /// </summary>
        public List<BranchDTO> QueryBranchStockByBranch(string[] ids, int mode)
        {
            var ps = new List<SqlParameter>();
            string inSql = InSql("b.branch_no", ids, "branch", ps);
            // A null, empty or all-blank id list returns an empty list without querying. Otherwise
            // the query would cover every branch.
            if (inSql == string.Empty)
            {
                return new List<BranchDTO>();
            }
            // Mode 2 maps each branch to its header, or to itself when branch_header is null or
            // empty. DISTINCT collapses branches that share a header, so A1 and A2 under H give
            // one row, H. Any mode other than 2 behaves as mode 1.
            string sql = mode == 2
                ? "SELECT DISTINCT h.branch_no AS id, h.branch_name AS name FROM t_bd_branch_info b INNER JOIN t_bd_branch_info h ON h.branch_no = ISNULL(NULLIF(b.branch_header, ''), b.branch_no) WHERE 1 = 1" + inSql
                : "SELECT b.branch_no AS id, b.branch_name AS name FROM t_bd_branch_info b WHERE EXISTS (SELECT 1 FROM t_im_branch_stock s WHERE s.branch_no = b.branch_no)" + inSql;
            return QueryRows<BranchDTO>(sql, ps);
        }

        /// <summary>
        /// 各分店的网店编号
        /// </summary>
        public List<BaseCodeDTO> QueryAllShopId()
        {
            // Lists only branches whose shop_id is not empty, ordered by shop_id.
            return QueryRows<BaseCodeDTO>("SELECT shop_id AS id, branch_name AS name FROM t_bd_branch_info WHERE ISNULL(shop_id, '') <> '' ORDER BY shop_id", new List<SqlParameter>());
        }

        #endregion

        #region 系统设置、权限

        /// <summary>
        /// 系统参数的值（没有时为默认值）
        /// </summary>
        public string GetSystemVarById(string varId, string defaultValue)
        {
            return _sysSetting.GetSystemValByVarId(varId, defaultValue, true);
        }

        /// <summary>
        /// 手机端是否自动分页加载（系统参数 AutoPagload，默认 0）
        /// </summary>
        public string AutoPagload()
        {
            return GetSystemVarById("AutoPagload", "0");
        }

        /// <summary>
        /// 操作员在菜单上的单据权限（t_sys_oper_grant），resultData 为权限的JSON（没有授权时为空对象）
        /// </summary>
        public UserRolesDTO GetSystemSheetRole(string operId, string menuId)
        {
            var ps = new List<SqlParameter> { new SqlParameter("@oper_id", operId ?? string.Empty), new SqlParameter("@menu_id", menuId ?? string.Empty) };
            // Only the first row is read. Each selected column becomes a key holding its trimmed
            // text, e.g. {"grant0":"1",...}, and when there is no row the result serialises to
            // "{}". success is set to true in both cases.
            DataTable dt = GetData("SELECT grant0, grant1, grant2, grant3, grant4, grant5, grant6, grant12 FROM t_sys_oper_grant WHERE oper_id = @oper_id AND menu_id = @menu_id", ps);
            var grants = dt.Rows.Count == 0 ? new Dictionary<string, string>()
                : dt.Columns.Cast<DataColumn>().ToDictionary(c => c.ColumnName, c => SIConverter.TryStr(dt.Rows[0][c]).Trim());
            return new UserRolesDTO { success = true, resultData = JsonConvert.SerializeObject(grants) };
        }

        private static string DicStr(Dictionary<string, object> dic, string key)
        {
            object value;
            // A null dictionary, a missing key or a null value gives an empty string. Otherwise
            // the value's text is returned trimmed.
            return dic != null && dic.TryGetValue(key, out value) && value != null ? value.ToString().Trim() : string.Empty;
        }

        private static string DicStr(Dictionary<string, string> dic, string key)
        {
            string value;
            return dic != null && dic.TryGetValue(key, out value) && value != null ? value.Trim() : string.Empty;
        }

        #endregion
    }
}
