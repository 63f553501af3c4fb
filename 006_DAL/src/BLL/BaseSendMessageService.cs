/*
 * Sends automated member notices for four cases: a low stored-card balance, spending over an
 * amount, count-based consumption and deposits. Each public method runs only when isOpenFlag is 1.
 * It pulls candidate rows through DataOfSqlServer, fills the caller's text template for each row,
 * and then chooses between an SMS through SendMessage and a WeChat-only record, based on
 * Model.GlobalVar.SendType and OnlySendWx. A successful SMS is followed by a database status or
 * grant record and an operation log entry; the count and deposit flows also write a breakpoint
 * row. Those two flows first check for an existing grant, so a sale that was already handled is
 * skipped. Errors go to ErrorLog and are returned through the ref isStart flag rather than thrown;
 * no method ever sets isStart back to false.
 */
using System;
using System.Linq;
using System.Data.SqlClient;
using System.Data;
using System.IO.Ports;
using WxMessageSend.Comm;
using System.ServiceProcess;
using WxMessageSend.Model;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using WxMessageSend.Model;

namespace BLL
{
    //短信发送
    public partial class BaseSendMessageService : IBaseSendMessageService
    {

        /// <summary>
        /// Database helper that every send method uses for queries, status updates, grant records,
        /// breakpoints and logs; each constructor creates a fresh instance, and because the field
        /// is public a caller can swap it before sending.
        /// </summary>
        public DataOfSqlServer bllDataOfSqlServer; //数据类
        /// <summary>
        /// SMS sender; SendMessageByJxt returns success as a bool and gives back a provider message
        /// through its out parameter, which the methods write to ErrorLog when the send fails.
        /// </summary>
        public SendMessage sendMessage; //短信类

        /// <summary>
        /// Connection settings are filled only by the ProductDataInfo constructor; the other two
        /// constructors leave them null.
        /// </summary>
        private string _appCode;
        private string _serverName;
        private string _dataBase;
        private string _dbLogin;
        private string _dbPassword;

        public string AppCode
        {
            get { return _appCode; }
            set { _appCode = value; }
        }

        /// <summary>
        /// Filled from ProductDataInfo.ExampleName, not from a member with a matching name.
        /// </summary>
        public string ServerName
        {
            get { return _serverName; }
            set { _serverName = value; }
        }

        public string DataBase
        {
            get { return _dataBase; }
            set { _dataBase = value; }
        }

        public string DbLogin
        {
            get { return _dbLogin; }
            set { _dbLogin = value; }
        }

        public string DbPassword
        {
            get { return _dbPassword; }
            set { _dbPassword = value; }
        }

        //程序中出现错误的回调
        public WxMessageSend.BLL.Comm.ErrorClass ErrorTimerCanllbak = null;


        /// <summary>
        /// Creates only the two helper objects; AppCode, the connection properties and
        /// ErrorTimerCanllbak stay null.
        /// </summary>
        public BaseSendMessageService()
        {
            bllDataOfSqlServer = new DataOfSqlServer();
            sendMessage = new SendMessage();
        }

        /// <summary>
        /// Same setup as the parameterless constructor, plus it stores the given callback in
        /// ErrorTimerCanllbak.
        /// </summary>
        public BaseSendMessageService(WxMessageSend.BLL.Comm.ErrorClass CallbackEvent)
        {
            bllDataOfSqlServer = new DataOfSqlServer();
            sendMessage = new SendMessage();
            //赋值回调方法名称
            this.ErrorTimerCanllbak = CallbackEvent;
        }

        /// <summary>
        /// 利用Model来设置连接参数
        /// </summary>
        /// <param name="p"></param>
        public BaseSendMessageService(Model.ProductDataInfo p)
        {
            // p must not be null: reading p.AppCode first throws NullReferenceException before
            // either helper is created.
            this.AppCode = p.AppCode;
            bllDataOfSqlServer = new DataOfSqlServer();
            sendMessage = new SendMessage();

            //赋值其它参数的值
            this.ServerName = p.ExampleName;
            this.DataBase = p.DBName;
            this.DbLogin = p.Account;
            this.DbPassword = p.Password;
        }

        /// <summary>
        /// 储值卡金额低于发送短信
        /// </summary>
        /// <param name="isOpenFlag">开启标记</param>
        ///  <param name="lowerAmt">储值卡金额规定金额</param>
        /// <param name="sendContent"></param>
        public void VipStoredCardAmtLowerSendMessage(int isOpenFlag,
                                             int lowerAmt, string sendContent, string userEnd, ref bool isStart)
        {
            bool isGetOpenID = true;
            // The outer try catches failures outside the per-row try, such as the query itself; it
            // logs, sets isStart and ends the method, so no further rows are handled in this call.
            try
            {
                // With any flag value other than 1 the method returns without a query, and isStart
                // keeps the value the caller passed.
                if (isOpenFlag.Equals(1))
                {
                    // The query receives the threshold, but the balance is checked again below
                    // after decryption, so a returned row whose decrypted amount is at or above
                    // the threshold is still skipped.
                    DataTable drStoredCardAmt = bllDataOfSqlServer.GetVipSaveScore(lowerAmt);

                    // Count - 1 with <= visits every row; an empty table skips the loop entirely.
                    for (int i = 0; i <= drStoredCardAmt.Rows.Count - 1; i++)
                    {
                        decimal residual_amt = 0;

                        // residual_amt is stored encrypted; if the decrypted text does not parse
                        // as a decimal, TryParse leaves residual_amt at 0, so the row counts as
                        // below any positive lowerAmt and goes on to sending.
                        decimal.TryParse(EncryptAndDecrypt.Decrypt(drStoredCardAmt.Rows[i]["residual_amt"].ToString()), out residual_amt);
                        // Divides the stored amount by 10000 and rounds to the nearest whole
                        // number, with midpoints going to the even neighbour: a decrypted 1234567
                        // becomes 123.4567 and then 123, which is skipped when lowerAmt is 100 and
                        // continues when lowerAmt is 200.
                        int residualamt = Convert.ToInt32(residual_amt / 10000);

                        // The comparison uses the rounded value, so an amount of 99.6 rounds to
                        // 100 and is treated as not below a threshold of 100.
                        if (residualamt >= lowerAmt)
                        {
                            continue;
                        }

                        // flow_id, held as floweId, is the key for the status update; card_id goes
                        // into the template and into the WeChat OpenID check.
                        string mobile = drStoredCardAmt.Rows[i]["mobile"].ToString();
                        string cardID = drStoredCardAmt.Rows[i]["card_id"].ToString();
                        string floweId = drStoredCardAmt.Rows[i]["flow_id"].ToString();

                        //过滤手机号为空的数据
                        if (mobile.Trim() == "") { continue; }


                        // SetParamtes fills the template placeholders for this member; a null or
                        // empty result skips the row before any send or status change.
                        string newContent = bllDataOfSqlServer.SetParamtes(sendContent, mobile, "", cardID, 0,"","");
                        if (string.IsNullOrEmpty(newContent)) { continue; }

                        // Per-row try: an exception for one member is logged with its full text,
                        // sets isStart, and the loop moves on to the next row.
                        try
                        {
                            string message = string.Empty;


                            // SendType "0" sends an SMS for every row that passed the filters; "2"
                            // chooses between SMS and WeChat by OnlySendWx; any other value leaves
                            // the row untouched, with no send, no status update and no log.
                            if (Model.GlobalVar.SendType == "0")
                            {
                                bool is0 = sendMessage.SendMessageByJxt(newContent, mobile, out message);
                                if (is0)
                                {
                                    // Status "1" is written only after the provider reports
                                    // success, and then the log entry records the sent text with
                                    // userEnd appended; after a failed send the status is not
                                    // updated.
                                    bllDataOfSqlServer.UpdateMess_t_vip_message(floweId, "1", newContent);
                                    //写操作日志
                                    bllDataOfSqlServer.InsertLog((newContent + userEnd).ToString(),
                                                            mobile,
                                                            "储值卡余额提醒自动发送",
                                                            drStoredCardAmt.Rows[i]["vip_name"].ToString(),
                                                            cardID
                                                            );
                                }
                                else
                                {
                                    // A provider refusal is logged with the provider's message and
                                    // reported through isStart, and the loop goes on.
                                    ErrorLog.WriteErrorLog("发送【会员储值卡金额低于】短信给运营商时报错：" + message);
                                    isStart = true;
                                }
                            }
                            else
                            {
                                //100是微信（不用发送）
                                if (Model.GlobalVar.SendType == "2")
                                {
                                    //只发送微信
                                    if (!(Model.GlobalVar.OnlySendWx))
                                    {
                                        // With OnlySendWx false every row goes by SMS, with the
                                        // same success and failure handling as SendType "0".
                                        if (!string.IsNullOrEmpty(mobile))
                                        {
                                            if (sendMessage.SendMessageByJxt(newContent, mobile, out message))
                                            {
                                                bllDataOfSqlServer.UpdateMess_t_vip_message(floweId, "1", newContent);
                                                //写操作日志
                                                bllDataOfSqlServer.InsertLog((newContent + userEnd).ToString(),
                                                                        mobile,
                                                                        "储值卡余额提醒自动发送",
                                                                        drStoredCardAmt.Rows[i]["vip_name"].ToString(),
                                                                        cardID
                                                                        );
                                            }
                                            else
                                            {
                                                ErrorLog.WriteErrorLog("发送【会员储值卡金额低于】短信给运营商时报错：" + message);
                                                isStart = true;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // With OnlySendWx true, a member who has a WeChat OpenID
                                        // is marked with status "2" and gets no SMS or log entry
                                        // here; a member without one falls back to SMS.
                                        if (isGetOpenID == true)
                                        {
                                            //是否开通微信
                                            if (bllDataOfSqlServer.IsOpenID(cardID))
                                            {
                                                // Writes status "2" without calling any sender; this
                                                // method does not push to WeChat itself.
                                                bllDataOfSqlServer.UpdateMess_t_vip_message(floweId, "2", newContent);
                                            }
                                            else
                                            {
                                                //短信发送
                                                if (!string.IsNullOrEmpty(mobile))
                                                {
                                                    if (sendMessage.SendMessageByJxt(newContent, mobile, out message))
                                                    {
                                                        bllDataOfSqlServer.UpdateMess_t_vip_message(floweId, "1", newContent);
                                                        //写操作日志
                                                        bllDataOfSqlServer.InsertLog((newContent + userEnd).ToString(),
                                                                                mobile,
                                                                                "储值卡余额提醒自动发送",
                                                                                drStoredCardAmt.Rows[i]["vip_name"].ToString(),
                                                                                cardID
                                                                                );
                                                    }
                                                    else
                                                    {
                                                        ErrorLog.WriteErrorLog("发送【会员储值卡金额低于】短信给运营商时报错：" + message);
                                                        isStart = true;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // ex.ToString() keeps the stack trace in the log, whereas the consume
                            // and count methods log only ex.Message.
                            ErrorLog.WriteErrorLog("发送【会员储值卡金额低于】短信给运营商时报错：" + ex.ToString());
                            isStart = true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLog.WriteErrorLog("发送【会员储值卡金额低于】短信报错：" + ex.ToString());
                isStart = true;
            }
        }


        /// <summary>
        /// 会员消费满发送短信
        /// </summary>
        /// <param name="isOpenFlag"></param>
        /// <param name="price"></param>
        /// <param name="saveStartSendTiem"></param>
        /// <param name="saveEndSendTiem"></param>
        /// <param name="sendContent"></param>
        public void VipConsumeAmtAboveSendMessage(int isOpenFlag,
                                                 int price, string sendContent,
                                                 DateTime saveStartSendTiem, DateTime saveEndSendTiem,
                                                 bool vipSaleSingle, string userEnd, int allsalehh, ref bool isStart)
        {
            bool isGetOpenID = true;
            // There is no per-row try in this method: an exception on any row jumps to the outer
            // catch, so the rows after it are not processed in this call.
            try
            {
                if (isOpenFlag.Equals(1))
                {

                    // The query gets the amount threshold, the window bounds as
                    // DateTime.ToString() text in the current culture, and allsalehh; threshold
                    // filtering is left to the query, with no local re-check.
                    DataTable objpoAllList = bllDataOfSqlServer.GetObjpoAllListiShop4(price,
                            saveStartSendTiem.ToString(),
                            saveEndSendTiem.ToString(), allsalehh
                            );

                    for (int i = 0; i < objpoAllList.Rows.Count; i++)
                    {
                        string result = string.Empty;


                        // flow_no is what goes into the template, while flow_id, read again below,
                        // is the key for the status update.
                        string mobile = objpoAllList.Rows[i]["mobile"].ToString();
                        string flowId = objpoAllList.Rows[i]["flow_no"].ToString();
                        string cardID = objpoAllList.Rows[i]["card_id"].ToString();

                        // The template is filled before the SendType test, so it is built even for
                        // rows that later turn out to be skipped.
                        string newContent = bllDataOfSqlServer.SetParamtes(sendContent, mobile, flowId, cardID, 0,"","");

                        // On SendType "0", a number that is blank after trimming, or empty filled
                        // content, skips the row before any provider call or status change.
                        if (Model.GlobalVar.SendType == "0") 
                        {
                            //会员消费自动发送短信
                            if (mobile.Trim() == "") { continue; }

                            if (string.IsNullOrEmpty(newContent)) { continue; }

                            if (sendMessage.SendMessageByJxt(newContent, mobile, out result))
                            {
                                // Updatemess_t_vip_message (cased differently from the stored-card
                                // update) takes flow_id, the content, status "1" and two empty
                                // strings; it runs only after a successful send.
                                bllDataOfSqlServer.Updatemess_t_vip_message(objpoAllList.Rows[i]["flow_id"].ToString(),
                                                                            newContent, "1", "", "");

                                //写操作日志
                                bllDataOfSqlServer.InsertLog((newContent + userEnd).ToString(),
                                                             mobile,
                                                             "会员消费满自动发送",
                                                             objpoAllList.Rows[i]["vip_name"].ToString(),
                                                             objpoAllList.Rows[i]["card_id"].ToString()
                                                             );
                            }
                            else
                            {
                                // The error text here comes from the provider's out value, not
                                // from an exception.
                                ErrorLog.WriteErrorLog("发送【会员消费X元以上】短信给运营商时报错：" + result);
                                isStart = true;
                            }


                        }
                        else 
                        {
                            //100是微信（不用发送）
                            if (Model.GlobalVar.SendType == "2")//只发送微信
                            {
                                // OnlySendWx false sends an SMS to any non-empty number;
                                // OnlySendWx true marks members with an OpenID as status "2" and
                                // sends an SMS to the rest.
                                if (!(Model.GlobalVar.OnlySendWx))
                                {
                                    if (!string.IsNullOrEmpty(mobile))
                                    {
                                        if (sendMessage.SendMessageByJxt(newContent, mobile, out result))
                                        {
                                            bllDataOfSqlServer.Updatemess_t_vip_message(objpoAllList.Rows[i]["flow_id"].ToString(),
                                                                                        newContent, "1", "", "");
                                            //写操作日志
                                            bllDataOfSqlServer.InsertLog((newContent + userEnd).ToString(),
                                                                         mobile,
                                                                         "会员消费满自动发送",
                                                                         objpoAllList.Rows[i]["vip_name"].ToString(),
                                                                         objpoAllList.Rows[i]["card_id"].ToString()
                                                                         );
                                        }
                                        else
                                        {
                                            ErrorLog.WriteErrorLog("发送【会员消费X元以上】短信给运营商时报错：" + result);
                                            isStart = true;
                                        }
                                    }
                                }
                                else
                                {
                                    if (isGetOpenID == true)
                                    {
                                        //是否开通微信
                                        if (bllDataOfSqlServer.IsOpenID(cardID))
                                        {
                                            // Marks the row with status "2" and content without
                                            // calling any sender.
                                            bllDataOfSqlServer.Updatemess_t_vip_message(objpoAllList.Rows[i]["flow_id"].ToString(),
                                                                                         newContent, "2", "", "");
                                        }
                                        else
                                        {
                                            //短信发送
                                            if (!string.IsNullOrEmpty(mobile))
                                            {
                                                if (sendMessage.SendMessageByJxt(newContent, mobile, out result))
                                                {
                                                    bllDataOfSqlServer.Updatemess_t_vip_message(objpoAllList.Rows[i]["flow_id"].ToString(),
                                                                                                newContent, "1", "", "");
                                                    //写操作日志
                                                    bllDataOfSqlServer.InsertLog((newContent + userEnd).ToString(),
                                                                                 mobile,
                                                                                 "会员消费满自动发送",
                                                                                 objpoAllList.Rows[i]["vip_name"].ToString(),
                                                                                 objpoAllList.Rows[i]["card_id"].ToString()
                                                                                 );
                                                }
                                                else
                                                {
                                                    ErrorLog.WriteErrorLog("发送【会员消费X元以上】短信给运营商时报错：" + result);
                                                    isStart = true;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                // Only ex.Message is logged; the rest of the batch stops here and isStart reports
                // it.
                ErrorLog.WriteErrorLog("发送【会员消费X元以上】短信报错：" + ex.Message);
                isStart = true;
            }
        }


        /// <summary>
        /// 会员计次消费发送短信2
        /// </summary>
        /// <param name="isOpenFlag"></param>
        /// <param name="sendContent"></param>
        /// <param name="allsalehh"></param>
        /// <param name="userEnd"></param>
        public void VipTimeConsumeNumAboveSendMessage(int isOpenFlag, int consumeNum, string sendContent, DateTime saveStartSendTiem, DateTime saveEndSendTiem, string userEnd, int allsalehh, ref bool isStart)
        {
            bool isGetOpenID = true;
            DataTable venderGoodsList;
            string tempStr;
            int i;
            string MobilePhone, FlowId, FlowNo, cardId, saleBrandCode;
            DateTime sDate;
            string result;

            try
            {
                if (isOpenFlag.Equals(1))
                {
                    // Rows come from the count-threshold query for the window; the count is not
                    // checked again locally.
                    venderGoodsList = bllDataOfSqlServer.GetObjpoAllListijici(consumeNum,
                            saveStartSendTiem.ToString(),
                            saveEndSendTiem.ToString(), allsalehh);

                    // tempStr keeps the unfilled template so that each row starts from the
                    // caller's original text.
                    tempStr = sendContent;

                    for (i = 0; i < venderGoodsList.Rows.Count; i++)
                    {

                        // Restores the template before each row is filled.
                        sendContent = tempStr;
                        MobilePhone = venderGoodsList.Rows[i]["mobile"].ToString();
                        FlowId = venderGoodsList.Rows[i]["flow_id"].ToString();
                        FlowNo = venderGoodsList.Rows[i]["flow_no"].ToString();
                        cardId = venderGoodsList.Rows[i]["card_id"].ToString();
                        // consum_branch_no is stored with each grant record in full; only the
                        // deposit flow cuts its branch code to four characters.
                        saleBrandCode = venderGoodsList.Rows[i]["consum_branch_no"].ToString();
                        // The template is filled with flow_no as the sale number, while flow_id is
                        // kept for the breakpoint.
                        string newContent = bllDataOfSqlServer.SetParamtes(sendContent, MobilePhone, FlowNo, cardId, 0,"","");
                        // Convert.ToDateTime throws on DBNull or unparsable text; this sits
                        // outside the inner try, so such a row ends the whole batch through the
                        // outer catch.
                        sDate = Convert.ToDateTime(venderGoodsList.Rows[i]["oper_date"]);

                        // The grant check runs before any send, using card, flow_no and the sale
                        // time, so a sale that is already recorded costs no further formatting or
                        // provider call.
                        bool is0 = bllDataOfSqlServer.GetjiciGrantFromMess(cardId, FlowNo, sDate);

                        //已经发送，不进行发送
                        if (!is0) { continue; }

                        // #sale_date is replaced after SetParamtes, in 24-hour yyyy-MM-dd HH:mm:ss
                        // form, so SetParamtes must leave that label in place for it to be filled.
                        newContent = newContent.Replace("#sale_date", sDate.ToString("yyyy-MM-dd HH:mm:ss"));
                        // The remaining count-specific labels come from the same row, so the row
                        // must have expire_date, server_name, flow_no and consum_branch_name; a
                        // missing column makes the DataRow indexer throw, which reaches the outer
                        // catch.
                        newContent = VipTimeConsumeNumAboveTemplateResolve(newContent, venderGoodsList.Rows[i]);
                        // Inner try: an exception sets isStart and moves on to the next row, while
                        // a plain provider refusal below is only logged and does not set isStart.
                        try
                        {
                            result = string.Empty;

                            // On SendType "0", the two checks below are inside the try, so
                            // continue goes to the next row without writing a grant record.
                            if (Model.GlobalVar.SendType == "0") //当等于杰信时候发送短信
                            {
                                if (string.IsNullOrEmpty(newContent)) { continue; }

                                if (MobilePhone.Trim() == "") { continue; }

                                //短信发送
                                if (sendMessage.SendMessageByJxt(newContent, MobilePhone, out result))
                                {
                                    // After a successful SMS, the grant is written first, using
                                    // Model.GlobalVar.Send_flag_wx as its flag, then the
                                    // breakpoint for FlowId on t_rm_vip_stored_saleflow, then the
                                    // operation log.
                                    bllDataOfSqlServer.Eshop5InsertNewjiciGrant(venderGoodsList.Rows[i]["card_id"].ToString(),
                                                                    venderGoodsList.Rows[i]["flow_no"].ToString(),
                                                                    Convert.ToDateTime(venderGoodsList.Rows[i]["oper_date"]),
                                                                    newContent, Model.GlobalVar.Send_flag_wx, saleBrandCode, "计次消费");

                                    //修复断点信息
                                    bllDataOfSqlServer.Putmess_t_sys_breakpoint(
                                                            "t_rm_vip_stored_saleflow", FlowId,
                                                            "会员计次消费X次以上", "0"
                                    );
                                    //写操作日志
                                    bllDataOfSqlServer.InsertLog((newContent + userEnd).ToString(),
                                                                 MobilePhone,
                                                                 "会员计次消费满自动发送",
                                                                 venderGoodsList.Rows[i]["vip_name"].ToString(),
                                                                 venderGoodsList.Rows[i]["card_id"].ToString()
                                                                 );
                                }
                                else
                                {
                                    // No isStart here, so in this method a refusal by the provider
                                    // alone does not flag the run.
                                    ErrorLog.WriteErrorLog("发送【会员计次消费X次以上】短信给运营商时报错：" + result);
                                }
                            }
                            else
                            {
                                //2是短信,100是微信（不用发送）,1是优先微信发送短信
                                if (Model.GlobalVar.SendType == "1" && bllDataOfSqlServer.IsOpenID(cardId))  //开通微信号码进行推送消息
                                {

                                    // SendType "1" with an OpenID records the WX grant variant and
                                    // the breakpoint, with no SMS and no log entry; SendType "1"
                                    // without an OpenID falls into the else, which acts only on
                                    // "2", so that row gets nothing.
                                    bllDataOfSqlServer.Eshop5InsertNewjiciGrantWX(venderGoodsList.Rows[i]["card_id"].ToString(),
                                                                    venderGoodsList.Rows[i]["flow_no"].ToString(),
                                                                    Convert.ToDateTime(venderGoodsList.Rows[i]["oper_date"]),
                                                                    newContent, saleBrandCode, "计次消费");

                                    //修复断点信息
                                    bllDataOfSqlServer.Putmess_t_sys_breakpoint(
                                                            "t_rm_vip_stored_saleflow", FlowId,
                                                            "会员计次消费X次以上", "0"
                                    );
                                }
                                else
                                {
                                    //2是短信,100是微信（不用发送）
                                    if (Model.GlobalVar.SendType == "2")
                                    {
                                        //只发送微信
                                        if (!(Model.GlobalVar.OnlySendWx))
                                        {
                                            // OnlySendWx false: a non-empty number gets an SMS
                                            // whose grant flag is "0"; an empty number falls
                                            // through to the OpenID check and, if an OpenID
                                            // exists, a WX grant.
                                            if (!string.IsNullOrEmpty(MobilePhone))
                                            {
                                                if (sendMessage.SendMessageByJxt(newContent, MobilePhone, out result))
                                                {
                                                    // The grant flag is "0" on this path, compared with
                                                    // Send_flag_wx on the SendType "0" path and "2" on
                                                    // the SMS fallback below.
                                                    bllDataOfSqlServer.Eshop5InsertNewjiciGrant(venderGoodsList.Rows[i]["card_id"].ToString(),
                                                                                    venderGoodsList.Rows[i]["flow_no"].ToString(),
                                                                                    Convert.ToDateTime(venderGoodsList.Rows[i]["oper_date"]),
                                                                                    newContent, "0", saleBrandCode, "计次消费");

                                                    //修复断点信息
                                                    bllDataOfSqlServer.Putmess_t_sys_breakpoint(
                                                            "t_rm_vip_stored_saleflow", FlowId,
                                                            "会员计次消费X次以上", "0"
                                    );
                                                    //写操作日志
                                                    bllDataOfSqlServer.InsertLog((newContent + userEnd).ToString(),
                                                                        MobilePhone,
                                                                        "会员计次消费满自动发送",
                                                                        venderGoodsList.Rows[i]["vip_name"].ToString(),
                                                                        venderGoodsList.Rows[i]["card_id"].ToString()
                                                                        );
                                                }
                                                else
                                                {
                                                    ErrorLog.WriteErrorLog("发送【会员计次消费X次以上】短信给运营商时报错：" + result);
                                                }
                                            }
                                            else
                                            {
                                                //是否开通微信
                                                if (bllDataOfSqlServer.IsOpenID(cardId))
                                                {
                                                    // For a member with no number, the WX grant and
                                                    // breakpoint are written only if an OpenID exists;
                                                    // otherwise the row is left without a grant.
                                                    bllDataOfSqlServer.Eshop5InsertNewjiciGrantWX(venderGoodsList.Rows[i]["card_id"].ToString(),
                                                                        venderGoodsList.Rows[i]["flow_no"].ToString(),
                                                                        Convert.ToDateTime(venderGoodsList.Rows[i]["oper_date"]),
                                                                        newContent, saleBrandCode, "计次消费");

                                                    //修复断点信息
                                                    bllDataOfSqlServer.Putmess_t_sys_breakpoint(
                                                            "t_rm_vip_stored_saleflow", FlowId,
                                                            "会员计次消费X次以上", "0"
                                                    );
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // OnlySendWx true: WeChat comes first for members with
                                            // an OpenID, and the rest get an SMS that is recorded
                                            // with grant flag "2".
                                            if (isGetOpenID == true)
                                            {
                                                //是否开通微信
                                                if (bllDataOfSqlServer.IsOpenID(cardId))
                                                {
                                                    // Same WX grant and breakpoint pair as the SendType
                                                    // "1" path.
                                                    bllDataOfSqlServer.Eshop5InsertNewjiciGrantWX(venderGoodsList.Rows[i]["card_id"].ToString(),
                                                                        venderGoodsList.Rows[i]["flow_no"].ToString(),
                                                                        Convert.ToDateTime(venderGoodsList.Rows[i]["oper_date"]),
                                                                        newContent, saleBrandCode, "计次消费");

                                                    //修复断点信息
                                                    bllDataOfSqlServer.Putmess_t_sys_breakpoint(
                                                            "t_rm_vip_stored_saleflow", FlowId,
                                                            "会员计次消费X次以上", "0"
                                                    );
                                                }
                                                else
                                                {
                                                    //短信发送
                                                    if (!string.IsNullOrEmpty(MobilePhone))
                                                    {
                                                        if (sendMessage.SendMessageByJxt(newContent, MobilePhone, out result))
                                                        {
                                                            // SMS fallback grant with flag "2", followed by the
                                                            // breakpoint and the log, in the same order as the
                                                            // other success paths.
                                                            bllDataOfSqlServer.Eshop5InsertNewjiciGrant(venderGoodsList.Rows[i]["card_id"].ToString(),
                                                                            venderGoodsList.Rows[i]["flow_no"].ToString(),
                                                                            Convert.ToDateTime(venderGoodsList.Rows[i]["oper_date"]),
                                                                            newContent, "2", saleBrandCode, "计次消费");

                                                            //修复断点信息
                                                            bllDataOfSqlServer.Putmess_t_sys_breakpoint(
                                                                    "t_rm_vip_stored_saleflow", FlowId,
                                                                    "会员计次消费X次以上", "0"
                                                            );
                                                            //写操作日志
                                                            bllDataOfSqlServer.InsertLog((newContent + userEnd).ToString(),
                                                                                MobilePhone,
                                                                                "会员计次消费满自动发送",
                                                                                venderGoodsList.Rows[i]["vip_name"].ToString(),
                                                                                venderGoodsList.Rows[i]["card_id"].ToString()
                                                                                );
                                                        }
                                                        else
                                                        {
                                                            // The refusal is logged only; isStart is not
                                                            // touched.
                                                            ErrorLog.WriteErrorLog("发送【会员计次消费X次以上】短信给运营商时报错：" + result);
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // Exceptions for one row are logged with Message only, and the loop
                            // continues with the next row.
                            isStart = true;
                            ErrorLog.WriteErrorLog("发送【会员计次消费X次以上】短信报错：" + ex.Message);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Reached when the query, a date conversion or the template resolve fails outside
                // the inner try; the remaining rows are dropped for this call.
                ErrorLog.WriteErrorLog("发送【会员计次消费X次以上】短信报错：" + ex.Message);
                isStart = true;
            }
        }

        /// <summary>
        /// 会员计次消费：消费模板内容解析
        /// </summary>
        private string VipTimeConsumeNumAboveTemplateResolve(string content, DataRow row)
        {
            // A null row or blank content returns the content unchanged, so the caller gets back
            // exactly what it passed.
            if (row == null || string.IsNullOrWhiteSpace(content)) { return content; }

            // If SIGfunc.TryDateTime cannot produce a date from expire_date it yields null, and
            // the expiry label is replaced with an empty string instead of being left in the text.
            DateTime? dt = SIGfunc.TryDateTime(row["expire_date"]);

            // Replace swaps every occurrence of the label and leaves the text unchanged when the
            // label is absent.
            content = content.Replace(Model.MessageLabel.StoredExpireTime.Field, dt.HasValue ? dt.Value.ToString("yyyy-MM-dd HH:mm:ss") : "");
            content = content.Replace(Model.MessageLabel.StoredName.Field, SIGfunc.TryStr(row["server_name"]));
            content = content.Replace(Model.MessageLabel.StoredSheetNo.Field, SIGfunc.TryStr(row["flow_no"]));
            // #branch_name is a literal label here and does not come from MessageLabel; like
            // #sale_date, it must match the template text exactly.
            content = content.Replace("#branch_name", SIGfunc.TryStr(row["consum_branch_name"]));

            return content;
        }

        /// <summary>
        /// 会员寄存发送短信
        /// </summary>
        /// <param name="isOpenFlag"></param>
        /// <param name="sendContent"></param>
        /// <param name="allsalehh"></param>
        /// <param name="userEnd"></param>
        public void VipDepositSendMessage(int isOpenFlag, string sendContent, DateTime saveStartSendTiem, DateTime saveEndSendTiem, string userEnd, int allsalehh, ref bool isStart)
        {
            bool isGetOpenID = true;
            // The outer try covers the query and the grouping; a failure there logs ex.Message,
            // sets isStart and ends the method.
            try
            {
                if (isOpenFlag.Equals(1))
                {
                    // One deposit can span several rows in this result, which is why the rows are
                    // grouped below.
                    DataTable dtList = bllDataOfSqlServer.GetCardJcList(saveStartSendTiem.ToString(),
                            saveEndSendTiem.ToString(), allsalehh);

                    // Builds the distinct (flow_no, card_id) pairs in first-seen order, so each
                    // deposit gets at most one message per call even when it has several rows;
                    // Field<string> needs both columns to be string-typed.
                    var flowList = dtList.AsEnumerable().GroupBy(x => new { flow_no = x.Field<string>("flow_no"), card_id = x.Field<string>("card_id") }).Select(g => g.Key).ToList();

                    foreach (var item in flowList)
                    {
                        // The first row that matches each pair supplies mobile, flow_id,
                        // oper_date, branch_no and vip_name; the filter puts both values inside
                        // single quotes.
                        DataRow dr = WxMessageSend.Comm.DataTableTools.Where(dtList, string.Format(@"flow_no = '{0}' and card_id = '{1}'", item.flow_no, item.card_id)).Rows[0];
                        string MobilePhone = dr["mobile"].ToString();
                        string FlowNo = item.flow_no;
                        string FlowId = dr["flow_id"].ToString();
                        string cardId = item.card_id;

                        // The template is filled with flow_no as the sale number, and flow_id is
                        // kept for the breakpoint.
                        string newContent = bllDataOfSqlServer.SetParamtes(sendContent, MobilePhone, FlowNo, cardId, 0,"","");
                        // oper_date is converted outside the inner try, so a null or unparsable
                        // value ends the whole batch through the outer catch.
                        DateTime sDate = Convert.ToDateTime(dr["oper_date"]);

                        string saleBrandCode = dr["branch_no"].ToString();
                        // Only the first four characters of branch_no are kept. A code of four
                        // characters or fewer is kept as it is.
                        if (!string.IsNullOrEmpty(saleBrandCode) && saleBrandCode.Length > 4)
                            saleBrandCode = saleBrandCode.Substring(0, 4);

                        // The deposit grant check passes true, the same flag every
                        // Eshop5InsertNewjcqhGrant call below passes; false means this card and
                        // flow_no were already handled, so the pair is skipped.
                        bool is0 = bllDataOfSqlServer.GetjcqhGrantFromMess(cardId, FlowNo, sDate, true);

                        //已经发送，不进行发送
                        if (!is0) { continue; }

                        // Inner try: an exception for one deposit is logged with ToString, sets
                        // isStart, and the loop moves on.
                        try
                        {
                            string message = string.Empty;





                            // SendType "0": a blank number or empty content skips the pair; on
                            // success the grant is written with "1","2", then the breakpoint on
                            // t_rm_tend_luggage_info, then the log.
                            if (Model.GlobalVar.SendType == "0")
                            {
                                //短信发送
                                if (string.IsNullOrEmpty(newContent)) { continue; }

                                if (MobilePhone.Trim() == "") { continue; }

                                if (sendMessage.SendMessageByJxt(newContent, MobilePhone, out message))
                                {
                                    // Flag pair "1","2" here matches the OnlySendWx SMS fallback
                                    // below; the other SMS path uses "1","0" and the WeChat paths
                                    // use "2","0".
                                    bllDataOfSqlServer.Eshop5InsertNewjcqhGrant(cardId,
                                                    FlowNo,
                                                    sDate,
                                                    saleBrandCode,
                                                    true,
                                                    "1",
                                                    "2", newContent);

                                    //修复断点信息
                                    bllDataOfSqlServer.Putmess_t_sys_breakpoint(
                                            "t_rm_tend_luggage_info", FlowId,
                                            "寄存短信自动发送", "0"
                                    );

                                    //写操作日志
                                    bllDataOfSqlServer.InsertLog((newContent + userEnd).ToString(),
                                                        MobilePhone,
                                                        "寄存短信自动发送",
                                                        dr["vip_name"].ToString(),
                                                        FlowNo
                                                        );
                                }
                                else
                                {
                                    ErrorLog.WriteErrorLog("发送【寄存】短信给运营商时报错：" + message);
                                    // A provider refusal is logged and also sets isStart, unlike
                                    // in the count flow.
                                    isStart = true;
                                }
                            }
                            else
                            {
                                //优先微信发送
                                if (Model.GlobalVar.SendType == "1")
                                {
                                    // SendType "1" records the "2","0" grant and the breakpoint
                                    // for every pair, without an IsOpenID check and without an
                                    // SMS; the count flow, by contrast, requires an OpenID on this
                                    // path.
                                    bllDataOfSqlServer.Eshop5InsertNewjcqhGrant(cardId,
                                                    FlowNo,
                                                    sDate,
                                                    saleBrandCode,
                                                    true,
                                                    "2",
                                                    "0", newContent);

                                    //修复断点信息
                                    bllDataOfSqlServer.Putmess_t_sys_breakpoint(
                                            "t_rm_tend_luggage_info", FlowId,
                                            "寄存短信自动发送", "0"
                                    );
                                }
                                else
                                {
                                    //2是短信,100是微信（不用发送）
                                    if (Model.GlobalVar.SendType == "2")
                                    {
                                        //只发送微信
                                        if (!(Model.GlobalVar.OnlySendWx))
                                        {
                                            //短信发送
                                            if (!string.IsNullOrEmpty(MobilePhone))
                                            {
                                                // OnlySendWx false: a non-empty number gets an SMS
                                                // whose grant is recorded with "1","0".
                                                if (sendMessage.SendMessageByJxt(newContent, MobilePhone, out message))
                                                {
                                                    // Grant, then breakpoint, then log: the same order
                                                    // as the other success paths, and only after the
                                                    // provider accepts.
                                                    bllDataOfSqlServer.Eshop5InsertNewjcqhGrant(cardId,
                                                                    FlowNo,
                                                                    sDate,
                                                                    saleBrandCode,
                                                                    true,
                                                                    "1",
                                                                    "0", newContent);

                                                    //修复断点信息
                                                    bllDataOfSqlServer.Putmess_t_sys_breakpoint(
                                                            "t_rm_tend_luggage_info", FlowId,
                                                            "寄存短信自动发送", "0"
                                                    );
                                                    //写操作日志
                                                    bllDataOfSqlServer.InsertLog((newContent + userEnd).ToString(),
                                                                        MobilePhone,
                                                                        "寄存短信自动发送",
                                                                        dr["vip_name"].ToString(),
                                                                        cardId
                                                                        );
                                                }
                                                else
                                                {
                                                    // Refusal: logged, isStart set, and no grant, so
                                                    // GetjcqhGrantFromMess does not find this pair as
                                                    // done.
                                                    ErrorLog.WriteErrorLog("发送【寄存】短信给运营商时报错：" + message);
                                                    isStart = true;
                                                }
                                            }
                                            else
                                            {
                                                //是否开通微信
                                                if (bllDataOfSqlServer.IsOpenID(cardId))
                                                {
                                                    // An empty number with an OpenID gets the WeChat
                                                    // grant "2","0" and the breakpoint; without an
                                                    // OpenID the pair is left without a grant.
                                                    bllDataOfSqlServer.Eshop5InsertNewjcqhGrant(cardId,
                                                                    FlowNo,
                                                                    sDate,
                                                                    saleBrandCode,
                                                                    true,
                                                                    "2",
                                                                    "0", newContent);

                                                    //修复断点信息
                                                    bllDataOfSqlServer.Putmess_t_sys_breakpoint(
                                                            "t_rm_tend_luggage_info", FlowId,
                                                            "寄存短信自动发送", "0"
                                                    );
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // OnlySendWx true: members with an OpenID get the
                                            // WeChat grant, and the rest get an SMS recorded with
                                            // "1","2".
                                            if (isGetOpenID == true)
                                            {
                                                //是否开通微信
                                                if (bllDataOfSqlServer.IsOpenID(cardId))
                                                {
                                                    // Same "2","0" WeChat grant and breakpoint as the
                                                    // SendType "1" path.
                                                    bllDataOfSqlServer.Eshop5InsertNewjcqhGrant(cardId,
                                                                    FlowNo,
                                                                    sDate,
                                                                    saleBrandCode,
                                                                    true,
                                                                    "2",
                                                                    "0", newContent);

                                                    //修复断点信息
                                                    bllDataOfSqlServer.Putmess_t_sys_breakpoint(
                                                            "t_rm_tend_luggage_info", FlowId,
                                                            "寄存短信自动发送", "0"
                                                    );
                                                }
                                                else
                                                {
                                                    //短信发送
                                                    if (sendMessage.SendMessageByJxt(newContent, MobilePhone, out message))
                                                    {
                                                        // The SMS fallback grant uses "1","2", the same pair
                                                        // as SendType "0".
                                                        bllDataOfSqlServer.Eshop5InsertNewjcqhGrant(cardId,
                                                                        FlowNo,
                                                                        sDate,
                                                                        saleBrandCode,
                                                                        true,
                                                                        "1",
                                                                        "2", newContent);

                                                        //修复断点信息
                                                        bllDataOfSqlServer.Putmess_t_sys_breakpoint(
                                                                "t_rm_tend_luggage_info", FlowId,
                                                                "寄存短信自动发送", "0"
                                                        );
                                                        //写操作日志
                                                        bllDataOfSqlServer.InsertLog((newContent + userEnd).ToString(),
                                                                            MobilePhone,
                                                                            "寄存短信自动发送",
                                                                            dr["vip_name"].ToString(),
                                                                            cardId
                                                                            );
                                                    }
                                                    else
                                                    {
                                                        // A refusal in the fallback is logged and sets
                                                        // isStart; the loop continues.
                                                        ErrorLog.WriteErrorLog("发送【寄存】短信给运营商时报错：" + message);
                                                        isStart = true;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // Logs the full exception text so the stack trace is kept for a single
                            // failed deposit.
                            ErrorLog.WriteErrorLog("发送【寄存】短信给运营商时报错：" + ex.ToString());
                            isStart = true;
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                // Only ex.Message is logged here, and the remaining pairs are not processed in
                // this call.
                ErrorLog.WriteErrorLog("发送【寄存】短信给运营商时报错：" + ex.Message);
                isStart = true;
            }
        }
    }
}
