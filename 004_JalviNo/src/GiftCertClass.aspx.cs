/*
 * Code-behind for a page that maintains gift certificate categories (券类别). The categories appear
 * as a tree and as a paged grid, and the page supports adding, editing, deleting, printing and
 * exporting them. On the first load it builds the tree with BindTree and binds the grid.
 * gvItemCls_Bind then reads the column settings, queries through ClsDataBind using the selected
 * tree node and the keyword box, and writes the resulting page back into the grid. Two hidden text
 * boxes carry state between postbacks: hidClsNo holds the code being edited, set by a client-side
 * script on a grid row link before btnModify posts back, and an empty value means btnSave inserts.
 * hidParentCls holds the node that BindTree reselects after a save or delete. Printing stores the
 * data as JSON in Session["PrintObj"], and the client then fetches it through GetPrintObj.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Security.AccessControl;
using System.Web;
using System.Web.Services;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using EVMETOR.Common;
using EVMETOR.ISHOP4.BLL;
using EVMETOR.ISHOP4.MODEL;
using EVMETOR.WebControl;
using JalviNo.CalteNo.Common;
using Microsoft.Reporting.WebForms;

public class ProCode_Prc_GiftCertClass : BasePage
{
    #region 变量
    /// <summary>
    /// Business-layer object for the category table. Every query, insert, update and delete goes
    /// through it, and its AlterMessage is what the user sees after a delete or a save.
    /// </summary>
    RMGiftCertClsBll _objItemCls = new RMGiftCertClsBll();
    SYSColumnsBll _objColumnBll = new SYSColumnsBll();
    private static Object PrintObj = null;

    protected UpdatePanel UpdatePanel1;
    protected HtmlTable mainTB;
    protected TreeView TVItemType;
    protected HtmlButton btnInsert;
    protected HtmlButton btnModify;
    protected HtmlButton btnDelete;
    protected HtmlButton btnPrint;
    protected HtmlButton btnExport;
    protected HtmlButton btnSet;
    protected HtmlButton btnReturn;
    /// <summary>
    /// Code of the category open for editing. An empty value makes btnSave insert. It is filled
    /// client-side by the link built in gvItemCls_RowDataBound, and cleared by delete and by a tree
    /// selection change.
    /// </summary>
    protected TextBox hidClsNo;
    /// <summary>
    /// Value of the last selected tree node. It is passed to BindTree after a save or delete so
    /// that node is reselected and its path expanded.
    /// </summary>
    protected TextBox hidParentCls;
    protected TextBox txtQuery;
    protected Button btnQuery;
    protected GridViewEx gvItemCls;
    protected Panel pnlInsert;
    protected Label lblClsTitle;
    /// <summary>
    /// Parent code shown in the dialog, or the literal "所有券类别" for the root. btnSave reads it back
    /// as the prefix of a new code and compares it against that literal text.
    /// </summary>
    protected Label lbItemCls;
    protected TextBox txtClsNO;
    protected TextBox txtClsName;
    protected TextBox txtCompRate;
    protected CheckBox chkDisplay_flag;
    /// <summary>
    /// When checked at save time, the dialog is reopened empty for another insert instead of being
    /// closed.
    /// </summary>
    protected CheckBox chkInsert;
    protected Label lbInfo;
    protected Button btnSave;
    protected Button btnBack;
    #endregion

    #region 生命周期
    protected void Page_Load(object sender, EventArgs e)
    {
        AjaxPro.Utility.RegisterTypeForAjax(typeof(ProCode_Prc_GiftCertClass), Page);
        // The hint text lives in the box itself. It is shown in silver while present, and
        // ClsDataBind treats that exact text as an empty keyword.
        if (txtQuery.Text == "关键字可输入编码、名称进行查询")
        {
            txtQuery.ForeColor = Color.Silver;
        }
        else
        {
            txtQuery.ForeColor = Color.Black;
        }
        if (!IsPostBack)
        {
            // Enter in the keyword box clicks the query button. Returning false stops the
            // browser's default form submit, so only one postback happens.
            txtQuery.Attributes.Add("onkeydown", "if(event.keyCode==13) {$('#" + btnQuery.ClientID + "').click();return false;}");
            btnModify.Attributes.Add("onclick", "if(!RunCheck('" + hidClsNo.ClientID + "')) return false;");
            // Deleting first requires a selected code (RunCheck on hidClsNo) and then a
            // confirmation. Only then does it post back explicitly under the fixed control name.
            // The trailing return false suppresses the button's own submit.
            btnDelete.Attributes.Add("onclick", "if(!RunCheck('" + hidClsNo.ClientID + "')) return false;" +
                "else {if(!confirm('确认删除此类别？')){return false;}" +
                "else { __doPostBack('ctl00$MPContent$btnDelete',''); }} return false;");
            btnSave.Attributes.Add("onclick", "if(!SaveCheck()) return false;");
            // Pressing Enter on the save button clicks it and moves focus back to the code box. If
            // focusing the code box throws, focus goes to the name box instead.
            btnSave.Attributes.Add("onkeydown", "if(event.keyCode==13){$('#" + btnSave.ClientID + "').click();try{document.all." +
                txtClsNO.ClientID + ".focus();}catch(e){document.all." + txtClsName.ClientID + ".focus();}}");
            // An empty selection makes BindTree select the root node.
            BindTree("");
            gvItemCls.DataTableBing();
            // When the query string has ComPage=1, the delete, print, column-setting and return
            // buttons are hidden. btnSave also notifies a parent dialog in that mode.
            if (SIString.TryStr(Request.QueryString["ComPage"]).Trim() == "1")
            {
                btnDelete.Visible = false;
                btnPrint.Visible = false;
                btnSet.Visible = false;
                btnReturn.Visible = false;
            }
        }
        // These scripts are registered on every request, partial postbacks included, so the layout
        // and header scripts run again after each update.
        RegisterJs2("divHegith", "SetDivHegith(2, '', 'divQuery');SetDivTreeHeightIn5();selectText();", Page);
        RegisterJs2("", "SetHeader('div_RootHeader','ctl00_MPContent_gvItemCls', 'SheetDetailDiv')", Page);
    }
    #endregion

    #region 初始化单据DataBind
    /// <summary>
    /// Rebuilds the tree from scratch under a root node "所有券类别" whose value is empty. Rows with an
    /// empty cert_parent become first-level nodes, and AddChilNode attaches their descendants
    /// recursively. The node whose code equals selNode is selected; if no first-level code matches,
    /// the root is selected. For example, selNode "0102" expands first-level node "01" because
    /// "0102" starts with "01".
    /// </summary>
    private void BindTree(string selNode)
    {
        TVItemType.Nodes.Clear();
        DataTable dt = _objItemCls.SelectByParentNo("");
        Boolean hasSel = false;
        if (dt != null)
        {
            TreeNode tn = new TreeNode("所有券类别", "");
            tn.Expanded = true;
            TreeNode fnode;
            foreach (DataRow r in dt.Rows)
            {
                fnode = new TreeNode();
                // Only rows with an empty parent are turned into first-level nodes here. Deeper
                // rows are added by the recursion.
                if (r["cert_parent"].ToString().Trim().Equals(""))
                {
                    fnode.Text = "[" + r["cert_clsno"].ToString().Trim() + "]" + r["cert_clsname"].ToString().Trim();
                    fnode.Value = r["cert_clsno"].ToString().Trim();
                    if (r["cert_clsno"].ToString().Trim().Equals(selNode))
                    {
                        fnode.Selected = true;
                        hasSel = true;
                    }
                    AddChilNode(fnode, dt, hasSel, selNode);
                    tn.ChildNodes.Add(fnode);
                }
                // A prefix match expands the node, so every level-one ancestor of the selected
                // code opens.
                if (selNode.StartsWith(r["cert_clsno"].ToString().Trim()))
                {
                    fnode.Expanded = true;
                }
                else
                {
                    fnode.Expanded = false;
                }
            }
            tn.Selected = !hasSel;
            TVItemType.Nodes.Add(tn);
        }
    }

    /// <summary>
    /// The dt argument is replaced by a fresh query for the children of fnode.Value, and each
    /// matching row recurses, so depth follows the parent links in the data. A child stays
    /// collapsed unless selNode is exactly 6 characters, non-empty, and starts with a node code of
    /// at most 4 characters. For example, "010203" expands "0102" but not "010203" itself.
    /// </summary>
    private void AddChilNode(TreeNode fnode, DataTable dt, Boolean hasSel, string selNode)
    {
        dt = _objItemCls.SelectByParentNo(fnode.Value);
        foreach (DataRow r in dt.Rows)
        {
            // Rows are checked against the parent code again, so only direct children are attached
            // to this node.
            if (fnode.Value.Equals(r["cert_parent"].ToString().Trim()))
            {
                TreeNode node = new TreeNode();
                node.Text = "[" + r["cert_clsno"].ToString().Trim() + "]" + r["cert_clsname"].ToString().Trim();
                node.Value = r["cert_clsno"].ToString().Trim();
                if (r["cert_clsno"].ToString().Trim().Equals(selNode))
                {
                    node.Selected = true;
                }
                AddChilNode(node, dt, false, selNode);
                fnode.ChildNodes.Add(node);
                node.Expanded = false;
                if (selNode.Trim() != "" && selNode.StartsWith(node.Value.Trim())
                    && node.Value.Trim().Length <= 4 && selNode.Trim().Length == 6)
                {
                    node.Expanded = true;
                }
            }
        }
    }

    /// <summary>
    /// Paged query behind the grid, print and export. The keyword is the trimmed search box, with
    /// the hint text counting as none. The category is the selected node's value, which is "" for
    /// the root. When both are empty, the unfiltered Select is used; otherwise Select gets both
    /// filters and "ALL". Print and export set GeAllData on the model before calling.
    /// </summary>
    public PagingBase ClsDataBind(PagingBase pageModel)
    {
        string clsNo = "";//类别
        string query = txtQuery.Text.Trim();//关键字查询
        if (query == "关键字可输入编码、名称进行查询")
        {
            query = "";
        }
        if (TVItemType.SelectedNode != null)
        {
            clsNo = TVItemType.SelectedNode.Value.Trim();
        }
        if ((clsNo == "") && (query == ""))
        {
            pageModel = _objItemCls.Select(pageModel);
        }
        else
        {
            pageModel = _objItemCls.Select(clsNo, query, pageModel, "ALL");
        }
        return pageModel;
    }

    /// <summary>
    /// Same filter selection as the paged overload, but it returns a plain DataTable through
    /// Select1 with no paging.
    /// </summary>
    public DataTable ClsDataBind()
    {
        string clsNo = "";//类别
        DataTable dt = null;
        string query = txtQuery.Text.Trim();//关键字查询
        if (query == "关键字可输入编码、名称进行查询")
        {
            query = "";
        }
        if (TVItemType.SelectedNode != null)
        {
            clsNo = TVItemType.SelectedNode.Value.Trim();
        }
        if ((clsNo == "") && (query == ""))
        {
            dt = _objItemCls.Select1();
        }
        else
        {
            dt = _objItemCls.Select1(clsNo, query);
        }
        return dt;
    }
    #endregion

    #region 事件处理
    protected void btnInsert_Click(object sender, EventArgs e)
    {
        //目前最多建立两级类别
        if ((TVItemType.SelectedNode != null) && (TVItemType.SelectedNode.Value.Length >= 4))
        {
            Alert("目前系统最多建立两级类别!", Page);
            return;
        }

        // The cert_cls_level system value caps the depth. Each branch rejects a selected code
        // longer than 2×(level−1) characters; for example, level "4" rejects codes longer than 6.
        // Level "1" rejects any selected non-root node. Other values add no limit here.
        string cls_level = PubClass.GetSystemValue("cert_cls_level");
        if (cls_level == "6")
        {
            if ((TVItemType.SelectedNode != null) && (TVItemType.SelectedNode.Value.Length > 10))
            {
                Alert("目前系统设定无法新增6级及以下类别!", Page);
                return;
            }
        }
        else if (cls_level == "5")
        {
            if ((TVItemType.SelectedNode != null) && (TVItemType.SelectedNode.Value.Length > 8))
            {
                Alert("目前系统设定无法新增5级及以下类别!", Page);
                return;
            }
        }
        else if (cls_level == "4")
        {
            if ((TVItemType.SelectedNode != null) && (TVItemType.SelectedNode.Value.Length > 6))
            {
                Alert("目前系统设定无法新增4级及以下类别!", Page);
                return;
            }
        }
        else if (cls_level == "3")
        {
            if ((TVItemType.SelectedNode != null) && (TVItemType.SelectedNode.Value.Length > 4))
            {
                Alert("目前系统设定无法新增3级及以下类别!", Page);
                return;
            }
        }
        else if (cls_level == "2")
        {
            if (!string.IsNullOrEmpty(TVItemType.SelectedNode.Value) && (TVItemType.SelectedNode.Value.Length > 2))
            {
                Alert("目前系统设定无法新增2级及以下类别!", Page);
                return;
            }
        }
        else if (cls_level == "1")
        {
            if (!string.IsNullOrEmpty(TVItemType.SelectedNode.Value))
            {
                Alert("目前系统设定无法新增1级以下类别!", Page);
                return;
            }
        }

        // With no selection or with the root selected, the dialog shows the root text, which
        // btnSave reads as "no parent".
        if ((TVItemType.SelectedNode == null) || (string.IsNullOrEmpty(TVItemType.SelectedNode.Value)))
        {
            lbItemCls.Text = "所有券类别";
        }
        else
        {
            lbItemCls.Text = TVItemType.SelectedNode.Value;
        }
        lblClsTitle.Text = "券类别新增";
        // Clearing hidClsNo is what puts btnSave into insert mode.
        hidClsNo.Text = "";
        txtCompRate.Text = "0.00";
        txtClsNO.Text = "";
        txtClsName.Text = "";
        txtClsNO.Enabled = true;
        chkInsert.Checked = true;
        txtClsNO.Focus();
        chkInsert.Enabled = true;
        chkDisplay_flag.Checked = true;
        // The panel is opened by client script after the postback; the server does not show it
        // directly.
        RegisterJs2("clsInsertopenDiv", "openDiv('" + pnlInsert.ClientID + "');", Page);
    }

    /// <summary>
    /// Loads the category whose code the row link placed in hidClsNo and fills the dialog. It reads
    /// Rows[0], so the code must exist.
    /// </summary>
    protected void btnModify_Click(object sender, EventArgs e)
    {
        lblClsTitle.Text = "券类别修改";

        string modNo = hidClsNo.Text.Trim();
        DataTable dt = _objItemCls.Select(modNo);
        txtClsNO.Text = dt.Rows[0]["cert_clsno"].ToString();
        txtClsName.Text = dt.Rows[0]["cert_clsname"].ToString();
        if (dt.Rows[0]["comp_rate"].ToString() != "")
        {
            // comp_rate is shown with four decimals; for example, 12.5 becomes "12.5000" in a
            // culture that uses "." as the decimal separator.
            txtCompRate.Text = SIString.TryDec(dt.Rows[0]["comp_rate"].ToString()).ToString("N4");
        }
        if (dt.Rows[0]["cert_parent"].ToString().Trim() != "")
        {
            // The parent code goes into lbItemCls so the duplicate-name check in btnSave searches
            // within the same parent.
            lbItemCls.Text = dt.Rows[0]["cert_parent"].ToString().Trim();
        }
        else
        {
            lbItemCls.Text = "所有券类别";
        }
        if (dt.Rows[0]["display_flag"].ToString() != null && dt.Rows[0]["display_flag"].ToString().Trim() == "1")
        {
            chkDisplay_flag.Checked = true;
        }
        else
        {
            chkDisplay_flag.Checked = false;
        }
        // The code box is locked because the code identifies the row to update. chkInsert is
        // cleared so the dialog closes after saving.
        txtClsNO.Enabled = false;
        txtClsName.Focus();
        chkInsert.Enabled = false;
        chkInsert.Checked = false;
        RegisterJs2("clsModifyopenDiv", "openDiv('" + pnlInsert.ClientID + "');", Page);
    }

    protected void btnDelete_Click(object sender, EventArgs e)
    {
        if (!string.IsNullOrEmpty(hidClsNo.Text))
        {
            // Category "00" is refused here, before any call to the business layer.
            if (hidClsNo.Text.Trim() == "00")
            {
                Alert("默认类别，不允许删除!", Page);
                return;
            }
            this._objItemCls.Delete(hidClsNo.Text.Trim());
            // hidClsNo is cleared so the next modify or delete needs a new row choice.
            this.hidClsNo.Text = "";
            Alert(this._objItemCls.AlterMessage, Page);
            //TreeView
            BindTree(hidParentCls.Text.Trim());
            //GridView
            gvItemCls.DataTableBing();
        }
    }

    protected void btnSet_Click(object sender, EventArgs e)
    {
        // Opens the column-settings window for this menu. The query button's client id is handed
        // over with the grid, the operator and the key "ItemClass".
        string url = Request.QueryString["menuId"].ToString();
        int inf = 1;
        OpenColumnsSettingWindow(url, inf, GVar.OperId, gvItemCls, Page, btnQuery.ClientID, "ItemClass");
    }
    protected void btnPrint_Click(object sender, EventArgs e)
    {
        #region 检查是否有数据及是否演示版
        // The row count of the grid as currently shown decides whether there is anything to print.
        if (gvItemCls.RowCount == 0)
        {
            Alert("当前列表无数据，不能打印！", Page);
            return;
        }
        // When GVar.IsDemo or GVar.IsNoneDog is set, printing continues only if the system value
        // print_demo_use is "1".
        if (GVar.IsDemo || GVar.IsNoneDog)
        {
            if (PubClass.GetSystemValue("print_demo_use") != "1")
            {
                ScriptManager.RegisterStartupScript(this, GetType(), "commprint", "<script>alert('演示版或无锁状态下,不支持打印功能！');</script>", false);
                return;
            }
        }
        #endregion

        //绑定数据到打印控件
        CommReport printControl = new CommReport();

        string menuId = Request.QueryString["MenuId"].ToString();

        //构造参数列表
        ReportParameter pOpId = new ReportParameter("inoper_id", GVar.OperName);
        // The report title is the menu's name, and the operator name and an empty search time are
        // the other two parameters.
        ReportParameter pTitle = new ReportParameter("print_title", CommonBLL.GetMenuName(menuId).Trim());
        ReportParameter pSTime = new ReportParameter("searchTime", "");
        ReportParameter[] rptParams = new ReportParameter[] { pOpId, pTitle, pSTime };

        PagingBase pModel = new PagingBase();
        // GeAllData asks ClsDataBind for every matching row rather than the grid's current page.
        pModel.GeAllData = true;
        printControl.menuId = menuId;
        printControl.listDf = gvItemCls.Columns;
        printControl.rptParam = rptParams;
        printControl.dtdata = ClsDataBind(pModel).ResultDt;

        // The key "PrintObj" must match the one GetPrintObj reads. The Print() script runs
        // afterwards and can fetch this JSON.
        Session["PrintObj"] = printControl.dtdata.ToJson();
        ScriptManager.RegisterStartupScript(Page, Page.GetType(), "onrptprint", "<script>Print();</script>", false);
    }
    protected void btnExport_Click(object sender, EventArgs e)
    {
        #region 检查是否有数据及是否演示版
        if (gvItemCls.RowCount == 0)
        {
            Alert("当前列表无数据，不能导出！", Page);
            return;
        }
        // Export follows the same rules as print: an empty grid is refused, and in demo or
        // GVar.IsNoneDog state the system value print_demo_use must be "1".
        if (GVar.IsDemo || GVar.IsNoneDog)
        {
            if (PubClass.GetSystemValue("print_demo_use") != "1")
            {
                ScriptManager.RegisterStartupScript(this, GetType(), "commprint", "<script>alert('演示版或无锁状态下,不支持导出功能！');</script>", false);
                return;
            }
        }
        #endregion

        CommReport printControl = new CommReport();
        PagingBase pModel = new PagingBase();

        string menuId = Request.QueryString["MenuId"].ToString();

        //构造参数列表
        ReportParameter pOpId = new ReportParameter("inoper_id", GVar.OperName);
        ReportParameter pTitle = new ReportParameter("print_title", CommonBLL.GetMenuName(menuId).Trim());
        ReportParameter pSTime = new ReportParameter("searchTime", "");
        ReportParameter[] rptParams = new ReportParameter[] { pOpId, pTitle, pSTime };

        pModel.GeAllData = true;
        printControl.menuId = menuId;
        printControl.listDf = gvItemCls.Columns;
        printControl.rptParam = rptParams;
        printControl.dtdata = ClsDataBind(pModel).ResultDt;

        // rptParam[1] is the title parameter built above. The file name is therefore the menu name
        // followed by a yyyy-MM-dd_HHmmss timestamp and ".xls".
        string sFileName = printControl.rptParam[1].Values[0];
        string fileName = sFileName + DateTime.Now.ToString("yyyy-MM-dd_HHmmss") + ".xls";

        // Column order, headings and value text are reshaped to match the grid before the workbook
        // is written.
        printControl.dtdata = dtFormat(printControl.dtdata, printControl.listDf);
        // The physical path is where the file is written, and the relative "ExportFiles/" URL is
        // what the client Export script opens. Both must name the folder GenerateExportDir
        // returns.
        string destFileName = GenerateExportDir() + "\\" + fileName;
        string exportPath = @"ExportFiles/" + fileName;
        ExcelHelper.GenerateExcel(printControl.dtdata, destFileName);
        ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), "onrptexport", "<script>Export('" + exportPath + "');</script>", false);
    }

    /// <summary>
    /// 需要重写实现导出文件存放的目录（绝对路径）
    /// </summary>
    /// <returns></returns>
    public virtual string GenerateExportDir()
    {
        // Maps ~/ExportFiles to a physical path. When the folder is missing, it creates it and
        // applies an allow rule for IIS_IUSRS with Modify rights and the ContainerInherit and
        // InheritOnly flags. An existing folder is returned untouched.
        string exportdir = HttpContext.Current.Server.MapPath(@"~/ExportFiles");
        if (!Directory.Exists(exportdir))
        {
            DirectoryInfo di = Directory.CreateDirectory(exportdir);
            DirectorySecurity ds = new DirectorySecurity();
            ds.AddAccessRule(new FileSystemAccessRule(@"IIS_IUSRS", FileSystemRights.Modify, InheritanceFlags.ContainerInherit, PropagationFlags.InheritOnly, AccessControlType.Allow));
            di.SetAccessControl(ds);
        }

        return exportdir;
    }
    /// <summary>
    /// 展示表头格式化
    /// </summary>
    /// <param name="targetDt"></param>
    /// <returns></returns>
    private DataTable dtFormat(DataTable targetDt, DataControlFieldCollection formatCols)
    {
        List<string> allColumns = new List<string>();
        int ordinal = 0;

        #region 添加序号列、调整列
        foreach (DataControlField field in formatCols)
        {
            BoundFieldEx origCol = field as BoundFieldEx;
            if (origCol != null && targetDt.Columns.IndexOf(origCol.DataField) != -1)
            {
                // The column is moved first and renamed second because both lookups use the
                // DataField name.
                targetDt.Columns[origCol.DataField].SetOrdinal(ordinal++);
                targetDt.Columns[origCol.DataField].ColumnName = origCol.HeaderText;
                allColumns.Add(origCol.HeaderText);
                if (!origCol.Visible)
                {
                    // The removal uses the header text because the column was just renamed to it.
                    targetDt.Columns.Remove(origCol.HeaderText);
                    allColumns.Remove(origCol.HeaderText);
                }
            }
            else
            {
                HyperLinkFieldEx hlField = field as HyperLinkFieldEx;
                if (hlField != null && targetDt.Columns.IndexOf(hlField.DataTextField) != -1)
                {
                    targetDt.Columns[hlField.DataTextField].SetOrdinal(ordinal++);
                    targetDt.Columns[hlField.DataTextField].ColumnName = hlField.HeaderText;
                    allColumns.Add(hlField.HeaderText);
                    if (!hlField.Visible)
                    {
                        targetDt.Columns.Remove(hlField.HeaderText);
                        allColumns.Remove(hlField.HeaderText);
                    }
                }
                else
                {
                    TemplateFieldEx tField = field as TemplateFieldEx;
                    if (tField != null && tField.ColFlag == 1)
                    {
                        allColumns.Add(tField.HeaderText);
                        targetDt.Columns.Add("行号").SetOrdinal(ordinal++);
                        if (!tField.Visible)
                        {
                            targetDt.Columns.Remove(tField.ColName);
                            allColumns.Remove(tField.HeaderText);
                        }
                    }
                    else
                    {
                        CheckBoxFieldEx cField = field as CheckBoxFieldEx;
                        if (cField != null && targetDt.Columns.IndexOf(cField.DataField) != -1)
                        {
                            targetDt.Columns[cField.DataField].SetOrdinal(ordinal++);
                            targetDt.Columns[cField.DataField].ColumnName = cField.HeaderText;
                            allColumns.Add(cField.HeaderText);
                            if (!cField.Visible)
                            {
                                targetDt.Columns.Remove(cField.HeaderText);
                                allColumns.Remove(cField.HeaderText);
                            }
                        }
                    }
                }
            }
        }
        #endregion

        #region 删除无用的列
        // The columns are copied to an array because removing from targetDt.Columns while
        // enumerating it would throw.
        DataColumn[] allCols = new DataColumn[targetDt.Columns.Count];
        targetDt.Columns.CopyTo(allCols, 0);
        foreach (DataColumn col in allCols)
        {
            if (allColumns.IndexOf(col.ColumnName) == -1 && col.ColumnName != "行号")
            {
                targetDt.Columns.Remove(col.ColumnName);
            }
        }
        #endregion

        #region 格式化内容及空数据列
        // Clone copies only the schema. Column types may be switched to string only while the
        // table has no rows, and that switch lets formatted text and "是"/"否" be stored.
        DataTable copyTable = targetDt.Clone();
        copyTable.Clear();

        foreach (DataColumn col in copyTable.Columns)
        {
            col.DataType = typeof(string);
        }

        int iRowNo = 1;
        foreach (DataRow row in targetDt.Rows)
        {
            DataRow newRow = copyTable.NewRow();
            newRow.ItemArray = row.ItemArray;
            // Column 0 receives a running 1-based number; it is the row-number column when the
            // ColFlag 1 template field is the first field that produced a column.
            newRow[0] = iRowNo++;

            foreach (DataControlField field in formatCols)
            {
                // Fields whose header is no longer a column, because they were hidden or
                // unmatched, are skipped.
                if (!targetDt.Columns.Contains(field.HeaderText)) continue;
                BoundFieldEx tCol = field as BoundFieldEx;
                // DataTextFormat fields and empty values keep the text copied from ItemArray.
                if (tCol != null && tCol.GlobalFormat != GlobalFormatType.DataTextFormat && !string.IsNullOrEmpty(row[field.HeaderText].ToString()))
                {
                    newRow[tCol.HeaderText] = formatter(row[tCol.HeaderText].ToString(), tCol.GlobalFormat, tCol.GlobalFormatString);
                }
                else
                {
                    HyperLinkFieldEx hlCol = field as HyperLinkFieldEx;
                    if (hlCol != null && hlCol.GlobalFormat != GlobalFormatType.DataTextFormat && !string.IsNullOrEmpty(row[field.HeaderText].ToString()))
                    {
                        newRow[hlCol.HeaderText] = formatter(row[hlCol.HeaderText].ToString(), hlCol.GlobalFormat, hlCol.GlobalFormatString);
                    }
                    else
                    {
                        TemplateFieldEx tlCol = field as TemplateFieldEx;
                        if (tlCol != null && tlCol.GlobalFormat != GlobalFormatType.DataTextFormat && !string.IsNullOrEmpty(row[field.HeaderText].ToString()))
                        {
                            newRow[tlCol.HeaderText] = formatter(row[tlCol.HeaderText].ToString(), tlCol.GlobalFormat, tlCol.GlobalFormatString);
                        }
                        else
                        {
                            CheckBoxFieldEx cCol = field as CheckBoxFieldEx;
                            if (cCol != null && !string.IsNullOrEmpty(row[field.HeaderText].ToString()))
                            {
                                // A checkbox value of "1" becomes "是", and any other non-empty
                                // value becomes "否".
                                newRow[cCol.HeaderText] = (row[cCol.HeaderText].ToString() == "1" ? "是" : "否");
                            }
                        }
                    }
                }
            }
            copyTable.Rows.Add(newRow);
        }
        #endregion


        targetDt.AcceptChanges();
        copyTable.AcceptChanges();
        return copyTable;
    }
    /// <summary>
    /// 格式化列值
    /// </summary>
    /// <param name="value"></param>
    /// <param name="type"></param>
    /// <param name="formatStr"></param>
    /// <returns></returns>
    private string formatter(string value, GlobalFormatType type, string formatStr)
    {
        string result = value;
        switch (type)
        {
            case GlobalFormatType.DateTimeFormat:
                DateTime t1 = DateTime.Parse(value);
                result = t1.ToString(formatStr);
                // In a format string, "/" stands for the culture's date separator, so the output
                // may contain "-". This replace forces slashes for this one pattern.
                if (formatStr.Trim() == "yyyy/MM/dd")
                {
                    result = result.Replace("-", "/");
                }
                break;
            case GlobalFormatType.MemberShipFormat:
                DateTime t2 = DateTime.Parse(value);
                result = t2.ToString(formatStr);
                break;
            case GlobalFormatType.NumFormat:
            case GlobalFormatType.NumFormatAddZero:
            case GlobalFormatType.MoneyFormat:
            case GlobalFormatType.MoneyFormatDouble:
            case GlobalFormatType.PercentFormatDouble:
                Decimal t3 = Decimal.Parse(value);
                result = t3.ToString(formatStr);
                break;
        }
        return result;
    }

    /// <summary>
    /// 打印使用该方法获取打印数据
    /// </summary>
    /// <returns></returns>
    [WebMethod(EnableSession = true)]
    public static object GetPrintObj()
    {
        HttpContext context = HttpContext.Current;
        if (context == null || context.Session == null)
        {
            return null;
        }
        return context.Session["PrintObj"];
    }

    protected void btnQuery_Click(object sender, EventArgs e)
    {
        //查询
        gvItemCls.DataTableBing();
    }

    protected void btnSave_Click(object sender, EventArgs e)
    {
        // An empty hidClsNo means the dialog was opened by btnInsert, so a new row is inserted.
        // Otherwise the row named by the code box is updated.
        if (this.hidClsNo.Text.Trim() == "")
        {
            //插入
            t_rm_cert_cls tic = new t_rm_cert_cls();
            // With no tree node selected, the typed code is taken whole and no parent is set.
            if (TVItemType.SelectedNode == null)
            {
                tic.cert_clsno = txtClsNO.Text.Trim().ToUpper();
                tic.cert_clsname = txtClsName.Text.Trim();
            }
            else
            {
                // The typed part must be exactly two characters. Under parent "01", typing "03"
                // produces code "0103" with cert_parent "01". Under the root text, the typed part
                // is the whole code.
                if (txtClsNO.Text.Trim().ToUpper().Length != 2)
                {
                    Alert("请输入两位的类别编码！", Page);
                    RegisterJs("$('#BigDiv').remove();openDiv('" + pnlInsert.ClientID + "');", Page);
                    return;
                }

                if (lbItemCls.Text == "所有券类别")
                {
                    tic.cert_clsno = txtClsNO.Text.Trim().ToUpper();
                }
                else
                {
                    tic.cert_clsno = lbItemCls.Text.Trim().ToUpper() + txtClsNO.Text.Trim().ToUpper();
                    tic.cert_parent = lbItemCls.Text.Trim().ToUpper();
                }
                tic.cert_clsname = txtClsName.Text.Trim();
            }
            // Existing codes are rejected before the name is checked. Each failure shows an alert,
            // removes the "#BigDiv" element and reopens the dialog so the input stays visible.
            if (IsHaveItemCls(tic.cert_clsno) == "1")
            {
                Alert("请不要重复添加此类别！", Page);
                RegisterJs("$('#BigDiv').remove();openDiv('" + pnlInsert.ClientID + "');", Page);
                return;
            }

            if (this.txtClsName.Text.ToString().Trim() == "")
            {
                Alert("类别名称不能为空！", Page);
                RegisterJs("$('#BigDiv').remove();openDiv('" + pnlInsert.ClientID + "');", Page);
                return;
            }
            // The name check is passed the parent, the trimmed name and the new code.
            if (this._objItemCls.ExistsClsName(tic.cert_parent, this.txtClsName.Text.ToString().Trim(), tic.cert_clsno))
            {
                Alert("类别名称重复！", Page);
                this.txtClsName.Text = "";
                this.txtClsName.Focus();
                RegisterJs("$('#BigDiv').remove();openDiv('" + pnlInsert.ClientID + "');", Page);
                return;
            }
            // The parent is finally taken from the current tree selection, the same value
            // btnInsert copied into lbItemCls.
            if (TVItemType.SelectedNode != null && !string.IsNullOrEmpty(TVItemType.SelectedNode.Value))
            {
                tic.cert_parent = TVItemType.SelectedNode.Value;
            }
            tic.cert_flag = "0";
            tic.display_flag = "1";
            if (txtCompRate.Text.Trim() != "")
            {
                // Decimal.Parse throws on text that is not a number. Empty text leaves comp_rate
                // unset.
                tic.comp_rate = Decimal.Parse(txtCompRate.Text.Trim());
            }
            if (chkDisplay_flag.Checked)
            {
                tic.display_flag = "1";
            }
            else
            {
                tic.display_flag = "0";
            }

            // The tree and grid are refreshed only when InsertCls reports at least one affected
            // row.
            if (this._objItemCls.InsertCls(tic) > 0)
            {
                //TreeView
                BindTree(hidParentCls.Text.Trim());
                //GridView
                gvItemCls.DataTableBing();
            }
        }
        else
        {
            //修改
            t_rm_cert_cls tic = new t_rm_cert_cls();
            tic.cert_clsno = txtClsNO.Text.Trim().ToUpper();
            tic.cert_clsname = txtClsName.Text.Trim();
            tic.cert_flag = "0";
            if (txtCompRate.Text.Trim() != "")
            {
                tic.comp_rate = Decimal.Parse(txtCompRate.Text.Trim());
            }
            if (this.txtClsName.Text.Trim() == "")
            {
                Alert("类别名称不能为空！", Page);
                RegisterJs("$('#BigDiv').remove();openDiv('" + pnlInsert.ClientID + "');", Page);
                return;
            }
            // The root text stands for an empty parent. Otherwise the parent shown in the dialog
            // scopes the duplicate-name check, which also receives the category's own code.
            string parent = lbItemCls.Text == "所有券类别" ? string.Empty : lbItemCls.Text.Trim().ToUpper();
            if (this._objItemCls.ExistsClsName(parent, this.txtClsName.Text.ToString().Trim(), tic.cert_clsno))
            {
                Alert("类别名称重复！", Page);
                this.txtClsName.Text = "";
                this.txtClsName.Focus();
                RegisterJs("$('#BigDiv').remove();openDiv('" + pnlInsert.ClientID + "');", Page);
                return;
            }
            if (chkDisplay_flag.Checked)
            {
                tic.display_flag = "1";
            }
            else
            {
                tic.display_flag = "0";
            }
            // As with insert, the tree and grid are refreshed only when the update reports
            // affected rows.
            if (this._objItemCls.UpdateCls(tic) > 0)
            {
                //TreeView
                BindTree(hidParentCls.Text.Trim());
                //GridView
                gvItemCls.DataTableBing();
            }
        }

        // After either insert or update, a checked chkInsert reopens a cleared dialog titled
        // "类别新增"; otherwise the dialog is closed. The business-layer message is alerted in both
        // cases.
        if (chkInsert.Checked)
        {
            RegisterJs("$('#BigDiv').remove();openDiv('" + pnlInsert.ClientID + "');", Page);
            lblClsTitle.Text = "类别新增";

            this.hidClsNo.Text = "";
            txtCompRate.Text = "0.00";
            txtClsNO.Text = "";
            txtClsName.Text = "";
            txtClsNO.Enabled = true;
            chkInsert.Checked = true;
            chkDisplay_flag.Checked = true;
            this.txtClsNO.Focus();
        }
        else
        {
            RegisterJs("closeDiv('" + pnlInsert.ClientID + "');", Page);
        }
        Alert(this._objItemCls.AlterMessage, Page);

        if (SIString.TryStr(Request.QueryString["ComPage"]).Trim() == "1")
        {
            // In ComPage mode, the parent modal dialog is told to refresh by clicking the element
            // whose id comes from the Refreshid query value. That value is escaped for a
            // JavaScript string, and errors such as a missing element are swallowed.
            RegisterJs(" try{Doc.parentModalDialog().document.getElementById('" + HttpUtility.JavaScriptStringEncode(Request.QueryString["Refreshid"].ToString()) + "').click();}catch(e){}",Page);
        }
    }

    /// <summary>
    /// Runs when the tree selection changes. It drops any pending edit code, remembers the node for
    /// later rebuilds, and re-queries the grid with the new category filter.
    /// </summary>
    protected void TVItem_clsno_SelectedNodeChanged(object sender, EventArgs e)
    {
        //分类修改后清空明细修改编号
        hidClsNo.Text = "";
        // TreeNode.ChildNodes is never null, so hidParentCls takes the selected node's own value.
        if (TVItemType.SelectedNode.ChildNodes != null)
        {
            hidParentCls.Text = TVItemType.SelectedNode.Value;
        }
        else if (TVItemType.SelectedNode.Parent != null)
        {
            hidParentCls.Text = TVItemType.SelectedNode.Parent.Value;
        }
        // The grid returns to the first page because the new filter may produce fewer pages than
        // the current index.
        gvItemCls.CurrentPageIndex = 0;
        gvItemCls.DataTableBing();
    }

    /// <summary>
    /// Binding routine for the grid. Column settings are loaded for this menu and operator, the
    /// grid's paging state becomes the query model, and ClsDataBind fills it. The page of results
    /// is then pushed back into the grid.
    /// </summary>
    protected void gvItemCls_Bind()
    {
        //获取列配置
        ColumnsSetting.GetSettings(Request["menuId"].Trim(), 1, GVar.OperId, gvItemCls);
        //获取分页Model填充查询条件
        PagingBase pModel = ColumnsSetting.GetPagingModel(gvItemCls);
        //查询
        pModel = ClsDataBind(pModel);
        //填充查询结果到视图
        ColumnsSetting.SetPagingModel(pModel, gvItemCls);
    }

    /// <summary>
    /// For each data row, the cert_clsno cell's hyperlink gets a javascript: URL. That script
    /// writes the row's code into hidClsNo and clicks btnModify, which is how btnModify_Click
    /// learns which row to load. No link is set when GetColIndex returns a negative index.
    /// </summary>
    protected void gvItemCls_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        if (e.Row.RowType == DataControlRowType.DataRow)
        {
            string script = "  document.getElementById('" + hidClsNo.ClientID + "').value='" + (e.Row.DataItem as DataRowView)["cert_clsno"].ToString() + "';";
            script += " document.all." + btnModify.ClientID + ".click();";
            int colIndex = 0;
            colIndex = gvItemCls.GetColIndex("cert_clsno");
            if (colIndex >= 0)
            {
                ((HyperLink)e.Row.Cells[colIndex].Controls[0]).NavigateUrl = "javascript:" + script;
                ((HyperLink)e.Row.Cells[colIndex].Controls[0]).Style.Add("text-decoration", "underline");
                ((HyperLink)e.Row.Cells[colIndex].Controls[0]).Attributes.Add("onmouseover", "this.style.color='red';");
                ((HyperLink)e.Row.Cells[colIndex].Controls[0]).Attributes.Add("onmouseout", "this.style.color='black';");
            }
        }
    }
    #endregion
    #region 公开方法
    /// <summary>
    /// 是否存在类别,存在为1,不存在为0
    /// </summary>
    /// <param name="strItemCls"></param>
    /// <returns></returns>
    [AjaxPro.AjaxMethod]
    public string IsHaveItemCls(string strItemCls)
    {
        DataTable dt = _objItemCls.Select(strItemCls);
        if (dt != null && dt.Rows.Count > 0)
        {
            return "1";
        }
        else
        {
            return "0";
        }
    }

    #endregion
}
