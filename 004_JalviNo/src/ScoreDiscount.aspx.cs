/*
 * Lists member points-discount rows in the gvScoreDiscount grid and opens ScoreDiscountInput.aspx
 * in a modal dialog to add or edit them. The dialog receives the menu id, a SheetState number, the
 * member type and the points value through the query string. The grid rebinds on first load, on
 * Refresh, after a delete and on any postback whose event argument is "Load". Delete acts directly
 * through RMVipDiscountBll on the row held in the hidden fields hidTypeId and hidAccNum. Print
 * builds a report from a separate query and leaves it in the session for the report viewer and for
 * the GetPrintObj page method.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using EVMETOR.Common;
using EVMETOR.ISHOP4.DAL;
using EVMETOR.ISHOP4.BLL;
using EVMETOR.ISHOP4.MODEL;
using System.Data;
using Microsoft.Reporting.WebForms;
using System.Web.Services;

public partial class ProCode_Vip_ScoreDiscount : BasePage
{
    private RMVipDiscountBll _rmVipDiscBll = new RMVipDiscountBll();
    RMVipTypeBll _rmVipTypeBll = new RMVipTypeBll();

    /// <summary>
    /// MenuID参数
    /// </summary>
    public string MenuID
    {
        get
        {
            // MenuID is stored from the menuId query value on the first request only, and reads as
            // an empty string when that value was absent.
            if (ViewState["MenuID"] == null)
            {
                return "";
            }
            else
            {
                return ViewState["MenuID"].ToString();
            }
        }
    }
    /// <summary>
    /// 编辑窗口URL
    /// </summary>
    public string Url
    {
        get
        {
            // This is a JavaScript expression rather than a plain string. string.Format fills {0}
            // with the menu id, {1} with the SheetState number, {2} with type_id and {3} with
            // acc_num, and the appended Math.random() gives each opening a different filter value.
            // Values put into it go through EncodeUrlArg because they land inside its
            // single-quoted literal.
            return "'ScoreDiscountInput.aspx?menuId={0}&type_id={2}&acc_num={3}&type={1}&filter='+Math.random()";
        }
    }
    /// <summary>
    /// 窗口参数
    /// </summary>
    public string UrlParam
    {
        get{
            // This is also a JavaScript expression: it reads iWidth and iHeight, so it needs the
            // PageSize script to have declared them earlier in the same script. {0} becomes the
            // dialog title.
            return " 'dialogHeight='+iHeight+'px; dialogWidth='+iWidth+'px; center=yes; scroll=no; resizable=no; status=no;title={0}'";
        }
    }
    /// <summary>
    /// 窗口大小
    /// </summary>
    public string PageSize
    {
        get
        {
            // With an available screen height of 1080 pixels, iTop works out to (1080 - 30 - 250)
            // / 2 = 400.
            return "var iWidth=450;var iHeight=250;var iTop = (window.screen.availHeight-30-iHeight)/2;var iLeft = (window.screen.availWidth-10-iWidth)/2;";
        }
    }
    /// <summary>
    /// 初始化
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            if (Request.QueryString["menuId"] != null)
            {
                this.ViewState["MenuID"] = Request.QueryString["menuId"];
            }
            //获取参数
            btnModify.Attributes.Add("onclick", " var score=document.getElementById('" + hidAccNum.ClientID + "');var typeid=document.getElementById('" + hidTypeId.ClientID + "');"
                                            + " if(!RunCheck('" + hidTypeId.ClientID + "')) return false;");
            // The confirm text shows the type id and points read from the hidden fields; returning
            // false from onclick cancels the postback.
            btnDelete.Attributes.Add("onclick", " var score=document.getElementById('" + hidAccNum.ClientID + "');var typeid=document.getElementById('" + hidTypeId.ClientID + "');"
                                            + " if(!RunCheck('" + hidTypeId.ClientID + "')){return false; } "
                                            + "else if(!confirm('确认删除编号为['+typeid.value+']积分为['+score.value+']的会员积分折扣吗?')){return false;} ");
            SetData();
        }
        // postEventArgumentID is the page's posted event-argument field, so a client postback with
        // the argument "Load" rebinds the grid on any postback.
        string mParam = Request.Params.Get(postEventArgumentID);
        if (mParam == "Load")
        {
            ExecFunc();
        }
        // Both scripts are registered on every request, postbacks included, because they sit
        // outside the IsPostBack check.
        RegisterJs2("divHegith", "SetDivHegith(1, '', 'divQuery');", this.Page);
        RegisterJs2("", "SetHeader('div_RootHeader','ctl00_MPContent_gvScoreDiscount', 'SheetDetailDiv')", Page);
       
        
    }
    #region 数据绑定
    /// <summary>
    /// 函数
    /// </summary>
    private void ExecFunc()
    {
        SetData();
    }
    /// <summary>
    /// 绑定数据
    /// </summary>
    public void SetData()
    {
        gvScoreDiscount.DataTableBing();
    }
    /// <summary>
    /// 绑定gridview数据源
    /// </summary>
    public void gvScoreDiscount_Bind()
    {
        // Column settings are looked up by the menuId query value, subsystem 1 and the current
        // operator. The paging model is then read from the grid, handed to SelectAll and written
        // back to the grid.
        ColumnsSetting.GetSettings(Request["menuId"].Trim(), 1, GVar.OperId, gvScoreDiscount);
        PagingBase pagings = ColumnsSetting.GetPagingModel(gvScoreDiscount);
        _rmVipDiscBll.SelectAll(pagings);
        ColumnsSetting.SetPagingModel(pagings, gvScoreDiscount);
    }
    #endregion
    /// <summary>
    /// 优惠方式是否折扣
    /// </summary>
    /// <param name="typeID"></param>
    /// <returns></returns>
    private bool ExistType(string typeID)
    {
        bool myFlag = _rmVipDiscBll.ExistsVipType(typeID);
        return myFlag;
    }
    /// <summary>
    /// 编码URL参数（用于脚本字符串中的URL）
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    private static string EncodeUrlArg(object value)
    {
        // URL encoding comes first and JavaScript escaping second, so the value works both as a
        // query parameter and inside the single-quoted script literal. For example, "A B" becomes
        // "A+B"; a null value becomes an empty string.
        return HttpUtility.JavaScriptStringEncode(HttpUtility.UrlEncode(Convert.ToString(value)));
    }
    #region 按钮动作

    /// <summary>
    /// 新增
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void btnInsert_Click(object sender, EventArgs e)
    {
        // Insert passes an empty type_id and acc_num, which the input page reads as no type and 0
        // points.
        string url = string.Format(Url, EncodeUrlArg(MenuID), Convert.ToInt16(SheetState.insert), "", "");
        string urlParam = string.Format(UrlParam, "新增");
        string pageSize = PageSize;
        // The script runs on the client once this postback returns; btnModify_Click registers
        // under the same key, SHOW.
        ScriptManager.RegisterStartupScript(this.Page, this.GetType(), "SHOW", "<script>" + pageSize + "window.showModalDialog(" + url + ", window, " + urlParam + ");</script>", false);
    }

    /// <summary>
    /// 刷新
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void btnRefresh_Click(object sender, EventArgs e)
    {
        SetData();
    }

    protected void gvScoreDiscount_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        if (e.Row.RowType == DataControlRowType.DataRow)
        {
            // GetColIndex gives the position of the vip_type column; a negative value leaves the
            // row without an edit link. The cell's first control is used as a HyperLink.
            int nType = gvScoreDiscount.GetColIndex("vip_type");
            if (nType >= 0)
            {
                string Type = ((HyperLink)e.Row.Cells[nType].Controls[0]).Text;
                // Points are taken from cell 3 by position, so reordering columns changes which
                // value the edit link carries; the &nbsp; of an empty cell is stripped.
                string Score = e.Row.Cells[3].Text.Replace("&nbsp;", "").Trim();
                string url = string.Format(Url, EncodeUrlArg(MenuID), Convert.ToInt16(SheetState.update), EncodeUrlArg(Type), EncodeUrlArg(Score));
                string urlParam = string.Format(UrlParam, "修改");
                string pageSize = PageSize;
                // The link builds the same dialog script as btnModify_Click but runs it straight
                // from the client, with no postback and no ExistType check.
                string urlEdit = string.Format("{0}window.showModalDialog({1}, window, {2});", pageSize, url, urlParam);
                //链接编辑
                ((HyperLink)e.Row.Cells[nType].Controls[0]).NavigateUrl = "javascript:" + urlEdit;
                ((HyperLink)e.Row.Cells[nType].Controls[0]).Style.Add("TEXT-DECORATION", "underline");
                ((HyperLink)e.Row.Cells[nType].Controls[0]).Attributes.Add("onmouseover", "this.style.color='red';");
                ((HyperLink)e.Row.Cells[nType].Controls[0]).Attributes.Add("onmouseout", "this.style.color='black';");
            }
        }
    }
    /// <summary>
    /// 修改
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void btnModify_Click(object sender, EventArgs e)
    {
        string type = hidTypeId.Text;
        // Editing goes ahead only when ExistsVipType returns true for the selected member type.
        bool exists = this.ExistType(type);
        if (!exists)
        {
            Alert(string.Format("{0}的优惠方式为非折扣类型，不能设置积分折扣！", type), this.Page);
            return;
        }
        // hidAccNum must hold a number at this point, because Convert.ToDecimal throws on empty or
        // non-numeric text.
        decimal accNum = Convert.ToDecimal(hidAccNum.Text.Trim());
        string url = string.Format(Url, EncodeUrlArg(MenuID), Convert.ToInt16(SheetState.update), EncodeUrlArg(type), EncodeUrlArg(accNum));
        string urlParam = string.Format(UrlParam, "修改");
        string pageSize = PageSize;
        ScriptManager.RegisterStartupScript(this.Page, this.GetType(), "SHOW", "<script>" + pageSize +"window.showModalDialog(" + url + ", window, " + urlParam + ");</script>", false);
    }
    /// <summary>
    /// 删除
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void btnDelete_Click(object sender, EventArgs e)
    {
        string type = hidTypeId.Text;
        decimal accNum = Convert.ToDecimal(hidAccNum.Text.Trim());
        // Only a positive count from Delete shows the success alert; the selection is cleared and
        // the grid rebound either way.
        if (_rmVipDiscBll.Delete(type, accNum) > 0)
        {
            Alert("删除成功！", this.Page);
        }
        hidTypeId.Text = "";
        SetData();
    }
    /// <summary>
    /// 设置列
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void btnSet_Click(object sender, EventArgs e)
    {
        string menuId = Request.QueryString["menuId"].ToString();
        int subSys = 1;
        OpenColumnsSettingWindow(menuId, subSys, GVar.OperId, gvScoreDiscount, this.Page, btnRefresh.ClientID, null);
    }
    /// <summary>
    /// 获取打印数据
    /// </summary>
    /// <returns></returns>
    [System.Web.Services.WebMethod(EnableSession = true)]
    public static object GetPrintObj()
    {
        // EnableSession lets this static page method reach Session through PrintObj. It returns
        // null until btnPrint_Click has run in the same session.
        return PrintObj;
    }
    /// <summary>
    /// Holds the JSON of the user's most recent print in the session, returned by the GetPrintObj page method.
    /// </summary>
    private static object PrintObj
    {
        get { return HttpContext.Current.Session["PrintObj"]; }
        set { HttpContext.Current.Session["PrintObj"] = value; }
    }
    /// <summary>
    /// 打印
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void btnPrint_Click(object sender, EventArgs e)
    {

        if (this.gvScoreDiscount.RowCount == 0)
        {
            Alert("当前列表无数据，不能打印！", this.Page);
            return;
        }

        // When GVar.IsDemo or GVar.IsNoneDog is set, printing goes ahead only if the system value
        // print_demo_use is exactly "1".
        if (GVar.IsDemo || GVar.IsNoneDog)
        {
            String print_demo_use = PubClass.GetSystemValue("print_demo_use");
            if (print_demo_use != "1")
            {
                ScriptManager.RegisterStartupScript(this, this.GetType(), "commprint", "<script>alert('演示版或无锁状态下,不支持打印功能！');</script>", false);

                return;
            }
        }
        CommReport commRpt = new CommReport();
        string menuID = Request.QueryString["MenuId"].ToString();
        ReportParameter oper = new ReportParameter("inoper_id", GVar.OperName);
        ReportParameter print_title = new ReportParameter("print_title", CommonBLL.GetMenuName(menuID).Trim());
        ReportParameter searchTime = new ReportParameter("searchTime", "");
        ReportParameter[] param = new ReportParameter[] { oper, print_title, searchTime };
        PagingBase page = new PagingBase();
        // Unlike gvScoreDiscount_Bind, which passes the grid's paging model, printing queries with
        // a new PagingBase that has GeAllData set, and its ResultDt becomes the report data.
        page.GeAllData = true;
        commRpt.menuId = menuID;
        commRpt.listDf = this.gvScoreDiscount.Columns;
        commRpt.rptParam = param;
        commRpt.dtdata = this._rmVipDiscBll.SelectAll(page).ResultDt;
        // The report data goes into the session for the report viewer, and its JSON into the
        // session for GetPrintObj, so each user reads only their own print.
        Session["pintQryData"] = commRpt;
        PrintObj = commRpt.dtdata.ToJson();
        // The client Print() call is registered last, after both session values have been written.
        ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), "onrptprint", "<script>Print()</script>", false);

    }
    #endregion
}
