/*
 * Runs a Web Forms page for keeping base codes grouped by type. A tree lists the types, and the
 * grid shows the codes of the selected type, filtered by the search box. A popup editor handles
 * both insert and update, and hidClsNo decides which one: empty means insert, a code means update
 * of that code. Delete, export and print all read the selected tree value. Export writes an .xlsx
 * file under ~/ExportFiles, and print stores the full result in session so the static page method
 * GetPrintObj can return it to the client.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using EVMETOR.WebControl;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Microsoft.Reporting.WebForms;
using EVMETOR.ISHOP4.BLL;
using EVMETOR.ISHOP4.MODEL;
using JalviNo.CalteNo.Common;
using System.Security.AccessControl;

public partial class ProCode_Bas_BasicCode : BasePage
{
    /// <summary>
    /// Business object used for the type tree, the grid query, duplicate checks, insert, update,
    /// delete and single-record lookup.
    /// </summary>
    BDBaseCodeBll _bcb = new BDBaseCodeBll();
    private CommReport objprint = new CommReport();
    private SYSColumnsBll _objColumnBll = new SYSColumnsBll();
    /// <summary>
    /// Kept in session, not in a static field, so each user's print data stays separate. The static
    /// web method can still reach it through HttpContext.Current as long as the request has session
    /// enabled.
    /// </summary>
    private static object PrintObj
    {
        get { return HttpContext.Current.Session["BasicCode_PrintObj"]; }
        set { HttpContext.Current.Session["BasicCode_PrintObj"] = value; }
    }

    /// <summary>
    /// Client script and the tree are set up only on the first load. The three RegisterJs2 calls
    /// run on every request, postbacks included, so the layout and header scripts are registered
    /// again after each round trip.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            // When Save loses focus, focus goes back to the code ID box; if that throws, focus
            // goes to the name box instead.
            btnSave.Attributes.Add("onblur", "try{document.all." + txtCodeID.ClientID + ".focus();}catch(e){document.all." + txtCodeName.ClientID + ".focus();}");
            //如果保存，需要检查输入的代码和名称
            btnSave.Attributes.Add("onclick", "if(!SaveCheckCode()) return false;");
            // Pressing Enter on Save clicks it through jQuery, which also runs the SaveCheckCode
            // check wired on onclick.
            btnSave.Attributes.Add("onkeydown", "if(event.keyCode==13) {$('#" + btnSave.ClientID + "').click();}");
            // 如果是修改，需要检查是否选择了行,并打开层
            btnModify.Attributes.Add("onclick", "if(!RunCheck('" + hidClsNo.ClientID + "')) return false;");
            // 如果是删除，需要检查是否选择了行,并打开层
            btnDelete.Attributes.Add("onclick", "if(!RunCheck('" + hidClsNo.ClientID + "')){return false; } else if(!confirm('确认删除本条记录吗?')){return false;} ");
            // 控件初始化
            btnExport.Disabled = true;
            searchTr.Visible = false;
            // BindTree must run before SetData because the grid query reads
            // TVItemType.SelectedValue, and BindTree selects the first type.
            BindTree();
            SetData();
        }
        RegisterJs2("divHegith", "SetDivHegith(1, '', 'divQuery');SetDivTreeHeightIn5();", Page);
        RegisterJs2("", "SetHeader('div_RootHeader','ctl00_MPContent_gvItemFabric', 'SheetDetailDiv')", Page);
        RegisterJs2("bc", "bindInputValidEvent()", Page);
    }

    private void BindTree()
    {
        // Column 0 holds the type name and column 1 the type number. For example, a row with name
        // "X" and number "S5" becomes a node with text "[S5]X" and value "S5".
        System.Data.DataTable dtAllCls = _bcb.SelectAllCode();     //查询所有编码类别
        // The root gets no explicit value, so its Value equals its text. The handlers compare
        // SelectedValue against that text to detect that the root is selected.
        TreeNode rootNode = new TreeNode("代码类别");

        for (int i = 0; i < dtAllCls.Rows.Count; i++)              //子节点列表
        {
            TreeNode childNode = new TreeNode();
            childNode.Text = "[" + dtAllCls.Rows[i][1].ToString() + "]" + dtAllCls.Rows[i][0].ToString();
            childNode.Value = dtAllCls.Rows[i][1].ToString();
            // Selecting the first child gives the first grid load a real type. If the table is
            // empty, nothing is selected and SelectedValue is "".
            if (i == 0)
            {
                childNode.Selected = true;
            }
            rootNode.ChildNodes.Add(childNode);                  //将子节点添加到根节点
        }
        TVItemType.Nodes.Add(rootNode);
    }

    #region SetData(数据绑定)
    public void SetData()
    {
        // Every handler that changes the type, the keyword or the data calls this to reload the
        // grid.
        gvItemFabric.DataTableBing();
    }

    protected void btnRefresh_Click(object sender, EventArgs e)
    {
        gvItemFabric.DataTableBing();
    }

    /// <summary>
    /// Turns each row's code_id cell into a script link. The link copies the row's code, name and
    /// memo into hidClsNo and the editor, then clicks Modify. Filling hidClsNo is what lets
    /// RunCheck pass and puts Save into update mode. JavaScriptStringEncode keeps quotes in the
    /// values from breaking the string literals.
    /// </summary>
    protected void gvItemFabric_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        if (e.Row.RowType == DataControlRowType.DataRow)
        {
            string JsText = "" +
                            "  document.getElementById('" + hidClsNo.ClientID + "').value='" + HttpUtility.JavaScriptStringEncode((e.Row.DataItem as DataRowView)["code_id"].ToString()) + "';" +
                            " document.getElementById('" + txtCodeID.ClientID + "').value='" + HttpUtility.JavaScriptStringEncode((e.Row.DataItem as DataRowView)["code_id"].ToString()) + "'; " +
                            " document.getElementById('" + txtCodeName.ClientID + "').value='" + HttpUtility.JavaScriptStringEncode((e.Row.DataItem as DataRowView)["code_name"].ToString()) + "'; " +
                            " document.getElementById('" + txtMemo.ClientID + "').value='" + HttpUtility.JavaScriptStringEncode((e.Row.DataItem as DataRowView)["memo"].ToString()) + "'; " +
                            " document.all." + btnModify.ClientID + ".click();";
            // The link is set up only when a code_id column is found. The cell's first control is
            // cast to HyperLink, so that column must render one.
            int col = gvItemFabric.GetColIndex("code_id");
            if (col >= 0)
            {
                ((HyperLink)e.Row.Cells[col].Controls[0]).NavigateUrl = "javascript:" + JsText;
                ((HyperLink)e.Row.Cells[col].Controls[0]).Style.Add("text-decoration", "underline");
                ((HyperLink)e.Row.Cells[col].Controls[0]).Attributes.Add("onmouseover", "this.style.color='red';");
                ((HyperLink)e.Row.Cells[col].Controls[0]).Attributes.Add("onmouseout", "this.style.color='black';");
            }
        }
    }

    /// <summary>
    /// Applies the operator's column settings for this menuId, takes the paging model from the
    /// grid, fills it through GetAllCode, and writes it back. Request["menuId"] must be present, or
    /// Trim throws.
    /// </summary>
    public void gvItemFabric_Bind()
    {
        ColumnsSetting.GetSettings(Request["menuId"].Trim(), 1, GVar.OperId, gvItemFabric);
        PagingBase pageModel = ColumnsSetting.GetPagingModel(gvItemFabric);
        pageModel = GetAllCode(pageModel);
        ColumnsSetting.SetPagingModel(pageModel, gvItemFabric);
    }

    /// <summary>
    /// Builds the filter from the keyword and the selected type, and returns the paging model with
    /// its ResultDt filled by the business layer. Export and print call this too, with GeAllData
    /// set.
    /// </summary>
    public PagingBase GetAllCode(PagingBase pageModel)
    {
        string codeName = txtQuery.Text;
        // The search box's hint text counts as an empty keyword, so the hint is never sent as a
        // filter.
        codeName = codeName == "关键字可输入编码、名称进行查询" ? string.Empty : codeName;
        string typeNo = TVItemType.SelectedValue.ToString();
        Dictionary<string, object> pPrams = new Dictionary<string, object>();
        pPrams.Add("code_name", codeName);
        pPrams.Add("type_no", typeNo);
        //模型标准查询条件  
        pageModel = _bcb.GetAllCode(pPrams, pageModel);
        return pageModel;
    }
    #endregion

    /// <summary>
    /// Selecting the root clears the grid first. Export and the search row are turned on only for
    /// S5 and S6. Any other type hides the search row and puts the hint text back, so GetAllCode
    /// sends no keyword for it.
    /// </summary>
    protected void TVItemType_SelectedNodeChanged(object sender, EventArgs e)
    {
        if (TVItemType.SelectedValue == "代码类别")
        {
            gvItemFabric.ResetEmptyData();
        }
        switch (TVItemType.SelectedValue)
        {
            case "S5":
            case "S6":
                btnExport.Disabled = false;
                btnExport.Disabled = false;
                searchTr.Visible = true;
                break;
            default:
                btnExport.Disabled = true;
                searchTr.Visible = false;
                txtQuery.Text = "关键字可输入编码、名称进行查询";
                break;
        }
        SetData();
    }

    protected void btnQuery_Click(object sender, EventArgs e)
    {
        SetData();
    }

    #region 增加、修改、删除、取消
    /// <summary>
    /// Refuses to open when the root or nothing is selected. Otherwise it clears the editor and
    /// hidClsNo, so the next Save inserts. For type GC, the client limits the code ID to 1 to 4
    /// characters.
    /// </summary>
    protected void btnInsert_Click(object sender, EventArgs e)
    {
        if (TVItemType.SelectedValue == "代码类别" || TVItemType.SelectedValue == "") //没有选择编码类别
        {
            Alert("请先选择需要新增的代码类别！", this);
            return;
        }
        chkInsert.Enabled = true;
        txtCodeID.Text = "";
        txtCodeID.Enabled = true;
        txtCodeName.Text = "";
        txtMemo.Text = "";
        lbItemCls.Text = TVItemType.SelectedNode.Text;
        hidClsNo.Text = "";
        txtCodeID.Focus();
        if (TVItemType.SelectedValue == "GC")
        {
            RegisterJs("OpenFrom();document.getElementById('" + txtCodeID.ClientID + "').maxLength=4;document.getElementById('" + txtCodeID.ClientID + "').minLength=1; ", this);
        }
        else
        {
            RegisterJs("OpenFrom();", this);
        }
    }

    /// <summary>
    /// Each failed check shows an alert, reopens the popup and returns before SetData, so the grid
    /// stays as it was. On insert the checks run in this order: 99 prefix, blank name, existing
    /// code, existing name.
    /// </summary>
    protected void btnSave_Click(object sender, EventArgs e)
    {
        string strCodeID = txtCodeID.Text;
        string strCodeName = txtCodeName.Text;
        string strMemo = txtMemo.Text;
        // 判断是增加还是修改
        if (hidClsNo.Text == "")
        {
            t_bd_base_code tbc = new t_bd_base_code();
            tbc.code_id = strCodeID;
            tbc.code_name = strCodeName;
            tbc.memo = strMemo;
            tbc.type_no = TVItemType.SelectedValue;
            //编码不能以99开头
            if (strCodeID.Trim().StartsWith("99"))
            {
                Alert("以99开头的编码为系统编码,请重新输入编码！", this);
                txtCodeID.Text = "";
                RegisterJs("OpenFrom();", this);
                return;
            }
            if (strCodeName.Trim() == "")
            {
                Alert("请输入代码名称！", this);
                RegisterJs("OpenFrom();", this);
                return;
            }
            if (_bcb.Exists(TVItemType.SelectedValue, strCodeID))    //已经存在此编码
            {
                Alert("已存在此编码,请重新输入！", this);
                txtCodeID.Text = "";
                RegisterJs("OpenFrom();", this);
                return;
            }
            // ExistName gets true as its last argument here and false on the update path.
            if (_bcb.ExistName(TVItemType.SelectedValue, strCodeID, strCodeName, true))    //已经存在此名称
            {
                Alert("已存在此名称,请重新输入！", this);
                txtCodeName.Text = "";
                RegisterJs("OpenFrom();", this);
                return;
            }
            if (_bcb.Insert(tbc) > 0)
            {
                Alert("增加成功!", this);
            }
            else
            {
                Alert("增加失败!", this);
            }
        }
        else
        {
            // The update path does not check whether the code exists, because the code ID box is
            // disabled in modify mode and the code identifies the record being changed.
            t_bd_base_code tbc = new t_bd_base_code();
            tbc.code_id = strCodeID;
            tbc.code_name = strCodeName;
            tbc.memo = strMemo;
            tbc.type_no = TVItemType.SelectedValue;

            //编码不能以99开头
            if (strCodeID.Trim().StartsWith("99"))
            {
                Alert("以99开头的编码为系统编码,不允许修改！", this);
                RegisterJs("OpenFrom();", this);
                return;
            }
            if (strCodeName.Trim() == "")
            {
                Alert("请输入代码名称！", this);
                RegisterJs("OpenFrom();", this);
                return;
            }
            //检查名称是否重复，修改为需要检查 2014-12-15
            if (_bcb.ExistName(TVItemType.SelectedValue, strCodeID, strCodeName, false))    //已经存在此名称
            {
                Alert("已存在此名称,请重新输入！", this);
                txtCodeName.Text = "";
                RegisterJs("OpenFrom();", this);
                return;
            }
            if (_bcb.Update(tbc) > 0)
            {
                // For types S7, S8 and S9, the name change is also passed to item info on a
                // background task. It uses the type's last character (for example "8" from "S8"),
                // the old name that btnModify stored in hidCodeName, and the new name. The task is
                // not awaited, so its outcome does not affect the reply.
                var list = new string[] { "S7", "S8", "S9" };
                if (list.Contains(tbc.type_no))
                {
                    Task.Run(() =>
                    {
                        var dal = new BDItemInfoBll();
                        dal.UpdateProCode(tbc.type_no.Substring(tbc.type_no.Length - 1), hidCodeName.Value, strCodeName);
                        dal = null;
                    });

                }

                // Writes an operator log entry with the old and new names. Any exception is
                // swallowed, so a logging failure does not turn a successful update into an error.
                try
                {
                    var opUser = new SYSOperatorLogBll();
                    var opUserModel = new t_sys_operator_log();
                    opUserModel.oper_date = DateTime.Now;
                    opUserModel.oper_id = GVar.OperId;
                    opUserModel.computer_name = System.Environment.MachineName.ToUpper();
                    opUserModel.trans_no = "基础代码";
                    opUserModel.branch_no = GVar.LoginBranchNo;
                    opUserModel.description = string.Format("类别：{0}，编码：{1}，名称原值：{2}，名称新值：{3}，备注：{4}", tbc.type_no, tbc.code_id, hidCodeName.Value, tbc.code_name, tbc.memo);
                    opUserModel.memo = "基础代码修改";
                    opUserModel.modify_type = "U";
                    opUserModel.modify_values = strCodeName;
                    opUserModel.table_name = "t_bd_base_code";
                    opUser.Insert(opUserModel);
                    opUserModel = null;
                    opUser = null;
                }
                catch
                {
                }

                Alert(" 修改成功!", this);
            }
            else
            {
                Alert("修改失败!", this);
            }
        }
        // Runs whether the insert or update succeeded or not. With chkInsert checked, the popup
        // reopens empty in insert mode; otherwise it closes. btnModify unchecks and disables
        // chkInsert, so after an edit the popup closes unless the user ticks it again.
        if (chkInsert.Checked)
        {
            if (TVItemType.SelectedValue == "GC")
            {
                RegisterJs("OpenFrom();document.getElementById('" + txtCodeID.ClientID + "').maxLength=4;document.getElementById('" + txtCodeID.ClientID + "').minLength=1; ", this);
            }
            else
            {
                RegisterJs("OpenFrom();", this);
            }
            hidClsNo.Text = "";
            txtMemo.Text = "";
            txtCodeID.Text = "";
            txtCodeName.Text = "";
            txtCodeID.Enabled = true;
            chkInsert.Checked = true;
            txtCodeID.Focus();
        }
        else
        {
            RegisterJs("CloseFrom();", this);
        }
        SetData();
    }
    /// <summary>
    /// Loads the selected code by type and hidClsNo and expects at least one row back. hidCodeName
    /// keeps the name as loaded, so Save can log the old value and pass it on for S7 to S9.
    /// </summary>
    protected void btnModify_Click(object sender, EventArgs e)
    {
        lbItemCls.Text = TVItemType.SelectedNode.Text;
        txtCodeID.Enabled = false;
        chkInsert.Enabled = false;
        chkInsert.Checked = false;
        txtCodeName.Focus();
        RegisterJs("OpenFrom();", this);
        string clsNo = hidClsNo.Text.ToString().Trim();
        DataTable dt = _bcb.SelectInfo(TVItemType.SelectedValue.ToString(), clsNo);
        txtCodeID.Text = clsNo.Trim();
        hidCodeName.Value = txtCodeName.Text = dt.Rows[0]["code_name"].ToString();
        txtMemo.Text = dt.Rows[0]["memo"].ToString();
        //若为礼卷编码，且编码为0时备注栏不允许修改，故而disable掉
        if (TVItemType.SelectedValue.ToString() == "GC" && txtCodeID.Text.Trim() == "0")
        {
            txtMemo.Enabled = false;
        }
        else
        {
            txtMemo.Enabled = true;
        }
    }

    /// <summary>
    /// The checks run in this order: nothing selected, 99 prefix, then for GC the code "0" and any
    /// gift certificates still under that code.
    /// </summary>
    protected void btnDelete_Click(object sender, EventArgs e)
    {
        string id = hidClsNo.Text;
        if (id.Trim() == "")
        {
            Alert("请先选择再删除！", this);
            return;
        }
        else
        {
            //编码不能以99开头
            if (id.Trim().StartsWith("99"))
            {
                Alert("以99开头的编码为系统编码，不能进行删除操作！", this);
                return;
            }
        }
        string typeNo = TVItemType.SelectedValue.ToString();
        if (typeNo == "GC")
        {
            if (id.Trim() == "0")
            {
                Alert("系统默认参数，不能删除！", this);
                return;
            }
            RMGiftCertificateBll rgc = new RMGiftCertificateBll();
            bool isExsistGift = rgc.IsExsistGift(id.Trim());
            if (isExsistGift)
            {
                Alert("此礼券类别[" + id.Trim() + "]下有礼券，不能删除！", this);
                return;
            }
        }
        if (_bcb.Delete(TVItemType.SelectedValue, id) > 0)
        {
            Alert("删除成功！", this);
        }
        else
        {
            Alert("删除失败！", this);
        }
        // hidClsNo is cleared whatever the result, so RunCheck needs a new selection and the next
        // Save defaults to insert.
        hidClsNo.Text = "";
        SetData();
    }

    /// <summary>
    /// Cancels the editor: it clears the selection and the code fields, then closes the popup on
    /// the client.
    /// </summary>
    protected void btnBack_Click(object sender, EventArgs e)
    {
        hidClsNo.Text = "";
        txtCodeID.Text = "";
        txtCodeName.Text = "";
        RegisterJs("CloseFrom();", this);
    }
    #endregion

    #region 导出
    /// <summary>
    /// 导出
    /// </summary>
    protected void btnExport_Click(object sender, EventArgs e)
    {
        // The grid's own row count decides whether there is anything to export. In demo mode or
        // when GVar.IsNoneDog is set, export needs the system value print_demo_use to be "1".
        if (gvItemFabric.RowCount == 0)
        {
            Alert("当前列表无数据，不能导出！", this);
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
        // GeAllData fetches every row, not one page. GridViewToDataTable rebinds the grid to that
        // full table to read its display text, and SetData then restores the normal paged binding.
        PagingBase pagingModel = new PagingBase();
        pagingModel.GeAllData = true;
        DataTable dtTmp = GridViewToDataTable(gvItemFabric, GetAllCode(pagingModel).ResultDt, true) as DataTable;
        SetData();
        Export(dtTmp, TVItemType.SelectedNode.Text);
    }

    /// <summary>
    /// 导出方法
    /// </summary>
    private void Export(DataTable data, string title)
    {
        DataTable dt = data;
        int rowCount = dt.Rows.Count;
        int? sheetCount = null;
        int? alertCount = null;
        // export_setting is read as "rowsPerSheet|alertRows", for example "50000|200000". A single
        // part sets only the sheet size and leaves no alert limit. Three or more parts set
        // neither. The defaults of 100000 and 300000 apply only when the setting is empty.
        string sheetSetting = CommonBLL.GetSystemValue("export_setting");
        if (!string.IsNullOrEmpty(sheetSetting))
        {
            string[] sSetting = sheetSetting.Split('|');
            if (sSetting.Length == 1)
                sheetCount = EVMETOR.Common.SIString.TryInt(sSetting[0]);
            else if (sSetting.Length == 2)
            {
                sheetCount = EVMETOR.Common.SIString.TryInt(sSetting[0]);
                alertCount = EVMETOR.Common.SIString.TryInt(sSetting[1]);
            }
        }
        else
        {
            sheetCount = 100000;//单sheet页数据量
            alertCount = 300000;//提示数据量
        }

        //大数据量提示
        if (alertCount != null && rowCount > alertCount && alertCount != null)
        {
            Alert("当前导出数据量过大，请联系管理！", this);
            return;
        }

        // The name follows the pattern title_yyyy-MM-dd_HHmmss.xlsx, using the selected node text
        // as the title.
        var fileName = createFileName(title, true);//文件名
        var dir = generateExportDir();
        var fPath = Path.Combine(dir, fileName);
        string filePath = fPath;

        // The final path comes back through ref and can differ from fPath. Only that returned path
        // is used for the download link.
        ExcelHelper.GenerateExcelXLSXZip(dt, fPath, sheetCount, ref filePath);

        // Keeps the text after the last backslash. If there is no backslash, LastIndexOf returns
        // -1 and the whole string is kept.
        var dotNetFilesPath = filePath.Substring(filePath.LastIndexOf(@"\") + 1);

        string clientFilePath = getClientExportFilePath(dotNetFilesPath);

        // The client-side Export function receives a relative URL such as "ExportFiles/name.xlsx".
        ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), "onrptexport", "<script>Export('" + clientFilePath + "');</script>", false);
    }

    private string createFileName(string reportName, bool is2007 = false)
    {
        string strFile = string.Empty;
        var postFix = @"xls";
        if (is2007)
        {
            postFix = @"xlsx";
        }
        strFile += string.Format("{0}_{1}." + postFix, reportName, DateTime.Now.ToString("yyyy-MM-dd_HHmmss"));

        return strFile;
    }

    /// <summary>
    /// Creates ~/ExportFiles the first time it is needed and adds a Modify rule for IIS_IUSRS. With
    /// ContainerInherit and InheritOnly, that rule applies to subfolders and not to the folder
    /// itself.
    /// </summary>
    private string generateExportDir()
    {
        var dir = HttpContext.Current.Server.MapPath("~/ExportFiles");
        if (!Directory.Exists(dir))
        {
            DirectoryInfo directoryInfo = Directory.CreateDirectory(dir);
            DirectorySecurity dirSecurity = new DirectorySecurity(); // 创建权限

            dirSecurity.AddAccessRule(new FileSystemAccessRule("IIS_IUSRS", FileSystemRights.Modify, InheritanceFlags.ContainerInherit, PropagationFlags.InheritOnly, AccessControlType.Allow));

            directoryInfo.SetAccessControl(dirSecurity);
        }

        return dir;
    }

    private string getClientExportFilePath(string fileName)
    {
        return "ExportFiles" + "/" + fileName;
    }
    #endregion

    /// <summary>
    /// Opens the column settings window for this menu at view type 1, passing along btnRefresh's
    /// client ID and the key "BasicCode".
    /// </summary>
    protected void btnSet_Click(object sender, EventArgs e)
    {
        string menuId = Request.QueryString["menuId"].ToString();
        int viewType = 1;
        OpenColumnsSettingWindow(menuId, viewType, GVar.OperId, gvItemFabric, this, btnRefresh.ClientID, "BasicCode");
    }

    protected void btnPrint_Click(object sender, EventArgs e)
    {
        // An empty first cell in the first row also counts as no data.
        if (gvItemFabric.RowCount == 0 || gvItemFabric.DtSource.Rows[0][0].ToString() == "")
        {
            Alert("当前列表无数据，不能打印！", this);
            return;
        }
        if (GVar.IsDemo || GVar.IsNoneDog)
        {
            if (PubClass.GetSystemValue("print_demo_use") != "1")
            {
                ScriptManager.RegisterStartupScript(this, GetType(), "commprint", "<script>alert('演示版或无锁状态下,不支持打印功能！');</script>", false);
                return;
            }
        }

        // This local variable hides the field of the same name, so the report object is built
        // fresh on each print.
        CommReport objprint = new CommReport();
        //菜单id
        string menuId = Request.QueryString["MenuId"].ToString();
        ReportParameter rp1 = new ReportParameter("inoper_id", GVar.OperName);
        ReportParameter rp3 = new ReportParameter("print_title", CommonBLL.GetMenuName(menuId).Trim());
        ReportParameter rp5 = new ReportParameter("searchTime", "");
        ReportParameter[] rptParamArr = new ReportParameter[] { rp1, rp3, rp5 };
        EVMETOR.ISHOP4.MODEL.PagingBase pagingModel = new PagingBase();
        pagingModel.GeAllData = true;

        //数据源
        objprint.menuId = menuId;
        //列显示          
        objprint.listDf = gvItemFabric.Columns;
        objprint.rptParam = rptParamArr;//导出报表的参数模型，可为空
        objprint.dtdata = GetAllCode(pagingModel).ResultDt;

        // The full result is stored twice: as the report object under "pintQryData" and as JSON in
        // PrintObj, which the client's Print() can fetch through GetPrintObj.
        Session["pintQryData"] = objprint;

        PrintObj = objprint.dtdata.ToJson();

        ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), "onrptprint", "<script>Print()</script>", false);
    }

    /// <summary>
    /// EnableSession is needed because PrintObj reads the session. Before any print in this
    /// session, this returns null.
    /// </summary>
    [System.Web.Services.WebMethod(EnableSession = true)]
    public static object GetPrintObj()
    {
        return PrintObj;
    }



    /// <summary>
    /// Header texts become string column names; empty or repeated headers are skipped, and hidden
    /// columns are kept only when showHideColumn is true. s maps each new column to its grid cell.
    /// For example, headers ["", "Code", "Name", "Code"] give the columns Code and Name with s =
    /// [1, 2], and k = 2.
    /// </summary>
    private static DataTable GridViewToDataTable(GridView gv, bool showHideColumn)
    {
        DataTable dt = new DataTable();
        int[] s = new int[gv.HeaderRow.Cells.Count];
        int k = 0;
        for (int i = 0; i < gv.HeaderRow.Cells.Count; i++)
        {
            string col = GetCellText(gv.HeaderRow.Cells[i]);
            if (!string.IsNullOrEmpty(col))
            {
                if (gv.HeaderRow.Cells[i].Visible || showHideColumn)           //hide cols
                {
                    if (!dt.Columns.Contains(col))
                    {
                        DataColumn DataCol = dt.Columns.Add();
                        DataCol.ColumnName = col;
                        DataCol.DataType = typeof(string);
                        s[k] = i;
                        k++;
                    }
                }
            }
        }
        // Only the rows the grid currently holds are copied, which is why the overload below binds
        // the full source first.
        GridViewRow[] rows = new GridViewRow[gv.Rows.Count];
        gv.Rows.CopyTo(rows, 0);
        foreach (GridViewRow gvrow in rows)
        {
            DataRow dr = dt.NewRow();
            for (int i = 0; i < k; i++)
            {
                dr[i] = GetCellText(gvrow.Cells[s[i]]);
            }
            dt.Rows.Add(dr);
        }
        return dt;
    }

    /// <summary>
    /// Binds dtSource so the rows carry formatted display text, then converts them with the first
    /// overload.
    /// </summary>
    private static DataTable GridViewToDataTable(GridView gv, DataTable dtSource, bool showHideColumn)
    {
        DataTable dt ;
        gv.DataSource = dtSource;
        gv.DataBind();
        gv.AllowPaging = false;
        dt = GridViewToDataTable(gv, showHideColumn);
        return dt;
    }

    private static string GetCellText(TableCell cell)
    {
        string d = cell.Text;
        if (!string.IsNullOrEmpty(d))
        {
            // Spaces and non-breaking-space entities are removed, so a cell holding only "&nbsp;"
            // becomes empty.
            return d.Replace(" ", "").Replace("&nbsp;", "").Replace("&amp;nbsp;", "");
        }
        else
        {
            // Template and link cells have an empty Text, so their text is gathered from child
            // controls instead. Button text and ITextControl text are used, LiteralControl is
            // skipped, and line breaks are removed.
            foreach (System.Web.UI.Control c in cell.Controls)
            {

                if (c != null && c is System.Web.UI.WebControls.IButtonControl)
                {
                    d += (c as System.Web.UI.WebControls.IButtonControl).Text.Replace("\r\n", "").Trim();
                }
                else if (c != null && c is System.Web.UI.ITextControl)
                {
                    if ((c as System.Web.UI.LiteralControl) == null)
                    {
                        d += (c as System.Web.UI.ITextControl).Text.Replace("\r\n", "").Trim();
                    }
                }
                else if (c != null && c is System.Web.UI.WebControls.HyperLink)
                {
                    d += (c as System.Web.UI.WebControls.HyperLink).Text.Replace("\r\n", "").Trim();
                }
            }
        }
        return d.Replace("&nbsp;", "").Replace("&amp;nbsp;", "");
    }

    /// <summary>
    /// Walks the rows from the last one back, so RemoveAt does not shift rows not yet visited.
    /// CanRemove is overwritten for each column, so whether a row is removed depends on its last
    /// column alone.
    /// </summary>
    private static void ClearNullOrWhiteSpace(DataTable dt)
    {
        if (dt == null || dt.Columns == null || dt.Columns.Count <= 0 || dt.Rows == null || dt.Rows.Count <= 0) return;
        bool CanRemove = false;
        for (int i = dt.Rows.Count - 1; i >= 0; i--)
        {
            CanRemove = false;
            for (int q = 0; q < dt.Columns.Count; q++)
            {
                // A database null comes back as DBNull, not null. Its ToString is "", so the
                // whitespace test catches it.
                if (dt.Rows[i][dt.Columns[q].ColumnName] == null
                    || string.IsNullOrWhiteSpace(dt.Rows[i][dt.Columns[q].ColumnName].ToString())
                    || dt.Rows[i][dt.Columns[q].ColumnName].ToString() == "&nbsp;")
                {
                    CanRemove = true;
                }
                else
                {
                    CanRemove = false;
                }
            }
            if (CanRemove) dt.Rows.RemoveAt(i);
        }
    }
}
