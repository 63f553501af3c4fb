/*
 * Handles the marketing plan list and the plan's state changes. A plan moves from 0 to 1 when
 * approved and from 1 to 2 when stopped. Both changes go through SetFlag, which updates only a
 * plan still in the expected state, so a repeated or out-of-order call changes nothing and returns
 * false. Deleting likewise touches only unapproved plans. The two branch checks tell whether a
 * given branch, or a branch it heads, created a plan.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Text;
using EVMETOR.ISHOP4.DAL;
using EVMETOR.ISHOP4.MODEL;

namespace EVMETOR.ISHOP4.BLL
{
    /// <summary>
    /// 会员营销方案（t_rm_vip_mkplan）：查询、审核、终止、删除。approve_flag：0未审核，1已审核，2已终止
    /// </summary>
    public partial class RmVipMkPlanBll
    {
        /// <summary>
        /// 方案列表：操作日期、方案号（LIKE）、制单人、审核状态、方案名称过滤；门店（非0000）只看本机构及下属机构（branch_header）建的，分页
        /// </summary>
        public PagingBase GetList(PagingBase pb, Dictionary<string, string> conds)
        {
            // A missing key reads as empty text. In the SQL, each @x = '' test then turns that
            // filter off.
            Func<string, string> v = k => conds.ContainsKey(k) ? conds[k] : string.Empty;
            // The end date gets one day added and is compared with a strict less-than, so the
            // whole end day is included: an end of day D matches times before midnight of day D+1.
            // plan_no is used as a LIKE pattern exactly as given, while plan_name is wrapped in %.
            // An empty login or 0000 sees every plan; any other login sees plans of its own branch
            // and of branches whose branch_header is that login. Results are sorted by plan_no,
            // newest first.
            return PagingQuery.Fill(pb, "p.plan_no, p.plan_name, p.approve_flag, p.branch_no, b.branch_name, p.oper_id, p.oper_date, p.approve_man, p.approve_date, p.stop_man, p.stop_date",
                "FROM t_rm_vip_mkplan p LEFT JOIN t_bd_branch_info b ON b.branch_no = p.branch_no "
                + "WHERE (@d1 = '' OR p.oper_date >= CONVERT(datetime, @d1)) AND (@d2 = '' OR p.oper_date < DATEADD(day, 1, CONVERT(datetime, @d2))) "
                + "AND (@plan_no = '' OR p.plan_no LIKE @plan_no) AND (@oper = '' OR p.oper_id = @oper) AND (@flag = '' OR p.approve_flag = @flag) "
                + "AND (@name = '' OR p.plan_name LIKE '%' + @name + '%') AND (@login = '' OR @login = '0000' OR p.branch_no = @login OR b.branch_header = @login)",
                "p.plan_no DESC", new[] { "plan_no", "plan_name", "approve_flag", "branch_no", "oper_id", "oper_date" },
                DBHelper.Param("@d1", v("oper_date_start")), DBHelper.Param("@d2", v("oper_date_end")), DBHelper.Param("@plan_no", v("plan_no")),
                DBHelper.Param("@oper", v("oper_man")), DBHelper.Param("@flag", v("approve_flag")), DBHelper.Param("@name", v("plan_name")), DBHelper.Param("@login", v("LoginBranchNo")));
        }

        /// <summary>
        /// 方案的审核状态（没有此方案时为空）
        /// </summary>
        public string GetApproveFlag(string planNo)
        {
            object flag = DBHelper.ExecuteScalar("SELECT approve_flag FROM t_rm_vip_mkplan WHERE plan_no = @plan_no", DBHelper.Param("@plan_no", planNo));
            // null means the plan does not exist and DBNull means its flag is null. Both return
            // empty text; any other value is trimmed.
            return flag == null || flag == DBNull.Value ? string.Empty : flag.ToString().Trim();
        }

        /// <summary>
        /// 方案是否由branchNo建立
        /// </summary>
        public bool IsOperBranch(string planNo, string branchNo)
        {
            // Matches only on the plan's own branch_no. Branches the login heads are not included
            // here.
            return DBHelper.GetData("SELECT plan_no FROM t_rm_vip_mkplan WHERE plan_no = @plan_no AND branch_no = @branch_no",
                DBHelper.Param("@plan_no", planNo), DBHelper.Param("@branch_no", branchNo)).Rows.Count > 0;
        }

        /// <summary>
        /// 方案是否由branchNo或其下属机构（branch_header为branchNo）建立；isDelete为true时（删除）只认本机构建的
        /// </summary>
        public bool IsOperBranch_BranchLeague(string planNo, string branchNo, bool isDelete)
        {
            // When @del is 1 the branch_header clause is off, so deleting requires the plan's own
            // branch. The LEFT JOIN keeps plans whose branch row is missing, and those can then
            // match only through branch_no.
            return DBHelper.GetData("SELECT p.plan_no FROM t_rm_vip_mkplan p LEFT JOIN t_bd_branch_info b ON b.branch_no = p.branch_no WHERE p.plan_no = @plan_no "
                + "AND (p.branch_no = @branch_no OR (@del = 0 AND b.branch_header = @branch_no))",
                DBHelper.Param("@plan_no", planNo), DBHelper.Param("@branch_no", branchNo), DBHelper.Param("@del", isDelete ? 1 : 0)).Rows.Count > 0;
        }

        /// <summary>
        /// 审核未审核的方案（conds：plan_no、oper_id）；没有可审核的方案时返回false
        /// </summary>
        public bool ApproveSheet(Dictionary<string, string> conds, StringBuilder errMsg)
        {
            // Moves a plan from 0 to 1 and records the operator in approve_man and the time in
            // approve_date.
            return SetFlag(conds, "1", "approve_man", "approve_date", "0", errMsg);
        }

        /// <summary>
        /// 终止已审核的方案（conds：plan_no、oper_id）；没有可终止的方案时返回false
        /// </summary>
        public bool StopSheet(Dictionary<string, string> conds, StringBuilder errMsg)
        {
            // Moves a plan from 1 to 2 and records the operator in stop_man and the time in
            // stop_date.
            return SetFlag(conds, "2", "stop_man", "stop_date", "1", errMsg);
        }

        /// <summary>
        /// 删除未审核的方案；已审核、已终止的不删，返回false
        /// </summary>
        public bool DeleteSheet(string planNo)
        {
            // The approve_flag = '0' test leaves approved and stopped plans in place. The result
            // is also false when no plan has this number.
            return DBHelper.ExecuteNonQuery("DELETE FROM t_rm_vip_mkplan WHERE plan_no = @plan_no AND approve_flag = '0'", DBHelper.Param("@plan_no", planNo)) > 0;
        }

        /// <summary>
        /// manColumn and dateColumn are written into the SQL text rather than passed as parameters.
        /// The two callers above pass fixed column names.
        /// </summary>
        private static bool SetFlag(Dictionary<string, string> conds, string flag, string manColumn, string dateColumn, string fromFlag, StringBuilder errMsg)
        {
            try
            {
                // The approve_flag = @from condition is what makes this a guarded step: the result
                // is false when the plan is missing or is in another state. A conds dictionary
                // without oper_id or plan_no throws KeyNotFoundException before the try can catch
                // anything, since only SqlException is caught.
                return DBHelper.ExecuteNonQuery("UPDATE t_rm_vip_mkplan SET approve_flag = @flag, " + manColumn + " = @oper_id, " + dateColumn + " = GETDATE() "
                    + "WHERE plan_no = @plan_no AND approve_flag = @from", DBHelper.Param("@flag", flag), DBHelper.Param("@oper_id", conds["oper_id"]),
                    DBHelper.Param("@plan_no", conds["plan_no"]), DBHelper.Param("@from", fromFlag)) > 0;
            }
            catch (SqlException ex)
            {
                // Database errors are appended to errMsg and reported as false. Other exceptions
                // propagate to the caller.
                errMsg.Append(ex.Message);
                return false;
            }
        }
    }
}
