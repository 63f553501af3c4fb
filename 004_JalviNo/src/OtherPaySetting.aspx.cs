/*
 * Edits five system values with the yzf_ prefix: two keys, a merchant number, a print switch and a
 * print count. Show loads them into the controls on the first request. Save writes each one back
 * with its own operation log entry and then records a change message. SetDefault resets all five.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

public class ProCode_Adm_OtherPaySetting : BasePage
{
    #region Controls
    protected UpdatePanel UpdatePanel2;
    protected TextBox txtKEY;
    protected TextBox txtMD5KEY;
    protected TextBox txtYZFSHH;
    protected CheckBox cbxISYZFPrint;
    protected TextBox txtYZFPrintNum;
    protected Button btnSave;
    protected Button btnDefault;
    protected Button Button2;
    protected TextBox hidDescription;
    protected TextBox hidModifyValue;
    #endregion

    protected void Page_Load(object sender, EventArgs e)
    {
        // Controls are filled only on the first request so that a save postback reads the user's
        // input.
        if (!IsPostBack)
        {
            Show();
        }


        RegisterJs("SetDivHegith(0, '', 'divQuery',50);", this.Page);
    }
    #region btnEvent
    protected void btnSave_Click(object sender, EventArgs e)
    {
        Save();
    }
    protected void btnDefault_Click(object sender, EventArgs e)
    {
        SetDefault();
    }
    #endregion

    #region Methods
    /// <summary>
    /// 显示
    /// </summary>
    public void Show()
    {
        try
        {
            txtKEY.Text = PubClass.GetSystemValue("yzf_key","");
            txtMD5KEY.Text = PubClass.GetSystemValue("yzf_md5key", "");
            txtYZFSHH.Text = PubClass.GetSystemValue("yzf_mch_id", "");
            // Only a stored "1" checks the print box; a missing or other value leaves it
            // unchecked.
            cbxISYZFPrint.Checked = PubClass.GetSystemValue("yzf_is_print", "0") == "1" ? true : false;
            txtYZFPrintNum.Text = PubClass.GetSystemValue("yzf_print_num", "0");
        }
        catch
        {
            ScriptManager.RegisterStartupScript(this.Page, this.GetType(), "SHOWd", "<script>alert('数据展示出错!');</script>", false);
        }

    }
    /// <summary>
    /// 保存
    /// </summary>
    public void Save()
    {
        string SenderName = "系统设置";
        string LogText="";
        string OperType = "U";
        string extra = "";
        string OperTable = "t_sys_system";

        // All writes share one try block. If one fails, the values stored before it stay changed,
        // and the user sees a generic failure without the exception text.
        try
        {
            PubClass.SetSystemValue("yzf_key", txtKEY.Text.Trim());
            // For both keys, the log text and extra field hold only asterisks, so the key values
            // are not written to the log. The merchant number and print count are logged
            // untrimmed, as typed.
            LogText = "翼支付交易KEY：******";
            extra = "******";

            PubClass.GetOperLog(SenderName, LogText, OperType, extra, OperTable, "后台数据库日志");

            PubClass.SetSystemValue("yzf_md5key", txtMD5KEY.Text.Trim());
            LogText = "翼支付MD5KEY：******";
            extra = "******";

            PubClass.GetOperLog(SenderName, LogText, OperType, extra, OperTable, "后台数据库日志");

            PubClass.SetSystemValue("yzf_mch_id", txtYZFSHH.Text.Trim());
            LogText = "翼支付商户号：" + this.txtYZFSHH.Text;
            extra = txtYZFSHH.Text;

            PubClass.GetOperLog(SenderName, LogText, OperType, extra, OperTable, "后台数据库日志");

            PubClass.SetSystemValue("yzf_is_print", cbxISYZFPrint.Checked ? "1" : "0");
            LogText = "翼支付打印：" + (cbxISYZFPrint.Checked ? "开启" : "关闭");
            extra = cbxISYZFPrint.Checked ? "1" : "0";

            PubClass.GetOperLog(SenderName, LogText, OperType, extra, OperTable, "后台数据库日志");

            // The print count is stored as typed text, trimmed, with no numeric check.
            PubClass.SetSystemValue("yzf_print_num", txtYZFPrintNum.Text.Trim());
            LogText = "翼支付打印次数：" + this.txtYZFPrintNum.Text;
            extra = txtYZFPrintNum.Text;

            PubClass.GetOperLog(SenderName, LogText, OperType, extra, OperTable, "后台数据库日志");
            
             // Runs only after all five values and their log entries have been written.
             EVMETOR.ISHOP4.BLL.CommonBLL.InsertMobilePayMess("翼支付设置已经修改");
            Alert("保存成功！", this.Page);
        }
        catch
        {
            Alert("保存失败！", this.Page);
        }
    }
    /// <summary>
    /// 还原默认值
    /// </summary>
    public void SetDefault()
    {
        // Reset values are empty keys and merchant number, printing off ("0") and a print count of
        // "1". No operation log entries are written for the reset.
        try
        {
            PubClass.SetSystemValue("yzf_key", "");
            PubClass.SetSystemValue("yzf_md5key", "");
            PubClass.SetSystemValue("yzf_mch_id", "");
            PubClass.SetSystemValue("yzf_is_print", "0");
            PubClass.SetSystemValue("yzf_print_num", "1");
            Alert("还原默认成功！", this.Page);
        }
        catch (Exception ex)
        {
            Alert("还原默认失败！\n" + ex.Message, this.Page);
        }
    }
    #endregion
}
