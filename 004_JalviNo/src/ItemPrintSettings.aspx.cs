/*
 * Lets users pick items from a category, brand or supplier tree, or by keyword search, and edit
 * each item's label-print flag and four numbered print flags in a grid built at run time. The
 * dropdown's selected value ("0" category, "1" brand, "2" supplier) is read both by BindTree,
 * which builds the tree, and by the node-selection handler, which picks the matching query. Each
 * query returns a DataTable that InitGridTable turns into a header table plus a body table: one
 * group bar row, then one row per item. Every item checkbox carries an "rid" of the form
 * "<item_no>_grantN". The AjaxPro-registered Save method receives those ids as "id=value" pairs,
 * groups them by item number and passes them to UpdateItemPrintInfoList.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using System.Drawing;
using EVMETOR.ISHOP4.BLL;
using System.Web.UI.HtmlControls;
using EVMETOR.Common;

public partial class ProCode_Bas_ItemPrintSettings : BasePage
{
    /// <summary>
    /// Business-layer objects created with each page instance and reused by every tree-building and
    /// query method on that request.
    /// </summary>
    BDItemClsBll _objItemClsBll = new BDItemClsBll();
    BDSupcustInfoBll _objSupcustBll = new BDSupcustInfoBll();
    BDItemBrandBll _objItembrandBll = new BDItemBrandBll();
    BDItemInfoBll _objItemBll = new BDItemInfoBll();

    protected void Page_Load(object sender, EventArgs e)
    {
        // Registers this page type with AjaxPro so client script can call the AjaxMethod Save on
        // it.
        AjaxPro.Utility.RegisterTypeForAjax(typeof(ProCode_Bas_ItemPrintSettings), this.Page);
        // The text box holds a fixed prompt string when the user has typed nothing, and that text
        // is shown in silver; any other content is shown in black.
        if (this.txtItemNo.Text == "关键字可输入货号、品名、自编码、助记码进行查询")
        {
            this.txtItemNo.ForeColor = System.Drawing.Color.Silver;
        }
        else
        {
            this.txtItemNo.ForeColor = System.Drawing.Color.Black;
        }
        if (!IsPostBack)
        {
            if(Request.QueryString["menuId"] != null)
            {
                // Keeps the menu id in a hidden field so it survives postbacks.
                hidMenuId.Value = Request.QueryString["menuId"].ToString();
            }
            // Pressing Enter in the keyword box clicks the query button on the client, so a search
            // runs without a mouse click.
            txtItemNo.Attributes.Add("onkeydown", "if(event.keyCode==13) document.all." + btnQuery.ClientID + ".click();");
            //初始化商品类别
            BindTree("所有类别");

            //新增商品后进行判断
            if ((!string.IsNullOrEmpty(Request["isTip"])) && Convert.ToInt32(Request["isTip"]) == 1)
            {
                // When isTip is 1, selects the root node and runs the selection handler directly;
                // the root's value is "", so the query gets an empty key.
                TVItemType.Nodes[0].Select();
                TVItemType_SelectedNodeChanged(this, e);
            }
            //初始化列表
            InitGridTable(new DataTable());
        }
        else
        {
            // Handles the case where the tree posts back but the clicked node is the one already
            // selected, which does not raise SelectedNodeChanged; hidRolesNo holds the last
            // selected value, so a match means the same node was clicked again and its grid is
            // reloaded.
            if (Request.Params.Get(postEventSourceID) == "ctl00$MPContent$TVItemType" && this.TVItemType.SelectedNode != null)
            {
                //解决点击树出现的问题
                if (hidRolesNo.Text.Trim() == TVItemType.SelectedValue.ToString())
                {
                    TVItemType_SelectedNodeChanged(sender, e);
                }
            }
        }
        // Runs after every request, first load or postback, so the client-side div sizes are set
        // again each time the page is rendered.
        RegisterJs("SetDivHegith(2, '', 'divQuery');SetDivHegith(2, '', 'divRight1');SetDivHegith(2, '', 'divRight');" +
            "$('#rightList').height($('#divRight1').height() - 20);$('#divTree').height(window.screen.availHeight-window.screenTop - 118);", this.Page);
    }

    /// <summary>
    /// 查询按钮
    /// </summary>
    protected void btnQuery_Click(object sender, EventArgs e)
    {
        // Returns early when the box holds only the prompt text or whitespace, so the current grid
        // stays as it is.
        if (txtItemNo.Text == "关键字可输入货号、品名、自编码、助记码进行查询" || txtItemNo.Text.Trim() == "")
        {
            return;
        }
        // The trimmed keyword goes to a single query; its result replaces both grid tables.
        DataTable dt = _objItemBll.GetItemPrintInfoByQuerystr(txtItemNo.Text.Trim());          
        InitGridTable(dt);
    }

    protected void btnSet_Click(object sender, EventArgs e)
    {
        
    }

    /// <summary>
    /// 类别树下拉框选择变更
    /// </summary>
    protected void ddlTreeSelect_SelectedIndexChanged(object sender, EventArgs e)
    {
        //定义商品类型树
        if (ddlTreeSelect.SelectedValue == "0")
        {
            // The string passed in only labels the root node; which data loads is decided again
            // inside BindTree from the same dropdown value.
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

        // Switching modes clears the grid to header-only, because an empty table makes GetTable
        // return a table with no rows.
        DataTable dt = new DataTable();
        InitGridTable(dt);
    }

    /// <summary>
    /// 类别树选择事件
    /// </summary>
    protected void TVItemType_SelectedNodeChanged(object sender, EventArgs e)
    {
        // Stores the selected value so Page_Load can tell when the same node is clicked again on a
        // later postback.
        hidRolesNo.Text = TVItemType.SelectedNode.Value;
        if (ddlTreeSelect.SelectedValue == "0")
        {
            // Each mode passes the node value to a different query: a category number, a brand
            // code or a supplier number. Any other dropdown value leaves the grid unchanged.
            InitGridTable(_objItemClsBll.GetItemPrintInfoByCls(TVItemType.SelectedNode.Value));
        }
        else if (ddlTreeSelect.SelectedValue == "1")
        {
            InitGridTable(_objItembrandBll.GetItemPrintInfoByBrand(TVItemType.SelectedNode.Value));
        }
        else if  (ddlTreeSelect.SelectedValue == "2")
        {
            InitGridTable(_objItemBll.GetItemPrintInfoByVendor(TVItemType.SelectedNode.Value));
        }      
    }

    /// <summary>
    /// 树展开事件,用于节点延展
    /// </summary>
    protected void TVItemType_OnTreeNodePopulate(object sender, TreeNodeEventArgs e)
    {
        //动态添加树子节点
        TreeBindChildDataByClass(e.Node);
    }

    #region 绑定商品类别树

    /// <summary>
    /// 绑定类别树
    /// </summary>
    private void BindTree(string ddlValue)
    {
        // Rebuilds the whole tree: old nodes are dropped, then a root node with an empty value is
        // added, and it stays expanded.
        TVItemType.Nodes.Clear();
        TreeNode TopNode = new TreeNode(ddlValue, "");
        TopNode.Expanded = true;//展开根节点
        TVItemType.Nodes.Add(TopNode);

        if(ddlTreeSelect.SelectedValue == "0")
        {
            // The dropdown, not the ddlValue argument, decides which binder runs; a value other
            // than "0", "1" or "2" leaves only the root node.
            BindTreeByClass(TopNode);
        }
        else if(ddlTreeSelect.SelectedValue == "1")
        {
            BindTreeByBrand(TopNode);
        }
        else if(ddlTreeSelect.SelectedValue == "2")
        {
            BindTreeBySupplier(TopNode);
        }
    }

    /// <summary>
    /// 根据商品类别绑定树
    /// </summary>
    /// <param name="TopNode">根节点</param>
    private void BindTreeByClass(TreeNode TopNode)
    {
        //先取第一级商品类别
        DataTable dtClsTop = _objItemClsBll.SelectByParentNo("", GVar.ItemClsDataGrant);
        TreeNode tn;
        foreach (DataRow dr in dtClsTop.Rows)
        {
            tn = new TreeNode();
            // Node text shows the trimmed number in brackets before the name, e.g. number "01" and
            // name "Food" give "[01]Food". The value holds just the trimmed number, which later
            // queries use as their key.
            tn.Text = "[" + dr["Item_clsno"].ToString().Trim() + "]" + dr["Item_clsname"].ToString();
            tn.Value = dr["Item_clsno"].ToString().Trim();
            tn.Expanded = false;
            //判断是否有子节点
            if (_objItemClsBll.SelectByParentNo(tn.Value, GVar.ItemClsDataGrant).Rows.Count > 0)
            {
                //将树的子节点数据延迟到执行展开时加载，加快加载速度
                tn.PopulateOnDemand = true;
            }
            //添加子节点
            TopNode.ChildNodes.Add(tn);
        }
    }

    /// <summary>
    /// 绑定类别树的下级（绑定子节点）
    /// </summary>
    /// <param name="tn">父节点</param>
    private void TreeBindChildDataByClass(TreeNode tn)
    {
        // Clears existing children first, so populating the same node twice does not duplicate
        // them.
        tn.ChildNodes.Clear();
        DataTable dtCls = _objItemClsBll.SelectByParentNo(tn.Value, GVar.ItemClsDataGrant);
        TreeNode tnc;
        foreach (DataRow dr in dtCls.Rows)
        {
            tnc = new TreeNode();
            tnc.Text = "[" + dr["Item_clsno"].ToString().Trim() + "]" + dr["Item_clsname"].ToString().Trim();
            tnc.Value = dr["Item_clsno"].ToString().Trim();
            //判断是否有子节点
            if (_objItemClsBll.SelectByParentNo(tnc.Value, GVar.ItemClsDataGrant).Rows.Count > 0)
            {
                //将树的子节点数据延迟到执行展开时加载，加快加载速度
                tnc.PopulateOnDemand = true;
            }
            //添加子节点
            tn.ChildNodes.Add(tnc);
        }
    }

    /// <summary>
    /// 根据供应商绑定树
    /// </summary>
    /// <param name="TopNode">根节点</param>
    private void BindTreeBySupplier(TreeNode TopNode)
    {
        //供应商权
        string supNo = "";
        // The supplier list is narrowed to the SupNo query-string value only when the system
        // setting "supitem_ctrl" is "1" and SupNo is present; otherwise an empty string goes to
        // SelectSup.
        if (PubClass.GetSystemValue("supitem_ctrl").Trim() == "1" && !string.IsNullOrEmpty(Request.QueryString["SupNo"]))
        {
            supNo = Request.QueryString["SupNo"].ToString().Trim();
        }
        //取供应商
        DataTable dtSup = _objSupcustBll.SelectSup(supNo);
        TreeNode tn;
        foreach (DataRow drSup in dtSup.Rows)
        {
            // Supplier nodes are flat leaves with no PopulateOnDemand, so expanding them loads
            // nothing.
            tn = new TreeNode();
            tn.Text = "[" + drSup["supcust_no"].ToString().Trim() + "]" + drSup["sup_name"].ToString();
            tn.Value = drSup["supcust_no"].ToString().Trim();
            tn.Expanded = true;

            //添加子节点
            TopNode.ChildNodes.Add(tn);
        }
    }

    /// <summary>
    /// 根据品牌绑定树
    /// </summary>
    /// <param name="TopNode">根节点</param>
    private void BindTreeByBrand(TreeNode TopNode)
    {
        //先取第一级商品品牌
        DataTable dtClsTop = _objItembrandBll.SelectBrand(GVar.ItemBrandDataGrant);
        TreeNode tn;
        foreach (DataRow dr in dtClsTop.Rows)
        {
            // Brands are bound as one flat level under the root, using the same "[code]name" text
            // and trimmed code value as the other trees.
            tn = new TreeNode();
            tn.Text = "[" + dr["item_brand"].ToString().Trim() + "]" + dr["item_brandname"].ToString();
            tn.Value = dr["item_brand"].ToString().Trim();
            tn.Expanded = true;

            //添加子节点
            TopNode.ChildNodes.Add(tn);
        }
    }
    #endregion

    //表格初始化
    public void InitGridTable(DataTable dtDataTable)
    {
        // The header and body live in separate containers, and both are cleared so repeated calls
        // replace the grid instead of appending to it.
        divRight.Controls.Clear();
        divHead.Controls.Clear();
        //表格头
        divHead.Controls.Add(GetHeadTable());
        // A null table gives a header with no body; an empty table gives an empty body table from
        // GetTable.
        if (dtDataTable != null)
        {
            //内容表格
            divRight.Controls.Add(GetTable(dtDataTable));
        }
    }

    //表格头
    private HtmlTable GetHeadTable()
    {
        HtmlTable htmTab = new HtmlTable();
        htmTab.Attributes.Add("width", "100%");
        htmTab.Attributes.Add("cellpadding", "0");
        htmTab.Attributes.Add("cellspacing", "0");
        htmTab.Rows.Add(GetHeaderRow());
        return htmTab;
    }

    //行头
    private HtmlTableRow GetHeaderRow()
    {
        // The label for the four numbered print columns depends on the "TradeVersions" setting:
        // "A" selects the second label and anything else keeps the first.
        string tradeName = "厨房";
        if (PubClass.GetSystemValue("TradeVersions").Trim() == "A")
            tradeName = "鲜榨果汁";
        // Ten header cells line up with the ten cells GetTable puts in each item row: five text
        // columns followed by five print-flag columns.
        HtmlTableRow htmTabRow = GetRow(new HtmlTableCell[]{               
            GetFirstHeaderTextCell("        货号"),
            GetHeaderTextCell("品名"),
            GetHeaderTextCell("类别"),
            GetHeaderTextCell("品牌"),
            GetHeaderTextCell("自编码"),
            GetHeaderTextCell("标签打印"),
            GetHeaderTextCell(tradeName+"打印1"),
            GetHeaderTextCell(tradeName+"打印2"),
            GetHeaderTextCell(tradeName+"打印3"),
            GetHeaderTextCell(tradeName+"打印4")
        }, "");
        htmTabRow.Attributes.Add("style", "font-weight:bold");
        return htmTabRow;
    }

    private HtmlTableRow GetRow(HtmlTableCell[] cells, string name)
    {
        HtmlTableRow rowContext = new HtmlTableRow();
        // Cells are added in array order, so column order follows the caller's array exactly.
        for (int i = 0; i < cells.Length; i++)
        {           
            rowContext.Cells.Add(cells[i]);
        }

        // GetTable passes its group code here, so each item row carries the same name attribute as
        // its bar row's group.
        rowContext.Attributes.Add("name", name);

        return rowContext;
    }

    private HtmlTableCell GetFirstHeaderTextCell(string value)
    {
        HtmlTableCell cell = GetCell();
        cell.Attributes.Add("align", "center");
        // Adding "width" again replaces the 70 set by GetCell, making the first column 150 wide.
        cell.Attributes.Add("width", "150");
        cell.InnerText = value;
        cell.Attributes.Add("class", "roleTb");
        return cell;
    }

    private HtmlTableCell GetHeaderTextCell(string value)
    {
        HtmlTableCell cell = GetCell();
        cell.InnerText = value;
        cell.Attributes.Add("class", "roleTb");
        return cell;
    }

    private HtmlTableCell GetCell()
    {
        HtmlTableCell cellChild = new HtmlTableCell();
        // Default cell: 70 wide and centered; callers that need another width or alignment add the
        // attribute again to override it.
        cellChild.Attributes.Add("width", "70");
        cellChild.Attributes.Add("align", "center");

        return cellChild;
    }

    private HtmlTableCell GetCell(string value)
    {
        HtmlTableCell cellChild = new HtmlTableCell();
        cellChild.Attributes.Add("width", "70");
        cellChild.Attributes.Add("align", "center");

        Literal lit = new Literal();
        // Item data is HTML-encoded before it is written, so characters such as '<' in a name show
        // as text.
        lit.Text = HttpUtility.HtmlEncode(value);
        cellChild.Controls.Add(lit);
        return cellChild;
    }

    //表格
    private HtmlTable GetTable(DataTable dt)
    {
        HtmlTable htmTab = new HtmlTable();
        htmTab.Attributes.Add("border", "0px");
        htmTab.Attributes.Add("width", "100%");
        htmTab.Attributes.Add("cellpadding", "0");
        htmTab.Attributes.Add("cellspacing", "0");
        //如果传入数据不正确或者是没有数据则返回空表格

        if (dt == null || dt.Rows.Count < 1)
            return htmTab;

        // Single group code shared by the bar row, every item row's name attribute and every
        // checkbox's groupM attribute.
        string groupM = "001";
        //加载功能组         
        htmTab.Rows.Add(GetBarRow(new HtmlTableCell[]{
            GetMenuCell("商品档案",groupM,SetModuleDefaultCheck(dt,true)),
            GetBgCell(),
            GetBgCell(),
            GetBgCell(),
            GetBgCell(),
            GetBgCheckBoxCell("3",groupM,SetFunctionDefaultCheck(dt,"Label_print")),
            GetBgCheckBoxCell("4",groupM,SetFunctionDefaultCheck(dt,"Kitchen_print1")),
            GetBgCheckBoxCell("5",groupM,SetFunctionDefaultCheck(dt,"Kitchen_print2")),
            GetBgCheckBoxCell("6",groupM,SetFunctionDefaultCheck(dt,"Kitchen_print3")),
            GetBgCheckBoxCell("7",groupM,SetFunctionDefaultCheck(dt,"Kitchen_print4"))
          
          
            }, groupM));
        for (int i = 0; i < dt.Rows.Count; i++)
        {
            DataRow dr = dt.Rows[i];

            // Group key in the form "001,<item_no>"; GetCheckBox splits it on ',' into groupM and
            // groupI attributes.
            string childGroup = groupM + "," + dr["item_no"];
            htmTab.Rows.Add(GetRow(new HtmlTableCell[]{
                GetFristCell(dr["item_no"].ToString(),childGroup,SetModuleDefaultCheck(dt,false)),
                GetCell(dr["item_name"].ToString()),
                GetCell(dr["item_clsname"].ToString()),
                GetCell(dr["item_brandname"].ToString()),
                GetCell(dr["item_subno"].ToString()),
                GetCheckBoxCell(childGroup,dr["Label_print"].ToString(),dr["item_no"]+"_grant3"),
                GetCheckBoxCell(childGroup ,dr["Kitchen_print1"].ToString(),dr["item_no"]+"_grant4"),
                GetCheckBoxCell(childGroup,dr["Kitchen_print2"].ToString(),dr["item_no"]+"_grant5"),
                GetCheckBoxCell(childGroup ,dr["Kitchen_print3"].ToString(),dr["item_no"]+"_grant6"),
                GetImgCheckBoxCell(childGroup,dr["Kitchen_print4"].ToString(),dr["item_no"]+"_grant7")
                }, groupM));
        }
        return htmTab;
    }

    private HtmlTableRow GetBarRow(HtmlTableCell[] cells, string menu)
    {
        HtmlTableRow rowContext = new HtmlTableRow();
        for (int i = 0; i < cells.Length; i++)
        {
            // Only the last cell gets the fold/unfold image, whose id is "img" plus the group
            // code, e.g. "img001".
            if (i == (cells.Length - 1))//表格最后一列添加按钮
            {
                //增加图片按钮
                System.Web.UI.WebControls.Image img = new System.Web.UI.WebControls.Image();
                img.ImageUrl = "~/Images/layout_button_ups.jpg";
                img.Attributes.Add("onmouseover", "this.style.cursor='pointer'");
                img.Attributes.Add("title", "折叠/展开");
                img.Attributes.Add("id", "img" + menu);
                img.ImageAlign = ImageAlign.Right;
                cells[i].Controls.Add(img);
            }
            rowContext.Cells.Add(cells[i]);
            // These row attributes are set again on every loop pass; each assignment replaces the
            // previous one, so the row ends with one of each.
            rowContext.Attributes.Add("onclick", "ShowMoudle(this,'" + menu + "');");
            rowContext.Attributes.Add("title", "双击--折叠/展开");
            rowContext.Attributes.Add("onmouseover", "this.style.cursor='pointer'");
        }
        return rowContext;
    }

    //模块
    private HtmlTableCell GetMenuCell(string value, string gounp, bool defaultCheck)
    {
        HtmlTableCell cell = GetBgCell();
        cell.Attributes.Add("align", "left");
        cell.Attributes.Add("width", "150");
        // Layer 1 wires the module checkbox to the CheckMoudle client handler, while item rows use
        // layer 2.
        HtmlInputCheckBox cb = GetCloCheckBox(gounp, 1);
        cb.Checked = defaultCheck; //默认选中状态
        cell.Controls.Add(cb);
        Literal lit = new Literal();
        lit.Text = value;
        cell.Controls.Add(lit);
        return cell;
    }

    private HtmlTableCell GetBgCell()
    {
        HtmlTableCell cell = GetCell();
        cell.Attributes.Add("class", "roleTb");
        return cell;
    }

    private HtmlImage GetImgCell()
    {
        HtmlImage img = new HtmlImage();
        img.Src = "~/Images/layout_button_ups.jpg";
        // The image is hidden, so it takes up space in the cell without being seen.
        img.Style.Add(HtmlTextWriterStyle.Visibility, "hidden");
        return img;
    }

    private HtmlTableCell GetBgCheckBoxCell(string grantId, string groupM, bool defaultCheck)
    {
        HtmlTableCell cell = GetBgCell();
        cell.Attributes.Add("class", "roleTb");
        HtmlInputCheckBox cb = new HtmlInputCheckBox();

        cb.Checked = defaultCheck; //默认选中状态

        // grantGroup holds the column number ("3" to "7") matching the "_grantN" suffix of that
        // column's item checkboxes.
        cb.Attributes.Add("grantGroup", grantId);
        cb.Attributes.Add("groupM", groupM);
        cb.Attributes.Add("onclick", "grantGroupClick(this)");
        cell.Controls.Add(cb);

        return cell;
    }

    private HtmlTableCell GetCheckBoxCell(string grounp, string right, string cbId)
    {
        HtmlTableCell cell = GetCell();
        // Adds only the checkbox; GetImgCheckBoxCell is the variant that also appends the hidden
        // image.
        cell.Controls.Add(GetCheckBox(grounp, right, cbId));
        return cell;
    }

    private HtmlInputCheckBox GetCheckBox(string grounp)
    {
        HtmlInputCheckBox objCb = new HtmlInputCheckBox();
        // "001" sets only groupM, and "001,1001" sets groupM=001 and groupI=1001; a key with three
        // or more parts, such as an item number that contains ',', gets neither attribute.
        string[] strArrg = grounp.Split(',');
        if (strArrg.Length == 1)
        {
            objCb.Attributes.Add("groupM", strArrg[0].ToString());
        }
        else if (strArrg.Length == 2)
        {
            objCb.Attributes.Add("groupM", strArrg[0].ToString());
            objCb.Attributes.Add("groupI", strArrg[1].ToString());
        }
        return objCb;
    }

    //设置单选框的默认值
    private HtmlInputCheckBox GetCheckBox(string grounp, string right, string cbId)
    {
        HtmlInputCheckBox cb = GetCheckBox(grounp);
        cb.Attributes.Add("rid", cbId);
        // Only a trimmed value of exactly "1" marks the box. In HTML the checked attribute's
        // presence alone makes the box start checked, whatever its value.
        if (right.Trim().Equals("1"))
        {
            cb.Attributes.Add("checked", "ture");
        }

        return cb;
    }

    //设置模块层复选框默认选中状态
    private bool SetModuleDefaultCheck(DataTable dt, bool isTopModule)
    {
        //得到传入数据源的行
        DataRow[] dArr = dt.Select();
        // An empty table gives false; otherwise the result is true only if every row has all five
        // print columns equal to 1. The isTopModule argument does not affect the result.
        if (dArr.Length <= 0)
            return false;
        //判断传入数据源中是否全部选中
        return dArr.All(row => (row["Label_print"].TryInt() == 1) && (row["Kitchen_print1"].TryInt() == 1) && (row["Kitchen_print2"].TryInt() == 1) && (row["Kitchen_print3"].TryInt() == 1)
            && (row["Kitchen_print4"].TryInt() == 1));
    }

    //第一列
    private HtmlTableCell GetFristCell(string value, string gounp, bool defaultCheck)
    {
        HtmlTableCell cell = GetCell();
        cell.Attributes.Add("align", "left");
        cell.Attributes.Add("width", "150");
        //添加空格
        cell.InnerHtml = "&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;";
        HtmlInputCheckBox cb = GetCloCheckBox(gounp, 2);
        cb.Checked = defaultCheck; //默认选中状态
        cell.Controls.Add(cb);
        Literal lit = new Literal();
        lit.Text = value;
        cell.Controls.Add(lit);
        return cell;
    }

    //带图片的复选框列
    private HtmlTableCell GetImgCheckBoxCell(string grounp, string right, string cbId)
    {
        HtmlTableCell cell = GetCell();
        cell.Controls.Add(GetCheckBox(grounp, right, cbId));
        // Appends the same hidden image the bar row uses for its toggle, after the last print
        // checkbox.
        cell.Controls.Add(GetImgCell());
        return cell;
    }

    private HtmlInputCheckBox GetCloCheckBox(string grounp, int layer)
    {
        HtmlInputCheckBox objCb = GetCheckBox(grounp);

        // Layer 1 gives CheckMoudle and layer 2 gives CheckItems; any other layer leaves the
        // checkbox without an onclick handler.
        if (layer == 1)
        {
            objCb.Attributes.Add("onclick", "CheckMoudle(this)");
        }
        else if (layer == 2)
        {
            objCb.Attributes.Add("onclick", "CheckItems(this)");
        }
     
        return objCb;
    }

    //设置功能项默认选中状态
    private bool SetFunctionDefaultCheck(DataTable dt, string rowName)
    {

        //得到传入数据源的行
        DataRow[] dArr = dt.Select();
        // Returns false for an empty table and true as soon as one row has the named column equal
        // to 1, stopping at the first match.
        bool all = false;
        if (dArr.Length <= 0)
            return all;
        //判断传入数据源中是否含有选中状态
        foreach (DataRow dr in dArr)
        {
            if (dr[rowName].ToString().TryInt() == 1)
            {
                all = true;
                break;
            }
        }
        return all;
    }


    /// <summary>
    /// 数据保存
    /// </summary>
    [AjaxPro.AjaxMethod()]
    public string Save(string jsondata)
    {
        // An empty payload returns a message without calling the update.
        if (string.IsNullOrEmpty(jsondata))
            return "空记录";
        // Expects comma-separated "rid=value" pairs, e.g. "1001_grant3=1,1001_grant4=0", and
        // builds a map from item number to its column assignments.
        string[] strArr = jsondata.Split(',');
        Dictionary<string, List<string>> keyVal = new Dictionary<string, List<string>>();
        foreach (string itemStr in strArr)
        {
            // Entries without exactly one '=' are skipped; the value goes through TryInt and back
            // to a string before it is used.
            string[] arrTemp = itemStr.Split('=');
            if (arrTemp.Length != 2)
                continue;
            string Key = arrTemp[0];
            string val = arrTemp[1].Trim().TryInt().ToString();
            if (string.IsNullOrEmpty(arrTemp[0]))
                continue;
            // The key must split on '_' into exactly two parts, item number and grant tag, or the
            // pair is skipped.
            string[] arrKey = Key.Split('_');
            if (arrKey.Length != 2)
                continue;
            // The first pair seen for an item creates its list. An unrecognized tag still adds the
            // item, with an empty list.
            if (!keyVal.ContainsKey(arrKey[0]))
            {
                List<string> lst = new List<string>();
                if (arrKey[1] == "grant3")
                {
                    lst.Add("Label_print=" + val);
                }
                else if (arrKey[1] == "grant4")
                {
                    lst.Add("Kitchen_print1=" + val);
                }
                else if (arrKey[1] == "grant5")
                {
                    lst.Add("pri.Kitchen_print2=" + val);
                }
                else if (arrKey[1] == "grant6")
                {
                    lst.Add("pri.Kitchen_print3=" + val);
                }
                else if (arrKey[1] == "grant7")
                {
                    lst.Add("pri.Kitchen_print4=" + val);
                }
                keyVal.Add(arrKey[0], lst);
            }
            else
            {
               
                List<string> lstTemp;
                // Later pairs for the same item are appended. For the example payload,
                // "1001_grant4=0" finds no entry containing "grant4", so keyVal["1001"] becomes
                // ["Label_print=1", "Kitchen_print1=0"].
                if (keyVal.TryGetValue(arrKey[0], out lstTemp))
                {
                    // A repeated grant3 for the same item is ignored, because the list already
                    // holds an entry containing "Label_print"; the first value wins.
                    if (arrKey[1] == "grant3" && !CheckStr(lstTemp, "Label_print"))
                    {
                        lstTemp.Add("Label_print=" + val);
                    }
                    else if (arrKey[1] == "grant4" && !CheckStr(lstTemp, "grant4"))
                    {
                        lstTemp.Add("Kitchen_print1=" + val);
                    }
                    else if (arrKey[1] == "grant5" && !CheckStr(lstTemp, "grant5"))
                    {
                        lstTemp.Add("Kitchen_print2=" + val);
                    }
                    else if (arrKey[1] == "grant6" && !CheckStr(lstTemp, "grant6"))
                    {
                        lstTemp.Add("Kitchen_print3=" + val);
                    }
                    else if (arrKey[1] == "grant7" && !CheckStr(lstTemp, "grant7"))
                    {
                        lstTemp.Add("Kitchen_print4=" + val);
                    }

                }

            }
        }
        // The grouped map goes to the business layer in one call, and its boolean result picks
        // which message string goes back to the client.
        bool result = _objItemBll.UpdateItemPrintInfoList(keyVal);
        if(result)
        {
            return "成功";
        }
        else
        {
            return "失败！";
        }
    }
    /// <summary>
    /// 判断列表中是否有包含指定值的项
    /// </summary>
    /// <param name="lst">列表</param>
    /// <param name="value">查找的值</param>
    /// <returns>有则返回true</returns>
    public bool CheckStr(List<string> lst, string value)
    {
        // Uses a substring match, so any entry that contains the value anywhere counts, e.g.
        // "Label_print" matches "Label_print=1".
        var item = lst.Where(t => t.Contains(value)).ToList();
        if (item.Count > 0)
        {
            return true;
        }
        else
        {
            return false;
        }
    }
}
