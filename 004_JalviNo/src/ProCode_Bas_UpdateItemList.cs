/*
 * Serves a web page that lists items in a paged grid. The list can be filtered by a tree of item
 * classes, brands or suppliers, by a keyword box, or by item numbers imported from an Excel sheet.
 * Tree clicks, queries and imports set hidden fields and ViewState, then rebind the grid.
 * DataBindGridView turns that state into query conditions for the item business layer and rewrites
 * sale status codes as text. The same method feeds printing, which asks for all rows and hands
 * them to a report page through Session. State that must outlive a request lives in ViewState,
 * because ASP.NET builds a new page object for each postback.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.IO;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Microsoft.Reporting.WebForms;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using EVMETOR.Common;
using EVMETOR.ISHOP4.BLL;
using EVMETOR.ISHOP4.MODEL;
using EVMETOR.WebControl;

public class ProCode_Bas_UpdateItemList : BasePage
{
    /// <summary>
    /// Placeholder shown in the keyword box; text equal to it is treated as an empty query, never
    /// as a keyword.
    /// </summary>
    private const string QueryHint = "关键字可输入货号、品名、自编码、助记码、附加条码进行查询";

    /// <summary>
    /// Starts as false on every request because the page object is new each time, so its value is
    /// mirrored in ViewState["isImport"] and read back in DataBindGridView.
    /// </summary>
    private bool isImport;

    protected UpdatePanel UpdatePanel1;
    protected DropDownList ddlTreeSelect;
    protected TreeView TVItemType;
    protected UpdatePanel UpdatePanel2;
    protected HtmlButton btnModify;
    protected HtmlInputText hideFileName;
    protected HtmlInputFile fileUploadItemNo;
    protected HtmlButton btnImport;
    protected HtmlButton btnSet;
    protected HtmlButton btnReturn;
    protected TextBox hidItemN0;
    protected TextBox hidParentCls;
    protected TextBox hidPageIndex;
    protected HiddenField hidClsPPSup;
    protected HiddenField hidMenuId;
    protected TextBox txtItemNo;
    protected Button btnQuery;
    protected HtmlInputCheckBox chkItemOut;
    protected HtmlInputCheckBox chkItemAll;
    protected HtmlGenericControl lbItemAll;
    protected TextBox txtPageSize;
    protected HtmlGenericControl labRemark;
    protected GridViewEx gvOrderList;
    protected Button btnRefresh;
    protected TextBox hidItemSheet_No;

    private BDItemClsBll _objItemClsBll = new BDItemClsBll();
    private BDItemInfoBll _objItemInfoBll = new BDItemInfoBll();
    private BDBaseCodeBll _objBasecode = new BDBaseCodeBll();
    private BDSupcustInfoBll _objSupcustBll = new BDSupcustInfoBll();
    private BDItemBrandBll _objItembrandBll = new BDItemBrandBll();
    private SYSColumnsBll _objColumnBll = new SYSColumnsBll();
    private CommReport objprint = new CommReport();
    /// <summary>
    /// Built by UploadAndImportFile as a comma-separated list of quoted item numbers, then kept in
    /// ViewState["importCardId"] for later binds.
    /// </summary>
    private string importCardId = "";

    /// <summary>
    /// Search mode kept in ViewState: "1" means use the keyword box, "0" means the box was blank,
    /// and an empty string is set after a tree click; only "1" makes DataBindGridView read the box.
    /// </summary>
    private string strQurey
    {
        get { return (ViewState["strQurey"] as string) ?? string.Empty; }
        set { ViewState["strQurey"] = value; }
    }
    /// <summary>
    /// Page index saved by the button handlers; being static, it is shared by every instance of
    /// this page in the process.
    /// </summary>
    private static int index = 0;

    public ProCode_Bas_UpdateItemList()
    {
    }

    /// <summary>
    /// Grays the keyword box while it only shows the placeholder. The first request adds the grid
    /// columns, applies system settings and builds the class tree, while the layout scripts are
    /// registered on every request.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        if (txtItemNo.Text == QueryHint)
        {
            txtItemNo.ForeColor = System.Drawing.Color.Silver;
        }
        else
        {
            txtItemNo.ForeColor = System.Drawing.Color.Black;
        }
        if (!IsPostBack)
        {
            if (Request.QueryString["menuId"] != null)
            {
                hidMenuId.Value = Request.QueryString["menuId"].ToString();
            }
            // Columns go in before InitUI, which looks the pro_code columns up by name on the
            // grid.
            List<BoundFieldEx> columns = GetItemProColumn();
            foreach (BoundFieldEx column in columns)
            {
                gvOrderList.Columns.Add(column);
            }
            InitUI();
            BindTree("所有类别");
            gvOrderList.ResetEmptyData();
            hidItemSheet_No.Text = "";
        }
        BasePage.RegisterJs("SetDivHegith(2, '', 'divQuery');SetDivTreeHeightIn5();", this.Page);
        BasePage.RegisterJs2("", "SetHeader('div_RootHeader','ctl00_MPContent_gvOrderList', 'SheetDetailDiv')", this.Page);
    }

    /// <summary>
    /// Only records the grid's page index; the item, modify, insert and copy handlers below do the
    /// same.
    /// </summary>
    protected void btnClothesAdd_Click(object sender, EventArgs e)
    {
        index = gvOrderList.PageIndex;
    }

    /// <summary>
    /// Each of the six settings item_pro_code1 to item_pro_code6 can show its grid column with a
    /// custom header; the select-all checkbox and its label appear only when select_all_item is
    /// "1".
    /// </summary>
    protected void InitUI()
    {
        ShowProCodeColumn(PubClass.GetSystemValue("item_pro_code1").Trim(), "pro_code1");
        ShowProCodeColumn(PubClass.GetSystemValue("item_pro_code2").Trim(), "pro_code2");
        ShowProCodeColumn(PubClass.GetSystemValue("item_pro_code3").Trim(), "pro_code3");
        ShowProCodeColumn(PubClass.GetSystemValue("item_pro_code4").Trim(), "pro_code4");
        ShowProCodeColumn(PubClass.GetSystemValue("item_pro_code5").Trim(), "pro_code5");
        ShowProCodeColumn(PubClass.GetSystemValue("item_pro_code6").Trim(), "pro_code6");
        if (PubClass.GetSystemValue("select_all_item") == "1")
        {
            chkItemAll.Visible = true;
            lbItemAll.Visible = true;
            return;
        }
        chkItemAll.Visible = false;
        lbItemAll.Visible = false;
    }

    /// <summary>
    /// A setting takes effect only if it starts with "1". TrimStart then strips every leading '1'
    /// and '/' character, so "1/Size" gives the header "Size", and so would "1/1Size".
    /// </summary>
    private void ShowProCodeColumn(string setting, string columnName)
    {
        if (!setting.StartsWith("1"))
        {
            return;
        }
        string headerText = setting.TrimStart("1/".ToCharArray());
        BoundFieldEx column = gvOrderList.GetColumn(columnName) as BoundFieldEx;
        column.ColVisible = true;
        column.HeaderText = headerText.Trim();
    }

    protected void lbItem_no_Click(object sender, EventArgs e)
    {
        index = gvOrderList.CurrentPageIndex;
    }

    protected void gvOrderList_RowDataBound(object sender, GridViewRowEventArgs e)
    {
    }

    protected void btnModify_Click(object sender, EventArgs e)
    {
        index = gvOrderList.CurrentPageIndex;
    }

    /// <summary>
    /// Deletes the item whose number is held in hidItemN0, clears the field, shows the business
    /// layer's message and rebinds; nothing happens when no item is held.
    /// </summary>
    protected void btnDelete_Click(object sender, EventArgs e)
    {
        if (!string.IsNullOrEmpty(hidItemN0.Text))
        {
            _objItemInfoBll.Del(hidItemN0.Text.Trim());
            hidItemN0.Text = "";
            BasePage.Alert(_objItemInfoBll.AlterMessage, this.Page);
            gvOrderList.DataTableBing();
        }
    }

    protected void btnInsert_Click(object sender, EventArgs e)
    {
        index = gvOrderList.CurrentPageIndex;
    }

    /// <summary>
    /// A blank or placeholder keyword clears the box and sets mode "0", otherwise mode "1". Import
    /// mode is switched off and paging restarts at the first page.
    /// </summary>
    protected void btnQuery_Click(object sender, EventArgs e)
    {
        isImport = false;
        ViewState["isImport"] = isImport;
        if (txtItemNo.Text == QueryHint || txtItemNo.Text.Trim() == "")
        {
            txtItemNo.Text = "";
            strQurey = "0";
        }
        else
        {
            strQurey = "1";
        }
        gvOrderList.CurrentPageIndex = 0;
        index = 0;
        gvOrderList.DataTableBing();
        txtItemNo.Focus();
    }

    protected void btnCopy_Click(object sender, EventArgs e)
    {
        index = gvOrderList.CurrentPageIndex;
    }

    /// <summary>
    /// Opens the column settings window for this menu and operator. btnRefresh's client id is
    /// passed along, and btnRefresh_Click rebinds the grid.
    /// </summary>
    protected void btnSet_Click(object sender, EventArgs e)
    {
        string menuId = Request.QueryString["menuId"].ToString();
        int settingType = 1;
        BasePage.OpenColumnsSettingWindow(menuId, settingType, BasePage.GVar.OperId, gvOrderList, this.Page, btnRefresh.ClientID, null);
    }

    /// <summary>
    /// Rebuilds the tree for the chosen dimension ("0" class, "1" brand, "2" supplier) and clears
    /// the stored selection in hidClsPPSup.
    /// </summary>
    protected void ddlTreeSelect_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (ddlTreeSelect.SelectedValue == "0")
        {
            BindTree("所有类别");
        }
        else if (ddlTreeSelect.SelectedValue == "1")
        {
            BindTree("所有品牌");
        }
        else if (ddlTreeSelect.SelectedValue == "2")
        {
            BindTree("所有供应商");
        }
        hidClsPPSup.Value = "";
    }

    /// <summary>
    /// Refuses to print an empty grid. In demo or no-lock mode it also refuses unless
    /// print_demo_use is "1". Otherwise it fills a CommReport with the grid columns, operator, menu
    /// title and the full result set, stores it in Session["pintQryData"] and opens the report page
    /// in a window sized to the screen.
    /// </summary>
    protected void btnPrint_Click(object sender, EventArgs e)
    {
        if (gvOrderList.RowCount == 0)
        {
            BasePage.Alert("当前列表无数据，不能打印！", this.Page);
            return;
        }
        if (BasePage.GVar.IsDemo || BasePage.GVar.IsNoneDog)
        {
            if (PubClass.GetSystemValue("print_demo_use") != "1")
            {
                ScriptManager.RegisterStartupScript(this, GetType(), "commprint", "<script>alert('演示版或无锁状态下,不支持打印功能！');</script>", false);
                return;
            }
        }
        CommReport report = new CommReport();
        string menuId = Request.QueryString["MenuId"].ToString();
        string reportName = "BasicCode";
        ReportParameter operParam = new ReportParameter("inoper_id", BasePage.GVar.OperName);
        ReportParameter titleParam = new ReportParameter("print_title", CommonBLL.GetMenuName(menuId).Trim());
        ReportParameter timeParam = new ReportParameter("searchTime", "");
        ReportParameter[] reportParams = new ReportParameter[] { operParam, titleParam, timeParam };
        PagingBase pageModel = new PagingBase();
        // Asks for every row rather than one page, so the printout covers the whole filtered list.
        pageModel.GeAllData = true;
        report.menuId = menuId;
        report.listDf = gvOrderList.Columns;
        report.rptParam = reportParams;
        report.dtdata = DataBindGridView(pageModel).ResultDt;
        Session["pintQryData"] = report;
        ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), "onrptprint", "<script>var win=window.open('../../RdlcDoc/ReportShow.aspx?ReportName=" + reportName + "&menuId=" + System.Web.HttpUtility.JavaScriptStringEncode(menuId) + "','newwindow','top=0,left=0,menubar=no, scrollbars=no,location=no,resizable=yes');var h = screen.availHeight;var w = screen.availWidth;win.resizeTo(w,h);window.opener=null;window.open('','_self');  </script>", false);
    }

    /// <summary>
    /// Replaces all nodes with one expanded root whose value is empty, so selecting the root sends
    /// an empty filter. The children depend on the drop-down's current value; ddlValue only labels
    /// the root.
    /// </summary>
    private void BindTree(string ddlValue)
    {
        TVItemType.Nodes.Clear();
        TreeNode topNode = new TreeNode(ddlValue, "");
        topNode.Expanded = true;
        TVItemType.Nodes.Add(topNode);
        if (ddlTreeSelect.SelectedValue == "0")
        {
            BindTreeByClass(topNode);
            return;
        }
        if (ddlTreeSelect.SelectedValue == "1")
        {
            BindTreeByBrand(topNode);
            return;
        }
        if (ddlTreeSelect.SelectedValue == "2")
        {
            BindTreeBySupplier(topNode);
        }
    }

    /// <summary>
    /// Top-level classes come from the operator's data grant when DataGrantType is "1", otherwise
    /// from classes with an empty parent number. A node is marked PopulateOnDemand only if it has
    /// child classes, which makes expanding it raise TVItemType_OnTreeNodePopulate; the check costs
    /// one extra query per node.
    /// </summary>
    private void BindTreeByClass(TreeNode TopNode)
    {
        DataTable classes;
        if (BasePage.GVar.DataGrantType == "1")
        {
            classes = _objItemClsBll.SelectClsByOperDataGrant(BasePage.GVar.OperId);
        }
        else
        {
            classes = _objItemClsBll.SelectByParentNo("", BasePage.GVar.ItemClsDataGrant);
        }
        foreach (DataRow row in classes.Rows)
        {
            TreeNode node = new TreeNode();
            node.Text = "[" + row["Item_clsno"].ToString().Trim() + "]" + row["Item_clsname"].ToString();
            node.Value = row["Item_clsno"].ToString().Trim();
            node.Expanded = false;
            if (_objItemClsBll.SelectByParentNo(node.Value, BasePage.GVar.ItemClsDataGrant).Rows.Count > 0)
            {
                node.PopulateOnDemand = true;
            }
            TopNode.ChildNodes.Add(node);
        }
    }

    /// <summary>
    /// Fills an expanded node's children lazily for the class or brand tree, clearing them first so
    /// a repeat call does not duplicate nodes. Supplier mode adds nothing here, and supplier nodes
    /// are never marked for on-demand loading.
    /// </summary>
    private void TreeBindChildDataByClass(TreeNode tn)
    {
        if (ddlTreeSelect.SelectedValue == "0")
        {
            tn.ChildNodes.Clear();
            DataTable classes = _objItemClsBll.SelectByParentNo(tn.Value, BasePage.GVar.ItemClsDataGrant);
            foreach (DataRow row in classes.Rows)
            {
                TreeNode node = new TreeNode();
                node.Text = "[" + row["Item_clsno"].ToString().Trim() + "]" + row["Item_clsname"].ToString().Trim();
                node.Value = row["Item_clsno"].ToString().Trim();
                if (_objItemClsBll.SelectByParentNo(node.Value, BasePage.GVar.ItemClsDataGrant).Rows.Count > 0)
                {
                    node.PopulateOnDemand = true;
                }
                tn.ChildNodes.Add(node);
            }
        }
        else if (ddlTreeSelect.SelectedValue == "1")
        {
            tn.ChildNodes.Clear();
            DataTable brands = _objItembrandBll.SelectBrandList(BasePage.GVar.ItemBrandDataGrant, tn.Value);
            foreach (DataRow row in brands.Rows)
            {
                TreeNode node = new TreeNode();
                node.Text = "[" + row["item_brand"].ToString().Trim() + "]" + row["item_brandname"].ToString().Trim();
                node.Value = row["item_brand"].ToString().Trim();
                if (_objItembrandBll.SelectBrandList(BasePage.GVar.ItemBrandDataGrant, node.Value).Rows.Count > 0)
                {
                    node.PopulateOnDemand = true;
                }
                tn.ChildNodes.Add(node);
            }
        }
    }

    /// <summary>
    /// A supplier number from the query string narrows the list only when supitem_ctrl is "1". Data
    /// grant conditions are gathered first, then the login, operator and branch values are added to
    /// the same dictionary.
    /// </summary>
    private void BindTreeBySupplier(TreeNode TopNode)
    {
        string supNo = "";
        if (PubClass.GetSystemValue("supitem_ctrl").Trim() == "1" && !string.IsNullOrEmpty(Request.QueryString["SupNo"]))
        {
            supNo = Request.QueryString["SupNo"].ToString().Trim();
        }
        Dictionary<string, string> conditions = new Dictionary<string, string>();
        GetDataGrantConditions(ref conditions);
        conditions.Add("LoginBranchNo", BasePage.GVar.LoginBranchNo);
        conditions.Add("OperId", BasePage.GVar.OperId);
        conditions.Add("IsAreaOper", BasePage.GVar.IsAreaOper.ToString());
        conditions.Add("IsBranchLeague", BasePage.GVar.IsBranchLeague.ToString());
        conditions.Add("BranchHeader", BasePage.GVar.BranchHeader);
        conditions.Add("TradeType", BasePage.GVar.TradeType);
        DataTable suppliers = _objSupcustBll.SelectSupByBranch(supNo, conditions);
        foreach (DataRow row in suppliers.Rows)
        {
            TreeNode node = new TreeNode();
            node.Text = "[" + row["supcust_no"].ToString().Trim() + "]" + row["sup_name"].ToString();
            node.Value = row["supcust_no"].ToString().Trim();
            node.Expanded = true;
            TopNode.ChildNodes.Add(node);
        }
    }

    /// <summary>
    /// Brands come from the operator's data grant when DataGrantType is "0", otherwise from the
    /// brand list with an empty parent value; child brands load on demand as in the class tree.
    /// </summary>
    private void BindTreeByBrand(TreeNode TopNode)
    {
        DataTable brands;
        if (BasePage.GVar.DataGrantType == "0")
        {
            brands = _objItembrandBll.SelectBrandByOperDataGrant(BasePage.GVar.OperId);
        }
        else
        {
            brands = _objItembrandBll.SelectBrandList(BasePage.GVar.ItemBrandDataGrant, "");
        }
        foreach (DataRow row in brands.Rows)
        {
            TreeNode node = new TreeNode();
            node.Text = "[" + row["item_brand"].ToString().Trim() + "]" + row["item_brandname"].ToString();
            node.Value = row["item_brand"].ToString().Trim();
            node.Expanded = true;
            if (_objItembrandBll.SelectBrandList(BasePage.GVar.ItemBrandDataGrant, node.Value).Rows.Count > 0)
            {
                node.PopulateOnDemand = true;
            }
            TopNode.ChildNodes.Add(node);
        }
    }

    /// <summary>
    /// Switches off import mode and keyword search, records the selection and rebinds from the
    /// first page. The name is the node text after the first "]", so "[01]Drinks" yields "Drinks".
    /// hidClsPPSup gets a JSON-like string in which only the current dimension's number and name
    /// are filled.
    /// </summary>
    protected void TVItemType_SelectedNodeChanged(object sender, EventArgs e)
    {
        isImport = false;
        ViewState["isImport"] = isImport;
        hidItemN0.Text = "";
        strQurey = string.Empty;
        TreeNode selected = TVItemType.SelectedNode;
        if (selected.ChildNodes != null)
        {
            hidParentCls.Text = selected.Value;
            string selectedName = selected.Text.Substring(selected.Text.IndexOf("]") + 1).Trim();
            if (ddlTreeSelect.SelectedValue == "0")
            {
                hidClsPPSup.Value = "{clsno:'" + selected.Value + "',clsname:'" + selectedName + "',ppno:'',ppname:'',supno:'',supname:''}";
            }
            else if (ddlTreeSelect.SelectedValue == "1")
            {
                hidClsPPSup.Value = "{clsno:'',clsname:'',ppno:'" + selected.Value + "',ppname:'" + selectedName + "',supno:'',supname:''}";
            }
            else if (ddlTreeSelect.SelectedValue == "2")
            {
                hidClsPPSup.Value = "{clsno:'',clsname:'',ppno:'',ppname:'',supno:'" + selected.Value + "',supname:'" + selectedName + "'}";
            }
        }
        else if (selected.Parent != null)
        {
            hidParentCls.Text = selected.Parent.Value;
        }
        gvOrderList.CurrentPageIndex = 0;
        gvOrderList.DataTableBing();
    }

    protected void TVItemType_OnTreeNodePopulate(object sender, TreeNodeEventArgs e)
    {
        TreeBindChildDataByClass(e.Node);
    }

    /// <summary>
    /// Loads the saved column settings and paging model for the menu, binds, and writes the result
    /// back into the grid. A page size typed in txtPageSize is applied only if it converts to a
    /// number above zero.
    /// </summary>
    protected void gvOrderList_Bind()
    {
        ColumnsSetting.GetSettings(Request["menuId"].Trim(), 1, BasePage.GVar.OperId, gvOrderList);
        PagingBase pageModel = ColumnsSetting.GetPagingModel(gvOrderList);
        if (!string.IsNullOrEmpty(txtPageSize.Text.Trim()))
        {
            int pageSize = SIString.TryInt(txtPageSize.Text.Trim());
            if (pageSize > 0)
            {
                pageModel.PageSize = SIString.TryInt(txtPageSize.Text.Trim());
                gvOrderList.PageSize = pageModel.PageSize;
            }
        }
        pageModel = DataBindGridView(pageModel);
        SetPagingModelCheckAll(pageModel, "chkItem");
        ColumnsSetting.SetPagingModel(pageModel, gvOrderList);
        hidItemSheet_No.Text = "";
    }

    public void btnRefresh_Click(object sender, EventArgs e)
    {
        gvOrderList.DataTableBing();
    }

    /// <summary>
    /// Builds query conditions from page state. The selected tree node fills exactly one of class,
    /// brand or supplier, chosen by the drop-down: "0", "1", or anything else. The keyword applies
    /// only in mode "1", and in import mode the imported list replaces it. selectAll is honored
    /// only when select_all_item is "1".
    /// </summary>
    public PagingBase DataBindGridView(PagingBase pageModel)
    {
        string clsNo = "";
        string supNo = "";
        string brand = "";
        bool itemOut = chkItemOut.Checked;
        bool selectAll = false;
        if (PubClass.GetSystemValue("select_all_item") == "1")
        {
            selectAll = chkItemAll.Checked;
        }
        if (TVItemType.SelectedNode != null)
        {
            if (ddlTreeSelect.SelectedValue == "0")
            {
                clsNo = TVItemType.SelectedNode.Value.Trim();
            }
            else if (ddlTreeSelect.SelectedValue == "1")
            {
                brand = TVItemType.SelectedNode.Value.Trim();
            }
            else
            {
                supNo = TVItemType.SelectedNode.Value.Trim();
            }
        }
        string queryStr = string.Empty;
        if (strQurey == "1")
        {
            if (txtItemNo.Text != QueryHint)
            {
                queryStr = txtItemNo.Text.Trim();
            }
            else
            {
                queryStr = "";
            }
        }
        // Import state is restored only when both ViewState keys exist; before any import,
        // isImport keeps the false set by a handler or by default.
        if (ViewState["isImport"] != null && ViewState["importCardId"] != null)
        {
            isImport = (bool)ViewState["isImport"];
            importCardId = ViewState["importCardId"].ToString();
        }
        if (isImport)
        {
            queryStr = importCardId;
        }
        Dictionary<string, string> conditions = new Dictionary<string, string>();
        conditions.Add("QureyStr", queryStr);
        conditions.Add("SupNo", supNo);
        conditions.Add("ClsNo", clsNo);
        conditions.Add("Brand", brand);
        conditions.Add("isNotSelf", "1");
        PagingBase result = _objItemInfoBll.GetItmeInfoList(conditions, BasePage.GVar.DataGrantType, BasePage.GVar.ItemClsDataGrant, BasePage.GVar.ItemBrandDataGrant, pageModel, itemOut, false, selectAll);
        // Status codes "0" to "3" become display text and any other value becomes a catch-all
        // label. The guard skips results that are null, have no rows or lack a sale_flag column.
        if (result != null && result.ResultDt != null && result.ResultDt.Columns.Contains("sale_flag") && result.ResultDt.Rows.Count > 0)
        {
            foreach (DataRow row in result.ResultDt.Rows)
            {
                switch (SIString.TryStr(row["sale_flag"]))
                {
                    case "0":
                        row["sale_flag"] = "正常";
                        break;
                    case "1":
                        row["sale_flag"] = "停售";
                        break;
                    case "2":
                        row["sale_flag"] = "淘汰";
                        break;
                    case "3":
                        row["sale_flag"] = "停购";
                        break;
                    default:
                        row["sale_flag"] = "其他";
                        break;
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Both paging handlers store the new page in index, never let it drop below zero, and rebind.
    /// </summary>
    protected void hidbtnNext_Click(object sender, EventArgs e)
    {
        index = gvOrderList.CurrentPageIndex + 1;
        if (index < 0)
        {
            index = 0;
        }
        gvOrderList.CurrentPageIndex = index;
        gvOrderList.DataTableBing();
    }

    protected void hidbtnOn_Click(object sender, EventArgs e)
    {
        index = gvOrderList.CurrentPageIndex - 1;
        if (index < 0)
        {
            index = 0;
        }
        gvOrderList.CurrentPageIndex = index;
        gvOrderList.DataTableBing();
    }

    /// <summary>
    /// Requires a file name in the hidden field before importing through the fileUploadItemNo
    /// control.
    /// </summary>
    protected void Button1_Click(object sender, EventArgs e)
    {
        string fileName = hideFileName.Value.Trim();
        if (string.IsNullOrEmpty(fileName))
        {
            BasePage.Alert("请先选择要导入的文件，然后再导入!", this.Page);
            return;
        }
        UploadAndImportFile(fileName, "fileUploadItemNo");
    }

    /// <summary>
    /// Saves the upload under a timestamped name, reads item numbers from the first column of the
    /// first sheet, stores them as import state, rebinds and deletes the saved file. Any exception
    /// is shown to the user in full text.
    /// </summary>
    private void UploadAndImportFile(string fileName, string strUploadType)
    {
        try
        {
            string uploadDir = string.Empty;
            try
            {
                // The upload folder comes from the third ';' segment of the ChartImageHandler app
                // setting with its first four characters removed, so a segment "dir=~/Upload/"
                // maps "~/Upload/". A missing key or too few segments throws and ends the import
                // with an alert.
                uploadDir = Server.MapPath(ConfigurationManager.AppSettings["ChartImageHandler"].Split(';')[2].Substring(4));
            }
            catch
            {
                BasePage.Alert("Web.config配置文件中上传路径ChartImageHandler未配置正确!", this.Page);
                return;
            }
            if (!Directory.Exists(uploadDir))
            {
                Directory.CreateDirectory(uploadDir);
            }
            string baseName = Path.GetFileNameWithoutExtension(fileName);
            string extension = Path.GetExtension(fileName);
            // For example, "items.xls" is saved as "items" plus a 14-digit timestamp plus ".xls",
            // keeping the extension for the format check below.
            string savedName = string.Format("{0}{1}{2}", baseName, DateTime.Now.ToString("yyyyMMddhhmmss"), extension);
            string savePath = Path.Combine(uploadDir, savedName);
            if (File.Exists(savePath))
            {
                File.Delete(savePath);
            }
            // Only .xls and .xlsx pass, in any letter case; .xls is read with HSSF and .xlsx with
            // XSSF.
            bool isXls = extension.ToUpper().Equals(".XLS");
            if (!isXls && !extension.ToUpper().Equals(".XLSX"))
            {
                BasePage.Alert("导入的格式不正确，只能导入xls文件", this.Page);
                return;
            }
            // The file is saved only for the fileUploadItemNo type, which is what Button1_Click
            // passes.
            if (strUploadType.Equals("fileUploadItemNo"))
            {
                fileUploadItemNo.PostedFile.SaveAs(savePath);
            }
            using (FileStream stream = new FileStream(savePath, FileMode.Open, FileAccess.Read))
            {
                IWorkbook workbook = isXls ? (IWorkbook)new HSSFWorkbook(stream) : new XSSFWorkbook(stream);
                ISheet sheet = workbook.GetSheetAt(0);
                // Every row is read, a header row included, and rows that are missing or have no
                // first cell are skipped.
                for (int rowIndex = sheet.FirstRowNum; rowIndex <= sheet.LastRowNum; rowIndex++)
                {
                    IRow row = sheet.GetRow(rowIndex);
                    if (row == null || row.GetCell(0) == null)
                    {
                        continue;
                    }
                    string itemNo = row.GetCell(0).ToString();
                    // Each value is wrapped in single quotes with inner quotes doubled, so cells A
                    // and O'B give "'A','O''B'" once the trailing comma is trimmed.
                    importCardId = importCardId + "'" + itemNo.Replace("'", "''") + "',";
                }
                importCardId = importCardId.TrimEnd(',');
            }
            // The list is kept in ViewState so later binds and page changes keep filtering by it
            // until a query or a tree click turns import mode off.
            isImport = true;
            ViewState["isImport"] = isImport;
            ViewState["importCardId"] = importCardId;
            gvOrderList.DataTableBing();
            if (File.Exists(savePath))
            {
                File.Delete(savePath);
            }
            BasePage.Alert("导入完成,无效的商品号会自动舍弃", this.Page);
        }
        catch (Exception ex)
        {
            BasePage.Alert(ex.ToString(), this.Page);
        }
    }
}
