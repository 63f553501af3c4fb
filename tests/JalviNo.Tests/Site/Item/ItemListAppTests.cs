/*
 * Drives the new-item application list page. Listed opens it with a session and a logged-in branch
 * and queries keyword I36; Act runs one handler on the application named in hidItemN0; Rows reads
 * the grid as item|class|brand strings. The constructor seeds class I36C, brand I36BR, an existing
 * item named I36已有品名, and three applications: I36A1 and I36A2 from branch I36B, both open, and
 * I36A3 from I36D, already approved. Exporting replaces the export folder so that the export test
 * can find the new workbook.
 */
using System.Data;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.SessionState;
using System.Web.UI.WebControls;
using EVMETOR.WebControl;
using Xunit;
using static JalviNo.Tests.Db;

namespace JalviNo.Tests.Site.Item
{
    /// <summary>
    /// The new-item application list (BasItemListApp) through the page's own handlers: browsed per branch, approved
    /// into the item master with the approval checks, deleted unless approved, exported.
    /// </summary>
    public class ItemListAppTests : SettingsPage
    {
        public ItemListAppTests()
        {
            CleanUp();
            Exec("INSERT INTO t_bd_item_cls (item_clsno, item_clsname) VALUES ('I36C', N'I36类')");
            Exec("INSERT INTO t_bd_item_brand (item_brand, item_brandname) VALUES ('I36BR', N'I36牌')");
            Exec("INSERT INTO t_bd_item_info (item_no, item_name) VALUES ('I36X', N'I36已有品名')");
            // I36A2 repeats the name of item I36X, and I36A3 is approved and from another branch.
            // Together they give the repeated-name, no-delete and branch-filter cases.
            Exec("INSERT INTO t_bd_appitem_info (item_no, item_subno, item_name, item_clsno, item_brand, purchase_spec, price, sale_price, app_branch_no, oper_id, approve_flag) VALUES "
                + "('I36A1', 'I36S1', N'I36新品一', 'I36C', 'I36BR', 1, 5, 8, 'I36B', '1001', '0'), "
                + "('I36A2', 'I36S2', N'I36已有品名', 'I36C', 'I36BR', 1, 5, 8, 'I36B', '1001', '0'), "
                + "('I36A3', 'I36S3', N'I36他店新品', 'I36C', 'I36BR', 1, 5, 8, 'I36D', '1001', '1')");
            // Both settings are 0 for every test. This is the state in which I36A1 approves
            // without a supplier and I36A2 is refused on its repeated name.
            SetSys("bd_need_supplier", "0");
            SetSys("bd_repeat_itemname", "0");
        }

        public override void Dispose()
        {
            CleanUp();
            base.Dispose();
        }

        private static void CleanUp()
        {
            Exec("DELETE FROM t_bd_appitem_info WHERE item_no LIKE 'I36%'");
            Exec("DELETE FROM t_bd_item_info WHERE item_no LIKE 'I36%'");
            Exec("DELETE FROM t_bd_item_brand WHERE item_brand = 'I36BR'");
            Exec("DELETE FROM t_bd_item_cls WHERE item_clsno = 'I36C'");
        }

        /// <summary>The list as the operator of the branch opens it (with the request's session) and queries keyword I36.</summary>
        private static ProCode_Bas_BasItemListApp Listed(string branchNo = "0000")
        {
            // The default 0000 is the branch whose list shows every application.
            return Listed<ProCode_Bas_BasItemListApp>(branchNo);
        }

        /// <summary>
        /// The generic form lets the Exporting subclass be opened exactly like the page itself.
        /// </summary>
        private static T Listed<T>(string branchNo) where T : ProCode_Bas_BasItemListApp, new()
        {
            var page = Open<T>("BasItemListApp.aspx", p =>
            {
                Items(p, "ddlTreeSelect", "0", "1", "2");
                // A new in-process session is attached to the current HttpContext while the page
                // opens, so the page has a session as on a request.
                SessionStateUtility.AddHttpSessionStateToContext(HttpContext.Current, new HttpSessionStateContainer("I36", new SessionStateItemCollection(),
                    new HttpStaticObjectsCollection(), 20, true, HttpCookieMode.UseUri, SessionStateMode.InProc, false));
            }, "menuId=I36");
            // Login comes after opening and before the query, so the query runs as the operator of
            // the given branch.
            SiteHarness.LogIn(OperId, branchNo);
            C<TextBox>(page, "txtItemNo").Text = "I36";
            Click(page, "btnQuery_Click");
            return page;
        }

        private static string[] Rows(ProCode_Bas_BasItemListApp page)
        {
            // Each row becomes item|class name|brand name, with the item number trimmed as the
            // other reads do.
            return C<GridViewEx>(page, "gvOrderList").DtSource.Rows.Cast<DataRow>()
                .Select(r => r["item_no"].ToString().Trim() + "|" + r["item_clsname"] + "|" + r["brand_name"]).ToArray();
        }

        private static ProCode_Bas_BasItemListApp Act(string handler, string appItemNo)
        {
            // Each action starts from a fresh list opened at 0000.
            var page = Listed();
            // hidItemN0 names the application the handler acts on, as the client side would set
            // it.
            C<TextBox>(page, "hidItemN0").Text = appItemNo;
            Click(page, handler);
            return page;
        }

        [Fact]
        public void HeadOfficeListsAllApplicationsAndABranchOnlyItsOwn()
        {
            // 0000 sees all three applications; I36B does not see I36A3, which was applied for by
            // I36D.
            Assert.Equal(new[] { "I36A1|I36类|I36牌", "I36A2|I36类|I36牌", "I36A3|I36类|I36牌" }, Rows(Listed()));
            Assert.Equal(new[] { "I36A1|I36类|I36牌", "I36A2|I36类|I36牌" }, Rows(Listed("I36B")));
        }

        [Fact]
        public void AnApprovedApplicationBecomesAnItemAndARepeatedNameOrMissingBrandIsRefused()
        {
            // Approving I36A1 sets its approve_flag to 1 and creates an item with its name, class
            // and brand.
            Assert.True(SiteHarness.ScriptContains(Act("btnApprove_Click", "I36A1"), "审核成功"));
            Assert.Equal("1", Query("SELECT approve_flag FROM t_bd_appitem_info WHERE item_no = 'I36A1'").Rows[0][0].ToString());
            Assert.Equal("I36新品一|I36C|I36BR", string.Join("|", Query("SELECT item_name, item_clsno, item_brand FROM t_bd_item_info WHERE item_no = 'I36A1'").Rows[0].ItemArray));

            Assert.True(SiteHarness.ScriptContains(Act("btnApprove_Click", "I36A2"), "名称已经存在"));
            // The rename removes the name clash, and brand I36NO is not seeded, so the next
            // refusal is the missing brand and no item is created for I36A2.
            Exec("UPDATE t_bd_appitem_info SET item_name = N'I36新品二', item_brand = 'I36NO' WHERE item_no = 'I36A2'");
            Assert.True(SiteHarness.ScriptContains(Act("btnApprove_Click", "I36A2"), "输入的品牌不存在"));
            Assert.Equal(0, Query("SELECT item_no FROM t_bd_item_info WHERE item_no = 'I36A2'").Rows.Count);
            // I36A9 was never seeded, so approval reports that the application does not exist.
            Assert.True(SiteHarness.ScriptContains(Act("btnApprove_Click", "I36A9"), "申请新品不存在"));
        }

        [Fact]
        public void AnApprovedApplicationIsNotDeletedAndAnOpenOneIs()
        {
            // I36A3 is approved, so its deletion is refused. I36A1 is open and is deleted, which
            // leaves I36A2 and I36A3.
            Assert.True(SiteHarness.ScriptContains(Act("btnDelete_Click", "I36A3"), "已审核，不允许删除"));
            Assert.True(SiteHarness.ScriptContains(Act("btnDelete_Click", "I36A1"), "删除成功"));
            Assert.Equal("I36A2,I36A3", string.Join(",", Query("SELECT item_no FROM t_bd_appitem_info WHERE item_no LIKE 'I36%' ORDER BY item_no").Rows.Cast<DataRow>().Select(r => r[0].ToString().Trim())));
        }

        /// <summary>The page with the site's ExportFiles folder, which the host maps ~/ExportFiles to.</summary>
        public class Exporting : ProCode_Bas_BasItemListApp
        {
            public override string GenerateExportDir()
            {
                // Resolves the export folder as ExportFiles under SiteHarness.SiteRoot.
                return Path.Combine(SiteHarness.SiteRoot, "ExportFiles");
            }
        }

        [Fact]
        public void TheListIsExportedWithChineseHeaders()
        {
            // The export names the attribute columns pro_code1-9 after their settings, which a configured system holds.
            for (int i = 1; i <= 9; i++)
            {
                // Each of item_pro_code1 to item_pro_code9 gets a value of the form 0/name.
                SetSys("item_pro_code" + i, "0/I36属性" + i);
            }
            // Workbooks that already exist are recorded, so the new export is the single file not
            // in this list.
            var before = Directory.GetFiles(Path.Combine(SiteHarness.SiteRoot, "ExportFiles"), "新品申请_*.xlsx");
            // Branch I36B lists I36A1 and I36A2, so the sheet has one header row and two data
            // rows: LastRowNum 2 plus 1 gives 3.
            var page = Listed<Exporting>("I36B");
            Click(page, "btnExport_Click");
            string file = Directory.GetFiles(Path.Combine(SiteHarness.SiteRoot, "ExportFiles"), "新品申请_*.xlsx").Except(before).Single();
            using (var stream = File.OpenRead(file))
            {
                var sheet = new NPOI.XSSF.UserModel.XSSFWorkbook(stream).GetSheetAt(0);
                // Columns are found by their header text, so the checks do not depend on column
                // order.
                var head = sheet.GetRow(0).Cells.Select(c => c.StringCellValue).ToList();
                Assert.Equal("I36A1", sheet.GetRow(1).GetCell(head.IndexOf("货号")).StringCellValue.Trim());
                Assert.Equal("I36牌", sheet.GetRow(1).GetCell(head.IndexOf("品牌名称")).StringCellValue);
                Assert.Equal(3, sheet.LastRowNum + 1);
            }
            // The exported file is removed after the checks.
            File.Delete(file);
        }
    }
}
