/*
 * Tests member gifts through the input and list pages' own handlers. NewGift fills a new item gift
 * for two branches, and each test clicks save and checks the rows or the alert. A saved gift is
 * then found on the list, reopened by flow_id, edited, and deleted per branch, with TradeType
 * switching the delete rule. Refused saves are checked to leave the gift table empty. The
 * constructor seeds branches, items and a certificate, and Dispose removes them.
 */
using System;
using System.Data;
using System.Linq;
using System.Web.UI.WebControls;
using EVMETOR.WebControl;
using Xunit;
using static JalviNo.Tests.Db;

namespace JalviNo.Tests.Site.Vip
{
    /// <summary>
    /// Member gifts kept through VipGoodsInput's and VipGoods' own handlers: saved for several branches, listed, loaded,
    /// edited and deleted (a store not deleting gifts of all branches); the checks on the item, the points and a gift certificate's limit.
    /// </summary>
    public class VipGoodsTests : SettingsPage
    {
        public VipGoodsTests()
        {
            CleanUp();
            // Item V39G1 is on sale and V39G2 has sale_flag '2'. Certificate V39C allows one per
            // person.
            Exec("INSERT INTO t_bd_branch_info (branch_no, branch_name) VALUES ('V391', N'V39一店'), ('V392', N'V39二店')");
            Exec("INSERT INTO t_bd_item_info (item_no, item_name, sale_flag, combine_sta) VALUES ('V39G1', N'V39礼品', '0', '0'), ('V39G2', N'V39淘汰', '2', '0')");
            Exec("INSERT INTO t_rm_cert_info (cert_code, cert_name, cert_amt, limit_num) VALUES ('V39C', N'V39券', 10, 1)");
        }

        public override void Dispose()
        {
            CleanUp();
            base.Dispose();
        }

        private static void CleanUp()
        {
            Exec("DELETE FROM t_rm_vip_good WHERE item_no LIKE 'V39%'");
            Exec("DELETE FROM t_rm_cert_info WHERE cert_code LIKE 'V39%'");
            Exec("DELETE FROM t_bd_item_info WHERE item_no LIKE 'V39%'");
            Exec("DELETE FROM t_bd_branch_info WHERE branch_no LIKE 'V39%'");
        }

        /// <summary>
        /// Returns an unsaved page so each test can change the gift before clicking save.
        /// </summary>
        private static ProCode_Vip_VipGoodsInput NewGift(string itemNo, string acc)
        {
            var page = Open<ProCode_Vip_VipGoodsInput>("VipGoodsInput.aspx", null, "menuId=T5&type=1");
            C<RadioButton>(page, "rdoItem").Checked = true;
            C<Controls_UCBaseCode>(page, "txtVg").objNo.Text = itemNo;
            C<TextBox>(page, "txtBranchList").Text = "V391|V392";
            C<TextBox>(page, "txtCount").Text = "5";
            C<TextBox>(page, "txtAcc").Text = acc;
            return page;
        }

        [Fact]
        public void AGiftIsSavedForEachBranchListedLoadedEditedAndDeleted()
        {
            // The pipe-separated branch list yields one row per branch, each with type 0, count 5,
            // 100 points and branch_flag 0000. The rows are ordered by branch, so Rows[1] is
            // V392's.
            Click(NewGift("V39G1", "100"));
            DataTable saved = Query("SELECT flow_id, branch_no, vg_type, vg_num, vg_vip_num, branch_flag FROM t_rm_vip_good WHERE item_no = 'V39G1' ORDER BY branch_no");
            Assert.Equal(new[] { "V391|0|5|100|0000", "V392|0|5|100|0000" }, saved.Rows.Cast<DataRow>()
                .Select(r => r["branch_no"] + "|" + r["vg_type"].ToString().Trim() + "|" + r["vg_num"] + "|" + Convert.ToDecimal(r["vg_vip_num"]).ToString("0") + "|" + r["branch_flag"]));
            string flowId = saved.Rows[1]["flow_id"].ToString();

            var list = Open<ProCode_Vip_VipGoods>("VipGoods.aspx");
            // The branch name typed into the search box finds only the V392 row.
            C<TextBox>(list, "txtItemNo").Text = "V39二店";
            Click(list, "btnQuery_Click");
            Assert.Equal(new[] { "V39G1|V39礼品|V392" }, C<GridViewEx>(list, "gvItemGift").DtSource.Rows.Cast<DataRow>()
                .Select(r => r["item_no"] + "|" + r["item_name"] + "|" + r["branch_no"]));

            // type=2 with item, branch and flow_id loads the gift. The item name shows and the
            // item code is locked.
            var edit = Open<ProCode_Vip_VipGoodsInput>("VipGoodsInput.aspx", null, "menuId=T5&type=2&item_no=V39G1&branch_no=V392&flow_id=" + flowId);
            Assert.Equal("V39礼品", C<Controls_UCBaseCode>(edit, "txtVg").objName.Text);
            Assert.False(C<Controls_UCBaseCode>(edit, "txtVg").objNo.Enabled);
            C<TextBox>(edit, "txtAcc").Text = "80";
            Click(edit);
            Assert.Equal(80m, Convert.ToDecimal(Query("SELECT vg_vip_num FROM t_rm_vip_good WHERE flow_id = " + flowId).Rows[0][0]));

            // The list page's hidden boxes name the gift to delete. ALL branches with TradeType 1
            // is refused.
            C<TextBox>(list, "hidFlowId").Text = flowId;
            C<TextBox>(list, "hidBranchNo").Text = "ALL";
            JalviNo.CalteNo.PublicComponent.BasePage.GVar.TradeType = "1";
            Click(list, "btnDelete_Click");
            Assert.True(SiteHarness.ScriptContains(list, "门店不能删除所有分店的礼品"));
            // With TradeType 0 and the single branch V392, the delete succeeds and only V391's
            // gift remains.
            JalviNo.CalteNo.PublicComponent.BasePage.GVar.TradeType = "0";
            C<TextBox>(list, "hidBranchNo").Text = "V392";
            Click(list, "btnDelete_Click");
            Assert.True(SiteHarness.ScriptContains(list, "删除成功"));
            Assert.Equal(new[] { "V391" }, Query("SELECT branch_no FROM t_rm_vip_good WHERE item_no = 'V39G1'").Rows.Cast<DataRow>().Select(r => r[0].ToString()));
        }

        [Fact]
        public void APhasedOutItemZeroPointsAndACertificateOverItsLimitAreRefused()
        {
            var page = NewGift("V39G2", "100");
            Click(page);
            Assert.True(SiteHarness.ScriptContains(page, "已淘汰"));

            // With jf_change_zero at 0, zero points are refused, and empty points get their own
            // alert.
            SetSys("jf_change_zero", "0");
            page = NewGift("V39G1", "0");
            Click(page);
            Assert.True(SiteHarness.ScriptContains(page, "没有设置允许0积分兑换礼品"));

            page = NewGift("V39G1", "");
            Click(page);
            Assert.True(SiteHarness.ScriptContains(page, "请输入积分值"));

            // A certificate gift with count 5 against limit_num 1 is refused.
            page = NewGift("", "100");
            C<RadioButton>(page, "rdoItem").Checked = false;
            C<RadioButton>(page, "rdoCert").Checked = true;
            C<Controls_UCBaseCode>(page, "txtGiftCert").objNo.Text = "V39C";
            Click(page);
            Assert.True(SiteHarness.ScriptContains(page, "每人限领1张"));
            // None of the four refused saves wrote a row.
            Assert.Empty(Query("SELECT flow_id FROM t_rm_vip_good WHERE item_no LIKE 'V39%'").Rows.Cast<DataRow>());
        }

        [Theory]
        [InlineData("VipGoods.aspx", typeof(ProCode_Vip_VipGoods))]
        [InlineData("VipGoodsInput.aspx", typeof(ProCode_Vip_VipGoodsInput))]
        public void MarkupNamesTheClassItsControlsAndHandlers(string aspx, Type page)
        {
            // Both pages go through the shared markup check.
            using (var check = new Basic.BasicMarkupTests())
            {
                check.MarkupNamesTheClassItsControlsAndHandlers(aspx, page);
            }
        }
    }
}
