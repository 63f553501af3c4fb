/*
 * Builds and runs parameterised SQL lookups over the supplier/customer table t_bd_supcust_info,
 * its region table t_bd_supcust_cls and the cost-code table t_bd_cost_way. Each public method
 * starts a SqlParameter list and then joins a base SELECT to WHERE fragments from private helpers.
 * Every helper appends its own parameters to that same list, so the SQL text and the list must be
 * passed together to QueryRows (single lookups, finished by QueryOne) or QueryPage (paged lists
 * with a total). Suppliers are told apart from customers by supcust_flag ('S' or null versus 'C').
 * Branch visibility and unpaid-account filters are added as AND clauses after the WHERE.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;

namespace JalviNo.CalteNo.Application.Common
{
    /// <summary>
    /// 通用服务：供应商、客户、区域、费用代码
    /// </summary>
    public partial class CommonAppService
    {
        #region 供应商

        /// <summary>
        /// Shared column list for supplier lookups. It declares the alias s that every appended
        /// clause refers to, and the id alias is the key name handed to QueryPage. Callers must
        /// append text that starts with WHERE.
        /// </summary>
        private const string SupplySelect = "SELECT s.supcust_no AS id, s.sup_name AS name, s.supcust_clsno AS cls_no, s.linkman, s.tel, s.sale_way, s.display_flag FROM t_bd_supcust_info s";

        /// <summary>
        /// 登录分店可见的供应商（以 AND 开头）：分店看不到供应商时一个也没有；总部看全部；其他分店看公共的（不属于分店）、本店的和店头的
        /// </summary>
        private static string SupplyScopeSql(Dictionary<string, string> tradeParams, List<SqlParameter> ps)
        {
            // IsSupVisible is compared with bool.FalseString, so only the exact text "False" hides
            // all suppliers; "false" or any other value falls through to the next checks.
            if (DicStr(tradeParams, "IsSupVisible") == bool.FalseString)
            {
                // 1 = 0 keeps the SQL valid but matches nothing, so lists come back empty and
                // by-id lookups end in the not-found message.
                return " AND 1 = 0";
            }
            // With TradeType "0" no clause is added and no parameters are pushed, so every
            // supplier that the caller's other conditions allow is visible.
            if (DicStr(tradeParams, "TradeType") == "0")
            {
                return string.Empty;
            }
            // The scope_ prefix keeps these names apart from @branch_no, @balance_branch_no and
            // the other parameters that helpers may add to the same list.
            ps.Add(new SqlParameter("@scope_branch_no", DicStr(tradeParams, "branch_no")));
            ps.Add(new SqlParameter("@scope_header", DicStr(tradeParams, "BranchHeader")));
            // A null or empty branch_no marks a supplier shared by all branches; otherwise it must
            // belong to the login branch or the BranchHeader branch. Example: login 002, header
            // 001 → rows with branch_no NULL, '', '002' or '001' pass.
            return " AND (ISNULL(s.branch_no, '') = '' OR s.branch_no = @scope_branch_no OR s.branch_no = @scope_header)";
        }

        /// <summary>
        /// 供应商查询条件：区域、编号或名称、状态（空为不限）
        /// </summary>
        private static string SupplyWhere(string clsNo, string query, string status, List<SqlParameter> ps)
        {
            // Like(query) supplies the @query parameter that the returned clause compares with
            // both the number and the name.
            ps.Add(Like(query));
            // Null class and status become '', which the SQL reads as "no filter" through the @x =
            // '' tests.
            ps.Add(new SqlParameter("@cls_no", (clsNo ?? string.Empty).Trim()));
            ps.Add(new SqlParameter("@status", (status ?? string.Empty).Trim()));
            // A null supcust_flag counts as a supplier. The class test is a prefix match, so clsNo
            // '01' also returns suppliers in class '0101'. A null display_flag is read as '1' when
            // compared with status.
            return " WHERE ISNULL(s.supcust_flag, 'S') = 'S' AND (s.supcust_no LIKE @query OR s.sup_name LIKE @query)"
                + " AND (@cls_no = '' OR s.supcust_clsno LIKE @cls_no + '%') AND (@status = '' OR ISNULL(s.display_flag, '1') = @status)";
        }

        /// <summary>
        /// 按编号查登录分店可见的供应商
        /// </summary>
        public int QuerySupplyById(string id, string branchNo, ref SupplyDTO dto, ref string message, Dictionary<string, string> tradeParams)
        {
            // id is trimmed, so it must not be null; the exact-match clause takes the place of
            // SupplyWhere's LIKE search.
            var ps = new List<SqlParameter> { new SqlParameter("@id", id.Trim()) };
            // The scope clause is appended last, so any @scope_ parameters go into the same list
            // that QueryRows receives.
            var list = QueryRows<SupplyDTO>(SupplySelect + " WHERE ISNULL(s.supcust_flag, 'S') = 'S' AND s.supcust_no = @id" + SupplyScopeSql(tradeParams, ps), ps);
            // QueryOne turns the row list into the int result and the out values; the formatted
            // text, built from the untrimmed id, is its not-found message.
            return QueryOne(list, string.Format("供应商【{0}】不存在！", id), out dto, out message);
        }

        /// <summary>
        /// 按条件查登录分店可见的供应商
        /// </summary>
        public List<SupplyDTO> QuerySupplies(string clsNo, string query, int? page, int? rows, string status, string branchNo, out int total, Dictionary<string, string> tradeParams)
        {
            var ps = new List<SqlParameter>();
            // SupplyWhere must come first because it opens the WHERE that the scope clause's
            // leading AND continues.
            string sql = SupplySelect + SupplyWhere(clsNo, query, status, ps) + SupplyScopeSql(tradeParams, ps);
            return QueryPage<SupplyDTO>(sql, "id", ps, page, rows, out total);
        }

        /// <summary>
        /// 采购可选的供应商（按编号）：登录分店可见、未停用的供应商
        /// </summary>
        public int QueryPurchaseSupplyById(string id, string branchNo, out SupplyDTO dto, out string errText, Dictionary<string, string> tradeParams)
        {
            var ps = new List<SqlParameter> { new SqlParameter("@id", id.Trim()) };
            // Besides the scope rule, stopped suppliers (display_flag '0') are excluded, and a
            // null flag counts as active.
            var list = QueryRows<SupplyDTO>(SupplySelect + " WHERE ISNULL(s.supcust_flag, 'S') = 'S' AND s.supcust_no = @id AND ISNULL(s.display_flag, '1') <> '0'"
                + SupplyScopeSql(tradeParams, ps), ps);
            return QueryOne(list, string.Format("供应商【{0}】不存在或已停用！", id), out dto, out errText);
        }

        /// <summary>
        /// 采购可选的供应商：登录分店可见、未停用的供应商
        /// </summary>
        public List<SupplyDTO> QueryPurchaseSupplies(string clsNo, string query, int? page, int? rows, string status, string branchNo, out int total, Dictionary<string, string> tradeParams)
        {
            var ps = new List<SqlParameter>();
            // The active test is ANDed with the caller's status, so status '0' yields no rows
            // here, while status '1' changes nothing.
            string sql = SupplySelect + SupplyWhere(clsNo, query, status, ps) + " AND ISNULL(s.display_flag, '1') <> '0'" + SupplyScopeSql(tradeParams, ps);
            return QueryPage<SupplyDTO>(sql, "id", ps, page, rows, out total);
        }

        /// <summary>
        /// 结算条件（以 AND 开头）：saleWay 经营方式；balanceFlag N 有未结账款、Y 没有未结账款，其他不限（账款按登录分店）
        /// </summary>
        private static string BalanceSql(string alias, string saleWay, string balanceFlag, string branchNo, List<SqlParameter> ps)
        {
            // alias is pasted into the SQL text rather than passed as a parameter, so it must be
            // the alias the caller already uses, such as "s".
            ps.Add(new SqlParameter("@sale_way", (saleWay ?? string.Empty).Trim()));
            ps.Add(new SqlParameter("@balance_branch_no", branchNo ?? string.Empty));
            // A row counts as unpaid when some t_pm_supcust_account row for the same supcust_no at
            // the login branch has a null pay_date.
            string unpaid = "EXISTS (SELECT 1 FROM t_pm_supcust_account a WHERE a.supcust_no = " + alias + ".supcust_no AND a.branch_no = @balance_branch_no AND a.pay_date IS NULL)";
            string sql = " AND (@sale_way = '' OR " + alias + ".sale_way = @sale_way)";
            // balanceFlag "N" keeps only rows with unpaid accounts, "Y" keeps only rows without,
            // and any other value (null, "ALL") adds just the sale_way test.
            return balanceFlag == "N" ? sql + " AND " + unpaid : balanceFlag == "Y" ? sql + " AND NOT " + unpaid : sql;
        }

        /// <summary>
        /// 按编号查结算用的供应商
        /// </summary>
        public int QueryBalanceSupplyById(string id, string saleWay, string balanceFlag, string branchNo, ref SupplyDTO dto, ref string message)
        {
            var ps = new List<SqlParameter> { new SqlParameter("@id", id.Trim()) };
            // No branch-visibility clause is added here; branchNo only decides which account rows
            // count as unpaid.
            var list = QueryRows<SupplyDTO>(SupplySelect + " WHERE ISNULL(s.supcust_flag, 'S') = 'S' AND s.supcust_no = @id" + BalanceSql("s", saleWay, balanceFlag, branchNo, ps), ps);
            return QueryOne(list, string.Format("供应商【{0}】不存在！", id), out dto, out message);
        }

        /// <summary>
        /// 结算用的供应商
        /// </summary>
        public List<SupplyDTO> QueryBalanceSupplies(string clsNo, string saleWay, string query, string balanceFlag, string branchNo, int? page, int? rows, out int total)
        {
            var ps = new List<SqlParameter>();
            // status is passed as '', so stopped suppliers are listed as well.
            string sql = SupplySelect + SupplyWhere(clsNo, query, string.Empty, ps) + BalanceSql("s", saleWay, balanceFlag, branchNo, ps);
            return QueryPage<SupplyDTO>(sql, "id", ps, page, rows, out total);
        }

        /// <summary>
        /// 按编号查供应商或客户
        /// </summary>
        public int QuerySupplyCustomerById(string id, ref SupplyCustomerDTO dto, ref string message)
        {
            // There is no supcust_flag filter, so suppliers and customers both match, and a null
            // flag is returned as 'S'.
            var list = QueryRows<SupplyCustomerDTO>("SELECT supcust_no AS id, sup_name AS name, ISNULL(supcust_flag, 'S') AS supcust_flag, supcust_clsno AS cls_no FROM t_bd_supcust_info WHERE supcust_no = @id",
                new List<SqlParameter> { new SqlParameter("@id", id.Trim()) });
            return QueryOne(list, string.Format("供应商【{0}】不存在！", id), out dto, out message);
        }

        /// <summary>
        /// 供应商与客户
        /// </summary>
        public List<SupplyCustomerDTO> QuerySuppliesCustomers(string clsNo, string query, int? page, int? rows, out int total)
        {
            // Uses the same search and class prefix as SupplyWhere, without the supplier-only
            // test, status or branch scope.
            var ps = new List<SqlParameter> { Like(query), new SqlParameter("@cls_no", (clsNo ?? string.Empty).Trim()) };
            string sql = "SELECT supcust_no AS id, sup_name AS name, ISNULL(supcust_flag, 'S') AS supcust_flag, supcust_clsno AS cls_no FROM t_bd_supcust_info"
                + " WHERE (supcust_no LIKE @query OR sup_name LIKE @query) AND (@cls_no = '' OR supcust_clsno LIKE @cls_no + '%')";
            return QueryPage<SupplyCustomerDTO>(sql, "id", ps, page, rows, out total);
        }

        #endregion

        #region 区域

        /// <summary>
        /// 区域（t_bd_supcust_cls，编号分级）：pid 下级的区域（编号以 pid 开头），pid 为空时为全部
        /// </summary>
        private static List<T> QueryRegions<T>(string flag, string pid, string query, int? page, int? rows, out int total) where T : new()
        {
            // flag selects supplier ('S') or customer ('C') regions; a null or blank pid becomes
            // ''.
            var ps = new List<SqlParameter> { Like(query), new SqlParameter("@flag", flag), new SqlParameter("@pid", (pid ?? string.Empty).Trim()) };
            // Region codes nest by prefix: pid '01' returns codes that start with '01', such as
            // '0101', but not '01' itself or '02'. With pid '' every region of the flag except one
            // with an empty code is returned. The pid column just echoes the pid passed in.
            string sql = "SELECT supcust_clsno AS id, supcust_clsname AS name, @pid AS pid FROM t_bd_supcust_cls WHERE supcust_flag = @flag"
                + " AND supcust_clsno LIKE @pid + '%' AND supcust_clsno <> @pid AND (supcust_clsno LIKE @query OR supcust_clsname LIKE @query)";
            return QueryPage<T>(sql, "id", ps, page, rows, out total);
        }

        /// <summary>
        /// 供应商区域树的一层（pid 为上级区域）
        /// </summary>
        public List<SupplyAreaDTO> QuerySupplyAreas(string pid)
        {
            int total;
            // page and rows are null and total is discarded; only pid narrows the result.
            return QueryRegions<SupplyAreaDTO>("S", pid, string.Empty, null, null, out total);
        }

        /// <summary>
        /// 供应商区域（表格）
        /// </summary>
        public List<SupplyAreaDTO> QuerySupplyAreas(string pid, string query, int? page, int? rows, out int total)
        {
            return QueryRegions<SupplyAreaDTO>("S", pid, query, page, rows, out total);
        }

        /// <summary>
        /// 客户区域树的一层（pid 为上级区域）
        /// </summary>
        public List<CustomerAreaDTO> QueryCustomerAreas(string pid)
        {
            int total;
            // Same call with flag 'C' for customer regions.
            return QueryRegions<CustomerAreaDTO>("C", pid, string.Empty, null, null, out total);
        }

        /// <summary>
        /// 客户区域（表格）
        /// </summary>
        public List<SupplyAreaDTO> QueryCustomerAreas(string pid, string query, int? page, int? rows, out int total)
        {
            // Same as the tree form with flag 'C', plus the search text and paging.
            return QueryRegions<SupplyAreaDTO>("C", pid, query, page, rows, out total);
        }

        #endregion

        #region 客户

        /// <summary>
        /// The customer column list adds branch_no and leaves out sale_way and display_flag.
        /// </summary>
        private const string CustomerSelect = "SELECT s.supcust_no AS id, s.sup_name AS name, s.supcust_clsno AS cls_no, s.branch_no, s.linkman, s.tel FROM t_bd_supcust_info s";

        /// <summary>
        /// 客户条件：区域、编号或名称，且客户属于登录分店可见的分店；branch 不为空时再限定为该分店的客户
        /// </summary>
        private static string CustomerWhere(string clsNo, string query, string branchNo, bool isArea, string areaNo, string branch, List<SqlParameter> ps)
        {
            // Null inputs become '', which switches off the class and branch tests below.
            ps.Add(Like(query));
            ps.Add(new SqlParameter("@cls_no", (clsNo ?? string.Empty).Trim()));
            ps.Add(new SqlParameter("@branch", (branch ?? string.Empty).Trim()));
            // Customers require supcust_flag to be exactly 'C', so a null flag is never a
            // customer. LoginScopeSql adds the login-branch restriction on s.branch_no with its
            // own parameters, and @branch narrows further only when a branch is given.
            return " WHERE s.supcust_flag = 'C' AND (s.supcust_no LIKE @query OR s.sup_name LIKE @query) AND (@cls_no = '' OR s.supcust_clsno LIKE @cls_no + '%')"
                + " AND (@branch = '' OR s.branch_no = @branch)" + LoginScopeSql("s.branch_no", branchNo, isArea, areaNo, ps);
        }

        /// <summary>
        /// 按编号查登录分店可见的客户（branch 为要查的分店）
        /// </summary>
        public int QueryCustomerById(string id, string operId, string branchNo, bool isArea, string branch, string areaNo, out CustomerDTO dto, out string message)
        {
            var ps = new List<SqlParameter> { new SqlParameter("@id", id.Trim()) };
            // The class filter is off because clsNo is ''; the id test is ANDed after the scope
            // clause, which works because every condition is joined with AND.
            var list = QueryRows<CustomerDTO>(CustomerSelect + CustomerWhere(string.Empty, string.Empty, branchNo, isArea, areaNo, branch, ps) + " AND s.supcust_no = @id", ps);
            return QueryOne(list, string.Format("客户【{0}】不存在！", id), out dto, out message);
        }

        /// <summary>
        /// 登录分店可见的客户
        /// </summary>
        public List<CustomerDTO> QueryCustomers(string clsNo, string query, string operId, string branchNo, bool isArea, string areaNo, string branch, int? page, int? rows, out int total)
        {
            var ps = new List<SqlParameter>();
            return QueryPage<CustomerDTO>(CustomerSelect + CustomerWhere(clsNo, query, branchNo, isArea, areaNo, branch, ps), "id", ps, page, rows, out total);
        }

        /// <summary>
        /// 按编号查结算用的客户（登录分店可见；balanceFlag N 有未结账款、Y 没有）
        /// </summary>
        public int QueryBalanceCustomerById(string id, string branchNo, string balanceFlag, string operId, string tradeType, bool isArea, string areaNo, out CustomerDTO dto, out string message)
        {
            var ps = new List<SqlParameter> { new SqlParameter("@id", id.Trim()) };
            // Customers are checked against the same account table, so BalanceSql is reused with
            // an empty saleWay, which switches its sale_way test off. branch is passed as '', so
            // only the login scope limits the branch.
            string sql = CustomerSelect + CustomerWhere(string.Empty, string.Empty, branchNo, isArea, areaNo, string.Empty, ps) + " AND s.supcust_no = @id"
                + BalanceSql("s", string.Empty, balanceFlag, branchNo, ps);
            return QueryOne(QueryRows<CustomerDTO>(sql, ps), string.Format("客户【{0}】不存在！", id), out dto, out message);
        }

        /// <summary>
        /// 结算用的客户（登录分店可见；balanceFlag N 有未结账款、Y 没有、ALL 全部）
        /// </summary>
        public List<CustomerDTO> QueryBalanceCustomers(string clsNo, string query, string balanceFlag, string operId, string tradeType, string branchNo, bool isArea, string areaNo,
            int? page, int? rows, out int total)
        {
            var ps = new List<SqlParameter>();
            // balanceFlag "ALL" falls to BalanceSql's default case, leaving only the scope and
            // search conditions.
            string sql = CustomerSelect + CustomerWhere(clsNo, query, branchNo, isArea, areaNo, string.Empty, ps) + BalanceSql("s", string.Empty, balanceFlag, branchNo, ps);
            return QueryPage<CustomerDTO>(sql, "id", ps, page, rows, out total);
        }

        #endregion

        #region 费用代码

        private static List<T> QueryCostWays<T>(string flag, string id, string query, int? page, int? rows, out int total) where T : new()
        {
            // @id is always added but only used when id is not null.
            var ps = new List<SqlParameter> { Like(query), new SqlParameter("@flag", flag), new SqlParameter("@id", id ?? string.Empty) };
            // id == null selects search mode. Any non-null id, even '', becomes an exact cost_no
            // match and query is ignored.
            string sql = "SELECT cost_no AS id, cost_name AS name, memo FROM t_bd_cost_way WHERE cost_flag = @flag"
                + (id == null ? " AND (cost_no LIKE @query OR cost_name LIKE @query)" : " AND cost_no = @id");
            return QueryPage<T>(sql, "id", ps, page, rows, out total);
        }

        /// <summary>
        /// 按代码查分店费用
        /// </summary>
        public int QueryBranchCostWayById(string id, out BranchCostDTO dto, out string message)
        {
            int total;
            // Flag 'B' selects branch cost codes; id is trimmed first, so a null id throws before
            // any query runs.
            return QueryOne(QueryCostWays<BranchCostDTO>("B", id.Trim(), null, null, null, out total), string.Format("费用代码【{0}】不存在！", id), out dto, out message);
        }

        /// <summary>
        /// 分店费用代码
        /// </summary>
        public List<BranchCostDTO> QueryBranchCostWay(string query, int? page, int? rows, out int total)
        {
            return QueryCostWays<BranchCostDTO>("B", null, query, page, rows, out total);
        }

        /// <summary>
        /// 按代码查客户费用
        /// </summary>
        public int QueryCustomerCostWayById(string id, out CustomerCostDTO dto, out string message)
        {
            int total;
            // Same exact lookup, for customer cost codes (flag 'C').
            return QueryOne(QueryCostWays<CustomerCostDTO>("C", id.Trim(), null, null, null, out total), string.Format("费用代码【{0}】不存在！", id), out dto, out message);
        }

        /// <summary>
        /// 客户费用代码
        /// </summary>
        public List<CustomerCostDTO> QueryCustomerCostWay(string query, int? page, int? rows, out int total)
        {
            // Search mode for customer cost codes: id is null, so query drives a LIKE over code
            // and name.
            return QueryCostWays<CustomerCostDTO>("C", null, query, page, rows, out total);
        }

        #endregion
    }
}
