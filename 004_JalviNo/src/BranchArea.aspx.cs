/*
 * Manages a hierarchy of branch areas whose codes grow by two characters per level, shown as a
 * tree beside a paged grid with a pop-up form for adding and editing. BindTree and AddChilNode
 * rebuild the tree from BDBranchAreaBll, and the selected node plus the search box filter the grid
 * through FabricDataBind. Between postbacks hidClsNo carries the code loaded in the form: empty
 * means insert, filled means update, and grid links fill it before clicking btnModify. Save and
 * delete rebuild the tree around hidParentCls and rebind the grid. Printing stores the full result
 * as JSON in session, and GetPrintObj returns it.
 */
using System;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;
using EVMETOR.Common;
using EVMETOR.ISHOP4.MODEL;
using EVMETOR.ISHOP4.BLL;
using Microsoft.Reporting.WebForms;
using System.Drawing;
using System.Web;
using EVMETOR.WebControl;

public partial class ProCode_Bas_BranchArea : BasePage
{
    #region 自定义变量
    BDBaseCodeBll _bcb = new BDBaseCodeBll();
    /// <summary>
    /// Data access for branch areas; the tree, grid, save, modify and delete paths of this page all
    /// query or change areas through it.
    /// </summary>
    BDBranchAreaBll _bab = new BDBranchAreaBll();
    private static object PrintObj;
    CommReport objprint = new CommReport();
    SYSColumnsBll _objColumnBll = new SYSColumnsBll();
    #endregion

    protected System.Web.UI.UpdatePanel UpdatePanel1;
    protected System.Web.UI.HtmlControls.HtmlTable mainTB;
    protected System.Web.UI.WebControls.TreeView TVItemType;
    protected System.Web.UI.HtmlControls.HtmlButton btnInsert;
    protected System.Web.UI.HtmlControls.HtmlButton btnModify;
    protected System.Web.UI.HtmlControls.HtmlButton btnDelete;
    protected System.Web.UI.HtmlControls.HtmlButton btnSet;
    protected System.Web.UI.HtmlControls.HtmlButton btnPrint;
    /// <summary>
    /// Code of the area currently loaded in the form; an empty value makes btnSave_Click insert
    /// rather than update, and the client RunCheck for modify and delete looks at it by client id.
    /// </summary>
    protected System.Web.UI.WebControls.TextBox hidClsNo;
    /// <summary>
    /// Value of the tree node last selected, passed back to BindTree after a save or delete so the
    /// same branch is reselected and expanded.
    /// </summary>
    protected System.Web.UI.WebControls.TextBox hidParentCls;
    protected System.Web.UI.WebControls.TextBox txtQuery;
    protected System.Web.UI.WebControls.Button btnQuery;
    protected EVMETOR.WebControl.GridViewEx gvItemFabric;
    protected System.Web.UI.WebControls.Label lbParentNo;
    protected System.Web.UI.WebControls.TextBox txtCodeID;
    protected System.Web.UI.WebControls.TextBox txtCodeName;
    protected System.Web.UI.WebControls.TextBox txtMemo;
    protected System.Web.UI.WebControls.CheckBox chkInsert;
    protected System.Web.UI.WebControls.Button btnSave;
    protected System.Web.UI.WebControls.Button btnBack;
    protected System.Web.UI.WebControls.Label lbInfo;

    #region  事件
    protected void Page_Load(object sender, EventArgs e)
    {

        // The query box shows its placeholder text in silver and any real search text in black;
        // FabricDataBind and GetData treat the placeholder as an empty search.
        if (this.txtQuery.Text =="关键字可输入编码、名称进行查询")
        {
            this.txtQuery.ForeColor = System.Drawing.Color.Silver;
        } 
        else
        {
            this.txtQuery.ForeColor = System.Drawing.Color.Black;
        }

        // Client-side hooks and the first build of the tree and grid are set up only on the first
        // request, with no node selected.
        if (!IsPostBack)
        {
            this.btnSave.Attributes.Add("onclick", "if(!SaveCheck()) return false;");
            //在DIV上的按钮添加onkeydown事件 
            this.btnSave.Attributes.Add("onkeydown", "if(event.keyCode==13) {$('#" + this.btnSave.ClientID + "').click();}");

            // Modify and delete post back only when the client RunCheck accepts hidClsNo, and
            // delete also asks for confirmation first.
            this.btnModify.Attributes.Add("onclick", "if(!RunCheck('" + hidClsNo.ClientID + "')) return false;");
            this.btnDelete.Attributes.Add("onclick", "if(!RunCheck('" + hidClsNo.ClientID + "')){return false; } else if(!confirm('确认删除本条记录吗?')){return false;} ");

            // Enter in the query box clicks the query button and returns false, so the key itself
            // does not submit the form.
            this.txtQuery.Attributes.Add("onkeydown", "if(event.keyCode==13) {$('#" + this.btnQuery.ClientID + "').click();return false;}");
            BindTree("");
            this.SetData();
        }
        // These layout scripts are registered on every request, postbacks included.
        BasePage.RegisterJs2("divHegith", "SetDivHegith(2, '', 'divQuery');", this.Page);
        BasePage.RegisterJs2("divHegith2", "SetDivTreeHeightIn5();", this.Page);
        BasePage.RegisterJs2("", "SetHeader('div_RootHeader','ctl00_MPContent_gvItemFabric', 'SheetDetailDiv')", this.Page);
    }

    /// <summary>
    /// 绑定TreeView
    /// </summary>
    private void BindTree(String selNode)
    {
        // Rebuilds the tree under one root whose value is empty, so choosing the root filters by
        // no area; rows with an empty branch_cls_parent become top-level nodes and AddChilNode
        // fills in their descendants.
        this.TVItemType.Nodes.Clear();

        #region 查询语句

        System.Data.DataTable basefabric_dt = _bab.GetBranchAreaAll("");
        // A null table leaves the tree empty, without even the root node.
        if (basefabric_dt == null) return;
        #endregion

        #region 填写节点信息

        bool isSel = false;
        TreeNode fnode = new TreeNode("所有区域", "");                  //定义root根节点
        fnode.Expanded = true;            //根节点默认状态为展开状态

        foreach (DataRow dr in basefabric_dt.Rows)
        {
            TreeNode csnode = new TreeNode();
            if (dr["branch_cls_parent"].ToString().Trim().Equals(""))      //如果父类状态为空，则用此子节点作为父节点
            {
                csnode.Text = '[' + dr["branch_clsno"].ToString().Trim() + ']' + dr["branch_clsname"].ToString().Trim();
                csnode.Value = dr["branch_clsno"].ToString().Trim();
                if (dr["branch_clsno"].ToString().Trim().Equals(selNode)) { csnode.Selected = true; isSel = true; }
                AddChilNode(csnode, basefabric_dt,isSel, selNode);
                fnode.ChildNodes.Add(csnode);          //装载子节点到Tree对象上;
            }

            // A node is expanded when the selected code starts with its own code, so for selection
            // 010203 the top node 01 is opened.
            if (selNode.StartsWith(dr["branch_clsno"].ToString().Trim()))
            {
                csnode.Expanded = true;
            }
            else
            {
                csnode.Expanded = false;
            }

        }
        TVItemType.Nodes.Add(fnode);
        #endregion
    }

    /// <summary>
    /// Recursively adds the children of fnode; the dt argument is replaced by a fresh
    /// SelectByParentNo query for fnode's code, and rows are still kept only when branch_cls_parent
    /// equals that code.
    /// </summary>
    private void AddChilNode(TreeNode fnode, DataTable dt, bool hasSel, string selNode)           //添加子节点
    {
        dt = _bab.SelectByParentNo(fnode.Value);
        foreach (DataRow dr in dt.Rows)
        {
            if (fnode.Value.Equals(dr["branch_cls_parent"].ToString().Trim()))
            {
                TreeNode csnode = new TreeNode();
                csnode.Text = '[' + dr["branch_clsno"].ToString().Trim() + ']' + dr["branch_clsname"].ToString().Trim();
                csnode.Value = dr["branch_clsno"].ToString().Trim();
                if (dr["branch_clsno"].ToString().Trim().Equals(selNode)) { csnode.Selected = true; }
                // Recursing before the node is attached builds the subtree depth-first, with one
                // query per node.
                AddChilNode(csnode, dt, false, selNode);
                fnode.ChildNodes.Add(csnode);
                csnode.Expanded = false;
                // Opens an ancestor of the selection, or the selected node itself, when its code
                // is at most 12 characters (six two-character levels); for selection 01020304 this
                // opens 0102, 010203 and 01020304 here, while 01 is handled in BindTree.
                if (selNode.Trim() != "" && selNode.StartsWith(csnode.Value.Trim()) && csnode.Value.Trim().Length <= 12 )
                {
                    ///如果选择的是6级，则第1~5级要展开；
                    ///如果选择的是5级，则第1~4级要展开；
                    ///如果选择的是4级，则第1~3级要展开；
                    ///如果选择的是3级，则第1~2级要展开；
                    ///如果选择的是2级，则第1级要展开。
                    csnode.Expanded = true;
                }
                
            }

        }
    }

    protected void TVItem_clsno_SelectedNodeChanged(object sender, EventArgs e)
    {
        // Selecting a node clears any area loaded in the form, records the node's value as the
        // parent used by later tree rebuilds, and sends the grid back to its first page before
        // rebinding.
        hidClsNo.Text = "";
        if (TVItemType.SelectedNode.ChildNodes != null)
        {
            hidParentCls.Text = TVItemType.SelectedNode.Value;
        }
        else if (TVItemType.SelectedNode.Parent != null)
        {
            hidParentCls.Text = TVItemType.SelectedNode.Parent.Value;
        }
        gvItemFabric.CurrentPageIndex = 0;
        gvItemFabric.DataTableBing();
    }

    protected void gvItemFabric_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        // Each data row's code link becomes a javascript: URL that writes that row's branch_clsno
        // into hidClsNo and clicks btnModify, so btnModify_Click receives the code on postback.
        if (e.Row.RowType == DataControlRowType.DataRow)
        {
            string jsStr = @"  document.getElementById('" + hidClsNo.ClientID + "').value='" + (e.Row.DataItem as DataRowView)["branch_clsno"].ToString() + "';";
            jsStr += " document.all." + btnModify.ClientID + ".click();";
            int idex = gvItemFabric.GetColIndex("branch_clsno");
            // A negative column index skips the link wiring.
            if (idex >= 0)
            {
                (e.Row.Cells[idex].Controls[0] as HyperLink).NavigateUrl = "javascript:" + jsStr;
                (e.Row.Cells[idex].Controls[0] as HyperLink).Style.Add("text-decoration", "underline");
                (e.Row.Cells[idex].Controls[0] as HyperLink).Attributes.Add("onmouseover", "this.style.color='red';");
                (e.Row.Cells[idex].Controls[0] as HyperLink).Attributes.Add("onmouseout", "this.style.color='black';");
            }
        }
    }

    public void SetData()
    {
        this.gvItemFabric.DataTableBing();
    }

    protected void btnQuery_Click(object sender, EventArgs e)
    {
        this.SetData();
    }

    public void gvItemFabric_Bind()
    {
        // Column layout is loaded for the request's menuId and the current operator before the
        // paging model is read; FabricDataBind then fills the model and it is written back to the
        // grid.
        ColumnsSetting.GetSettings(Request["menuId"].Trim(), 1, BasePage.GVar.OperId, this.gvItemFabric);

        PagingBase pagingModel = ColumnsSetting.GetPagingModel(gvItemFabric);
        pagingModel = this.FabricDataBind(pagingModel);
        ColumnsSetting.SetPagingModel(pagingModel, gvItemFabric);
    }

    public EVMETOR.ISHOP4.MODEL.PagingBase FabricDataBind(EVMETOR.ISHOP4.MODEL.PagingBase pageModel)
    {
        string clsno = "";
        // With no selection, or with the root selected, whose value is empty, clsno stays empty.
        if (TVItemType.SelectedNode != null)
        {
            clsno = TVItemType.SelectedNode.Value.Trim();
        }
        string seach = this.txtQuery.Text.Trim().ToString();
        if (this.txtQuery.Text.Trim().ToString() == "关键字可输入编码、名称进行查询")
        {
            seach = "";
        }
        return _bab.GetBranchByID(seach, clsno, pageModel);
    }

    protected void btnSet_Click(object sender, EventArgs e)
    {
        string menuId = Request.QueryString["menuId"].ToString();
        int cuttype = 1;

        BasePage.OpenColumnsSettingWindow(menuId, cuttype, BasePage.GVar.OperId, gvItemFabric, this.Page, btnQuery.ClientID, "BranchArea");
    }

    protected void TVItemType_SelectedNodeChanged(object sender, EventArgs e)
    {
        SetData();
    }

    protected void btnInsert_Click(object sender, EventArgs e)
    {
        // The maximum depth is read from branch_cls_level with "3" passed as the second argument.
        // A selected code of length 2n sits at level n, and adding under it is refused once n
        // reaches the limit: with limit 3, selecting 0102 allows a new 010203, while selecting
        // 010203 is refused. A setting outside 1 to 6 matches none of these branches and adds no
        // depth check.
        string ParBranchLever = PubClass.GetSystemValue("branch_cls_level", "3");

        if (ParBranchLever == "6")
        {
            if (TVItemType.SelectedNode != null && TVItemType.SelectedNode.Value.Length >= 12)
            {
                Alert("目前系统设定无法新增6级以上区域!", this.Page);
                return;
            }
        }
        else if (ParBranchLever == "5")
        {
            if (TVItemType.SelectedNode != null && TVItemType.SelectedNode.Value.Length >= 10)
            {
                Alert("目前系统设定无法新增5级以上区域!", this.Page);
                return;
            }
        }
        else if (ParBranchLever == "4")
        {
            if (TVItemType.SelectedNode != null && TVItemType.SelectedNode.Value.Length >= 8)
            {
                Alert("目前系统设定无法新增4级以上区域!", this.Page);
                return;
            }
        }
        else if (ParBranchLever == "3")
        {
            if (TVItemType.SelectedNode != null && TVItemType.SelectedNode.Value.Length >= 6)
            {
                Alert("目前系统设定无法新增3级以上区域!", this.Page);
                return;
            }
        }
        else if (ParBranchLever == "2")
        {
            if (TVItemType.SelectedNode != null && !String.IsNullOrEmpty(TVItemType.SelectedNode.Value) && TVItemType.SelectedNode.Value.Length >= 4)
            {
                Alert("目前系统设定无法新增2级以上区域!", this.Page);
                return;
            }
        }
        else if (ParBranchLever == "1")
        {
            // At level 1 only the root, with its empty value, or no selection at all can receive a
            // new area.
            if (TVItemType.SelectedNode != null && !String.IsNullOrEmpty(TVItemType.SelectedNode.Value))
            {
                Alert("目前系统设定无法新增1级以上区域!", this.Page);
                return;
            }
        }

        //将页面各控件设置为空
        if (TVItemType.SelectedNode == null || string.IsNullOrEmpty(this.TVItemType.SelectedNode.Value))
        {
            // The parent label shows the root text when a top-level area is being added;
            // btnSave_Click turns that text back into an empty parent code.
            this.lbParentNo.Text = "所有区域";
        }
        else
        {
            this.lbParentNo.Text = this.TVItemType.SelectedNode.Value;
        }
        this.txtCodeID.Text = "";
        this.txtCodeName.Text = "";
        this.txtCodeID.Enabled = true;               //设置为可编辑
        this.txtMemo.Text = "";
        this.chkInsert.Enabled = true;
        // Clearing hidClsNo puts the form into insert mode for btnSave_Click.
        hidClsNo.Text = "";

        txtCodeID.Focus();

        BasePage.RegisterJs("OpenFrom();", this.Page);
    }

    protected void btnSave_Click(object sender, EventArgs e)
    {
        string strMessage = string.Empty;
        // Insert path: the stored code is the parent code followed by the two characters typed,
        // upper-cased; for example parent 01 and input ab give code 01AB with parent 01.
        if (hidClsNo.Text == "")
        {
            string mClsParentNo = this.lbParentNo.Text.ToString().Trim();
            string mClsNo = this.txtCodeID.Text.Trim();
            string mClsName = this.txtCodeName.Text;
            string mMemo = this.txtMemo.Text;
            if (mClsParentNo.ToString().Trim() == "所有区域")
            {
                mClsParentNo = "";
            }

            t_bd_branch_area objBranchAreaInfo = new t_bd_branch_area();
            objBranchAreaInfo.branch_clsno = mClsParentNo + mClsNo;    //给MODEL类赋值
            objBranchAreaInfo.branch_clsname = mClsName;
            objBranchAreaInfo.branch_cls_parent = mClsParentNo;
            objBranchAreaInfo.branch_clsno = objBranchAreaInfo.branch_clsno.ToUpper();
            objBranchAreaInfo.branch_cls_parent = objBranchAreaInfo.branch_cls_parent.ToUpper();

            // Checks run in this order: name present, code exactly two characters, code unused,
            // name unused; each failure alerts, reopens the form through OpenFrom and leaves
            // without saving.
            if (mClsName.Trim() == "")
            {
                Alert("请输入区域名称！", this.Page);
                BasePage.RegisterJs("OpenFrom();", this.Page);
                return;
            }

            if (mClsNo.Length != 2)
            {
                Alert("请输入两位的区域编码！", this.Page);
                BasePage.RegisterJs("OpenFrom();", this.Page);
                txtCodeID.Focus();
                return;
            }

            if (_bab.Exists(objBranchAreaInfo.branch_clsno, "B"))
            {
                Alert("已存在此区域编码,请重新输入！", this.Page);
                txtCodeID.Text = "";
                txtCodeID.Focus();
                BasePage.RegisterJs("OpenFrom();", this.Page);
                return;
            }

            if (_bab.ExistsBranchClsName(mClsName, objBranchAreaInfo.branch_clsno))
            {
                Alert("已存在此区域名称,请重新输入！", this.Page);
                txtCodeName.Text = "";
                txtCodeName.Focus();
                BasePage.RegisterJs("OpenFrom();", this.Page);
                return;
            }

            if (_bab.Insert(objBranchAreaInfo) > 0)
            {
                // The tree is rebuilt around hidParentCls so the branch being worked on stays
                // selected and expanded, then the grid is rebound.
                BindTree(hidParentCls.Text.Trim());
                strMessage = " 区域信息增加成功!";
                this.SetData();
            }
            else
            {
                strMessage = " 区域信息增加失败!";
            }

        }
        else
        {
            // Update path: txtCodeID was disabled by btnModify_Click and holds the full existing
            // code, so no code checks run and only the name is validated before Update.
            string mClsParentNo = this.lbParentNo.Text.ToString().Trim();
            string mClsNo = this.txtCodeID.Text;
            string mClsName = this.txtCodeName.Text;
            string mMemo = this.txtMemo.Text;
            if (mClsParentNo == "所有区域")
            {
                mClsParentNo = "";
            }

            t_bd_branch_area objBranchAreaInfo = new t_bd_branch_area();
            objBranchAreaInfo.branch_clsno = mClsNo;    //给MODEL类赋值
            objBranchAreaInfo.branch_clsname = mClsName;
            objBranchAreaInfo.branch_cls_parent = mClsParentNo;

            if (mClsName.Trim() == "")
            {
                Alert("请输入区域名称！", this.Page);
                BasePage.RegisterJs("OpenFrom();", this.Page);
                return;
            }

            if (_bab.ExistsBranchClsName(mClsName, mClsNo))
            {
                Alert("已存在此区域名称,请重新输入！", this.Page);
                txtCodeName.Text = "";
                txtCodeName.Focus();
                BasePage.RegisterJs("OpenFrom();", this.Page);
                return;
            }

            if (_bab.Update(objBranchAreaInfo) > 0)
            {
                BindTree(hidParentCls.Text.Trim());
                strMessage = " 区域信息修改成功!";
                this.SetData();
            }
            else
            {
                strMessage = " 区域信息修改失败!";
            }

            this.txtCodeName.Focus();
        }

        // With chkInsert ticked the form stays open and is emptied for another entry, hidClsNo
        // included so the next save inserts; otherwise the form is closed. Validation failures
        // return earlier and never reach this step.
        if (chkInsert.Checked)
        {
            BasePage.RegisterJs("OpenFrom();", this.Page);
            txtCodeID.Text = "";
            txtCodeID.Enabled = true;
            txtCodeName.Text = "";
            hidClsNo.Text = "";
            txtMemo.Text = "";
            chkInsert.Checked = true;
            txtCodeID.Focus();
        }
        else
        {
            BasePage.RegisterJs("CloseFrom();", this.Page);
        }
        if (!string.IsNullOrEmpty(strMessage))
        {
            Alert(strMessage, this.Page);
        }

    }

    protected void btnModify_Click(object sender, EventArgs e)
    {

        // hidClsNo must name an existing area, set by the grid link, because Rows[0] is read
        // without a row count check.
        string strClsNo_Par = hidClsNo.Text.Trim();
        DataTable dtBranchArea = _bab.GetBranchClsInfo(strClsNo_Par);

        this.txtCodeName.Text = "";

        this.txtCodeID.Text = dtBranchArea.Rows[0]["branch_clsno"].ToString();
        this.txtCodeName.Text = dtBranchArea.Rows[0]["branch_clsname"].ToString();



        if (dtBranchArea.Rows[0]["branch_cls_parent"].ToString().Trim() != "")
        {
            this.lbParentNo.Text = dtBranchArea.Rows[0]["branch_cls_parent"].ToString().Trim();
        }
        else
        {
            this.lbParentNo.Text = "所有区域";
        }

        // Editing locks the code and the keep-adding option, since the update path keeps the
        // existing code.
        this.txtCodeID.Enabled = false;
        this.chkInsert.Checked = false;
        this.chkInsert.Enabled = false;

        txtCodeName.Focus();

        BasePage.RegisterJs("OpenFrom();", this.Page);
    }

    protected void btnDelete_Click(object sender, EventArgs e)
    {
        // Deletion is refused while warehouses found by GetBranchByareaNo or any sub-areas refer
        // to the code; each exit clears hidClsNo so the page no longer points at that area.
        string mClsno = hidClsNo.Text;
        if (string.IsNullOrEmpty(mClsno)) return;

        //查询主仓库表看是否存在该区域编码的记录
        if (_bab.GetBranchByareaNo(mClsno).Rows.Count > 0)
        {
            BasePage.Alert("该区域下存在仓库信息，不允许删除！", this.Page);
            hidClsNo.Text = "";
            return;
        }

        if (_bab.IsHaveSubCls(mClsno))
        {
            BasePage.Alert("该区域下存在子区域信息，请先删除子区域信后再删除！", this.Page);
            hidClsNo.Text = "";
            return;
        }

        if (_bab.Delete(mClsno,"B") > 0)
        {
            BasePage.Alert("删除成功！", this.Page);
        }
        else
        {
            BasePage.Alert("删除失败！", this.Page);
        }
        hidClsNo.Text = "";
        // Tree and grid are rebuilt whether or not Delete reported a changed row.
        BindTree(hidParentCls.Text.Trim());
        this.SetData();
    }

    protected void btnBack_Click(object sender, EventArgs e)
    {
        // Closing the form drops the loaded code and inputs so the next opening starts empty.
        this.hidClsNo.Text = "";
        this.txtCodeID.Text = "";
        this.txtCodeName.Text = "";
        BasePage.RegisterJs("CloseFrom();", this.Page);
    }
    #endregion

    #region 打印
    /// <summary>
    /// Unpaged list filtered only by the search text, so unlike FabricDataBind it ignores the tree
    /// selection.
    /// </summary>
    public DataTable GetData()
    {
        //查询条件
        string seach = this.txtQuery.Text.Trim().ToString();
        if (this.txtQuery.Text.Trim().ToString() == "关键字可输入编码、名称进行查询")
        {
            seach = "";
        }
        return this._bab.GetBranch(seach);
    }

    /// <summary>
    /// 打印
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void btnPrint_Click(object sender, EventArgs e)
    {

        // Printing needs at least one grid row; when GVar.IsDemo or GVar.IsNoneDog is set, it also
        // needs the system value print_demo_use to equal 1.
        if (gvItemFabric.RowCount == 0)
        {
            BasePage.Alert("当前列表无数据，不能打印！", this.Page);
            return;
        }
        //演示版判断
        if (GVar.IsDemo || GVar.IsNoneDog)
        {
            if (PubClass.GetSystemValue("print_demo_use") != "1")
            {
                ScriptManager.RegisterStartupScript(this, this.GetType(), "commprint", "<script>alert('演示版或无锁状态下,不支持打印功能！');</script>", false);
                return;
            }
        }
        CommReport printObj = new CommReport();
        //设置参数

        string menuId = Request.QueryString["MenuId"].ToString(); //菜单id
        ReportParameter parm1 = new ReportParameter("inoper_id", GVar.OperName); //打印操作人
        ReportParameter parm2 = new ReportParameter("print_title", CommonBLL.GetMenuName(menuId).Trim());   //打印标题
        ReportParameter parm3 = new ReportParameter("searchTime", "");//显示时间
        //------参数对像复制
        ReportParameter[] parmlst ={ parm1, parm2, parm3 };

        // A new PagingBase with GeAllData set is passed instead of the grid's paging model, while
        // the tree selection and search text still apply through FabricDataBind.
        EVMETOR.ISHOP4.MODEL.PagingBase page = new PagingBase();
        page.GeAllData = true;

        printObj.menuId = menuId;
        printObj.listDf = ((GridView)this.gvItemFabric).Columns;
        printObj.rptParam = parmlst;
        printObj.dtdata = this.FabricDataBind(page).ResultDt;
        // Only the result table, as JSON, goes into session under PrintObj; the client Print()
        // script is then started, and GetPrintObj hands that stored value back.
        Session["PrintObj"] = (printObj.dtdata).ToJson();

        ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), "onrptprint", "<script>Print();</script>", false);
    }

    [System.Web.Services.WebMethod(EnableSession = true)]
    public static object GetPrintObj()
    {
        // Returns null when there is no current request or session; otherwise whatever
        // btnPrint_Click last stored under PrintObj for this session, which is null if nothing was
        // stored.
        HttpContext context = HttpContext.Current;
        if (context == null || context.Session == null)
        {
            return null;
        }
        return context.Session["PrintObj"];
    }
    #endregion
}
