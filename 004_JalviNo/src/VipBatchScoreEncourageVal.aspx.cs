/*
 * A popup that checks one points reward value. btnSave_Click requires a decimal greater than zero
 * and then only registers the client script RetSelValue(), so nothing is stored on the server.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using EVMETOR.ISHOP4.DAL;
using EVMETOR.ISHOP4.BLL;
using AjaxPro;
/// <summary>
///  会员批量积分奖励 弹出设置积分奖励值
/// </summary>
public class ProCode_Vip_VipBatchScoreEncourageVal : BasePage
{
    protected System.Web.UI.UpdatePanel UpdatePanel1;
    protected System.Web.UI.WebControls.TextBox txtPNum;
    protected System.Web.UI.WebControls.Button btnSave;

    protected void Page_Load(object sender, EventArgs e)
    {
        Utility.RegisterTypeForAjax(typeof(ProCode_Vip_VipBatchScoreEncourageVal), this.Page);
        RegisterJs2("divHegith", "SetDivHegith(2, '', 'divQuery');$('#divTree').height(window.screen.availHeight-window.screenTop - 79);selectText();", this.Page);
 
    }

    protected void btnSave_Click(object sender, EventArgs e)
    {
        string pNum= txtPNum.Text.ToString().Trim();
        decimal pValue;
        if (pNum == "") {
            Alert("需输入相应的积分奖励值！",this.Page);
            return;
        }
        else if (!decimal.TryParse(pNum, out pValue) || pValue <= 0) { 
            Alert("积分奖励值需大于0！", this.Page);
            return;
        }
        RegisterJs2("retV", "RetSelValue();", this.Page);
    }

}
