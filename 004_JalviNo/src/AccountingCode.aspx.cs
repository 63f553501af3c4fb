/*
 * Maintains accounting codes one category at a time. A tree of five fixed categories picks the
 * category, a paged grid lists that category's codes, and a pop-up form adds, edits or deletes
 * them. Clicking a code in the grid runs client script that copies the row into the form and the
 * hidden key field, then clicks Modify, which reloads the row by key and category. Save inserts
 * when the hidden key field is empty and updates otherwise. Which grid columns and form rows show
 * depends on the selected category. Printing puts the full list into the session, and a page
 * method returns it to client script.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using EVMETOR.WebControl;
using EVMETOR.Common;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using EVMETOR.ISHOP4.BLL;
using EVMETOR.ISHOP4.MODEL;
using EVMETOR.ISHOP4.DAL;
using ICSharpCode.SharpZipLib.Zip;
using Microsoft.Reporting.WebForms;
using System.Data.Sql;
using System.Data.SqlClient;

public partial class ProCode_Bas_AccountingCode : BasePage
{
    private BDBaseCodeBll _bcb = new BDBaseCodeBll();
    /// <summary>
    /// Data access for payment codes, used for listing, lookups, existence checks, insert, update
    /// and delete.
    /// </summary>
    private BDPaymentInfoBll _bib = new BDPaymentInfoBll();
    private SYSColumnsBll _objColumnBll = new SYSColumnsBll();
    private CommReport objprint = new CommReport();
    /// <summary>
    /// Static only in syntax: the value lives in the current user's session, so each user has their
    /// own print data, and it can only be read during a request that has session state.
    /// </summary>
    private static object PrintObj
    {
        get { return HttpContext.Current.Session["PrintObj"]; }
        set { HttpContext.Current.Session["PrintObj"] = value; }
    }
    protected void Page_Load(object sender, EventArgs e)
    {
        // Control attributes and tree nodes persist in view state, so they are set up once on
        // first load.
        if (!IsPostBack)
        {
            txtMemo.Attributes.Add("onblur", "$('#" + btnSave.ClientID + "').focus();");
            // In modify mode the code box is disabled and cannot take focus, so the catch moves
            // focus to the name box instead.
            btnSave.Attributes.Add("onblur", "try{document.all." + txtPayWay.ClientID + ".focus();}catch(e){document.all." + txtPayName.ClientID + ".focus();}");
            btnSave.Attributes.Add("onclick", "if(!SaveCheck()) return false;");
            // Pressing Enter on the focused Save button clicks it, so the client SaveCheck still
            // runs first.
            btnSave.Attributes.Add("onkeydown", "if(event.keyCode==13) {$('#" + btnSave.ClientID + "').click();}");
            // Modify and Delete first check on the client that the hidden key field holds a
            // selected row.
            btnModify.Attributes.Add("onclick", "if(!RunCheck('" + hidClsNo.ClientID + "')) return false;");
            btnDelete.Attributes.Add("onclick", "if(!RunCheck('" + hidClsNo.ClientID + "')){return false; } else if(!confirm('确认删除本条记录吗?')){ return false;} ");
            BindTree();
            SetData();
        }
        // Startup scripts are not kept between requests, so the layout scripts are registered on
        // every load, postbacks included.
        BasePage.RegisterJs2("divHegith", "SetDivHegith(1, '', 'divQuery');SetDivTreeHeightIn5();", Page);
        //表头和数据表格列宽一致
        BasePage.RegisterJs2("", "SetHeader('div_RootHeader','ctl00_MPContent_gvItemFabric', 'SheetDetailDiv')", Page);
    }
    private void BindTree()
    {
        //节点类别
        TreeNode node0 = new TreeNode("账务代码", "");
        // The root node has an empty value. The first category is selected so the first grid bind
        // lists it. The values run 0, 1, 2, 4, 5, with no node for 3.
        TreeNode snode1 = new TreeNode();
        snode1.Text = GetTextByNo("0");
        snode1.Value = "0";
        snode1.Selected = true;

        TreeNode snode2 = new TreeNode();
        snode2.Text = GetTextByNo("1");
        snode2.Value = "1";

        TreeNode snode3 = new TreeNode();
        snode3.Text = GetTextByNo("2");
        snode3.Value = "2";

        TreeNode snode4 = new TreeNode();
        snode4.Text = GetTextByNo("4");
        snode4.Value = "4";

        TreeNode snode5 = new TreeNode();
        snode5.Text = GetTextByNo("5");
        snode5.Value = "5";

        node0.ChildNodes.Add(snode1);
        node0.ChildNodes.Add(snode2);
        node0.ChildNodes.Add(snode3);
        node0.ChildNodes.Add(snode4);
        node0.ChildNodes.Add(snode5);

        
        TVItemType.Nodes.Add(node0);
    }
    
    /// <summary>
    /// Maps a category value to its display name. Any value other than 0, 1, 2, 4 or 5 gives an
    /// empty string.
    /// </summary>
    private string GetTextByNo(string no)
    {
        string Text = string.Empty;
        switch (no)
        {
            case "0":
                Text = "前台付款方式";
                break;

            case "1":
                Text = "非交易收入";
                break;

            case "2":
                Text = "后台付款方式";
                break;

            case "4":
                Text = "往来费用";
                break;

            case "5":
                Text = "现金账户付款方式";
                break;
        }
        return Text;
    }


    protected void btnRefresh_Click(object sender, EventArgs e)
    {
        // Also the callback target of the column settings window, which btnSet_Click hands
        // btnRefresh's client id.
        gvItemFabric.DataTableBing();
    }
    public void SetData()
    {
        gvItemFabric.DataTableBing();
    }
    /// <summary>
    /// 列设置事件
    /// </summary>
    public void gvItemFabric_Bind()
    {
        // Applies the saved column layout for this menu and operator first, so the category rules
        // below override it for this bind.
        ColumnsSetting.GetSettings(Request["menuId"].Trim(), 1, GVar.OperId, gvItemFabric);
        PagingBase pageModel = ColumnsSetting.GetPagingModel(gvItemFabric);
        // Only category 0 shows the points, account flag and cash drawer columns. Only an index
        // above zero counts as found, so a column at position 0 is left as it is.
        if (TVItemType.SelectedValue.Trim() != "0")
        {
            int index = gvItemFabric.GetColIndex("jf_flag_name");
            if (index > 0)
            {
                gvItemFabric.Columns[index].As<BoundFieldEx>().ColVisible = false;
                gvItemFabric.GetColumn("jf_flag_name").As<BoundFieldEx>().ColVisible = false;
            }
            index = gvItemFabric.GetColIndex("acc_flag");
            if (index > 0)
            {
                gvItemFabric.Columns[index].As<BoundFieldEx>().ColVisible = false;
                gvItemFabric.GetColumn("acc_flag").As<BoundFieldEx>().ColVisible = false;
            }
            index = gvItemFabric.GetColIndex("open_drawer_flag");
            if (index > 0)
            {
                gvItemFabric.Columns[index].As<BoundFieldEx>().ColVisible = false;
                gvItemFabric.GetColumn("open_drawer_flag").As<BoundFieldEx>().ColVisible = false;
            }

        }
        else
        {
            int index = gvItemFabric.GetColIndex("open_drawer_flag");
            if (index > 0)
            {
                gvItemFabric.Columns[index].As<BoundFieldEx>().ColVisible = true;
                gvItemFabric.GetColumn("open_drawer_flag").As<BoundFieldEx>().ColVisible = true;
            }
        }

        // The jk_flag_name column stays visible only for categories 0 and 1.
        if (TVItemType.SelectedValue.Trim() != "0" && TVItemType.SelectedValue.Trim() != "1")
        {
            int index = gvItemFabric.GetColIndex("jk_flag_name");
            if (index > 0)
            {
                gvItemFabric.Columns[index].As<BoundFieldEx>().ColVisible = false;
                gvItemFabric.GetColumn("jk_flag_name").As<BoundFieldEx>().ColVisible = false;
            }
        }
        // The paging model carries the page request to the data layer and comes back with the
        // result rows, which are then handed to the grid.
        pageModel = GetAllCode(pageModel);
        ColumnsSetting.SetPagingModel(pageModel, gvItemFabric);
    }
    public PagingBase GetAllCode(PagingBase pageModel)
    {
        // Lists codes of the selected category. btnPrint passes a model with GeAllData set to get
        // every row rather than one page.
        pageModel = _bib.GetAllCode(TVItemType.SelectedValue.ToString(), pageModel);
        return pageModel;

    }
    protected void btnSet_Click(object sender, EventArgs e)
    {
        string menuId = Request.QueryString["menuId"].ToString();
        // Column type 1 matches the one gvItemFabric_Bind loads, so the window edits the same
        // saved layout.
        int colType = 1;
        BasePage.OpenColumnsSettingWindow(menuId, colType, GVar.OperId, gvItemFabric, Page, btnRefresh.ClientID, "AccountingCode");//刷新列设置后的表格
    }


    protected void TVItemType_SelectedNodeChanged(object sender, EventArgs e)
    {
        // Switching category applies the same column rules as gvItemFabric_Bind. It also clears
        // the key and form fields, so a row from the old category cannot be modified or deleted
        // under the new one.
        if (TVItemType.SelectedValue == "代码类别")
        {
            return;
        }
        if (TVItemType.SelectedValue.Trim() == "0")
        {
            int index = gvItemFabric.GetColIndex("jf_flag_name");
            if (index > 0)
            {
                gvItemFabric.Columns[index].As<BoundFieldEx>().ColVisible = true;
                gvItemFabric.GetColumn("jf_flag_name").As<BoundFieldEx>().ColVisible = true;
            }
            index = gvItemFabric.GetColIndex("acc_flag");
            if (index > 0)
            {
                gvItemFabric.Columns[index].As<BoundFieldEx>().ColVisible = true;
                gvItemFabric.GetColumn("acc_flag").As<BoundFieldEx>().ColVisible = true;
            }
            index = gvItemFabric.GetColIndex("open_drawer_flag");
            if (index > 0)
            {
                gvItemFabric.Columns[index].As<BoundFieldEx>().ColVisible = true;
                gvItemFabric.GetColumn("open_drawer_flag").As<BoundFieldEx>().ColVisible = true;
            }
        }
        else
        {
            int index = gvItemFabric.GetColIndex("jf_flag_name");
            if (index > 0)
            {
                gvItemFabric.Columns[index].As<BoundFieldEx>().ColVisible = false;
                gvItemFabric.GetColumn("jf_flag_name").As<BoundFieldEx>().ColVisible = false;
            }
            index = gvItemFabric.GetColIndex("acc_flag");
            if (index > 0)
            {
                gvItemFabric.Columns[index].As<BoundFieldEx>().ColVisible = false;
                gvItemFabric.GetColumn("acc_flag").As<BoundFieldEx>().ColVisible = false;
            }
            index = gvItemFabric.GetColIndex("open_drawer_flag");
            if (index > 0)
            {
                gvItemFabric.Columns[index].As<BoundFieldEx>().ColVisible = false;
                gvItemFabric.GetColumn("open_drawer_flag").As<BoundFieldEx>().ColVisible = false;
            }
        }

        if (TVItemType.SelectedValue.Trim() == "0" || TVItemType.SelectedValue.Trim() == "1")
        {
            int index = gvItemFabric.GetColIndex("jk_flag_name");
            if (index > 0)
            {
                gvItemFabric.Columns[index].As<BoundFieldEx>().ColVisible = true;
                gvItemFabric.GetColumn("jk_flag_name").As<BoundFieldEx>().ColVisible = true;
            }
        }
        else
        {
            int index = gvItemFabric.GetColIndex("jk_flag_name");
            if (index > 0)
            {
                gvItemFabric.Columns[index].As<BoundFieldEx>().ColVisible = false;
                gvItemFabric.GetColumn("jk_flag_name").As<BoundFieldEx>().ColVisible = false;
            }
        }

        hidClsNo.Text = "";
        txtPayWay.Text = "";
        txtPayName.Text = "";
        // Starts the new category on its first page, because the old page index may lie beyond its
        // last page.
        this.gvItemFabric.CurrentPageIndex = 0;
        SetData();
    }

    /// <summary>
    /// 是否显示积分设置相关控件
    /// </summary>
    private void ShowOrHideJkEdit()
    {
        // Shows the jk row for categories 0 and 1. For the others it hides the row and unchecks
        // the box, so the hidden box saves as 0.
        if (TVItemType.SelectedValue == "0" || TVItemType.SelectedValue == "1")
        {
            trJk.Visible = true;
            trJk.Disabled = false;
            jk_tips.Visible = true;
        }
        else
        {
            trJk.Visible = false;
            cbxJk_flag.Checked = false;
            jk_tips.Visible = false;
        }
    }
    protected void btnInsert_Click(object sender, EventArgs e)
    {
        // The root node has an empty value, so adding is refused until a real category is
        // selected.
        if (TVItemType.SelectedNode == null || string.IsNullOrEmpty(TVItemType.SelectedNode.Value))
        {
            BasePage.Alert("请先选择账务代码类型！", this.Page);
            return;
        }

        chkInsert.Enabled = true;
        txtPayWay.Text = "";
        txtPayName.Text = "";
        txtMemo.Text = "";
        lbItemCls.Text = TVItemType.SelectedNode.Text;
        // An empty key field is what makes btnSave_Click insert rather than update.
        hidClsNo.Text = "";
        txtMemo.Enabled = true;
        txtPayWay.Enabled = true;
        // New codes default to a rate of 1.00.
        txt_rate.Text = "1.00";
        BasePage.RegisterJs("OpenFrom();", this.Page);

        // The points row, the account flag cell and the cash drawer row apply to category 0 only.
        if (TVItemType.SelectedValue == "0")
        {
            tdAcc_flag.Style.Add("display", "block");
            trJf.Visible = true;
            trJf.Disabled = false;
            trOpenDrawerFlag.Visible = true;
            trOpenDrawerFlag.Disabled = false;
        }
        else
        {
            tdAcc_flag.Style.Add("display", "none");
            trJf.Visible = false;
            trOpenDrawerFlag.Visible = false;
        }
        ShowOrHideJkEdit();

        txtPayWay.Focus();

    }
    protected void btnSave_Click(object sender, EventArgs e)
    {
        // The hidden key is empty after Insert and holds the clicked code after a row click, which
        // chooses between insert and update.
        if (hidClsNo.Text == "")
        {
            string pay_way = txtPayWay.Text;
            string pay_name = txtPayName.Text;
            string pay_memo = txtMemo.Text;
            decimal rate = SIString.TryDec(txt_rate.Text);

            t_bd_payment_info _BDPaymentInfo = new t_bd_payment_info();
            _BDPaymentInfo.pay_way = pay_way;
            _BDPaymentInfo.pay_name = pay_name;
            _BDPaymentInfo.rate = rate;
            // The selected tree value becomes the stored category of the code.
            _BDPaymentInfo.pay_flag = TVItemType.SelectedValue;

            _BDPaymentInfo.pay_memo = pay_memo;
            _BDPaymentInfo.jf_flag = cbxJf_flag.Checked ? "1" : "0";
            _BDPaymentInfo.jk_flag = cbxJk_flag.Checked ? "1" : "0";
            // The account flag is stored inverted: a checked box saves 0 and an unchecked one
            // saves 1. btnModify_Click checks the box again when the listed value reads 启用.
            _BDPaymentInfo.acc_flag = cbxAcc_Flag.Checked ? "0" : "1";
            _BDPaymentInfo.open_drawer_flag = cbxOpenDrawerFlag.Checked ? "1" : "0";

            if (pay_name.Trim() == "")
            {
                BasePage.Alert("请输入账务代码名称！", this.Page);
                BasePage.RegisterJs("OpenFrom();", this.Page);
                return;
            }

            // Only spaces inside the trimmed code are rejected. For example, ' A1 ' passes this
            // check and 'A 1' does not.
            if (pay_way.Trim().Contains(" "))
            {
                BasePage.Alert("编码不允许有空格！", this.Page);
                BasePage.RegisterJs("OpenFrom();", this.Page);
                return;
            }
            //验证编码是否已使用
            if (_bib.Exists(pay_way, TVItemType.SelectedValue))
            {
                // The alert shows the name of the code that already uses this value. The code box
                // is then cleared for a new entry.
                string payname = _bib.GetCodeName(pay_way, TVItemType.SelectedValue).ToString();
                BasePage.Alert("编码[" + pay_way + "]" + payname + "已使用,请重新输入！", this.Page);
                txtPayWay.Text = "";
                BasePage.RegisterJs("OpenFrom();", this.Page);
                return;

            }


            //验证编码是否已被其他类别或系统隐藏代码使用
            if (TVItemType.SelectedValue == "0")
            {
                #region
                // Categories 0 and 1 share one code space. Both also reject codes held under
                // category 6, which the alert calls hidden system codes. The other categories are
                // only checked against themselves.
                if (_bib.Exists(pay_way, "1"))
                {
                    string payname = _bib.GetCodeName(pay_way, "1").ToString();
                    BasePage.Alert("编码[" + pay_way + "]" + payname + "已使用,请重新输入！", this.Page);
                    txtPayWay.Text = "";
                    BasePage.RegisterJs("OpenFrom();", this.Page);
                    return;

                }
                if (_bib.Exists(pay_way, "6"))
                {
                    string payname = _bib.GetCodeName(pay_way, "6").ToString();
                    BasePage.Alert("编码[" + pay_way + "]" + payname + "是系统隐藏代码，已使用,请重新输入！", this.Page);
                    txtPayWay.Text = "";
                    BasePage.RegisterJs("OpenFrom();", this.Page);
                    return;

                }

                #endregion
            }
            else if (TVItemType.SelectedValue == "1")
            {
                #region
                if (_bib.Exists(pay_way, "0"))
                {
                    string payname = _bib.GetCodeName(pay_way, "0").ToString();
                    BasePage.Alert("编码[" + pay_way + "]" + payname + "已使用,请重新输入！", this.Page);
                    txtPayWay.Text = "";
                    BasePage.RegisterJs("OpenFrom();", this.Page);
                    return;

                }
                if (_bib.Exists(pay_way, "6"))
                {
                    string payname = _bib.GetCodeName(pay_way, "6").ToString();
                    BasePage.Alert("编码[" + pay_way + "]" + payname + "是系统隐藏代码，已使用,请重新输入！", this.Page);
                    txtPayWay.Text = "";
                    BasePage.RegisterJs("OpenFrom();", this.Page);
                    return;

                }

                #endregion
            }


            // Insert returns a count, and any value above zero is reported as success.
            if (_bib.Insert(_BDPaymentInfo) > 0)
            {
                BasePage.Alert("增加成功!", this.Page);
            }
            else
            {
                BasePage.Alert("增加失败!", this.Page);
            }
        }
        else
        {
            // The code box is disabled in modify mode, so the code checks of the insert path are
            // not repeated here. Only the name is required.
            string pay_way = txtPayWay.Text;
            string pay_name = txtPayName.Text;
            string pay_memo = txtMemo.Text;
            decimal rate = SIString.TryDec(txt_rate.Text);

            t_bd_payment_info _BDPaymentInfo = new t_bd_payment_info();
            _BDPaymentInfo.pay_way = pay_way;
            _BDPaymentInfo.pay_name = pay_name;
            _BDPaymentInfo.rate = rate;
            _BDPaymentInfo.pay_flag = TVItemType.SelectedValue;

            _BDPaymentInfo.pay_memo = pay_memo;
            _BDPaymentInfo.jf_flag = cbxJf_flag.Checked ? "1" : "0";
            _BDPaymentInfo.jk_flag = cbxJk_flag.Checked ? "1" : "0";
            _BDPaymentInfo.acc_flag = cbxAcc_Flag.Checked ? "0" : "1";
            _BDPaymentInfo.open_drawer_flag = cbxOpenDrawerFlag.Checked ? "1" : "0";

            if (pay_name.Trim() == "")
            {
                BasePage.Alert("请输入账务代码名称！", this.Page);
                BasePage.RegisterJs("OpenFrom();", this.Page);
                return;
            }
            if (_bib.Update(_BDPaymentInfo) > 0)
            {
                BasePage.Alert(" 修改成功!", this.Page);
            }
            else
            {
                BasePage.Alert("修改失败!", this.Page);
            }
        }
        // With continuous entry checked, the form stays open and resets for the next code;
        // category 0 starts with points and the account flag checked. Otherwise every form row is
        // made visible again before the form closes, so the next open starts from the full layout.
        if (chkInsert.Checked)
        {
            BasePage.RegisterJs("OpenFrom();", this.Page);
            hidClsNo.Text = "";
            txtMemo.Text = "";
            txtPayWay.Enabled = true;
            txtPayName.Text = "";
            txtPayWay.Text = "";
            chkInsert.Checked = true;
            txtPayWay.Focus();
            txt_rate.Text = "1.00";
            if (TVItemType.SelectedValue == "0")
            {
                tdAcc_flag.Style.Add("display", "block");
                trJf.Visible = true;
                cbxJf_flag.Checked = true;
                cbxAcc_Flag.Checked = true;
                trOpenDrawerFlag.Visible = true;
                cbxOpenDrawerFlag.Checked = false;
            }
            else
            {
                tdAcc_flag.Style.Add("display", "none");
                trJf.Visible = false;
                cbxJf_flag.Checked = false;
                cbxAcc_Flag.Checked = false;
                trOpenDrawerFlag.Visible = false;
                cbxOpenDrawerFlag.Checked = false;
            }

            ShowOrHideJkEdit();
        }
        else
        {
            trJf.Visible = true;
            trJk.Visible = true;
            trOpenDrawerFlag.Visible = true;
            tdAcc_flag.Style.Add("display", "block");
            BasePage.RegisterJs("CloseFrom();", this.Page);
        }
        // Rebinds after every save attempt that gets this far, so the grid shows the result.
        SetData();
    }
    protected void btnModify_Click(object sender, EventArgs e)
    {
        // Modify edits one record, so continuous entry is switched off and locked.
        chkInsert.Checked = false;
        chkInsert.Enabled = false;
        lbItemCls.Text = TVItemType.SelectedNode.Text;
        BasePage.RegisterJs("OpenFrom();", this.Page);
        // hidClsNo is filled by the row link script built in gvItemFabric_RowDataBound.
        string pay_way = hidClsNo.Text.Trim();

        DataTable dt = _bib.Select(pay_way, TVItemType.SelectedValue.ToString());

        // A key that is empty or no longer found in this category returns no rows.
        if (dt.Rows.Count <= 0)
        {
            BasePage.Alert("请选中一行，再点击修改！", this.Page);
            return;
        }

        if (dt.Rows[0]["rate"].ToString() != "")
        {
            // N2 gives two decimals plus group separators for the current culture, for example 1.5
            // becomes 1.50 and 1234.5 becomes 1,234.50.
            txt_rate.Text = SIString.TryDec(dt.Rows[0]["rate"].ToString()).ToString("N2");//保留2位小数
        }
        txtMemo.Text = dt.Rows[0]["pay_memo"].ToString();
        txtPayName.Text = dt.Rows[0]["pay_name"].ToString();
        txtPayWay.Text = dt.Rows[0]["pay_way"].ToString();
        // Flags are read from the listed display text, where 是 means on.
        if (dt.Rows[0]["jf_flag_name"].ToString() == "是")
        {
            cbxJf_flag.Checked = true;
        }
        if (dt.Rows[0]["jk_flag_name"].ToString() == "是")
        {
            cbxJk_flag.Checked = true;
        }
        else
        {
            cbxJk_flag.Checked = false;
        }
        if (dt.Rows[0]["acc_flag"].ToString() == "启用")
        {
            cbxAcc_Flag.Checked = true;
        }
        else
        {
            cbxAcc_Flag.Checked = false;
        }
        if (dt.Rows[0]["open_drawer_flag"].ToString() == "是")
        {
            cbxOpenDrawerFlag.Checked = true;
        }
        else
        {
            cbxOpenDrawerFlag.Checked = false;
        }
        // The code is the record key, so it cannot be changed in modify mode.
        txtPayWay.Enabled = false;

        //如果为系统默认代码，则相应备注不可修改。
        string s1 = txtMemo.Text.ToString().Trim();
        // A memo of exactly 系统默认 marks a system default code. Its memo is locked here, and
        // btnDelete_Click refuses to delete it.
        if (s1.Equals("系统默认"))
        {
            this.txtMemo.Enabled = false;
        }
        else
        {
            this.txtMemo.Enabled = true;
        }

        if (TVItemType.SelectedValue == "0")
        {
            trJf.Visible = true;
            // For GIF the points row stays visible but disabled.
            if (txtPayWay.Text.Trim() == "GIF")
            {
                trJf.Disabled = true;
            }
            else
            {
                trJf.Disabled = false;
            }

            // For RMB, DJF and SHC the account flag cell is hidden.
            if (txtPayWay.Text.Trim() == "RMB" || txtPayWay.Text.Trim() == "DJF" || txtPayWay.Text.Trim() == "SHC")
            {
                tdAcc_flag.Style.Add("display", "none");
            }
            else
            {
                tdAcc_flag.Style.Add("display", "block");
            }

            trOpenDrawerFlag.Visible = true;
        }
        else
        {
            trJf.Visible = false;
            tdAcc_flag.Style.Add("display", "none");
            trOpenDrawerFlag.Visible = false;
        }

        ShowOrHideJkEdit();

        txtPayName.Focus();
    }
    protected void btnDelete_Click(object sender, EventArgs e)
    {
        string pay_way = hidClsNo.Text;

        //如果为系统默认代码，则不可删除。
        DataTable dt = _bib.Select(pay_way, TVItemType.SelectedValue.ToString());
        // Reloads the selected row to read its memo before deleting. The client RunCheck has
        // already required a selected key.
        string s1 = dt.Rows[0]["pay_memo"].ToString();
        if (s1.Equals("系统默认"))
        {
            BasePage.Alert("系统默认参数，不能删除！", this.Page);
            return;
        }

        if (_bib.Delete(pay_way, TVItemType.SelectedValue) > 0)
        {
            BasePage.Alert("删除成功！", this.Page);
        }
        else
        {
            BasePage.Alert("删除失败！", this.Page);
        }
        // Clears the key so the deleted code is no longer the selection.
        hidClsNo.Text = "";
        SetData();
    }
    protected void btnBack_Click(object sender, EventArgs e)
    {
        // Cancelling makes every form row visible again, so the next Insert or Modify starts from
        // the full layout.
        hidClsNo.Text = "";
        txtPayWay.Text = "";
        txtPayName.Text = "";
        trJf.Visible = true;
        trJk.Visible = true;
        trOpenDrawerFlag.Visible = true;
        tdAcc_flag.Style.Add("display", "block");
        BasePage.RegisterJs("CloseFrom();", this.Page);
    }
    protected void gvItemFabric_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        // Only data rows get the tooltip and the click script. Header and footer rows are skipped.
        if (e.Row.RowType == DataControlRowType.DataRow)
        {
            //积分列的tips
            int provename_index = gvItemFabric.GetColIndex("jf_flag_name");
            int city_index = gvItemFabric.GetColIndex("pay_name");
            if (provename_index >= 0 && city_index > 0)
            {
                // Empty bound cells render as &nbsp;, so that is stripped before the test. A row
                // with no name gets a blank points cell instead of the tooltip.
                if (string.IsNullOrEmpty(e.Row.Cells[city_index].Text.Replace("&nbsp;", "").Trim()))
                {
                    e.Row.Cells[provename_index].Text = "";
                }
                else
                {
                    e.Row.Cells[provename_index].Attributes.Add("title", "此处是否积分的选项,只针对以下积分规则有效:\r\n 1.固定额积分;\r\n 2.消费次数积分,按每次消费满_元积_分;\r\n 3.按类别积分(不积分的付款方式的金额,\r\n   按照和总金额的比例,进行积分扣减.);\r\n 4.按品牌积分(不积分的付款方式的金额,\r\n   按照和总金额的比例,进行积分扣减.).");
                }
               
            }


            string ClientId = (e.Row.DataItem as DataRowView)["pay_way"].ToString();
            string script;

            // The link fills the hidden key and every form field from this row on the client, then
            // clicks Modify. Modify posts back and reloads the row by key. Each value passes
            // through JsText because it is placed inside single quotes.
            script = "  document.getElementById('" + hidClsNo.ClientID + "').value='" + JsText((e.Row.DataItem as DataRowView)["pay_way"].ToString()) + "';";
            script += " document.getElementById('" + txtPayWay.ClientID + "').value='" + JsText((e.Row.DataItem as DataRowView)["pay_way"].ToString()) + "'; ";
            script += " document.getElementById('" + txtPayName.ClientID + "').value='" + JsText((e.Row.DataItem as DataRowView)["pay_name"].ToString()) + "'; ";
            script += "  document.getElementById('" + txt_rate.ClientID + "').value='" + JsText(PubClass.FormatRate((e.Row.DataItem as DataRowView)["rate"].ToString())) + "';";
            script += " document.getElementById('" + txtMemo.ClientID + "').value='" + JsText((e.Row.DataItem as DataRowView)["pay_memo"].ToString()) + "'; ";
            script += " document.getElementById('" + hidPayType.ClientID + "').value='" + JsText((e.Row.DataItem as DataRowView)["pay_memo"].ToString()) + "'; ";
            // Each checkbox is set by comparing the row's display text on the client. For example,
            // a jf_flag_name of 是 gives checked true.
            script += " document.getElementById('" + cbxJf_flag.ClientID + "').checked = '" + JsText((e.Row.DataItem as DataRowView)["jf_flag_name"].ToString()) + "' == '是' ? true : false; ";
            script += " document.getElementById('" + cbxJk_flag.ClientID + "').checked = '" + JsText((e.Row.DataItem as DataRowView)["jk_flag_name"].ToString()) + "' == '是' ? true : false; ";
            script += " document.getElementById('" + cbxAcc_Flag.ClientID + "').checked = '" + JsText((e.Row.DataItem as DataRowView)["acc_flag"].ToString()) + "' == '启用' ? true : false; ";
            script += " document.getElementById('" + cbxOpenDrawerFlag.ClientID + "').checked = '" + JsText((e.Row.DataItem as DataRowView)["open_drawer_flag"].ToString()) + "' == '是' ? true : false; ";


            script += " document.all." + btnModify.ClientID + ".click();";
            int index;
            index = gvItemFabric.GetColIndex("pay_way");
            // The first control in the pay_way cell is treated as a HyperLink, and its URL becomes
            // the script.
            if (index >= 0)
            {
                (e.Row.Cells[index].Controls[0] as HyperLink).NavigateUrl = "javascript:" + script;
                (e.Row.Cells[index].Controls[0] as HyperLink).Style.Add("text-decoration", "underline");
                (e.Row.Cells[index].Controls[0] as HyperLink).Attributes.Add("onmouseover", "this.style.color='red';");
                (e.Row.Cells[index].Controls[0] as HyperLink).Attributes.Add("onmouseout", "this.style.color='black';");
            }
        }
    }

    private static string JsText(string value)
    {
        // JavaScriptStringEncode escapes quotes, backslashes and control characters for a string
        // literal. % is escaped too because the script runs from a javascript: URL, which the
        // browser percent-decodes first, so %27 would otherwise turn into a quote. Null becomes an
        // empty string.
        return HttpUtility.JavaScriptStringEncode(value ?? string.Empty).Replace("%", "\\u0025");
    }

    protected void btnPrint_Click(object sender, EventArgs e)
    {
        if (gvItemFabric.RowCount == 0)
        {
            BasePage.Alert("当前列表无数据，不能打印！", this.Page);
            return;
        }
        // Demo and no-dog modes block printing unless the system value print_demo_use is 1.
        if (GVar.IsDemo || GVar.IsNoneDog)
        {
            if (PubClass.GetSystemValue("print_demo_use") != "1")
            {
                ScriptManager.RegisterStartupScript(this, this.GetType(), "commprint", "<script>alert('演示版或无锁状态下,不支持打印功能！');</script>", false);
                return;
            }

        }
        CommReport objprint = new CommReport();
        string MenuId = Request.QueryString["MenuId"].ToString();


        //打印参数
        //姓名
        ReportParameter op = new ReportParameter("inoper_id", GVar.OperName);
        //标题
        ReportParameter titel = new ReportParameter("print_title", EVMETOR.ISHOP4.BLL.CommonBLL.GetMenuName(MenuId).Trim());
        // This list has no search time, so the parameter is sent empty.
        ReportParameter searchTime = new ReportParameter("searchTime", "");
        ReportParameter[] rptParam =
        {
            op,titel,searchTime 
        };
        PagingBase page = new PagingBase();
        // GeAllData asks for every row of the category rather than only the current page.
        page.GeAllData = true;

        objprint.menuId = MenuId;
        objprint.listDf = gvItemFabric.Columns;
        objprint.rptParam = rptParam;
        objprint.dtdata = GetAllCode(page).ResultDt;
        // Both stores are filled before the startup script is registered, because Print() runs in
        // the browser after this response and reads the data back through GetPrintObj.
        Session["pintQryData"] = objprint;

        PrintObj = objprint.dtdata.ToJson();
        ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), "onrptprint", "<script>Print()</script>", false);
    }
    [System.Web.Services.WebMethod(EnableSession = true)]
    public static object GetPrintObj()
    {
        // Session is enabled so client script can read PrintObj through this page method. It
        // returns null when nothing has been stored in this session.
        return PrintObj;
    }
}
