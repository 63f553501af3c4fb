/*
 * Handles the database side of member notifications. It checks whether a deposit/pickup or
 * count-consumption notice is already queued, inserts queue rows into mess_t_vip_message and moves
 * them between SMS and WeChat states. It also marks source rows in the stored-value and count
 * tables as processed, writes a send-log row and fills message templates with member data.
 * Breakpoints go through MessBreakpointDal, and each write adds one statement to a new
 * ModSqlExecute and returns what SubmitChanges reports. Each duplicate check reads the same key
 * columns that its matching insert writes, so the check must run before the insert.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using DAL;
using BLL.DAL;
using WxMessageSend.Comm;

namespace BLL
{
    /// <summary>
    /// 发送队列（mess_t_vip_message）、发送日志（t_ms_mess_flow）、断点（mess_t_sys_breakpoint）的读写，
    /// 以及短信内容标签的替换
    /// <para>send_flag：0 待发短信，1 已发短信，2 转微信公众号；send_flag_wx：0 待发微信，1 已发微信，2 无需发微信。</para>
    /// </summary>
    public partial class DataOfSqlServer
    {
        #region 断点
        /// <summary>
        /// 读取业务表的断点（已处理到的流水号）；没有断点时返回空字符串
        /// </summary>
        /// <param name="tableName">业务表名</param>
        /// <param name="breakType">断点类型</param>
        private string getBreakpo(string tableName, string breakType)
        {
            // A new MessBreakpointDal is created on each call. It holds no fields, so nothing
            // carries over between calls.
            return new MessBreakpointDal().GetBreakpoint(tableName, breakType);
        }

        /// <summary>
        /// 修复断点信息：把业务表的断点移到刚处理完的流水号
        /// </summary>
        /// <param name="tableName">业务表名</param>
        /// <param name="flowId">流水号</param>
        /// <param name="memo">说明</param>
        /// <param name="breakType">断点类型</param>
        public bool Putmess_t_sys_breakpoint(string tableName, string flowId, string memo, string breakType)
        {
            // An empty breakpoint would read back as empty and remove the flow_id filter from the
            // queries, which would make already-handled rows eligible again. Empty input is
            // therefore rejected before the database is touched.
            if (string.IsNullOrEmpty(flowId))
            {
                // 没有流水号（例如查询未取到退货流水）时不改动断点
                return false;
            }
            return new MessBreakpointDal().PutBreakpoint(tableName, flowId, memo, breakType);
        }
        #endregion

        #region 发送日志
        /// <summary>
        /// 写操作日志（t_ms_mess_flow）
        /// </summary>
        /// <param name="content">短信内容（含签名）</param>
        /// <param name="mobile">手机号</param>
        /// <param name="memo">发送类别，如“会员消费满自动发送”</param>
        /// <param name="vipName">会员名称</param>
        /// <param name="cardId">会员卡ID</param>
        public bool InsertLog(string content, string mobile, string memo, string vipName, string cardId = "")
        {
            // The two timestamps come from separate DateTime.Now calls, so they can differ by a
            // few ticks. A null card id is stored as empty text.
            Model.Messageflow log = new Model.Messageflow
            {
                card_id = cardId ?? string.Empty,
                mobile = mobile,
                mess = content,
                memo = memo,
                cust_name = vipName,
                oper_date = DateTime.Now,
                send_date = DateTime.Now
            };

            ModSqlExecute sqlExcute = new ModSqlExecute();
            string sql = "insert into t_ms_mess_flow(card_id, mobile, mess, memo, cust_name, oper_date, send_date) "
                       + "values(@card_id, @mobile, @mess, @memo, @cust_name, @oper_date, @send_date)";
            // oper_date and send_date are read through .Value, and both were assigned just above,
            // so neither is empty here.
            SqlParameter[] parm =
            {
                TextParm("@card_id", log.card_id),
                TextParm("@mobile", log.mobile),
                TextParm("@mess", log.mess),
                TextParm("@memo", log.memo),
                TextParm("@cust_name", log.cust_name),
                new SqlParameter("@oper_date", SqlDbType.DateTime) { Value = log.oper_date.Value },
                new SqlParameter("@send_date", SqlDbType.DateTime) { Value = log.send_date.Value }
            };
            sqlExcute.Add(new SqlTranParm { strSql = sql, Parm = parm });
            return sqlExcute.SubmitChanges();
        }
        #endregion

        #region 发送队列状态
        /// <summary>
        /// 更新发送表状态（内容与短信状态）
        /// </summary>
        /// <param name="flowId">队列流水号</param>
        /// <param name="sendFlag">短信状态 1 已发短信 / 2 转微信</param>
        /// <param name="content">发送内容</param>
        public bool UpdateMess_t_vip_message(string flowId, string sendFlag, string content)
        {
            // Watch the argument order: this overload takes sendFlag before content, while the
            // full overload takes content first. Passing empty sendFlagWx and sendDate selects the
            // defaults that the full overload applies.
            return Updatemess_t_vip_message(flowId, content, sendFlag, "", "");
        }

        /// <summary>
        /// 更新发送表状态
        /// </summary>
        /// <param name="flowId">队列流水号</param>
        /// <param name="content">发送内容</param>
        /// <param name="sendFlag">短信状态 1 已发短信 / 2 转微信</param>
        /// <param name="sendFlagWx">微信状态；为空时：转微信（2）置为待发微信 0，其它保持原值</param>
        /// <param name="sendDate">发送日期 yyyy-MM-dd；为空时取数据库当天</param>
        public bool Updatemess_t_vip_message(string flowId, string content, string sendFlag, string sendFlagWx, string sendDate)
        {
            if (string.IsNullOrEmpty(flowId))
            {
                return false;
            }
            StringBuilder sb = new StringBuilder();
            sb.Append(" update mess_t_vip_message set mess=@mess, send_flag=@send_flag, ");
            // When no WeChat state is given, the CASE keeps the stored value unless the SMS state
            // is 2. For example, sendFlag "2" sets send_flag_wx to 0 (waiting for WeChat), while
            // sendFlag "1" leaves it as it was.
            if (string.IsNullOrEmpty(sendFlagWx))
            {
                sb.Append(" send_flag_wx = CASE WHEN @send_flag='2' THEN '0' ELSE send_flag_wx END, ");
            }
            else
            {
                sb.Append(" send_flag_wx = @send_flag_wx, ");
            }
            // CONVERT style 120 produces yyyy-mm-dd hh:mi:ss, and the varchar(10) keeps only the
            // date part. That date comes from the database server's clock, not the application's.
            if (string.IsNullOrEmpty(sendDate))
            {
                sb.Append(" send_date = CONVERT(varchar(10), GETDATE(), 120) ");
            }
            else
            {
                sb.Append(" send_date = @send_date ");
            }
            sb.Append(" where flow_id=@flow_id ");

            // All five parameters are bound every time, even when the branches above left
            // @send_flag_wx or @send_date out of the statement. SQL Server accepts parameters that
            // the text does not reference.
            SqlParameter[] parm =
            {
                TextParm("@mess", content),
                TextParm("@send_flag", sendFlag),
                TextParm("@send_flag_wx", sendFlagWx),
                TextParm("@send_date", sendDate),
                TextParm("@flow_id", flowId)
            };
            ModSqlExecute sqlExcute = new ModSqlExecute();
            sqlExcute.Add(new SqlTranParm { strSql = sb.ToString(), Parm = parm });
            return sqlExcute.SubmitChanges();
        }

        /// <summary>
        /// 会员是否已绑定微信公众号（t_rm_vip_info.openid 不为空）
        /// </summary>
        /// <param name="cardId">会员卡ID</param>
        public bool IsOpenID(string cardId)
        {
            // ISNULL treats a null openid the same as an empty one, so either counts as not bound.
            return SqlHelper.Exists("select count(1) from t_rm_vip_info where card_id=@card_id and ISNULL(openid,'')<>''",
                TextParm("@card_id", cardId));
        }
        #endregion

        #region 寄存、取货发送记录
        /// <summary>
        /// 是否还未发过寄存/取货短信（同一会员、同一单号、同一时间没有发送记录时返回 true）
        /// </summary>
        /// <param name="cardId">会员卡ID</param>
        /// <param name="flowNo">寄存单号</param>
        /// <param name="operDate">寄存/取货时间</param>
        /// <param name="isJc">true 寄存（H），false 取货（Q）</param>
        public bool GetjcqhGrantFromMess(string cardId, string flowNo, DateTime operDate, bool isJc)
        {
            // The duplicate key is card, slip number, operation type and the exact operation time.
            // A different time on the same slip therefore counts as a new event.
            string sql = "select count(1) from mess_t_vip_message where card_id=@card_id and flow_no=@flow_no and oper_type=@oper_type and oper_date=@oper_date";
            SqlParameter[] parm =
            {
                TextParm("@card_id", cardId),
                TextParm("@flow_no", flowNo),
                TextParm("@oper_type", isJc ? "H" : "Q"),
                new SqlParameter("@oper_date", SqlDbType.DateTime) { Value = operDate }
            };
            // The result is negated, so true means no row exists yet and the notice may be queued.
            // Eshop5InsertNewjcqhGrant writes the same four columns, so after it runs the next
            // check for that event returns false.
            return !SqlHelper.Exists(sql, parm);
        }

        /// <summary>
        /// 写入寄存/取货发送记录（同时作为下次的重复发送判断）
        /// </summary>
        /// <param name="cardId">会员卡ID</param>
        /// <param name="flowNo">寄存单号</param>
        /// <param name="operDate">寄存/取货时间</param>
        /// <param name="branchNo">门店编码（前4位）</param>
        /// <param name="isJc">true 寄存（H），false 取货（Q）</param>
        /// <param name="sendFlag">短信状态</param>
        /// <param name="sendFlagWx">微信状态</param>
        /// <param name="content">发送内容</param>
        public bool Eshop5InsertNewjcqhGrant(string cardId, string flowNo, DateTime operDate, string branchNo, bool isJc,
                                             string sendFlag, string sendFlagWx, string content)
        {
            // H means deposit and Q means pickup. The same code fills both mess_type and
            // oper_type, and oper_type is the column GetjcqhGrantFromMess looks up.
            string operType = isJc ? "H" : "Q";
            string sql = "insert into mess_t_vip_message(mess_type, oper_type, send_flag, send_flag_wx, oper_date, branch_no, card_id, flow_no, mess, send_date) "
                       + "values(@oper_type, @oper_type, @send_flag, @send_flag_wx, @oper_date, @branch_no, @card_id, @flow_no, @mess, CONVERT(varchar(10), GETDATE(), 120))";
            SqlParameter[] parm =
            {
                TextParm("@oper_type", operType),
                TextParm("@send_flag", sendFlag),
                TextParm("@send_flag_wx", sendFlagWx),
                new SqlParameter("@oper_date", SqlDbType.DateTime) { Value = operDate },
                TextParm("@branch_no", branchNo),
                TextParm("@card_id", cardId),
                TextParm("@flow_no", flowNo),
                TextParm("@mess", content)
            };
            ModSqlExecute sqlExcute = new ModSqlExecute();
            sqlExcute.Add(new SqlTranParm { strSql = sql, Parm = parm });
            return sqlExcute.SubmitChanges();
        }
        #endregion

        #region 计次消费发送记录
        /// <summary>
        /// 是否还未发过计次消费短信（同一会员、同一单号、同一消费时间没有记录时返回 true）
        /// </summary>
        public bool GetjiciGrantFromMess(string cardId, string flowNo, DateTime operDate)
        {
            // Only 'J' rows count here, and those are exactly the rows InsertjiciGrant writes, so
            // this check and both insert methods below share one key.
            string sql = "select count(1) from mess_t_vip_message where card_id=@card_id and flow_no=@flow_no and oper_type='J' and oper_date=@oper_date";
            SqlParameter[] parm =
            {
                TextParm("@card_id", cardId),
                TextParm("@flow_no", flowNo),
                new SqlParameter("@oper_date", SqlDbType.DateTime) { Value = operDate }
            };
            return !SqlHelper.Exists(sql, parm);
        }

        /// <summary>
        /// 写入计次消费短信发送记录（短信已发）
        /// </summary>
        /// <param name="cardId">会员卡ID</param>
        /// <param name="flowNo">计次单号</param>
        /// <param name="operDate">消费时间</param>
        /// <param name="content">发送内容</param>
        /// <param name="sendFlagWx">微信状态</param>
        /// <param name="branchNo">消费门店</param>
        /// <param name="messType">消息类别说明，如“计次消费”</param>
        public bool Eshop5InsertNewjiciGrant(string cardId, string flowNo, DateTime operDate, string content, string sendFlagWx,
                                             string branchNo, string messType)
        {
            // The SMS state is fixed to 1 (sent), and the WeChat state is left to the caller.
            return InsertjiciGrant(cardId, flowNo, operDate, content, "1", sendFlagWx, branchNo, messType);
        }

        /// <summary>
        /// 写入计次消费微信发送记录（转微信公众号，待发微信）
        /// </summary>
        public bool Eshop5InsertNewjiciGrantWX(string cardId, string flowNo, DateTime operDate, string content,
                                               string branchNo, string messType)
        {
            // This pairs SMS state 2 (moved to WeChat) with WeChat state 0 (waiting), the
            // combination the state legend above describes as a pending WeChat notice.
            return InsertjiciGrant(cardId, flowNo, operDate, content, "2", "0", branchNo, messType);
        }

        private bool InsertjiciGrant(string cardId, string flowNo, DateTime operDate, string content, string sendFlag, string sendFlagWx,
                                     string branchNo, string messType)
        {
            // Here oper_type is the literal 'J' and mess_type carries the caller's description.
            // The deposit/pickup insert differs: there both columns hold the same code.
            string sql = "insert into mess_t_vip_message(mess_type, oper_type, send_flag, send_flag_wx, oper_date, branch_no, card_id, flow_no, mess, send_date) "
                       + "values(@mess_type, 'J', @send_flag, @send_flag_wx, @oper_date, @branch_no, @card_id, @flow_no, @mess, CONVERT(varchar(10), GETDATE(), 120))";
            SqlParameter[] parm =
            {
                TextParm("@mess_type", messType),
                TextParm("@send_flag", sendFlag),
                TextParm("@send_flag_wx", sendFlagWx),
                new SqlParameter("@oper_date", SqlDbType.DateTime) { Value = operDate },
                TextParm("@branch_no", branchNo),
                TextParm("@card_id", cardId),
                TextParm("@flow_no", flowNo),
                TextParm("@mess", content)
            };
            ModSqlExecute sqlExcute = new ModSqlExecute();
            sqlExcute.Add(new SqlTranParm { strSql = sql, Parm = parm });
            return sqlExcute.SubmitChanges();
        }
        #endregion

        #region 业务单据处理标记
        /// <summary>
        /// 更新会员退货签收状态：退货消息未发短信的转微信公众号；
        /// 微信状态在短信与微信并行（isSendSmsAndWx）或转微信时为待发，否则为无需发送
        /// </summary>
        /// <param name="cardId">会员卡ID</param>
        /// <param name="flowNo">退货单号</param>
        /// <param name="isSendSmsAndWx">短信与微信并行</param>
        public bool Eshop5UpdateStatus10(string cardId, string flowNo, bool isSendSmsAndWx)
        {
            // SQL Server evaluates every SET expression against the row as it was before the
            // update, so the send_flag_wx CASE sees the old send_flag even though send_flag
            // changes in the same statement. Old send_flag 0 with sms_and_wx 0 gives wx 0 and
            // send_flag 2. Old send_flag 1 with sms_and_wx 0 gives wx 2 and send_flag stays 1.
            // With sms_and_wx 1, wx is always 0. Only negative-amount rows of types '0' and 'F'
            // are touched.
            string sql = " update mess_t_vip_message set "
                       + " send_flag_wx = CASE WHEN @sms_and_wx='1' OR send_flag='0' THEN '0' ELSE '2' END, "
                       + " send_flag = CASE WHEN send_flag='0' THEN '2' ELSE send_flag END "
                       + " where card_id=@card_id and flow_no=@flow_no and (oper_type='0' or oper_type='F') and flow_amt<0 ";
            SqlParameter[] parm =
            {
                TextParm("@sms_and_wx", isSendSmsAndWx ? "1" : "0"),
                TextParm("@card_id", cardId),
                TextParm("@flow_no", flowNo)
            };
            ModSqlExecute sqlExcute = new ModSqlExecute();
            sqlExcute.Add(new SqlTranParm { strSql = sql, Parm = parm });
            return sqlExcute.SubmitChanges();
        }

        /// <summary>
        /// 储值卡充值已处理：把该充值单的储值流水标记为已处理（com_flag = '1'）。
        /// isSendSmsAndWx 不影响储值流水。
        /// </summary>
        /// <param name="cardId">会员卡ID</param>
        /// <param name="flowId">储值流水号（t_rm_vip_savelist.flow_id）</param>
        /// <param name="isSendSmsAndWx">短信与微信并行</param>
        public bool Eshop5UpdateStatus2(string cardId, string flowId, bool isSendSmsAndWx)
        {
            // The subquery turns the single flow_id into its flow_no, and every oper_type '1' row
            // with that flow_no for the card is marked. A recharge stored as several rows is
            // therefore closed in one call. This matches GetCardSave, which groups by flow_no and
            // returns MAX(flow_id).
            string sql = " update t_rm_vip_savelist set com_flag='1' "
                       + " where card_id=@card_id and oper_type='1' "
                       + " and flow_no in (select flow_no from t_rm_vip_savelist where flow_id=@flow_id) ";
            SqlParameter[] parm = { TextParm("@card_id", cardId), TextParm("@flow_id", flowId) };
            ModSqlExecute sqlExcute = new ModSqlExecute();
            sqlExcute.Add(new SqlTranParm { strSql = sql, Parm = parm });
            return sqlExcute.SubmitChanges();
        }

        /// <summary>
        /// 计次充值已转微信：把该消息对应的计次充值单标记为已处理（com_flag = '1'）。
        /// isSendSmsAndWx 不影响计次充值单。
        /// </summary>
        /// <param name="cardId">会员卡ID</param>
        /// <param name="flowId">队列流水号（mess_t_vip_message.flow_id）</param>
        /// <param name="isSendSmsAndWx">短信与微信并行</param>
        public bool Eshop5UpdateStatus3(string cardId, string flowId, bool isSendSmsAndWx)
        {
            // flowId here is the queue row's id, not a stored-value id. The subquery reads that
            // message's flow_no and matches it against sheet_no, the same join GetjiciSave uses
            // between these tables.
            string sql = " update t_rm_vip_stored set com_flag='1' "
                       + " where card_id=@card_id "
                       + " and sheet_no in (select flow_no from mess_t_vip_message where flow_id=@flow_id) ";
            SqlParameter[] parm = { TextParm("@card_id", cardId), TextParm("@flow_id", flowId) };
            ModSqlExecute sqlExcute = new ModSqlExecute();
            sqlExcute.Add(new SqlTranParm { strSql = sql, Parm = parm });
            return sqlExcute.SubmitChanges();
        }

        /// <summary>
        /// 储值卡消费已处理：把该单号的储值付款流水标记为已处理（com_flag = '1'），下次不再取出。
        /// isSendSmsAndWx 不影响储值流水。
        /// </summary>
        /// <param name="cardId">会员卡ID</param>
        /// <param name="flowNo">销售单号</param>
        /// <param name="isSendSmsAndWx">短信与微信并行</param>
        public bool Eshop5UpdateSaveFlow_no(string cardId, string flowNo, bool isSendSmsAndWx)
        {
            // Only payment rows (oper_type '5') are marked; rows of other types with the same slip
            // number keep their com_flag.
            string sql = " update t_rm_vip_savelist set com_flag='1' where card_id=@card_id and flow_no=@flow_no and oper_type='5' ";
            SqlParameter[] parm = { TextParm("@card_id", cardId), TextParm("@flow_no", flowNo) };
            ModSqlExecute sqlExcute = new ModSqlExecute();
            sqlExcute.Add(new SqlTranParm { strSql = sql, Parm = parm });
            return sqlExcute.SubmitChanges();
        }

        /// <summary>
        /// 单号是否为消费金额不低于 score 的销售（t_rm_payflow 中销售方式 A 的付款合计）
        /// </summary>
        /// <param name="flow_no">销售单号</param>
        /// <param name="score">消费金额下限</param>
        public bool Isxiaofczandflow_no(string flow_no, double score)
        {
            // The count and the sum come back in one row, which tells a slip with no 'A' payments
            // apart from one whose payments add up to zero.
            string sql = "select count(1) as pay_count, ISNULL(SUM(sale_amount),0) as pay_amt from t_rm_payflow where flow_no=@flow_no and sell_way='A'";
            DataTable dt = SqlHelper.GetData(sql, TextParm("@flow_no", flow_no));
            // When no matching payment exists the result is false, even if score is 0 or negative.
            if (dt.Rows.Count == 0 || Convert.ToInt32(dt.Rows[0]["pay_count"]) == 0)
            {
                return false;
            }
            // The comparison is in decimal. For a score of 100, payments of 60 and 50 sum to 110
            // and return true, while a single payment of 99.99 returns false.
            return Convert.ToDecimal(dt.Rows[0]["pay_amt"]) >= Convert.ToDecimal(score);
        }
        #endregion

        #region 短信内容标签
        /// <summary>
        /// 替换短信内容中的标签；内容为空或会员不存在时返回空字符串（不发送）
        /// <para>#vip_name 会员名称，#card_id 卡ID，#card_no 卡号，#mobile 手机号，#acc_num 当前积分，
        /// #residual_amt 储值余额，#flow_no 单号，#sale_amt 该单消费金额，#save_amt 该储值流水金额，
        /// #amt 金额参数，#other2 寄存/取货说明，#date 当天日期。
        /// #sale_date、#branch_name 和计次标签由调用方替换，这里保持原样。</para>
        /// </summary>
        /// <param name="content">短信模板</param>
        /// <param name="mobile">手机号</param>
        /// <param name="flowNo">单号</param>
        /// <param name="cardId">会员卡ID</param>
        /// <param name="amt">金额</param>
        /// <param name="flowId">储值流水号（t_rm_vip_savelist.flow_id）</param>
        /// <param name="other2">寄存/取货说明</param>
        public string SetParamtes(string content, string mobile, string flowNo, string cardId, decimal amt, string flowId, string other2)
        {
            // This returns before any query runs, so a blank template causes no database round
            // trip.
            if (string.IsNullOrWhiteSpace(content))
            {
                return string.Empty;
            }

            // Current points are computed in SQL as acc_num minus dec_num, with nulls treated as
            // 0. For example, 500 earned and 120 used gives 380.
            DataTable vip = SqlHelper.GetData(
                "select card_id, card_no, vip_name, mobile, ISNULL(acc_num,0)-ISNULL(dec_num,0) as now_acc_num, residual_amt from t_rm_vip_info where card_id=@card_id",
                TextParm("@card_id", cardId));
            if (vip.Rows.Count == 0)
            {
                return string.Empty;
            }
            DataRow row = vip.Rows[0];

            string result = content;
            result = result.Replace("#vip_name", SIGfunc.TryStr(row["vip_name"]));
            result = result.Replace("#card_id", SIGfunc.TryStr(row["card_id"]));
            result = result.Replace("#card_no", SIGfunc.TryStr(row["card_no"]));
            // A mobile number supplied by the caller takes priority; the stored one is used only
            // when the argument is null or empty.
            result = result.Replace("#mobile", string.IsNullOrEmpty(mobile) ? SIGfunc.TryStr(row["mobile"]) : mobile);
            result = result.Replace("#acc_num", FormatNumber(row["now_acc_num"]));
            // Tags guarded by Contains need a decryption or an extra query, so that work is
            // skipped when the template does not contain them.
            if (result.Contains("#residual_amt"))
            {
                decimal residual = 0;
                // residual_amt is stored encrypted. If the decrypted text does not parse, TryParse
                // leaves 0 and the tag shows 0.00. The parsed number is divided by 10000 before
                // formatting, so 1234500 prints as 123.45.
                decimal.TryParse(EncryptAndDecrypt.Decrypt(SIGfunc.TryStr(row["residual_amt"])), out residual);
                result = result.Replace("#residual_amt", (residual / 10000).ToString("0.00"));
            }
            result = result.Replace("#flow_no", flowNo ?? string.Empty);
            if (result.Contains("#sale_amt"))
            {
                // #sale_amt sums every payment row of the slip with no sell_way filter, unlike
                // Isxiaofczandflow_no, which counts only 'A' rows.
                object saleAmt = SqlHelper.GetSingle("select ISNULL(SUM(sale_amount),0) from t_rm_payflow where flow_no=@flow_no",
                    TextParm("@flow_no", flowNo));
                result = result.Replace("#sale_amt", FormatNumber(saleAmt));
            }
            if (result.Contains("#save_amt"))
            {
                // #save_amt is looked up by the stored-value flow_id, not by slip number, so it
                // covers only rows that carry that id.
                object saveAmt = SqlHelper.GetSingle("select ISNULL(SUM(sav_amt),0) from t_rm_vip_savelist where flow_id=@flow_id",
                    TextParm("@flow_id", flowId));
                result = result.Replace("#save_amt", FormatNumber(saveAmt));
            }
            // #amt comes from the argument with two decimals, so 25.5 gives 25.50. It never
            // touches #sale_amt, #save_amt or #residual_amt, because those contain "_amt", not
            // "#amt".
            result = result.Replace("#amt", amt.ToString("0.00"));
            result = result.Replace("#other2", other2 ?? string.Empty);
            // The date comes from the application's clock, unlike the send_date values in this
            // class, which come from the database server. #sale_date survives this replacement
            // because it does not contain the text "#date".
            result = result.Replace("#date", DateTime.Now.ToString("yyyy-MM-dd"));
            return result;
        }

        /// <summary>
        /// 数值显示为两位小数（空值为 0.00）
        /// </summary>
        private static string FormatNumber(object value)
        {
            // Null, DBNull and text that does not parse all give 0.00; anything else is shown with
            // two decimals, so 12.5 becomes 12.50.
            decimal number = 0;
            if (value != null && value != DBNull.Value)
            {
                decimal.TryParse(value.ToString(), out number);
            }
            return number.ToString("0.00");
        }
        #endregion
    }
}
