/*
 * Exercises three item set-up pages by calling their handlers on pages opened through Open, whose
 * callback fills the list controls the page code reads. The constructor seeds I19Z1 with no
 * mnemonic and I19Z2 with "KEEP". The tests check that only the blank mnemonic is rebuilt, that a
 * tax code is stored only for an existing item, and that new-item defaults for class I19 are
 * refused until the class exists. CleanUp runs before and after each test and removes the tax
 * rows, the seeded items and the default set-up row of class I19.
 */
using System;
using System.Data;
using System.Web.UI.WebControls;
using Xunit;
using static JalviNo.Tests.Db;

namespace JalviNo.Tests.Site.Item
{
    /// <summary>
    /// The item set-up pages through their own handlers: mnemonic codes rebuilt, tax codes kept, new-item defaults.
    /// </summary>
    public class ItemSetupPagesTests : SettingsPage
    {
        public ItemSetupPagesTests()
        {
            CleanUp();
            Exec("INSERT INTO t_bd_item_info (item_no, item_name, item_rem) VALUES ('I19Z1', N'红苹果', NULL), ('I19Z2', N'香蕉', 'KEEP')");
        }

        public override void Dispose()
        {
            CleanUp();
            base.Dispose();
        }

        private static void CleanUp()
        {
            Exec("DELETE FROM t_bd_item_tax WHERE item_no LIKE 'I19%'");
            Exec("DELETE FROM t_bd_item_info WHERE item_no LIKE 'I19%'");
            Exec("DELETE FROM t_bd_item_setup WHERE item_no = 'default' AND item_clsno = 'I19'");
        }

        /// <summary>
        /// Gives a list the values "0" and "1" before selecting one, since SelectedValue must name
        /// an existing item.
        /// </summary>
        private static void Select(System.Web.UI.Page page, string list, string value)
        {
            var l = C<ListControl>(page, list);
            l.Items.Add(new ListItem("0", "0"));
            l.Items.Add(new ListItem("1", "1"));
            l.SelectedValue = value;
        }

        [Fact]
        public void BlankMnemonicCodesAreRebuiltFromTheNames()
        {
            var page = Open<ProCode_Bas_UpdateZJM>("UpdateZJM.aspx", p => { Select(p, "rbl", "0"); Select(p, "rb2", "0"); });
            SiteHarness.Call(page, "btn1_Click", page, EventArgs.Empty);
            // The mnemonic is built from the initials of the name's pinyin: 红苹果, hong ping guo,
            // gives HPG.
            Assert.Equal("HPG", Query("SELECT item_rem FROM t_bd_item_info WHERE item_no = 'I19Z1'").Rows[0][0].ToString().Trim());
            // A mnemonic that is already present is left as it was under these options.
            Assert.Equal("KEEP", Query("SELECT item_rem FROM t_bd_item_info WHERE item_no = 'I19Z2'").Rows[0][0].ToString().Trim());
        }

        [Fact]
        public void ATaxCodeIsKeptOnlyForAKnownItem()
        {
            var page = Open<ProCode_Bas_ItemTaxNoInput>("ItemTaxNoInput.aspx", null, "menuId=I19&item_no=");
            C<TextBox>(page, "txtitem_no").Text = "I19Z1";
            C<TextBox>(page, "txttax_no").Text = "1010101";
            Click(page);
            C<TextBox>(page, "txttax_no").Text = "1010102";
            Click(page);
            // Saving twice for the same item leaves the second code as the one read back.
            Assert.Equal("1010102", Query("SELECT tax_no FROM t_bd_item_tax WHERE item_no = 'I19Z1'").Rows[0][0].ToString().Trim());

            // An item number absent from t_bd_item_info is refused with a message and writes no
            // tax row.
            C<TextBox>(page, "txtitem_no").Text = "I19NONE";
            Click(page);
            Assert.True(SiteHarness.ScriptContains(page, "货号不存在或者无效"));
            Assert.Empty(Query("SELECT * FROM t_bd_item_tax WHERE item_no = 'I19NONE'").Rows);
        }

        [Fact]
        public void NewItemDefaultsAreSavedAndARefusedClassIsNot()
        {
            // No default row may exist yet, or the refusal check below could pass on old data.
            Assert.Empty(Query("SELECT * FROM t_bd_item_setup WHERE item_no = 'default'").Rows);
            var page = Open<ProCode_Bas_NewItemDefault>("NewItemDefault.aspx", p =>
            {
                foreach (string rdo in new[] { "rdoStock", "rdoChangePrice", "rdoPoint", "rdoBranchPrice", "rdoDiscount", "rdoPurchase", "rdoPosgive", "rdoPromotionFlag" })
                {
                    Select(p, rdo, "1");
                }
                Items(p, "ddlItemType", "0");
                // OnInit is called by hand on the three base-code user controls, so they are
                // initialised before the page reads them.
                SiteHarness.Call(C<Controls_UCBaseCode>(p, "txtItemCls"), "OnInit", EventArgs.Empty);
                SiteHarness.Call(C<Controls_UCBaseCode>(p, "txtSupNo"), "OnInit", EventArgs.Empty);
                SiteHarness.Call(C<Controls_UCBaseCode>(p, "txtBranch"), "OnInit", EventArgs.Empty);
            });
            // Class I19 is not yet in t_bd_item_cls, so this save is refused.
            C<Controls_UCBaseCode>(page, "txtItemCls").objNo.Text = "I19";
            Click(page, "btnInsert_Click");
            Assert.True(SiteHarness.ScriptContains(page, "不存在"));
            Assert.Empty(Query("SELECT * FROM t_bd_item_setup WHERE item_no = 'default'").Rows);

            // Once the class exists, the same page saves; the finally block removes the class
            // again even if an assertion fails.
            Exec("INSERT INTO t_bd_item_cls (item_clsno, item_clsname) VALUES ('I19', N'I19类')");
            try
            {
                C<TextBox>(page, "txtSalePrice").Text = "9.5";
                Click(page, "btnInsert_Click");
                DataTable row = Query("SELECT item_clsno, sale_price, item_stock FROM t_bd_item_setup WHERE item_no = 'default'");
                Assert.Equal("I19", row.Rows[0]["item_clsno"].ToString().Trim());
                // The row stores class I19 and the price typed in as "9.5".
                Assert.Equal(9.5m, Convert.ToDecimal(row.Rows[0]["sale_price"]));
            }
            finally
            {
                Exec("DELETE FROM t_bd_item_cls WHERE item_clsno = 'I19'");
            }
        }
    }
}
