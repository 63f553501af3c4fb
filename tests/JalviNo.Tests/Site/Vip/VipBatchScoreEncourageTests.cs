/*
 * Tests batch points rewards for members through the batch page's own handlers, against two seeded
 * members of one branch. The query filters members by consumption. A second request, posted as the
 * save button's postback, adds the same points to each listed card and writes a points flow per
 * card. A workbook of card numbers and points is uploaded under a custom worker request that maps
 * paths into a temp folder, and only the known cards are rewarded. Acc reads a member's points
 * straight from the table.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Web;
using System.Web.UI.WebControls;
using EVMETOR.WebControl;
using NPOI.HSSF.UserModel;
using Xunit;
using static JalviNo.Tests.Db;

namespace JalviNo.Tests.Site.Vip
{
    /// <summary>
    /// Batch points rewards through VipBatchScoreEncourage's own handlers: members filtered by consumption, the chosen
    /// ones rewarded on the page's save postback, and a workbook of card numbers and points imported.
    /// </summary>
    public class VipBatchScoreEncourageTests : SettingsPage
    {
        public VipBatchScoreEncourageTests()
        {
            CleanUp();
            // V39M1 starts with 10 points and 500 consumed, and V39M2 with 50 points and 50
            // consumed. Both cards' start and end dates span the present.
            Exec("INSERT INTO t_bd_branch_info (branch_no, branch_name) VALUES ('V391', N'V39一店')");
            Exec("INSERT INTO t_rm_vip_info (card_id, card_no, vip_name, branch_no, acc_num, consum_count, vip_start_date, vip_end_date) VALUES "
                + "('V39M1', 'V39M1', N'V39甲', 'V391', 10, 500, DATEADD(day, -1, GETDATE()), DATEADD(day, 30, GETDATE())), "
                + "('V39M2', 'V39M2', N'V39乙', 'V391', 50, 50, DATEADD(day, -1, GETDATE()), DATEADD(day, 30, GETDATE()))");
        }

        public override void Dispose()
        {
            CleanUp();
            base.Dispose();
        }

        private static void CleanUp()
        {
            // Points flows are deleted before the members they belong to.
            Exec("DELETE FROM t_rm_vip_acclist WHERE card_id LIKE 'V39%'");
            Exec("DELETE FROM t_rm_vip_info WHERE card_id LIKE 'V39%'");
            Exec("DELETE FROM t_bd_branch_info WHERE branch_no LIKE 'V39%'");
        }

        private static decimal Acc(string cardId)
        {
            return Convert.ToDecimal(Query("SELECT acc_num FROM t_rm_vip_info WHERE card_id = @c", P("@c", cardId)).Rows[0][0]);
        }

        [Fact]
        public void MembersAreFilteredByConsumptionAndTheChosenOnesRewardedOnTheSavePostback()
        {
            var page = Open<ProCode_Vip_VipBatchScoreEncourage>("VipBatchScoreEncourage.aspx");
            C<Controls_UCBranchNo>(page, "txtBranch").objNo.Text = "V391";
            // The consumption threshold is 100, so V39M1 (500) is listed and V39M2 (50) is not.
            C<CheckBox>(page, "chkXFJED").Checked = true;
            C<TextBox>(page, "txtXFJED").Text = "100";
            Click(page, "btnQuery_Click");
            Assert.Equal(new[] { "V39M1" }, C<GridViewEx>(page, "gvVip").DtSource.Rows.Cast<DataRow>().Select(r => r["card_id"].ToString()));

            // The fill callback sets the comma-separated cards and the points per card before the
            // page runs. __EVENTTARGET and __EVENTARGUMENT make the request the save postback.
            page = Open<ProCode_Vip_VipBatchScoreEncourage>("VipBatchScoreEncourage.aspx", p =>
            {
                SiteHarness.Get<TextBox>(p, "hidVipSheet_No").Text = "V39M1,V39M2";
                SiteHarness.Get<TextBox>(p, "hidNum").Text = "5";
            }, "menuId=T5&__EVENTTARGET=ctl00_MPContent_btnSet&__EVENTARGUMENT=SaveInfo");
            Assert.True(SiteHarness.ScriptContains(page, "批量积分奖励保存成功"));
            // Each card gains 5 points: 10 + 5 = 15 and 50 + 5 = 55. Each gets one '+' flow with
            // the new balance as remain_acc, and both members get a modify_date.
            Assert.Equal(new[] { 15m, 55m }, new[] { Acc("V39M1"), Acc("V39M2") });
            DataTable flow = Query("SELECT card_id, db_flag, acc_num, remain_acc, oper_des, oper_id FROM t_rm_vip_acclist WHERE card_id LIKE 'V39%' ORDER BY card_id");
            Assert.Equal(new[] { "V39M1|+|5|15|批量积分奖励|" + OperId, "V39M2|+|5|55|批量积分奖励|" + OperId }, flow.Rows.Cast<DataRow>()
                .Select(r => r[0] + "|" + r[1].ToString().Trim() + "|" + Convert.ToDecimal(r[2]).ToString("0") + "|" + Convert.ToDecimal(r[3]).ToString("0") + "|" + r[4] + "|" + r[5]));
            Assert.Equal(2, Query("SELECT card_id FROM t_rm_vip_info WHERE card_id LIKE 'V39%' AND modify_date IS NOT NULL").Rows.Count);
        }

        [Fact]
        public void AnImportedWorkbookRewardsItsKnownCardsAndListsThem()
        {
            // The host's request, whose MapPath puts the uploaded file in a folder of this test's own.
            AppDomain.CurrentDomain.SetData(".appPath", UploadRequest.Root + Path.DirectorySeparatorChar);
            AppDomain.CurrentDomain.SetData(".appVPath", "/");
            // Login, page creation and the upload all run under this request, so MapPath resolves
            // into UploadRequest.Root.
            HttpContext.Current = new HttpContext(new UploadRequest());
            SiteHarness.LogIn(OperId);
            var page = NewPage<ProCode_Vip_VipBatchScoreEncourage>();
            // The page is built and loaded by hand instead of through Open, so it runs under the
            // upload request set above.
            SiteHarness.Call(page, "Page_Load", page, EventArgs.Empty);
            var book = new HSSFWorkbook();
            var sheet = book.CreateSheet("Sheet1");
            // Row 0 is a known card with 7 points, and row 1 is V39XX, which no member has.
            var rows = new[] { Tuple.Create("V39M2", 7.0), Tuple.Create("V39XX", 9.0) };
            for (int i = 0; i < rows.Length; i++)
            {
                sheet.CreateRow(i).CreateCell(0).SetCellValue(rows[i].Item1);
                sheet.GetRow(i).CreateCell(1).SetCellValue(rows[i].Item2);
            }
            var bytes = new MemoryStream();
            book.Write(bytes);
            Post(page, "fileUploadItemNo", "score.xls", bytes.ToArray());
            // hideFileName gives the handler the same name the file was posted under.
            C<System.Web.UI.HtmlControls.HtmlInputText>(page, "hideFileName").Value = "score.xls";

            Click(page, "Button1_Click");
            Assert.True(SiteHarness.ScriptContains(page, "共导入【1】个会员"));
            // V39M1 is untouched at 10, and V39M2 has 50 + 7 = 57. The unknown card leaves the
            // count at 【1】 and stays off the grid.
            Assert.Equal(new[] { 10m, 57m }, new[] { Acc("V39M1"), Acc("V39M2") });
            Assert.Equal(new[] { "V39M2" }, C<GridViewEx>(page, "gvVip").DtSource.Rows.Cast<DataRow>().Select(r => r["card_id"].ToString()));
        }

        [Fact]
        public void MarkupNamesTheClassItsControlsAndHandlers()
        {
            using (var check = new Basic.BasicMarkupTests())
            {
                check.MarkupNamesTheClassItsControlsAndHandlers("VipBatchScoreEncourage.aspx", typeof(ProCode_Vip_VipBatchScoreEncourage));
            }
        }

        private sealed class UploadRequest : System.Web.Hosting.SimpleWorkerRequest
        {
            /// <summary>
            /// The folder is created again by every constructor, so the upload has a place to land
            /// on a fresh machine.
            /// </summary>
            public static readonly string Root = Path.Combine(Path.GetTempPath(), "jalvino-i39-site");

            public UploadRequest() : base("/", Root + Path.DirectorySeparatorChar, "VipBatchScoreEncourage.aspx", "menuId=T5", new StringWriter())
            {
                Directory.CreateDirectory(Root);
            }

            public override string MapPath(string path)
            {
                // "~/upload/a.xls" becomes Root/upload/a.xls: the leading ~ and / are trimmed and
                // the slashes are turned into the platform separator.
                return Path.Combine(Root, path.TrimStart('~', '/').Replace('/', Path.DirectorySeparatorChar));
            }
        }

        /// <summary>The file posted under the input's name, as the host's multipart parser leaves it in Request.Files and the postback hands it to the input.</summary>
        private static void Post(System.Web.UI.Page page, string name, string fileName, byte[] data)
        {
            // Single() expects exactly one non-public instance constructor. It is called with the
            // file name, content type, stream, offset 0 and the data length.
            var ctor = typeof(HttpPostedFile).GetConstructors(BindingFlags.Instance | BindingFlags.NonPublic).Single();
            var file = (HttpPostedFile)ctor.Invoke(new object[] { fileName, "application/vnd.ms-excel", new MemoryStream(data), 0L, (long)data.Length });
            // AddFile puts the file in Request.Files under the input's name. LoadPostData then
            // lets the input take it up as on a real postback.
            typeof(HttpFileCollection).GetMethod("AddFile", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(page.Request.Files, new object[] { name, file });
            ((System.Web.UI.IPostBackDataHandler)SiteHarness.Get<System.Web.UI.Control>(page, name)).LoadPostData(name, new System.Collections.Specialized.NameValueCollection());
        }
    }
}
