/*
 * Data-access methods on the partial DataOfSqlServer class that read candidate rows for member
 * notifications and write notification rows into mess_t_vip_message. Read methods build SQL text,
 * wrap it with its parameters in a SqlTranParm, queue it on a new ModSqlExecute and return
 * SelectData's table. Write methods queue one statement the same way and return SubmitChanges'
 * bool. The plus-flow read resumes after a breakpoint value from getBreakpo, and
 * CalteNoUpdatePlusFlowStatus sets com_flag to '1' so that a handled flow row stops matching the
 * com_flag = '0' filter on later reads. The stored-procedure wrappers turn exceptions into a false
 * result or a log entry instead of throwing.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using DAL;


namespace BLL
{
	public partial class DataOfSqlServer
	{

        /// <summary>
        /// Maps a null value to an empty string so the parameter always carries a value, because
        /// SqlClient treats a parameter whose Value is null as not supplied. As a result, null
        /// arguments are stored as '' rather than as NULL.
        /// </summary>
        private static SqlParameter TextParm(string name, string value)
        {
            return new SqlParameter(name, (object)value ?? string.Empty);
        }

        /// <summary>
        /// Runs the coupon marketing-plan procedure only when sysobjects lists it with type 'P'. It
        /// logs the start time, any message the procedure returns, or the procedure's absence.
        /// Exceptions are logged and never rethrown, so callers get no signal of failure.
        /// </summary>
        public void ExecVipLsMarkRun()
        {
            //券使用营销方案计算
            if (SqlHelper.Exists(@"select 1
					from sysobjects
					where name ='pr_vip_ls_plan_mark_run' and type='P'"))
            {
                //调用存储过程处理券计算的情况
                try
                {
                    ErrorLog.WriteOtherLog("ls_mark_run", string.Format("已调用券使用营销方案业务处理过程...... 时间:{0}" + Environment.NewLine, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")));

                    // The batch declares @message, receives it as an output parameter and then
                    // selects it, so the scalar returned is the procedure's message text and not a
                    // row count.
                    string sqlstr = " declare @message varchar(2000); Exec pr_vip_ls_plan_mark_run @message = @message out ; select @message as message ";

                    //有超时异常---先加入事务，如果还是有，则改成正常调用方式
                    object objRet = SqlHelper.GetScalarTran(sqlstr, null);
                    // A null or empty message writes no log entry; only non-empty output is
                    // recorded.
                    if (objRet != null && !string.IsNullOrEmpty(objRet.ToString()))
                    {
                        ErrorLog.WriteOtherLog("ls_mark_run", string.Format("存储过程【pr_vip_ls_plan_mark_run】返回信息：{0}" + Environment.NewLine, objRet));
                    }

                }
                catch (Exception ex)
                {
                    ErrorLog.WriteErrorLog("处理券使用营销方案业务报错：" + ex.Message + Environment.NewLine);
                }
            }
            else
            {
                ErrorLog.WriteOtherLog("ls_mark_run", string.Format("存储过程【pr_vip_ls_plan_mark_run】不存在" + Environment.NewLine));
            }
        }


        /// <summary>
        /// Queues one insert and submits it, returning SubmitChanges' result. operType fills both
        /// mess_type and oper_type. send_flag is written as '1', so these rows are not returned by
        /// GetVipConsumeItemInstructions, which reads only send_flag '0'.
        /// </summary>
        public bool Eshop5InsertVipConsumeItemInstructionsWX(string cardId, string operType, string mess)
        {
            ModSqlExecute sqlExcute = new ModSqlExecute();
            string sql = "";
            sql = "insert into mess_t_vip_message" +
                                "(mess_type,oper_type,send_flag,branch_no ,card_id,mess,send_flag_wx)" +
                              " values" +
                                "(@operType,@operType,'1', '0000',	@cardId,@mess,'0')";
            SqlParameter[] parm = { TextParm("@operType", operType), TextParm("@cardId", cardId), TextParm("@mess", mess) };
            sqlExcute.Add(new SqlTranParm { strSql = sql, Parm = parm });
            bool flag = false;
            flag = sqlExcute.SubmitChanges();

            return flag;
        }

        /// <summary>
        /// 获取消费推送-商品说明
        /// </summary>
        /// <param name="beginTitem"></param>
        /// <param name="endTitem"></param>
        /// <param name="allsalehh">消费时间，时间不起始与指定单位时间才推送商品说明微信信息</param>
        /// <returns></returns>
        public DataTable GetVipConsumeItemInstructions(string beginTitem, string endTitem, int allsalehh)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(" select distinct a.flow_id,a.item_no,b.item_name,c.item_instructions,d.card_id,d.vip_name,d.mobile ");
            sb.Append(" from mess_t_vip_message a                                   ");
            sb.Append(" left join t_bd_item_info b on a.item_no=b.item_no           ");
            sb.Append(" left join t_bd_item_instructions c on a.item_no=c.item_no   ");
            sb.Append(" left join t_rm_vip_info d on a.card_id=d.card_id            ");
            // A row qualifies only when mess_type and oper_type are both 'I', send_flag is '0' and
            // the item has non-empty instructions. The left joins keep a message even when the
            // member lookup misses, leaving vip_name and mobile NULL.
            sb.Append(" where a.mess_type='I' and a.oper_type='I' and a.send_flag='0' and isnull(c.item_instructions,'')<>'' ");
            // between includes both bounds, and the bounds arrive as NVarChar strings that SQL
            // Server converts for the comparison with oper_date.
            sb.Append(" and a.oper_date between @beginTitem and @endTitem ");
            // datediff counts hour boundaries crossed, not elapsed hours. With allsalehh = 2, a
            // row dated 10:59 still qualifies at 12:30, because the 11:00 and 12:00 boundaries
            // give 2.
            sb.Append(" and datediff( hh, a.oper_date, GETDATE())<=@allsalehh ");

            DataTable dt = new DataTable();
            ModSqlExecute msqlExcute = new ModSqlExecute();
            // These parameters are typed explicitly instead of going through TextParm, so a null
            // date string is not turned into ''.
            SqlParameter[] parm =  
            {
                 new SqlParameter("@beginTitem",SqlDbType.NVarChar,50)
                ,new SqlParameter("@endTitem",SqlDbType.NVarChar,50)
                ,new SqlParameter("@allsalehh",SqlDbType.Int)
            };
            parm[0].Value = beginTitem;
            parm[1].Value = endTitem;
            parm[2].Value = allsalehh;

            msqlExcute.Add(new SqlTranParm { strSql = sb.ToString(), Parm = parm });
            dt = msqlExcute.SelectData();
            return dt;
        }


        public DataTable GetPlusVipBuy(string beginTitem, string endTitem, int allsalehh)
        {
            // point is the resume position for t_rm_vip_plusflow. When it is null or empty, the
            // SQL builder leaves out the flow_id filter and every unhandled flow in the window is
            // considered.
            string point = getBreakpo("t_rm_vip_plusflow", "0");
            DataTable dt = new DataTable();
            ModSqlExecute msqlExcute = new ModSqlExecute();
            // @point is always added even when the SQL text does not reference it; SQL Server
            // ignores parameters the statement does not use.
            SqlParameter[] parm =  
            {
                 new SqlParameter("@allsalehh",allsalehh)
                ,new SqlParameter("@point",point)
                ,TextParm("@beginTitem",beginTitem)
                ,TextParm("@endTitem",endTitem)
            };
            msqlExcute.Add(new SqlTranParm { strSql = GetPlusVipBuySql(beginTitem, endTitem, allsalehh, point), Parm = parm });
            dt = msqlExcute.SelectData();
            return dt;
        }
        /// <summary>
        /// Only whether point is empty changes the SQL text; every value goes in through
        /// parameters. The query joins active cards (card_status '0') to flows with com_flag '0'.
        /// It keeps cards listed in t_rm_vip_plusinfo with stop_flag NULL or '0', and flows with
        /// sell_way 'A' that fall within the date range and the hour window.
        /// </summary>
        private string GetPlusVipBuySql(string beginTitem, string endTitem, int allsalehh, string point)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(" SELECT distinct select_flag = '0',a.card_id,a.card_no,vip_name,vip_tel,social_id,mobile,vip_add,live_place,b.flow_id,b.card_id as card_id,b.flow_no  ");
            sb.Append(" FROM t_rm_vip_info AS A ,                                               ");
            sb.Append(" (SELECT flow_id,card_id,oper_date,flow_no,sell_way FROM t_rm_vip_plusflow WHERE com_flag = '0' ");
            if (!string.IsNullOrEmpty(point))
            {
                // The comparison is strict, so the row whose flow_id equals the breakpoint is not
                // returned again.
                sb.Append("and flow_id>@point ");
            }
            sb.Append(") AS b WHERE a.card_status = '0' AND (a.card_id = b.card_id ) ");
            sb.Append(" AND a.card_id IN (SELECT card_id FROM t_rm_vip_plusinfo WHERE ISNULL(stop_flag,'0')='0') ");
            sb.Append(" AND b.sell_way='A' AND b.oper_date >= @beginTitem AND b.oper_date <= @endTitem ");
            // Ordering by flow_id puts the highest flow_id in the last row.
            sb.Append(" AND datediff( hh, b.oper_date, GETDATE())<=@allsalehh order by b.flow_id");
            return sb.ToString();
        }

        /// <summary>
        /// Sets com_flag to '1' only on the row matching both cardId and flowId. This removes that
        /// row from GetPlusVipBuy's com_flag = '0' subquery. The method returns SubmitChanges'
        /// result.
        /// </summary>
        public bool CalteNoUpdatePlusFlowStatus(string cardId, string flowId, bool isSendSmsAndWx)
        {
            ModSqlExecute sqlExcute = new ModSqlExecute();
            SqlParameter[] parm = { TextParm("@cardId", cardId), TextParm("@flowId", flowId) };
            sqlExcute.Add(new SqlTranParm { strSql = String.Format("update t_rm_vip_plusflow set com_flag = '1' where card_id = @cardId and flow_id=@flowId"), Parm = parm });
            bool flag = false;
            flag = sqlExcute.SubmitChanges();
            return flag;
        }

        //eshop5更新mess信息
        public bool InsertPlusVipBuyWx(string cardId, string sendDate, string operType, string content)
        {
            // Writes a mess_type '2' row with send_flag '1' and send_flag_wx '0', storing sendDate
            // as the given text and content in mess.
            ModSqlExecute sqlExcute = new ModSqlExecute();
            string sql = "Insert into mess_t_vip_message" +
                                "(mess_type,oper_type,send_flag ,branch_no ,card_id,send_date,send_flag_wx,mess)" +
                              " values" +
                                "('2',@operType,'1', '0000',	@cardId,@sendDate,'0',@content)";
            SqlParameter[] parm = { TextParm("@operType", operType), TextParm("@cardId", cardId), TextParm("@sendDate", sendDate), TextParm("@content", content) };
            sqlExcute.Add(new SqlTranParm { strSql = sql, Parm = parm });
            bool flag = false;
            flag = sqlExcute.SubmitChanges();
            return flag;
        }


        /// <summary>
        /// Runs pr_messing_send_data with no parameters. It returns true and leaves Messing as ''
        /// unless the call throws; in that case Messing receives the exception message and the
        /// result is false.
        /// </summary>
        public bool CreateBasicsMessing(out string Messing)
        {
            bool flag = true;
            Messing = "";
            try
            {
                SqlHelper.RunProcedure("pr_messing_send_data", null);
            }
            catch (Exception ex)
            {
                flag = false;
                Messing = ex.Message;
            }

            return flag;
        }

        /// <summary>
        /// Uses the same pattern for any procedure name, but discards the exception, so the false
        /// result is the only sign of failure.
        /// </summary>
        public bool RunProcedure(string procedureName)
        {
            bool flag = true;
            try
            {
                SqlHelper.RunProcedure(procedureName, null);
            }
            catch (Exception)
            {
                flag = false;
            }

            return flag;
        }

        /// <summary>
        /// plus会员到期
        /// </summary>
        /// <returns></returns>
        public DataTable GetPlusVipFrontDay(int day)
        {
            DataTable dt = new DataTable();
            ModSqlExecute msqlExcute = new ModSqlExecute();
            // Parm is null because the query text has no placeholders.
            msqlExcute.Add(new SqlTranParm { strSql = GetPlusVipFrontDaySql(day), Parm = null });

            dt = msqlExcute.SelectData();
            return dt;
        }
        /// <summary>
        /// Lists members with pending oper_type 'S' messages (send_flag '0'), one row per message
        /// flow_id, ordered by flow_id. The inner join drops any message whose card_id has no
        /// member record.
        /// </summary>
        private string GetPlusVipFrontDaySql(int day)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("select DISTINCT select_flag = '0',ms.flow_id,v.card_id,v.card_no,v.vip_name,v.vip_tel,v.social_id,v.mobile,v.vip_add, ");
            sb.Append(" v.live_place from t_rm_vip_info v inner join mess_t_vip_message ms ");
            sb.Append(" on v.card_id=ms.card_id   where ms.send_flag='0' and ms.oper_type='S' order by ms.flow_id");
            return sb.ToString();
        }

        /// <summary>
        /// Has the same row shape as InsertPlusVipFrontWx, but writes no mess and sets send_flag_wx
        /// to '2' instead of '0'.
        /// </summary>
        public bool InsertPlusVipFront(string cardId, string sendDate, string operType)
        {
            ModSqlExecute sqlExcute = new ModSqlExecute();
            string sql = "INSERT INTO mess_t_vip_message" +
                                "(mess_type,oper_type,send_flag ,branch_no ,card_id,send_date,send_flag_wx)" +
                              " VALUES" +
                                "('2',@operType,'1', '0000', @cardId, @sendDate,'2')";
            SqlParameter[] parm = { TextParm("@operType", operType), TextParm("@cardId", cardId), TextParm("@sendDate", sendDate) };
            sqlExcute.Add(new SqlTranParm { strSql = sql, Parm = parm });
            bool flag = false;
            flag = sqlExcute.SubmitChanges();
            return flag;
        }

        /// <summary>
        /// Writes the same columns and flag values as InsertPlusVipBuyWx.
        /// </summary>
        public bool InsertPlusVipFrontWx(string cardId, string sendDate, string operType, string content)
        {
            ModSqlExecute sqlExcute = new ModSqlExecute();
            string sql = "Insert into mess_t_vip_message" +
                                "(mess_type,oper_type,send_flag ,branch_no ,card_id,send_date,send_flag_wx,mess)" +
                              " values" +
                                "('2',@operType,'1', '0000', @cardId, @sendDate,'0', @content)";
            SqlParameter[] parm = { TextParm("@operType", operType), TextParm("@cardId", cardId), TextParm("@sendDate", sendDate), TextParm("@content", content) };
            sqlExcute.Add(new SqlTranParm { strSql = sql, Parm = parm });
            bool flag = false;
            flag = sqlExcute.SubmitChanges();
            return flag;
        }


        #region PLUS会员购物返利数据插入

        /// <summary>
        /// Finds savelist rows with oper_type '4', com_flag '0' and the rebate description that
        /// belong to active cards within the ope_date range. It keeps only rows whose flow_no also
        /// appears in t_rm_payflow.
        /// </summary>
        public DataTable GetPlusRebate(string beginTitem, string endTitem)
        {
            DataTable dt = new DataTable();
            ModSqlExecute msqlExcute = new ModSqlExecute();
            SqlParameter[] parm = { TextParm("@beginTitem", beginTitem), TextParm("@endTitem", endTitem) };
            msqlExcute.Add(new SqlTranParm { strSql = GetPlusRebateSql(beginTitem, endTitem), Parm = parm });
            dt = msqlExcute.SelectData();
            return dt;
        }
        private string GetPlusRebateSql(string beginTitem, string endTitem)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(" SELECT distinct select_flag = '0',A.card_id,A.card_no,vip_name,vip_tel,social_id,mobile,vip_add,live_place,b.card_id as card_id,b.flow_no as flow_no,b.flow_id as flow_id  ");
            sb.Append(" FROM t_rm_vip_info as A ,                                               ");
            // The inner query selects ope_date so that the outer range filter can compare against
            // it.
            sb.Append(" (select card_id,flow_no,flow_id,ope_date from  t_rm_vip_savelist  where card_id is not null and oper_type = '4' and com_flag = '0' and oper_des = 'PLUS会员购物返利' ) as  b WHERE  A.card_status = '0' AND   (A.card_id = b.card_id ) ");
            sb.Append(" and b.ope_date >= @beginTitem and b.ope_date <= @endTitem ");
            // exists only tests for presence, so a flow_no with several payflow rows still yields
            // a single result row.
            sb.Append(" and exists(select 1 from t_rm_payflow where flow_no=b.flow_no) ");
            return sb.ToString();
        }

        /// <summary>
        /// Writes mess_type '2' with send_flag '1' and send_flag_wx '2'.
        /// </summary>
        public bool InsertNewPlusRebate(string cardId, string operType, string mess)
        {
            ModSqlExecute sqlExcute = new ModSqlExecute();
            sqlExcute.Add(new SqlTranParm
            {
                strSql = "Insert into mess_t_vip_message(mess_type,oper_type,send_flag,send_flag_wx,branch_no ,card_id,mess) values('2',@operType,'1','2','0000',@cardId,@mess)",
                Parm = new SqlParameter[] { TextParm("@operType", operType), TextParm("@cardId", cardId), TextParm("@mess", mess) }
            });
            bool flag = false;
            flag = sqlExcute.SubmitChanges();
            return flag;
        }

        /// <summary>
        /// Matches InsertNewPlusRebate except that the flags are swapped to send_flag '2' and
        /// send_flag_wx '0'.
        /// </summary>
        public bool InsertNewPlusRebateWx(string cardId, string operType, string mess)
        {
            ModSqlExecute sqlExcute = new ModSqlExecute();
            sqlExcute.Add(new SqlTranParm
            {
                strSql = "Insert into mess_t_vip_message(mess_type,oper_type,send_flag,send_flag_wx,branch_no ,card_id,mess) values('2',@operType,'2','0','0000',@cardId,@mess)",
                Parm = new SqlParameter[] { TextParm("@operType", operType), TextParm("@cardId", cardId), TextParm("@mess", mess) }
            });
            bool flag = false;
            flag = sqlExcute.SubmitChanges();
            return flag;
        }

        /// <summary>
        /// Takes both flags as arguments: passing '1','2' reproduces InsertNewPlusRebate, and
        /// '2','0' reproduces InsertNewPlusRebateWx. The array order differs from the placeholder
        /// order, which is harmless because SqlClient binds parameters by name.
        /// </summary>
        public bool InsertNewPlusRebatenew(string cardId, string operType, string sendflage, string sendwxflage, string mess)
        {
            ModSqlExecute sqlExcute = new ModSqlExecute();
            sqlExcute.Add(new SqlTranParm
            {
                strSql = "Insert into mess_t_vip_message(mess_type,oper_type,send_flag,send_flag_wx,branch_no ,card_id,mess) values('2',@operType,@sendflage,@sendwxflage,'0000',@cardId,@mess)",
                Parm = new SqlParameter[] { TextParm("@operType", operType), TextParm("@cardId", cardId), TextParm("@mess", mess), TextParm("@sendflage", sendflage), TextParm("@sendwxflage", sendwxflage) }
            });
            bool flag = false;
            flag = sqlExcute.SubmitChanges();
            return flag;
        }

        #endregion


        #region	有效期
        /// <summary>
        /// Returns pending oper_type 'N' messages (send_flag '0') joined to the use-day row for the
        /// same card and item, the member and the item name. Because the joins are inner joins, a
        /// message is dropped when any of those rows is missing.
        /// </summary>
        public DataTable GetVipUseDays(int vipUseDay = 0)
        {
            DataTable vipItems = new DataTable();
            StringBuilder sb = new StringBuilder();
            sb.Append(" select a.flow_id, a.card_id, a.item_no, s2.use_day, it.item_name, v.mobile, v.vip_name  ");
            sb.Append("from  mess_t_vip_message as a  ");
            sb.Append("inner join t_vip_item_useday s2 on s2.card_id = a.card_id and s2.item_no =  a.item_no  ");
            sb.Append("inner join t_rm_vip_info as v on v.card_id = a.card_id  ");
            sb.Append("inner join t_bd_item_info as it on it.item_no = a.item_no  ");
            sb.Append("where a.send_flag='0' and a.oper_type='N' order by a.flow_id ");
            ModSqlExecute msqlExcute = new ModSqlExecute();
            msqlExcute.Add(new SqlTranParm { strSql = sb.ToString(), Parm = null });
            vipItems = msqlExcute.SelectData();
            return vipItems;

        }
        public bool Eshop5InsertUseDay(string cardId, string mess, string operType, string item_no)
        {
            ModSqlExecute sqlExcute = new ModSqlExecute();
            string sql = "";
            // operType fills both mess_type and oper_type; flow_amt is written as '0', send_flag
            // as '1' and send_flag_wx as '2'.
            sql = "Insert into mess_t_vip_message" +
                                "(mess_type,oper_type,send_flag ,branch_no ,card_id,mess,send_flag_wx,flow_amt,item_no)" +
                              " values" +
                                "(@operType,@operType,'1', '0000',	@cardId , @mess , '2','0',@item_no )";
            SqlParameter[] parm = { TextParm("@operType", operType), TextParm("@cardId", cardId), TextParm("@mess", mess), TextParm("@item_no", item_no) };
            sqlExcute.Add(new SqlTranParm { strSql = sql, Parm = parm });
            bool flag = false;
            flag = sqlExcute.SubmitChanges();
            return flag;
        }
        public bool Eshop5InsertUseDayWX(string cardId, string mess, string operType, string item_no)
        {
            ModSqlExecute sqlExcute = new ModSqlExecute();
            string sql = "";
            // Uses the same columns as Eshop5InsertUseDay but swaps the flags to send_flag '2' and
            // send_flag_wx '0'.
            sql = "Insert into mess_t_vip_message" +
                                "(mess_type,oper_type,send_flag ,branch_no ,card_id,mess,send_flag_wx,flow_amt, item_no)" +
                              " values" +
                                "(@operType,@operType,'2', '0000',	@cardId , @mess , '0','0', @item_no )";
            SqlParameter[] parm = { TextParm("@operType", operType), TextParm("@cardId", cardId), TextParm("@mess", mess), TextParm("@item_no", item_no) };
            sqlExcute.Add(new SqlTranParm { strSql = sql, Parm = parm });
            bool flag = false;
            flag = sqlExcute.SubmitChanges();
            return flag;
        }
        #endregion 


    }
}
