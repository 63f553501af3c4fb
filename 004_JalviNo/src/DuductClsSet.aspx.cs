/*
 * Lists commission category settings by branch in a paged grid, filtered by a branch tree on the
 * left and a keyword box. Tree clicks, the query button, refresh and delete all reload the grid.
 * gvVipInfoList_Bind and DataBindGridView supply its data, and the ViewState flag strQurey decides
 * whether the keyword text or only the selected branch goes to the BLL query. Insert, modify, copy
 * and the per-row links fill the Url or CopyUrl template and prepend the PageSize or PageSizeCopy
 * script with the UrlParam features. The result opens in showModalDialog through a registered
 * startup script. Each bind keeps a copy of the result in Session, and printing reruns the same
 * query for all rows.
 */
using System;
using System.Data;
using EVMETOR.ISHOP4.BLL;

using EVMETOR.Common;
using EVMETOR.WebControl;
using EVMETOR.ISHOP4.MODEL;
using AjaxPro;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Drawing;
using Microsoft.Reporting.WebForms;

public partial class ProCode_Rtm_DuductClsSet : BasePage
{
    BDBranchInfoBll _objBranchBll = new BDBranchInfoBll();
    RMDuductClsBll _objDuductItemBll = new RMDuductClsBll();
    /// <summary>
    /// Query mode kept in ViewState across postbacks: "1" after a keyword search and "0" after a
    /// plain search. The getter turns an unset value into an empty string, so comparisons never see
    /// null.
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

    #region Atrribute
    /// <summary>
    /// 获取当前操作的权限标志
    /// </summary>
    public string MenuID
    {
        // Empty until Page_Load copies the menuId query value on the first request. ViewState
        // keeps it for later postbacks.
        get
        {
            if (this.ViewState["MenuID"] == null)
            {
                return "";
            }
            return this.ViewState["MenuID"].ToString();
        }
    }
    /// <summary>
    /// 新增、修改 url
    /// </summary>
    public string Url
    {
        // Placeholders: {0} is the menu id, {1} the numeric SheetState, {2} extra pairs starting
        // with '&', and {3} the grid row count. The leading quote and +Math.random() make the
        // result a JavaScript expression, so it is inserted unquoted into showModalDialog and each
        // call gets a different URL.
        get
        {
            //参数规则为：提成方式&门类编码&门类名称
            return "'DuductClsInput.aspx?menuId={0}&gvCount={3}&type={1}{2}&filter='+Math.random()";
        }
    }
    /// <summary>
    /// 复制 url
    /// </summary>
    public string CopyUrl
    {
        // Same placeholders as Url, but pointing at the copy page.
        get
        {
            //类型&门类编号&门类名称
            return "'DuductClsCopy.aspx?menuId={0}&gvCount={3}&type={1}{2}&filter='+Math.random()";
        }
    }
    /// <summary>
    /// 弹出框参数
    /// </summary>
    public string UrlParam
    {
        get
        {
            // {0} is the dialog title. iWidth and iHeight are not defined here; the PageSize or
            // PageSizeCopy script must run earlier in the same script block.
            return " 'dialogHeight='+iHeight+'px; dialogWidth='+iWidth+'px; center=yes; scroll=no; resizable=no; status=no;title={0}'";
        }
    }
    /// <summary>
    /// 弹出框参数
    /// </summary>
    public string PageSize
    {
        get
        {
            // Declares a 580x250 dialog with centred offsets. Example: with 1080 pixels of
            // available height, iTop = (1080-30-250)/2 = 400.
            return
                "var iWidth=580;var iHeight=250;var iTop = (window.screen.availHeight-30-iHeight)/2;var iLeft = (window.screen.availWidth-10-iWidth)/2;";
        }
    }
    /// <summary>
    /// 复制 弹出框参数
    /// </summary>
    public string PageSizeCopy
    {
        get
        {
            // Same centring as PageSize, but for a smaller 380x220 copy dialog.
            return
                "var iWidth=380;var iHeight=220;var iTop = (window.screen.availHeight-30-iHeight)/2;var iLeft = (window.screen.availWidth-10-iWidth)/2;";
        }
    }
    #endregion

    protected void Page_Load(object sender, EventArgs e)
    {
        // Shows the keyword box in grey while it still holds its hint text and in black once typed
        // into. This runs on every request, postbacks included.
        if (txtCardID.Text == "可输入编码、名称进行查询")
        {
            txtCardID.ForeColor = Color.Silver;
        }
        else
        {
            txtCardID.ForeColor = Color.Black;
        }
        if (!IsPostBack)
        {
            // menuId is captured only on the first request; afterwards it is read through MenuID.
            if (Request.QueryString["menuId"] != null)
            {
                this.ViewState["MenuID"] = Request.QueryString["menuId"];
            }
            // Pressing Enter in the keyword box clicks the query button on the client and cancels
            // the default submit.
            txtCardID.Attributes.Add("onkeydown", "if(event.keyCode==13) { document.all." + btnQuery.ClientID + ".click();return false; }");
            // Delete and modify first run the client-side ModifyCheck on the row key in hidCardID
            // and cancel the postback when it fails.
            btnDelete.Attributes.Add("onclick", "if(!ModifyCheck($('#" + hidCardID.ClientID + "').val())) return false;");
            btnModify.Attributes.Add("onclick", "if(!ModifyCheck($('#" + hidCardID.ClientID + "').val())) return false;");
            // The root node has an empty value, which DataBindGridView treats as no branch filter.
            BindTree("所有机构");
            // String.Contains is used here, so any substring of "3/8", such as "3" or "8", hides
            // the copy button.
            if ("3/8".Contains(GVar.TradeType))
            {
                btnCopy.Visible = false;
            }
            gvVipInfoList.ResetEmptyData();
        }

        // An __EVENTARGUMENT of "Load" reruns the grid query. This check runs on every request,
        // the first one included.
        string __eventarg = Request.Params.Get(postEventArgumentID);
        if (__eventarg == "Load")
        {
            ExecFunc();
        }

        RegisterJs2("divHegith", "SetDivHegith(2, '', 'divQuery');SetDivTreeHeightIn5();", this.Page);
        RegisterJs2("", "SetHeader('div_RootHeader','ctl00_MPContent_gvVipInfoList', 'SheetDetailDiv')", this.Page);
    }

    /// <summary>
    /// 树形定位完成执行查询
    /// </summary>
    private void ExecFunc()
    {
        gvVipInfoList.DataTableBing();
    }

    /// <summary>
    /// 点击树形菜单，查询相关记录
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void TVVip_Type_SelectedNodeChanged(object sender, EventArgs e)
    {
        // Clears the row key and the keyword mode, so only the tree selection filters the next
        // query.
        hidCardID.Text = "";
        strQurey = string.Empty;
        if (TVVipType.SelectedNode.ChildNodes != null)
        {
            hidBranchNo.Text = TVVipType.SelectedNode.Value;
        }
        else
        {
            if (TVVipType.SelectedNode.Parent != null)
                hidBranchNo.Text = TVVipType.SelectedNode.Parent.Value;
        }
        // Returning to the first page keeps a shorter result from leaving the grid on a page past
        // its end.
        gvVipInfoList.CurrentPageIndex = 0;
        gvVipInfoList.DataTableBing();
    }

    /// <summary>
    /// 绑定机构树
    /// </summary>
    private void BindTree(string ddlValue)
    {
        // Rebuilds the tree from scratch: one expanded root plus one collapsed child per branch
        // row.
        TVVipType.Nodes.Clear();
        TreeNode nodeMaster = new TreeNode(ddlValue, "");
        nodeMaster.Expanded = true;
        TVVipType.Nodes.Add(nodeMaster);
        string branchNoIn = GVar.LoginBranchNo;
        string tradeType = GVar.TradeType;
        // Head-office login "0000" acting as an area operator lists its area's branches instead,
        // with trade type forced to "99".
        if (branchNoIn == "0000" && GVar.IsAreaOper)
        {
            branchNoIn = GVar.CBranchAearNo;
            tradeType = "99";
        }
        DataTable dt = _objBranchBll.GetBranchDeductList(tradeType, branchNoIn);
        TreeNode subNode;
        foreach (DataRow dr in dt.Rows)
        {
            subNode = new TreeNode();
            subNode.Text = dr["branch_name"].ToString();
            // Branch numbers are trimmed, matching the trimmed node values read back by
            // DataBindGridView and the button handlers.
            subNode.Value = dr["branch_no"].ToString().Trim();
            subNode.Expanded = false;
            nodeMaster.ChildNodes.Add(subNode);
        }
    }
    /// <summary>
    /// 商品绑定
    /// </summary>
    protected void gvVipInfoList_Bind()
    {
        //按照指定列表读取
        ColumnsSetting.GetSettings(Request["menuId"].Trim(), 1, GVar.OperId, gvVipInfoList);
        // Column layout is loaded for this menu, table type 1 and the operator. The grid's current
        // paging state then becomes the query model.
        PagingBase pageModel = ColumnsSetting.GetPagingModel(gvVipInfoList);
        //页面数据绑定                       
        pageModel = DataBindGridView(pageModel);

        // The filled model is pushed back into the grid. A copy of the result table replaces any
        // earlier one in Session under "ItemClsSet".
        ColumnsSetting.SetPagingModel(pageModel, gvVipInfoList);
        DataTable dtExport = pageModel.ResultDt.Copy();
        Session["ItemClsSet"] = null;
        Session["ItemClsSet"] = dtExport;
    }
    /// <summary>
    /// Fills pageModel through SelectAll, using the selected node's trimmed value as the branch
    /// (the root gives ""). The keyword is passed only in keyword mode. Trade type and login branch
    /// are always passed, and the same model instance is returned.
    /// </summary>
    public PagingBase DataBindGridView(PagingBase pageModel)
    {
        string branchNO = "";
        if (TVVipType.SelectedNode != null)
        {
            branchNO = TVVipType.SelectedNode.Value.Trim();
        }
        if (strQurey == "1")
        {
            // Removing the hint text means an untouched box searches with an empty keyword.
            string cardId = txtCardID.Text.Trim().Replace("可输入编码、名称进行查询", "");
            _objDuductItemBll.SelectAll(pageModel, cardId, branchNO, GVar.TradeType, GVar.LoginBranchNo);
        }
        else
        {
            if (branchNO == "")
            {
                _objDuductItemBll.SelectAll(pageModel, "", "", GVar.TradeType,GVar.LoginBranchNo);
            }
            else
            {
                _objDuductItemBll.SelectAll(pageModel, "", branchNO, GVar.TradeType, GVar.LoginBranchNo);
            }
        }

        return pageModel;
    }
    /// <summary>
    /// 新增 会员门类
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void btnInsert_Click(object sender, EventArgs e)
    {
        string branchNO = "";
        string branchName = "";

        // With no node selected, the branch number and name are both sent empty. card_id is always
        // empty for a new entry.
        if (TVVipType.SelectedNode != null)
        {
            branchNO = TVVipType.SelectedNode.Value.Trim();
            branchName = TVVipType.SelectedNode.Text.Trim();
        }

        string strQryData = string.Format("&card_id={0}&branch_no={1}&branch_name={2}", "", EncodeParam(branchNO), EncodeParam(branchName));
        // Example: menu "M1" with 10 rows gives
        // 'DuductClsInput.aspx?menuId=M1&gvCount=10&type=<Insert as
        // number>&card_id=&branch_no=…&filter='+Math.random().
        string strUrl = string.Format(Url, MenuID, Convert.ToInt16(SheetState.Insert), strQryData, gvVipInfoList.RowCount);
        string strParam = string.Format(UrlParam, "新增");
        string size = PageSize;
        // The size script comes first so iWidth and iHeight exist when strParam is evaluated.
        ScriptManager.RegisterStartupScript(this.Page, this.GetType(), "SHOW", string.Format("<script>{0}window.showModalDialog({1}, window, {2});</script>", size, strUrl, strParam), false);
    }
    /// <summary>
    /// 刷新
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void btnRefresh_Click(object sender, EventArgs e)
    {
        //重新绑定
        gvVipInfoList.DataTableBing();
    }

    /// <summary>
    /// 修改
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void btnModify_Click(object sender, EventArgs e)
    {
        //参数规则：类型&门类编码&门类名称
        string branchNO = "branch_no=" + hidCardID.Text.Trim();
        // The whole hidCardID text goes in unencoded after branch_no=, so any '&'-separated pairs
        // it holds reach the dialog as further query parameters.
        string strQryData = string.Format("&{0}", branchNO);
        string strUrl = string.Format(Url, MenuID, Convert.ToInt16(SheetState.Modify), strQryData, gvVipInfoList.RowCount);
        string strParam = string.Format(UrlParam, "修改");
        string size = PageSize;
        ScriptManager.RegisterStartupScript(this.Page, this.GetType(), "SHOW", string.Format("<script>{0}window.showModalDialog({1}, window, {2});</script>", size, strUrl, strParam), false);
    }

    /// <summary>
    /// 复制
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void btnCopy_Click(object sender, EventArgs e)
    {
        string branchNO = "";
        // The root node also counts as a selection and sends an empty branch_no. Only having no
        // node selected at all stops the copy.
        if (TVVipType.SelectedNode != null)
        {
            branchNO = TVVipType.SelectedNode.Value.Trim();
        }
        else
        {
            Alert("请在左边选择要复制的分店！", this.Page);
            return;
        }
        string strQryData = string.Format("&branch_no={0}",branchNO);
        // Uses CopyUrl with the Modify state and the smaller PageSizeCopy dialog.
        string strUrl = string.Format(CopyUrl, MenuID, Convert.ToInt16(SheetState.Modify), strQryData, gvVipInfoList.RowCount);
        string strParam = string.Format(UrlParam, "复制");
        string size = PageSizeCopy;
        ScriptManager.RegisterStartupScript(this.Page, this.GetType(), "SHOW", string.Format("<script>{0}window.showModalDialog({1}, window, {2});</script>", size, strUrl, strParam), false);
    }
    /// <summary>
    /// 删除
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void btnDelete_Click(object sender, EventArgs e)
    {
        //参数规则：类型&门类编码&门类名称 
        string hidCardValue = hidCardID.Text.Trim();
        // hidCardID is split on '&'. Part 0 is the branch number, and part 2 loses its item_clsno=
        // prefix. Example: "0001&x&item_clsno=05" gives branch "0001" and class "05".
        string[] paramlist = hidCardValue.Split('&');
        string branchNO = paramlist[0];
        string itemClsNo = paramlist[2].Replace("item_clsno=", "");

        // When either part is empty nothing happens, not even a message.
        if (!string.IsNullOrEmpty(branchNO) && !string.IsNullOrEmpty(itemClsNo))
        {
            int iRet = _objDuductItemBll.DelSet(branchNO, itemClsNo);
            if (iRet > 0)
            {
                // On success the selection is cleared and the grid goes back to page 1 and reloads
                // before the message shows.
                hidCardID.Text = "";
                gvVipInfoList.CurrentPageIndex = 0;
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
    /// 链接字段处理
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void gvVipInfoList_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        // Turns the branch and category code cells of each data row into javascript links that
        // open the modify dialog for that row.
        if (e.Row.RowType == DataControlRowType.DataRow)
        {
            
            int colIndexBno = gvVipInfoList.GetColIndex("branch_no");
            // Both link columns are required: without branch_no or item_clsno the row is left
            // unchanged.
            if (colIndexBno >= 0)
            {
                int colIndexCls = gvVipInfoList.GetColIndex("item_clsno");
                if (colIndexCls < 0)
                {
                    return;
                }
                // The code cells must hold a HyperLink as their first control; its text is the
                // code.
                string branchNo = ((HyperLink)e.Row.Cells[colIndexBno].Controls[0]).Text.Trim();   //机构编码  

                int colIndexBnoName = gvVipInfoList.GetColIndex("branch_name");
                // Name columns are optional, and a missing one gives an empty name.
                string branchName = colIndexBnoName >= 0 ? e.Row.Cells[colIndexBnoName].Text.Trim() : "";   //机构名称   

                string itemCls =((HyperLink)e.Row.Cells[colIndexCls].Controls[0]).Text.Trim();    //门类编码
                int colIndexClsName = gvVipInfoList.GetColIndex("item_clsname");
                string itemClsName = colIndexClsName >= 0 ? e.Row.Cells[colIndexClsName].Text.Trim() : ""; 
                

                // Cell text is HTML-encoded, so names are decoded before EncodeParam. Example:
                // "A&amp;B" is sent as A&B, URL-encoded to A%26B.
                string strQryData = string.Format("&branch_no={0}&branch_name={1}&item_clsno={2}&item_clsname={3}", EncodeParam(branchNo), EncodeParam(HttpUtility.HtmlDecode(branchName)), EncodeParam(itemCls), EncodeParam(HttpUtility.HtmlDecode(itemClsName)));
                string strUrl = string.Format(Url, MenuID, Convert.ToInt16(SheetState.Modify), strQryData, gvVipInfoList.RowCount);
                string strParam = string.Format(UrlParam, "修改");
                string size = PageSize;
                string strLink = string.Format("{0}window.showModalDialog({1}, window, {2});", size, strUrl, strParam);
                ((HyperLink)e.Row.Cells[colIndexBno].Controls[0]).NavigateUrl = "javascript:" + strLink;
                ((HyperLink)e.Row.Cells[colIndexBno].Controls[0]).Style.Add("TEXT-DECORATION", "underline");
                ((HyperLink)e.Row.Cells[colIndexBno].Controls[0]).Attributes.Add("onmouseover", "this.style.color='red';");
                ((HyperLink)e.Row.Cells[colIndexBno].Controls[0]).Attributes.Add("onmouseout", "this.style.color='black';");

                // The category code link is built with exactly the same query data, so both cells
                // open the same dialog.
                strQryData = string.Format("&branch_no={0}&branch_name={1}&item_clsno={2}&item_clsname={3}", EncodeParam(branchNo), EncodeParam(HttpUtility.HtmlDecode(branchName)), EncodeParam(itemCls), EncodeParam(HttpUtility.HtmlDecode(itemClsName)));
                strUrl = string.Format(Url, MenuID, Convert.ToInt16(SheetState.Modify), strQryData, gvVipInfoList.RowCount);
                strParam = string.Format(UrlParam, "修改");
                size = PageSize;
                strLink = string.Format("{0}window.showModalDialog({1}, window, {2});", size, strUrl, strParam);
                ((HyperLink)e.Row.Cells[colIndexCls].Controls[0]).NavigateUrl = "javascript:" + strLink;
                ((HyperLink)e.Row.Cells[colIndexCls].Controls[0]).Style.Add("TEXT-DECORATION", "underline");
                ((HyperLink)e.Row.Cells[colIndexCls].Controls[0]).Attributes.Add("onmouseover", "this.style.color='red';");
                ((HyperLink)e.Row.Cells[colIndexCls].Controls[0]).Attributes.Add("onmouseout", "this.style.color='black';");
            }
        }
    }
   
    /// <summary>
    /// 打印
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void btnPrint_Click(object sender, EventArgs e)
    {
        // Printing is refused when the list has no rows.
        if (gvVipInfoList.RowCount == 0)
        {
            Alert("当前列表无数据，不能打印！", this.Page);
            return;
        }
        //判断是否是演示版，如果是演示版或无锁状态，不支持打印
        if (GVar.IsDemo || GVar.IsNoneDog)
        {
            string sys_val = "";
            sys_val = PubClass.GetSystemValue("print_demo_use");
            if (sys_val != "1")
            {
                string sMsg = "<script>alert('演示版或无锁状态下,不支持打印功能！');</script>";
                ScriptManager.RegisterStartupScript(this, this.GetType(), "commprint", sMsg, false);
                return;
            }
        }
        CommReport rptData = new CommReport();
        string menuid = MenuID;
        string rptName = "BasicCode";
        ReportParameter oper_id = new ReportParameter("inoper_id", GVar.OperName);
        ReportParameter title = new ReportParameter("print_title", CommonBLL.GetMenuName(menuid).Trim());
        ReportParameter timeIn = new ReportParameter("searchTime", "");
        ReportParameter[] rptParams = new ReportParameter[] { oper_id, title, timeIn };

        // A fresh model with GeAllData asks DataBindGridView for every matching row rather than
        // the current page, using the grid's tree and keyword filters.
        PagingBase pageModel = new PagingBase();
        pageModel.GeAllData = true;   //打印所有符合条件的数据
        rptData.menuId = menuid;
        // The grid's columns are passed so the report lays out the same fields.
        rptData.listDf = gvVipInfoList.Columns;
        rptData.rptParam = rptParams;
        // 数据绑定
        rptData.dtdata = DataBindGridView(pageModel).ResultDt; 
        // The report window opened next reads its data from this Session key, so the key must be
        // set before the window opens.
        Session["pintQryData"] = rptData;
        //设置查询窗口
        ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), "onrptprint",
            "<script>var win=window.open('../../RdlcDoc/ReportShow.aspx?ReportName=" + rptName + "&menuId=" + menuid + "','newwindow','top=0,left=0,menubar=no, scrollbars=no,location=no,resizable=yes');var h = screen.availHeight;var w = screen.availWidth;win.resizeTo(w,h);window.opener=null;window.open('','_self');  </script>", false);
    }

    /// <summary>
    /// 查询
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void btnQuery_Click(object sender, EventArgs e)
    {
        // Any text other than this hint switches to keyword mode. Otherwise the box is cleared and
        // only the tree filters.
        if (txtCardID.Text != "关键字可输入会员ID、会员卡号、姓名、身份证号、联系电话、发卡门店进行查询")
        {
            strQurey = "1";//头部关键字查询
        }
        else
        {
            strQurey = "0";//树形查询
            txtCardID.Text = "";
        }
        //设置页码为初始页码，方便查询
        gvVipInfoList.CurrentPageIndex = 0;
        gvVipInfoList.DataTableBing();
        txtCardID.Focus();
    }

    /// <summary>
    /// 列信息设置
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void btnSet_Click(object sender, EventArgs e)
    {
        // Uses table type 1, the same one gvVipInfoList_Bind loads. btnRefresh's client id is
        // handed over, and clicking that button rebinds the grid.
        string menuId = Request.QueryString["menuId"].ToString();
        int tableTypeId = 1;
        OpenColumnsSettingWindow(menuId, tableTypeId, GVar.OperId, gvVipInfoList, this.Page, btnRefresh.ClientID);
    }
}
