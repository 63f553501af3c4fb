/*
 * Saves an internal message and one recipient row per branch in a single transaction, then returns
 * the new message id.
 */
using System;
using System.Data.SqlClient;
using EVMETOR.ISHOP4.DAL;
using EVMETOR.ISHOP4.MODEL;

namespace EVMETOR.ISHOP4.BLL
{
    /// <summary>
    /// 站内信
    /// </summary>
    public partial class SYSMailmsgInfoBll
    {
        /// <summary>
        /// 发信：写信件，并给branches（逗号分隔）中每个门店记一条收信；返回信件号
        /// </summary>
        public int InsertMailMsg(t_sys_mailmsg_info model, string branches)
        {
            using (var conn = new SqlConnection(DBHelper.ConnectionString))
            {
                conn.Open();
                using (SqlTransaction trans = conn.BeginTransaction())
                {
                    // SCOPE_IDENTITY() returns the identity created by this insert, which becomes
                    // msg_id for the recipient rows.
                    var cmd = new SqlCommand("INSERT INTO t_sys_mailmsg_info (oper_id, msg_from, msg_subject, msg_detail, oper_date) VALUES (@oper, @from, @subject, @detail, @date) " +
                        "SELECT SCOPE_IDENTITY()", conn, trans);
                    cmd.Parameters.AddRange(new[] { DBHelper.Param("@oper", model.oper_id), DBHelper.Param("@from", model.msg_from), DBHelper.Param("@subject", model.msg_subject),
                        DBHelper.Param("@detail", model.msg_detail), DBHelper.Param("@date", model.oper_date) });
                    // The new id is also written back into model.msg_id.
                    model.msg_id = Convert.ToInt32(cmd.ExecuteScalar());
                    // Empty entries are dropped and names trimmed: "B1,,B2" gives B1 and B2. A
                    // null or empty list saves the message with no recipients. Each recipient
                    // starts unread with '0'.
                    foreach (string branch in (branches ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        var to = new SqlCommand("INSERT INTO t_sys_mailmsg_branch (msg_id, branch_no, read_flag) VALUES (@id, @branch, '0')", conn, trans);
                        to.Parameters.AddRange(new[] { DBHelper.Param("@id", model.msg_id), DBHelper.Param("@branch", branch.Trim()) });
                        to.ExecuteNonQuery();
                    }
                    // If any insert throws, Commit is not reached and disposing the transaction
                    // rolls it back, so no message is left without its recipient rows.
                    trans.Commit();
                    return model.msg_id;
                }
            }
        }
    }
}
