using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Xunit;
using static JalviNo.Tests.Db;

namespace JalviNo.Tests.Site
{
    public class AdmSettingsTests : SettingsPage
    {
        [Fact]
        public void AppearanceSavesFlagAndColourAndShowsThemAgain()
        {
            var page = Open<ProCode_Adm_AppearanceSetting>("ProCode_Adm_AppearanceSetting.aspx");
            C<RadioButton>(page, "rdoSysColorY").Checked = true;
            C<RadioButton>(page, "rdoSysColorN").Checked = false;
            C<HtmlInputHidden>(page, "colorHide").Value = "";
            C<RadioButton>(page, "rdoSheetNotPrintColorY").Checked = true;
            C<HtmlInputText>(page, "txtSheetNotPrintColor").Value = "#112233";
            C<RadioButton>(page, "rdoSheetRowSelectedStyleY").Checked = false;
            Click(page);

            Assert.Equal("1/default", Sys("isSysColor"));
            Assert.Equal("1/#112233", Sys("show_not_print_style"));
            Assert.Equal("0", Sys("sheet_selected_style"));
            Assert.Equal(new[] { "系统设置||启用", "系统设置||启用", "系统设置||不启用" }, Log());

            page = Open<ProCode_Adm_AppearanceSetting>("ProCode_Adm_AppearanceSetting.aspx");
            Assert.True(C<RadioButton>(page, "rdoSysColorY").Checked);
            Assert.Equal("default", C<HtmlInputHidden>(page, "colorHide").Value);
            Assert.True(C<RadioButton>(page, "rdoSheetNotPrintColorY").Checked);
            Assert.Equal("#112233", C<HtmlInputText>(page, "txtSheetNotPrintColor").Value);
            Assert.True(C<RadioButton>(page, "rdoSheetRowSelectedStyleN").Checked);
            Assert.Equal("#FFA200", C<HtmlInputText>(page, "txtSheetRowSelectedStyle").Value);
        }

        [Fact]
        public void AGrantRowWithGrant1ZeroStopsTheSave()
        {
            SetSys("isSysColor", "0");
            Button btn = ClickAfterRights<ProCode_Adm_AppearanceSetting>("ProCode_Adm_AppearanceSetting.aspx", "0");
            Assert.False(btn.Enabled);
            Assert.Equal("0", Sys("isSysColor"));
            Assert.Empty(Log());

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
            C<TextBox>(page, "txtFontSize").Text = " 15 ";
            C<RadioButton>(page, "rdoPrintTipsN").Checked = false;
            C<RadioButton>(page, "rdoPrintTipsY").Checked = true;
            C<RadioButton>(page, "rdoPrintTipsOnly").Checked = false;
            C<RadioButton>(page, "rdoPrintTipsLimit").Checked = true;
            C<TextBox>(page, "txtPrintLimit").Text = "5";
            Click(page);

            Assert.Equal(new[] { "0", "1", "1", "15", "1/1/5" },
                new[] { Sys("isOpenAutoWitdh"), Sys("isOpenAutoLine"), Sys("PrtAfterApprove"), Sys("sheet_font_size"), Sys("sheet_print_tips") });
            Assert.Equal(5, Log().Count);
            Assert.Equal("系统设置|单据自定义打印明细中字体设置： 15 | 15 ", Log()[3]);

            page = Open<ProCode_Adm_PrintSetting>("PrintSetting.aspx");
            Assert.True(C<RadioButton>(page, "rdoPrintAutoWidthN").Checked);
            Assert.True(C<RadioButton>(page, "rdoPrintAutoLineY").Checked);
            Assert.True(C<RadioButton>(page, "rdoSheetPrintY").Checked);
            Assert.Equal("15", C<TextBox>(page, "txtFontSize").Text);
            Assert.True(C<RadioButton>(page, "rdoPrintTipsLimit").Checked);
            Assert.True(C<TextBox>(page, "txtPrintLimit").Enabled);
            Assert.Equal("5", C<TextBox>(page, "txtPrintLimit").Text);
        }

        [Fact]
        public void AutoPosSavesTrimmedLinesLogsThemAsTypedAndShowsThemAgain()
        {
            var page = Open<ProCode_Adm_AutoPosSetting>("ProCode_Adm_AutoPosSetting.aspx");
            C<TextBox>(page, "txtpos_prn_title").Text = " 自助店 ";
            C<TextBox>(page, "txtpos_prn_footer6").Text = "再见";
            Click(page);

            Assert.Equal("自助店", Sys("autopos_prn_title"));
            Assert.Equal("再见", Sys("autopos_prn_footer6"));
            Assert.Equal(8, Log().Count);
            Assert.Equal("系统设置|小票标题： 自助店 | 自助店 ", Log()[0]);

            page = Open<ProCode_Adm_AutoPosSetting>("ProCode_Adm_AutoPosSetting.aspx");
            Assert.Equal("自助店", C<TextBox>(page, "txtpos_prn_title").Text);
            Assert.Equal("再见", C<TextBox>(page, "txtpos_prn_footer6").Text);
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
            C<TextBox>(page, "txtWgtLen").Text = "6";
            Click(page);

            Assert.Equal(new[] { "0", "1", "28", "3", "1/6" },
                new[] { Sys("sheet_auto_save"), Sys("Prompt_approve"), Sys("pos_plu_freshno"), Sys("pos_plu_freshamt"), Sys("pos_plu_id_format") });
            Assert.Equal(10, Log().Count);
            Assert.Equal("系统设置|条码格式为“标识+PLU码+重量”：启用|启用", Log()[9]);

            page = Open<ProCode_Adm_SheetSetting>("SheetSetting.aspx");
            Assert.True(C<RadioButton>(page, "rdoSheetAutoSaveN").Checked);
            Assert.Equal("28", C<TextBox>(page, "txtFreshNo").Text);
            Assert.True(C<RadioButton>(page, "rdoCodeFmtY").Checked);
            Assert.Equal("6", C<TextBox>(page, "txtWgtLen").Text);
        }

        [Fact]
        public void SheetRefusesAScaleFlagNotTwoLongAndAWeightLengthOutOfRange()
        {
            SetSys("pos_plu_freshno", "22");
            var page = Open<ProCode_Adm_SheetSetting>("SheetSetting.aspx");
            C<TextBox>(page, "txtFreshNo").Text = "2";
            Click(page);
            Assert.True(SiteHarness.ScriptContains(page, "电子秤条码标识长度必须为2位"));

            page = Open<ProCode_Adm_SheetSetting>("SheetSetting.aspx");
            C<RadioButton>(page, "rdoCodeFmtY").Checked = true;
            C<TextBox>(page, "txtWgtLen").Text = "10";
            Click(page);
            Assert.True(SiteHarness.ScriptContains(page, "重量长度值必须为1至9之间的数值"));
            Assert.Equal("22", Sys("pos_plu_freshno"));
            Assert.Empty(Log());
        }

        [Fact]
        public void AboutShowsTheDatabaseVersionAndTheLicenceDetailsWhileTheLicenceServerRefuses()
        {
            SetSys("DataBase_Version", "9.1");
            SetSys("pos_upgrade_manage_func", "1|0");
            Exec("DELETE FROM t_sys_system WHERE sys_var_id = 'DataBase_Version_Gray'");
            // A request with a worker, as the host makes it: the page maps its till-program path from it.
            System.AppDomain.CurrentDomain.SetData(".appVPath", "/");
            System.Web.HttpContext.Current = new System.Web.HttpContext(new SiteWorkerRequest("ProCode/Adm/ProCode_Adm_About.aspx"));
            SiteHarness.KeepConfig();
            var gvar = SiteHarness.LogIn(OperId);
            gvar.LockUserMessage = "客户A\t[K1]代理B\t0755\t2024-01-01\t2024-02-01\t\t4\t2";
            var page = NewPage<ProCode_Adm_About>();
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
            C<RadioButton>(page, "rdoShow").Checked = true;
            C<RadioButton>(page, "rdotelsixHiddenY").Checked = true;
            Click(page);

            Assert.Equal("2", Sys("nameOrPhone_ShowType"));
            Assert.Equal("1", Sys("pos_hide_tel_six"));
            Assert.Equal("系统设置|会员姓名、手机号显示方式|显示", Log()[0]);
            Assert.Equal(2, Log().Count);

            page = Open<JalviNo.CalteNo.Web.ProCode.Adm.PrivacySetting>("PrivacySetting.aspx");
            Assert.True(C<RadioButton>(page, "rdoShow").Checked);
            Assert.False(C<RadioButton>(page, "rdoHiddenY").Checked);
            Assert.True(C<RadioButton>(page, "rdotelsixHiddenY").Checked);
        }

        /// <summary>The host's request for a page below the site root, mapping virtual paths into the site's folder.</summary>
        private class SiteWorkerRequest : System.Web.Hosting.SimpleWorkerRequest
        {
            private readonly string _page;

            public SiteWorkerRequest(string page) : base(page, "", new System.IO.StringWriter())
            {
                _page = "/" + page;
            }

            public override string GetFilePath() => _page;
            public override string GetUriPath() => _page;
            public override string GetPathInfo() => "";
            public override string MapPath(string path) => System.IO.Path.Combine(SiteHarness.SiteRoot, path.TrimStart('/'));
        }
    }
}
