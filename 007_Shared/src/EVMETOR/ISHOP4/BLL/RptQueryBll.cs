/*
 * Lists online connections from t_sys_connection with ROW_NUMBER paging and removes a chosen one
 * through SYSConnectionBll. OrderBy limits the sort column to a whitelist and otherwise uses a
 * default order.
 */
using System;
using System.Data;
using EVMETOR.ISHOP4.DAL;
using EVMETOR.ISHOP4.MODEL;

namespace EVMETOR.ISHOP4.BLL
{
    /// <summary>
    /// 查询报表
    /// </summary>
    public partial class RptQueryBll
    {
        /// <summary>
        /// 在线操作员（t_sys_connection）：按操作员（空为全部）和电脑/IP（LIKE模式）过滤，分页填入pageModel并返回它。
        /// 列出的是当前在线的连接，时段参数不作过滤条件
        /// </summary>
        public PagingBase GetOperOnLine(t_sys_connection model, PagingBase pageModel, DateTime stime, DateTime etime)
        {
            // The oper_id filter is added only when an operator is given. The IP pattern always
            // applies and is % (every address) when IpAddr is null.
            string where = " WHERE ip_addr LIKE @ip" + (string.IsNullOrEmpty(model.OperId) ? string.Empty : " AND oper_id = @oper_id");
            string order = OrderBy(pageModel, "login_time DESC", "guid", "branch_no", "oper_id", "ip_addr", "login_time");
            // A zero or negative page size falls back to 20 rows.
            int size = pageModel.PageSize > 0 ? pageModel.PageSize : 20;
            pageModel.RowCount = Convert.ToInt32(DBHelper.ExecuteScalar("SELECT COUNT(*) FROM t_sys_connection" + where,
                DBHelper.Param("@ip", model.IpAddr ?? "%"), DBHelper.Param("@oper_id", model.OperId ?? string.Empty)));
            // PageIndex is zero-based: with size 20 and PageIndex 2, @first is 40 and @last is 60,
            // so rows rn 41 to 60 are returned.
            pageModel.ResultDt = DBHelper.GetData(
                "SELECT guid, branch_no, oper_id, ip_addr, login_time FROM (SELECT guid, branch_no, oper_id, ip_addr, login_time, ROW_NUMBER() OVER (ORDER BY " + order + ") AS rn " +
                "FROM t_sys_connection" + where + ") t WHERE rn > @first AND rn <= @last ORDER BY rn",
                DBHelper.Param("@ip", model.IpAddr ?? "%"), DBHelper.Param("@oper_id", model.OperId ?? string.Empty),
                DBHelper.Param("@first", pageModel.PageIndex * size), DBHelper.Param("@last", (pageModel.PageIndex + 1) * size));
            return pageModel;
        }

        /// <summary>
        /// 踢出一个在线连接。mac为所选行的“连接GUID\t分店\t操作员”；当前会话（operGuid）不能踢出。成功返回true
        /// </summary>
        public bool ForceLogout(string operGuid, string mac, ref string errmsg)
        {
            // Only the first tab-separated field is used: for "abc\tB01\tx" the guid is abc. A
            // null or empty mac gives an empty guid.
            string guid = (mac ?? string.Empty).Split('\t')[0].Trim();
            if (guid.Length == 0)
            {
                errmsg = "请选择要踢出的账号！";
                return false;
            }
            // Delete skips the row whose guid equals operGuid, so picking the current session
            // removes 0 rows and returns false without setting errmsg.
            return new SYSConnectionBll().Delete(guid, operGuid) > 0;
        }

        /// <summary>
        /// 排序：只接受结果中的列，否则按默认排序
        /// </summary>
        private static string OrderBy(PagingBase pageModel, string defaultOrder, params string[] columns)
        {
            string col = (pageModel.SortExpression ?? string.Empty).Trim();
            // A sort expression that is not exactly one of columns (case-sensitive) falls back to
            // the default, so only listed names reach the ORDER BY text.
            if (Array.IndexOf(columns, col) < 0)
            {
                return defaultOrder;
            }
            // Only DESC in any letter case sorts descending. Anything else, including an empty
            // direction, gives ASC.
            return col + ("DESC".Equals((pageModel.SortDirection ?? string.Empty).Trim(), StringComparison.OrdinalIgnoreCase) ? " DESC" : " ASC");
        }
    }
}
