/*
 * Serves a page that lists items in one of two states chosen by rdoItemState, filtered by a tree
 * (class, brand, supplier, year or season) plus filter inputs, and sends chosen item numbers to
 * the OutItem or ItemRecover calls of _sio. DataBindGridView copies the tree and filter values
 * into ViewState-backed properties on every bind, so the out and recover handlers on a later
 * postback reuse the conditions of the last query. Items come either from checked grid rows,
 * described by the hidChkRow text, or from an uploaded Excel sheet whose first column is kept in
 * ViewState as the import list. Out and recover both send numbers in batches, write an operation
 * log entry for each batch, and rebind through SetDate. Export and print call DataBindGridView
 * with GeAllData set, then either write a reshaped table to an .xls file or leave the data in
 * Session for a page method to return.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.IO;
using Microsoft.Reporting.WebForms;
using JalviNo.CalteNo.Common;
using JalviNo.CalteNo.Domain;
using EVMETOR.Common;
using EVMETOR.ISHOP4.BLL;
using EVMETOR.ISHOP4.DAL;
using EVMETOR.ISHOP4.MODEL;
using EVMETOR.WebControl;
using Ionic.Zip;
using System.Web.Services;
using System.Data.OleDb;


public partial class ProCode_Bas_ItemOutDis : BasePage
{
	#region 类变量
    /// <summary>
    ///  分类业务实体
    /// </summary>
    private BDItemClsBll _objItemClsBll = new BDItemClsBll();

    /// <summary>
    /// 供应商业务实体
    /// </summary>
    private BDSupcustInfoBll _objSupcustBll = new BDSupcustInfoBll();

    /// <summary>
    /// 品牌业务实体
    /// </summary>
    private BDItemBrandBll _objItembrandBll = new BDItemBrandBll();

    /// <summary>
    /// 基础资料编码业务实体
    /// </summary>
    private BDBaseCodeBll _objBasecode = new BDBaseCodeBll();

    /// <summary>
    /// 查询业务实体
    /// </summary>
    private ItemOutDisDal _sio = new ItemOutDisDal();
    private static string strQurey = string.Empty;

    /// <summary>
    /// Fixed values passed with every PubClass.GetOperLog call; description and modify_values are
    /// overwritten before each log entry in the out and recover handlers.
    /// </summary>
    private string trans_no = "商品废弃及恢复";
    private string description = string.Empty;
    private string modify_type = "U";
    private string modify_values = string.Empty;
    private string table_name = "t_bd_item_info";
    
    /// <summary>
    /// 保存TreeView每个节点的值
    /// </summary>
    private string TreeClsNo
    {
        // The Tree* and Grid* properties live in ViewState so the conditions set by
        // DataBindGridView in one request survive to the postback that builds an ItemOutRequest; a
        // key that was never set reads back as null.
        get { return (string)this.ViewState["TreeClsNo"]; }
        set { this.ViewState["TreeClsNo"] = value; }
    }
    /// <summary>
    /// 保存TreeView中每个节点的值
    /// </summary>
    private string TreeBrandNo
    {
        get { return (string)this.ViewState["TreeBrandNo"]; }
        set { this.ViewState["TreeBrandNo"] = value; }
    }
    /// <summary>
    /// 保存TreeView中每个节点的值
    /// </summary>
    private string TreeSupNo
    {
        get { return (string)this.ViewState["TreeSupNo"]; }
        set { this.ViewState["TreeSupNo"] = value; }
    }
    /// <summary>
    /// 保存TreeView中每个节点的值
    /// </summary>
    private string TreeYearNo
    {
        get { return (string)this.ViewState["TreeYearNo"]; }
        set { this.ViewState["TreeYearNo"] = value; }
    }

    /// <summary>
    /// 保存TreeView中每个节点的值
    /// </summary>
    private string TreeSeasonNo
    {
        get { return (string)this.ViewState["TreeSeasonNo"]; }
        set { this.ViewState["TreeSeasonNo"] = value; }
    }
    /// <summary>
    /// 保存查询条件中的类别编号
    /// </summary>
    private string GridClsNo
    {
        // Filled from the filter user controls only when their objNo text is non-empty; otherwise
        // it keeps the empty string that DataBindGridView assigns first.
        get { return (string)this.ViewState["GridClsNo"]; }
        set { this.ViewState["GridClsNo"] = value; }
    }

    /// <summary>
    /// 保存查询条件中的品牌编号
    /// </summary>
    private string GridBrandNo
    {
        get { return (string)this.ViewState["GridBrandNo"]; }
        set { this.ViewState["GridBrandNo"] = value; }
    }

    /// <summary>
    /// 保存查询条件中的供应商编号
    /// </summary>
    private string GridSupNo
    {
        get { return (string)this.ViewState["GridSupNo"]; }
        set { this.ViewState["GridSupNo"] = value; }
    }

    /// <summary>
    /// 保存查询条件中的商品号
    /// </summary>
    private string GridItemNo
    {
        get { return (string)this.ViewState["GridItemNo"]; }
        set { this.ViewState["GridItemNo"] = value; }
    }

    /// <summary>
    /// 保存树形结构中的年份编号
    /// </summary>
    private string GridYearNo
    {
        // GridYearNo and GridSeasonNo hold the control's objName when it has text, and its objNo
        // otherwise.
        get { return (string)this.ViewState["GridYearNo"]; }
        set { this.ViewState["GridYearNo"] = value; }
    }

    /// <summary>
    /// 保存树形结构中的季节编号
    /// </summary>
    private string GridSeasonNo
    {
        get { return (string)this.ViewState["GridSeasonNo"]; }
        set { this.ViewState["GridSeasonNo"] = value; }
    }

    /// <summary>
    /// A new empty list on every request; UploadAndImportFileNew fills it and saves it to
    /// ViewState["importCardId"], and the other handlers read it back from there.
    /// </summary>
    private List<string> lstImportItemNos = new List<string>();
    /// <summary>
    /// Per-request copy of ViewState["isImport"]; true means the grid and the out/recover handlers
    /// use the imported item list instead of the query filters and checked rows.
    /// </summary>
    private bool isImport;
    #endregion

    #region
    /// <summary>
    /// Runs on every request so the two buttons always match the selected state: state "0" allows
    /// only recover and state "1" only out; any other value leaves both as they were.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        if (rdoItemState.SelectedValue.Trim() == "0")
        {
            btnOut.Disabled = true;
            btnRecover.Disabled = false;
        }
        else if (rdoItemState.SelectedValue.Trim() == "1")
        {
            btnOut.Disabled = false;
            btnRecover.Disabled = true;
        }

        // First load only: optional year and season tree choices, the dynamic grid columns and the
        // default class tree. Options "3" and "4" are added only when the FeatureYearSeason system
        // value is "1".
        if (!IsPostBack)
        {
            if ("1".Equals(PubClass.GetSystemValue(SystemKeyConstants.FeatureYearSeason)))
            {
                trYearSeason.Visible = true;
                ddlTreeSelect.Items.Add(new ListItem("年份", "3"));
                ddlTreeSelect.Items.Add(new ListItem("季节", "4"));
            }
            List<BoundFieldEx> columns = GetItemProColumn();
            foreach (var col in columns)
            {
                gvOrderList.Columns.Add(col);
            }

            BindTree("所有类别");
            gvOrderList.ResetEmptyData(); 
           
        }

        // The sizing and fixed-header scripts are registered on every request, partial postbacks
        // included.
        RegisterJs("SetDivHegith(2, '', 'divQuery');SetDivTreeHeightIn5();", this.Page);
       
        RegisterJs2(string.Empty, "SetHeader('div_RootHeader','ctl00_MPContent_gvOrderList', 'divQuery')", this.Page);
        // The browser cancels the recover click when checkIsExist returns false.
        btnRecover.Attributes.Add("onclick", "if(!checkIsExist())return false;");

        // The DisabledExport setting disables the button here, and btnExport_Click checks the same
        // setting again on the server.
        if (PubClass.GetSystemValue(SystemKeyConstants.DisabledExport).Equals("1")) btnExport.Disabled = true;
    }
    #endregion

    #region 导出
    /// <summary>
    /// Refuses an empty grid, then demo or GVar.IsNoneDog mode unless print_demo_use is "1", then
    /// the DisabledExport setting; each check alerts and returns.
    /// </summary>
    protected void btnExport_Click(object sender, EventArgs e)
    {
        if (this.gvOrderList.RowCount == 0)
        {
            Alert("当前列表无数据，不能导出！", this.Page);
            return;
        }
        if (GVar.IsDemo || GVar.IsNoneDog)
        {
            if (PubClass.GetSystemValue("print_demo_use") == "1")
            {
            }
            else
            {
                ScriptManager.RegisterStartupScript(this, this.GetType(), "commprint", "<script>alert('演示版或无锁状态下,不支持导出功能！');</script>", false);
                return;
            }
        }
        if (PubClass.GetSystemValue(SystemKeyConstants.DisabledExport).Equals("1"))
        {
            Alert("您的系统暂不支持导出功能！", this.Page);
            return;
        }
        var rpt = new CommReport();
        PagingBase pb = new PagingBase();
        // ToString is called on the MenuId query value, so a request without it throws here.
        string menuId = Request.QueryString["MenuId"].ToString();

        ReportParameter p1 = new ReportParameter("inoper_id", GVar.OperName);
        ReportParameter p2 = new ReportParameter("print_title", CommonBLL.GetMenuName(menuId).Trim());
        ReportParameter p3 = new ReportParameter("searchTime",string.Empty);
        ReportParameter[] param ={p1,p2,p3};

        // GeAllData is set before DataBindGridView so the same query that feeds the grid supplies
        // the export table, which DataTableFormat then reshapes to the grid's column order,
        // headers and price rights.
        pb.GeAllData = true;
        rpt.menuId = menuId;
        rpt.listDf = this.gvOrderList.Columns;
        rpt.rptParam = param;
        rpt.dtdata = DataBindGridView(pb).ResultDt;
        // The file name is the menu title, a yyyy-MM-dd_HHmmss timestamp and .xls; the file is
        // written under generateExportDir and the client Export script receives the relative
        // ExportFiles path.
        string strTitle = rpt.rptParam[1].Values[0];
        string fileName = strTitle + DateTime.Now.ToString("yyyy-MM-dd_HHmmss") + ".xls";
        rpt.dtdata = DataTableFormat(rpt.dtdata, rpt.listDf);
        string exportFile = generateExportDir() + "\\" + fileName;
        string downloadFile = "ExportFiles/" + fileName;
        
        ExcelHelper.GenerateExcel(rpt.dtdata, exportFile);
        ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), "onrptexport", "<script>Export('" + downloadFile + "');</script>", false);
    }

    /// <summary>
    /// 判断是否存在字段价格权限，返回否表示此字段不能导出展现
    /// </summary>
    /// <param name="col">字段控件</param>
    /// <returns>真（能导出显示）、假（不能导出显示）</returns>
    private bool PriceGrant(DataControlField col)
    {
        // Starts granted and is revoked only for the six price kinds; operator 1001 skips the
        // check entirely. Each kind maps to one character of GVar.PriceRight, which must be "1":
        // with "101100", OrgPrc, TagPrc and OutPrc are granted while InPrc, VipPrc and PopPrc are
        // not.
        bool isGranted = true;

        // Any other PriceGrant value leaves the column granted.
        IDataField dataField = col as IDataField;
        if (!GVar.OperId.Trim().Equals("1001"))
        {
            switch (dataField.PriceGrant)
            {
                case PriceGrantType.OrgPrc:
                    if (!GVar.PriceRight.Substring(0, 1).Equals("1")) isGranted = false;
                    break;
                case PriceGrantType.InPrc:
                    if (!GVar.PriceRight.Substring(1, 1).Equals("1")) isGranted = false;
                    break;
                case PriceGrantType.TagPrc:
                    if (!GVar.PriceRight.Substring(2, 1).Equals("1")) isGranted = false;
                    break;
                case PriceGrantType.OutPrc:
                    if (!GVar.PriceRight.Substring(3, 1).Equals("1")) isGranted = false;
                    break;
                case PriceGrantType.VipPrc:
                    if (!GVar.PriceRight.Substring(4, 1).Equals("1")) isGranted = false;
                    break;
                case PriceGrantType.PopPrc:
                    if (!GVar.PriceRight.Substring(5, 1).Equals("1")) isGranted = false;
                    break;
            }
        }

        return isGranted;
    }

    /// <summary>
    /// 对导出的DataTable重新整理行列位置世纪宽度，以保证excel转换后的正常显示
    /// </summary>
    /// <param name="dt">查询出的dataTable</param>
    /// <param name="formatCols">查询窗口显示控件集合</param>
    /// <returns>转换后的dataTable</returns>
    protected override DataTable DataTableFormat(DataTable targetDt, DataControlFieldCollection formatCols)
    {
        // The first pass walks the grid fields in display order. Each bound or hyperlink field
        // whose data column exists is moved to the next position and renamed to its header text,
        // so all later lookups use header text; hidden or ungranted ones are then removed again.
        List<string> dtCols = new List<string>(); //需要打印的数据列，从标头名称获取
        List<string> formatColVisible = new List<string>();
        // boundIndex counts every matched field, those removed afterwards included.
        int boundIndex = 0;
        BoundFieldEx boundE;
        HyperLinkFieldEx hyperE;
        TemplateFieldEx templateE;
        foreach (DataControlField formatCol in formatCols)
        {
            boundE = formatCol as BoundFieldEx;
            if (boundE != null
                && targetDt.Columns.IndexOf(boundE.DataField) != -1)
            {
                targetDt.Columns[boundE.DataField].SetOrdinal(boundIndex++);
                targetDt.Columns[boundE.DataField].ColumnName = boundE.HeaderText;
                formatColVisible.Add(boundE.HeaderText);
                if (!boundE.Visible || !PriceGrant(formatCol))
                {
                    targetDt.Columns.Remove(boundE.HeaderText);
                    formatColVisible.Remove(boundE.HeaderText);
                }
            }
            else
            {
                hyperE = formatCol as HyperLinkFieldEx;
                if (hyperE != null
                    && targetDt.Columns.IndexOf(hyperE.DataTextField) != -1)
                {
                    targetDt.Columns[hyperE.DataTextField].SetOrdinal(boundIndex++);
                    targetDt.Columns[hyperE.DataTextField].ColumnName = hyperE.HeaderText;
                    formatColVisible.Add(hyperE.HeaderText);
                    if (!hyperE.Visible || !PriceGrant(formatCol))
                    {
                        targetDt.Columns.Remove(hyperE.HeaderText);
                        formatColVisible.Remove(hyperE.HeaderText);
                    }
                }
                else
                {
                    templateE = formatCol as TemplateFieldEx;
                    if (templateE != null
                        && templateE.ColFlag == 1)
                    {
                        formatColVisible.Add(templateE.HeaderText);
                        // A TemplateFieldEx with ColFlag 1 adds a new empty 行号 column at the next
                        // position instead of mapping a data column; the row loop fills column 0
                        // with the running row number.
                        targetDt.Columns.Add("行号").SetOrdinal(boundIndex++);
                        if (!templateE.Visible || !PriceGrant(formatCol))
                        {
                            targetDt.Columns.Remove(templateE.ColName);
                            formatColVisible.Remove(templateE.HeaderText);
                        }
                    }
                }
            }
        }
        // Columns are copied to an array first because removing from a DataColumnCollection while
        // enumerating it throws. Any column without a recorded header, such as query columns the
        // grid does not show, is dropped, and 行号 is kept by name.
        DataColumn[] duplicateCols = new DataColumn[targetDt.Columns.Count];
        targetDt.Columns.CopyTo(duplicateCols, 0);
        foreach (DataColumn col in duplicateCols)
        {
            if (formatColVisible.IndexOf(col.ColumnName) == -1
                && col.ColumnName != "行号")
            {
                targetDt.Columns.Remove(col.ColumnName);
            }
        }
        // Clone copies only the schema. Every column becomes string so formatted text can replace
        // numbers and dates, and DataType can be changed only while the table holds no rows.
        DataTable formatDt = targetDt.Clone();
        formatDt.Clear();
        foreach (DataColumn col in formatDt.Columns)
        {
            col.DataType = typeof(string);
        }

        int rowNum = 1;
        foreach (DataRow sourceRow in targetDt.Rows)
        {
            DataRow newRow = formatDt.NewRow();
            // Values are copied first, then column 0 is overwritten with a 1-based counter, so the
            // third row gets 3. That column is the row number only when the 行号 column came first.
            newRow.ItemArray = sourceRow.ItemArray;
            newRow[0] = rowNum++;
            // The second pass reformats each non-empty cell whose field is granted and has a
            // GlobalFormat other than None, using formatter.
            foreach (DataControlField formatCol in formatCols)
            {
                boundE = formatCol as BoundFieldEx;
                // sourceRow is indexed by HeaderText. A BoundFieldEx whose column was removed as
                // hidden or ungranted, or is otherwise absent, is skipped by the column check.
                if (boundE != null && PriceGrant(formatCol) && boundE.GlobalFormat != GlobalFormatType.None && targetDt.Columns.Contains(formatCol.HeaderText) && !string.IsNullOrEmpty(sourceRow[formatCol.HeaderText].ToString()))
                {
                    newRow[boundE.HeaderText] = formatter(sourceRow[boundE.HeaderText].ToString(), boundE.GlobalFormat, boundE.GlobalFormatString);
                }
                else
                {
                    hyperE = formatCol as HyperLinkFieldEx;
                    if (hyperE != null && PriceGrant(formatCol) && hyperE.GlobalFormat != GlobalFormatType.None && targetDt.Columns.Contains(formatCol.HeaderText) && !string.IsNullOrEmpty(sourceRow[formatCol.HeaderText].ToString()))
                    {
                        newRow[hyperE.HeaderText] = formatter(sourceRow[hyperE.HeaderText].ToString(), hyperE.GlobalFormat, hyperE.GlobalFormatString);
                    }
                    else
                    {
                        templateE = formatCol as TemplateFieldEx;
                        if (templateE != null && PriceGrant(formatCol) && templateE.GlobalFormat != GlobalFormatType.None && targetDt.Columns.Contains(formatCol.HeaderText) && !string.IsNullOrEmpty(sourceRow[formatCol.HeaderText].ToString()))
                        {
                            newRow[templateE.HeaderText] = formatter(sourceRow[templateE.HeaderText].ToString(), templateE.GlobalFormat, templateE.GlobalFormatString);
                        }
                    }
                }
            }
            formatDt.Rows.Add(newRow);
        }
        targetDt.AcceptChanges();
        formatDt.AcceptChanges();
        return formatDt;
    }

    /// <summary>
    /// Returns the input unchanged for any type not listed. Date and Datetime go through
    /// DateTime.Parse and the numeric types through decimal.Parse, so text those parsers reject
    /// throws here; callers pass only non-empty cells.
    /// </summary>
    private string formatter(string value, GlobalFormatType type, string formatStr)
    {
        string result = value;
        switch (type)
        {
            case GlobalFormatType.Date:
                DateTime date = DateTime.Parse(value);
                result = date.ToString(formatStr);
                // In a .NET format string '/' stands for the culture's date separator, so under a
                // culture that uses '-' the pattern yyyy/MM/dd yields dashes; replacing them
                // forces slashes.
                if (formatStr.Trim() == "yyyy/MM/dd") result = result.Replace("-", "/");
                break;
            case GlobalFormatType.Datetime:
                result = DateTime.Parse(value).ToString(formatStr);
                break;
            case GlobalFormatType.Money:
            case GlobalFormatType.Price:
            case GlobalFormatType.Qty:
            case GlobalFormatType.Discount:
            case GlobalFormatType.Rate:
                result = decimal.Parse(value).ToString(formatStr);
                break;
            default:
                break;
        }
        return result;
    }
    #endregion

    #region  "打印begin"
    /// <summary>
    /// Applies the same checks as export except DisabledExport, stores the report object in
    /// Session["pintQryData"] and the row data as JSON in PrintObj, then starts the client Print
    /// script.
    /// </summary>
    protected void btnPrint_Click(object sender, EventArgs e)
    {
        if (this.gvOrderList.RowCount == 0)
        {
            Alert("当前列表无数据，不能打印！", this.Page);
            return;
        }
        if (GVar.IsDemo || GVar.IsNoneDog)
        {
            if (PubClass.GetSystemValue("print_demo_use") == "1")
            {
            }
            else
            {
                ScriptManager.RegisterStartupScript(this, this.GetType(), "commprint", "<script>alert('演示版或无锁状态下,不支持打印功能！');</script>", false);
                return;
            }
        }
        var rpt = new CommReport();
        string menuId = Request.QueryString["MenuId"].ToString();

        ReportParameter p1 = new ReportParameter("inoper_id", GVar.OperName);
        ReportParameter p2 = new ReportParameter("print_title", CommonBLL.GetMenuName(menuId).Trim());
        ReportParameter p3 = new ReportParameter("searchTime", string.Empty);
        ReportParameter[] param = { p1, p2, p3 };
        PagingBase pb = new PagingBase();
        pb.GeAllData = true;
        rpt.menuId = menuId;
        rpt.listDf = this.gvOrderList.Columns;
        rpt.rptParam = param;
        rpt.dtdata = DataBindGridView(pb).ResultDt;

        Session["pintQryData"] = rpt;
        PrintObj = rpt.dtdata.ToJson();

        ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), "onrptprint", "<script>Print()</script>", false);
    }

    /// <summary>
    /// Static, so it reaches Session through HttpContext.Current rather than through the page
    /// instance; btnPrint_Click writes it and GetPrintObj reads it.
    /// </summary>
    private static object PrintObj
    {
        get { return HttpContext.Current.Session["PrintObj"]; }
        set { HttpContext.Current.Session["PrintObj"] = value; }
    }

    /// <summary>
    /// EnableSession lets this static page method read Session; it returns the JSON last stored by
    /// btnPrint_Click for this session, or null when none was stored.
    /// </summary>
    [WebMethod(EnableSession = true)]
    public static object GetPrintObj()
    {
        return PrintObj;
    }
    #endregion

    /// <summary>
    /// Takes comma-separated row#itemNo entries, ignoring one leading comma and blank entries, and
    /// asks GetNoByNos about the numbers after '#'. For ",0#A01,3#B02" the numbers are A01 and B02;
    /// if both come back the result is "[A01,B02]", one row gives "[A01]", and no rows give an
    /// empty string. An entry without '#' throws.
    /// </summary>
    [WebMethod]
    public static string GetRecoverExistData(string selectData)
    {
        string NoData = string.Empty;
        string noIn = string.Empty;
        if (selectData.StartsWith(","))
        {
            selectData = selectData.Substring(1);
        }
        string[] datas = selectData.Split(',');
        foreach (var data in datas)
        {
            if (!string.IsNullOrWhiteSpace(data))
            {
                noIn += data.Split('#')[1] + "/";
            }
        }

        if (!string.IsNullOrWhiteSpace(noIn))
        {
            BDItemInfoBll itemBll = new BDItemInfoBll();
            DataTable dtOut = itemBll.GetNoByNos(noIn.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries));
            if (dtOut != null && dtOut.Rows != null && dtOut.Rows.Count > 0)
            {
                for (int i = 0; i < dtOut.Rows.Count; i++)
                {
                    NoData += i == 0 ? "[" : "";
                    NoData += dtOut.Rows[i]["item_no"].ToString() + (i == dtOut.Rows.Count - 1 ? "]" : ",");
                }
            }
        }

        return NoData;
    }

    #region 查询
    /// <summary>
    /// 按条件查询数据并绑定
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void btnQuery_Click(object sender, EventArgs e)
    {
        strQurey = "1";
        // Leaves import mode so the next bind uses the query filters, and returns to the first
        // page before rebinding.
        isImport = false;
        this.ViewState["isImport"] = isImport;

        gvOrderList.CurrentPageIndex = 0;
        gvOrderList.DataTableBing();
    }
    #endregion

    #region 设置
    protected void btnSet_Click(object sender, EventArgs e)
    {
        // The lowercase menuId key reads the same value as MenuId, because ASP.NET query string
        // lookup ignores case.
        string menuId = Request.QueryString["menuId"].ToString();
        int fileType = 1;//查询结果
        // Settings type 1 matches the 1 that gvOrderList_Bind passes to
        // ColumnsSetting.GetSettings.
        OpenColumnsSettingWindow(menuId, fileType, GVar.OperId, this.gvOrderList, this.Page, this.btnQuery.ClientID, "ItemOutDis");
    }

    #endregion

    #region 废弃
    protected void btnOut_Click(object sender, EventArgs e)
    {
        // allowCount caps how many imported numbers go into one OutItem call, and total is the
        // batch count. With 400 imported numbers total is ceil(400/186) = 3, and the batches take
        // indices 0-185, 186-371 and 372-399. Without an import list total stays 1 and the loop
        // runs once.
        int allowCount = 186;
        int total = 1;
        int index = 1;
        isImport = false;
        // A missing isImport flag, or an importCardId entry that is not a List<string>, falls back
        // to the checked-row path.
        if (this.ViewState["isImport"] != null) isImport = (bool)this.ViewState["isImport"];
        if (isImport && this.ViewState["importCardId"] != null)
        {
            if ((lstImportItemNos = (this.ViewState["importCardId"] as List<string>)) == null)
            {
                isImport = false;
            }
            else
            {
                total = (int)Math.Ceiling(((lstImportItemNos.Count * 1.0) / allowCount));
            }
        }
        string chkRow = string.Empty;
        if (!isImport)
        {
            // hidChkRow holds comma-separated entries whose part before '#' is a row index into
            // the current grid page; an empty value or any value containing "on" stops here with
            // an alert.
            chkRow = this.hidChkRow.Text.Trim();
            if (chkRow.Length == 0)
            {
                Alert("您没有选择任何需要废弃的商品！", this.Page);
                return;
            }
            if (chkRow.IndexOf("on") != -1)
            {
                Alert("请重新选择商品！", this.Page);
                return;
            }
        }

        string noOut = string.Empty;
        int colNum = this.gvOrderList.GetColIndex("chkItem");
        string month = this.txtMonth.Text.Trim();
        string buildDate = this.txtBuildDate.Text.Trim();

        // An empty or non-numeric month becomes 0.
        int outMonth = 0;
        int.TryParse(month, out outMonth);

        while (true)
        {
            // noOut is rebuilt on each pass as '/'-terminated item numbers, for example A01/B02/.
            noOut = string.Empty;
            if (isImport)
            {
                if (lstImportItemNos != null && lstImportItemNos.Count > 0)
                {
                    for (int i = (index - 1) * allowCount; i < lstImportItemNos.Count; i++)
                    {
                        if (i >= index * allowCount) break;
                        noOut += lstImportItemNos[i] + "/";
                    }
                }
                if (noOut.Length == 0)
                {
                    Alert("您没有选择任何需要废弃的商品！", this.Page);
                    return;
                }
            }
            else
            {
                // When the header checkbox is checked no numbers are collected, so noOut stays
                // empty and the request carries only the tree and grid conditions.
                if (this.gvOrderList.HeaderRow.Cells.Count > 0 && this.gvOrderList.HeaderRow.Cells[colNum].Controls.Count > 0 && (this.gvOrderList.HeaderRow.Cells[colNum].Controls[0] is CheckBox) && (this.gvOrderList.HeaderRow.Cells[colNum].Controls[0] as CheckBox).Checked)
                {
                }
                else
                {
                    if (chkRow.StartsWith(","))
                    {
                        chkRow = chkRow.Substring(1);
                    }
                    string[] datas = chkRow.Split(',');
                    string no = string.Empty;
                    for (int i = 0; i < datas.Length; i++)
                    {
                        // SIString.TryInt turns each entry's row part into a grid row index; only
                        // the item_no cell of that row is used.
                        int _tmpRow = SIString.TryInt(datas[i].Split('#')[0]);
                        int _tmpCol = this.gvOrderList.GetColIndex("item_no");
                        // An empty cell renders as "&nbsp;", so that text and blank cells are
                        // skipped. Recovery below checks only for "&nbsp;".
                        if (this.gvOrderList.Rows[_tmpRow].Cells[_tmpCol].Text == "&nbsp;" || this.gvOrderList.Rows[_tmpRow].Cells[_tmpCol].Text.Trim() == string.Empty)
                        {
                            continue;
                        }
                        no = this.gvOrderList.Rows[_tmpRow].Cells[_tmpCol].Text.Trim();
                        noOut += no + "/";
                    }
                    if (noOut.Length == 0)
                    {
                        Alert("您没有选择任何需要废弃的商品！", this.Page);
                        return;
                    }
                }
            }

            // Tree and grid values come from ViewState as set by the last DataBindGridView, not
            // from the controls as they are now; Month and BuildDate are read from the form on
            // this postback.
            ItemOutRequest req = new ItemOutRequest();
            req.TreeSupNo = TreeSupNo;
            req.TreeBrand = TreeBrandNo;
            req.TreeClsNo = TreeClsNo;
            req.TreeYearNo = TreeYearNo;
            req.TreeSeasonId = TreeSeasonNo;
            req.GridSupNo = GridSupNo;
            req.GridBrand = GridBrandNo;
            req.GridClsNo = GridClsNo;
            req.GridYearNo = GridYearNo;
            req.GridSeasonId = GridSeasonNo;
            req.Month = outMonth;
            req.BuildDate = buildDate;
            req.GridItemNo = GridItemNo;
            req.ItemNos = noOut;

            // Item names are looked up only for the log text; with an empty noOut the log names no
            // items.
            string itemName=string.Empty;
            if (!string.IsNullOrEmpty(noOut))
            {
                 itemName =new BDItemInfoBll().GetItemNameBatch(noOut);
            }

            // On failure the handler logs, alerts, rebinds and returns; batches accepted in
            // earlier passes are not reverted here.
            if (_sio.OutItem(req))
            {
                description = "商品废弃成功";
                modify_values = "废弃商品：" + itemName;

                PubClass.GetOperLog(trans_no, description, modify_type, modify_values, table_name,"后台数据库日志");
            }
            else
            {
                description = "商品废弃失败";
                modify_values = "废弃商品：" + itemName;
                
                PubClass.GetOperLog(trans_no, description, modify_type, modify_values, table_name,"后台数据库日志");
                Alert("商品废弃失败！", this.Page);
                SetDate();
                return;
            }
            // Stops after batch number total; on the checked-row path that is after the first
            // pass.
            if (index >= total) break;
            index++;
        }
        Alert("商品废弃成功！", this.Page);
        
        SetDate();
    }
    #endregion


    #region 树形菜单

    /// <summary>
    /// Any node choice rebinds from page 0, and DataBindGridView reads the selected node.
    /// </summary>
    protected void TVItem_clsno_SelectedNodeChanged(object sender, EventArgs e)
    {
        strQurey = string.Empty;
        this.gvOrderList.CurrentPageIndex = 0;
        this.gvOrderList.DataTableBing();
    }
    /// <summary>
    /// 绑定TreeView类容
    /// </summary>
    /// <param name="ddlValue">选择后显示的类别</param>
    private void BindTree(string ddlValue)
    {
        // 添加根
        TVItemType.Nodes.Clear();
        // The root carries an empty value, which DataBindGridView treats as no tree filter;
        // ddlValue is used only as its label.
        TreeNode TopNode = new TreeNode(ddlValue, string.Empty);
        TopNode.Expanded = true;
        TVItemType.Nodes.Add(TopNode);

        // Values "3" and "4" exist only when Page_Load added the year and season options.
        if (this.ddlTreeSelect.SelectedValue == "0")
        {
            BindTreeByClass(TopNode);
        }
        else if (this.ddlTreeSelect.SelectedValue == "1")
        {
            BindTreeByBrand(TopNode);
        }
        else if (this.ddlTreeSelect.SelectedValue == "2")
        {
            BindTreeBySupplier(TopNode);
        }
        else if (this.ddlTreeSelect.SelectedValue == "3")
        {
            BindTreeByYearSeason(TopNode, "S8");
        }
        else if (this.ddlTreeSelect.SelectedValue == "4")
        {
            BindTreeByYearSeason(TopNode, "S9");
        }

        this.gvOrderList.CurrentPageIndex = 0;
    }

    private void BindTreeByYearSeason(TreeNode TopNode, string typeNo)
    {
        // Lists base codes of the given type; each node shows [code_id]code_name and stores
        // code_id, but DataBindGridView filters year and season by the text after ']'.
        DataTable dtYearSeason = _objBasecode.SelectByTypeNoAndCodeId(typeNo, string.Empty);
        TreeNode _tipsTn;
        foreach (DataRow dr in dtYearSeason.Rows)
        {
            _tipsTn = new TreeNode();
            _tipsTn.Text = "[" + dr["code_id"].ToString().Trim() + "]" + dr["code_name"].ToString();
            _tipsTn.Value = dr["code_id"].ToString().Trim();
            _tipsTn.Expanded = true;

            TopNode.ChildNodes.Add(_tipsTn);
        }
    }

    private void BindTreeBySupplier(TreeNode TopNode)
    {
        string strSupcustNo = string.Empty;
        // When supitem_ctrl is "1" and the query string has SupNo, the supplier list is narrowed
        // to that number; otherwise an empty number is passed.
        if (PubClass.GetSystemValue("supitem_ctrl").Trim() == "1")
        {
            if (!string.IsNullOrEmpty(Request.QueryString["SupNo"]))
            {
                strSupcustNo = Request.QueryString["SupNo"].ToString().Trim();
            }
        }
        Dictionary<string, string> htConditions = new Dictionary<string, string>();
        // GetDataGrantConditions fills the dictionary first; the six keys added after it must not
        // already be there, since Dictionary.Add throws on a duplicate key.
        this.GetDataGrantConditions(ref htConditions);
        htConditions.Add("LoginBranchNo", GVar.LoginBranchNo);
        htConditions.Add("OperId", GVar.OperId);
        htConditions.Add("IsAreaOper", GVar.IsAreaOper.ToString());
        htConditions.Add("IsBranchLeague", GVar.IsBranchLeague.ToString());
        htConditions.Add("BranchHeader", GVar.BranchHeader);
        htConditions.Add("TradeType", GVar.TradeType);

        DataTable dtSupcust = _objSupcustBll.SelectSupByBranch(strSupcustNo, htConditions);
        TreeNode tn;
        foreach (DataRow dr in dtSupcust.Rows)
        {
            tn = new TreeNode();
            tn.Text = "[" + dr["supcust_no"].ToString().Trim() + "]" + dr["sup_name"].ToString();
            tn.Value = dr["supcust_no"].ToString().Trim();
            tn.Expanded = true;
            TopNode.ChildNodes.Add(tn);
        }
    }

    private void BindTreeByBrand(TreeNode TopNode)
    {
        DataTable dt;
        // DataGrantType "0" lists brands by the operator's own grant; any other value calls
        // SelectBrandList with ItemBrandDataGrant and an empty second argument, where
        // TreeBindChildsDataByBrand passes the parent's brand number.
        if (GVar.DataGrantType == "0")
        {
            dt = _objItembrandBll.SelectBrandByOperDataGrant(GVar.OperId);
        }
        else
        {
            dt = _objItembrandBll.SelectBrandList(GVar.ItemBrandDataGrant, string.Empty);
        }
        TreeNode tn;
        foreach (DataRow dr in dt.Rows)
        {
            tn = new TreeNode();
            tn.Text = "[" + dr["item_brand"].ToString().Trim() + "]" + dr["item_brandname"].ToString();
            tn.Value = dr["item_brand"].ToString().Trim();
            tn.Expanded = false;//只有当点击这个节点时，才打开节点
            // Children are loaded now, recursively, for the whole tree; Expanded false only keeps
            // them collapsed on screen.
            TreeBindChildsDataByBrand(tn);
            TopNode.ChildNodes.Add(tn);
        }
    }

    private void TreeBindChildsDataByBrand(TreeNode tn)
    {
        // One query per node, and recursion ends only at nodes whose query returns no rows, so the
        // brand parent links must not form a loop.
        DataTable dt = _objItembrandBll.SelectBrandList(GVar.ItemBrandDataGrant, tn.Value);
        TreeNode new_tn;
        foreach (DataRow dr in dt.Rows)
        {
            new_tn = new TreeNode();
            new_tn.Text = "[" + dr["item_brand"].ToString().Trim() + "]" + dr["item_brandname"].ToString().Trim();
            new_tn.Value = dr["item_brand"].ToString().Trim();
            new_tn.Expanded = false;//只有当点击这个节点时，才打开节点
            TreeBindChildsDataByBrand(new_tn);
            tn.ChildNodes.Add(new_tn);
        }
    }

    private void BindTreeByClass(TreeNode TopNode)
    {
        DataTable dt;
        // Here DataGrantType "1", not "0" as for brands, selects the operator-based query;
        // otherwise SelectByParentNo runs with an empty parent and ItemClsDataGrant.
        if (GVar.DataGrantType == "1")
        {
            dt = _objItemClsBll.SelectClsByOperDataGrant(GVar.OperId);
        }
        else
        {
            dt = _objItemClsBll.SelectByParentNo(string.Empty, GVar.ItemClsDataGrant);
        }
        TreeNode tn;

        foreach (DataRow dr in dt.Rows)
        {
            tn = new TreeNode();
            tn.Text = "[" + dr["Item_clsno"].ToString().Trim() + "]" + dr["Item_clsname"].ToString();
            tn.Value = dr["Item_clsno"].ToString().Trim();
            tn.Expanded = false;//只有当点击这个节点时，才打开节点
            TreeBindChildsDataByClass(tn);
            TopNode.ChildNodes.Add(tn);
        }
    }

    private void TreeBindChildsDataByClass(TreeNode tn)
    {
        // Like the brand tree, it queries once per node and recurses until a class has no
        // children, so class parent links must not loop.
        DataTable dt = _objItemClsBll.SelectByParentNo(tn.Value, GVar.ItemClsDataGrant);

        TreeNode new_tn;
        foreach (DataRow dr in dt.Rows)
        {
            new_tn = new TreeNode();
            new_tn.Text = "[" + dr["Item_clsno"].ToString().Trim() + "]" + dr["Item_clsname"].ToString().Trim();
            new_tn.Value = dr["Item_clsno"].ToString().Trim();
            new_tn.Expanded = false;//只有当点击这个节点时，才打开节点
            TreeBindChildsDataByClass(new_tn);
            tn.ChildNodes.Add(new_tn);
        }
    }
    #endregion

    /// <summary>
    /// 显示带分页的dataGird
    /// </summary>
    protected void gvOrderList_Bind()
    {
         EVMETOR.ISHOP4.MODEL.PagingBase pageModel = null;

        //得到用户之前设定的过滤条件
        ColumnsSetting.GetSettings(Request["menuId"].Trim(), 1, GVar.OperId, this.gvOrderList);
 
        // The paging model comes from the grid's current page state; the query methods below fill
        // its result and return it.
        pageModel = ColumnsSetting.GetPagingModel(this.gvOrderList);

        // Import results are used only when both ViewState keys exist and isImport is true; after
        // a query the flag is false and the normal filters apply.
        if (this.ViewState["isImport"] != null && this.ViewState["importCardId"] != null)
        {
           string condition=string.Empty;
            isImport = (bool)this.ViewState["isImport"];
             lstImportItemNos = this.ViewState["importCardId"] as List<string>;
            if (lstImportItemNos != null)
            {
                // Item numbers become a quoted list with single quotes doubled: A01 and B'2 give
                // 'A01','B''2'. A missing list leaves condition empty.
                condition = string.Format("'{0}'", string.Join("','", lstImportItemNos.Select(no => no.Replace("'", "''"))));
            }
            if (isImport)
            {
                // State "1" passes false to GetItemsByImportNo, and any other state passes true.
                if (this.rdoItemState.SelectedValue.Trim() == "1")
                {
                    pageModel = _sio.GetItemsByImportNo(pageModel, condition, false);
                }
                else
                {
                    pageModel = _sio.GetItemsByImportNo(pageModel, condition, true);
                }
            }
            else pageModel = DataBindGridView(pageModel);
            
            // The first grid column is hidden while import results are shown and visible
            // otherwise.
            if (this.gvOrderList.Columns[0] is IDataField)
                (this.gvOrderList.Columns[0] as IDataField).ColVisible = !isImport;
        }
        else
        {
            pageModel = DataBindGridView(pageModel);
            if (this.gvOrderList.Columns[0] is IDataField)
                (this.gvOrderList.Columns[0] as IDataField).ColVisible = true;
        }
        DataTable dtTemp = pageModel.ResultDt;
        // isclear is set by rdoItemState_SelectedIndexChanged; it empties the results and row
        // count of one bind, then resets itself. Convert.ToBoolean of a missing entry gives false.
        bool isclear = Convert.ToBoolean(this.ViewState["isclear"]);
        if (isclear)
        {
            if (dtTemp != null)
            {
                dtTemp.Clear();
            }
            this.ViewState["isclear"] = false;
            pageModel.RowCount = 0;
        }

        //将数据绑定到DataGrid
        SetPagingModelCheckAll(pageModel, "chkItem");
        ColumnsSetting.SetPagingModel(pageModel, this.gvOrderList);
    }

    public void SetDate()
    {
        // Rebinds with the stored filters and clears hidChkRow so the old row selection does not
        // carry over to the new page contents.
        this.gvOrderList.DataTableBing();
        this.hidChkRow.Text = string.Empty;
    }

    public EVMETOR.ISHOP4.MODEL.PagingBase DataBindGridView(EVMETOR.ISHOP4.MODEL.PagingBase pageModel)
    {
        // All eleven condition properties are cleared first, so a filter left empty now is not
        // inherited from an earlier bind.
        TreeClsNo = string.Empty;
        TreeBrandNo = string.Empty;
        TreeSupNo = string.Empty;
        TreeYearNo = string.Empty;
        TreeSeasonNo = string.Empty;
        GridClsNo = string.Empty;
        GridBrandNo = string.Empty;
        GridSupNo = string.Empty;
        GridItemNo = string.Empty;
        GridYearNo = string.Empty;
        GridSeasonNo = string.Empty;

        #region 树形节点条件
        if (TVItemType.SelectedNode != null)
        {
            // strName is the node text after the first ']', so "[X1]Name" gives "Name". For the
            // root node the value is empty, so both stay empty.
            string tmpValue = TVItemType.SelectedNode.Value.Trim();
            string strName = TVItemType.SelectedNode.Text.Trim();
            if (string.IsNullOrEmpty(tmpValue)) { strName = string.Empty; }
            else if (strName.IndexOf(']') > -1)
            {
                strName = strName.Substring(strName.IndexOf(']') + 1);
            }

            // Class, brand and supplier filter by the node value; year and season filter by the
            // name part.
            if (this.ddlTreeSelect.SelectedValue == "0")
            {
                TreeClsNo = tmpValue;
            }
            else if (this.ddlTreeSelect.SelectedValue == "1")
            {
                TreeBrandNo = tmpValue;
            }
            else if (this.ddlTreeSelect.SelectedValue == "2")
            {
                TreeSupNo = tmpValue;
            }
            else if (this.ddlTreeSelect.SelectedValue == "3")
            {
                TreeYearNo = strName;
            }
            else if (this.ddlTreeSelect.SelectedValue == "4")
            {
                TreeSeasonNo = strName;
            }
        }
        #endregion

        #region 查询类别
        if (this.ucCls.objNo.Text.Trim() != string.Empty)
        {
            GridClsNo = this.ucCls.objNo.Text.Trim();
        }
        #endregion

        #region  查询品牌
        if (this.ucBrand.objNo.Text.Trim() != string.Empty)
        {
            GridBrandNo = this.ucBrand.objNo.Text.Trim();
        }
        #endregion

        #region 查询供应商
        if (this.txtSupNo.objNo.Text.Trim() != string.Empty)
        {
            GridSupNo = this.txtSupNo.objNo.Text.Trim();
        }
        #endregion

        #region 查询商品号
        if (this.txtItemNo.objNo.Text.Trim() != string.Empty)
        {
            GridItemNo = this.txtItemNo.objNo.Text.Trim();
        }
        #endregion

        #region 查询年份
        if (this.ucYear.objNo.Text.Trim() != string.Empty)
        {
            // The year and season filters prefer the control's name text and fall back to its
            // number.
            if (string.IsNullOrWhiteSpace(ucYear.objName.Text))
            {
                GridYearNo = this.ucYear.objNo.Text.Trim();
            }
            else
            {
                GridYearNo = this.ucYear.objName.Text.Trim();
            }
        }
        #endregion

        #region 查询季节
        if (this.ucSeason.objNo.Text.Trim() != string.Empty)
        {
            if (string.IsNullOrWhiteSpace(ucSeason.objName.Text))
            {
                GridSeasonNo = this.ucSeason.objNo.Text.Trim();
            }
            else
            {
                GridSeasonNo = this.ucSeason.objName.Text.Trim();
            }
        }
        #endregion

        //判断
        if (this.rdoItemState.SelectedValue.Trim() == "1")
        {
            // State "1" queries through GetAll with the month and build date inputs, and state "0"
            // through GetItemsByState without them; any other value runs no query and returns the
            // model unchanged.
            string month = this.txtMonth.Text.Trim();
            string buildDate = this.txtBuildDate.Text.Trim();

            int outMonth = 0;
            int.TryParse(month, out outMonth);
            _sio.GetAll(pageModel, TreeSupNo, TreeBrandNo, TreeClsNo, TreeYearNo, TreeSeasonNo, GridSupNo, GridItemNo, GridBrandNo, GridClsNo, GridYearNo, GridSeasonNo, outMonth, buildDate);
        }
        else if (this.rdoItemState.SelectedValue.Trim() == "0")
        {
            _sio.GetItemsByState(pageModel, TreeSupNo, TreeBrandNo, TreeClsNo, TreeYearNo, TreeSeasonNo, GridSupNo, GridItemNo, GridBrandNo, GridClsNo, GridYearNo, GridSeasonNo);
        }
        return pageModel;
    }

    protected void btnRecover_Click(object sender, EventArgs e)
    {
        // Uses the same batching as btnOut_Click, with 186 imported numbers per ItemRecover call.
        int allowCount = 186;
        int total = 1;
        int index = 1;
        isImport = false;
        if (this.ViewState["isImport"] != null) isImport = (bool)this.ViewState["isImport"];
        if (isImport && this.ViewState["importCardId"] != null)
        {
            if ((lstImportItemNos = (this.ViewState["importCardId"] as List<string>)) == null)
            {
                isImport = false;
            }
            else
            {
                total = (int)Math.Ceiling(((lstImportItemNos.Count * 1.0) / allowCount));
            }
        }

        // ItemRecover fills error, and the failure alert shows it.
        string error = null;
        string chkRow = string.Empty;
        if (!isImport)
        {
            chkRow = this.hidChkRow.Text.Trim();
            if (chkRow.Length == 0)
            {
                Alert("您没有选择任何需要恢复的商品！", this.Page);
                return;
            }
            if (chkRow.IndexOf("on") != -1)
            {
                Alert("请重新选择商品！", this.Page);
                return;
            }
        }

        string noIn = string.Empty;
        int colNum = this.gvOrderList.GetColIndex("chkItem");
        while (true)
        {
            noIn = string.Empty;
            if (isImport)
            {
                if (lstImportItemNos != null && lstImportItemNos.Count > 0)
                {
                    for (int i = (index - 1) * allowCount; i < lstImportItemNos.Count; i++)
                    {
                        if (i >= index * allowCount) break;
                        noIn += lstImportItemNos[i] + "/";
                    }
                }
                if (noIn.Length == 0)
                {
                    Alert("您没有选择任何需要恢复的商品！", this.Page);
                    return;
                }
            }
            else if (this.gvOrderList.HeaderRow.Cells.Count > 0 && this.gvOrderList.HeaderRow.Cells[colNum].Controls.Count > 0 && (this.gvOrderList.HeaderRow.Cells[colNum].Controls[0] is CheckBox) && (this.gvOrderList.HeaderRow.Cells[colNum].Controls[0] as CheckBox).Checked)
            {
                 
            }
            else
            {
                if (chkRow.StartsWith(","))
                {
                    chkRow = chkRow.Substring(1);
                }
                string[] datas = chkRow.Split(',');
                string no = string.Empty;
                for (int i = 0; i < datas.Length; i++)
                {
                    int _tmpRow = SIString.TryInt(datas[i].Split('#')[0]);
                    int _tmpCol = this.gvOrderList.GetColIndex("item_no");
                    if (this.gvOrderList.Rows[_tmpRow].Cells[_tmpCol].Text == "&nbsp;")
                    {
                        continue;
                    }
                    no = this.gvOrderList.Rows[_tmpRow].Cells[_tmpCol].Text.Trim();
                    noIn += no + "/";
                }
                if (noIn.Length == 0)
                {
                    Alert("您没有选择任何需要恢复的商品！", this.Page);
                    return;
                }
            }

            #region  记录恢复时可能会因数据库中已存在而无法恢复的数据
            // Before each batch, the numbers are checked with Exists; when it is true, the numbers
            // GetNoByNos returns are logged as ones to be skipped. This writes only a log entry
            // and leaves noIn unchanged.
            BDItemInfoBll itemB = new BDItemInfoBll();
            if (!string.IsNullOrWhiteSpace(noIn) && itemB.Exists(noIn.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries)))
            {
                DataTable dtOut = itemB.GetNoByNos(noIn.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries));
                if (dtOut != null && dtOut.Rows != null && dtOut.Rows.Count > 0)
                {
                    string itemsNo = string.Empty;
                    for (int i = 0; i < dtOut.Rows.Count; i++)
                    {
                        itemsNo += dtOut.Rows[i]["item_no"].ToString() + ",";
                    }

                    description = "商品恢复之前将要跳过的数据";
                    modify_values = "商品恢复时已存在的商品："+itemsNo;
                    PubClass.GetOperLog(trans_no, description, modify_type, modify_values, table_name,"后台数据库日志");
                }
            }
            else
            {
                // Reached when noIn is empty, as in the header-checkbox case, or when Exists
                // returns false; it logs the current tree and grid conditions together with noIn.
                description = "商品恢复之前将要跳过的数据";
                modify_values = "【全选】商品恢复时按如下条件进行了全选：TreeSupNo:" + TreeSupNo + "、TreeBrand:" + TreeBrandNo + "、TreeClsNo:" + TreeClsNo + "、TreeYearNo:" + TreeYearNo + "、TreeSeasonId:" + TreeSeasonNo + "、GridSupNo:" + GridSupNo + "、GridBrand:" + GridBrandNo + "、GridClsNo:" + GridClsNo + "、GridYearNo:" + GridYearNo + "、GridSeasonId:" + GridSeasonNo + "、ItemNos:" + noIn;
                PubClass.GetOperLog(trans_no, description, modify_type, modify_values, table_name,"后台数据库日志");
            }
            #endregion

            // Unlike the out request, Month and BuildDate are not set.
            ItemOutRequest req = new ItemOutRequest();
            req.TreeSupNo = TreeSupNo;
            req.TreeBrand = TreeBrandNo;
            req.TreeClsNo = TreeClsNo;
            req.TreeYearNo = TreeYearNo;
            req.TreeSeasonId = TreeSeasonNo;
            req.GridSupNo = GridSupNo;
            req.GridBrand = GridBrandNo;
            req.GridClsNo = GridClsNo;
            req.GridYearNo = GridYearNo;
            req.GridSeasonId = GridSeasonNo;
            req.ItemNos = noIn;

            if (_sio.ItemRecover(req, ref error))
            {
                description = "商品恢复成功";
                modify_values = "恢复商品：" + noIn;
                PubClass.GetOperLog(trans_no, description, modify_type, modify_values, table_name,"后台数据库日志");
            }
            else
            {
                // The alert shows the same description that is logged, including any error text.
                description = "商品恢复失败:" + (!string.IsNullOrWhiteSpace(error) ? error : "");
                modify_values = "恢复商品：" + noIn;
                PubClass.GetOperLog(trans_no, description, modify_type, modify_values, table_name, "后台数据库日志");
                Alert(description,this.Page);
                SetDate();
                return;
            }
            if (index >= total) break;
            index++;
        }

        Alert("商品恢复成功！", this.Page);
       
        SetDate();
    }

    protected void rdoItemState_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (this.rdoItemState.SelectedValue.Trim() == "0")
        {
            btnOut.Disabled = true;
            btnRecover.Disabled = false;
        }
        else if (this.rdoItemState.SelectedValue.Trim() == "1")
        {
            btnOut.Disabled = false;
            btnRecover.Disabled = true;
        }
        // Switching state leaves import mode, resets the tree to its first option, and sets
        // isclear so the next bind shows an empty grid until the user queries.
        isImport = false;
        this.ViewState["isImport"] = isImport;

        this.ddlTreeSelect.SelectedIndex = 0;
        BindTree("所有类别");
        this.gvOrderList.CurrentPageIndex = 0;
        this.ViewState["isclear"] = true;
        this.gvOrderList.DataTableBing();
    }

    protected void ddlTreeSelect_SelectedIndexChanged(object sender, EventArgs e)
    {
        // Only the root label differs for each choice; BindTree reads the same selection to pick
        // the data source, and the grid is not rebound here.
        if (this.ddlTreeSelect.SelectedValue == "0")
        {
            BindTree("所有类别");
        }
        else if (this.ddlTreeSelect.SelectedValue == "1")
        {
            BindTree("所有品牌");
        }
        else if (this.ddlTreeSelect.SelectedValue == "2")
        {
            BindTree("所有供应商");
        }
        else if (this.ddlTreeSelect.SelectedValue == "3")
        {
            BindTree("所有年份");
        }
        else if (this.ddlTreeSelect.SelectedValue == "4")
        {
            BindTree("所有季节");
        }
    }

    #region 导入  

    protected void btnImport_Click(object sender, EventArgs e)
    {
        // hideFileName supplies only the name and extension; the file contents come from
        // fileUploadItemNo.
        string savePath = hideFileName.Value.Trim();
        if (string.IsNullOrEmpty(savePath))
        {
            Alert("请先选择要导入的文件，然后再导入!", this.Page);
            return;
        }
        UploadAndImportFileNew(savePath, "fileUploadItemNo");//上传参数：文件名，上传类型

    }

    private void UploadAndImportFileNew(string fileName,string strUploadType) 
    {
        string err = string.Empty;
        try
        {
            string UploadPath = string.Empty;
            try
            {
                // The upload folder is the third ';'-separated part of the ChartImageHandler app
                // setting with its first four characters dropped, then mapped to a server path; a
                // missing key, too few parts or too short a part is caught and reported.
                UploadPath = Server.MapPath(ConfigurationManager.AppSettings["ChartImageHandler"].Split(';')[2].Substring(4));
            }
            catch
            {
                Alert("Web.config配置文件中上传路径ChartImageHandler未配置正确!", this.Page);
                return;
            }
            //判断文件夹是否存在
            if (!Directory.Exists(UploadPath))
            {
                Directory.CreateDirectory(UploadPath);
            }

            string NewFileName = Path.GetFileNameWithoutExtension(fileName); //文件名(不扩展)
            string ext = Path.GetExtension(fileName); //保存文件扩展名
            // A yyyyMMddhhmmss timestamp is appended to the base name, and any file already at
            // that path is deleted before saving.
            string newName = string.Format("{0}{1}{2}", NewFileName, DateTime.Now.ToString("yyyyMMddhhmmss"), ext);

            string savePath = Path.Combine(UploadPath, newName);
            //判断文件是否已存在
            if (File.Exists(savePath))
            {
                File.Delete(savePath);
            }

            // Only .xls and .xlsx pass, compared case-insensitively.
            if (!(ext.ToUpper().Equals(".XLS") || ext.ToUpper().Equals(".XLSX")))
            {
                Alert("导入的格式不正确，只能导入xls文件", this.Page);
                return;
            }
            //保存文件
            if (strUploadType.Equals("fileUploadItemNo"))
            {
                fileUploadItemNo.PostedFile.SaveAs(savePath);
            }
            string strMsg = "";
            DataTable dt = new DataTable();
            if (ext.ToUpper().Equals(".XLS") || ext.ToUpper().Equals(".XLSX"))
            {
                // ExcelHelper.GetDataTable is used only to reject a sheet without data rows; the
                // item numbers are read separately with NPOI.
                dt = JalviNo.CalteNo.Common.ExcelHelper.GetDataTable(savePath, false, null, false);
                if (dt.Rows.Count == 0)
                {
                    Alert("导入的数据为空，请重新导入！", this.Page);
                    return;
                }
                using (FileStream fs = new System.IO.FileStream(savePath, System.IO.FileMode.Open, FileAccess.Read))
                {
                    NPOI.SS.UserModel.IWorkbook workbook = null;

                    // HSSF reads .xls, XSSF reads .xlsx, and only the first sheet is used.
                    if (ext.ToUpper().Equals(".XLS"))
                    {
                        workbook = new NPOI.HSSF.UserModel.HSSFWorkbook(fs);
                    }
                    else if (ext.ToUpper().Equals(".XLSX"))
                    {
                        workbook = new NPOI.XSSF.UserModel.XSSFWorkbook(fs);
                    }
                    if (workbook != null)
                    {
                        NPOI.SS.UserModel.ISheet sheet = workbook.GetSheetAt(0);
                        int lastRowNum = sheet.LastRowNum;
                        // LastRowNum is zero-based, so capping it at 1999 reads at most rows
                        // 0-1999, that is 2000 rows when FirstRowNum is 0, and adds a note to the
                        // closing message.
                        if (lastRowNum > 1999)
                        {
                            lastRowNum = 1999;
                            strMsg = "，只处理前2000条数据";
                        }
                        // Every row from FirstRowNum is read, including any header row; missing
                        // rows or first cells are skipped, and each first-cell text is kept once,
                        // in first-seen order.
                        for (int i = sheet.FirstRowNum; i <= lastRowNum; i++)
                        {
                            NPOI.SS.UserModel.IRow row = sheet.GetRow(i);
                            if (row == null || row.GetCell(0) == null)
                            {
                                continue;
                            }
                            string val0 = row.GetCell(0).ToString();
                            if (!lstImportItemNos.Contains(val0))
                            {
                                lstImportItemNos.Add(val0);
                            }
                        }
                    }

                }

            }
            // Import mode and the list are saved to ViewState before the rebind so that
            // gvOrderList_Bind and later out/recover postbacks use them.
            isImport = true;
            this.ViewState["isImport"] = isImport;
            this.ViewState["importCardId"] = lstImportItemNos;

            this.gvOrderList.DataTableBing();

            // 删除上传文件
            if (File.Exists(savePath))
            {
                File.Delete(savePath);
            }
            Alert(string.Format("导入完成{0}，无效的商品号会自动舍弃。",strMsg), this.Page);
        }
        catch (Exception ex)
        {
            // Any other failure shows the full exception text in an alert.
            Alert(ex.ToString(), this.Page);
        }

    }


    #endregion
}
