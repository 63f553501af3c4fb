extern alias Sender;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.IO;
using System.Net;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using EVMETOR.ISHOP4.DAL;
using Sender::BLL;
using Sender::Model;
using Sender::WxMessageSend;
using Xunit;
using static JalviNo.Tests.Db;

namespace JalviNo.Tests.Sender
{
    /// <summary>
    /// The sender's jobs read every pending row of the shared queue and its settings are static (GlobalVar),
    /// so its tests run one after another in this collection.
    /// </summary>
    [CollectionDefinition("Sender")]
    public class SenderCollection : ICollectionFixture<SenderFixture> { }

    /// <summary>
    /// Points the sender at the test database (as the start does from Product.cfg) and removes the
    /// rows of the sender's tests (card ids and sheet numbers beginning with SN) before and after.
    /// </summary>
    public class SenderFixture : IDisposable
    {
        public SenderFixture()
        {
            // The program reads App.cfg and Product.cfg beside its exe (Application.StartupPath); under the test host that is
            // the host's folder, so the two editors are pointed at the copies the build puts beside the tests.
            foreach (var editor in new[] { SIXmlEditor.App, SIXmlEditor.Product })
            {
                var path = typeof(SIXmlEditor).GetField("_filepath", BindingFlags.NonPublic | BindingFlags.Instance);
                path.SetValue(editor, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Path.GetFileName((string)path.GetValue(editor))));
                editor.InitXml();
            }
            var cs = new SqlConnectionStringBuilder(DBHelper.ConnectionString);
            GlobalVar.ServerName = cs.DataSource;
            GlobalVar.DataBase = cs.InitialCatalog;
            GlobalVar.DbLogin = cs.UserID;
            GlobalVar.DbPassword = cs.Password;
            GlobalVar.AppCode = SIXmlEditor.Product.GetKey("Product1", "AppCode");
            Cleanup();
            Exec(@"INSERT INTO t_bd_branch_info (branch_no, branch_name) VALUES ('SN01', N'一号店');
                   INSERT INTO t_rm_vip_storedinfo (server_no, server_name) VALUES ('SN-S1', N'洗护套餐')");
        }

        public void Dispose() => Cleanup();

        private static void Cleanup()
        {
            Exec(@"DELETE FROM mess_t_vip_message WHERE card_id LIKE 'SN%'; DELETE FROM t_ms_mess_flow WHERE card_id LIKE 'SN%';
                   DELETE FROM t_rm_payflow WHERE card_id LIKE 'SN%'; DELETE FROM t_rm_saleflow WHERE flow_no LIKE 'SN%';
                   DELETE FROM t_rm_vip_savelist WHERE card_id LIKE 'SN%'; DELETE FROM t_rm_vip_stored WHERE card_id LIKE 'SN%';
                   DELETE FROM t_rm_vip_stored_saleflow WHERE cust_no LIKE 'SN%'; DELETE FROM t_rm_tend_luggage_info WHERE card_id LIKE 'SN%';
                   DELETE FROM t_rm_vip_storedinfo WHERE server_no LIKE 'SN%'; DELETE FROM t_bd_branch_info WHERE branch_no LIKE 'SN%';
                   DELETE FROM t_rm_vip_info WHERE card_id LIKE 'SN%'");
        }
    }

    [Collection("Sender")]
    public abstract class SenderTest
    {
        private static readonly string RunNo = (DateTime.Now.Ticks / 10000 % 100000000).ToString("D8");
        private static int _mobiles;

        /// <summary>A time inside the last hours' window, to the second.</summary>
        protected static readonly DateTime Recent = new DateTime(DateTime.Now.AddMinutes(-30).Ticks / TimeSpan.TicksPerSecond * TimeSpan.TicksPerSecond);

        protected SenderTest()
        {
            // The start runs the sender under zh-CN: the jobs pass their time window as DateTime.ToString() text
            Thread.CurrentThread.CurrentCulture = new CultureInfo("zh-CN");
            UseSendType("0", false);
        }

        protected static void UseSendType(string sendType, bool onlySendWx)
        {
            GlobalVar.SendType = sendType;
            GlobalVar.OnlySendWx = onlySendWx;
            GlobalVar.Send_flag_wx = "2";
        }

        /// <summary>A mobile number no other test run has used, so the gateway's record of it is this test's.</summary>
        protected static string NewMobile() => "1" + Interlocked.Increment(ref _mobiles).ToString("D2") + RunNo;

        protected static BaseSendMessageService NewService() => new BaseSendMessageService(new Sender::WxMessageSend.BLL.Comm.ErrorClass((p, j) => { }));

        protected static void Member(string cardId, string mobile, string name, decimal acc = 0, decimal dec = 0, string residualAmt = null,
            string openid = null, string status = "0")
        {
            Exec(@"INSERT INTO t_rm_vip_info (card_id, card_no, card_status, vip_name, mobile, acc_num, dec_num, residual_amt, openid, oper_date)
                   VALUES (@id, @id, @status, @name, @mobile, @acc, @dec, @amt, @openid, GETDATE())",
                P("@id", cardId), P("@status", status), P("@name", name), P("@mobile", (object)mobile ?? DBNull.Value), P("@acc", acc),
                P("@dec", dec), P("@amt", (object)residualAmt ?? DBNull.Value), P("@openid", (object)openid ?? DBNull.Value));
        }

        /// <summary>A pending notice (send_flag 0) as the database writes it when the business happens; returns its flow_id.</summary>
        protected static string Pending(string operType, string cardId, string flowNo = null, decimal flowAmt = 0, DateTime? operDate = null)
        {
            Exec(@"INSERT INTO mess_t_vip_message (mess_type, oper_type, send_flag, send_flag_wx, oper_date, card_id, flow_no, flow_amt)
                   VALUES (@t, @t, '0', '0', @date, @card, @flow, @amt)",
                P("@t", operType), P("@date", operDate ?? Recent), P("@card", cardId), P("@flow", (object)flowNo ?? DBNull.Value), P("@amt", flowAmt));
            return Query("SELECT MAX(flow_id) FROM mess_t_vip_message WHERE card_id = @card AND oper_type = @t", P("@card", cardId), P("@t", operType))
                .Rows[0][0].ToString();
        }

        /// <summary>A payment (sell_way A) or return (B) of a sale; returns its com_no.</summary>
        protected static string Payment(string flowNo, string cardId, string sellWay, decimal amount)
        {
            Exec("INSERT INTO t_rm_payflow (flow_no, card_id, sell_way, sale_amount, oper_date) VALUES (@no, @card, @way, @amt, @date)",
                P("@no", flowNo), P("@card", cardId), P("@way", sellWay), P("@amt", amount), P("@date", Recent));
            return Query("SELECT MAX(com_no) FROM t_rm_payflow WHERE flow_no = @no", P("@no", flowNo)).Rows[0][0].ToString();
        }

        /// <summary>A stored-value card row (oper_type 1 recharge, 5 payment), not yet handled; returns its flow_id.</summary>
        protected static string Saving(string flowNo, string cardId, string operType, decimal amount)
        {
            Exec("INSERT INTO t_rm_vip_savelist (card_id, flow_no, oper_type, com_flag, ope_date, sav_amt) VALUES (@card, @no, @t, '0', @date, @amt)",
                P("@card", cardId), P("@no", flowNo), P("@t", operType), P("@date", Recent), P("@amt", amount));
            return Query("SELECT MAX(flow_id) FROM t_rm_vip_savelist WHERE flow_no = @no", P("@no", flowNo)).Rows[0][0].ToString();
        }

        /// <summary>A deposit (sell_way A) or pick-up (B) line at branch SN0101; returns its com_no.</summary>
        protected static string Luggage(string flowNo, string cardId, string sellWay, string comFlag, string other2)
        {
            Exec(@"INSERT INTO t_rm_tend_luggage_info (flow_no, card_id, card_no, item_no, other2, branch_no, sell_way, com_flag, memo, oper_date)
                   VALUES (@no, @card, @card, '0001', @other2, 'SN0101', @way, @flag, '', @date)",
                P("@no", flowNo), P("@card", cardId), P("@other2", other2), P("@way", sellWay), P("@flag", comFlag), P("@date", Recent));
            return Query("SELECT MAX(com_no) FROM t_rm_tend_luggage_info WHERE flow_no = @no", P("@no", flowNo)).Rows[0][0].ToString();
        }

        /// <summary>The queue rows of a card (and type), oldest first.</summary>
        protected static DataRowCollection Queue(string cardId, string operType)
        {
            return Query("SELECT flow_id, send_flag, send_flag_wx, mess, flow_no FROM mess_t_vip_message WHERE card_id = @card AND oper_type = @t ORDER BY flow_id",
                P("@card", cardId), P("@t", operType)).Rows;
        }

        protected static string Breakpoint(string table, string type)
        {
            var rows = Query("SELECT flow_id FROM mess_t_sys_breakpoint WHERE table_name = @t AND break_type = @b", P("@t", table), P("@b", type)).Rows;
            return rows.Count == 0 ? null : rows[0][0].ToString().Trim();
        }

        /// <summary>The texts the SMS gateway stand-in recorded for a number (GET on the gateway address of App.cfg).</summary>
        protected static List<string> Sms(string mobile)
        {
            var gateway = new Uri(SIXmlEditor.App.GetKey("MessageAgent", "messageSend"));
            string json;
            using (var client = new WebClient { Encoding = Encoding.UTF8 })
            {
                json = client.DownloadString(new Uri(gateway, "/sms/sent?mobile=" + mobile));
            }
            var texts = new List<string>();
            foreach (Match m in Regex.Matches(json, "\"content\":\\s*\"((?:[^\"\\\\]|\\\\.)*)\""))
            {
                texts.Add(Regex.Unescape(m.Groups[1].Value));
            }
            return texts;
        }

        protected static DateTime WindowStart => DateTime.Now.AddHours(-24);
    }
}
