/*
 * Adds a brand through the brand page's save handler, then calls its delete handler twice: first
 * while an item references the brand, then after that item is removed. All rows use I19 codes, and
 * CleanUp deletes items before brands, before and after the test.
 */
using System;
using System.Web.UI.WebControls;
using Xunit;
using static JalviNo.Tests.Db;

namespace JalviNo.Tests.Site.Item
{
    /// <summary>
    /// Item brands (ProCode_Bas_ItemBrand) through the page's own handlers.
    /// </summary>
    public class ItemBrandTests : SettingsPage
    {
        public ItemBrandTests()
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
            Exec("DELETE FROM t_bd_item_info WHERE item_no LIKE 'I19%'");
            Exec("DELETE FROM t_bd_item_brand WHERE item_brand LIKE 'I19%'");
        }

        [Fact]
        public void ABrandIsAddedAndKeptWhileAnItemUsesIt()
        {
            // brand_one_level_6bit is set before the page opens; the callback initialises the
            // txtLic picker as a request would.
            SetSys("brand_one_level_6bit", "1");
            var page = Open<ProCode_Bas_ItemBrand>("ProCode_Bas_ItemBrand.aspx", p => SiteHarness.Call(C<Controls_UCBaseCode>(p, "txtLic"), "OnInit", EventArgs.Empty), "menuId=I19");
            // The label and hidden field are set to the all-brands state, with no brand picked.
            C<Label>(page, "lbItemCls").Text = "所有品牌";
            C<TextBox>(page, "hidClsNo").Text = "";
            // The code is typed in lower case, but the query below looks for I19BR, so the save is
            // expected to upper-case it.
            C<TextBox>(page, "txtCodeID").Text = "i19br";
            C<TextBox>(page, "txtCodeName").Text = "I19品牌";
            Click(page);
            Assert.Equal("I19品牌", Query("SELECT item_brandname FROM t_bd_item_brand WHERE item_brand = 'I19BR'").Rows[0][0]);

            Exec("INSERT INTO t_bd_item_info (item_no, item_name, item_brand) VALUES ('I19P1', N'I19品牌商品', 'I19BR')");
            // hidClsNo carries the brand to delete, and it is set before each delete call.
            C<TextBox>(page, "hidClsNo").Text = "I19BR";
            Click(page, "btnDelete_Click");
            // Item I19P1 references I19BR, so the delete is refused with 不允许删除 and the brand row
            // stays.
            Assert.True(SiteHarness.ScriptContains(page, "不允许删除"));
            Assert.Equal(1, Query("SELECT * FROM t_bd_item_brand WHERE item_brand = 'I19BR'").Rows.Count);

            // With the referencing item gone, the same delete must now succeed and leave no brand
            // row.
            Exec("DELETE FROM t_bd_item_info WHERE item_no = 'I19P1'");
            C<TextBox>(page, "hidClsNo").Text = "I19BR";
            Click(page, "btnDelete_Click");
            Assert.True(SiteHarness.ScriptContains(page, "删除成功"));
            Assert.Empty(Query("SELECT * FROM t_bd_item_brand WHERE item_brand = 'I19BR'").Rows);
        }
    }
}
