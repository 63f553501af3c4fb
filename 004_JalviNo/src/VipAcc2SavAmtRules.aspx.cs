/*
 * Lists the member points to stored-value amount conversion rules in the gv1 grid. On the first
 * request only, the general column settings are applied to gv1 and the grid is bound once from
 * RMVipSaveSetBll; postbacks do not requery.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using JalviNo.CalteNo.Common;
using System.Data;
using EVMETOR.ISHOP4.DAL;
using EVMETOR.ISHOP4.BLL;
using EVMETOR.ISHOP4.MODEL;
using EVMETOR.ISHOP4.WEBSERVICE;
using Microsoft.Reporting.WebForms;
using JalviNo.CalteNo.Application.Core;
using AjaxPro;
/// <summary>
/// 会员积分与储值金额规则分配
/// </summary>
public class ProCode_Vip_VipAcc2SavAmtRules : BasePage
{
    protected System.Web.UI.HtmlControls.HtmlForm form1;
    protected System.Web.UI.ScriptManager ScriptManager1;
    protected System.Web.UI.UpdatePanel UpdatePanel1;
    protected System.Web.UI.HtmlControls.HtmlGenericControl mydiv1;
    protected EVMETOR.WebControl.GridViewEx gv1;

    //调用积分储值金额转换规则业务流程
    RMVipSaveSetBll _objVipSaveSetBll = new RMVipSaveSetBll();

    /// <summary>
    /// 页面装载
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            ColumnsSetting.SetGeneralColunms(this.gv1);

            BindingGv();
        }
    }

    #region 显示数据
    /// <summary>
    /// 绑定表格
    /// </summary>
    private void BindingGv()
    {
        DataTable dt = _objVipSaveSetBll.GetAcctoAmtList();

        // An empty result gets one blank row, so the grid renders a row instead of its empty
        // state; a null table skips this and is bound as null.
        if (dt != null && dt.Rows.Count < 1)
        {
            dt.Rows.Add(dt.NewRow());
        }

        gv1.DataSource = dt;
        gv1.DataBind();
    }
    #endregion

}
