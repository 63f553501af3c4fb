/*
 * Serves the item category maintenance page: a category tree drives a paged grid, and a popup
 * panel adds or edits one category at a time. Category codes grow by two characters per level, so
 * a child code is its parent's code plus two typed characters, and level limits are checked
 * against code length. Saving, deleting and tree clicks rebuild the tree through BindTree and
 * rebind the grid, whose rows come from ClsDataBind using the selected node and the keyword box.
 * Print keeps the grid data as JSON in session for GetPrintObj, export writes an .xls under
 * ExportFiles, and two handlers post selected categories to an external shop API and then record
 * the new net_flag.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using AjaxPro;
using EVMETOR.Common;
using EVMETOR.ISHOP4.BLL;
using EVMETOR.ISHOP4.DAL;
using EVMETOR.ISHOP4.MODEL;
using EVMETOR.ISHOP4.WEBSERVICE;
using Microsoft.Reporting.WebForms;
using System.Data.SqlClient;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel.DataAnnotations;
using JalviNo.CalteNo.PublicComponent;
using EVMETOR.ISHOP4.MODEL.MODELEX;
using EVMETOR.WebControl;
using JalviNo.CalteNo.Domain.Admin.Contract;
using JalviNo.CalteNo.Domain.Admin.Implement;
using JalviNo.CalteNo.Common;
using System.IO;
using System.Security.AccessControl;
using System.Web.Services;

public partial class ProCode_BasicMateria_ItemClass : BasePage
{
    /// <summary>
    /// Used in Page_Load to decide whether the shop up/down buttons and columns appear, and by the
    /// up/down handlers for the shop id and API domain.
    /// </summary>
    IOperGrantService _operGrant = new OperGrantService();
    /// <summary>
    /// Static so that the static web method GetPrintObj can reach it; the value itself lives in the
    /// current request's session, so each session holds the JSON last stored by btnPrint_Click.
    /// </summary>
    private static Object PrintObj
    {
        get { return HttpContext.Current.Session["PrintObj"]; }
        set { HttpContext.Current.Session["PrintObj"] = value; }
    }
   
    /// <summary>
    /// Besides queries, this business object exposes AlterMessage, which the delete and save
    /// handlers show after calling Delete, InsertCls or UpdateCls.
    /// </summary>
    BDItemClsBll _objItemCls = new BDItemClsBll();
    SYSColumnsBll _objColumnBll = new SYSColumnsBll();  //列设置

    protected void Page_Load(object sender, EventArgs e)
    {
        // Registers the page with AjaxPro so that client script can call IsHaveItemCls; this runs
        // on every request, postbacks included.
        AjaxPro.Utility.RegisterTypeForAjax(typeof(ProCode_BasicMateria_ItemClass), this.Page);
        // The keyword box shows its hint text as real content, so its colour is reset on every
        // request: grey while the hint is shown, black once other text is there. ClsDataBind
        // treats the same hint as an empty keyword.
        if (this.txtQuery.Text == "关键字可输入编码、名称进行查询")
        {
            this.txtQuery.ForeColor = System.Drawing.Color.Silver;
        }
        else
        {
            this.txtQuery.ForeColor = System.Drawing.Color.Black;
        }
        if (!Page.IsPostBack)
        {
            // Runs only on the first load; these attributes persist through view state across
            // postbacks. Pressing Enter in the keyword box clicks the query button. Modify and
            // delete first call the client RunCheck on hidClsNo (delete also passes hidChkRow).
            // Delete then asks for confirmation and posts back through the hard-coded name
            // ctl00$MPContent$btnDelete, which must match the button's rendered name under the
            // master page.
            txtQuery.Attributes.Add("onkeydown", "if(event.keyCode==13) {$('#" + btnQuery.ClientID + "').click();return false;}");
            //编辑
            btnModify.Attributes.Add("onclick", "if(!RunCheck('" + hidClsNo.ClientID + "')) return false;");
            //删除
            btnDelete.Attributes.Add("onclick", "if(!RunCheck('" + hidClsNo.ClientID + "','" + hidChkRow.ClientID + "')) return false;else {if(!confirm('确认删除此类别？')){return false;}else { __doPostBack('ctl00$MPContent$btnDelete',''); }} return false;");

            //保存新增类别
            btnSave.Attributes.Add("onclick", "if(!SaveCheck()) return false;");
            //判断折让比例的输入是否正确
            txtCompRate.Attributes.Add("onblur", "if(!LimitNumCheck(this)){document.all." + txtCompRate.ClientID + ".focus();}else{$('#" + btnSave.ClientID + "').focus();}");
            // Pressing Enter on the save button clicks it and then moves focus to the code box,
            // falling back to the name box when that focus call throws. The comp-rate box keeps
            // focus until the client LimitNumCheck accepts its value.
            btnSave.Attributes.Add("onkeydown", "if(event.keyCode==13){$('#" + btnSave.ClientID + "').click();try{document.all." + txtClsNO.ClientID + ".focus();}catch(e){document.all." + txtClsName.ClientID + ".focus();}}");

            // The shop buttons and columns are revealed only when IsWx3 is false and GetWxdShopId
            // returns a non-empty id; otherwise they keep the visibility set in the markup.
            if (!_operGrant.IsWx3())
            {
                string onlineShopId = _operGrant.GetWxdShopId();
                if (!string.IsNullOrEmpty(onlineShopId))
                {
                    //需要勾选
                    btnUpWxd.Visible = true;
                    btnDownWxd.Visible = true;

                    // Makes the row checkbox column, the net_flag column and the edit_url link
                    // column visible; every other column is left as it is.
                    foreach (DataControlField dcf in gvItemCls.Columns)
                    {
                        if (dcf is CheckBoxFieldEx)
                        {
							CheckBoxFieldEx chk = dcf as CheckBoxFieldEx;
							chk.ColVisible = true;
                        }
                        else if (dcf is BoundFieldEx)
                        {
							BoundFieldEx bou = dcf as BoundFieldEx;
							if ("net_flag".Equals(bou.ColName))
                            {
                                bou.ColVisible = true;
                            }
                        }
                        else if (dcf is TemplateFieldEx)
                        {
                            TemplateFieldEx tfx = dcf as TemplateFieldEx;
                            if ("edit_url".Equals(tfx.ColName))
                            {
                                tfx.ColVisible = true;
                            }
                        }
                    }
                }
            }



            //树形结构初始化
            BindTree("");
            //数据列表初始化
            gvItemCls.DataTableBing();

            //商品类别选择
            if (SIString.TryStr(Request.QueryString["ComPage"]).Trim() == "1")
            {
                // ComPage=1 marks the page as embedded in a parent dialog, so delete, print,
                // column setup and return are hidden; btnSave_Click also refreshes the caller in
                // this mode.
                btnDelete.Visible = false;
                btnPrint.Visible = false;
                btnSet.Visible = false;
                btnReturn.Visible = false;
            }
        }
        //用下面这句js设置select控件高度
        BasePage.RegisterJs2("divHegith", "SetDivHegith(2, '', 'divQuery');SetDivTreeHeightIn5();selectText();", this.Page);
        //注册表头js
        BasePage.RegisterJs2("", "SetHeader('div_RootHeader','ctl00_MPContent_gvItemCls', 'SheetDetailDiv')", this.Page);
    }

    #region 列表按钮

    /// <summary>
    /// 新增按钮
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void btnInsert_Click(object sender, EventArgs e)
    {
        // The new category becomes a child of the selected node, and each level adds two
        // characters, so a node's code length is twice its level. A selected code longer than 12
        // characters is always rejected; the item_cls_level system value then lowers the cap.
        // Example: with level 4, selecting 010203 (length 6) is allowed, but 01020304 (length 8 >
        // 6) is refused because its child would be at level 5.
        if (TVItemType.SelectedNode != null && TVItemType.SelectedNode.Value.Length > 12)
        {
            Alert("目前系统设定无法新增6级及以下类别!", this.Page);
            return;
        }

        string ModelReswsold = "item_cls_level";
        string itemClsLevel = PubClass.GetSystemValue(ModelReswsold);  //类别级数

        if (itemClsLevel == "6")
        {
            if (TVItemType.SelectedNode != null && TVItemType.SelectedNode.Value.Length > 10)
            {
                Alert("目前系统设定无法新增6级及以下类别!", this.Page);
                return;
            }
        }
        else if (itemClsLevel == "5")
        {
            if (TVItemType.SelectedNode != null && TVItemType.SelectedNode.Value.Length > 8)
            {
                Alert("目前系统设定无法新增5级及以下类别!", this.Page);
                return;
            }
        }
        else if (itemClsLevel == "4")
        {
            if (TVItemType.SelectedNode != null && TVItemType.SelectedNode.Value.Length > 6)
            {
                Alert("目前系统设定无法新增4级及以下类别!", this.Page);
                return;
            }
        }
        else if (itemClsLevel == "3")
        {
            if (TVItemType.SelectedNode != null && TVItemType.SelectedNode.Value.Length > 4)
            {
                Alert("目前系统设定无法新增3级及以下类别!", this.Page);
                return;
            }
        }
        else if (itemClsLevel == "2")
        {
            // The root 所有类别 node has an empty value. At level 1, therefore, only the root accepts
            // new children; at level 2, only the root and two-character codes do.
            if (!string.IsNullOrEmpty(TVItemType.SelectedNode.Value) && TVItemType.SelectedNode.Value.Length > 2)
            {
                Alert("目前系统设定无法新增2级及以下类别!", this.Page);
                return;
            }
        }
        else if (itemClsLevel == "1")
        {
            if (!string.IsNullOrEmpty(TVItemType.SelectedNode.Value))
            {
                Alert("目前系统设定无法新增1级以下类别!", this.Page);
                return;
            }
        }

        // lbItemCls carries the parent code into btnSave_Click, which prefixes it to the two typed
        // characters; the text 所有类别 marks a top-level category.
        if (TVItemType.SelectedNode == null || string.IsNullOrEmpty(TVItemType.SelectedNode.Value))
        {
            lbItemCls.Text = "所有类别";
           
        }
        else
        {
            lbItemCls.Text = TVItemType.SelectedNode.Value;
        }
        lblClsTitle.Text = "类别新增";
        // An empty hidClsNo is what makes btnSave_Click insert rather than update. The code box is
        // enabled and 'continue adding' is checked, so the panel stays open after each save.
        hidClsNo.Text = "";
        txtCompRate.Text = "0.00";
        txtClsNO.Text = "";
        txtClsName.Text = "";
        txtClsNO.Enabled = true;
        chkInsert.Checked = true;
        txtClsNO.Focus();
        chkInsert.Enabled = true;
        chkDisplay_flag.Checked = true;
        BasePage.RegisterJs2("clsInsertopenDiv", "openDiv('" + pnlInsert.ClientID + "');", this.Page);
    }

    /// <summary>
    /// 编辑按钮
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void btnModify_Click(object sender, EventArgs e)
    {
        lblClsTitle.Text = "类别修改";
        // hidClsNo is filled by the grid's code link (see gvItemCls_RowDataBound) before that link
        // clicks this button. Select must return at least one row for the code, because row 0 is
        // read without a count check.
        string item_cls = hidClsNo.Text.Trim();

        DataTable modifyData = _objItemCls.Select(item_cls);
        txtClsNO.Text = modifyData.Rows[0]["item_clsno"].ToString();
        txtClsName.Text = modifyData.Rows[0]["item_clsname"].ToString();

        if (modifyData.Rows[0]["comp_rate"].ToString() != "")
        {
            // comp_rate is shown with four decimals, e.g. 0.5 becomes 0.5000; an empty value
            // leaves the text box unchanged.
            txtCompRate.Text = SIString.TryDec(modifyData.Rows[0]["comp_rate"].ToString()).ToString("N4");
        }

        // An empty cls_parent means a top-level category, shown with the same 所有类别 marker that
        // btnSave_Click compares against.
        if (modifyData.Rows[0]["cls_parent"].ToString().Trim() != "")
        {
            lbItemCls.Text = modifyData.Rows[0]["cls_parent"].ToString().Trim();
        }
        else
        {
            lbItemCls.Text = "所有类别";
        }

        // Only a trimmed value of 1 checks the box; any other value, including an empty one,
        // unchecks it.
        if (modifyData.Rows[0]["display_flag"].ToString() != null &&
            modifyData.Rows[0]["display_flag"].ToString().Trim() == "1")
        {
            chkDisplay_flag.Checked = true;
        }
        else
        {
            chkDisplay_flag.Checked = false;
        }

        // The code is the key and is locked while editing. 'Continue adding' is cleared and
        // disabled, so saving an edit closes the panel.
        txtClsNO.Enabled = false;
        txtClsName.Focus();
        chkInsert.Enabled = false;
        chkInsert.Checked = false;

        BasePage.RegisterJs2("clsModifyopenDiv", "openDiv('" + pnlInsert.ClientID + "');", this.Page);
    }

    /// <summary>
    /// 删除按钮
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void btnDelete_Click(object sender, EventArgs e)
    {
        string strItemCls = string.Empty;
        // hidChkRow holds selected grid row indexes as a comma-separated list that starts with one
        // extra character; Substring(1) drops that character before splitting. Example: ",3"
        // selects the fourth row.
        string tempStr = hidChkRow.Text.Trim();
        if (tempStr.Length > 0)
        {
            tempStr = tempStr.Substring(1);
            string[] strAry = tempStr.Split(',');
            // Only one checked row is accepted. Its index selects the grid row, and the code is
            // read from the hyperlink rendered in the code column.
            if (strAry.Length > 1)
            {
                Alert("删除不支持批量操作！", this.Page);
                return;
            }
            if (strAry.Length == 1)
            {
                int row_index = SIString.TryInt(strAry[0]);
                int col_index = gvItemCls.GetColIndex("item_clsno");
                strItemCls = ((System.Web.UI.WebControls.HyperLink)gvItemCls.Rows[row_index].Cells[col_index].Controls[0]).Text.Trim();
            }
        }
        // With no checked row, the category last clicked in the grid (hidClsNo) is deleted
        // instead; if both are empty, nothing happens.
        if (string.IsNullOrEmpty(strItemCls))
        {
            strItemCls = hidClsNo.Text.Trim();
        }
        if (!string.IsNullOrEmpty(strItemCls))
        {
            //默认类别，不允许删除
            if (strItemCls == "L" || strItemCls == "LB")
            {
                Alert("默认类别，不允许删除!", this.Page);
                return;
            }
            //数据删除
            _objItemCls.Delete(strItemCls);
            // hidClsNo is cleared so that a later Modify or Delete cannot act on the removed code.
            // The tree is then rebuilt to reselect hidParentCls, and the grid is rebound.
            hidClsNo.Text = "";
            Alert(_objItemCls.AlterMessage, this.Page);
            //重新初始化树形结构
            BindTree(hidParentCls.Text.Trim());
            //删除数据后，页面数据的刷新
            gvItemCls.DataTableBing();
        }
    }

    /// <summary>
    /// 设置按钮
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void btnSet_Click(object sender, EventArgs e)
    {
        // menuId selects the grid's column settings. Template 1 is the same template
        // gvItemCls_Bind loads, so settings changed in the window apply to this grid.
        string intMenuId = Request.QueryString["menuId"].ToString();
        int templateId = 1; //模板号默认1

        OpenColumnsSettingWindow(intMenuId, templateId, BasePage.GVar.OperId, gvItemCls, this.Page, btnQuery.ClientID, "ItemClass");
    }

    /// <summary>
    /// 打印按钮
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void btnPrint_Click(object sender, EventArgs e)
    {
        // RowCount reflects the current binding, so a filter with no results blocks printing even
        // when other categories exist.
        if (gvItemCls.RowCount == 0)
        {
            Alert("当前列表无数据，不能打印！", this.Page);
            return;
        }
        // When IsDemo or IsNoneDog is set, printing is allowed only if the print_demo_use system
        // value is exactly 1.
        if (BasePage.GVar.IsDemo || BasePage.GVar.IsNoneDog)
        {
            if (!(PubClass.GetSystemValue("print_demo_use") == "1"))
            {
                ScriptManager.RegisterStartupScript(this, this.GetType(), "commprint", "<script>alert('演示版或无锁状态下,不支持打印功能！');</script>", false);
                return;
            }
        }
        CommReport rpt = new CommReport();
        string menuid = Request.QueryString["MenuId"].ToString();
        //打印参数
        ReportParameter rptParam1 = new ReportParameter("inoper_id", BasePage.GVar.OperName);
        ReportParameter rptParam2 = new ReportParameter("print_title", CommonBLL.GetMenuName(menuid).Trim());
        ReportParameter rptParam3 = new ReportParameter("searchTime", "");
        ReportParameter[] rptParam = new ReportParameter[] { rptParam1, rptParam2, rptParam3 };
        // The report receives the operator name, the menu name as title and an empty search time.
        // A fresh PagingBase with GeAllData set goes to ClsDataBind instead of the grid's own
        // paging model.
        PagingBase pagModel = new PagingBase();
        pagModel.GeAllData = true;
        rpt.menuId = menuid;

        rpt.listDf = new DataControlFieldCollection();
        
        // Print picks columns by PrtVisible, while export uses ColVisible. Checkbox columns other
        // than display_flag, the net_flag column and the edit_url link column are always left out;
        // hyperlink columns depend only on PrtVisible.
        foreach (DataControlField dc in gvItemCls.Columns)
        {
            if (dc is CheckBoxFieldEx)
            {
				CheckBoxFieldEx tfx = dc as CheckBoxFieldEx;
				if (tfx.ColName == "display_flag" && tfx.PrtVisible == true)
                {
                    rpt.listDf.Add(dc);
                }
            }
            else if (dc is BoundFieldEx)
            {
				BoundFieldEx bfx = dc as BoundFieldEx;
				if (!"net_flag".Equals(bfx.ColName) && bfx.PrtVisible == true)
                {
                    rpt.listDf.Add(dc);
                }
            }
            else if (dc is TemplateFieldEx)
            {
                TemplateFieldEx tfx = dc as TemplateFieldEx;
                if (!"edit_url".Equals(tfx.ColName) && tfx.PrtVisible == true)
                {
                    rpt.listDf.Add(dc);
                }
            }
            else if (dc is HyperLinkFieldEx)
            {
                HyperLinkFieldEx hyper = dc as HyperLinkFieldEx;
                if (hyper.PrtVisible == true)
                {
                    rpt.listDf.Add(dc);
                }
            }
        }
        rpt.rptParam = rptParam;
        // The printed data follows the current tree selection and keyword, just as the grid does.
        rpt.dtdata = ClsDataBind(pagModel).ResultDt;
       
        // Only the data table's JSON goes into session; the column list and parameters in rpt are
        // not stored. The startup script then calls the client Print(), and GetPrintObj returns
        // this value for the same session.
        PrintObj = rpt.dtdata.ToJson();
        //添加打印客户端脚本
        System.Web.UI.ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), "onrptprint", "<script>Print();</script>", false);
    }

    /// <summary>
    /// 导出按钮
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void btnExport_Click(object sender, EventArgs e)
    {
        if (gvItemCls.RowCount == 0)
        {
            Alert("当前列表无数据，不能导出！", this.Page);
            return;
        }
        // Applies the same demo and print_demo_use rule as printing, with its own message.
        if (BasePage.GVar.IsDemo || BasePage.GVar.IsNoneDog)
        {
            if (!(PubClass.GetSystemValue("print_demo_use") == "1"))
            {
                ScriptManager.RegisterStartupScript(this, this.GetType(), "commprint", "<script>alert('演示版或无锁状态下,不支持导出功能！');</script>", false);
                return;
            }
        }

            CommReport rpt = new CommReport();
            PagingBase pagModel = new PagingBase();
            string menuid = Request.QueryString["MenuId"].ToString();
            //打印参数
            ReportParameter rptParam1 = new ReportParameter("inoper_id", BasePage.GVar.OperName);
            ReportParameter rptParam2 = new ReportParameter("print_title", CommonBLL.GetMenuName(menuid).Trim());
            ReportParameter rptParam3 = new ReportParameter("searchTime", "");
            ReportParameter[] rptParam = new ReportParameter[] { rptParam1, rptParam2, rptParam3 };

            pagModel.GeAllData = true;
            rpt.menuId = menuid;

            rpt.listDf = new DataControlFieldCollection();

            // Uses the same selection as printing but by ColVisible, i.e. what the grid shows
            // rather than what is marked for printing.
            foreach (DataControlField dc in gvItemCls.Columns)
            {
                if (dc is CheckBoxFieldEx)
                {
					CheckBoxFieldEx tfx = dc as CheckBoxFieldEx;
					if (tfx.ColName == "display_flag" && tfx.ColVisible == true)
                    {
                        rpt.listDf.Add(dc);
                    }
                }
                else if (dc is BoundFieldEx)
                {
					BoundFieldEx bfx = dc as BoundFieldEx;
					if (!"net_flag".Equals(bfx.ColName) && bfx.ColVisible == true)
                    {
                        rpt.listDf.Add(dc);
                    }
                }
                else if (dc is TemplateFieldEx)
                {
                    TemplateFieldEx tfx = dc as TemplateFieldEx;
                    if (!"edit_url".Equals(tfx.ColName) && tfx.ColVisible == true)
                    {
                        rpt.listDf.Add(dc);
                    }
                }
                else if (dc is HyperLinkFieldEx)
                {
                    HyperLinkFieldEx hyper = dc as HyperLinkFieldEx;
                    if (hyper.ColVisible == true)
                    {
                        rpt.listDf.Add(dc);
                    }
                }
            }
            rpt.rptParam = rptParam;

            PagingBase pagModel1 = new PagingBase();
            pagModel1.GeAllData = true;
            pagModel1 = ClsDataBind(pagModel1);
            rpt.dtdata = pagModel1.ResultDt;

            //导出文件名取打印标题
            string exportFileName = rpt.rptParam[1].Values[0];

            // The file name is the print title followed by the time as yyyy-MM-dd_HHmmss and .xls.
            // rpt.rptParam[1] is the print_title parameter built above, so reordering that array
            // changes the file name.
            string strPath = exportFileName + DateTime.Now.ToString("yyyy-MM-dd_HHmmss") + ".xls";

            //对表数据处理，排序并删除多余列
            rpt.dtdata = dtFormat(rpt.dtdata, rpt.listDf);
            // By this point dtFormat has reordered, renamed and stringified the columns. The
            // physical path is used to write the file, and the relative ExportFiles path is handed
            // to the client Export script; both must name the folder GenerateExportDir returns.
            string fileDir = GenerateExportDir() + "\\" + strPath;
            string reponseVirtualDir = "ExportFiles/" + strPath;
            
            //Excel文件导出
            ExcelHelper.GenerateExcel(rpt.dtdata, fileDir);
            //添加导出客户端脚本
            System.Web.UI.ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), "onrptexport", "<script>Export('" + reponseVirtualDir + "');</script>", false);
    }
    /// <summary>
    /// Maps ~/ExportFiles to a physical path and creates the folder on first use, adding an allow
    /// rule for Modify for IIS_IUSRS with container inheritance and the InheritOnly flag. An
    /// existing folder is returned untouched. The method is virtual, so a derived page can override
    /// the folder.
    /// </summary>
    public virtual string GenerateExportDir()
    {
        string exportDir = System.Web.HttpContext.Current.Server.MapPath("~/ExportFiles");
        if (!Directory.Exists(exportDir))
        {
            DirectoryInfo directoryInfo = Directory.CreateDirectory(exportDir);
            DirectorySecurity directorySecurity = new DirectorySecurity();
            // Grant modify access to IIS_IUSRS
            directorySecurity.AddAccessRule(new FileSystemAccessRule("IIS_IUSRS",
                FileSystemRights.Modify, InheritanceFlags.ContainerInherit, PropagationFlags.InheritOnly, AccessControlType.Allow));
            directoryInfo.SetAccessControl(directorySecurity);
        }
        return exportDir;
    }
    /// <summary>
    /// 数据格式化 排序 删除多余列
    /// </summary>
    /// <param name="targetDt"></param>
    /// <param name="formatCols"></param>
    /// <returns></returns>
    private DataTable dtFormat(DataTable targetDt, DataControlFieldCollection formatCols)
    {
        // ExistsCols collects the header texts of the kept columns in field order, and i is the
        // next target ordinal. Example: fields [row-number template (ColFlag 1), code link, name
        // bound field] give 行号 at 0, the code column at 1 and the name column at 2, each renamed
        // to its header. Any other column, such as comp_rate when it is not listed, is dropped by
        // the sweep below.
        List<string> ExistsCols = new List<string>();
        //对格式化之前的数据进行处理
        //1、排序
        //2、删除不需要显示的列
        int i = 0;
        foreach (DataControlField dc in formatCols)
        {
            BoundFieldEx bfx = dc as BoundFieldEx;
            // Bound fields are matched by DataField, and a field whose source column is not in the
            // table is skipped. Renaming happens after SetOrdinal, so removing an invisible field
            // goes by its header text.
            if (bfx != null && targetDt.Columns.IndexOf(bfx.DataField) != -1)
            {
                targetDt.Columns[bfx.DataField].SetOrdinal(i++);
                //列标题改中文
                targetDt.Columns[bfx.DataField].ColumnName = bfx.HeaderText;
                ExistsCols.Add(bfx.HeaderText);
                if (!bfx.Visible)
                {
                    targetDt.Columns.Remove(bfx.HeaderText);
                    ExistsCols.Remove(bfx.HeaderText);
                }
            }
            else
            {
                HyperLinkFieldEx hfx = dc as HyperLinkFieldEx;
                if (hfx != null && targetDt.Columns.IndexOf(hfx.DataTextField) != -1)
                {
                    targetDt.Columns[hfx.DataTextField].SetOrdinal(i++);
                    //列标题改中文
                    targetDt.Columns[hfx.DataTextField].ColumnName = hfx.HeaderText;
                    ExistsCols.Add(hfx.HeaderText);
                    if (!hfx.Visible)
                    {
                        targetDt.Columns.Remove(hfx.HeaderText);
                        ExistsCols.Remove(hfx.HeaderText);
                    }
                }
                else
                {
                    TemplateFieldEx tfx = dc as TemplateFieldEx;
                    // A template field with ColFlag 1 adds an empty 行号 column instead of moving a
                    // data column; its values are written later as running numbers.
                    if (tfx != null && tfx.ColFlag == 1)
                    {
                        ExistsCols.Add(tfx.HeaderText);
                        targetDt.Columns.Add("行号").SetOrdinal(i++);
                        if (!tfx.Visible)
                        {
                            targetDt.Columns.Remove(tfx.ColName);
                            ExistsCols.Remove(tfx.HeaderText);
                        }
                    }
                    else
                    {
                        CheckBoxFieldEx cfx = dc as CheckBoxFieldEx;
                        if (cfx != null && targetDt.Columns.IndexOf(cfx.DataField) != -1)
                        {
                            targetDt.Columns[cfx.DataField].SetOrdinal(i++);
                            //列标题改中文
                            targetDt.Columns[cfx.DataField].ColumnName = cfx.HeaderText;
                            ExistsCols.Add(cfx.HeaderText);
                            if (!cfx.Visible)
                            {
                                targetDt.Columns.Remove(cfx.HeaderText);
                                ExistsCols.Remove(cfx.HeaderText);
                            }
                        }
                    }
                }
            }
        }

        //删除多余col
        DataColumn[] Temp = new DataColumn[targetDt.Columns.Count];
        targetDt.Columns.CopyTo(Temp, 0);
        foreach (DataColumn dc in Temp)
        {
            // Iterates over a copy because columns cannot be removed from the collection being
            // enumerated. 行号 is kept by name because the header text recorded in ExistsCols for
            // that field may differ.
            if (ExistsCols.IndexOf(dc.ColumnName) == -1 && dc.ColumnName != "行号")
            {
                targetDt.Columns.Remove(dc.ColumnName);
            }
        }

        //开始对数据进行格式化(有序列、且设置了全局格式)
        DataTable dtCopy = targetDt.Clone();
        //全要用字符串
        dtCopy.Clear();
        // The clone has no rows yet, so every column's DataType can be switched to string. This
        // lets text such as 是/否 or a formatted date go into columns that held numbers or dates.
        foreach (DataColumn dc in dtCopy.Columns)
        {
            dc.DataType = typeof(System.String);
        }
        int nRow = 1;
        foreach (DataRow dr in targetDt.Rows)
        {
            DataRow drNew = dtCopy.NewRow();
            // ItemArray copies values by position, which works because dtCopy is a clone with the
            // same column order.
            drNew.ItemArray = dr.ItemArray;

            // Column 0 receives 1, 2, 3… in row order, which fills the 行号 column when the
            // row-number field comes first.
            drNew[0] = nRow++;

            foreach (DataControlField dc in formatCols)
            {
                BoundFieldEx bfx = dc as BoundFieldEx;
                // Formatting reads the source row by header text, so it depends on the renaming
                // above. Empty values and fields whose GlobalFormat is None are copied unchanged.
                if (bfx != null && bfx.GlobalFormat != GlobalFormatType.None && !string.IsNullOrEmpty(dr[dc.HeaderText].ToString()))
                {
					drNew[bfx.HeaderText] = formatter(dr[bfx.HeaderText].ToString(), bfx.GlobalFormat, bfx.GlobalFormatString);
                }
                else
                {
					HyperLinkFieldEx hfx = dc as HyperLinkFieldEx;
					if (hfx != null && hfx.GlobalFormat != GlobalFormatType.None && !string.IsNullOrEmpty(dr[dc.HeaderText].ToString()))
					{
						drNew[hfx.HeaderText] = formatter(dr[hfx.HeaderText].ToString(), hfx.GlobalFormat, hfx.GlobalFormatString);
					}
					else
					{
						TemplateFieldEx tfx = dc as TemplateFieldEx;
						if (tfx != null && tfx.GlobalFormat != GlobalFormatType.None && !string.IsNullOrEmpty(dr[dc.HeaderText].ToString()))
						{
							drNew[tfx.HeaderText] = formatter(dr[tfx.HeaderText].ToString(), tfx.GlobalFormat, tfx.GlobalFormatString);
						}
						else
						{
							CheckBoxFieldEx cfx = dc as CheckBoxFieldEx;
							if (cfx != null && !string.IsNullOrEmpty(dr[dc.HeaderText].ToString()))
							{
								// Checkbox columns show 是 for 1 and 否 for any other non-empty
								// value.
								drNew[cfx.HeaderText] = dr[cfx.HeaderText].ToString() == "1" ? "是" : "否";
							}
						}
					}
				}
            }
            dtCopy.Rows.Add(drNew);
        }
        // Both tables are left with no pending changes; the returned dtCopy is what ExcelHelper
        // writes.
        targetDt.AcceptChanges();
        dtCopy.AcceptChanges();
        return dtCopy;
    }
    #endregion

    #region 格式化金额、数量()
    /// <summary>
    /// Parses the cell text as a DateTime for the two date types, or as a Decimal for price,
    /// quantity, Kou and the two cash types, then applies formatStr; other types return the text
    /// unchanged. Parsing uses the current culture and throws FormatException on text that does not
    /// parse. Example: Cash with formatStr N2 turns 1234.5 into 1,234.50 under an English culture.
    /// </summary>
    private string formatter
        (string value, GlobalFormatType type, string formatStr)
    {
        string curValue = value;
        switch (type)
        {
            case GlobalFormatType.Date:
                DateTime testDate = DateTime.Parse(value);
                curValue = testDate.ToString(formatStr);
                // In a custom format, '/' stands for the culture's date separator, which may be
                // '-'. When the literal format yyyy/MM/dd was requested, the result is forced back
                // to slashes.
                if (formatStr.Trim() == "yyyy/MM/dd")
                {
                    curValue = curValue.Replace("-", "/");
                }
                break;
            case GlobalFormatType.DateTimeNoSecond:
                curValue = DateTime.Parse(value).ToString(formatStr);
                break;
            case GlobalFormatType.Price:
            case GlobalFormatType.Qty:
            case GlobalFormatType.Kou:
            case GlobalFormatType.IntCash:
            case GlobalFormatType.Cash:
                curValue = Decimal.Parse(value).ToString(formatStr);
				break;
        }
        return curValue;
    }
    #endregion

    #region 页面查询

    /// <summary>
    /// 查询按钮
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void btnQuery_Click(object sender, EventArgs e)
    {
        // Rebinds with the current keyword and tree node and keeps the grid's page index, unlike
        // the tree click handler, which resets it to 0.
        gvItemCls.DataTableBing();
    }
     
    /// <summary>
    /// 当新增商品类别时,通过开启隐藏功能点：给所有用户增加本类别权限
    /// </summary>
    /// <param name="data_no"></param>
    protected void AddItemClsByHidenFunc(string data_no)
    {
        //获取需要授权的数据列表
        EVMETOR.ISHOP4.BLL.SYSOperatorBll syBll = new EVMETOR.ISHOP4.BLL.SYSOperatorBll();
        // Runs only when price_data_grant is 1. For every row returned by SelectDataGrants("0",
        // "0") except operator 1001, it builds a type-0 grant of the new code with data_grant 1,
        // then inserts the whole list in one call. A failed insert only shows an alert; the
        // category itself is already saved.
        List<t_sys_oper_data_grant> lstDataGrant = new List<t_sys_oper_data_grant>();

        bool flag = PubClass.GetSystemValue("price_data_grant", "0") == "1";
        if (flag)
        {
            DataTable dt = syBll.SelectDataGrants("0", "0");
            foreach (DataRow r in dt.Rows)
            {
                string oper_id = r["oper_id"].ToString();
                //管理员不处理
                if (oper_id == "1001")
                {
                    continue;
                }
                t_sys_oper_data_grant grantModel = new t_sys_oper_data_grant();
                grantModel.oper_id = oper_id;
                grantModel.data_type = "0";
                grantModel.data_no = data_no;
                grantModel.data_grant = "1";
                grantModel.other = "";
                lstDataGrant.Add(grantModel);
            }
            bool flag1 = syBll.InsertOperatorData(lstDataGrant);
            if (!flag1)
            {
                Alert("开启了新增类别自动插入用户类别权限功能，权限保存失败！", this.Page);
            }
        }
    }
    protected void btnSave_Click(object sender, EventArgs e)
    {
        // An empty hidClsNo (set by btnInsert_Click) means insert; otherwise btnModify_Click
        // opened the panel and the row is updated. Each validation failure shows an alert and
        // reopens the panel, removing #BigDiv first, so the user can correct the entry.
        if (hidClsNo.Text.Trim() == "")
        {
            t_bd_item_cls itemClsModel = new t_bd_item_cls();
            // With no tree node selected, the typed code is used as entered: uppercased, with no
            // two-character rule.
            if (TVItemType.SelectedNode == null)
            {
                itemClsModel.item_clsno = txtClsNO.Text.Trim().ToUpper();
                itemClsModel.item_clsname = txtClsName.Text.Trim();
            }
            else
            {
                // Under a node, exactly two characters must be typed, and the full code is the
                // parent code from lbItemCls plus those two. Example: parent 01 and input a3 give
                // 01A3 with cls_parent 01.
                if (txtClsNO.Text.Trim().ToUpper().Length != 2)
                {
                    Alert("请输入两位的类别编码！", this.Page);
                    BasePage.RegisterJs("$('#BigDiv').remove();openDiv('" + pnlInsert.ClientID + "');", this.Page);
                    return;
                }
                if (lbItemCls.Text == "所有类别")
                {
                    itemClsModel.item_clsno = txtClsNO.Text.Trim().ToUpper();
                }
                else
                {
                    itemClsModel.item_clsno = lbItemCls.Text.Trim().ToUpper() + txtClsNO.Text.Trim().ToUpper();
                    itemClsModel.cls_parent = lbItemCls.Text.Trim().ToUpper();
                }
                itemClsModel.item_clsname = txtClsName.Text.Trim();
            }
            // Checks run in this order: the code already exists, the name is empty, then the name
            // is already used under the same parent (the new code is passed along).
            if (this.IsHaveItemCls(itemClsModel.item_clsno) == "1")
            {
                Alert("请不要重复添加此类别！", this.Page);
                BasePage.RegisterJs("$('#BigDiv').remove();openDiv('" + pnlInsert.ClientID + "');", this.Page);
                return;
            }
            if (txtClsName.Text.ToString().Trim() == "")
            {
                Alert("类别名称不能为空！", this.Page);
                BasePage.RegisterJs("$('#BigDiv').remove();openDiv('" + pnlInsert.ClientID + "');", this.Page);
                return;
            }
            if (_objItemCls.ExistsClsName(itemClsModel.cls_parent, txtClsName.Text.ToString().Trim(),itemClsModel.item_clsno))
            {
                Alert("类别名称重复！", this.Page);
                txtClsName.Text = "";
                txtClsName.Focus();
                BasePage.RegisterJs("$('#BigDiv').remove();openDiv('" + pnlInsert.ClientID + "');", this.Page);
                return;
            }
            // cls_parent is then taken from the selected node, replacing the value set from
            // lbItemCls. For the root node the value is empty, so the earlier value stays.
            if (TVItemType.SelectedNode != null && !string.IsNullOrEmpty(TVItemType.SelectedNode.Value))
            {
                itemClsModel.cls_parent = TVItemType.SelectedNode.Value;
            }
            itemClsModel.item_flag = "0";
            itemClsModel.display_flag = "1";
            if (txtCompRate.Text.Trim() != "")
            {
                // comp_rate goes through decimal.Parse, so non-numeric text throws; the client
                // LimitNumCheck on blur screens it first.
                itemClsModel.comp_rate = decimal.Parse(txtCompRate.Text.Trim());
            }
            if (chkDisplay_flag.Checked)
            {
                itemClsModel.display_flag = "1";
            }
            else
            {
                itemClsModel.display_flag = "0";
            }
            // After a successful insert, the tree is rebuilt to reselect hidParentCls and the grid
            // is rebound. Only top-level categories (parent label 所有类别) go to
            // AddItemClsByHidenFunc, and only when the cls_item_new system value is 1.
            if (_objItemCls.InsertCls(itemClsModel) > 0)
            {
                //重新初始化树形结构
                BindTree(hidParentCls.Text.Trim());
                //保存数据后，页面数据的刷新
                gvItemCls.DataTableBing();


                //处理新增商品类别时 给所有用户增加本类别权限 给开启隐藏菜单中开启的用户
                bool flag = PubClass.GetSystemValue("cls_item_new", "0") == "1";
                if (flag && lbItemCls.Text == "所有类别")
                {
                    AddItemClsByHidenFunc(itemClsModel.item_clsno);

                }
            }
        }
        else
        {
            // Update path: the code comes from the locked code box, so only the name, comp_rate
            // and display_flag are set; cls_parent is left unset on the model.
            t_bd_item_cls itemClsModel = new t_bd_item_cls();
            itemClsModel.item_clsno = txtClsNO.Text.Trim().ToUpper();
            itemClsModel.item_clsname = txtClsName.Text.Trim();
            itemClsModel.item_flag = "0";
            if (txtCompRate.Text.Trim() != "")
            {
                itemClsModel.comp_rate = decimal.Parse(txtCompRate.Text.Trim());
            }
            if (txtClsName.Text.Trim() == "")
            {
                Alert("类别名称不能为空！", this.Page);
                BasePage.RegisterJs("$('#BigDiv').remove();openDiv('" + pnlInsert.ClientID + "');", this.Page);
                return;
            }
            String itemCls;
            // For the duplicate-name check the parent comes from the label, with 所有类别 standing for
            // empty.
            if (lbItemCls.Text == "所有类别")
            {
                itemCls = string.Empty;
            }
            else
            {
                itemCls = lbItemCls.Text.Trim().ToUpper();
            }
            if (_objItemCls.ExistsClsName(itemCls, txtClsName.Text.ToString().Trim(),itemClsModel.item_clsno))
            {
                Alert("类别名称重复！", this.Page);
                txtClsName.Text = "";
                txtClsName.Focus();
                BasePage.RegisterJs("$('#BigDiv').remove();openDiv('" + pnlInsert.ClientID + "');", this.Page);
                return;
            }

            if (chkDisplay_flag.Checked)
            {
                itemClsModel.display_flag = "1";
            }
            else
            {
                itemClsModel.display_flag = "0";
            }
            if (_objItemCls.UpdateCls(itemClsModel) > 0)
            {
                //重新初始化树形结构
                BindTree(hidParentCls.Text.Trim());
                //保存数据后，页面数据的刷新
                gvItemCls.DataTableBing();
            }
        }

        // With 'continue adding' checked, the panel reopens empty in insert mode because hidClsNo
        // is cleared; otherwise it closes. The business object's message is shown in both cases.
        if (chkInsert.Checked)
        {
            BasePage.RegisterJs("$('#BigDiv').remove();openDiv('" + pnlInsert.ClientID + "');", this.Page);
            lblClsTitle.Text = "类别新增";
            hidClsNo.Text = "";
            txtCompRate.Text = "0.00";
            txtClsNO.Text = "";
            txtClsName.Text = "";
            txtClsNO.Enabled = true;
            chkInsert.Checked = true;
            chkDisplay_flag.Checked = true;
            txtClsNO.Focus();
        }
        else
        {
            BasePage.RegisterJs("closeDiv('" + pnlInsert.ClientID + "');", this.Page);
        }

        Alert(_objItemCls.AlterMessage, this.Page);

        if (SIString.TryStr(Request.QueryString["ComPage"]).Trim() == "1")
        {
            // In embedded mode, the parent dialog's element whose id arrived in Refreshid is
            // clicked so the caller refreshes. The id is JavaScript-string-encoded before it goes
            // into the script, and client errors are swallowed.
            BasePage.RegisterJs(" try{Doc.parentModalDialog().document.getElementById('" + HttpUtility.JavaScriptStringEncode(Request.QueryString["Refreshid"].ToString()) + "').click();}catch(e){}", this.Page);
        }
    }

    /// <summary>
    /// 类别单击
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void TVItem_clsno_SelectedNodeChanged(object sender, EventArgs e)
    {
        // Clearing hidClsNo drops the grid selection from the previous node. hidParentCls
        // remembers this node so BindTree can reselect it after a save or delete, and the grid
        // restarts at page 0 for the new filter.
        hidClsNo.Text = "";
        //点击了根节点
        if (TVItemType.SelectedNode.ChildNodes != null)
        {
            hidParentCls.Text = TVItemType.SelectedNode.Value;
        }
        else if (TVItemType.SelectedNode.Parent != null)
        {
            hidParentCls.Text = TVItemType.SelectedNode.Parent.Value;
        }
        gvItemCls.CurrentPageIndex = 0;
        gvItemCls.DataTableBing();
    }

    /// <summary>
    /// 通过类节点绑定子节点
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void TVItemType_OnTreeNodePopulate(object sender, TreeNodeEventArgs e)
    {
        // Fires for nodes marked PopulateOnDemand, which TreeBindChildDataByClass sets on children
        // that have children of their own.
        TreeBindChildDataByClass(e.Node);
    }

    #region 数据表格
    /// <summary>
    ///	实现此方法，支持数据表格
    /// </summary>
    protected void gvItemCls_Bind()
    {
        // Applies the operator's column settings for this menu (template 1) to the grid. It then
        // takes the grid's paging model, lets ClsDataBind fill it and hands the result back with
        // SetPagingModel.
        ColumnsSetting.GetSettings(Request["menuId"].Trim(), 1, BasePage.GVar.OperId, gvItemCls);

        PagingBase pageModel = ColumnsSetting.GetPagingModel(gvItemCls);

        #region 数据绑定

        pageModel = ClsDataBind(pageModel);
        #endregion

        ColumnsSetting.SetPagingModel(pageModel, gvItemCls);
    }
    /// <summary>
    /// 数据显示样式处理
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void gvItemCls_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        if (e.Row.RowType == DataControlRowType.DataRow)
        {
            // Clicking the code link stores the code in hidClsNo and clicks the Modify button,
            // which opens the edit panel. The code is JavaScript-string-encoded and then
            // percent-encoded because it sits inside a javascript: URL, which the browser
            // percent-decodes before running it.
            string jsColClick = string.Format("  document.getElementById('{0}').value='{1}';", hidClsNo.ClientID, Uri.EscapeDataString(HttpUtility.JavaScriptStringEncode(((DataRowView)e.Row.DataItem)["item_clsno"].ToString())));
            jsColClick += " document.all." + btnModify.ClientID + ".click();";

            int iColIndex = -1;
            iColIndex = gvItemCls.GetColIndex("item_clsno");
            // A negative index skips the link styling.
            if (iColIndex >= 0)
            {
				((HyperLink)e.Row.Cells[iColIndex].Controls[0]).NavigateUrl = "javascript:" + jsColClick;
				((HyperLink)e.Row.Cells[iColIndex].Controls[0]).Style.Add("text-decoration", "underline");
				((HyperLink)e.Row.Cells[iColIndex].Controls[0]).Attributes.Add("onmouseover", "this.style.color='red';");
				((HyperLink)e.Row.Cells[iColIndex].Controls[0]).Attributes.Add("onmouseout", "this.style.color='black';");
			}

            // The edit link is built only for rows whose net_flag text is 已上架 and only when
            // IsWxdEnabled. The shop domain, the escaped code and a token from GetWxdToken form
            // the URL, and clicking the link replaces the current page. Every other row gets an
            // empty cell.
            iColIndex = gvItemCls.GetColIndex("edit_url");
            if (iColIndex >= 0)
            {
                e.Row.Cells[iColIndex].Text = "";
                string net_flag = ((DataRowView)e.Row.DataItem)["net_flag"].ToString().Trim();
                if ("已上架".Equals(net_flag))
                {
                    IOperGrantService operGrant = new OperGrantService();
                    if (operGrant.IsWxdEnabled)
                    {
                        string wxd_menu_domain = operGrant.GetWxdMenuDomain();
                        string use_token_str = operGrant.GetWxdToken(false, null);
                        e.Row.Cells[iColIndex].Text = string.Format("<a href='{0}/categoryeditofflines/{1}?token={2}' style='text-decoration:underline;' onmouseover='this.style.color=\"red\"' onmouseout='this.style.color=\"black\"' onclick='javascript:location.replace(this.href); event.returnValue=false; '>编辑网店类别</a>", wxd_menu_domain, HttpUtility.HtmlAttributeEncode(Uri.EscapeDataString(((DataRowView)e.Row.DataItem)["item_clsno"].ToString().Trim())), use_token_str);
                    }
                }
            }
        }
    }
    #endregion

    #endregion

    #region AJAX检查类别是否已经存在
    /// <summary>
    /// 检查类别是否已经存在
    /// </summary>
    /// <param name="strItemCls"></param>
    /// <returns></returns>
    [AjaxPro.AjaxMethod()]
    public string IsHaveItemCls(string strItemCls)
    {
        // Called from client script through AjaxPro and by btnSave_Click. Returns the string 1
        // when Select finds a row for the exact code, and 0 otherwise, including when Select
        // returns null.
        DataTable dt = _objItemCls.Select(strItemCls);
        if (dt != null && dt.Rows.Count > 0)
        {
            return "1";
        }
        return "0";
    }
    #endregion

    #region 类别树形绑定

    /// <summary>
    /// 初始化树形结构
    /// </summary>
    /// <param name="selNode"></param>
    private void BindTree(string selNode)
    {
        // Rebuilds the whole tree eagerly: under a root 所有类别 node with an empty value, each
        // top-level row gets its full subtree from AddChilNode. With DataGrantType 1 the rows are
        // the operator's granted categories; otherwise they are the top level filtered by
        // ItemClsDataGrant. A null table leaves the tree empty, without even a root.
        TVItemType.Nodes.Clear();
        DataTable dt = null;
        //按数据权限授权
        if (BasePage.GVar.DataGrantType == "1")
        {
            dt = _objItemCls.SelectClsByOperDataGrant(BasePage.GVar.OperId);
        }
        else
        {
            dt = _objItemCls.SelectByParentNo("", BasePage.GVar.ItemClsDataGrant);
        }
        bool hasSel = false;
        if (dt != null)
        {
            TreeNode rtNode = new TreeNode("所有类别", "");
            rtNode.Expanded = true;
            TreeNode node;
            foreach (DataRow dr in dt.Rows)
            {
                node = new TreeNode();

                // Only rows with an empty cls_parent attach under the root. Deeper rows in a
                // grant-mode list are not attached here, because AddChilNode builds children from
                // its own queries.
                if (dr["cls_parent"].ToString().Trim().Equals(""))
                {
                    node.Text = "[" + HttpUtility.HtmlEncode(dr["Item_clsno"].ToString().Trim()) + "]" + HttpUtility.HtmlEncode(dr["Item_clsname"].ToString().Trim());
                    node.Value = dr["Item_clsno"].ToString().Trim();
                    if (dr["Item_clsno"].ToString().Trim().Equals(selNode))
                    {
                        node.Selected = true;
                        hasSel = true;
                    }
                    AddChilNode(node, dt, hasSel, selNode);
                    rtNode.ChildNodes.Add(node);
                }
                // A node is expanded when selNode starts with its code; e.g. selNode 0102 expands
                // the top-level node 01.
                if (selNode.StartsWith(dr["Item_clsno"].ToString().Trim()))
                {
                    node.Expanded = true;
                }
                else
                {
                    node.Expanded = false;
                }
            }
            // hasSel is set only by a top-level match. The root is therefore selected whenever
            // selNode is not itself a top-level code, including the empty string passed on first
            // load.
            rtNode.Selected = (hasSel ? false : true);
            TVItemType.Nodes.Add(rtNode);
        }
    }

    /// <summary>
    /// 递归增加子节点
    /// </summary>
    /// <param name="fnode"></param>
    private void AddChilNode(TreeNode fnode, DataTable dt, bool hasSel, string selNode)
    {
        // Queries the children of fnode afresh, so building the tree costs one query per node.
        // Rows are still filtered to those whose cls_parent equals the parent code.
        dt = _objItemCls.SelectByParentNo(fnode.Value, BasePage.GVar.ItemClsDataGrant);
        TreeNode node;
        foreach (DataRow dr in dt.Rows)
        {
            if (fnode.Value.Equals(dr["cls_parent"].ToString().Trim()))
            {
                node = new TreeNode();
                node.Expanded = false;
                node.Text = "[" + HttpUtility.HtmlEncode(dr["Item_clsno"].ToString().Trim()) + "]" + HttpUtility.HtmlEncode(dr["Item_clsname"].ToString().Trim());
                node.Value = dr["Item_clsno"].ToString().Trim();
                if (dr["Item_clsno"].ToString().Trim().Equals(selNode))
                {
                    node.Selected = true;
                }
                AddChilNode(node, dt, false, selNode);
                fnode.ChildNodes.Add(node);
                // Expansion here applies only to a selNode of length 6 and expands its length-4
                // ancestor; e.g. 0102 is expanded for 010203, while the length-2 ancestor 01 is
                // expanded by BindTree. A selNode of any other length expands nothing at this
                // depth.
                if (selNode.Trim() != "" && selNode.StartsWith(node.Value.Trim()) && node.Value.Trim().Length <= 4 && selNode.Trim().Length == 6)
                {
                    node.Expanded = true;
                }
            }
        }
    }


    /// <summary>
    /// 通过类节点绑定子节点
    /// </summary>
    /// <param name="tn"></param>
    private void TreeBindChildDataByClass(TreeNode tn)
    {
        // Replaces the children of tn. In grant mode the list is the operator's whole granted set
        // rather than only tn's children; otherwise it is tn's children under ItemClsDataGrant. A
        // child is marked PopulateOnDemand when a further query finds children under it, so
        // expanding that child calls this method again.
        tn.ChildNodes.Clear();
        DataTable dt = null;
        //按数据权限授权
        if (BasePage.GVar.DataGrantType == "1")
        {
            dt = _objItemCls.SelectClsByOperDataGrant(BasePage.GVar.OperId);
        }
        else
        {
            dt = _objItemCls.SelectByParentNo(tn.Value, BasePage.GVar.ItemClsDataGrant);
        }

        TreeNode node;
        foreach (DataRow dr in dt.Rows)
        {
            node = new TreeNode();
            node.Text = "[" + HttpUtility.HtmlEncode(dr["Item_clsno"].ToString().Trim()) + "]" + HttpUtility.HtmlEncode(dr["Item_clsname"].ToString().Trim());
            node.Value = dr["Item_clsno"].ToString().Trim();

            if (_objItemCls.SelectByParentNo(node.Value, BasePage.GVar.ItemClsDataGrant).Rows.Count > 0)
            {
                node.PopulateOnDemand = true; 
            }
            tn.ChildNodes.Add(node);
        }
    }
    #endregion

    #region 获取列表绑定数据源

    /// <summary>
    /// 获取列表绑定数据源
    /// </summary>
    /// <returns></returns>
    public PagingBase ClsDataBind(PagingBase pageModel)
    {
        // The hint text counts as no keyword. With neither a keyword nor a node (or with the root,
        // whose value is empty), Select(pageModel) returns all categories; otherwise Select
        // filters by node code and keyword with the ALL argument.
        string node_Type = "";//选择的类别
        string strKey = txtQuery.Text.Trim();
        if (strKey == "关键字可输入编码、名称进行查询")
        {
            strKey = "";
        }
        if (TVItemType.SelectedNode != null)
        {
            node_Type = TVItemType.SelectedNode.Value.Trim();
        }
        //节点选择为空查看所有类别
        if (node_Type == "" && strKey == "")
        {
            pageModel = _objItemCls.Select(pageModel);
        }
        else
        {
            pageModel = _objItemCls.Select(node_Type, strKey, pageModel, "ALL");
        }
        return pageModel;
    }

    /// <summary>
    /// 获取列表绑定数据源
    /// </summary>
    /// <returns></returns>
    public DataTable ClsDataBind()
    {
        // Uses the same selection rules as the paging overload but returns a plain table from
        // Select1 instead of filling a paging model.
        string node_Type = "";
        DataTable dtRows = null;
        string strKey = txtQuery.Text.Trim();
        if (strKey == "关键字可输入编码、名称进行查询")
        {
            strKey = "";
        }
        if (TVItemType.SelectedNode != null)
        {
            node_Type = TVItemType.SelectedNode.Value.Trim();
        }
        if (node_Type == "" && strKey == "")
        {
            dtRows = _objItemCls.Select1();
        }
        else
        {
            dtRows = _objItemCls.Select1(node_Type, strKey);
        }
        return dtRows;
    }
    #endregion

    /// <summary>
    /// EnableSession is required because PrintObj reads HttpContext.Current.Session. Returns the
    /// JSON stored by the last btnPrint_Click in this session, or null if none was stored.
    /// </summary>
    [WebMethod(EnableSession = true)]
    public static object GetPrintObj()
    {
        return PrintObj;
    }

    protected void btnUpWxd_ServerClick(object sender, EventArgs e)
    {
        // hidChkRow has the same format as in delete: one leading character, then comma-separated
        // row indexes. Here any number of rows is accepted.
        string goodsRows = hidChkRow.Text.Trim();
        if (goodsRows.Length == 0)
        {
            Alert("请选择要上架的记录！", this.Page);
            return;
        }
        goodsRows = goodsRows.Substring(1);
        string[] rows = goodsRows.Split(',');
        string shopId = _operGrant.GetWxdShopId();

        List<SynchroItemType> itemList = new List<SynchroItemType>();
        foreach (string row in rows)
        {
            int curRow = SIString.TryInt(row);
            int colIndex = gvItemCls.GetColIndex("item_clsno");
            string curItemCls = ((HyperLink)gvItemCls.Rows[curRow].Cells[colIndex].Controls[0]).Text.Trim();
            DataTable dt = _objItemCls.Select(curItemCls);
            if (dt != null && dt.Rows.Count > 0)
            {
                // Only categories whose stored net_flag is not 1 are sent, with IsOnStore true. If
                // none remain, the user is asked to select again.
                if (!"1".Equals(dt.Rows[0]["net_flag"]))
                {
                    itemList.Add(new SynchroItemType
                    {
                        type_no = curItemCls,
                        type_name = SIString.TryStr(dt.Rows[0]["item_clsname"]),
                        parentno = SIString.TryStr(dt.Rows[0]["cls_parent"]),
                        IsOnStore = true
                    });
                }
            }
        }

        if (itemList.Count == 0)
        {
            Alert("请选择要上架的记录！", this.Page);
            return;
        }

        // Up and down share this SynchroItemType endpoint; the direction is carried by IsOnStore
        // in each item.
        string requestUrl = string.Format("{0}/OperAtion/K?operation=SynchroItemType&shopid={1}", _operGrant.GetWxdApiDomain(), shopId);

        // The list is posted as JSON with a timeout argument of 30000. An empty reply is reported
        // as an error and net_flag is left unchanged.
        string resp = HttpHelper.PostJson(requestUrl, Newtonsoft.Json.JsonConvert.SerializeObject(itemList), 30000);
        if (string.IsNullOrEmpty(resp))
        {
            Alert("返回数据异常,请重试！", this.Page);
        }
        else
        {
            WxdSimpleResult result = Newtonsoft.Json.JsonConvert.DeserializeObject<WxdSimpleResult>(resp);
            // Codes 1 and 2 both count as success. net_flag is then set to 1 for the sent codes,
            // the selection is cleared and the query button is clicked to refresh the grid. Any
            // other code shows the returned message.
            if (result.code == "1" || result.code == "2")
            {
                string itemTypes = string.Join(",", itemList.Select(x => x.type_no).ToList());
                CommonBLL.UpdateWxdNetFlag("t_bd_item_cls", "item_clsno", itemTypes, "1", true);
                hidChkRow.Text = string.Empty;
                ScriptManager.RegisterStartupScript(this, this.GetType(), "successTips", "<script>alert('操作成功！');document.getElementById('" + btnQuery.ClientID + "').click();</script>", false);
            }
            else
            {
                Alert("操作失败！" + result.message, this.Page);
            }
        }
    }

    protected void btnDownWxd_ServerClick(object sender, EventArgs e)
    {
        string goodsRows = hidChkRow.Text.Trim();
        if (goodsRows.Length == 0)
        {
            Alert("请选择要下架的记录！", this.Page);
            return;
        }
        goodsRows = goodsRows.Substring(1);
        string[] rows = goodsRows.Split(',');
        string shopId = _operGrant.GetWxdShopId();

        List<SynchroItemType> itemList = new List<SynchroItemType>();
        foreach (string row in rows)
        {
            int curRow = SIString.TryInt(row);
            int colIndex = gvItemCls.GetColIndex("item_clsno");
            string curItemCls = ((HyperLink)gvItemCls.Rows[curRow].Cells[colIndex].Controls[0]).Text.Trim();
            DataTable dt = _objItemCls.Select(curItemCls);
            if (dt != null && dt.Rows.Count > 0)
            {
                // Mirrors btnUpWxd_ServerClick: only categories whose net_flag is 1 are sent, with
                // IsOnStore false.
                if ("1".Equals(dt.Rows[0]["net_flag"]))
                {
                    itemList.Add(new SynchroItemType
                    {
                        type_no = curItemCls,
                        type_name = SIString.TryStr(dt.Rows[0]["item_clsname"]),
                        parentno = SIString.TryStr(dt.Rows[0]["cls_parent"]),
                        IsOnStore = false
                    });
                }
            }
        }

        if (itemList.Count == 0)
        {
            Alert("请选择要下架的记录！", this.Page);
            return;
        }

        string requestUrl = string.Format("{0}/OperAtion/K?operation=SynchroItemType&shopid={1}", _operGrant.GetWxdApiDomain(), shopId);

        string resp = HttpHelper.PostJson(requestUrl, Newtonsoft.Json.JsonConvert.SerializeObject(itemList), 30000);
        if (string.IsNullOrEmpty(resp))
        {
            Alert("返回数据异常,请重试！", this.Page);
        }
        else
        {
            WxdSimpleResult result = Newtonsoft.Json.JsonConvert.DeserializeObject<WxdSimpleResult>(resp);
            if (result.code == "1" || result.code == "2")
            {
                string itemTypes = string.Join(",", itemList.Select(x => x.type_no).ToList());
                // On success, net_flag becomes 2 for the sent codes, which btnUpWxd_ServerClick
                // treats as eligible for going up again.
                CommonBLL.UpdateWxdNetFlag("t_bd_item_cls", "item_clsno", itemTypes, "2", true);
                hidChkRow.Text = string.Empty;
                ScriptManager.RegisterStartupScript(this, this.GetType(), "successTips", "<script>alert('操作成功！');document.getElementById('" + btnQuery.ClientID + "').click();</script>", false);
            }
            else
            {
                Alert("操作失败！" + result.message, this.Page);
            }
        }
    }    
}
