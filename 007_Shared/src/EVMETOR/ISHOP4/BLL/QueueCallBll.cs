/*
 * Runs a queue-ticket system on t_qu_queue. Taking a number inserts a waiting row (state '0')
 * whose number is the counter's prefix plus a three-digit daily sequence. Calling a number sets
 * state '1' and stamps call_date. Requeueing copies a row to the tail and marks the original '3'.
 * Counters come from t_qu_info, which is replaced as a whole for each branch, and branch settings
 * live in t_sys_branch_queue. GetSysValue reads those settings and AddSysParam writes them with
 * update-then-insert. Every "today" filter compares oper_date with DateTime.Today, so the day
 * boundary is the application server's local date.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using EVMETOR.ISHOP4.DAL;
using EVMETOR.ISHOP4.MODEL;

namespace EVMETOR.ISHOP4.BLL
{
    /// <summary>
    /// 排队叫号：取号、叫号、重新排队，服务台与门店叫号参数
    /// </summary>
    public class QueueCallBll
    {
        /// <summary>
        /// Shared select list for GetQueueInfo and both GetQueueByNo overloads, so all three return
        /// tables with the same columns.
        /// </summary>
        private const string QueueColumns = "flow_id, queue_no, sheet_no, branch_no, server_no, state, oper_date, call_date";

        /// <summary>
        /// 取号：服务台的前缀加当日顺序号（三位），状态为等候；返回排队号
        /// </summary>
        public string InsertQueue(string sheet_no, string branch_no, string server_no)
        {
            // Convert.ToString turns a missing row or a NULL prefix into an empty string, so a
            // counter with no t_qu_info row issues bare numbers such as "001".
            string prefix = Convert.ToString(DBHelper.ExecuteScalar("SELECT queue_prefix FROM t_qu_info WHERE branch_no = @branch AND server_no = @server",
                DBHelper.Param("@branch", branch_no), DBHelper.Param("@server", server_no))) ?? string.Empty;
            // Counts every row this counter has had today in any state, requeued copies included,
            // so each requeue also moves the sequence on.
            int count = Convert.ToInt32(DBHelper.ExecuteScalar("SELECT COUNT(*) FROM t_qu_queue WHERE branch_no = @branch AND server_no = @server AND oper_date >= @today",
                DBHelper.Param("@branch", branch_no), DBHelper.Param("@server", server_no), DBHelper.Param("@today", DateTime.Today)));
            // Worked example: prefix "A" and 4 rows already today gives count 4 and number "A005".
            // The "000" format only pads, so the 1000th number of the day becomes "A1000".
            string queueNo = prefix + (count + 1).ToString("000");
            // A null sheet_no is stored as an empty string. oper_date comes from the database
            // clock, and the ticket starts in waiting state '0'.
            DBHelper.ExecuteNonQuery("INSERT INTO t_qu_queue (queue_no, sheet_no, branch_no, server_no, state, oper_date) VALUES (@no, @sheet, @branch, @server, '0', GETDATE())",
                DBHelper.Param("@no", queueNo), DBHelper.Param("@sheet", sheet_no ?? ""), DBHelper.Param("@branch", branch_no), DBHelper.Param("@server", server_no));
            return queueNo;
        }

        /// <summary>当日等候中的排队号</summary>
        public DataTable GetQueueInfo()
        {
            // Returns all branches and counters together, oldest ticket first by flow_id. Called
            // numbers ('1') and replaced originals ('3') drop out because only state '0' is kept.
            return DBHelper.GetData("SELECT " + QueueColumns + " FROM t_qu_queue WHERE state = '0' AND oper_date >= @today ORDER BY flow_id", DBHelper.Param("@today", DateTime.Today));
        }

        /// <summary>门店的叫号参数值（未设置为空字符串）</summary>
        public string GetQueueSetting(string branch_no, string var_id)
        {
            // GetSysValue gives null for a missing setting and DBNull for a NULL value;
            // Convert.ToString turns both into an empty string.
            return Convert.ToString(GetSysValue(var_id, branch_no));
        }

        /// <summary>设置门店的叫号参数</summary>
        public int SetQueueSetting(string branch_no, string var_id, string var_value)
        {
            // Goes through AddSysParam's update-then-insert, so the return is 1 whether the
            // setting was changed or newly created.
            return AddSysParam(new t_sys_branch_queue { branch_no = branch_no, sys_var_id = var_id, sys_var_value = var_value });
        }

        /// <summary>门店的服务台</summary>
        public DataTable GetQuInfo(string branchNo)
        {
            // Counters come back sorted by server_no.
            return DBHelper.GetData("SELECT branch_no, server_no, server_name, queue_prefix FROM t_qu_info WHERE branch_no = @branch ORDER BY server_no", DBHelper.Param("@branch", branchNo));
        }

        /// <summary>保存门店的服务台（整体替换）</summary>
        public int SaveQuInfo(List<t_qu_info> quInfoList, string branch_no)
        {
            // Deletes all of the branch's counters first. A null or empty list therefore leaves
            // the branch with no counters and returns 0.
            DBHelper.ExecuteNonQuery("DELETE FROM t_qu_info WHERE branch_no = @branch", DBHelper.Param("@branch", branch_no));
            int n = 0;
            // A null list is treated as empty rather than throwing.
            foreach (t_qu_info info in quInfoList ?? new List<t_qu_info>())
            {
                n += DBHelper.ExecuteNonQuery("INSERT INTO t_qu_info (branch_no, server_no, server_name, queue_prefix) VALUES (@branch, @server, @name, @prefix)",
                    DBHelper.Param("@branch", branch_no), DBHelper.Param("@server", info.server_no), DBHelper.Param("@name", info.server_name), DBHelper.Param("@prefix", info.queue_prefix ?? ""));
            }
            // Returns the number of counters inserted, not the number deleted.
            return n;
        }

        /// <summary>门店当日的储值流水（叫号屏显示）</summary>
        public DataTable GetVipStoredFlow(string branchNo)
        {
            // Filters on the card's own branch in t_rm_vip_info, not on where the stored-value
            // entry was made, and keeps only entries dated today.
            return DBHelper.GetData("SELECT s.flow_id, s.card_id, s.flow_no, s.oper_type, s.sav_amt, s.ope_date FROM t_rm_vip_savelist s JOIN t_rm_vip_info v ON v.card_id = s.card_id " +
                "WHERE v.branch_no = @branch AND s.ope_date >= @today ORDER BY s.flow_id", DBHelper.Param("@branch", branchNo), DBHelper.Param("@today", DateTime.Today));
        }

        /// <summary>
        /// 按排队号查：validQuTime时只查QueueDuration分钟内取的号，validState时只查等候中的号
        /// </summary>
        public DataTable GetQueueByNo(string queueNo, bool validQuTime, bool validState, int QueueDuration)
        {
            // Each flag is sent as 1 or 0, and a 0 makes its SQL clause true, switching that
            // filter off. Example: QueueDuration 30 at 10:00 keeps only tickets taken since 09:30.
            // Sorting is newest first, so a requeued copy comes before its original.
            return DBHelper.GetData("SELECT " + QueueColumns + " FROM t_qu_queue WHERE queue_no = @no AND (@validTime = 0 OR oper_date >= @since) AND (@validState = 0 OR state = '0') ORDER BY flow_id DESC",
                DBHelper.Param("@no", queueNo), DBHelper.Param("@validTime", validQuTime ? 1 : 0), DBHelper.Param("@since", DateTime.Now.AddMinutes(-QueueDuration)),
                DBHelper.Param("@validState", validState ? 1 : 0));
        }

        /// <summary>按排队号（空为全部）、状态（空为全部）与取号时间查排队记录</summary>
        public DataTable GetQueueByNo(string queueNo, string state, DateTime startDate, DateTime endDate)
        {
            // A null or empty queueNo or state disables that filter. Both date bounds are
            // inclusive.
            return DBHelper.GetData("SELECT " + QueueColumns + " FROM t_qu_queue WHERE (@no = '' OR queue_no = @no) AND (@state = '' OR state = @state) AND oper_date >= @start AND oper_date <= @end ORDER BY flow_id",
                DBHelper.Param("@no", queueNo ?? ""), DBHelper.Param("@state", state ?? ""), DBHelper.Param("@start", startDate), DBHelper.Param("@end", endDate));
        }

        /// <summary>排在这个号前面等候的人数</summary>
        public int GetQueueWaitNum(string branch_no, string server_no, string queue_no)
        {
            // MAX(flow_id) picks the newest row for the number, which after a requeue is the copy
            // at the tail. Only earlier waiting rows from today at the same counter are counted.
            // If the number has no row, the subquery yields NULL, nothing compares as less, and
            // the count is 0.
            return Convert.ToInt32(DBHelper.ExecuteScalar("SELECT COUNT(*) FROM t_qu_queue WHERE branch_no = @branch AND server_no = @server AND state = '0' AND oper_date >= @today " +
                "AND flow_id < (SELECT MAX(flow_id) FROM t_qu_queue WHERE branch_no = @branch AND server_no = @server AND queue_no = @no)",
                DBHelper.Param("@branch", branch_no), DBHelper.Param("@server", server_no), DBHelper.Param("@today", DateTime.Today), DBHelper.Param("@no", queue_no)));
        }

        /// <summary>改排队号的状态（叫号时记叫号时间）</summary>
        public int UpdateQueueState(long queueFlowID, string state)
        {
            // Only state '1' overwrites call_date; any other state keeps the existing value.
            // Returns 0 when no row has this flow_id.
            return DBHelper.ExecuteNonQuery("UPDATE t_qu_queue SET state = @state, call_date = CASE WHEN @state = '1' THEN GETDATE() ELSE call_date END WHERE flow_id = @id",
                DBHelper.Param("@state", state), DBHelper.Param("@id", queueFlowID));
        }

        /// <summary>重新排队：原号码排到队尾，重新等候</summary>
        public int Requeue(t_qu_queue queue)
        {
            // INSERT…SELECT copies the row with a new flow_id, state '0' and the current time, so
            // it sorts behind every ticket already waiting. If the flow_id doesn't exist, nothing
            // is inserted and n is 0.
            int n = DBHelper.ExecuteNonQuery("INSERT INTO t_qu_queue (queue_no, sheet_no, branch_no, server_no, state, oper_date) " +
                "SELECT queue_no, sheet_no, branch_no, server_no, '0', GETDATE() FROM t_qu_queue WHERE flow_id = @id", DBHelper.Param("@id", queue.flow_id));
            if (n > 0)
            {
                // The original is marked '3' only after the copy exists, so a failed copy leaves
                // the ticket still waiting in its old place.
                DBHelper.ExecuteNonQuery("UPDATE t_qu_queue SET state = '3' WHERE flow_id = @id", DBHelper.Param("@id", queue.flow_id));
            }
            return n;
        }

        /// <summary>排队号的状态（没有为null）</summary>
        public object GetQueueState(long queueFlowID)
        {
            // Returns null when no row has this flow_id, otherwise the state value as stored.
            return DBHelper.ExecuteScalar("SELECT state FROM t_qu_queue WHERE flow_id = @id", DBHelper.Param("@id", queueFlowID));
        }

        /// <summary>门店的叫号参数（没有为null）</summary>
        public object GetSysValue(string id, string branchNo)
        {
            // Returns null when the setting has no row, and DBNull when the row exists with a NULL
            // value.
            return DBHelper.ExecuteScalar("SELECT sys_var_value FROM t_sys_branch_queue WHERE branch_no = @branch AND sys_var_id = @id", DBHelper.Param("@branch", branchNo), DBHelper.Param("@id", id));
        }

        /// <summary>写入门店的叫号参数（已有则修改）</summary>
        public int AddSysParam(t_sys_branch_queue queue)
        {
            // A null value is stored as an empty string. The insert below builds its own
            // parameters instead of reusing this array.
            SqlParameter[] ps = { DBHelper.Param("@branch", queue.branch_no), DBHelper.Param("@id", queue.sys_var_id), DBHelper.Param("@value", queue.sys_var_value ?? "") };
            // An update that touches 0 rows means the setting doesn't exist yet for this branch.
            int n = DBHelper.ExecuteNonQuery("UPDATE t_sys_branch_queue SET sys_var_value = @value WHERE branch_no = @branch AND sys_var_id = @id", ps);
            if (n == 0)
            {
                n = DBHelper.ExecuteNonQuery("INSERT INTO t_sys_branch_queue (branch_no, sys_var_id, sys_var_value) VALUES (@branch, @id, @value)",
                    DBHelper.Param("@branch", queue.branch_no), DBHelper.Param("@id", queue.sys_var_id), DBHelper.Param("@value", queue.sys_var_value ?? ""));
            }
            return n;
        }

        /// <summary>门店的多个叫号参数</summary>
        public DataTable GetSysValues(string branchNo, string[] keys)
        {
            // Each key gets its own numbered parameter. Keys {"a","b"} produce @k0, @k1 and the
            // clause IN (@k0, @k1).
            var ps = new List<SqlParameter> { DBHelper.Param("@branch", branchNo) };
            var names = new List<string>();
            // A null keys array throws here on keys.Length.
            for (int i = 0; i < keys.Length; i++)
            {
                names.Add("@k" + i);
                ps.Add(DBHelper.Param("@k" + i, keys[i]));
            }
            // An empty keys array adds no IN clause, so every setting of the branch is returned.
            return DBHelper.GetData("SELECT sys_var_id, sys_var_value FROM t_sys_branch_queue WHERE branch_no = @branch" +
                (names.Count == 0 ? "" : " AND sys_var_id IN (" + string.Join(", ", names) + ")"), ps.ToArray());
        }

        /// <summary>操作员</summary>
        public DataTable GetOperatorInfo(string operId)
        {
            return DBHelper.GetData("SELECT oper_id, oper_name, branch_no, oper_status FROM t_sys_operator WHERE oper_id = @oper", DBHelper.Param("@oper", operId));
        }

        /// <summary>门店</summary>
        public DataTable GetBranchInfo(string branchNo)
        {
            return DBHelper.GetData("SELECT branch_no, branch_name FROM t_bd_branch_info WHERE branch_no = @branch", DBHelper.Param("@branch", branchNo));
        }

        /// <summary>所有门店</summary>
        public DataTable GetBranchList()
        {
            return DBHelper.GetData("SELECT branch_no, branch_name FROM t_bd_branch_info ORDER BY branch_no");
        }
    }
}
