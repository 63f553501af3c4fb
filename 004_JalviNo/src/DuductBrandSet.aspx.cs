/*
 * Lists per-branch brand records in a paged grid that is filtered by a branch tree on the left and
 * an optional keyword box. Toolbar buttons and the row links open modal input or copy dialogs,
 * delete a row, or send the full filtered result to a report window. DataBindGridView chooses the
 * branch and keyword filters for SelectAll from the selected tree node and the strQurey flag in
 * ViewState. Each dialog script fills the Url or CopyUrl template and puts a PageSize snippet
 * first, because that snippet declares the iWidth and iHeight variables that UrlParam reads.
 * Modify and delete read a row key from hidCardID, and the client-side ModifyCheck must accept
 * that key before either postback proceeds.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using EVMETOR.Common;
using EVMETOR.ISHOP4.BLL;
using EVMETOR.WebControl;
using EVMETOR.ISHOP4.MODEL;
using System.Drawing;
using System.Data;
using EVMETOR.ISHOP4.BLL.Publication;
using System.Data.SqlClient;
using Microsoft.Reporting.WebForms;


public partial class ProCode_Rtm_DuductBrandSet : BasePage
{
    /// <summary>
    /// 菜单ID
    /// </summary>
    public string MenuID
    {
        // Returns an empty string until Page_Load has copied the menuId query value on the first
        // request; ViewState keeps it across postbacks.
        get
        {
            if (this.ViewState["MenuID"] == null)
            {
                return "";
            }
            return this.ViewState["MenuID"].ToString();
        }
    }
    public string Url
    {
        // Placeholders: {0} menu ID, {1} SheetState code, {2} extra "&name=value" pairs placed
        // right after the type value, {3} grid row count. The result is a JavaScript expression
        // that appends Math.random(), so the dialog URL differs on each open.
        get { return @"'DuductBrandInput.aspx?menuId={0}&gvCount={3}&type={1}{2}&filter='+Math.random()"; }
    }

    /// <summary>
    /// Uses the same placeholders as Url, but points at the copy dialog page.
    /// </summary>
    public string CopyUrl
    {
        get { return @"'DuductBrandCopy.aspx?menuId={0}&gvCount={3}&type={1}{2}&filter='+Math.random()"; }
    }

    public string UrlParam
    {
        // {0} becomes the dialog title. iWidth and iHeight are not declared here, so PageSize or
        // PageSizeCopy must come earlier in the same script.
        get { return @" 'dialogHeight='+iHeight+'px; dialogWidth='+iWidth+'px; center=yes; scroll=no; resizable=no; status=no;title={0}'"; }
    }

    //弹出框大小
    public string PageSize
    {
        // Declares the 580x250 size variables that UrlParam reads. It has to be placed before the
        // showModalDialog call.
        get { return @"var iWidth=580;var iHeight=250;var iTop = (window.screen.availHeight-30-iHeight)/2;var iLeft = (window.screen.availWidth-10-iWidth)/2;"; }
    }

    //弹出框大小
    public string PageSizeCopy
    {
        // Gives the copy dialog a smaller 380x220 size.
        get { return @"var iWidth=380;var iHeight=220;var iTop = (window.screen.availHeight-30-iHeight)/2;var iLeft = (window.screen.availWidth-10-iWidth)/2;"; }
    }

    private BDBranchInfoBll _objBranchBll = new BDBranchInfoBll();

    private RMDuductBrandBll _objDuductBrandBll = new RMDuductBrandBll();

    protected void Page_Load(object sender, EventArgs e)
    {
        // Runs on every request, postbacks included. The box shows grey while it still holds the
        // watermark text and black once the user has typed.
        if (txtCardID.Text == "可输入编码、名称进行查询")
        {
            txtCardID.ForeColor = System.Drawing.Color.Silver;
        }
        else
        {
            txtCardID.ForeColor = System.Drawing.Color.Black;
        }
        if (!IsPostBack)
        {
            if (Request.QueryString["menuId"] != null)
            {
                this.ViewState["MenuID"] = Request.QueryString["menuId"];
            }

            // Pressing Enter in the search box clicks the query button, and returning false stops
            // the browser's default submit.
            txtCardID.Attributes.Add("onkeydown", "if(event.keyCode==13) { document.all." + btnQuery.ClientID + ".click();return false; }");

            // If ModifyCheck rejects the hidCardID value, the server click handler is never
            // reached.
            btnDelete.Attributes.Add("onclick", "if(!ModifyCheck($('#" + hidCardID.ClientID + "').val())) return false;");
            btnModify.Attributes.Add("onclick", "if(!ModifyCheck($('#" + hidCardID.ClientID + "').val())) return false;");

            this.BindTree("所有机构");
            // This is a substring test, so a TradeType of "3" or "8" hides the copy button.
            if ("3/8".Contains(BasePage.GVar.TradeType))
            {
                btnCopy.Visible = false;
            }
            this.gvVipInfoList.ResetEmptyData();
        }

        // A client postback whose event argument is "Load" rebinds the grid.
        string eventArgument = Request.Params.Get(postEventArgumentID);
        if (eventArgument == "Load")
        {
            this.ExecFunc();
        }

        //绑定客户端事件
        RegisterJs2("divHegith", "SetDivHegith(2, '', 'divQuery');SetDivTreeHeightIn5();", Page);
        //设置表头跟随
        RegisterJs2("", "SetHeader('div_RootHeader','ctl00_MPContent_gvVipInfoList', 'SheetDetailDiv')", this.Page);
    }

    /// <summary>
    /// 操作员客户端点击刷新（工具栏恢复按钮，保存客户端Load状态）
    /// </summary>
    private void ExecFunc()
    {
        this.gvVipInfoList.DataTableBing();
    }
    /// <summary>
    /// Set to "1" or "0" by btnQuery_Click and cleared when a tree node is selected. Only "1" makes
    /// DataBindGridView apply the keyword.
    /// </summary>
    private string strQurey
    {
        get { return (ViewState["strQurey"] as string) ?? string.Empty; }
        set { ViewState["strQurey"] = value; }
    }

    private static string EncodeParam(string value)
    {
        return HttpUtility.JavaScriptStringEncode(HttpUtility.UrlEncode(value)).Replace("%", "\\u0025");
    }
    private static int index = 0;
    #region 页面事件

    /// <summary>
    /// 双击节点事件
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void TVVip_Type_SelectedNodeChanged(object sender, EventArgs e)
    {
        // Selecting a node clears the chosen row key and drops any active keyword filter.
        this.hidCardID.Text = "";
        strQurey = string.Empty;
        if (this.TVVipType.SelectedNode.ChildNodes != null)
        {
            this.hidBranchNo.Text = this.TVVipType.SelectedNode.Value;
        }
        else if (this.TVVipType.SelectedNode.Parent != null)
        {
            this.hidBranchNo.Text = this.TVVipType.SelectedNode.Parent.Value;
        }
        // The grid goes back to the first page before rebinding, so an old page index is not
        // applied to the new result.
        gvVipInfoList.CurrentPageIndex = 0;
        gvVipInfoList.DataTableBing();
    }

    /// <summary>
    /// Builds a flat tree: one expanded root with an empty value, plus one collapsed child per
    /// branch row. Selecting the root therefore gives DataBindGridView an empty branch filter.
    /// </summary>
    private void BindTree(string ddlValue)
    {
        this.TVVipType.Nodes.Clear();
        TreeNode rootNode = new TreeNode(ddlValue, "");
        rootNode.Expanded = true;
        this.TVVipType.Nodes.Add(rootNode);
        string brid = BasePage.GVar.LoginBranchNo;
        string trad = BasePage.GVar.TradeType;
        // An area operator logged in at branch "0000" gets the branch list for their area number,
        // with trade type "99".
        if (brid == "0000" && BasePage.GVar.IsAreaOper)
        {
            brid = BasePage.GVar.CBranchAearNo;
            trad = "99";
        }
        DataTable dt = this._objBranchBll.GetBranchDeductList(trad, brid);

        TreeNode node;
        foreach (DataRow dr in dt.Rows)
        {
            node = new TreeNode();
            node.Text = dr["branch_name"].ToString();
            node.Value = dr["branch_no"].ToString().Trim();
            node.Expanded = false;
            rootNode.ChildNodes.Add(node);
        }
    }

    #region Grid事件

    /// <summary>
    /// Loads the column settings for this menu with query type 1, runs the paging model through
    /// DataBindGridView and writes it back to the grid. Request["menuId"] must be present, or Trim
    /// throws.
    /// </summary>
    protected void gvVipInfoList_Bind()
    {
        //取列表设置值
        ColumnsSetting.GetSettings(Request["menuId"].Trim(), 1, BasePage.GVar.OperId, gvVipInfoList);
        //取得分页结构对象
        PagingBase pageBase = ColumnsSetting.GetPagingModel(gvVipInfoList);
        pageBase = DataBindGridView(pageBase);
        //绑定分页结构对象
        ColumnsSetting.SetPagingModel(pageBase, gvVipInfoList);

        // A copy is stored in Session so the session table is separate from the paging model's
        // table.
        DataTable res = pageBase.ResultDt.Copy();
        Session["ItemBrandSet"] = null;

        Session["ItemBrandSet"] = res;
    }

    /// <summary>
    /// The branch filter is the selected node's trimmed value, or "" when no node is selected. The
    /// keyword is applied only when strQurey is "1". The same pageModel object is handed to
    /// SelectAll and then returned.
    /// </summary>
    public PagingBase DataBindGridView(PagingBase pageModel)
    {
        string brid = "";
        if (this.TVVipType.SelectedNode != null)
        {
            brid = this.TVVipType.SelectedNode.Value.Trim();
        }
       
        // ("值为0时未点击查询，为1时已点击查询");
        if (strQurey == "1")
        {
            // Removing the watermark text turns a box that only shows the hint into an empty
            // keyword.
            string queryCondition = this.txtCardID.Text.Trim().Replace("可输入编码、名称进行查询", "");
            _objDuductBrandBll.SelectAll(pageModel, queryCondition, brid, BasePage.GVar.TradeType, BasePage.GVar.LoginBranchNo);
        }
        else
        {
            if (brid == "")
            {
                _objDuductBrandBll.SelectAll(pageModel, "", "", BasePage.GVar.TradeType, BasePage.GVar.LoginBranchNo);
            }
            else
            {
                _objDuductBrandBll.SelectAll(pageModel, "", brid, BasePage.GVar.TradeType, BasePage.GVar.LoginBranchNo);
            }
        }
        return pageModel;
    }

    protected void btnInsert_Click(object sender, EventArgs e)
    {
        string brid = "";
        string brname = "";
        if (this.TVVipType.SelectedNode != null)
        {
            brid = this.TVVipType.SelectedNode.Value.Trim();
            brname = this.TVVipType.SelectedNode.Text.Trim();
        }
        // Example: selecting node "001" gives data "&card_id=&branch_no=001&branch_name=<encoded
        // name>", and this text lands right after "type=<Add code>" in the URL.
        string data = string.Format("&card_id={0}&branch_no={1}&branch_name={2}",
        "", EncodeParam(brid), EncodeParam(brname));
        string sParam;
        sParam = string.Format(Url, this.MenuID, Convert.ToInt16(SheetState.Add), data, this.gvVipInfoList.RowCount);
        string iParam = string.Format(UrlParam, "新增");
        string script = PageSize + string.Format("window.showModalDialog({0}, window, {1});", sParam, iParam);
        // Every handler uses the key "SHOW", so one dialog script is registered per postback.
        ScriptManager.RegisterStartupScript(this.Page, this.GetType(), "SHOW", string.Format("<script>{0}</script>", script), false);
    }

    /// <summary>
    /// 刷新查询列表
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void btnRefresh_Click(object sender, EventArgs e)
    {
        this.gvVipInfoList.DataTableBing();
    }

    protected void btnModify_Click(object sender, EventArgs e)
    {
        // hidCardID is inserted without encoding. Any "&" pieces it holds (see btnDelete_Click)
        // become further query parameters in the dialog URL.
        string data = string.Format("&branch_no={0}", this.hidCardID.Text.Trim());
        string sParam = string.Format(Url, this.MenuID, Convert.ToInt16(SheetState.Modify), data, this.gvVipInfoList.RowCount);
        string iParam = string.Format(UrlParam, "修改");
        string script = PageSize + string.Format("window.showModalDialog({0}, window, {1});", sParam, iParam);
        ScriptManager.RegisterStartupScript(this.Page, this.GetType(), "SHOW", string.Format("<script>{0}</script>", script), false);
    }

    protected void btnCopy_Click(object sender, EventArgs e)
    {
        // Selecting the root still passes this check and sends an empty branch_no. Only having no
        // selection at all stops here.
        string brid = "";
        if (this.TVVipType.SelectedNode != null)
        {
            brid = this.TVVipType.SelectedNode.Value.Trim();
        }
        else
        {
            Alert("请在左边选择要复制的分店！", this.Page);
            return;
        }
        string data = string.Format("&branch_no={0}", brid);
        // Sends the Modify state code together with the smaller copy dialog size.
        string sParam = string.Format(CopyUrl, this.MenuID, Convert.ToInt16(SheetState.Modify), data, this.gvVipInfoList.RowCount);
        string iParam = string.Format(UrlParam, "复制");
        string script = PageSizeCopy + string.Format("window.showModalDialog({0}, window, {1});", sParam, iParam);
        ScriptManager.RegisterStartupScript(this.Page, this.GetType(), "SHOW", string.Format("<script>{0}</script>", script), false);
    }

    protected void btnDelete_Click(object sender, EventArgs e)
    {
        string filter = hidCardID.Text.Trim();
        // Expected format is "branch&...&item_brand=brand". For example,
        // "0001&branch_name=X&item_brand=B01" gives brid "0001" and brandno "B01", and the middle
        // piece is ignored. Fewer than three pieces, such as an empty key, throws
        // IndexOutOfRangeException.
        string[] filterlist = filter.Split('&');
        string brid = filterlist[0];
        string brandno = filterlist[2].Replace("item_brand=", "");
        if (!string.IsNullOrEmpty(brid) && !string.IsNullOrEmpty(brandno))
        {
            int res = this._objDuductBrandBll.DelSet(brid, brandno);

            // A count above zero counts as success. The row key is then cleared and the grid
            // returns to page one.
            if (res > 0)
            {
                this.hidCardID.Text = "";
                this.gvVipInfoList.CurrentPageIndex = 0;
                gvVipInfoList.DataTableBing();
                Alert("删除成功!", this.Page);
            }
            else
            {
                Alert("删除失败!", this.Page);
            }
        }
    }

    /// <summary>
    /// 在GridView=>子行数据绑定后执行，引发操作的客户端事件
    /// </summary>
    protected void gvVipInfoList_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        if (e.Row.RowType == DataControlRowType.DataRow)
        {
            //分店编码
            int iIndex = this.gvVipInfoList.GetColIndex("branch_no");

            // If the branch_no column is not among the configured columns, the row is left as
            // rendered.
            if (iIndex >= 0)
            {
                int bradIndx = this.gvVipInfoList.GetColIndex("item_brand");
                // The branch_no and item_brand cells must hold a HyperLink as their first control.
                // Name cells are read as plain text and passed through HtmlDecode before encoding,
                // so HTML entities in the cell text turn back into characters.
                string branchNo = ((HyperLink)(e.Row.Cells[iIndex].Controls[0])).Text.Trim();
                //分店名称
                int iBraIndex = this.gvVipInfoList.GetColIndex("branch_name");
                string branchName = (e.Row.Cells[iBraIndex].Text).Trim();
                string brandNo = ((HyperLink)(e.Row.Cells[bradIndx].Controls[0])).Text.Trim();
                //品牌名称
                int bName = this.gvVipInfoList.GetColIndex("item_brandname");
                string brandName = (e.Row.Cells[bName].Text).Trim();
                string data = string.Format("&branch_no={0}&branch_name={1}&item_brand={2}&item_brandname={3}", EncodeParam(branchNo), EncodeParam(HttpUtility.HtmlDecode(branchName)), EncodeParam(brandNo), EncodeParam(HttpUtility.HtmlDecode(brandName)));
                string sParam1 = string.Format(Url, this.MenuID, Convert.ToInt16(SheetState.Modify), data, this.gvVipInfoList.RowCount);
                string iParam = string.Format(UrlParam, "修改");
                string script1 = PageSize + string.Format("window.showModalDialog({0}, window, {1});", sParam1, iParam);
                ((HyperLink)(e.Row.Cells[iIndex].Controls[0])).NavigateUrl = @"javascript:" + script1;

                ((HyperLink)(e.Row.Cells[iIndex].Controls[0])).Style.Add("TEXT-DECORATION", "underline");
                ((HyperLink)(e.Row.Cells[iIndex].Controls[0])).Attributes.Add("onmouseover", "this.style.color='red';");
                ((HyperLink)(e.Row.Cells[iIndex].Controls[0])).Attributes.Add("onmouseout", "this.style.color='black';");


                // Builds the same Modify script again for the brand link, so both links open the
                // same dialog.
                data = string.Format("&branch_no={0}&branch_name={1}&item_brand={2}&item_brandname={3}", EncodeParam(branchNo), EncodeParam(HttpUtility.HtmlDecode(branchName)), EncodeParam(brandNo), EncodeParam(HttpUtility.HtmlDecode(brandName)));
                sParam1 = string.Format(Url, this.MenuID, Convert.ToInt16(SheetState.Modify), data, this.gvVipInfoList.RowCount);
                iParam = string.Format(UrlParam, "修改");
                script1 = PageSize + string.Format("window.showModalDialog({0}, window, {1});", sParam1, iParam);
                ((HyperLink)(e.Row.Cells[bradIndx].Controls[0])).NavigateUrl = @"javascript:" + script1;

                ((HyperLink)(e.Row.Cells[bradIndx].Controls[0])).Style.Add("TEXT-DECORATION", "underline");
                ((HyperLink)(e.Row.Cells[bradIndx].Controls[0])).Attributes.Add("onmouseover", "this.style.color='red';");
                ((HyperLink)(e.Row.Cells[bradIndx].Controls[0])).Attributes.Add("onmouseout", "this.style.color='black';");
            }
        }
    }
    /// <summary>
    /// 打印当前查询结果集
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void btnPrint_Click(object sender, EventArgs e)
    {
        //没有数据时提示
        if (this.gvVipInfoList.RowCount == 0)
        {
            Alert("当前列表无数据，不能打印！", Page);
            return;
        }//过滤DEMO
        // In demo or no-dongle mode, printing is allowed only when the system value print_demo_use
        // is "1".
        if (BasePage.GVar.IsDemo || BasePage.GVar.IsNoneDog)
        {
            string print_demo_use = PubClass.GetSystemValue("print_demo_use");
            if (print_demo_use != "1")
            {
                ScriptManager.RegisterStartupScript((Page)this, this.GetType(), "commprint", "<script>alert('演示版或无锁状态下,不支持打印功能！');</script>", false);
                return;
            }
        }

        CommReport rpt = new CommReport();
        string menuId = this.MenuID;//菜单ID

        string rptName = "BasicCode";//报表文件名称

        ReportParameter pram1 = new ReportParameter("inoper_id", BasePage.GVar.OperName);
        ReportParameter pram2 = new ReportParameter("print_title", CommonBLL.GetMenuName(menuId).Trim());
        ReportParameter pram3 = new ReportParameter("searchTime", "");

        ReportParameter[] pramList = { pram1, pram2, pram3 };

        // GeAllData asks for all rows rather than the current page, while keeping the current tree
        // and keyword filters.
        PagingBase pb = new PagingBase();
        pb.GeAllData = true;
        rpt.menuId = menuId;
        rpt.listDf = this.gvVipInfoList.Columns; //显示列集，用于标题显示
        rpt.rptParam = pramList;
        rpt.dtdata = this.DataBindGridView(pb).ResultDt;
        // The report object reaches ReportShow.aspx through Session, and that page is opened in a
        // new window.
        Session["pintQryData"] = rpt;
        ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), "onrptprint", "<script>var win=window.open('../../RdlcDoc/ReportShow.aspx?ReportName=" + rptName + "&menuId=" + menuId + "','newwindow','top=0,left=0,menubar=no, scrollbars=no,location=no,resizable=yes');var h = screen.availHeight;var w = screen.availWidth;win.resizeTo(w,h);window.opener=null;window.open('','_self');  </script>", false);
    }
    /// <summary>
    /// 查询
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void btnQuery_Click(object sender, EventArgs e)
    {
        // Any text other than this exact hint sets the flag to "1", including an empty box or
        // Page_Load's watermark text; DataBindGridView later strips the watermark.
        if (this.txtCardID.Text != "关键字可输入会员ID、会员卡号、姓名、身份证号、联系电话、发卡门店进行查询")
        {
            strQurey = "1";
        }
        else
        {
            strQurey = "0";
            this.txtCardID.Text = "";
        }
        gvVipInfoList.CurrentPageIndex = 0;
        this.gvVipInfoList.DataTableBing();
        this.txtCardID.Focus();
    }


    protected void btnSet_Click(object sender, EventArgs e)
    {
        // Throws if menuId is missing from the query string. Query type 1 matches the one
        // gvVipInfoList_Bind uses to read the settings.
        string menuId = Request.QueryString["menuId"].ToString();
        int queryType = 1;//查询版

        BasePage.OpenColumnsSettingWindow(menuId, queryType, BasePage.GVar.OperId, this.gvVipInfoList, this.Page, this.btnRefresh.ClientID, null);
    }
    #endregion Grid事件

    #endregion 页面事件
}
