/*
 * Lists the customer records (the "C" kind of supplier/customer entry) in a paged grid, filtered
 * by a region tree and a keyword box, and opens a modal editor page for insert, copy and edit. The
 * tree and the keyword feed DataBindGridView, which also serves print and export with paging
 * turned off. Delete runs on the server, then the grid is rebound. Print stores a report object in
 * session, and the static GetPrintObj page method reads it back as JSON. Export reshapes the data
 * through dtFormat and formatter, then writes an .xls file under ExportFiles.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using EVMETOR.ISHOP4.BLL;
using EVMETOR.ISHOP4.MODEL;
using EVMETOR.Common;
using EVMETOR.WebControl;
using JalviNo.CalteNo.Common;
using System.Collections.Generic;
using System.Security.AccessControl;
using Microsoft.Reporting.WebForms;
using JalviNo.CalteNo.Domain;
using JalviNo.CalteNo.Domain.Enum;
using JalviNo.CalteNo.Web;


/// <summary>
/// 供应商客户资料
/// </summary>
public partial class ProCode_Wsm_Customer : BasePage
{
    BDBaseCodeBll _objBasecode = new BDBaseCodeBll();
    /// <summary>
    /// Used both for the customer list query and for deleting a customer.
    /// </summary>
    BDSupcustItemBll _objSupcustBll = new BDSupcustItemBll();
    /// <summary>
    /// Supplies the region classes that become the tree's child nodes.
    /// </summary>
    BDSupcustClsBll _objSupClsBll = new BDSupcustClsBll();    
    SYSColumnsBll _objColumnBll = new SYSColumnsBll();
    CommReport objprint = new CommReport();
    private static string strQurey = string.Empty;

    protected void Page_Load(object sender, EventArgs e)
    {
        // The textbox holds a hint sentence as placeholder text; it is shown grey, and any real
        // keyword is shown black. The check runs on every request, so the colour follows the
        // current text after postbacks.
        if (txtItemNo.Text == "关键字可输入编码、名称、助记码进行查询")
        {
            txtItemNo.ForeColor = System.Drawing.Color.Silver;
        }
        else
        {
            txtItemNo.ForeColor = System.Drawing.Color.Black;
        }
        if (!IsPostBack)
        {
            // Pressing Enter in the keyword box clicks the query button, so Enter and the button
            // run the same search.
            txtItemNo.Attributes.Add("onkeydown", "if(event.keyCode==13) document.all." + btnQuery.ClientID + ".click();");
            // Delete, modify and copy first run client-side checks against the hidden field that
            // holds the selected customer code; a false result cancels the postback.
            btnDelete.Attributes.Add("onclick", "if(!RunCheck('" + this.hidItemN0.ClientID + "')) return false;");
            btnModify.Attributes.Add("onclick", "if(!ModifyCheck('" + this.hidItemN0.ClientID + "')) return false;");
            btnCopy.Attributes.Add("onclick", "if(!CopyCheckC('" + this.hidItemN0.ClientID + "')) return false;");

            // When the system setting is "1", the export button is disabled here. btnExport_Click
            // checks the same setting again on the server.
            if (PubClass.GetSystemValue(SystemKeyConstants.DisabledExport).Equals("1"))
            {
                btnExport.Disabled = true;
            }

            // The tree is built only on the first load and relies on view state across postbacks;
            // BindTree also binds the grid for the first time.
            BindTree();
        }
        // Registered on every request, including postbacks, so the layout script runs again after
        // each partial refresh.
        RegisterJs2("divHegith", "SetDivHegith(2, '', 'divQuery');SetDivTreeHeightIn5();", Page);
        RegisterJs2("", "SetHeader('div_RootHeader','ctl00_MPContent_gvOrderList', 'SheetDetailDiv')", Page);
    }
    protected void TVItem_clsno_SelectedNodeChanged(object sender, EventArgs e)
    {
        // Changing region clears the selected customer, so delete, modify and copy cannot act on a
        // row from the previous filter.
        hidItemN0.Text = "";
        strQurey = string.Empty;
        // hidParentCls takes the selected node's own value when its child collection exists, and
        // otherwise its parent's value.
        if (TVItemType.SelectedNode.ChildNodes != null)
        {
            hidParentCls.Text = TVItemType.SelectedNode.Value;
        }
        else if (TVItemType.SelectedNode.Parent != null)
        {
            hidParentCls.Text = TVItemType.SelectedNode.Parent.Value;
        }
        // Goes back to the first page, because the old page index may be past the end of the new,
        // smaller result.
        gvOrderList.CurrentPageIndex = 0;        
        gvOrderList.DataTableBing();
    }

    /// <summary>
    /// 绑树形列表
    /// </summary>
    private void BindTree()
    {
        this.TVItemType.Nodes.Clear();

        TreeNode TopNode;

        // The root node's value is empty, so selecting it gives DataBindGridView an empty region
        // code.
        TopNode = new TreeNode("区域信息", "");

        TopNode.Expanded = true;

        TVItemType.Nodes.Add(TopNode);

        BindTreeByClass(TopNode);
        gvOrderList.CurrentPageIndex = 0;
        gvOrderList.DataTableBing();
    }

    /// <summary>
    /// 绑树形列表
    /// </summary>
    private void BindTreeByClass(TreeNode TopNode)
    {
        // Loads the region classes for kind "C"; each row becomes one flat child node under the
        // root.
        DataTable dtdata = _objSupClsBll.GetLeaguerTypeList("C");

        TreeNode childTreeNode;

        foreach (DataRow dr in dtdata.Rows)
        {
            childTreeNode = new TreeNode();

            // Node text has the form "[clsno]clsname". btnInsert_Click depends on this form when
            // it strips the code to get the region name.
            childTreeNode.Text = "[" + dr["supcust_clsno"].ToString().Trim() + "]" + dr["supcust_clsname"].ToString();

            childTreeNode.Value = dr["supcust_clsno"].ToString().Trim();

            childTreeNode.Expanded = true;

            TopNode.ChildNodes.Add(childTreeNode);
        }
    }

    protected void lbItem_no_Click(object sender, EventArgs e)
    {
        LinkButton lb = sender as LinkButton;
        // Centres a 720×540 dialog on the screen; the customer code comes from the clicked link's
        // text and is opened with type=3, the same type as edit.
        string strScript = "var iWidth=720;var iHeight=540;var iTop = (window.screen.availHeight-30-iHeight)/2;var iLeft = (window.screen.availWidth-10-iWidth)/2;";
        ScriptManager.RegisterStartupScript(this.Page, this.GetType(), "SHOW", "<script> " + strScript + " window.showModalDialog('" + Settings.Path + "/ProCode/Pur/SupplierInput.aspx?item_no=" + lb.Text.Trim() + "&supFlag=C&type=3&Refreshid=" + btnRefresh.ClientID + "&gvCount=" + gvOrderList.RowCount + "&filter='+Math.random(), window, 'dialogHeight='+iHeight+'px; dialogWidth='+iWidth+'px; center=yes; scroll=no; resizable=no; status=no');</script>", false);
    }

    protected void gvOrderList_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        if (e.Row.RowType == DataControlRowType.DataRow)
        {
            string strTemp = @"var iWidth=720;var iHeight=540;var iTop = (window.screen.availHeight-30-iHeight)/2;var iLeft = (window.screen.availWidth-10-iWidth)/2;
                       window.showModalDialog('" + Settings.Path + "/ProCode/Pur/SupplierInput.aspx?menuId=" + HttpUtility.JavaScriptStringEncode(Request.QueryString["menuId"].ToString()).Replace("%", "\\u0025") + "&item_no=" + ((System.Data.DataRowView)(e.Row.DataItem))["supcust_no"].ToString().Trim() + "&supFlag=C&type=3&Refreshid=" + btnRefresh.ClientID + "&gvCount=" + gvOrderList.RowCount + "&filter='+Math.random(), window, 'dialogHeight='+iHeight+'px; dialogWidth='+iWidth+'px;title=" + this.Title + " - 编辑; center=yes; scroll=no; resizable=no; status=no');";

            int colIndex;
            // The column may be absent under the operator's column settings; the link is rewritten
            // only when the index is found. The code expects the cell's first control to be a
            // HyperLink.
            colIndex = gvOrderList.GetColIndex("supcust_no");
            if (colIndex >= 0)
            {
                ((HyperLink)(e.Row.Cells[colIndex].Controls[0])).NavigateUrl = "javascript:" + strTemp;
                ((HyperLink)(e.Row.Cells[colIndex].Controls[0])).Style.Add("text-decoration", "underline");
                ((HyperLink)(e.Row.Cells[colIndex].Controls[0])).Attributes.Add("onmouseover", "this.style.color='red';");
                ((HyperLink)(e.Row.Cells[colIndex].Controls[0])).Attributes.Add("onmouseout", "this.style.color='black';");

            }
        }
    }

    /// <summary>
    /// 在删除，更新之后，在提示框关闭时调用的事件
    /// </summary>
    public void btnRefresh_Click(object sender, EventArgs e)
    {
        gvOrderList.DataTableBing();
    }

    protected void btnQuery_Click(object sender, EventArgs e)
    {
        // Treats the hint text and whitespace-only input as "no keyword", so the search is not
        // filtered by the placeholder.
        if (txtItemNo.Text == "关键字可输入编码、名称、助记码进行查询" || txtItemNo.Text.Trim() == "")
        {
            txtItemNo.Text = "";
        }
        txtItemNo.Focus();
        gvOrderList.CurrentPageIndex = 0;       
        gvOrderList.DataTableBing();

    }

    protected void gvOrderList_Bind()
    {
        // Loads this operator's column layout for the menu (list type 1) into the grid, then reads
        // the paging model back, fills it, and writes the result and row counts into the grid.
        ColumnsSetting.GetSettings(Request["menuId"].Trim(), 1, GVar.OperId, gvOrderList);

        PagingBase pageModel = ColumnsSetting.GetPagingModel(gvOrderList);

        pageModel = DataBindGridView(pageModel);

        ColumnsSetting.SetPagingModel(pageModel, gvOrderList);
    }

    /// <summary>
    /// Builds the customer query from the selected region, the keyword, and the login's branch and
    /// trade type, then returns the filled paging model. Callers choose between one page and all
    /// rows through pageModel.
    /// </summary>
    public PagingBase DataBindGridView(PagingBase pageModel)
    {
        string strRegionNo = "";
        string strBranchNo = GVar.LoginBranchNo;
        string strTradeType = GVar.TradeType;
        bool isBranchLeague = GVar.IsBranchLeague;

        if (TVItemType.SelectedNode != null)
        {
            strRegionNo = TVItemType.SelectedNode.Value.Trim();
        }
        // Clears the placeholder here too, so the hint text never reaches the query as a keyword.
        if (txtItemNo.Text.Trim() == "关键字可输入编码、名称、助记码进行查询")
        {
            txtItemNo.Text = "";
        }
        // A head-office login ("0000") that is an area operator is switched to its area number,
        // with trade type "99", before querying.
        if (strBranchNo == "0000" && GVar.IsAreaOper)
        {
            strBranchNo = GVar.CBranchAearNo;
            strTradeType = "99";
        }
        string oper_id = GVar.OperId;

        return _objSupcustBll.GetCustomerList(strTradeType, txtItemNo.Text.Trim(), strRegionNo, strBranchNo, pageModel, oper_id, isBranchLeague);
       
    }

    protected void btnInsert_Click(object sender, EventArgs e)
    {
        string strRegionNo = "";
        string strRegionNa = "";
        if (TVItemType.SelectedNode != null)
        {
            strRegionNo = TVItemType.SelectedNode.Value.Trim();
            // Takes the text after "]" as the region name: "[01]East" gives "East". The root node
            // has no "]", so IndexOf returns -1, +1 gives 0, and the whole text "区域信息" is used.
            strRegionNa = TVItemType.SelectedNode.Text.Substring(TVItemType.SelectedNode.Text.IndexOf("]") + 1).Trim();
        }
        string strScript = "var iWidth=720;var iHeight=540;var iTop = (window.screen.availHeight-30-iHeight)/2;var iLeft = (window.screen.availWidth-10-iWidth)/2;";
        // Opens the editor with an empty item_no and type=1 (new). The selected region is preset,
        // and Refreshid passes the refresh button's client id to the dialog.
        ScriptManager.RegisterStartupScript(this.Page, this.GetType(), "SHOW", "<script> " + strScript + "window.showModalDialog('" + Settings.Path + "/ProCode/Pur/SupplierInput.aspx?menuId=" + HttpUtility.JavaScriptStringEncode(Request.QueryString["menuId"].ToString()) + "&item_no=&regionNo=" + strRegionNo + "&regionName=" + strRegionNa + "&supFlag=C&type=1&Refreshid=" + btnRefresh.ClientID + "&filter='+Math.random(), window, 'dialogHeight='+iHeight+'px; dialogWidth='+iWidth+'px; title=" + this.Title + " - 新增;center=yes; scroll=no; resizable=no; status=no');</script>", false);
    }

    protected void btnCopy_Click(object sender, EventArgs e)
    {
        string strScript = "var iWidth=720;var iHeight=540;var iTop = (window.screen.availHeight-30-iHeight)/2;var iLeft = (window.screen.availWidth-10-iWidth)/2;";

        // Copy uses type=2 with the selected code from hidItemN0; the client-side CopyCheckC on
        // the button runs before this postback.
        ScriptManager.RegisterStartupScript(this.Page, this.GetType(), "SHOW", "<script> " + strScript + "window.showModalDialog('" + Settings.Path + "/ProCode/Pur/SupplierInput.aspx?menuId=" + HttpUtility.JavaScriptStringEncode(Request.QueryString["menuId"].ToString()) + "&item_no=" + HttpUtility.JavaScriptStringEncode(this.hidItemN0.Text.Trim()) + "&supFlag=C&type=2&Refreshid=" + btnRefresh.ClientID + "&filter='+Math.random(), window, 'dialogHeight='+iHeight+'px; dialogWidth='+iWidth+'px;title=" + this.Title + " - 复制; center=yes; scroll=no; resizable=no; status=no');</script>", false);
    }

    protected void btnModify_Click(object sender, EventArgs e)
    {
        string strScript = "var iWidth=720;var iHeight=540;var iTop = (window.screen.availHeight-30-iHeight)/2;var iLeft = (window.screen.availWidth-10-iWidth)/2;";

        // Edit uses type=3 with the selected code; this is the same dialog as the row link, but
        // without the gvCount parameter.
        ScriptManager.RegisterStartupScript(this.Page, this.GetType(), "SHOW", "<script> " + strScript + "window.showModalDialog('" + Settings.Path + "/ProCode/Pur/SupplierInput.aspx?menuId=" + HttpUtility.JavaScriptStringEncode(Request.QueryString["menuId"].ToString()) + "&item_no=" + HttpUtility.JavaScriptStringEncode(this.hidItemN0.Text.Trim()) + "&supFlag=C&type=3&Refreshid=" + btnRefresh.ClientID + "&filter='+Math.random(), window, 'dialogHeight='+iHeight+'px; dialogWidth='+iWidth+'px; title=" + this.Title + " - 编辑;center=yes; scroll=no; resizable=no; status=no');</script>", false);
    }

    protected void btnDelete_Click(object sender, EventArgs e)
    {
        // Runs only when a customer is selected. After deletion the selection is cleared, the
        // business layer's message is shown, and the grid is rebound.
        if (!string.IsNullOrEmpty(hidItemN0.Text.Trim()))
        {
            _objSupcustBll.Del(hidItemN0.Text.Trim(), "C");

            hidItemN0.Text = "";
            Alert(_objSupcustBll.AlterMessage, this.Page);
            gvOrderList.DataTableBing();
        }

    }



    protected void btnSet_Click(object sender, EventArgs e)
    {
        string menuId = Request.QueryString["menuId"].ToString();
        int listtype = 1;
        BasePage.OpenColumnsSettingWindow(menuId, listtype, GVar.OperId, gvOrderList, this.Page, btnQuery.ClientID,
            "Customer");
    }
    #region 打印与导出
    protected void btnPrint_Click(object sender, EventArgs e)
    {
        // RowCount is the grid's current count; with no rows, printing stops before any query
        // runs.
        if (gvOrderList.RowCount == 0)
        {
            Alert("当前列表无数据，不能打印！", Page);
            return;
        }
        // Demo or no-dongle installs may print only when the print_demo_use setting is "1".
        if (GVar.IsDemo || GVar.IsNoneDog)
        {
            if (!(PubClass.GetSystemValue("print_demo_use") == "1"))
            {
                ScriptManager.RegisterStartupScript(this, this.GetType(), "commprint", "<script>alert('演示版或无锁状态下,不支持打印功能！');</script>",
                                                    false);
                return;
            }
        }
        CommReport rpt = new CommReport();
        string menuId = Request.QueryString["MenuId"].ToString();
        ReportParameter param1 = new ReportParameter("inoper_id", GVar.OperName);
        ReportParameter param2 = new ReportParameter("print_title", CommonBLL.GetMenuName(menuId).Trim());
        ReportParameter param3 = new ReportParameter("searchTime", "");
        ReportParameter[] param = new ReportParameter[3] { param1, param2, param3 };
        PagingBase pageData = new PagingBase();
        // GeAllData asks DataBindGridView for every matching row, not just the current page.
        pageData.GeAllData = true;

        rpt.menuId = menuId;
        rpt.listDf = gvOrderList.Columns;
        rpt.rptParam = param;
        rpt.dtdata = DataBindGridView(pageData).ResultDt;
        // The report is kept in session under "pintQryData" so that the GetPrintObj page method
        // can return it to the client Print() script.
        Session["pintQryData"] = rpt;
        ScriptManager.RegisterStartupScript(this.Page, Page.GetType(), "onrptprint", "<script>Print();</script>", false);
    }
    protected void btnExport_Click(object sender, EventArgs e)
    {
        // Repeats the export-disable check on the server, so a postback still fails when the
        // button was disabled on the client.
        if (PubClass.GetSystemValue(SystemKeyConstants.DisabledExport).Equals("1"))
        {
            Alert("您的系统暂不支持导出功能！", Page);
            return;
        }

        if (gvOrderList.RowCount == 0)
        {
            Alert("当前列表无数据，不能导出！", Page);
            return;
        }

        if (GVar.IsDemo || GVar.IsNoneDog)
        {
            if (!(PubClass.GetSystemValue("print_demo_use") == "1"))
            {
                ScriptManager.RegisterStartupScript(this, this.GetType(), "commprint", "<script>alert('演示版或无锁状态下,不支持导出功能！');</script>",
                                                    false);
                return;
            }
        }

        CommReport rpt = new CommReport();
        PagingBase pageData = new PagingBase();
        string menuId = Request.QueryString["MenuId"].ToString();
        ReportParameter param1 = new ReportParameter("inoper_id", GVar.OperName);
        ReportParameter param2 = new ReportParameter("print_title", CommonBLL.GetMenuName(menuId).Trim());
        ReportParameter param3 = new ReportParameter("searchTime", "");
        ReportParameter[] param = { param1, param2, param3 };
        // Like printing, export fetches all rows rather than the visible page.
        pageData.GeAllData = true;

        rpt.menuId = menuId;
        rpt.listDf = gvOrderList.Columns;
        rpt.rptParam = param;
        rpt.dtdata = this.DataBindGridView(pageData).ResultDt;
        string title = rpt.rptParam[1].Values[0];
        // The file name is the menu title from the second report parameter plus a timestamp, for
        // example "客户资料2024-01-31_093000.xls".
        string fileName = title + DateTime.Now.ToString("yyyy-MM-dd_HHmmss") + ".xls";
        // Reshapes the raw table to match the grid's visible columns, headers and formats before
        // writing the file.
        rpt.dtdata = dtFormat(rpt.dtdata, rpt.listDf);
        // The file is written to disk under the mapped ExportFiles folder, while the client
        // receives the matching relative URL.
        string savePath = GenerateExportDir() + "\\" + fileName;
        string saveUrl = "ExportFiles/" + fileName;
        ExcelHelper.GenerateExcel(rpt.dtdata, savePath);
        ScriptManager.RegisterStartupScript(this.Page, Page.GetType(), "onrptexport", "<script>Export('" + saveUrl + "');</script>", false);
    }
    /// <summary>
    /// 改为序号显示
    /// </summary>
    /// <param name="targetDt"></param>
    /// <param name="formatCols"></param>
    /// <returns></returns>
    private DataTable dtFormat(DataTable targetDt, DataControlFieldCollection formatCols)
    {
        // Builds a string-typed copy of the table laid out like the grid. Matched columns are
        // reordered by index and renamed to header text, hidden ones are dropped, and a "行号"
        // row-number column is added for a template column with ColFlag 1. nameListTemp records
        // which header names to keep.
        List<string> nameListTemp = new List<string>();
        int index = 0;
        foreach (DataControlField col in formatCols)
        {
            BoundFieldEx c = col as BoundFieldEx;
            // Bound fields map by DataField. A hidden one is renamed first, then removed by its
            // new header name, and index still advances.
            if (c != null && targetDt.Columns.IndexOf(c.DataField) != -1)
            {
                targetDt.Columns[c.DataField].SetOrdinal(index++);
                targetDt.Columns[c.DataField].ColumnName = c.HeaderText;
                nameListTemp.Add(c.HeaderText);
                if (!c.Visible)
                {
                    targetDt.Columns.Remove(c.HeaderText);
                    nameListTemp.Remove(c.HeaderText);
                }
            }
            else
            {
                HyperLinkFieldEx h = col as HyperLinkFieldEx;
                if (h != null && targetDt.Columns.IndexOf(h.DataTextField) != -1)
                {
                    targetDt.Columns[h.DataTextField].SetOrdinal(index++);
                    targetDt.Columns[h.DataTextField].ColumnName = h.HeaderText;
                    nameListTemp.Add(h.HeaderText);
                    if (!h.Visible)
                    {
                        targetDt.Columns.Remove(h.HeaderText);
                        nameListTemp.Remove(h.HeaderText);
                    }
                }
                else
                {
                    TemplateFieldEx t = col as TemplateFieldEx;
                    // A template column with ColFlag 1 adds an empty "行号" column that is filled
                    // with 1, 2, 3… later. nameListTemp gets the template's header, so the final
                    // sweep keeps "行号" by name.
                    if (t != null && t.ColFlag == 1)
                    {
                        nameListTemp.Add(t.HeaderText);
                        var dataColumn = targetDt.Columns.Add("行号");
                        dataColumn.SetOrdinal(index++);

                        if (!t.Visible)
                        {
                            targetDt.Columns.Remove(t.ColName);
                            nameListTemp.Remove(t.HeaderText);
                        }
                    }
                }
            }
        }
        // Copies the column array before looping, because removing columns while enumerating
        // targetDt.Columns would change the collection mid-loop.
        DataColumn[] _dc = new DataColumn[targetDt.Columns.Count];
        targetDt.Columns.CopyTo(_dc, 0);
        foreach (DataColumn item in _dc)
        {
            if (nameListTemp.IndexOf(item.ColumnName) == -1 && item.ColumnName != "行号")
            {
                targetDt.Columns.Remove(item.ColumnName);
            }
        }
        // Clone copies only the schema, so the table is empty; this is what lets every DataType
        // change to string, which a DataColumn allows only while it holds no data.
        DataTable targetNewDt = targetDt.Clone();
        targetNewDt.Clear();
        foreach (DataColumn col in targetNewDt.Columns)
        {
            col.DataType = typeof(string);
        }

        // Row numbers start at 1 and follow the source row order.
        int i = 1;
        foreach (DataRow row in targetDt.Rows)
        {
            DataRow newrow = targetNewDt.NewRow();
            newrow.ItemArray = row.ItemArray;
            if (targetNewDt.Columns.Contains("行号"))
            {
                newrow["行号"] = i++;
            }
            // Only columns with a GlobalFormat and a non-empty value are reformatted; other cells
            // keep the copied ItemArray value as text.
            foreach (DataControlField col in formatCols)
            {
                if (!targetDt.Columns.Contains(col.HeaderText)) continue;
                BoundFieldEx c = col as BoundFieldEx;
                if (c != null && c.GlobalFormat != GlobalFormatType.None && !string.IsNullOrEmpty(row[col.HeaderText].ToString()))
                {
                    newrow[c.HeaderText] = formatter(row[c.HeaderText].ToString(), c.GlobalFormat, c.GlobalFormatString);
                    continue;
                }
                HyperLinkFieldEx h = col as HyperLinkFieldEx;
                if (h != null && h.GlobalFormat != GlobalFormatType.None && !string.IsNullOrEmpty(row[col.HeaderText].ToString()))
                {
                    newrow[h.HeaderText] = formatter(row[h.HeaderText].ToString(), h.GlobalFormat, h.GlobalFormatString);
                    continue;
                }
                TemplateFieldEx tf = col as TemplateFieldEx;
                if (tf != null && tf.GlobalFormat != GlobalFormatType.None && !string.IsNullOrEmpty(row[col.HeaderText].ToString()))
                {
                    newrow[tf.HeaderText] = formatter(row[tf.HeaderText].ToString(), tf.GlobalFormat, tf.GlobalFormatString);
                    continue;
                }
            }
            targetNewDt.Rows.Add(newrow);
        }
        targetDt.AcceptChanges();
        targetNewDt.AcceptChanges();
        return targetNewDt;
    }
    /// <summary>
    /// Turns a cell's text into display text by its format type: date types go through
    /// DateTime.Parse, the number types go through decimal.Parse, and any other type returns the
    /// value unchanged. A value that does not parse throws.
    /// </summary>
    private string formatter(string value, GlobalFormatType type, string formatStr)
    {
        string result = value;
        switch (type)
        {
            case GlobalFormatType.SettingFormat:
                // In .NET a "/" in a format string becomes the culture's date separator, so under
                // a "-" culture "yyyy/MM/dd" comes out with dashes; the Replace turns them back
                // into "/".
                DateTime dt = DateTime.Parse(value);
                result = dt.ToString(formatStr);
                //把-换成/格式化
                if (formatStr.Trim() == "yyyy/MM/dd")
                {
                    result = result.Replace("-", "/");
                }
                break;
            case GlobalFormatType.SettingFormat2:
                result = DateTime.Parse(value).ToString(formatStr);
                break;
            case GlobalFormatType.GlobalSales:
            case GlobalFormatType.GlobalMoney:
            case GlobalFormatType.GlobalAmt:
            case GlobalFormatType.GlobalPrice:
            case GlobalFormatType.GlobalRate:
                // For example, "12.5" with format "0.00" gives "12.50".
                result = decimal.Parse(value).ToString(formatStr);
                break;
        }
        return result;
    }
    /// <summary>
    /// 获取当前导出目录
    /// </summary>
    public virtual string GenerateExportDir()
    {
        // Permissions are added only when the folder is first created; an existing folder keeps
        // whatever access it already has.
        string strPath = HttpContext.Current.Server.MapPath("~/ExportFiles");
        if (!System.IO.Directory.Exists(strPath))
        {
            // Grants Modify to IIS_IUSRS with container inheritance, so the web process can write
            // the exported .xls files into the folder.
            System.IO.DirectoryInfo d = System.IO.Directory.CreateDirectory(strPath);
            DirectorySecurity dirSecurity = new DirectorySecurity();
            //给IIS网站文件夹如ExportFile添加写入的权限，确保导出Excel生效  
            dirSecurity.AddAccessRule(new FileSystemAccessRule("IIS_IUSRS",
                                                            FileSystemRights.Modify,
                                                            InheritanceFlags.ContainerInherit,
                                                            PropagationFlags.InheritOnly,
                                                            AccessControlType.Allow));
            d.SetAccessControl(dirSecurity);
        }
        return strPath;
    }

    /// <summary>
    /// EnableSession is needed because the report is read from Session; with no context, no
    /// session, or no stored data, the method returns null.
    /// </summary>
    [System.Web.Services.WebMethod(EnableSession = true)]
    public static object GetPrintObj()
    {
        HttpContext context = HttpContext.Current;
        CommReport rpt = (context != null && context.Session != null) ? context.Session["pintQryData"] as CommReport : null;
        if (rpt == null || rpt.dtdata == null)
        {
            return null;
        }
        return rpt.dtdata.ToJson();
    }
    #endregion
}
