/*
 * Maintains the component items of a master item for each branch. A branch tree (TVItemType) and a
 * keyword filter drive the master-item grid gvSheetQuery. The master item number in hidSheet_No
 * and the selected branch load that item's component rows into gvStandard through
 * btnSelectRow_Click. Saving arrives as a script postback: the client sends the edited cells as
 * JSON in hidDetailData, PrepareDetailDataBeforeSave rebuilds gvStandard's table from them, and
 * SaveSheet drops blank rows and writes the quantities. The page can also copy components to
 * another branch, recompute them over a date range, and print the full master list.
 */
using EVMETOR.Common;
using EVMETOR.ISHOP4.BLL;
using EVMETOR.ISHOP4.MODEL;
using EVMETOR.ISHOP4.MODEL.Common;
using EVMETOR.WebControlNew;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web.Script.Serialization;
using System.Web.UI;
using System.Web.UI.WebControls;
using Microsoft.Reporting.WebForms;

public partial class ProCode_Bas_ItemElementSet : BasePage
{
    /// <summary>
    /// Backed by Session rather than a static field, so each user session keeps its own value even
    /// though the property is static; btnPrint_Click stores the print data as JSON here and the
    /// static page method GetPrintObj returns it to client script.
    /// </summary>
    private static object PrintObj//打印
    {
        get { return System.Web.HttpContext.Current.Session["PrintObj"]; }
        set { System.Web.HttpContext.Current.Session["PrintObj"] = value; }
    }
    /// <summary>
    /// Business-layer objects for branches, item components and column settings, created anew for
    /// every request.
    /// </summary>
    BDBranchInfoBll _bif = new BDBranchInfoBll();
    BDItemElementBll _objItemElementBll = new BDItemElementBll();
    SYSColumnsBll _objColumnBll = new SYSColumnsBll();
    protected UpdatePanel UpdatePanel1;
    protected System.Web.UI.HtmlControls.HtmlTable mainTB;
    protected TreeView TVItemType;
    protected System.Web.UI.HtmlControls.HtmlButton btnQuery;
    protected System.Web.UI.HtmlControls.HtmlButton btnSave;
    protected System.Web.UI.HtmlControls.HtmlButton btnSet;
    protected System.Web.UI.HtmlControls.HtmlButton btnPrint;
    protected System.Web.UI.HtmlControls.HtmlButton btnReturn;
    protected TextBox hidOpenUrl;
    protected TextBox hidSheet_No;
    protected TextBox hidApprove_Flag;
    protected TextBox hidOrder_Status;
    protected System.Web.UI.HtmlControls.HtmlInputHidden hidDetailData;
    protected System.Web.UI.HtmlControls.HtmlInputHidden hidSysParams;
    protected TextBox txtQuery;
    protected Button btnINQuery;
    protected TextBox txtBranchNo;
    protected Button btnSetCompose;
    protected Controls_UCCalendar ucOperDate;
    protected Button btnReSet;
    protected System.Web.UI.WebControls.Image Image4;
    protected GridViewEx gvSheetQuery;
    protected UpdatePanel UpdatePanel2;
    protected System.Web.UI.WebControls.Image Image2;
    protected Button ImgDeleteRow;
    protected GridViewEx gvStandard;
    protected Button btnSelectRow;
    protected System.Web.UI.WebControls.HiddenField HSelectID;
    /// <summary>
    /// Kept in ViewState across postbacks and read as an empty string when unset; row binding
    /// treats both "" and "ALL" as the all-branches view.
    /// </summary>
    private string BranchNo
    {
        get { return (ViewState["BranchNo"] as string) ?? string.Empty; }
        set { ViewState["BranchNo"] = value; }
    }
    /// <summary>
    /// Keyword passed to SelectQurey by DataBindGridView; it is only changed by btnQuery_Click.
    /// </summary>
    private string itemNo
    {
        get { return (ViewState["itemNo"] as string) ?? string.Empty; }
        set { ViewState["itemNo"] = value; }
    }
    /// <summary>
    /// 数量格式化
    /// </summary>
    public string NumFomater
    {
        get
        {
            // Falls back to "0.00" until the first load stores GVar.NumberFormat.
            if (ViewState["NumFomater"] == null)
            {
                return "0.00";
            }
            return ViewState["NumFomater"].ToString();
        }
    }
    CommReport objprint = new CommReport();
    public string ver = "";

    //页面加载处理
    protected void Page_Load(object sender, EventArgs e)
    {
        //--判断版本--
        ver = CommonBLL.GetSystemValue("DataBase_Version", "版本错误").Replace(" ", "");
        // On first load the date range defaults to one month ago through today, the master grid is
        // bound, the branch tree is built and the component grid is loaded. At that point no tree
        // node has been selected yet, so btnSelectRow_Click falls back to "ALL".
        if (!Page.IsPostBack)
        {
            ViewState["NumFomater"] = (GVar.NumberFormat == "" ? "0.00" : GVar.NumberFormat);
            ucOperDate.Text = DateTime.Now.AddMonths(-1).ToString("yyyy-MM-dd");
            ucOperDate.Text2 = DateTime.Now.ToString("yyyy-MM-dd");
            btnQuery_Click(sender, e);
            BindTree("");
            btnSelectRow_Click(null, null);
        }

        // Saving comes in as a script postback whose event source is "btnSave" with argument
        // "SaveSheet"; it is checked on every request, not only on button events.
        string eventSourceId = Request.Params.Get(postEventSourceID);
        string eventArgument = Request.Params.Get(postEventArgumentID);
        if (eventSourceId == "btnSave" && !string.IsNullOrEmpty(eventArgument))
        {
            string msgBox = string.Empty;
            if (eventArgument == "SaveSheet")
            {
                SaveSheet(ref msgBox);
                Alert(msgBox, Page);
            }
        }

        gvStandard.Focus();
        // These client scripts are registered again on every request so the detail div height, the
        // fixed header and the footer sums are restored after each postback.
        RegisterJs2("divHegith", "SetDivHegithByCompose(5,'QueryWhere','SheetDetailDiv');", Page);
        RegisterJs2("", "SetHeader('div_RootHeader','ctl00_MPContent_gvSheetQuery', 'SheetDetailDiv')", Page);
        RegisterJs2("setSumRow", "SetFooterSum();", Page);
    }

    protected void btnQuery_Click(object sender, EventArgs e)
    {
        // The grey prompt text left in the box counts as no keyword, so it never filters the list.
        if (txtQuery.Text == "关键字可输入编码、名称、自编码进行查询")
            itemNo = "";
        else
            itemNo = txtQuery.Text.Trim();
        // Returns to the first page so a narrower result cannot leave the grid on a page index
        // that no longer exists.
        gvSheetQuery.CurrentPageIndex = 0;
        gvSheetQuery.DataTableBing();
    }

    #region 数据转换
    /// <summary>
    /// Rebuilds gvStandard's DtSource from client JSON, which holds one entry per cell with
    /// rowIndex, colName and value. Backslashes are turned into forward slashes before
    /// deserializing. An empty string returns with the table untouched.
    /// </summary>
    private void PrepareDetailDataBeforeSave()
    {
        string jsonDataStr = this.hidDetailData.Value.Replace("\\", "/");
        if (string.IsNullOrEmpty(jsonDataStr))
        {
            return;
        }
        JavaScriptSerializer js = new JavaScriptSerializer();
        IList<ItemJsonData> jsonList = js.Deserialize<IList<ItemJsonData>>(jsonDataStr);
        //先清除旧数据，再添加新数据
        if (jsonList.Count > 0)
        {
            // A new row is added for every index from 0 to the highest one sent. For example,
            // indices 0 and 2 give three rows, and the middle one stays blank; SaveSheet later
            // discards it because its item_no is empty.
            int maxRowIndex = jsonList.Max(p => p.rowIndex);
            IEnumerable<ItemJsonData> dataList;
            DataRow drNew;
            GridViewEx gridView = gvStandard;

            //当前没有设置删除列时，取Item_No为默认删除列。
            if (string.IsNullOrEmpty(gridView.DeleteFlagColName))
            {
                if (gridView.CheckExistsColName("item_no"))
                {
                    gridView.DeleteFlagColName = "item_no";
                }
                else
                {
                    throw new ArgumentNullException("请为GridViewEx设置DeleteFlagColName!");
                }
            }
            else if (!gridView.CheckExistsColName(gridView.DeleteFlagColName))//检查当前设置删除列是否存在
            {
                throw new ArgumentNullException("请为GridViewEx设置DeleteFlagColName!");
            }

            //标识数据表中原有数据为删除状态
            foreach (DataRow dr in gridView.DtSource.Rows)
            {
                dr[gridView.DeleteFlagColName] = "";
            }

            for (int i = 0; i <= maxRowIndex; i++)
            {
                dataList = jsonList.Where(p => p.rowIndex == i);
                drNew = gridView.DtSource.NewRow();

                foreach (ItemJsonData jsonData in dataList)
                {
                    // Cells naming a column that is not in the table are skipped.
                    if (!gridView.DtSource.Columns.Contains(jsonData.colName))
                    {
                        continue;
                    }

                    IDataField col = (IDataField)gridView.Columns[gridView.GetColIndex(jsonData.colName)];
                    // The conversion depends on the grid column's format. None copies the text as
                    // is. Int and Int1 skip an empty value, leaving the cell at its default. The
                    // number formats parse through TryDec with 0 as the fallback, so "abc" is
                    // stored as 0. Any other format is never written.
                    switch (col.GlobalFormat)
                    {
                        case GlobalFormatType.None:
                            drNew[jsonData.colName] = jsonData.value;
                            break;
                        case GlobalFormatType.Int:
                        case GlobalFormatType.Int1:
                            if (string.IsNullOrEmpty(jsonData.value))
                            {
                                continue;
                            }
                            drNew[jsonData.colName] = jsonData.value;
                            break;
                        case GlobalFormatType.Number:
                        case GlobalFormatType.Number1:
                        case GlobalFormatType.Number2:
                        case GlobalFormatType.Number3:
                            drNew[jsonData.colName] = SIString.TryDec(jsonData.value, 0);
                            break;
                        default:
                            break;
                    }
                }
                gridView.DtSource.Rows.Add(drNew);
            }
            // Marks the grid as modified after the rebuild.
            gridView.IsChange = true;
        }
    }
    #endregion

    /// <summary>
    /// Requires a selected branch and master item. It then rebuilds the rows from the client,
    /// removes rows without an item_no and passes the table to UpdateItemQty. If no row is left,
    /// nothing is written but success is still reported.
    /// </summary>
    protected bool SaveSheet(ref string retMsg)
    {
        if (TVItemType.SelectedNode == null || TVItemType.SelectedNode.Value == "")
        {
            Alert("请选择机构", this.Page);
            return false;
        }
        if (hidSheet_No.Text.Trim() == "")
        {
            Alert("请选择主商品", this.Page);
            return false;
        }
        bool IsExists = false;
        PrepareDetailDataBeforeSave();
        try
        {
            // Removing a row shifts the next one into index i, so i is stepped back. For example,
            // with rows A, "", B the blank row at 1 is removed, i goes back to 0, and the next
            // pass checks B at 1.
            for (int i = 0; i < gvStandard.DtSource.Rows.Count; i++)
            {
                if (gvStandard.DtSource.Rows[i]["item_no"].ToString().Trim() != "")
                {
                    IsExists = true;//存在数据
                }
                if (gvStandard.DtSource.Rows[i]["item_no"].ToString().Trim() == "")
                {
                    gvStandard.DtSource.Rows.RemoveAt(i);
                    i--;
                }
            }

            if (gvStandard.DtSource.Rows.Count > 0)
            {
                if (IsExists)//如果有数据才可以添加
                {
                    if (gvStandard.DtSource.Rows.Count == 0)
                    {
                        Alert("选择主商品的成分商品不存在！", this.Page);
                        return false;
                    }
                    // Writes the component quantities for this master item and branch, then
                    // rebinds the grid from its table.
                    _objItemElementBll.UpdateItemQty(hidSheet_No.Text.Trim(), TVItemType.SelectedNode.Value, gvStandard.DtSource);
                    gvStandard.DataTableBing();
                }
            }
        }
        catch (Exception)
        {
            Alert("保存失败！", this.Page);
            return false;
        }
        Alert("保存成功！", this.Page);
        return true;
    }

    protected void TVItemType_SelectedNodeChanged(object sender, EventArgs e)
    {
        // The root node means all branches, so its value is cleared. The master grid is then
        // rebound and the components are reloaded for the new branch.
        if (TVItemType.SelectedNode.Text == "分店(仓库)")//查询没有选择分店仓库
        {
            BranchNo = "";
            TVItemType.SelectedNode.Value = "";//表示全部
        }
        else
            BranchNo = TVItemType.SelectedValue.Trim();
        gvSheetQuery.DataTableBing();
        btnSelectRow_Click(sender, e);
    }

    /// <summary>
    /// 复制成分
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void btnSetCompose_Click(object sender, EventArgs e)
    {
        // Checks that a target branch is entered and exists, that a source branch and master item
        // are selected, and that components are loaded. It then copies the current component table
        // to the target branch and reloads it on success.
        if (txtBranchNo.Text == "")
        {
            Alert("请输入复制的机构", Page);
            txtBranchNo.Focus();
            return;
        }
        if (_bif.BranchExist(txtBranchNo.Text) == false)//判断机构是否存在
        {
            Alert("输入的复制机构不存在", Page);
            txtBranchNo.Focus();
            return;
        }
        if (TVItemType.SelectedNode == null || TVItemType.SelectedNode.Value == "")
        {
            Alert("请选择机构", Page);
            return;
        }
        if (hidSheet_No.Text.Trim() == "")
        {
            Alert("请选择主商品", Page);
            return;
        }
        if (gvStandard.DtSource.Rows.Count == 0)
        {
            Alert("选择主商品的成分商品不存在！", Page);
            return;
        }

        if (_objItemElementBll.CopyElement(hidSheet_No.Text.Trim(), TVItemType.SelectedNode.Value, txtBranchNo.Text.Trim(), gvStandard.DtSource))
        {
            btnSelectRow_Click(null, null);
            Alert("复制成功！", Page);
        }
        else
        {
            Alert("复制失败！", Page);
        }
    }

    /// <summary> 成分重算
    /// 
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void btnReSet_Click(object sender, EventArgs e)
    {
        // The same selection checks as copying apply. The recompute uses the start and end dates
        // from ucOperDate (Text and Text2), and on success the component grid is reloaded with the
        // new values.
        if (TVItemType.SelectedNode == null || TVItemType.SelectedNode.Value == "")
        {
            Alert("请选择机构", Page);
            return;
        }
        if (hidSheet_No.Text.Trim() == "")
        {
            Alert("请选择主商品", Page);
            return;
        }
        if (gvStandard.DtSource.Rows.Count == 0)
        {
            Alert("选择主商品的成分商品不存在！", Page);
            return;
        }


        if (_objItemElementBll.RetsetElement(hidSheet_No.Text.Trim(), TVItemType.SelectedNode.Value,
            ucOperDate.Text,ucOperDate.Text2))
        {
            btnSelectRow_Click(null, null);
            Alert("混售商品成分重算成功！", Page);
        }
        else
        {
            Alert("混售商品成分重算失败！\\r\\n请重新选择日期范围或此时间段内部分成分商品没有入库！", Page);
        }
    }

    //门店树菜单初始
    private void BindTree(string selNode)
    {
        // Rebuilds the tree under a root whose value is "" (all branches); the selNode argument is
        // not used.
        TVItemType.Nodes.Clear();
        TreeNode root = new TreeNode("");
        root.Text = "分店(仓库)";
        root.Value = "";
        // Branch rows are fetched with a quoted type list as the filter.
        DataTable dt = _bif.SelectBranch("", "'0','2','3','8'");
        string branch_no = GVar.LoginBranchNo;

        // The "0000" login gets a preselected "[ALL]" node plus every branch whose number is
        // exactly four characters. Any other login only gets a branch whose number is four
        // characters long and whose first four characters match the login branch, which means only
        // its own branch.
        if (branch_no == "0000")
        {
            TreeNode childnt = new TreeNode();
            childnt.Text = "[ALL]全部";
            childnt.Value = "ALL";
            // 可以选择全部..
            childnt.Selected = true;
            root.ChildNodes.Add(childnt);

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                TreeNode cnt = new TreeNode();
                cnt.Text = "[" + dt.Rows[i]["branch_no"].ToString() + "]" + dt.Rows[i]["branch_name"].ToString();
                cnt.Value = dt.Rows[i]["branch_no"].ToString();
                string branch_noTemp = dt.Rows[i]["branch_no"].ToString().Trim();
                if (branch_noTemp.Length == 4)
                {
                    cnt.Expand();
                    root.ChildNodes.Add(cnt);
                }
            }
        }
        else//只能查询本机构下的机构信息
        {
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                if (branch_no == dt.Rows[i]["branch_no"].ToString().Substring(0, 4))
                {
                    TreeNode childnt = new TreeNode();
                    childnt.Text = "[" + dt.Rows[i]["branch_no"].ToString() + "]" + dt.Rows[i]["branch_name"].ToString();
                    childnt.Value = dt.Rows[i]["branch_no"].ToString();
                    string branch_noTemp = dt.Rows[i]["branch_no"].ToString().Trim();
                    if (branch_noTemp.Length == 4)
                    {
                        childnt.Expand();
                        root.ChildNodes.Add(childnt);
                    }
                }
            }
        }
        TVItemType.Nodes.Add(root);
        root.Expand();
    }

    /// <summary>
    /// Loads this operator's column settings for the menu's table 1, runs the paged query and
    /// writes the paging state back. It then clears the selected master item and reloads the
    /// components so the grid does not show a stale item.
    /// </summary>
    protected void gvSheetQuery_Bind()
    {
        ColumnsSettingNew.GetSettings(Request["menuId"].Trim(), 1, GVar.OperId, gvSheetQuery);
        PagingBase pageModel = ColumnsSettingNew.GetPagingModel(gvSheetQuery);
        pageModel = DataBindGridView(pageModel);
        ColumnsSettingNew.SetPagingModel(pageModel, gvSheetQuery);
        hidSheet_No.Text = "";
        btnSelectRow_Click(null, null);
    }

    protected void gvStandard_Bind()
    {
    }

    /// <summary>
    /// In the all-branches view, the item_no cell's hyperlink opens the edit dialog for that item,
    /// and Math.random in the URL keeps each dialog request distinct. For a single branch the link
    /// target is cleared. The cell's first control is expected to be a HyperLink.
    /// </summary>
    protected void gvSheetQuery_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        if (BranchNo == "" || BranchNo == "ALL")
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                string js = "var iWidth=700;var iHeight=500;var iTop = (window.screen.availHeight-30-iHeight)/2;var iLeft = (window.screen.availWidth-10-iWidth)/2;" +
                    @"
                        window.showModalDialog('ItemElementSetInput.aspx?menuId=" + EncodeForScriptUrl(Request.QueryString["menuId"].ToString()) + "&item_no=" + EncodeForScriptUrl((e.Row.DataItem as System.Data.DataRowView)["item_no"].ToString().Trim()) + "&branch_No=" + EncodeForScriptUrl(BranchNo) + @"&filter='+Math.random(), window, 'dialogHeight='+iHeight+'px; dialogWidth='+iWidth+'px; title=混售商品编辑; center=yes; scroll=no; resizable=no; status=no');";
                int ColIndex = gvSheetQuery.GetColIndex("item_no");
                if (ColIndex >= 0)
                {
                    ((System.Web.UI.WebControls.HyperLink)(e.Row.Cells[ColIndex].Controls[0])).NavigateUrl = "javascript:" + js;
                    ((System.Web.UI.WebControls.HyperLink)(e.Row.Cells[ColIndex].Controls[0])).Style.Add("text-decoration", "underline");
                }
            }
        }
        else
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                int ColIndex = gvSheetQuery.GetColIndex("item_no");
                if (ColIndex >= 0)
                {
                    ((System.Web.UI.WebControls.HyperLink)(e.Row.Cells[ColIndex].Controls[0])).NavigateUrl = "";
                }
            }
        }
    }

    private static string EncodeForScriptUrl(string value)
    {
        // Percent-encodes the value and then encodes each '%' again, because the browser decodes a
        // javascript: URL once before running it. For example, "A B" becomes "A%20B" and then
        // "A%2520B", which the dialog URL receives as "A%20B".
        return Uri.EscapeDataString(value ?? "").Replace("%", "%25");
    }

    /// <summary>
    /// 数据查询
    /// </summary>
    /// <param name="pageModel"></param>
    /// <returns></returns>
    public PagingBase DataBindGridView(PagingBase pageModel)
    {
        _objItemElementBll.SelectQurey(itemNo, pageModel);
        return pageModel;
    }
    /// <summary>
    /// 字段设置
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void btnSet_Click(object sender, EventArgs e)
    {
        // Makes sure column settings exist for this menu, table 1 and operator, then opens the
        // column-setting dialog. The ticks value makes each URL unique. The script also defines
        // setColumnsCallback, which clicks btnINQuery to requery when it receives a truthy value.
        string frm_id = Request.QueryString["menuId"].ToString();
        int table_id = 1;
        string oper_id = GVar.OperId;

        GridViewEx gv = gvSheetQuery;
        ColumnsSettingNew.CheckSettings(frm_id, table_id, oper_id, gv);

        string js2 = "<script>var iWidth=550;var iHeight=490;var iTop = (window.screen.availHeight-30-iHeight)/2;var iLeft = (window.screen.availWidth-10-iWidth)/2; var val=window.showModalDialog('" + "../../CommonPage/ColumnSet.aspx?t=" + DateTime.Now.Ticks + "&frm_id=" + Uri.EscapeDataString(frm_id) + "&table_id=" + table_id + "&oper_id=" + Uri.EscapeDataString(oper_id ?? "") + "', window, 'dialogHeight='+iHeight+'px; dialogWidth='+iWidth+'px; center=yes; scroll=no; resizable=no; status=no');" +
            "var setColumnsCallback = function(val){if(val){document.getElementById('" + btnINQuery.ClientID + "').click();;}}</script>";
        ScriptManager.RegisterStartupScript(btnSet, this.GetType(), "SHOW", js2, false);
    }

    //--------------------------单据相关事件------------------//
    protected void btnSelectRow_Click(object sender, EventArgs e)
    {
        // An empty tree value means all branches and is sent as "ALL". The components are loaded
        // for whatever hidSheet_No holds, which may be empty.
        BranchNo = TVItemType.SelectedValue.Trim();
        string sheet_no = hidSheet_No.Text;
        if (BranchNo == "")//分店或仓库为空时，则为全部
        {
            BranchNo = "ALL";
        }

        DataTable dt = _objItemElementBll.SelectBranchMessage(sheet_no, BranchNo);
        ResetItemDetail(dt);
    }

    protected void gvStandard_CellEdit(object sender, EVMETOR.WebControl.GridViewCellEventArgs e)
    {
        DataRow dr = e.CurrentRow;
        string colValue = dr[e.ColumnName].ToString();
        switch (e.ColumnName.ToLower())
        {
            // Only item_qty is reformatted after an edit; other columns keep the value as entered.
            case "item_qty":
                dr["item_qty"] = PubClass.FormatNum(dr["item_qty"]);
                break;
            default:
                break;
        }
    }

    protected void btnPrint_Click(object sender, EventArgs e)
    {
        // Printing needs at least one listed row. When GVar.IsDemo or GVar.IsNoneDog is set, it
        // also needs the system value print_demo_use to be "1".
        if (this.gvSheetQuery.RowCount == 0)
        {
            Alert("当前列表无数据，不能打印！", Page);
            return;
        }
        //演示版和无锁状态不能打印
        if (GVar.IsDemo || GVar.IsNoneDog)
        {
            if (PubClass.GetSystemValue("print_demo_use") != "1")
            {
                string js = "<script>alert('演示版或无锁状态下,不支持打印功能！');</script>";
                ScriptManager.RegisterStartupScript(this, this.GetType(), "commprint", js, false);
                return;
            }


        }
        CommReport objprint = new CommReport();
        string menuId_pint = Request.QueryString["MenuId"].ToString();

        ReportParameter pram1 = new ReportParameter("inoper_id", GVar.OperName);
        ReportParameter pram2 = new ReportParameter("print_title", CommonBLL.GetMenuName(menuId_pint).Trim());
        ReportParameter prm3 = new ReportParameter("searchTime", "");

        ReportParameter[] prm = { pram1, pram2, prm3 };

        PagingBase pagenew = new PagingBase();
        // Asks for all rows instead of the current page, so the printout covers the whole filtered
        // list.
        pagenew.GeAllData = true;

        objprint.menuId = menuId_pint;
        objprint.listDf = this.gvSheetQuery.Columns;
        objprint.rptParam = prm;
        objprint.dtdata = DataBindGridView(pagenew).ResultDt;
        // The report object goes into Session under "pintQryData" and the rows go to PrintObj as
        // JSON before the client Print() script runs.
        Session["pintQryData"] = objprint;
        PrintObj = objprint.dtdata.ToJson();
        ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), "onrptprint", "<script>Print()</script>", false);
    }

    /// <summary>
    /// EnableSession is needed because PrintObj reads the Session.
    /// </summary>
    [System.Web.Services.WebMethod(EnableSession = true)]
    public static object GetPrintObj()
    {
        return ProCode_Bas_ItemElementSet.PrintObj;
    }

    /// <summary>
    /// Builds four column definitions: row number, item number, name and sale price. The price
    /// column is right-aligned, uses the Number3 format and the sale-price grant.
    /// </summary>
    private List<DataControlField> GetGridViewColumns()
    {
        List<DataControlField> lt = new List<DataControlField>();
        TemplateFieldEx unit = new TemplateFieldEx();
        unit.ColName = "row_number";
        unit.HeaderText = "行号";
        unit.ColFlag = 1;
        unit.HeaderStyle.Width = Unit.Pixel(35);
        lt.Add(unit);

        BoundFieldEx unit2 = new BoundFieldEx();
        unit2.ColName = "item_no";
        unit2.DataField = "item_no";
        unit2.HeaderText = "货号";
        unit2.HeaderStyle.Width = Unit.Pixel(120);
        lt.Add(unit2);

        BoundFieldEx unit3 = new BoundFieldEx();
        unit3.ColName = "item_name";
        unit3.DataField = "item_name";
        unit3.HeaderText = "品名";
        unit3.HeaderStyle.Width = Unit.Pixel(130);
        lt.Add(unit3);

        BoundFieldEx unit4 = new BoundFieldEx();
        unit4.ColName = "sale_price";
        unit4.DataField = "sale_price";
        unit4.HeaderText = "零售价";
        unit4.HeaderStyle.Width = Unit.Pixel(90);
        unit4.ItemStyle.HorizontalAlign = HorizontalAlign.Right;
        unit4.GlobalFormat = GlobalFormatType.Number3;
        unit4.PriceGrant = PriceGrantType.Sale;
        lt.Add(unit4);

        return lt;
    }

    #region 成分组成
    public void ResetItemDetail(DataTable dt)
    {
        // General column settings are applied before the new table is set and bound.
        ColumnsSettingNew.SetGeneralColunms(this.gvStandard);
        this.gvStandard.DtSource = dt;
        this.gvStandard.DataTableBing();
    }
    #endregion
    protected void btnDeleteRow_Click(object sender, EventArgs e)
    {
        // HSelectID holds a 1-based row number, so "3" removes the row at index 2. Values that
        // give 0 or less, or point past the last row, change nothing.
        int iRow = SIString.TryInt(HSelectID.Value);
        if (iRow > 0)
        {
            if (gvStandard.DtSource.Rows.Count > iRow - 1)
            {
                this.gvStandard.DtSource.Rows.RemoveAt(iRow - 1);
                gvStandard.DataTableBing();
            }
        }
    }
}
