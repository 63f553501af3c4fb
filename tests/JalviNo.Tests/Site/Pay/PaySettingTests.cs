/*
 * Drives the payment setting pages through their handlers and reads back the tables they write.
 * Registered shop ids go to t_sys_branch_shopid, and branch pay values go to t_wx_alipay_set,
 * keyed by branch and sys_var_id. A branch save also adds a note to t_sys_mobilepay_mess. CleanUp
 * runs before and after each test, deleting the K20 branch rows and every row of
 * t_sys_mobilepay_mess, which lets a test count the notes its own save wrote. The third-party test
 * also calls a local HTTP endpoint and removes only the payment rows it added.
 */
using System;
using System.Data;
using System.Linq;
using System.Net;
using System.Web.UI.WebControls;
using EVMETOR.WebControl;
using Xunit;
using static JalviNo.Tests.Db;

namespace JalviNo.Tests.Site.Pay
{
    public class PaySettingTests : SettingsPage
    {
        public PaySettingTests()
        {
            CleanUp();
        }

        public override void Dispose()
        {
            CleanUp();
            base.Dispose();
        }

        private static void CleanUp()
        {
            Exec("DELETE FROM t_sys_branch_shopid WHERE branch_no LIKE 'K20%'");
            Exec("DELETE FROM t_wx_alipay_set WHERE branch_no LIKE 'K20%'");
            Exec("DELETE FROM t_bd_branch_info WHERE branch_no LIKE 'K20%'");
            Exec("DELETE FROM t_sys_mobilepay_mess");
        }

        /// <summary>The list page with the column its code reads ("other"), as the markup gives it.</summary>
        private static ProCode_Rtm_RegisteKLKLShop OpenShops()
        {
            return Open<ProCode_Rtm_RegisteKLKLShop>("RegisteKLKLShop.aspx", p => C<GridViewEx>(p, "gvKLKLList").Columns.Add(new BoundFieldEx { DataField = "other" }));
        }

        private static ProCode_Rtm_RegisteKLKLShop SaveShop(string branchNo, string shopId)
        {
            var page = OpenShops();
            C<TextBox>(page, "hidIsNew").Text = "1";
            C<Controls_UCBranchNo>(page, "txtBranchNo").objNo.Text = branchNo;
            C<TextBox>(page, "txtShopID").Text = shopId;
            C<TextBox>(page, "txtMemo").Text = "K20备注";
            Click(page);
            return page;
        }

        [Fact]
        public void AShopIdIsRegisteredOncePerBranchAndNotTwice()
        {
            Exec("INSERT INTO t_bd_branch_info (branch_no, branch_name) VALUES ('K20A', N'K20甲店'), ('K20B', N'K20乙店')");
            // One shop id per branch: a second branch may not reuse K20S1, K20A may not take a
            // second id, and branch K20Z, never inserted, is refused.
            Assert.True(SiteHarness.ScriptContains(SaveShop("K20A", "K20S1"), "保存成功"));
            Assert.True(SiteHarness.ScriptContains(SaveShop("K20B", "K20S1"), "shopid[K20S1]已存在"));
            Assert.True(SiteHarness.ScriptContains(SaveShop("K20A", "K20S2"), "分店[K20A]已有记录"));
            Assert.True(SiteHarness.ScriptContains(SaveShop("K20Z", "K20S3"), "分店[K20Z]不存在"));

            var list = OpenShops();
            C<TextBox>(list, "txtKeyword").Text = "K20";
            Click(list, "btnQuery_Click");
            // Only the first save stored a row; the list joins in the branch name and shows the
            // memo in the "other" column.
            Assert.Equal(new[] { "K20A|K20甲店|K20S1|K20备注" }, C<GridViewEx>(list, "gvKLKLList").DtSource.Rows.Cast<DataRow>()
                .Select(r => r["branch_no"] + "|" + r["branch_name"] + "|" + r["shopid"] + "|" + r["other"]));

            // Deletion takes both keys from the hidden fields.
            C<TextBox>(list, "hidBranchNo").Text = "K20A";
            C<TextBox>(list, "hidShopId").Text = "K20S1";
            Click(list, "btnDelete_Click");
            Assert.True(SiteHarness.ScriptContains(list, "删除成功"));
            Assert.Empty(Query("SELECT * FROM t_sys_branch_shopid WHERE branch_no LIKE 'K20%'").Rows.Cast<DataRow>());
        }

        [Fact]
        public void BranchPaymentSettingsAreSavedPerBranchAndShownAgain()
        {
            var page = Open<ProCode_Adm_BranchPaySetting>("BranchPaySetting.aspx", p => Items(p, "ddlDisMode", "1", "2", "3"));
            C<Controls_UCBranchNo>(page, "txtBranchNo").objNo.Text = "K20A";
            // Choosing the second Alipay option comes back as a setZfb2(); call in the page
            // script.
            C<RadioButton>(page, "rdoZfb1").Checked = false;
            C<RadioButton>(page, "rdoZfb2").Checked = true;
            C<TextBox>(page, "txtAppID").Text = "K20APP";
            C<DropDownList>(page, "ddlDisMode").SelectedValue = "2";
            C<TextBox>(page, "txtWSHH").Text = "K20MCH";
            C<TextBox>(page, "txtYZFPrintNum").Text = "2";
            Click(page);
            Assert.True(SiteHarness.ScriptContains(page, "保存成功"));
            Assert.True(SiteHarness.ScriptContains(page, "setZfb2();"));
            // CleanUp emptied this table, so exactly one note means the single save wrote exactly
            // one.
            Assert.Equal(new[] { "门店独立线下支付设置已经修改" }, Query("SELECT mess FROM t_sys_mobilepay_mess").Rows.Cast<DataRow>().Select(r => r[0].ToString()));

            var again = Open<ProCode_Adm_BranchPaySetting>("BranchPaySetting.aspx", p => Items(p, "ddlDisMode", "1", "2", "3"));
            C<Controls_UCBranchNo>(again, "txtBranchNo").objNo.Text = "K20A";
            // The saved values are loaded on a fresh page by querying the branch.
            Click(again, "btnQuery_Click");
            Assert.True(C<RadioButton>(again, "rdoZfb2").Checked);
            Assert.Equal("K20APP", C<TextBox>(again, "txtAppID").Text);
            Assert.Equal("2", C<DropDownList>(again, "ddlDisMode").SelectedValue);
            Assert.Equal("2", C<TextBox>(again, "txtYZFPrintNum").Text);
            // The txtWSHH value is stored under wzf_mch_id.
            Assert.Equal("K20MCH", Query("SELECT sys_var_value FROM t_wx_alipay_set WHERE branch_no = 'K20A' AND sys_var_id = 'wzf_mch_id'").Rows[0][0]);

            // Saving without choosing a branch is refused.
            var none = Open<ProCode_Adm_BranchPaySetting>("BranchPaySetting.aspx", p => Items(p, "ddlDisMode", "1", "2", "3"));
            Click(none);
            Assert.True(SiteHarness.ScriptContains(none, "保存失败！请选择门店"));
        }

        [Fact]
        public void BranchWeChatPayBoxesAreShownAgainAndASecondSaveKeepsThem()
        {
            // The four WeChat Pay boxes are listed in the same order as the sys_var_id list below,
            // so txtWGZH maps to wzf_appid and txtWAddr maps to wzf_wxpay_serverip.
            string[] boxes = { "txtWGZH", "txtWSHH", "txtWAPI", "txtWAddr" };
            var page = Open<ProCode_Adm_BranchPaySetting>("BranchPaySetting.aspx", p => Items(p, "ddlDisMode", "1", "2", "3"));
            C<Controls_UCBranchNo>(page, "txtBranchNo").objNo.Text = "K20A";
            foreach (string box in boxes)
            {
                C<TextBox>(page, box).Text = "K20" + box;
            }
            Click(page);

            var again = Open<ProCode_Adm_BranchPaySetting>("BranchPaySetting.aspx", p => Items(p, "ddlDisMode", "1", "2", "3"));
            C<Controls_UCBranchNo>(again, "txtBranchNo").objNo.Text = "K20A";
            Click(again, "btnQuery_Click");
            Assert.Equal(boxes.Select(b => "K20" + b), boxes.Select(b => C<TextBox>(again, b).Text));
            // Saving again after the query must leave every loaded value unchanged.
            Click(again);
            Assert.Equal(boxes.Select(b => "K20" + b), new[] { "wzf_appid", "wzf_mch_id", "wzf_paternerkey", "wzf_wxpay_serverip" }
                .Select(id => Query("SELECT sys_var_value FROM t_wx_alipay_set WHERE branch_no = 'K20A' AND sys_var_id = @id", P("@id", id)).Rows[0][0].ToString()));
        }

        [Fact]
        public void OtherPaymentSettingsAreSavedAndShownAgain()
        {
            var page = Open<ProCode_Adm_OtherPaySetting>("OtherPaySetting.aspx");
            C<TextBox>(page, "txtYZFSHH").Text = "K20YZF";
            C<CheckBox>(page, "cbxISYZFPrint").Checked = true;
            C<TextBox>(page, "txtYZFPrintNum").Text = "3";
            Click(page);
            Assert.True(SiteHarness.ScriptContains(page, "保存成功"));

            var again = Open<ProCode_Adm_OtherPaySetting>("OtherPaySetting.aspx");
            Assert.Equal("K20YZF", C<TextBox>(again, "txtYZFSHH").Text);
            Assert.True(C<CheckBox>(again, "cbxISYZFPrint").Checked);
            Assert.Equal("3", C<TextBox>(again, "txtYZFPrintNum").Text);
            // The change is also written to the operation log, together with the new merchant
            // number.
            Assert.Contains("系统设置|翼支付商户号：K20YZF|K20YZF", Log());
        }

        [Fact]
        public void TheThirdPaymentSettingsAskThePlatformWhichRefusesAndSaveTheMerchantWithItsPayments()
        {
            // Records whether SWX and SZF payment rows already existed, so the finally block
            // deletes only rows that this test added.
            bool hadSwx = Query("SELECT * FROM t_bd_payment_info WHERE pay_way = 'SWX'").Rows.Count > 0;
            bool hadSzf = Query("SELECT * FROM t_bd_payment_info WHERE pay_way = 'SZF'").Rows.Count > 0;
            try
            {
                var page = Open<ProCode_Adm_EvmetorPaySetting>("EvmetorPaySetting.aspx");
                Assert.Equal("", SiteHarness.Call(page, "CheckShopNo", "K20MERCHANT"));
                using (var web = new WebClient { Encoding = System.Text.Encoding.UTF8 })
                {
                    // The reply from the endpoint on port 8095 must carry the merchant number as
                    // evmetor_pay_id, which shows the check reached it.
                    Assert.Contains("\"evmetor_pay_id\": \"K20MERCHANT\"", web.DownloadString("http://127.0.0.1:8095/"));
                }

                C<TextBox>(page, "txtShopno").Text = "";
                // With both the box and the system value sisspay_shopno empty, the save is
                // refused.
                SetSys("sisspay_shopno", "");
                Click(page);
                Assert.True(SiteHarness.ScriptContains(page, "商户号不能为空"));

                C<TextBox>(page, "txtShopno").Text = "K20MERCHANT";
                C<TextBox>(page, "txtPayName").Text = "K20商户";
                Click(page);
                Assert.True(SiteHarness.ScriptContains(page, "保存成功"));
                var again = Open<ProCode_Adm_EvmetorPaySetting>("EvmetorPaySetting.aspx");
                Assert.Equal("K20MERCHANT", C<TextBox>(again, "txtShopno").Text);
                Assert.Equal("K20商户", C<TextBox>(again, "txtPayName").Text);
                // After the save, both SWX and SZF exist with pay_flag "0".
                Assert.Equal(2, Query("SELECT * FROM t_bd_payment_info WHERE pay_way IN ('SWX', 'SZF') AND pay_flag = '0'").Rows.Count);
            }
            finally
            {
                // Rows that existed before the test are left in place, whatever the save changed
                // in them.
                if (!hadSwx) Exec("DELETE FROM t_bd_payment_info WHERE pay_way = 'SWX'");
                if (!hadSzf) Exec("DELETE FROM t_bd_payment_info WHERE pay_way = 'SZF'");
            }
        }
    }
}
