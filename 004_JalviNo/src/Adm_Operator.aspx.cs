/*
 * Lists operators in a paged grid, filtered either by a keyword search or by a node picked in a
 * tree of roles, branch areas or branches, and lets the user add, edit, copy-add, delete and print
 * them. DataBindGridView picks one of three business-layer queries. The ViewState flag strQurey
 * decides whether the keyword search wins over the tree. Add, edit and copy-add open
 * OperatorDetail.aspx in a modal dialog with type 1, 3 or 2 and hand it btnRefresh's client ID. A
 * copy panel copies the selected operator's rights (type "1") or column settings (type "2") to
 * chosen targets, with operator 1001 kept out of rights copying. Printing puts all matching rows
 * in session for a client script to fetch through GetPrintObj.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using EVMETOR.ISHOP4.BLL;
using EVMETOR.ISHOP4.MODEL;
using NPOI.HSSF.UserModel;
using EVMETOR.WebControl;

public partial class ProCode_Adm_Operator : BasePage
{
    #region 参数定义

    /// <summary>
    /// 查询
    /// </summary>
    private string strQurey
    {
        // Holds "1" while a keyword search is active and empty otherwise. It is kept in ViewState
        // so it survives postbacks such as paging, and DataBindGridView reads it on every bind.
        get { return (ViewState["strQurey"] as string) ?? string.Empty; }
        set { ViewState["strQurey"] = value; }
    }

    /// <summary>
    /// Business-layer objects are created anew for each request, since the page instance lives for
    /// one request.
    /// </summary>
    private SYSRoleBll _objRole = new SYSRoleBll();
    private BDBranchAreaBll _objBraAreaBll = new BDBranchAreaBll();
    private BDBranchInfoBll _objBranchBll = new BDBranchInfoBll();
    private SYSOperatorBll _objOperatorBll = new SYSOperatorBll();
    private SYSColumnsBll _objColumnBll = new SYSColumnsBll();
    /// <summary>
    /// Static, so one value is shared by every request and every user of this page in the
    /// application domain. The edit and copy handlers store the grid's current page index here.
    /// </summary>
    private static int index = 0; //选中行

    #endregion 参数定义

    #region 页面加载事件

    protected void Page_Load(object sender, EventArgs e)
    {
        // The hint text is compared literally here, in btnQuery_Click and in DataBindGridView's
        // caller. Changing the hint in the markup means changing every copy of it.
        if (txtOperorId.Text == "可输入操作员编码,操作员姓名,机构编码,区域编码进行查询")
        {
            txtOperorId.ForeColor = Color.Silver;
        }
        else
        {
            txtOperorId.ForeColor = Color.Black;
        }
        if (!IsPostBack)
        {
          
            // Client handlers are attached on first load only. CopySaveCheck gets the two hidden
            // fields' client IDs, and a false result cancels the postback. Pressing Enter in
            // either search box clicks its matching button.
            btnCopySave.Attributes.Add("onclick", "if(!CopySaveCheck('" + hidOperatorID.ClientID + "," + hidOperatorsID.ClientID + "')) return false;");
            txtOperorId.Attributes.Add("onkeydown", "if(event.keyCode==13) {$('#" + btnQuery.ClientID + "').click();}");
            keyWord.Attributes.Add("onkeydown", "if(event.keyCode==13) {$('#" + select.ClientID + "').click();}");

            // The menuId query value must be present, because Trim on a missing value throws.
            // Column defaults are set up before BindTree rebinds the grid.
            ColumnsSetting.DefaultSettings(Request["menuId"].Trim(),1,GVar.OperId, gvOperorList);
            BindTree("角色");
        }
        // This is registered on every request, postbacks included, so the layout scripts run again
        // after each response.
        RegisterJs("SetDivHegith(3, '', 'divQuery');SetDivTreeHeightIn5();", Page);



        // The grid is named by a fixed client ID here instead of ClientID, so renaming the grid or
        // its content placeholder stops the header script from finding it.
        RegisterJs2("", "SetHeader('div_RootHeader','ctl00_MPContent_gvOperorList', 'SheetDetailDiv')", Page);



    }

    #endregion 页面加载事件

   
    #region 查询事件

    /// <summary>
    /// 根据关键字查询
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void btnQuery_Click(object sender, EventArgs e)
    {
        // Worked case: an empty box passes this check and then also the next one, so strQurey ends
        // as "1" and the search runs with an empty key. Only the exact hint text leaves strQurey
        // empty.
        if (txtOperorId.Text == "可输入操作员编码,操作员姓名,机构编码,区域编码进行查询" || txtOperorId.Text.Trim() == "")
        {
            txtOperorId.Focus();
            strQurey = string.Empty;
            hidIsSetClick.Text = "";
        }
        if (txtOperorId.Text != "可输入操作员编码,操作员姓名,机构编码,区域编码进行查询")
        {
            strQurey = "1";
        }
        // The selected operator is cleared so that edit, delete and copy cannot act on a row that
        // may not be in the new result. Paging restarts at the first page.
        hidOperatorID.Text = "";
        gvOperorList.CurrentPageIndex = 0;
        gvOperorList.DataTableBing();
    }

    #endregion 查询事件

    #region 树构造

    protected void ddlTreeSelect_SelectedIndexChanged(object sender, EventArgs e)
    {
        // Index 0, 1 and 2 give the role, branch area and branch trees. BindTree also resets the
        // page and rebinds.
        if (ddlTreeSelect.SelectedIndex == 0)
        {
            BindTree("角色");
        }
        else if (ddlTreeSelect.SelectedIndex == 1)
        {
            BindTree("所有区域");
        }
        else if (ddlTreeSelect.SelectedIndex == 2)
        {
            BindTree("所有分店");
        }
        gvOperorList.CurrentPageIndex = 0;
        gvOperorList.DataTableBing();
    }

    #endregion 树构造

    #region 表格绑定

    /// <summary>
    /// 主表数据绑定
    /// </summary>
    protected void gvOperorList_Bind()
    {

        // Saved column settings are loaded first. Then the grid's paging state is read, filled
        // through DataBindGridView, and written back to the grid.
        ColumnsSetting.GetSettings(Request["menuId"].Trim(),1,GVar.OperId, gvOperorList);
        PagingBase model= ColumnsSetting.GetPagingModel(gvOperorList);
        model = DataBindGridView(model);
        ColumnsSetting.SetPagingModel(model, gvOperorList);
        DataTable dt = model.ResultDt.Copy();
    }

    #endregion 表格绑定

    /// <summary>
    /// 设置数据绑定后的样式
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void gvOperorList_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        // Only data rows get the link; header and footer rows are skipped.
        if (e.Row.RowType == DataControlRowType.DataRow)
        {
            // Opens OperatorDetail.aspx in edit mode (type=3) for this row's oper_id. The menuId
            // and the id are JavaScript-encoded, and Math.random is appended so each dialog URL
            // differs.
            string sDetail = "var iWidth=660;var iHeight=500;var iTop = (window.screen.availHeight-30-iHeight)/2;var iLeft = (window.screen.availWidth-10-iWidth)/2;\r\n                        window.showModalDialog('OperatorDetail.aspx?menuId=" + HttpUtility.JavaScriptStringEncode(Request.QueryString["menuId"].ToString()) + "&OperatorId=" + HttpUtility.JavaScriptStringEncode(((DataRowView)e.Row.DataItem)["oper_id"].ToString().Trim()) + "&type=3&Refreshid=" + btnRefresh.ClientID + "&gvCount=" + gvOperorList.RowCount + "&filter='+Math.random(), window, 'dialogHeight='+iHeight+'px; dialogWidth='+iWidth+'px;title=" + this.Title + " - 修改; center=yes; scroll=no; resizable=no; status=no');";
            // A negative index leaves the row unstyled. Otherwise the cell's first control must be
            // a HyperLink, or the cast throws.
            int colIndex = gvOperorList.GetColIndex("oper_id");
            if (colIndex >= 0)
            {
                ((HyperLink)e.Row.Cells[colIndex].Controls[0]).NavigateUrl = "javascript:" + sDetail;
                ((HyperLink)e.Row.Cells[colIndex].Controls[0]).Style.Add("text-decoration", "underline");
                ((HyperLink)e.Row.Cells[colIndex].Controls[0]).Attributes.Add("onmouseover", "this.style.color='red';");
                ((HyperLink)e.Row.Cells[colIndex].Controls[0]).Attributes.Add("onmouseout", "this.style.color='black';");
            }
        }
    }

    /// <summary>
    /// 绑定数据源
    /// </summary>
    public PagingBase DataBindGridView(PagingBase pageModel)
    {


        // The selected node's value goes into exactly one of three ids. SelectedValue "0" means
        // role, "1" means area, and any other value means branch, so the dropdown's values must
        // match the index order used elsewhere.
        string sRoleId = "";
        string sAreaId = "";
        string sBranchId = "";
        if (TVOpertor.SelectedNode != null)
        {
            if (ddlTreeSelect.SelectedValue == "0")
            {
                sRoleId = TVOpertor.SelectedNode.Value.Trim();
            }
            else if (ddlTreeSelect.SelectedValue == "1")
            {
                sAreaId = TVOpertor.SelectedNode.Value.Trim();
            }
            else
            {
                sBranchId = TVOpertor.SelectedNode.Value.Trim();
            }
        }
        // A keyword search takes priority over the tree. Each root node is created with value "",
        // so selecting a root leaves all three ids empty and SelectAll runs.
        if (strQurey == "1")
        {
            string strKey = txtOperorId.Text.Trim();
            _objOperatorBll.SelectQurey(strKey, pageModel);//模糊查询
        }
        else if (sRoleId == "" && sAreaId == "" && sBranchId == "")
        {
            _objOperatorBll.SelectAll(pageModel); //全部查询
        }
        else
        {
            _objOperatorBll.TVSelect(sRoleId, sAreaId, sBranchId, pageModel);
        }
        // Returns the same model it was given; callers read ResultDt from it.
        return pageModel;
    }

    #region 增删改

    /// <summary>
    /// 新增方法
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void btnInsert_Click(object sender, EventArgs e)
    {
        // On the role tree, the selected role is checked against the database before the dialog
        // opens, so a role removed since the tree was built is reported instead.
        if (ddlTreeSelect.SelectedIndex == 0 && TVOpertor.SelectedNode != null && _objRole.Exists(TVOpertor.SelectedNode.Value.Trim()) == false)
        {
            Alert("当前角色不存在，请重新加载页面！", Page);
            return;
        }
        string sDetail = "var iWidth=660;var iHeight=500;var iTop = (window.screen.availHeight-30-iHeight)/2;var iLeft = (window.screen.availWidth-10-iWidth)/2;";
        string setMess = "";
        if (TVOpertor.SelectedNode != null)
        {
            // Worked case: on the role tree with a node valued 05, setMess is "0$05". It is passed
            // to the add dialog (type=1, empty OperatorId).
            setMess = ddlTreeSelect.SelectedValue.Trim() + "$" + TVOpertor.SelectedNode.Value.Trim();
        }
        ScriptManager.RegisterStartupScript(Page, GetType(), "SHOW", "<script> " + sDetail + "window.showModalDialog('OperatorDetail.aspx?menuId=" + HttpUtility.JavaScriptStringEncode(Request.QueryString["menuId"].ToString()) + "&OperatorId=&setMess=" + HttpUtility.JavaScriptStringEncode(setMess) + "&type=1&Refreshid=" + btnRefresh.ClientID + "&filter='+Math.random(), window, 'dialogHeight='+iHeight+'px; dialogWidth='+iWidth+'px; title=" + this.Title + " - 新增;center=yes; scroll=no; resizable=no; status=no');</script>", false);
    }

    /// <summary>
    /// 操作员编码
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void lkOperatorId_Click(object sender, EventArgs e)
    {
        // The operator id comes from the link's own text, so the link must show the bare id.
        LinkButton lkOperatorId = sender as LinkButton;
        index = gvOperorList.CurrentPageIndex;
        string sCustom = "var iWidth=660;var iHeight=500;var iTop = (window.screen.availHeight-30-iHeight)/2;var iLeft = (window.screen.availWidth-10-iWidth)/2;";
        ScriptManager.RegisterStartupScript(this.Page, GetType(), "SHOW", "<script> " + sCustom + " window.showModalDialog('OperatorDetail.aspx?menuId=" + HttpUtility.JavaScriptStringEncode(Request.QueryString["menuId"].ToString()) + "&OperatorId=" + HttpUtility.JavaScriptStringEncode(lkOperatorId.Text.Trim()) + "&type=3&Refreshid=" + btnRefresh.ClientID + "&gvCount=" + gvOperorList.RowCount + "&filter='+Math.random(), window, 'dialogHeight='+iHeight+'px; dialogWidth='+iWidth+'px; title=" + this.Title + " - 修改;center=yes; scroll=no; resizable=no; status=no');</script>", false);
    }

    /// <summary>
    /// 刷新表单数据
    /// </summary>
    public void btnRefresh_Click(object sender, EventArgs e)
    {
        // This button's client ID is given to every OperatorDetail dialog as Refreshid.
        gvOperorList.DataTableBing();
    }

    #region 树节点

    protected void TVOpertor_SelectedNodeChanged(object sender, EventArgs e)
    {
        hidOperatorID.Text = "";
        // Clearing the search flag makes the tree filter apply on the rebind that follows.
        strQurey = string.Empty;
        if (TVOpertor.SelectedNode.ChildNodes != null)
        {
            hidPar.Text = TVOpertor.SelectedNode.Value;
        }
        else if (TVOpertor.SelectedNode.Parent != null)
        {
            hidPar.Text = TVOpertor.SelectedNode.Parent.Value;
        }
        gvOperorList.CurrentPageIndex = 0;
        gvOperorList.DataTableBing();
    }

    #endregion 树节点

    #region 删除

    protected void btnDelect_Click(object sender, EventArgs e)
    {
        // Runs only when an operator has been selected. The business layer's AlterMessage is shown
        // whatever the result, then the grid rebinds.
        if (!string.IsNullOrEmpty(hidOperatorID.Text))
        {
            _objOperatorBll.DelOperator(hidOperatorID.Text.Trim());
            hidOperatorID.Text = "";
            Alert(_objOperatorBll.AlterMessage, Page);
            gvOperorList.DataTableBing();
        }
    }

    #endregion 删除

    #region 复制新增

    protected void btnCopy_Click(object sender, EventArgs e)
    {
        index = gvOperorList.CurrentPageIndex;
        string sCopy = "var iWidth=660;var iHeight=500;var iTop = (window.screen.availHeight-30-iHeight)/2;var iLeft = (window.screen.availWidth-10-iWidth)/2;";
        // Copy-add (type=2) uses the selected operator as the source record.
        ScriptManager.RegisterStartupScript(Page, GetType(), "SHOW", "<script> " + sCopy + "window.showModalDialog('OperatorDetail.aspx?menuId=" + HttpUtility.JavaScriptStringEncode(Request.QueryString["menuId"].ToString()) + "&OperatorId=" + HttpUtility.JavaScriptStringEncode(hidOperatorID.Text.Trim()) + "&type=2&Refreshid=" + btnRefresh.ClientID + "&filter='+Math.random(), window, 'dialogHeight='+iHeight+'px; dialogWidth='+iWidth+'px; title=" + this.Title + " - 复制新增;center=yes; scroll=no; resizable=no; status=no');</script>", false);
    }

    #endregion 复制新增

    /// <summary>
    /// 权限复制
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void btnGrintCoty_Click(object sender, EventArgs e)
    {
        // The copy panel's search box is reset to the hint so the candidate list starts
        // unfiltered.
        InitKeyWordText();
        // Operator 1001 can never be the source of a rights copy.
        if (hidOperatorID.Text.Trim() == "1001")
        {
            System.Web.UI.ScriptManager.RegisterStartupScript(Page, Page.GetType(), "_is1001", "<script>alert('不允许复制1001账号的权限');</script>", false);
            return;
        }
        OpenCopyDialog("1");
    }

    /// <summary>
    /// 列设置复制
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void btnColomnSetCopy_Click(object sender, EventArgs e)
    {
        InitKeyWordText();
        OpenCopyDialog("2");
    }

    private void OpenCopyDialog(string copyType)
    {
        // Does nothing when no source operator is selected or when copyType is neither "1" nor
        // "2".
        if (hidOperatorID.Text.Trim() == "")
        {
            return;
        }
        switch (copyType)
        {
            case "1":
                 
                 break; 
            case "2":
                 
                 break; 
            default:
                 return ;
        }
         
        // The type is stored so that btnCopySave_Click and select_OnClick know which copy to
        // perform.
        this.hidCopyType.Text = copyType;
        OperBind(copyType);
        // Removes any leftover overlay before opening the copy panel.
        RegisterJs2("clsModifyopenDiv", "$('#BigDiv').remove();openDiv('" + pnlCopy.ClientID + "');", Page);
    }


    #endregion 增删改

    #region 打印

    protected void btnPrint_Click(object sender, EventArgs e)
    {
        if (gvOperorList.RowCount == 0)
        {
            Alert("当前列表无数据，不能打印！", Page);
            return;
        }
        // In demo or no-lock mode, printing is allowed only when the system value print_demo_use
        // is "1".
        if (GVar.IsDemo || GVar.IsNoneDog)
        {
            if (PubClass.GetSystemValue("print_demo_use") != "1")
            {
                System.Web.UI.ScriptManager.RegisterStartupScript(this, this.GetType(), "commprint", "<script>alert('演示版或无锁状态下,不支持打印功能！');</script>", false);
                return;
            }
        }
        CommReport pintQryData = new CommReport();
        string strId = Request.QueryString["MenuId"].ToString();
        Microsoft.Reporting.WebForms.ReportParameter rpt2 = new Microsoft.Reporting.WebForms.ReportParameter("inoper_id", GVar.OperName);
        Microsoft.Reporting.WebForms.ReportParameter rpt3 = new Microsoft.Reporting.WebForms.ReportParameter("print_title", CommonBLL.GetMenuName(strId).Trim());
        Microsoft.Reporting.WebForms.ReportParameter rpt5 = new Microsoft.Reporting.WebForms.ReportParameter("searchTime", "");
        Microsoft.Reporting.WebForms.ReportParameter[] printRpt = new Microsoft.Reporting.WebForms.ReportParameter[] { rpt2, rpt3, rpt5 };
        PagingBase pageModel = new PagingBase();
        // GeAllData asks for every matching row instead of one page, using the same filters as the
        // grid.
        pageModel.GeAllData = true;
        pintQryData.menuId = strId;
        pintQryData.listDf = gvOperorList.Columns;
        pintQryData.rptParam = printRpt;
        pintQryData.dtdata = DataBindGridView(pageModel).ResultDt;
        // The report object and a JSON copy of its rows both go into session. The client Print()
        // script can then read the JSON through GetPrintObj.
        Session["pintQryData"] = pintQryData;
        PrintObj = pintQryData.dtdata.ToJson();
        ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), "onrptprint", "<script>Print();</script>", false);
    }
    private static object PrintObj
    {
        // Goes through HttpContext.Current because a static page method has no page instance.
        // EnableSession on the web method is what makes Session available there.
        get { return HttpContext.Current.Session["PrintObj"]; }
        set { HttpContext.Current.Session["PrintObj"] = value; }
    }

    [System.Web.Services.WebMethod(EnableSession = true)]
    public static object GetPrintObj()
    {
        return PrintObj;
    }
    #endregion 打印

    #region 列设置
    protected void btnSet_Click(object sender, EventArgs e)
    {
        string menuId = Request.QueryString["menuId"].ToString();
        int type = 1;
        string operId = GVar.OperId;
        // Type 1 matches the column-setting type used by the other ColumnsSetting calls on this
        // page.
        ColumnsSetting.CheckSettings(menuId, type, operId, gvOperorList);
        OpenColumnsSettingWindow(menuId, type, GVar.OperId, gvOperorList, Page, btnQuery.ClientID, "Operator");
        
    }

    #endregion 列设置

    #region btnModify_Click
    protected void btnModify_Click(object sender, EventArgs e)
    {
        index = gvOperorList.CurrentPageIndex;
        string sDetail = "var iWidth=660;var iHeight=500;var iTop = (window.screen.availHeight-30-iHeight)/2;var iLeft = (window.screen.availWidth-10-iWidth)/2;";
        // Same edit dialog as the row link, but for the selected operator and without gvCount.
        ScriptManager.RegisterStartupScript(this.Page, GetType(), "SHOW", "<script> " + sDetail + "window.showModalDialog('OperatorDetail.aspx?menuId=" + HttpUtility.JavaScriptStringEncode(Request.QueryString["menuId"].ToString()) + "&OperatorId=" + HttpUtility.JavaScriptStringEncode(hidOperatorID.Text.Trim()) + "&type=3&Refreshid=" + btnRefresh.ClientID + "&filter='+Math.random(), window, 'dialogHeight='+iHeight+'px; dialogWidth='+iWidth+'px;title=" + this.Title + " - 修改; center=yes; scroll=no; resizable=no; status=no');</script>", false);
    }
    #endregion

    #region 复制权限

    /// <summary>
    /// 复制权限
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void btnCopySave_Click(object sender, EventArgs e)
    {
        try
        {
            // hidCheckedOper holds comma-separated target ids; for example "1002,1003" splits into
            // two targets. An empty selection skips the copy but still closes the overlay and
            // rebinds.
            string selectOperators = this.hidCheckedOper.Text.Trim();
            string copyType = this.hidCopyType.Text.Trim();
            if (!string.IsNullOrEmpty(selectOperators))
            {
                string[] arrOpers = selectOperators.Split(',');
                string sourceOper = this.hidOperatorID.Text.Trim();
                if (copyType == "1")
                {
                    //复制权限				
                    if (arrOpers.Contains("1001"))
                    {
                        // Operator 1001 is dropped from the targets of a rights copy, matching its
                        // exclusion from the candidate list.
                        var listOpers = arrOpers.ToList();
                        listOpers.Remove("1001");
                        arrOpers = listOpers.ToArray();
                    }
                    _objOperatorBll.CopyOperRightForMuti(sourceOper, arrOpers);
                    Alert("复制权限成功", Page);
                }
                else if (copyType == "2")
                {
                    //复制列设置
                    SYSColumnsBll _objColumnBll = new SYSColumnsBll();
                    _objColumnBll.CopyColumnsSet(sourceOper, arrOpers);
                    Alert("复制列设置成功", Page);
                }
            }
            RegisterJs2("clsModifyopenDiv", "$('#BigDiv').remove();", Page);
            
        }
        catch (Exception thr)
        {
            // Exceptions propagate, so the rebind below is skipped when a copy fails.
            throw thr;
        }
        gvOperorList.DataTableBing();
    }

    /// <summary>
    /// 关闭复制窗口
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void btnCopyClose_Click(object sender, EventArgs e)
    {
        // Closing only removes the overlay; no data changes.
        RegisterJs2("clsModifyopenDiv", "$('#BigDiv').remove();", Page);
    }



    #endregion

    #region 备用
    private void BindTree(string ddlValue)
    {
        // The root node gets value "", so choosing it means no tree filter. Its children come from
        // the table picked by the dropdown's current index.
        TVOpertor.Nodes.Clear();
        TreeNode mainNode = new TreeNode(ddlValue, "");
        mainNode.Expanded = true;
        TVOpertor.Nodes.Add(mainNode);
        if (ddlTreeSelect.SelectedIndex == 0)
        {
            BindTreeByRole(mainNode);
        }
        else if (ddlTreeSelect.SelectedIndex == 1)
        {
            BindTreeByBranchArea(mainNode);
        }
        else if (ddlTreeSelect.SelectedIndex == 2)
        {
            BindTreeByBranch(mainNode);
        }
        gvOperorList.CurrentPageIndex = 0;
        gvOperorList.DataTableBing();
    }

    private void BindTreeByRole(TreeNode TopNode)
    {
        DataTable dt = _objRole.SelectRole();
        TreeNode objNode;
        foreach (DataRow dr in dt.Rows)
        {
            objNode = new TreeNode();
            // Worked case: role_id "01 " with role_name "Admin" gives text "[01]Admin" and value
            // "01".
            objNode.Text = "[" + dr["role_id"].ToString().Trim() + "]" + dr["role_name"].ToString();
            objNode.Value = dr["role_id"].ToString().Trim();
            objNode.Expanded = false;
            TopNode.ChildNodes.Add(objNode);
        }
    }

    private void BindTreeByBranchArea(TreeNode TopNode)
    {
        DataTable dt = _objBraAreaBll.Select();
        TreeNode objNode;
        foreach (DataRow dr in dt.Rows)
        {
            objNode = new TreeNode();
            // Same layout as the role tree, keyed on the area code.
            objNode.Text = "[" + dr["branch_clsno"].ToString().Trim() + "]" + dr["branch_clsname"].ToString();
            objNode.Value = dr["branch_clsno"].ToString().Trim();
            objNode.Expanded = false;
            TopNode.ChildNodes.Add(objNode);
        }
    }

    private void BindTreeByBranch(TreeNode TopNode)
    {
        DataTable dt = _objBranchBll.SelectBranch();
        TreeNode objNode;
        foreach (DataRow dr in dt.Rows)
        {
            objNode = new TreeNode();
            // Same layout as the role tree, keyed on the branch number.
            objNode.Text = "[" + dr["branch_no"].ToString().Trim() + "]" + dr["branch_name"].ToString();
            objNode.Value = dr["branch_no"].ToString().Trim();
            objNode.Expanded = false;
            TopNode.ChildNodes.Add(objNode);
        }
    }
    #region 权限复制

    /// <summary>
    /// 权限复制界面操作员绑定
    /// </summary>
    public void OperBind(string type)
    {
        DataTable dt = new DataTable();
        if (type == "1")//复制权限排除1001
        {
            // For a rights copy, a role typed in txtRole narrows the candidates; rows with oper_id
            // 1001 are then removed.
            if (!string.IsNullOrEmpty(txtRole.objNo.Text.Trim()))
            {
                dt = _objOperatorBll.SelectOperators(hidOperatorID.Text.Trim(), txtRole.objNo.Text.Trim());
            }
            else
            {
                dt = _objOperatorBll.SelectOperators(hidOperatorID.Text.Trim());
            }
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                if (Convert.ToString(dt.Rows[i]["oper_id"]) == "1001")
                {
                    dt.Rows.Remove(dt.Rows[i]);
                }
            }
        }
        else//列设置
        {
            // For a column-settings copy, no role filter is applied and 1001 stays in the list.
            dt = _objOperatorBll.SelectOperators(this.hidOperatorID.Text.Trim());
        }
        string key = this.keyWord.Text.Trim();
        // The hint text counts as no key. An empty key gives the pattern '%%', which does not
        // narrow the list by text.
        if (key == "可输入操作员编码,操作员姓名进行查询")
        {
            key = string.Empty;
        }
        string filterKey = EscapeLikeValue(key);
        DataRow[] dtrows = dt.Select("oper_id like '%" + filterKey + "%' or oper_name like '%" + filterKey + "%'");
        // Clone copies only the schema; matching rows are imported into the new table, which is
        // then bound to the candidate grid.
        DataTable dtable = dt.Clone();
        foreach (DataRow row in dtrows)
        {
            dtable.ImportRow(row);
        }
        this.gvOperaters.DataSource = dtable;
        this.gvOperaters.DataBind();
    }

    /// <summary>
    /// 转义筛选表达式中LIKE的值
    /// </summary>
    private static string EscapeLikeValue(string value)
    {
        // Wraps [, ], * and % in brackets so DataTable LIKE matches them literally, and doubles
        // single quotes so the string literal stays closed. Worked case: a%b'c becomes a[%]b''c.
        StringBuilder sb = new StringBuilder(value.Length);
        foreach (char ch in value)
        {
            switch (ch)
            {
                case '[':
                case ']':
                case '*':
                case '%':
                    sb.Append('[').Append(ch).Append(']');
                    break;
                case '\'':
                    sb.Append("''");
                    break;
                default:
                    sb.Append(ch);
                    break;
            }
        }
        return sb.ToString();
    }

    protected void select_OnClick(object sender, EventArgs e)
    {
        // Rebuilds the candidate list with the stored copy type so the current keyword applies.
        // Unlike the copy buttons, it does not reset the keyword.
        OpenCopyDialog(this.hidCopyType.Text.Trim());
    }

    /// <summary>
    /// 初始化检索框
    /// </summary>
    private void InitKeyWordText()
    {
        // This hint must match the literal that OperBind treats as an empty key.
        this.keyWord.Text = "可输入操作员编码,操作员姓名进行查询";
    }

    #endregion 、权限复制

    #endregion 备用
}
