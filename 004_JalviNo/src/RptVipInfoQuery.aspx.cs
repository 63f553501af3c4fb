/*
 * Runs a paged member information report, filtered by branch, date range, card number, level, name
 * and mobile. gvRpt_Bind and PrintSheet share GetConditions and the master page's filter text;
 * printing differs only in asking for all rows and then filling the print model. The
 * area-management setting is read on the first request, kept in view state and passed to every
 * query.
 */
using System;
using System.Collections.Generic;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using EVMETOR.ISHOP4.BLL;
using EVMETOR.ISHOP4.MODEL;
using EVMETOR.WebControl;
using Microsoft.Reporting.WebForms;
using EVMETOR.Common;



public partial class ProCode_Vip_RptVipInfoQuery : BasePage, ICommPrint
{
    /// <summary>
    /// Returns "0" until Page_Load has stored the setting, and the stored string afterwards.
    /// </summary>
    public string VipManageByArea
    {
        get { return (ViewState["vip_manage_by_area"] == null) ? "0" : ViewState["vip_manage_by_area"].ToString(); }
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            // Report columns are added once, on the first request.
            List<BoundFieldEx> lstColumns = GetVipProColumn();

            foreach (BoundFieldEx item in lstColumns)
            {
                gvRpt.Columns.Add(item);
            }


            //操作时间
            int QDay = 0;
            // The start date goes back the number of days in Report_Query_day, so 7 gives one week
            // before today. A non-numeric setting falls back to one month back. The end date is
            // today.
            if (int.TryParse(PubClass.GetSystemValue("Report_Query_day"), out QDay))
            {
                txtOperDate.Text =  DateTime.Now.AddDays(-QDay).ToString("yyyy-MM-dd");    
            }
            else
            {
                txtOperDate.Text = DateTime.Now.AddMonths(-1).ToString("yyyy-MM-dd");
            }
            
            txtOperDate.Text2 = DateTime.Now.ToString("yyyy-MM-dd");

            (Master.FindControl("btnEmail") as HtmlButton).Visible = true;
            // Read once with "0" as the fallback and kept in view state, so postbacks reuse it.
            ViewState["vip_manage_by_area"] = PubClass.GetSystemValue(JalviNo.CalteNo.Domain.SystemKeyConstants.vip_manage_by_area, "0");//会员分区管理配置
        }
    }

    protected void gvRpt_Bind()
    {
        ColumnsSetting.GetSettings(Request["menuId"].Trim(), 1, GVar.OperId, gvRpt);
        PagingBase page = ColumnsSetting.GetPagingModel(gvRpt);

        // When the master page's filter box is filled, its text becomes an extra where clause on
        // the paging model.
        TextBox filtrate = Master.FindControl("txtFiltrate") as TextBox;
         if (!string.IsNullOrEmpty(filtrate.Text))
             page.FiltrateWhere = CreateFiltrateWhere(filtrate.Text);


        Dictionary<string, string> conditions = GetConditions();

        RptQueryBll rnBll = new RptQueryBll();
        // The query fills the paging model in place; SetPagingModel then hands its results back to
        // the grid.
        rnBll.GetVipInfoQuery(page, conditions,GVar.LoginBranchNo,VipManageByArea,GVar.IsAreaOper,GVar.CBranchAearNo);

        ColumnsSetting.SetPagingModel(page, gvRpt);
    }

    private Dictionary<string, string> GetConditions()
    {
        // Each filter is added only when its box is not blank, so an absent key means no
        // restriction. IsVipOnly is always present.
        Dictionary<string, string> dicCond = new Dictionary<string, string>();

        if (!string.IsNullOrEmpty(txtBranch.objNo.Text.Trim()))//营业机构
        {
            dicCond.Add("branch_no", txtBranch.objNo.Text.Trim());
        }

        if (!string.IsNullOrEmpty(txtOperDate.Text.Trim()))//开始时间
        {
            dicCond.Add("beginDate", txtOperDate.Text.Trim());
        }
        if (!string.IsNullOrEmpty(txtOperDate.Text2.Trim()))//结束时间
        {
            dicCond.Add("endDate", txtOperDate.Text2.Trim());
        }
                
        if (!string.IsNullOrEmpty(txtCardId.Text.Trim()))//会员卡号
        {
            dicCond.Add("card_id", txtCardId.Text.Trim());
        }
        if (!string.IsNullOrEmpty(txtCardType.objNo.Text.Trim()))//会员等级
        {
            dicCond.Add("card_type", txtCardType.objNo.Text.Trim());
        }
        if (!string.IsNullOrEmpty(txtCardNo.Text.Trim()))//会员姓名
        {
            dicCond.Add("card_no", txtCardNo.Text.Trim());
        }
        if (!string.IsNullOrEmpty(txtTel.Text.Trim()))//会员手机
        {
            dicCond.Add("mobile", txtTel.Text.Trim());
        }
        dicCond.Add("IsVipOnly", BasePage.GVar.IsVipOnly);

       
         //如果当前为分区操作，且当前操作机构为中央
        if (GVar.IsAreaOper && GVar.LoginBranchNo.Equals("0000"))
        {
            // Only an area operator logged in at branch "0000" gets the area condition.
            dicCond.Add("BranchArea", GVar.CBranchAearNo);
        }       
        // Further data-permission conditions are added to the same dictionary by reference.
        GetDataGrantConditions(ref dicCond);

        return dicCond;
    }

    public void PrintSheet(object printModel)
    {
        PagingBase pagingModel = null;
        pagingModel = ColumnsSetting.GetPagingModel(gvRpt);
        // Same query as gvRpt_Bind, but GeAllData returns every row instead of one page.
        pagingModel.GeAllData = true;

        TextBox filtrate = Master.FindControl("txtFiltrate") as TextBox;
        if (!string.IsNullOrEmpty(filtrate.Text))
            pagingModel.FiltrateWhere = CreateFiltrateWhere(filtrate.Text);

        Dictionary<string, string> conditions = GetConditions();
        RptQueryBll rnBll = new RptQueryBll();
        // The print model must be a CommReport with at least two report parameters. It receives
        // the rows, the title "会员查询" in its second parameter, and a date line "日期:<start> 至
        // <end>", where a missing date leaves its side blank.
        rnBll.GetVipInfoQuery(pagingModel, conditions,GVar.LoginBranchNo, VipManageByArea,GVar.IsAreaOper,GVar.CBranchAearNo);

        (printModel as CommReport).dtdata = pagingModel.ResultDt;
        (printModel as CommReport).rptParam[1].Values[0] = "会员查询";
        (printModel as CommReport).OtherShowInfo = "日期:" + (conditions.ContainsKey("beginDate") ? conditions["beginDate"] : "") + " 至 " + (conditions.ContainsKey("endDate") ? conditions["endDate"] : "");
    }
}
