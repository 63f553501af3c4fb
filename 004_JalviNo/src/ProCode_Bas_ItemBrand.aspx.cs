/*
 * Maintains a tree of brands next to a paged grid, with a modal panel for adding or editing one
 * brand. A brand's code is its parent's code followed by its own segment, so the length of a code
 * gives its depth, and that depth drives both tree expansion and the level limits on insert.
 * Hidden text boxes carry state between postbacks: hidClsNo holds the brand picked in the grid,
 * and an empty value makes a save insert instead of update; hidParentCls names the node to
 * reselect when the tree is rebuilt. Print keeps every matching row as JSON in session for a page
 * method to return, and export turns the grid's columns into a string-typed table before writing
 * an .xls file.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using JalviNo.CalteNo.Common;
using EVMETOR.WebControl;
using EVMETOR.ISHOP4.BLL;
using EVMETOR.Common;
using EVMETOR.ISHOP4.MODEL;

public partial class ProCode_Bas_ItemBrand : BasePage
{
    private EVMETOR.ISHOP4.BLL.BDBaseCodeBll _bcb = new EVMETOR.ISHOP4.BLL.BDBaseCodeBll();
    /// <summary>
    /// _brd handles only the delete path (reference check, child check, delete), while _bdb handles
    /// the tree, grid, lookup and save queries.
    /// </summary>
    private EVMETOR.ISHOP4.BLL.BDItemBrandBll _brd = new EVMETOR.ISHOP4.BLL.BDItemBrandBll();
    private EVMETOR.ISHOP4.BLL.BDItemBrandBll _bdb = new EVMETOR.ISHOP4.BLL.BDItemBrandBll();
    /// <summary>
    /// Static only so the static page method GetPrintObj can reach it; the value itself lives in
    /// the current user's session, so users do not see each other's print data.
    /// </summary>
    private static object PrintObj
    {
        get { return HttpContext.Current.Session["PrintObj"]; }
        set { HttpContext.Current.Session["PrintObj"] = value; }
    }
    private CommReport objprint = new CommReport();
    private EVMETOR.ISHOP4.BLL.SYSColumnsBll _objColumnBll =
            new EVMETOR.ISHOP4.BLL.SYSColumnsBll();
    /// <summary>
    /// Looks up the licence type tied to a brand, so that a new child brand inherits its parent's
    /// licence type.
    /// </summary>
    EVMETOR.ISHOP4.BLL.BDItemLicenceTypeBll _lic = new EVMETOR.ISHOP4.BLL.BDItemLicenceTypeBll();

    /// <summary>
    /// Runs on every request: it colours the keyword box, wires client handlers and binds data on
    /// first load only, then re-registers layout scripts each time.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        // The box holds the hint text until the user types, so the hint is shown in silver and
        // real input in black.
        if (txtQuery.Text == "关键字可输入编码、名称进行查询")
        {
            txtQuery.ForeColor = System.Drawing.Color.Silver;
        }
        else
        {
            txtQuery.ForeColor = System.Drawing.Color.Black;
        }
        if (!IsPostBack)
        {
            // Enter in the keyword box clicks the query button, and returning false stops the
            // browser's own form submit.
            txtQuery.Attributes.Add("onkeydown", "if(event.keyCode==13) {$('#" + btnQuery.ClientID + "').click();return false; }");
            // The save postback goes ahead only when the client-side SaveCheckBrand returns true.
            btnSave.Attributes.Add("onclick", "if(!SaveCheckBrand()) return false;");
            // hidClsNo's client id is handed to RunCheck, which decides whether the modify
            // postback may go ahead.
            btnModify.Attributes.Add("onclick", "if(!RunCheck('" + hidClsNo.ClientID + "')) return false;");
            // After the check and a confirm dialog, the handler posts back itself through
            // __doPostBack with the button's unique name, then returns false so the normal click
            // does not post a second time.
            btnDelete.Attributes.Add("onclick", "if(!RunCheck('" + hidClsNo.ClientID + "')){return false; } else  {if(!confirm('确认删除此品牌？')){return false;}else { __doPostBack('ctl00$MPContent$btnDelete',''); }} return false; ");
            // Enter on the save button clicks it, then focuses the code box, or the name box when
            // focusing the code box throws.
            btnSave.Attributes.Add("onkeydown", "if(event.keyCode==13){$('#" + btnSave.ClientID + "').click();try{document.all." + txtCodeID.ClientID + ".focus();}catch(e){document.all." + txtCodeName.ClientID + ".focus();}}");

            BindTree("");
            // SetData builds the tree again with hidParentCls as the selection and binds the grid
            // from page one.
            SetData();

            // ComPage=1 marks the page as opened from another page, so the delete, print,
            // column-setting and return buttons are hidden.
            if (EVMETOR.Common.SIString.TryStr(Request.QueryString["ComPage"]).Trim() == "1")
            {
                btnDelete.Visible = false;
                btnPrint.Visible = false;
                btnSet.Visible = false;
                btnReturn.Visible = false;
            }
        }
        // These scripts are registered outside the IsPostBack check, so div sizing and the fixed
        // grid header are set up again after every postback.
        RegisterJs2("divHegith", "SetDivHegith(2, '', 'divQuery');SetDivTreeHeightIn5();selectText();", this.Page);
        RegisterJs2("", "SetHeader('div_RootHeader','ctl00_MPContent_gvItemFabric', 'SheetDetailDiv')", this.Page);
    }
    /// <summary>
    /// Clears and rebuilds the whole tree: a root node with an empty value, top-level brands under
    /// it, and each brand's descendants filled in by AddChilNode; selNode picks the node to select
    /// and expand.
    /// </summary>
    private void BindTree(string selNode)
    {
        TVItemType.Nodes.Clear();
        DataTable dt;
        // Grant type "0" loads the brands granted to the current operator; any other value filters
        // by the brand grant list in GVar.
        if (GVar.DataGrantType == "0")
        {
            dt = _bdb.SelectBrandByOperDataGrant(GVar.OperId);
        }
        else
        {
            dt = _bdb.SelectBrandList(GVar.ItemBrandDataGrant, "");
        }
        // Records whether a top-level brand matched selNode; when none did, the root node is
        // marked selected at the end.
        bool hasSel = false;
        if (dt != null)
        {
            TreeNode allNode = new TreeNode("所有品牌", "");
            allNode.Expanded = true;
            foreach (DataRow row in dt.Rows)
            {
                TreeNode fnode = new TreeNode();
                // Only rows with an empty brand_parent become top-level nodes here; deeper rows
                // are loaded through AddChilNode.
                if (row["brand_parent"].ToString().Trim().Equals(""))
                {
                    fnode.Text = "[" + row["item_brand"].ToString().Trim() + "]" + row["item_brandname"].ToString().Trim();
                    fnode.Value = row["item_brand"].ToString().Trim();
                    if (row["item_brand"].ToString().Trim().Equals(selNode))
                    {
                        fnode.Selected = true;
                        hasSel = true;
                    }
                    AddChilNode(fnode, dt, hasSel, selNode);
                    allNode.ChildNodes.Add(fnode);
                }
                // Child codes begin with the parent's code, so a prefix test finds the ancestors
                // of the selection: selNode "0102" starts with "01", so brand "01" opens.
                if (selNode.StartsWith(row["item_brand"].ToString().Trim()))
                {
                    fnode.Expanded = true;
                }
                else
                {
                    fnode.Expanded = false;
                }
            }
            // An empty selNode never matches a brand code, so the root node ends up selected on
            // first load.
            allNode.Selected = !hasSel;
            TVItemType.Nodes.Add(allNode);
        }
    }
    /// <summary>
    /// Loads the children of fnode with one database query per node and recurses into each child,
    /// so the depth of recursion follows the depth of the codes.
    /// </summary>
    private void AddChilNode(TreeNode fnode, DataTable dt, bool hasSel, string selNode)
    {
        // The dt argument is replaced by a fresh query for the rows whose parent is fnode's code.
        dt = _bdb.SelectByParentNo(fnode.Value);
        TreeNode leafNode;
        foreach (DataRow dr in dt.Rows)
        {
            // Only rows whose brand_parent equals this node's code are attached to it.
            if (fnode.Value.Equals(dr["brand_parent"].ToString().Trim()))
            {
                leafNode = new TreeNode();
                leafNode.Text = "[" + dr["item_brand"].ToString().Trim() + "]" + dr["item_brandname"].ToString().Trim();
                leafNode.Value = dr["item_brand"].ToString().Trim();
                if (dr["item_brand"].ToString().Trim().Equals(selNode))
                {
                    leafNode.Selected = true;
                }
                // Fills the child's own subtree before adding the child to fnode.
                AddChilNode(leafNode, dt, false, selNode);
                fnode.ChildNodes.Add(leafNode);
                leafNode.Expanded = false;
                // Opens an intermediate node only when a six-character code is selected: selNode
                // "010203" opens "0102", which starts it and has four characters, but not
                // "010203", which has six.
                if (selNode.Trim() != "" && selNode.StartsWith(leafNode.Value.Trim()) && leafNode.Value.Trim().Length <= 4 && selNode.Trim().Length == 6)
                {
                    leafNode.Expanded = true;
                }
            }
        }
    }

    #region 重新绑定
    /// <summary>
    /// 重新绑定
    /// </summary>
    public void SetData()
    {
        // Rebuilds the tree around hidParentCls, then moves the grid back to page one so that a
        // new filter cannot leave it on a page past the end of the results.
        BindTree(hidParentCls.Text.Trim());
        gvItemFabric.CurrentPageIndex = 0;
        gvItemFabric.DataTableBing();
    }

    /// <summary>
    /// 从数据库中查询出要绑定到GridView中的数据。
    /// </summary>
    /// <returns></returns>
    public DataTable GetDataBind()
    {
        DataTable dt = null;

        // Returns the keyword search through SelectBrand1 without paging or a tree filter; the
        // hint text counts as an empty keyword.
        string qry = txtQuery.Text.Trim().ToString();
        if (txtQuery.Text.Trim().ToString() == "关键字可输入编码、名称进行查询")
        {
            qry = "";
        }
        dt = _bdb.SelectBrand1(qry);
        return dt;
    }
    #endregion
    #region 绑定取消选择及品牌ID都超链接
    /// <summary>
    /// 在GridView的RowCreate的时候，设置品牌编码列的超链接
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void gvItemCls_gvItemFabric(object sender, GridViewRowEventArgs e)
    {
        // For each data row, turns the brand-code cell into a javascript link that writes the
        // row's code into hidClsNo and clicks btnModify, so clicking a code opens the edit panel.
        if (e.Row.RowType == DataControlRowType.DataRow)
        {
            string isSelected = "  document.getElementById('" + hidClsNo.ClientID + "').value='"
                + ((DataRowView)e.Row.DataItem)["item_brand"].ToString().Trim() + "';";
            isSelected += " document.all." + btnModify.ClientID + ".click();";

            // The link is set up only for a non-negative column index; the cell's first control is
            // cast to HyperLink.
            int colIndex = gvItemFabric.GetColIndex("item_brand");
            if (colIndex >= 0)
            {
                ((HyperLink)e.Row.Cells[colIndex].Controls[0]).NavigateUrl = "javascript:" + isSelected;
                ((HyperLink)e.Row.Cells[colIndex].Controls[0]).Style.Add("text-decoration", "underline");
                ((HyperLink)e.Row.Cells[colIndex].Controls[0]).Attributes.Add("onmouseover", "this.style.color='red';");
                ((HyperLink)e.Row.Cells[colIndex].Controls[0]).Attributes.Add("onmouseout", "this.style.color='black';");
            }
        }
    }
    #endregion

    public void gvItemFabric_Bind()
    {
        // Applies the operator's saved column layout for this menu to the grid, reads its paging
        // model, fills the model through BrandDataBind, and writes it back so the grid shows that
        // page.
        ColumnsSetting.GetSettings(Request["menuId"].Trim(), 1, GVar.OperId, gvItemFabric);   //绑定列数据
        EVMETOR.ISHOP4.MODEL.PagingBase pm = ColumnsSetting.GetPagingModel(gvItemFabric);
        pm = BrandDataBind(pm);  //分页数据绑定
        ColumnsSetting.SetPagingModel(pm, gvItemFabric);
    }

    /// <summary>
    /// 绑定查询
    /// </summary>
    /// <param name="pageModel"></param>
    /// <returns></returns>
    public EVMETOR.ISHOP4.MODEL.PagingBase BrandDataBind(EVMETOR.ISHOP4.MODEL.PagingBase pageModel)
    {   
        // Sends the keyword (the hint text counts as empty) and the selected node's code to
        // SelectBrand; the root node's value is empty, so choosing it passes an empty tree filter.
        string treeNodeValue = "";
        string qry = txtQuery.Text.Trim().ToString();
        if (txtQuery.Text.Trim().ToString() == "关键字可输入编码、名称进行查询")
        {
            qry = "";
        }

        if (TVItemType.SelectedNode != null)
        {
            treeNodeValue = TVItemType.SelectedNode.Value.Trim();
        }

        // Print and export pass a model with GeAllData set, so this same query returns every
        // matching row instead of one page.
        pageModel = _bdb.SelectBrand(qry, pageModel, treeNodeValue);

        return pageModel;
    }

    #region 选择查询事件
    /// <summary>
    /// 查询
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void btnQuery_Click(object sender, EventArgs e)
    {
        // Rebuilds the tree from hidParentCls and refreshes the grid from its first page.
        SetData();
    }
    #endregion

    #region 点击树型结构事件
    /// <summary>
    /// 树型结构
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void TVItemType_SelectedNodeChanged(object sender, EventArgs e)
    {
        // BindTree clears every node and reselects from hidParentCls, so the selection after this
        // postback follows that field and not the node object that raised the event.
        SetData();       
    }
    #endregion

    /// <summary>
    /// Opens the panel to add a child under the selected node, but first checks how deep a new
    /// brand may go; each level adds two characters, so the parent's code length gives the parent's
    /// level.
    /// </summary>
    protected void btnInsert_Click(object sender, EventArgs e)
    {
        // Twelve characters is six two-character levels, so a parent longer than that is refused
        // no matter what the level setting says.
        if (
            TVItemType.SelectedNode != null && TVItemType.SelectedNode.Value.Length > 12)
        {
            Alert("目前系统设定无法新增6级及以下品牌！", this.Page);
            return;
        }

        // When top-level codes use six characters, only top-level brands may be added, so any
        // selected brand with a code blocks the insert.
        string level = PubClass.GetSystemValue("brand_one_level_6bit", "0"); // 品牌设置一级采用6位编码 0否 1是
        if ("1".Equals(level) && !string.IsNullOrEmpty(TVItemType.SelectedNode.Value))
        {
            Alert("目前系统设定无法新增1级以下品牌!", this.Page);
            return;
        }
        if ("1".Equals(level))
        {
            // The client-side length limit (6 or 2) matches the length checks that btnSave_Click
            // makes on the server.
            txtCodeID.Attributes.Add("onkeyup", "validateInputValue(this,'');toUpperCase(this,'');limitLength(this,6)");
        }
        else
        {
            txtCodeID.Attributes.Add("onkeyup", "validateInputValue(this,'');toUpperCase(this,'');limitLength(this,2)");
        }
        
        // item_brand_level品牌级数 1级/2级/3级/4级/5级/6级（含6级）
        string maxBrandLevelStr = PubClass.GetSystemValue("item_brand_level", "3");
        // A limit of N levels allows a parent of at most 2*(N-1) characters; with the default "3",
        // parent "0102" (4) may take a child, but "010203" (6) is refused.
        if (maxBrandLevelStr == "6")
        {
            if (TVItemType.SelectedNode != null && TVItemType.SelectedNode.Value.Length > 10)
            {
                Alert("目前系统设定无法新增6级及以下品牌!", this.Page);
                return;
            }
        }
        else if (maxBrandLevelStr == "5")
        {
            if (TVItemType.SelectedNode != null && TVItemType.SelectedNode.Value.Length > 8)
            {
                Alert("目前系统设定无法新增5级及以下品牌!", this.Page);
                return;
            }
        }
        else if (maxBrandLevelStr == "4")
        {
            if (TVItemType.SelectedNode != null && TVItemType.SelectedNode.Value.Length > 6)
            {
                Alert("目前系统设定无法新增4级及以下品牌!", this.Page);
                return;
            }
        }
        else if (maxBrandLevelStr == "3")
        {
            if (TVItemType.SelectedNode != null && TVItemType.SelectedNode.Value.Length > 4)
            {
                Alert("目前系统设定无法新增3级及以下品牌!", this.Page);
                return;
            }
        }
        else if (maxBrandLevelStr == "2")
        {
            if (!string.IsNullOrEmpty(TVItemType.SelectedNode.Value) && TVItemType.SelectedNode.Value.Length > 2)
            {
                Alert("目前系统设定无法新增2级及以下品牌!", this.Page);
                return;
            }
        }
        else if (maxBrandLevelStr == "1")
        {
            if (!string.IsNullOrEmpty(TVItemType.SelectedNode.Value))
            {
                Alert("目前系统设定无法新增1级以下品牌!", this.Page);
                return;
            }
        }
        
        // A top-level brand gets an editable, blank licence type; a child brand takes its parent's
        // licence type, which is then locked. lbItemCls is read back by btnSave_Click as the
        // parent prefix.
        if (TVItemType.SelectedNode == null || string.IsNullOrEmpty(TVItemType.SelectedNode.Value))
        {
            lbItemCls.Text = "所有品牌";
            txtLic.ctlEnabled = true;
            txtLic.objTextShow.Text = "";
            txtLic.objNo.Text = "";
            txtLic.objName.Text = "";
            
        }
        else
        {
            lbItemCls.Text = TVItemType.SelectedNode.Value;
            txtLic.ctlEnabled = false;
            txtLic.objTextShow.Text = "";
            txtLic.objNo.Text = "";
            txtLic.objName.Text = "";
            EVMETOR.ISHOP4.MODEL.t_bd_licence_type licence = _lic.GetLicenceTypeByBrand(lbItemCls.Text);
            txtLic.objNo.Text = licence.type_no;
            txtLic.objName.Text = licence.type_name;
            txtLic.objTextShow.Text = txtLic.objNo.Text.Length == 0 ? "" : string.Format("[{0}]{1}", txtLic.objNo.Text, txtLic.objName.Text);
        }
        // Puts the panel into insert mode: an empty hidClsNo is what sends btnSave_Click down its
        // insert branch.
        lblClsTitle.Text = "品牌新增";
        txtCodeID.Text = "";
        txtCodeName.Text = "";
        txtcomp_rate.Text = "0.00";
        hidClsNo.Text = "";
        txtCodeID.Enabled = true;
        chkInsert.Checked = true;
        chkInsert.Enabled = true;
        txtCodeID.Focus();
        RegisterJs("openDiv('" + pnlInsert.ClientID + "');", this.Page);
    }

    /// <summary>
    /// Inserts when hidClsNo is empty and updates otherwise. Either way it then keeps the panel
    /// open for another entry or closes it, and refreshes the tree and grid.
    /// </summary>
    protected void btnSave_Click(object sender, EventArgs e)
    {

        if (hidClsNo.Text == "")//新增
        {
            //父
            string parentcls = lbItemCls.Text.ToString().Trim() == "所有品牌" ? "" : lbItemCls.Text.ToString().Trim();
            // The label shows "所有品牌" when there is no parent, so that text is turned into an empty
            // parent code.
            string itemcls = txtCodeID.Text.Trim();
            string itemname = txtCodeName.Text.Trim();
            string comp_rate = txtcomp_rate.Text;
            string licence_type = txtLic.objNo.Text.Trim();

            EVMETOR.ISHOP4.MODEL.t_bd_item_brand td = new EVMETOR.ISHOP4.MODEL.t_bd_item_brand();
            // The full code is the parent code plus the upper-cased segment, so parent "01" with
            // input "ab" gives "01AB".
            td.item_brand = parentcls + itemcls.ToUpper();
            td.item_brandname = itemname;
            td.brand_parent = parentcls;
            td.comp_rate = EVMETOR.Common.SIString.TryDec(comp_rate);
            td.licence_type = licence_type;
            // Every failed check removes the BigDiv overlay and reopens the panel, so the user
            // stays in the form with the entered values.
            if (txtCodeName.Text.Trim() == "")
            {
                Alert("品牌名称不能为空！", this.Page);
                RegisterJs("$('#BigDiv').remove();openDiv('" + pnlInsert.ClientID + "');", this.Page);
                return;
            }

            // In six-character mode only an upper length of 6 is checked; otherwise the segment
            // must be exactly two characters.
            string level = PubClass.GetSystemValue("brand_one_level_6bit", "0"); // 品牌设置一级采用6位编码 0否 1是
            if ("1".Equals(level))
            {
                if (itemcls.Length > 6)
                {
                    Alert("品牌编码不能超过6位！", this.Page);
                    RegisterJs("$('#BigDiv').remove();openDiv('" + pnlInsert.ClientID + "');", this.Page);
                    txtCodeID.Focus();
                    return;
                }
            }
            else
            {
                if (itemcls.Length < 2)
                {
                    Alert("品牌编码需为2位编码！", this.Page);
                    RegisterJs("$('#BigDiv').remove();openDiv('" + pnlInsert.ClientID + "');", this.Page);
                    txtCodeID.Focus();
                    return;
                }
                if (itemcls.Length > 2)
                {
                    Alert("品牌编码不能超过2位！", this.Page);
                    RegisterJs("$('#BigDiv').remove();openDiv('" + pnlInsert.ClientID + "');", this.Page);
                    txtCodeID.Focus();
                    return;
                }
            }

            // Uniqueness is checked on the full code, parent prefix included.
            if (_bdb.Exists(td.item_brand))
            {
                Alert("已存在此品牌编码,请重新输入！", this.Page);
                txtCodeID.Text = "";
                RegisterJs("$('#BigDiv').remove();openDiv('" + pnlInsert.ClientID + "');", this.Page);
                return;
            }

            // The name check receives the brand's own code together with the name.
            if (_bdb.ExistsBrandName(itemname, td.item_brand))
            {
                Alert("已存在此品牌名称，清重新输入！", this.Page);
                txtCodeName.Text = "";
                txtCodeName.Focus();
                RegisterJs("$('#BigDiv').remove();openDiv('" + pnlInsert.ClientID + "');", this.Page);
                return;
            }
            // A positive count from Insert counts as success.
            if (_bdb.Insert(td) > 0)
            {
                Alert(" 品牌信息增加成功!", this.Page);
            }
            else
            {
                Alert("品牌信息增加失败!", this.Page);
            }
        }
        else
        {
            //父
            string parentcls = lbItemCls.Text.ToString().Trim() == "所有品牌" ? "" : lbItemCls.Text.ToString().Trim();
            string itemcls = txtCodeID.Text.Trim();
            string itemname = txtCodeName.Text.Trim();
            string comp_rate = txtcomp_rate.Text;
            string licence_type = txtLic.objNo.Text.Trim();
            EVMETOR.ISHOP4.MODEL.t_bd_item_brand td = new EVMETOR.ISHOP4.MODEL.t_bd_item_brand();
            // In edit mode the code box holds the full code loaded by btnModify_Click and is
            // disabled, so no parent prefix is added and no length or existence check is made.
            td.item_brand = itemcls;
            td.item_brandname = itemname;
            td.comp_rate = EVMETOR.Common.SIString.TryDec(comp_rate);
            td.brand_parent = parentcls;
            td.licence_type = txtLic.objNo.Text.Trim();
            if (txtCodeName.Text.Trim() == "")
            {
                Alert("品牌名称不能为空！", this.Page);
                RegisterJs("$('#BigDiv').remove();openDiv('" + pnlInsert.ClientID + "');", this.Page);
                return;
            }
            // Only the name is checked again, since the code cannot change while editing.
            if (_bdb.ExistsBrandName(itemname, td.item_brand))
            {
                Alert("已存在此品牌名称，请重新输入！", this.Page);
                txtCodeName.Text = "";
                txtCodeName.Focus();
                RegisterJs("$('#BigDiv').remove();openDiv('" + pnlInsert.ClientID + "');", this.Page);
                return;
            }
            if (_bdb.Update(td) > 0)
            {
                Alert(" 品牌信息修改成功!", this.Page);
            }
            else
            {
                Alert("品牌信息修改失败!", this.Page);
            }
        }
        // With "continue adding" ticked, the panel stays open in insert mode under the same
        // parent; the fields are cleared and the licence type is filled again from the parent in
        // lbItemCls.
        if (chkInsert.Checked)
        {
            RegisterJs("$('#BigDiv').remove();openDiv('" + pnlInsert.ClientID + "');", this.Page);
            hidClsNo.Text = "";
            txtCodeID.Text = "";
            txtCodeName.Text = "";
            txtLic.objNo.Text = "";
            txtLic.objName.Text = "";
            txtLic.objTextShow.Text = "";
            EVMETOR.ISHOP4.MODEL.t_bd_licence_type licence = _lic.GetLicenceTypeByBrand(lbItemCls.Text);
            txtLic.objNo.Text = licence.type_no;
            txtLic.objName.Text = licence.type_name;
            txtLic.objTextShow.Text = txtLic.objNo.Text.Length == 0 ? "" : string.Format("[{0}]{1}", txtLic.objNo.Text, txtLic.objName.Text);
            txtcomp_rate.Text = "0.00";
            chkInsert.Checked = true;
            txtCodeID.Focus();
            txtCodeID.Enabled = true;
        }
        else
        {
            RegisterJs("closeDiv('" + pnlInsert.ClientID + "');", this.Page);
        }
        SetData();
        // Inside another page, clicks the element in the parent dialog named by Refreshid so that
        // the calling page reloads; the id is JavaScript-encoded and any script error is
        // swallowed.
        if (EVMETOR.Common.SIString.TryStr(Request.QueryString["ComPage"]).Trim() == "1")
        {
            RegisterJs(" try{Doc.parentModalDialog().document.getElementById('" + HttpUtility.JavaScriptStringEncode(Request.QueryString["Refreshid"].ToString()) + "').click();}catch(e){}", this.Page);
        }
    }
    #region 品牌修改事件
    /// <summary>
    /// Loads the brand whose code is in hidClsNo and reads the first returned row into the panel in
    /// edit mode; the code box is disabled and "continue adding" is turned off and locked.
    /// </summary>
    protected void btnModify_Click(object sender, EventArgs e)
    {
        string tdcls_no = hidClsNo.Text.Trim();
        DataTable dt = _bdb.SelectMoreBrand(tdcls_no);
        txtCodeID.Text = dt.Rows[0]["item_brand"].ToString();
        txtCodeName.Text = dt.Rows[0]["item_brandname"].ToString().Trim();
        txtLic.objNo.Text = dt.Rows[0]["licence_type"].ToString().Trim();
        txtLic.objName.Text = PubClass.GetBaseName(txtLic.objNo.Text, BaseType.t_bd_licence_type);
        txtLic.objTextShow.Text = txtLic.objNo.Text.Length == 0 ? "" : string.Format("[{0}]{1}", txtLic.objNo.Text, txtLic.objName.Text);
        // An empty comp_rate leaves the box as it was; any other value is shown with four decimals
        // (N4).
        if (dt.Rows[0]["comp_rate"].ToString() != "")
        {
            txtcomp_rate.Text = EVMETOR.Common.SIString.TryDec(dt.Rows[0]["comp_rate"].ToString()).ToString("N4");
        }

        // A child brand shows its parent code and keeps its licence type locked, as on insert; a
        // top-level brand shows "所有品牌" with an editable licence type.
        if (dt.Rows[0]["brand_parent"].ToString().Trim() != "")
        {
            lbItemCls.Text = dt.Rows[0]["brand_parent"].ToString().Trim();
            txtLic.ctlEnabled = false;
        }
        else
        {
            lbItemCls.Text = "所有品牌";
            txtLic.ctlEnabled = true;
        }
        txtCodeID.Enabled = false;
        chkInsert.Checked = false;
        chkInsert.Enabled = false;
        lblClsTitle.Text = "品牌修改";
        txtCodeName.Focus();
        RegisterJs2("clsModifyopenDiv", "openDiv('" + pnlInsert.ClientID + "');", this.Page);
    }
    #endregion

    #region 删除品牌
    /// <summary>
    /// 删除选中的品牌。
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void btnDelete_Click(object sender, EventArgs e)
    {
        // Refuses to delete a brand that item records use or that has child brands, in that order,
        // and deletes only when both checks pass; a positive count from Delete counts as success.
        string tdcls_no = hidClsNo.Text.Trim();

        if (_brd.ExistsBrand(tdcls_no))
        {   
            Alert("该品牌已经在商品基本信息中引用，不允许删除!", this.Page);

            return;
        }
        // This refusal also clears hidClsNo, so a further modify or delete needs a new pick.
        if (_brd.IsHaveSubBrand(tdcls_no))
        {
            Alert("该品牌下存在子品牌信息，请先删除子品牌信后再删除！", this.Page);
            hidClsNo.Text = "";
            return;
        }
        if (_brd.Delete(tdcls_no) > 0)
        {
            Alert("删除成功！", this.Page);
        }
        else
        {
            Alert("删除失败！", this.Page);
        }
        // Clears the selection and refreshes, so the deleted code is not left in hidClsNo.
        hidClsNo.Text = "";
        SetData();

    }
    #endregion

    #region 取消输入品牌
    protected void btnBack_Click(object sender, EventArgs e)
    {
        // Clears the selection and the inputs so the next save does not reuse a stale code, then
        // closes the panel.
        hidClsNo.Text = "";
        txtCodeID.Text = "";
        txtCodeName.Text = "";
        RegisterJs("closeDiv('" + pnlInsert.ClientID + "');", this.Page);
    }
    #endregion

    #region 自定义列
    /// <summary>
    /// 自定义列
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void btnSet_Click(object sender, EventArgs e)
    {
        // Opens the column-setting window for this menu with the value 1, the same value
        // gvItemFabric_Bind passes to ColumnsSetting.GetSettings, along with btnQuery's client id.
        string menuId = Request.QueryString["menuId"].ToString();
        int strCParam1 = 1;
        BasePage.OpenColumnsSettingWindow(menuId, strCParam1, GVar.OperId, this.gvItemFabric, this.Page, this.btnQuery.ClientID, "ItemBrand");
    }
    #endregion
    #region 打印
    protected void btnPrint_Click(object sender, EventArgs e)
    {
        // Refuses to print an empty grid, and in the IsDemo or IsNoneDog state unless system value
        // print_demo_use is "1".
        if (this.gvItemFabric.RowCount == 0)
        {
            BasePage.Alert("当前列表无数据，不能打印！", this.Page);
            return;
        }

        if ((GVar.IsDemo || GVar.IsNoneDog) && PubClass.GetSystemValue("print_demo_use") != "1")
        {
            ScriptManager.RegisterStartupScript(this, this.GetType(), "commprint", "<script>alert('演示版或无锁状态下,不支持打印功能！');</script>", false);
            return;
        }

        CommReport objrpt = new CommReport();
        string _menuid = Request.QueryString["MenuId"].ToString();
        Microsoft.Reporting.WebForms.ReportParameter inoper = new Microsoft.Reporting.WebForms.ReportParameter("inoper_id", GVar.OperName);
        Microsoft.Reporting.WebForms.ReportParameter ptitle = new Microsoft.Reporting.WebForms.ReportParameter("print_title", CommonBLL.GetMenuName(_menuid).Trim());
        Microsoft.Reporting.WebForms.ReportParameter inputDate = new Microsoft.Reporting.WebForms.ReportParameter("searchTime", "");
        Microsoft.Reporting.WebForms.ReportParameter[] rptPrams = { inoper, ptitle, inputDate };
        // GeAllData makes BrandDataBind return every row that matches the current keyword and tree
        // filter, not only the shown page.
        EVMETOR.ISHOP4.MODEL.PagingBase pm = new EVMETOR.ISHOP4.MODEL.PagingBase();
        pm.GeAllData = true;
        objrpt.menuId = _menuid;
        objrpt.listDf = this.gvItemFabric.Columns;
        objrpt.rptParam = rptPrams;
        objrpt.dtdata = this.BrandDataBind(pm).ResultDt;
        // The rows go into session as JSON for GetPrintObj to return; the client Print() script is
        // then started.
        PrintObj = objrpt.dtdata.ToJson();
        ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), "onrptprint", "<script>Print()</script>", false);
    }

    #endregion

    #region 导出
    /// <summary>
    /// 导出
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void btnExport_Click(object sender, EventArgs e)
    {
        // Uses the same guards and the same all-rows query as print, then reshapes the rows with
        // dtFormat and writes an .xls file.
        if (this.gvItemFabric.RowCount == 0)
        {
            BasePage.Alert("当前列表无数据，不能导出！", this.Page);
            return;
        }

        if ((GVar.IsDemo || GVar.IsNoneDog) && PubClass.GetSystemValue("print_demo_use") != "1")
        {
            ScriptManager.RegisterStartupScript(this, this.GetType(), "commprint", "<script>alert('演示版或无锁状态下,不支持导出功能！');</script>", false);
            return;
        }

        CommReport objrpt = new CommReport();
        EVMETOR.ISHOP4.MODEL.PagingBase pm = new EVMETOR.ISHOP4.MODEL.PagingBase();
        string _menuid = Request.QueryString["MenuId"].ToString();
        Microsoft.Reporting.WebForms.ReportParameter inoper = new Microsoft.Reporting.WebForms.ReportParameter("inoper_id", GVar.OperName);
        Microsoft.Reporting.WebForms.ReportParameter ptitle = new Microsoft.Reporting.WebForms.ReportParameter("print_title", CommonBLL.GetMenuName(_menuid).Trim());
        Microsoft.Reporting.WebForms.ReportParameter inputDate = new Microsoft.Reporting.WebForms.ReportParameter("searchTime", "");
        Microsoft.Reporting.WebForms.ReportParameter[] rptPrams = { inoper, ptitle, inputDate };
        pm.GeAllData = true;
        objrpt.menuId = _menuid;
        objrpt.listDf = this.gvItemFabric.Columns;
        objrpt.rptParam = rptPrams;
        objrpt.dtdata = this.BrandDataBind(pm).ResultDt;
        string _pname = objrpt.rptParam[1].Values[0];
        // The file name is the menu title (report parameter 1) followed by a yyyy-MM-dd_HHmmss
        // timestamp and ".xls".
        string fileName = _pname + System.DateTime.Now.ToString("yyyy-MM-dd_HHmmss") + ".xls";
        objrpt.dtdata = this.dtFormat(objrpt.dtdata, objrpt.listDf);
        string savePath = GenerateExportDir() + "\\" + fileName;
        // The client receives a path relative to the site, while the file is written to the
        // physical folder that GenerateExportDir returns.
        string fileURI = "ExportFiles/" + fileName;
        ExcelHelper.GenerateExcel(objrpt.dtdata, savePath);
        ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), "onrptexport", @"<script>Export('" + fileURI + "');</script>", false);
    }
    #endregion
    #region  导出时DataGrid转换成按实际显示的格式成出，在创建Excel之前用
    /// <summary>
    /// 取得导出文件目录，不存在时创建
    /// </summary>
    /// <returns></returns>
    public virtual string GenerateExportDir()
    {
        // Maps ~/ExportFiles to a disk path and creates the folder on first use, attaching a
        // Modify rule for IIS_IUSRS to the new folder.
        string phyPath = HttpContext.Current.Server.MapPath("~/ExportFiles");
        if (!System.IO.Directory.Exists(phyPath))
        {
            //导出目录需要添加 IIS_IUSRS 的修改权限
            System.IO.DirectoryInfo dirInfo = System.IO.Directory.CreateDirectory(phyPath);
            System.Security.AccessControl.DirectorySecurity dirsecurity = new System.Security.AccessControl.DirectorySecurity();
            System.Security.AccessControl.FileSystemAccessRule filesecurity = new System.Security.AccessControl.FileSystemAccessRule(@"IIS_IUSRS", System.Security.AccessControl.FileSystemRights.Modify, System.Security.AccessControl.InheritanceFlags.ContainerInherit, System.Security.AccessControl.PropagationFlags.InheritOnly, System.Security.AccessControl.AccessControlType.Allow);
            dirsecurity.AddAccessRule(filesecurity);
            dirInfo.SetAccessControl(dirsecurity);
        }
        return phyPath;
    }
    /// <summary>
    /// Reshapes the result table to match the grid: the first pass orders and renames columns by
    /// header text, the second drops extra columns, and the third copies the rows into string-typed
    /// columns with numbering and formatting applied.
    /// </summary>
    private DataTable dtFormat(DataTable targetDt, System.Web.UI.WebControls.DataControlFieldCollection formatCols)
    {

        List<string> exportTitle = new List<string>();
        // Next target position; each matched grid field takes it and advances it, so export
        // columns follow the grid's order.
        int efphycialIndex = 0;//设置导出到excel的物理顺序

        foreach (System.Web.UI.WebControls.DataControlField field in formatCols)
        {
            EVMETOR.WebControl.BoundFieldEx boundfield = field as EVMETOR.WebControl.BoundFieldEx;
            if (boundfield != null
                && targetDt.Columns.IndexOf(boundfield.DataField) != -1)
            {
                //设置物理顺序
                targetDt.Columns[boundfield.DataField].SetOrdinal(efphycialIndex++);
                // 修改datetable的表头
                targetDt.Columns[boundfield.DataField].ColumnName = boundfield.HeaderText;
                // Hidden fields are first placed and renamed, then removed from both the table and
                // the title list.
                exportTitle.Add(boundfield.HeaderText);
                if (!boundfield.Visible)
                {
                    targetDt.Columns.Remove(boundfield.HeaderText);
                    exportTitle.Remove(boundfield.HeaderText);
                }
                continue;
            }
            EVMETOR.WebControl.HyperLinkFieldEx hyperlinkfield = field as EVMETOR.WebControl.HyperLinkFieldEx;
            if (hyperlinkfield != null && targetDt.Columns.IndexOf(hyperlinkfield.DataTextField) != -1)
            {
                //设置物理顺序
                targetDt.Columns[hyperlinkfield.DataTextField].SetOrdinal(efphycialIndex++);
                // 修改datetable的表头
                targetDt.Columns[hyperlinkfield.DataTextField].ColumnName = hyperlinkfield.HeaderText;
                exportTitle.Add(hyperlinkfield.HeaderText);
                if (!hyperlinkfield.Visible)
                {
                    targetDt.Columns.Remove(hyperlinkfield.HeaderText);
                    exportTitle.Remove(hyperlinkfield.HeaderText);
                }
                continue;
            }
            EVMETOR.WebControl.TemplateFieldEx TemplateField = field as EVMETOR.WebControl.TemplateFieldEx;
            if (TemplateField != null && TemplateField.ColFlag == 1)
            {
                exportTitle.Add(TemplateField.HeaderText);
                // The row-number column is always named 行号, whatever the field's header, and the
                // filter below keeps it by that name.
                targetDt.Columns.Add("行号").SetOrdinal(efphycialIndex++);
                if (!TemplateField.Visible)
                {
                    targetDt.Columns.Remove(TemplateField.ColName);
                    exportTitle.Remove(TemplateField.HeaderText);
                }
                continue;
            }
        }

        //筛除临时表中非exportTitle中的数据项
        DataColumn[] columns = new DataColumn[targetDt.Columns.Count];
        // The columns are copied to an array first, because removing from Columns while iterating
        // over the collection itself would throw.
        targetDt.Columns.CopyTo(columns, 0);
        foreach (System.Data.DataColumn column in columns)
        {
            if (exportTitle.IndexOf(column.ColumnName) == -1 && column.ColumnName != "行号")
            {
                targetDt.Columns.Remove(column.ColumnName);
            }
        }

        //复制数据表格式
        DataTable formatDt = targetDt.Clone();
        //清除数据行
        //变更列类型为string
        //格式化datetable数据
        //添加返回datetable
        formatDt.Clear();
        // DataType may be changed here because the cloned table has no rows yet.
        foreach (DataColumn dcolumn in formatDt.Columns)
        {
            // 来源类型不是数值型统一设定为string类型,防止进程中出现类型转换异常问题。对于需要格式的不是数值类型的数据
            // 如税号等等可自行前台转换为string再导出
            dcolumn.DataType = typeof(string);
        }
        // Column 0 of each new row gets a running number starting at 1; this matches 行号 when that
        // column was placed first.
        int rowNumIndex = 1;
        foreach (DataRow row in targetDt.Rows)
        {
                DataRow newRow = formatDt.NewRow();
                newRow.ItemArray = row.ItemArray;
                newRow[0] = rowNumIndex++;
                foreach (System.Web.UI.WebControls.DataControlField field in formatCols)
                {
                    EVMETOR.WebControl.BoundFieldEx boundfield = field as EVMETOR.WebControl.BoundFieldEx;
                    // Formats only fields with a global format whose renamed column exists and
                    // whose value is not empty; the value is read from the original row and the
                    // formatted text is written to the new row.
                    if (boundfield != null
                        && boundfield.GlobalFormat != GlobalFormatType.None
                        && targetDt.Columns.Contains(field.HeaderText)
                        && !string.IsNullOrEmpty(row[field.HeaderText].ToString())
                        )
                    {
                        // boundfield.GlobalFormat != GlobalFormatType.None 判断控件想要实现新的全局显示名字格式必须继承现有的接口
                        // !string.IsNullOrEmpty(row[field.HeaderText].ToString())null 和string empty判断本身的处理详细在formatter中注释
                        newRow[boundfield.HeaderText] = formatter(row[boundfield.HeaderText].ToString(), boundfield.GlobalFormat, boundfield.GlobalFormatString);
                        continue;
                    }
                    EVMETOR.WebControl.HyperLinkFieldEx hyperlinkfield = field as EVMETOR.WebControl.HyperLinkFieldEx;
                    if (hyperlinkfield != null
                        && hyperlinkfield.GlobalFormat != GlobalFormatType.None
                        && targetDt.Columns.Contains(field.HeaderText)
                        && !string.IsNullOrEmpty(row[field.HeaderText].ToString())
                        )
                    {
                        // boundfield.GlobalFormat != GlobalFormatType.None 判断控件想要实现新的全局显示名字格式必须继承现有的接口
                        // !string.IsNullOrEmpty(row[field.HeaderText].ToString())null 和string empty判断本身的处理详细在formatter中注释
                        newRow[hyperlinkfield.HeaderText] = formatter(row[hyperlinkfield.HeaderText].ToString(), hyperlinkfield.GlobalFormat, hyperlinkfield.GlobalFormatString);
                        continue;
                    }
                    EVMETOR.WebControl.TemplateFieldEx TemplateField = field as EVMETOR.WebControl.TemplateFieldEx;
                    if (TemplateField != null
                        && TemplateField.GlobalFormat != GlobalFormatType.None
                         && targetDt.Columns.Contains(field.HeaderText)
                         && !string.IsNullOrEmpty(row[field.HeaderText].ToString())
                        )
                    {
                        // boundfield.GlobalFormat != GlobalFormatType.None 判断控件想要实现新的全局显示名字格式必须继承现有的接口
                        // !string.IsNullOrEmpty(row[field.HeaderText].ToString())null 和string empty判断本身的处理详细在formatter中注释
                        newRow[TemplateField.HeaderText] = formatter(row[TemplateField.HeaderText].ToString(), TemplateField.GlobalFormat, TemplateField.GlobalFormatString);
                        continue;
                    }
                }

                formatDt.Rows.Add(newRow);
        }
        // Commits pending changes on both tables so the returned table has no rows flagged as
        // added.
        targetDt.AcceptChanges();
        formatDt.AcceptChanges();
        return formatDt;
    }

    /// <summary>
    /// 全局格式化接口：根据参数不同完成不同的格式化字符串
    /// </summary>
    /// <param name="value">格式化值</param>
    /// <param name="type">格式化类型</param>
    /// <param name="formatStr">格式化字符串</param>
    /// <returns>返回格式化值</returns>
    private string formatter(string value, GlobalFormatType type, string formatStr)
    {
        // Values that fit none of the cases are returned unchanged; DateTime.Parse and
        // decimal.Parse throw FormatException on text they cannot read, and that exception is not
        // caught here.
        string formatValue = value;
        switch (type)
        {
            case GlobalFormatType.Date:
                DateTime dateValue = DateTime.Parse(value);
                formatValue = dateValue.ToString(formatStr);
                // A "/" in a custom format stands for the culture's date separator, so under a
                // culture that uses "-" the output would contain dashes; the replace forces
                // slashes.
                if (formatStr.Trim() == "yyyy/MM/dd")
                {
                    formatValue = formatValue.Replace("-", "/");
                }
                break;
            case GlobalFormatType.DateTime:
                formatValue = DateTime.Parse(value).ToString(formatStr);
                break;
            case GlobalFormatType.Amount:
            case GlobalFormatType.Qty:
            case GlobalFormatType.Price:
            case GlobalFormatType.IntegralCumulative:
            case GlobalFormatType.IntegralSingle:
                // All numeric kinds share one path; for example "1234.5" with "N2" becomes
                // "1,234.50" under a culture that uses a comma for thousands.
                formatValue = decimal.Parse(value).ToString(formatStr);
                break;
            default:
                break;
        }
        return formatValue;
    }
    #endregion

    /// <summary>
    /// A static page method; EnableSession lets it read the JSON that btnPrint_Click stored, and it
    /// returns null when nothing has been stored.
    /// </summary>
    [System.Web.Services.WebMethod(EnableSession = true)]
    public static object GetPrintObj()
    {
        return PrintObj;
    }


    /// <summary>
    /// Clears the grid pick, stores the clicked node (or its parent) in hidParentCls for the next
    /// tree rebuild, and rebinds only the grid from page one, leaving the tree untouched.
    /// </summary>
    protected void TVItemType_SelectedNodeChanged1(object sender, EventArgs e)
    {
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
}
