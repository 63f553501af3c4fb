/*
 * Drives the member card page through its own handlers outside a web host, and the till service
 * through its own methods, against rows seeded under the V37 prefix. The constructor clears and
 * reseeds a member level, an area class, two tags, a branch and the test's operator; Dispose
 * clears them again before the base class restores every changed system value and logs out. Each
 * test opens the card with OpenCard, which sets up a session and the list items the markup would
 * give, then fills controls, clicks save and checks the rows written or the script message
 * registered. The till test moves a balance through top-up, payment, undo and card change, then
 * reads it back on the card.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.SessionState;
using System.Web.UI.WebControls;
using Xunit;
using static JalviNo.Tests.Db;

namespace JalviNo.Tests.Site.Vip
{
    /// <summary>
    /// The member record card (ProCode_Bas_VipInfoInput) through its own handlers: a member created with its tags, health
    /// data and babies, edited, and the duplicate card number, mobile and ID checks.
    /// </summary>
    public class VipInfoInputTests : SettingsPage
    {
        /// <summary>
        /// The base constructor has already run and cleared this operator's log rows; CleanUp goes
        /// first so rows left by an interrupted run are gone before the same keys are inserted
        /// again.
        /// </summary>
        public VipInfoInputTests()
        {
            CleanUp();
            // limit_times 12 is the value the create test expects the level change to copy into
            // use_num.
            Exec("INSERT INTO t_rm_vip_type (type_id, type_name, limit_times) VALUES ('V37T', N'V37等级', 12)");
            Exec("INSERT INTO t_bd_supcust_cls (supcust_clsno, supcust_flag, supcust_clsname) VALUES ('V37Q', 'C', N'V37区域')");
            Exec("INSERT INTO t_rm_vip_tag (tag_id, tag_name) VALUES ('V37G1', N'V37标签一'), ('V37G2', N'V37标签二')");
            Exec("INSERT INTO t_bd_branch_info (branch_no, branch_name) VALUES ('V371', N'V37门店')");
            // The logged-in operator needs a row of its own here; CleanUp deletes it by the same
            // id.
            Exec("INSERT INTO t_sys_operator (oper_id, oper_name, member_salesperson) VALUES (@id, N'V37操作员', '1')", P("@id", OperId));
        }

        /// <summary>
        /// The test rows go first, then the base restores t_sys_system, so the SetSys calls of each
        /// test are undone too.
        /// </summary>
        public override void Dispose()
        {
            CleanUp();
            base.Dispose();
        }

        /// <summary>
        /// The prefix patterns cover every card id the tests use (V37A to V37F), plus the top-up
        /// flow numbers and the marketing group of the summary test.
        /// </summary>
        private static void CleanUp()
        {
            foreach (string table in new[] { "t_rm_vip_info", "t_rm_vip_tag_detail", "t_rm_vip_health_info", "t_rm_vip_info_spec_mombaby" })
            {
                Exec("DELETE FROM " + table + " WHERE card_id LIKE 'V37%'");
            }
            Exec("DELETE FROM t_rm_vip_area WHERE vip_card_id LIKE 'V37%'");
            Exec("DELETE FROM t_rm_vip_type WHERE type_id = 'V37T'");
            Exec("DELETE FROM t_rm_vip_tag WHERE tag_id LIKE 'V37%'");
            Exec("DELETE FROM t_bd_branch_info WHERE branch_no = 'V371'");
            Exec("DELETE FROM t_bd_supcust_cls WHERE supcust_clsno = 'V37Q'");
            Exec("DELETE FROM t_rm_vip_savelist WHERE card_id LIKE 'V37%'");
            Exec("DELETE FROM t_rm_payflow WHERE flow_no LIKE 'V37%'");
            Exec("DELETE FROM t_rm_vip_group_detail WHERE card_id LIKE 'V37%'");
            Exec("DELETE FROM t_rm_vip_group WHERE group_no = 'V37M'");
            Exec("DELETE FROM t_sys_operator WHERE oper_id = @id", P("@id", OperId));
        }

        /// <summary>The card opened as the member list opens it (type 1 new, 2 edit), with its list items and a session.</summary>
        private static ProCode_Bas_VipInfoInput OpenCard(int type, string cardId = null)
        {
            // Open builds a new HttpContext, so the session has to be attached inside the markup
            // callback, after that context exists; one made earlier would be lost with the old
            // context.
            var session = new HttpSessionStateContainer("V37", new SessionStateItemCollection(), new HttpStaticObjectsCollection(), 10, true,
                HttpCookieMode.UseCookies, SessionStateMode.InProc, false);
            return Open<ProCode_Bas_VipInfoInput>("ProCode_Bas_VipInfoInput.aspx", p =>
            {
                SessionStateUtility.AddHttpSessionStateToContext(HttpContext.Current, session);
                SiteHarness.LogIn(OperId);
                // NewPage creates the list controls empty, so each gets the items its markup
                // lists; the tests can then set SelectedValue on these lists, for example bth_flag
                // to "1" and ddlIsBirth to "1".
                Items(p, "vip_sex", "男", "女");
                Items(p, "bth_flag", "0", "1");
                Items(p, "card_status", "0", "1", "2", "3", "4", "5", "6");
                Items(p, "marriage", "未婚", "已婚");
                Items(p, "nation", "汉", "回");
                Items(p, "vip_credentials", "1", "2");
                Items(p, "rblwork", "1", "2", "3", "4", "5", "6", "7", "8");
                Items(p, "salary_level", "");
                Items(p, "blood_type", "A", "B", "AB", "O");
                Items(p, "vip_intent", "1", "2", "3");
                Items(p, "radHZpfwt", "0", "1");
                Items(p, "radHZqyy", "0", "1");
                Items(p, "ddlIsBirth", "0", "1");
                Items(p, "rdoBabySex", "1", "0");
            }, "MenuID=6203&type=" + type + (cardId == null ? "" : "&card_id=" + cardId));
        }

        /// <summary>
        /// Card number follows the card id; only the card id, mobile and other ID vary between
        /// cases, which is what the duplicate checks compare.
        /// </summary>
        private static void Fill(ProCode_Bas_VipInfoInput page, string cardId, string mobile, string socialId)
        {
            C<DropDownList>(page, "card_type").SelectedValue = "V37T";
            C<TextBox>(page, "card_id").Text = cardId;
            C<TextBox>(page, "card_no").Text = cardId;
            C<TextBox>(page, "vip_name").Text = "V37会员";
            C<TextBox>(page, "mobile").Text = mobile;
            C<TextBox>(page, "social_id").Text = socialId;
            C<Controls_UCBranchNo>(page, "txtBranchNo").objNo.Text = "V371";
        }

        [Fact]
        public void AMemberIsCreatedWithLevelAreaTagsHealthAndBabyThenEdited()
        {
            // Both values go back to their earlier state in the base Dispose.
            SetSys("vip_HealthInfo_show", "1");
            SetSys("TradeVersions", "M");
            var page = OpenCard(1);
            C<DropDownList>(page, "card_type").SelectedValue = "V37T";
            // The level's change handler fills use_num from the level's limit_times, so 12 shows
            // as 12 whatever decimal places the text carries.
            SiteHarness.Call(page, "cardtype_SelectIndexChanged", page, EventArgs.Empty);
            Assert.Equal(12m, decimal.Parse(C<TextBox>(page, "use_num").Text));
            Fill(page, "V37A", "13700000037", "V37ID1");
            // This first save lacks the detailed address and is refused with a script message; the
            // fields after it complete the card for the second save.
            Click(page);
            Assert.True(SiteHarness.ScriptContains(page, "会员详细地址为空"));
            C<TextBox>(page, "txtVipAdd").Text = "V37路1号";
            C<Controls_UCBaseCode>(page, "AreaId").objNo.Text = "V37Q";
            // The tag list carries a trailing comma; the saved tag rows come back as exactly V37G1
            // and V37G2, so the empty last entry writes no row.
            C<TextBox>(page, "hidCheckLabels").Text = "V37G1,V37G2,";
            C<TextBox>(page, "txtDishnAge").Text = "5";
            C<CheckBox>(page, "chkHypertension").Checked = true;
            C<TextBox>(page, "txtBabyName").Text = "V37宝宝";
            C<TextBox>(page, "UCBabyBirth").Text = "2024-02-01";
            C<DropDownList>(page, "ddlIsBirth").SelectedValue = "1";
            C<TextBox>(page, "txtBabyWeight").Text = "3.5";
            // The baby is saved through its own handler before the member save, and is still one
            // row after the later edit.
            Click(page, "btnSaveBaby_Click");
            C<TextBox>(page, "pass").Text = C<TextBox>(page, "pass2").Text = "3737";
            Click(page);

            DataRow vip = Query("SELECT card_no, card_type, vip_name, mobile, branch_no, oper_id, use_num FROM t_rm_vip_info WHERE card_id = 'V37A'").Rows[0];
            Assert.Equal("V37A|V37T|V37会员|13700000037|V371|" + OperId + "|12.00", string.Join("|", vip.ItemArray.Select(v => v.ToString().Trim())));
            Assert.Equal("V37Q", Query("SELECT area_id FROM t_rm_vip_area WHERE vip_card_id = 'V37A'").Rows[0][0].ToString().Trim());
            Assert.Equal("V37G1,V37G2", string.Join(",", Query("SELECT tag_id FROM t_rm_vip_tag_detail WHERE card_id = 'V37A' ORDER BY tag_id").Rows.Cast<DataRow>().Select(r => r[0])));
            DataRow health = Query("SELECT dishn_age, hypertension FROM t_rm_vip_health_info WHERE card_id = 'V37A'").Rows[0];
            // The checked hypertension box is stored as an ampersand-joined string whose first
            // part is 1.
            Assert.Equal("5|1&0&&&&", health[0] + "|" + health[1]);
            DataRow baby = Query("SELECT baby_name, birth_flag, baby_weight, baby_id FROM t_rm_vip_info_spec_mombaby WHERE card_id = 'V37A'").Rows[0];
            Assert.Equal("V37宝宝|1|3.50|1", string.Join("|", baby.ItemArray.Select(v => v.ToString().Trim())));

            // Reopening as an edit (type 2) reads back name, branch, area and tag names; the
            // password shows neither as text nor as a value attribute, yet the edit save keeps
            // 3737 in the row.
            page = OpenCard(2, "V37A");
            Assert.Equal("V37会员", C<TextBox>(page, "vip_name").Text);
            Assert.Equal("V37门店", C<Controls_UCBranchNo>(page, "txtBranchNo").objName.Text);
            Assert.Equal("V37区域", C<Controls_UCBaseCode>(page, "AreaId").objName.Text);
            Assert.Equal("V37G1,V37G2,", C<TextBox>(page, "hidInitCheckLabels").Text);
            Assert.Equal("5", C<TextBox>(page, "txtDishnAge").Text);
            Assert.Equal("V37宝宝", C<TextBox>(page, "txtBabyName").Text);
            Assert.Equal("", C<TextBox>(page, "pass").Text + C<TextBox>(page, "pass").Attributes["value"]);
            C<TextBox>(page, "vip_name").Text = "V37改名";
            C<TextBox>(page, "hidCheckLabels").Text = "V37G2,";
            C<TextBox>(page, "txtDishnAge").Text = "6";
            // Clearing the area code makes the edit save remove the member's area row, as the last
            // assertion checks.
            C<Controls_UCBaseCode>(page, "AreaId").objNo.Text = "";
            Click(page);
            Assert.Equal("V37改名|3737", string.Join("|", Query("SELECT vip_name, pass FROM t_rm_vip_info WHERE card_id = 'V37A'").Rows[0].ItemArray));
            Assert.Equal("V37G2", string.Join(",", Query("SELECT tag_id FROM t_rm_vip_tag_detail WHERE card_id = 'V37A'").Rows.Cast<DataRow>().Select(r => r[0])));
            Assert.Equal("6", Query("SELECT dishn_age FROM t_rm_vip_health_info WHERE card_id = 'V37A'").Rows[0][0]);
            Assert.Equal(1, Query("SELECT baby_name FROM t_rm_vip_info_spec_mombaby WHERE card_id = 'V37A'").Rows.Count);
            Assert.Equal(0, Query("SELECT area_id FROM t_rm_vip_area WHERE vip_card_id = 'V37A'").Rows.Count);
        }

        [Fact]
        public void ARepeatedMemberIdCardNumberMobileOrIdAndAMissingLunarDayAreRefused()
        {
            // The existing member V37B holds card number V37NO, mobile ...38 and ID V37ID2, which
            // the refused cases collide with.
            Exec("INSERT INTO t_rm_vip_info (card_id, card_no, card_type, mobile, social_id, branch_no) VALUES ('V37B', 'V37NO', 'V37T', '13700000038', 'V37ID2', 'V371')");
            SetSys("can_vip_tel_same", "1");
            SetSys("can_vip_social_same", "1");

            var page = OpenCard(1);
            // The number counts as taken only when another card holds it: V37C against V37NO gives
            // "1", while V37B, its own holder, gives "0".
            Assert.Equal("1", page.CardNoSame("V37C", "V37NO"));
            Assert.Equal("0", page.CardNoSame("V37B", "V37NO"));

            // Each case opens a fresh page, so a message registered by an earlier click cannot
            // satisfy a later ScriptContains.
            Fill(page, "V37C", "13700000038", "");
            Click(page);
            Assert.True(SiteHarness.ScriptContains(page, "会员手机号不允许重复"));

            page = OpenCard(1);
            Fill(page, "V37C", "13700000039", "V37ID2");
            Click(page);
            Assert.True(SiteHarness.ScriptContains(page, "会员其它ID号不允许重复"));

            page = OpenCard(1);
            Fill(page, "V37B", "13700000039", "");
            Click(page);
            Assert.True(SiteHarness.ScriptContains(page, "会员ID[V37B]重复"));

            page = OpenCard(1);
            Fill(page, "V37C", "13700000039", "");
            // With bth_flag 1 the birthday is checked as a lunar date, and month 1 is refused for
            // day 31.
            C<DropDownList>(page, "bth_flag").SelectedValue = "1";
            C<Controls_UCCalendar>(page, "birthday").Text = "2023-01-31";
            Click(page);
            Assert.True(SiteHarness.ScriptContains(page, "月份1中没有31日"));
            // None of the refused saves wrote V37C or touched V37B's mobile.
            Assert.Equal(0, Query("SELECT card_id FROM t_rm_vip_info WHERE card_id = 'V37C'").Rows.Count);
            Assert.Equal("13700000038", Query("SELECT mobile FROM t_rm_vip_info WHERE card_id = 'V37B'").Rows[0][0].ToString().Trim());
        }

        [Fact]
        public void ATillsTopUpPaymentAndUndoMoveWithAChangedCardOntoTheMemberCard()
        {
            // Balances are stored encrypted with RMVipInfoBll.Encrypt; V37E starts at 20 and V37F
            // with none.
            Exec("INSERT INTO t_rm_vip_info (card_id, card_no, card_type, card_status, branch_no, residual_amt, vip_end_date) VALUES " +
                "('V37E', 'V37E', 'V37T', '0', 'V371', @r, '2099-01-01'), ('V37F', 'V37F', 'V37T', '0', 'V371', NULL, '2099-01-01')",
                P("@r", new EVMETOR.ISHOP4.BLL.RMVipInfoBll().Encrypt("20")));
            var service = new PosService();
            string mess = string.Empty;

            // The top-up of 100 brings V37E to 120; the payment of 30 returns 90, and the undo of
            // 30 returns 120 again.
            Assert.True(service.SavCardAddAmtByRMB1("V371", "1001", "1", "V37S1", "V37E", "V37E", 100m, 0m, "20", 100m, "RMB", "", "0", "0", ""));
            Assert.Equal(90m, service.SavCardPlusAmt("V371", false, "V37E", "V37E", "", 30m, false, "V37P1", "1001", false, "", null, ref mess));
            Assert.Equal(120m, service.SavCardAddAmt("V371", false, "V37E", "V37E", 30m, "V37P1", "1001", 1, false, "", null, ref mess));
            // ChangeCard returns 0 here, after which the whole 120 shows on V37F's card and V37E
            // reads 0.
            Assert.Equal(0, service.ChangeCard("V37E", "V37F", "V37O", "V371"));

            Assert.Equal(120m, Convert.ToDecimal(C<TextBox>(OpenCard(2, "V37F"), "residual_amt").Text));
            Assert.Equal(0m, new PosService().GetResidualAmtByVip("V37E"));
        }

        [Fact]
        public void AMembersMarketingGroupsAndRechargeSummaryAreShown()
        {
            // The card's residual_amt shows the decrypted 88.5.
            string balance = new EVMETOR.ISHOP4.BLL.RMVipInfoBll().Encrypt("88.5");
            Exec("INSERT INTO t_rm_vip_info (card_id, card_no, card_type, residual_amt) VALUES ('V37D', 'V37D', 'V37T', @r)", P("@r", balance));
            // Save count and total take only the two positive rows (50 + 40 = 90, count 2), and
            // the last save date is the later positive row's, not the negative row's.
            Exec("INSERT INTO t_rm_vip_savelist (card_id, sav_amt, ope_date) VALUES ('V37D', 50, '2026-01-02'), ('V37D', 40, '2026-03-04'), ('V37D', -1.5, '2026-03-05')");
            Exec("INSERT INTO t_rm_vip_group (group_no, group_name, brief_desc) VALUES ('V37M', N'V37高频', N'V37每周到店')");
            Exec("INSERT INTO t_rm_vip_group_detail (group_no, card_id) VALUES ('V37M', 'V37D')");
            var page = OpenCard(2, "V37D");

            var recharge = page.ShowRecharge("V37D", 1);
            Assert.Equal("88.5|90|2|2026-03-04", recharge.residual_amt + "|" + recharge.save_amt.ToString("0.##") + "|" + recharge.save_count + "|" + recharge.last_save_date.Value.ToString("yyyy-MM-dd"));

            // No group is returned until vafunc_19 is set to 1; then V37D's single group comes
            // back with its name and description.
            Assert.Empty(ProCode_Bas_VipInfoInput.GetVipLabels("V37D", 1));
            SetSys("vafunc_19", "1");
            var group = ProCode_Bas_VipInfoInput.GetVipLabels("V37D", 1).Single();
            Assert.Equal("V37高频|V37每周到店", group.group_name + "|" + group.brief_desc);
        }
    }
}
