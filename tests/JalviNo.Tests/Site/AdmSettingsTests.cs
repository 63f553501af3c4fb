/*
 * Drives the administration settings pages end to end against the test database. Each test opens a
 * page through the SettingsPage helpers, sets its controls and raises a save or another named
 * handler. It then checks the stored system values, the operation log entries and, by opening the
 * page a second time, that the stored values are shown again. Refusal tests check that a script
 * message is written and that neither the stored values nor the log change. Tests that insert rows
 * of their own remove them in a finally block, so later tests see the same tables.
 */
using System.Linq;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Xunit;
using static JalviNo.Tests.Db;

namespace JalviNo.Tests.Site
{
    /// <summary>
    /// Tests that depend on a prior system value set it with SetSys or delete its row with Exec, so
    /// their outcome does not hinge on what an earlier test saved.
    /// </summary>
    public class AdmSettingsTests : SettingsPage
    {
        [Fact]
        public void AppearanceSavesFlagAndColourAndShowsThemAgain()
        {
            var page = Open<ProCode_Adm_AppearanceSetting>("ProCode_Adm_AppearanceSetting.aspx");
            C<RadioButton>(page, "rdoSysColorY").Checked = true;
            C<RadioButton>(page, "rdoSysColorN").Checked = false;
            // An empty hidden colour is stored as 'default' beside the flag: flag Y plus colour ""
            // gives '1/default', as the first assertion below shows.
            C<HtmlInputHidden>(page, "colorHide").Value = "";
            C<RadioButton>(page, "rdoSheetNotPrintColorY").Checked = true;
            C<HtmlInputText>(page, "txtSheetNotPrintColor").Value = "#112233";
            C<RadioButton>(page, "rdoSheetRowSelectedStyleY").Checked = false;
            Click(page);

            // Stored values pack a switch and its colour as 'flag/colour'. A switched-off
            // row-selected style is stored as plain '0', with no colour part.
            Assert.Equal("1/default", Sys("isSysColor"));
            Assert.Equal("1/#112233", Sys("show_not_print_style"));
            Assert.Equal("0", Sys("sheet_selected_style"));
            // One log entry is written per switch, in save order. The third entry differs from the
            // first two because that style was saved off.
            Assert.Equal(new[] { "系统设置||启用", "系统设置||启用", "系统设置||不启用" }, Log());

            // This reopen loads from the stored values, so the checks below show that the saved
            // text is split back into the radio buttons and colour boxes.
            page = Open<ProCode_Adm_AppearanceSetting>("ProCode_Adm_AppearanceSetting.aspx");
            Assert.True(C<RadioButton>(page, "rdoSysColorY").Checked);
            Assert.Equal("default", C<HtmlInputHidden>(page, "colorHide").Value);
            Assert.True(C<RadioButton>(page, "rdoSheetNotPrintColorY").Checked);
            Assert.Equal("#112233", C<HtmlInputText>(page, "txtSheetNotPrintColor").Value);
            Assert.True(C<RadioButton>(page, "rdoSheetRowSelectedStyleN").Checked);
            // The style was stored as '0' with no colour part, yet the colour box shows '#FFA200',
            // a value this test never wrote.
            Assert.Equal("#FFA200", C<HtmlInputText>(page, "txtSheetRowSelectedStyle").Value);
        }

        [Fact]
        public void AGrantRowWithGrant1ZeroStopsTheSave()
        {
            // isSysColor starts at '0', so an unchanged '0' after the blocked click shows that
            // nothing was written.
            SetSys("isSysColor", "0");
            // The last argument is the grant1 value of the grant row the page is opened under, and
            // the returned button is the save button. With '0' it is disabled, and the click
            // stores nothing and logs nothing.
            Button btn = ClickAfterRights<ProCode_Adm_AppearanceSetting>("ProCode_Adm_AppearanceSetting.aspx", "0");
            Assert.False(btn.Enabled);
            Assert.Equal("0", Sys("isSysColor"));
            Assert.Empty(Log());

            // With grant1 '1' the same save runs and logs its three switch entries, as in the
            // first test.
            ClickAfterRights<ProCode_Adm_AppearanceSetting>("ProCode_Adm_AppearanceSetting.aspx", "1");
            Assert.Equal(3, Log().Count);
        }

        [Fact]
        public void PrintSavesOptionsAndTipsAndShowsThemAgain()
        {
            var page = Open<ProCode_Adm_PrintSetting>("PrintSetting.aspx");
            C<RadioButton>(page, "rdoPrintAutoWidthY").Checked = false;
            C<RadioButton>(page, "rdoPrintAutoLineY").Checked = true;
            C<RadioButton>(page, "rdoSheetPrintN").Checked = false;
            C<RadioButton>(page, "rdoSheetPrintY").Checked = true;
            // The font size is typed with spaces around it. It is stored trimmed as '15' but
            // logged as typed, as the entry at index 3 shows.
            C<TextBox>(page, "txtFontSize").Text = " 15 ";
            C<RadioButton>(page, "rdoPrintTipsN").Checked = false;
            C<RadioButton>(page, "rdoPrintTipsY").Checked = true;
            C<RadioButton>(page, "rdoPrintTipsOnly").Checked = false;
            C<RadioButton>(page, "rdoPrintTipsLimit").Checked = true;
            C<TextBox>(page, "txtPrintLimit").Text = "5";
            Click(page);

            // sheet_print_tips packs three parts as 'a/b/c': tips on, then 1 with the limit option
            // picked, then the limit count 5.
            Assert.Equal(new[] { "0", "1", "1", "15", "1/1/5" },
                new[] { Sys("isOpenAutoWitdh"), Sys("isOpenAutoLine"), Sys("PrtAfterApprove"), Sys("sheet_font_size"), Sys("sheet_print_tips") });
            Assert.Equal(5, Log().Count);
            Assert.Equal("系统设置|单据自定义打印明细中字体设置： 15 | 15 ", Log()[3]);

            page = Open<ProCode_Adm_PrintSetting>("PrintSetting.aspx");
            // rdoPrintAutoWidthY was cleared, so the N button comes back checked and the value is
            // stored as '0'.
            Assert.True(C<RadioButton>(page, "rdoPrintAutoWidthN").Checked);
            Assert.True(C<RadioButton>(page, "rdoPrintAutoLineY").Checked);
            Assert.True(C<RadioButton>(page, "rdoSheetPrintY").Checked);
            Assert.Equal("15", C<TextBox>(page, "txtFontSize").Text);
            Assert.True(C<RadioButton>(page, "rdoPrintTipsLimit").Checked);
            // The limit box comes back enabled together with the limit option being selected, and
            // it holds the saved count.
            Assert.True(C<TextBox>(page, "txtPrintLimit").Enabled);
            Assert.Equal("5", C<TextBox>(page, "txtPrintLimit").Text);
        }

        [Fact]
        public void AutoPosSavesTrimmedLinesLogsThemAsTypedAndShowsThemAgain()
        {
            var page = Open<ProCode_Adm_AutoPosSetting>("ProCode_Adm_AutoPosSetting.aspx");
            // The surrounding spaces are trimmed from the stored title but kept in log entry 0.
            C<TextBox>(page, "txtpos_prn_title").Text = " 自助店 ";
            C<TextBox>(page, "txtpos_prn_footer6").Text = "再见";
            Click(page);

            Assert.Equal("自助店", Sys("autopos_prn_title"));
            Assert.Equal("再见", Sys("autopos_prn_footer6"));
            // One save logs eight entries, even though only two boxes were edited.
            Assert.Equal(8, Log().Count);
            Assert.Equal("系统设置|小票标题： 自助店 | 自助店 ", Log()[0]);

            page = Open<ProCode_Adm_AutoPosSetting>("ProCode_Adm_AutoPosSetting.aspx");
            Assert.Equal("自助店", C<TextBox>(page, "txtpos_prn_title").Text);
            Assert.Equal("再见", C<TextBox>(page, "txtpos_prn_footer6").Text);
        }

        [Fact]
        public void AutoPosDefaultRestoresTheReceiptLinesAndLeavesThePaymentShop()
        {
            // A custom footer and a payment shop number are stored first, so the default action's
            // effect on each can be seen.
            SetSys("autopos_prn_footer", "再见");
            SetSys("sisspay_shopno", "T5SHOP");
            var page = Open<ProCode_Adm_AutoPosSetting>("ProCode_Adm_AutoPosSetting.aspx");
            // Passing a handler name raises that handler, here the default button, instead of the
            // save.
            Click(page, "btnDefault_Click");

            Assert.Equal("谢谢惠顾！", Sys("autopos_prn_footer"));
            Assert.Equal("谢谢惠顾！", C<TextBox>(page, "txtpos_prn_footer").Text);
            // The default action rewrites the receipt footer both in the store and in the box, but
            // sisspay_shopno keeps its prior value.
            Assert.Equal("T5SHOP", Sys("sisspay_shopno"));
        }

        [Fact]
        public void SheetSavesSwitchesAndScaleFormatAndShowsThemAgain()
        {
            var page = Open<ProCode_Adm_SheetSetting>("SheetSetting.aspx");
            C<RadioButton>(page, "rdoSheetAutoSaveN").Checked = true;
            C<RadioButton>(page, "rdoSheetApproveY").Checked = true;
            C<RadioButton>(page, "rdoSheetApproveN").Checked = false;
            C<TextBox>(page, "txtFreshNo").Text = "28";
            C<TextBox>(page, "txtFreshAmt").Text = "3";
            C<RadioButton>(page, "rdoCodeFmtY").Checked = true;
            C<RadioButton>(page, "rdoCodeFmtN").Checked = false;
            // pos_plu_id_format packs the code-format switch and the weight length as
            // 'flag/length', which gives '1/6' here.
            C<TextBox>(page, "txtWgtLen").Text = "6";
            Click(page);

            Assert.Equal(new[] { "0", "1", "28", "3", "1/6" },
                new[] { Sys("sheet_auto_save"), Sys("Prompt_approve"), Sys("pos_plu_freshno"), Sys("pos_plu_freshamt"), Sys("pos_plu_id_format") });
            // The save writes ten log entries, and the last one, at index 9, is for the
            // code-format switch.
            Assert.Equal(10, Log().Count);
            Assert.Equal("系统设置|条码格式为“标识+PLU码+重量”：启用|启用", Log()[9]);

            page = Open<ProCode_Adm_SheetSetting>("SheetSetting.aspx");
            Assert.True(C<RadioButton>(page, "rdoSheetAutoSaveN").Checked);
            Assert.Equal("28", C<TextBox>(page, "txtFreshNo").Text);
            Assert.True(C<RadioButton>(page, "rdoCodeFmtY").Checked);
            Assert.Equal("6", C<TextBox>(page, "txtWgtLen").Text);
        }

        [Fact]
        public void SheetDefaultsSwitchAutoSaveBackToYes()
        {
            // Auto-save starts off, so the default action has a value to switch back.
            SetSys("sheet_auto_save", "0");
            var page = Open<ProCode_Adm_SheetSetting>("SheetSetting.aspx");
            Click(page, "btnDefault_Click");
            Assert.True(C<RadioButton>(page, "rdoSheetAutoSaveY").Checked);
            // Saving after the default action writes '1', so the restored Y button is what the
            // save reads.
            Click(page);
            Assert.Equal("1", Sys("sheet_auto_save"));
        }

        [Fact]
        public void SheetRefusesAScaleFlagNotTwoLongAndAWeightLengthOutOfRange()
        {
            // A valid two-character flag is stored first, so the refusal can be shown to leave it
            // as it was.
            SetSys("pos_plu_freshno", "22");
            var page = Open<ProCode_Adm_SheetSetting>("SheetSetting.aspx");
            // '2' is one character long, and the save refuses it with a script message.
            C<TextBox>(page, "txtFreshNo").Text = "2";
            Click(page);
            Assert.True(SiteHarness.ScriptContains(page, "电子秤条码标识长度必须为2位"));

            page = Open<ProCode_Adm_SheetSetting>("SheetSetting.aspx");
            // A weight length of 10 lies outside the range the message names, and it is refused
            // the same way.
            C<RadioButton>(page, "rdoCodeFmtY").Checked = true;
            C<TextBox>(page, "txtWgtLen").Text = "10";
            Click(page);
            Assert.True(SiteHarness.ScriptContains(page, "重量长度值必须为1至9之间的数值"));
            // Neither refusal stored a value or wrote a log entry.
            Assert.Equal("22", Sys("pos_plu_freshno"));
            Assert.Empty(Log());
        }

        [Fact]
        public void AboutShowsTheDatabaseVersionAndTheLicenceDetailsWhileTheLicenceServerRefuses()
        {
            // With version '9.1' stored and the gray-version row removed, the version label reads
            // '9.1*'.
            SetSys("DataBase_Version", "9.1");
            SetSys("pos_upgrade_manage_func", "1|0");
            Exec("DELETE FROM t_sys_system WHERE sys_var_id = 'DataBase_Version_Gray'");
            // A request with a worker, as the host makes it: the page maps its till-program path from it.
            System.AppDomain.CurrentDomain.SetData(".appVPath", "/");
            // The '.appVPath' entry is where the hosting runtime reads the application's virtual
            // root, so paths on this request resolve from '/'.
            System.Web.HttpContext.Current = new System.Web.HttpContext(new SiteWorkerRequest("ProCode/Adm/ProCode_Adm_About.aspx"));
            SiteHarness.KeepConfig();
            var gvar = SiteHarness.LogIn(OperId);
            // LockUserMessage holds tab-separated fields, and the first three fill the user,
            // custom and area labels. A field with a bracketed prefix shows only the text after
            // it, so '[K1]代理B' is shown as '代理B'.
            gvar.LockUserMessage = "客户A\t[K1]代理B\t0755\t2024-01-01\t2024-02-01\t\t4\t2";
            var page = NewPage<ProCode_Adm_About>();
            // Page_Load is called directly on a page built with NewPage, so it runs under the
            // HttpContext set up above instead of going through Open.
            SiteHarness.Call(page, "Page_Load", page, System.EventArgs.Empty);

            Assert.Equal("9.1*", C<Label>(page, "lblVersion").Text);
            Assert.Equal("客户A", C<Label>(page, "lblUser").Text);
            Assert.Equal("代理B", C<Label>(page, "lblCustom").Text);
            Assert.Equal("0755", C<Label>(page, "lblArea").Text);
            // The licence server's refusal leaves the lock key blank.
            Assert.Equal("", C<Label>(page, "lblDogNumber").Text);
        }

        [Fact]
        public void PrivacySavesTheShowTypeAndTheHiddenDigitsAndShowsThemAgain()
        {
            var page = Open<JalviNo.CalteNo.Web.ProCode.Adm.PrivacySetting>("PrivacySetting.aspx");
            C<RadioButton>(page, "rdoHiddenY").Checked = false;
            // Choosing rdoShow stores nameOrPhone_ShowType as '2', and the six-digit switch stores
            // pos_hide_tel_six as '1'.
            C<RadioButton>(page, "rdoShow").Checked = true;
            C<RadioButton>(page, "rdotelsixHiddenY").Checked = true;
            Click(page);

            Assert.Equal("2", Sys("nameOrPhone_ShowType"));
            Assert.Equal("1", Sys("pos_hide_tel_six"));
            Assert.Equal("系统设置|会员姓名、手机号显示方式|显示", Log()[0]);
            // The save writes two entries, one per setting.
            Assert.Equal(2, Log().Count);

            page = Open<JalviNo.CalteNo.Web.ProCode.Adm.PrivacySetting>("PrivacySetting.aspx");
            Assert.True(C<RadioButton>(page, "rdoShow").Checked);
            Assert.False(C<RadioButton>(page, "rdoHiddenY").Checked);
            Assert.True(C<RadioButton>(page, "rdotelsixHiddenY").Checked);
        }

        /// <summary>The host's request for a page below the site root, mapping virtual paths into the site's folder.</summary>
        private class SiteWorkerRequest : System.Web.Hosting.SimpleWorkerRequest
        {
            /// <summary>
            /// Page path with a leading slash, returned as both the file path and the URI path.
            /// </summary>
            private readonly string _page;

            /// <summary>
            /// The base request receives the page's relative path, an empty query and a writer that
            /// collects the response output.
            /// </summary>
            public SiteWorkerRequest(string page) : base(page, "", new System.IO.StringWriter())
            {
                _page = "/" + page;
            }

            public override string GetFilePath() => _page;
            public override string GetUriPath() => _page;
            /// <summary>
            /// No extra path info follows the page name.
            /// </summary>
            public override string GetPathInfo() => "";
            /// <summary>
            /// Leading slashes are dropped before combining with SiteHarness.SiteRoot, so
            /// '/ProCode/x' resolves inside the site folder. Path.Combine would return a rooted
            /// second argument unchanged.
            /// </summary>
            public override string MapPath(string path) => System.IO.Path.Combine(SiteHarness.SiteRoot, path.TrimStart('/'));
        }

        /// <summary>
        /// The callback adds fixed items to ddlWeekType and ddlDisMode. Every SystemSetting test
        /// opens the page through here.
        /// </summary>
        private static ProCode_Adm_SystemSetting OpenSystemSetting()
        {
            return Open<ProCode_Adm_SystemSetting>("SystemSetting.aspx", p => { Items(p, "ddlWeekType", "1", "2"); Items(p, "ddlDisMode", "1", "2", "3"); });
        }

        [Fact]
        public void SystemSavesBatchAndServiceFeeKeepsTheBrandSchemeWhileBrandsHaveSubBrandsAndShowsThemAgain()
        {
            SetSys("brand_one_level_6bit", "0");
            SetSys("FeatureYearSeason", "0");
            // Records whether ESHOPFWF already existed, so the finally block deletes it only when
            // this test's save created it.
            bool feeItem = Query("SELECT item_no FROM t_bd_item_info WHERE item_no = 'ESHOPFWF'").Rows.Count > 0;
            // 'Q901' starts with 'Q9', which gives a brand with a sub brand. Because of that the
            // page keeps brand_one_level_6bit off even though rdoBrandNoY is checked.
            Exec("INSERT INTO t_bd_item_brand (item_brand, item_brandname) VALUES ('Q9', 'T5'), ('Q901', 'T5 sub')");
            try
            {
                var page = OpenSystemSetting();
                C<TextBox>(page, "txtSheetDate").Text = "45";
                // Each pair's ids are built as 'rdo' + name + 'Y' or 'N', and the loop checks Y
                // and clears N for all three switches.
                foreach (string r in new[] { "SheetFirstValibaleBatch", "ServiceFee", "BrandNo" })
                {
                    C<RadioButton>(page, "rdo" + r + "Y").Checked = true;
                    C<RadioButton>(page, "rdo" + r + "N").Checked = false;
                }
                Click(page);

                // Both scripts are written, the sub-brand message and the success message, so the
                // rest of the save goes ahead.
                Assert.True(SiteHarness.ScriptContains(page, "现有品牌存在多级情况"));
                Assert.True(SiteHarness.ScriptContains(page, "保存成功"));
                // brand_one_level_6bit stays '0' and no log entry starts with its text, while the
                // batch, query-day and service-fee values are stored.
                Assert.Equal(new[] { "0", "45", "1", "1" }, new[] { Sys("brand_one_level_6bit"), Sys("Query_Day"), Sys("SheetFirstValibaleBatch"), Sys("service_fee_func") });
                // Turning the service fee on leaves an ESHOPFWF item with its name set.
                Assert.Equal("服务费", Query("SELECT item_name FROM t_bd_item_info WHERE item_no = 'ESHOPFWF'").Rows[0][0]);
                Assert.Contains("系统设置|单据批次默认为最初的有效批次号|启用", Log());
                Assert.DoesNotContain(Log(), l => l.StartsWith("系统设置|品牌一级六位"));

                page = OpenSystemSetting();
                Assert.True(C<RadioButton>(page, "rdoSheetFirstValibaleBatchY").Checked);
                Assert.True(C<RadioButton>(page, "rdoServiceFeeY").Checked);
                // The brand switch comes back as N, matching the stored '0'.
                Assert.True(C<RadioButton>(page, "rdoBrandNoN").Checked);
                Assert.Equal("45", C<TextBox>(page, "txtSheetDate").Text);
            }
            finally
            {
                Exec("DELETE FROM t_bd_item_brand WHERE item_brand IN ('Q9', 'Q901')");
                if (!feeItem)
                {
                    Exec("DELETE FROM t_bd_item_info WHERE item_no = 'ESHOPFWF'");
                }
            }
        }

        [Fact]
        public void SystemRefusesToTurnYearSeasonOnForTheFirstTimeWhileItemsCarryAttribute8()
        {
            // The FeatureYearSeason row is deleted, so the switch is being turned on for the first
            // time.
            Exec("DELETE FROM t_sys_system WHERE sys_var_id = 'FeatureYearSeason'");
            // An item whose pro_code8 is set blocks that first enabling.
            Exec("INSERT INTO t_bd_item_info (item_no, item_name, pro_code8) VALUES ('T5YS1', 'T5', '2026')");
            try
            {
                var page = OpenSystemSetting();
                C<RadioButton>(page, "rdoFeatureYearSeasonY").Checked = true;
                C<RadioButton>(page, "rdoFeatureYearSeasonN").Checked = false;
                Click(page);
                Assert.True(SiteHarness.ScriptContains(page, "当前版本不支持启用年份季节功能"));
                // Sys gives null for the missing row, and the refusal keeps the row missing.
                Assert.Null(Sys("FeatureYearSeason"));
                Assert.Empty(Log());
            }
            finally
            {
                Exec("DELETE FROM t_bd_item_info WHERE item_no = 'T5YS1'");
            }
        }

        [Fact]
        public void SystemShowsTheSavedWeChatPayBoxesAgainAndASecondSaveKeepsThem()
        {
            // The box ids are in the same order as the stored keys checked at the end.
            string[] boxes = { "txtWGZH", "txtWSHH", "txtWAPI", "txtWAddr" };
            var page = OpenSystemSetting();
            foreach (string box in boxes)
            {
                C<TextBox>(page, box).Text = box + "9";
            }
            Click(page);

            page = OpenSystemSetting();
            // After the reopen, each box shows its saved text.
            Assert.Equal(boxes.Select(b => b + "9"), boxes.Select(b => C<TextBox>(page, b).Text));
            // A second save of the reopened page stores the same four values, so the boxes survive
            // a round trip through two saves.
            Click(page);
            Assert.Equal(boxes.Select(b => b + "9"), new[] { "wzf_appid", "wzf_mch_id", "wzf_paternerkey", "wzf_wxpay_serverip" }.Select(Sys));
        }

        [Fact]
        public void SystemWithoutADateMaskShowsTheLaterSettingsAndAWidthThatIsNoNumberIsStoredAsTheBuiltInOne()
        {
            // Without a DateMask row the date list falls back to 'yyyy/MM/dd', and the rate mask
            // stored after it is still shown.
            Exec("DELETE FROM t_sys_system WHERE sys_var_id = 'DateMask'");
            SetSys("RateMask", "#,###,###,##0.000");
            var page = OpenSystemSetting();
            Assert.Equal("yyyy/MM/dd", C<DropDownList>(page, "ddlDateFormt").SelectedValue);
            Assert.Equal("#,###,###,##0.000", C<DropDownList>(page, "ddlRateFormt").SelectedValue);

            C<CheckBox>(page, "cbxShowItemNo").Checked = true;
            // 'wide' is not a number. The switch is still stored as '1', and after a reopen the
            // width box shows '110'.
            C<TextBox>(page, "txtWidthItemNo").Text = "wide";
            Click(page);
            Assert.Equal("1", Sys("itemselect_itemNo"));
            Assert.Equal("110", C<TextBox>(OpenSystemSetting(), "txtWidthItemNo").Text);
        }

        [Fact]
        public void SeamlessQueryTestsTheDatabaseStoresItsLoginEncryptedAndShowsItAgain()
        {
            var page = Open<JalviNo.CalteNo.Web.ProCode.Adm.SeamlessQuerySet>("SeamlessQuerySet.aspx");
            // Index 1 of ddlDisMode is picked, and its value is what sys_prodid stores.
            C<DropDownList>(page, "ddlDisMode").SelectedIndex = 1;
            C<TextBox>(page, "txtIPAdress").Text = "127.0.0.1";
            C<TextBox>(page, "txtPort").Text = "1433";
            C<TextBox>(page, "txtUseName").Text = "sa";
            C<TextBox>(page, "txtPassword").Text = "sa";
            C<TextBox>(page, "txtServerName").Text = "jalvino";
            Click(page);

            Assert.Equal(C<DropDownList>(page, "ddlDisMode").Items[1].Value, Sys("sys_prodid"));
            Assert.Equal("jalvino", Sys("prodid_svname"));
            // The stored IP differs from the typed one, and DESDecrypt of each of the four keys
            // gives back the typed value, so these four keys are stored encrypted.
            Assert.NotEqual("127.0.0.1", Sys("prodid_ip"));
            Assert.Equal(new[] { "127.0.0.1", "1433", "sa", "sa" },
                new[] { "prodid_ip", "prodid_port", "prodid_name", "prodid_pwd" }.Select(k => JalviNo.CalteNo.Common.PubClass.DESDecrypt(Sys(k))));

            page = Open<JalviNo.CalteNo.Web.ProCode.Adm.SeamlessQuerySet>("SeamlessQuerySet.aspx");
            Assert.Equal(1, C<DropDownList>(page, "ddlDisMode").SelectedIndex);
            // On reopen the encrypted IP goes into txtEncIP, and the IP box is in password mode.
            Assert.Equal(Sys("prodid_ip"), C<TextBox>(page, "txtEncIP").Text);
            Assert.Equal(TextBoxMode.Password, C<TextBox>(page, "txtIPAdress").TextMode);
            Assert.Equal("jalvino", C<TextBox>(page, "txtServerName").Text);
        }

        [Fact]
        public void SeamlessQueryRefusesAnIncompleteLoginAndAnUnreachableServer()
        {
            // prodid_svname holds 'old', so the failed save can be shown to keep it.
            SetSys("prodid_svname", "old");
            var page = Open<JalviNo.CalteNo.Web.ProCode.Adm.SeamlessQuerySet>("SeamlessQuerySet.aspx");
            // An empty server name makes the login details incomplete.
            C<TextBox>(page, "txtServerName").Text = "";
            Click(page);
            Assert.True(SiteHarness.ScriptContains(page, "数据库连接信息不全"));

            page = Open<JalviNo.CalteNo.Web.ProCode.Adm.SeamlessQuerySet>("SeamlessQuerySet.aspx");
            // The details are complete but use port 1. The save then writes no success message,
            // and prodid_svname keeps 'old'.
            foreach (var pair in new[] { ("txtIPAdress", "127.0.0.1"), ("txtPort", "1"), ("txtUseName", "sa"), ("txtPassword", "sa"), ("txtServerName", "jalvino") })
            {
                C<TextBox>(page, pair.Item1).Text = pair.Item2;
            }
            Click(page);
            Assert.False(SiteHarness.ScriptContains(page, "保存成功"));
            Assert.Equal("old", Sys("prodid_svname"));
        }

        [Fact]
        public void OperatorStopListsOnlineConnectionsRefusesTheOwnSessionAndKicksAnother()
        {
            // Rows with a 'T5' guid prefix are removed both before and after, so an earlier run
            // leaves none behind.
            Exec("DELETE FROM t_sys_connection WHERE guid LIKE 'T5%'");
            // There are three connections: PC-A1 and PC-A2 both start with 'PC-A', and T5SELF
            // belongs to the test's own operator.
            foreach (var c in new[] { ("T5G1", "T5A", "PC-A1"), ("T5G2", "T5B", "PC-B"), ("T5SELF", OperId, "PC-A2") })
            {
                Exec("INSERT INTO t_sys_connection (guid, branch_no, oper_id, ip_addr, login_time) VALUES (@g, '0001', @o, @ip, @t)",
                    P("@g", c.Item1), P("@o", c.Item2), P("@ip", c.Item3), P("@t", System.DateTime.Now));
            }
            try
            {
                var page = Open<ProCode_Adm_OperatorStop>("OperatorStop.aspx");
                // OperGuid marks T5SELF as the current session, and the kick refuses to remove
                // that one.
                JalviNo.CalteNo.PublicComponent.GlobalContext.Gvar.Current.OperGuid = "T5SELF";
                var grid = C<EVMETOR.WebControlNew.GridViewEx>(page, "gvRpt");
                // 'PC-A' matches PC-A1 and PC-A2 but not PC-B, so two rows are listed.
                C<TextBox>(page, "txtComputer").Text = "PC-A";
                Click(page, "btnQuery_Click");
                Assert.Equal(2, grid.RowCount);
                Assert.Equal(new[] { "T5A", OperId }, grid.DtSource.Rows.Cast<System.Data.DataRow>().Select(r => r["oper_id"].ToString()).OrderBy(o => o));

                // hidFlowId carries the guid, branch and operator joined by tabs.
                C<TextBox>(page, "hidFlowId").Text = "T5SELF\t0001\t" + OperId;
                Click(page, "btnDelect_Click");
                Assert.True(SiteHarness.ScriptContains(page, "不能踢出当前账号"));

                C<TextBox>(page, "hidFlowId").Text = "T5G1\t0001\tT5A";
                Click(page, "btnDelect_Click");
                Assert.True(SiteHarness.ScriptContains(page, "踢出成功"));
                // After the kick the grid lists only T5SELF: T5G1 is gone, and T5G2 never matched
                // the computer filter.
                Assert.Equal(new[] { "T5SELF" }, grid.DtSource.Rows.Cast<System.Data.DataRow>().Select(r => r["guid"].ToString()));
                // Exactly one entry is logged, naming branch 0000 for the kicking operator and
                // 0001 with T5A for the kicked one.
                Assert.Equal(new[] { "后台踢账号|操作员分店：0000,操作员oper_id:" + OperId + ",被踢账号分店：0001,被踢账号oper_id：T5A|踢出账号" }, Log());
            }
            finally
            {
                Exec("DELETE FROM t_sys_connection WHERE guid LIKE 'T5%'");
            }
        }
    }
}
