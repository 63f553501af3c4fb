/*
 * Lists function codes in a grid so an operator can give each one a POS shortcut key value, and
 * prints that list as a report. Clicking a row's func_id link runs client script that copies the
 * row into the edit boxes and clicks btnModify. btnModify reloads the record by the id in hidClsNo
 * and opens the edit form. btnSave rejects a key that another function already holds, then updates
 * the record and rebinds the grid. Printing stores a CommReport in session under "pintQryData",
 * and the static GetPrintObj web method later returns that report's data as JSON from the same
 * session.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Services;
using System.Web.UI;
using System.Web.UI.WebControls;
using EVMETOR.ISHOP4.BLL;
using EVMETOR.ISHOP4.MODEL;
using EVMETOR.WebControl;
using EVMETOR.Common;
using Microsoft.Reporting.WebForms;

 

public partial class ProCode_Rtm_FuncKeySetting : BasePage
{
    /// <summary>
    /// Business object behind every listing, single-record read, key-conflict check and update on
    /// this page.
    /// </summary>
    private RMFunCodeBll _bib = new RMFunCodeBll();
    private SYSColumnsBll _objColumnBll = new SYSColumnsBll();
    CommReport objprint = new CommReport();
    #region 页面启动
    protected void Page_Load(object sender, EventArgs e)
    {
        // The client-side handlers are attached only on the first request.
        if (!IsPostBack)
        {
            // Leaving the key box moves focus to Save, so a keyboard user goes straight from
            // typing the key to saving.
            txtPosKey.Attributes.Add("onblur", "$('#" + btnSave.ClientID + "').focus();");
            // Leaving Save sends focus back to the function id box; if that call throws, focus
            // falls back to the key box.
            btnSave.Attributes.Add("onblur", "try{document.all." + txtFunId.ClientID + ".focus();}catch(e){document.all." + txtPosKey.ClientID + ".focus();}");
            // A false result from the client SaveCheck function cancels the postback, so
            // btnSave_Click never runs for input it rejects.
            btnSave.Attributes.Add("onclick", "if(!SaveCheck()) return false;");
            // Pressing Enter on the focused Save button clicks it.
            btnSave.Attributes.Add("onkeydown", "if(event.keyCode==13) {$('#" + btnSave.ClientID + "').click();}");
            // The modify postback goes ahead only when RunCheck accepts the id held in hidClsNo.
            btnModify.Attributes.Add("onclick", "if(!RunCheck('" + hidClsNo.ClientID + "')) return false;");
            SetData();
        }
        // Registered on every request, postbacks included, so the area heights are set again after
        // each update.
        RegisterJs2("divHegith", "SetDivHegith(1, '', 'divQuery');SetDivTreeHeightIn5();", Page);
        // Refers to the grid by its rendered client id; renaming the grid or its content
        // placeholder breaks the fixed header.
        RegisterJs2("", "SetHeader('div_RootHeader','ctl00_MPContent_gvItemFabric', 'SheetDetailDiv')", Page);
    }
    #endregion

    #region 页面数据绑定
    public void SetData()
    {
        gvItemFabric.DataTableBing();
    }
   #endregion

    #region 查询结果绑定

    /// <summary>
    /// Reads the column settings and the current paging state from the grid, fills one page through
    /// GetAllCode, and writes the result back to the grid. It requires menuId in the request.
    /// </summary>
    public void gvItemFabric_Bind()
    {
        ColumnsSetting.GetSettings(Request["menuId"].Trim(), 1, GVar.OperId, gvItemFabric);
        PagingBase pageModel = ColumnsSetting.GetPagingModel(gvItemFabric);
        pageModel = GetAllCode(pageModel);
        ColumnsSetting.SetPagingModel(pageModel, gvItemFabric);    
    }
    #endregion

    #region 刷新
    protected void btnRefresh_Click(object sender, EventArgs e)
    {
        gvItemFabric.DataTableBing();
    }
    #endregion

    #region 查询
    /// <summary>
    /// Shared by grid binding, which passes the grid's paging state, and by printing, which asks
    /// for all rows.
    /// </summary>
    public PagingBase GetAllCode(PagingBase pageModel)
    {
        pageModel = _bib.GetAllCode(pageModel);
        return pageModel;
    }
    #endregion

    #region 设置列显示
    /// <summary>
    /// Opens the column-settings window for query table 1 of this menu and passes btnRefresh's
    /// client id to it.
    /// </summary>
    protected void btnSet_Click(object sender, EventArgs e)
    {
        string menuId = Request.QueryString["menuId"].ToString();
        int queryTableNo = 1;
        OpenColumnsSettingWindow(menuId, queryTableNo, BasePage.GVar.OperId, this.gvItemFabric, this.Page, btnRefresh.ClientID, "FuncKeySetting");
        return;
    }
    #endregion

    #region 保存
    protected void btnSave_Click(object sender, EventArgs e)
    {
        string funId = txtFunId.Text;
        string tempfunname = string.Empty;
        string posKey = txtPosKey.Text;
        t_rm_function rm = new t_rm_function();
        rm.func_id = funId;//功能编码
        rm.pos_key = posKey;// POS快捷方式键值
        // A blank key skips the conflict check, so several functions can be saved with no key.
        if (!string.IsNullOrEmpty(posKey))
        {
            // A non-empty result is treated as the name of the function that already uses this
            // key, and the save is stopped.
            tempfunname = _bib.Exists(funId, posKey);
            if (!string.IsNullOrEmpty(tempfunname))
            {
                Alert(" 该键值已经被[" + tempfunname + "]使用，请输入其他或者先删除[" + tempfunname + "]的键值!", Page);
                // Keeps the edit form open and puts focus back in the key box so the operator can
                // enter another key.
                RegisterJs("OpenFrom();", Page);
                this.txtPosKey.Focus();
                return;
            }
        }
        // The update counts as successful only when it reports more than zero affected rows.
        if (_bib.Update(rm) > 0)
        {            
            Alert(" 修改成功!", Page);
        }
        else
        {
            Alert("修改失败!", Page);
        }
        // Rebinds the grid whether or not the update succeeded.
        SetData();
    }
    #endregion

    #region 点击行修改
    protected void btnModify_Click(object sender, EventArgs e)
    {
        // The form is opened before the lookup, so it stays open even when the alert below fires.
        RegisterJs("OpenFrom();", Page);
        string strClsNo = hidClsNo.Text.Trim();
        DataTable dt = _bib.Select(strClsNo);
        // No rows are returned when hidClsNo is empty or holds an unknown id.
        if (dt.Rows.Count <= 0)
        {
            Alert("请选中一行，再点击修改！", this.Page);
            return;
        }
        txtFunId.Text = dt.Rows[0]["func_id"].ToString();
        txtFunName.Text = dt.Rows[0]["func_name"].ToString();
        txtFunUName.Text = dt.Rows[0]["func_udname"].ToString();
        txtPosKey.Text = dt.Rows[0]["pos_key"].ToString();
        // The "plu" function's key cannot be edited. Because the same box is reused for every row,
        // it is enabled again for any other row.
        if (txtFunId.Text == "plu")
        {
            txtPosKey.Enabled = false;
        }
        else
            txtPosKey.Enabled = true;
        txtPosKey.Focus();
    }
    #endregion
    
    #region 返回列表
    protected void btnBack_Click(object sender, EventArgs e)
    {
        hidClsNo.Text = "";
        txtFunId.Text = "";
        txtFunUName.Text = "";
        RegisterJs("CloseFrom();", Page);
    }
    #endregion

    /// <summary>
    /// Escapes a value for a single-quoted JavaScript string. It then turns "%" into "%25" because
    /// the script runs from a javascript: URL, where the browser percent-decodes the text first.
    /// For example, "50%" becomes "50%25" and decodes back to "50%".
    /// </summary>
    private static string JsArg(object value)
    {
        return HttpUtility.JavaScriptStringEncode(value.ToString()).Replace("%", "%25");
    }

    #region 设置超级链接
    protected void gvItemFabric_RowDataBound(object sender, System.Web.UI.WebControls.GridViewRowEventArgs e)
    {
        if (e.Row.RowType == DataControlRowType.DataRow)
        {
            string branchNo = (e.Row.DataItem as DataRowView)["func_id"].ToString();
            // Builds the row-click script: it fills hidClsNo and the edit boxes from this row's
            // data, including hidPayType, which gets func_udname, and then clicks btnModify.
            string strScript = "  document.getElementById('" + this.hidClsNo.ClientID + "').value='" + JsArg((e.Row.DataItem as DataRowView)["func_id"]) + "';";
            strScript += " document.getElementById('" + this.txtFunId.ClientID + "').value='" + JsArg((e.Row.DataItem as DataRowView)["func_id"]) + "'; ";
            strScript += " document.getElementById('" + this.txtFunName.ClientID + "').value='" + JsArg((e.Row.DataItem as DataRowView)["func_name"]) + "'; ";
            strScript += " document.getElementById('" + this.txtFunUName.ClientID + "').value='" + JsArg((e.Row.DataItem as DataRowView)["func_udname"]) + "'; ";
            strScript += " document.getElementById('" + this.hidPayType.ClientID + "').value='" + JsArg((e.Row.DataItem as DataRowView)["func_udname"]) + "'; ";
            strScript += " document.getElementById('" + this.txtPosKey.ClientID + "').value='" + JsArg((e.Row.DataItem as DataRowView)["pos_key"]) + "'; ";
            /*点击行触发修改按钮click事件*/
            strScript += " document.all." + btnModify.ClientID + ".click();";
            // GetColIndex gives a negative value when func_id is not among the shown columns, and
            // then no link is set. Otherwise the cell's first control is assumed to be a
            // HyperLink.
            int funcIdCell = gvItemFabric.GetColIndex("func_id");
            if (funcIdCell >= 0)
            {
                ((HyperLink)e.Row.Cells[funcIdCell].Controls[0]).NavigateUrl = "javascript:" + strScript;
                ((HyperLink)e.Row.Cells[funcIdCell].Controls[0]).Style.Add("text-decoration", "underline");
                ((HyperLink)e.Row.Cells[funcIdCell].Controls[0]).Attributes.Add("onmouseover", "this.style.color='red';");
                ((HyperLink)e.Row.Cells[funcIdCell].Controls[0]).Attributes.Add("onmouseout", "this.style.color='black';");
            }
        }
    }
   #endregion

    #region  打印报表

    protected void btnPrint_Click(object sender, EventArgs e)
    {
        // Printing an empty list is refused before any report data is built.
        if (gvItemFabric.RowCount == 0)
        {
            PubClass.Alert("当前列表无数据，不能打印！", this.Page);
            return;
        }
        // In demo or no-lock mode, printing is allowed only when the system value print_demo_use
        // is "1".
        if (BasePage.GVar.IsDemo || BasePage.GVar.IsNoneDog)
        {
            if (PubClass.GetSystemValue("print_demo_use") != "1")
            {
                ScriptManager.RegisterStartupScript((System.Web.UI.Page)this, this.GetType(), "commprint", "<script>alert('演示版或无锁状态下,不支持打印功能！');</script>", false);
                return;
            }
        }
        CommReport objReport = new CommReport();
        string menuId = Request.QueryString["MenuId"].ToString();//菜单编号
        ReportParameter p1 = new ReportParameter("inoper_id", BasePage.GVar.OperName);
        ReportParameter p2 = new ReportParameter("print_title", CommonBLL.GetMenuName(menuId).Trim());
        ReportParameter p3 = new ReportParameter("searchTime", "");
        ReportParameter[] rptParam = new ReportParameter[] { p1, p2, p3 };
        // A fresh paging model with GeAllData set makes GetAllCode return every row rather than
        // the page currently shown.
        EVMETOR.ISHOP4.MODEL.PagingBase pageModel = new PagingBase();
        pageModel.GeAllData = true;
        objReport.menuId = menuId;
        objReport.listDf = gvItemFabric.Columns;
        objReport.rptParam = rptParam;
        objReport.dtdata = GetAllCode(pageModel).ResultDt;
        // The session key must match the one GetPrintObj reads.
        Session["pintQryData"] = objReport;
        // The client Print function runs after this response and is expected to fetch the data
        // through GetPrintObj.
        ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), "onrptprint", "<script>Print()</script>", false);
    }

    /// <summary>
    /// Returns null when there is no HTTP context or session, or when no report or report data was
    /// stored. Otherwise it returns the stored DataTable as JSON.
    /// </summary>
    [WebMethod(EnableSession = true)]
    public static Object GetPrintObj()
    {
        HttpContext context = HttpContext.Current;
        if (context == null || context.Session == null)
        {
            return null;
        }
        CommReport objReport = context.Session["pintQryData"] as CommReport;
        if (objReport == null || objReport.dtdata == null)
        {
            return null;
        }
        return objReport.dtdata.ToJson();
    }
    #endregion
}
