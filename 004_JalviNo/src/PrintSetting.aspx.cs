/*
 * Edits document print options kept as system values: an auto-width switch (logged as automatic
 * page break), automatic line wrap, printing only after approval, a detail font size, and a print
 * prompt with an optional limit. Show reads them into radios and text boxes on the first request.
 * Save writes each one back and logs an entry per setting. The prompt setting is a single string
 * of the form enabled/mode/limit, and two CheckedChanged handlers enable or disable the prompt
 * sub-options while the user edits.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

public class ProCode_Adm_PrintSetting : BasePage
{
    #region Controls
    protected UpdatePanel UpdatePanel1;
    protected RadioButton rdoPrintAutoWidthY;
    protected RadioButton rdoPrintAutoWidthN;
    protected RadioButton rdoPrintAutoLineY;
    protected RadioButton rdoPrintAutoLineN;
    protected RadioButton rdoSheetPrintY;
    protected RadioButton rdoSheetPrintN;
    protected TextBox txtFontSize;
    protected RadioButton rdoPrintTipsY;
    protected RadioButton rdoPrintTipsN;
    protected RadioButton rdoPrintTipsOnly;
    protected RadioButton rdoPrintTipsLimit;
    protected TextBox txtPrintLimit;
    protected Button btnSave;
    protected Button btnExit;
    #endregion

    protected void Page_Load(object sender, EventArgs e)
    {

        AjaxPro.Utility.RegisterTypeForAjax(typeof(ProCode_Adm_PrintSetting), this.Page);
        // Filled only on the first request so that postbacks keep the user's selection for Save.
        if (!IsPostBack)
        {
            this.SaveCheck();
            Show();
        }
        RegisterJs("SetDivHegith(0, '', 'divQuery',50);$('#divTree').height(window.screen.availHeight-window.screenTop - 80);", this.Page);

    }

    protected void btnSave_Click(object sender, EventArgs e)
    {
        try
        {
            Save();

            Alert("保存成功！", this.Page);
        }
        catch (Exception ex)
        {
            Alert("保存失败！\n" + ex.Message, this.Page);

        }
    }
    private bool SaveCheck()
    {
        return true;
    }
    private void Show()
    {
        try
        {
            // The fallback is "1", so auto width is on when nothing is stored; only "1" counts as
            // on.
            if (PubClass.GetSystemValue("isOpenAutoWitdh", "1").Equals("1"))
            {
                this.rdoPrintAutoWidthY.Checked = true;
                this.rdoPrintAutoWidthN.Checked = false;
            }
            else
            {
                this.rdoPrintAutoWidthY.Checked = false;
                this.rdoPrintAutoWidthN.Checked = true;
            }

            // The fallback is "0", so line wrap stays off unless "1" is stored.
            if (PubClass.GetSystemValue("isOpenAutoLine", "0").Equals("1"))
            {
                this.rdoPrintAutoLineY.Checked = true;
                this.rdoPrintAutoLineN.Checked = false;
            }
            else
            {
                this.rdoPrintAutoLineY.Checked = false;
                this.rdoPrintAutoLineN.Checked = true;
            }
            // Only "0" means no approval requirement; any other stored value checks
            // rdoSheetPrintY.
            if (PubClass.GetSystemValue("PrtAfterApprove", "0").Equals("0"))
            {
                this.rdoSheetPrintN.Checked = true;
                this.rdoSheetPrintY.Checked = false;
            }
            else
            {
                this.rdoSheetPrintY.Checked = true;
                this.rdoSheetPrintN.Checked = false;
            }
            // The font size falls back to "13", and a stored empty string is also shown as "13".
            this.txtFontSize.Text = PubClass.GetSystemValue("sheet_font_size", "13");
            if (this.txtFontSize.Text == "")
            {
                this.txtFontSize.Text = "13";
            }
            // The value is split on '/'. "0//" gives ["0","",""] and turns prompts off. "1/0/0"
            // selects prompt only. "1/1/5" selects prompt with a limit and puts 5 in the limit
            // box.
            string[] value = PubClass.GetSystemValue("sheet_print_tips", "0//").Split('/');
            if ("0".Equals(value[0]))
            {
                this.rdoPrintTipsN.Checked = true;
                this.rdoPrintTipsY.Checked = false;
                // With prompts off, both sub-options and the limit box are disabled and the limit
                // shows "0".
                this.rdoPrintTipsOnly.Enabled = false;
                this.rdoPrintTipsLimit.Enabled = false;
                this.txtPrintLimit.Text = "0";
                this.txtPrintLimit.Enabled = false;
            }
            else
            {
                this.rdoPrintTipsY.Checked = true;
                this.rdoPrintTipsN.Checked = false;
                this.rdoPrintTipsOnly.Enabled = true;
                this.rdoPrintTipsLimit.Enabled = true;
                this.txtPrintLimit.Text = "0";
                // A value with no '/', such as "1", enables the sub-options here without checking
                // either one.
                if (value.Length > 1)
                {
                    if ("0".Equals(value[1]))
                    {
                        this.rdoPrintTipsOnly.Checked = true;
                        this.txtPrintLimit.Enabled = false;
                    }
                    else
                    {
                        this.txtPrintLimit.Enabled = true;
                        this.rdoPrintTipsLimit.Checked = true;
                        // The limit comes from the third field.
                        this.txtPrintLimit.Text = value[2];
                    }
                }
            }
        }
        catch (Exception)
        {
            ScriptManager.RegisterStartupScript(this.Page, this.GetType(), "SHOWd", "<script>alert('数据展示出错!');</script>", false);
        }
    }

    private void Save()
    {

        //保存操作员日志
        string SenderName = "系统设置";
        string LogText = "";
        #region 成功操作日志
        string OperType = "U";
        string extra = "";
        string OperTable = "t_sys_system";
        #endregion

        #region  修改打印自动换页
        LogText = "是否启用打印自动换页";
        // The isOpenAutoWitdh key is logged under the text about automatic page break.
        string isOpenAutoWitdh = this.rdoPrintAutoWidthY.Checked ? "1" : "0";
        PubClass.SetSystemValue("isOpenAutoWitdh", isOpenAutoWitdh);
        extra = this.rdoPrintAutoWidthY.Checked ? "启用" : "不启用";
        PubClass.GetOperLog(SenderName, LogText, OperType, extra, OperTable, "后台数据库日志");
        #endregion

        #region  修改打印自动换行
        LogText = "是否启用打印自动换行";
        string isOpenAutoLine = this.rdoPrintAutoLineY.Checked ? "1" : "0";
        PubClass.SetSystemValue("isOpenAutoLine", isOpenAutoLine);
        extra = this.rdoPrintAutoLineY.Checked ? "启用" : "不启用";
        PubClass.GetOperLog(SenderName, LogText, OperType, extra, OperTable, "后台数据库日志");
        #endregion

        #region  修改单据审核后才能打印
        // If neither radio is checked, PrtAfterApprove is not written.
        if (this.rdoSheetPrintN.Checked)
        {
            PubClass.SetSystemValue("PrtAfterApprove", "0");
        }
        else if (this.rdoSheetPrintY.Checked)
        {
            PubClass.SetSystemValue("PrtAfterApprove", "1");
        }
        LogText = "单据审核后才能打印:" + (rdoSheetPrintN.Checked ? "不启用" : "启用");
        extra = this.rdoSheetPrintN.Checked ? "不启用" : "启用";
        PubClass.GetOperLog(SenderName, LogText, OperType, extra, OperTable, "后台数据库日志");
        #endregion

        #region 修改自定义打印字体设置
        // The font size is stored trimmed with no numeric check, while the log uses the untrimmed
        // text.
        PubClass.SetSystemValue("sheet_font_size", this.txtFontSize.Text.Trim());
        LogText = "单据自定义打印明细中字体设置：" + this.txtFontSize.Text;
        extra = txtFontSize.Text;
        PubClass.GetOperLog(SenderName, LogText, OperType, extra, OperTable, "后台数据库日志");
        #endregion

        #region  打印时是否提示

        // If neither prompt radio is checked, sheet_print_tips is not written, but a log entry is
        // still added.
        if (rdoPrintTipsN.Checked)
        {
            PubClass.SetSystemValue("sheet_print_tips", "0//");
        }
        else if (rdoPrintTipsY.Checked)
        {
            // Builds enabled/mode/limit: mode "0" means prompt only and "1" means with limit. The
            // limit box text is written as it stands in either mode.
            PubClass.SetSystemValue("sheet_print_tips", string.Format("{0}/{1}/{2}",
                                    "1", (this.rdoPrintTipsOnly.Checked) ? "0" : "1", this.txtPrintLimit.Text));
        }
        LogText = "打印时提示:" + (rdoPrintTipsN.Checked ? "不启用" : "启用");
        extra = rdoPrintTipsN.Checked ? "不启用" : "启用";
        PubClass.GetOperLog(SenderName, LogText, OperType, extra, OperTable, "后台数据库日志");

        #endregion

    }

    protected void rdoPrintTipsY_CheckedChanged(object sender, EventArgs e)
    {
        // The limit option is reset first (disabled, limit "0", box disabled), so after any toggle
        // the limit must be chosen again.
        this.rdoPrintTipsLimit.Enabled = false;
        this.txtPrintLimit.Text = "0";
        this.txtPrintLimit.Enabled = false;
        if (rdoPrintTipsY.Checked)
        {
            // Turning prompts on enables both sub-options and preselects prompt only.
            this.rdoPrintTipsOnly.Enabled = true;
            this.rdoPrintTipsOnly.Checked = true;
            this.rdoPrintTipsLimit.Enabled = true;

        }
        else
        {
            // Turning prompts off disables prompt only but leaves it checked.
            this.rdoPrintTipsOnly.Enabled = false;
            this.rdoPrintTipsOnly.Checked = true;
        }
    }

    protected void rdoPrintTipsOnly_CheckedChanged(object sender, EventArgs e)
    {
        // Reads rdoPrintTipsLimit instead of the sender. The limit box is enabled and focused only
        // when the limit option is checked.
        if (this.rdoPrintTipsLimit.Checked)
        {
            this.txtPrintLimit.Enabled = true;
            this.txtPrintLimit.Focus();

        }
        else
        {
            this.txtPrintLimit.Enabled = false;
        }
    }
}
