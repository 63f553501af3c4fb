/*
 * Edits, for each member level, whether points are given and how many; the level dropdown chooses
 * which setting is shown and saved. ShowInfo loads the selected level's setting into the yes/no
 * radio buttons and the value box, and btnSave_Click writes them back for that level. Both the
 * load and the save pass the same "1" alongside the level.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using EVMETOR.ISHOP4.BLL.Vip;
using EVMETOR.ISHOP4.BLL;

public partial class ProCode_Vip_NewVipGiveAccSet : BasePage
{

    RMVipTypeBll _rmVipTypeBll = new RMVipTypeBll();
    RMVipSetBll _rmVipSetBll = new RMVipSetBll();

    protected void Page_Load(object sender, EventArgs e)
    {
        // The AjaxPro registration runs on every request, postbacks included.
        AjaxPro.Utility.RegisterTypeForAjax(typeof(ProCode_Vip_NewVipGiveAccSet), this.Page);
        if (!this.Page.IsPostBack)
        {

            // Levels are bound before ShowInfo, so the setting read is the one for the dropdown's
            // first level.
            BindType();
            ShowInfo();
        }
    }

    /// <summary>
    /// 绑定会员等级
    /// </summary>
    private void BindType()
    {
        DataTable dt = _rmVipTypeBll.Select();
        ddlviptype.DataSource = dt;
        ddlviptype.DataTextField = "TYPE_NAME";
        ddlviptype.DataValueField = "TYPE_ID";
        ddlviptype.DataBind();

    }

    /// <summary>
    /// 绑定赠送设置区的信息
    /// </summary>
    public void ShowInfo()
    {
        DataTable dt = _rmVipSetBll.GetVipGiveSetInfo(ddlviptype.SelectedValue, "1");
        if (dt.Rows.Count > 0)
        {
            // A give_flag of "1" selects yes and enables the value box. Any other flag selects no
            // and disables the box, but the stored value is still shown.
            string giveflag = dt.Rows[0]["give_flag"].ToString().Trim();
            if (giveflag == "1")
            {
                radScoreY.Checked = true;
                radScoreN.Checked = false;
                txtScoreVal.Enabled = true;
            }
            else
            {
                radScoreY.Checked = false;
                radScoreN.Checked = true;
                txtScoreVal.Enabled = false;
            }

            string giveval = dt.Rows[0]["give_val"].ToString().Trim();
            txtScoreVal.Text = giveval;
        }
        else
        {
            // With no stored setting, the form defaults to no with an empty, disabled value box.
            radScoreN.Checked = true;
            radScoreY.Checked = false;
            txtScoreVal.Text = "";
            txtScoreVal.Enabled = false;
        }
    }

    /// <summary>
    /// 会员等级发生改变
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void ddlviptype_SelectedIndexChanged(object sender, EventArgs e)
    {
        ShowInfo();
    }

    /// <summary>
    /// 保存设置
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public void btnSave_Click(object sender, EventArgs e)
    {
        try
        {
            // When yes is not chosen the value is cleared, so an empty value is saved together
            // with flag "0".
            if (!radScoreY.Checked)
            {
                txtScoreVal.Text = "";
            }

            _rmVipSetBll.SaveVipGiveSet(ddlviptype.SelectedValue, "1", radScoreY.Checked ? "1" : "0", txtScoreVal.Text.ToString().Trim(), GVar.OperId);
            Alert("保存成功！", this.Page);
        }
        catch (Exception ex)
        {
            // Any failure is reported to the user with its message instead of propagating.
            Alert("保存异常，异常原因：" + ex.Message.ToString(), this.Page);
        }

    }

    /// <summary>
    /// 单选按钮改变
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void radScore_OnCheckedChaged(object sender, EventArgs e)
    {
        // Keeps the value box enabled only while yes is checked.
        if (radScoreY.Checked)
        {
            txtScoreVal.Enabled = true;
        }
        if (radScoreN.Checked)
        {
            txtScoreVal.Enabled = false;
        }
    }
}
