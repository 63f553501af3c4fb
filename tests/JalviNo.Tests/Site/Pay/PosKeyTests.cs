/*
 * Tests the function-key and best-seller settings pages. Each test seeds K20-prefixed rows, opens
 * the page, fills its boxes and posts handlers, then checks the script the page registered, the
 * database or a reopened page. The database is cleared before and after every test.
 */
using System;
using System.Data;
using System.Linq;
using System.Web.UI.WebControls;
using EVMETOR.WebControl;
using Xunit;
using static JalviNo.Tests.Db;

namespace JalviNo.Tests.Site.Pay
{
    public class PosKeyTests : SettingsPage
    {
        /// <summary>
        /// CleanUp also runs before each test, so rows left behind by an earlier run that stopped
        /// midway cannot collide with the inserts or add rows to the grids.
        /// </summary>
        public PosKeyTests()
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
            // Only K20-prefixed functions and items are deleted, but t_rm_goodsale_item is emptied
            // completely. The best-seller test compares the whole grid, numbered from 1, so any
            // other row there would break that equality.
            Exec("DELETE FROM t_rm_function WHERE func_id LIKE 'K20%'");
            Exec("DELETE FROM t_rm_goodsale_item");
            Exec("DELETE FROM t_bd_item_info WHERE item_no LIKE 'K20%'");
        }

        [Fact]
        public void AFunctionKeyIsSavedAndAKeyInUseByAnotherFunctionIsRefused()
        {
            // K20F1 (named K20甲) holds key K20KEY1, and K20F2 (named K20乙) has an empty key.
            // Giving K20KEY1 to K20F2 is therefore a clash.
            Exec("INSERT INTO t_rm_function (func_id, func_name, func_udname, pos_key, branch_no) VALUES ('K20F1', N'K20甲', N'甲', 'K20KEY1', ''), ('K20F2', N'K20乙', N'乙', '', '')");
            var page = Open<ProCode_Rtm_FuncKeySetting>("ProCode_Rtm_FuncKeySetting.aspx");
            // The grid's data source is read directly, and each row is turned into a
            // func_id|pos_key pair so the seeded key can be found among any other rows.
            Assert.Contains("K20F1|K20KEY1", C<GridViewEx>(page, "gvItemFabric").DtSource.Rows.Cast<DataRow>().Select(r => r["func_id"] + "|" + r["pos_key"]));

            // hidClsNo carries the chosen function id. btnModify_Click loads that function into
            // the edit boxes, which the check of txtFunName against func_name confirms.
            C<TextBox>(page, "hidClsNo").Text = "K20F2";
            Click(page, "btnModify_Click");
            Assert.Equal("K20乙", C<TextBox>(page, "txtFunName").Text);
            C<TextBox>(page, "txtPosKey").Text = "K20KEY1";
            Click(page);
            // A refused key registers a script naming the function that already holds it, K20甲.
            // The stored key of K20F2 stays empty.
            Assert.True(SiteHarness.ScriptContains(page, "该键值已经被[K20甲]使用"));
            // The stored value is trimmed before comparing, so trailing spaces in the column do
            // not count.
            Assert.Equal("", Query("SELECT pos_key FROM t_rm_function WHERE func_id = 'K20F2'").Rows[0][0].ToString().Trim());

            C<TextBox>(page, "txtPosKey").Text = "K20KEY2";
            Click(page);
            Assert.True(SiteHarness.ScriptContains(page, "修改成功"));
            Assert.Equal("K20KEY2", Query("SELECT pos_key FROM t_rm_function WHERE func_id = 'K20F2'").Rows[0][0].ToString().Trim());
        }

        [Fact]
        public void BestSellersChosenFromTheItemsAreKeptAndShownAgain()
        {
            Exec("INSERT INTO t_bd_item_info (item_no, item_name) VALUES ('K20I1', N'K20商品一'), ('K20I2', N'K20商品二')");
            var page = Open<ProCode_Rtm_GoodSaleSetting>("ProCode_Rtm_GoodSaleSetting.aspx");
            // K20I1 appears twice in the comma-separated selection. The grid later shows only two
            // rows, so a repeated item is added once.
            C<System.Web.UI.WebControls.HiddenField>(page, "HSelectItems").Value = "K20I1,K20I2,K20I1";
            Click(page, "btnItemSelect_Click");
            C<RadioButton>(page, "rdoGoodSaleSetY").Checked = true;
            Click(page);
            Assert.True(SiteHarness.ScriptContains(page, "保存成功"));
            // Choosing rdoGoodSaleSetY and saving stores "1" under the system setting
            // goodsale_manage.
            Assert.Equal("1", Sys("goodsale_manage"));

            // A freshly opened page must rebuild the grid from what was saved. The rows are
            // numbered 1 and 2 in the order the items were chosen.
            var again = Open<ProCode_Rtm_GoodSaleSetting>("ProCode_Rtm_GoodSaleSetting.aspx");
            Assert.Equal(new[] { "1|K20I1|K20商品一", "2|K20I2|K20商品二" }, C<GridViewEx>(again, "gvBF").DtSource.Rows.Cast<DataRow>()
                .Select(r => r["rownumber"] + "|" + r["item_no"] + "|" + r["item_name"]));
            Assert.True(C<RadioButton>(again, "rdoGoodSaleSetY").Checked);
        }

        [Fact]
        public void ABestSellerOutsideTheOperatorsItemRightsIsNotAdded()
        {
            Exec("INSERT INTO t_bd_item_info (item_no, item_name, item_clsno) VALUES ('K20I1', N'K20商品一', 'K20A'), ('K20I2', N'K20商品二', 'K20B')");
            var page = Open<ProCode_Rtm_GoodSaleSetting>("ProCode_Rtm_GoodSaleSetting.aspx");
            // These are set after the page is opened and before the selection is posted. They
            // restrict the operator to item class K20A, so K20I2 (class K20B) falls outside those
            // rights.
            JalviNo.CalteNo.PublicComponent.BasePage.GVar.DataGrantType = "1";
            JalviNo.CalteNo.PublicComponent.BasePage.GVar.ItemClsDataGrant = "K20A";
            C<System.Web.UI.WebControls.HiddenField>(page, "HSelectItems").Value = "K20I1,K20I2";
            Click(page, "btnItemSelect_Click");

            Assert.True(SiteHarness.ScriptContains(page, "商品[K20I2]不在您的数据权限内"));
            // Rows with an empty item_no are dropped before comparing, so only the items actually
            // added remain. That leaves K20I1 alone.
            Assert.Equal(new[] { "K20I1" }, C<GridViewEx>(page, "gvBF").DtSource.Rows.Cast<DataRow>()
                .Select(r => r["item_no"].ToString()).Where(n => n != "").ToArray());
        }
    }
}
