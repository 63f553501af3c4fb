/*
 * A web page that lists items per branch and changes their sale state: stop sale, stop buy, retire
 * and recover. The grid gets its rows from gvOrderList_Bind. That method either queries by an
 * imported list of item numbers or calls DataBindGridView, which turns the tree selection and
 * filter controls into quoted branch lists and LIKE fragments for the ItemOutDal queries. Each
 * action handler reads the selected row indexes from hidChkRow and the item and branch cells from
 * the grid. It sends an "item/branch/" string to ItemOutDal, updates combined items per branch,
 * writes an operation log and rebinds through SetDate. Export and print both fetch all rows
 * through DataBindGridView. Export formats those rows with dtFormat into an Excel file, while
 * print keeps them in session for GetPrintObj.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using EVMETOR.Common;
using EVMETOR.ISHOP4.MODEL;
using EVMETOR.ISHOP4.BLL;
using EVMETOR.BM.Export;
using EVMETOR.ISHOP4.DAL;
using EVMETOR.ISHOP4.BLL.ReportBLL;
using Microsoft.Reporting.WebForms;
using System.Configuration;
using System.Web.UI.HtmlControls;
using EVMETOR.WebControl;
using System.IO;
using System.Web.Services;
using System.Data.SqlClient;
using NPOI.HSSF.UserModel;
using NPOI.XSSF.UserModel;
using NPOI.SS.UserModel;
using EVMETOR.ISHOP4.DAL;
using ICSharpCode.SharpZipLib.Zip;
using EvmetorPayCore.WxPay;
using EvmetorPayCore;
using ControlLibrary;
using System.Security.AccessControl;
using EVMETOR.ISHOP4.Common;
using EVMETOR.ISHOP4.BLL.SHBLL;
using System.Text;

public partial class ProCode_Bas_ItemOut : BasePage
{
    /// <summary>
    /// Business-layer objects used to build the category, brand, supplier and year/season trees.
    /// </summary>
    private BDItemClsBll _objItemClsBll = new BDItemClsBll();
    private BDItemInfoBll _objItemInfoBll = new BDItemInfoBll();
    private BDBranchInfoBll _objBranchInfoBll = new BDBranchInfoBll();
    BDBaseCodeBll _objBasecode = new BDBaseCodeBll();
    BDSupcustInfoBll _objSupcustBll = new BDSupcustInfoBll();
    BDItemBrandBll _objItembrandBll = new BDItemBrandBll();

    /// <summary>
    /// Data access object behind every grid query and every state change (retire, stop sale, stop
    /// buy, recover, combined-item flags).
    /// </summary>
    private ItemOutDal _sio = new ItemOutDal();
    /// <summary>
    /// Shared operation-log values; trans_no, modify_type and table_name are passed unchanged to
    /// every PubClass.GetOperLog call on this page.
    /// </summary>
    string trans_no = "商品淘汰及恢复";
    /// <summary>
    /// Log description; the retire and recover handlers set it just before logging.
    /// </summary>
    string description = "";
    string modify_type = "U";
    string modify_values = "";
    string table_name = "t_bd_item_info";
    /// <summary>
    /// Comma-separated, single-quoted item numbers read from an imported sheet. It starts empty on
    /// each request and is restored from ViewState when binding.
    /// </summary>
    private string importCardId = "";
    /// <summary>
    /// True while the grid should be filled from the imported item list instead of the normal
    /// filters; kept in ViewState["isImport"] between postbacks.
    /// </summary>
    private bool isImport;

    /// <summary>
    /// Chooses the log description and value format in SaveLog.
    /// </summary>
    private enum ModuleType
    {
        StopSale = 1,
        StopBuy = 2,
    }

    /// <summary>
    /// Session-backed so the static GetPrintObj web method can read the data set by btnPrint_Click;
    /// HttpContext.Current ties it to the caller's session.
    /// </summary>
    private static object PrintObj
    {
        get { return HttpContext.Current.Session["PrintObj"]; }
        set { HttpContext.Current.Session["PrintObj"] = value; }
    }
    /// <summary>
    /// Runs on every request. It recolours the keyword box for the placeholder hint and, in state
    /// "0", disables every action button except recover.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        if (txtItemNo.Text == "关键字可输入货号、品名、自编码、助记码进行查询")
        {
            txtItemNo.ForeColor = System.Drawing.Color.Silver;
        }
        else
        {
            txtItemNo.ForeColor = System.Drawing.Color.Black;
        }
        // Checked on each postback, not only the first, so the disabled state of the buttons is
        // applied again after every round trip.
        if (rdoItemState.SelectedValue.Trim() == "0")
        {
            btnStop.Disabled = true;
            btnOut.Disabled = true;
            btnStopBuy.Disabled = true;
            btnRecover.Disabled = false;
        }
        if (!this.IsPostBack)
        {
            // 是否启用年份季节  
            if ("1".Equals(PubClass.GetSystemValue(JalviNo.CalteNo.Domain.SystemKeyConstants.FeatureYearSeason)))
            {
                trYearSeason.Visible = true;

                ddlTreeSelect.Items.Add(new ListItem("年份", "3"));
                ddlTreeSelect.Items.Add(new ListItem("季节", "4"));
            }
            // Grid columns are added in code on first load only; later requests rely on view state
            // to keep them.
            List<BoundFieldEx> dfs = GetItemProColumn();
            foreach (BoundFieldEx item in dfs)
            {
                gvOrderList.Columns.Add(item);
            }
            // Pressing Enter in the keyword box clicks the query button on the client.
            txtItemNo.Attributes.Add("onkeydown", "if(event.keyCode==13) document.all." + btnQuery.ClientID + ".click();");
            if (PubClass.GetSystemValue(JalviNo.CalteNo.Domain.SystemKeyConstants.DisabledExport).Equals("1"))
            {
                btnExport.Disabled = true;
            }
            this.BindTree("所有类别");
            gvOrderList.ResetEmptyData();
            // Both date-range pickers default to the month before today through today.
            txtBeginAndEnd.Text = DateTime.Now.AddMonths(-1).ToString("yyyy-MM-dd");
            txtBeginAndEnd.Text2 = DateTime.Now.ToString("yyyy-MM-dd");
            txtPurchaseNum.Text = DateTime.Now.AddMonths(-1).ToString("yyyy-MM-dd");
            txtPurchaseNum.Text2 = DateTime.Now.ToString("yyyy-MM-dd");
            queryShow.Visible = false;
        }
        // Layout scripts are registered on every request so the div heights and fixed header are
        // set again after partial postbacks.
        RegisterJs("SetDivHegith(2, '', 'divQuery');SetDivTreeHeightIn5();", this.Page);
        RegisterJs2("", "SetHeader('div_RootHeader','ctl00_MPContent_gvOrderList', 'divQuery')", this.Page);
    }
    /// <summary>
    /// Builds an Excel file of all matching rows and lets the client download it. It returns early
    /// when export is disabled, the grid is empty, or a demo or no-dongle install lacks
    /// print_demo_use = "1".
    /// </summary>
    protected void btnExport_Click(object sender, EventArgs e)
    {
        if (PubClass.GetSystemValue(JalviNo.CalteNo.Domain.SystemKeyConstants.DisabledExport).Equals("1"))
        {
            Alert("您的系统暂不支持导出功能！", this.Page);
            return;
        }

        if (this.gvOrderList.RowCount == 0)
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

        CommReport QryData = new CommReport();
        PagingBase p = new PagingBase();
        // Expects MenuId in the query string; it gives both the report menu and the title via
        // CommonBLL.GetMenuName.
        string menuId = Request.QueryString["MenuId"].ToString();

        ReportParameter rp1 = new ReportParameter("inoper_id", GVar.OperName);
        ReportParameter rp2 = new ReportParameter("print_title", CommonBLL.GetMenuName(menuId).Trim());
        ReportParameter rp3 = new ReportParameter("searchTime", "");

        ReportParameter[] rps = new ReportParameter[] { rp1, rp2, rp3 };

        // GeAllData asks DataBindGridView for every matching row, not just the current grid page.
        p.GeAllData = true;
        QryData.menuId = menuId;
        QryData.listDf = gvOrderList.Columns;
        QryData.rptParam = rps;
        QryData.dtdata = DataBindGridView(p).ResultDt;

        // The title is read back from rp2, the menu name, and used as the file-name prefix.
        string printHeaderTitle = QryData.rptParam[1].Values[0];

        // The second-level timestamp keeps repeated exports from overwriting each other unless two
        // land in the same second.
        string fileName = printHeaderTitle + DateTime.Now.ToString("yyyy-MM-dd_HHmmss") + ".xls";

        // Reorders, renames, filters and formats the columns to match the visible grid before
        // writing.
        QryData.dtdata = dtFormat(QryData.dtdata, QryData.listDf);
        // savePath is the physical file location; downPath is the URL relative to the application
        // root that the client-side Export script opens.
        string savePath = this.GenerateExportDir() + "\\" + fileName;
        string downPath = "ExportFiles/" + fileName;
       
        JalviNo.CalteNo.Common.ExcelHelper.GenerateExcel(QryData.dtdata, savePath);
        ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), "onrptexport", "<script>Export('" + downPath + "');</script>", false);
    }
    /// <summary>
    /// Returns the physical ExportFiles folder. On first use it creates the folder and grants the
    /// IIS_IUSRS group Modify rights so later exports can write there.
    /// </summary>
    public virtual string GenerateExportDir()
    {
        string dir = System.Web.HttpContext.Current.Server.MapPath("~/ExportFiles");
        if (!Directory.Exists(dir))
        {
            DirectoryInfo dirinfo = Directory.CreateDirectory(dir);
            DirectorySecurity ds = new DirectorySecurity();
            //添加访问权限  
            ds.AddAccessRule(new FileSystemAccessRule("IIS_IUSRS",
            FileSystemRights.Modify, InheritanceFlags.ContainerInherit, PropagationFlags.InheritOnly, AccessControlType.Allow));
            //用这一句才能让这个权限应用到当前文件夹里面.差了好久才找到这个答案.  
            dirinfo.SetAccessControl(ds);
        }

        return dir;
    }

    /// <summary>
    /// Decides whether the current operator may see a price-type column. Operator "1001" always
    /// may. Others need a '1' at the matching position of GVar.PriceRight: index 0 cost, 1 amount
    /// cost, 2 member, 3 UAM, 4 integral, 5 stock-change cost. For example, PriceRight "101000"
    /// allows cost and member prices but hides amount cost. Columns whose PriceGrant matches no
    /// case are allowed.
    /// </summary>
    private bool PriceGrant(DataControlField col)
    {
        bool result = true;
        IDataField field = col as IDataField;

        if (!GVar.OperId.Trim().Equals("1001"))
        {
            switch (field.PriceGrant)
            {
                case PriceGrantType.CostPrice:
                    if (!GVar.PriceRight.Substring(0, 1).Equals("1"))
                    {
                        result = false;
                    }
                    break;
                case PriceGrantType.AmountCost:
                    if (!GVar.PriceRight.Substring(1, 1).Equals("1"))
                    {
                        result = false;
                    }
                    break;
                case PriceGrantType.MemberPrice:
                    if (!GVar.PriceRight.Substring(2, 1).Equals("1"))
                    {
                        result = false;
                    }
                    break;
                case PriceGrantType.UAMPrice:
                    if (!GVar.PriceRight.Substring(3, 1).Equals("1"))
                    {
                        result = false;
                    }
                    break;
                case PriceGrantType.IntegralPrice:
                    if (!GVar.PriceRight.Substring(4, 1).Equals("1"))
                    {
                        result = false;
                    }
                    break;
                case PriceGrantType.StockChangeCost:
                    if (!GVar.PriceRight.Substring(5, 1).Equals("1"))
                    {
                        result = false;
                    }
                    break;
            }
        }
        return result;
    }


    /// <summary>
    /// Turns the query result into an all-string table shaped like the visible grid. The first pass
    /// puts each grid column's data column at the next ordinal and renames it to the header text,
    /// dropping hidden or price-restricted ones. The second pass removes every column the grid does
    /// not show. The third pass copies rows into a string-typed clone and applies display formats.
    /// </summary>
    private DataTable dtFormat(DataTable targetDt, DataControlFieldCollection formatCols)
    {
        List<string> dfHeaders = new List<string>();

        int colIdx = 0;
        foreach (DataControlField item in formatCols)
        {
            BoundFieldEx bf = item as BoundFieldEx;
            if (bf != null && targetDt.Columns.IndexOf(bf.DataField) != -1)
            {
                // SetOrdinal with an increasing colIdx makes the table order follow the grid
                // order. For example, grid columns [row number, 货号, 售价] end up at ordinals 0, 1
                // and 2.
                targetDt.Columns[bf.DataField].SetOrdinal(colIdx++);
                targetDt.Columns[bf.DataField].ColumnName = bf.HeaderText;
                dfHeaders.Add(bf.HeaderText);

                // The column is renamed first and then removed by its new header name, so the
                // rename and the header list stay in step.
                if (!bf.Visible || !PriceGrant(item))
                {
                    targetDt.Columns.Remove(bf.HeaderText);
                    dfHeaders.Remove(bf.HeaderText);
                }
            }
            else
            {
                HyperLinkFieldEx hf = item as HyperLinkFieldEx;
                if (hf != null && targetDt.Columns.IndexOf(hf.DataTextField) != -1)
                {
                    targetDt.Columns[hf.DataTextField].SetOrdinal(colIdx++);
                    targetDt.Columns[hf.DataTextField].ColumnName = hf.HeaderText;
                    dfHeaders.Add(hf.HeaderText);

                    if (!hf.Visible || !PriceGrant(item))
                    {
                        targetDt.Columns.Remove(hf.HeaderText);
                        dfHeaders.Remove(hf.HeaderText);
                    }
                }
                else
                {
                    TemplateFieldEx tf = item as TemplateFieldEx;
                    // A template column flagged 1 stands for the row-number column, which has no
                    // data field; a "行号" column is added in its grid position and filled later.
                    if (tf != null && tf.ColFlag == 1)
                    {
                        dfHeaders.Add(tf.HeaderText);
                        targetDt.Columns.Add("行号").SetOrdinal(colIdx++);

                        if (!tf.Visible || !PriceGrant(item))
                        {
                            targetDt.Columns.Remove(tf.ColName);
                            dfHeaders.Remove(tf.HeaderText);
                        }
                    }
                }
            }
        }

        // The columns are copied into an array first, because removing from DataColumnCollection
        // while enumerating it would throw.
        DataColumn[] removeCols = new DataColumn[targetDt.Columns.Count];
        targetDt.Columns.CopyTo(removeCols, 0);
        foreach (DataColumn col in removeCols)
        {
            // Keeps only the grid headers collected above plus the row-number column.
            if (dfHeaders.IndexOf(col.ColumnName) == -1 && col.ColumnName != "行号")
            {
                targetDt.Columns.Remove(col.ColumnName);
            }
        }

        // Clone copies the schema without rows, so the column types can still be changed to string
        // below.
        DataTable temp = targetDt.Clone();
        temp.Clear();

        foreach (DataColumn col in temp.Columns)
        {
            // All columns become strings so formatted text (dates, fixed decimals) can be stored
            // in place of the typed values.
            col.DataType = typeof(string);
        }

        int i = 1;
        foreach (DataRow row in targetDt.Rows)
        {
            DataRow newRow = temp.NewRow();
            //datarow的itemarrary实际上是datarw.itemarray=datawor.itemarray，也就是值赋值还引用赋值的原因，datarow.itemarray就是指datarow的数据
            newRow.ItemArray = row.ItemArray;
            // Column 0 gets a 1-based sequence number for each row, overwriting whatever value was
            // copied there.
            newRow[0] = i++;
            foreach (DataControlField col in formatCols)
            {
                BoundFieldEx bf = col as BoundFieldEx;
                // Formats a value only when the field is granted, has a format type, still exists
                // in the table and is non-empty; otherwise the copied value stays as the default
                // string conversion.
                if (bf != null && PriceGrant(col) && bf.GlobalFormat != GlobalFormatType.None && targetDt.Columns.Contains(col.HeaderText) && !string.IsNullOrEmpty(row[col.HeaderText].ToString()))
                {
                    newRow[bf.HeaderText] = formatter(row[bf.HeaderText].ToString(),
                        bf.GlobalFormat, bf.GlobalFormatString);
                }
                else
                {
                    HyperLinkFieldEx hf = col as HyperLinkFieldEx;
                    if (hf != null && PriceGrant(col) && hf.GlobalFormat != GlobalFormatType.None && targetDt.Columns.Contains(col.HeaderText) && !string.IsNullOrEmpty(row[col.HeaderText].ToString()))
                    {
                        newRow[hf.HeaderText] = formatter(row[hf.HeaderText].ToString(),
                           hf.GlobalFormat, hf.GlobalFormatString);
                    }
                    else
                    {
                        TemplateFieldEx tf = col as TemplateFieldEx;
                        if (tf != null && PriceGrant(col) && tf.GlobalFormat != GlobalFormatType.None && targetDt.Columns.Contains(col.HeaderText) && !string.IsNullOrEmpty(row[col.HeaderText].ToString()))
                        {
                            newRow[tf.HeaderText] = formatter(row[tf.HeaderText].ToString(), tf.GlobalFormat, tf.GlobalFormatString);
                        }
                    }
                }

            }
            temp.Rows.Add(newRow);
        }

        // AcceptChanges on both tables clears their row states; the string-typed copy is what the
        // caller writes out.
        targetDt.AcceptChanges();
        temp.AcceptChanges();
        return temp;
    }

    /// <summary>
    /// Parses the text and reformats it with formatStr according to the format type. For example,
    /// "12.5" with Decimal2 and "0.00" gives "12.50". Format types not listed return the value
    /// unchanged; text that fails to parse throws FormatException to the caller.
    /// </summary>
    private string formatter(string value, GlobalFormatType type, string formatStr)
    {
        string rtnStr = value;
        switch (type)
        {
            case GlobalFormatType.Date:
                DateTime date = DateTime.Parse(value);
                rtnStr = date.ToString(formatStr);
                if (formatStr.Trim() == "yyyy/MM/dd")
                {
                    rtnStr.Replace("-", "/");
                }
                break;
            case GlobalFormatType.DateTime:
                rtnStr = DateTime.Parse(value).ToString(formatStr);
                break;
            case GlobalFormatType.Decimal:
            case GlobalFormatType.Decimal2:
            case GlobalFormatType.Decimal3:
            case GlobalFormatType.Decimal4:
            case GlobalFormatType.Decimal6:
                rtnStr = decimal.Parse(value).ToString(formatStr);
                break;
        }

        return rtnStr;
    }

    /// <summary>
    /// Same guards and data fetch as export, but unformatted. The report object goes into session
    /// under "pintQryData" and the rows into PrintObj as JSON; the client Print() script then runs.
    /// </summary>
    protected void btnPrint_Click(object sender, EventArgs e)
    {
        if (this.gvOrderList.RowCount == 0)
        {
            Alert("当前列表无数据，不能打印！", this.Page);
            return;
        }

        if (GVar.IsDemo||GVar.IsNoneDog)
        {
            if (PubClass.GetSystemValue("print_demo_use") != "1")
            {
                ScriptManager.RegisterStartupScript(this, this.GetType(), "commprint", "<script>alert('演示版或无锁状态下,不支持打印功能！');</script>", false);
                return;
            }
        }
        CommReport QryData = new CommReport();
        string menuId = Request.QueryString["MenuId"].ToString();

        ReportParameter rp1 = new ReportParameter("inoper_id", GVar.OperName);
        ReportParameter rp2 = new ReportParameter("print_title", CommonBLL.GetMenuName(menuId).Trim());
        ReportParameter rp3 = new ReportParameter("searchTime", "");
        ReportParameter[] rps = new ReportParameter[] { rp1, rp2, rp3 };

        PagingBase p = new PagingBase();
        p.GeAllData = true;
        QryData.menuId = menuId;
        QryData.listDf = gvOrderList.Columns;
        QryData.rptParam = rps;
        QryData.dtdata = DataBindGridView(p).ResultDt;
        Session.Add("pintQryData", QryData);
        PrintObj = QryData.dtdata.ToJson();
        ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), "onrptprint", "<script>Print()</script>", false);
    }
    /// <summary>
    /// Page method with session access that returns the JSON stored by the last print in the
    /// caller's session, or null if nothing has been printed yet.
    /// </summary>
    [WebMethod(EnableSession = true)]
    public static object GetPrintObj()
    {
        return PrintObj;
    }

    /// <summary>
    /// Clears the placeholder hint from the keyword box, leaves import mode and requeries from the
    /// first page. strQurey is set to "1" on both paths.
    /// </summary>
    protected void btnQuery_Click(object sender, EventArgs e)
    {
        if (txtItemNo.Text == "关键字可输入货号、品名、自编码、助记码进行查询" || txtItemNo.Text.Trim() == "")
        {
            txtItemNo.Text = "";
            strQurey = "1";
        }
        if (txtItemNo.Text != "关键字可输入货号、品名、自编码、助记码进行查询")
        {
            strQurey = "1";


        }
        // Writing isImport to ViewState makes gvOrderList_Bind use the normal filters again on
        // this and later binds.
        isImport = false;
        ViewState["isImport"] = isImport;
        gvOrderList.CurrentPageIndex = 0;
        gvOrderList.DataTableBing();

    }

    /// <summary>
    /// Opens the column-settings window for this menu with settings type 1 and key "ItemOut";
    /// btnQuery's client id is passed along with it.
    /// </summary>
    protected void btnSet_Click(object sender, EventArgs e)
    {
        string menuId = Request.QueryString["menuId"].ToString();
        int sType = 1;
        OpenColumnsSettingWindow(menuId, sType, GVar.OperId, gvOrderList, this.Page, btnQuery.ClientID, "ItemOut");
    }
    /// <summary>
    /// Retires the selected items per branch. A row is retired only when its stock is zero and
    /// GetStockQty also returns zero. An item that itemCombExists reports as part of a combination
    /// is skipped and reported. Combined-state "4" items are also queued for a combined-item flag
    /// update. After the data call it reports which items were skipped, logs and rebinds.
    /// </summary>
    protected void btnOut_Click(object sender, EventArgs e)
    {
        // hidChkRow holds comma-separated selections; only the text before '#' is used, as the
        // grid row index.
        string hidChk = hidChkRow.Text.Trim();

        if (hidChk.Length == 0)
        {
            Alert("您没有选择任何需要淘汰的商品！", this.Page);
            return;
        }

        // A selection that contains "on" instead of row indexes is rejected before any row is
        // read.
        if (hidChk.IndexOf("on") != -1)
        {
            Alert("请重新选择商品！", this.Page);
            return;
        }

        PCPriceFlowMasterBll pricefolBll = new PCPriceFlowMasterBll();
        if (hidChk.StartsWith(","))
        {
            hidChk = hidChk.Substring(1);
        }
        string trade_version = PubClass.GetSystemValue("TradeVersions");
        string[] chkList = hidChk.Split(new char[] { ',' });
        string hideItemText = "";
        string hideItemText2 = "";
        string hideItemsNozero = "";
        StringBuilder sbSaleTimZero = new StringBuilder();  // 保存状态为单次销售的
        Dictionary<string, StringBuilder> combineItems = new Dictionary<string, StringBuilder>();
        string branchStr = string.Empty;
        string itemStr = string.Empty;

        BDItemElementBll itembll = new BDItemElementBll();
        BDItemInfoBll itemBll = new BDItemInfoBll();
        string modify_values = "";
        for (int i = 0; i < chkList.Length; i++)
        {
            int chckedId = SIString.TryInt(chkList[i].Split(new[] { '#' })[0]);
            int item_no = this.gvOrderList.GetColIndex("item_no");
            int branch_no = this.gvOrderList.GetColIndex("branch_no");
            int stock_qty = this.gvOrderList.GetColIndex("stock_qty");
            // "&nbsp;" is how an empty bound cell renders, so rows without an item number are
            // ignored.
            if (this.gvOrderList.Rows[chckedId].Cells[item_no].Text != "&nbsp;")
            {
                // Rows whose displayed stock is non-zero are not retired; they are listed as
                // "门店：branch货号：item/" in hideItemText2 for the final message.
                if (SIString.TryInt(this.gvOrderList.Rows[chckedId].Cells[stock_qty].Text) != 0)
                {
                    if ((this.gvOrderList.Rows[chckedId].Cells[item_no].Text.Trim() != "") && (this.gvOrderList.Rows[chckedId].Cells[branch_no].Text.Trim() != ""))
                    {
                        hideItemText2 += "门店：" + this.gvOrderList.Rows[chckedId].Cells[branch_no].Text.Trim() + "货号："
                                        + this.gvOrderList.Rows[chckedId].Cells[item_no].Text.Trim() + "/";
                    }
                }
                else
                {

                    if ((this.gvOrderList.Rows[chckedId].Cells[item_no].Text.Trim() != "") && (this.gvOrderList.Rows[chckedId].Cells[branch_no].Text.Trim() != ""))
                    {
                        branchStr = this.gvOrderList.Rows[chckedId].Cells[branch_no].Text.Trim();
                        itemStr = this.gvOrderList.Rows[chckedId].Cells[item_no].Text.Trim();
                        // Stock is checked again through the price-flow layer, so a row that shows
                        // zero in the grid but has stock recorded elsewhere is still kept.
                        decimal cost_price = pricefolBll.GetStockQty(itemStr.Trim(), branchStr);

                        if (cost_price != 0)
                        {
                            hideItemText2 += "门店：" + this.gvOrderList.Rows[chckedId].Cells[branch_no].Text.Trim() + "货号："
                                        + this.gvOrderList.Rows[chckedId].Cells[item_no].Text.Trim() + "/";
                        }
                        else
                        {
                            DataTable dt = itemBll.GetItemInfoByItem(itemStr);
                            if (dt.Rows.Count > 0)
                            {
                                string CombineSta = dt.Rows[0]["combine_sta"].ToString();
                                switch (CombineSta)
                                {
                                    // 如果是第二和第三种绑定，线上线下都不能绑定
                                    case "4":
                                        // Only combined-state "4" items with no combination
                                        // membership are queued for the combined-item flag update,
                                        // grouped per branch.
                                        if (string.IsNullOrEmpty(itembll.itemCombExists(itemStr)))
                                        {
                                            sbSaleTimZero.Append(itemStr + ",");
                                            AddCombineItem(combineItems, branchStr, itemStr);
                                        }
                                        break;
                                }

                            }
                            string count = itembll.itemCombExists(itemStr);
                            if (!string.IsNullOrEmpty(count))
                            {
                                // Items that are part of a combination are collected for the
                                // message and left out of the retire list.
                                hideItemsNozero += "货号：" + itemStr + "/";
                            }
                            else
                            {

                                modify_values += dt.Rows[0]["item_name"].ToString() + ",";
                                // Eligible rows are added as "item/branch/". For example, item
                                // 1001 in branch 01 and item 1002 in branch 02 give
                                // "1001/01/1002/02/".
                                hideItemText += this.gvOrderList.Rows[chckedId].Cells[item_no].Text.Trim() + "/" + this.gvOrderList.Rows[chckedId].Cells[branch_no].Text.Trim() + "/";
                            }
                        }
                    }
                }
            }
        }
        // Nothing eligible: tells the user about combination items if there were any, otherwise
        // gives the general no-selection/non-zero-stock message.
        if (hideItemText.Length == 0)
        {
            if (hideItemsNozero.Length > 0)
            {
                Alert("存在以下商品[" + hideItemsNozero + "]的成分商品，需解绑然后再进行停售或者淘汰！", this.Page);
                return;
            }
            Alert("你选择了库存量不为0的商品，或没有选择任何需要淘汰的商品！", this.Page);
            return;
        }

        if (_sio.OutItem(hideItemText))
        {
            // 商品淘汰更改绑定状态
            if (sbSaleTimZero.Length > 0)
            {
                foreach (KeyValuePair<string, StringBuilder> kv in combineItems)
                {
                    // After a successful retire, each branch's queued combined items get flag
                    // arguments "2" and "0", with the trailing comma trimmed.
                    _sio.UpdateCombineItemSaleFlag(kv.Key, kv.Value.ToString().TrimEnd(','), "2", "0");
                }
            }

            // Length above 1 means at least one row was skipped for stock. In that case the
            // message lists those rows and no operation log is written.
            if (hideItemText2.Length > 1)
            {
                if (hideItemsNozero.Length > 1)
                {
                    Alert("商品淘汰成功！存在以下商品[" + hideItemText2 + "]库存不为0，所以未被淘汰！存在以下商品[" + hideItemsNozero + "]的成分商品，需解绑然后再进行停售或者淘汰！！", this.Page);
                }
                else
                {
                    Alert("商品淘汰成功！存在以下商品[" + hideItemText2 + "]库存不为0，所以未被淘汰！", this.Page);
                }
            }
            else
            {
                if (hideItemsNozero.Length > 1)
                {
                    description = "商品淘汰成功";
                    // Drops the trailing comma from the collected item names before writing the
                    // log entry.
                    modify_values = modify_values.Substring(0, modify_values.Length - 1);
                    modify_values = "淘汰商品：" + modify_values;
                    PubClass.GetOperLog(trans_no, description, modify_type, modify_values, table_name, "后台数据库日志");
                    Alert("商品淘汰成功！存在以下商品[" + hideItemsNozero + "]的成分商品，需解绑然后再进行停售或者淘汰！！", this.Page);
                }
                else
                {
                    description = "商品淘汰成功";
                    modify_values = modify_values.Substring(0, modify_values.Length - 1);
                    modify_values = "淘汰商品：" + modify_values;
                    PubClass.GetOperLog(trans_no, description, modify_type, modify_values, table_name, "后台数据库日志");
                    Alert("商品淘汰成功！", this.Page);
                }
            }

        }
        else
        {
            description = "商品淘汰失败";
            modify_values = modify_values.Substring(0, modify_values.Length - 1);
            modify_values = "恢复商品：" + modify_values;
            PubClass.GetOperLog(trans_no, description, modify_type, modify_values, table_name, "后台数据库日志");
            Alert("商品淘汰失败！", this.Page);
        }

        // Rebinds and clears the selection so stale row indexes are not applied to the refreshed
        // rows.
        SetDate();
    }
    /// <summary>
    /// Stops sale for the selected item/branch rows. If any selected row's sale_flag cell is not
    /// "正常", the whole action stops before any update. Combined-state "4" items are queued per
    /// branch without the combination-membership check used when retiring.
    /// </summary>
    protected void btnStop_Click(object sender, EventArgs e)
    {
        string hidChk = hidChkRow.Text.Trim();

        if (hidChk.Length == 0)
        {
            Alert("您没有选择任何需要停售的商品！", this.Page);
            return;
        }

        if (hidChk.IndexOf("on") != -1)
        {
            Alert("请重新选择商品！", this.Page);
            return;
        }
        if (hidChk.StartsWith(","))
        {
            hidChk = hidChk.Substring(1);
        }
        string[] chkList = hidChk.Split(new char[] { ',' });
        string hideItemText = "";
        StringBuilder sbSaleTimZero = new StringBuilder();
        Dictionary<string, StringBuilder> combineItems = new Dictionary<string, StringBuilder>();
        string branch_no = string.Empty;
        BDItemInfoBll itemBll = new BDItemInfoBll();
        for (int i = 0; i < chkList.Length; i++)
        {
            int chckedId = SIString.TryInt(chkList[i].Split(new[] { '#' })[0]);
            int item_no = this.gvOrderList.GetColIndex("item_no");
            int branch_nos = this.gvOrderList.GetColIndex("branch_no");
            int stock_qty = this.gvOrderList.GetColIndex("stock_qty");
            // Both the item and branch cells must be non-empty for the row to count.
            if (this.gvOrderList.Rows[chckedId].Cells[item_no].Text != "&nbsp;" && this.gvOrderList.Rows[chckedId].Cells[branch_nos].Text != "&nbsp;")
            {

                int sale = this.gvOrderList.GetColIndex("sale_flag");
                if (this.gvOrderList.Rows[chckedId].Cells[sale].Text.Trim() != "正常")
                {
                    Alert("该状态下的商品，禁止操作！", this.Page);
                    return;
                }
                branch_no = this.gvOrderList.Rows[chckedId].Cells[branch_nos].Text.Trim();
                string item = this.gvOrderList.Rows[chckedId].Cells[item_no].Text.Trim();
                DataTable dt = itemBll.GetItemInfoByItem(item);
                if (dt.Rows.Count > 0)
                {
                    string CombineSta = dt.Rows[0]["combine_sta"].ToString();
                    switch (CombineSta)
                    {
                        // 如果是第二和第三种绑定，线上线下都不能绑定
                        case "4":
                            sbSaleTimZero.Append(item + ",");
                            AddCombineItem(combineItems, branch_no, item);
                            break;
                    }

                }
                hideItemText += this.gvOrderList.Rows[chckedId].Cells[item_no].Text.Trim() + "/" + this.gvOrderList.Rows[chckedId].Cells[branch_nos].Text.Trim() + "/";
            }
        }
        if (hideItemText.Length == 0)
        {
            Alert("您没有选择任何需要停售的商品！", this.Page);
            return;
        }

        if (_sio.StopItem(hideItemText))
        {

            // 成分商品停售
            if (sbSaleTimZero.Length > 0)
            {
                foreach (KeyValuePair<string, StringBuilder> kv in combineItems)
                {
                    // Combined items for each branch get flag arguments "1" and "0" after a
                    // successful stop-sale.
                    _sio.UpdateCombineItemSaleFlag(kv.Key, kv.Value.ToString().TrimEnd(','), "1", "0");
                }
            }

            // Logs the stop-sale through SaveLog, which splits the "item/branch/" string into
            // labelled values.
            SaveLog(ModuleType.StopSale, hideItemText);
            Alert("商品停售成功！", this.Page);
        }
        else
        {
            Alert("商品停售失败！", this.Page);
        }

        SetDate();
    }
    /// <summary>
    /// Stops buying for the selected rows. It follows the same validation and combined-item
    /// grouping as btnStop_Click, but calls StopBuyItem and uses flag argument "3".
    /// </summary>
    protected void btnStopBuy_Click(object sender, EventArgs e)
    {
        string hidChk = hidChkRow.Text.Trim();

        if (hidChk.Length == 0)
        {
            Alert("您没有选择任何需要停购的商品！", this.Page);
            return;
        }

        if (hidChk.IndexOf("on") != -1)
        {
            Alert("请重新选择商品！", this.Page);
            return;
        }
        if (hidChk.StartsWith(","))
        {
            hidChk = hidChk.Substring(1);
        }
        string branchNo = string.Empty;
        string[] chkList = hidChk.Split(new char[] { ',' });
        string hideItemText = "";
        StringBuilder sbSaleTimZero = new StringBuilder();
        Dictionary<string, StringBuilder> combineItems = new Dictionary<string, StringBuilder>();
        BDItemInfoBll itemBll = new BDItemInfoBll();
        for (int i = 0; i < chkList.Length; i++)
        {
            int chckedId = SIString.TryInt(chkList[i].Split(new[] { '#' })[0]);
            int item_no = this.gvOrderList.GetColIndex("item_no");
            int stock_qty = this.gvOrderList.GetColIndex("stock_qty");
            int branch_no = this.gvOrderList.GetColIndex("branch_no");
            if (this.gvOrderList.Rows[chckedId].Cells[item_no].Text != "&nbsp;" && this.gvOrderList.Rows[chckedId].Cells[branch_no].Text != "&nbsp;")
            {

                int sale = this.gvOrderList.GetColIndex("sale_flag");
                if (this.gvOrderList.Rows[chckedId].Cells[sale].Text.Trim() != "正常")
                {
                    Alert("该状态下的商品，禁止操作！", this.Page);
                    return;
                }
                branchNo = this.gvOrderList.Rows[chckedId].Cells[branch_no].Text.Trim();
                string item = this.gvOrderList.Rows[chckedId].Cells[item_no].Text.Trim();
                DataTable dt = itemBll.GetItemInfoByItem(item);
                if (dt.Rows.Count > 0)
                {
                    string CombineSta = dt.Rows[0]["combine_sta"].ToString();
                    switch (CombineSta)
                    {
                        // 如果是第二和第三种绑定，线上线下都不能绑定
                        case "4":
                            sbSaleTimZero.Append(item + ",");
                            AddCombineItem(combineItems, branchNo, item);
                            break;
                    }

                }
                hideItemText += this.gvOrderList.Rows[chckedId].Cells[item_no].Text.Trim() + "/" + this.gvOrderList.Rows[chckedId].Cells[branch_no].Text.Trim() + "/";
            }
        }
        if (hideItemText.Length == 0)
        {
            Alert("您没有选择任何需要停购的商品！", this.Page);
            return;
        }

        // Combined items are updated only when StopBuyItem reports success.
        if (_sio.StopBuyItem(hideItemText))
        { // 成分商品停购
            if (sbSaleTimZero.Length > 0)
            {
                foreach (KeyValuePair<string, StringBuilder> kv in combineItems)
                {
                    _sio.UpdateCombineItemSaleFlag(kv.Key, kv.Value.ToString().TrimEnd(','), "3", "0");
                }
            }
            SaveLog(ModuleType.StopBuy, hideItemText);
            Alert("商品停购成功！", this.Page);
        }
        else
        {
            Alert("商品停购失败！", this.Page);
        }

        SetDate();
    }
    /// <summary>
    /// Selecting a tree node resets the keyword box to the placeholder hint, clears hidItemN0 and
    /// strQurey, and records the node value in hidParentCls before requerying from the first page.
    /// </summary>
    protected void TVItem_clsno_SelectedNodeChanged(object sender, EventArgs e)
    {
        this.txtItemNo.Text = "关键字可输入货号、品名、自编码、助记码进行查询";
        this.txtItemNo.ForeColor = System.Drawing.Color.Silver;
        hidItemN0.Text = "";
        strQurey = string.Empty;
        if (TVItemType.SelectedNode.ChildNodes != null)
        {
            hidParentCls.Text = TVItemType.SelectedNode.Value;
        }
        else if (TVItemType.SelectedNode.Parent != null)
        {
            hidParentCls.Text = TVItemType.SelectedNode.Parent.Value;
        }

        gvOrderList.CurrentPageIndex = 0;
        gvOrderList.DataTableBing();

    }

    /// <summary>
    /// Rebuilds the filter tree under a root with an empty value. DataBindGridView treats an empty
    /// value as "no tree filter". The dropdown picks the dimension: "0" class, "1" brand, "2"
    /// supplier, "3" year (code type S8), "4" season (code type S9).
    /// </summary>
    private void BindTree(string ddlValue)
    {
        TVItemType.Nodes.Clear();
        TreeNode TopNode = new TreeNode(ddlValue, "");
        TopNode.Expanded = true;
        TVItemType.Nodes.Add(TopNode);

        if (ddlTreeSelect.SelectedValue == "0")
        {
            this.BindTreeByClass(TopNode);
        }
        else if (ddlTreeSelect.SelectedValue == "1")
        {
            this.BindTreeByBrand(TopNode);
        }
        else if (ddlTreeSelect.SelectedValue == "2")
        {
            this.BindTreeBySupplier(TopNode);
        }
        else if (ddlTreeSelect.SelectedValue == "3")
        {
            this.BindTreeByYearSeason(TopNode, "S8");
        }
        else if (ddlTreeSelect.SelectedValue == "4")
        {
            this.BindTreeByYearSeason(TopNode, "S9");
        }
        // Resets the grid to its first page; the grid is not rebound here.
        gvOrderList.CurrentPageIndex = 0;
    }

    /// <summary>
    /// Adds one level of base codes of the given type as "[code]name" nodes. DataBindGridView
    /// filters year and season by the text after ']'.
    /// </summary>
    private void BindTreeByYearSeason(TreeNode TopNode, string typeNo)
    {
        DataTable dt = _objBasecode.SelectByTypeNoAndCodeId(typeNo, string.Empty);

        foreach (DataRow dr in dt.Rows)
        {
            TreeNode subNode = new TreeNode();
            subNode.Text = "[" + dr["code_id"].ToString().Trim() + "]" + dr["code_name"].ToString();
            subNode.Value = dr["code_id"].ToString().Trim();
            subNode.Expanded = true;
            TopNode.ChildNodes.Add(subNode);
        }
    }

    /// <summary>
    /// Adds the suppliers visible to the operator. When supitem_ctrl is "1", a SupNo query value
    /// further limits the list to that supplier.
    /// </summary>
    private void BindTreeBySupplier(TreeNode TopNode)
    {
        string supend = "";
        if (PubClass.GetSystemValue("supitem_ctrl").Trim() == "1")
        {
            if (!string.IsNullOrEmpty(Request.QueryString["SupNo"]))
            {
                supend = Request.QueryString["SupNo"].ToString().Trim();
            }
        }
        Dictionary<string, string> conditions = new Dictionary<string, string>();
        // The condition dictionary carries the operator's data-grant filters plus the login
        // branch, operator and trade context that SelectSupByBranch filters on.
        this.GetDataGrantConditions(ref conditions);
        conditions.Add("LoginBranchNo", GVar.LoginBranchNo);
        conditions.Add("OperId", GVar.OperId);
        conditions.Add("IsAreaOper", GVar.IsAreaOper.ToString());
        conditions.Add("IsBranchLeague", GVar.IsBranchLeague.ToString());
        conditions.Add("BranchHeader", GVar.BranchHeader);
        conditions.Add("TradeType", GVar.TradeType);

        DataTable dtSupplier = _objSupcustBll.SelectSupByBranch(supend, conditions);
        foreach (DataRow dr in dtSupplier.Rows)
        {
            TreeNode subNode = new TreeNode();
            subNode.Text = "[" + dr["supcust_no"].ToString().Trim() + "]" + dr["sup_name"].ToString();
            subNode.Value = dr["supcust_no"].ToString().Trim();
            subNode.Expanded = true;
            TopNode.ChildNodes.Add(subNode);
        }
    }
    /// <summary>
    /// Top-level brands come from the operator's own grant when DataGrantType is "0", otherwise
    /// from the brand grant list with an empty parent; each brand's sub-brands are added
    /// recursively.
    /// </summary>
    private void BindTreeByBrand(TreeNode TopNode)
    {
        DataTable dtItemBrand;
        if (GVar.DataGrantType == "0")
        {
            dtItemBrand = _objItembrandBll.SelectBrandByOperDataGrant(GVar.OperId);
        }
        else
        {
            dtItemBrand = _objItembrandBll.SelectBrandList(GVar.ItemBrandDataGrant, "");
        }
        foreach (DataRow dr in dtItemBrand.Rows)
        {
            TreeNode subNode = new TreeNode();
            subNode.Text = "[" + dr["item_brand"].ToString().Trim() + "]" + dr["item_brandname"].ToString();
            subNode.Value = dr["item_brand"].ToString().Trim();
            subNode.Expanded = false;
            TreeBindChildDataByBrand(subNode);
            TopNode.ChildNodes.Add(subNode);
        }
    }

    private void TreeBindChildDataByBrand(TreeNode tn)
    {
        DataTable dtBrand = _objItembrandBll.SelectBrandList(GVar.ItemBrandDataGrant, tn.Value);
        foreach (DataRow dr in dtBrand.Rows)
        {
            TreeNode subNode = new TreeNode();
            subNode.Text = "[" + dr["item_brand"].ToString().Trim() + "]" + dr["item_brandname"].ToString().Trim();
            subNode.Value = dr["item_brand"].ToString().Trim();
            subNode.Expanded = false;
            TreeBindChildsDataByBrand(subNode);
            tn.ChildNodes.Add(subNode);
        }
    }
    /// <summary>
    /// Recurses until a brand has no children, so the tree's depth follows the stored parent links.
    /// </summary>
    private void TreeBindChildsDataByBrand(TreeNode tn)
    {
        DataTable dtBrand = _objItembrandBll.SelectBrandList(GVar.ItemBrandDataGrant, tn.Value);

        foreach (DataRow dr in dtBrand.Rows)
        {
            TreeNode subNode = new TreeNode();
            subNode.Text = "[" + dr["item_brand"].ToString().Trim() + "]" + dr["item_brandname"].ToString().Trim();
            subNode.Value = dr["item_brand"].ToString().Trim();
            subNode.Expanded = false;
            TreeBindChildsDataByBrand(subNode);
            tn.ChildNodes.Add(subNode);
        }
    }
    /// <summary>
    /// Top-level categories come from the operator's grant when DataGrantType is "1", otherwise
    /// from the category grant list with an empty parent. Subcategories are added recursively, the
    /// same way as for brands.
    /// </summary>
    private void BindTreeByClass(TreeNode TopNode)
    {
        DataTable dtItemCls;
        if (GVar.DataGrantType == "1")
        {
            dtItemCls = _objItemClsBll.SelectClsByOperDataGrant(GVar.OperId);
        }
        else
        {
            dtItemCls = _objItemClsBll.SelectByParentNo("", GVar.ItemClsDataGrant);
        }
        foreach (DataRow dr in dtItemCls.Rows)
        {
            TreeNode subNode = new TreeNode();
            subNode.Text = "[" + dr["Item_clsno"].ToString().Trim() + "]" + dr["Item_clsname"].ToString();
            subNode.Value = dr["Item_clsno"].ToString().Trim();
            subNode.Expanded = false;
            TreeBindChildDataByClass(subNode);
            TopNode.ChildNodes.Add(subNode);
        }
    }

    private void TreeBindChildDataByClass(TreeNode tn)
    {
        DataTable dt = new DataTable();
        dt = _objItemClsBll.SelectByParentNo(tn.Value, GVar.ItemClsDataGrant);
        foreach (DataRow dr in dt.Rows)
        {
            TreeNode subNode = new TreeNode();
            subNode.Text = "[" + dr["Item_clsno"].ToString().Trim() + "]" + dr["Item_clsname"].ToString().Trim();
            subNode.Value = dr["Item_clsno"].ToString().Trim();
            subNode.Expanded = false;
            TreeBindChildsDataByClass(subNode);
            tn.ChildNodes.Add(subNode);
        }
    }
    /// <summary>
    /// Recurses until SelectByParentNo returns no rows for a node.
    /// </summary>
    private void TreeBindChildsDataByClass(TreeNode tn)
    {
        DataTable dt = new DataTable();
        dt = _objItemClsBll.SelectByParentNo(tn.Value, GVar.ItemClsDataGrant);
        foreach (DataRow dr in dt.Rows)
        {
            TreeNode subNode = new TreeNode();
            subNode.Text = "[" + dr["Item_clsno"].ToString().Trim() + "]" + dr["Item_clsname"].ToString().Trim();
            subNode.Value = dr["Item_clsno"].ToString().Trim();
            subNode.Expanded = false;
            TreeBindChildsDataByClass(subNode);
            tn.ChildNodes.Add(subNode);
        }
    }


    /// <summary>
    /// Grid data source callback. It loads the column settings and paging, then queries by the
    /// imported list only when both import keys are in ViewState and isImport is true. The query
    /// uses the stored quoted branch list and the sale-flag checkboxes.
    /// </summary>
    protected void gvOrderList_Bind()
    {
        ColumnsSetting.GetSettings(Request["menuId"].Trim(), 1, GVar.OperId, this.gvOrderList);
        PagingBase p = ColumnsSetting.GetPagingModel(this.gvOrderList);

        if (ViewState["isImport"] != null && ViewState["importCardId"] != null)
        {
            isImport = (bool)ViewState["isImport"];
            importCardId = ViewState["importCardId"].ToString();
            string sta = rdoItemState.SelectedValue.Trim();
            // The sale-flag list always includes '0' and adds '3' and/or '1' from the two
            // checkboxes, as in DataBindGridView.
            string saleFlag = "'0'";
            if (chkTG.Checked)
            {
                saleFlag += ",'3'";
            }
            if (chkTS.Checked)
            {
                saleFlag += ",'1'";
            }

            if (isImport)
            {

                p = _sio.GetItemsByImportNo(p, importCardId, branchList, saleFlag, sta);
            }
            else
            {
                p = DataBindGridView(p);
            }
        }
        else
        {
            p = DataBindGridView(p);
        }


        DataTable dt = p.ResultDt;
        // isclear is set when the state radio changes, so that one bind shows an empty grid with
        // zero rows; the flag is then reset.
        bool isclear = Convert.ToBoolean(ViewState["isclear"]);
        if (isclear == true)
        {
            if (dt != null) { dt.Clear(); }

            ViewState["isclear"] = false;
            p.RowCount = 0;
        }
        // Registers the page's select-all checkbox, then hands the paging result back to the grid.
        SetPagingModelCheckAll(p, "chkItem");
        ColumnsSetting.SetPagingModel(p, this.gvOrderList);
    }


    public void btnRefresh_Click(object sender, EventArgs e)
    {
        gvOrderList.DataTableBing();
    }
    /// <summary>
    /// Requires a branch selection. It rebinds and then clears hidChkRow, because the old row
    /// indexes would point at different rows after the refresh.
    /// </summary>
    public void SetDate()
    {
        if (txtBranchList.Text.Equals(string.Empty))
        {
            Alert("请选择机构！", this.Page);
            return;
        }
        gvOrderList.DataTableBing();
        hidChkRow.Text = "";
    }

    /// <summary>
    /// Doubles single quotes so a value can sit inside a quoted SQL literal, e.g. a'b becomes a''b;
    /// null is returned as is.
    /// </summary>
    private static string EscapeSql(string value)
    {
        return value == null ? value : value.Replace("'", "''");
    }

    /// <summary>
    /// Groups item numbers by branch as comma-terminated lists. For example, (01,A), (01,B), (02,C)
    /// give {01: "A,B,", 02: "C,"}; callers trim the last comma.
    /// </summary>
    private static void AddCombineItem(Dictionary<string, StringBuilder> map, string branch, string item)
    {
        if (!map.ContainsKey(branch))
        {
            map[branch] = new StringBuilder();
        }
        map[branch].Append(item + ",");
    }

    /// <summary>
    /// 数据源Function
    /// </summary>
    public PagingBase DataBindGridView(PagingBase pageModel)
    {

        //查询特殊字符串处理
        string itemnoQuery = txtItemNo.Text.Trim();
        // Without a branch selection it alerts and returns the paging model untouched, so the grid
        // gets no new rows.
        string branchnoQuery = this.txtBranchList.Text.ToString().Trim();
        if (branchnoQuery.Equals(string.Empty))
        {
            Alert("请选择机构！", this.Page);
            return pageModel;
        }

        string itemnoIndex = "";
        string supnoIndex = "";
        string brandIndex = "";
        string yearIndex = string.Empty;
        string seasonIndex = string.Empty;
        string keyValue;
        string keyText;
        // The root node has an empty value and clears the tree filter. For other nodes the text
        // after ']' is kept: "[A]name" becomes "name".
        if (TVItemType.SelectedNode != null)
        {
            keyValue = TVItemType.SelectedNode.Value.Trim();
            keyText = TVItemType.SelectedNode.Text.Trim();
            if (string.IsNullOrEmpty(keyValue))
            {
                keyText = string.Empty;
            }
            else if (keyText.IndexOf(']') > -1)
            {
                keyText = keyText.Substring(keyText.IndexOf(']') + 1);
            }

            if (ddlTreeSelect.SelectedValue == "0")
            {
                itemnoIndex = keyValue;
            }
            else if (ddlTreeSelect.SelectedValue == "1")
            {
                brandIndex = keyValue;
            }
            else if (ddlTreeSelect.SelectedValue == "2")
            {
                supnoIndex = keyValue;
            }
            else if (ddlTreeSelect.SelectedValue == "3")
            {
                // Year and season filter by the node's name text, while category, brand and
                // supplier filter by its code value.
                yearIndex = keyText;
            }
            else if (ddlTreeSelect.SelectedValue == "4")
            {
                seasonIndex = keyText;
            }
        }

        string timeStr = string.Empty;
        string purchaseNum = string.Empty;
        // The sales-quantity filter becomes "begin|end|qty" only with both dates set and a
        // positive quantity. A non-numeric quantity throws inside int.Parse and leaves the filter
        // empty.
        if (chkSaleNum.Checked)
        {
            try
            {

                if (!string.IsNullOrEmpty(this.txtBeginAndEnd.Text.Trim()) && !string.IsNullOrEmpty(this.txtBeginAndEnd.Text2.Trim()) && int.Parse(this.txtSaleNum.Text) > 0)
                {

                    timeStr = this.txtBeginAndEnd.Text.Trim() + "|" + this.txtBeginAndEnd.Text2.Trim() + "|" + this.txtSaleNum.Text.Trim();
                }
            }
            catch (Exception)
            {
                timeStr = string.Empty;
            }
        }

        if (chkPurchaseNum.Checked)
        {
            if (!string.IsNullOrEmpty(this.txtPurchaseNum.Text.Trim()) && !string.IsNullOrEmpty(this.txtPurchaseNum.Text2.Trim()))
            {
                purchaseNum = this.txtPurchaseNum.Text.Trim() + "|" + this.txtPurchaseNum.Text2.Trim();
            }
        }

        if (itemnoQuery == "关键字可输入货号、品名、自编码、助记码进行查询")
        {
            itemnoQuery = "";
        }
        bool StockNotNil = chkStockNotNil.Checked;

        // Turns the pipe-separated branch selection into a quoted, escaped SQL list, e.g. "01|02"
        // gives "'01','02'". A single branch, or a string starting with '|', is quoted as one
        // value.
        if (branchnoQuery.IndexOf('|') > 0)
        {
            string str = string.Empty;
            string[] branchSplit = branchnoQuery.Split(new char[] { '|' });
            for (int i = 0; i < branchSplit.Length; i++)
            {
                if (i == branchSplit.Length - 1)
                {
                    str = str + "'" + EscapeSql(branchSplit[i]) + "'";
                }
                else
                {
                    str = str + "'" + EscapeSql(branchSplit[i]) + "',";
                }
            }
            branchnoQuery = str;
        }
        else
        {
            branchnoQuery = "'" + EscapeSql(branchnoQuery) + "'";
        }



        branchnoQuery.TrimEnd(',');

        // Each filter box adds an " and column like 'value%' " prefix match, with the value
        // escaped.
        StringBuilder search_cond = new StringBuilder();
        if (ucCls.objNo.Text.Trim() != "")
        {
            search_cond.Append("  and a.item_clsno like '" + EscapeSql(ucCls.objNo.Text.Trim()) + "%' ");
        }
        if (ucBrand.objNo.Text.Trim() != "")
        {
            search_cond.Append(" and a.item_brand like '" + EscapeSql(ucBrand.objNo.Text.Trim()) + "%' ");
        }
        //品牌

        if (txtSupNo.objNo.Text.Trim() != "")
        {
            search_cond.Append("  AND main_supcust like '" + EscapeSql(txtSupNo.objNo.Text.Trim()) + "%' ");
        }
        if (!string.IsNullOrWhiteSpace(ucYear.objNo.Text))
        {
            var queryYearVal = string.Empty;
            // The year and season filters prefer the picker's name text and fall back to its code
            // when the name is blank.
            if (string.IsNullOrWhiteSpace(ucYear.objName.Text))
            {
                queryYearVal = ucYear.objNo.Text.Trim();
            }
            else
            {
                queryYearVal = ucYear.objName.Text.Trim();
            }
            search_cond.Append(" AND pro_code8 like '" + EscapeSql(queryYearVal) + "%' ");
        }

        if (!string.IsNullOrWhiteSpace(ucSeason.objNo.Text))
        {
            var querySeasonVal = string.Empty;
            if (string.IsNullOrWhiteSpace(ucSeason.objName.Text))
            {
                querySeasonVal = ucSeason.objNo.Text.Trim();
            }
            else
            {
                querySeasonVal = ucSeason.objName.Text.Trim();
            }
            search_cond.Append(" AND pro_code9 like '" + EscapeSql(querySeasonVal) + "%' ");
        }

        // 获取包含正常、停购、停售商品
        string saleFlag = "'0'";
        if (chkTG.Checked)
        {
            saleFlag += ",'3'";
        }
        if (chkTS.Checked)
        {
            saleFlag += ",'1'";
        }

        // With no hidText mode, state "0" lists everything through GetAll and state "1" lists by
        // state with the time, purchase and sale-flag filters; any other state runs no query.
        if (hidText.Text == "")
        {
            //0-显示正常商品，1-显示停售商品，2-显示停购商品
            if (rdoItemState.SelectedValue.Trim() == "0")
            {
                _sio.GetAll(pageModel, itemnoQuery, supnoIndex, brandIndex, itemnoIndex, yearIndex, seasonIndex, branchnoQuery, StockNotNil, search_cond.ToString());
            }
            else if (rdoItemState.SelectedValue.Trim() == "1")
            {//0-显示正常商品，1-显示停售商品，2-显示停购商品
                _sio.GetItemsByState(pageModel, itemnoQuery, supnoIndex, brandIndex, itemnoIndex,
                    yearIndex, seasonIndex, branchnoQuery, StockNotNil, timeStr, purchaseNum, saleFlag, search_cond.ToString());
            }
        }
        else
        {
            if (rdoItemState.SelectedValue.Trim() == "1")
            {
                //0-显示正常商品，1-显示停售商品，2-显示停购商品
                string temp = hidText.Text.Trim();
                // hidText is a '/'-separated mode string. "0/begin/end/n" uses sales totals over a
                // date range, "3/n" uses GetTotal, "4" lists retired items and "5" repeats the
                // state query. Cases 0 and 3 enable the stop button and case 4 disables it. An
                // unknown first part runs no query.
                string[] par = temp.Split('/');
                switch (par[0])
                {
                    case "0":
                        _sio.GetSaleTotal(DateTime.Parse(par[1]), DateTime.Parse(par[2]), int.Parse(par[3]), pageModel, itemnoQuery, supnoIndex, brandIndex, itemnoIndex, yearIndex, seasonIndex);
                        btnStop.Disabled = false;
                        break;

                    case "3":
                        _sio.GetTotal(int.Parse(par[1]), pageModel, itemnoQuery, supnoIndex, brandIndex, itemnoIndex,
                            yearIndex, seasonIndex);
                        btnStop.Disabled = false;
                        break;

                    case "4":
                        _sio.GetOutItem(pageModel, itemnoQuery, supnoIndex, brandIndex, itemnoIndex,
                            yearIndex, seasonIndex);
                        btnStop.Disabled = true;
                        break;

                    case "5":
                        _sio.GetItemsByState(pageModel, itemnoQuery, supnoIndex, brandIndex, itemnoIndex,
                           yearIndex, seasonIndex, branchnoQuery, StockNotNil, timeStr, purchaseNum, saleFlag, search_cond.ToString());
                        break;

                    default:
                        break;
                }
            }
            else
            {
                // Outside state "1", a set hidText is ignored and the full list is queried.
                _sio.GetAll(pageModel, itemnoQuery, supnoIndex, brandIndex, itemnoIndex, yearIndex, seasonIndex, branchnoQuery, StockNotNil, search_cond.ToString());
            }
        }


        return pageModel;
    }


    /// <summary>
    /// Sets hidText to "5". The hidden field keeps that value, so later binds in state "1" go
    /// through the case-"5" state query.
    /// </summary>
    protected void btnComeBack_Click(object sender, EventArgs e)
    {
        btnRecover.Disabled = false;
        btnOut.Disabled = true;
        hidText.Text = "5";
        gvOrderList.DataTableBing();
    }
    /// <summary>
    /// Recovers the selected item/branch rows. An item is skipped when it is a component of a main
    /// item and that main item's branch price row at the same branch has sale_flag "1", "2" or "3".
    /// Skipped items are reported, the rest go to ItemRecover, and a log entry is written on
    /// success and on failure.
    /// </summary>
    protected void btnRecover_Click(object sender, EventArgs e)
    {
        string modify_values = "";
        string hidChk = hidChkRow.Text.Trim();

        if (hidChk.Length == 0)
        {
            Alert("您没有选择任何需要恢复的商品！", this.Page);
            return;
        }

        if (hidChk.IndexOf("on") != -1)
        {
            Alert("请重新选择商品！", this.Page);
            return;
        }

        if (hidChk.StartsWith(","))
        {
            hidChk = hidChk.Substring(1);
        }
        string[] chkList = hidChk.Split(new char[] { ',' });
        string hideItemText = "";
        StringBuilder sbStopSaleErrItem = new StringBuilder();
        BDItemCombsplitBll itemcombBll = new BDItemCombsplitBll();
        PCBranchPriceBll branchprceBll = new PCBranchPriceBll();
        BDItemInfoBll itemBll = new BDItemInfoBll();
        string branchStr = string.Empty;
        for (int i = 0; i < chkList.Length; i++)
        {
            int chckedId = SIString.TryInt(chkList[i].Split(new[] { '#' })[0]);
            int item_no = this.gvOrderList.GetColIndex("item_no");
            int branch_no = this.gvOrderList.GetColIndex("branch_no");
            if (this.gvOrderList.Rows[chckedId].Cells[item_no].Text != "&nbsp;" && this.gvOrderList.Rows[chckedId].Cells[branch_no].Text != "&nbsp;")
            {


                string item = this.gvOrderList.Rows[chckedId].Cells[item_no].Text.Trim();
                DataTable dt = itemBll.GetItemInfoByItem(item);
                // Every non-empty selected row adds its item name to the log text, including rows
                // skipped below.
                modify_values += dt.Rows[0]["item_name"].ToString() + ",";
                string main_no = itemcombBll.GetCombItemNo(item);
                if (!string.IsNullOrEmpty(main_no))
                {
                    branchStr = this.gvOrderList.Rows[chckedId].Cells[branch_no].Text.Trim();
                    DataTable chlid_Item = branchprceBll.SelectPCBranchPriceInfo(branchStr, main_no);
                    if (chlid_Item.Rows.Count > 0)
                    {
                        string saleFlag = chlid_Item.Rows[0]["sale_flag"].ToString();
                        if (saleFlag == "1"
                            || saleFlag == "2"
                            || saleFlag == "3")
                        {
                            sbStopSaleErrItem.Append(item + ",");
                            continue;
                        }
                    }
                }

                hideItemText += this.gvOrderList.Rows[chckedId].Cells[item_no].Text.Trim() + "/" + this.gvOrderList.Rows[chckedId].Cells[branch_no].Text.Trim() + "/";
            }
        }
        if (hideItemText.Length == 0)
        {
            if (sbStopSaleErrItem.Length > 0)
            {
                // If every selected row was skipped, the message lists the blocked items and
                // nothing is sent to the data layer.
                Alert("以下商品的主商品是被淘汰、停购或者停售，所以商品为 " + sbStopSaleErrItem.ToString().TrimEnd(',') + " 不允许恢复！", this.Page);
                return;
            }
            else
            {
                Alert("您没有选择任何需要恢复的商品！", this.Page);
                return;
            }
        }

        if (_sio.ItemRecover(hideItemText))
        {
            if (sbStopSaleErrItem.Length > 0)
            {
                description = "商品恢复成功";
                modify_values = modify_values.Substring(0, modify_values.Length - 1);
                modify_values = "恢复商品：" + modify_values;
                PubClass.GetOperLog(trans_no, description, modify_type, modify_values, table_name, "后台数据库日志");
                Alert("商品恢复成功！存在以下商品的主商品是被淘汰、停购或者停售，所以商品为 " + sbStopSaleErrItem.ToString().TrimEnd(',') + " 不允许恢复！", this.Page);
            }
            else
            {
                description = "商品恢复成功";
                modify_values = modify_values.Substring(0, modify_values.Length - 1);
                modify_values = "恢复商品：" + modify_values;
                PubClass.GetOperLog(trans_no, description, modify_type, modify_values, table_name, "后台数据库日志");
                Alert("商品恢复成功！", this.Page);
            }
        }
        else
        {
            description = "商品恢复失败";
            modify_values = modify_values.Substring(0, modify_values.Length - 1);
            modify_values = "恢复商品：" + modify_values;
            PubClass.GetOperLog(trans_no, description, modify_type, modify_values, table_name, "后台数据库日志");
            Alert("商品恢复失败！", this.Page);
        }

        SetDate();
    }
    /// <summary>
    /// State "0" enables only recover and hides the extra filters; state "1" enables stop, retire
    /// and stop buy and shows the filters. Both reset the keyword, the tree dimension and the page.
    /// isclear makes the next bind come back empty.
    /// </summary>
    protected void rdoItemState_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (rdoItemState.SelectedValue.Trim() == "0")
        {
            btnStop.Disabled = true;
            btnOut.Disabled = true;
            btnStopBuy.Disabled = true;
            btnRecover.Disabled = false;
            queryShow.Visible = false;
            trSaleFlag.Visible = false;
        }
        else if (rdoItemState.SelectedValue.Trim() == "1")
        {
            btnStop.Disabled = false;
            btnOut.Disabled = false;
            btnStopBuy.Disabled = false;
            btnRecover.Disabled = true;
            queryShow.Visible = true;
            trSaleFlag.Visible = true;
        }
        string branchnoQuery = this.txtBranchList.Text.ToString().Trim();
        this.txtItemNo.Text = "关键字可输入货号、品名、自编码、助记码进行查询";
        this.txtItemNo.ForeColor = System.Drawing.Color.Silver;
        this.ddlTreeSelect.SelectedIndex = 0;
        BindTree("所有类别");
        gvOrderList.CurrentPageIndex = 0;
        ViewState["isclear"] = true;
        gvOrderList.DataTableBing();
    }
    /// <summary>
    /// Rebuilds the tree with a root label for the chosen dimension and clears hidClsPPSup; the
    /// grid is not requeried here.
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
        else if (ddlTreeSelect.SelectedValue == "3")
        {
            BindTree("所有年份");
        }
        else if (ddlTreeSelect.SelectedValue == "4")
        {
            BindTree("所有季节");
        }

        hidClsPPSup.Value = "";
    }

    /// <summary>
    /// Static, so one value is shared by every request in the application, not kept per user.
    /// </summary>
    private static string strQurey = string.Empty;
    /// <summary>
    /// Quoted branch list for import queries, kept in ViewState so paging after an import reuses
    /// the branches chosen at import time.
    /// </summary>
    private string branchList
    {
        get { return (ViewState["branchList"] as string) ?? string.Empty; }
        set { ViewState["branchList"] = value; }
    }

    /// <summary>
    /// Saves the uploaded sheet, reads the first cell of every row on its first sheet into
    /// importCardId as a quoted list, stores it in ViewState with import mode on, then rebinds and
    /// deletes the file. For example, rows A and B give "'A','B'". Any exception is shown to the
    /// user in full.
    /// </summary>
    private void UploadAndImportFileNew(string fileName, string strUploadType)
    {
        string branchList = hideBranchList.Value.Trim();
        if (string.IsNullOrEmpty(branchList))
        {
            Alert("请选择机构！", this.Page);
            return;
        }
        // Same pipe-to-quoted-list conversion as DataBindGridView, based on hideBranchList.
        if (branchList.IndexOf('|') > 0)
        {
            string str = string.Empty;
            string[] branchSplit = branchList.Split(new char[] { '|' });
            for (int i = 0; i < branchSplit.Length; i++)
            {
                if (i == branchSplit.Length - 1)
                {
                    str = str + "'" + EscapeSql(branchSplit[i]) + "'";
                }
                else
                {
                    str = str + "'" + EscapeSql(branchSplit[i]) + "',";
                }
            }
            branchList = str;
        }
        else
        {
            branchList = "'" + EscapeSql(branchList) + "'";
        }
        branchList.TrimEnd(',');
        // The local variable shadows the property; this line writes the converted list into
        // ViewState.
        this.branchList = branchList;

        try
        {
            //取模板配置路径
            string attachmentPath = string.Empty;
            try
            {
                // The upload folder is taken from the third ';'-separated part of the
                // ChartImageHandler setting, minus its first four characters. For example,
                // "x;y;dir=~/Up/" gives "~/Up/". A missing or malformed setting shows an alert and
                // stops.
                attachmentPath = Server.MapPath(ConfigurationManager.AppSettings["ChartImageHandler"].Split(new char[] { ';' })[2].Substring(4));
            }
            catch
            {
                Alert("Web.config配置文件中上传路径ChartImageHandler未配置正确!", this.Page);
                return;
            }


            if (!System.IO.Directory.Exists(attachmentPath))
                System.IO.Directory.CreateDirectory(attachmentPath);

            string newName = System.IO.Path.GetFileNameWithoutExtension(fileName);
            string ex_name = System.IO.Path.GetExtension(fileName);
            //"防止IIS缓存,加上年月日时分秒
            string strFileName = string.Format("{0}{1}{2}", newName, DateTime.Now.ToString("yyyyMMddhhmmss"), ex_name);
            string filePath = System.IO.Path.Combine(attachmentPath, strFileName);
            if (System.IO.File.Exists(filePath))
                System.IO.File.Delete(filePath);

            // Only .xls and .xlsx are accepted, compared case-insensitively.
            if (!(ex_name.ToUpper().Equals(".XLS") || ex_name.ToUpper().Equals(".XLSX")))
            {
                Alert("导入的格式不正确，只能导入xls文件", this.Page);
                return;
            }

            // The posted file is saved only for the "fileUploadItemNo" upload type.
            if (strUploadType.Equals("fileUploadItemNo"))
            {
                fileUploadItemNo.PostedFile.SaveAs(filePath);

            }

            DataTable dtItemNo = new DataTable();

            #region

            if (ex_name.ToUpper().Equals(".XLS") || ex_name.ToUpper().Equals(".XLSX"))
            {
                // This table is used only for the emptiness check below; the item numbers
                // themselves are read with NPOI.
                dtItemNo = JalviNo.CalteNo.Common.ExcelHelper.GetDataTable(filePath, false, null, false);
                using (System.IO.FileStream excelStream = new System.IO.FileStream(filePath, System.IO.FileMode.Open, System.IO.FileAccess.Read))
                {
                    //xls文件
                    if (ex_name.ToUpper().Equals(".XLS"))
                    {
                        // HSSF reads the older binary .xls format and XSSF reads .xlsx. Both loops
                        // start at the first row, so a header row would be read as an item number.
                        HSSFWorkbook hssfworkbook = new HSSFWorkbook(excelStream);
                        ISheet sheetNo = hssfworkbook.GetSheetAt(0);
                        for (int j = sheetNo.FirstRowNum; j <= sheetNo.LastRowNum; j++)
                        {

                            string itemno = sheetNo.GetRow(j).GetCell(0).ToString();

                            importCardId += "'" + EscapeSql(itemno) + "',";
                        }
                        importCardId = importCardId.TrimEnd(',');
                    }

                    //xlsx文件
                    if (ex_name.ToUpper().Equals(".XLSX"))
                    {
                        XSSFWorkbook hssfworkbook = new XSSFWorkbook(excelStream);
                        ISheet sheetNo = hssfworkbook.GetSheetAt(0);
                        for (int j = sheetNo.FirstRowNum; j <= sheetNo.LastRowNum; j++)
                        {

                            string itemno = sheetNo.GetRow(j).GetCell(0).ToString();

                            importCardId += "'" + EscapeSql(itemno) + "',";
                        }
                        importCardId = importCardId.TrimEnd(',');
                    }
                }
            }

            if (dtItemNo.Rows.Count == 0)
            {
                Alert("导入的数据为空，请重新导入！", this.Page);
                return;
            }

            #endregion

            // Import mode stays on in ViewState until btnQuery_Click turns it off, so paging and
            // refreshes keep filtering by the imported items.
            isImport = true;
            ViewState["isImport"] = isImport;
            ViewState["importCardId"] = importCardId;
            gvOrderList.DataTableBing();
            if (System.IO.File.Exists(filePath))
                System.IO.File.Delete(filePath);

            Alert("导入完成,不符合条件的的商品号会自动舍弃", this.Page);

        }
        catch (Exception ex)
        {
            Alert(ex.ToString(), this.Page);
        }

    }

    /// <summary>
    /// hideFileName is filled on the client when a file is picked; without it the import does not
    /// start.
    /// </summary>
    protected void btnImport_Click(object sender, EventArgs e)
    {
        string fileName = hideFileName.Value.Trim();
        if (string.IsNullOrEmpty(fileName))
        {
            Alert("请先选择要导入的文件，然后再导入!", this.Page);
            return;
        }

        UploadAndImportFileNew(fileName, "fileUploadItemNo");
    }
    #region 记录日志
    /// <summary>
    /// Writes the stop-sale or stop-buy log. The "A/B/..." data string is split on '/', skipping
    /// empty parts, and labelled in turn with 分店编号 and 货号. For example, "A/B/" gives
    /// "|分店编号:A|货号:B". Other module types are not logged.
    /// </summary>
    private void SaveLog(ModuleType type, string data)
    {
        Func<ModuleType, string> getDescription = (tp) =>
        {
            switch (tp)
            {
                case ModuleType.StopSale:
                    return "商品停售成功";
                case ModuleType.StopBuy:
                    return "商品停购成功";
                default:
                    return "";
            }
        };
        Func<ModuleType, string, string> getModifyValues = (tp, d) =>
        {
            switch (tp)
            {
                case ModuleType.StopSale:
                case ModuleType.StopBuy:
                    var value = d.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
                    if (value == null || value.Length < 1) return "";
                    var str = string.Empty;
                    for (int i = 0; i < value.Length; i++)
                    {
                        str += string.Format("|{0}:{1}", i % 2 == 0 ? "分店编号" : "货号", value[i]);
                    }
                    return str;
                default:
                    return "";
            }
        };
        switch (type)
        {
            case ModuleType.StopSale:
            case ModuleType.StopBuy:
                PubClass.GetOperLog(trans_no, getDescription(type), modify_type, getModifyValues(type, data), table_name, "后台数据库日志");
                break;
        }
    }
    #endregion
    /// <summary>
    /// Colours data rows by the displayed sale_flag text: orange for 停购, orange-red for 停售. The
    /// DataRowView cast expects a DataTable-backed data source.
    /// </summary>
    protected void gvOrderList_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        if (e.Row.RowType == DataControlRowType.DataRow)
        {
            System.Data.DataRowView rowState = (System.Data.DataRowView)e.Row.DataItem;
            if (rowState.Row["sale_flag"].ToString() == "停购")
            {
                e.Row.BackColor = System.Drawing.Color.Orange;
            }
            else if (rowState.Row["sale_flag"].ToString() == "停售")
            {
                e.Row.BackColor = System.Drawing.Color.OrangeRed;
            }
        }
    }



}
