/*
 * Builds the SELECT statements that fetch pending notices from mess_t_vip_message, joined to
 * member data and, for recharge and count-recharge notices, to their source tables. Each query on
 * the queue keeps only send_flag '0' rows and orders by an ascending id, so rows come back oldest
 * first. The recharge, count-recharge and points queries also read a breakpoint through getBreakpo
 * and add a flow_id > @point filter only when one exists. The balance-reminder and new-card
 * queries rely on send_flag alone. Three private helpers return SQL text instead of running it.
 */
using System.Data;
using System.Data.SqlClient;
using System.Text;
using DAL;

namespace BLL
{
    /// <summary>
    /// 各项通知取待发送数据的查询
    /// <para>待发送的会员通知由数据库在业务发生时写入 mess_t_vip_message（send_flag = '0'），oper_type 表示通知类别：
    /// V 储值余额提醒，1 储值卡充值，3 计次充值，C 新办会员，9 积分满，R 剩余积分满，8 宝宝生日（7 会员生日、5 储值卡付款等见原有查询）。</para>
    /// </summary>
    public partial class DataOfSqlServer
    {
        /// <summary>
        /// 储值余额提醒：待发的余额提醒消息及会员加密余额。
        /// 余额是加密保存的，是否低于 lowerAmt 由调用方解密后比较，查询不按金额过滤。
        /// </summary>
        /// <param name="lowerAmt">余额下限（元）</param>
        public DataTable GetVipSaveScore(int lowerAmt)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(" select ms.flow_id, v.card_id, v.card_no, v.vip_name, v.mobile, v.residual_amt ");
            sb.Append(" from mess_t_vip_message ms inner join t_rm_vip_info v on ms.card_id=v.card_id ");
            // card_status '0' limits results to members with that status, so queued notices for
            // other members are never returned by this query.
            sb.Append(" where ms.oper_type='V' and ms.send_flag='0' and v.card_status='0' ");
            sb.Append(" order by ms.flow_id ");

            ModSqlExecute mse = new ModSqlExecute();
            mse.Add(new SqlTranParm { strSql = sb.ToString() });
            return mse.SelectData();
        }

        /// <summary>
        /// 储值卡充值：时间范围内、断点之后的充值流水（t_rm_vip_savelist oper_type '1'）及其待发消息
        /// </summary>
        public DataTable GetCardSave(string beginTitem, string endTitem, int allsalehh)
        {
            // 充值断点与储值消费共用储值流水表，类型为 "2"
            string bp = getBreakpo("t_rm_vip_savelist", "2");

            StringBuilder sb = new StringBuilder();
            // Grouping by flow_no and the queue row folds the several savelist rows of one
            // recharge into a single result, whose flow_id is the largest of them. Ordering by
            // that value returns recharges in ascending id order.
            sb.Append(" SELECT A.card_id, A.card_no, A.vip_name, A.mobile, b.flow_no as flow_no, MAX(b.flow_id) as flow_id, ms.flow_id as msflowid ");
            sb.Append(" FROM t_rm_vip_info as A inner join t_rm_vip_savelist b on A.card_id=b.card_id ");
            sb.Append(" inner join mess_t_vip_message ms on b.card_id=ms.card_id and b.flow_no=ms.flow_no ");
            sb.Append(" WHERE b.oper_type='1' and ms.oper_type='1' and ms.send_flag='0' and b.com_flag='0' and A.card_status='0' ");
            sb.Append(" and b.ope_date >= @beginTitem and b.ope_date <= @endTitem ");
            // datediff in hours counts hour boundaries crossed, so 10:59 to 11:01 already counts
            // as 1. With allsalehh set to 24, a row is kept while at most 24 boundaries lie
            // between it and now.
            sb.Append(" and datediff(hh, b.ope_date, GETDATE())<=@allsalehh ");
            // When there is no breakpoint, @point is still bound below, but the statement text
            // never refers to it.
            if (!string.IsNullOrEmpty(bp))
            {
                sb.Append(" and b.flow_id>@point ");
            }
            sb.Append(" group by A.card_id, A.card_no, A.vip_name, A.mobile, b.flow_no, ms.flow_id ");
            sb.Append(" order by MAX(b.flow_id) ");

            SqlParameter[] parms = new SqlParameter[] {
                new SqlParameter("@allsalehh",allsalehh),
                new SqlParameter("@point",bp),
                new SqlParameter("@beginTitem",beginTitem ?? string.Empty),
                new SqlParameter("@endTitem",endTitem ?? string.Empty)
            };
            ModSqlExecute mse = new ModSqlExecute();
            mse.Add(new SqlTranParm { strSql = sb.ToString(), Parm = parms });
            return mse.SelectData();
        }

        /// <summary>
        /// 计次充值：时间范围内的计次充值单（t_rm_vip_stored）及其待发消息（oper_type '3'），
        /// flow_id 为消息流水号，断点（t_rm_vip_stored 类型 "0"）记录的也是消息流水号
        /// </summary>
        public DataTable GetjiciSave(string beginTitem, string endTitem, int allsalehh)
        {
            string bp = getBreakpo("t_rm_vip_stored", "0");

            StringBuilder sb = new StringBuilder();
            // distinct removes duplicate rows that the joins produce when several rows match the
            // same sheet and message.
            sb.Append(" select distinct ms.flow_id, s.card_id, v.vip_name, v.mobile, s.sheet_no as flow_no, s.oper_date, ");
            sb.Append(" s.valid_date as expire_date, si.server_name, branch.branch_name ");
            sb.Append(" from t_rm_vip_stored s ");
            sb.Append(" inner join mess_t_vip_message ms on ms.card_id=s.card_id and ms.flow_no=s.sheet_no ");
            sb.Append(" inner join t_rm_vip_info v on v.card_id=s.card_id ");
            sb.Append(" left join t_rm_vip_storedinfo si on si.server_no=s.server_no ");
            // Branches are matched on the first four characters of the sheet's branch_no. The left
            // joins keep the row, with a null branch_name or server_name, when no match is found.
            sb.Append(" left join t_bd_branch_info branch on left(s.branch_no,4)=branch.branch_no ");
            sb.Append(" where ms.oper_type='3' and ms.send_flag='0' and v.card_status='0' ");
            sb.Append(" and s.oper_date >= @beginTitem and s.oper_date <= @endTitem ");
            sb.Append(" and datediff(hh, s.oper_date, GETDATE())<=@allsalehh ");
            if (!string.IsNullOrEmpty(bp))
            {
                // Here the breakpoint is compared with the queue row id, whereas GetCardSave
                // compares it with the savelist id.
                sb.Append(" and ms.flow_id>@point ");
            }
            sb.Append(" order by ms.flow_id ");

            SqlParameter[] parms = new SqlParameter[] {
                new SqlParameter("@allsalehh",allsalehh),
                new SqlParameter("@point",bp),
                new SqlParameter("@beginTitem",beginTitem ?? string.Empty),
                new SqlParameter("@endTitem",endTitem ?? string.Empty)
            };
            ModSqlExecute mse = new ModSqlExecute();
            mse.Add(new SqlTranParm { strSql = sb.ToString(), Parm = parms });
            return mse.SelectData();
        }

        /// <summary>
        /// 新办会员：待发的新办卡消息（oper_type 'C'），oper_date 为办卡时间，时间范围由调用方判断
        /// </summary>
        public DataTable GetVipNewCard()
        {
            StringBuilder sb = new StringBuilder();
            // No breakpoint is read, so only send_flag keeps a notice from being returned a second
            // time.
            sb.Append(" select ms.flow_id, v.card_id, v.card_no, v.vip_name, v.mobile, ms.oper_date ");
            sb.Append(" from mess_t_vip_message ms inner join t_rm_vip_info v on ms.card_id=v.card_id ");
            sb.Append(" where ms.oper_type='C' and ms.send_flag='0' and v.card_status='0' ");
            sb.Append(" order by ms.flow_id ");

            ModSqlExecute mse = new ModSqlExecute();
            mse.Add(new SqlTranParm { strSql = sb.ToString() });
            return mse.SelectData();
        }

        /// <summary>
        /// 会员剩余积分满：待发消息（oper_type 'R'）中剩余积分（acc_num - dec_num）不低于 accNum 的会员
        /// </summary>
        /// <param name="accNum">积分下限</param>
        public DataTable GetRemainderIntegral(int accNum)
        {
            // The subtraction is passed as text so that it serves both as the selected
            // RemainderIntegral column and as the left side of the >= filter.
            return GetQueuedVipByAcc("R", "1", "ISNULL(v.acc_num,0)-ISNULL(v.dec_num,0)", "RemainderIntegral", accNum);
        }

        /// <summary>
        /// 会员积分满X分：待发消息（oper_type '9'）中积分（acc_num）不低于 accNum 的会员
        /// </summary>
        /// <param name="accNum">积分下限</param>
        public DataTable GetObjpoAllList5(int accNum)
        {
            return GetQueuedVipByAcc("9", "2", "ISNULL(v.acc_num,0)", "acc_num", accNum);
        }

        /// <summary>
        /// 某类积分通知的待发消息中，积分（accExpr）不低于 accNum 的会员；断点记在 t_rm_vip_info 的 breakType 类型下
        /// </summary>
        private DataTable GetQueuedVipByAcc(string operType, string breakType, string accExpr, string accAlias, int accNum)
        {
            string bp = getBreakpo("t_rm_vip_info", breakType);

            StringBuilder sb = new StringBuilder();
            sb.Append(" select ms.flow_id, v.card_id, v.card_no, v.vip_name, v.mobile, ");
            // The expression is written twice, here and in the WHERE clause, because SQL Server
            // cannot refer to a select-list alias in WHERE. With type R and accNum 100, a member
            // with 150 earned and 40 used has 110 left and is returned.
            sb.Append(" " + accExpr + " as " + accAlias + " ");
            sb.Append(" from mess_t_vip_message ms inner join t_rm_vip_info v on ms.card_id=v.card_id ");
            sb.Append(" where ms.oper_type=@operType and ms.send_flag='0' and v.card_status='0' ");
            sb.Append(" and " + accExpr + " >= @accNum ");
            if (!string.IsNullOrEmpty(bp))
            {
                sb.Append(" and ms.flow_id>@point ");
            }
            sb.Append(" order by ms.flow_id ");

            SqlParameter[] parms = new SqlParameter[] {
                new SqlParameter("@operType",operType),
                new SqlParameter("@accNum",accNum),
                new SqlParameter("@point",bp)
            };
            ModSqlExecute mse = new ModSqlExecute();
            mse.Add(new SqlTranParm { strSql = sb.ToString(), Parm = parms });
            return mse.SelectData();
        }

        /// <summary>
        /// 拼Sql语句
        /// <para>储值卡付款短信（oper_type '5'）在时间范围内的待发消息；调用方不绑定参数，日期以文本写入语句</para>
        /// </summary>
        private string GetMobilePayMessSql(string beginTitem, string endTitem)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(" select ms.flow_id, ms.card_id, v.vip_name, v.mobile, ms.flow_no, ms.flow_amt, ms.oper_date ");
            sb.Append(" from mess_t_vip_message ms inner join t_rm_vip_info v on ms.card_id=v.card_id ");
            sb.Append(" where ms.oper_type='5' and ms.send_flag='0' ");
            // The dates are written into the text itself, with quotes doubled by SqlText, because
            // this string is run without parameters.
            sb.Append(" and ms.oper_date >= '" + SqlText(beginTitem) + "' and ms.oper_date <= '" + SqlText(endTitem) + "' ");
            sb.Append(" order by ms.flow_id ");
            return sb.ToString();
        }

        /// <summary>
        /// 拼Sql语句
        /// <para>最近 day 天（0 为今天）办理、未停用的 PLUS 会员数量</para>
        /// </summary>
        private string GetPlusVipInfoSql(int day)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(" select count(1) as vip_count from t_rm_vip_plusinfo ");
            // day is an int, so concatenating it adds only digits. datediff in days counts
            // midnights crossed, so day 0 keeps only today's rows and day 1 adds yesterday's.
            sb.Append(" where ISNULL(stop_flag,'0')='0' and datediff(dd, oper_date, GETDATE())<=" + day + " ");
            return sb.ToString();
        }

        /// <summary>
        /// 拼Sql语句
        /// <para>宝宝生日：待发的宝宝生日消息（oper_type '8'），day 由写入消息的一方使用，这里不参与过滤</para>
        /// </summary>
        private string getObjpoDataListBabyBirthdaySql2(int day)
        {
            StringBuilder sb = new StringBuilder();
            // select_flag is a constant '0' column added to every returned row.
            sb.Append("SELECT distinct select_flag = '0',ms.flow_id,v.card_id,v.card_no,v.vip_name,v.vip_tel,v.social_id,v.mobile,v.vip_add,v.live_place FROM t_rm_vip_info v inner join mess_t_vip_message ms ");
            sb.Append("on v.card_id=ms.card_id where ms.oper_type='8' and ms.send_flag='0' order by ms.flow_id ");
            return sb.ToString();
        }

        /// <summary>
        /// 文本写入 SQL 前把单引号成对转义
        /// </summary>
        private static string SqlText(string value)
        {
            // Null becomes empty text, and a'b becomes a''b, which SQL Server reads back as a
            // single quote inside the literal.
            return (value ?? string.Empty).Replace("'", "''");
        }
    }
}
