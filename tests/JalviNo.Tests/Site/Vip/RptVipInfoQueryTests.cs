/*
 * Drives the member report page through the query and print handlers of its report master. The
 * constructor seeds branch V391 and three members in it: two dated today and one dated 400 days
 * back. CleanUp removes these rows by the V39 prefix before and after each test. The query test
 * enables a member property and builds the master around the page before Page_Load. It then
 * queries with a branch and a filter, prints, and checks the grid rows, the added column, the
 * default date and what the print leaves in the session. A second test checks both markup files
 * against their classes.
 */
using System;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Web;
using System.Web.SessionState;
using System.Web.UI.WebControls;
using EVMETOR.ISHOP4.BLL;
using EVMETOR.WebControl;
using Xunit;
using static JalviNo.Tests.Db;

namespace JalviNo.Tests.Site.Vip
{
    /// <summary>
    /// The member report through RptVipInfoQuery's own handlers and its report master's query and print: conditions and
    /// the filter window's conditions narrow the members, enabled member properties become columns, the print gets the rows.
    /// </summary>
    public class RptVipInfoQueryTests : SettingsPage
    {
        public RptVipInfoQueryTests()
        {
            CleanUp();
            Exec("INSERT INTO t_bd_branch_info (branch_no, branch_name) VALUES ('V391', N'V39一店')");
            // V39R3's oper_date lies before the one-month default start date that the page shows.
            Exec("INSERT INTO t_rm_vip_info (card_id, card_no, vip_name, branch_no, mobile, oper_date) VALUES "
                + "('V39R1', 'V39R1', N'V39甲', 'V391', '1390039001', GETDATE()), ('V39R2', 'V39R2', N'V39乙', 'V391', '1390039002', GETDATE()), "
                + "('V39R3', 'V39R3', N'V39丙', 'V391', '1390039003', DATEADD(day, -400, GETDATE()))");
        }

        public override void Dispose()
        {
            CleanUp();
            base.Dispose();
        }

        private static void CleanUp()
        {
            Exec("DELETE FROM t_rm_vip_info WHERE card_id LIKE 'V39%'");
            Exec("DELETE FROM t_bd_branch_info WHERE branch_no LIKE 'V39%'");
        }

        [Fact]
        public void MembersAreQueriedByConditionsAndFilterAndPrinted()
        {
            // The grid gains a column headed with the text after the bar; the base's Dispose
            // restores the old t_sys_system value.
            SetSys("annex_property1", "1|爱好");
            RptMaster master = null;
            // The markup callback runs before Page_Load, so the page already has its master when
            // it loads; the master is kept for the handler calls below.
            var page = Open<ProCode_Vip_RptVipInfoQuery>("RptVipInfoQuery.aspx", p => master = OnMaster(p));
            Assert.True(SiteHarness.Get<System.Web.UI.HtmlControls.HtmlButton>(master, "btnEmail").Visible);
            Assert.Contains(C<GridViewEx>(page, "gvRpt").Columns.Cast<DataControlField>(), c => c.HeaderText == "爱好");
            // The start date defaults to one month before today, e.g. on 15 March it reads the
            // date of 15 February, formatted yyyy-MM-dd.
            Assert.Equal(DateTime.Today.AddMonths(-1).ToString("yyyy-MM-dd"), C<Controls_UCOperDate>(page, "txtOperDate").Text);

            C<Controls_UCBranchNo>(page, "txtBranch").objNo.Text = "V391";
            // Mobile containing 39002 OR name V39甲: V39R2 matches by mobile 1390039002, V39R1 by
            // name, and V39R3 by neither.
            SiteHarness.Get<TextBox>(master, "txtFiltrate").Text = "[{\"col\":\"mobile\",\"oper\":\"like\",\"value\":\"39002\"},{\"col\":\"vip_name\",\"oper\":\"=\",\"value\":\"V39甲\",\"join\":\"or\"}]";
            // The query handler belongs to the master, not the page.
            SiteHarness.Call(master, "btnQuery_Click", master, EventArgs.Empty);
            Assert.Equal(new[] { "V39R1", "V39R2" }, C<GridViewEx>(page, "gvRpt").DtSource.Rows.Cast<DataRow>().Select(r => r["card_id"].ToString()));

            // The context built by the harness has no session, and the print handler stores its
            // report there, so an in-process session is attached first.
            var session = new HttpSessionStateContainer("V39", new SessionStateItemCollection(), new HttpStaticObjectsCollection(), 10, true,
                HttpCookieMode.UseCookies, SessionStateMode.InProc, false);
            SessionStateUtility.AddHttpSessionStateToContext(HttpContext.Current, session);
            SiteHarness.Call(master, "btnPrint_Click", master, EventArgs.Empty);
            // The key is read as the print handler writes it.
            var report = (CommReport)HttpContext.Current.Session["pintQryData"];
            Assert.Equal(new[] { "V39R1", "V39R2" }, report.dtdata.Rows.Cast<DataRow>().Select(r => r["card_id"].ToString()));
            Assert.Equal("会员查询", report.rptParam[1].Values[0]);
            // The printed range runs from the default start date to today, joined by " 至 ".
            Assert.Equal("日期:" + DateTime.Today.AddMonths(-1).ToString("yyyy-MM-dd") + " 至 " + DateTime.Today.ToString("yyyy-MM-dd"), report.OtherShowInfo);
        }

        /// <summary>The report master around the page, its controls created and the page's grid in its content, as the host builds them.</summary>
        private static RptMaster OnMaster(ProCode_Vip_RptVipInfoQuery page)
        {
            var master = new RptMaster();
            // Each declared instance field is treated as a control type with a parameterless
            // constructor; any other field would make the creation or the cast throw.
            foreach (FieldInfo f in typeof(RptMaster).GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                var control = (System.Web.UI.Control)Activator.CreateInstance(f.FieldType);
                control.ID = f.Name;
                master.Controls.Add(control);
                f.SetValue(master, control);
            }
            page.Controls.Add(master);
            // The page's grid is moved into the content placeholder, where the markup places it.
            SiteHarness.Get<System.Web.UI.Control>(master, "MPContent").Controls.Add(SiteHarness.Get<GridViewEx>(page, "gvRpt"));
            // Page's private master fields are set so the page finds this master without loading
            // the master file.
            typeof(System.Web.UI.Page).GetField("masterPageFile", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(page, "~/RptMaster.master");
            typeof(System.Web.UI.Page).GetField("masterPage", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(page, master);
            return master;
        }

        [Fact]
        public void MarkupNamesTheClassItsControlsAndHandlers()
        {
            // The markup check is disposable and run inside a using; it covers both the page and
            // its master.
            using (var check = new Basic.BasicMarkupTests())
            {
                check.MarkupNamesTheClassItsControlsAndHandlers("RptVipInfoQuery.aspx", typeof(ProCode_Vip_RptVipInfoQuery));
                check.MarkupNamesTheClassItsControlsAndHandlers("RptMaster.master", typeof(RptMaster));
            }
        }
    }
}
