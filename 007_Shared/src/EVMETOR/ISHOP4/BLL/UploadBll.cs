/*
 * Writes till uploads into SQL Server tables: sale and payment flows with optional lottery and
 * online-payment tables, operator logs, cashier reconciliations, function operations, and offline
 * card transactions. InsertRows inserts an uploaded DataTable column by column. It keeps only the
 * columns that the target table also has and leaves out the table's identity column. For sale
 * data, NewFlows first works out which branch+flow keys are not yet in t_rm_saleflow, and OfFlows
 * uses that set to filter the rows of every related table, so a flow stored earlier is skipped
 * everywhere. Each upload runs inside InTransaction on one connection, so its writes commit
 * together or not at all.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using EVMETOR.ISHOP4.DAL;
using EVMETOR.ISHOP4.MODEL;
using Newtonsoft.Json;

namespace EVMETOR.ISHOP4.BLL
{
    /// <summary>
    /// 收款机上传：销售流水、付款流水、彩票中奖、操作日志、收银对账、功能操作、断网交易。
    /// 上传的表按列名写入同名列（表中没有的列不要）；已上传过的销售流水（门店+流水号）不重复写入。
    /// </summary>
    public partial class UploadBll
    {
        #region 写表

        /// <summary>
        /// Ties the command to the given connection and transaction. SqlClient refuses to run a
        /// command on a connection with a pending local transaction unless the command carries that
        /// transaction, so every statement inside an InTransaction callback goes through here.
        /// </summary>
        private static SqlCommand Cmd(SqlConnection conn, SqlTransaction trans, string sql, params SqlParameter[] ps)
        {
            var cmd = new SqlCommand(sql, conn, trans);
            cmd.Parameters.AddRange(ps);
            return cmd;
        }

        /// <summary>表的列名（小写→表中写法）</summary>
        private static Dictionary<string, string> Columns(SqlConnection conn, SqlTransaction trans, string table)
        {
            // WHERE 1 = 0 returns no rows, so only the schema is read to collect the column names.
            // The table name is concatenated, not bound, so it must be a literal table name.
            using (SqlDataReader reader = Cmd(conn, trans, "SELECT * FROM " + table + " WHERE 1 = 0").ExecuteReader())
            {
                // Case-insensitive keys let an uploaded column named FLOW_NO match flow_no, while
                // the value keeps the table's own spelling for the INSERT column list.
                var cols = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                for (int i = 0; i < reader.FieldCount; i++)
                {
                    cols[reader.GetName(i)] = reader.GetName(i);
                }
                return cols;
            }
        }

        /// <summary>
        /// 把行写入表：取上传表与目标表都有的列，identity为目标表的自增列（不写）；返回写入行数
        /// </summary>
        private static int InsertRows(SqlConnection conn, SqlTransaction trans, string table, string identity, DataTable data, IEnumerable<DataRow> rows)
        {
            Dictionary<string, string> cols = Columns(conn, trans, table);
            // The identity column is excluded because SQL Server rejects explicit values for it
            // unless IDENTITY_INSERT is on. Example: the upload has flow_id, branch_no, flow_no
            // and extra, and the table has flow_id (identity), branch_no and flow_no, so used
            // becomes branch_no, flow_no.
            List<DataColumn> used = data.Columns.Cast<DataColumn>()
                .Where(c => cols.ContainsKey(c.ColumnName) && !string.Equals(c.ColumnName, identity, StringComparison.OrdinalIgnoreCase)).ToList();
            // With no shared columns there is nothing to insert, so the rows are not enumerated
            // and 0 is returned.
            if (used.Count == 0)
            {
                return 0;
            }
            // Parameters are named by position. With used = branch_no, flow_no the SQL becomes
            // INSERT INTO t (branch_no, flow_no) VALUES (@p0, @p1).
            string sql = "INSERT INTO " + table + " (" + string.Join(", ", used.Select(c => cols[c.ColumnName])) + ") VALUES (" +
                string.Join(", ", used.Select((c, i) => "@p" + i)) + ")";
            int n = 0;
            foreach (DataRow row in rows)
            {
                // Each row gets its own INSERT with newly built parameters taken from that row. n
                // adds up the affected counts, one per inserted row.
                n += Cmd(conn, trans, sql, used.Select((c, i) => DBHelper.Param("@p" + i, row[c])).ToArray()).ExecuteNonQuery();
            }
            return n;
        }

        /// <summary>
        /// A null table writes nothing and counts as 0.
        /// </summary>
        private static int InsertRows(SqlConnection conn, SqlTransaction trans, string table, string identity, DataTable data)
        {
            return data == null ? 0 : InsertRows(conn, trans, table, identity, data, data.Rows.Cast<DataRow>());
        }

        /// <summary>在一个事务中执行</summary>
        private static T InTransaction<T>(Func<SqlConnection, SqlTransaction, T> work)
        {
            // If work throws, Commit is skipped, and disposing the uncommitted transaction rolls
            // back everything done in the callback.
            using (var conn = new SqlConnection(DBHelper.ConnectionString))
            {
                conn.Open();
                using (SqlTransaction trans = conn.BeginTransaction())
                {
                    T result = work(conn, trans);
                    trans.Commit();
                    return result;
                }
            }
        }

        private static string Text(DataRow row, string column)
        {
            // A missing column gives an empty string, and Convert.ToString turns DBNull into an
            // empty string too. Trimming removes padding from char columns, so keys compare equal.
            return row.Table.Columns.Contains(column) ? Convert.ToString(row[column]).Trim() : string.Empty;
        }

        /// <summary>"@名0, @名1…"与对应参数</summary>
        private static string InList<T>(string name, IList<T> values, List<SqlParameter> ps)
        {
            // Each value gets its own parameter. For name f and two values, @f0 and @f1 are added
            // to ps and "@f0, @f1" is returned. Every caller returns early on an empty list,
            // because an empty IN () is invalid SQL.
            for (int i = 0; i < values.Count; i++)
            {
                ps.Add(DBHelper.Param("@" + name + i, values[i]));
            }
            return string.Join(", ", values.Select((v, i) => "@" + name + i));
        }

        #endregion

        #region 销售流水

        /// <summary>
        /// 上传的销售流水中尚未上传过的流水号（门店+流水号）
        /// </summary>
        private static HashSet<string> NewFlows(SqlConnection conn, SqlTransaction trans, DataTable saleFlow)
        {
            // Keys are branch|flow, the same trimmed text and separator that OfFlows builds. Both
            // places must stay in step.
            var flows = new HashSet<string>();
            foreach (DataRow row in saleFlow.Rows)
            {
                string branch = Text(row, "branch_no"), flow = Text(row, "flow_no");
                // Every lookup runs before any insert. A flow repeated on several rows of the same
                // upload is checked each time, collapses to one key in the HashSet, and all of its
                // rows are kept.
                object n = Cmd(conn, trans, "SELECT COUNT(*) FROM t_rm_saleflow WHERE branch_no = @branch AND flow_no = @flow",
                    DBHelper.Param("@branch", branch), DBHelper.Param("@flow", flow)).ExecuteScalar();
                if (Convert.ToInt32(n) == 0)
                {
                    flows.Add(branch + "|" + flow);
                }
            }
            return flows;
        }

        /// <summary>
        /// The filter is lazy, so it is evaluated only when InsertRows enumerates the rows.
        /// </summary>
        private static IEnumerable<DataRow> OfFlows(DataTable table, HashSet<string> flows)
        {
            return table.Rows.Cast<DataRow>().Where(r => flows.Contains(Text(r, "branch_no") + "|" + Text(r, "flow_no")));
        }

        /// <summary>上传销售数据的可选表：表名→写入的表</summary>
        private static readonly Dictionary<string, string> OptionalTables = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { "Lottery", "t_rm_lottery_flow" }, { "LotteryLoss", "t_rm_lottery_loss" }, { "NoAcc", "t_rm_noacc_flow" }
        };

        /// <summary>
        /// 上传销售数据：销售流水、付款流水，及可选表按表名写入彩票中奖(Lottery)、中奖未兑奖(LotteryLoss)、在线支付记录(NoAcc)，
        /// 其它表名不写；已上传过的流水跳过
        /// </summary>
        public bool UploadSaleData(DataTable saleFlow, DataTable payFlow, DataTable lottery, DataTable lotteryLoss, DataTable noAcc)
        {
            // Returns true once the transaction commits, and any failure throws instead of
            // returning false. saleFlow must not be null, because NewFlows reads its rows.
            return InTransaction((conn, trans) =>
            {
                HashSet<string> flows = NewFlows(conn, trans, saleFlow);
                InsertRows(conn, trans, "t_rm_saleflow", "flow_id", saleFlow, OfFlows(saleFlow, flows));
                if (payFlow != null)
                {
                    // Payment rows are filtered by the sale-flow keys. Payments for a flow that
                    // was already uploaded, or that is not in saleFlow at all, are dropped. com_no
                    // is treated as the identity column of t_rm_payflow.
                    InsertRows(conn, trans, "t_rm_payflow", "com_no", payFlow, OfFlows(payFlow, flows));
                }
                foreach (DataTable optional in new[] { lottery, lotteryLoss, noAcc })
                {
                    string table;
                    // The target table is chosen by the DataTable's TableName, not by the
                    // argument's position. A table named NoAcc passed as lottery still goes to
                    // t_rm_noacc_flow, and a table with any other name is skipped.
                    if (optional != null && OptionalTables.TryGetValue(optional.TableName, out table))
                    {
                        InsertRows(conn, trans, table, "flow_id", optional, OfFlows(optional, flows));
                    }
                }
                return true;
            });
        }

        /// <summary>
        /// 上传销售数据（只有销售流水）；已上传过的流水跳过
        /// </summary>
        public bool UploadSaleData2(DataTable saleFlow)
        {
            return UploadSaleData(saleFlow, null, null, null, null);
        }

        /// <summary>
        /// 当前上传最大天数（系统参数UploadMaxDays）
        /// </summary>
        public DataTable UploadMaxDays()
        {
            // Returns the raw setting rows, which is an empty table if the parameter is not set.
            return DBHelper.GetData("SELECT sys_var_value FROM t_sys_system WHERE sys_var_id = @id", DBHelper.Param("@id", "UploadMaxDays"));
        }

        /// <summary>
        /// 修改中奖未兑奖流水的兑奖状态
        /// </summary>
        public bool UpdateLotteryLoss(List<string> flow_nos, bool isCash)
        {
            if (flow_nos == null || flow_nos.Count == 0)
            {
                return true;
            }
            // true is stored as '1' and false as '0'. cash_date is set to the server time in both
            // cases.
            var ps = new List<SqlParameter> { DBHelper.Param("@flag", isCash ? "1" : "0") };
            DBHelper.ExecuteNonQuery("UPDATE t_rm_lottery_loss SET cash_flag = @flag, cash_date = GETDATE() WHERE flow_no IN (" + InList("f", flow_nos, ps) + ")", ps.ToArray());
            return true;
        }

        /// <summary>
        /// 历史销售流水上传成功：按流水ID标为已上传
        /// </summary>
        public bool UpgradeHistoryUploadSuccess(decimal[] ids)
        {
            if (ids == null || ids.Length == 0)
            {
                return true;
            }
            var ps = new List<SqlParameter>();
            // The cast from decimal to long drops any fraction, so an id of 12.7 is matched as 12.
            DBHelper.ExecuteNonQuery("UPDATE t_rm_saleflow SET upload_flag = '1' WHERE flow_id IN (" + InList("id", ids.Select(i => (long)i).ToList(), ps) + ")", ps.ToArray());
            return true;
        }

        #endregion

        #region 日志、对账、功能操作

        /// <summary>
        /// 上传操作员日志
        /// </summary>
        public bool UploadOperatorLog(DataTable operLog)
        {
            // The >= 0 check holds for a count of 0, so a null or empty table still returns true
            // once committed.
            return InTransaction((conn, trans) => InsertRows(conn, trans, "t_sys_operator_log", "flow_id", operLog) >= 0);
        }

        /// <summary>
        /// 上传收银员对账记录
        /// </summary>
        public bool UploadPosAccount(DataTable account)
        {
            return InTransaction((conn, trans) => InsertRows(conn, trans, "t_rm_account_record", "flow_id", account) >= 0);
        }

        /// <summary>
        /// 上传网点功能操作记录
        /// </summary>
        public bool UploadPosFuncOper(DataTable dtFuncRecord)
        {
            return InTransaction((conn, trans) => InsertRows(conn, trans, "t_rm_pos_func_oper", "flow_id", dtFuncRecord) >= 0);
        }

        #endregion

        #region 其它

        /// <summary>
        /// 微信openid对应的会员及其门店的店铺编码
        /// </summary>
        public DataTable GetSubShopid(List<string> openIds)
        {
            if (openIds == null || openIds.Count == 0)
            {
                // Returns null, not an empty table, when no ids are given, so callers must check
                // for null.
                return null;
            }
            var ps = new List<SqlParameter>();
            // The LEFT JOIN keeps members whose branch has no branch record, and shop_id is then
            // null. An openid with no member produces no row.
            return DBHelper.GetData("SELECT v.wx_id, v.card_id, v.branch_no, b.shop_id FROM t_rm_vip_info v LEFT JOIN t_bd_branch_info b ON b.branch_no = v.branch_no " +
                "WHERE v.wx_id IN (" + InList("o", openIds, ps) + ")", ps.ToArray());
        }

        /// <summary>
        /// 数据库版本
        /// </summary>
        public string GetSqlVersion()
        {
            return Convert.ToString(DBHelper.ExecuteScalar("SELECT @@VERSION"));
        }

        /// <summary>
        /// 数据库升级版本号（系统参数UpdateVersionNum，没有时为0）
        /// </summary>
        public int GetUpdateVersionNum()
        {
            int num;
            // A value that is not a number also falls back to 0, so "v2" gives 0.
            return int.TryParse(CommonBLL.GetSystemValue("UpdateVersionNum", "0"), out num) ? num : 0;
        }

        /// <summary>
        /// 门店名称
        /// </summary>
        public string GetBranchName(string branchNo)
        {
            // An unknown branch makes ExecuteScalar return null, and Convert.ToString turns that
            // into an empty string.
            return Convert.ToString(DBHelper.ExecuteScalar("SELECT branch_name FROM t_bd_branch_info WHERE branch_no = @branch", DBHelper.Param("@branch", branchNo)));
        }

        #endregion

        #region 断网交易

        /// <summary>
        /// 上传断网交易（JSON的CavDetail列表）
        /// </summary>
        public void UploadCavData(string data)
        {
            // A JSON null deserializes to null and is replaced by an empty list, which commits an
            // empty transaction.
            UploadCavData(JsonConvert.DeserializeObject<List<CavDetail>>(data) ?? new List<CavDetail>());
        }

        /// <summary>
        /// 上传断网交易：记入待处理表（已有的流水号不重复记）
        /// </summary>
        public void UploadCavData(List<CavDetail> cavInfo)
        {
            InTransaction((conn, trans) =>
            {
                foreach (CavDetail cav in cavInfo)
                {
                    // NOT EXISTS skips a record already stored with the same branch, flow and
                    // card; pos_id is not part of that key. Inside one transaction, a duplicate
                    // later in the same list sees the earlier insert and is skipped too. New rows
                    // start with resolve_flag '0'.
                    Cmd(conn, trans, "INSERT INTO t_rm_cav_flow (branch_no, pos_id, flow_no, card_id, cav_amt, oper_id, oper_date, resolve_flag) " +
                        "SELECT @branch, @pos, @flow, @card, @amt, @oper, @date, '0' WHERE NOT EXISTS (SELECT 1 FROM t_rm_cav_flow WHERE branch_no = @branch AND flow_no = @flow AND card_id = @card)",
                        DBHelper.Param("@branch", cav.branch_no), DBHelper.Param("@pos", cav.pos_id), DBHelper.Param("@flow", cav.flow_no), DBHelper.Param("@card", cav.card_id),
                        DBHelper.Param("@amt", cav.cav_amt), DBHelper.Param("@oper", cav.oper_id), DBHelper.Param("@date", cav.oper_date)).ExecuteNonQuery();
                }
                return true;
            });
        }

        /// <summary>
        /// 处理收款机上传的断网交易：记入会员储值消费流水（oper_type 5 消费），标为已处理
        /// </summary>
        public void UploadCavResolve(string branchNo, string posId)
        {
            InTransaction((conn, trans) =>
            {
                // A local function builds new parameters for each command, because one
                // SqlParameter can belong to only one command's collection.
                SqlParameter[] ps() => new[] { DBHelper.Param("@branch", branchNo), DBHelper.Param("@pos", posId) };
                // Copies every unresolved offline record of this branch and till into the
                // stored-value list as oper_type '5', with cav_amt as the amount.
                Cmd(conn, trans, "INSERT INTO t_rm_vip_savelist (card_id, branch_no, oper_id, oper_type, ope_date, sav_amt, flow_no, oper_des) " +
                    "SELECT card_id, branch_no, oper_id, '5', oper_date, cav_amt, flow_no, '断网交易' FROM t_rm_cav_flow WHERE branch_no = @branch AND pos_id = @pos AND resolve_flag = '0'", ps()).ExecuteNonQuery();
                // Uses the same filter as the insert, inside the same transaction, so the rows
                // just copied are marked resolved and are not copied again on the next call.
                return Cmd(conn, trans, "UPDATE t_rm_cav_flow SET resolve_flag = '1', resolve_date = GETDATE() WHERE branch_no = @branch AND pos_id = @pos AND resolve_flag = '0'", ps()).ExecuteNonQuery();
            });
        }

        #endregion
    }
}
