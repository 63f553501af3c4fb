/*
 * Lets an administrator turn three display settings on or off and pick a colour for each, kept as
 * the system values isSysColor, show_not_print_style and sheet_selected_style. On the first load
 * Show reads each value into a Y/N radio pair and a colour input; on save, Save writes each value
 * back as "0" when off or "1/<colour>" when on and logs one operation entry per setting. Show runs
 * only on the first load so that the posted radio and colour values reach Save unchanged.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using EVMETOR.Common;
using EVMETOR.ISHOP4.DAL;
using EVMETOR.ISHOP4.BLL;

public class ProCode_Adm_AppearanceSetting : BasePage
{
    protected UpdatePanel UpdatePanel1;
    protected RadioButton rdoSysColorY;
    protected RadioButton rdoSysColorN;
    protected HtmlGenericControl sysCol;
    protected HtmlInputHidden colorHide;
    protected RadioButton rdoSheetNotPrintColorY;
    protected RadioButton rdoSheetNotPrintColorN;
    // Mono's System.Web has no HtmlInputGenericControl (a .NET 4.5 type), so a page declaring it cannot load there;
    // HtmlInputText carries the same Value of the colour inputs.
    protected HtmlInputText txtSheetNotPrintColor;
    protected RadioButton rdoSheetRowSelectedStyleY;
    protected RadioButton rdoSheetRowSelectedStyleN;
    protected HtmlInputText txtSheetRowSelectedStyle;
    protected Button btnSave;
    protected Button Button2;

    protected void Page_Load(object sender, EventArgs e)
    {
        // Registered on every request, postbacks included, so AjaxPro can serve client calls for
        // this page type at any time.
        AjaxPro.Utility.RegisterTypeForAjax(typeof(ProCode_Adm_AppearanceSetting), this.Page);

        if (!IsPostBack)
        {
            SaveCheck();
            Show();
        }

        // Registered outside the IsPostBack check so the client set-up script runs again after
        // every postback, the save included.
        BasePage.RegisterJs("initSysColorSet();SetDivHegith(0, '', 'divQuery',50);$('#divTree').height(window.screen.availHeight-window.screenTop - 80);", this.Page);
    }

    /// <summary>
    /// Any exception thrown by Save is shown with its message; settings written before the failure
    /// stay written.
    /// </summary>
    protected void btnSave_Click(object sender, EventArgs e)
    {
        try
        {
            Save();
            BasePage.Alert("保存成功！", this.Page);
        }
        catch (Exception err)
        {
            BasePage.Alert("保存失败！\n" + err.Message, this.Page);
        }
    }

    /// <summary>
    /// Returns true without checking anything.
    /// </summary>
    bool SaveCheck()
    {

        return true;
    }

    private void Show()
    {
        try
        {
            string tmpStr = PubClass.GetSystemValue("isSysColor", "0");
            // isSysColor holds "0" when off, or a flag and colour such as "1/#3366CC"; the part
            // after '/' is loaded into colorHide whichever flag is stored.
            if (!tmpStr.Equals("0"))
            {
                string[] strArray = tmpStr.Split('/');
                if (strArray[0].Trim().Equals("1"))
                {
                    this.rdoSysColorY.Checked = true;
                    this.rdoSysColorN.Checked = false;

                    colorHide.Value = strArray[1];
                }
                else
                {
                    this.rdoSysColorY.Checked = false;
                    this.rdoSysColorN.Checked = true;
                    colorHide.Value = strArray[1];
                }
            }
            else
            {
                // Plain "0", also the value passed as the default, means off with no colour.
                this.rdoSysColorY.Checked = false;
                this.rdoSysColorN.Checked = true;
                this.colorHide.Value = string.Empty;
            }

            // The controls start at off with #FFA200 and switch on only for exactly two '/' parts
            // whose first is "1": "1/#FF0000" gives on with #FF0000, while "0/" or "1" keep the
            // starting state.
            string showNotPrintStyle = PubClass.GetSystemValue("show_not_print_style", "0/");
            this.rdoSheetNotPrintColorY.Checked = false;
            this.rdoSheetNotPrintColorN.Checked = true;
            this.txtSheetNotPrintColor.Value = "#FFA200";
            if (!string.IsNullOrEmpty(showNotPrintStyle))
            {
                string[] arrValue = showNotPrintStyle.Split('/');
                if (arrValue.Length == 2 && "1".Equals(arrValue[0]))
                {
                    this.rdoSheetNotPrintColorY.Checked = true;
                    this.rdoSheetNotPrintColorN.Checked = false;
                    this.txtSheetNotPrintColor.Value = arrValue[1];
                }
            }

            // Same parsing rule as show_not_print_style, applied to the row-selection colour.
            string sheetSelectedStyle = PubClass.GetSystemValue("sheet_selected_style", "0/");
            this.rdoSheetRowSelectedStyleY.Checked = false;
            this.rdoSheetRowSelectedStyleN.Checked = true;
            this.txtSheetRowSelectedStyle.Value = "#FFA200";
            if (!string.IsNullOrEmpty(sheetSelectedStyle))
            {
                string[] arrValue = sheetSelectedStyle.Split('/');
                if (arrValue.Length == 2 && "1".Equals(arrValue[0]))
                {
                    this.rdoSheetRowSelectedStyleY.Checked = true;
                    this.rdoSheetRowSelectedStyleN.Checked = false;
                    this.txtSheetRowSelectedStyle.Value = arrValue[1];
                }
            }

        }
        catch (Exception)
        {
            // Any exception while reading or splitting a value ends here with a single alert,
            // leaving the controls set as far as the code had got.
            ScriptManager.RegisterStartupScript(this.Page, this.GetType(), "SHOWd", "<script>alert('数据展示出错!');</script>", false);
        }
    }

    private void Save()
    {
        // ModifyValue stays empty for all three log entries; only Description changes, between the
        // enabled and disabled text.
        string ModuleName = "系统设置";
        string ModifyValue = ""; //修改为
        string OperType = "U"; //操作类型
        string Description = "";
        string TableName = "t_sys_system"; //表名

        string tmpStr = this.rdoSysColorY.Checked ? "1" : "0";
        string hex = this.colorHide.Value;
        // An empty hidden colour is stored as the word "default", so turning the option on with no
        // colour saves "1/default".
        if (string.IsNullOrEmpty(hex))
        {
            hex = "default";
        }
        // Off stores only "0" and drops the colour, so the next Show clears colorHide.
        tmpStr = (tmpStr == "1") ? tmpStr + "/" + hex : tmpStr;
        PubClass.SetSystemValue("isSysColor", tmpStr);
        Description = rdoSysColorY.Checked ? "启用" : "不启用";
        // Each setting is written and then logged before the next starts, so a failure partway
        // leaves earlier settings saved and logged.
        PubClass.GetOperLog(ModuleName, ModifyValue, OperType, Description, TableName, "后台数据库日志");


        string showNotPrintStyleValue = this.rdoSheetNotPrintColorY.Checked ? "1" : "0";
        string printColor = this.txtSheetNotPrintColor.Value;
        // An empty colour box still gives "1/", which Show splits into "1" and "" and so restores
        // as on with an empty colour.
        showNotPrintStyleValue = (showNotPrintStyleValue == "1") ? showNotPrintStyleValue + "/" + printColor : showNotPrintStyleValue;
        PubClass.SetSystemValue("show_not_print_style", showNotPrintStyleValue);
        Description = this.rdoSheetNotPrintColorY.Checked ? "启用" : "不启用";
        PubClass.GetOperLog(ModuleName, ModifyValue, OperType, Description, TableName, "后台数据库日志");

        string sheetSelectedStyleValue = this.rdoSheetRowSelectedStyleY.Checked ? "1" : "0";
        string selectColor = this.txtSheetRowSelectedStyle.Value;
        sheetSelectedStyleValue = (sheetSelectedStyleValue == "1") ? sheetSelectedStyleValue + "/" + selectColor : sheetSelectedStyleValue;
        PubClass.SetSystemValue("sheet_selected_style", sheetSelectedStyleValue);
        Description = this.rdoSheetRowSelectedStyleY.Checked ? "启用" : "不启用";
        PubClass.GetOperLog(ModuleName, ModifyValue, OperType, Description, TableName, "后台数据库日志");
    }
}
