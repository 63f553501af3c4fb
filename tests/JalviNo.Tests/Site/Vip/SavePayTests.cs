/*
 * Drives the SavePaySetting and SaveCardSetting pages through their handlers. CleanUp deletes the
 * rows keyed by V21Y, V21K and points value 21022 before and after each test. The first test seeds
 * a member level and an item class. It rejects a rate of 0, adds 50 and saves with the enable flag
 * on, then checks the stored row and system value and reads them back on a fresh page. The second
 * test adds a points tier, shows that a second add for the same points keeps the first amount, and
 * deletes the tier.
 */
using System;
using System.Data;
using System.Linq;
using System.Web.UI.WebControls;
using Xunit;
using static JalviNo.Tests.Db;

namespace JalviNo.Tests.Site.Vip
{
    /// <summary>
    /// Stored-value payment rates of a member level by item class (SavePaySetting) and the points-to-amount tiers of the
    /// stored-card settings (SaveCardSetting), kept through the pages' own handlers.
    /// </summary>
    public class SavePayTests : SettingsPage
    {
        public SavePayTests()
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
            // Rates name a member level by vip_type, so they are cleared before the level itself.
            Exec("DELETE FROM t_rm_vip_savepay WHERE vip_type = 'V21Y'");
            Exec("DELETE FROM t_rm_vip_type WHERE type_id = 'V21Y'");
            Exec("DELETE FROM t_bd_item_cls WHERE item_clsno = 'V21K'");
            Exec("DELETE FROM t_vip_acctoamt_set WHERE vip_acc = 21022");
        }

        [Fact]
        public void ARateIsAddedSavedAndReadBackByClass()
        {
            Exec("INSERT INTO t_rm_vip_type (type_id, type_name) VALUES ('V21Y', N'V21金卡')");
            Exec("INSERT INTO t_bd_item_cls (item_clsno, item_clsname) VALUES ('V21K', N'V21饮料')");

            var page = Open<ProCode_Vip_SavePaySetting>("SavePaySetting.aspx");
            C<DropDownList>(page, "ddlVipType").SelectedValue = "V21Y";
            C<RadioButton>(page, "rdoCls").Checked = true;
            // Setting SelectedValue raises no event here, so the change handler is called
            // directly.
            SiteHarness.Call(page, "ddlVipType_SelectChanged", page, EventArgs.Empty);
            C<Controls_UCBaseCode>(page, "ucItemCls").objNo.Text = "V21K";
            // A rate of 0 is refused; the message asks for a number from 1 to 99.
            C<TextBox>(page, "txtPayRate").Text = "0";
            Click(page, "btnAdd_Click");
            Assert.True(SiteHarness.ScriptContains(page, "付款比例只能输入1-99的数字"));
            C<TextBox>(page, "txtPayRate").Text = "50";
            Click(page, "btnAdd_Click");
            C<CheckBox>(page, "chkEnableSavePay").Checked = true;
            Click(page, "btnInsert_Click");
            Assert.True(SiteHarness.ScriptContains(page, "保存成功"));
            // Sys trims the stored value; the checked box saves "1".
            Assert.Equal("1", Sys("enable_save_pay"));
            // Class-based rates are stored with set_type C, and the rate reads back with two
            // decimals, e.g. 50 as 50.00.
            Assert.Equal("C|V21K|50.00", string.Join(";", Query("SELECT set_type, type_no, pay_rate FROM t_rm_vip_savepay WHERE vip_type = 'V21Y'").Rows.Cast<DataRow>().Select(r => r[0] + "|" + r[1] + "|" + r[2])));

            // A fresh page shows the values come from the database, not from the earlier page's
            // state.
            page = Open<ProCode_Vip_SavePaySetting>("SavePaySetting.aspx");
            C<DropDownList>(page, "ddlVipType").SelectedValue = "V21Y";
            SiteHarness.Call(page, "ddlVipType_SelectChanged", page, EventArgs.Empty);
            DataRow row = ((DataTable)C<GridView>(page, "gvPaySet").DataSource).Rows[0];
            Assert.Equal("V21K|V21饮料", row["type_no"] + "|" + row["type_name"]);
            // The class radio button is restored from the saved rate's type.
            Assert.True(C<RadioButton>(page, "rdoCls").Checked);
        }
    
        [Fact]
        public void APointsTierIsAddedOnceCheckedAndDeletedOnTheStoredCardSettings()
        {
            var page = Open<ProCode_Vip_SaveCardSetting>("SaveCardSetting.aspx");
            C<TextBox>(page, "txtScore").Text = "21022";
            C<TextBox>(page, "txtSavValue").Text = "5";
            Click(page, "btnAdd_Click");
            Assert.True(page.IsExistVipAcc("21022"));
            // Both points and amount come back with two decimals, e.g. 21022.00 and 5.00.
            Assert.Contains("21022.00|5.00", ((DataTable)C<EVMETOR.WebControl.GridViewEx>(page, "gv1").DataSource).Rows.Cast<DataRow>().Select(r => r["vip_acc"] + "|" + r["vip_amt"]));
            page = Open<ProCode_Vip_SaveCardSetting>("SaveCardSetting.aspx");
            C<TextBox>(page, "txtScore").Text = "21022";
            C<TextBox>(page, "txtSavValue").Text = "6";
            Click(page, "btnAdd_Click");
            // The second add with amount 6 leaves a single row, still at 5.00.
            Assert.Equal(new[] { "5.00" }, Query("SELECT vip_amt FROM t_vip_acctoamt_set WHERE vip_acc = 21022").Rows.Cast<DataRow>().Select(r => r[0].ToString()));

            // hidNO1 carries the points value of the tier the delete handler removes.
            C<TextBox>(page, "hidNO1").Text = "21022";
            Click(page, "btnDel_Click");
            Assert.False(page.IsExistVipAcc("21022"));
        }
}
}
