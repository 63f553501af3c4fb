/*
 * Drives the new-item application page by setting its controls and calling its save handler, then
 * checks t_bd_appitem_info, t_bd_item_info and t_pc_branch_price directly. The constructor seeds a
 * class, a brand, a head-office supplier I34S granted to 0000, a franchise supplier I34T granted
 * to I34F, and the branches I34H and I34F. CleanUp removes all of that and every I34 item and
 * application. Open prepares the page as branch I34H, Fill builds a new application on it, and
 * Applied inserts a stored application so the edit and approval tests can start from existing
 * data.
 */
using System;
using System.Data;
using System.Web.UI.WebControls;
using Xunit;
using static JalviNo.Tests.Db;

namespace JalviNo.Tests.Site.Item
{
    /// <summary>
    /// The new-item application (ProCode_Bas_BasItemImputApp) through its own save handler: applied, edited, approved on
    /// saving when the setting asks for it, and refused.
    /// </summary>
    public class ItemAppTests : SettingsPage
    {
        public ItemAppTests()
        {
            // Clean first, so rows left by an aborted run do not collide with the inserts below.
            CleanUp();
            Exec("INSERT INTO t_bd_item_cls (item_clsno, item_clsname) VALUES ('I34', N'I34类')");
            Exec("INSERT INTO t_bd_item_brand (item_brand, item_brandname) VALUES ('I34', N'I34牌')");
            // I34S is granted to 0000 and I34T only to I34F. The head-office supplier test depends
            // on that difference.
            Exec(@"INSERT INTO t_bd_supcust_info (supcust_no, sup_name, supcust_flag, branch_grant) VALUES ('I34S', N'I34总部供应商', 'S', '0000');
                   INSERT INTO t_bd_supcust_info (supcust_no, sup_name, supcust_flag, branch_grant) VALUES ('I34T', N'I34加盟供应商', 'S', 'I34F')");
            // trade_type 0 makes I34H a head-office branch and 1 makes I34F a franchise branch;
            // both have branch_header 0000.
            Exec(@"INSERT INTO t_bd_branch_info (branch_no, branch_name, trade_type, branch_header) VALUES ('I34H', N'I34总部', '0', '0000');
                   INSERT INTO t_bd_branch_info (branch_no, branch_name, trade_type, branch_header) VALUES ('I34F', N'I34加盟店', '1', '0000')");
        }

        public override void Dispose()
        {
            CleanUp();
            base.Dispose();
        }

        private static void CleanUp()
        {
            // Application, item and branch-price rows are deleted first, then the class, brand,
            // suppliers and branches that those rows name.
            Exec("DELETE FROM t_bd_appitem_info WHERE item_no LIKE 'I34%'");
            Exec("DELETE FROM t_bd_item_info WHERE item_no LIKE 'I34%'");
            Exec("DELETE FROM t_pc_branch_price WHERE item_no LIKE 'I34%'");
            Exec("DELETE FROM t_bd_item_cls WHERE item_clsno = 'I34'");
            Exec("DELETE FROM t_bd_item_brand WHERE item_brand = 'I34'");
            Exec("DELETE FROM t_bd_supcust_info WHERE supcust_no IN ('I34S', 'I34T')");
            Exec("DELETE FROM t_bd_branch_info WHERE branch_no IN ('I34H', 'I34F')");
        }

        /// <summary>The page opened at head-office branch I34H, with the list items of its markup.</summary>
        private static ProCode_Bas_BasItemImputApp Open(string query)
        {
            // The callback runs while the page opens. It sets the login branch to I34H and fills
            // the drop-down lists with the item values of the markup.
            var page = Open<ProCode_Bas_BasItemImputApp>("BasItemImputApp.aspx", p =>
            {
                JalviNo.CalteNo.PublicComponent.GlobalContext.Gvar.Value.LoginBranchNo = "I34H";
                Items(p, "ddlItemType", "0", "1", "2", "3", "A");
                Items(p, "ddlMeasureFlag", "0", "1", "2");
                Items(p, "ddlSaleFlag", "0", "1", "2", "3");
                Items(p, "ddlListStockType", "B", "P");
                Items(p, "ddlListDpfmType", "0", "1");
                foreach (string code in new[] { "txtBranch", "txtSupNo", "txtItemCls" })
                {
                    // Each code picker gets OnInit through SiteHarness.Call, so it is initialised
                    // as on a request before its objNo and objName boxes are set or read.
                    SiteHarness.Call(C<Controls_UCBaseCode>(p, code), "OnInit", EventArgs.Empty);
                }
            }, "menuId=I34&" + query);
            return page;
        }

        /// <summary>A new application filled in, applied for by the given branch.</summary>
        private static ProCode_Bas_BasItemImputApp Fill(string itemNo, string name, string supplier = "I34S", string branch = "I34H")
        {
            // type=1 opens the page for a new application; the other tests use type=3 with item_no
            // to open a stored one.
            var page = Open("type=1");
            C<TextBox>(page, "txtItemNo").Text = itemNo;
            C<TextBox>(page, "txtItemName").Text = name;
            // The sub number is built from the item number, for example I34A1S, so each
            // application gets its own sub number.
            C<TextBox>(page, "txtSubNo").Text = itemNo + "S";
            C<TextBox>(page, "txtBranchNo").Text = branch;
            C<Controls_UCBaseCode>(page, "txtBranch").objNo.Text = "I34";
            C<Controls_UCBaseCode>(page, "txtSupNo").objNo.Text = supplier;
            C<Controls_UCBaseCode>(page, "txtItemCls").objNo.Text = "I34";
            C<TextBox>(page, "txtPurchaseSpec").Text = "1";
            C<TextBox>(page, "txtPrice").Text = "5";
            C<TextBox>(page, "txtSalePrice").Text = "8";
            return page;
        }

        /// <summary>
        /// Inserts an application row directly, with class and brand I34, supplier I34S, branch
        /// I34H, purchase price 5, sale price 8 and operator 1001. The caller chooses the
        /// approve_flag.
        /// </summary>
        private static void Applied(string itemNo, string name, string approveFlag)
        {
            Exec(@"INSERT INTO t_bd_appitem_info (item_no, item_name, item_subno, item_clsno, item_brand, main_supcust, app_branch_no, purchase_spec,
                       price, sale_price, combine_sta, measure_flag, sale_flag, stock_type, dpfm_type, oper_id, build_date, approve_flag)
                   VALUES (@no, @name, @no, 'I34', 'I34', 'I34S', 'I34H', 1, 5, 8, '0', '0', '0', 'B', '0', '1001', GETDATE(), @flag)",
                P("@no", itemNo), P("@name", name), P("@flag", approveFlag));
        }

        [Fact]
        public void AnApplicationIsSavedUnapprovedAndItsNumberIsNotAppliedForTwice()
        {
            var page = Fill("I34A1", "I34苹果");
            Click(page);
            // The application is read back by item number; exactly one row must exist.
            DataTable app = Query("SELECT item_name, item_rem, app_branch_no, oper_id, sale_price, approve_flag FROM t_bd_appitem_info WHERE item_no = 'I34A1'");
            Assert.Equal(1, app.Rows.Count);
            // The expected remark I34PG is derived by the page from the name I34苹果; it is compared
            // after trimming.
            Assert.Equal("I34PG", app.Rows[0]["item_rem"].ToString().Trim());
            Assert.Equal("I34H", app.Rows[0]["app_branch_no"].ToString().Trim());
            // oper_id records the test operator who saved. approve_flag 0, together with no row in
            // t_bd_item_info, shows the application was not approved.
            Assert.Equal(OperId, app.Rows[0]["oper_id"].ToString().Trim());
            Assert.Equal(8m, Convert.ToDecimal(app.Rows[0]["sale_price"]));
            Assert.Equal("0", app.Rows[0]["approve_flag"].ToString());
            Assert.Empty(Query("SELECT * FROM t_bd_item_info WHERE item_no = 'I34A1'").Rows);
            Assert.Contains(Log(), l => l.Contains("新增新品申请[I34A1]"));

            // The same item number with another name: the save must be refused with the
            // duplicate-number message, and the stored name must stay I34苹果.
            page = Fill("I34A1", "I34香蕉");
            Click(page);
            Assert.True(SiteHarness.ScriptContains(page, "该货号在新品申请单中已经存在"));
            Assert.Equal("I34苹果", Query("SELECT item_name FROM t_bd_appitem_info WHERE item_no = 'I34A1'").Rows[0][0]);
        }

        [Fact]
        public void ARateConsignmentApplicationWithABlankRateIsSavedAndOpensAsRateConsignment()
        {
            var page = Fill("I34K1", "I34柿");
            // 扣率代销 is typed with a blank rate. It is expected to be stored as item_sup_flag F and
            // shown again as 扣率代销 when the application is reopened.
            C<TextBox>(page, "txtSupFlag").Text = "扣率代销";
            C<TextBox>(page, "txtCombRate").Text = "";
            Click(page);
            Assert.Equal("F", Query("SELECT item_sup_flag FROM t_bd_appitem_info WHERE item_no = 'I34K1'").Rows[0][0].ToString().Trim());

            page = Open("type=3&item_no=I34K1");
            Assert.Equal("扣率代销", C<TextBox>(page, "txtSupFlag").Text);
        }

        [Fact]
        public void AnApplicationIsOpenedWithItsNamesAndEdited()
        {
            Applied("I34E1", "I34梨", "0");
            var page = Open("type=3&item_no=I34E1");
            // The stored codes are expected to open with their names: the class name, the supplier
            // name, and 系统管理员 for operator 1001.
            Assert.Equal("I34类", C<Controls_UCBaseCode>(page, "txtItemCls").objName.Text);
            Assert.Equal("I34总部供应商", C<Controls_UCBaseCode>(page, "txtSupNo").objName.Text);
            Assert.Equal("系统管理员", C<TextBox>(page, "txtBuildMan").Text);

            C<TextBox>(page, "txtSalePrice").Text = "9.5";
            // After the edit, modify_oper_id gets the test operator while oper_id keeps 1001 from
            // the insert, so editing does not rewrite who applied.
            Click(page);
            DataTable app = Query("SELECT sale_price, modify_oper_id, oper_id FROM t_bd_appitem_info WHERE item_no = 'I34E1'");
            Assert.Equal(9.5m, Convert.ToDecimal(app.Rows[0]["sale_price"]));
            Assert.Equal(OperId, app.Rows[0]["modify_oper_id"].ToString().Trim());
            Assert.Equal("1001", app.Rows[0]["oper_id"].ToString().Trim());
        }

        [Fact]
        public void WithAutoApprovalAFranchiseApplicationBecomesAnItemAtItsOwnInPrice()
        {
            // new_item_app 1 makes saving also approve. With gys_inprice_bygoods also 1, a
            // t_pc_branch_price row for I34F is expected at the application's price of 5.
            SetSys("new_item_app", "1");
            SetSys("gys_inprice_bygoods", "1");
            // A franchise application: supplier I34T and applying branch I34F.
            var page = Fill("I34A2", "I34橙", "I34T", "I34F");
            Click(page);
            DataTable item = Query("SELECT item_name, main_supcust, price, sale_price FROM t_bd_item_info WHERE item_no = 'I34A2'");
            Assert.Equal(1, item.Rows.Count);
            Assert.Equal("I34T", item.Rows[0]["main_supcust"].ToString().Trim());
            Assert.Equal(8m, Convert.ToDecimal(item.Rows[0]["sale_price"]));
            Assert.Equal("1", Query("SELECT approve_flag FROM t_bd_appitem_info WHERE item_no = 'I34A2'").Rows[0][0].ToString());
            DataTable price = Query("SELECT price FROM t_pc_branch_price WHERE branch_no = 'I34F' AND item_no = 'I34A2'");
            Assert.Equal(5m, Convert.ToDecimal(price.Rows[0]["price"]));
        }

        [Fact]
        public void AnApprovedApplicationIsNotApprovedAgain()
        {
            SetSys("new_item_app", "1");
            SetSys("bd_repeat_itemname", "1");
            // The application is stored already approved, and an item with the same number and
            // name already exists with sale price 8.
            Applied("I34R1", "I34桃", "1");
            Exec("INSERT INTO t_bd_item_info (item_no, item_name, sale_price) VALUES ('I34R1', N'I34桃', 8)");
            var page = Open("type=3&item_no=I34R1");
            C<TextBox>(page, "txtSalePrice").Text = "9";
            Click(page);
            // With auto-approval on, saving reports 审核失败, and the item keeps sale price 8 although
            // 9 was typed.
            Assert.True(SiteHarness.ScriptContains(page, "自动审核未通过：审核失败"));
            Assert.Equal(8m, Convert.ToDecimal(Query("SELECT sale_price FROM t_bd_item_info WHERE item_no = 'I34R1'").Rows[0][0]));
        }

        [Fact]
        public void ASubNumberOfAnotherApplicationIsReportedButNotTheApplicationsOwn()
        {
            Applied("I34E2", "I34杏", "0");
            var page = Open("type=1");
            // Applied stores I34E2 with sub number I34E2. Without its own item number, that sub
            // number is found and 2 is returned; passing I34E2 as the application's own number
            // excludes it and gives 0.
            Assert.Equal(2, page.ExistSubNo("I34E2", ""));
            Assert.Equal(0, page.ExistSubNo("I34E2", "I34E2"));
        }

        [Fact]
        public void AHeadOfficeApplicationTakesOnlyAHeadOfficeSupplier()
        {
            // Fill's default branch is head office I34H, but I34T is granted only to I34F. The
            // save is therefore refused and no application row is written.
            var page = Fill("I34A3", "I34李", "I34T");
            Click(page);
            Assert.True(SiteHarness.ScriptContains(page, "机构[I34H]没有供应商权限或供应商I34T不属于总部"));
            Assert.Empty(Query("SELECT * FROM t_bd_appitem_info WHERE item_no = 'I34A3'").Rows);
        }
    }
}
