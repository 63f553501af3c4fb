/*
 * Maintains the code entries of one base-code category at a time. A tree lists the categories, a
 * grid lists the selected category's codes, and a pop-up form adds, edits or deletes them. Every
 * query and save is scoped by TVItemType.SelectedValue, while the hidden hidClsNo box carries the
 * code picked in the grid: it is empty for a new entry and set for an edit or delete. Clicking a
 * code in the grid fills the form on the client and then clicks btnModify, whose postback reloads
 * the entry from the database. Printing keeps the full result set in session, and the GetPrintObj
 * web method returns it as JSON to the page's script.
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
using EVMETOR.Common;
using EVMETOR.ISHOP4.DAL;
using EVMETOR.ISHOP4.MODEL;
using System.Web.Services;
using EVMETOR.WebControl;
using Microsoft.Reporting.WebForms;


public partial class ProCode_Vip_JCType : BasePage
{
    /// <summary>
    /// Base-code business object used for the category list, the paged code query and every insert,
    /// update, existence check and delete on this page.
    /// </summary>
    private BDBaseCodeBll _bcb = new BDBaseCodeBll();
    private CommReport objprint = new CommReport();
    private SYSColumnsBll _objColumnBll = new SYSColumnsBll();
    /// <summary>
    /// Used only before a delete, to check whether a plan still uses the code, as the delete alert
    /// reports.
    /// </summary>
    private RmVipStoredBll _sBll = new RmVipStoredBll();

    /// <summary>
    /// Backed by session so the static web method GetPrintObj, which has no page instance, can read
    /// what btnPrint_Click stored. It is per user session and null until a print has run.
    /// </summary>
    private static object PrintObj
    {
        get { return HttpContext.Current.Session["PrintObj"]; }
        set { HttpContext.Current.Session["PrintObj"] = value; }
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        // Client handlers and the tree are set up only on the first request; the TreeView keeps
        // its nodes and selection across postbacks through view state.
        if (!IsPostBack)
        {
            // When the save button loses focus, focus moves back to the code box, or to the name
            // box if focusing the code box throws.
            btnSave.Attributes.Add("onblur", "try{document.all." + txtCodeID.ClientID + ".focus();}catch(e){document.all." + txtCodeName.ClientID + ".focus();}");
            // Client-side SaveCheckCode must return true for the postback to happen; a false
            // result cancels the submit.
            btnSave.Attributes.Add("onclick", "if(!SaveCheckCode()) return false;");
            // Pressing Enter on the save button triggers its click through jQuery.
            btnSave.Attributes.Add("onkeydown", "if(event.keyCode==13) {$('#" + btnSave.ClientID + "').click();}");

            // Edit and delete both first run RunCheck on the hidden code box, and delete also asks
            // for confirmation; either refusal cancels the postback.
            btnModify.Attributes.Add("onclick", "if(!RunCheck('" + hidClsNo.ClientID + "')) return false;");
            btnDelete.Attributes.Add("onclick", "if(!RunCheck('" + hidClsNo.ClientID + "')){return false; } else if(!confirm('确认删除本条记录吗?')){return false;} ");
            BindTree();
            SetData();
        }
        // These layout and validation scripts are registered on every request, postbacks included,
        // unlike the setup above.
        RegisterJs2("divHegith", "SetDivHegith(1, '', 'divQuery');SetDivTreeHeightIn5();", this.Page);
        RegisterJs2("", "SetHeader('div_RootHeader','ctl00_MPContent_gvItemFabric', 'SheetDetailDiv')", this.Page);
        RegisterJs2("bc", "bindInputValidEvent()", this.Page);  //有效性页面验证
    }

    private void BindTree()
    {
        //加载类别树型结构
        TreeNode nd = new TreeNode("代码类别");
        // The root node above has no explicit value, so its Value equals its Text "代码类别". The
        // handlers below test for that string to recognise that no real category is selected.
        DataTable dt = _bcb.GetJCCode();
        for (int i = 0; i < dt.Rows.Count; i++)
        {

            TreeNode nd1 = new TreeNode();
            // Column 0 of each row is the display name and column 1 the category value, so a row
            // ("Name","GC") becomes the node "[GC]Name" with value "GC".
            nd1.Text = ("[" + dt.Rows[i][1].ToString() + "]") + dt.Rows[i][0].ToString();
            nd1.Value = dt.Rows[i][1].ToString();
            // Pre-selecting the first category makes the first grid bind show its codes. With no
            // rows nothing is selected and SelectedValue is empty.
            if (i == 0)
            {
                nd1.Selected = true;
            }
            nd.ChildNodes.Add(nd1);
        }
        TVItemType.Nodes.Add(nd);
    }

    /// <summary>
    /// Rebinds the grid; called after load, after a tree selection and after every save or delete,
    /// so the list follows the database.
    /// </summary>
    public void SetData()
    {
        gvItemFabric.DataTableBing();
    }

    protected void btnRefresh_Click(object sender, EventArgs e)
    {
        gvItemFabric.DataTableBing();
    }

    /// <summary>
    /// 将修改的信息传到防止显示层
    /// </summary>
    protected void gvItemFabric_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        // Only data rows get the link; header, footer and pager rows are skipped.
        if (e.Row.RowType == DataControlRowType.DataRow)
        {
            // The script copies code_id into both the hidden key box and the code box, then fills
            // name and memo, then clicks btnModify so its server handler reloads the entry. Each
            // value passes through ToScriptLiteral because it lands inside a single-quoted
            // JavaScript string.
            string s = "  document.getElementById('" + hidClsNo.ClientID + "').value='" + ToScriptLiteral((e.Row.DataItem as DataRowView)["code_id"]) + "';";
            s += " document.getElementById('" + txtCodeID.ClientID + "').value='" + ToScriptLiteral((e.Row.DataItem as DataRowView)["code_id"]) + "'; ";
            s += " document.getElementById('" + txtCodeName.ClientID + "').value='" + ToScriptLiteral((e.Row.DataItem as DataRowView)["code_name"]) + "'; ";
            s += " document.getElementById('" + txtMemo.ClientID + "').value='" + ToScriptLiteral((e.Row.DataItem as DataRowView)["memo"]) + "'; ";
            s += " document.all." + btnModify.ClientID + ".click();";
            // Only a non-negative index is used. The cell's first control is then cast to
            // HyperLink, so the code_id column must render as a link.
            int index = gvItemFabric.GetColIndex("code_id");

            if (index >= 0)
            {
                ((HyperLink)e.Row.Cells[index].Controls[0]).NavigateUrl = "javascript:" + s;
                ((HyperLink)e.Row.Cells[index].Controls[0]).Style.Add("text-decoration", "underline");
                ((HyperLink)e.Row.Cells[index].Controls[0]).Attributes.Add("onmouseover", "this.style.color='red';");
                ((HyperLink)e.Row.Cells[index].Controls[0]).Attributes.Add("onmouseout", "this.style.color='black';");
            }
        }
    }

    /// <summary>
    /// Escapes quotes, backslashes and control characters for a JavaScript string, then turns %
    /// into %25 because the script runs from a javascript: URL, where the browser would otherwise
    /// percent-decode sequences such as %27 into a quote. The value must not be null; a DBNull
    /// field gives an empty string.
    /// </summary>
    private static string ToScriptLiteral(object value)
    {
        return HttpUtility.JavaScriptStringEncode(value.ToString()).Replace("%", "%25");
    }

    /// <summary>
    /// 定义查询条件，绑定gridview
    /// </summary>
    public void gvItemFabric_Bind()
    {
        //从配置表里面获取列头，和列头字段(隐性列)
        ColumnsSetting.GetSettings(Request["menuId"].Trim(), 1, GVar.OperId, gvItemFabric);
        // Column headers and hidden fields come from the menu's column settings for the current
        // operator, so menuId must be in the request because it is trimmed. The grid's paging
        // state is then read, filled with the selected category's codes and written back.
        PagingBase page = ColumnsSetting.GetPagingModel(gvItemFabric);
        page = GetAllCode(page);
        ColumnsSetting.SetPagingModel(page, gvItemFabric);
    }

    /// <summary>
    /// 获取满足条件的所有代码分类数据
    /// </summary>
    /// <param name="pageModel"></param>
    public PagingBase GetAllCode(PagingBase pageModel)
    {

        // The tree selection is the only filter. Printing reuses this method with GeAllData set,
        // so the whole category is returned instead of one page.
        string TypeNo = TVItemType.SelectedValue.ToString();
        pageModel = _bcb.GetAllCode(TypeNo, pageModel);
        return pageModel;
    }

    protected void TVItemType_SelectedNodeChanged(object sender, EventArgs e)
    {
        // Selecting the root empties the grid first; SetData then rebinds with the root's value.
        if (TVItemType.SelectedValue == "代码类别")
        {
            gvItemFabric.ResetEmptyData();
        }
        SetData();
    }

    /// <summary>
    /// 增加信息
    /// </summary>
    protected void btnInsert_Click(object sender, EventArgs e)
    {
        // Adding needs a real category: the root node, or no selection at all, is refused.
        if (TVItemType.SelectedValue == "代码类别" || TVItemType.SelectedValue == "")
        {
            Alert("请先选择需要新增的代码类别！", this.Page);
            return;
        }
        // The form is cleared and an empty hidClsNo marks the next save as an insert. The
        // add-again check box is only usable in insert mode.
        chkInsert.Enabled = true;
        txtCodeID.Text = "";
        txtCodeID.Enabled = true;
        txtCodeName.Text = "";
        txtMemo.Text = "";
        lbItemCls.Text = TVItemType.SelectedNode.Text;
        hidClsNo.Text = "";
        txtCodeID.Focus();
        // For category "GC" the client code box gets maxLength 4 and minLength 1 before the form
        // opens.
        if (TVItemType.SelectedValue == "GC")        //计次类型限制编码长度
        {
            RegisterJs("OpenFrom();document.getElementById('" + txtCodeID.ClientID + "').maxLength=4;document.getElementById('" + txtCodeID.ClientID + "').minLength=1; ", this.Page);
        }
        else
        {
            RegisterJs("OpenFrom();", this.Page);
        }
    }

    /// <summary>
    /// 增加，修改信息后提交
    /// </summary>
    protected void btnSave_Click(object sender, EventArgs e)
    {
        // An empty hidClsNo means the form was opened by btnInsert_Click; a value means
        // btnModify_Click loaded an existing code.
        if (hidClsNo.Text == "")//增加
        {
            string code_id = txtCodeID.Text;     //代码编码
            string code_name = txtCodeName.Text;      //代码名称
            string memo = txtMemo.Text;
            t_bd_base_code tbc = new t_bd_base_code();
            tbc.code_id = code_id;     //代码编码
            tbc.code_name = code_name;
            tbc.memo = memo;
            tbc.type_no = TVItemType.SelectedValue;
            // Checks run in order: non-empty name, then an unused code in this category, then an
            // unused name. Each failure alerts, clears the offending box where there is one, and
            // reopens the form without saving.
            if (code_name.Trim() == "")
            {
                Alert("请输入代码名称！", this.Page);
                RegisterJs("OpenFrom();", this.Page);
                return;
            }
            if (_bcb.Exists(TVItemType.SelectedValue, code_id))
            {
                Alert("已存在此编码,请重新输入！", this.Page);
                txtCodeID.Text = "";
                RegisterJs("OpenFrom();", this.Page);
                return;
            }
            // The last argument is true here and false in the edit branch; the code is passed in
            // both.
            if (_bcb.ExistName(TVItemType.SelectedValue, code_id, code_name, true))
            {
                Alert("已存在此名称,请重新输入！", this.Page);
                txtCodeName.Text = "";
                RegisterJs("OpenFrom();", this.Page);
                return;
            }

            // A positive affected-row count counts as success.
            if (_bcb.Insert(tbc) > 0)
            {
                Alert("增加成功!", this.Page);
            }
            else
            {
                Alert("增加失败!", this.Page);
            }
        }
        else//修改
        {
            string code_id = txtCodeID.Text;     //代码编码
            string code_name = txtCodeName.Text;      //代码名称
            string memo = txtMemo.Text;
            t_bd_base_code tbc = new t_bd_base_code();
            tbc.code_id = code_id;     //代码编码
            tbc.code_name = code_name;
            tbc.memo = memo;
            tbc.type_no = TVItemType.SelectedValue;
            // Edits skip the code-existence check because the code box is disabled while editing,
            // so the key stays the one loaded.
            if (code_name.Trim() == "")
            {
                Alert("请输入代码名称！", this.Page);
                RegisterJs("OpenFrom();", this.Page);
                return;
            }
            if (_bcb.ExistName(TVItemType.SelectedValue, code_id, code_name, false))
            {
                Alert("已存在此名称,请重新输入！", this.Page);
                txtCodeName.Text = "";
                RegisterJs("OpenFrom();", this.Page);
                return;
            }
            if (_bcb.Update(tbc) > 0)
            {
                Alert(" 修改成功!", this.Page);
            }
            else
            {
                Alert("修改失败!", this.Page);
            }
        }
        // With the add-again box checked, the form stays open, cleared and in insert mode,
        // repeating the GC length limit; otherwise it closes. The grid rebinds in both cases.
        if (chkInsert.Checked)
        {
            if (TVItemType.SelectedValue == "GC")        //计次类型限制编码长度
            {
                RegisterJs("OpenFrom();document.getElementById('" + txtCodeID.ClientID + "').maxLength=4;document.getElementById('" + txtCodeID.ClientID + "').minLength=1; ", this.Page);
            }
            else
            {
                RegisterJs("OpenFrom();", this.Page);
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
            RegisterJs("CloseFrom();", this.Page);
        }
        SetData();
    }


    /// <summary>
    /// 修改信息
    /// </summary>
    protected void btnModify_Click(object sender, EventArgs e)
    {
        // Runs after the grid link script or the modify button has put the code in hidClsNo. The
        // name and memo are reloaded from the database, overwriting the values the client filled
        // in.
        lbItemCls.Text = TVItemType.SelectedNode.Text;
        txtCodeID.Enabled = false; //修改的信息不能够编辑编码
        chkInsert.Enabled = false;//修改的信息保存是不能再增加
        chkInsert.Checked = false;
        txtCodeName.Focus();
        RegisterJs("OpenFrom();", this.Page);
        string code_id = hidClsNo.Text.ToString().Trim();
        // Expects at least one matching row; an empty table makes Rows[0] throw.
        DataTable dtcode = _bcb.SelectInfo(TVItemType.SelectedValue.ToString(), code_id);//获取该编码对应的信息
        txtCodeID.Text = code_id.Trim();
        txtCodeName.Text = dtcode.Rows[0]["code_name"].ToString();
        txtMemo.Text = dtcode.Rows[0]["memo"].ToString();
        //计次类型编码为0时备注不可修改，其他情况可以修改
        if (TVItemType.SelectedValue.ToString() == "GC" && txtCodeID.Text.Trim() == "0")
        {
            // In category GC the entry with code "0" keeps its memo read-only. Every other entry
            // re-enables it, which undoes the lock left by a previous edit.
            txtMemo.Enabled = false;
        }
        else
        {
            txtMemo.Enabled = true;
        }
    }

    /// <summary>
    /// 删除信息
    /// </summary>
    protected void btnDelete_Click(object sender, EventArgs e)
    {
        // The key comes from the grid selection, not from the code box.
        string code_id = hidClsNo.Text;
        if (code_id.Trim() == "")
        {
            Alert("请先选择再删除！", this.Page);
            return;
        }
        // A code still referenced by a plan is not deleted; the user must remove those plans
        // first.
        if (_sBll.IsJCTypeExistsInJiCiPlan(code_id))
        {
            Alert("此计次类型已定义了计次方案不能删除，请先删除相关的计次方案！", this.Page);
            return;
        }
        if (_bcb.Delete(TVItemType.SelectedValue, code_id) > 0)
        {
            Alert("删除成功！", this.Page);
        }
        else
        {
            Alert("删除失败！", this.Page);
        }
        // The selection is cleared whatever the result, so the next edit or delete needs a fresh
        // pick.
        hidClsNo.Text = "";
        SetData();
    }


    /// <summary>
    /// 返回
    /// </summary>
    protected void btnBack_Click(object sender, EventArgs e)
    {
        // Clears the key, code and name and closes the form without saving; the memo box is left
        // as is.
        hidClsNo.Text = "";
        txtCodeID.Text = "";
        txtCodeName.Text = "";
        RegisterJs("CloseFrom();", this.Page);
    }

    /// <summary>
    /// 列头显示设置
    /// </summary>
    protected void btnSet_Click(object sender, EventArgs e)
    {
        // Opens the column-settings window for this menu and operator, passing btnRefresh's client
        // id, whose click handler rebinds the grid.
        string menuId = Request.QueryString["menuId"].ToString();
        int type = 1;
        OpenColumnsSettingWindow(menuId, type, GVar.OperId, gvItemFabric, this.Page, btnRefresh.ClientID, "BasicCode");
    }

    /// <summary>
    /// 打印
    /// </summary>
    protected void btnPrint_Click(object sender, EventArgs e)
    {
        // Printing is refused when the grid is empty or the first cell of its data source is
        // blank, which this page treats as an empty list.
        if (gvItemFabric.RowCount == 0 || gvItemFabric.DtSource.Rows[0][0].ToString() == "")
        {
            Alert("当前列表无数据，不能打印！", this.Page);
            return;
        }

        // In demo or no-lock mode, printing is allowed only when the system value print_demo_use
        // is "1".
        if (GVar.IsDemo || GVar.IsNoneDog)
        {
            if (PubClass.GetSystemValue("print_demo_use") != "1")
            {
                ScriptManager.RegisterStartupScript(this, this.GetType(), "commprint", "<script>alert('演示版或无锁状态下,不支持打印功能！');</script>", false);
                return;
            }
        }

        CommReport printModel = new CommReport();
        string menuId = Request.QueryString["MenuId"].ToString();
        // Report parameters: the operator's name, the menu's name as the title, and an empty
        // search-time text.
        ReportParameter print_1 = new ReportParameter("inoper_id", GVar.OperName);
        ReportParameter print_2 = new ReportParameter("print_title", CommonBLL.GetMenuName(menuId).Trim());
        ReportParameter print_3 = new ReportParameter("searchTime", "");    //系统查询条件供打印使用
        ReportParameter[] parameters = new ReportParameter[]{ 
                   print_1,
                   print_2,
                   print_3
        };
        // A fresh paging model with GeAllData set fetches every code of the selected category, not
        // just the page shown.
        PagingBase page = new PagingBase();
        page.GeAllData = true;
        printModel.menuId = menuId;
        printModel.listDf = gvItemFabric.Columns;
        page = GetAllCode(page);
        printModel.rptParam = parameters;
        printModel.dtdata = page.ResultDt;
        // The model is kept in session under "pintQryData" and its data table as JSON in PrintObj.
        // The startup script Print() is registered last, so both are stored before the client runs
        // it.
        Session["pintQryData"] = printModel;
        PrintObj = ExtensonMethod.ToJson(printModel.dtdata);
        System.Web.UI.ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), "onrptprint", "<script>Print()</script>", false);
    }

    /// <summary>
    /// EnableSession is needed because PrintObj reads the HttpContext session. Returns the JSON of
    /// the last print in this session, or null if there was none.
    /// </summary>
    [WebMethod(EnableSession = true)]
    public static object GetPrintObj()
    {
        return PrintObj;
    }
}
