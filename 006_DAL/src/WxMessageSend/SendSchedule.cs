/*
 * Drives one sending pass over every enabled product. The constructor reads App.cfg and
 * Product.cfg once, keeps the enabled products in order and pairs each with its own
 * BaseSendMessageService. RunPass walks that list, calling RunProduct for each product. RunProduct
 * points the shared GlobalVar settings at the product, reads its settings through MessSetting, and
 * calls fourteen notification methods in a fixed order, each followed by Report. HasError is reset
 * at the start of each pass and is set by a product that throws or by any notification that
 * reports failure through isStart.
 */
using System;
using System.Collections.Generic;
using BLL;
using Model;

namespace WxMessageSend
{
    /// <summary>
    /// 自动发送的调度：按 Product.cfg 中的产品逐个连接数据库，读取该库 t_sys_system 中的发送设置，依次执行各项通知
    /// <para>Product.cfg：ProductList/Products 为逗号分隔的产品分组名；每个产品分组有 ProductName、AppCode、
    /// ExampleName（数据库服务器）、DBPort、DBName、Account、Password、SendType、OnlySendWx、Send_flag_wx、Status（0 停用）。</para>
    /// </summary>
    public class SendSchedule
    {
        #region t_sys_system 参数ID
        /// <summary>业务发生后多少小时内发送（allsalehh），默认 24</summary>
        public const string SendHours = "mess_send_hours";
        /// <summary>生日、剩余积分提醒的每日发送开始时间，默认 00:00:00</summary>
        public const string TimeStart = "mess_time_start";
        /// <summary>生日、剩余积分提醒的每日发送结束时间，默认 23:59:59</summary>
        public const string TimeEnd = "mess_time_end";
        /// <summary>生日提醒发送时段：0 不限；1/9 表示 9 点以后才发送</summary>
        public const string BirthSave = "mess_birth_save";
        #endregion

        private readonly List<ProductDataInfo> _products = new List<ProductDataInfo>();
        /// <summary>
        /// Holds one service per product, looked up by the same ProductDataInfo instance that is
        /// stored in _products.
        /// </summary>
        private readonly Dictionary<ProductDataInfo, BaseSendMessageService> _services = new Dictionary<ProductDataInfo, BaseSendMessageService>();
        /// <summary>
        /// The userEnd value from the MessageAgent section, passed unchanged to every notification
        /// call.
        /// </summary>
        private readonly string _userEnd;
        /// <summary>
        /// When true, each product runs CreateBasicsMessing before its notifications.
        /// </summary>
        private readonly bool _createMessing;

        /// <summary>
        /// 本轮是否有通知出错
        /// </summary>
        public bool HasError { get; private set; }

        /// <summary>
        /// 读取 App.cfg、Product.cfg，为每个启用的产品建立发送服务
        /// </summary>
        public SendSchedule()
        {
            _userEnd = SIXmlEditor.App.GetKey("MessageAgent", "userEnd");
            // Only the exact text "1" turns this on; any other value, including "true", leaves it
            // off.
            _createMessing = SIXmlEditor.App.GetKey("Setting", "CreateMessing", "0") == "1";

            string list = SIXmlEditor.Product.GetKey("ProductList", "Products");
            // Group names may be separated by commas or semicolons, and empty entries are skipped;
            // for example "A, B;;C" yields A, B and C after trimming.
            foreach (string item in list.Split(new char[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string group = item.Trim();
                ProductDataInfo p = ReadProduct(group);
                // Only a Status of exactly "0" disables a product; a missing Status defaults to
                // "1".
                if (p.Status == "0")
                {
                    ErrorLog.WriteOtherLog("sender", "产品【" + p.ProductName + "】已停用，不发送");
                    continue;
                }
                _products.Add(p);

                // OnJobError is handed to each service when it is constructed.
                BaseSendMessageService service = new BaseSendMessageService(new WxMessageSend.BLL.Comm.ErrorClass(OnJobError));
                service.AppCode = p.AppCode;
                service.ServerName = p.ExampleName;
                service.DataBase = p.DBName;
                service.DbLogin = p.Account;
                service.DbPassword = p.Password;
                _services.Add(p, service);
            }
        }

        /// <summary>
        /// 已启用的产品
        /// </summary>
        public List<ProductDataInfo> Products
        {
            // Returns the live list that RunPass iterates, not a copy.
            get { return _products; }
        }

        /// <summary>
        /// 从 Product.cfg 的一个产品分组读取产品信息
        /// </summary>
        private static ProductDataInfo ReadProduct(string group)
        {
            SIXmlEditor cfg = SIXmlEditor.Product;
            ProductDataInfo p = new ProductDataInfo();
            // ProductName falls back to the group name. SendType defaults to "0", Send_flag_wx to
            // "2" and Status to "1".
            p.ProductName = cfg.GetKey(group, "ProductName", group);
            p.AppCode = cfg.GetKey(group, "AppCode");
            p.DBPort = cfg.GetKey(group, "DBPort");
            string server = cfg.GetKey(group, "ExampleName", "127.0.0.1");
            // 端口不是默认 1433 时按 SQL Server 的“地址,端口”写法连接
            p.ExampleName = string.IsNullOrEmpty(p.DBPort) || p.DBPort == "1433" ? server : server + "," + p.DBPort;
            p.DBName = cfg.GetKey(group, "DBName");
            p.Account = cfg.GetKey(group, "Account");
            p.Password = cfg.GetKey(group, "Password");
            p.SendType = cfg.GetKey(group, "SendType", "0");
            string onlyWx = cfg.GetKey(group, "OnlySendWx", "0");
            // Accepts "1" or "true" in any letter case; anything else is false.
            p.OnlySendWx = onlyWx == "1" || onlyWx.Equals("true", StringComparison.OrdinalIgnoreCase);
            p.Send_flag_wx = cfg.GetKey(group, "Send_flag_wx", "2");
            p.Status = cfg.GetKey(group, "Status", "1");
            return p;
        }

        /// <summary>
        /// 执行一轮：每个产品依次发送全部开启的通知
        /// </summary>
        public void RunPass()
        {
            // HasError is reset first so that it describes only this pass.
            HasError = false;
            foreach (ProductDataInfo p in _products)
            {
                // A failure in one product is logged and the loop moves on, so later products
                // still send during this pass.
                try
                {
                    RunProduct(p, _services[p]);
                }
                catch (Exception ex)
                {
                    HasError = true;
                    ErrorLog.WriteErrorLog("产品【" + p.ProductName + "】本轮发送报错：" + ex.ToString());
                }
            }
        }

        /// <summary>
        /// 切换到该产品的数据库和发送方式，读取设置并执行各项通知
        /// </summary>
        private void RunProduct(ProductDataInfo p, BaseSendMessageService svc)
        {
            IBaseSendMessageService service = svc;
            // These statics are process-wide and are replaced for each product, so the
            // notification methods below work on this product's database and send options. This
            // depends on passes never running side by side, which Program's lock ensures in timer
            // mode.
            GlobalVar.ServerName = svc.ServerName;
            GlobalVar.DataBase = svc.DataBase;
            GlobalVar.DbLogin = svc.DbLogin;
            GlobalVar.DbPassword = svc.DbPassword;
            GlobalVar.AppCode = svc.AppCode;
            GlobalVar.SendType = p.SendType;
            GlobalVar.OnlySendWx = p.OnlySendWx;
            GlobalVar.Send_flag_wx = p.Send_flag_wx;

            if (_createMessing)
            {
                string messing;
                // A failed CreateBasicsMessing is only logged; the notifications below still run.
                if (!svc.bllDataOfSqlServer.CreateBasicsMessing(out messing))
                {
                    ErrorLog.WriteErrorLog("产品【" + p.ProductName + "】生成待发消息（pr_messing_send_data）报错：" + messing);
                }
            }

            // Each Get call below is a separate query against this product's t_sys_system.
            MessSetting s = new MessSetting(svc.ServerName, svc.DataBase, svc.DbLogin, svc.DbPassword);
            int allsalehh = s.GetInt(SendHours, 24);
            string timeStart = s.GetText(TimeStart, "00:00:00");
            string timeEnd = s.GetText(TimeEnd, "23:59:59");
            string birthSave = s.GetText(BirthSave, "0");
            DateTime end = DateTime.Now;
            // The business window ends now and reaches back allsalehh hours; for example, 24
            // covers the last full day. allsalehh itself is also passed on to the notifications.
            DateTime start = end.AddHours(-allsalehh);

            bool isStart;

            // isStart is cleared before each call because the notification sets it through ref on
            // failure, and Report reads it straight afterwards.
            isStart = false;
            // Low-balance notices take no time window, only the flag, threshold and template.
            service.VipStoredCardAmtLowerSendMessage(s.GetFlag("mess_lowamt_flag"), s.GetInt("mess_lowamt_num", 0),
                s.GetText("mess_lowamt_text", ""), _userEnd, ref isStart);
            Report(svc, p, "储值卡余额提醒", isStart);

            isStart = false;
            service.VipConsumeAmtAboveSendMessage(s.GetFlag("mess_consume_flag"), s.GetInt("mess_consume_num", 0),
                s.GetText("mess_consume_text", ""), start, end, s.GetFlag("mess_consume_single") == 1, _userEnd, allsalehh, ref isStart);
            Report(svc, p, "会员消费满", isStart);

            isStart = false;
            service.VipTimeConsumeNumAboveSendMessage(s.GetFlag("mess_jici_flag"), s.GetInt("mess_jici_num", 0),
                s.GetText("mess_jici_text", ""), start, end, _userEnd, allsalehh, ref isStart);
            Report(svc, p, "会员计次消费", isStart);

            isStart = false;
            service.VipDepositSendMessage(s.GetFlag("mess_deposit_flag"), s.GetText("mess_deposit_text", ""),
                start, end, _userEnd, allsalehh, ref isStart);
            Report(svc, p, "寄存", isStart);

            isStart = false;
            service.VipPickupSendMessage(s.GetFlag("mess_pickup_flag"), s.GetText("mess_pickup_text", ""),
                start, end, _userEnd, allsalehh, ref isStart);
            Report(svc, p, "取货", isStart);

            isStart = false;
            service.VipReturnGoodsSendMessage(s.GetFlag("mess_return_flag"), s.GetText("mess_return_text", ""),
                start, end, _userEnd, allsalehh, ref isStart);
            Report(svc, p, "退货", isStart);

            isStart = false;
            // Birthday notices use the daily timeStart/timeEnd window and birthSave instead of the
            // start/end business window.
            service.VipBirthdayFrontDaySendMessage(s.GetFlag("mess_birth_flag"), s.GetInt("mess_birth_num", 0),
                timeStart, timeEnd, birthSave, s.GetText("mess_birth_text", ""), _userEnd, ref isStart);
            Report(svc, p, "会员生日", isStart);

            isStart = false;
            service.BabyBirthdayFrontDaySendMessage(s.GetFlag("mess_baby_flag"), s.GetInt("mess_baby_num", 0),
                timeStart, timeEnd, birthSave, s.GetText("mess_baby_text", ""), _userEnd, ref isStart);
            Report(svc, p, "宝宝生日", isStart);

            isStart = false;
            service.VipAccFullSendMessage(s.GetFlag("mess_acc_flag"), s.GetInt("mess_acc_num", 0),
                s.GetText("mess_acc_text", ""), _userEnd, ref isStart);
            Report(svc, p, "会员积分满", isStart);

            isStart = false;
            service.VipResidualAccEqualsSendMessage(s.GetFlag("mess_remacc_flag"), s.GetInt("mess_remacc_num", 0),
                s.GetText("mess_remacc_text", ""), _userEnd, timeStart, timeEnd, ref isStart);
            Report(svc, p, "会员剩余积分满", isStart);

            isStart = false;
            // mess_savpay_only is passed as raw text and mess_savpay_num as a double, unlike the
            // flags.
            service.StoredCardConsumeSendMessage(s.GetFlag("mess_savpay_flag"), s.GetText("mess_savpay_text", ""),
                start, end, _userEnd, allsalehh, s.GetText("mess_savpay_only", "0"), s.GetDouble("mess_savpay_num", 0), ref isStart);
            Report(svc, p, "储值卡消费", isStart);

            isStart = false;
            service.StoredCardRechargeSendMessage(s.GetFlag("mess_savadd_flag"), s.GetText("mess_savadd_text", ""),
                start, end, _userEnd, allsalehh, ref isStart);
            Report(svc, p, "储值卡充值", isStart);

            isStart = false;
            service.VipConsumeRechargeSendMessage(s.GetFlag("mess_jiciadd_flag"), s.GetText("mess_jiciadd_text", ""),
                start, end, _userEnd, allsalehh, ref isStart);
            Report(svc, p, "计次充值", isStart);

            isStart = false;
            // New-card notices get the business window but not allsalehh.
            service.VipNewCardSendMessage(s.GetFlag("mess_newcard_flag"), s.GetText("mess_newcard_text", ""),
                start, end, _userEnd, ref isStart);
            Report(svc, p, "会员新发卡", isStart);
        }

        /// <summary>
        /// 通知出错时调用发送服务的错误回调
        /// </summary>
        private void Report(BaseSendMessageService svc, ProductDataInfo p, string jobName, bool isStart)
        {
            // Only a failed notification marks the pass as failed, and it calls the service's
            // error callback only when one is set.
            if (isStart)
            {
                HasError = true;
                if (svc.ErrorTimerCanllbak != null)
                {
                    svc.ErrorTimerCanllbak(p.ProductName, jobName);
                }
            }
        }

        /// <summary>
        /// 错误回调：记录哪个产品的哪项通知出错（详细原因已由各通知写入 error.log）
        /// </summary>
        private void OnJobError(string productName, string jobName)
        {
            // Writes one line to the job_error log for each failed notification in each pass.
            ErrorLog.WriteOtherLog("job_error", "产品【" + productName + "】通知【" + jobName + "】本轮有发送失败，详见 error.log");
        }
    }
}
