/*
 * Shows count-based plans in a paged grid and lets the user add, edit, delete and print them. The
 * grid is filtered either by a type tree, built from base codes selected with "JC", or by a
 * keyword box. The ViewState flag strQurey tells FabricDataBind which filter to use: "1" after a
 * keyword query and "0" after a tree click. Add and edit open JCPlanDetail.aspx in a modal dialog
 * and pass it btnRefresh's client id so the grid can be rebound. Printing loads every matching
 * row, stores it as JSON in the session and returns it to page script through GetPrintObj.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.Services;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using AjaxPro;
using EVMETOR.BLL.PosBLL;
using EVMETOR.Common;
using EVMETOR.ISHOP4.BLL;
using EVMETOR.ISHOP4.BLL.CRMBLL;
using EVMETOR.ISHOP4.BLL.ReportBLL;
using EVMETOR.ISHOP4.MODEL;
using EVMETOR.ISHOP4.REPORT;
using EVMETOR.ISHOP4.WEBSERVICE;
using EVMETOR.WebControl;

public partial class ProCode_Vip_JCPlan : BasePage
{
    BDBranchInfoBll _bif = new BDBranchInfoBll();
    /// <summary>
    /// ViewState-backed mode flag that falls back to empty when unset; FabricDataBind reads it and
    /// also passes it on to GetPlanByID.
    /// </summary>
    private String strQurey
    {
        get { return (ViewState["strQurey"] as String) ?? string.Empty; }
        set { ViewState["strQurey"] = value; }
    }
    BDBaseCodeBll _baseCodeBll = new BDBaseCodeBll();
    RmVipStoredInfoBll _storedInfoBll = new RmVipStoredInfoBll();
    RmVipStoredBll _sBll = new RmVipStoredBll();
    CommReport objprint = new CommReport();
    SYSColumnsBll _objColumnBll = new SYSColumnsBll();
    PCBranchPriceBll _pcb = new PCBranchPriceBll();
    static String server_id = "";
    static Int32 index = 0;
    /// <summary>
    /// The session key is built from the class's full name, so each user session keeps its own last
    /// print data even though the property is static.
    /// </summary>
    private static Object PrintObj
    {
        get { return HttpContext.Current.Session[typeof(ProCode_Vip_JCPlan).FullName + ".PrintObj"]; }
        set { HttpContext.Current.Session[typeof(ProCode_Vip_JCPlan).FullName + ".PrintObj"] = value; }
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        // When the box holds the hint text it counts as empty and is grayed, so FabricDataBind
        // never searches for the hint itself.
        if (this.txtQuery.Text == "关键字可输入编号、名称进行查询")
        {
            this.txtQuery.ForeColor = System.Drawing.Color.Silver;
        }
        else
        {
            txtQuery.ForeColor = System.Drawing.Color.Black;
        }
        if (!IsPostBack)
        {
            if (Request.QueryString["menuId"] != null)
            {
                hidMenuId.Value = Request.QueryString["menuId"].ToString();
            }

            // Popup mode hides the toolbar and shows the select button; gvItemFabric_RowDataBound
            // also hides several columns in this mode.
            if (Request.QueryString["popup"] != null)
            {
                this.trToolbar.Visible = false;
                btnSelect.Visible = true;
            }
            else
            {
                btnSelect.Visible = false;
                this.trToolbar.Visible = true;
            }
            // Before posting back, RunCheck must accept the selection held in hidClsNo; delete
            // also needs a confirm dialog.
            this.btnModify.Attributes.Add("onclick", "if(!RunCheck('" + this.hidClsNo.ClientID + "')) return false;");
            this.btnDelete.Attributes.Add("onclick", "if(!RunCheck('" + this.hidClsNo.ClientID + "')){return false; } else if(!confirm('确认删除本条记录吗?')){return false;}else{} ");
            // Enter in the query box clicks the query button and returns false so the form is not
            // submitted a second way.
            this.txtQuery.Attributes.Add("onkeydown", "if(event.keyCode==13) {$('#" + this.btnQuery.ClientID + "').click();return false; }"); ;

            TVItemType.Attributes.Add("onclick", "tree_cilck();");
            this.BindTree(""); //属性类型树
            SetData();
            // With an empty selNode the root is selected unless some code's trimmed id is empty,
            // so SelectedNode is not null here.
            hidTreeSelectedValue.Value = TVItemType.SelectedNode.Value.Trim() + "," + TVItemType.SelectedNode.Text.Trim();
        }

        hidTreeSelectedValue.Value = "";
        RegisterJs2("divHegith", "SetDivHegith(2, '', 'divQuery');SetDivTreeHeightIn5();", Page);
        RegisterJs2("", "SetHeader('div_RootHeader','ctl00_MPContent_gvItemFabric', 'SheetDetailDiv')", Page);
    }

    /// <summary>
    /// Rebuilds the tree from scratch. The root shows "类型" with value "", and each child shows
    /// "[code_id]code_name" with value code_id. A child is selected when its trimmed code_id equals
    /// selNode, e.g. selNode "02" selects the "[02]…" node.
    /// </summary>
    private void BindTree(String selNode)
    {
        TVItemType.Nodes.Clear();
        System.Web.UI.WebControls.TreeNode Root = new System.Web.UI.WebControls.TreeNode("");
        Root.Text = "类型";
        Root.Value = "";

        bool isSel = false;

        DataTable dt = this._baseCodeBll.Select("JC");
        for (int i = 0; i < dt.Rows.Count; i++)
        {
            System.Web.UI.WebControls.TreeNode node = new System.Web.UI.WebControls.TreeNode();
            node.Text = "[" + dt.Rows[i]["code_id"].ToString() + "]" + dt.Rows[i]["code_name"].ToString();
            node.Value = dt.Rows[i]["code_id"].ToString();
            node.Expand();
            Root.ChildNodes.Add(node);
            if (dt.Rows[i]["code_id"].ToString().Trim().Equals(selNode))
            {
                node.Selected = true;
                isSel = true;
            }
        }

        // If no child matched, the root is selected, so SelectedNode is set before the next line
        // reads it.
        Root.Selected = isSel ? false : true;
        TVItemType.Nodes.Add(Root);
        Root.Expand();

        hidTreeSelectedValue.Value = TVItemType.SelectedNode.Value.Trim() + "," + TVItemType.SelectedNode.Text.Trim();
    }

    #region 数据绑定

    /// <summary>
    /// Resets to page 0 before rebinding so a changed filter never opens on a page past the new
    /// result count.
    /// </summary>
    public void SetData()
    {
        gvItemFabric.CurrentPageIndex = 0;
        gvItemFabric.DataTableBing();
    }

    /// <summary>
    /// Loads the column layout for the menuId (column type 1) and the operator, fills the grid's
    /// paging model and writes it back. The request must carry menuId, or Trim fails.
    /// </summary>
    public void gvItemFabric_Bind()
    {
        ColumnsSetting.GetSettings(Request["menuId"].Trim(), 1, GVar.OperId, gvItemFabric);
        PagingBase paging = ColumnsSetting.GetPagingModel(gvItemFabric);
        paging = FabricDataBind(paging);
        ColumnsSetting.SetPagingModel(paging, gvItemFabric);
    }

    public PagingBase FabricDataBind(PagingBase pageModel)
    {
        String sKey = string.Empty;

        // The selected tree value is passed in both modes; only sKey changes with the mode.
        String selectValue = SIString.TryStr(TVItemType.SelectedValue);

        // Keyword mode uses the box text, or "" for the hint. Otherwise sKey is hidParent, the
        // code stored by TVItemType_SelectedNodeChanged, and it stays empty when no node is
        // selected.
        if (strQurey == "1")
        {
            if (txtQuery.Text != "关键字可输入编号、名称进行查询")
            {
                sKey = txtQuery.Text.Trim();
            }
            else { sKey = ""; }

        }
        else
            if (TVItemType.SelectedNode != null)
            {
                sKey = hidParent.Text;
            }

        string orgID = GVar.LoginBranchNo;
        var dicWhere = new Dictionary<string, string>();
        // Only the DataGrantBranch entry of the operator's grant conditions is used; it is "" when
        // absent.
        GetDataGrantConditions(ref dicWhere);
        string DataGrantBranch = "";
        if (dicWhere.ContainsKey("DataGrantBranch"))
        {
            DataGrantBranch = dicWhere["DataGrantBranch"];
        }
        // The plan query is scoped by login branch, trade type, operator and area settings, and
        // fills pageModel with the rows of one page.
        pageModel = _storedInfoBll.GetPlanByID(selectValue, orgID, sKey, strQurey, pageModel,
            DataGrantBranch, GVar.TradeType, GVar.OperId, GVar.IsAreaOper, GVar.CBranchAearNo);
        return pageModel;
    }

    protected void gvItemFabric_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        if (e.Row.RowType == DataControlRowType.DataRow)
        {
            // Each row's plan number becomes a link that opens the edit dialog for that row's
            // server_no and branch_no. The Math.random value makes every dialog URL differ.
            String sJs = @"var iWidth=600;var iHeight=670;var iTop = (window.screen.availHeight-30-iHeight)/2;var iLeft = (window.screen.availWidth-10-iWidth)/2;
                        window.showModalDialog('JCPlanDetail.aspx?menuId=" + Uri.EscapeDataString(HttpUtility.JavaScriptStringEncode(Request.QueryString["menuId"].ToString())) + "&server_no=" + (e.Row.DataItem as DataRowView)["server_no"].ToString().Trim() + "&branch_no=" + (e.Row.DataItem as DataRowView)["branch_no"].ToString().Trim() + "&Refreshid=" + btnRefresh.ClientID + "&ComPage=1&filter='+Math.random(), window, 'dialogHeight='+iHeight+'px; dialogWidth='+iWidth+'px; title=修改方案; center=yes; scroll=no; resizable=no; status=no');";
            int index = gvItemFabric.GetColIndex("server_no");
            // GetColIndex gives a negative index when the column is not in the current layout, so
            // the link setup is skipped; otherwise the cell's first control is treated as a
            // HyperLink.
            if (index >= 0)
            {

                ((HyperLink)e.Row.Cells[index].Controls[0]).NavigateUrl = "javascript:" + sJs;
                ((HyperLink)e.Row.Cells[index].Controls[0]).Style.Add("text-decoration", "underline");
                ((HyperLink)e.Row.Cells[index].Controls[0]).Attributes.Add("onmouseover", "this.style.color='red';");
                ((HyperLink)e.Row.Cells[index].Controls[0]).Attributes.Add("onmouseout", "this.style.color='black';");
            }

            // In popup mode six detail columns are hidden cell by cell. Any exception is ignored,
            // so the row stays as built.
            try
            {
                if (Request.QueryString["popup"] != null)
                {
                    index = gvItemFabric.GetColIndex("stored_flag");
                    if (index >= 0)
                    {
                        e.Row.Cells[index].Visible = false;
                    }

                    index = gvItemFabric.GetColIndex("consum_amt");
                    if (index >= 0)
                    {
                        e.Row.Cells[index].Visible = false;
                    }

                    index = gvItemFabric.GetColIndex("consum_count");
                    if (index >= 0)
                    {
                        e.Row.Cells[index].Visible = false;
                    }

                    index = gvItemFabric.GetColIndex("valid_days");
                    if (index >= 0)
                    {
                        e.Row.Cells[index].Visible = false;
                    }

                    index = gvItemFabric.GetColIndex("stop_flag");
                    if (index >= 0)
                    {
                        e.Row.Cells[index].Visible = false;
                    }

                    index = gvItemFabric.GetColIndex("memo");
                    if (index >= 0)
                    {
                        e.Row.Cells[index].Visible = false;
                    }
                }

            }
            catch (Exception)
            {
            }
        }
    }

    #endregion


    protected void TVItemType_SelectedNodeChanged(object sender, EventArgs e)
    {

        // Picking the root, found by its text, clears its value so hidParent becomes empty and no
        // type key is applied.
        if (TVItemType.SelectedNode.Text == "类型")
        {
            server_id = "";
            TVItemType.SelectedNode.Value = "";
        }
        else
        {
            server_id = TVItemType.SelectedValue.Trim();
        }

        hidParent.Text = server_id;
        hidTreeSelectedValue.Value = TVItemType.SelectedNode.Value.Trim() + "," + TVItemType.SelectedNode.Text.Trim();
        // Resets the box to the hint and switches to tree mode, so FabricDataBind reads hidParent
        // rather than the box.
        this.txtQuery.Text = "关键字可输入编号、名称进行查询";
        txtQuery.ForeColor = System.Drawing.Color.Silver;
        strQurey = "0";
        SetData();
    }

    public void btnSet_Click(object sender, EventArgs e)
    {
        String menuId = Request.QueryString["menuId"].ToString();
        Int32 ColumnType = 1;
        OpenColumnsSettingWindow(menuId, ColumnType, GVar.OperId, gvItemFabric,
            this.Page, btnRefresh.ClientID, "BranchWarehouse");
    }

    protected void btnInsert_Click(object sender, EventArgs e)
    {
        // Adding needs a real type node; the root's value is "", so selecting it is refused.
        if (TVItemType.SelectedNode == null || string.IsNullOrEmpty(TVItemType.SelectedValue))
        {
            Alert("请选择添加计次类型！", Page);
            return;
        }

        string strScript = @"var iWidth=600;var iHeight=670;var iTop = (window.screen.availHeight-30-iHeight)/2;var iLeft = (window.screen.availWidth-10-iWidth)/2;";
        // The dialog gets the selected type code as server_id and the node text as value, plus the
        // refresh button id.
        ScriptManager.RegisterStartupScript(Page, GetType(), "SHOW", "<script> " + strScript +
                                                                     " window.showModalDialog('JCPlanDetail.aspx?menuId=" +
                                                                     HttpUtility.JavaScriptStringEncode(Request.QueryString["menuId"].ToString()) + "&server_id=" + HttpUtility.JavaScriptStringEncode(TVItemType.SelectedValue) + "&Refreshid=" + btnRefresh.ClientID + "&value=" + HttpUtility.JavaScriptStringEncode(TVItemType.SelectedNode.Text) + "&ComPage=1&filter='+Math.random(), window, 'dialogHeight='+iHeight+'px; dialogWidth='+iWidth+'px; title=方案新增; center=yes; scroll=no; resizable=no; status=no');</script>", false);
    }

    protected void btnModify_Click(object sender, EventArgs e)
    {
        // hidClsNo holds "server_no|branch_no"; for "P001|B01" the dialog opens for plan P001 at
        // branch B01. With fewer than two parts nothing opens.
        index = gvItemFabric.CurrentPageIndex;

        string[] keys = hidClsNo.Text.Split('|');
        if (keys.Length <= 1) return;
        string strKey = keys[0];
        var branchNo = keys[1];
        string strScript = @"var iWidth=600;var iHeight=670;var iTop = (window.screen.availHeight-30-iHeight)/2;var iLeft = (window.screen.availWidth-10-iWidth)/2;";
        ScriptManager.RegisterStartupScript(Page, GetType(), "SHOW", "<script> " + strScript +
                                                                     "window.showModalDialog('JCPlanDetail.aspx?menuId=" +
                                                                     HttpUtility.JavaScriptStringEncode(Request.QueryString["menuId"].ToString()) + "&branch_no=" + HttpUtility.JavaScriptStringEncode(branchNo) + "&server_no=" +
                                                                     HttpUtility.JavaScriptStringEncode(strKey.Trim()) + "&Refreshid=" + btnRefresh.ClientID + "&ComPage=1&filter='+Math.random(), window, 'dialogHeight='+iHeight+'px; dialogWidth='+iWidth+'px; title=修改方案; center=yes; scroll=no; resizable=no; status=no');</script>", false);
    }
    /// <summary>
    /// Unlike SetData, this keeps the current page index; the detail dialog uses this button
    /// through its Refreshid.
    /// </summary>
    protected void btnRefresh_Click(object sender, EventArgs e)
    {
        gvItemFabric.DataTableBing();
    }
    /// <summary>
    /// Checks run in this order: key format, operator data scope, existing recharge records, linked
    /// packages and duplicate plan numbers. Each failure alerts and stops before Delete runs.
    /// </summary>
    protected void btnDelete_Click(object sender, EventArgs e)
    {
        var key = hidClsNo.Text.Trim();
        var keys = key.Split('|');
        if (keys.Length <= 1)
        {
            Alert("删除失败！", Page);
            return;
        }

        key = keys[0];
        var branchNo = keys[1];
        //检查当前操作员的数据范围
        if (!_sBll.CanModify(key, GVar.LoginBranchNo, GVar.TradeType, GVar.OperId,
            GVar.IsAreaOper, GVar.CBranchAearNo))
        {
            Alert("无权限删除该计次方案", Page);
            return;
        }

        if (_sBll.IsJCPlanExist(key, branchNo))
        {
            Alert("该方案存在计次充值信息无法删除！", Page);
            return;
        }
        if (_sBll.IsJCPlanLinkJCPackage(key))
        {
            Alert("此计次方案已有相关联的计次套餐或者计次充值记录，不允许删除 ！", Page);
            return;
        }
        if (_sBll.IsDuplicate(key))
        {
            Alert(string.Format("方案编号[{0}]存在重复记录，请联系代理商修改编号！", key), Page);
            return;
        }
        // Delete must report more than zero affected rows to count as success; otherwise nothing
        // is reloaded.
        if (_storedInfoBll.Delete(key, branchNo) > 0)
        {
            Alert("删除成功！", Page);
            hidTreeSelectedValue.Value = "";
        }
        else
        {
            Alert("删除失败！", Page);
            return;
        }
        // Rebuilds the tree with the previous type still selected, reloads from page one and
        // clears the selection so the client check blocks acting on the deleted row.
        BindTree(hidParent.Text.Trim());
        SetData();
        hidClsNo.Text = "";
    }

    /// <summary>
    /// Only switches to keyword mode; FabricDataBind reads the keyword from txtQuery itself.
    /// </summary>
    protected void btnQuery_Click(object sender, EventArgs e)
    {
        if (txtQuery.Text == "关键字可输入编号、名称进行查询")
        {
            server_id = "";
        }
        else
        { server_id = txtQuery.Text.Trim(); }
        strQurey = "1";

        SetData();

    }
    /// <summary>
    /// Rebuilds the tree keeping hidParent's type selected, then reloads from page one.
    /// </summary>
    protected void hidBtn_Click(object sender, EventArgs e)
    {
        BindTree(hidParent.Text.Trim());
        SetData();
    }

    protected void btnPrint_Click(object sender, EventArgs e)
    {
        // RowCount 0 blocks printing with an alert before any report data is built.
        if (gvItemFabric.RowCount == 0)
        {
            Alert("当前列表无数据，不能打印！", Page);
            return;
        }

        // In demo mode printing is blocked unless the system value print_demo_use is "1".
        if (GVar.IsDemo && PubClass.GetSystemValue("print_demo_use") != "1")
        {
            ScriptManager.RegisterStartupScript(this, GetType(), "commprint", "<script>alert('演示版状态下,不支持打印功能！');</script>", false);
        }
        else
        {
            CommReport objprint = new CommReport();
            String menuId = Request.QueryString["MenuId"].ToString();
            Microsoft.Reporting.WebForms.ReportParameter oper_id = new Microsoft.Reporting.WebForms.ReportParameter("inoper_id", GVar.OperName);
            Microsoft.Reporting.WebForms.ReportParameter print_title = new Microsoft.Reporting.WebForms.ReportParameter("print_title", CommonBLL.GetMenuName(menuId).Trim());
            Microsoft.Reporting.WebForms.ReportParameter searchTime = new Microsoft.Reporting.WebForms.ReportParameter("searchTime", "");

            Microsoft.Reporting.WebForms.ReportParameter[] param = new Microsoft.Reporting.WebForms.ReportParameter[] { oper_id, print_title, searchTime };
            PagingBase paging = new PagingBase();
            // GeAllData asks the query for every matching row instead of one page, so the print
            // covers the whole result, not just what is shown.
            paging.GeAllData = true;
            objprint.menuId = menuId;
            objprint.listDf = gvItemFabric.Columns;
            objprint.rptParam = param;
            objprint.dtdata = FabricDataBind(paging).ResultDt;
            // The rows are kept in the session as JSON; the startup script then runs Print on the
            // client, and GetPrintObj hands the data back.
            PrintObj = objprint.dtdata.ToJson();
            ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), "onrptprint", "<script>Print()</script>", false);


        }

    }

    /// <summary>
    /// EnableSession is needed because PrintObj reads HttpContext.Current.Session, which page
    /// methods otherwise leave unavailable.
    /// </summary>
    [WebMethod(EnableSession = true)]
    public static Object GetPrintObj()
    {
        return PrintObj;
    }

}
