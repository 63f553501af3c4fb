/*
 * Tests marketing plans on the plan query page and its business class. A registration value set
 * through SetSys makes both the query and the approval alert. Listing and approval are then tested
 * on RmVipMkPlanBll directly, and approving the same plan twice succeeds only once. Stopping and
 * deleting run through the page, with the plan number in a hidden box and approve_flag read back
 * by Flag.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Web.UI.WebControls;
using EVMETOR.ISHOP4.BLL;
using EVMETOR.ISHOP4.MODEL;
using Xunit;
using static JalviNo.Tests.Db;

namespace JalviNo.Tests.Site.Vip
{
    /// <summary>
    /// Marketing plans: the page refuses its query and approval while the module registration (the licence server) refuses;
    /// behind that check the plans are listed and approved through the members the handlers call; stopping and deleting
    /// run through the page's own handlers, an approved or stopped plan is not deleted.
    /// </summary>
    public class VipMarkPlanQueryTests : SettingsPage
    {
        public VipMarkPlanQueryTests()
        {
            CleanUp();
            // Two unapproved plans (flag '0') at branch 0000.
            Exec("INSERT INTO t_rm_vip_mkplan (plan_no, plan_name, approve_flag, branch_no, oper_id, oper_date) VALUES "
                + "('V39P1', N'V39春季', '0', '0000', 'T5S1', GETDATE()), ('V39P2', N'V39夏季', '0', '0000', 'T5S1', GETDATE())");
        }

        public override void Dispose()
        {
            CleanUp();
            base.Dispose();
        }

        private static void CleanUp()
        {
            Exec("DELETE FROM t_rm_vip_mkplan WHERE plan_no LIKE 'V39%'");
        }

        /// <summary>
        /// Returns null once the plan row is gone, else the flag with surrounding spaces trimmed.
        /// </summary>
        private static string Flag(string planNo)
        {
            DataTable t = Query("SELECT approve_flag FROM t_rm_vip_mkplan WHERE plan_no = @p", P("@p", planNo));
            return t.Rows.Count == 0 ? null : t.Rows[0][0].ToString().Trim();
        }

        private static ProCode_Vip_VipMarkPlanQuery OpenOn(string planNo)
        {
            // The approval radio list gets the values "", 0, 1 and 2 before the page runs. The
            // plan number goes into the hidden box the handlers read.
            var page = Open<ProCode_Vip_VipMarkPlanQuery>("VipMarkPlanQuery.aspx", p => Items(p, "rblApproveFlag", "", "0", "1", "2"));
            C<TextBox>(page, "ctl00_hidSheet_No").Text = planNo;
            return page;
        }

        [Fact]
        public void ThePageRefusesQueryAndApprovalWhileTheModuleIsNotRegistered()
        {
            // With this vafunc_17 value the registration check refuses, so approval alerts and the
            // flag stays 0.
            SetSys("vafunc_17", "V39KZ");
            var page = OpenOn("V39P1");
            Click(page, "btnApprove_Click");
            Assert.True(SiteHarness.ScriptContains(page, "会员营销模块未注册"));
            Assert.Equal("0", Flag("V39P1"));

            page = OpenOn("V39P1");
            Click(page, "btnQuery_Click");
            Assert.True(SiteHarness.ScriptContains(page, "会员营销模块未注册"));
        }

        [Fact]
        public void BehindTheCheckPlansAreListedAndApprovedOnce()
        {
            var bll = new RmVipMkPlanBll();
            // The pattern V39%, flag 0, a name containing 春季 and branch 0000 match only V39P1.
            var conds = new Dictionary<string, string> { { "plan_no", "V39%" }, { "approve_flag", "0" }, { "plan_name", "春季" }, { "LoginBranchNo", "0000" } };
            PagingBase list = bll.GetList(new PagingBase { PageSize = 20 }, conds);
            Assert.Equal(new[] { "V39P1" }, list.ResultDt.Rows.Cast<DataRow>().Select(r => r["plan_no"].ToString()));

            var approve = new Dictionary<string, string> { { "plan_no", "V39P1" }, { "oper_id", OperId } };
            // The first approval returns true and sets the flag to 1. The second returns false.
            Assert.True(bll.ApproveSheet(approve, new StringBuilder()));
            Assert.Equal("1", Flag("V39P1"));
            Assert.False(bll.ApproveSheet(approve, new StringBuilder()));
        }

        [Fact]
        public void AnApprovedPlanIsStoppedAndNeitherItNorAnApprovedOneDeletedButANewOneIs()
        {
            Exec("UPDATE t_rm_vip_mkplan SET approve_flag = '1' WHERE plan_no = 'V39P1'");
            var page = OpenOn("V39P1");
            Click(page, "btnDelete_Click");
            Assert.True(SiteHarness.ScriptContains(page, "已审核的精准营销不能删除"));

            page = OpenOn("V39P2");
            // V39P2 is still unapproved, so stopping it is refused.
            Click(page, "btnStop_ServerClick");
            Assert.True(SiteHarness.ScriptContains(page, "未审核，无需终止"));

            page = OpenOn("V39P1");
            Click(page, "btnStop_ServerClick");
            // Stopping approved V39P1 sets the flag to 2, and a stopped plan cannot be deleted
            // either.
            Assert.True(SiteHarness.ScriptContains(page, "精准营销(V39P1)终止成功"));
            Assert.Equal("2", Flag("V39P1"));
            Click(page, "btnDelete_Click");
            Assert.True(SiteHarness.ScriptContains(page, "已终止的精准营销不能删除"));

            page = OpenOn("V39P2");
            // Only unapproved V39P2 is deleted, and V39P1 stays at 2.
            Click(page, "btnDelete_Click");
            Assert.True(SiteHarness.ScriptContains(page, "删除成功"));
            Assert.Null(Flag("V39P2"));
            Assert.Equal("2", Flag("V39P1"));
        }

        [Fact]
        public void MarkupNamesTheClassItsControlsAndHandlers()
        {
            using (var check = new Basic.BasicMarkupTests())
            {
                check.MarkupNamesTheClassItsControlsAndHandlers("VipMarkPlanQuery.aspx", typeof(ProCode_Vip_VipMarkPlanQuery));
            }
        }
    }
}
