/*
 * Pages the operator log, joined to operator names and sorted newest first, filtered by LIKE
 * patterns, a time window and the login branch.
 */
using EVMETOR.ISHOP4.DAL;
using EVMETOR.ISHOP4.MODEL;

namespace EVMETOR.ISHOP4.BLL
{
    public partial class RptQueryBll
    {
        /// <summary>
        /// 操作日志（t_sys_operator_log）：操作员、分店、模块、说明按LIKE模式，操作时间在起止之间；
        /// 登录分店（model.SheetNo）不是总部0000时只查本分店的日志。分页填入pageModel并返回它
        /// </summary>
        public PagingBase GetOperLog(RptQuery model, PagingBase pageModel)
        {
            // A null filter becomes %, which matches anything, and ISNULL turns null columns into
            // empty text so % still matches them. Any other value is used as a pattern exactly as
            // given. The SQL reads a null @begin or @end as an open bound, and the end bound is
            // inclusive. SheetNo holds the login branch: empty or 0000 sees every branch, any
            // other value sees only its own.
            return PagingQuery.Fill(pageModel,
                "l.flow_id, l.oper_date, l.oper_id, o.oper_name, l.branch_no, l.computer_name, l.trans_no, l.modify_values, l.modify_type, l.description, l.table_name, l.memo",
                "FROM t_sys_operator_log l LEFT JOIN t_sys_operator o ON o.oper_id = l.oper_id " +
                "WHERE ISNULL(l.oper_id, '') LIKE @oper AND ISNULL(l.branch_no, '') LIKE @branch AND ISNULL(l.trans_no, '') LIKE @tran AND ISNULL(l.description, '') LIKE @desc " +
                "AND (@begin IS NULL OR l.oper_date >= @begin) AND (@end IS NULL OR l.oper_date <= @end) " +
                "AND (ISNULL(@login, '') = '' OR @login = '0000' OR l.branch_no = @login)",
                "l.oper_date DESC", new[] { "oper_date", "oper_id", "branch_no", "trans_no" },
                DBHelper.Param("@oper", model.OperId ?? "%"), DBHelper.Param("@branch", model.BranchNo ?? "%"), DBHelper.Param("@tran", model.TranNo ?? "%"),
                DBHelper.Param("@desc", model.Description ?? "%"), DBHelper.Param("@begin", model.BeginDate), DBHelper.Param("@end", model.EndDate),
                DBHelper.Param("@login", model.SheetNo));
        }
    }
}
