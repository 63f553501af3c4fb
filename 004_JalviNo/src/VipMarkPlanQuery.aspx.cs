/*
 * Serves a query page for member marketing plans. On first load it fills a default date range,
 * applies the grid's saved column settings and binds the grid. gvSheetQuery_Bind turns the filter
 * controls into a condition dictionary through GetConditions and pages the result through the plan
 * business object. Delete, approve and stop act on the plan number held in the hidden
 * ctl00_hidSheet_No box: each checks the plan's approve flag and, outside login branch "0000",
 * which branch created the plan, then calls the business object and rebinds through SetData.
 * Printing stores an unpaged report object in session and opens a report window, and GetPrintObj
 * hands a JSON copy of the same data back to page script.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Web;
using System.Web.Services;
using System.Web.UI;
using System.Web.UI.WebControls;
using Microsoft.Reporting.WebForms;
using EVMETOR.Common;
using EVMETOR.ISHOP4.BLL;
using EVMETOR.ISHOP4.BLL.Vip;
using EVMETOR.ISHOP4.DAL;
using EVMETOR.ISHOP4.MODEL;
using EVMETOR.WebControl;
using JalviNo.CalteNo.Domain.Vip.Implement;
using ProCode_Vip;
using JalviNo.CalteNo.Common;
using JalviNo.eShop.FrameWorkLib.Log4Net;

/// <summary>
/// 查询会员营销方案
/// </summary>
public partial class ProCode_Vip_VipMarkPlanQuery : BasePage
{
    /// <summary>
    /// Kept in session rather than in a field so that the static web method GetPrintObj, which has
    /// no page instance, can read what btnPrint_Click stored; each user session holds its own
    /// value.
    /// </summary>
    private static object PrintObj
    {
        get { return HttpContext.Current.Session["PrintObj"]; }
        set { HttpContext.Current.Session["PrintObj"] = value; }
    }

    /// <summary>
    /// Every list, flag, ownership, delete, approve and stop call on this page goes through this
    /// one instance.
    /// </summary>
    private RmVipMkPlanBll _planMasterBll = new RmVipMkPlanBll();

    public string VipManageByArea
    {
        // Falls back to "0" when the view state key was never set; there is no setter here, so the
        // value stays "0" unless something else stores "vip_manage_by_area". It is sent with the
        // list, approve and stop conditions.
        get { return this.ViewState["vip_manage_by_area"] == null ? "0" : this.ViewState["vip_manage_by_area"].ToString(); }
    }
    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            // The menu id is JavaScript-encoded before it goes into the onclick string, so quotes
            // in it stay inside the script literal; menuId must be in the query string or ToString
            // throws.
            this.btnInsert.Attributes.Add("onclick", "OpenPromotionGuide('" + HttpUtility.JavaScriptStringEncode(Request.QueryString["menuId"].ToString()) + "');");

            // The default start date is one month back. A non-blank Query_Day system value
            // replaces it, e.g. Query_Day "7" gives today minus 7 days; a non-numeric value makes
            // int.Parse throw.
            this.txtOperDate.Text = PubClass.FormatDate(DateTime.Now.AddMonths(-1));
            //默认多少天内的数据
            if (PubClass.GetSystemValue("Query_Day").Trim() != "")
            {
                this.txtOperDate.Text = PubClass.FormatDate(DateTime.Now.AddDays(-int.Parse(PubClass.GetSystemValue("Query_Day").Trim())));
            }

            this.txtOperDate.Text2 = PubClass.FormatDate(DateTime.Now);
            //优惠促销指导调过来的，要带过查询条件
            try
            {
                // When the page is opened with reqtype "news" and a non-blank reqdate, that date
                // overrides the start date. The empty catch absorbs the null reference thrown when
                // either parameter is absent, which leaves the defaults in place.
                if (Request.QueryString["reqtype"].ToString() == "news" && Request.QueryString["reqdate"].ToString().Trim() != "") {
                    this.txtOperDate.Text = Request.QueryString["reqdate"].ToString();
                }
            }
            catch (Exception)
            {
            }
            // Defaults are applied before the operator's saved settings are read, so the grid has
            // a column layout even for an operator with no saved settings; settings type 1 is the
            // main list, the same type btnSet_Click opens.
            ColumnsSetting.DefaultSettings(Request["menuId"].Trim(), 1, GVar.OperId, gvSheetQuery);
            ColumnsSetting.GetSettings(Request["menuId"].Trim(), 1, GVar.OperId, gvSheetQuery);
            this.gvSheetQuery.DataTableBing();
        }
        
        // These scripts are registered on every request, postbacks included, so the layout and the
        // fixed header are set up again after each round trip.
        BasePage.RegisterJs("SetDivHegith(7, '', 'SheetDetailDiv');", this.Page);  //设置主列表显示位置
        BasePage.RegisterJs2("", "SetHeader('div_RootHeader','gvSheetQuery', 'SheetDetailDiv')", this.Page);
        BasePage.RegisterJs2("aa1", "resizeAllGoodsHeight()", this.Page);


        // A sheetNo in the query string triggers an immediate query on first load. The number goes
        // into the plan number box and the approval filter is cleared, so GetConditions adds no
        // approve_flag key and the plan is listed whatever its approval state.
        string sheetNo = SIString.TryStr(Request.QueryString["sheetNo"], "");
        if (!IsPostBack && !string.IsNullOrEmpty(sheetNo))
        {
            this.txtSheetNo.Text = sheetNo;
            this.rblApproveFlag.SelectedValue = "";
            btnQuery_Click(sender, e);
        }
    }
    protected void gvSheetQuery_Bind()
    {
        // Builds a PagingBase from the grid, passes it with the current filter conditions to
        // GetList, and hands the same object back to the grid; GetList's return value is ignored,
        // so the grid is updated only from pb.
        ColumnsSetting.GetSettings(Request["menuId"].Trim(), 1, GVar.OperId, gvSheetQuery);
        PagingBase pb = ColumnsSetting.GetPagingModel(gvSheetQuery);
        Dictionary<string, string> conds = GetConditions();
        _planMasterBll.GetList(pb, conds);
        ColumnsSetting.SetPagingModel(pb, gvSheetQuery);
    }

    #region 内部函数
    /// <summary>
    /// 行绑定事件响应
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void gvSheetQuery_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        // Only data rows get the link; header and footer rows carry no DataItem to read plan_no
        // from.
        if (e.Row.RowType == DataControlRowType.DataRow)
        {
            //超链接
            string js = " var iWidth=1024;var iHeight=670;var iTop = (window.screen.availHeight-30-iHeight)/2;var iLeft = (window.screen.availWidth-10-iWidth)/2;\r\n                        window.showModalDialog('VipMarkPlanInfo.aspx?operType=3&filter=" + System.DateTime.Now.Ticks.ToString() + "&menuId=" + HttpUtility.JavaScriptStringEncode(Request.QueryString["menuId"].ToString()) + "&plan_no=" + HttpUtility.JavaScriptStringEncode((e.Row.DataItem as DataRowView)["plan_no"].ToString().Trim()) + "',window, 'dialogHeight='+iHeight+'px; dialogWidth='+iWidth+'px; title=精准营销方案维护;center=yes; scroll=no; resizable=no; status=no');document.getElementById('btnQuery').click();";
            // A negative index is skipped, leaving the cell as it was rendered.
            int sheetNoIndex = this.gvSheetQuery.GetColIndex("plan_no");
            if (sheetNoIndex >= 0)
            {
                ((HyperLink)e.Row.Cells[sheetNoIndex].Controls[0]).NavigateUrl = "javascript:" + js.Replace("%", "%25");
                ((HyperLink)e.Row.Cells[sheetNoIndex].Controls[0]).Text = SIFunctions.FormatSheetNo((e.Row.DataItem as DataRowView)["plan_no"].ToString().Trim());
                ((HyperLink)e.Row.Cells[sheetNoIndex].Controls[0]).Style.Add("text-decoration", "underline");
                ((HyperLink)e.Row.Cells[sheetNoIndex].Controls[0]).Attributes.Add("onmouseover", "this.style.color='red';");
                ((HyperLink)e.Row.Cells[sheetNoIndex].Controls[0]).Attributes.Add("onmouseout", "this.style.color='black';");
            }
        }
    }

    /// <summary>
    /// 获取查询条件
    /// </summary>
    /// <returns></returns>
    private Dictionary<string, string> GetConditions()
    {
        // Shared by the grid query and printing, so both apply the same filters; blank fields add
        // no key at all.
        Dictionary<string, string> conds = new Dictionary<string, string>();
        if (!string.IsNullOrEmpty(this.txtOperDate.Text.Trim()))
        {
            conds.Add("oper_date_start", this.txtOperDate.Text.Trim());
        }
        if (!string.IsNullOrEmpty(this.txtOperDate.Text2.Trim()))
        {
            conds.Add("oper_date_end", this.txtOperDate.Text2.Trim());
        }
        // Dashes are stripped so a formatted number matches the stored one, and % is appended
        // after it, e.g. "12-3" becomes "123%".
        if (!string.IsNullOrEmpty(this.txtSheetNo.Text.Trim().Replace("-", string.Empty)))   //修改水单号查询时忽略“-”
        {
            conds.Add("plan_no", this.txtSheetNo.Text.Trim().Replace("-", string.Empty) + "%");
        }
        if (!string.IsNullOrEmpty(this.txtOperID.objNo.Text.Trim()))
        {
            conds.Add("oper_man", this.txtOperID.objNo.Text.Trim());
        }
        if (!string.IsNullOrEmpty(this.rblApproveFlag.SelectedValue))
        {
            conds.Add("approve_flag", this.rblApproveFlag.SelectedValue);
        }
        if (!string.IsNullOrEmpty(this.txtPlanName.Text.Trim()))
        {
            conds.Add("plan_name", this.txtPlanName.Text.Trim());
        }
        
        // The scope values from GVar and the view state are always added, even with no filter set,
        // and GetDataGrantConditions then adds to the same dictionary by ref; keys must not
        // repeat, since Dictionary.Add throws on a duplicate key.
        conds.Add("IsVipOnly", GVar.IsVipOnly);
        conds.Add("VipManageByArea", this.VipManageByArea);
        conds.Add("isAreaLogin", GVar.IsAreaOper.ToString());
        conds.Add("areaNo", GVar.CBranchAearNo);
        conds.Add("LoginBranchNo", GVar.LoginBranchNo);
        conds.Add("IsBranchLeague", GVar.IsBranchLeague.ToString());
        conds.Add("branchTradeType", GVar.TradeType);
        GetDataGrantConditions(ref conds);
        return conds;
    }

    /// <summary>
    /// 查询按钮事件响应
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void btnQuery_Click(object sender, EventArgs e)
    {
        // An unlicensed module is refused before any date check.
        if (!isAccessible())
        {
            showUnAccessibleMsg();
            return;
        }

        DateTime dt1;
        DateTime dt2;
        // Both dates must parse and the start may not fall after the end; a start one day after
        // the end is refused, while equal dates pass.
        if (!DateTime.TryParse(this.txtOperDate.Text, out dt1))
        {
            BasePage.Alert("操作开始日期有误,请重新输入！", this.Page);
            return;
        }
        if (!DateTime.TryParse(this.txtOperDate.Text2, out dt2))
        {
            BasePage.Alert("操作结束日期有误,请重新输入！", this.Page);
            return;
        }
        if (dt1 > dt2)
        {
            BasePage.Alert("操作开始日期不能大于结束日期,请重新输入！", this.Page);
            return;
        }
        // The hidden plan number is cleared because the rows are about to change and the old
        // selection may no longer be listed.
        this.ctl00_hidSheet_No.Text = "";
        DateTime startDate = DateTime.Now;
        DateTime endDate = DateTime.Now;

        // Going back to the first page and clearing the sort before rebinding shows a new filter
        // from its first page in default order.
        this.gvSheetQuery.CurrentPageIndex = 0;
        this.gvSheetQuery.Attributes["SortExpression"] = null;
        this.gvSheetQuery.Attributes["SortDirection"] = null;
        this.gvSheetQuery.DataTableBing();
    }

    /// <summary>
    /// 复制
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void btnCopy_Click(object sender, EventArgs e)
    {
        int curPageId = this.gvSheetQuery.CurrentPageIndex;
        string js2 = "var iWidth=1024;var iHeight=700;var iTop = (window.screen.availHeight-30-iHeight)/2;var iLeft = (window.screen.availWidth-10-iWidth)/2;";
        // Opens the plan info dialog with operType=2 for the selected plan, with dashes removed
        // from its number; the script clicks btnQuery after the modal dialog closes to refresh the
        // list. With nothing selected, plan_no is sent empty.
        ScriptManager.RegisterStartupScript(this.Page, GetType(), "SHOW", "<script> " + js2 + "window.showModalDialog('VipMarkPlanInfo.aspx?operType=2&filter=" + System.DateTime.Now.Ticks.ToString() + "&menuId=" + HttpUtility.JavaScriptStringEncode(Request.QueryString["menuId"].ToString()) + "&plan_no=" + HttpUtility.JavaScriptStringEncode(ctl00_hidSheet_No.Text.Trim().Replace("-", "")) + "',window, 'dialogHeight='+iHeight+'px; dialogWidth='+iWidth+'px; title=精准营销方案维护;center=yes; scroll=no; resizable=no; status=no');document.getElementById('btnQuery').click();</script>", false);
    }

    /// <summary>
    /// 删除
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void btnDelete_Click(object sender, EventArgs e)
    {
        string sheetNo = string.Empty;
        sheetNo = ctl00_hidSheet_No.Text.Trim();
        // With no selected plan the click does nothing.
        if (sheetNo != string.Empty)
        {
            //校验
            string approveFlag = _planMasterBll.GetApproveFlag(sheetNo);
            // Per the alerts, flag "1" means approved and "2" means stopped; both block deletion,
            // and any other flag goes on to the ownership check.
            if (approveFlag == "1")
            {
                BasePage.Alert("已审核的精准营销不能删除！", this.Page);
                return;
            }
            else if (approveFlag == "2")
            {
                BasePage.Alert("已终止的精准营销不能删除！", this.Page);
                return;
            }

            // Login branch "0000" skips the ownership check. Otherwise trade type "1" uses
            // IsOperBranch_BranchLeague with true as its last argument, and any other type
            // requires IsOperBranch to match the login branch.
            if (!GVar.LoginBranchNo.Equals("0000"))
            {
                if (GVar.TradeType == "1")
                {
                    if (!_planMasterBll.IsOperBranch_BranchLeague(sheetNo, GVar.LoginBranchNo, true))
                    {
                        BasePage.Alert("操作失败，本精准营销并非本机构或所属机构创建，只能由最高总部进行删除！", this.Page);
                        return;
                    }
                }
                else
                {
                    if (!_planMasterBll.IsOperBranch(sheetNo, GVar.LoginBranchNo))
                    {
                        BasePage.Alert("操作失败，本精准营销不是在本门店创建，不允许在此门店删除！", this.Page);
                        return;
                    }
                }
            }

            // On success SetData rebinds before the alert is shown; a false result gets an alert
            // naming deleted, approved or stopped as possible causes.
            bool delFlag = _planMasterBll.DeleteSheet(sheetNo);
            if (delFlag)
            {
                SetData();
                BasePage.Alert("删除成功！", this.Page);
            }
            else
            {
                BasePage.Alert("删除失败，精准营销可能已被删除、已审核或已终止！", this.Page);
            }
        }
    }
    /// <summary>
    /// 审核
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void btnApprove_Click(object sender, EventArgs e)
    {
        if (!isAccessible())
        {
            showUnAccessibleMsg();
            return;
        }

        // Only flag "1" is rejected here; a stopped plan goes on to ApproveSheet, whose false
        // result without a message gives the generic failure alert.
        string apprFlg = _planMasterBll.GetApproveFlag(this.ctl00_hidSheet_No.Text.Trim());
        if (apprFlg == "1")
        {
            BasePage.Alert("该精准营销已审核！", this.Page);
            return;
        }

        // Same ownership rule as delete, except that the league check passes false as its last
        // argument.
        if (!GVar.LoginBranchNo.Equals("0000"))
        {
            //审核，不能允许异门店审核
            if (GVar.TradeType == "1")
            {
                //总部
                if (!_planMasterBll.IsOperBranch_BranchLeague(this.ctl00_hidSheet_No.Text.Trim(), GVar.LoginBranchNo, false))
                {
                    BasePage.Alert("操作失败，本精准营销并非本机构或所属机构创建，只能由最高总部进行审核！", this.Page);
                    return;
                }
            }
            else
            {
                //门店
                if (!_planMasterBll.IsOperBranch(this.ctl00_hidSheet_No.Text.Trim(), GVar.LoginBranchNo))
                {
                    BasePage.Alert("操作失败，本精准营销不是在本门店创建，不允许在此门店审核！", this.Page);
                    return;
                }
            }
        }

        // Unlike GetConditions, these conditions carry the operator id and the sales permission
        // values, and the trade type goes under currentBranchTradeType instead of branchTradeType.
        Dictionary<string, string> conds = new Dictionary<string, string>();
        conds.Add("plan_no", this.ctl00_hidSheet_No.Text.Trim());
        conds.Add("oper_id", GVar.OperId);

        //会员营销权限和地域管理变量
        conds.Add("IsVipOnly", GVar.IsVipOnly);
        conds.Add("VipManageByArea", this.VipManageByArea);
        conds.Add("isAreaLogin", GVar.IsAreaOper.ToString());
        conds.Add("areaNo", GVar.CBranchAearNo);
        conds.Add("LoginBranchNo", GVar.LoginBranchNo);
        conds.Add("currentBranchTradeType", GVar.TradeType);
        //客户销售权限和地域管理变量
        conds.Add("sale_flag", GVar.Sale_flag.ToString());
        conds.Add("sale_id", GVar.Sale_id);

        // ApproveSheet may write a reason into errMsg; an empty builder after a failure means the
        // generic alert is shown instead.
        StringBuilder errMsg = new StringBuilder();
        bool apprResult = _planMasterBll.ApproveSheet(conds, errMsg);
        if (apprResult)
        {
            SetData();
            BasePage.Alert("审核成功！", this.Page);
        }
        else
        {
            if (errMsg.Length == 0)
            {
                BasePage.Alert("审核失败，精准营销可能已被删除、已审核或已终止！", this.Page);
            }
            else
            {
                BasePage.Alert(string.Format("审核失败！{0}", errMsg.ToString()), this.Page);
            }
        }
    }

    /// <summary>
    /// 终止
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void btnStop_ServerClick(object sender, EventArgs e)
    { 
        string sheetNo=this.ctl00_hidSheet_No.Text.Trim();
        //必须已审核并未终止
        string approFlg = _planMasterBll.GetApproveFlag(sheetNo);
        // Only an approved plan (flag "1") can be stopped: "2" reports that it is already stopped,
        // and any other value, an empty one included, reports that it is not approved.
        if (approFlg == "2")
        {
            BasePage.Alert(string.Format("精准营销({0})已终止！", sheetNo), this.Page);
            return;
        }
        else if (approFlg != "1")
        {
            BasePage.Alert(string.Format("精准营销({0})未审核，无需终止！", sheetNo), this.Page);
            return;
        }

        // Same branch rule as approval, with false passed to the league check.
        if (!GVar.LoginBranchNo.Equals("0000"))
        {
            //终止，不能允许异门店终止
            if (GVar.TradeType == "1")
            {
                 //总部
                if (!_planMasterBll.IsOperBranch_BranchLeague(this.ctl00_hidSheet_No.Text.Trim(), GVar.LoginBranchNo, false))
                {
                    BasePage.Alert(string.Format("操作失败，精准营销({0})并非本机构或所属机构创建，只能由最高总部进行终止！", sheetNo), this.Page);
                    return;
                }
            }
            else
            {
                //门店
                if (!_planMasterBll.IsOperBranch(this.ctl00_hidSheet_No.Text.Trim(), GVar.LoginBranchNo))
                {
                    BasePage.Alert(string.Format("操作失败，精准营销{0}不是在本门店创建，不允许在此门店终止！", sheetNo), this.Page);
                    return;
                }
            }
        }

        // Built with the same keys as in btnApprove_Click, but passed to StopSheet.
        Dictionary<string, string> conds = new Dictionary<string, string>();
        conds.Add("plan_no", this.ctl00_hidSheet_No.Text.Trim());
        conds.Add("oper_id", GVar.OperId);

        //会员营销权限和地域管理变量
        conds.Add("IsVipOnly", GVar.IsVipOnly);
        conds.Add("VipManageByArea", this.VipManageByArea);
        conds.Add("isAreaLogin", GVar.IsAreaOper.ToString());
        conds.Add("areaNo", GVar.CBranchAearNo);
        conds.Add("LoginBranchNo", GVar.LoginBranchNo);
        conds.Add("currentBranchTradeType", GVar.TradeType);
        //客户销售权限和地域管理变量
        conds.Add("sale_flag", GVar.Sale_flag.ToString());
        conds.Add("sale_id", GVar.Sale_id);

        // As with approval, an empty errMsg after a failure selects the generic alert that names
        // the plan number.
        StringBuilder errMsg = new StringBuilder();
        bool stopResult = _planMasterBll.StopSheet(conds, errMsg);
        if (stopResult)
        {
            SetData();
            BasePage.Alert(string.Format("精准营销({0})终止成功！", sheetNo), this.Page);
        }
        else
        {
            if (errMsg.Length == 0)
            {
                BasePage.Alert(string.Format("终止失败，精准营销({0})可能已被删除、未审核或已终止！", sheetNo), this.Page);
            }
            else
            {
                BasePage.Alert(string.Format("终止失败！{0}", errMsg.ToString()), this.Page);
            }
        }
    }

    /// <summary>
    /// 操作后刷新当前数据列表
    /// </summary>
    private void SetData()
    {
        DateTime dt1;
        DateTime dt2;
        // Repeats the date checks and the grid reset from btnQuery_Click, without the license
        // check and without clearing the hidden plan number. If the dates no longer parse, the
        // grid is not refreshed, although the action that called this has already been carried
        // out.
        if (!DateTime.TryParse(this.txtOperDate.Text, out dt1))
        {
            BasePage.Alert("精准营销开始日期有误,请重新输入！", this.Page);
            return;
        }
        if (!DateTime.TryParse(this.txtOperDate.Text2, out dt2))
        {
            BasePage.Alert("精准营销结束日期有误,请重新输入！", this.Page);
            return;
        }
        if (dt1 > dt2)
        {
            BasePage.Alert("精准营销开始日期不能大于结束日期,请重新输入！", this.Page);
            return;
        }

        this.gvSheetQuery.CurrentPageIndex = 0;
        this.gvSheetQuery.Attributes["SortExpression"] = null;
        this.gvSheetQuery.Attributes["SortDirection"] = null;
        this.gvSheetQuery.DataTableBing();
    }

    //自定义列
    protected void btnSet_Click(object sender, EventArgs e)
    {
        string menuId = Request.QueryString["menuId"].ToString();
        int settingsType = 1; //主信息
        // Passes btnQuery's client id with the grid and settings type 1, the same type Page_Load
        // and gvSheetQuery_Bind read.
        OpenColumnsSettingWindow(menuId, settingsType, GVar.OperId, this.gvSheetQuery, this.Page, this.btnQuery.ClientID, null);
    }

    //打印
    protected void btnPrint_Click(object sender, EventArgs e)
    {
        if (!isAccessible())
        {
            showUnAccessibleMsg();
            return;
        }
        // An empty list stops printing, but the printed rows are queried again without paging, so
        // they cover every row matching the filters, not just the visible page.
        if (this.gvSheetQuery.RowCount == 0)
        {
            BasePage.Alert("当前列表无数据，不能打印！", this.Page);
            return;
        }

        // When GVar.IsDemo or GVar.IsNoneDog is set, printing goes on only if the system value
        // print_demo_use is exactly "1".
        if (GVar.IsDemo || GVar.IsNoneDog)
        {
            string demoOrNoLock = PubClass.GetSystemValue("print_demo_use");
            if (!(demoOrNoLock == "1"))
            {
                ScriptManager.RegisterStartupScript(this, this.GetType(), "commprint", "<script>alert('演示版或者无锁状态下,不支持打印功能！');</script>", false);
                return;
            }
        }

        CommReport comReport = new CommReport();

        // QueryString lookups ignore case, so "MenuId" reads the same value as "menuId" elsewhere
        // on the page.
        string menuId = Request.QueryString["MenuId"].ToString();
        // This name is sent as ReportName to ReportShow.aspx.
        string rptName = "BasicCode";   //报表名字

        ReportParameter inRpr = new ReportParameter("inoper_id", GVar.OperName);
        ReportParameter rpTitle = new ReportParameter("print_title", CommonBLL.GetMenuName(menuId).Trim());
        ReportParameter searchTime = new ReportParameter("searchTime", "");

        ReportParameter[] rptParams = { inRpr, rpTitle, searchTime };
        PagingBase pagingBase = new PagingBase();
        // GeAllData set to true asks GetList for every matching row instead of one page, using the
        // same conditions as the grid.
        pagingBase.GeAllData = true;
        comReport.menuId = menuId;
        comReport.listDf = this.gvSheetQuery.Columns;
        comReport.rptParam = rptParams;
        comReport.dtdata = _planMasterBll.GetList(pagingBase, this.GetConditions()).ResultDt;

        // The report object is stored in session under pintQryData for the report window, and its
        // table is also serialized to JSON into PrintObj for GetPrintObj.
        Session["pintQryData"] = comReport;

        PrintObj = comReport.dtdata.ToJson();
        // Opens ReportShow.aspx in a new window and resizes it to the available screen size.
        ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), "onrptprint", "<script>var win=window.open('../../RdlcDoc/ReportShow.aspx?ReportName=" + rptName + "&menuId=" + HttpUtility.JavaScriptStringEncode(menuId) + "','newwindow','top=0,left=0,menubar=no, scrollbars=no,location=no,resizable=yes');var h = screen.availHeight;var w = screen.availWidth;win.resizeTo(w,h);window.opener=null;window.open('','_self');  </script>", false);
    }

    /// <summary>
    /// 获取打印数据
    /// </summary>
    /// <returns></returns>
    [WebMethod(EnableSession = true)]
    public static object GetPrintObj()
    {
        // EnableSession lets this static page method read the session; it returns null until
        // btnPrint_Click has stored data in the current session.
        return PrintObj;
    }

    /// <summary>
    /// 获取url地址
    /// </summary>
    /// <returns></returns>
    protected string GetUrl()
    {
        // Drops the whole query string and rebuilds it with only a fresh Ticks filter and the
        // escaped menu id, so every other parameter is lost.
        string url = Request.Url.ToString();
        url = url.Split('?')[0];
        url = url + "?filter=" + System.DateTime.Now.Ticks.ToString() + "&menuId=" + Uri.EscapeDataString(Request.QueryString["menuId"].ToString());
        return url;
    }
    /// <summary>
    /// 显示无权访问信息
    /// </summary>
    private void showUnAccessibleMsg()
    {
        // Shown by the query, approve and print handlers when isAccessible returns false.
        BasePage.Alert("会员营销模块未注册，功能受限，如需正常使用，请联系当地经销商进行注册购买。", this.Page);
    }

    /// <summary>
    /// 会员营销功能是否可访问
    /// </summary>
    /// <returns></returns>
    private bool isAccessible()
    {
        // Returns false only when the authorization check fails and GVar.IsDemo is not set, so a
        // demo system is always treated as accessible.
        bool flag = false;
        JalviNo.CalteNo.Domain.Vip.Implement.AccessAuthorization authorization = new JalviNo.CalteNo.Domain.Vip.Implement.AccessAuthorization();
        flag = authorization.IsAccessible();
        if (!flag)
        {
            if (!GVar.IsDemo)
            {
                return false;
            }
        }
        return true;
    }
    #endregion
}
