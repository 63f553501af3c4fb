/*
 * Lets a user enter or edit one VIP gift entry, which is either a goods item or a gift
 * certificate, with its points value, cash, quantity, per-member limit, branches and validity
 * dates. On first load, Page_Load copies query-string parameters into ViewState, and the read-only
 * properties read them back on later postbacks. The mode, Insert or Update from SheetState,
 * decides whether setDate loads an existing row by flow_id and how ControlState resets or locks
 * the controls. btnSave_Click checks the input in a fixed order and builds a t_rm_vip_good with
 * ControlToModel. It then inserts one row per branch or updates the row, and switches the page to
 * Update mode.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using EVMETOR.ISHOP4;
using EVMETOR.APP;
using EVMETOR.DAL;
using EVMETOR.ISHOP4.BLL;
using EVMETOR.Common;
using EVMETOR.ISHOP4.MODEL;
using JalviNo.CalteNo.Application;
public partial class ProCode_Vip_VipGoodsInput : BasePage
{
    /// <summary>
    /// The business-logic objects are created with each page instance, so each request gets its
    /// own.
    /// </summary>
    RMVipGoodBll _rmVipGoodBll = new RMVipGoodBll();
    BDItemInfoBll _bdItemInfoBll = new BDItemInfoBll();
    BDBranchInfoBll _dbBranchInfoBll = new BDBranchInfoBll();
    /// <summary>
    /// 操作类型
    /// </summary>
    public int OperType
    {
        // Missing ViewState falls back to 1, and the value is compared against SheetState members
        // cast to Int16 elsewhere on the page.
        get { return this.ViewState["OperType"] == null ? 1 : Convert.ToInt16(this.ViewState["OperType"].ToString()); }
    }
    public string BranchNo
    {
        get { return this.ViewState["BranchNo"] == null ? "" : this.ViewState["BranchNo"].ToString(); }
    }
    public string ItemNo
    {
        get { return this.ViewState["ItemNo"] == null ? "" : this.ViewState["ItemNo"].ToString(); }
    }
    public string QueryStr
    {
        get { return this.ViewState["txtItemNo"] == null ? "" : this.ViewState["txtItemNo"].ToString(); }
    }
    private string refreshid
    {
        // With no query-string value this yields the literal "refreshid", which btnClose_Click
        // uses as the element id in the parent window.
        get { return this.ViewState["refreshid"] == null ? "refreshid" : this.ViewState["refreshid"].ToString(); }
        set { this.ViewState["refreshid"] = value; }
    }
    //商品编号当不唯一时，必须flow_id查询数据
    private string flow_id
    {
        // Holds the key of the row being edited or copied; it is cleared to "" on first load when
        // the query string has none.
        get { return this.ViewState["flow_id"] == null ? "" : this.ViewState["flow_id"].ToString(); }
        set { this.ViewState["flow_id"] = value; }
    }

    /// <summary>
    /// Everything runs only on the first GET; postbacks rely on what was stored in ViewState here.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            if (Request.QueryString["type"] != null)
            {
                this.ViewState["OperType"] = Request.QueryString["type"];
            }
            if (Request.QueryString["item_no"] != null)
            {
                this.ViewState["ItemNo"] = Request.QueryString["item_no"];
            }
            if (Request.QueryString["branch_no"] != null)
            {
                this.ViewState["BranchNo"] = Request.QueryString["branch_no"];
            }
            if (Request.QueryString["query_str"] != null)
            {
                this.ViewState["QueryStr"] = Request.QueryString["txtItemNo"];
            }
            if (Request.QueryString["refreshid"] != null)
            {
                refreshid = Request.QueryString["refreshid"];
            }
            if (Request.QueryString["flow_id"] != null)
            {
                flow_id = Request.QueryString["flow_id"];
            }
            else
            {
                flow_id = "";
            }
            // In Update mode the record is loaded before ControlState, which leaves values in
            // place and only disables the item, certificate and branch selectors.
            if (OperType == Convert.ToInt16(SheetState.Update))
            {
                setDate(ItemNo, BranchNo, QueryStr);
            }
            ControlState(OperType);

            // For Insert with a flow_id, the load must come after ControlState, because
            // ControlState's Insert branch blanks every field. This order turns the screen into a
            // prefilled copy of an existing entry that is saved as new.
            if (!String.IsNullOrEmpty(flow_id) && OperType == Convert.ToInt16(SheetState.Insert))
            {
                setDate(ItemNo, BranchNo, QueryStr);
            }
        }
    }
    /// <summary>
    /// Reads the entry by flow_id converted to decimal and fills the form from the first returned
    /// row; if no row comes back, the form is left unchanged.
    /// </summary>
    private void setDate(string item_no, string branch_no, string query_str)
    {
        DataTable dt = new DataTable();
        dt = _rmVipGoodBll.GetGoodsList(Convert.ToDecimal(flow_id));
        if (dt != null && dt.Rows.Count > 0)
        {
            // vg_type "0" is a goods item and fills txtVg; any other value is treated as a
            // certificate and fills txtGiftCert and its amount. The matching radio button is set
            // so clsChange shows the right section.
            if (dt.Rows[0]["vg_type"].ToString() == "0")
            {
                txtVg.objNo.Text = Utils.Escape(dt.Rows[0]["item_no"].ToString().Trim());
                txtVg.objName.Text = Utils.Escape(dt.Rows[0]["item_name"].ToString());
                rdoItem.Checked = true;
                rdoCert.Checked = false;
            }
            else
            {
                txtGiftCert.objNo.Text = Utils.Escape(dt.Rows[0]["item_no"].ToString().Trim());
                txtGiftCert.objName.Text = Utils.Escape(dt.Rows[0]["cert_type"].ToString().Trim());
                txtCertAmt.Value = PubClass.FormatAmount(dt.Rows[0]["cert_amt"].ToString());
                rdoCert.Checked = true;
                rdoItem.Checked = false;
            }
            txtAcc.Text = PubClass.FormatAmount(dt.Rows[0]["vg_vip_num"].ToString());
            txtMoney.Text = PubClass.FormatAmount(dt.Rows[0]["vg_vip_cash"].ToString());
            txtCount.Text = dt.Rows[0]["vg_num"].ToString();

            txtVipLimitTakeQty.Text = dt.Rows[0]["vip_limit_qty"].ToString();

            txtBranchList.Text = dt.Rows[0]["branch_no"].ToString();
            txtDate.Text = PubClass.FormatDate(dt.Rows[0]["vg_bdate"].ToString());
            txtDate.Text2 = PubClass.FormatDate(dt.Rows[0]["vg_edate"].ToString());
        }
    }

    private void ControlState(int OperType)
    {
        // Registered on every call so the client-side clsChange() runs after each partial postback
        // and re-applies the item/certificate display.
        ScriptManager.RegisterStartupScript(this.Page, GetType(), "SHOW", "<script>clsChange();</script>", false);

        switch ((SheetState)OperType)
        {
            case SheetState.Insert:
                txtVg.objNo.Text = "";
                txtVg.objName.Text = "";
                txtVg.objTextShow.Text = "";
                txtGiftCert.objNo.Text = "";
                txtGiftCert.objName.Text = "";
                txtGiftCert.objTextShow.Text = "";
                txtCertAmt.Value = "";
                txtAcc.Text = PubClass.FormatAmount("0");
                txtMoney.Text = PubClass.FormatAmount("0");
                txtCount.Text = "1";
                //如果是区域层型,只能选择本区域的分店
                if (GVar.IsAreaOper)
                {
                    //如果登入的分店是0000,默认为关所有
                    if (GVar.LoginBranchNo.Equals("0000"))
                    {
                        txtBranchList.Text = "";
                    }
                    else
                    {
                        txtBranchList.Text = GVar.LoginBranchNo;
                    }
                }
                else//如果不是区域管理,默认为登入的分店
                {
                    txtBranchList.Text = GVar.LoginBranchNo;
                }
                txtDate.Text = PubClass.FormatDate(DateTime.Now);
                txtDate.Text2 = PubClass.FormatDate(DateTime.Now);

                txtVg.objNo.Enabled = true;
                txtVg.objImage.Disabled = false;
                txtVg.objName.Enabled = true;
                txtVg.ctlEnabled = true;
                // The old handler is removed before adding, so repeated Insert resets do not stack
                // two onclick attributes.
                txtBranchImg.Attributes.Remove("onclick");
                txtBranchImg.Attributes.Add("onclick", "SelectBranchWindows2()");

                txtGiftCert.objTextShow.Enabled = false;

                rdoItem.Enabled = true;
                rdoCert.Enabled = true;
                txtGiftCert.ctlEnabled = true;
                rdoItem.Attributes.Add("onclick", "clsChange()");
                rdoCert.Attributes.Add("onclick", "clsChange()");
                break;
            case SheetState.Update:
                // Update mode locks which item or certificate and which branches an entry applies
                // to; only quantities, amounts and dates stay editable.
                txtBranchImg.Attributes.Remove("onclick");
                txtVg.objNo.Enabled = false;
                txtVg.objImage.Disabled = true;
                txtVg.objName.Enabled = false;
                txtVg.ctlEnabled = false;
                txtBranchImg.Disabled = true;
                rdoItem.Enabled = false;
                rdoCert.Enabled = false;
                txtGiftCert.ctlEnabled = false;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Each check alerts and returns before anything is saved, and each failure re-registers
    /// clsChange() so the form display survives the postback.
    /// </summary>
    protected void btnSave_Click(object sender, EventArgs e)
    {
        if (txtVg.objNo.Text.Trim() == "" && txtGiftCert.objNo.Text.Trim() == "")
        {
            Alert("请选择礼品或礼券！", this.Page);
            ScriptManager.RegisterStartupScript(this.Page, GetType(), "SHOW", "<script>clsChange();</script>", false);
            return;
        }
        if (txtBranchList.Text.Trim() == "")
        {
            Alert("请选择分店！", this.Page);
            ScriptManager.RegisterStartupScript(this.Page, GetType(), "SHOW", "<script>clsChange();</script>", false);
            return;
        }

        // Only an empty count or the exact text "0" is rejected here; conversion to an integer
        // happens later in ControlToModel.
        if (txtCount.Text.Trim() == "" || txtCount.Text.Trim() == "0")
        {
            Alert("请输入数量！", this.Page);
            ScriptManager.RegisterStartupScript(this.Page, GetType(), "SHOW", "<script>clsChange();</script>", false);
            return;
        }
        if (txtDate.Text.Trim() == "" || txtDate.Text2.Trim() == "")
        {
            Alert("请输入正确的有效日期！", this.Page);
            ScriptManager.RegisterStartupScript(this.Page, GetType(), "SHOW", "<script>clsChange();</script>", false);
            return;
        }
        DateTime bDate, eDate;
        if (!DateTime.TryParse(txtDate.Text.Trim(), out bDate) || !DateTime.TryParse(txtDate.Text2.Trim(), out eDate))
        {
            Alert("请输入正确的有效日期！", this.Page);
            ScriptManager.RegisterStartupScript(this.Page, GetType(), "SHOW", "<script>clsChange();</script>", false);
            return;
        }
        if (Convert.ToDateTime(txtDate.Text.Trim()) > Convert.ToDateTime(txtDate.Text2.Trim()))
        {
            Alert("结束日期不能小于开始日期！", this.Page);
            ScriptManager.RegisterStartupScript(this.Page, GetType(), "SHOW", "<script>clsChange();</script>", false);
            return;
        }
        // The start date is compared with today's midnight, so a start of today passes whatever
        // the current time is.
        if (Convert.ToDateTime(txtDate.Text.Trim()) < Convert.ToDateTime(DateTime.Now.ToShortDateString()))
        {
            Alert("开始日期不能小于今天日期！", this.Page);
            ScriptManager.RegisterStartupScript(this.Page, GetType(), "SHOW", "<script>clsChange();</script>", false);
            return;
        }

        decimal accValue;
        if (!decimal.TryParse(txtAcc.Text, out accValue))
        {
            Alert("请输入积分值！", this.Page);
            ScriptManager.RegisterStartupScript(this.Page, GetType(), "SHOW", "<script>clsChange();</script>", false);
            return;
        }
        //设置只允许0积分兑换控制
        if (CommonBLL.GetSystemValue("jf_change_zero", "0") == "0" && Convert.ToDecimal(txtAcc.Text) == 0)
        {
            Alert("没有设置允许0积分兑换礼品,请输入积分值！", this.Page);
            ScriptManager.RegisterStartupScript(this.Page, GetType(), "SHOW", "<script>clsChange();</script>", false);
            return;
        }

        // The existence check is skipped when no goods code is entered, as in certificate mode.
        if (!_bdItemInfoBll.Exists(txtVg.objNo.Text.Trim()) && !string.IsNullOrEmpty(txtVg.objNo.Text.Trim()))
        {
            BasePage.Alert("你输入的商品不存在，请重新输入！", this.Page);
            ScriptManager.RegisterStartupScript(this.Page, GetType(), "SHOW", "<script>clsChange();</script>", false);
            return;
        }
        // A status is used only when exactly one row comes back; sale_flag "2" and combine_sta "1"
        // or "A" block saving.
        DataTable dtStatus = _bdItemInfoBll.GetItemStatus(txtVg.objNo.Text.Trim());
        if (dtStatus != null && dtStatus.Rows.Count == 1)
        {
            string saleFlag = dtStatus.Rows[0]["sale_flag"].ToString().Trim();  //商品状态,0:正常,1:暂停,2:淘汰
            if (saleFlag == "2")
            {
                BasePage.Alert("你输入的商品已淘汰，请重新输入！", this.Page);
                ScriptManager.RegisterStartupScript(this.Page, GetType(), "SHOW", "<script>clsChange();</script>", false);
                return;
            }
            string combine_sta = dtStatus.Rows[0]["combine_sta"].ToString().Trim();  //捆绑状态，1：捆绑;0：非捆绑 ;A:混售
            if (combine_sta == "1")
            {
                BasePage.Alert("你输入的商品是捆绑商品，只能在POS收银系统销售，\\r\\n不允许在后台发生业务！", this.Page);
                ScriptManager.RegisterStartupScript(this.Page, GetType(), "SHOW", "<script>clsChange();</script>", false);
                return;
            }
            if (combine_sta == "A")
            {
                BasePage.Alert("你输入的商品是混售商品，只能在POS收银系统销售，\\r\\n不允许在后台发生业务！", this.Page);
                ScriptManager.RegisterStartupScript(this.Page, GetType(), "SHOW", "<script>clsChange();</script>", false);
                return;
            }
        }
        string vgType = string.Empty;
        string branchNoList = string.Empty;
        //获取要保存的分店列表
        branchNoList = txtBranchList.Text.Trim();
        List<string> branchlist = new List<string>();
        // "ALL" skips per-branch validation and is stored as a single row. Other text is split on
        // '|', so "001|002" becomes two codes that are checked against the login branch, trade
        // type, area flag and operator.
        if (branchNoList != "ALL")
        {
            if (!string.IsNullOrEmpty(branchNoList))
            {
                branchlist = branchNoList.Split('|').ToList();
            }
            bool flag = false;
            string branchs = "";
            for (int i = 0; i < branchlist.Count; i++)
            {
                if (!_dbBranchInfoBll.Exists(branchlist[i].Trim(), GVar.LoginBranchNo, GVar.TradeType, GVar.IsAreaOper, GVar.OperId))
                {
                    flag = true;
                    // Unknown codes are joined with commas so one alert lists all of them.
                    branchs += string.IsNullOrEmpty(branchs) ? branchlist[i].Trim() : "," + branchlist[i].Trim();
                }
            }
            if (flag)
            {
                BasePage.Alert(string.Format("你输入的分店{0}不存在，请重新输入！", branchs), this.Page);
                ScriptManager.RegisterStartupScript(this.Page, GetType(), "SHOW", "<script>clsChange();</script>", false);
                return;
            }
        }
        try
        {
            int iResult = 0;
            // Keeps only the first ten characters, the date part, so ControlToModel can append its
            // own end-of-day time. Text shorter than ten characters throws, and the catch block
            // reports that as a save failure.
            txtDate.Text2 = txtDate.Text2.Trim().Substring(0, 10);
            t_rm_vip_good entity = ControlToModel();
            vgType = entity.vg_type;
            //判断礼券数量不能小于余额

            if (vgType == "1")
            {
                //礼券处理逻辑：礼券库存要减少数量，对应C3中积分转其他礼券的流程
                string errMsg = string.Empty;
                Dictionary<string, string> args = new Dictionary<string, string>();
                args.Add("card_id", string.Empty);
                args.Add("sendCertCode", entity.item_no);
                args.Add("sendCertQty", entity.vg_num.ToString());
                args.Add("sendCertCnt", "1");
                args.Add("operDesc", "礼品管理");

                new RMVipInfoBll().ResidualGiftValidate(args, ref errMsg);

                if (!string.IsNullOrEmpty(errMsg))
                {
                    Alert(errMsg, this.Page);
                    ScriptManager.RegisterStartupScript(this.Page, GetType(), "SHOW", "<script>clsChange();</script>", false);
                    return;
                }

            }

            if (OperType == Convert.ToInt16(SheetState.Insert))
            {
                // With "ALL", a single row is written with branch_no "ALL"; otherwise the same
                // entity is reused with branch_no changed before each insert.
                if (branchNoList == "ALL")
                {
                    entity.branch_no = branchNoList;
                    iResult += _rmVipGoodBll.InsertVipGoods(entity);
                }
                else
                {
                    for (int i = 0; i < branchlist.Count; i++)
                    {
                        entity.branch_no = branchlist[i].Trim();
                        iResult += _rmVipGoodBll.InsertVipGoods(entity);
                    }
                }
            }
            else
            {
                // Update writes only the row identified by flow_id, using the branch list text as
                // its branch_no.
                entity.flow_id = Convert.ToDecimal(flow_id);
                iResult += _rmVipGoodBll.UpdateVipGoods(entity);
            }

            this.ViewState["ItemNo"] = entity.item_no;
            this.ViewState["BranchNo"] = entity.branch_no;
            // After saving, the page switches to Update mode and ControlState locks the selectors.
            // ViewState BranchNo then holds the last branch written.
            this.ViewState["OperType"] = Convert.ToInt16(SheetState.Update);
            ControlState(OperType);

            // Success means the summed results equal the branch count. For example, three branches
            // whose inserts each return 1 give 3 == 3, and a single update returning 1 matches a
            // one-branch list.
            if (iResult == branchlist.Count || (branchNoList == "ALL" && iResult == 1))
            {
                Alert("保存成功!", this.Page);
                // callClose() is registered only on success, so a failed save leaves the form open
                // for correction.
                ScriptManager.RegisterStartupScript(this.Page, GetType(), "", "<script>callClose();</script>", false);
            }
            else
            {
                Alert("保存失败!", this.Page);
            }
        }
        catch (Exception ex)
        {
            // Conversion errors from ControlToModel and the date truncation, as well as failures
            // from the insert and update calls, all end here with the exception message.
            Alert("保存失败!\n" + ex.Message, this.Page);
        }

    }

    /// <summary>
    /// 页面数据转换成Model
    /// </summary>
    private t_rm_vip_good ControlToModel()
    {
        t_rm_vip_good model = new t_rm_vip_good();
        // The item code comes from the control that matches the selected radio button, and vg_type
        // below follows the same choice.
        model.item_no = rdoItem.Checked ? txtVg.objNo.Text.Trim() : txtGiftCert.objNo.Text.Trim();
        // Convert.ToInt32 throws on non-integer text, which is caught in btnSave_Click.
        model.vg_num = Convert.ToInt32(txtCount.Text.Trim());

        // A blank limit is stored as null rather than zero.
        if (string.IsNullOrWhiteSpace(txtVipLimitTakeQty.Text))
        {
            model.vip_limit_qty = null;
        }
        else
        {
            model.vip_limit_qty = txtVipLimitTakeQty.Text.Trim().TryInt();
        }

        model.vg_vip_num = Convert.ToDecimal(txtAcc.Text.Trim());
        model.vg_bdate = Convert.ToDateTime(txtDate.Text.Trim());
        // " 23:59:59" is appended so the entry stays valid through the whole last day; this relies
        // on Text2 holding only the date, as truncated before this call.
        model.vg_edate = Convert.ToDateTime(txtDate.Text2.Trim() + " 23:59:59");
        model.branch_no = txtBranchList.Text.Trim();
        // branch_flag records the branch the operator is logged in at, separate from the target
        // branch_no.
        model.branch_flag = GVar.LoginBranchNo;
        model.vg_vip_cash = Convert.ToDecimal(txtMoney.Text.Trim());
        model.vg_type = rdoItem.Checked ? "0" : "1";
        return model;

    }
    /// <summary>
    /// Resets to Insert mode for the login branch; ControlState then clears the form and re-enables
    /// the selectors.
    /// </summary>
    protected void btnInsert_Click(object sender, EventArgs e)
    {
        this.ViewState["ItemNo"] = "";
        this.ViewState["BranchNo"] = GVar.LoginBranchNo;
        this.ViewState["OperType"] = Convert.ToInt16(SheetState.Insert);
        ControlState(OperType);
    }
    /// <summary>
    /// Closes the parent and clicks the refresh element named by refreshid. If that fails, it
    /// reloads the parent with a random filter query parameter so the URL changes. The id is
    /// JavaScript-string-encoded because it is placed inside a quoted script literal.
    /// </summary>
    protected void btnClose_Click(object sender, EventArgs e)
    {
        ScriptManager.RegisterStartupScript(this.Page, GetType(), "SHOW", "<script>parent.close();"
            + "try{parent.document.getElementById('" + HttpUtility.JavaScriptStringEncode(refreshid) + "').click();}catch(e){parent.location.href = parent.location.href  + '?filter='+Math.random();}</script>", false);
    }
}
