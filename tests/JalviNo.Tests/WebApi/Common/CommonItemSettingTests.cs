/*
 * Calls api/Common actions through the in-memory routes and checks item search by sheet type,
 * system settings, text messages and shop registration. The constructor clears C16 rows through
 * Dispose, reads supitem_ctrl, inserts two items of different suppliers plus one template and one
 * shop branch, and logs in. Dispose deletes those rows and writes supitem_ctrl back, or removes
 * that setting when none was read. The message and registry tests then ask local HTTP listeners
 * what they received.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using JalviNo.Tests.Site;
using Newtonsoft.Json.Linq;
using Xunit;
using static JalviNo.Tests.Db;

namespace JalviNo.Tests.WebApi.Common
{
    /// <summary>
    /// The mobile item query by sheet type, the system settings and the text messages of api/Common.
    /// Items C16I1 (supplier C16S1, weighed) and C16I2 (supplier C16S2); settings and templates keyed C16.
    /// </summary>
    [Collection("Site")]
    public class CommonItemSettingTests : System.IDisposable
    {
        /// <summary>
        /// The supitem_ctrl value read in the constructor, or null when there was no row; the tests
        /// change this shared setting, and Dispose restores it from here.
        /// </summary>
        private readonly string _supitemCtrl;

        public CommonItemSettingTests()
        {
            Dispose();
            DataRowValue("SELECT sys_var_value FROM t_sys_system WHERE sys_var_id = 'supitem_ctrl'", out _supitemCtrl);
            Exec(@"INSERT INTO t_bd_item_info (item_no, item_name, main_supcust, measure_flag) VALUES ('C16I1', N'称重苹果', 'C16S1', '1');
                   INSERT INTO t_bd_item_info (item_no, item_name, main_supcust, measure_flag) VALUES ('C16I2', N'瓶装水', 'C16S2', '0');
                   INSERT INTO t_sys_mess_template (template_id, title, content) VALUES ('C16T1', N'到货', N'您订的货到了');
                   INSERT INTO t_bd_branch_info (branch_no, branch_name, shop_id) VALUES ('C16W1', N'网店甲', 'C16SHOP')");
            ApiLogin.As("C16OP", "0000", "0");
        }

        /// <summary>
        /// Returns the first column of the first row as text, or null when the query finds no row,
        /// so a missing setting is told apart from an empty one.
        /// </summary>
        private static void DataRowValue(string sql, out string value)
        {
            var dt = Query(sql);
            value = dt.Rows.Count == 0 ? null : dt.Rows[0][0].ToString();
        }

        public void Dispose()
        {
            // Each delete targets the C16 prefix or a fixed key, so only this class's rows are
            // removed.
            Exec(@"DELETE FROM t_bd_item_info WHERE item_no LIKE 'C16%'; DELETE FROM t_sys_system WHERE sys_var_id LIKE 'C16%';
                   DELETE FROM t_sys_mess_template WHERE template_id LIKE 'C16%'; DELETE FROM t_bd_branch_info WHERE branch_no = 'C16W1'");
            if (_supitemCtrl == null)
            {
                Exec("DELETE FROM t_sys_system WHERE sys_var_id = 'supitem_ctrl'");
            }
            else
            {
                Exec("UPDATE t_sys_system SET sys_var_value = @v WHERE sys_var_id = 'supitem_ctrl'", P("@v", _supitemCtrl));
            }
        }

        /// <summary>
        /// Searches C16 items for supplier C16S1, at most 10, under the given sheet type, and
        /// returns their item numbers in the order the action returns them.
        /// </summary>
        private static string[] Items(string transNo)
        {
            JObject result = ApiRoutes.Post("Common/MQueryItems", "{searchVal:'C16', topNum:'10', supNo:'C16S1', transNo:'" + transNo + "'}");
            Assert.True((bool)result["success"], (string)result["message"]);
            return result["data"].Select(r => (string)r["item_no"]).ToArray();
        }

        [Fact]
        public void MobileItemsFollowTheSheetType()
        {
            // With supitem_ctrl set to 0 the supplier does not narrow a PO search, so C16I2 of
            // C16S2 also comes back; with 1 only C16S1's item does.
            ApiRoutes.Post("Common/SetSystemSetting", "{sys_var_id:'supitem_ctrl', sys_var_value:'0'}");
            Assert.Equal(new[] { "C16I1", "C16I2" }, Items("PO"));

            ApiRoutes.Post("Common/SetSystemSetting", "{sys_var_id:'supitem_ctrl', sys_var_value:'1'}");
            Assert.Equal(new[] { "C16I1" }, Items("PO"));
            // The Scale search also returns only C16I1, the weighed item (measure_flag '1').
            Assert.Equal(new[] { "C16I1" }, Items("Scale"));
        }

        [Fact]
        public void ASettingWrittenIsReadBackByPostByGetAndInItsOriginalForm()
        {
            // The POST read maps each id to a boolean: '1' reads as true and an absent id as
            // false. The GET form answers under res, and the original form returns the stored
            // string, '2' after the rewrite, and null for an absent id.
            JObject written = ApiRoutes.Post("Common/SetSystemSetting", "{sys_var_id:'C16_flag', sys_var_value:'1'}");
            JObject posted = ApiRoutes.Post("Common/GetSystemSetting", "{sys_var_id:['C16_flag', 'C16_none']}");
            JToken got = ApiRoutes.Send(HttpMethod.Get, "Common/GetSystemSetting?sys_var_id=C16_flag&defaultVal=0");
            ApiRoutes.Post("Common/SetSystemSetting", "{sys_var_id:'C16_flag', sys_var_value:'2'}");
            JObject original = ApiRoutes.Post("Common/GetOriginalSystemSetting", "{sys_var_id:['C16_flag', 'C16_none']}");

            Assert.True((bool)written["result"]);
            Assert.True((bool)posted["C16_flag"]);
            Assert.False((bool)posted["C16_none"]);
            Assert.True((bool)got["res"]);
            Assert.Equal("2", (string)original["C16_flag"]);
            Assert.Equal(JTokenType.Null, original["C16_none"].Type);
        }

        [Fact]
        public void AMessageGoesToTheGatewayAndTheTemplatesAreListed()
        {
            SiteHarness.KeepConfig();
            // The phone is '1' plus ten digits of the clock ticks, so each run uses a new number
            // and the listener's list for it holds only this run's text.
            string mobile = "1" + System.DateTime.Now.Ticks.ToString().Substring(8, 10);

            JObject sent = ApiRoutes.Post("Common/SendMessageByJxt", "{NoteTitle:'到货', NotePhone:'" + mobile + "', NoteContent:'C16 您订的货到了'}");
            JObject noPhone = ApiRoutes.Post("Common/SendMessageByJxt", "{NoteTitle:'到货', NoteContent:'C16'}");
            JObject templates = ApiRoutes.Post("Common/QueryMessTemplates", "{}");

            Assert.True((bool)sent["success"], (string)sent["message"]);
            using (var client = new WebClient { Encoding = Encoding.UTF8 })
            {
                // The listener on port 8091 lists the texts it received for a mobile number;
                // exactly one, with the content sent, must be there.
                var texts = JArray.Parse(client.DownloadString("http://127.0.0.1:8091/sms/sent?mobile=" + mobile)).Select(m => (string)m["content"]);
                Assert.Equal(new[] { "C16 您订的货到了" }, texts.ToArray());
            }
            Assert.False((bool)noPhone["success"]);
            Assert.Equal("手机号码不能为空", (string)noPhone["message"]);
            // Templates come back under rows with id and content; the seeded C16T1 must be among
            // them.
            Assert.Contains(templates["rows"], t => (string)t["id"] == "C16T1" && (string)t["content"] == "您订的货到了");
        }

        [Fact]
        public void TheShopsAreRegisteredWithTheRegistryOfTheSettings()
        {
            SiteHarness.KeepConfig();

            JObject result = ApiRoutes.Post("Common/WapRegisterService", "{}");

            Assert.True((bool)result["success"]);
            using (var client = new WebClient { Encoding = Encoding.UTF8 })
            {
                // The listener on port 8096 returns what it received; the latest entry must list
                // shop C16SHOP under the branch name inserted above.
                var last = JArray.Parse(client.DownloadString("http://127.0.0.1:8096/")).Last();
                Assert.Contains(last["shops"], s => (string)s["shop_id"] == "C16SHOP" && (string)s["shop_name"] == "网店甲");
            }
        }
    }
}
