/*
 * Five batch routines turn member and stored-value card records into notification texts, then
 * either pass each text to SendMessageByJxt or mark it in the database without sending. Each
 * routine does nothing unless isOpenFlag is 1. It loads a DataTable through bllDataOfSqlServer,
 * fills the template per row with SetParamtes, and skips rows whose text comes back empty.
 * GlobalVar.SendType ("0", "1" or "2") and GlobalVar.OnlySendWx then choose between a direct send,
 * a no-send status update, or an IsOpenID check that decides between the two. Errors go to
 * ErrorLog and may set the caller's ref isStart to true; no routine here sets it back to false.
 */
using System;
using BLL.DAL;
using System.Data;
using System.Data.SqlClient;
using Model;


namespace BLL
{
    public partial class BaseSendMessageService : IBaseSendMessageService
    {
        /// <summary>
        /// 会员剩余积分满
        /// </summary>
        /// <param name="isOpenFlag"></param>
        /// <param name="accNum"></param>
        /// <param name="sendContent"></param>
        /// <param name="userEnd"></param>
        /// <param name="time_start"></param>
        /// <param name="time_end"></param>
        /// <param name="isStart"></param>
        public void VipResidualAccEqualsSendMessage(int isOpenFlag, int accNum, string sendContent, string userEnd, string time_start,
                                                      string time_end, ref bool isStart)
        {
            // Never reassigned, so the if (isSendWXmessage) test further down always takes its
            // block; the other routines declare the same flag as a const.
            bool isSendWXmessage = true;//是否使用微信公众号群发送消息

            // This outer try covers the work done outside the per-row try: parsing the window,
            // running the query and reading mobile, card_id and flow_id. An exception there ends
            // the whole run for this call and sets isStart.
            try
            {
                // Only a value of exactly 1 enables this notice; any other value returns at once
                // without touching the database.
                if (isOpenFlag.Equals(1))
                {
                    #region 会员消费短信处理（根据当前日期判断该短信能否发送）
                    // Convert.ToDateTime parses with the current culture. A malformed start or end
                    // string throws here and lands in the outer catch, so no row is processed at
                    // all.
                    DateTime dt_start = Convert.ToDateTime(time_start);
                    DateTime dt_end = Convert.ToDateTime(time_end);
                    DateTime dt_now = DateTime.Now;
                    // Both comparisons are strict, so rows are handled only while now lies
                    // strictly inside the window. With 08:00 to 20:00, a run at 12:00 proceeds,
                    // but a run at exactly 08:00 or 20:00 sends nothing. A window whose start is
                    // not before its end never sends.
                    if (DateTime.Compare(dt_start, dt_now) < 0 && DateTime.Compare(dt_end, dt_now) > 0)
                    {
                        // The query is narrowed by accNum. The using block disposes the table once
                        // the loop ends or an exception leaves it.
                        using (DataTable dt = bllDataOfSqlServer.GetRemainderIntegral(accNum))
                        {
                            // Each row is handled on its own. A failure inside the per-row try
                            // only skips that row, while one before it, such as a missing column
                            // or an exception from SetParamtes, stops the loop.
                            for (int i = 0; i <= dt.Rows.Count - 1; i++)
                            {
                                string mobile = dt.Rows[i]["mobile"].ToString();
                                string cardid = dt.Rows[i]["card_id"].ToString();
                                string flow_id = dt.Rows[i]["flow_id"].ToString();
                                // Rows with an empty or whitespace-only mobile are skipped with no
                                // status or breakpoint written. A database null reads as an empty
                                // string through ToString, so it is skipped too.
                                if (!(mobile.Trim() == ""))
                                {
                                    // No flow number or flow id is passed for this notice. An
                                    // empty result means there is nothing to send, so the row is
                                    // left unmarked and the loop moves on.
                                    string sendMeassedd = bllDataOfSqlServer.SetParamtes(sendContent, mobile, "", cardid, 0, "", "");
                                    if (string.IsNullOrEmpty(sendMeassedd))
                                    {
                                        continue;
                                    }

                                    try
                                    {
                                        // Receives the text SendMessageByJxt returns through its
                                        // out parameter; failures in this routine log a fixed
                                        // message instead of it.
                                        string Message = string.Empty;
                                        int integral = 0;
                                        // Parsed before any send, so an empty or non-numeric
                                        // RemainderIntegral throws into the per-row catch: that
                                        // row gets no send and isStart is set. Converting decimal
                                        // to int rounds half to even, so 12.5 becomes 12 and 13.5
                                        // becomes 14.
                                        integral = Convert.ToInt32((decimal.Parse(dt.Rows[i]["RemainderIntegral"].ToString())));
                                        // SendType "0" sends directly. Only on success does it
                                        // write the breakpoint, set the message row to status "1"
                                        // and insert the send log. A failed send writes an error
                                        // log and, unlike a thrown exception, leaves isStart as it
                                        // was.
                                        if (GlobalVar.SendType == "0")//发送给第三方
                                        {
                                            if (sendMessage.SendMessageByJxt(sendMeassedd, mobile, out Message))
                                            {
                                                // The breakpoint on a successful send names
                                                // t_rm_vip_info, while the no-send status-"2" paths
                                                // below name mess_t_vip_message.
                                                bllDataOfSqlServer.Putmess_t_sys_breakpoint("t_rm_vip_info", flow_id, "发送【会员剩余积分满自动发送】短信给运营商", "1");
                                                bllDataOfSqlServer.Updatemess_t_vip_message(flow_id, sendMeassedd, "1", "", "");
                                                bllDataOfSqlServer.InsertLog(sendMeassedd.ToString(), mobile, "会员剩余积分满自动发送", dt.Rows[i]["vip_name"].ToString(), cardid);
                                            }
                                            else
                                            {
                                                ErrorLog.WriteOtherLog("RemainderIntegral", "发送给手机号码为" + mobile + "会员剩余积分短信失败！");
                                            }

                                        }
                                        else if (GlobalVar.SendType == "1")//自定义存储过程
                                        {
                                            // SendType "1" sends nothing here: the message row is
                                            // set to status "2" first, then the breakpoint is
                                            // written against mess_t_vip_message.
                                            bllDataOfSqlServer.Updatemess_t_vip_message(flow_id, sendMeassedd, "2", "", "");
                                            bllDataOfSqlServer.Putmess_t_sys_breakpoint("mess_t_vip_message", flow_id, "发送【会员剩余积分满自动发送】短信给运营商", "1");
                                        }
                                        else if (GlobalVar.SendType == "2")//发送给微信公众号
                                        {
                                            // With OnlySendWx off, SendType "2" behaves like "0":
                                            // a direct send followed by the same three success
                                            // records.
                                            if (!GlobalVar.OnlySendWx)
                                            {
                                                if (!string.IsNullOrEmpty(mobile))
                                                {
                                                    if (sendMessage.SendMessageByJxt(sendMeassedd, mobile, out Message))
                                                    {
                                                        bllDataOfSqlServer.Putmess_t_sys_breakpoint("t_rm_vip_info", flow_id, "发送【会员剩余积分满自动发送】短信给运营商", "1");
                                                        bllDataOfSqlServer.Updatemess_t_vip_message(flow_id, sendMeassedd, "1", "", "");
                                                        bllDataOfSqlServer.InsertLog(sendMeassedd.ToString(), mobile, "会员剩余积分满自动发送", dt.Rows[i]["vip_name"].ToString(), cardid);
                                                    }
                                                    else
                                                    {
                                                        ErrorLog.WriteOtherLog("RemainderIntegral", "发送给手机号码为" + mobile + "会员剩余积分短信失败！");
                                                    }
                                                }
                                                else
                                                {
                                                    bllDataOfSqlServer.Putmess_t_sys_breakpoint("t_rm_vip_info", flow_id, "发送【会员剩余积分满自动发送】短信给运营商", "1");
                                                }
                                            }
                                            else
                                            {
                                                // With OnlySendWx on, a member for whom
                                                // IsOpenID(cardid) is true gets no direct send, only
                                                // status "2" and a mess_t_vip_message breakpoint.
                                                // Any other member falls back to a direct send.
                                                if (isSendWXmessage)
                                                {
                                                    if (bllDataOfSqlServer.IsOpenID(cardid))
                                                    {
                                                        bllDataOfSqlServer.Updatemess_t_vip_message(flow_id, sendMeassedd, "2", "", "");
                                                        bllDataOfSqlServer.Putmess_t_sys_breakpoint("mess_t_vip_message", flow_id, "发送【会员剩余积分满自动发送】短信给运营商", "1");
                                                    }
                                                    else
                                                    {
                                                        if (!string.IsNullOrEmpty(mobile))
                                                        {
                                                            if (sendMessage.SendMessageByJxt(sendMeassedd, mobile, out Message))
                                                            {
                                                                bllDataOfSqlServer.Putmess_t_sys_breakpoint("t_rm_vip_info", flow_id, "发送【会员剩余积分满自动发送】短信给运营商", "1");
                                                                bllDataOfSqlServer.Updatemess_t_vip_message(flow_id, sendMeassedd, "1", "", "");
                                                                bllDataOfSqlServer.InsertLog(sendMeassedd.ToString(), mobile, "会员剩余积分满自动发送", dt.Rows[i]["vip_name"].ToString(), cardid);
                                                            }
                                                            else
                                                            {
                                                                ErrorLog.WriteOtherLog("RemainderIntegral", "发送给手机号码为" + mobile + "会员剩余积分短信失败！");
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }

                                    }
                                    catch (Exception ex)
                                    {
                                        // Logs only ex.Message, flags isStart and lets the loop
                                        // continue with the next member, so one bad row does not
                                        // stop the batch.
                                        ErrorLog.WriteErrorLog("发送【会员剩余积分满X分】短信给运营商时报错：" + ex.Message);
                                        isStart = true;
                                    }
                                }
                            }
                        }
                    }
                    #endregion
                }
            }
            catch (Exception ex)
            {
                // Reached for failures outside the per-row try; rows not yet reached are left for
                // a later call.
                ErrorLog.WriteErrorLog("发送【会员剩余积分满X分】短信报错：" + ex.Message);
                isStart = true;
            }
        }

        /// <summary>
        /// 储值卡消费
        /// </summary>
        /// <param name="isOpenFlag"></param>
        /// <param name="sendContent"></param>
        /// <param name="saveStartSendTiem"></param>
        /// <param name="saveEndSendTiem"></param>
        /// <param name="userEnd"></param>
        /// <param name="allsalehh">所属门店</param>
        /// <param name="isStart"></param>
        public void StoredCardConsumeSendMessage(int isOpenFlag, string sendContent, DateTime saveStartSendTiem, DateTime saveEndSendTiem,
                                                   string userEnd, int allsalehh, string isxiaofei, double score, ref bool isStart)
        {
            // Constant true, so the if (isSendWXmessage) test below always passes.
            const bool isSendWXmessage = true;//是否使用微信公众号群发送消息
            try
            {

                // Any isOpenFlag other than 1 skips the whole routine.
                if (isOpenFlag.Equals(1))
                {
                    //储值卡消费
                    using (DataTable dt = bllDataOfSqlServer.GetCardPay(saveStartSendTiem.ToString(), saveEndSendTiem.ToString(), allsalehh))
                    {
                        // GetCardPay received both bounds as DateTime.ToString() text, which
                        // follows the current culture's format, plus the store number allsalehh.
                        // The rows are walked in order, one independent attempt each.
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {

                            string mobile = dt.Rows[i]["mobile"].ToString();
                            string flow_no = dt.Rows[i]["flow_no"].ToString();
                            string flow_id = dt.Rows[i]["flow_id"].ToString();
                            // In this routine msflowid keys Updatemess_t_vip_message, while
                            // flow_id keys the breakpoint, so the two ids must not be swapped.
                            string messflow_id = dt.Rows[i]["msflowid"].ToString();
                            // A row with no flow number is skipped before any text is built or any
                            // record is marked.
                            if (string.IsNullOrEmpty(flow_no))
                            {
                                continue;
                            }
                            string cardId = dt.Rows[i]["card_id"].ToString();
                            string vipname = dt.Rows[i]["vip_name"].ToString();
                            // The flow number and flow id are passed along with the card. This
                            // call sits outside the per-row try, so an exception from it ends the
                            // loop through the outer catch.
                            string sendMeassedd = bllDataOfSqlServer.SetParamtes(sendContent, mobile, flow_no, cardId, 0, flow_id, "");
                            // In consume-only mode ("1"), a row that Isxiaofczandflow_no reports
                            // false for, with a non-negative score, is marked handled without any
                            // SMS: the flow number is updated, the breakpoint is written and the
                            // message row is stored with status "2" and a fixed note. The loop
                            // then moves on to the next row.
                            if (isxiaofei == "1" && bllDataOfSqlServer.Isxiaofczandflow_no(flow_no, score) == false && score >= 0)
                            {
                                // The third argument is true only when SendType is "2".
                                bllDataOfSqlServer.Eshop5UpdateSaveFlow_no(cardId, flow_no, GlobalVar.SendType == "2");
                                bllDataOfSqlServer.Putmess_t_sys_breakpoint("t_rm_vip_savelist", flow_id, "储值卡付款自动发送", "1");
                                bllDataOfSqlServer.Updatemess_t_vip_message(messflow_id, "开只发送消费短信，本条不发送", "2", "", "");
                                continue;
                            }
                            // Tested after the consume-only branch, so that branch marks its rows
                            // even when SetParamtes returned an empty text.
                            if (string.IsNullOrEmpty(sendMeassedd))
                            {
                                continue;
                            }

                            try
                            {
                                string Message = string.Empty;
                                // Under SendType "0", a blank mobile means the row is neither sent
                                // nor marked. On success, the flow number update, the breakpoint
                                // (t_rm_vip_savelist, "1"), status "1" under msflowid and the log
                                // are written in that order. On failure, the out Message is logged
                                // and isStart is set.
                                if (GlobalVar.SendType == "0")
                                {
                                    if (!(mobile.Trim() == ""))
                                    {
                                        if (sendMessage.SendMessageByJxt(sendMeassedd, mobile, out Message))
                                        {
                                            bllDataOfSqlServer.Eshop5UpdateSaveFlow_no(cardId, flow_no, GlobalVar.SendType == "2");
                                            bllDataOfSqlServer.Putmess_t_sys_breakpoint("t_rm_vip_savelist", flow_id, "储值卡付款自动发送", "1");
                                            bllDataOfSqlServer.Updatemess_t_vip_message(messflow_id, sendMeassedd, "1", "", "");
                                            // userEnd is appended only to the logged text, not to
                                            // what was sent. With a text "A" and a userEnd of "B",
                                            // the member receives "A" and the log holds "AB".
                                            bllDataOfSqlServer.InsertLog((sendMeassedd + userEnd).ToString(), mobile, "储值卡付款自动发送", vipname, cardId);

                                        }
                                        else
                                        {
                                            ErrorLog.WriteErrorLog("发送【储值卡消费】短信给运营商时报错：" + Message);
                                            isStart = true;
                                        }
                                    }
                                }
                                else if (GlobalVar.SendType == "2")
                                {
                                    // This routine has no SendType "1" branch, so under that
                                    // setting a row is only ever marked by the consume-only step
                                    // above. With OnlySendWx off, type "2" sends directly when a
                                    // mobile is present and leaves the row untouched otherwise.
                                    if (!GlobalVar.OnlySendWx)
                                    {
                                        if (!string.IsNullOrEmpty(mobile))
                                        {
                                            if (sendMessage.SendMessageByJxt(sendMeassedd, mobile, out Message))
                                            {
                                                bllDataOfSqlServer.Eshop5UpdateSaveFlow_no(cardId, flow_no, GlobalVar.SendType == "2");
                                                bllDataOfSqlServer.Putmess_t_sys_breakpoint("t_rm_vip_savelist", flow_id, "储值卡付款自动发送", "1");
                                                bllDataOfSqlServer.Updatemess_t_vip_message(messflow_id, sendMeassedd, "1", "", "");
                                                bllDataOfSqlServer.InsertLog((sendMeassedd + userEnd).ToString(), mobile, "储值卡付款自动发送", vipname, cardId);
                                            }
                                            else
                                            {
                                                ErrorLog.WriteErrorLog("发送【储值卡消费】短信给运营商时报错：" + Message);
                                                isStart = true;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        if (isSendWXmessage)
                                        {
                                            // When IsOpenID(cardId) is true, only the message row
                                            // is set to status "2". Unlike the send paths, neither
                                            // the flow number update nor the breakpoint is written
                                            // for it.
                                            if (bllDataOfSqlServer.IsOpenID(cardId))
                                            {
                                                bllDataOfSqlServer.Updatemess_t_vip_message(messflow_id, sendMeassedd, "2", "", "");
                                            }
                                            else
                                            {
                                                if (sendMessage.SendMessageByJxt(sendMeassedd, mobile, out Message))
                                                {
                                                    bllDataOfSqlServer.Eshop5UpdateSaveFlow_no(cardId, flow_no, GlobalVar.SendType == "2");
                                                    bllDataOfSqlServer.Putmess_t_sys_breakpoint("t_rm_vip_savelist", flow_id, "储值卡付款自动发送", "1");
                                                    bllDataOfSqlServer.Updatemess_t_vip_message(messflow_id, sendMeassedd, "1", "", "");
                                                    bllDataOfSqlServer.InsertLog((sendMeassedd + userEnd).ToString(), mobile, "储值卡付款自动发送", vipname, cardId);
                                                }
                                                else
                                                {
                                                    ErrorLog.WriteErrorLog("发送【储值卡消费】短信给运营商时报错：" + Message);
                                                    isStart = true;
                                                }
                                            }
                                        }
                                    }
                                }

                            }
                            catch (Exception ex)
                            {
                                // ex.ToString() includes the exception type and stack trace; after
                                // logging, the loop goes on to the next row.
                                ErrorLog.WriteErrorLog("发送【储值卡消费】短信给运营商时报错：" + ex.ToString());
                                isStart = true;
                            }
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                // Covers the query, the column reads and the SetParamtes call outside the per-row
                // try. Rows after the failing one are not processed in this call.
                ErrorLog.WriteErrorLog("发送【储值卡消费】短信报错：" + ex.ToString());
                isStart = true;
            }
        }

        /// <summary>
        /// 储值卡充值
        /// </summary>
        /// <param name="isOpenFlag"></param>
        /// <param name="sendContent"></param>
        /// <param name="saveStartSendTiem"></param>
        /// <param name="saveEndSendTiem"></param>
        /// <param name="userEnd"></param>
        /// <param name="allsalehh">所属门店</param>
        /// <param name="isStart"></param>
        public void StoredCardRechargeSendMessage(int isOpenFlag, string sendContent, DateTime saveStartSendTiem, DateTime saveEndSendTiem,
                                                    string userEnd, int allsalehh, ref bool isStart)
        {
            const bool isSendWXmessage = true;//是否使用微信公众号群发送消息
            try
            {
                // SendType "1" turns this routine off just as an isOpenFlag other than 1 does. A
                // SendType matching none of "0", "1" or "2" reaches the loop but leaves every row
                // untouched.
                if (isOpenFlag.Equals(1) && GlobalVar.SendType != "1")
                {
                    #region 储值卡充值消费

                    // GetCardSave takes the same culture-formatted bounds and store number that
                    // GetCardPay takes in the consumption routine.
                    using (DataTable dt = bllDataOfSqlServer.GetCardSave(saveStartSendTiem.ToString(), saveEndSendTiem.ToString(), allsalehh))
                    {
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            string mobile = dt.Rows[i]["mobile"].ToString();
                            string cardId = dt.Rows[i]["card_id"].ToString();
                            string flow_no = dt.Rows[i]["flow_no"].ToString();
                            string flow_id = dt.Rows[i]["flow_id"].ToString();
                            string messflow_id = dt.Rows[i]["msflowid"].ToString();
                            // Rows without a flow number are skipped before the template is
                            // filled.
                            if (string.IsNullOrEmpty(flow_no))
                            {
                                continue;
                            }
                            // Like the other reads above, this runs outside the per-row try, so an
                            // exception here ends the loop for the remaining rows.
                            string sendMeassedd = bllDataOfSqlServer.SetParamtes(sendContent, mobile, flow_no, cardId, 0, flow_id, "");
                            if (string.IsNullOrEmpty(sendMeassedd))
                            {
                                continue;
                            }

                            try
                            {
                                string Message = string.Empty;
                                if (GlobalVar.SendType == "0")
                                {
                                    if (!(mobile.Trim() == ""))
                                    {
                                        // On success the order is Eshop5UpdateStatus2, then status
                                        // "1" under msflowid, then the breakpoint with "2" as its
                                        // last argument, then the log. The consumption routine
                                        // passes "1" there instead.
                                        if (sendMessage.SendMessageByJxt(sendMeassedd, mobile, out Message))
                                        {
                                            // On this path the third argument is always false,
                                            // because SendType was just checked to be "0".
                                            bllDataOfSqlServer.Eshop5UpdateStatus2(dt.Rows[i]["card_id"].ToString(), dt.Rows[i]["flow_id"].ToString(), GlobalVar.SendType == "2");
                                            bllDataOfSqlServer.Updatemess_t_vip_message(messflow_id, sendMeassedd, "1", "", "");
                                            bllDataOfSqlServer.Putmess_t_sys_breakpoint("t_rm_vip_savelist", flow_id, "储值卡充值", "2");
                                            bllDataOfSqlServer.InsertLog((sendMeassedd + userEnd).ToString(), mobile, "储值卡充值自动发送", dt.Rows[i]["vip_name"].ToString(), dt.Rows[i]["card_id"].ToString());

                                        }
                                        else
                                        {
                                            ErrorLog.WriteErrorLog("发送【储值卡充值】短信给运营商时报错：" + Message);
                                            // A failed send under SendType "0" sets isStart as
                                            // well as logging the out Message.
                                            isStart = true;
                                        }
                                    }

                                }
                                else if (GlobalVar.SendType == "1")
                                {
                                    bllDataOfSqlServer.Eshop5UpdateStatus2(dt.Rows[i]["card_id"].ToString(), dt.Rows[i]["flow_id"].ToString(), GlobalVar.SendType == "2");
                                    bllDataOfSqlServer.Putmess_t_sys_breakpoint("t_rm_vip_savelist", flow_id, "储值卡充值", "2");

                                }
                                else if (GlobalVar.SendType == "2")
                                {
                                    // With OnlySendWx off, a member with a mobile gets a direct
                                    // send.
                                    if (!GlobalVar.OnlySendWx)
                                    {
                                        if (!string.IsNullOrEmpty(mobile))
                                        {
                                            if (sendMessage.SendMessageByJxt(sendMeassedd, mobile, out Message))
                                            {
                                                // Here the third argument is always true, since this
                                                // branch runs only when SendType is "2".
                                                bllDataOfSqlServer.Eshop5UpdateStatus2(dt.Rows[i]["card_id"].ToString(), dt.Rows[i]["flow_id"].ToString(), GlobalVar.SendType == "2");
                                                bllDataOfSqlServer.Updatemess_t_vip_message(messflow_id, sendMeassedd, "1", "", "");
                                                bllDataOfSqlServer.Putmess_t_sys_breakpoint("t_rm_vip_savelist", flow_id, "储值卡充值", "2");
                                                bllDataOfSqlServer.InsertLog((sendMeassedd + userEnd).ToString(), mobile, "储值卡充值自动发送", dt.Rows[i]["vip_name"].ToString(), dt.Rows[i]["card_id"].ToString());
                                            }
                                            else
                                            {
                                                ErrorLog.WriteErrorLog("发送【储值卡充值】短信给运营商时报错：" + Message);
                                                isStart = true;
                                            }
                                        }
                                        else
                                        {
                                            // With no mobile, an IsOpenID(cardId) member is still
                                            // marked through Eshop5UpdateStatus2, status "1" and
                                            // the breakpoint, though nothing is sent and no log is
                                            // written. A member with neither a mobile nor a
                                            // passing IsOpenID check is left unmarked.
                                            if (bllDataOfSqlServer.IsOpenID(cardId))
                                            {
                                                bllDataOfSqlServer.Eshop5UpdateStatus2(dt.Rows[i]["card_id"].ToString(),
                                                                                        dt.Rows[i]["flow_id"].ToString(), GlobalVar.SendType == "2");
                                                bllDataOfSqlServer.Updatemess_t_vip_message(messflow_id, sendMeassedd, "1", "", "");
                                                bllDataOfSqlServer.Putmess_t_sys_breakpoint("t_rm_vip_savelist", flow_id, "储值卡充值", "2");
                                            }
                                        }
                                    }
                                    else
                                    {
                                        if (isSendWXmessage)
                                        {
                                            // With OnlySendWx on, IsOpenID(cardId) members get
                                            // status "2" along with the Eshop5UpdateStatus2 and
                                            // breakpoint updates. The rest get a direct send only
                                            // when they have a mobile.
                                            if (bllDataOfSqlServer.IsOpenID(cardId))
                                            {
                                                bllDataOfSqlServer.Eshop5UpdateStatus2(dt.Rows[i]["card_id"].ToString(), dt.Rows[i]["flow_id"].ToString(), GlobalVar.SendType == "2");
                                                bllDataOfSqlServer.Updatemess_t_vip_message(messflow_id, sendMeassedd, "2", "", "");
                                                bllDataOfSqlServer.Putmess_t_sys_breakpoint("t_rm_vip_savelist", flow_id, "储值卡充值", "2");
                                            }
                                            else
                                            {
                                                if (!string.IsNullOrEmpty(mobile))
                                                {
                                                    if (sendMessage.SendMessageByJxt(sendMeassedd, mobile, out Message))
                                                    {
                                                        bllDataOfSqlServer.Eshop5UpdateStatus2(dt.Rows[i]["card_id"].ToString(), dt.Rows[i]["flow_id"].ToString(), GlobalVar.SendType == "2");
                                                        bllDataOfSqlServer.Updatemess_t_vip_message(messflow_id, sendMeassedd, "1", "", "");
                                                        bllDataOfSqlServer.Putmess_t_sys_breakpoint("t_rm_vip_savelist", flow_id, "储值卡充值", "2");
                                                        bllDataOfSqlServer.InsertLog((sendMeassedd + userEnd).ToString(), mobile, "储值卡充值自动发送", dt.Rows[i]["vip_name"].ToString(), dt.Rows[i]["card_id"].ToString());
                                                    }
                                                    else
                                                    {
                                                        ErrorLog.WriteErrorLog("发送【储值卡充值】短信给运营商时报错：" + Message);
                                                        isStart = true;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                // A thrown exception sets isStart under every SendType, while a
                                // failed send does so only on the paths above that set it
                                // explicitly.
                                ErrorLog.WriteErrorLog("发送【储值卡充值】短信给运营商时报错：" + ex.ToString());
                                isStart = true;
                            }
                        }
                    }
                    #endregion
                }

            }
            catch (Exception ex)
            {
                // Rows after the one that failed outside the per-row try are dropped for this
                // call.
                ErrorLog.WriteErrorLog("发送【储值卡充值】短信报错：" + ex.ToString());
                isStart = true;
            }
        }

        /// <summary>
        /// 计次充值
        /// </summary>
        /// <param name="isOpenFlag"></param>
        /// <param name="sendContent"></param>
        /// <param name="saveStartSendTiem"></param>
        /// <param name="saveEndSendTiem"></param>
        /// <param name="userEnd"></param>
        /// <param name="allsalehh">所属门店</param>
        /// <param name="isStart"></param>
        public void VipConsumeRechargeSendMessage(int isOpenFlag, string sendContent, DateTime saveStartSendTiem, DateTime saveEndSendTiem,
                                                    string userEnd, int allsalehh, ref bool isStart)
        {
            const bool isSendWXmessage = true;//是否使用微信公众号群发送消息
            try
            {
                // Only an isOpenFlag of exactly 1 lets the count-based recharge notice run.
                if (isOpenFlag.Equals(1))
                {
                    #region 计次充值消费
                    using (
                        DataTable dt = bllDataOfSqlServer.GetjiciSave(saveStartSendTiem.ToString(), saveEndSendTiem.ToString(), allsalehh))
                    {
                        // Each row carries its own service, store and date fields, which fill this
                        // routine's extra placeholders before SetParamtes runs.
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            string mobile = dt.Rows[i]["mobile"].ToString();//手机号
                            string cardId = dt.Rows[i]["card_id"].ToString();//卡号
                            string flow_no = dt.Rows[i]["flow_no"].ToString();//单号
                            string flow_id = dt.Rows[i]["flow_id"].ToString();//流水
                            string branch_name = dt.Rows[i]["branch_name"].ToString();//门店名称
                            string server_name = dt.Rows[i]["server_name"].ToString();//服务名称
                            // A database null arrives as DBNull, which Convert.ToDateTime cannot
                            // convert; an unparsable value also throws. This read sits outside the
                            // per-row try, so such a row ends the loop through the outer catch.
                            DateTime oper_date = Convert.ToDateTime(dt.Rows[i]["oper_date"]);//服务日期
                            // expire_date may be null and is formatted only when it has a value.
                            DateTime? expire_date = SIGfunc.TryDateTime(dt.Rows[i]["expire_date"]);//过期日期
                            if (string.IsNullOrEmpty(flow_no))
                            {
                                continue;
                            }

                            // The placeholders are replaced in rowContent, a new string for each
                            // row, so sendContent stays an unfilled template for the next row. HH
                            // is the 24-hour clock, so an evening time renders as 21:05:03, not
                            // 09:05:03.
                            string rowContent = sendContent.Replace("#sale_date", oper_date.ToString("yyyy-MM-dd HH:mm:ss"));
                            rowContent = rowContent.Replace("#branch_name", branch_name);
                            // A missing expiry date turns its placeholder into an empty string
                            // instead of leaving the tag in the text.
                            rowContent = rowContent.Replace(MessageLabel.StoredExpireTime.Field, expire_date.HasValue ? expire_date.Value.ToString("yyyy-MM-dd HH:mm:ss") : "");
                            rowContent = rowContent.Replace(MessageLabel.StoredName.Field,server_name);
                            rowContent = rowContent.Replace(MessageLabel.StoredSheetNo.Field,flow_no);

                            // SetParamtes receives text that is already partly filled. The flow id
                            // argument is empty here, and the records written below key on flow_id
                            // because this routine reads no msflowid column.
                            string sendMeassedd = bllDataOfSqlServer.SetParamtes(rowContent, mobile, flow_no, cardId, 0, "", "");
                            if (string.IsNullOrEmpty(sendMeassedd))
                            {
                                continue;
                            }

                            try
                            {
                                string Message = string.Empty;
                                if (GlobalVar.SendType == "0")
                                {
                                    if (!(mobile.Trim() == ""))
                                    {
                                        // Success writes the breakpoint on t_rm_vip_stored with
                                        // "0", then status "1", then the log. A failed send logs
                                        // the out Message but does not set isStart.
                                        if (sendMessage.SendMessageByJxt(sendMeassedd, mobile, out Message))
                                        {
                                            bllDataOfSqlServer.Putmess_t_sys_breakpoint("t_rm_vip_stored", flow_id, "计次充值", "0");
                                            bllDataOfSqlServer.Updatemess_t_vip_message(flow_id, sendMeassedd, "1", "", "");
                                            bllDataOfSqlServer.InsertLog((sendMeassedd + userEnd).ToString(), mobile, "计次充值自动发送", dt.Rows[i]["vip_name"].ToString(), dt.Rows[i]["card_id"].ToString());

                                        }
                                        else
                                        {
                                            ErrorLog.WriteErrorLog("发送【计次充值】短信给运营商时报错：" + Message);
                                        }
                                    }
                                }
                                else if (GlobalVar.SendType == "1")
                                {
                                    // SendType "1" sends nothing: status "2", Eshop5UpdateStatus3
                                    // with false, then the breakpoint. Eshop5UpdateStatus3 is
                                    // called only on these status-"2" paths, never after a direct
                                    // send.
                                    bllDataOfSqlServer.Updatemess_t_vip_message(flow_id, sendMeassedd, "2", "", "");
                                    bllDataOfSqlServer.Eshop5UpdateStatus3(cardId, flow_id, false);
                                    bllDataOfSqlServer.Putmess_t_sys_breakpoint("t_rm_vip_stored", flow_id, "计次充值", "0");
                                }
                                else if (GlobalVar.SendType == "2")
                                {
                                    // With OnlySendWx off, a member without a mobile is left
                                    // untouched, and a failed send only logs.
                                    if (!GlobalVar.OnlySendWx)
                                    {
                                        if (!string.IsNullOrEmpty(mobile))
                                        {
                                            if (sendMessage.SendMessageByJxt(sendMeassedd, mobile, out Message))
                                            {
                                                bllDataOfSqlServer.Putmess_t_sys_breakpoint("t_rm_vip_stored", flow_id, "计次充值", "0");
                                                bllDataOfSqlServer.Updatemess_t_vip_message(flow_id, sendMeassedd, "1", "", "");
                                                bllDataOfSqlServer.InsertLog((sendMeassedd + userEnd).ToString(), mobile, "计次充值自动发送", dt.Rows[i]["vip_name"].ToString(), dt.Rows[i]["card_id"].ToString());
                                            }
                                            else
                                            {
                                                ErrorLog.WriteErrorLog("发送【计次充值】短信给运营商时报错：" + Message);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        if (isSendWXmessage)
                                        {
                                            // With OnlySendWx on, IsOpenID(cardId) members get the
                                            // same three updates as SendType "1"; the rest fall
                                            // back to a direct send.
                                            if (bllDataOfSqlServer.IsOpenID(cardId))
                                            {
                                                bllDataOfSqlServer.Updatemess_t_vip_message(flow_id, sendMeassedd, "2", "", "");

                                                bllDataOfSqlServer.Eshop5UpdateStatus3(cardId, flow_id, false);
                                                bllDataOfSqlServer.Putmess_t_sys_breakpoint("t_rm_vip_stored", flow_id, "计次充值", "0");
                                            }
                                            else
                                            {
                                                if (!string.IsNullOrEmpty(mobile))
                                                {
                                                    if (sendMessage.SendMessageByJxt(sendMeassedd, mobile, out Message))
                                                    {
                                                        bllDataOfSqlServer.Putmess_t_sys_breakpoint("t_rm_vip_stored", flow_id, "计次充值", "0");
                                                        bllDataOfSqlServer.Updatemess_t_vip_message(flow_id, sendMeassedd, "1", "", "");
                                                        bllDataOfSqlServer.InsertLog((sendMeassedd + userEnd).ToString(), mobile, "计次充值自动发送", dt.Rows[i]["vip_name"].ToString(), dt.Rows[i]["card_id"].ToString());
                                                    }
                                                    else
                                                    {
                                                        ErrorLog.WriteErrorLog("发送【计次充值】短信给运营商时报错：" + Message);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                // Only a thrown exception sets isStart in this routine; failed
                                // sends above only log.
                                ErrorLog.WriteErrorLog("发送【计次充值】短信给运营商时报错：" + ex.ToString());
                                isStart = true;
                            }
                        }
                    }
                    #endregion
                }
            }
            catch (Exception ex)
            {
                // Reached when the query or a read outside the per-row try fails; the remaining
                // rows wait for a later call.
                ErrorLog.WriteErrorLog("发送【计次充值】短信报错：" + ex.ToString());
                isStart = true;
            }
        }

        /// <summary>
        /// 会员新发卡
        /// </summary>
        /// <param name="isOpenFlag"></param>
        /// <param name="sendContent"></param>
        /// <param name="saveStartSendTiem"></param>
        /// <param name="saveEndSendTiem"></param>
        /// <param name="userEnd"></param>
        /// <param name="isStart"></param>
        public void VipNewCardSendMessage(int isOpenFlag, string sendContent, DateTime saveStartSendTiem, DateTime saveEndSendTiem,
                                            string userEnd, ref bool isStart)
        {
            const bool isSendWXmessage = true;//是否使用微信公众号群发送消息
            try
            {
                if (isOpenFlag.Equals(1))
                {
                    #region  会员办卡
                    // GetVipNewCard takes no range. The time filter is applied row by row below,
                    // so every returned row is read and its date converted.
                    using (DataTable dt = bllDataOfSqlServer.GetVipNewCard())
                    {
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            // Converted outside the per-row try, so a DBNull or unparsable
                            // oper_date stops the loop through the outer catch.
                            DateTime oper_date = Convert.ToDateTime(dt.Rows[i]["oper_date"]);
                            // Both bounds are inclusive. With a range of 08:00 to 20:00, a card
                            // dated 20:00:00 is processed and one dated 20:00:01 is skipped. The
                            // remaining-points routine instead compares the current time strictly.
                            if (oper_date < saveStartSendTiem || oper_date > saveEndSendTiem)
                            {
                                //时间会员数据不在表数据范围内，则不处理
                                continue;
                            }
                            string mobile = dt.Rows[i]["mobile"].ToString();
                            string cardId = dt.Rows[i]["card_id"].ToString();
                            // No flow number or flow id is passed. This routine writes no
                            // breakpoint at all and keys Updatemess_t_vip_message on the row's
                            // flow_id.
                            string sendMeassedd = bllDataOfSqlServer.SetParamtes(sendContent, mobile, "", cardId, 0, "", "");
                            if (string.IsNullOrEmpty(sendMeassedd))
                            {
                                continue;
                            }
                            try
                            {
                                string Message = string.Empty;
                                if (GlobalVar.SendType == "0")
                                {
                                    if (!(mobile.Trim() == ""))
                                    {
                                        // A failed send under SendType "0" sets isStart; the same
                                        // failure under SendType "2" below only logs.
                                        if (sendMessage.SendMessageByJxt(sendMeassedd, mobile, out Message))
                                        {
                                            bllDataOfSqlServer.Updatemess_t_vip_message(dt.Rows[i]["flow_id"].ToString(), sendMeassedd, "1", "", "");
                                            bllDataOfSqlServer.InsertLog((sendMeassedd + userEnd).ToString(), mobile, "新办会员自动发送", dt.Rows[i]["vip_name"].ToString(), dt.Rows[i]["card_id"].ToString());

                                        }
                                        else
                                        {
                                            ErrorLog.WriteErrorLog("发送【会员新发卡】短信给运营商时报错：" + Message);
                                            isStart = true;
                                        }
                                    }
                                }
                                else if (GlobalVar.SendType == "1")
                                {
                                    // SendType "1" only sets the message row to status "2"; no log
                                    // entry is written.
                                    bllDataOfSqlServer.Updatemess_t_vip_message(dt.Rows[i]["flow_id"].ToString(), sendMeassedd, "2", "", "");
                                }
                                else if (GlobalVar.SendType == "2")
                                {
                                    if (!GlobalVar.OnlySendWx)
                                    {
                                        // With OnlySendWx off, members without a mobile are
                                        // skipped with nothing recorded.
                                        if (!string.IsNullOrEmpty(mobile))
                                        {
                                            if (sendMessage.SendMessageByJxt(sendMeassedd, mobile, out Message))
                                            {
                                                bllDataOfSqlServer.Updatemess_t_vip_message(dt.Rows[i]["flow_id"].ToString(), sendMeassedd, "1", "", "");
                                                bllDataOfSqlServer.InsertLog((sendMeassedd + userEnd).ToString(), mobile, "新办会员自动发送", dt.Rows[i]["vip_name"].ToString(), dt.Rows[i]["card_id"].ToString());
                                            }
                                            else
                                            {
                                                ErrorLog.WriteErrorLog("发送【会员新发卡】短信给运营商时报错：" + Message);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        if (isSendWXmessage)
                                        {
                                            // With OnlySendWx on, IsOpenID(cardId) members get
                                            // status "2" without a send; the rest get a direct
                                            // send when they have a mobile.
                                            if (bllDataOfSqlServer.IsOpenID(cardId))
                                            {
                                                bllDataOfSqlServer.Updatemess_t_vip_message(dt.Rows[i]["flow_id"].ToString(), sendMeassedd, "2", "", "");
                                            }
                                            else
                                            {
                                                if (!string.IsNullOrEmpty(mobile))
                                                {
                                                    if (sendMessage.SendMessageByJxt(sendMeassedd, mobile, out Message))
                                                    {
                                                        bllDataOfSqlServer.Updatemess_t_vip_message(dt.Rows[i]["flow_id"].ToString(), sendMeassedd, "1", "", "");
                                                        bllDataOfSqlServer.InsertLog((sendMeassedd + userEnd).ToString(), mobile, "新办会员自动发送", dt.Rows[i]["vip_name"].ToString(), dt.Rows[i]["card_id"].ToString());
                                                    }
                                                    else
                                                    {
                                                        ErrorLog.WriteErrorLog("发送【会员新发卡】短信给运营商时报错：" + Message);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                // Logs the full exception, sets isStart and moves on to the next
                                // new card.
                                ErrorLog.WriteErrorLog("发送【会员新发卡】短信给运营商时报错：" + ex.ToString());
                                isStart = true;
                            }
                        }
                    }
                    #endregion
                }

            }
            catch (Exception ex)
            {
                // Covers the query and the date and column reads outside the per-row try; later
                // rows are not handled in this call.
                ErrorLog.WriteErrorLog("发送【会员新发卡】短信报错：" + ex.ToString());
                isStart = true;
            }
        }
    }
}
