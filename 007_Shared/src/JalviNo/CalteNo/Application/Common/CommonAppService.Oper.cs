/*
 * Lists operators, salesmen, technicians, delivery staff and salesman targets for pickers and
 * lookups. Operator queries share one path: the OperSelect text, then OperWhere, which opens the
 * WHERE clause, then optional AND fragments for branch scope and sheet grants, all adding
 * parameters to one list that goes to QueryPage. The overloads with fewer arguments forward empty
 * status, so only active operators are returned. A static extension class lets callers that hold
 * the total in a ref variable reach the out-based methods.
 */
using System.Collections.Generic;
using System.Data.SqlClient;

namespace JalviNo.CalteNo.Application.Common
{
    /// <summary>
    /// 通用服务：操作员、营业员、技师、送奶员、营业员目标
    /// </summary>
    public partial class CommonAppService
    {
        #region 操作员

        /// <summary>
        /// The alias o is required: OperWhere, SheetGrantSql and the branch-scope fragment all
        /// refer to o.oper_id or o.branch_no.
        /// </summary>
        private const string OperSelect = "SELECT o.oper_id AS id, o.oper_name AS name, o.oper_type, o.branch_no, o.oper_status FROM t_sys_operator o";

        /// <summary>
        /// 操作员条件：编号或名称、人员类型（空为不限）、状态（空为在用，all 为全部）
        /// </summary>
        private static string OperWhere(string query, string operType, string status, List<SqlParameter> ps)
        {
            // The parameters go into the caller's list, so the same list must then be passed to
            // the query together with the text.
            ps.Add(Like(query));
            ps.Add(new SqlParameter("@oper_type", (operType ?? string.Empty).Trim()));
            string sql = " WHERE (o.oper_id LIKE @query OR o.oper_name LIKE @query) AND (@oper_type = '' OR o.oper_type = @oper_type)";
            // OperWhere must come first in the SQL, because it alone starts with WHERE and every
            // other fragment starts with AND. Only the exact string "all" skips the status filter;
            // "ALL" or null keep it. A null oper_status counts as active.
            return status == "all" ? sql : sql + " AND ISNULL(o.oper_status, '1') <> '0'";
        }

        /// <summary>
        /// 按编号查在用的操作员
        /// </summary>
        public List<OperDTO> QueryOperById(string id, string operType)
        {
            // id must not be null, because Trim is called on it. Empty status keeps the
            // active-only filter, and the @id condition narrows the result to that operator.
            var ps = new List<SqlParameter> { new SqlParameter("@id", id.Trim()) };
            return QueryRows<OperDTO>(OperSelect + OperWhere(string.Empty, operType, string.Empty, ps) + " AND o.oper_id = @id", ps);
        }

        /// <summary>
        /// 在用的操作员
        /// </summary>
        public List<OperDTO> QueryOpers(string query, string operType, int? page, int? rows, out int total)
        {
            // Forwards an empty status, which means active operators only.
            return QueryOpers(query, operType, string.Empty, page, rows, out total);
        }

        /// <summary>
        /// 操作员（status：空为在用，all 为全部）
        /// </summary>
        public List<OperDTO> QueryOpers(string query, string operType, string status, int? page, int? rows, out int total)
        {
            var ps = new List<SqlParameter>();
            return QueryPage<OperDTO>(OperSelect + OperWhere(query, operType, status, ps), "id", ps, page, rows, out total);
        }

        /// <summary>
        /// 分店登录时的操作员：登录分店范围内分店的操作员
        /// </summary>
        public List<OperDTO> QueryOpers(string query, string operType, string status, int? page, int? rows, string branchNo, string tradeType, out int total)
        {
            var ps = new List<SqlParameter>();
            // The last two arguments tell BranchScopeSql this is not an area login, so it scopes
            // by branchNo and tradeType only.
            string sql = OperSelect + OperWhere(query, operType, status, ps) + BranchScopeSql("o.branch_no", branchNo, tradeType, false, string.Empty, ps);
            return QueryPage<OperDTO>(sql, "id", ps, page, rows, out total);
        }

        /// <summary>
        /// 有该类单据权限（t_sys_oper_grant 的 menu_id 为单据类型，grant0 为 1）的操作员
        /// </summary>
        private static string SheetGrantSql(string sheetType, List<SqlParameter> ps)
        {
            ps.Add(new SqlParameter("@sheet_type", (sheetType ?? string.Empty).Trim()));
            // An empty sheet type skips the grant check. Otherwise the operator needs a
            // t_sys_oper_grant row for that menu_id with grant0 = '1'.
            return " AND (@sheet_type = '' OR EXISTS (SELECT 1 FROM t_sys_oper_grant g WHERE g.oper_id = o.oper_id AND g.menu_id = @sheet_type AND g.grant0 = '1'))";
        }

        /// <summary>
        /// 有该类单据权限的在用操作员
        /// </summary>
        public List<OperDTO> QuerySheetOpers(string query, string operType, int? page, int? rows, string sheetType, out int total)
        {
            return QuerySheetOpers(query, operType, string.Empty, page, rows, sheetType, out total);
        }

        /// <summary>
        /// 有该类单据权限的操作员（status：空为在用，all 为全部）
        /// </summary>
        public List<OperDTO> QuerySheetOpers(string query, string operType, string status, int? page, int? rows, string sheetType, out int total)
        {
            var ps = new List<SqlParameter>();
            return QueryPage<OperDTO>(OperSelect + OperWhere(query, operType, status, ps) + SheetGrantSql(sheetType, ps), "id", ps, page, rows, out total);
        }

        /// <summary>
        /// 分店登录时有该类单据权限的操作员
        /// </summary>
        public List<OperDTO> QuerySheetOpers(string query, string operType, string status, int? page, int? rows, string branchNo, string tradeType, string sheetType, out int total)
        {
            var ps = new List<SqlParameter>();
            // Fragment order is WHERE, then branch scope, then grant, and all three add parameters
            // to ps before QueryPage uses it.
            string sql = OperSelect + OperWhere(query, operType, status, ps) + BranchScopeSql("o.branch_no", branchNo, tradeType, false, string.Empty, ps) + SheetGrantSql(sheetType, ps);
            return QueryPage<OperDTO>(sql, "id", ps, page, rows, out total);
        }

        #endregion

        #region 营业员、技师、送奶员

        /// <summary>
        /// 按编号查在用的营业员（branch_no 为 ALL 的属于所有分店）
        /// </summary>
        public List<SaleManDTO> QuerySaleManById(string id)
        {
            // A null branch_no is returned as 'ALL', and a null sale_status counts as active. id
            // must not be null.
            return QueryRows<SaleManDTO>("SELECT sale_id AS id, sale_name AS name, ISNULL(branch_no, 'ALL') AS branch_no FROM t_rm_saleman WHERE sale_id = @id AND ISNULL(sale_status, '1') <> '0'",
                new List<SqlParameter> { new SqlParameter("@id", id.Trim()) });
        }

        /// <summary>
        /// 技师（营业员中的技师）：区域登录为本区域分店的，其他为登录分店的和所有分店的
        /// </summary>
        public List<TechnicianInfoCtrlDTO> QueryTechnicianInfos(string query, int? page, int? rows, out int total, string areaNo, string branchNo, bool isArea)
        {
            var ps = new List<SqlParameter> { Like(query) };
            // @login_branch is added in both cases, but only the non-area fragment uses it. For a
            // branch login, technicians of the login branch and those with a null or 'ALL' branch
            // are both listed.
            string scope = isArea ? BranchScopeSql("s.branch_no", branchNo, string.Empty, true, areaNo, ps) : " AND (ISNULL(s.branch_no, 'ALL') = 'ALL' OR s.branch_no = @login_branch)";
            ps.Add(new SqlParameter("@login_branch", branchNo ?? string.Empty));
            string sql = "SELECT s.sale_id AS id, s.sale_name AS name, s.branch_no FROM t_rm_saleman s WHERE s.sale_type = 'T' AND ISNULL(s.sale_status, '1') <> '0'"
                + " AND (s.sale_id LIKE @query OR s.sale_name LIKE @query)" + scope;
            return QueryPage<TechnicianInfoCtrlDTO>(sql, "id", ps, page, rows, out total);
        }

        private static string DeliveryStaffSql(bool onlyValid, List<SqlParameter> ps)
        {
            // onlyValid false passes '0', which makes the first test true and includes inactive
            // staff.
            ps.Add(new SqlParameter("@only_valid", onlyValid ? "1" : "0"));
            return "SELECT s.sale_id AS id, s.sale_name AS name, s.branch_no FROM t_rm_saleman s WHERE s.sale_type = 'D' AND (@only_valid = '0' OR ISNULL(s.sale_status, '1') <> '0')";
        }

        /// <summary>
        /// 按编号查送奶员（营业员中的送奶员）：登录分店的和所有分店的
        /// </summary>
        public List<DeliveryStaffDTO> QueryDeliveryStaffById(string id, bool onlyValid, string branchNo)
        {
            var ps = new List<SqlParameter> { new SqlParameter("@id", id.Trim()), new SqlParameter("@login_branch", branchNo ?? string.Empty) };
            // A null or 'ALL' branch_no means the staff member serves every branch, so that person
            // matches any login branch.
            return QueryRows<DeliveryStaffDTO>(DeliveryStaffSql(onlyValid, ps) + " AND s.sale_id = @id AND (ISNULL(s.branch_no, 'ALL') = 'ALL' OR s.branch_no = @login_branch)", ps);
        }

        /// <summary>
        /// 送奶员：操作员所属分店的和所有分店的
        /// </summary>
        public List<DeliveryStaffDTO> QueryDeliveryStaffs(string query, bool onlyValid, int? page, int? rows, string operId, out int total)
        {
            var ps = new List<SqlParameter> { Like(query), new SqlParameter("@oper_id", operId ?? string.Empty) };
            string sql = DeliveryStaffSql(onlyValid, ps) + " AND (s.sale_id LIKE @query OR s.sale_name LIKE @query)"
                + " AND (ISNULL(s.branch_no, 'ALL') = 'ALL' OR s.branch_no IN (SELECT branch_no FROM t_sys_operator WHERE oper_id = @oper_id))";
            return QueryPage<DeliveryStaffDTO>(sql, "id", ps, page, rows, out total);
        }

        private const string SaleTargetSelect = "SELECT t.target_id AS id, t.branch_no, t.sale_id, s.sale_name, t.target_amt FROM t_rm_saleman_target t LEFT JOIN t_rm_saleman s ON s.sale_id = t.sale_id";

        /// <summary>
        /// 营业员销售目标（分店、营业员为空时不限）
        /// </summary>
        public List<VipSaleManSalePlanDTO> QuerySalemanTarget(string query, string branchNo, string saleId, int? page, int? rows, ref int total)
        {
            var ps = new List<SqlParameter> { Like(query), new SqlParameter("@branch_no", branchNo ?? string.Empty), new SqlParameter("@sale_id", saleId ?? string.Empty) };
            // An empty branchNo or saleId turns its filter off. The query also matches on the
            // joined sale_name, which is null for a target whose salesman is missing.
            string sql = SaleTargetSelect + " WHERE (t.sale_id LIKE @query OR s.sale_name LIKE @query) AND (@branch_no = '' OR t.branch_no = @branch_no) AND (@sale_id = '' OR t.sale_id = @sale_id)";
            // total is passed on as out, so the value the caller passes in is ignored and
            // overwritten.
            return QueryPage<VipSaleManSalePlanDTO>(sql, "id", ps, page, rows, out total);
        }

        /// <summary>
        /// 按编号查营业员销售目标
        /// </summary>
        public IList<VipSaleManSalePlanDTO> QuerySalemanTargetById(string id)
        {
            // id must not be null. The LEFT JOIN keeps a target even when its salesman row is
            // gone.
            return QueryRows<VipSaleManSalePlanDTO>(SaleTargetSelect + " WHERE t.target_id = @id", new List<SqlParameter> { new SqlParameter("@id", id.Trim()) });
        }

        #endregion
    }

    /// <summary>
    /// 手机端按 ref 传回总数的查询
    /// </summary>
    public static class CommonAppServiceRefQueries
    {
        /// <summary>
        /// 在用的操作员
        /// </summary>
        public static List<OperDTO> QueryOpers(this CommonAppService service, string query, string operType, int? page, int? rows, ref int total)
        {
            // The instance methods take total as out, so a call that passes ref total cannot match
            // them and resolves to this extension. The incoming value of total is discarded.
            return service.QueryOpers(query, operType, page, rows, out total);
        }

        /// <summary>
        /// 分店登录时的操作员
        /// </summary>
        public static List<OperDTO> QueryOpers(this CommonAppService service, string query, string operType, string status, int? page, int? rows, string branchNo, string tradeType, ref int total)
        {
            // Same bridge for the branch-scoped overload, forwarding status, branchNo and
            // tradeType unchanged.
            return service.QueryOpers(query, operType, status, page, rows, branchNo, tradeType, out total);
        }
    }
}
