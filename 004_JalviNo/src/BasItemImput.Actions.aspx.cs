/*
 * Runs the server-side actions of an item-maintenance page. Button postbacks reset or copy the
 * edit form and step through an item list held in Session. Dropdown handlers check item-type and
 * stock-type changes against combination, stock, stocktake, deposit and supplier rules. AjaxPro
 * methods serve browser lookups such as mnemonic codes, PLU check digits and existence checks.
 * Handlers ask the business-layer objects and system parameters read through PubClass, then return
 * results by setting controls and registering client script. Many handlers re-select a tab with
 * TabShowDiv so the visible panel survives the postback, and a rejected dropdown change is undone
 * by resetting SelectedValue before returning.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data.OleDb;
using System.IO;
using System.Text;
using System.IO.Ports;
using System.Threading;
using System.Web.Script.Serialization;
using System.Drawing.Drawing2D;
using AjaxPro;
using EVMETOR.ISHOP4.MODEL;
using EVMETOR.ISHOP4.BLL;
using System.Data;
using EVMETOR.WebControl;

public partial class ProCode_Bas_BasItemImput : BasePage
{
    /// <summary>
    /// HTTP 访问url
    /// </summary>
    /// <param name="url"></param>
    /// <param name="method"></param>
    /// <param name="contentType"></param>
    /// <param name="data"></param>
    /// <param name="timeOut"></param>
    /// <returns></returns>
    public string RequestToOnline(
        string url, Dictionary<string, object> dic,
        string method, string contentType,
        string data,
        int timeOut = 2000)
    {
        // Any exception makes the method return an empty string instead of throwing. That covers a
        // bad URL, a timeout, a header value that is null, and an HTTP error status, because
        // GetResponse throws WebException for those.
        try
        {
            System.Net.HttpWebRequest request = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(url);

            // Each dictionary entry becomes one request header, with the value converted by
            // ToString.
            if (dic != null && dic.Count > 0)
            {
                foreach (var item in dic)
                {
                    request.Headers.Add(item.Key, item.Value.ToString());
                }
            }

            // The request timeout is fixed at 5000 ms.
            request.Timeout = 5000;
            request.Method = method;
            request.ContentType = contentType;
            // With no body, ContentLength is set to 0 so that methods such as POST still send a
            // valid Content-Length header.
            if (string.IsNullOrEmpty(data))
            {
                request.ContentLength = 0;
            }
            else
            {
                // The body is sent as UTF-8, and ContentLength is the byte count, not the
                // character count. Multi-byte characters make these differ.
                byte[] bBuffer = System.Text.Encoding.UTF8.GetBytes(data);
                request.ContentLength = bBuffer.Length;
                request.GetRequestStream().Write(bBuffer, 0, bBuffer.Length);
            }

            System.Net.HttpWebResponse rsp = (System.Net.HttpWebResponse)request.GetResponse();
            System.IO.Stream stream = rsp.GetResponseStream();

            string json = string.Empty;
            using (var sr = new StreamReader(stream, System.Text.Encoding.UTF8))
            {
                json = sr.ReadToEnd();
                // Strips quote characters from both ends, so a JSON string literal such as "abc"
                // comes back as abc. A body that is empty or only whitespace is returned
                // unchanged.
                if (!string.IsNullOrWhiteSpace(json))
                {
                    json = json.Trim('"');
                }
            }
            return json;
        }
        catch (Exception)
        {
            return string.Empty;
        }
    }

    /// <summary>
    /// Replaces the last digit of an 8- or 13-digit code with a computed EAN-8 or EAN-13 check
    /// digit. Any other length is returned untouched, and itemno must not be null because its
    /// Length is read outside the try.
    /// </summary>
    public string GetPLU(string itemno)
    {
        int len = itemno.Length;
        if (len != 8 && len != 13)
        {
            return itemno;
        }
        try
        {
            // Checks that the code is numeric. If the string cannot be converted, the catch
            // returns it unchanged; the converted value itself is not used.
            long con = Convert.ToInt64(itemno);
            // The check digit is computed over every digit except the last: 12 digits for a
            // 13-digit code and 7 for an 8-digit code. The existing last digit is dropped by the
            // Substring below.
            if (len > 8)
            {
                len = 12;
            }
            else
            {
                len = 7;
            }
            itemno = itemno.Substring(0, len);
            int odd = 0;
            int even = 0;
            int sum = 0;
            // EAN-8 weighting: digits at indexes 0, 2, 4 and 6 are weighted 3, and indexes 1, 3
            // and 5 are weighted 1. Example: 1234567 gives 3×(1+3+5+7)=48 plus 2+4+6=12, so the
            // sum is 60.
            if (len == 7)
            {
                odd += 3 * int.Parse(itemno.Substring(0, 1));
                for (int i = 1; i <= 3; i++)
                {
                    odd += 3 * int.Parse(itemno.Substring(2 * i, 1));
                    even += int.Parse(itemno.Substring((2 * i) - 1, 1));
                }
            }
            else
            {
                // EAN-13 weighting: odd indexes 1 to 11 are weighted 3 and even indexes 0 to 10
                // are weighted 1. Example: 690123456789 gives 3×34=102 plus 26, so the sum is 128.
                for (int i = 1; i <= 6; i++)
                {
                    odd += 3 * int.Parse(itemno.Substring((2 * i) - 1, 1));
                    even += int.Parse(itemno.Substring((2 * i) - 2, 1));
                }
            }
            sum = odd + even;
            // The check digit is 10 minus the last digit of the sum. A sum of 128 gives 2, so
            // 6901234567890 becomes 6901234567892. A sum of 60 gives 10, which the branch below
            // turns into 0, so 12345679 becomes 12345670.
            odd = 10 - int.Parse(sum.ToString().Substring(sum.ToString().Length - 1, 1));
            if (odd == 10)
            {
                itemno = itemno + "0";
            }
            else
            {
                itemno = itemno + odd.ToString();
            }
            return itemno;
        }
        catch
        {
            return itemno;
        }
    }
    /// <summary>
    /// 导入检测数据有效性
    /// </summary>
    /// <param name="dt"></param>
    /// <returns></returns>
    public bool CheckData(DataTable dt)
    {
        return true;
    }
    protected void btnCopy_Click(object sender, EventArgs e)
    {
        // In demo mode, adding items is blocked once more than 10 days have passed since the
        // install date, or once 100 items exist. The buttons are disabled, but the copy below
        // still runs.
        if (BasePage.GVar.IsDemo)
        {
            DateTime dateFirst = DateTime.Now.Date;
            // SysNewDate is used only when it is at least 10 characters long, which is enough for
            // a full date. Otherwise today's date is used, so days comes out as 0.
            if (!string.IsNullOrEmpty(BasePage.GVar.SysNewDate) && BasePage.GVar.SysNewDate.Length > 9)
            {
                string dateFirststr = BasePage.GVar.SysNewDate;
                dateFirst = DateTime.Parse(dateFirststr);
            }
            int days = (DateTime.Now - dateFirst).Days;
            if (days > 10)
            {
                ScriptManager.RegisterStartupScript(this, this.GetType(), "popscript", "<script>alert('演示版状态下：安装超过10天不能新增商品！');</script>", false);
                btnSave.Enabled = false;
                btnInsert.Enabled = false;
                btnCopy.Enabled = false;
            }
            else
            {
                //读取当前记录数
                DataTable dt = _objItemInfoBll.Select();
                // The whole item table is loaded only to count its rows against the 100-item demo
                // limit.
                if (dt != null && dt.Rows.Count >= 100)
                {
                    btnSave.Enabled = false;
                    btnInsert.Enabled = false;
                    btnCopy.Enabled = false;
                }
            }
        }
        BasePage.RegisterJs("TabShowDiv('divBlock1','btn1ItemInfo');", this.Page);
        // CopyAdd fills the form from the current item for a new entry. Clearing hidBtnState
        // afterwards resets the pending button state kept on the client.
        CopyAdd();
        hidBtnState.Value = string.Empty;
        txtItemNo.Focus();
        // Retitles the enclosing modal dialog in the parent window. The loop checks dialog indexes
        // from 5 down to 1 and updates only the first title element it finds, which is the most
        // deeply nested dialog.
        BasePage.RegisterJs2("aa", "for(var i = 5;i >= 1;i--) {if (parent.document.getElementById('ui-dialog-title-MasterModalDiv'+i)) {parent.document.getElementById('ui-dialog-title-MasterModalDiv'+i).innerText = '新增商品';break;}}", this.Page);
    }
    protected void btnInsert_Click(object sender, EventArgs e)
    {
        BasePage.RegisterJs("TabShowDiv('divBlock1','btn1ItemInfo');", this.Page);
        hidBtnState.Value = string.Empty;
        hidItem.Value = string.Empty;
        // With cbxAdd2 checked and an item number present, the new record starts as a copy of the
        // current one. Otherwise the form is cleared through NewToControl. hidItem is emptied
        // first, so the form is no longer tied to a saved item.
        if (cbxAdd2.Checked && txtItemNo.Text.Trim() != "")
        {
            CopyAdd();
            txtItemNo.Focus();
        }
        else
        {
            NewToControl();
        }
        // Same demo-mode limits as the copy button. Here pnlData is disabled as well, which locks
        // the whole entry panel.
        if (BasePage.GVar.IsDemo)
        {
            DateTime dateFirst = DateTime.Now.Date;
            if (!string.IsNullOrEmpty(BasePage.GVar.SysNewDate) && BasePage.GVar.SysNewDate.Length > 9)
            {
                string dateFirststr = BasePage.GVar.SysNewDate;
                dateFirst = DateTime.Parse(dateFirststr);
            }
            int days = (DateTime.Now - dateFirst).Days;
            if (days > 10)
            {
                btnSave.Enabled = false;
                btnInsert.Enabled = false;
                btnCopy.Enabled = false;
                pnlData.Enabled = false;
            }
            else
            {
                //读取当前记录数
                DataTable dt = _objItemInfoBll.Select();
                if (dt != null && dt.Rows.Count >= 100)
                {
                    btnSave.Enabled = false;
                    btnInsert.Enabled = false;
                    btnCopy.Enabled = false;
                    pnlData.Enabled = false;
                }
            }
        }
        BasePage.RegisterJs2("aa", "for(var i = 5;i >= 1;i--) {if (parent.document.getElementById('ui-dialog-title-MasterModalDiv'+i)) {parent.document.getElementById('ui-dialog-title-MasterModalDiv'+i).innerText = '新增商品';break;}}", this.Page);
    }
    /// <summary>
    /// Resets every field of the entry form to its defaults for a new item. Prices start at 0.00,
    /// the purchase specification at 1.00, and tax rates come from Const. Stock type and item type
    /// fall back to the first list entry, and the item number is editable again.
    /// </summary>
    protected void AddNewToControl()
    {
        BasePage.RegisterJs("TabShowDiv('divBlock1','btn1ItemInfo');", this.Page);
        hidBtnState.Value = string.Empty;
        hidItem.Value = string.Empty;

        strTitle = "新增商品";
        upLoadImg.SetImage("");
        txtItemNo.Enabled = true;
        txtItemNo.Focus();
        txtSize.Value = "";
        txtItemName.Text = "";
        txtEnglishName.Text = "";
        txtSubName.Text = "";		//正面品名
        txtItemNo.Text = "";
        txtSubNo.Text = "";		//正面货号
        txtHelpCode.Text = "";		//助记符

        //是否新增框
        cbxAdd.Enabled = true;

        if (ddlItemType.Items.Count > 0)
        {
            ddlItemType.SelectedIndex = 0;		//商品类别
        }
        txtPoCycle.Text = "0";		//补货天数
        txtUseDays.Text = "";		//商品保鲜期

        txtVipAccNum.Text = "0.00";	//会员限购
        txtNotSaleDays.Text = "0"; 		//不订货天数
        txtFirst_remind.Text = "0";     //第一预警天数       
        txtSecond_remind.Text = "0";    //第二预警天数
        txtThird_remind.Text = "0";     //第三预警天数        
        ckBranchPrice.Checked = true; 		//门店调价
        ckPresentPrice.Checked = true; 	//门店无条码
        ckChangePrice.Checked = true; 	//客情调价
        txtItemSupcust.Text = "";
        txtItemRemark.Text = "";
        txtValidDays.Text = "0";
        ckDiscount.Checked = true; 		//允许折扣
        ckFocus.Checked = false; 		//本品重点
        ckHigh.Checked = false; 		//高价商品
        ckIsMilk.Checked = false; 		//是否母品
        ckPoint.Checked = true; 		//正常积分
        ckTryflag.Checked = false; 		//可试饮

        if (ddlListStockType.Items.Count > 0)
        {
            ddlListStockType.SelectedIndex = 0;	//库管类型
        }
        // The creator field is filled only when empty, so an operator name already shown is kept.
        if (txtBuildMan.Text.Trim() == "")
        {
            txtBuildMan.Text = BasePage.GVar.OperName;		//建档人
        }
        txtBuildDate.Text = PubClass.FormatDateTime(System.DateTime.Now);		//建档日期
        txtModiOper.Text = "";		//修改人
        txtModiDate.Text = "";		//修改日期
        txtPrice.Text = "0.00";		//成本价
        txtSalePrice.Text = "0.00";		//标准售价
        txtBasePrice.Text = "0.00";		//基准进价
        txtBasePrice1.Text = "0.00";
        txtBasePrice2.Text = "0.00";		//基准批发价2
        txtBasePrice3.Text = "0.00";
        txtBasePrice4.Text = "0.00";
        txtBasePrice5.Text = "0.00";
        txtBasePrice6.Text = "0.00";
        txtBasePrice7.Text = "0.00";
        txtBasePrice8.Text = "0.00";

        txtSaleMinPrice.Text = "0.00";		//最低限价
        txtVipPrice.Text = "0.00";		//会员价
        txtVipPrice2.Text = "0.00";		//扫码价2
        txtVipPrice3.Text = "0.00";
        txtVipPrice4.Text = "0.00";
        txtVipPrice5.Text = "0.00";
        txtSchemePrice.Text = "0.00";		//方案调后价
        txtPurchaseTax.Text = Const.GoodsPurchaseTax.ToString();		//采购税率
        txtSaleTax.Text = Const.GoodsSaleTax.ToString();		//销售税率        
        txtRate.Text = "0.00";		//倒扣
        if (ddlListDpfmType.Items.Count > 0)
        {
            ddlListDpfmType.SelectedValue = "0";	//倒扣方式
        }
        txtItemSize.Text = "";		//包装规格
        txtPurchaseSpec.Text = "1.00";		//采购规格        
        txtProductArea.Text = "";		//产地

        txtUnitNo.Text = "";

        // Previous and next navigation are meaningless for an unsaved item, so both buttons are
        // disabled.
        btnUp.Enabled = false;
        btnDown.Enabled = false;

        txtPrice.Enabled = true;
        txtSalePrice.Enabled = true;
        txtBasePrice.Enabled = true;
        txtVipPrice.Enabled = true;
        txtSchemePrice.Enabled = true;
        txtMlRate.Enabled = true;

        ckVipMarkPercentageCompute.Checked = true; // 毛利率是否参加会员

    }

    protected void btnClose_Click(object sender, EventArgs e)
    {
        // CommPage=1 means the page was opened in its own window, so the window closes itself.
        // With any other CommPage value nothing happens. Without the parameter, only the item-info
        // tab is re-shown.
        if (Request.QueryString["CommPage"] != null)//从商品查询里点击修改按钮的时候能关闭自己
        {
            if (Request.QueryString["CommPage"].ToString() == "1")
            {
                ScriptManager.RegisterStartupScript(this.Page, this.GetType(),
                  "SHOW", "<script> window.close();</script>", false);

                return;
            }
        }
        else
        {
            BasePage.RegisterJs("TabShowDiv('divBlock1','btn1ItemInfo');", this.Page);
        }
    }

    /// <summary>
    /// 向上，向下
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void btnUpDown_Click(object sender, EventArgs e)
    {
        // Moves to the previous or next item in the list table stored under the Session key
        // CataGlory. Without that table the click does nothing.
        DataTable tbl = Session["CataGlory"] as DataTable;
        if (tbl == null)
        {
            return;
        }
        // Sets item_no as the primary key so the current item can be found with Rows.Find.
        DataColumn[] pkcol = new DataColumn[1];
        foreach (DataColumn dc in tbl.Columns)
        {
            if (dc.ColumnName.ToLower() == "item_no")
            {
                pkcol[0] = dc;
                break;
            }
        }
        tbl.PrimaryKey = pkcol;
        int cj = tbl.Rows.Count;
        string strRadValue = tbl.Rows[0]["item_no"].ToString();
        // Navigation needs a current item. If hidItem is blank, nothing changes.
        if (!string.IsNullOrWhiteSpace(hidItem.Value.Trim()))
        {
            string strRadName = hidItem.Value.Trim();
            System.Data.DataRow dr = tbl.Rows.Find(strRadName);
            int id;
            int row;
            // If the current item is not in this table, for example just after a new page was
            // loaded, Up moves to the last row and Down moves to the first. For Down, IndexOf
            // returns -1 for the missing row, so newrow is 0.
            if (dr == null && tbl.Rows.Count > 0)
            {
                if (sender.Equals(btnUp))
                {
                    id = Convert.ToInt32(tbl.Rows[tbl.Rows.Count - 1][0].ToString());
                    row = tbl.Rows.Count;
                }
                else
                {
                    id = Convert.ToInt32(tbl.Rows[0][0].ToString());
                    row = tbl.Rows.IndexOf(dr);
                }
            }
            else
            {
                // Column 0 holds the row's overall position across pages as an integer. The
                // first/last checks below compare it with 1 and with the gvCount query value.
                id = Convert.ToInt32(dr[0].ToString());
                row = tbl.Rows.IndexOf(dr);
            }
            int newrow = 0;
            string msg = "", gvrow = "";
            int top = 0;
            // top is the boundary row for the chosen direction: index 0 for Up and the last index
            // for Down. newrow is one step from the current row.
            if (sender.Equals(btnUp))
            {
                msg = "该商品已是当前页第一条商品,是否加载上一页商品？\\r\\n加载后请重新点击上一条进行操作";
                top = 0;
                gvrow = "btnUp";
                newrow = row - 1;
            }
            else
            {
                msg = "该商品已是当前页最后一条商品,是否加载下一页商品？\\r\\n加载后请重新点击下一条进行操作";
                top = tbl.Rows.Count - 1;
                gvrow = "btnDown";
                newrow = row + 1;
            }

            if (id == 1 && sender.Equals(btnUp))
            {
                ScriptManager.RegisterClientScriptBlock(this, this.GetType(),
                  "popscript", "<script>alert('当前商品已经是第一页的第一条!');</script>", false);
                return;
            }

            if (id == Convert.ToInt32(Request.QueryString["gvCount"]) && sender.Equals(btnDown))
            {
                ScriptManager.RegisterClientScriptBlock(this, this.GetType(),
                  "popscript", "<script>alert('当前商品已经是最后一页的最后一条!');</script>", false);
                return;
            }
            // At a page boundary the client function gvNext asks whether to load the adjacent
            // page, and the user must click again afterwards. Nothing moves on the server in this
            // case.
            if (row == top)
            {
                BasePage.RegisterJs("gvNext('" + msg + "','" + gvrow + "');", this.Page);
                return;
            }
            DataRow drRow = tbl.Rows[newrow];
            hidItem.Value = drRow["item_no"].ToString();
            // setOrderMessage reloads the form for the chosen item. The display text of the lookup
            // controls is then rebuilt as "[code]name" from their code and name fields.
            setOrderMessage(hidItem.Value.Trim());

            if (!string.IsNullOrEmpty(txtBranch.objNo.Text))
            {
                txtBranch.objTextShow.Text = "[" + txtBranch.objNo.Text.Trim() + "]" + txtBranch.objName.Text.Trim();
            }
            if (!string.IsNullOrEmpty(txtItemCls.objNo.Text))
            {
                txtItemCls.objTextShow.Text = "[" + txtItemCls.objNo.Text.Trim() + "]" + txtItemCls.objName.Text.Trim();
            }
            if (!string.IsNullOrEmpty(txtSupNo.objNo.Text))
            {
                txtSupNo.objTextShow.Text = "[" + txtSupNo.objNo.Text.Trim() + "]" + txtSupNo.objName.Text.Trim();
            }
            if (!string.IsNullOrEmpty(txtProCode1.objNo.Text))
            {
                txtProCode1.objTextShow.Text = "[" + txtProCode1.objNo.Text.Trim() + "]" + txtProCode1.objName.Text.Trim();
            }
            if (!string.IsNullOrEmpty(txtProCode2.objNo.Text))
            {
                txtProCode2.objTextShow.Text = "[" + txtProCode2.objNo.Text.Trim() + "]" + txtProCode2.objName.Text.Trim();
            }
            if (!string.IsNullOrEmpty(txtProCode3.objNo.Text))
            {
                txtProCode3.objTextShow.Text = "[" + txtProCode3.objNo.Text.Trim() + "]" + txtProCode3.objName.Text.Trim();
            }
            if (!string.IsNullOrEmpty(txtProCode4.objNo.Text))
            {
                txtProCode4.objTextShow.Text = "[" + txtProCode4.objNo.Text.Trim() + "]" + txtProCode4.objName.Text.Trim();
            }
            if (!string.IsNullOrEmpty(txtProCode5.objNo.Text))
            {
                txtProCode5.objTextShow.Text = "[" + txtProCode5.objNo.Text.Trim() + "]" + txtProCode5.objName.Text.Trim();
            }
            if (!string.IsNullOrEmpty(txtProCode6.objNo.Text))
            {
                txtProCode6.objTextShow.Text = "[" + txtProCode6.objNo.Text.Trim() + "]" + txtProCode6.objName.Text.Trim();
            }
            if (!string.IsNullOrEmpty(ucProCode7.objNo.Text))
            {
                ucProCode7.objTextShow.Text = "[" + ucProCode7.objNo.Text.Trim() + "]" + ucProCode7.objName.Text.Trim();
            }
        }
    }

    protected void gvList_CellEdit(object sender, GridViewCellEventArgs e)
    {
    }

    /// <summary>
    /// Validates a supplier code typed into the supplier grid and fills in the dependent columns.
    /// e.Cancel rejects the edit and leaves the grid row unchanged.
    /// </summary>
    protected void gvSupList_CellEdit(object sender, GridViewCellEventArgs e)
    {
        BasePage.RegisterJs("TabShowDiv('divBlock7','btn1Supcust');", this.Page);

        DataRow dr = e.CurrentRow;
        object value = dr[e.ColumnName];

        switch (e.ColumnName.ToLower())
        {
            case "supcust_no":

                if (value.ToString().Trim() != "")
                {
                    //商品供应商不允许重复添加
                    DataRow[] drs = gvSupList.DtSource.Select(" supcust_no = '" + value.ToString().Trim().Replace("'", "''") + "'");
                    // The edited row already holds the new code, so one match is expected. A count
                    // above 1 means another row has the same supplier.
                    if (drs.Length > 1)
                    {
                        Alert(@"同一个商品供应商价格不能重复，请重新输入！", this.Page);
                        e.Cancel = true;
                        return;
                    }

                    //查询供应商的条件，只查询供应商
                    Dictionary<string, string> dc = new Dictionary<string, string>();
                    GetDataGrantConditions(ref dc);
                    //补充
                    dc.Add("LoginBranchNo", BasePage.GVar.LoginBranchNo);
                    dc.Add("OperId", BasePage.GVar.OperId);
                    dc.Add("IsAreaOper", BasePage.GVar.IsAreaOper.ToString());
                    dc.Add("IsBranchLeague", BasePage.GVar.IsBranchLeague.ToString());
                    dc.Add("BranchHeader", BasePage.GVar.BranchHeader);
                    dc.Add("TradeType", BasePage.GVar.TradeType);
                    if (!_objSupcustBll.ExistsByBranch(value.ToString().Trim(),"S", dc))
                    {
                        Alert(@"输入的供应商不存在或没有权限，请重新输入！", this.Page);
                        e.Cancel = true;
                        return;
                    }

                    //供应商名称
                    string supname = _objSupcustBll.GetSupName(value.ToString().Trim());
                    dr["sup_name"] = supname.ToString();

                    //供应商属性对应的商品销售方式
                    string sale_way = _objSupBll.selSupFlag(value.ToString().Trim());
                    dr["sale_way"] = sale_way.ToString();

                    // A newly chosen supplier starts with all four supply prices at zero,
                    // replacing any values the row had for the previous supplier.
                    dr["appointed_price"] = 0.0000m;//指定供价
                    dr["top_price"] = 0.0000m;//最高供价
                    dr["bottom_price"] = 0.0000m;//最低供价
                    dr["last_price"] = 0.0000m;//最后供价
                }
                break;
            default:
                BasePage.RegisterJs("TabShowDiv('divBlock7','btn1Supcust');", this.Page);
                break;
        }
        BasePage.RegisterJs("TabShowDiv('divBlock7','btn1Supcust');", this.Page);
    }
    /// <summary>
    /// 取汉字拼音码
    /// </summary>
    /// <param name="chrstr">汉字</param>
    /// <returns>拼音码</returns>
    [AjaxPro.AjaxMethod]
    public string ChineseCap(string chrstr)
    {
        // The mnemonic code is cut to at most 10 characters, for example a 12-letter code keeps
        // its first 10.
        string returnstr = PubClass.getZJMCode(chrstr);
        if (returnstr.Length > 10)
        {
            returnstr = returnstr.Substring(0, 10);
        }
        return returnstr;
    }




    /// <summary>
    /// Returns the item number with its check digit recomputed by GetPLU, but only when system
    /// parameter verify_plu is "1". Otherwise the input comes back as entered.
    /// </summary>
    [AjaxPro.AjaxMethod]
    public string CheckItemNo(string item_no)
    {
        string newno = item_no;
        //PLU校验
        string iscall = PubClass.GetSystemValue("verify_plu");
        if (iscall == "1")
        {
            newno = GetPLU(item_no);
        }

        return newno;
    }

    [AjaxMethod]
    public bool ExistStockQty(string item_no)
    {
        if (_objPcPriceFlowMasterBll.ExistStockQty(item_no))
        {

            return true;
        }

        return false;
    }

    /// <summary>
    /// 判断当前商品是否已经存在业务
    /// </summary>
    /// <param name="itemNo"></param>
    /// <returns></returns>
    [AjaxPro.AjaxMethod]
    public string CheckBusiness(string itemNo)
    {
        // The client reads "1" as meaning the item has business records, so its stock type must
        // stay locked, and "0" as meaning it may be changed.
        if (_objItemInfoBll.CheckBusiness(itemNo) == true)
        {
            //若存在业务，返回"1"代表库管类型不可以被修改；
            return "1";
        }

        //若不存在业务，返回“0"代表可以修改；
        return "0";
    }
    /// <summary>
    /// 根据系统参数确定助记码是否能修改
    /// </summary>
    /// <returns>
    /// false:不能修改
    /// true:能修改
    /// </returns>
    [AjaxPro.AjaxMethod]
    public bool IsZJMUpdate()
    {
        // The parameter defaults to "1", so only an explicit "0" blocks editing of the mnemonic
        // code.
        if (PubClass.GetSystemValue("zjm_update", "1").Equals("0"))
        {
            //不能更新
            return false;
        }
        return true;
    }

    [AjaxPro.AjaxMethod]
    public bool IsZeroCanChangeStock()
    {
        // The default "0" means the feature is off unless item_zero_can_change_stock is set to
        // "1".
        if (PubClass.GetSystemValue("item_zero_can_change_stock", "0").Equals("1"))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Validates a change of item type, then adjusts the stock-related controls to match. For a
    /// saved item (hidItem set), the checks run in a fixed order, and the first failure alerts,
    /// restores a type and returns.
    /// </summary>
    protected void ddlItemType_SelectedIndexChanged(object sender, EventArgs e)
    {
        string itemComb = "";
        if (hidItem.Value.Trim() != "")
        {
            //判断该商品是否是制单组合或制单拆分的明细商品，若是，则不允许修改
            itemComb = new BDItemCombsplitBll().itemCombExists(txtItemNo.Text.Trim()).Trim();
            if (itemComb.Length > 0)
            {
                Alert("当前商品为商品[" + itemComb + "]的成分商品，不允许更改商品类型！", this.Page);
                ddlItemType.SelectedValue = "0";
                return;
            }
            else if (new BDItemCombsplitBll().itemNumExists(txtItemNo.Text.Trim()))
            {
                Alert("当前商品存在成分商品，不允许更改商品类型！请先删除成分商品！", this.Page);
                ddlItemType.SelectedValue = _objItemInfoBll.GetItemType(txtItemNo.Text.Trim());
                return;
            }
            else if (txtSupFlag.Text.Trim() == "联营" && ddlItemType.SelectedValue.Trim() == "4")
            {
                Alert("当前商品供应商为联营供应商，不允许设置为自动转货商品！", this.Page);
                ddlItemType.SelectedValue = _objItemInfoBll.GetItemType(txtItemNo.Text.Trim());
                return;
            }
            else
            {
                //当商品类型为混售商品时
                itemComb = new BDItemElementBll().itemCombExists(txtItemNo.Text.Trim()).Trim();
                if (itemComb.Length > 0)
                {
                    Alert("当前商品为商品[" + itemComb + "]的成分商品，不允许更改商品类型！", this.Page);
                    ddlItemType.SelectedValue = "0";
                    ddlListStockType.SelectedValue = "B";
                    return;
                }
                else if (new BDItemElementBll().itemNumExists(txtItemNo.Text.Trim()))
                {
                    // For a mixed-sale parent, the change needs confirmation. The requested type
                    // is saved in hidSelectedItemType and the dropdown is reverted. hidBtnDelItem
                    // is then triggered to delete the components and apply the saved type.
                    Confirm("当前商品存在成分商品，继续更改商品类型，会删除其成分商品的，是否继续更改商品类型？", this.Page, hidBtnDelItem.ClientID);
                    hidSelectedItemType.Value = ddlItemType.SelectedValue;
                    ddlItemType.SelectedValue = _objItemInfoBll.GetItemType(txtItemNo.Text.Trim());
                    return;
                }
                else
                {
                    //当库存不为0时禁止变更商品类型
                    DataTable dt = _objItemInfoBll.GetItemInfoByItem(txtItemNo.Text.Trim());
                    // A saved item with non-zero stock may not change type.
                    if (dt.Rows.Count > 0 && _objPcPriceFlowMasterBll.ExistStockQty(txtItemNo.Text.Trim()))
                    {
                        Alert("当前商品库存不为0，不允许更改商品类型！", this.Page);
                        ddlItemType.SelectedValue = _objItemInfoBll.GetItemType(txtItemNo.Text.Trim());
                        return;
                    }
                    else
                    {
                        //且判断当前商品是否是自动加工明细商品
                        itemComb = new BDItemCombsplitBll().itemCombExistsByAutoProcess(txtItemNo.Text.Trim()).Trim();
                        if (itemComb.Length > 0)
                        {
                            Alert("当前商品为商品[" + itemComb + "]的成分商品，不允许更改商品类型！", this.Page);
                            ddlItemType.SelectedValue = "0";
                            ddlListStockType.SelectedValue = "B";
                            return;
                        }
                    }
                }
            }
        }

        // This check applies to new items as well. A joint-operation supplier ("联营") may not have
        // an auto-transfer item of type "4".
        if (txtSupFlag.Text.Trim() == "联营" && ddlItemType.SelectedValue.Trim() == "4")
        {
            Alert("当前商品供应商为联营供应商，不允许设置为自动转货商品！", this.Page);
            ddlItemType.SelectedValue = "0";
            return;
        }
        // The supplier mode sets the defaults: stock management on or off and locked or free, and
        // whether the commission rate can be edited. Buy-sell and unknown modes reset the rate to
        // 0.
        switch (txtSupFlag.Text.Trim())
        {
            case "购销":
                ckStock.Checked = true;
                ckStock.Enabled = true;
                txtCombRate.Enabled = false;
                txtCombRate.Text = PubClass.FormatRate("0");
                break;
            case "代销":
                ckStock.Checked = true;
                ckStock.Enabled = false;
                txtCombRate.Enabled = false;
                txtCombRate.Text = PubClass.FormatRate("0");
                break;
            case "联营":
                ckStock.Checked = false;
                ckStock.Enabled = false;
                txtCombRate.Enabled = true;
                break;
            case "扣率代销":
                ckStock.Checked = true;
                ckStock.Enabled = false;
                txtCombRate.Enabled = true;
                break;
            default:
                ckStock.Checked = true;
                ckStock.Enabled = true;
                txtCombRate.Enabled = false;
                txtCombRate.Text = PubClass.FormatRate("0");
                break;
        }
        // The item type then overrides the supplier defaults. Type "1" never manages stock, and
        // type "4" keeps the stock checkbox locked at the value set above.
        switch (ddlItemType.SelectedValue.Trim())
        {
            case "1":
                //捆绑商品不管理库存
                ckStock.Checked = false;
                ckStock.Enabled = false;
                break;
            case "4":
                ckStock.Enabled = false; //自动转货商品不能修改 “库存管理”选项
                break;
        }
        //判断如果允许批次管理商品就可以选择库管类型
        if (ddlItemType.SelectedValue == "A")
        {
            //折零商品不管理库存，强制为标准库管类型
            ckStock.Checked = false;
            ckStock.Enabled = false;
            ddlListStockType.SelectedValue = "B";
            ddlListStockType.Enabled = false;
        }
        else if (PubClass.GetSystemValue("item_batch").Equals("1"))
        {
            ddlListStockType.Enabled = true;
        }
        else
        {
            ddlListStockType.Enabled = false;
        }

        //制单类型，单线制校验
        if ("1".Equals(PubClass.GetSystemValue("dx_flag", "0")))
        {
            string itemType = ddlItemType.SelectedValue;
            if (!string.IsNullOrEmpty(txtSupFlag.Text) && "代销".Equals(txtSupFlag.Text.Trim()))
            {
                if ("2".Equals(itemType) || "3".Equals(itemType))
                {
                    Alert("商品对应的主供应商为代销，商品类型属性则不允许定义为【制单组合】或者【制单拆分】类型！", this.Page);
                    return;
                }
            }
        }

        // Only type "0" items may be marked high-value, so the flag is cleared for any other type.
        if (ddlItemType.SelectedValue.Trim() != "0" && ckHigh.Checked)
        {
            Alert("只有普通商品才可设置为高值商品", this.Page);
            ckHigh.Checked = false;
        }
    }
    [AjaxMethod]
    public int ExistItem(string item_no)
    {
        // A null or empty number returns 0 without a database lookup. Otherwise the trimmed number
        // is passed on.
        if (string.IsNullOrEmpty(item_no))
        {
            return 0;
        }
        return _objItemInfoBll.ExistItem(item_no.Trim());
    }
    /// <summary>
    /// 记录删除库管商品barcode信息日志
    /// </summary>
    /// <param name="items">被删除的批次信息</param>
    private void writeDeleteBarcodeLog(List<t_im_barcode_stock> items) {
        // All deleted batch records go into one log entry. Each record is appended in the same
        // key:value format, one after another, with no separator between records.
        StringBuilder sb = new StringBuilder();
        foreach (t_im_barcode_stock item in items) {
            sb.AppendFormat("item_no:{0},branch_no:{1},item_barcode:{2},stock_qty:{3},valid_date:{4},produce_date:{5}",
                item.item_no, item.branch_no, item.item_barcode, item.stock_qty, item.valid_date, item.produce_date);
        }
        PubClass.GetOperLog("库管标示修改", sb.ToString(), "D", "批次商品转标准商品时删除批次记录", "t_im_barcode_stock", "后台数据库日志");
    }
    /// <summary>
    /// 批次转标准商品时，删除没有发生业务和库存为0的批次记录
    /// </summary>
    /// <param name="request">来自页面的商品信息</param>
    private void convertStockTypeFromBatchToBase(t_bd_item_info request) {
        // Deletes the item's batch-barcode stock rows and logs what was removed. Nothing is logged
        // when there are no rows, because delResult stays -1, or when the delete reports 0 rows.
        BDItemInfoBll bll = new BDItemInfoBll();
        List<t_im_barcode_stock> items = new List<t_im_barcode_stock>();
        try
        {
            int delResult = -1;
            items = bll.GetItemBarcodes(request);
            if (null != items && 0 < items.Count)
            {
                delResult = bll.DeleteItemBarcode(items);
            }

            if (0 < delResult)
            {
                //记录日志
                writeDeleteBarcodeLog(items);
            }
        }
        catch (Exception e)
        {
            // A failure is written to the operation log with its message and is not rethrown, so
            // the calling save continues.
            PubClass.GetOperLog("库管标示修改", e.Message,
                "D", string.Empty, "t_im_barcode_stock", "后台数据库日志");
        }
    }
    protected void ddlListStockType_SelectedIndexChanged(object sender, EventArgs e)
    {
        // When stockTypeAlter is "1", the change is checked against the rules below, and a
        // rejected change is set back to the previous value. The script click re-opens the
        // attribute tab after the postback.
        if (stockTypeAlter.Value == "1")
        {
            if (ddlListStockType.SelectedValue == "P")
            {
                // Batch stock ("P") requires stock management. It is also refused for types "1"
                // and "P", for components of mixed-sale items, and for items in a stocktake or in
                // deposit.
                if (!ckStock.Checked)
                {
                    #region
                    BasePage.RegisterJs2("attr2click", "$('#btn1Attribute').click();", this.Page);
                    Alert("不管理库存的商品的库管类型不允许为批次", this.Page);
                    ddlListStockType.SelectedValue = "B";
                    return;
                    #endregion
                }
                else if (ddlItemType.SelectedValue == "1")
                {
                    #region
                    BasePage.RegisterJs2("attr2click", "$('#btn1Attribute').click();", this.Page);
                    Alert("捆绑商品不允许使用批次库管！", this.Page);
                    ddlListStockType.SelectedValue = "B";
                    return;
                    #endregion
                }
                else if (ddlItemType.SelectedValue == "P")
                {
                    #region
                    BasePage.RegisterJs2("attr2click", "$('#btn1Attribute').click();", this.Page);
                    Alert("自动加工商品不允许使用批次库管！", this.Page);
                    ddlListStockType.SelectedValue = "B";
                    return;
                    #endregion
                }
                else
                {
                    string itemComb = new BDItemElementBll().itemCombExists(txtItemNo.Text.Trim()).Trim();
                    if (itemComb.Length > 0)
                    {
                        Alert("当前商品是混售商品的成分商品，不允许为批次", this.Page);
                        ddlListStockType.SelectedValue = "B";
                        return;
                    }
                    else if (new BDItemCombsplitBll().SearchInventory(txtItemNo.Text.Trim()))
                    {
                        #region
                        BasePage.RegisterJs2("attr2click", "$('#btn1Attribute').click();", this.Page);
                        Alert("当前商品正在进行盘点，禁止修改库管类型", this.Page);
                        ddlListStockType.SelectedValue = "B";
                        return;
                        #endregion
                    }
                    else if (new BDItemCombsplitBll().SearchTendLuggage(txtItemNo.Text.Trim()))
                    {
                        #region
                        BasePage.RegisterJs2("attr2click", "$('#btn1Attribute').click();", this.Page);
                        Alert("当前商品正在被寄存，禁止修改库管类型", this.Page);
                        ddlListStockType.SelectedValue = "B";
                        return;
                        #endregion
                    }
                }
            }
            else if (ddlListStockType.SelectedValue == "B")
            {
                // Going back to standard ("B") is blocked while the item is in a stocktake or in
                // deposit.
                if (new BDItemCombsplitBll().SearchInventory(txtItemNo.Text.Trim()))
                {
                    #region
                    BasePage.RegisterJs2("attr2click", "$('#btn1Attribute').click();", this.Page);
                    Alert("当前商品正在进行盘点，禁止修改库管类型", this.Page);
                    ddlListStockType.SelectedValue = "P";
                    return;
                    #endregion
                }
                else if (new BDItemCombsplitBll().SearchTendLuggage(txtItemNo.Text.Trim()))
                {
                    #region
                    BasePage.RegisterJs2("attr2click", "$('#btn1Attribute').click();", this.Page);
                    Alert("当前商品正在被寄存，禁止修改库管类型", this.Page);
                    ddlListStockType.SelectedValue = "P";
                    return;
                    #endregion
                }
                //判断当前商品批次转标准商品时，是否有发生业务
                bool pbizNum = false;
                pbizNum = new BDItemCombsplitBll().ItemPBizNum(txtItemNo.Text.Trim());
                // With item_batch2base="1", switching to standard is allowed even after batch
                // business. The method then returns early without the tab-reopening script.
                // Without that parameter, batch business blocks the switch.
                bool isConvertStockTypeFromBatchToBase = PubClass.GetSystemValue("item_batch2base").Equals("1");
                if (pbizNum)                
                {
                    if (isConvertStockTypeFromBatchToBase)
                    {
                        ddlListStockType.SelectedValue = "B";
                        return;
                    }
                    else
                    {
                        BasePage.RegisterJs2("attr2click", "$('#btn1Attribute').click();", this.Page);
                        Alert("当前批次商品已发生业务，不允许修改为标准商品！", this.Page);
                        ddlListStockType.SelectedValue = "P";
                        return;
                    }                    
                }
                else
                {
                    //判断当前批次商品批次库存是否为0
                    if (!isConvertStockTypeFromBatchToBase && new BDItemCombsplitBll().itemPStockNum(txtItemNo.Text.Trim()))
                    {
                        #region
                        BasePage.RegisterJs2("attr2click", "$('#btn1Attribute').click();", this.Page);
                        Alert("当前商品批次库存不为0，请先将库存调整为0后才可以修改为标准商品！", this.Page);
                        ddlListStockType.SelectedValue = "P";
                        return;
                        #endregion
                    }
                }
            }
            BasePage.RegisterJs2("attr2click", "$('#btn1Attribute').click();", this.Page);
            return;

            
        }
        else
        {
            // When changes are not allowed, the choice is undone by selecting the other of the two
            // values, P or B, which was the value before this change.
            if (ddlListStockType.SelectedValue == "P")
            {
                BasePage.RegisterJs2("attr2click", "$('#btn1Attribute').click();", this.Page);
                ddlListStockType.SelectedValue = "B";
                return;
            }
            else if (ddlListStockType.SelectedValue == "B")
            {
                BasePage.RegisterJs2("attr2click", "$('#btn1Attribute').click();", this.Page);
                ddlListStockType.SelectedValue = "P";
                return;
            }
        }
    }
}
