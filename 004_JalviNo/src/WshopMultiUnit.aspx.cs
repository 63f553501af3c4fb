/*
 * Lists basic codes of type "GG" in gvUnitList and shows the multi-unit item rows for the code
 * held in hidSheet_No in gvStandard. The first request binds the list and then the detail grid.
 * gvUnitList_Bind clears hidSheet_No and reloads the detail, so after a rebind the detail grid
 * shows the result for an empty key. The print and export handlers refuse to run when the list is
 * empty and, in demo or no-lock mode, unless the print_demo_use setting is "1". Print puts a
 * CommReport in Session["pintQryData"] for ReportShow.aspx to read. Export writes pages of 60000
 * rows from BDItemMultiUnitBll to .xls files under ~/ExportFiles and zips them when there is more
 * than one file.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using EVMETOR.ISHOP4.MODEL;
using EVMETOR.ISHOP4.BLL;
using EVMETOR.WebControlNew;
using JalviNo.CalteNo.Common;
using Microsoft.Reporting.WebForms;
using System.IO;
using System.Threading;


public partial class ProCode_Bas_WshopMultiUnit : BasePage
{
    private BDItemCombsplitBll _objItemCombsplit = new BDItemCombsplitBll();
    //基础编码BLL
    private BDBaseCodeBll _baseCodeBll = new BDBaseCodeBll();
    //多规格商品档案
    private BDItemMultiUnitBll _itemMultiUnitBll = new BDItemMultiUnitBll();
    //列设计
    private SYSColumnsBll _objColumnBll = new SYSColumnsBll();
    //打印
    CommReport objprint = new CommReport();

    /// <summary>
    /// 页加载
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void Page_Load(object sender, EventArgs e)
    {
        // The list and detail grids are filled only on the first request. Postbacks keep the grids
        // through their own state unless a handler rebinds them.
        if (!IsPostBack)
        {
            btnQuery_Click(sender, e); 
            // Null arguments are safe here because btnSelectRow_Click ignores sender and e.
            this.btnSelectRow_Click(null,null);
        }
        // These calls sit outside the IsPostBack check, so the sizing and fixed-header scripts are
        // registered again on every postback.
        RegisterJs2("divHegith", "SetDivHegithByCompose(5,'QueryWhere','SheetDetailDiv');", this.Page);
        RegisterJs2("", "SetHeader('div_RootHeader','ctl00_MPContent_gvSheetQuery', 'SheetDetailDiv')", this.Page);
    }

    /// <summary>
    /// 查询按钮事件
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void btnQuery_Click(object sender, EventArgs e)
    {
        gvUnitList.CurrentPageIndex = 0;
        gvUnitList.DataTableBing();

    }

    /// <summary>
    /// 绑定表格返回数据源
    /// </summary>
    /// <returns></returns>
    protected void gvUnitList_Bind()
    {
        // Request["menuId"] also searches form fields, cookies and server variables. If no menuId
        // is found, Trim throws.
        ColumnsSetting.GetSettings(Request["menuId"].Trim(), 1, GVar.OperId, gvUnitList);   //动态取列设计                                 
        PagingBase objPage = ColumnsSetting.GetPagingModel(gvUnitList);
        objPage = DataBindGridView(objPage);
        ColumnsSetting.SetPagingModel(objPage, gvUnitList);
        // Clearing the selected key and then reloading the detail empties the detail view, so it
        // cannot show rows for a code that the new list page may not contain.
        hidSheet_No.Text = "";
        this.btnSelectRow_Click(null,null);
    }

    /// <summary>
    /// 数据绑定
    /// </summary>
    protected void gvStandard_Bind()
    {
        PagingBase objPage = ColumnsSetting.GetPagingModel(gvStandard);
        // Uses the selected code in hidSheet_No and the login branch as the filters. It fills the
        // grid's paging model rather than setting DtSource as ResetItemDetail does.
        objPage = this._baseCodeBll.GetRelationGoods(hidSheet_No.Text, GVar.LoginBranchNo, objPage);
        ColumnsSetting.SetPagingModel(objPage, gvStandard);
    }

    protected void gvUnitList_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        if (e.Row.RowType == DataControlRowType.DataRow)
        {
            // Links are added only when the column settings include code_id. A negative index
            // means the column is hidden or missing.
            int col = gvUnitList.GetColIndex("code_id"); 
            if (col >= 0)
            {
                ((HyperLink)e.Row.Cells[col].Controls[0]).NavigateUrl = "WshopMultiUnitInput.aspx?menuId=" + Request.QueryString["MenuId"] + "&item_no=" + (e.Row.DataItem as DataRowView)["code_id"].ToString();
                ((HyperLink)e.Row.Cells[col].Controls[0]).Style.Add("text-decoration", "underline");
                ((HyperLink)e.Row.Cells[col].Controls[0]).Attributes.Add("onmouseover", "this.style.color='red';");
                ((HyperLink)e.Row.Cells[col].Controls[0]).Attributes.Add("onmouseout", "this.style.color='black';");
            }
        }
    }

    /// <summary>
    /// 重写GridView数据绑定方法
    /// </summary>
    /// <returns></returns>
    public PagingBase DataBindGridView(PagingBase pageModel)
    {   
        // The "GG" code type is fixed here. The BLL fills pageModel in place, and the same object
        // is returned.
        _baseCodeBll.GetAllCode("GG",pageModel);
        return pageModel;
    }
  
    /// <summary>
    /// 显示列设计
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void btnSet_Click(object sender, EventArgs e)
    {
        string menuId = Request.QueryString["menuId"].ToString();
        int gridLevel = 1;
        // Opens the column design for grid level 1 of this menu and operator, and passes the query
        // button's client id.
        OpenColumnsSettingWindow(menuId, gridLevel, GVar.OperId, gvUnitList, this.Page, btnQuery.ClientID, null);
    }

    protected void btnSelectRow_Click(object sender, EventArgs e)
    {
        string sheetNo = hidSheet_No.Text; 
        // Reads the multi-unit rows for the selected code and login branch. An empty hidSheet_No
        // is passed through as it is.
        DataTable dtResult = _itemMultiUnitBll.SelectList(sheetNo, GVar.LoginBranchNo);

        ResetItemDetail(dtResult);
    }
    /// <summary>
    /// 打印按钮点击事件
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void btnPrint_Click(object sender, EventArgs e)
    {
        // RowCount checks the list grid, but print fetches its own full data set further down.
        if (gvUnitList.RowCount == 0)
        {
            Alert("当前列表无数据，不能打印！", this.Page);
            return;
        }
        // In demo or no-lock mode, only a system value of "1" for print_demo_use allows printing.
        // Any other value, including a missing one, blocks it.
        if (GVar.IsDemo || GVar.IsNoneDog)
        {
            if (PubClass.GetSystemValue("print_demo_use") != "1")
            {
                ScriptManager.RegisterStartupScript(this, GetType(), "commprint", "<script>alert('演示版或无锁状态下,不支持打印功能！');</script>", false);
                return;
            }
        }
        // This local variable hides the objprint field, so each print builds a fresh report
        // object.
        CommReport objprint = new CommReport();
        string menuId = Request.QueryString["MenuId"].ToString();
        string reportName = "BasicCode";
        ReportParameter inoper_id = new ReportParameter("inoper_id", GVar.OperName);
        ReportParameter print_title = new ReportParameter("print_title", CommonBLL.GetMenuName(menuId).ToString().Trim());
        ReportParameter searchTime = new ReportParameter("searchTime", "");
        ReportParameter[] reportParams = new ReportParameter[] { inoper_id, print_title, searchTime };
        PagingBase pageModel = new PagingBase();
        // GeAllData makes DataBindGridView return every "GG" code instead of one page.
        pageModel.GeAllData = true;

        objprint.menuId = menuId;
        objprint.listDf = gvUnitList.Columns;
        objprint.rptParam = reportParams;
        objprint.dtdata = DataBindGridView(pageModel).ResultDt;
        // The report window reads the data back from this session key, so it must be set before
        // the window opens.
        Session["pintQryData"] = objprint;
        // The menuId is URL-encoded and then escaped for a JavaScript string, so it cannot break
        // the quoted URL.
        ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), "onrptprint", "<script>var win=window.open('../../RdlcDoc/ReportShow.aspx?ReportName=" + reportName + "&menuId=" + HttpUtility.JavaScriptStringEncode(HttpUtility.UrlEncode(menuId)) + "','newwindow','top=0,left=0,menubar=no, scrollbars=no,location=no,resizable=yes');var h = screen.availHeight;var w = screen.availWidth;win.resizeTo(w,h);window.opener=null;window.open('','_self');  </script>", false);

    }

    /// <summary>
    /// 导出
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void btnExport_Click(object sender, EventArgs e)
    {
        if (gvUnitList.RowCount == 0)
        {
            Alert("当前列表无数据，不能导出！", this.Page);
            return;
        }
        if (GVar.IsDemo || GVar.IsNoneDog)
        {
            if (PubClass.GetSystemValue("print_demo_use") != "1")
            {
                ScriptManager.RegisterStartupScript(this, GetType(), "commprint", "<script>alert('演示版或无锁状态下,不支持导出功能！');</script>", false);
                return;
            }
        }
        CommReport objprint = new CommReport();
        PagingBase pageModel = new PagingBase();
        string menuId = Request.QueryString["MenuId"].ToString();
        ReportParameter inoper_id = new ReportParameter("inoper_id", GVar.OperName);
        ReportParameter print_title = new ReportParameter("print_title", CommonBLL.GetMenuName(menuId).ToString().Trim());
        ReportParameter searchTime = new ReportParameter("searchTime", "");
        ReportParameter[] reportParams = new ReportParameter[] { inoper_id, print_title, searchTime };
        pageModel.GeAllData = true;
        objprint.menuId = menuId;
        objprint.rptParam = reportParams;
        string ExportFileURL = string.Empty;
        #region//分页导出
        // The page count comes from the multi-unit BLL's total, not from the rows shown in
        // gvUnitList.
        int listRowCount = _itemMultiUnitBll.GetListCount();
        //excel2003最大能导出65535
        //每次导出的条数
        int CountOfPage = 60000;

        // This Convert is System.Convert; this class has no method of that name. With a total of 0
        // the loop never runs and ExportFileURL stays empty.
        int totalcount = Convert.ToInt32(Count(listRowCount, CountOfPage));
        //存储分页数据的excel路径
        List<string> filelist = new List<string>();
        //压缩文件
        string ZipFileName = string.Empty;
        //当前时间
        string nowDate = System.DateTime.Now.ToString("yyyy-MM-dd_HHmmss");
        // PageIndex starts at 0 and each pass fetches one page of up to 60000 rows.
        for (int i = 0; i < totalcount; i++)
        {
            //构造参数设置
            PagingBase copyPageModel = new PagingBase();
            copyPageModel.PageIndex = i;
            copyPageModel.PageSize = CountOfPage;

            //分页查询数据
            copyPageModel = this._itemMultiUnitBll.GetPageData(copyPageModel);

            //组装文件名
            string exportFileName = objprint.rptParam[1].Values[0];
            // A single file has no index. With several files, each name gets "_" and its page
            // index, for example title + time + "_2.xls" for the third page. The time text has
            // second precision, so two exports in the same second use the same names.
            string fileName = totalcount == 1 ? exportFileName + nowDate + ".xls" : exportFileName + nowDate + "_" + i + ".xls";
            objprint.dtdata = copyPageModel.ResultDt;

            string generateExportFilePath = GenerateExportDir() + "\\" + fileName;

            // Each pass overwrites the URL, so with one page it points to that page's file.
            ExportFileURL = "ExportFiles/" + fileName;
            // dtFormat changes the captions of the page table before the file is written.
            ExcelHelper.GenerateExcel(dtFormat(objprint.dtdata), generateExportFilePath);

            filelist.Add(generateExportFilePath);
            ZipFileName = exportFileName + nowDate + ".zip";
        }

        // Several files are packed into one zip, the separate .xls files are deleted, and the URL
        // switches to the zip.
        if (totalcount > 1)
        {
            if (filelist != null && filelist.Count > 0)
            {
                FileOper.Compress(filelist, GenerateExportDir() + "\\" + ZipFileName);
            }
            FileOper.DeleteFiles(filelist);
            ExportFileURL = "ExportFiles/" + ZipFileName;
        }
        #endregion
        // The client-side Export function receives a path under ExportFiles relative to the page.
        ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), "onrptexport", "<script>Export('" + ExportFileURL + "');</script>", false);
    }
    /// <summary>
    /// 调整excel的格式
    /// </summary>
    /// <param name="dt"></param>
    /// <returns></returns>
    private DataTable dtFormat(DataTable dt)
    {
        try
        {
            //for循环的次数是列数
            for (int i = 0; i < dt.Columns.Count; i++)
            {
                // Captions are set by position: columns 0, 3 and 4 get fixed text, and columns 1,
                // 2 and 5 copy the headers of grid columns 1, 2 and 3. Columns after 5 keep their
                // captions.
                if (i == 0)
                {
                    dt.Columns[0].Caption = "行号";
                }
                else if (i == 1)
                {
                    dt.Columns[1].Caption = gvUnitList.Columns[1].HeaderText;
                }
                else if (i == 2)
                {
                    dt.Columns[2].Caption = gvUnitList.Columns[2].HeaderText;
                }
                else if (i == 3)
                {
                    dt.Columns[3].Caption ="货号";
                }
                else if (i == 4)
                {
                    dt.Columns[4].Caption = "多规格商品名称";
                }
                else if (i == 5)
                {
                    dt.Columns[5].Caption = gvUnitList.Columns[3].HeaderText;
                }
               
            }
            return dt;
        }
        catch (Exception ex)
        {
            // Any failure, such as the grid having too few columns, returns the table with the
            // captions set so far.
            return dt;
        }
    }

    /// <summary>
    /// 根据数据库里的总数和除数计算出可除的份数，excel只支持
    /// 65535行数据，向上取整
    /// </summary>
    /// <param name="total">数据库的数据总数</param>
    /// <param name="divisor">分页中的参数</param>
    /// <returns></returns>
    private int Count(int total, int divisor)
    {
        try
        {
            int countofreport;//总份数
            int remainder;//余数
            // Ceiling division: for a total of 130000 and a divisor of 60000, the remainder is
            // 10000, so the result is 120000/60000+1 = 3 files.
            remainder = total % divisor;
            if (remainder == 0)
            {
                countofreport = total / divisor;
            }
            else
            {
                countofreport = (total - remainder) / divisor + 1;
            }
            return countofreport;
        }
        catch (Exception ex)
        {
            // A divisor of 0 throws here and gives 0 files, so nothing is exported.
            return 0;//如果出错的化，就返回0份
        }
    }

    /// <summary>
    /// 得到导出的目录的路径，维护path参数即可更改导出文件放置的文件夹
    /// </summary>
    /// <returns></returns>
    
    public virtual string GenerateExportDir()
    {
        //文件名称路径
        string reportPath = @"~/ExportFiles";

        // MapPath turns the application-relative folder into a physical path. Export writes its
        // files there and builds matching "ExportFiles/" URLs.
        string virtualPath = HttpContext.Current.Server.MapPath(reportPath);
        string path = virtualPath;
        if (!System.IO.Directory.Exists(path))
        {
            // The access rule below is set only when the folder is first created. An existing
            // folder keeps its current permissions.
            DirectoryInfo directoryInfo = System.IO.Directory.CreateDirectory(path);


            //获取文件系统的访问权限
            var accessControl = new System.Security.AccessControl.DirectorySecurity();
            //添加访问规则
            accessControl.AddAccessRule(new System.Security.AccessControl.FileSystemAccessRule(
                        "IIS_IUSRS", System.Security.AccessControl.FileSystemRights.Modify, System.Security.AccessControl.InheritanceFlags.ContainerInherit,
                      System.Security.AccessControl.PropagationFlags.InheritOnly, System.Security.AccessControl.AccessControlType.Allow));

            //设置访问权限给目录
            directoryInfo.SetAccessControl(accessControl);
        }
        return path;
    }


    /// <summary>
    /// 构造GridView列
    /// </summary>
    /// <returns></returns>

    private List<DataControlField> GetGridViewColumns()
    {
        //构造gridview列 
        List<DataControlField> DcfList = new List<DataControlField>();

        //行号序列
        TemplateFieldEx rowNumCol = new TemplateFieldEx();
        // ColFlag 1 marks this template column as the row number column.
        rowNumCol.ColName = "row_number";
        rowNumCol.HeaderText = "行号";
        rowNumCol.ColFlag = 1;
        rowNumCol.HeaderStyle.Width = Unit.Pixel(35);
        DcfList.Add(rowNumCol);
        BoundFieldEx item_no = new BoundFieldEx();
        item_no.ColName = "item_no";
        item_no.DataField = "item_no";
        item_no.HeaderText = "货号";
        item_no.HeaderStyle.Width = Unit.Pixel(120);
        DcfList.Add(item_no);
        BoundFieldEx item_name = new BoundFieldEx();
        item_name.ColName = "item_name";
        item_name.DataField = "item_name";
        item_name.HeaderText = "品名";
        item_name.HeaderStyle.Width = Unit.Pixel(130);
        DcfList.Add(item_name);
        BoundFieldEx sale_price = new BoundFieldEx();
        sale_price.ColName = "sale_price";
        sale_price.DataField = "sale_price";
        sale_price.HeaderText = "零售价";
        sale_price.HeaderStyle.Width = Unit.Pixel(90);
        sale_price.ItemStyle.HorizontalAlign = HorizontalAlign.Right; 
        // Money formatting and the sale price grant are set on the price column only.
        sale_price.GlobalFormat = GlobalFormatType.Money;
        sale_price.PriceGrant = PriceGrantType.SalePriceGrant;
        DcfList.Add(sale_price);


        return DcfList;
    }

    public void ResetItemDetail( DataTable dt)
    { 
         
        // The general column layout is applied before the data so that the grid binds against it.
        ColumnsSetting.SetGeneralColunms(gvStandard);

        //设置当前页索引;
        gvStandard.CurrentPageIndex = 0;
        // Both page indexes are reset so that a new data set always opens on its first page.
        gvStandard.PageIndex = 0;
        // The table is assigned directly as the source. gvStandard_Bind's paging query is not used
        // on this path.
        gvStandard.DtSource = dt;
        gvStandard.DataTableBing();
    }
}
