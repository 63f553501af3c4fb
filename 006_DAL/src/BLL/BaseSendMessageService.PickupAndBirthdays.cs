/*
 * Sends templated notices to members for five triggers, which the code labels pickup, return,
 * member birthday, baby birthday and points threshold. Each method does nothing unless its flag is
 * 1. Otherwise it loads candidate rows through bllDataOfSqlServer, fills the template per row with
 * SetParamtes, and skips rows whose result is empty. The global SendType picks the channel: "0" is
 * SMS only, "1" only records the row for the official account, and "2" picks one channel per row,
 * with OnlySendWx choosing mobile-first or OpenID-first routing. Success writes a send status,
 * often a breakpoint, and for SMS a log entry; failures go to ErrorLog and only ever set the
 * caller's ref isStart to true, never back to false.
 */
using System;
using System.Data;
using System.Linq;
using WxMessageSend.Comm;

namespace BLL
{
    /// <summary>
    ///
    /// 功能说明： 发送短信分级
    /// </summary>
    public partial class BaseSendMessageService : IBaseSendMessageService
    {
        /// <summary>
        /// 发送取货短信
        /// </summary>
        /// <param name="isOpenFlag">1：开启/0 关闭</param>
        /// <param name="sendContent">短信内容</param>
        public void VipPickupSendMessage(int isOpenFlag, string sendContent, DateTime saveStartSendTiem, DateTime saveEndSendTiem, string userEnd, int allsalehh, ref bool isStart)
        {
            // Outer guard for anything outside the per-pair try, such as a failed query, a null
            // table or a bad oper_date or branch_no. Landing here logs the stack trace, sets
            // isStart and abandons the remaining pairs of this call.
            try
            {

                // Any flag other than 1 returns without querying the database or touching isStart.
                if (isOpenFlag.Equals(1))
                {
                    DataTable objdtExistpo = null;
                    // Both window bounds are passed as DateTime.ToString() text, so their format
                    // follows the current culture of the process.
                    objdtExistpo = bllDataOfSqlServer.GetCardQhList(saveStartSendTiem.ToString(), saveEndSendTiem.ToString(), allsalehh);
                    //过滤取货记录
                    var groupData = objdtExistpo.AsEnumerable()
                        .GroupBy(x => new { flow_no = x.Field<string>("flow_no"), card_id = x.Field<string>("card_id") })
                        .Select(g => g.Key)
                        .ToList();

                    // groupData holds each distinct (flow_no, card_id) pair once, so a pair spread
                    // over several rows gets one message; for example three rows with flow F and
                    // card C become a single iteration.
                    foreach (var gd in groupData)
                    {
                        // Rows[0] of the filtered table supplies mobile, flow_id, other2,
                        // oper_date, branch_no and vip_name for the whole pair, so values in the
                        // pair's other rows are not used.
                        DataRow dr = DataTableTools.Where(objdtExistpo, string.Format("flow_no = '{0}' and card_id = '{1}'", gd.flow_no, gd.card_id)).Rows[0];
                        string saveMobile = dr["mobile"].ToString();
                        string saveFlowNo = gd.flow_no;
                        string flowId = dr["flow_id"].ToString();
                        string cardid = gd.card_id;
                        string other2 = dr["other2"].ToString();

                        // Only this method passes other2 as the last SetParamtes argument; the
                        // others pass an empty string. An empty result skips the pair before
                        // anything is written.
                        string tempSendContent = bllDataOfSqlServer.SetParamtes(sendContent, saveMobile, saveFlowNo, cardid, 0.0m, "", other2);

                        if (string.IsNullOrEmpty(tempSendContent))
                        {
                            continue;
                        }

                        // Convert.ToDateTime throws on DBNull or unparseable text, and since this
                        // runs before the per-pair try, it ends the whole run through the outer
                        // catch.
                        DateTime saveMessageTime = Convert.ToDateTime(dr["oper_date"]);
                        string saveYycNo = dr["branch_no"].ToString(); ;


                        if (!string.IsNullOrEmpty(saveYycNo))
                        {
                            // Keeps the first four characters, so a branch number like 0012345
                            // becomes 0012. A non-empty value shorter than four characters throws
                            // here, outside the per-pair try, and stops all remaining pairs.
                            saveYycNo = saveYycNo.Substring(0, 4);
                        }

                        #region 是否已发过【取货】短信
                        // Only a true result lets the pair go on to sending; a false result skips
                        // it with nothing written, which keeps a pair from being handled twice by
                        // this check.
                        if (!bllDataOfSqlServer.GetjcqhGrantFromMess(cardid, saveFlowNo, SIGfunc.TryDateTime(saveMessageTime).Value, false))
                        {
                            continue;
                        }
                        #endregion

                        //发送短信
                        try
                        {
                            // Filled by the out parameter of SendMessageByJxt and written to the
                            // error log only when that call returns false.
                            string errorString = string.Empty;
                            // SendType is a global read again for each pair, so all branches below
                            // are re-chosen per pair from its current value.
                            if (Model.GlobalVar.SendType == "0")
                            {
                                #region 短信发送
                                // SMS-only mode uses Trim, so a whitespace-only mobile is skipped
                                // here, while the SendType 2 branches test IsNullOrEmpty and would
                                // pass such a value to the carrier.
                                if (saveMobile.Trim() == "")
                                {
                                    continue;
                                }

                                //给运营商发送短信
                                if (sendMessage.SendMessageByJxt(tempSendContent, saveMobile, out errorString))
                                {
                                    //更新发送表状态
                                    bllDataOfSqlServer.Eshop5InsertNewjcqhGrant(cardid, saveFlowNo, saveMessageTime, saveYycNo, false, "1", "2", tempSendContent);
                                    //更新发送表时间
                                    bllDataOfSqlServer.Putmess_t_sys_breakpoint("t_rm_tend_luggage_info", flowId, "取货短信自动发送", "1");
                                    // Status insert, breakpoint and log run only after the carrier
                                    // call returns true, in that order; the logged text is the
                                    // filled message with userEnd appended.
                                    bllDataOfSqlServer.InsertLog((tempSendContent + userEnd).ToString(),
                                      saveMobile, "取货短信自动发送", dr["vip_name"].ToString(),
                                      dr["card_id"].ToString());

                                }
                                else
                                {
                                    // A false return writes nothing for the pair, so neither the
                                    // status record nor the breakpoint advances for it.
                                    ErrorLog.WriteErrorLog("发送【取货】短信给运营商时报错：" + errorString);
                                    isStart = true;
                                }
                                #endregion
                            }
                            else if (Model.GlobalVar.SendType == "1")//只发公众号模板信息
                            {
                                //更新发送表状态
                                bllDataOfSqlServer.Eshop5InsertNewjcqhGrant(cardid, saveFlowNo, saveMessageTime, saveYycNo, false, "2", "0", tempSendContent);
                                //更新发送表时间
                                bllDataOfSqlServer.Putmess_t_sys_breakpoint("t_rm_tend_luggage_info", flowId, "取货短信自动发送", "1");
                            }
                            else if (Model.GlobalVar.SendType == "2")
                            {
                                // Parallel routing: a pair with a mobile is tried by SMS only, and
                                // a pair without one falls to the official-account record if its
                                // card has an OpenID.
                                if (!Model.GlobalVar.OnlySendWx)//并行
                                {
                                    if (!string.IsNullOrEmpty(saveMobile))
                                    {
                                        #region 短信发送
                                        if (sendMessage.SendMessageByJxt(tempSendContent, saveMobile, out errorString))
                                        {
                                            //更新发送表状态
                                            bllDataOfSqlServer.Eshop5InsertNewjcqhGrant(cardid, saveFlowNo, saveMessageTime, saveYycNo, false, "1", "0", tempSendContent);
                                            //更新发送表时间
                                            bllDataOfSqlServer.Putmess_t_sys_breakpoint("t_rm_tend_luggage_info", flowId, "取货短信自动发送", "1");
                                            bllDataOfSqlServer.InsertLog((tempSendContent + userEnd).ToString(),
                                           saveMobile, "取货短信自动发送", dr["vip_name"].ToString(),
                                           dr["card_id"].ToString());
                                        }
                                        else
                                        {
                                            ErrorLog.WriteErrorLog("发送【取货】短信给运营商时报错：" + errorString);
                                            isStart = true;
                                        }
                                        #endregion
                                    }
                                    else
                                    {
                                        #region 微信公众号
                                        // With no mobile and no OpenID the pair is neither sent
                                        // nor recorded.
                                        if (bllDataOfSqlServer.IsOpenID(cardid))
                                        {
                                            //更新发送表状态
                                            bllDataOfSqlServer.Eshop5InsertNewjcqhGrant(cardid, saveFlowNo, saveMessageTime, saveYycNo, false, "2", "0", tempSendContent);
                                            //更新发送表时间
                                            bllDataOfSqlServer.Putmess_t_sys_breakpoint("t_rm_tend_luggage_info", flowId, "取货短信自动发送", "1");
                                        }
                                        #endregion
                                    }
                                }
                                else //会员卡类型（优先级）

                                {
                                    // Priority routing tries the official account first and
                                    // reaches SMS only when IsOpenID returns false for the card.
                                    if (true)
                                    {
                                        if (bllDataOfSqlServer.IsOpenID(cardid))
                                        {
                                            //更新发送表状态
                                            bllDataOfSqlServer.Eshop5InsertNewjcqhGrant(cardid, saveFlowNo, saveMessageTime, saveYycNo, false, "2", "0", tempSendContent);
                                            //更新发送表时间
                                            bllDataOfSqlServer.Putmess_t_sys_breakpoint("t_rm_tend_luggage_info", flowId, "取货短信自动发送", "1");
                                        }
                                        else
                                        {
                                            if (!string.IsNullOrEmpty(saveMobile))
                                            {
                                                #region 短信发送
                                                // The fallback SMS records the arguments 1 and 2
                                                // like SMS-only mode, whereas the parallel SMS path
                                                // records 1 and 0 and the official-account paths
                                                // record 2 and 0.
                                                if (sendMessage.SendMessageByJxt(tempSendContent, saveMobile, out errorString))
                                                {
                                                    //更新发送表状态
                                                    bllDataOfSqlServer.Eshop5InsertNewjcqhGrant(cardid, saveFlowNo, saveMessageTime, saveYycNo, false, "1", "2", tempSendContent);
                                                    //更新发送表时间
                                                    bllDataOfSqlServer.Putmess_t_sys_breakpoint("t_rm_tend_luggage_info", flowId, "取货短信自动发送", "1");
                                                    bllDataOfSqlServer.InsertLog((tempSendContent + userEnd).ToString(),
                                                   saveMobile, "取货短信自动发送", dr["vip_name"].ToString(),
                                                   dr["card_id"].ToString());
                                                }
                                                else
                                                {
                                                    ErrorLog.WriteErrorLog("发送【取货】短信给运营商时报错：" + errorString);
                                                    isStart = true;
                                                }
                                                #endregion
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // Per-pair catch: an exception while sending or recording logs the
                            // stack trace, sets isStart and lets the loop continue with the next
                            // pair.
                            ErrorLog.WriteErrorLog("发送【取货】短信给运营商时报错：" + ex.ToString());
                            isStart = true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Reached for errors outside the per-pair try; the remaining pairs are not
                // processed in this call.
                ErrorLog.WriteErrorLog("发送【取货】短信给运营商时报错：" + ex.ToString());
                isStart = true;
            }
        }
        /// <summary>
        /// 发送退货短信
        /// </summary>
        /// <param name="isOpenFlag">1：开启/0 关闭</param>
        /// <param name="sendContent">短信内容</param>
        public void VipReturnGoodsSendMessage(int isOpenFlag, string sendContent, DateTime saveStartSendTiem, DateTime saveEndSendTiem, string userEnd, int allsalehh, ref bool isStart)
        {
            // Outer guard: a failed query, null table or other exception outside the per-row try
            // logs, sets isStart and stops the remaining rows.
            try
            {

                if (isOpenFlag.Equals(1))
                {
                    DataTable objdtExistpo = null;
                    // Rows are used as returned, without the grouping done for pickups, so two
                    // rows for the same flow and card are sent twice.
                    objdtExistpo = bllDataOfSqlServer.GetCardThList(saveStartSendTiem.ToString(), saveEndSendTiem.ToString(), allsalehh);

                    for (int i = 0; i < objdtExistpo.Rows.Count; i++)
                    {
                        string saveMobile = objdtExistpo.Rows[i]["mobile"].ToString();
                        string saveFlowNo = objdtExistpo.Rows[i]["flow_no"].ToString();
                        string saveFlowID = objdtExistpo.Rows[i]["flow_id"].ToString();
                        string cardid = objdtExistpo.Rows[i]["card_id"].ToString();
                        // No already-sent check is made in this method; only an empty filled
                        // template skips a row.
                        string tempSendContent = bllDataOfSqlServer.SetParamtes(sendContent,saveMobile, saveFlowNo, cardid, 0.0m, "", "");

                        if (string.IsNullOrEmpty(tempSendContent))
                        {
                            continue;
                        }

                        //发送短信
                        try
                        {
                            string errorString = string.Empty;
                            // Every success path updates the message row by its msflowid column,
                            // calls Eshop5UpdateStatus10 with SendType == "2", and writes flow_id
                            // to the breakpoint under t_rm_payflow with kind 0. That flag is false
                            // inside branches 0 and 1 and true inside branch 2.
                            if (Model.GlobalVar.SendType == "0")
                            {
                                #region 短信发送
                                // A blank or whitespace-only mobile skips the row in SMS-only mode
                                // with no status change.
                                if (saveMobile.Trim() == "")
                                {
                                    continue;
                                }

                                //给运营商发送短信
                                if (sendMessage.SendMessageByJxt(tempSendContent, saveMobile, out errorString))
                                {
                                    //更新发送表状态
                                    bllDataOfSqlServer.Updatemess_t_vip_message(objdtExistpo.Rows[i]["msflowid"].ToString(), tempSendContent, "1", "", "");
                                    //更新会员退货签收状态
                                    bllDataOfSqlServer.Eshop5UpdateStatus10(objdtExistpo.Rows[i]["card_id"].ToString(), objdtExistpo.Rows[i]["flow_no"].ToString(), Model.GlobalVar.SendType == "2" ? true : false);
                                    //更新发送表时间
                                    bllDataOfSqlServer.Putmess_t_sys_breakpoint("t_rm_payflow", saveFlowID, "发送【会员退货】短信给运营商", "0");
                                    // Logged only after a successful carrier call, with userEnd
                                    // appended to the message.
                                    bllDataOfSqlServer.InsertLog((tempSendContent + userEnd).ToString(),
                                      saveMobile, "退货自动发送", objdtExistpo.Rows[i]["vip_name"].ToString(),
                                       objdtExistpo.Rows[i]["card_id"].ToString());
                                }
                                else
                                {
                                    // On a false return nothing is updated for the row, so its
                                    // message status and return status stay as they were.
                                    ErrorLog.WriteErrorLog("发送【退货】短信给运营商时报错：" + errorString);
                                    isStart = true;
                                }
                                #endregion
                            }
                            else if (Model.GlobalVar.SendType == "1")//只发公众号模板信息
                            {
                                //更新会员退货签收状态
                                bllDataOfSqlServer.Eshop5UpdateStatus10(objdtExistpo.Rows[i]["card_id"].ToString(), objdtExistpo.Rows[i]["flow_no"].ToString(), Model.GlobalVar.SendType == "2" ? true : false);
                                //更新发送表状态
                                bllDataOfSqlServer.Updatemess_t_vip_message(objdtExistpo.Rows[i]["msflowid"].ToString(), tempSendContent, "2", "", "");
                                //更新发送表时间
                                bllDataOfSqlServer.Putmess_t_sys_breakpoint("t_rm_payflow", saveFlowID, "发送【会员退货】短信给运营商", "0");
                            }
                            else if (Model.GlobalVar.SendType == "2")
                            {
                                // Parallel mode here has only the SMS path: a row without a mobile
                                // is neither sent nor recorded, and no OpenID check is made.
                                if (!Model.GlobalVar.OnlySendWx)//并行
                                {
                                    if (!string.IsNullOrEmpty(saveMobile))
                                    {
                                        #region 短信发送

                                        if (sendMessage.SendMessageByJxt(tempSendContent, saveMobile, out errorString))
                                        {
                                            //更新发送表状态
                                            bllDataOfSqlServer.Updatemess_t_vip_message(objdtExistpo.Rows[i]["msflowid"].ToString(), tempSendContent, "1", "", "");
                                            //更新会员退货签收状态
                                            bllDataOfSqlServer.Eshop5UpdateStatus10(objdtExistpo.Rows[i]["card_id"].ToString(), objdtExistpo.Rows[i]["flow_no"].ToString(), Model.GlobalVar.SendType == "2" ? true : false);
                                            //更新发送表时间
                                            bllDataOfSqlServer.Putmess_t_sys_breakpoint("t_rm_payflow", saveFlowID, "发送【会员退货】短信给运营商", "0");
                                            bllDataOfSqlServer.InsertLog((tempSendContent + userEnd).ToString(),
                                            saveMobile, "退货自动发送", objdtExistpo.Rows[i]["vip_name"].ToString(),
                                             objdtExistpo.Rows[i]["card_id"].ToString());
                                        }
                                        else
                                        {
                                            ErrorLog.WriteErrorLog("发送【退货】短信给运营商时报错：" + errorString);
                                            isStart = true;
                                        }
                                        #endregion
                                    }
                                }
                                else //会员卡类型（优先级）

                                {
                                    // This branch is entered only when OnlySendWx is true, so the
                                    // test passes whenever it is evaluated.
                                    if (Model.GlobalVar.OnlySendWx == true)
                                    {
                                        #region 是否关注公众号
                                        // A card with an OpenID gets message status 2 and no SMS.
                                        if (bllDataOfSqlServer.IsOpenID(cardid))
                                        {
                                            //更新发送表状态
                                            bllDataOfSqlServer.Updatemess_t_vip_message(objdtExistpo.Rows[i]["msflowid"].ToString(), tempSendContent, "2", "", "");
                                            //更新会员退货签收状态
                                            bllDataOfSqlServer.Eshop5UpdateStatus10(objdtExistpo.Rows[i]["card_id"].ToString(), objdtExistpo.Rows[i]["flow_no"].ToString(), Model.GlobalVar.SendType == "2" ? true : false);
                                            //更新发送表时间
                                            bllDataOfSqlServer.Putmess_t_sys_breakpoint("t_rm_payflow", saveFlowID, "发送【会员退货】短信给运营商", "0");
                                        }
                                        else
                                        {
                                            // The SMS fallback runs only for a card without an
                                            // OpenID; with neither OpenID nor mobile the row is
                                            // left untouched.
                                            if (!string.IsNullOrEmpty(saveMobile))
                                            {
                                                #region 短信发送
                                                // The fallback records message status 1 and the same
                                                // return status and breakpoint as the other success
                                                // paths.
                                                if (sendMessage.SendMessageByJxt(tempSendContent, saveMobile, out errorString))
                                                {
                                                    //更新发送表状态
                                                    bllDataOfSqlServer.Updatemess_t_vip_message(objdtExistpo.Rows[i]["msflowid"].ToString(), tempSendContent, "1", "", "");
                                                    //更新会员退货签收状态
                                                    bllDataOfSqlServer.Eshop5UpdateStatus10(objdtExistpo.Rows[i]["card_id"].ToString(), objdtExistpo.Rows[i]["flow_no"].ToString(), Model.GlobalVar.SendType == "2" ? true : false);
                                                    //更新发送表时间
                                                    bllDataOfSqlServer.Putmess_t_sys_breakpoint("t_rm_payflow", saveFlowID, "发送【会员退货】短信给运营商", "0");
                                                    bllDataOfSqlServer.InsertLog((tempSendContent + userEnd).ToString(),
                                                    saveMobile, "退货自动发送", objdtExistpo.Rows[i]["vip_name"].ToString(),
                                                     objdtExistpo.Rows[i]["card_id"].ToString());
                                                }
                                                else
                                                {
                                                    ErrorLog.WriteErrorLog("发送【退货】短信给运营商时报错：" + errorString);
                                                    isStart = true;
                                                }
                                                #endregion
                                            }
                                        }
                                        #endregion
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // Per-row catch: logs the stack trace, sets isStart and continues with
                            // the next row.
                            ErrorLog.WriteErrorLog("发送【退货】短信给运营商时报错：" + ex.ToString());
                            isStart = true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors outside the per-row try end the run for all remaining rows.
                ErrorLog.WriteErrorLog("发送【退货】短信给运营商时报错：" + ex.ToString());
                isStart = true;
            }
        }
        /// <summary>
        /// 发送会员生日短信
        /// </summary>
        /// <param name="isOpenFlag">1：开启/0 关闭</param>
        /// <param name="day">天数</param>
        /// <param name="sendContent">短信内容</param>
        /// <param name="time_Start">日期生效起始</param>
        /// <param name="time_end">日期生效结束</param>
        /// <param name="vipbirthday_save">时间段1/9.5以后每天只发送一次</param>
        public void VipBirthdayFrontDaySendMessage(int isOpenFlag, int day, string time_Start, string time_end,
            string vipbirthday_save, string sendContent, string userEnd, ref bool isStart)
        {
            // Outer guard for date parsing, the split of vipbirthday_save, the query and anything
            // else outside the per-row try.
            try
            {
                //会员生日前X天执行短信发送
                if (isOpenFlag.Equals(1))
                {
                    // Convert.ToDateTime throws on text it cannot parse, which lands in the outer
                    // catch and sets isStart.
                    DateTime saveTimeStart = Convert.ToDateTime(time_Start);
                    DateTime saveTimeEnd = Convert.ToDateTime(time_end);
                    DateTime saveCurrentTime = DateTime.Now;
                    // The run continues only while the current time lies strictly between start
                    // and end, so a start equal to the current instant fails the first test.
                    // Outside the window the method returns without querying and without touching
                    // isStart.
                    if (DateTime.Compare(saveTimeStart, saveCurrentTime) < 0 && DateTime.Compare(saveTimeEnd, saveCurrentTime) > 0)
                    {
                        //1/9.5以后1天发一次
                        string[] temp = vipbirthday_save.Split('/');
                        // The time of day, in hours, is read from a second DateTime.Now call, not
                        // from saveCurrentTime. Near midnight the two can fall on different days.
                        double hours = DateTime.Now.TimeOfDay.TotalHours;
                        // Only a first part of exactly 1 applies the hour gate; any other value,
                        // such as 0, lets rows be processed at any time of day. A null
                        // vipbirthday_save throws in Split and reaches the outer catch.
                        if (temp[0].ToString().Equals("1"))
                        {
                            // The hour part is a number of hours, 9.5 for half past nine. A value
                            // that Convert.ToDouble cannot parse throws, and the outer catch ends
                            // the run. The part must exist when the flag is "1", otherwise temp[1]
                            // throws.
                            double saveTime = Convert.ToDouble(temp[1].ToString());
                            // Example: with 1/9.5 at 09:18, hours is 9.3, below 9.5, so the method
                            // returns. At 09:45, hours is 9.75 and the query runs. The early
                            // return skips the database entirely and leaves isStart unchanged.
                            if (hours < saveTime)
                            {
                                return;
                            }
                        }

                        // The day count goes straight to GetObjpoAllList2, which supplies mobile,
                        // card_id, flow_id and vip_name for each row used below.
                        DataTable objdtExistpo = bllDataOfSqlServer.GetObjpoAllList2(day);

                        // Each row is handled independently. A failure in one row's send does not
                        // stop later rows, because the per-row try catches it.
                        for (int i = 0; i <= objdtExistpo.Rows.Count - 1; i++)
                        {
                            string saveMobile = objdtExistpo.Rows[i]["mobile"].ToString();
                            string cardCid = objdtExistpo.Rows[i]["card_id"].ToString();
                            string saveFlowId = objdtExistpo.Rows[i]["flow_id"].ToString();
                            // Passes an empty flow number; an empty filled template skips the row
                            // without writing anything.
                            string tempSendContent = bllDataOfSqlServer.SetParamtes(sendContent, saveMobile, "", cardCid, 0.0m, "", "");
                            if (!string.IsNullOrEmpty(tempSendContent))
                            {
                                try
                                {
                                    string errorString = string.Empty;
                                    // Same three-way channel choice as the other methods, but this
                                    // method writes no breakpoint on any path.
                                    if (Model.GlobalVar.SendType == "0")
                                    {
                                        #region 短信发送
                                        // In SMS-only mode a blank or whitespace-only mobile skips
                                        // the row with no status change.
                                        if (saveMobile.Trim() == "")
                                        {
                                            continue;
                                        }

                                        //给运营商发送短信
                                        if (sendMessage.SendMessageByJxt(tempSendContent, saveMobile, out errorString))
                                        {
                                            //更新发送表状态
                                            bllDataOfSqlServer.UpdateMess_t_vip_message(saveFlowId, "1", tempSendContent);
                                            // Status goes through UpdateMess_t_vip_message with
                                            // flow id, status and content in that order. This is a
                                            // different call and argument order from the
                                            // Updatemess_t_vip_message used by the baby and points
                                            // methods.
                                            bllDataOfSqlServer.InsertLog((tempSendContent + userEnd).ToString(), saveMobile, "会员生日前自动发送", objdtExistpo.Rows[i]["vip_name"].ToString(), cardCid);
                                        }
                                        else
                                        {
                                            // On a false return the row's status is not updated.
                                            ErrorLog.WriteErrorLog("发送【会员生日前X天】短信给运营商时报错：" + errorString);
                                            isStart = true;
                                        }
                                        #endregion
                                    }
                                    else if (Model.GlobalVar.SendType == "1")//只发公众号模板信息
                                    {
                                        //更新发送表状态
                                        bllDataOfSqlServer.UpdateMess_t_vip_message(saveFlowId, "2", tempSendContent);
                                    }
                                    else if (Model.GlobalVar.SendType == "2")
                                    {
                                        // Parallel routing: SMS when there is a mobile, otherwise
                                        // status 2 if the card has an OpenID.
                                        if (!Model.GlobalVar.OnlySendWx)//并行
                                        {
                                            if (!string.IsNullOrEmpty(saveMobile))
                                            {
                                                #region 短信发送
                                                //给运营商发送短信
                                                if (sendMessage.SendMessageByJxt(tempSendContent, saveMobile, out errorString))
                                                {
                                                    //更新发送表状态

                                                    bllDataOfSqlServer.UpdateMess_t_vip_message(saveFlowId, "1", tempSendContent);
                                                    bllDataOfSqlServer.InsertLog((tempSendContent + userEnd).ToString(),
                                                     saveMobile, "会员生日前自动发送",
                                                    objdtExistpo.Rows[i]["vip_name"].ToString(), cardCid);
                                                }
                                                else
                                                {
                                                    ErrorLog.WriteErrorLog("发送【会员生日前X天】短信给运营商时报错：" + errorString);
                                                    isStart = true;
                                                }
                                                #endregion
                                            }
                                            else
                                            {
                                                #region 微信公众号
                                                // Without a mobile and without an OpenID the row is
                                                // left unchanged.
                                                if (bllDataOfSqlServer.IsOpenID(cardCid))
                                                {
                                                    //更新发送表状态
                                                    bllDataOfSqlServer.UpdateMess_t_vip_message(saveFlowId, "2", tempSendContent);
                                                }
                                                #endregion
                                            }
                                        }
                                        else //会员卡类型（优先级）
                                        {
                                            if (true)
                                            {
                                                #region 微信公众号
                                                // Priority routing: status 2 for a card with an
                                                // OpenID, otherwise SMS if a mobile is present.
                                                if (bllDataOfSqlServer.IsOpenID(cardCid))
                                                {
                                                    //更新发送表状态
                                                    bllDataOfSqlServer.UpdateMess_t_vip_message(saveFlowId, "2", tempSendContent);
                                                }
                                                else
                                                {
                                                    if (!string.IsNullOrEmpty(saveMobile))
                                                    {
                                                        #region 短信发送

                                                        //给运营商发送短信
                                                        if (sendMessage.SendMessageByJxt(tempSendContent, saveMobile, out errorString))
                                                        {
                                                            //更新发送表状态

                                                            bllDataOfSqlServer.UpdateMess_t_vip_message(saveFlowId, "1", tempSendContent);
                                                            bllDataOfSqlServer.InsertLog((tempSendContent + userEnd).ToString(),
                                                           saveMobile, "会员生日前自动发送",
                                                          objdtExistpo.Rows[i]["vip_name"].ToString(), cardCid);
                                                        }
                                                        else
                                                        {
                                                            ErrorLog.WriteErrorLog("发送【会员生日前X天】短信给运营商时报错：" + errorString);
                                                            isStart = true;
                                                        }
                                                        #endregion
                                                    }
                                                }
                                                #endregion
                                            }

                                        }
                                    }

                                }
                                catch (Exception ex)
                                {
                                    // Per-row catch: logs the stack trace, sets isStart and moves
                                    // on to the next row.
                                    ErrorLog.WriteErrorLog("发送【会员生日前X天】短信给运营商时报错：" + ex.ToString());
                                    isStart = true;
                                }

                            }

                        }


                    }
                }
            }
            catch (Exception ex)
            {

                // Reached for errors outside the per-row try, including unparseable dates, so no
                // rows are processed after it.
                ErrorLog.WriteErrorLog("发送【会员生日前X天】短信报错：" + ex.ToString());
                isStart = true;
            }

        }
        /// <summary>
        /// 发送宝宝生日短信
        /// </summary>
        /// <param name="isOpenFlag">1：开启/0 关闭</param>
        /// <param name="day">天数</param>
        /// <param name="sendContent">短信内容</param>
        /// <param name="time_Start">日期生效起始</param>
        /// <param name="time_end">日期生效结束</param>
        /// <param name="vipbirthday_save">时间段1/9.5以后每天只发送一次</param>
        public void BabyBirthdayFrontDaySendMessage(int isOpenFlag, int day, string time_Start, string time_end,
          string vipbirthday_save, string sendContent, string userEnd, ref bool isStart)
        {
            // Outer guard for date parsing, the split of vipbirthday_save, the query and anything
            // outside the per-row try.
            try
            {
                //宝宝生日前X天执行短信发送
                if (isOpenFlag.Equals(1))
                {
                    DateTime saveTimeStart = Convert.ToDateTime(time_Start);
                    DateTime saveTimeEnd = Convert.ToDateTime(time_end);
                    DateTime saveCurrentTime = DateTime.Now;
                    // Uses the same strictly-between window and the same hour gate as the member
                    // birthday method. Only the query, the status call and the log call differ.
                    if (DateTime.Compare(saveTimeStart, saveCurrentTime) < 0 && DateTime.Compare(saveTimeEnd, saveCurrentTime) > 0)
                    {
                        //1/9.5以后1天发一次
                        string[] temp = vipbirthday_save.Split('/');
                        double hours = DateTime.Now.TimeOfDay.TotalHours;
                        if (temp[0].ToString().Equals("1"))
                        {
                            double saveTime = Convert.ToDouble(temp[1].ToString());
                            if (hours < saveTime)
                            {
                                return;
                            }
                        }

                        // GetObjpoAllListBabyBirthday supplies the rows for this method, selected
                        // by the day count.
                        DataTable objdtExistpo = bllDataOfSqlServer.GetObjpoAllListBabyBirthday(day);

                        for (int i = 0; i <= objdtExistpo.Rows.Count - 1; i++)
                        {
                            string saveMobile = objdtExistpo.Rows[i]["mobile"].ToString();
                            string cardCid = objdtExistpo.Rows[i]["card_id"].ToString();
                            string saveFlowId = objdtExistpo.Rows[i]["flow_id"].ToString();
                            // An empty filled template skips the row with nothing written.
                            string tempSendContent = bllDataOfSqlServer.SetParamtes(sendContent, saveMobile, "", cardCid, 0.0m,"","");
                            if (!string.IsNullOrEmpty(tempSendContent))
                            {
                                try
                                {
                                    string errorString = string.Empty;
                                    // Status is written with Updatemess_t_vip_message, as content
                                    // plus status plus two empty strings; no breakpoint is written
                                    // in this method.
                                    if (Model.GlobalVar.SendType == "0")
                                    {
                                        #region 短信发送
                                        if (saveMobile.Trim() == "")
                                        {
                                            continue;
                                        }

                                        //给运营商发送短信
                                        if (sendMessage.SendMessageByJxt(tempSendContent, saveMobile, out errorString))
                                        {
                                            //更新发送表状态
                                            bllDataOfSqlServer.Updatemess_t_vip_message(saveFlowId, tempSendContent, "1", "", "");
                                            // InsertLog is called here without the card id
                                            // argument that the member birthday, pickup, return
                                            // and points methods pass.
                                            bllDataOfSqlServer.InsertLog((tempSendContent + userEnd).ToString(), saveMobile, "宝宝生日前自动发送", objdtExistpo.Rows[i]["vip_name"].ToString());
                                        }
                                        else
                                        {
                                            // A false carrier result is only logged: isStart is
                                            // not set on this path, only on the exception paths.
                                            ErrorLog.WriteErrorLog("发送【宝宝生日前X天】短信给运营商时报错：" + errorString);
                                        }
                                        #endregion
                                    }
                                    else if (Model.GlobalVar.SendType == "1")//只发公众号模板信息
                                    {
                                        //更新发送表状态
                                        bllDataOfSqlServer.Updatemess_t_vip_message(saveFlowId, tempSendContent, "2", "", "");
                                    }
                                    else if (Model.GlobalVar.SendType == "2")
                                    {
                                        // Parallel routing: SMS when there is a mobile, otherwise
                                        // status 2 if the card has an OpenID.
                                        if (!Model.GlobalVar.OnlySendWx)//并行
                                        {
                                            if (!string.IsNullOrEmpty(saveMobile))
                                            {
                                                #region 短信发送
                                                //给运营商发送短信
                                                if (sendMessage.SendMessageByJxt(tempSendContent, saveMobile, out errorString))
                                                {
                                                    //更新发送表状态

                                                    bllDataOfSqlServer.Updatemess_t_vip_message(saveFlowId, tempSendContent, "1", "", "");
                                                    bllDataOfSqlServer.InsertLog((tempSendContent + userEnd).ToString(),
                                                     saveMobile, "宝宝生日前自动发送",
                                                    objdtExistpo.Rows[i]["vip_name"].ToString());
                                                }
                                                else
                                                {
                                                    ErrorLog.WriteErrorLog("发送【宝宝生日前X天】短信给运营商时报错：" + errorString);
                                                }
                                                #endregion
                                            }
                                            else
                                            {
                                                #region 微信公众号
                                                // Without a mobile and without an OpenID the row is
                                                // not recorded.
                                                if (bllDataOfSqlServer.IsOpenID(cardCid))
                                                {
                                                    //更新发送表状态
                                                    bllDataOfSqlServer.Updatemess_t_vip_message(saveFlowId, tempSendContent, "2", "", "");
                                                }
                                                #endregion
                                            }
                                        }
                                        else //会员卡类型（优先级）
                                        {
                                            if (true)
                                            {
                                                #region 微信公众号
                                                // Priority routing: status 2 for a card with an
                                                // OpenID, otherwise SMS if a mobile is present.
                                                if (bllDataOfSqlServer.IsOpenID(cardCid))
                                                {
                                                    //更新发送表状态
                                                    bllDataOfSqlServer.Updatemess_t_vip_message(saveFlowId, tempSendContent, "2", "", "");
                                                }
                                                else
                                                {
                                                    // With neither OpenID nor mobile nothing is sent or
                                                    // recorded for the row.
                                                    if (!string.IsNullOrEmpty(saveMobile))
                                                    {
                                                        #region 短信发送

                                                        //给运营商发送短信
                                                        if (sendMessage.SendMessageByJxt(tempSendContent, saveMobile, out errorString))
                                                        {
                                                            //更新发送表状态

                                                            bllDataOfSqlServer.Updatemess_t_vip_message(saveFlowId, tempSendContent, "1", "", "");
                                                            bllDataOfSqlServer.InsertLog((tempSendContent + userEnd).ToString(),
                                                           saveMobile, "宝宝生日前自动发送",
                                                          objdtExistpo.Rows[i]["vip_name"].ToString());
                                                        }
                                                        else
                                                        {
                                                            // As in SMS-only mode, a false carrier result logs
                                                            // the error without setting isStart.
                                                            ErrorLog.WriteErrorLog("发送【宝宝生日前X天】短信给运营商时报错：" + errorString);
                                                        }
                                                        #endregion
                                                    }
                                                }
                                                #endregion
                                            }

                                        }
                                    }

                                }
                                catch (Exception ex)
                                {
                                    // Per-row catch: logs the stack trace, sets isStart and
                                    // continues with the next row.
                                    ErrorLog.WriteErrorLog("发送【宝宝生日前X天】短信给运营商时报错：" + ex.ToString());
                                    isStart = true;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors outside the per-row try stop the run for all remaining rows.
                ErrorLog.WriteErrorLog("发送【宝宝生日前X天】短信报错：" + ex.ToString());
                isStart = true;
            }
        }

        /// <summary>
        /// 会员积分满X分
        /// </summary>
        /// <param name="isOpenFlag">1：开启/0 关闭</param>
        /// <param name="accNum">积分数</param>
        /// <param name="sendContent">短信内容</param>
        public void VipAccFullSendMessage(int isOpenFlag, int accNum, string sendContent, string userEnd, ref bool isStart)
        {
            // Outer guard for the query and anything outside the per-row try.
            try
            {
                //会员积分满X分
                if (isOpenFlag.Equals(1))
                {
                    DataTable objdtExistpo = null;
                    // The points threshold goes straight to GetObjpoAllList5, which supplies
                    // mobile, card_id, flow_id and vip_name per row.
                    objdtExistpo = bllDataOfSqlServer.GetObjpoAllList5(accNum);
                    for (int i = 0; i <= objdtExistpo.Rows.Count - 1; i++)
                    {
                        string saveMobile = objdtExistpo.Rows[i]["mobile"].ToString();
                        string cardCid = objdtExistpo.Rows[i]["card_id"].ToString();
                        string saveFlowId = objdtExistpo.Rows[i]["flow_id"].ToString();
                        // Passes an empty flow number; an empty filled template skips the row with
                        // nothing written.
                        string tempSendContent = bllDataOfSqlServer.SetParamtes(sendContent, saveMobile, "", cardCid, 0.0m, "", "");
                        if (!string.IsNullOrEmpty(tempSendContent))
                        {
                            try
                            {
                                string errorString = string.Empty;
                                // Every success path, SMS or official account, writes the status
                                // and then the breakpoint under t_rm_vip_info with kind 2, keyed
                                // by the row's flow_id.
                                if (Model.GlobalVar.SendType == "0")
                                {
                                    #region 短信发送
                                    // In SMS-only mode a blank or whitespace-only mobile skips the
                                    // row with no status or breakpoint change.
                                    if (saveMobile.Trim() == "")
                                    {
                                        continue;
                                    }

                                    //给运营商发送短信
                                    if (sendMessage.SendMessageByJxt(tempSendContent, saveMobile, out errorString))
                                    {
                                        //更新发送表状态
                                        bllDataOfSqlServer.Updatemess_t_vip_message(saveFlowId, tempSendContent, "1", "", "");
                                        bllDataOfSqlServer.Putmess_t_sys_breakpoint("t_rm_vip_info", saveFlowId, "发送【会员积分满X分】短信给运营商", "2");
                                        // The log entry is written only after a successful SMS,
                                        // with userEnd appended to the message.
                                        bllDataOfSqlServer.InsertLog((tempSendContent + userEnd).ToString(),
                                            saveMobile, "会员积分满自动发送", objdtExistpo.Rows[i]["vip_name"].ToString(),
                                            cardCid);
                                    }
                                    else
                                    {
                                        // A false carrier result is only logged: isStart is not
                                        // set on this path.
                                        ErrorLog.WriteErrorLog("发送【会员积分满X分】短信给运营商时报错：" + errorString);
                                    }
                                    #endregion
                                }
                                else if (Model.GlobalVar.SendType == "1")//只发公众号模板信息
                                {
                                    //更新发送表状态
                                    bllDataOfSqlServer.Updatemess_t_vip_message(saveFlowId, tempSendContent, "2", "", "");
                                    // No send call is made here; the row gets status 2 and the
                                    // breakpoint is written as on the SMS path.
                                    bllDataOfSqlServer.Putmess_t_sys_breakpoint("t_rm_vip_info", saveFlowId, "发送【会员积分满X分】短信给运营商", "2");
                                }
                                else if (Model.GlobalVar.SendType == "2")
                                {
                                    // Parallel routing: SMS when there is a mobile, otherwise
                                    // status 2 and a breakpoint if the card has an OpenID.
                                    if (!Model.GlobalVar.OnlySendWx)//并行
                                    {
                                        if (!string.IsNullOrEmpty(saveMobile))
                                        {
                                            #region 短信发送

                                            //给运营商发送短信
                                            if (sendMessage.SendMessageByJxt(tempSendContent, saveMobile, out errorString))
                                            {
                                                //更新发送表状态
                                                bllDataOfSqlServer.Updatemess_t_vip_message(saveFlowId, tempSendContent, "1", "", "");
                                                bllDataOfSqlServer.Putmess_t_sys_breakpoint("t_rm_vip_info", saveFlowId, "发送【会员积分满X分】短信给运营商", "2");
                                                bllDataOfSqlServer.InsertLog((tempSendContent + userEnd).ToString(),
                                              saveMobile, "会员积分满自动发送", objdtExistpo.Rows[i]["vip_name"].ToString(),
                                              cardCid);
                                            }
                                            else
                                            {
                                                ErrorLog.WriteErrorLog("发送【会员积分满X分】短信给运营商时报错：" + errorString);
                                            }
                                            #endregion
                                        }
                                        else
                                        {
                                            #region 微信公众号
                                            // Without a mobile and without an OpenID neither the
                                            // status nor the breakpoint changes.
                                            if (bllDataOfSqlServer.IsOpenID(cardCid))
                                            {
                                                //更新发送表状态
                                                bllDataOfSqlServer.Updatemess_t_vip_message(saveFlowId, tempSendContent, "2", "", "");
                                                bllDataOfSqlServer.Putmess_t_sys_breakpoint("t_rm_vip_info", saveFlowId, "发送【会员积分满X分】短信给运营商", "2");
                                            }
                                            #endregion
                                        }
                                    }
                                    else //会员卡类型（优先级）
                                    {
                                        if (true)
                                        {
                                            #region 微信公众号
                                            // Priority routing: status 2 for a card with an
                                            // OpenID, otherwise SMS if a mobile is present.
                                            if (bllDataOfSqlServer.IsOpenID(cardCid))
                                            {
                                                //更新发送表状态
                                                bllDataOfSqlServer.Updatemess_t_vip_message(saveFlowId, tempSendContent, "2", "", "");
                                                bllDataOfSqlServer.Putmess_t_sys_breakpoint("t_rm_vip_info", saveFlowId, "发送【会员积分满X分】短信给运营商", "2");
                                            }
                                            else
                                            {
                                                // With neither OpenID nor mobile the row is left
                                                // unchanged.
                                                if (!string.IsNullOrEmpty(saveMobile))
                                                {
                                                    #region 短信发送

                                                    //给运营商发送短信
                                                    if (sendMessage.SendMessageByJxt(tempSendContent, saveMobile, out errorString))
                                                    {
                                                        //更新发送表状态
                                                        bllDataOfSqlServer.Updatemess_t_vip_message(saveFlowId, tempSendContent, "1", "", "");
                                                        bllDataOfSqlServer.Putmess_t_sys_breakpoint("t_rm_vip_info", saveFlowId, "发送【会员积分满X分】短信给运营商", "2");
                                                    bllDataOfSqlServer.InsertLog((tempSendContent + userEnd).ToString(),
                                                    saveMobile, "会员积分满自动发送", objdtExistpo.Rows[i]["vip_name"].ToString(),
                                                     cardCid);
                                                    }
                                                    else
                                                    {
                                                        // As elsewhere in this method, a false carrier
                                                        // result does not set isStart.
                                                        ErrorLog.WriteErrorLog("发送【会员积分满X分】短信给运营商时报错：" + errorString);
                                                    }
                                                    #endregion
                                                }
                                            }
                                            #endregion
                                        }
                                    }

                                }

                            }
                            catch (Exception ex)
                            {
                                // Only ex.Message is logged here, so unlike the other methods the
                                // stack trace is not kept. isStart is set and the loop continues.
                                ErrorLog.WriteErrorLog("发送【会员积分满X分】短信给运营商时报错：" + ex.Message);
                                isStart = true;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors outside the per-row try stop the remaining rows; only the exception
                // message is logged.
                ErrorLog.WriteErrorLog("发送【会员积分满X分】短信报错：" + ex.Message);
                isStart = true;
            }
        }
    }
}
