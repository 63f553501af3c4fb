/*
 * Drives the item card's save through the test harness against the database. Each test fills the
 * page with a valid item tied to a class, supplier and other base codes seeded under the prefix
 * I19, changes one field, and clicks save. It then checks either the saved row or the refusal
 * script the page wrote. The constructor seeds the reference rows and a menu grant for the test
 * operator, and CleanUp removes every I19 row before each test and again on Dispose.
 */
using System;
using System.Data;
using System.Web.UI.WebControls;
using Xunit;
using static JalviNo.Tests.Db;

namespace JalviNo.Tests.Site.Item
{
    /// <summary>
    /// The item card (ProCode_Bas_BasItemImput) through its own save handler.
    /// </summary>
    public class ItemCardTests : SettingsPage
    {
        public ItemCardTests()
        {
            // Clearing first removes rows that an earlier run left behind when it stopped before
            // Dispose, so the inserts below do not collide with them.
            CleanUp();
            Exec("INSERT INTO t_bd_item_cls (item_clsno, item_clsname) VALUES ('I19', N'I19类')");
            Exec("INSERT INTO t_bd_item_brand (item_brand, item_brandname) VALUES ('I19', N'I19牌')");
            Exec("INSERT INTO t_bd_supcust_info (supcust_no, sup_name, supcust_flag) VALUES ('I19S', N'I19供应商', 'S')");
            // Grants menu I19 to the test operator with grant0 and grant1 set; the page is opened
            // with menuId=I19, so its save runs under this grant.
            Exec("INSERT INTO t_sys_oper_grant (oper_id, menu_id, grant0, grant1) VALUES (@o, 'I19', '1', '1')", P("@o", OperId));
        }

        public override void Dispose()
        {
            CleanUp();
            base.Dispose();
        }

        private static void CleanUp()
        {
            Exec("DELETE FROM t_bd_item_info WHERE item_no LIKE 'I19%'");
            Exec("DELETE FROM t_bd_item_barcode WHERE item_barcode LIKE 'I19%'");
            Exec("DELETE FROM t_bd_supcust_item WHERE item_no LIKE 'I19%'");
            // The LIKE also takes in child classes such as I1901 that a test adds.
            Exec("DELETE FROM t_bd_item_cls WHERE item_clsno LIKE 'I19%'");
            Exec("DELETE FROM t_bd_item_brand WHERE item_brand = 'I19'");
            Exec("DELETE FROM t_bd_supcust_info WHERE supcust_no = 'I19S'");
            Exec("DELETE FROM t_sys_oper_grant WHERE menu_id = 'I19'");
        }

        private static ProCode_Bas_BasItemImput Fill(string itemNo, string name)
        {
            // The callback gives ddlItemType the single item 0 before the page runs.
            var page = Open<ProCode_Bas_BasItemImput>("BasItemImput.aspx", p => Items(p, "ddlItemType", "0"), "menuId=I19&type=1");
            foreach (string code in new[] { "txtBranch", "txtSupNo", "txtItemCls" })
            {
                // Each base-code control has its OnInit run by hand before its objNo box is
                // written below.
                SiteHarness.Call(C<Controls_UCBaseCode>(page, code), "OnInit", EventArgs.Empty);
            }
            C<TextBox>(page, "txtItemNo").Text = itemNo;
            C<TextBox>(page, "txtItemName").Text = name;
            C<TextBox>(page, "txtSubNo").Text = itemNo + "S";
            C<Controls_UCBaseCode>(page, "txtBranch").objNo.Text = "I19";
            C<Controls_UCBaseCode>(page, "txtSupNo").objNo.Text = "I19S";
            C<Controls_UCBaseCode>(page, "txtItemCls").objNo.Text = "I19";
            // Purchase spec 1, price 5 and sale price 8 complete a valid card, so each test can
            // break just one field.
            C<TextBox>(page, "txtPurchaseSpec").Text = "1";
            C<TextBox>(page, "txtPrice").Text = "5";
            C<TextBox>(page, "txtSalePrice").Text = "8";
            return page;
        }

        [Fact]
        public void AnItemIsCreatedWithItsMnemonicCode()
        {
            var page = Fill("I19A1", "I19苹果");
            Click(page);
            DataTable item = Query("SELECT item_name, item_rem, item_brand, main_supcust, price, sale_price FROM t_bd_item_info WHERE item_no = 'I19A1'");
            Assert.Equal(1, item.Rows.Count);
            Assert.Equal("I19苹果", item.Rows[0]["item_name"]);
            // The mnemonic code is built from the name: I19 stays as it is and the two Chinese
            // characters give their initials, so I19苹果 becomes I19PG; Trim drops any padding the
            // column adds.
            Assert.Equal("I19PG", item.Rows[0]["item_rem"].ToString().Trim());
            Assert.Equal(8m, Convert.ToDecimal(item.Rows[0]["sale_price"]));
        }

        [Fact]
        public void AJointOperationItemWithABlankRateIsSavedWithAWarning()
        {
            var page = Fill("I19D1", "I19桔");
            // A joint-operation supplier flag with an empty rate still saves; the test checks only
            // that the row exists, not the warning text.
            C<TextBox>(page, "txtSupFlag").Text = "联营";
            C<TextBox>(page, "txtCombRate").Text = "";
            Click(page);
            Assert.Equal(1, Query("SELECT * FROM t_bd_item_info WHERE item_no = 'I19D1'").Rows.Count);
        }

        [Fact]
        public void AnItemNumberUsedAsAnExtraBarcodeIsRefused()
        {
            // I19B1 is already an extra barcode of another item, I19X, so using it as an item
            // number must be refused and no item row written.
            Exec("INSERT INTO t_bd_item_barcode (item_barcode, item_no) VALUES ('I19B1', 'I19X')");
            var page = Fill("I19B1", "I19香蕉");
            Click(page);
            Assert.True(SiteHarness.ScriptContains(page, "该货号在附加条码中已经存在"));
            Assert.Empty(Query("SELECT * FROM t_bd_item_info WHERE item_no = 'I19B1'").Rows);
        }

        [Fact]
        public void ExpiryRemindersThatDoNotFallAreRefusedBeforeTheItemIsSaved()
        {
            var page = Fill("I19R1", "I19枣");
            // Reminder days must fall from first to second to third; 10 then 20 rises, so the save
            // stops before any row is written.
            C<TextBox>(page, "txtFirst_remind").Text = "10";
            C<TextBox>(page, "txtSecond_remind").Text = "20";
            Click(page);
            Assert.True(SiteHarness.ScriptContains(page, "一级>二级>三级"));
            Assert.Empty(Query("SELECT * FROM t_bd_item_info WHERE item_no = 'I19R1'").Rows);
        }

        [Fact]
        public void OnlyALastLevelClassIsTakenWhenTheSettingAsksForIt()
        {
            // With item_cls_end on, only a class without children may be chosen; adding I1901
            // gives I19 a child, so the card's class I19 is refused.
            SetSys("item_cls_end", "1");
            Exec("INSERT INTO t_bd_item_cls (item_clsno, item_clsname) VALUES ('I1901', N'I19子类')");
            var page = Fill("I19C1", "I19梨");
            Click(page);
            Assert.True(SiteHarness.ScriptContains(page, "只能选择末级类别"));
            Assert.Empty(Query("SELECT * FROM t_bd_item_info WHERE item_no = 'I19C1'").Rows);
        }
    }
}
