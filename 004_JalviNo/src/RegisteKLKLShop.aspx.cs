/*
 * Maintains branch-to-shopid records through a paged grid with keyword search, a modal popup form
 * for adding and editing, deletion, column setup and printing. A selected row's keys come from the
 * hidHranchNo and hidShopId text boxes; the shopid link in each row clicks btnModify, whose
 * handler loads the record into the popup. IsNew is kept in hidIsNew across postbacks. It decides
 * whether Save inserts or updates, and RefreshForm uses it to lock or unlock the branch picker. A
 * failed validation shows an alert and reopens the popup so the entered values stay in place.
 */
using System;
using System.Data;
using JalviNo.eShop.FrameWorkLib;
using EVMETOR.ISHOP4.BLL;
using System.Web.UI;
using System.Web;
using EVMETOR.ISHOP4.MODEL;
using System.Collections.Generic;
using EVMETOR.WebControl;
using System.Web.UI.WebControls;
using EVMETOR.Common;
using Microsoft.Reporting.WebForms;

public partial class ProCode_Rtm_RegisteKLKLShop : BasePage
{
    private SYSKLKLShopidBll _sysKLKLShopidBll = new SYSKLKLShopidBll();
    private BDBranchInfoBll _branchBll = new BDBranchInfoBll();
    /// <summary>
    /// Add or edit mode lives in the hidIsNew text box so it survives postbacks; any text other
    /// than "1" after trimming reads as false.
    /// </summary>
    public bool IsNew
    {
        get
        {
            if (hidIsNew.Text.Trim() == "1")
            {
                return true;
            }
            return false;
        }
        set
        {
            hidIsNew.Text = value ? "1" : "0";
        }
    }

    private bool blAdded = false;
    protected void Page_Load(object sender, EventArgs e)
    {
        if (!Page.IsPostBack)
        {
            // When the system value enable_hq_pos is "1" the branch picker uses BranchCls.ClsZD,
            // otherwise OwnSelf; this is set only on the first request.
            if (PubClass.GetSystemValue("enable_hq_pos", "0") == "1")
                txtBranchNo.BranchCls = BranchCls.ClsZD;
            else
                txtBranchNo.BranchCls = BranchCls.OwnSelf;

            gvKLKLList.DataTableBing();
            if (GVar.LoginBranchNo != "0000")
            {
                txtBranchNo.SetColName(GVar.LoginBranchNo);
            }

            ModalPopupExtender.Hide();
            blAdded = false;
        }
        else
        {
            blAdded = true;
        }

        RegisterJs("SetDivHegith(2, '', 'divQuery');", this.Page);
        RegisterJs2("", "SetHeader('div_RootHeader','ctl00_MPContent_gvKLKLList', 'SheetDetailDiv')", this.Page);
    }

    /// <summary>
    /// Maps each data column name to its position in the grid's Columns collection and writes it to
    /// hidGvColIndex as {name:index,...}. Positions count every column, including ones that are not
    /// IDataField, so columns [checkbox, shopid, branch_no] give {shopid:1,branch_no:2}. With no
    /// data fields the text is {}.
    /// </summary>
    protected override void OnPreRender(EventArgs e)
    {
        string strIndex = string.Empty;
        int iCurIndx = -1;
        foreach (DataControlField df in this.gvKLKLList.Columns)
        {
            iCurIndx++;
            var dataField = df as IDataField;
            if (dataField != null)
                strIndex += dataField.ColName + ":" + iCurIndx + ",";
        }
        if (strIndex != string.Empty)
        {
            // Drops the trailing comma left by the loop.
            strIndex = strIndex.Substring(0, strIndex.Length - 1);
        }
        hidGvColIndex.Text = "{" + strIndex + "}";

        base.OnPreRender(e);
    }

    protected void btnInsert_Click(object sender, EventArgs args)
    {
        IsNew = true;
        // Only a "0000" login gets the branch cleared and re-enabled; other logins keep their
        // fixed branch.
        ClearForm(GVar.LoginBranchNo == "0000");
        RefreshForm();
        this.ModalPopupExtender.Show();
    }

    private void ClearForm(bool isClearBranch)
    {
        if (isClearBranch)
        {
            txtBranchNo.objNo.Text = string.Empty;
            txtBranchNo.SetColName(string.Empty);
            txtBranchNo.objTextShow.Text = string.Empty;
            txtBranchNo.ctlEnabled = true;
        }

        txtShopID.Text = string.Empty;
        txtMemo.Text = string.Empty;
    }

    protected void gvKLKLList_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        if (e.Row.RowType == DataControlRowType.DataRow)
        {
            // The link carries no row keys. btnModify_Click reads them from hidBranchNo and
            // hidShopId, so those fields must hold the row's values when the click fires.
            string func2call = @" document.all." + this.btnModify.ClientID + ".click();";

            int dataindex = (this.gvKLKLList as GridViewEx).GetColIndex("shopid");
            // GetColIndex returns a negative index when no shopid column is found, and then no
            // link is changed.
            if (dataindex >= 0)
            {
                ((e.Row.Cells[dataindex].Controls[0]) as HyperLink).NavigateUrl = @"javascript:" + func2call;
                ((e.Row.Cells[dataindex].Controls[0]) as HyperLink).Style.Add("text-decoration", "underline");
                ((e.Row.Cells[dataindex].Controls[0]) as HyperLink).Attributes.Add("onmouseover", "this.style.color='red';");
                ((e.Row.Cells[dataindex].Controls[0]) as HyperLink).Attributes.Add("onmouseout", "this.style.color='black';");

            }
        }
    }

    protected void gvKLKLList_Bind()
    {
        ColumnsSetting.GetSettings(Request["menuId"].Trim(), 1, GVar.OperId, gvKLKLList);
        // When the other column is printable, its print flag is set to its visibility, so a hidden
        // memo column is not printed.
        if ((gvKLKLList.GetColumn("other") as IDataField).PrtVisible)
        {
            (gvKLKLList.GetColumn("other") as IDataField).PrtVisible = (gvKLKLList.GetColumn("other") as IDataField).ColVisible;
        }

        PagingBase pagModel = ColumnsSetting.GetPagingModel(gvKLKLList);
        pagModel = GetData(pagModel);
        ColumnsSetting.SetPagingModel(pagModel, gvKLKLList);
    }

    public PagingBase GetData(PagingBase pageModel)
    {
        // The search box's hint text counts as no keyword. The keyword is passed as "%" + keyword
        // + "%", so an empty keyword becomes "%%".
        string where = this.txtKeyword.Text.Trim();
        if (where.Equals("关键字可输入shopid,分店编码进行查询"))
        {
            where = string.Empty;
        }
        Dictionary<string, string> htGrant = new Dictionary<string, string>();
        GetDataGrantConditions(ref htGrant);
        return _sysKLKLShopidBll.SelectAll(pageModel, "%" + where + "%", htGrant);
    }

    protected void btnSave_Click(object sender, EventArgs args)
    {
        // A new record is checked in this order: the branch exists, the branch has no record yet,
        // shopid is non-empty, and shopid is not already used. The first failing check alerts and
        // reopens the popup.
        if (IsNew)
        {
            t_sys_branch_shopid branchShopIdModel = GetEnityModel();
            if (!_branchBll.BranchExist(branchShopIdModel.branch_no))
            {
                Alert(@"分店[" + SIString.TryStr(branchShopIdModel.branch_no).Trim() + "]不存在！", this.Page);
                //清空分店控件
                RegisterJs2("clearBranch", "$('input[id$=\"txtBranchNo_txtShow\"]').val('');$('input[id$=\"txtBranchNo_txtNO\"]').val('');", this);

                ModalPopupExtender.Show();
                return;
            }

            if (_sysKLKLShopidBll.CheckBranch(branchShopIdModel.branch_no))
            {
                Alert(@"分店[" + SIString.TryStr(branchShopIdModel.branch_no).Trim() + "]已有记录，请勿重复添加！", this.Page);
                ModalPopupExtender.Show();
                return;
            }

            if (string.IsNullOrEmpty(branchShopIdModel.shopid))
            {
                Alert(@"门店shopid不能为空！", this.Page);
                ModalPopupExtender.Show();
                return;
            }

            if (_sysKLKLShopidBll.Exists(branchShopIdModel.shopid))
            {
                Alert(string.Format("shopid[{0}]已存在！", branchShopIdModel.shopid), this.Page);
                ModalPopupExtender.Show();
                return;
            }

            _sysKLKLShopidBll.CheckAndInsert(branchShopIdModel);

            gvKLKLList.DataTableBing();
        }
        else
        {
            // An edit skips both duplicate checks; it requires only that the branch exists and
            // that shopid is non-empty before UpdatePart.
            var branchShopIdModel = GetEnityModel();

            if (!_branchBll.BranchExist(branchShopIdModel.branch_no))
            {
                Alert(@"分店[" + SIString.TryStr(branchShopIdModel.branch_no).Trim() + "]不存在！", this.Page);             
                ModalPopupExtender.Show();
                return;
            }

            if (string.IsNullOrEmpty(branchShopIdModel.shopid))
            {
                Alert(@"shopid[" + branchShopIdModel.shopid + "]不能为空！", this.Page);             
                ModalPopupExtender.Show();
                return;
            }

            _sysKLKLShopidBll.UpdatePart(branchShopIdModel);

            gvKLKLList.DataTableBing();
        }
        // With chkInsert checked, the popup stays open in add mode with the branch cleared.
        // Otherwise the popup closes and the form returns to edit mode with the branch kept.
        if (chkInsert.Checked)
        {
            IsNew = true;
            RefreshForm();
            ClearForm(true);

            ModalPopupExtender.Show();
        }
        else
        {
            IsNew = false;
            RefreshForm();
            ClearForm(false);

            ModalPopupExtender.Hide();
        }
        Alert("保存成功!", this.Page);
    }

    protected void btnModify_Click(object sender, EventArgs args)
    {
        string branch_no = hidBranchNo.Text.Trim();
        string shopid = hidShopId.Text.Trim();

        // A selection needs a four-character branch number and a non-empty shopid; for example,
        // branch "001" is rejected.
        if ((branch_no.Length != 4) || (shopid.Length <= 0))
        {
            Alert("请选择一条记录!", this.Page);
        }
        else
        {
            DataTable dt = _sysKLKLShopidBll.SelectById(branch_no, shopid);
            // Only the first returned row is loaded into the form.
            if (dt.Rows.Count > 0)
            {
                IsNew = false;
                t_sys_branch_shopid modelPOSInfo = new t_sys_branch_shopid();
                modelPOSInfo.shopid = dt.Rows[0]["shopid"].ToString();
                modelPOSInfo.branch_no = dt.Rows[0]["branch_no"].ToString();
                modelPOSInfo.other = dt.Rows[0]["other"].ToString();
         
                SetFormByModel(modelPOSInfo);
                RefreshForm();
                this.ModalPopupExtender.Show();
            }
            else
            {
                Alert("该记录不存在或已被删除!", this.Page);
            }
        }
    }

    private void SetFormByModel(t_sys_branch_shopid model)
    {
        //设置分店
        txtBranchNo.SetColName(SIString.TryStr(model.branch_no).Trim());
        this.txtBranchNo.objNo.Text = SIString.TryStr(model.branch_no).Trim();
        // The display text is the branch number in square brackets followed by its name, for
        // example [0001] and then the name.
        this.txtBranchNo.objTextShow.Text = "[" + SIString.TryStr(model.branch_no).Trim() + "]" + _branchBll.GetBranchName(model.branch_no);

        this.txtShopID.Text = SIString.TryStr(model.shopid).Trim();


        this.txtMemo.Text = SIString.TryStr(model.other).Trim();

    }

    protected void btnQuery_Click(object sender, EventArgs args)
    {
        this.gvKLKLList.DataTableBing();
    }

    protected void btnDelete_Click(object sender, EventArgs args)
    {
        String branch_no = this.hidBranchNo.Text.Trim();
        String shopid = this.hidShopId.Text.Trim();

        if ((branch_no.Length != 4) && (shopid.Length != 4))
        {
            Alert("请选择一条记录!", this.Page);
        }
        else
        {
            // When no row is deleted, the record is reported as missing or already deleted; the
            // grid is rebound in both outcomes.
            if (_sysKLKLShopidBll.DeletePart(branch_no, shopid) > 0)
            {
                this.gvKLKLList.DataTableBing();

                // With hidBranchNo empty, a following Modify fails the four-character check until
                // a row is chosen again.
                hidBranchNo.Text = ""; 
                Alert("删除成功!", this.Page);                
            }
            else
            {
                gvKLKLList.DataTableBing();
                Alert("删除失败!该POS信息不存在或已被删除!", this.Page);
            }
        }
    }

    public void btnSet_Click(object sender, EventArgs e)
    {
        string menuId = Request.QueryString["menuId"].ToString();
        int type = 1; //列表
        BasePage.OpenColumnsSettingWindow(menuId, type, BasePage.GVar.OperId, this.gvKLKLList, this.Page, this.btnQuery.ClientID, null);
    }

    protected void btnPrint_Click(object sender, EventArgs e)
    {
        if (gvKLKLList.RowCount == 0)
        {
            BasePage.Alert("当前列表无数据，不能打印！", this.Page);
            return;
        }

        // When GVar.IsDemo or GVar.IsNoneDog is true, printing is blocked unless the system value
        // print_demo_use is "1".
        if ((GVar.IsDemo == true || GVar.IsNoneDog == true) && (PubClass.GetSystemValue("print_demo_use") != "1"))
        {
            ScriptManager.RegisterStartupScript(this, this.GetType(), "commprint", "<script>alert('演示版或无锁状态下,不支持打印功能！');</script>", false);
            return;
        }

        // The key here is MenuId. HttpRequest.QueryString matches keys without regard to case, so
        // this reads the same value as menuId elsewhere.
        string menuId = Request.QueryString["MenuId"].ToString();


        string showTitle = string.Empty;

        showTitle = "BasicCode";

        CommReport cptbiz = new CommReport();

        ReportParameter[] rptParams = new ReportParameter[]{  
                                        new ReportParameter("inoper_id", GVar.OperName), 
                                        new ReportParameter("print_title", CommonBLL.GetMenuName(menuId).Trim()), 
                                        new ReportParameter("searchTime", "")
                                    };

        // The paging model has GeAllData set before GetData runs. The result table, grid columns
        // and report parameters are put in Session under pintQryData before the report window
        // opens with ReportName BasicCode and the escaped menuId.
        PagingBase pageModel = new PagingBase();
        pageModel.GeAllData = true;
        cptbiz.menuId = menuId;
        cptbiz.listDf = this.gvKLKLList.Columns;
        cptbiz.rptParam = rptParams;
        cptbiz.dtdata = GetData(pageModel).ResultDt;
        Session["pintQryData"] = cptbiz;

        ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), "onrptprint", "<script>var win=window.open('../../RdlcDoc/ReportShow.aspx?ReportName=" + showTitle + "&menuId=" + Uri.EscapeDataString(menuId) + "','newwindow','top=0,left=0,menubar=no, scrollbars=no,location=no,resizable=yes');var h = screen.availHeight;var w = screen.availWidth;win.resizeTo(w,h);window.opener=null;window.open('','_self');  </script>", false);

    }

    /// <summary>
    /// Builds the model from the trimmed form fields and stamps oper_date with the server's current
    /// local time.
    /// </summary>
    private t_sys_branch_shopid GetEnityModel()
    {
        t_sys_branch_shopid branchModel = new t_sys_branch_shopid();
        branchModel = new t_sys_branch_shopid();
        branchModel.branch_no = this.txtBranchNo.objNo.Text.Trim();

        branchModel.shopid = this.txtShopID.Text.Trim();
        branchModel.other = this.txtMemo.Text.Trim();
        branchModel.oper_date = System.DateTime.Now;
        return branchModel;
    }

    /// <summary>
    /// In add mode the branch code box is enabled only for a "0000" login. In edit mode the box and
    /// the whole picker are disabled. Both script variants register under the key MyImgClick. One
    /// restores the picker image's onclick saved in hidImgClick; the other saves that onclick there
    /// and clears it, so the lookup follows the enabled state.
    /// </summary>
    private void RefreshForm()
    {
        //分店编码
        if (IsNew)
        {
            txtBranchNo.objNo.Enabled = true;
            if (GVar.LoginBranchNo != "0000") txtBranchNo.objNo.Enabled = false;
        }
        else
        {
            txtBranchNo.objNo.Enabled = false;
            txtBranchNo.ctlEnabled = false;
        }
        if (txtBranchNo.objNo.Enabled)
        {
            ScriptManager.RegisterStartupScript(Page, Page.GetType(), "MyImgClick", "if(document.getElementById('hidImgClick').value != ''){ document.getElementById('" + txtBranchNo.objImage.ClientID + "').onclick = document.getElementById('hidImgClick').value;};", true);
        }
        else
        {
            ScriptManager.RegisterStartupScript(Page, Page.GetType(), "MyImgClick", "if(document.getElementById('" + txtBranchNo.objImage.ClientID + "').onclick != null){ document.getElementById('hidImgClick').value=document.getElementById('" + txtBranchNo.objImage.ClientID + "').onclick;document.getElementById('" + txtBranchNo.objImage.ClientID + "').onclick = '';};", true);
        }
    }
}
