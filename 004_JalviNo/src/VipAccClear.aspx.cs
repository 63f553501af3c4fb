/*
 * Clears member points in bulk after a special-password check. btnSign_Click requires the password
 * to equal the server's current date, then turns the member-level and branch pickers into either
 * the literal ALL or a quoted, comma-separated list, and picks the expiry date that applies after
 * clearing. It passes these to RMVipInfoBll.Clear together with the login branch, the upper-cased
 * machine name and the operator ID, and reports the result through a client alert.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using EVMETOR.ISHOP4.BLL;
using AjaxPro;
using EVMETOR.ISHOP4.WEBSERVICE;
using EVMETOR.ISHOP4.MODEL;
using JalviNo.CalteNo.Common;

/// <summary>
/// 会员积分批量清零
/// </summary>
public class ProCode_Vip_VipAccClear : BasePage
{
    protected System.Web.UI.UpdatePanel UpdatePanel1;
    protected System.Web.UI.WebControls.Image Image8;
    protected System.Web.UI.HtmlControls.HtmlGenericControl sp_basic;
    protected Controls_UCBaseCode txtVipType;
    protected Controls_UCBaseCode txtBranchNo;
    protected Controls_UCCalendar vip_end_date;
    protected System.Web.UI.WebControls.TextBox txtPassword;
    protected System.Web.UI.WebControls.Button btnOperate;

    RMVipInfoBll _rmVipInfoBll = new RMVipInfoBll();
    /// <summary>
    /// 装载页面
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            // 有效期限默认设置为2年后
            vip_end_date.Text = PubClass.FormatDate(DateTime.Now.AddYears(2));
        }
    }

    /// <summary>
    /// 业务操作
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void btnSign_Click(object sender, EventArgs e)
    {
        string PassWord = txtPassword.Text.Trim();
        if (string.IsNullOrEmpty(PassWord))
        {
            Alert("请输入特殊密码！", this.Page);
            return;
        }

        DateTime nowTime = DateTime.Now;
        // The expected password changes daily: it is today's server date as eight digits, year
        // then month then day, compared exactly with the trimmed input.
        string ExtpassWord = nowTime.ToString("yyyyMMdd");
        
        if (ExtpassWord!=PassWord)
        {
            Alert("特殊密码错误！", this.Page);
            return;
        }

        string strCardInfo = string.Empty;
        string strBranchInfo = string.Empty;
        //清零后有效期日期
        DateTime endDate = System.DateTime.Now.AddYears(2);
        // Expiry defaults to two years from now. A non-empty value that DateTime.TryParse rejects
        // is ignored, and the default is kept.
        if (vip_end_date.Text != "")
        {
            DateTime parsedDate;
            if (DateTime.TryParse(vip_end_date.Text, out parsedDate))
            {
                endDate = parsedDate;
            }
        }

        // 如果为空or文本包含【ALL】, 表示全部会员等级
        if (string.IsNullOrEmpty(txtVipType.objNo.Text))
        {
            strCardInfo = "ALL";
        }
        else if (txtVipType.objNo.Text.IndexOf("ALL") > -1)
        {
            strCardInfo = "ALL";
        }
        else
        {
            // Trailing commas are trimmed first, so the last element is never empty. Each
            // remaining ID is wrapped in single quotes with embedded quotes doubled, so V1,V2,
            // becomes 'V1','V2'. Empty middle elements are skipped, so A,,B gives 'A','B'.
            string str = txtVipType.objNo.Text.Trim().TrimEnd(',');
          
            string[] arr = str.Split(',');
            if (arr != null && arr.Length > 0)
            {
                strCardInfo = "";
                for (int i = 0; i < arr.Length; i++)
                {
                    if (arr[i] != "")
                    {
                        strCardInfo += "'" + arr[i].Replace("'", "''") + "'";
                        if (i < arr.Length - 1)
                        {
                            strCardInfo += ",";
                        }
                    }
                }
            }

        }

        if (string.IsNullOrEmpty(txtBranchNo.objNo.Text))
        {
            strBranchInfo = "ALL";
        }
        else if (txtBranchNo.objNo.Text.IndexOf("ALL") > -1)
        {
            strBranchInfo = "ALL";
        }
        else
        {
            // Branch codes get the same quoting as member levels, and an empty picker or any text
            // containing ALL means every branch.
            string str = txtBranchNo.objNo.Text.Trim().TrimEnd(',');
            string[] arr = str.Split(',');
            if (arr != null && arr.Length > 0)
            {
                strBranchInfo = "";
                for (int i = 0; i < arr.Length; i++)
                {
                    if (arr[i] != "")
                    {
                        strBranchInfo += "'" + arr[i].Replace("'", "''") + "'";
                        if (i < arr.Length - 1)
                        {
                            strBranchInfo += ",";
                        }
                    }
                }
            }
        }

        // Clear receives either ALL or the quoted list for branches and member levels. A false
        // return shows the failure tip, and any other return shows the success tip.
        if (!_rmVipInfoBll.Clear(BasePage.GVar.LoginBranchNo, strBranchInfo, strCardInfo, Environment.MachineName.ToUpper(), BasePage.GVar.OperId, endDate))
        {
            ShowTip("操作失败！");
        }
        else
        {
            ShowTip("操作成功！");
        }
    }

    private void ShowTip(string mess)
    {
        ScriptManager.RegisterClientScriptBlock(this, this.GetType(), "popscript", "<script>alert('" + mess + "');</script>", false);
    }

}
