/*
 * Checks the supplier area page and the supplier list page against the database, using rows whose
 * codes start with B18, cleared from both the constructor and Dispose. The first test creates an
 * area through the area page and finds a supplier in it by keyword and by tree node. It also shows
 * that a supplier with linked items is kept on delete. The export test replaces
 * HttpContext.Current with one built on SiteWorkerRequest, whose MapPath points into the site
 * folder. It then reads the new .xls file with NPOI to check that each area's code survives the
 * export.
 */
using System;
using System.Data;
using System.Linq;
using System.Web.UI.WebControls;
using Xunit;
using static JalviNo.Tests.Db;

namespace JalviNo.Tests.Site.Basic
{
    public class SupplierTests : SettingsPage
    {
        public SupplierTests()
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
            Exec("DELETE FROM t_bd_supcust_item WHERE supcust_no LIKE 'B18%'");
            Exec("DELETE FROM t_bd_supcust_info WHERE supcust_no LIKE 'B18%'");
            Exec("DELETE FROM t_bd_supcust_cls WHERE supcust_clsno LIKE 'B18%'");
        }

        /// <summary>
        /// Both btnQuery_Click and a tree selection refresh gvOrderList, so each assertion reads
        /// its data source afterwards.
        /// </summary>
        private static DataTable Listed(ProCode_Pur_Supplier page)
        {
            return C<EVMETOR.WebControl.GridViewEx>(page, "gvOrderList").DtSource;
        }

        [Fact]
        public void ASupplierInANewAreaIsFoundByKeywordAndAreaAndKeptWhileItHasItems()
        {
            // Type=S in the query string is passed on the page address, and the stored
            // supcust_flag of 'S' shows the new area is saved as a supplier area.
            var area = Open<ProCode_Pur_SupcustArea>("ProCode_Pur_SupcustArea.aspx", null, "menuId=T5&Type=S");
            // An empty parent code together with the all-areas label makes the new area a
            // top-level one.
            C<TextBox>(area, "hidClsNo").Text = "";
            C<Label>(area, "lbItemCls").Text = "所有区域";
            // The code is typed in lowercase, and the stored 'B18' shows the page upper-cases it
            // before saving.
            C<TextBox>(area, "txtClsNO").Text = "b18";
            C<TextBox>(area, "txtClsName").Text = "B18华东";
            Click(area);
            Assert.Equal("B18|B18华东|S", Query("SELECT supcust_clsno, supcust_clsname, supcust_flag FROM t_bd_supcust_cls WHERE supcust_clsno LIKE 'B18%'")
                .Rows.Cast<DataRow>().Select(r => r[0] + "|" + r[1] + "|" + r[2]).Single());

            // A customer (flag C) in the same area means the list must filter on the supplier flag
            // to return only B18S1.
            Exec("INSERT INTO t_bd_supcust_info (supcust_no, sup_name, supcust_flag, supcust_clsno, sale_way) VALUES ('B18S1', N'B18供应商', 'S', 'B18', 'A'), ('B18C1', N'B18客户', 'C', 'B18', 'A')");
            var page = Open<ProCode_Pur_Supplier>("AddPurEfficientInquiry.aspx", p => Items(p, "ddlTreeSelect", "0", "1"));
            C<TextBox>(page, "txtItemNo").Text = "B18";
            SiteHarness.Call(page, "btnQuery_Click", page, EventArgs.Empty);
            // The supcust_clsname column shows the list joins each supplier to its area's name.
            Assert.Equal(new[] { "B18S1|B18供应商|B18华东" }, Listed(page).Rows.Cast<DataRow>().Select(r => r["supcust_no"] + "|" + r["sup_name"] + "|" + r["supcust_clsname"]));

            // Selecting the node in code does not fire the server event, so the handler is called
            // next.
            C<TreeView>(page, "TVItemType").Nodes[0].ChildNodes.Cast<TreeNode>().Single(n => n.Value == "B18").Select();
            SiteHarness.Call(page, "TVItem_clsno_SelectedNodeChanged", page, EventArgs.Empty);
            Assert.Equal(new[] { "B18S1" }, Listed(page).Rows.Cast<DataRow>().Select(r => r["supcust_no"].ToString()));

            // A single linked item is enough to make the page refuse the delete.
            Exec("INSERT INTO t_bd_supcust_item (supcust_no, item_no) VALUES ('B18S1', 'B18I1')");
            C<TextBox>(page, "hidItemN0").Text = "B18S1";
            SiteHarness.Call(page, "btnDelete_Click", page, EventArgs.Empty);
            Assert.True(SiteHarness.ScriptContains(page, "不能删除"));
            // The supplier row is still there after the refusal.
            Assert.Equal(1, Query("SELECT * FROM t_bd_supcust_info WHERE supcust_no = 'B18S1'").Rows.Count);
        }

        /// <summary>The request as the host gives it, its worker mapping the site's folders (the export writes into ExportFiles).</summary>
        private class SiteWorkerRequest : System.Web.Hosting.SimpleWorkerRequest
        {
            /// <summary>
            /// The request carries the area page and its query string, and its response writer is
            /// an in-memory StringWriter.
            /// </summary>
            public SiteWorkerRequest() : base("ProCode_Pur_SupcustArea.aspx", "menuId=T5&Type=S", new System.IO.StringWriter())
            {
            }

            /// <summary>
            /// Leading '~' and '/' characters are trimmed, so a virtual path such as
            /// ~/ExportFiles/a.xls resolves under SiteHarness.SiteRoot.
            /// </summary>
            public override string MapPath(string path) => System.IO.Path.Combine(SiteHarness.SiteRoot, path.TrimStart('~', '/'));
        }

        [Fact]
        public void TheAreaExportKeepsEachAreasCode()
        {
            // An empty parent makes B18X a top-level supplier area with the name B18导出.
            Exec("INSERT INTO t_bd_supcust_cls (supcust_clsno, supcust_flag, supcust_clsname, supcust_cls_parent) VALUES ('B18X', 'S', N'B18导出', '')");
            var area = Open<ProCode_Pur_SupcustArea>("ProCode_Pur_SupcustArea.aspx", p =>
            {
                // The callback adds a code column bound to supcust_clsno as a hyperlink field and
                // a name column. The first column's header is what cell A1 must hold.
                var grid = C<EVMETOR.WebControl.GridViewEx>(p, "gvItemCls");
                grid.Columns.Add(new EVMETOR.WebControl.HyperLinkFieldEx { DataTextField = "supcust_clsno", HeaderText = "区域编码" });
                grid.Columns.Add(new EVMETOR.WebControl.BoundFieldEx { DataField = "supcust_clsname", HeaderText = "区域名称" });
            }, "menuId=T5&Type=S");
            string dir = System.IO.Path.Combine(SiteHarness.SiteRoot, "ExportFiles");
            // Files already in ExportFiles are noted so the new export can be found by difference.
            // Single fails if the export wrote no file or more than one.
            var before = System.IO.Directory.GetFiles(dir, "*.xls");
            // Replacing the current context gives the export a request whose MapPath resolves into
            // the site folder.
            System.Web.HttpContext.Current = new System.Web.HttpContext(new SiteWorkerRequest());
            Click(area, "btnExport_Click");
            string file = System.IO.Directory.GetFiles(dir, "*.xls").Except(before).Single();
            try
            {
                using (var stream = System.IO.File.OpenRead(file))
                {
                    var sheet = new NPOI.HSSF.UserModel.HSSFWorkbook(stream).GetSheetAt(0);
                    Assert.Equal("区域编码", sheet.GetRow(0).GetCell(0).StringCellValue);
                    // Data rows run from 1 to LastRowNum. The row named B18导出 must hold B18X in
                    // the first column, which comes from the hyperlink field.
                    Assert.Equal("B18X", Enumerable.Range(1, sheet.LastRowNum).Select(i => sheet.GetRow(i))
                        .Single(r => r.GetCell(1).StringCellValue == "B18导出").GetCell(0).StringCellValue);
                }
            }
            finally
            {
                // The export file is removed even when an assertion above fails.
                System.IO.File.Delete(file);
            }
        }
    }
}
