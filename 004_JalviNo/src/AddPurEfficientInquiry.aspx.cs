/*
 * Lists supplier records (kind "S") in a paged grid that a tree on the left filters, either by
 * area class or by sale-way base code, while a keyword box switches the grid to keyword search.
 * Each filter change resets the page index and calls the grid's DataTableBing. gvOrderList_Bind
 * then fills the grid's paging model through DataBindGridView, which picks one of three BLL
 * queries from the ViewState flag strQurey and the tree selection. Insert, copy, modify and the
 * row links open a modal dialog with the supplier number and btnRefresh's client id, and a click
 * on btnRefresh rebinds the grid. Print and export re-run the same query over all pages: export
 * reshapes the table with dtFormat and formatter into an .xls file, and print hands its rows to
 * client script through session and the GetPrintObj page method.
 */
using JalviNo.CalteNo.Infrastructure.Utility;
using JalviNo.CalteNo.Domain;
using JalviNo.CalteNo.Common;
using EVMETOR.Common;
using EVMETOR.ISHOP4.BLL;
using EVMETOR.ISHOP4.MODEL;
using EVMETOR.WebControl;
using Microsoft.Reporting.WebForms;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Linq;

public partial class ProCode_Pur_Supplier : BasePage
{
    /// <summary>
    /// Business objects behind the page: base codes feed the sale-way tree, supplier classes feed
    /// the area tree, and supplier items serve the grid queries and delete.
    /// </summary>
    BDBaseCodeBll _objBasecode = new BDBaseCodeBll();
    BDSupcustItemBll _objSupcustBll = new BDSupcustItemBll();
    BDSupcustClsBll _objSupClsBll = new BDSupcustClsBll();
    SYSColumnsBll _objColumnBll = new SYSColumnsBll();
    CommReport objprint = new CommReport();
    /// <summary>
    /// ViewState-backed search mode flag. "1" makes DataBindGridView run the keyword query, and
    /// empty makes it use the tree selection. btnQuery sets it, a tree node change clears it, and
    /// it survives postbacks.
    /// </summary>
    private String strQurey
    {
        get { return (ViewState["strQurey"] as String) ?? String.Empty; }
        set { ViewState["strQurey"] = value; }
    }
    protected void Page_Load(object sender, EventArgs e)
    {
        // An empty textbox holds a fixed placeholder hint, and an exact match on that text greys
        // it out. The same literal is compared in btnQuery_Click and DataBindGridView, so all
        // three places must change together.
        if (txtItemNo.Text == "关键字可输入编码、名称、助记码进行查询")
        {
            this.txtItemNo.ForeColor = System.Drawing.Color.Silver;
        }
        else
        {
            this.txtItemNo.ForeColor = System.Drawing.Color.Black;
        }
        if (!IsPostBack)
        {
            // Wiring these attributes only on the first request is enough because control
            // attributes persist in view state across postbacks. Enter in the keyword box clicks
            // the query button instead of submitting the form. Delete, modify and copy first run
            // client checks against hidItemN0, and the postback is cancelled when a check returns
            // false.
            this.txtItemNo.Attributes.Add("onkeydown", "if(event.keyCode==13) {document.all." + this.btnQuery.ClientID + ".click();return false;}");
            this.btnDelete.Attributes.Add("onclick", "if(!RunCheck('" + this.hidItemN0.ClientID + "')) return false;");
            this.btnModify.Attributes.Add("onclick", "if(!ModifyCheck('" + this.hidItemN0.ClientID + "')) return false;");
            this.btnCopy.Attributes.Add("onclick", "if(!CopyCheckS('" + this.hidItemN0.ClientID + "')) return false;");

            // A value of "1" for the export-disabled system setting greys out the export button;
            // btnExport_Click checks the same setting again on the server.
            if(PubClass.GetSystemValue(SystemKeyConstants.DisabledExport).Equals("1"))
            {
                btnExport.Disabled = true;
            }
            // Builds the initial tree with the area root label; which source fills it depends on
            // ddlTreeSelect's selected value at that moment, see BindTree(string).
            BindTree("所有区域");
        }
        // Registered on every request, not only the first, so these client calls run again after
        // each postback. They size the query and tree divs and set the grid header.
        RegisterJs2("divHegith", "SetDivHegith(2, '', 'divQuery');SetDivTreeHeightIn5();", this.Page);
        RegisterJs2("", "SetHeader('div_RootHeader','ctl00_MPContent_gvOrderList', 'SheetDetailDiv')", this.Page);

    }

    protected void TVItem_clsno_SelectedNodeChanged(object sender, EventArgs e)
    {
        // Selecting a node drops the selected supplier and clears strQurey, so the grid leaves
        // keyword mode. DataBindGridView then reads TVItemType.SelectedNode directly.
        this.hidItemN0.Text = "";
        strQurey = string.Empty;
        if (this.TVItemType.SelectedNode.ChildNodes != null)
        {
            this.hidParentCls.Text = this.TVItemType.SelectedNode.Value;
        }
        else if (this.TVItemType.SelectedNode.Parent != null)
        {
            this.hidParentCls.Text = this.TVItemType.SelectedNode.Parent.Value;
        }
        // Paging restarts at 0 before the rebind, so the new filter's result is shown from its
        // first page.
        gvOrderList.CurrentPageIndex = 0;
        this.gvOrderList.DataTableBing();
    }

    /// <summary>
    /// Builds the tree with a fixed root label and fills it from base codes through
    /// BindTreeByClass, whatever ddlTreeSelect holds. It then rebinds the grid from the first page.
    /// </summary>
    private void BindTree()
    {
        TVItemType.Nodes.Clear();
        TreeNode TopNode = new TreeNode("经销方式", "");
        TopNode.Expanded = true;
        TVItemType.Nodes.Add(TopNode);
        //查询并显示类别   
        BindTreeByClass(TopNode);
        gvOrderList.CurrentPageIndex = 0;
        this.gvOrderList.DataTableBing();
    }

    /// <summary>
    /// Fills the sale-way tree from base codes of type "SW", after DxFilter has taken code "B" out
    /// where it applies. Each node shows "[id]name" and carries the trimmed id as its value. For
    /// example, code_id "A " with name "N" gives text "[A]N" and value "A", which DataBindGridView
    /// passes as stype.
    /// </summary>
    private void BindTreeByClass(TreeNode TopNode)
    {
        // 连接数据库查询类别信息
        DataTable dt = _objBasecode.Select("SW");
        DxFilter(dt);
        // 查询并显示类别
        TreeNode TreeNodeLevel2;
        foreach (DataRow objRow in dt.Rows)
        {
            TreeNodeLevel2 = new TreeNode();
            TreeNodeLevel2.Text = "[" + objRow["code_id"].ToString().Trim() + "]" + objRow["code_name"].ToString();
            TreeNodeLevel2.Value = objRow["code_id"].ToString().Trim();
            TreeNodeLevel2.Expanded = true;
            TopNode.ChildNodes.Add(TreeNodeLevel2);
        }
    }


    /// <summary>
    /// Fills the area tree from supplier classes of kind "S", with the same "[no]name" text pattern
    /// and no filtering. supcust_clsno becomes the node value, which DataBindGridView passes as
    /// superclsno.
    /// </summary>
    private void BindTreeByArea(TreeNode TopNode)
    {

        DataTable dt = _objSupClsBll.Select("S");
        // 查询并显示类别
        TreeNode TreeNodeLevel2;
        foreach (DataRow objRow in dt.Rows)
        {
            TreeNodeLevel2 = new TreeNode();
            TreeNodeLevel2.Text = "[" + objRow["supcust_clsno"].ToString().Trim() + "]" + objRow["supcust_clsname"].ToString();
            TreeNodeLevel2.Value = objRow["supcust_clsno"].ToString().Trim();
            TreeNodeLevel2.Expanded = true;
            TopNode.ChildNodes.Add(TreeNodeLevel2);
        }

    }

    /// <summary>
    /// Opens the edit dialog (type=3) for the supplier number shown on the clicked link button.
    /// Unlike the row links built in gvOrderList_RowDataBound, this dialog URL carries no menuId.
    /// </summary>
    protected void lbItem_no_Click(object sender, EventArgs e)
    {
        LinkButton lbtn = sender as LinkButton;
        string j = "var iWidth=720;var iHeight=550;var iTop = (window.screen.availHeight-30-iHeight)/2;" +
                   "var iLeft = (window.screen.availWidth-10-iWidth)/2;";
        ScriptManager.RegisterStartupScript(this.Page, this.GetType(), "SHOW", "<script> " + j + " window.showModalDialog('SupplierInputWithOtherInfo.aspx?item_no=" + UrlArg(lbtn.Text.Trim()) + "&supFlag=S&type=3&Refreshid=" + btnRefresh.ClientID + "&gvCount=" + gvOrderList.RowCount + "&filter='+Math.random(), window, 'dialogHeight='+iHeight+'px; dialogWidth='+iWidth+'px;title=" + Title + " - 编辑; center=yes; scroll=no; resizable=no; status=no');</script>", false);
    }

    /// <summary>
    /// URL-encodes the value so it is valid as a query-string argument, then escapes it for a
    /// single-quoted JavaScript literal. For example, "A B&amp;C" becomes "A+B%26C". Every dynamic
    /// value placed in the dialog URLs goes through here.
    /// </summary>
    private static string UrlArg(string value)
    {
        return HttpUtility.JavaScriptStringEncode(HttpUtility.UrlEncode(value));
    }

    protected void gvOrderList_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        // Only data rows get a link; header, footer and pager rows are skipped. menuId must be in
        // the query string, since ToString on a missing value throws NullReferenceException.
        if (e.Row.RowType == DataControlRowType.DataRow)
        {
            string j = "var iWidth=720;var iHeight=530;var iTop = (window.screen.availHeight-30-iHeight)/2;var iLeft = (window.screen.availWidth-10-iWidth)/2;\r\n                       " +
                       "window.showModalDialog('SupplierInputWithOtherInfo.aspx?menuId=" + UrlArg(Request.QueryString["menuId"].ToString()) + "&item_no=" + UrlArg((e.Row.DataItem as System.Data.DataRowView)["supcust_no"].ToString().Trim()) + "&supFlag=S&type=3&Refreshid=" + btnRefresh.ClientID + "&gvCount=" + gvOrderList.RowCount + "&filter='+Math.random(), window, 'dialogHeight='+iHeight+'px; dialogWidth='+iWidth+'px;title=" + Title + " - 编辑;  center=yes; scroll=no; resizable=no; status=no');";
            // A negative index means the supcust_no column is not in the current column layout,
            // and then no link is set. Otherwise the cell's first control is cast to HyperLink and
            // given a javascript: URL that opens the edit dialog for the row's trimmed supcust_no,
            // plus underline and red hover styling.
            int i = gvOrderList.GetColIndex("supcust_no");
            if (i >= 0)
            {
                ((HyperLink)e.Row.Cells[i].Controls[0]).NavigateUrl = "javascript:" + j;
                ((HyperLink)e.Row.Cells[i].Controls[0]).Style.Add("text-decoration", "underline");
                ((HyperLink)e.Row.Cells[i].Controls[0]).Attributes.Add("onmouseover", "this.style.color='red';");
                ((HyperLink)e.Row.Cells[i].Controls[0]).Attributes.Add("onmouseout", "this.style.color='black';");
            }
        }
    }

    /// <summary>
    /// Its client id is passed to every dialog as Refreshid. The click only rebinds the grid with
    /// the current filter and page.
    /// </summary>
    public void btnRefresh_Click(object sender, EventArgs e)
    {
        gvOrderList.DataTableBing();
    }
    protected void btnQuery_Click(object sender, EventArgs e)
    {
        // The placeholder or a blank box becomes an empty string. The second test is then true in
        // every case, so strQurey always becomes "1", and an empty keyword still goes through
        // SelectQurey rather than the tree filter.
        if (txtItemNo.Text == "关键字可输入编码、名称、助记码进行查询" || txtItemNo.Text.Trim() == "")
        {
            txtItemNo.Text = "";
        }
        if (txtItemNo.Text != "关键字可输入编码、名称、助记码进行查询")
        {
            strQurey = "1";
        }
        txtItemNo.Focus();
        gvOrderList.CurrentPageIndex = 0;
        this.gvOrderList.DataTableBing();
    }
    /// <summary>
    /// Loads the stored column settings for this menu, UI type 1 and operator into the grid. It
    /// then takes the grid's paging model, lets DataBindGridView fill it and writes it back. menuId
    /// must be present in the request.
    /// </summary>
    protected void gvOrderList_Bind()
    {
        //返回要绑定的实体对象
        ColumnsSetting.GetSettings(Request["menuId"].Trim(), 1, GVar.OperId, gvOrderList);
        PagingBase pageModel = ColumnsSetting.GetPagingModel(gvOrderList);
        pageModel = DataBindGridView(pageModel);
        ColumnsSetting.SetPagingModel(pageModel, gvOrderList);
    }

    /// <summary>
    /// Chooses one of three queries and returns the pageModel it handed to the BLL call; print and
    /// export read its ResultDt. With ddlTreeSelect "0" the node value goes to superclsno,
    /// otherwise to stype. Keyword mode (strQurey "1") wins over any tree selection. With no node
    /// selected, or with the root node whose value is "", both stay empty and SelectAll runs;
    /// otherwise TVSelect filters by whichever one is set.
    /// </summary>
    public PagingBase DataBindGridView(PagingBase pageModel)
    {
        string stype = "";
        string superclsno = "";
        if (TVItemType.SelectedNode != null)
        {
            if (ddlTreeSelect.SelectedValue == "0")
            {
                superclsno = TVItemType.SelectedNode.Value.Trim();
            }
            else
            {
                stype = TVItemType.SelectedNode.Value.Trim();
            }
        }
        Dictionary<string, string> conditions = new Dictionary<string, string>();
        // Grant conditions go in first, then the login context keys. Dictionary.Add throws on a
        // duplicate key, so none of these names may also come from GetDataGrantConditions.
        GetDataGrantConditions(ref conditions);
        conditions.Add("LoginBranchNo", GVar.LoginBranchNo);
        conditions.Add("OperId", GVar.OperId);
        conditions.Add("IsAreaOper", GVar.IsAreaOper.ToString());
        conditions.Add("IsBranchLeague", GVar.IsBranchLeague.ToString());
        conditions.Add("BranchHeader", GVar.BranchHeader);
        conditions.Add("TradeType", GVar.TradeType);
        if (strQurey == "1")
        {
            string itemNo = string.Empty;
            if (txtItemNo.Text != "关键字可输入编码、名称、助记码进行查询")
            {
                itemNo = txtItemNo.Text.Trim();
            }
            else
            {
                itemNo = "";
            }
            this._objSupcustBll.SelectQurey(itemNo, "S", pageModel, conditions);
        }
        else
        {
            if (stype == "" && superclsno == "")
            {
                this._objSupcustBll.SelectAll("S", pageModel, conditions);
            }
            else
            {
                this._objSupcustBll.TVSelect(stype, superclsno, "S", pageModel, conditions);
            }
        }
        return pageModel;
    }


    /// <summary>
    /// Opens the new-supplier dialog (type=1) with an empty item_no and the selected node
    /// pre-filled. The node value goes in as supperNo in area mode ("0") or as saleWay in sale-way
    /// mode ("1"). With no node, or the root, both are empty.
    /// </summary>
    protected void btnInsert_Click(object sender, EventArgs e)
    {
        string stype = "";
        string superclsno = "";


        if (TVItemType.SelectedNode != null)
        {
            if (ddlTreeSelect.SelectedValue == "0")
            {
                superclsno = TVItemType.SelectedNode.Value.Trim();
            }
            else if (ddlTreeSelect.SelectedValue == "1")
            {
                stype = TVItemType.SelectedNode.Value.Trim();
            }
        }


        string j = "var iWidth=720;var iHeight=530;var iTop = (window.screen.availHeight-30-iHeight)/2;var iLeft = (window.screen.availWidth-10-iWidth)/2;";
        // The filter argument appends Math.random() on the client, so no two dialog URLs are
        // alike. Refreshid carries btnRefresh's client id.
        ScriptManager.RegisterStartupScript(this.Page, this.GetType(), "SHOW", "<script> " + j + "window.showModalDialog('SupplierInputWithOtherInfo.aspx?menuId=" + UrlArg(Request.QueryString["menuId"].ToString()) + "&item_no=&saleWay=" + UrlArg(stype) + "&supperNo=" + UrlArg(superclsno) + "&supFlag=S&type=1&Refreshid=" + btnRefresh.ClientID + "&filter='+Math.random(), window, 'dialogHeight='+iHeight+'px; dialogWidth='+iWidth+'px;title=" + Title + " - 新增; center=yes; scroll=no; resizable=no; status=no');</script>", false);
    }
    /// <summary>
    /// Copy (type=2) and modify (type=3) send the supplier held in hidItemN0; the client checks
    /// wired in Page_Load run before these postbacks.
    /// </summary>
    protected void btnCopy_Click(object sender, EventArgs e)
    {
        string j = "var iWidth=720;var iHeight=530;var iTop = (window.screen.availHeight-30-iHeight)/2;var iLeft = (window.screen.availWidth-10-iWidth)/2;";

        ScriptManager.RegisterStartupScript(this.Page, this.GetType(), "SHOW", "<script> " + j + "window.showModalDialog('SupplierInputWithOtherInfo.aspx?menuId=" + UrlArg(Request.QueryString["menuId"].ToString()) + "&item_no=" + UrlArg(this.hidItemN0.Text.Trim()) + "&supFlag=S&type=2&Refreshid=" + btnRefresh.ClientID + "&filter='+Math.random(), window, 'dialogHeight='+iHeight+'px; dialogWidth='+iWidth+'px;title=" + Title + " - 复制; center=yes; scroll=no; resizable=no; status=no');</script>", false);
    }
    protected void btnModify_Click(object sender, EventArgs e)
    {
        string j = "var iWidth=720;var iHeight=530;var iTop = (window.screen.availHeight-30-iHeight)/2;var iLeft = (window.screen.availWidth-10-iWidth)/2;";

        ScriptManager.RegisterStartupScript(this.Page, this.GetType(), "SHOW", "<script> " + j + "window.showModalDialog('SupplierInputWithOtherInfo.aspx?menuId=" + UrlArg(Request.QueryString["menuId"].ToString()) + "&item_no=" + UrlArg(this.hidItemN0.Text.Trim()) + "&supFlag=S&type=3&Refreshid=" + btnRefresh.ClientID + "&filter='+Math.random(), window, 'dialogHeight='+iHeight+'px; dialogWidth='+iWidth+'px; title=" + Title + " - 编辑;center=yes; scroll=no; resizable=no; status=no');</script>", false);
    }
    /// <summary>
    /// Deletes the selected supplier of kind "S". An empty selection does nothing, and number "0"
    /// is a system default record that is refused with an alert. After Del the selection is
    /// cleared, the BLL's AlterMessage is shown whatever the outcome, and the grid is rebound.
    /// </summary>
    protected void btnDelete_Click(object sender, EventArgs e)
    {
        if (!string.IsNullOrEmpty(this.hidItemN0.Text.Trim()))
        {
            if (this.hidItemN0.Text.Trim() == "0")
            {
                Alert("系统默认数据，不能删除！", this.Page);
                return;
            }
            //删除供应商数据
            this._objSupcustBll.Del(this.hidItemN0.Text.Trim(), "S");
            this.hidItemN0.Text = "";
            Alert(this._objSupcustBll.AlterMessage, this.Page);
            this.gvOrderList.DataTableBing();
        }
    }

    protected void btnPrint_Click(object sender, EventArgs e)
    {
        if (gvOrderList.RowCount == 0)
        {
            Alert("当前列表无数据，不能打印！", this.Page);
            return;
        }
        // When GVar.IsDemo or GVar.IsNoneDog is set, printing goes ahead only if the
        // print_demo_use setting is "1".
        if (GVar.IsDemo || GVar.IsNoneDog)
        {
            if (PubClass.GetSystemValue("print_demo_use") != "1")
            {
                ScriptManager.RegisterStartupScript(this, this.GetType(), "commprint", "<script>alert('演示版或无锁状态下,不支持打印功能！');</script>", false);
                return;
            }
        }
        CommReport report = new CommReport();
        string menuId = Request.QueryString["MenuId"].ToString();
        ReportParameter paramUserId = new ReportParameter("inoper_id", GVar.OperName);//操作员
        ReportParameter prtParaTitle = new ReportParameter("print_title", CommonBLL.GetMenuName(menuId).Trim());//打印标题
        ReportParameter searchtime = new ReportParameter("searchTime", "");//查询时间
        // The parameters hold the operator name, the menu name as title and an empty search time,
        // in that order; export reads the title back from index 1.
        ReportParameter[] parameters ={ paramUserId, prtParaTitle, searchtime };
        //取得数据
        PagingBase pagModel = new PagingBase();
        // GeAllData requests every row instead of one page. DataBindGridView still applies the
        // current keyword or tree filter, so the output matches the grid's filter.
        pagModel.GeAllData = true;
        report.menuId = menuId;
        report.listDf = this.gvOrderList.Columns;
        report.rptParam = parameters;
        report.dtdata = DataBindGridView(pagModel).ResultDt;

        // The report object goes to Session["pintQryData"] and the rows as JSON to the PrintObj
        // session entry; GetPrintObj hands that JSON to client script.
        Session["pintQryData"] = report;
        PrintObj = report.dtdata.ToJson();
        ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), "onrptprint", "<script>Print(\"" + prtParaTitle.Values[0] + "\")</script>", false);
    }

    protected void btnExport_Click(object sender, EventArgs e)
    {
        // Export first refuses when the export-disabled setting is "1". It then repeats the print
        // checks and builds the same all-rows report.
        if (PubClass.GetSystemValue(SystemKeyConstants.DisabledExport).Equals("1"))
        {
            Alert("您的系统暂不支持导出功能！", this.Page);
            return;
        }
        if (gvOrderList.RowCount == 0)
        {
            Alert("当前列表无数据，不能导出！", this.Page);
            return;
        }
        if (GVar.IsDemo || GVar.IsNoneDog)
        {
            if (PubClass.GetSystemValue("print_demo_use") != "1")
            {
                ScriptManager.RegisterStartupScript(this, this.GetType(), "commprint", "<script>alert('演示版或无锁状态下,不支持导出功能！');</script>", false);
                return;
            }
        }
        CommReport report = new CommReport();
        PagingBase pagModel = new PagingBase();
        string menuId = Request.QueryString["MenuId"].ToString();
        ReportParameter paramUserId = new ReportParameter("inoper_id", GVar.OperName);//操作员
        ReportParameter prtParaTitle = new ReportParameter("print_title", CommonBLL.GetMenuName(menuId).Trim());//打印标题
        ReportParameter searchtime = new ReportParameter("searchTime", "");//查询时间
        ReportParameter[] parameters ={ paramUserId, prtParaTitle, searchtime };
        //取得数据
        pagModel.GeAllData = true;
        report.menuId = menuId;
        report.listDf = this.gvOrderList.Columns;
        report.rptParam = parameters;
        report.dtdata = DataBindGridView(pagModel).ResultDt;
        string fileTitle = report.rptParam[1].Values[0];
        // The file name is the menu title followed by a yyyy-MM-dd_HHmmss timestamp and ".xls", so
        // exports made in different seconds get distinct files.
        string title = fileTitle + DateTime.Now.ToString("yyyy-MM-dd_HHmmss") + ".xls";
        // Reshapes the raw table to the grid's visible columns, header names and display formats
        // before it is written.
        report.dtdata = dtFormat(report.dtdata, report.listDf);

        // The file is written under the mapped ExportFiles folder, and the client receives only
        // the relative ExportFiles/ path for its Export call.
        string saveDir = GenerateExportDir() + "\\" + title;
        string returnDir = "ExportFiles/" + title;

        ExcelHelper.GenerateExcel(report.dtdata, saveDir);
        ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), "onrptexport", "<script>Export('" + returnDir + "');</script>", false);
    }
    /// <summary>
    /// 生成Excel导出目录
    /// </summary>
    /// <returns></returns>
    public virtual string GenerateExportDir()
    {
        // Maps ~/ExportFiles to a physical path and creates the folder on first use. A new folder
        // gets a Modify rule for the IIS_IUSRS group with ContainerInherit and InheritOnly flags;
        // an existing folder is returned unchanged.
        const string savedir = "~/ExportFiles";
        string dir = HttpContext.Current.Server.MapPath(savedir);

        if (!Directory.Exists(dir))
        {
            DirectoryInfo info = Directory.CreateDirectory(dir);
            System.Security.AccessControl.DirectorySecurity dirSecurity = new System.Security.AccessControl.DirectorySecurity();
            dirSecurity.AddAccessRule(
               new System.Security.AccessControl.FileSystemAccessRule(
                      @"IIS_IUSRS",
                      System.Security.AccessControl.FileSystemRights.Modify,
                      System.Security.AccessControl.InheritanceFlags.ContainerInherit, System.Security.AccessControl.PropagationFlags.InheritOnly,
                      System.Security.AccessControl.AccessControlType.Allow));
            info.SetAccessControl(dirSecurity);
        }
        return dir;
    }

    /// <summary>
    /// 格式化数据表列顺序及名称 2012年12月11日新增
    /// </summary>
    /// <param name="targetDt"></param>
    /// <param name="formatCols"></param>
    /// <returns></returns>
    private DataTable dtFormat(DataTable targetDt, DataControlFieldCollection formatCols)
    {
        // Reshapes the query table in two passes. First it walks the grid fields in order: each
        // bound, link or checkbox field whose data column exists moves to the next ordinal and
        // takes its header as name, a template field with ColFlag 1 adds a "行号" column, and hidden
        // fields are removed again. Example: fields [row-number template, bound supcust_no headed
        // H1, hidden bound d2 headed H2] give "行号" at 0 and H1 at 1, while d2 is renamed H2 and
        // then removed.
        List<string> keepTile = new List<string>();//保留的列
        int colOrdinal = 0;
        foreach (DataControlField col in formatCols)
        {
            BoundFieldEx boundfield = col as BoundFieldEx;
            if (boundfield != null && targetDt.Columns.IndexOf(boundfield.DataField) != -1)
            {
                targetDt.Columns[boundfield.DataField].SetOrdinal(colOrdinal++);
                targetDt.Columns[boundfield.DataField].ColumnName = boundfield.HeaderText;//修改名称
                keepTile.Add(boundfield.HeaderText);
                if (!boundfield.Visible)
                {
                    targetDt.Columns.Remove(boundfield.HeaderText);
                    keepTile.Remove(boundfield.HeaderText);
                }
            }
            else
            {
                HyperLinkFieldEx linkField = col as HyperLinkFieldEx;
                if (linkField != null && targetDt.Columns.IndexOf(linkField.DataTextField) != -1)
                {
                    targetDt.Columns[linkField.DataTextField].SetOrdinal(colOrdinal++);
                    targetDt.Columns[linkField.DataTextField].ColumnName = linkField.HeaderText;
                    keepTile.Add(linkField.HeaderText);
                    if (!linkField.Visible)
                    {
                        targetDt.Columns.Remove(linkField.HeaderText);
                        keepTile.Remove(linkField.HeaderText);
                    }
                }
                else
                {
                    TemplateFieldEx tempField = col as TemplateFieldEx;
                    if (tempField != null && tempField.ColFlag == 1)
                    {
                        keepTile.Add(tempField.HeaderText);
                        targetDt.Columns.Add("行号").SetOrdinal(colOrdinal++);
                        if (!tempField.Visible)
                        {
                            targetDt.Columns.Remove(tempField.ColName);//模板列无ColumnName属性，除行号列，其他的不进行SetOrdinal

                            keepTile.Remove(tempField.HeaderText);
                        }
                    }
                    else
                    {
                        CheckBoxFieldEx checkField = col as CheckBoxFieldEx;
                        if (checkField != null && targetDt.Columns.IndexOf(checkField.DataField) != -1)
                        {
                            targetDt.Columns[checkField.DataField].SetOrdinal(colOrdinal++);
                            targetDt.Columns[checkField.DataField].ColumnName = checkField.HeaderText;
                            keepTile.Add(checkField.HeaderText);
                            if (!checkField.Visible)
                            {
                                targetDt.Columns.Remove(checkField.HeaderText);
                                keepTile.Remove(checkField.HeaderText);
                            }
                        }
                    }


                }
            }
        }
        //删除其他列(在保留列之后)
        DataColumn[] columns = new DataColumn[targetDt.Columns.Count];
        // Columns are copied into an array first, because removing from the collection while
        // enumerating it would throw. The row-number column is kept by name, since keepTile holds
        // only the template's header.
        targetDt.Columns.CopyTo(columns, 0);
        foreach (DataColumn column in columns)
        {
            if (keepTile.IndexOf(column.ColumnName) == -1 && column.ColumnName != "行号")
            {
                targetDt.Columns.Remove(column.ColumnName);
            }
        }
        // Second pass: Clone copies the schema without rows. Every column is then retyped to
        // String, which DataColumn allows only while the table has no data, so formatted text can
        // replace numbers and dates.
        DataTable newDt = targetDt.Clone();
        newDt.Clear();
        foreach (DataColumn dc in newDt.Columns)
        {
            dc.DataType = typeof(String);
        }
        int Index = 1;
        foreach (DataRow row in targetDt.Rows)
        {
            DataRow r = newDt.NewRow();
            r.ItemArray = row.ItemArray;
            // Column 0 gets a 1-based running number down the rows (1, 2, 3…); it is the
            // row-number column when a ColFlag 1 template field leads the grid.
            r[0] = Index++;
            // Each field's value is then formatted by field type. Bound, link and template fields
            // with a GlobalFormat go through formatter, and checkbox fields show yes ("是") for "1"
            // and no ("否") otherwise. Empty values stay as copied and never reach the parsers.
            foreach (DataControlField col in formatCols)
            {
                BoundFieldEx boundfield = col as BoundFieldEx;
                if (boundfield != null
                    && boundfield.GlobalFormat != GlobalFormatType.None
                    && targetDt.Columns.Contains(boundfield.HeaderText)
                    && !string.IsNullOrEmpty(row[col.HeaderText].ToString()))
                {
                    r[boundfield.HeaderText] = formatter(row[boundfield.HeaderText].ToString(), boundfield.GlobalFormat, boundfield.GlobalFormatString);
                }
                else
                {
                    HyperLinkFieldEx linkFiled = col as HyperLinkFieldEx;
                    //HyperLinkFieldEx链接列的格式化是按照统一格式化的方式
                    if (linkFiled != null
                    && linkFiled.GlobalFormat != GlobalFormatType.None
                    && !string.IsNullOrEmpty(row[col.HeaderText].ToString()))
                    {
                        r[linkFiled.HeaderText] = formatter(row[linkFiled.HeaderText].ToString(), linkFiled.GlobalFormat, linkFiled.GlobalFormatString);
                    }
                    else
                    {
                        TemplateFieldEx templateFiled = col as TemplateFieldEx;
                        //TemplateFieldEx模板列的格式化是按照统一格式化的方式
                        if (templateFiled != null
                        && templateFiled.GlobalFormat != GlobalFormatType.None
                        && !string.IsNullOrEmpty(row[col.HeaderText].ToString()))
                        {
                            r[templateFiled.HeaderText] = formatter(row[templateFiled.HeaderText].ToString(), templateFiled.GlobalFormat, templateFiled.GlobalFormatString);
                        }
                        else
                        {
                            CheckBoxFieldEx checkFiled = col as CheckBoxFieldEx;
                            //checkbox显示 是、否
                            if (checkFiled != null
                            && !string.IsNullOrEmpty(row[col.HeaderText].ToString()))
                            {
                                r[checkFiled.HeaderText] = row[checkFiled.HeaderText].ToString() == "1" ? "是" : "否";

                            }
                        }


                    }
                }
            }
            newDt.Rows.Add(r);
        }
        // Neither table keeps pending changes; newDt is the table the export writes.
        targetDt.AcceptChanges();
        newDt.AcceptChanges();

        return newDt;
    }

    /// <summary>
    /// 2012年12月11日新增
    /// </summary>
    /// <param name="value"></param>
    /// <param name="type"></param>
    /// <param name="formatStr"></param>
    /// <returns></returns>
    private string formatter(string value, GlobalFormatType type, string formatStr)
    {
        // Returns the value unchanged for format types without a case. Date and Datetime parse
        // with DateTime.Parse and re-format with formatStr, and the numeric types parse as
        // decimal: "3.456" with "0.00" gives "3.46". A value that does not parse throws
        // FormatException out of the export.
        string returnStr = value;
        switch (type)
        {
            case GlobalFormatType.Date:
                DateTime dt = DateTime.Parse(value);
                returnStr = dt.ToString(formatStr);
                // In a .NET custom format "/" stands for the culture's date separator, so under a
                // culture that uses "-" the result has dashes; for exactly yyyy/MM/dd those are
                // turned back into slashes.
                if (formatStr.Trim() == "yyyy/MM/dd")
                {
                    returnStr = returnStr.Replace("-", "/");
                }
                break;
            case GlobalFormatType.Datetime:
                returnStr = DateTime.Parse(value).ToString(formatStr);
                break;
            case GlobalFormatType.Num:
            case GlobalFormatType.Dec1:
            case GlobalFormatType.Dec2:
            case GlobalFormatType.Dec3:
            case GlobalFormatType.Dec4:
                returnStr = decimal.Parse(value).ToString(formatStr);
                break;
        }
        return returnStr;
    }
    /// <summary>
    /// Static and read through HttpContext.Current because the static GetPrintObj page method has
    /// no page instance; the value lives in session under "PrintObj".
    /// </summary>
    private static object PrintObj
    {
        get { return HttpContext.Current.Session["PrintObj"]; }
        set { HttpContext.Current.Session["PrintObj"] = value; }
    }
    /// <summary>
    /// EnableSession lets this page method read session, where btnPrint_Click left the JSON rows.
    /// It returns null if nothing was printed in this session.
    /// </summary>
    [System.Web.Services.WebMethod(EnableSession = true)]
    public static object GetPrintObj()
    {
        return PrintObj;
    }

    protected void btnSet_Click(object sender, EventArgs e)
    {
        // Opens the column settings window for this menu and UI type 1, the same pair
        // gvOrderList_Bind loads, passing btnQuery's client id and the "Supplier" key.
        string menuId = Request.QueryString["menuId"].ToString();
        int uiType = 1;
        OpenColumnsSettingWindow(menuId, uiType, GVar.OperId, gvOrderList, this.Page, btnQuery.ClientID, "Supplier");

    }
    protected void ddlTreeSelect_SelectedIndexChanged(object sender, EventArgs e)
    {
        // Rebuilds the tree for the chosen mode: "0" for areas and "1" for sale-way codes, each
        // with its own root label. Any other value leaves the tree as it is.
        if (ddlTreeSelect.SelectedValue == "0")
        {
            BindTree("所有区域");
        }
        if (ddlTreeSelect.SelectedValue == "1")
        {
            BindTree("经销方式");
        }
    }

    private void BindTree(string ddlValue)
    {
        // The root node's value is "", so selecting it makes DataBindGridView fall back to
        // SelectAll. The filling source follows ddlTreeSelect, not the label passed in, and the
        // grid then restarts from page 0.
        TVItemType.Nodes.Clear();
        TreeNode TopNode = new TreeNode(ddlValue, "");
        TopNode.Expanded = true;
        TVItemType.Nodes.Add(TopNode);
        //查询并显示类别   
        if (ddlTreeSelect.SelectedValue == "0")
        {
            BindTreeByArea(TopNode);
        }
        else if (ddlTreeSelect.SelectedValue == "1")
        {
            BindTreeByClass(TopNode);
        }
        gvOrderList.CurrentPageIndex = 0;
        this.gvOrderList.DataTableBing();
    }

    #region 电销相关方法
    /// <summary>
    /// 电销功能相关函数
    /// </summary>
    /// <returns></returns>
    private static bool IsDxFunctionOn()
    {
        // Reads the system setting dx_flag with default "0"; only the exact string "1" turns the
        // function on.
        bool flag = "1".Equals(PubClass.GetSystemValue("dx_flag", "0"));
        return flag;
    }
    private static void DxFilter(DataTable dt)
    {
        // Base code "B" stays only when dx_flag is on and the login is not a branch league. With
        // the flag on and IsBranchLeague set it is removed, and with the flag off it is always
        // removed. A null or empty table returns at once.
        if (dt == null || dt.Rows.Count == 0)
        {
            return;
        }
        bool isDXFunctionOn = IsDxFunctionOn();
        string columnName = "code_id";
        string value = "B";
        if (isDXFunctionOn)
        {

            if (GVar.IsBranchLeague)
            {
                RemoveRow(dt, columnName, value);
            }
        }
        else
        {
            RemoveRow(dt, columnName, value);
        }


    }
    private static void RemoveRow(DataTable dt, string columnName, string value)
    {
        DataColumnCollection cols = dt.Columns;
        // Does nothing when the column is missing. Otherwise it calls Delete on every row whose
        // value, read through SIString.TryStr, equals value, and AcceptChanges commits the
        // deletions before the tree is filled.
        if (!cols.Contains(columnName))
        {
            return;
        }
        foreach (DataRow dr in dt.Rows)
        {
            if (value.Equals(SIString.TryStr(dr[columnName])))
            {
                dr.Delete();
            }
        }
        dt.AcceptChanges();
    }
    #endregion
}
