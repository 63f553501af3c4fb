/*
 * Drives the item list page. Page opens it with a session, the tree-kind values and the grid
 * columns its markup would define, and Browse picks a tree kind and a node and binds the grid
 * once. The constructor seeds class I35C, brand I35BR, supplier I35S and four items: I35L2 has
 * unseeded brand and supplier codes and a stock flow, I35L3 is stopped, and I35L4 is in another
 * class, so each filter has a row it must drop. Sent downloads the text a local HTTP listener
 * returns, and the shelf test searches it for what was sent.
 */
using System.Data;
using System.Linq;
using System.Net;
using System.Web;
using System.Web.SessionState;
using System.Web.UI.WebControls;
using EVMETOR.WebControl;
using Xunit;
using static JalviNo.Tests.Db;

namespace JalviNo.Tests.Site.Item
{
    /// <summary>
    /// The item list (BasItemList) through the page's own handlers: browsed by class, brand and supplier, filtered,
    /// exported, deleted, and put on and off the online shop (its stand-in).
    /// </summary>
    public class ItemListTests : SettingsPage
    {
        public ItemListTests()
        {
            CleanUp();
            // The class and brand are top-level with an empty parent, so they appear directly
            // under the root node that Browse searches.
            Exec("INSERT INTO t_bd_item_cls (item_clsno, item_clsname, cls_parent) VALUES ('I35C', N'I35类', '')");
            Exec("INSERT INTO t_bd_item_brand (item_brand, item_brandname, brand_parent) VALUES ('I35BR', N'I35品牌', '')");
            Exec("INSERT INTO t_bd_supcust_info (supcust_no, sup_name, supcust_flag) VALUES ('I35S', N'I35供应商', 'S')");
            // sale_flag 1 marks I35L3 as stopped. I35X is not seeded, so I35L2 and I35L4 point at
            // a class, brand or supplier that does not exist.
            Exec("INSERT INTO t_bd_item_info (item_no, item_name, item_clsno, item_brand, main_supcust, sale_price, sale_flag) VALUES"
                + " ('I35L1', N'I35商品一', 'I35C', 'I35BR', 'I35S', 5, '0'), ('I35L2', N'I35商品二', 'I35C', 'I35X', 'I35X', 8, '0'),"
                + " ('I35L3', N'I35停售', 'I35C', 'I35BR', 'I35S', 9, '1'), ('I35L4', N'I35别类', 'I35X', 'I35X', 'I35X', 1, '0')");
            // The flow row marks I35L2 as used, so its deletion is refused.
            Exec("INSERT INTO t_im_flow (item_no, branch_no) VALUES ('I35L2', 'I35B')");
        }

        public override void Dispose()
        {
            CleanUp();
            base.Dispose();
        }

        private static void CleanUp()
        {
            Exec("DELETE FROM t_im_flow WHERE item_no LIKE 'I35L%'");
            Exec("DELETE FROM t_bd_item_info WHERE item_no LIKE 'I35L%'");
            Exec("DELETE FROM t_bd_item_cls WHERE item_clsno = 'I35C'");
            Exec("DELETE FROM t_bd_item_brand WHERE item_brand = 'I35BR'");
            Exec("DELETE FROM t_bd_supcust_info WHERE supcust_no = 'I35S'");
        }

        private static ProCode_Bas_BasItemList Page()
        {
            return Open<ProCode_Bas_BasItemList>("BasItemList.aspx", p =>
            {
                // A new in-process session is attached while the page opens, since the page works
                // with the request's session.
                SessionStateUtility.AddHttpSessionStateToContext(HttpContext.Current, new HttpSessionStateContainer("I35", new SessionStateItemCollection(),
                    new HttpStaticObjectsCollection(), 20, true, HttpCookieMode.UseUri, SessionStateMode.InProc, false));
                Items(p, "ddlTreeSelect", "0", "1", "2");
                var grid = C<GridViewEx>(p, "gvOrderList");
                // The row-number column comes first, so the export test finds 货号 in column 1.
                grid.Columns.Add(new TemplateFieldEx { ColName = "row_number", HeaderText = "行号", ColFlag = 1 });
                grid.Columns.Add(new HyperLinkFieldEx { ColName = "item_no", DataTextField = "item_no", HeaderText = "货号" });
                grid.Columns.Add(new BoundFieldEx { DataField = "item_name", HeaderText = "品名" });
                grid.Columns.Add(new BoundFieldEx { DataField = "sale_price", HeaderText = "零售价" });
                // net_flag and edit_url are hidden columns; the shelf test reads net_flag from the
                // grid's table.
                grid.Columns.Add(new BoundFieldEx { DataField = "net_flag", HeaderText = "网店", ColVisible = false });
                grid.Columns.Add(new TemplateFieldEx { ColName = "edit_url", HeaderText = "网店商品", ColVisible = false });
            }, "menuId=I35");
        }

        /// <summary>
        /// A page (one request) with the tree kind and the node with the value picked, as a click on them does; Mono's
        /// HyperLinkField keeps the columns of the first table it binds, so each page binds its grid once, as a request does.
        /// </summary>
        private static ProCode_Bas_BasItemList Browse(string kind, string node, bool itemOut = false, bool bind = true)
        {
            var page = Page();
            // When itemOut is true, stopped items are listed as well.
            C<System.Web.UI.HtmlControls.HtmlInputCheckBox>(page, "chkItemOut").Checked = itemOut;
            C<DropDownList>(page, "ddlTreeSelect").SelectedValue = kind;
            // Changing the kind rebuilds the tree, so the node is searched for only after this
            // call.
            Click(page, "ddlTreeSelect_SelectedIndexChanged");
            C<TreeView>(page, "TVItemType").Nodes[0].ChildNodes.Cast<TreeNode>().Single(n => n.Value == node).Select();
            // With bind false, the grid stays unbound, so the filter handler can be the first to
            // bind it.
            if (bind)
            {
                Click(page, "TVItemType_SelectedNodeChanged");
            }
            return page;
        }

        private static string[] Listed(System.Web.UI.Page page)
        {
            return C<GridViewEx>(page, "gvOrderList").DtSource.Rows.Cast<DataRow>().Select(r => r["item_no"].ToString().Trim()).ToArray();
        }

        [Fact]
        public void TheListIsBrowsedByClassBrandAndSupplierWithoutStoppedItemsUnlessAsked()
        {
            // Class I35C lists I35L1 and I35L2 but not stopped I35L3 or I35L4 from another class.
            // Brand and supplier also drop I35L2, whose codes are I35X.
            Assert.Equal(new[] { "I35L1", "I35L2" }, Listed(Browse("0", "I35C")));
            Assert.Equal(new[] { "I35L1" }, Listed(Browse("1", "I35BR")));
            Assert.Equal(new[] { "I35L1" }, Listed(Browse("2", "I35S")));

            var page = Browse("2", "I35S", true);
            // With itemOut true, I35L3 appears after I35L1, and its sale_flag 1 is shown as 停售.
            Assert.Equal(new[] { "I35L1", "I35L3" }, Listed(page));
            Assert.Equal("停售", C<GridViewEx>(page, "gvOrderList").DtSource.Rows[1]["sale_flag"]);
        }

        [Fact]
        public void TheFilterWindowsConditionsFilterTheListAndTheExport()
        {
            // Two conditions joined by or: the name like 二 matches I35L2, and a sale price below 1
            // matches only I35L4, which is outside class I35C. Only I35L2 remains.
            const string filter = "[{\"col\":\"item_name\",\"oper\":\"like\",\"value\":\"二\"},{\"col\":\"sale_price\",\"oper\":\"<\",\"value\":\"1\",\"join\":\"or\"}]";
            var page = Browse("0", "I35C", bind: false);
            C<TextBox>(page, "txtFiltrateOther").Text = filter;
            Click(page, "btnfil_Click");
            var grid = C<GridViewEx>(page, "gvOrderList");
            // After the filter, DataSource is a DataView over the bound table and is read row by
            // row.
            Assert.Equal(new[] { "I35L2" }, ((DataView)grid.DataSource).Cast<DataRowView>().Select(r => r["item_no"].ToString()).ToArray());

            string dir = System.IO.Path.Combine(SiteHarness.SiteRoot, "ExportFiles");
            var before = System.IO.Directory.GetFiles(dir, "*.xlsx");
            // A new page is browsed for the export because a page binds its grid only once.
            page = Browse("0", "I35C");
            C<TextBox>(page, "txtFiltrateOther").Text = filter;
            // The export maps its folder through the current request's worker, as the host gives it.
            HttpContext.Current = new HttpContext(new SiteWorkerRequest());
            Click(page, "btnExport_Click");
            // The new workbook is the single one not present before the export.
            string file = System.IO.Directory.GetFiles(dir, "*.xlsx").Except(before).Single();
            try
            {
                using (var stream = System.IO.File.OpenRead(file))
                {
                    var sheet = new NPOI.XSSF.UserModel.XSSFWorkbook(stream).GetSheetAt(0);
                    // LastRowNum 1 means one header row and one data row, the filtered I35L2 in
                    // column 1 under 货号.
                    Assert.Equal(1, sheet.LastRowNum);
                    Assert.Equal("货号", sheet.GetRow(0).GetCell(1).StringCellValue);
                    Assert.Equal("I35L2", sheet.GetRow(1).GetCell(1).StringCellValue);
                }
            }
            finally
            {
                System.IO.File.Delete(file);
            }
        }

        [Fact]
        public void DeletingRefusesTheServiceFeeItemAndAnItemInUse()
        {
            var page = Page();
            // The code eshopfwf is refused with the service-fee message.
            C<TextBox>(page, "hidItemN0").Text = "eshopfwf";
            Click(page, "btnDelete_Click");
            Assert.True(SiteHarness.ScriptContains(page, "服务费对应的特殊商品"));

            // hidChkRow lists two checked rows, indexes 0 and 1 after a leading comma, so the
            // deletion is refused as a batch operation.
            C<TextBox>(page, "hidChkRow").Text = ",0,1";
            Click(page, "btnDelete_Click");
            Assert.True(SiteHarness.ScriptContains(page, "删除不支持批量操作"));
            // Each remaining case uses a fresh page, so the rows checked above do not carry over.
            page = Page();
            C<TextBox>(page, "hidItemN0").Text = "I35L2";
            Click(page, "btnDelete_Click");
            // I35L2 has a flow row and is refused as used. I35L1 has none and is deleted.
            Assert.True(SiteHarness.ScriptContains(page, "已发生业务"));
            page = Page();
            C<TextBox>(page, "hidItemN0").Text = "I35L1";
            Click(page, "btnDelete_Click");
            Assert.True(SiteHarness.ScriptContains(page, "删除成功"));
            Assert.Equal(0, Query("SELECT item_no FROM t_bd_item_info WHERE item_no = 'I35L1'").Rows.Count);
        }

        [Fact]
        public void SelectedItemsArePutOnAndTakenOffTheOnlineShop()
        {
            // With wx3 at 0 and shop id I35SHOP, the text sent is expected to carry
            // shopid=I35SHOP.
            SetSys("wx3", "0");
            SetSys("wxd_shop_id", "I35SHOP");
            var page = Browse("0", "I35C");
            // Row 0 of the class I35C list is I35L1.
            C<TextBox>(page, "hidChkRow").Text = ",0";
            Click(page, "btnUpWxd_ServerClick");
            Assert.Equal("1", Query("SELECT net_flag FROM t_bd_item_info WHERE item_no = 'I35L1'").Rows[0][0].ToString());
            Assert.Contains("shopid=I35SHOP", Sent());
            Assert.Contains("\"item_no\":\"I35L1\"", Sent());

            page = Browse("0", "I35C");
            // A fresh list shows net_flag 1 as 已上架. Taking the item off then writes 2.
            Assert.Equal("已上架", C<GridViewEx>(page, "gvOrderList").DtSource.Rows[0]["net_flag"]);
            C<TextBox>(page, "hidChkRow").Text = ",0";
            Click(page, "btnDownWxd_ServerClick");
            Assert.Equal("2", Query("SELECT net_flag FROM t_bd_item_info WHERE item_no = 'I35L1'").Rows[0][0].ToString());
        }

        /// <summary>
        /// A worker request for BasItemList.aspx whose MapPath resolves paths inside the site root,
        /// so ~/ExportFiles becomes SiteRoot/ExportFiles.
        /// </summary>
        private class SiteWorkerRequest : System.Web.Hosting.SimpleWorkerRequest
        {
            public SiteWorkerRequest() : base("BasItemList.aspx", "menuId=I35", new System.IO.StringWriter())
            {
            }

            /// <summary>
            /// The leading ~ and / are trimmed so that Path.Combine keeps the site root instead of
            /// treating the path as rooted.
            /// </summary>
            public override string MapPath(string path) => System.IO.Path.Combine(SiteHarness.SiteRoot, path.TrimStart('~', '/'));
        }

        /// <summary>What the online shop's stand-in was sent.</summary>
        private static string Sent()
        {
            using (var client = new WebClient { Encoding = System.Text.Encoding.UTF8 })
            {
                // Spaces are removed, so the JSON checks match whether or not the sender put
                // spaces in.
                return client.DownloadString("http://127.0.0.1:8094/").Replace(" ", string.Empty);
            }
        }
    }
}
