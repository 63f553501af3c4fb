/*
 * Lists member gift records in a paged grid, opens modal input dialogs to add, copy or modify a
 * gift, deletes the selected gift, and prepares print data. SetData asks the grid to rebind.
 * gvItemGift_Bind loads the column settings and paging model, queries gifts using the search box
 * text, and writes the paging model back. Hidden text boxes hidVgNo, hidBranchNo and hidFlowId
 * carry the selected row's keys to the button handlers. Users whose TradeType is not "0" are
 * blocked from modifying or deleting rows whose branch is "ALL". Printing stores the report rows
 * as JSON in session, and client script fetches them through GetPrintObj.
 */
using System;
using System.Data;

using System.Net.Sockets;

using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using log4net.Appender;

using Autofac;

using EVMETOR.ISHOP4;
using EVMETOR.APP;
using EVMETOR.DAL;
using EVMETOR.ISHOP4.BLL;
using EVMETOR.Common;
using EVMETOR.ISHOP4.MODEL;
using JalviNo.CalteNo.Domain;
using Microsoft.Reporting.WebForms;
using System.Web.SessionState;
using JalviNo.CalteNo.Application;
using JalviNo.CalteNo.Infrastructure;
using JalviNo.eShop.PosModel;
public partial class ProCode_Vip_VipGoods : BasePage
{
    /// <summary>
    /// Backed by session key "PrintObj" through HttpContext.Current, so it works only during a
    /// request that has session state; being static lets the static web method GetPrintObj reach
    /// it.
    /// </summary>
    private static Object PrintObj
    {
        get { return HttpContext.Current.Session["PrintObj"]; }
        set { HttpContext.Current.Session["PrintObj"] = value; }
    }
    RMVipGoodBll _rmVipGoodBll = new RMVipGoodBll();
    BDItemInfoBll _bdItemInfoBll = new BDItemInfoBll();
    BDBranchInfoBll _dbBranchInfoBll = new BDBranchInfoBll();
    /// <summary>
    /// Set from the query string only on first load and kept in ViewState, so it survives
    /// postbacks; returns "" when absent.
    /// </summary>
    public string MenuID
    {
        get { return this.ViewState["MenuID"] == null ? "" : this.ViewState["MenuID"].ToString(); }
    }
    /// <summary>
    /// 窗口的Url地址
    /// </summary>
    public string Url { get { return "'VipGoodsInput.aspx?menuId={0}&type={1}{2}&filter='+Math.random()"; } }
    /// <summary>
    /// 参数
    /// </summary>
    public string UrlParam { get { return " 'dialogHeight='+iHeight+'px; dialogWidth='+iWidth+'px; center=yes; scroll=no; resizable=no; status=no;title={0}'"; } }
    /// <summary>
    /// 固定的弹出窗口的宽度、高度,弹出窗口居中
    /// </summary>
    public string PageSize
    {
        // Defines iWidth=450 and iHeight=350, which UrlParam reads for dialogWidth and
        // dialogHeight; iTop on an availHeight of 1050 is (1050-30-350)/2 = 335.
        get { return "var iWidth=450;var iHeight=350;var iTop = (window.screen.availHeight-30-iHeight)/2;var iLeft = (window.screen.availWidth-10-iWidth)/2;"; }
    }
    protected void Page_Load(object sender, EventArgs e)
    {
        // First request only: captures menuId, attaches client checks to the buttons and binds the
        // grid.
        if (!IsPostBack)
        {
            if (Request.QueryString["menuId"] != null)
            {
                this.ViewState["MenuID"] = Request.QueryString["menuId"];
            }
            // RunCheck receives hidVgNo's client id; when it returns false the postback is
            // cancelled, so the server handler never runs. Delete also asks for confirmation
            // showing the selected number.
            btnModify.Attributes.Add("onclick", string.Format("if(!RunCheck('{0}')) return false;", hidVgNo.ClientID));
            btnCopy.Attributes.Add("onclick", string.Format("if(!RunCheck('{0}')) return false;", hidVgNo.ClientID));
            btnDelete.Attributes.Add("onclick", "var typeid=document.getElementById('" + hidVgNo.ClientID + "'); " + "if(!RunCheck('" + hidVgNo.ClientID + "')){return false; } " + "else if(!confirm('确认删除编号为['+typeid.value+']的会员礼品吗?')){return false;} ");
            SetData();
        }
        // Runs on every request, so a client postback whose event argument is "Load" rebinds the
        // grid.
        string eventArg = Request.Params.Get(postEventArgumentID);
        if (eventArg == "Load")
        {
            ExecFunc();
        }
        // Registered on every request so the layout and header scripts run again after each
        // postback.
        RegisterJs2("divHegith", "SetDivHegith(1, '', 'divQuery');", this.Page);
        RegisterJs2("", "SetHeader('div_RootHeader','ctl00_MPContent_gvItemGift', 'SheetDetailDiv')", this.Page);
    }
    private void ExecFunc()
    {
        SetData();

    }
    public void SetData()
    {
        gvItemGift.DataTableBing();
    }

    public void gvItemGift_Bind()
    {
        ColumnsSetting.GetSettings(MenuID, 1, GVar.OperId, gvItemGift);
        PagingBase pmodel = ColumnsSetting.GetPagingModel(gvItemGift);
        // The hint text is compared untrimmed and counts as no filter, like blank input.
        if (txtItemNo.Text == "关键字可输入礼品编码、礼品名称、分店进行查询" || txtItemNo.Text.Trim() == "")
        {
            // The return value is discarded; only pmodel is handed back to the grid afterwards.
            _rmVipGoodBll.GetGoodsList(pmodel, GVar.LoginBranchNo, GVar.TradeType, "");
        }
        else
        {
            _rmVipGoodBll.GetGoodsList(pmodel, GVar.LoginBranchNo, GVar.TradeType, txtItemNo.Text.Trim());
        }
        ColumnsSetting.SetPagingModel(pmodel, gvItemGift);
    }

    protected void btnInsert_Click(object sender, EventArgs e)
    {
        // MenuID is JavaScript-escaped because it lands inside a JS string literal; refreshid
        // passes btnRefresh's client id to the dialog page.
        string url = string.Format("'VipGoodsInput.aspx?menuId={0}&type={1}&refreshid={2}&filter='+Math.random()", HttpUtility.JavaScriptStringEncode(MenuID), Convert.ToInt16(SheetState.Insert), btnRefresh.ClientID);
        string urlparam = string.Format(UrlParam, "新增");
        string pagesize = PageSize;
        ScriptManager.RegisterStartupScript(this.Page, GetType(), "SHOW",
        string.Format("<script>{0}window.showModalDialog({1}, window, {2});</script>", pagesize, url, urlparam), false);

    }
    protected void btnCopy_Click(object sender, EventArgs e)
    {
        // Copy opens the dialog in Insert state but with the selected row's keys, so the new gift
        // starts from an existing one. Note {3} precedes refreshid in the template.
        string urlParam = string.Format("&item_no={0}&branch_no={1}&flow_id={2}", hidVgNo.Text.Trim(), hidBranchNo.Text.Trim(), hidFlowId.Text.Trim());
        string url = string.Format("'VipGoodsInput.aspx?menuId={0}&type={1}{3}&refreshid={2}&filter='+Math.random()", new object[] { HttpUtility.JavaScriptStringEncode(MenuID), Convert.ToInt16(SheetState.Insert), btnRefresh.ClientID, urlParam });
        string urlparam = string.Format(UrlParam, "新增");
        string pagesize = PageSize;
        ScriptManager.RegisterStartupScript(this.Page, GetType(), "SHOW",
        string.Format("<script>{0}window.showModalDialog({1}, window, {2});</script>", pagesize, url, urlparam), false);
    }
    protected void btnQuery_Click(object sender, EventArgs e)
    {
        SetData();
    }

    /// <summary>
    /// Turns each row's item_no cell into a link that opens the Update dialog for that row.
    /// </summary>
    protected void gvItemGift_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        if (e.Row.RowType == DataControlRowType.DataRow)
        {
            // 获取item_no所在列
            int colIndex = gvItemGift.GetColIndex("item_no");

            if (colIndex >= 0)
            {
                // Assumes the item_no cell's first control is a HyperLink; a different control
                // would throw InvalidCastException.
                string itemNo = ((System.Web.UI.WebControls.HyperLink)e.Row.Cells[colIndex].Controls[0]).Text;
                string ubranch_no = e.Row.Cells[gvItemGift.GetColIndex("branch_no")].Text;
                string flow_id = e.Row.Cells[gvItemGift.GetColIndex("flow_id")].Text;
                string urlParam = string.Format("&item_no={0}&branch_no={1}&flow_id={2}", itemNo, ubranch_no, flow_id);
                string url = string.Format(Url, HttpUtility.JavaScriptStringEncode(MenuID), Convert.ToInt16(SheetState.Update), urlParam);
                string urlparam = string.Format(UrlParam, "修改");
                string pagesize = PageSize;
                string modifyjs = string.Format("{0}window.showModalDialog({1}, window, {2});", pagesize, url, urlparam);

                string branch_no = e.Row.Cells[gvItemGift.GetColIndex("branch_no")].Text;

                // For a non-"0" trade type on an "ALL" row the link shows an alert instead of
                // opening the dialog.
                if (!GVar.TradeType.Equals("0") && branch_no == "ALL")  //1:门店层级
                {
                    modifyjs = "alert('门店不能修改所有分店的礼品！');";
                }

                ((System.Web.UI.WebControls.HyperLink)e.Row.Cells[colIndex].Controls[0]).NavigateUrl = "javascript:" + modifyjs;

                ((System.Web.UI.WebControls.HyperLink)e.Row.Cells[colIndex].Controls[0]).Style.Add("text-decoration", "underline");
                ((System.Web.UI.WebControls.HyperLink)e.Row.Cells[colIndex].Controls[0]).Attributes.Add("onmouseover", "this.style.color='red';");
                ((System.Web.UI.WebControls.HyperLink)e.Row.Cells[colIndex].Controls[0]).Attributes.Add("onmouseout", "this.style.color='black';");
            }
        }
    }

    protected void btnModify_Click(object sender, EventArgs e)
    {
        // Repeats the client-side branch rule on the server, since the button posts back with
        // hidden values.
        if (!GVar.TradeType.Equals("0") && hidBranchNo.Text.Trim() == "ALL")  //1:门店层级
        {
            Alert("门店不能修改所有分店的礼品！", this.Page);
            return;
        }

        string urlParam = string.Format("&item_no={0}&branch_no={1}&flow_id={2}", hidVgNo.Text.Trim(), hidBranchNo.Text.Trim(), hidFlowId.Text.Trim());
        // Same dialog as the row link, keyed by the hidden fields; the extra parameters go in {2}
        // before refreshid.
        string url = string.Format("'VipGoodsInput.aspx?menuId={0}&type={1}{2}&refreshid={3}&filter='+Math.random()", new object[] { HttpUtility.JavaScriptStringEncode(MenuID), Convert.ToInt16(SheetState.Update), urlParam, btnRefresh.ClientID });
        string urlparam = string.Format(UrlParam, "修改");
        string pagesize = PageSize;
        ScriptManager.RegisterStartupScript(this.Page, GetType(), "SHOW",
        string.Format("<script>{0}window.showModalDialog({1}, window, {2});</script>", pagesize, url, urlparam), false);
    }
    protected void btnDelete_Click(object sender, EventArgs e)
    {
        // Same branch rule as for modify, applied before anything is deleted.
        if (!GVar.TradeType.Equals("0") && hidBranchNo.Text.Trim() == "ALL")  //1:门店层级
        {
            Alert("门店不能删除所有分店的礼品！", this.Page);
            return;
        }

        string flow_id = hidFlowId.Text;
        try
        {
            // flow_id is parsed as decimal; an empty or non-numeric value throws, and the catch
            // reports it. A result above zero counts as success.
            int result = _rmVipGoodBll.DelVipGoods(Convert.ToDecimal(flow_id));
            if (result > 0)
            {
                Alert("删除成功！", this.Page);
                // Clears the selected number once the record is gone.
                hidVgNo.Text = "";

            }
            else
            {
                Alert("删除失败！", this.Page);
            }
        }
        catch (Exception ex)
        {
            Alert("删除失败！" + ex.Message.ToString(), this.Page);

        }
        // Rebinds whether the delete succeeded or not.
        SetData();
    }

    protected void btnSet_Click(object sender, EventArgs e)
    {
        // Type 1 matches the settings type that gvItemGift_Bind passes to
        // ColumnsSetting.GetSettings.
        string menuId = Request.QueryString["menuId"].ToString();
        int type = 1;
        OpenColumnsSettingWindow(menuId, type, GVar.OperId, gvItemGift, this.Page, btnRefresh.ClientID, null);
    }
    protected void btnRefresh_Click(object sender, EventArgs e)
    {
        SetData();
    }
    protected void btnPrint_Click(object sender, EventArgs e)
    {
        // RowCount 0 means nothing to print, so the handler stops before building the report.
        if (gvItemGift.RowCount == 0)
        {
            Alert("当前列表无数据，不能打印！", this.Page);
            return;
        }
        // Demo or IsNoneDog mode blocks printing unless system value print_demo_use is "1".
        if ((GVar.IsDemo || GVar.IsNoneDog) && PubClass.GetSystemValue("print_demo_use") != "1")
        {
            ScriptManager.RegisterStartupScript(this, GetType(), "commprint", "<script>alert('演示版或无锁状态下,不支持打印功能！');</script>", false);
            return;
        }

        CommReport commRpt = new CommReport();

        // 绑定打印模块
        String menuId = this.MenuID;

        Microsoft.Reporting.WebForms.ReportParameter inoper_id = new Microsoft.Reporting.WebForms.ReportParameter("inoper_id", GVar.OperName);
        Microsoft.Reporting.WebForms.ReportParameter print_title = new Microsoft.Reporting.WebForms.ReportParameter("print_title", CommonBLL.GetMenuName(menuId).Trim());
        Microsoft.Reporting.WebForms.ReportParameter searchTime = new Microsoft.Reporting.WebForms.ReportParameter("searchTime", "");
        Microsoft.Reporting.WebForms.ReportParameter[] param = new Microsoft.Reporting.WebForms.ReportParameter[]
        {
             inoper_id,print_title,searchTime
        };
        // 绑定打印数据
        PagingBase pmodel = new PagingBase();
        // A fresh PagingBase with GeAllData set is used instead of the grid's model, so the grid's
        // current page settings are not applied to the printed rows.
        pmodel.GeAllData = true;
        commRpt.menuId = menuId;
        commRpt.listDf = this.gvItemGift.Columns;
        commRpt.rptParam = param;
        string sql = "";
        // Unlike gvItemGift_Bind, only the hint text is excluded here; whitespace input trims to
        // "".
        if (txtItemNo.Text != "关键字可输入礼品编码、礼品名称、分店进行查询")
        {
            sql = txtItemNo.Text.Trim();
        }
        commRpt.dtdata = _rmVipGoodBll.GetGoodsList(pmodel, GVar.LoginBranchNo, GVar.TradeType, sql).ResultDt;

        // The whole report object, including columns and parameters, is kept under session key
        // "pintQryData".
        Session["pintQryData"] = commRpt;

        // Rows are stored as JSON for the client Print() script, which reads them back through
        // GetPrintObj.
        PrintObj = commRpt.dtdata.ToJson();
        ScriptManager.RegisterStartupScript(this.Page, Page.GetType(), "onrptprint", "<script>Print()</script>", false);
    }

    /// <summary>
    /// EnableSession is required because PrintObj reads Session; without it
    /// HttpContext.Current.Session would be null in this page method.
    /// </summary>
    [System.Web.Services.WebMethod(EnableSession = true)]
    public static object GetPrintObj()
    {
        return PrintObj;
    }
}
