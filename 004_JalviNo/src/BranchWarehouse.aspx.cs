/*
 * Manages branches and their warehouses. A four-character number is treated as a branch, and a
 * longer number as a warehouse whose first four characters name its branch. The area drop-down
 * filters a branch tree, and the selected node, the keyword box and the area together filter the
 * paged grid through FabricDataBind. Add and modify open BranchWarehouseDetail.aspx in a modal
 * dialog that is given btnRefresh's client ID. Delete removes a branch together with its single
 * warehouse, but only after several checks pass. Print hands all matching rows to the client
 * through session, export writes an .xlsx file, and the up and down buttons sync shop status with
 * a remote JSON API.
 */
using EVMETOR.ISHOP4.BLL;
using EVMETOR.ISHOP4.MODEL;
using EVMETOR.WebControl;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using EVMETOR.Common;
using JalviNo.CalteNo.Domain;
using JalviNo.CalteNo.Domain.Admin.Contract;
using JalviNo.CalteNo.Domain.Admin.Implement;
using JalviNo.CalteNo.Common;
using JalviNo.CalteNo.PublicComponent;
using Newtonsoft.Json;
using System.IO;
using System.Security.AccessControl;
using Microsoft.Reporting.WebForms;
public partial class ProCode_Bas_BranchWarehouse : BasePage
{
    /// <summary>
    /// Decides whether the online-shop buttons and columns appear, and supplies the shop ID, API
    /// domain and token used by the up/down handlers.
    /// </summary>
    private IOperGrantService _operGrant = new OperGrantService();
    /// <summary>
    /// 区域
    /// </summary>
    private BDBranchAreaBll _bab = new BDBranchAreaBll();
    /// <summary>
    /// Branch data access, used to build the tree, fill the grid, run the delete checks and do the
    /// deletes.
    /// </summary>
    private BDBranchInfoBll _bif = new BDBranchInfoBll();
    /// <summary>
    /// Static only in syntax: the value is stored in the current user's session, so it needs
    /// HttpContext.Current and works only during a request. btnPrint_Click writes it and
    /// GetPrintObj reads it back.
    /// </summary>
    private static object PrintObj
    {
        get { return System.Web.HttpContext.Current.Session["PrintObj"]; }
        set { System.Web.HttpContext.Current.Session["PrintObj"] = value; }
    }

    /// <summary>
    /// Branch price data, cleared with DeleteAll after a branch is deleted.
    /// </summary>
    PCBranchPriceBll _pcb = new PCBranchPriceBll();
    private CommReport objprint = new CommReport();

    /// <summary>
    /// Static, so one value is shared by every request in the application. Grid filtering reads
    /// hidParent and txtQuery, not this field.
    /// </summary>
    private static string branchNo = "";
    /// <summary>
    /// Static like branchNo. btnModify_Click stores the grid page index here before opening the
    /// edit dialog.
    /// </summary>
    private static int index = 0;

    protected void Page_Load(object sender, EventArgs e)
    {
        // The box shows a hint sentence as placeholder text. While the hint is present it is drawn
        // in silver, and FabricDataBind and btnQuery_Click treat it as an empty search.
        if (txtQuery.Text == "关键字可输入编码、名称进行查询")
        {
            txtQuery.ForeColor = System.Drawing.Color.Silver;
        }
        else
        {
            txtQuery.ForeColor = System.Drawing.Color.Black;
        }
        // Setup that runs only on the first GET: client-side script hooks, the online-shop
        // columns, then area, tree and grid binding in that order.
        if (!IsPostBack)
        {

            if(Request.QueryString["menuId"]!=null)
            {
                hidMenuId.Value = Request.QueryString["menuId"].ToString();
            }

            //状态
            btnModify.Attributes.Add("onclick", "if(!RunCheck('" + hidClsNo.ClientID + "')) return false;");
            // RunCheck is a client function that must return true before the postback is sent.
            // Delete also asks for a confirmation and cancels the postback when it is refused.
            btnDelete.Attributes.Add("onclick", "if(!RunCheck('" + hidClsNo.ClientID + "','" + hidChkRow.ClientID + "')){return false; } else if(!confirm('确认删除本条记录吗?')){return false;}else{} ");
            // Enter in the keyword box clicks the query button instead. Returning false stops the
            // browser's default form submit.
            txtQuery.Attributes.Add("onkeydown", "if(event.keyCode==13) {$('#" + btnQuery.ClientID + "').click();return false; }");
            TVItemType.Attributes.Add("onclick", "tree_cilck();");

            // When the system setting for disabled export is "1", the export button is greyed out
            // here and btnExport_Click also refuses the request.
            if (PubClass.GetSystemValue(SystemKeyConstants.DisabledExport).Equals("1"))
            {
                btnExport.Disabled = true;
            }

            #region v20x 只读店所不显示微小店按钮
            // The online-shop features switch on only when IsWx3 is false and a shop ID is
            // configured.
            if (!_operGrant.IsWx3())
            {
                string shopId = _operGrant.GetWxdShopId();
                if (!string.IsNullOrEmpty(shopId))
                {
                    btnUpWxd.Visible = true;
                    btnDownWxd.Visible = true;
                    // 先更新下微小店默认门店状态
                    CommonBLL.UpdateWxdDefaultBranchNetFlag();
                    //微小店上架 下架 加列
                    foreach (DataControlField field in gvItemFabric.Columns)
                    {
                        // Every checkbox column is made visible, so rows can be selected for the
                        // up/down actions.
                        if (field is CheckBoxFieldEx)
                        {
                            var checkboxField = field as CheckBoxFieldEx;
                            checkboxField.ColVisible = true;
                        }
                        else if (field is BoundFieldEx)
                        {
                            var boundField = field as BoundFieldEx;
                            // Makes visible the column that shows each row's online-shop status.
                            if ("net_flag".Equals(boundField.ColName))
                            {
                                boundField.ColVisible = true;
                            }
                        }
                        else if (field is TemplateFieldEx)
                        {
                            var boundField = field as TemplateFieldEx;
                            // Makes visible the template column that RowDataBound fills with an
                            // edit link for branches that are on the shelf.
                            if ("edit_url".Equals(boundField.ColName))
                            {
                                boundField.ColVisible = true;
                            }
                        }
                    }
                }
            }
                
            #endregion

            //查询
            BindArea();
            // BindArea must run first because BindTree reads ddlArea.SelectedValue. With an empty
            // selection the root node is selected, so SelectedNode below is never null.
            BindTree("");
            SetData();

            hidTreeSelectedValue.Value = TVItemType.SelectedNode.Value.Trim() + "," + TVItemType.SelectedNode.Text.Trim();
        }
        // Cleared on every request, after any value set during the first load above.
        hidTreeSelectedValue.Value = "";
        // Re-registers the layout scripts that size the query area, the tree and the grid header
        // on every request, postbacks included.
        RegisterJs2("divHegith", "SetDivHegith(2, '', 'divQuery');SetDivTreeHeightIn5();", this.Page);
        RegisterJs2("", "SetHeader('div_RootHeader','ctl00_MPContent_gvItemFabric', 'SheetDetailDiv')", this.Page);
    }

    /// <summary>
    /// 显示区域
    /// </summary>
    private void BindArea()
    {
        // Puts an "all areas" row with an empty code at index 0, so by default the tree and grid
        // are not filtered by area.
        DataTable dt = _bab.Select();
        DataRow dr = dt.NewRow();
        dr["branch_clsno"] = "";
        dr["branch_clsname"] = "所有区域";
        dt.Rows.InsertAt(dr, 0);

        ddlArea.DataTextField = "branch_clsname";
        ddlArea.DataValueField = "branch_clsno";
        ddlArea.DataSource = dt;
        ddlArea.DataBind();
    }

    /// <summary>
    /// 绑定树
    /// </summary>
    private void BindTree(string selNode)
    {
        // Rebuilds the tree from scratch. The root has an empty value, so selecting it means no
        // branch filter. selNode keeps a branch selected after a rebuild.
        TVItemType.Nodes.Clear();

        TreeNode root = new TreeNode("");
        root.Text = "分店(仓库)";
        root.Value = "";
        bool flag = false;

        DataTable dt = _bif.SelectBranchByArea(ddlArea.SelectedValue);
      
        for (int i = 0; i < dt.Rows.Count; i++)
        {
            TreeNode newNode = new TreeNode();

            newNode.Text = "[" + dt.Rows[i]["branch_no"].ToString() + "]" + dt.Rows[i]["branch_name"].ToString();
            newNode.Value = dt.Rows[i]["branch_no"].ToString();


            string parentbranch = dt.Rows[i]["branch_no"].ToString().Trim();
            string branchheder = dt.Rows[i]["branch_header"].ToString().Trim();
            // Only four-character branches can be top-level nodes. A branch is top level when its
            // header is "0000" or when its header is not among the loaded rows, for example
            // because it lies in another area.
            if (parentbranch.Length == 4)
            {
                if (branchheder == "0000" || !dt.Select("branch_no='" + branchheder + "'").Any())
                {
                    newNode.Expand();
                    root.ChildNodes.Add(newNode);
                    // Only the first four characters of selNode are matched against top-level
                    // nodes. For example, selNode "000101" selects the node "0001". When nothing
                    // matches, the root is selected instead.
                    if (selNode.Trim().Length >= 4 && dt.Rows[i]["branch_no"].ToString().Trim().Equals(selNode.Substring(0, 4)))
                    {
                        newNode.Selected = true;
                        flag = true;
                    }
                }
            }

            // Runs for every row. The children end up in the tree only when newNode was attached
            // to the root above.
            AddChilNode(newNode, dt, parentbranch);
        }

        root.Selected = flag ? false : true;
        TVItemType.Nodes.Add(root);
        root.Expand();

        hidTreeSelectedValue.Value = TVItemType.SelectedNode.Value.Trim() + "," + TVItemType.SelectedNode.Text.Trim();

    }


    /// <summary>
    /// 递归添加子节点
    /// </summary>
    /// <param name="fnode"></param>
    /// <param name="dt"></param>
    /// <param name="parentbranch"></param>
    private void AddChilNode(TreeNode fnode, DataTable dt, string parentbranch)
    {
        // Scans every row for children of parentbranch. A row is a child in either of two cases:
        // it is a warehouse whose number starts with the parent's four characters (for example
        // "000101" under "0001"), or it is a four-character sub-branch whose header equals the
        // parent and is not "0000".
        foreach (DataRow dr in dt.Rows)
        {
            TreeNode newNode = new TreeNode();
            newNode.Text = "[" + dr["branch_no"].ToString().Trim() + "]" + dr["branch_name"].ToString().Trim();
            newNode.Value = dr["branch_no"].ToString().Trim();

            if ((newNode.Value.Length > 4 && newNode.Value.Substring(0, 4).Trim().Equals(parentbranch))
                    ||(newNode.Value.Length == 4 && dr["branch_header"].ToString().Trim() != "0000" && dr["branch_header"].ToString().Trim() == parentbranch))
            {
                fnode.ChildNodes.Add(newNode);
                newNode.Expand();
                fnode.Expanded = false;

                // Only sub-branches recurse, so warehouses are always leaves. Each recursion scans
                // the whole table again.
                if (newNode.Value.Length == 4)
                {
                    AddChilNode(newNode, dt, newNode.Value);
                }
            }
        }
    }

    //gridview开始
    /// <summary>
    /// 绑定
    /// </summary>
    public void SetData()
    {
        // Unlike btnRefresh_Click, this goes back to the first page before rebinding, which suits
        // a new filter.
        gvItemFabric.CurrentPageIndex = 0;
        gvItemFabric.DataTableBing();
    }

    /// <summary>
    /// gv绑定
    /// </summary>
    public void gvItemFabric_Bind()
    {
        // Loads the grid's column settings for this menu and operator, then hands the grid's
        // paging model to FabricDataBind and writes the filled model back to the grid.
        ColumnsSetting.GetSettings(Request["menuId"].Trim(), 1, GVar.OperId, gvItemFabric);
        PagingBase pageModel = ColumnsSetting.GetPagingModel(gvItemFabric);
        pageModel = FabricDataBind(pageModel);
        ColumnsSetting.SetPagingModel(pageModel, gvItemFabric);

    }
    /// <summary>
    /// 绑定表格数据
    /// </summary>
    /// <param name="pageModel"></param>
    public PagingBase FabricDataBind(PagingBase pageModel)
    {
        // Filters come from three places: the area drop-down, the keyword box (ignored while it
        // shows the hint), and hidParent, which holds the selected tree node's branch number.
        string area = ddlArea.SelectedValue;
        string branchSearchText = string.Empty;
        if (txtQuery.Text != "关键字可输入编码、名称进行查询")
        {
            branchSearchText = txtQuery.Text.Trim();
        }
     
        // This local shadows the static field of the same name and takes the value written by
        // TVItemType_SelectedNodeChanged.
        string branchNo = hidParent.Text;
        pageModel = _bif.GetBranchByID(branchNo, branchSearchText, pageModel, area);
        return pageModel;
    }

    protected void gvItemFabric_RowDataBound(object sender, GridViewRowEventArgs e)
    {

        if (e.Row.RowType == DataControlRowType.DataRow)
        {
            // Each value placed into the script goes through JsString. The Refreshid parameter
            // tells the dialog which button to click to refresh the grid, and the Math.random()
            // filter makes each dialog URL unique.
            string openScript = "var iWidth=600;var iHeight=435;var iTop = (window.screen.availHeight-30-iHeight)/2;var iLeft = (window.screen.availWidth-10-iWidth)/2;\r\n                        window.showModalDialog('BranchWarehouseDetail.aspx?menuId=" + JsString(Request.QueryString["menuId"].ToString()) + "&branch_no=" + JsString((e.Row.DataItem as DataRowView)["branch_no"].ToString().Trim()) + "&Refreshid=" + btnRefresh.ClientID + "&filter='+Math.random(), window, 'dialogHeight='+iHeight+'px; dialogWidth='+iWidth+'px; title=修改门店; center=yes; scroll=no; resizable=no; status=no');";
            // GetColIndex gives a negative index when the column is not in the grid's current
            // column set, so the link setup is skipped then.
            int i = gvItemFabric.GetColIndex("branch_no");
            if (i >= 0)
            {
                ((HyperLink)e.Row.Cells[i].Controls[0]).NavigateUrl = "javascript:" + openScript;
                ((HyperLink)e.Row.Cells[i].Controls[0]).Style.Add("text-decoration", "underline");
                ((HyperLink)e.Row.Cells[i].Controls[0]).Attributes.Add("onmouseover", "this.style.color='red';");
                ((HyperLink)e.Row.Cells[i].Controls[0]).Attributes.Add("onmouseout", "this.style.color='black';");
            }

            i = gvItemFabric.GetColIndex("edit_url");
            if (i >= 0)
            {
                // The cell is always cleared first. The edit link is written only for rows whose
                // status text is "已上架" and only while the online shop is enabled.
                e.Row.Cells[i].Text = string.Empty;
                string flag = (e.Row.DataItem as DataRowView)["net_flag"].ToString().Trim();
                if ("已上架".Equals(flag))
                {
                    IOperGrantService _operGrant = new OperGrantService();
                    if (_operGrant.IsWxdEnabled)
                    {
                        // Builds a link to the shop's edit page for this branch, carrying a token.
                        // The onclick uses location.replace and cancels the default navigation.
                        e.Row.Cells[i].Text = string.Format("<a href='{0}/branch/edit/{1}?token={2}' style='text-decoration:underline;' onmouseover='this.style.color=\"red\"' onmouseout='this.style.color=\"black\"' onclick='javascript:location.replace(this.href); event.returnValue=false; '>编辑网店</a>"
                            , _operGrant.GetWxdMenuDomain(), (e.Row.DataItem as DataRowView)["branch_no"].ToString().Trim(), _operGrant.GetWxdToken(false, null));
                    }
                }
            }
        }


    }
    //gridview结束

    /// <summary>
    /// 节点选择释放
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void TVItemType_SelectedNodeChanged(object sender, EventArgs e)
    {
        // The root node is recognized by its text. Its value is forced to empty, which clears the
        // branch filter.
        if (TVItemType.SelectedNode.Text == "分店(仓库)")
        {
            branchNo = "";
            TVItemType.SelectedNode.Value = "";
        }
        else
        {
            branchNo = TVItemType.SelectedValue.Trim();
        }
        // hidParent carries the selection to FabricDataBind and to later BindTree calls that
        // restore the selected node.
        hidParent.Text = branchNo;

        hidTreeSelectedValue.Value = TVItemType.SelectedNode.Value.Trim() + "," + TVItemType.SelectedNode.Text.Trim();

        strQurey = "0";
        SetData();
    }

    /// <summary>
    /// 设置列显示
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public void btnSet_Click(object sender, EventArgs e)
    {
        // Opens the column-settings window with grant level 1. When the window closes it refreshes
        // through btnRefresh's client ID.
        string menuId = Request.QueryString["menuId"].ToString();
        int setgrant = 1;
        OpenColumnsSettingWindow(menuId, setgrant, GVar.OperId, gvItemFabric, this.Page, btnRefresh.ClientID, "BranchWarehouse");
    }

    /// <summary>
    /// 添加
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void btnInsert_Click(object sender, EventArgs e)
    {
        // Adding needs the root or a four-character branch selected. A warehouse node, with a
        // number longer than four characters, cannot take children.
        if (TVItemType.SelectedNode == null || TVItemType.SelectedValue.ToString().Trim().Length > 4)
        {
            Alert("请选择添加机构或仓库！", this.Page);
            return;
        }
        string openScript = "var iWidth=600;var iHeight=430;var iTop = (window.screen.availHeight-30-iHeight)/2;var iLeft = (window.screen.availWidth-10-iWidth)/2;";

        // The dialog gets the selected value as type and the node text as value, so the detail
        // page knows which branch, or the root, the new record goes under.
        ScriptManager.RegisterStartupScript(this.Page, this.GetType(), "SHOW",
         "<script> " + openScript + " window.showModalDialog('BranchWarehouseDetail.aspx?menuId=" + JsString(Request.QueryString["menuId"].ToString()) + "&type=" + JsString(TVItemType.SelectedValue) + "&Refreshid=" + btnRefresh.ClientID + "&value=" + JsString(TVItemType.SelectedNode.Text) + "&filter='+Math.random(), window, 'dialogHeight='+iHeight+'px; dialogWidth='+iWidth+'px; title=机构新增; center=yes; scroll=no; resizable=no; status=no');</script>", false);
    }

    /// <summary>
    /// 将值写入脚本中的单引号字符串
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    private static string JsString(string value)
    {
        return System.Web.HttpUtility.JavaScriptStringEncode(value).Replace("%", "\\u0025");
    }

    /// <summary>
    /// 修改
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void btnModify_Click(object sender, EventArgs e)
    {
        // Remembers the current grid page in the static index field before the edit dialog opens.
        index = gvItemFabric.CurrentPageIndex;
        string openScript = "var iWidth=600;var iHeight=430;var iTop = (window.screen.availHeight-30-iHeight)/2;var iLeft = (window.screen.availWidth-10-iWidth)/2;";

        // Edits the branch whose number is in hidClsNo, which client-side row selection is
        // expected to fill. RunCheck must have passed for this postback to arrive.
        ScriptManager.RegisterStartupScript(this.Page, this.GetType(), "SHOW",
          "<script> " + openScript + "window.showModalDialog('BranchWarehouseDetail.aspx?menuId=" + JsString(Request.QueryString["menuId"].ToString()) + "&branch_no=" + JsString(hidClsNo.Text.ToString().Trim()) + "&Refreshid=" + btnRefresh.ClientID + "&filter='+Math.random(), window, 'dialogHeight='+iHeight+'px; dialogWidth='+iWidth+'px; title=修改门店; center=yes; scroll=no; resizable=no; status=no');</script>", false);
    }

    /// <summary>
    /// 刷新
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void btnRefresh_Click(object sender, EventArgs e)
    {
        // Rebinds and keeps the current page, so the grid stays where it was after a dialog saves.
        gvItemFabric.DataTableBing();
    }

    /// <summary>
    /// 删除
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void btnDelete_Click(object sender, EventArgs e)
    {
        string deleteBranchNo = string.Empty;
        #region 获取选择行
        // hidChkRow holds a leading separator followed by comma-separated grid row indexes. For
        // example, ",3" becomes "3" and means row 3 of the current page. Two or more indexes are
        // rejected.
        string str = hidChkRow.Text.Trim();
        if (str.Length > 0)
        {
            str = str.Substring(1);
            string[] strs = str.Split(',');
            if (strs.Length > 1)
            {
                Alert("删除不支持批量操作！", Page);
                return;
            }
            if (strs.Length == 1)  //单选
            {
                int i = SIString.TryInt(strs[0]);
                int colIndex = gvItemFabric.GetColIndex("branch_no");
                // The branch number is read from the text of the hyperlink in the branch_no
                // column, the same control that RowDataBound links.
                deleteBranchNo = (gvItemFabric.Rows[i].Cells[colIndex].Controls[0] as HyperLink).Text.Trim();
            }

        }
        #endregion
        // With no checkbox selection, the branch last picked into hidClsNo is used.
        if (string.IsNullOrEmpty(deleteBranchNo))
        {
            deleteBranchNo = hidClsNo.Text.Trim();
        }
        string strbranchcode = string.Empty;
        // Branch "0000" is the system default and can never be deleted.
        if (deleteBranchNo.Equals("0000"))
        {
            Alert("系统默认机构，不能删除！", this.Page);
            return;
        }
        if (_bif.CheckBusiness(deleteBranchNo))
        {
            if (deleteBranchNo.Length == 4)
            {
                Alert("机构[" + deleteBranchNo + "]已经发生业务，不能删除！", this.Page);
                return;
            }
            else
            {
                Alert("仓库[" + deleteBranchNo + "]已经发生业务，不能删除！", this.Page);
                return;
            }
        }
        // A branch may be deleted only when it has at most one warehouse. That single warehouse is
        // looked up into strbranchcode, must also be free of business, and is deleted together
        // with the branch.
        if (deleteBranchNo.Length == 4)
        {
            if (_bif.ExistsBranch(deleteBranchNo).Rows.Count > 1)
            {
                Alert("机构[" + deleteBranchNo + "]下存在多个仓库，不能删除！", this.Page);
                return;
            }
            if (_bif.ExistsBranch(deleteBranchNo).Rows.Count == 1)
            {
                strbranchcode = _bif.GetBranchStock(deleteBranchNo);
                if (_bif.CheckBusiness(strbranchcode))
                {
                    Alert("机构[" + deleteBranchNo + "]下仓库[" + strbranchcode + "]已经发生业务，不能删除！", this.Page);
                    return;
                }
            }
        }
        else
        {
            // For a warehouse, the first four characters give its branch. BranchExistStock must
            // confirm the branch keeps a warehouse, or the delete stops.
            if (!_bif.BranchExistStock(deleteBranchNo.ToString().Substring(0, 4).Trim(), deleteBranchNo))
            {
                Alert("机构[" + deleteBranchNo.ToString().Substring(0, 4).Trim() + "]下必须存在一个仓库，不能删除仓库[" + deleteBranchNo + "]！", this.Page);
                return;
            }
        }

        SYSOperatorBll sob = new SYSOperatorBll();
        // Deletion also stops while any operator still belongs to this branch number.
        if (sob.SelectOperatorCount(deleteBranchNo) > 0)
        {
            Alert("机构[" + deleteBranchNo + "]下存在用户，请修改用户机构后再删除！", this.Page);
            return;
        }

        if (!strbranchcode.Trim().Equals(""))
        {
            // Because && short-circuits, the warehouse is deleted only after the branch delete
            // reports at least one row. Branch prices are removed only on success.
            if (_bif.Delete(deleteBranchNo) > 0 && _bif.Delete(strbranchcode) > 0)
            {
                _pcb.DeleteAll(deleteBranchNo);
                Alert("删除成功！", this.Page);
                hidTreeSelectedValue.Value = "";
            }
            else
            {
                Alert("删除失败！", this.Page);
            }

        }
        else
        {
            if (_bif.Delete(deleteBranchNo) > 0)
            {
                _pcb.DeleteAll(deleteBranchNo);
                Alert("删除成功！", this.Page);
                hidTreeSelectedValue.Value = "";
            }
            else
            {
                Alert("删除失败！", this.Page);
            }
        }
        // Rebuilds the tree keeping the previous selection through hidParent, rebinds from page
        // one and clears the single-row selection.
        BindTree(hidParent.Text.Trim());
        SetData();
        hidClsNo.Text = "";
    }

    /// <summary>
    /// 查询
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    static string strQurey = string.Empty;
    /// <summary>
    /// Sets the shared branchNo and strQurey fields. The search itself happens in FabricDataBind,
    /// which reads txtQuery directly, and SetData restarts at the first page.
    /// </summary>
    protected void btnQuery_Click(object sender, EventArgs e)
    {
        if (txtQuery.Text == "关键字可输入编码、名称进行查询")
        {
            branchNo = "";
        }
        else
        {
            branchNo = txtQuery.Text.Trim();
        }
        strQurey = "1";
        SetData();

    }

    private SYSColumnsBll _objColumnBll = new SYSColumnsBll();

    /// <summary>
    /// Rebuilds the tree keeping the current selection and reloads the grid from page one.
    /// </summary>
    protected void hidBtn_Click(object sender, EventArgs e)
    {
        BindTree(hidParent.Text.Trim());
        SetData();
    }

    /// <summary>
    /// 打印
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void btnPrint_Click(object sender, EventArgs e)
    {
        // RowCount reflects the currently bound grid, so an empty result blocks printing before
        // any report data is fetched.
        if (gvItemFabric.RowCount == 0)
        {
            Alert("当前列表无数据，不能打印！", this.Page);
            return;
        }
        // In demo or no-dongle mode, printing is allowed only when the system value print_demo_use
        // is "1".
        if (GVar.IsDemo || GVar.IsNoneDog)
        {
            if (PubClass.GetSystemValue("print_demo_use") != "1")
            {
                ScriptManager.RegisterStartupScript(this, this.GetType(), "commprint", "<script>alert('演示版或无锁状态下,不支持打印功能！');</script>", false);
                return;
            }
        }
        CommReport objprint = new CommReport();
        // ASP.NET query-string lookup ignores case, so "MenuId" finds the same parameter as
        // "menuId" elsewhere.
        string menuId = Request.QueryString["MenuId"].ToString();
        ReportParameter Parameter_operid = new ReportParameter("inoper_id", GVar.OperName);
        ReportParameter Parameter_title = new ReportParameter("print_title", CommonBLL.GetMenuName(menuId).Trim());
        // Three report parameters: the operator's name, a title taken from the menu name, and an
        // empty search time.
        ReportParameter Parameter_time = new ReportParameter("searchTime", "");
        ReportParameter[] rpt = { Parameter_operid, Parameter_title, Parameter_time };
        PagingBase pageModel = new PagingBase();
        // GeAllData makes FabricDataBind return every matching row, not just the current grid
        // page, under the same area, tree and keyword filters.
        pageModel.GeAllData = true;
        objprint.menuId = menuId;
        objprint.listDf = gvItemFabric.Columns;
        objprint.rptParam = rpt;
        objprint.dtdata = FabricDataBind(pageModel).ResultDt;
        // 打印数据 序列化
        PrintObj = objprint.dtdata.ToJson();
        ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), "onrptprint", "<script>Print()</script>", false);
    }

    /// <summary>
    /// 导出
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void btnExport_Click(object sender, EventArgs e)
    {

        // Checked again on the server even though Page_Load greys out the button, since the
        // postback can still arrive.
        if (PubClass.GetSystemValue(SystemKeyConstants.DisabledExport).Equals("1"))
        {
            Alert("您的系统暂不支持导出功能！", this.Page);
            return;
        }
        if (gvItemFabric.RowCount == 0)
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
        CommReport objprint = new CommReport();
        PagingBase pageModel = new PagingBase();

        string menuId = Request.QueryString["MenuId"].ToString();
        ReportParameter Parameter_operid = new ReportParameter("inoper_id", GVar.OperName);
        ReportParameter Parameter_title = new ReportParameter("print_title", CommonBLL.GetMenuName(menuId).Trim());
        ReportParameter Parameter_time =new ReportParameter("searchTime", "");
        ReportParameter[] rpt = { Parameter_operid, Parameter_title, Parameter_time };

        pageModel.GeAllData = true;
        objprint.menuId = menuId;
        objprint.listDf = gvItemFabric.Columns;
        objprint.rptParam = rpt;
        // dtFormat reshapes the full result to match the visible grid columns: same order, header
        // text as column names, and formatted strings.
        objprint.dtdata = dtFormat(FabricDataBind(pageModel).ResultDt, objprint.listDf);

        // rptParam[1] is the title parameter, so the file is named after the menu plus a timestamp
        // in yyyy-MM-dd_HHmmss form.
        string exportFileTitle = objprint.rptParam[1].Values[0];
        string fileName = exportFileTitle + DateTime.Now.ToString("yyyy-MM-dd_HHmmss") + ".xlsx";

        var exportPath = GenerateExportDir() + "\\" + fileName;
        var downFile = "ExportFiles/" + fileName;
        // The file is written to the physical ExportFiles folder, and the client Export() receives
        // the matching relative path so the browser can download it.
        ExcelHelper.GenerateExcelXLSX(objprint.dtdata, exportPath);

        ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), "onrptexport", "<script>Export('" + JsString(downFile) + "');</script>", false);
    }
    /// <summary>
    /// 生成文件夹及文件
    /// </summary>
    /// <returns></returns>
    public virtual string GenerateExportDir()
    {
        // Virtual, so a derived page can change where exports go. The folder is created on first
        // use.
        string filePath = System.Web.HttpContext.Current.Server.MapPath("~/ExportFiles");
        if (!System.IO.Directory.Exists(filePath))
        {
            DirectoryInfo info = System.IO.Directory.CreateDirectory(filePath); // 创建目录
            DirectorySecurity dirSecurity = new DirectorySecurity();
            // With ContainerInherit and InheritOnly, this Modify rule for the IIS_IUSRS group is
            // inherited by subfolders and does not apply to the folder itself.
            dirSecurity.AddAccessRule(new FileSystemAccessRule("IIS_IUSRS", FileSystemRights.Modify, InheritanceFlags.ContainerInherit, PropagationFlags.InheritOnly, AccessControlType.Allow));
            info.SetAccessControl(dirSecurity);
        }
        return filePath;
    }
    /// <summary>
    /// 表格整理
    /// </summary>
    /// <param name="targetDt"></param>
    /// <param name="formatCols"></param>
    /// <returns></returns>
    private DataTable dtFormat(DataTable targetDt, DataControlFieldCollection formatCols)
    {
        // removedCols, despite its name, collects the header names of the columns to keep.
        List<string> removedCols = new List<string>();

        int orderByIndex = 0;
        // First pass: walks the grid columns in display order. Each bound or hyperlink column
        // whose data field exists in the table is moved to the next ordinal and renamed to its
        // header text.
        foreach (DataControlField col in formatCols)
        {
            BoundFieldEx boundFieldEx = col as BoundFieldEx;
            if (boundFieldEx != null && targetDt.Columns.IndexOf(boundFieldEx.DataField) != -1)
            {
                targetDt.Columns[boundFieldEx.DataField].SetOrdinal(orderByIndex++);
                targetDt.Columns[boundFieldEx.DataField].ColumnName = boundFieldEx.HeaderText;
                removedCols.Add(boundFieldEx.HeaderText);
            }
            else
            {
                HyperLinkFieldEx linkFieldEx = col as HyperLinkFieldEx;
                if (linkFieldEx != null && targetDt.Columns.IndexOf(linkFieldEx.DataTextField) != -1)
                {
                    targetDt.Columns[linkFieldEx.DataTextField].SetOrdinal(orderByIndex++);
                    targetDt.Columns[linkFieldEx.DataTextField].ColumnName = linkFieldEx.HeaderText;
                    removedCols.Add(linkFieldEx.HeaderText);
                }
                else
                {
                    TemplateFieldEx templateFieldEx = col as TemplateFieldEx;
                    // A template column with ColFlag 1 becomes an added "行号" column at its
                    // position. RowDataBound does not touch it, and it is numbered below.
                    if (templateFieldEx != null && templateFieldEx.ColFlag == 1)
                    {
                        removedCols.Add(templateFieldEx.HeaderText);
                        targetDt.Columns.Add("行号").SetOrdinal(orderByIndex++);
                    }
                }
            }
        }

        // The columns are copied to an array first, because removing from DataColumnCollection
        // while enumerating it would throw. Every column not kept is dropped from targetDt, which
        // changes the caller's table in place.
        DataColumn[] dcs = new DataColumn[targetDt.Columns.Count];
        targetDt.Columns.CopyTo(dcs, 0);
        foreach (DataColumn c in dcs)
        {
            if (removedCols.IndexOf(c.ColumnName) == -1 && c.ColumnName != "行号")
            {
                targetDt.Columns.Remove(c.ColumnName);
            }
        }

        // Clone copies only the schema. Because the clone has no rows, every column's type can be
        // switched to string, which lets formatted text be stored in the same cells.
        DataTable newDt = targetDt.Clone();
        newDt.Clear();

        foreach (DataColumn newCol in newDt.Columns)
        {
            newCol.DataType = typeof(string);
        }

        int rowIndex = 1;
        foreach (DataRow row in targetDt.Rows)
        {
            DataRow newrow = newDt.NewRow();
            newrow.ItemArray = row.ItemArray;
            // Column 0 receives the running number 1, 2, 3 and so on. That is the "行号" column when
            // the ColFlag template column comes first in the grid.
            newrow[0] = rowIndex++;

            foreach (DataControlField col in formatCols)
            {
                BoundFieldEx boundFieldEx = col as BoundFieldEx;
                // Only non-empty values of columns with a global format are rewritten. They are
                // looked up by header text, because the first pass renamed the columns.
                if (boundFieldEx != null && boundFieldEx.GlobalFormat != GlobalFormatType.None && !string.IsNullOrEmpty(row[col.HeaderText].ToString()))
                {
                    newrow[boundFieldEx.HeaderText] = formatter(row[boundFieldEx.HeaderText].ToString(), boundFieldEx.GlobalFormat, boundFieldEx.GlobalFormatString);
                }
                else
                {
                    HyperLinkFieldEx linkFieldEx = col as HyperLinkFieldEx;
                    if (linkFieldEx != null && linkFieldEx.GlobalFormat != GlobalFormatType.None && !string.IsNullOrEmpty(row[col.HeaderText].ToString()))
                    {
                        newrow[linkFieldEx.HeaderText] = formatter(row[linkFieldEx.HeaderText].ToString(), linkFieldEx.GlobalFormat, linkFieldEx.GlobalFormatString);
                    }
                    else
                    {
                        TemplateFieldEx templateFieldEx = col as TemplateFieldEx;
                        if (templateFieldEx != null && templateFieldEx.GlobalFormat != GlobalFormatType.None && !string.IsNullOrEmpty(row[col.HeaderText].ToString()))
                        {
                            newrow[templateFieldEx.HeaderText] = formatter(row[templateFieldEx.HeaderText].ToString(), templateFieldEx.GlobalFormat, templateFieldEx.GlobalFormatString);
                        }
                    }
                }
            }
            newDt.Rows.Add(newrow);
        }
        // Both tables are marked unchanged, so the export sees plain rows with no pending edits.
        targetDt.AcceptChanges();
        newDt.AcceptChanges();

        return newDt;
    }
    /// <summary>
    /// 格式化内容
    /// </summary>
    /// <param name="value"></param>
    /// <param name="type"></param>
    /// <param name="formatstr"></param>
    /// <returns></returns>
    private string formatter(string value, GlobalFormatType type, string formatStr)
    {
        string f = value;
        // Types not listed here return the value unchanged. A value that cannot be parsed as a
        // date or a decimal throws FormatException.
        switch (type)
        {
            case GlobalFormatType.Date:
                DateTime dt = DateTime.Parse(value);
                f = dt.ToString(formatStr);
                // In .NET format strings "/" means the culture's date separator, which may be "-".
                // The replace forces real slashes for this one pattern.
                if (formatStr.Trim() == "yyyy/MM/dd")
                {
                    f = f.Replace("-", "/");
                }
                break;
            case GlobalFormatType.Time:
                f = DateTime.Parse(value).ToString(formatStr);
                break;
            case GlobalFormatType.Amount:
            case GlobalFormatType.Money:
            case GlobalFormatType.Number:
            case GlobalFormatType.Price:
            case GlobalFormatType.Quantity:
                // Numeric kinds share decimal formatting. For example, "12.5" with format "0.00"
                // gives "12.50".
                f = decimal.Parse(value).ToString(formatStr);
                break;
        }

        return f;
    }



    /// <summary>
    /// 调用打印
    /// </summary>
    /// <returns></returns>
    [System.Web.Services.WebMethod(EnableSession = true)]
    public static object GetPrintObj()
    {
        // EnableSession is required for the static page method to reach the session that PrintObj
        // reads.
        return PrintObj;
    }
    protected void ddlArea_TextChanged(object sender, EventArgs e)
    {
        // A new area rebuilds the tree without any selection, so the root is selected, then
        // reloads the grid from page one.
        BindTree("");
        SetData();
    }


    /// <summary>
    /// 上架
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void btnUpWxd_ServerClick(object sender, EventArgs e)
    {
        // Uses the same leading-separator, comma-separated row-index format as the delete handler,
        // but several rows are allowed here.
        string str = hidChkRow.Text.Trim();
        if (str.Length == 0)
        {
            Alert("请选择要上架的记录！", this.Page);
            return;
        }
        str = str.Substring(1);
        string[] strs = str.Split(',');


        string shopId = _operGrant.GetWxdShopId();

        List<SynchroBranchSimple> dataList = new List<SynchroBranchSimple>();
        foreach (string rowIdx in strs)
        {
            int i = SIString.TryInt(rowIdx);
            int colIndex = gvItemFabric.GetColIndex("branch_no");
            string branchno = (gvItemFabric.Rows[i].Cells[colIndex].Controls[0] as HyperLink).Text.Trim();
            DataTable dt = _bif.GetBranchInfoByID(branchno);
            // A row with trade_type "5" is refused as a warehouse, and the whole operation stops
            // before anything is sent.
            if (dt != null && dt.Rows.Count > 0&&dt.Rows[0]["trade_type"].ToString()=="5")
            {
                Alert("不允许上架仓库！请重新选择门店", this.Page);
                return;
            }


            // Rows already on the shelf are skipped. "1".Equals(object) matches only when the
            // column holds the string "1".
            if (dt != null && dt.Rows.Count > 0 && !"1".Equals(dt.Rows[0]["net_flag"]))
            {
                dataList.Add(new SynchroBranchSimple()
                {
                    ShopId = shopId,
                    BranchNo = branchno,
                    BranchName = SIString.TryStr(dt.Rows[0]["branch_name"]),
                    IsOnStore = true,
                    BranchAddress = SIString.TryStr(dt.Rows[0]["address"]),
                    DescInfo = SIString.TryStr(dt.Rows[0]["memo"]),
                    Tel=SIString.TryStr(dt.Rows[0]["branch_tel"])
                    
                });
            }
        }
        // When every selected row was skipped, the same "please select" alert is shown and no
        // request is sent.
        if (dataList.Count == 0)
        {
            Alert("请选择要上架的记录！", this.Page);
            return;
        }

        string wxdServUrl = string.Format("{0}/OperAtion/K?operation=SynchroBranchSimple&shopid={1}", _operGrant.GetWxdApiDomain(), shopId);
        // The whole list is posted as one JSON array to the SynchroBranchSimple operation for this
        // shop, with a 30-second timeout.
        string jsonResult = HttpHelper.PostJson(wxdServUrl, JsonConvert.SerializeObject(dataList), 30 * 1000);
        if (string.IsNullOrEmpty(jsonResult))
        {
            Alert("返回数据异常,请重试！", this.Page);
            return;
        }
        WxdSimpleResult result = JsonConvert.DeserializeObject<WxdSimpleResult>(jsonResult);
        // Result codes "1" and "2" both count as success. Only then is net_flag set to "1" locally
        // for exactly the branches that were sent.
        if (result.code == "1" || result.code == "2")
        {
            // 本地回调更新门店状态
            string upCodeStr = string.Join(",", dataList.Select(x => x.BranchNo).ToList());
            CommonBLL.UpdateWxdNetFlag("t_bd_branch_info", "branch_no", upCodeStr, "1", true);
            hidChkRow.Text = string.Empty;
            // Clears the selection, then clicks the query button from the client so the grid
            // reloads with the new status.
            ScriptManager.RegisterStartupScript(this, this.GetType(), "successTips", "<script>alert('操作成功！');document.getElementById('" + btnQuery.ClientID + "').click();</script>", false);
        }
        else
        {
            Alert("操作失败！" + result.message, this.Page);
        }
    }

    /// <summary>
    /// 下架
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void btnDownWxd_ServerClick(object sender, EventArgs e)
    {
        string str = hidChkRow.Text.Trim();
        if (str.Length == 0)
        {
            Alert("请选择要下架的记录！", this.Page);
            return;
        }
        str = str.Substring(1);
        string[] strs = str.Split(',');

        string shopId = _operGrant.GetWxdShopId();

        List<SynchroBranchSimple> dataList = new List<SynchroBranchSimple>();
        foreach (string rowIdx in strs)
        {
            int i = SIString.TryInt(rowIdx);
            int colIndex = gvItemFabric.GetColIndex("branch_no");
            string branchno = (gvItemFabric.Rows[i].Cells[colIndex].Controls[0] as HyperLink).Text.Trim();
            DataTable dt = _bif.GetBranchInfoByID(branchno);
            // Only rows currently marked on the shelf (net_flag string "1") are sent, with
            // IsOnStore false. No warehouse check is made here.
            if (dt != null && dt.Rows.Count > 0 && "1".Equals(dt.Rows[0]["net_flag"]))
            {
                dataList.Add(new SynchroBranchSimple()
                {
                    ShopId = shopId,
                    BranchNo = branchno,
                    BranchName = SIString.TryStr(dt.Rows[0]["branch_name"]),
                    IsOnStore = false,
                    BranchAddress = SIString.TryStr(dt.Rows[0]["address"]),
                    DescInfo = SIString.TryStr(dt.Rows[0]["memo"]),
                    Tel = SIString.TryStr(dt.Rows[0]["branch_tel"])
                });
            }
        }
        if (dataList.Count == 0)
        {
            Alert("请选择要下架的记录！", this.Page);
            return;
        }

        string wxdServUrl = string.Format("{0}/OperAtion/K?operation=SynchroBranchSimple&shopid={1}", _operGrant.GetWxdApiDomain(), shopId);
        string jsonResult = HttpHelper.PostJson(wxdServUrl, JsonConvert.SerializeObject(dataList), 30 * 1000);
        if (string.IsNullOrEmpty(jsonResult))
        {
            Alert("返回数据异常,请重试！", this.Page);
            return;
        }
        WxdSimpleResult result = JsonConvert.DeserializeObject<WxdSimpleResult>(jsonResult);
        if (result.code == "1" || result.code == "2")
        {
            // 本地回调更新门店状态
            string upCodeStr = string.Join(",", dataList.Select(x => x.BranchNo).ToList());
            // After a success code the same branches get net_flag "2" locally, the value used for
            // the off-shelf state.
            CommonBLL.UpdateWxdNetFlag("t_bd_branch_info", "branch_no", upCodeStr, "2", true);
            hidChkRow.Text = string.Empty;
            ScriptManager.RegisterStartupScript(this, this.GetType(), "successTips", "<script>alert('操作成功！');document.getElementById('" + btnQuery.ClientID + "').click();</script>", false);
        }
        else
        {
            Alert("操作失败！" + result.message, this.Page);
        }
    }
}
