/*
 * Lists gift certificate settings, filtered by a certificate category tree and search fields, and
 * lets the user query, add, delete, set columns and print them. On first load Page_Load builds the
 * category tree and a default date range. GetConditions gathers every filter into one dictionary,
 * which both gvList_Bind and btnPrint_Click hand to the business layer, so the grid and the
 * printout use the same criteria. hidGiftNo holds the certificate code of the chosen row and is
 * cleared whenever the list is refreshed for new criteria. Printing stores the full result as JSON
 * in session state, where the static GetPrintObj web method can read it back for the client.
 */
using EVMETOR.Common;
using EVMETOR.ISHOP4.BLL;
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Microsoft.Reporting.WebForms;
using EVMETOR.ISHOP4.MODEL;

public partial class ProCode_Prc_GiftCertificateSet : BasePage
{
    /// <summary>
    /// Business object that queries, checks and deletes certificate settings for this page.
    /// </summary>
    private RMGiftCertificateBll _giftBll = new RMGiftCertificateBll();
    /// <summary>
    /// Business object that loads certificate categories by parent code when building the tree.
    /// </summary>
    private RMGiftCertClsBll _objItemCls = new RMGiftCertClsBll();
    /// <summary>
    /// Static property whose storage is per session: the key is built from the class's full name,
    /// so other pages' session entries are not overwritten. The getter returns null when there is
    /// no HttpContext or session, and the setter then drops the value.
    /// </summary>
    private static object PrintObj//按会话存放打印json
    {
        get
        {
            HttpContext context = HttpContext.Current;
            return (context == null || context.Session == null) ? null : context.Session[typeof(ProCode_Prc_GiftCertificateSet).FullName + ".PrintObj"];
        }
        set
        {
            HttpContext context = HttpContext.Current;
            if (context != null && context.Session != null)
            {
                context.Session[typeof(ProCode_Prc_GiftCertificateSet).FullName + ".PrintObj"] = value;
            }
        }
    }

    #region "页面加载"

    protected void Page_Load(object sender, EventArgs e)
    {
        // Registers the page type with AjaxPro on every request, before any postback check.
        AjaxPro.Utility.RegisterTypeForAjax(typeof(ProCode_Prc_GiftCertificateSet), this.Page);
        if (!IsPostBack)
        {
            BindTree("");
            // Default start date is one month back; a non-empty Query_Day system value replaces
            // it, e.g. "7" gives today minus 7 days and "0" gives today.
            txtOperDate.Text = DateTime.Now.AddMonths(-1).ToString("yyyy-MM-dd");
            if (PubClass.GetSystemValue("Query_Day").Trim() != "")//查询日期默认天数设置),向前推N天，如果为0,仅当前日期
            {
                txtOperDate.Text = DateTime.Now.AddDays(-int.Parse(PubClass.GetSystemValue("Query_Day").Trim())).ToString("yyyy-MM-dd");
            }
            txtOperDate.Text2 = DateTime.Now.ToString("yyyy-MM-dd");
            //列设置
            ColumnsSetting.DefaultSettings(Request["menuId"].Trim(), 1, GVar.OperId, gvList);
            ColumnsSetting.GetSettings(Request["menuId"].Trim(), 1, GVar.OperId, gvList);
            gvList.DataTableBing();
        }
        // Sits outside the IsPostBack check, so the layout script is registered again after every
        // postback.
        RegisterJs("SetDivHegith(7, '', 'SheetDetailDiv');SetDivTreeHeightIn5();selectText();", this.Page);//表格体高度需重设
        RegisterJs2("", "SetHeader('div_RootHeader','ctl00_MPContent_gvList', 'SheetDetailDiv')", this.Page);
    }

    #endregion

    /// <summary>
    /// The paging model comes from the grid, is passed with the current conditions to
    /// GetGiftCertList, and is then written back to the grid. The result is taken from pageModel,
    /// not from the call's return value.
    /// </summary>
    protected void gvList_Bind()
    {
        ColumnsSetting.GetSettings(Request["menuId"].Trim(), 1, GVar.OperId, gvList);
        PagingBase pageModel = ColumnsSetting.GetPagingModel(gvList);//当前分页模型
        _giftBll.GetGiftCertList(pageModel, GetConditions());
        ColumnsSetting.SetPagingModel(pageModel, gvList);//分页
    }

    #region "数据绑定事件"
    protected void gvList_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        if (e.Row.RowType == DataControlRowType.DataRow)
        {
            // Turns the certificate code into a client-side ModifyModel call for the row.
            string strOpenFun = " ModifyModel('" + SIString.TryStr((e.Row.DataItem as DataRowView)["cert_code"]).Trim() + "');";
            int idx = gvList.GetColIndex("cert_code");
            // A negative index means cert_code is not among the grid's columns, so no link is
            // styled. Otherwise the first control in that cell is cast to a HyperLink.
            if (idx >= 0)
            {
                ((HyperLink)e.Row.Cells[idx].Controls[0]).NavigateUrl = "javascript:" + strOpenFun;
                ((HyperLink)e.Row.Cells[idx].Controls[0]).Style.Add("text-decoration", "underline");
                ((HyperLink)e.Row.Cells[idx].Controls[0]).Attributes.Add("onmouseover", "this.style.color='red';");
                ((HyperLink)e.Row.Cells[idx].Controls[0]).Attributes.Add("onmouseout", "this.style.color='black';");
            }
        }
    }
    #endregion

    #region "绑定"
    /// <summary>
    /// Adds a text or list filter only when its trimmed value is non-empty. Branch, trade type and
    /// operator are always added.
    /// </summary>
    private Dictionary<string, string> GetConditions()
    {
        Dictionary<string, string> condition = new Dictionary<string, string>();
        if (!string.IsNullOrEmpty(txtOperDate.Text.Trim()))
        {
            condition.Add("oper_date_start", txtOperDate.Text.Trim());
        }
        if (!string.IsNullOrEmpty(txtOperDate.Text2.Trim()))
        {
            condition.Add("oper_date_end", txtOperDate.Text2.Trim());
        }
        if (!string.IsNullOrEmpty(txtCertCode.Text.Trim()))
        {
            condition.Add("cert_code", txtCertCode.Text.Trim());
        }
        if (!string.IsNullOrEmpty(ddlSendStatus.SelectedValue))
        {
            condition.Add("send_status", ddlSendStatus.SelectedValue);
        }
        if (!string.IsNullOrEmpty(ddlUsedScene.SelectedValue))
        {
            condition.Add("usedscene", ddlUsedScene.SelectedValue);
        }
        if (!string.IsNullOrEmpty(txtMemo.Text.Trim()))
        {
            condition.Add("memo", txtMemo.Text.Trim());
        }
        condition.Add("current_branch_no", GVar.LoginBranchNo);
        condition.Add("TradeType", GVar.TradeType);
        condition.Add("OperId", GVar.OperId);

        // The root node has the value "", so selecting "all categories" adds an empty cert_clsno
        // entry rather than none.
        if (TVItemType.SelectedNode != null)
        {
            condition.Add("cert_clsno", TVItemType.SelectedNode.Value.Trim());
        }
        // The dictionary is passed by ref so the base page can add its data-permission entries.
        GetDataGrantConditions(ref condition);
        return condition;
    }

    #endregion

    #region "券类别"

    private void AddChilNode(TreeNode fnode, DataTable dt, bool hasSel, string selNode)
    {
        // The passed table is replaced by a fresh query for this node's children, so each node in
        // the tree costs one database call. The hasSel argument is not read.
        dt = _objItemCls.SelectByParentNo(fnode.Value);

        foreach (DataRow dr in dt.Rows)
        {

            if (fnode.Value.Equals(dr["cert_parent"].ToString().Trim()))
            {
                TreeNode newNode = new TreeNode();
                newNode.Text = "[" + dr["cert_clsno"].ToString().Trim() + "]" + dr["cert_clsname"].ToString().Trim();
                newNode.Value = dr["cert_clsno"].ToString().Trim();
                if (dr["cert_clsno"].ToString().Trim().Equals(selNode))
                {
                    newNode.Selected = true;
                }
                // Children are built recursively before the node is attached, so the whole subtree
                // is loaded up front.
                AddChilNode(newNode, dt, false, selNode);
                fnode.ChildNodes.Add(newNode);
                newNode.Expanded = false;//默认关闭子节点
                // Expands an ancestor of a six-character selected code. For selNode "010203", node
                // "0102" matches the prefix and has length 4, so it expands; node "010203" has
                // length 6 and stays collapsed.
                if (selNode.Trim() != "" && selNode.StartsWith(newNode.Value.Trim()) && newNode.Value.Trim().Length <= 4 && selNode.Trim().Length == 6)
                {
                    newNode.Expanded = true;
                }
            }
        }
    }

    /// <summary>
    /// 绑定树形
    /// </summary>
    /// <param name="selNode"></param>
    private void BindTree(string selNode)
    {
        TVItemType.Nodes.Clear();
        // Rows fetched with the parent code "". Only those whose cert_parent is also empty become
        // children of the root.
        DataTable oItemCls = _objItemCls.SelectByParentNo("");
        bool hasSel = false;
        if (oItemCls != null)
        {
            TreeNode root = new TreeNode("所有券类别", "");
            root.Expanded = true;
            foreach (DataRow dr in oItemCls.Rows)
            {
                TreeNode newNodes = new TreeNode();
                if (dr["cert_parent"].ToString().Trim().Equals(""))
                {
                    newNodes.Text = "[" + dr["cert_clsno"].ToString().Trim() + "]" + dr["cert_clsname"].ToString().Trim();
                    newNodes.Value = dr["cert_clsno"].ToString().Trim();
                    if (dr["cert_clsno"].ToString().Trim().Equals(selNode))
                    {
                        newNodes.Selected = true;
                        hasSel = true;
                    }
                    AddChilNode(newNodes, oItemCls, hasSel, selNode);
                    root.ChildNodes.Add(newNodes);
                }
                // Runs for every row, including rows that were not added to the tree.
                if (selNode.StartsWith(dr["cert_clsno"].ToString().Trim()))
                {
                    newNodes.Expanded = true;//选中记录父节点以下子节点都扩展
                }
                else
                {
                    newNodes.Expanded = false;
                }
            }
            // The root is selected when no top-level code equals selNode. Page_Load passes "", so
            // on first load the list covers all categories.
            root.Selected = hasSel ? false : true;
            TVItemType.Nodes.Add(root);
        }

    }

    /// <summary>
    /// Clears the chosen row, the page index and the sort before rebinding, so a new category
    /// always opens on page one, unsorted.
    /// </summary>
    protected void TVItem_clsno_SelectedNodeChanged(object sender, EventArgs e)
    {
        hidGiftNo.Text = "";
        gvList.CurrentPageIndex = 0;
        gvList.Attributes["SortExpression"] = null;
        gvList.Attributes["SortDirection"] = null;
        gvList.DataTableBing();
    }

    #endregion

    #region "点击事件"
    protected void btnQuery_Click(object sender, EventArgs e)
    {
        DateTime dtBegin = DateTime.Now;
        DateTime dtEnd = DateTime.Now;
        if (!DateTime.TryParse(txtOperDate.Text, out dtBegin))
        {
            Alert("开始日期有误,请重新输入！", this.Page);
            return;
        }
        if (!DateTime.TryParse(txtOperDate.Text2, out dtEnd))
        {
            Alert("结束日期有误,请重新输入！", this.Page);
            return;
        }
        // E.g. a start of 2-05 and an end of 2-01 fails here and leaves the grid unchanged.
        if (dtBegin > dtEnd)
        {
            Alert("开始日期不能大于结束日期,请重新输入！", this.Page);
            return;
        }
        hidGiftNo.Text = "";
        gvList.CurrentPageIndex = 0;
        gvList.Attributes["SortExpression"] = null;
        gvList.Attributes["SortDirection"] = null;
        gvList.DataTableBing();
    }

    protected void btnInsert_Click(object sender, EventArgs e)
    {
        // 选中的券类别节点带到添加页面
        string strCertCls = string.Empty;
        if (TVItemType.SelectedNode != null)
        {
            strCertCls = TVItemType.SelectedNode.Value.Trim();
        }
        // The selected category code, or "" when none is selected, is passed to the add page.
        Response.Redirect("GiftCertificateSetDetail.aspx?menuId=3201&CertCls=" + strCertCls);
    }

    protected void btnDelete_Click(object sender, EventArgs e)
    {
        if (hidGiftNo.Text.Trim() == "")
        {
            Alert("请先选择需删除有效数据行！", this.Page);
            return;
        }

        try
        {
            // Deletion is refused once any certificate has been issued under this code.
            if (_giftBll.CertCodeIsExsistGiftNo(hidGiftNo.Text.ToString()))
            {
                Alert("已经存在发放的礼券，不能删除！", this.Page);
                return;
            }
            _giftBll.DeleteCertSet(hidGiftNo.Text.Trim());
            Alert("删除成功！", this.Page);
        }
        catch (Exception err)
        {
            Alert("删除失败，原因：" + err.Message.ToString(), this.Page);
            return;
        }
        // Reached only after a successful delete. On failure the selection stays so the user can
        // retry.
        hidGiftNo.Text = "";
        gvList.DataTableBing();
    }

    protected void btnSet_Click(object sender, EventArgs e)
    {
        string menuId = Request.QueryString["menuId"].ToString();
        int bindingType = 1;
        // Opens the column-settings window for this menu and operator, passing the query button's
        // client id and binding type 1 (the same value used in Page_Load).
        OpenColumnsSettingWindow(menuId, bindingType, GVar.OperId, gvList, this.Page, btnQuery.ClientID, null);
    }

    /// <summary>
    /// 打印事件
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void btnPrint_Click(object sender, EventArgs e)
    {
        if (gvList.RowCount == 0)
        {
            Alert("当前列表无数据，不能打印！", this.Page);
            return;
        }
        // When GVar.IsDemo or GVar.IsNoneDog is set, printing goes ahead only if the system value
        // print_demo_use is "1".
        if (GVar.IsDemo || GVar.IsNoneDog)
        {
            if (PubClass.GetSystemValue("print_demo_use") == "1")
            { }
            else
            {
                ScriptManager.RegisterStartupScript(this, this.GetType(), "commprint", "<script>alert('演示版或无锁状态下,不支持打印功能！');</script>", false);
                return;
            }
        }
        CommReport report = new CommReport();
        string menuId = Request.QueryString["MenuId"].ToString();
        ReportParameter p1 = new ReportParameter("inoper_id", GVar.OperName);
        ReportParameter p2 = new ReportParameter("print_title", CommonBLL.GetMenuName(menuId).Trim());
        ReportParameter p3 = new ReportParameter("searchTime", "");
        ReportParameter[] RptParam = { p1, p2, p3 };
        PagingBase pageModel = new PagingBase();
        // A new paging model with GeAllData set is used, so the report gets all matching rows
        // rather than the grid's current page.
        pageModel.GeAllData = true;
        report.menuId = menuId;
        report.listDf = gvList.Columns;
        report.rptParam = RptParam;
        report.dtdata = _giftBll.GetGiftCertList(pageModel, GetConditions()).ResultDt;
        // Stores the report rows as JSON in the session before Print() is registered, so
        // GetPrintObj has data to return when the client asks for it.
        PrintObj = report.dtdata.ToJson();
        ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), "onrptprint", "<script>Print()</script>", false);
    }
    /// <summary>
    /// EnableSession is required because PrintObj reads session state. Without it, the getter would
    /// find no session and return null.
    /// </summary>
    [System.Web.Services.WebMethod(EnableSession = true)]
    public static object GetPrintObj()
    {
        return PrintObj;
    }
    #endregion
}
