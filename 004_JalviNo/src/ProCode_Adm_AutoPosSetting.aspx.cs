/*
 * Edits the eight receipt text lines kept as the system values autopos_prn_title,
 * autopos_prn_title1 and autopos_prn_footer through autopos_prn_footer6. Show loads each key into
 * its text box with a default value, Save writes the trimmed box text back and logs each change,
 * and SetDefault writes the defaults and then calls Show to refresh the boxes. The default texts
 * appear twice, in Show and in SetDefault, so a change to one list must be copied to the other.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using EVMETOR.Common;
using EVMETOR.ISHOP4.BLL;
using EVMETOR.ISHOP4.DAL;
using JalviNo.CalteNo.PublicComponent;

public class ProCode_Adm_AutoPosSetting : BasePage
{
    protected UpdatePanel UpdatePanel2;
    protected TextBox txtpos_prn_title;
    protected TextBox txtpos_prn_title1;
    protected TextBox txtpos_prn_footer;
    protected TextBox txtpos_prn_footer2;
    protected TextBox txtpos_prn_footer3;
    protected TextBox txtpos_prn_footer4;
    protected TextBox txtpos_prn_footer5;
    protected TextBox txtpos_prn_footer6;
    protected Button btnSave;
    protected Button btnDefault;
    protected Button Button2;
    protected TextBox hidDescription;
    protected TextBox hidModifyValue;

    protected void Page_Load(object sender, EventArgs e)
    {
        // Registered on every request so AjaxPro calls to this page type also work after
        // postbacks.
        AjaxPro.Utility.RegisterTypeForAjax(typeof(ProCode_Adm_AutoPosSetting), this.Page);
        // Show runs only on the first load; on a postback it would overwrite the posted text
        // before btnSave_Click reads it.
        if (!IsPostBack)
        {
            Show();
        }


        // Registered on every request so the div sizing script also runs after a save or reset
        // postback.
        BasePage.RegisterJs("SetDivHegith(0, '', 'divQuery',50);", this.Page);
    }

    protected void btnSave_Click(object sender, EventArgs e)
    {
        Save();
    }

    protected void btnDefault_Click(object sender, EventArgs e)
    {
        SetDefault();
    }

    public void Show()
    {
        try
        {
            // The title defaults to Constants.ProductSubFullName and the first two footers to
            // fixed thank-you and welcome-back texts; every other line defaults to blank.
            this.txtpos_prn_title.Text = PubClass.GetSystemValue("autopos_prn_title", Constants.ProductSubFullName);
            this.txtpos_prn_title1.Text = PubClass.GetSystemValue("autopos_prn_title1", "");
            this.txtpos_prn_footer.Text = PubClass.GetSystemValue("autopos_prn_footer", "谢谢惠顾！");
            this.txtpos_prn_footer2.Text = PubClass.GetSystemValue("autopos_prn_footer2", "欢迎下次光临！");
            this.txtpos_prn_footer3.Text = PubClass.GetSystemValue("autopos_prn_footer3", "");
            this.txtpos_prn_footer4.Text = PubClass.GetSystemValue("autopos_prn_footer4", "");
            this.txtpos_prn_footer5.Text = PubClass.GetSystemValue("autopos_prn_footer5", "");
            this.txtpos_prn_footer6.Text = PubClass.GetSystemValue("autopos_prn_footer6", "");
        }
        catch
        {
            // A failure while loading leaves later boxes unset and shows one alert registered
            // under the script key "SHOWd".
            ScriptManager.RegisterStartupScript(this.Page, this.GetType(), "SHOWd", "<script>alert('数据展示出错!');</script>", false);
        }
    }

    public void Save()
    {
        // Shared log fields; ModifyValue and Description are reassigned before each log call.
        string ModuleName = "系统设置";
        string ModifyValue = "";
        string OperType = "U";
        string Description = "";
        string TableName = "t_sys_system";
        try
        {
            // The stored value is trimmed but ModifyValue and Description use the untrimmed text,
            // so " Shop " is saved as "Shop" and logged with its spaces.
            PubClass.SetSystemValue("autopos_prn_title", this.txtpos_prn_title.Text.Trim());
            ModifyValue = "小票标题：" + this.txtpos_prn_title.Text;
            Description = this.txtpos_prn_title.Text;
            // Each key is written before its log entry and keys are handled in order, so an
            // exception stops at that point, leaves earlier keys saved and logged, and shows only
            // the generic failure alert.
            PubClass.GetOperLog(ModuleName, ModifyValue, OperType, Description, TableName, "后台数据库日志");
            PubClass.SetSystemValue("autopos_prn_title1", this.txtpos_prn_title1.Text.Trim());
            ModifyValue = "附加信息1：" + this.txtpos_prn_title1.Text;
            Description = this.txtpos_prn_title1.Text;
            PubClass.GetOperLog(ModuleName, ModifyValue, OperType, Description, TableName, "后台数据库日志");

            PubClass.SetSystemValue("autopos_prn_footer", this.txtpos_prn_footer.Text.Trim());
            ModifyValue = "票尾信息1：" + this.txtpos_prn_footer.Text;
            Description = this.txtpos_prn_footer.Text;
            PubClass.GetOperLog(ModuleName, ModifyValue, OperType, Description, TableName, "后台数据库日志");

            PubClass.SetSystemValue("autopos_prn_footer2", this.txtpos_prn_footer2.Text.Trim());
            ModifyValue = "票尾信息1：" + this.txtpos_prn_footer2.Text;
            Description = this.txtpos_prn_footer2.Text;
            PubClass.GetOperLog(ModuleName, ModifyValue, OperType, Description, TableName, "后台数据库日志");

            PubClass.SetSystemValue("autopos_prn_footer3", this.txtpos_prn_footer3.Text.Trim());
            ModifyValue = "票尾信息1：" + this.txtpos_prn_footer3.Text;
            Description = this.txtpos_prn_footer3.Text;
            PubClass.GetOperLog(ModuleName, ModifyValue, OperType, Description, TableName, "后台数据库日志");

            PubClass.SetSystemValue("autopos_prn_footer4", this.txtpos_prn_footer4.Text.Trim());
            ModifyValue = "票尾信息1：" + this.txtpos_prn_footer4.Text;
            Description = this.txtpos_prn_footer4.Text;
            PubClass.GetOperLog(ModuleName, ModifyValue, OperType, Description, TableName, "后台数据库日志");

            PubClass.SetSystemValue("autopos_prn_footer5", this.txtpos_prn_footer5.Text.Trim());
            ModifyValue = "票尾信息1：" + this.txtpos_prn_footer5.Text;
            Description = this.txtpos_prn_footer5.Text;
            PubClass.GetOperLog(ModuleName, ModifyValue, OperType, Description, TableName, "后台数据库日志");

            PubClass.SetSystemValue("autopos_prn_footer6", this.txtpos_prn_footer6.Text.Trim());
            ModifyValue = "票尾信息1：" + this.txtpos_prn_footer6.Text;
            Description = this.txtpos_prn_footer6.Text;
            PubClass.GetOperLog(ModuleName, ModifyValue, OperType, Description, TableName, "后台数据库日志");

            // Reached only when every write and log call has succeeded.
            BasePage.Alert("保存成功！", this.Page);
        }
        catch
        {
            BasePage.Alert("保存失败！", this.Page);
        }
    }

    /// <summary>
    /// Writes the receipt text keys back to their defaults and reloads the text boxes.
    /// </summary>
    public void SetDefault()
    {
        try
        {
            // These values repeat the defaults passed in Show, so both lists must change together;
            // unlike Save, a reset writes no operation log entries.
            PubClass.SetSystemValue("autopos_prn_title", Constants.ProductSubFullName);
            PubClass.SetSystemValue("autopos_prn_title1", "");
            PubClass.SetSystemValue("autopos_prn_footer", "谢谢惠顾！");
            PubClass.SetSystemValue("autopos_prn_footer2", "欢迎下次光临！");
            PubClass.SetSystemValue("autopos_prn_footer3", "");
            PubClass.SetSystemValue("autopos_prn_footer4", "");
            PubClass.SetSystemValue("autopos_prn_footer5", "");
            PubClass.SetSystemValue("autopos_prn_footer6", "");
            // Show reloads the boxes from storage, so they reflect exactly what was written.
            Show();
            BasePage.Alert("还原默认成功！", this.Page);
        }
        catch (Exception er)
        {
            // Unlike the failure alert in Save, this one appends the exception message; keys
            // written before the failure keep their default values.
            BasePage.Alert("还原默认失败！\n" + er.Message, this.Page);
        }
    }
}
