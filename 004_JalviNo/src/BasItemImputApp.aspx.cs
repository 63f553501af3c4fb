/*
 * Drives the web form where operators enter, edit or copy a new-item application before it becomes
 * a product record. On first load, Page_Load reads system settings and the "type" query value. It
 * then takes one of three paths: edit (setOrderMessage loads the stored application), copy (load,
 * then CopyAdd), or new (NewToControl fills defaults). The controls themselves carry the state
 * between postbacks: hidItem holds the item being edited and stays empty for a new one, and hidden
 * fields such as hidBtnState, HAutoJoin and HAutoSelft keep what plain fields lose. btnSave_Click
 * runs a chain of validations, copies the controls into the shared model through ControlToModel,
 * then updates or inserts the application and decides what the form shows next. RefuteApprove
 * rechecks a stored application and, once approved, can post a self-purchase request to the site's
 * own API, while the change handlers keep stock management, consignment rate and stock type
 * consistent with supplier flag and item type.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using EVMETOR.ISHOP4.BLL;
using EVMETOR.ISHOP4.MODEL;
using EVMETOR.WebControl;
using System.Web.UI.WebControls;
using System.Threading.Tasks;
using Newtonsoft.Json;
using EVMETOR.ISHOP4.DAL;
using EVMETOR.Common;
using JalviNo.CalteNo.Application.Bas;
using JalviNo.CalteNo.Domain;

public partial class ProCode_Bas_BasItemImputApp : BasePage
{
    /// <summary>
    /// Kept in ViewState so the mode title survives postbacks. btnSave_Click compares it with
    /// "新品申请" to recognise new-item mode, and NewToControl, CopyAdd and AddNewToControl each reset
    /// it to their own title.
    /// </summary>
    private string strTitle
    {
        get { return ViewState["strTitle"] as string; }
        set { ViewState["strTitle"] = value; }
    }
    /// <summary>
    /// Default refresh id. Page_Load copies it, or the "Refreshid" query value when present, into
    /// hidRefreshid. As a plain field it is rebuilt on every request, so only the hidden field
    /// still holds the value after a postback.
    /// </summary>
    public string Refreshid = "noRefreshid";

    /// <summary>
    /// These four flags are set only on the first load and are plain fields, so on every postback
    /// they are false again. For that reason the save and approval code reads the hidden fields
    /// Hnew_item_app, HAutoJoin and HAutoSelft instead of these.
    /// </summary>
    public bool isOpenAutoProcess;
    public bool new_item_app;
    public bool auto_join;
    public bool auto_selft;

    /// <summary>
    /// Business-layer helpers created with each page instance, so every request works with fresh
    /// objects and nothing here survives between postbacks.
    /// </summary>
    BDItemClsBll _objItemClsBll = new BDItemClsBll();
    BDItemInfoBll _objItemInfoBll = new BDItemInfoBll();
    BDSupcustInfoBll _objSupcustBll = new BDSupcustInfoBll();
    BDBranchInfoBll _branchBll = new BDBranchInfoBll();
    BDAppitemInfoBll _objAppItemBll = new BDAppitemInfoBll();
    /// <summary>
    /// Shared target of ControlToModel. btnSave_Click fills it, adds branch and modify data, hands
    /// it to UpdateApp or InsertItem, and afterwards still reads its item_no and pro_code7 to
    /// pro_code9.
    /// </summary>
    t_bd_appitem_info model = new t_bd_appitem_info();
    BDSupcustItemBll _objSupBll = new BDSupcustItemBll();
    BDItemBrandBll _dbBrand = new BDItemBrandBll();
    SYSOperatorBll _sysOperatorBll = new SYSOperatorBll();
    PCPriceFlowMasterBll _objPcPriceFlowMasterBll = new PCPriceFlowMasterBll();
    BDBranchInfoBll _objBranchInfoBll = new BDBranchInfoBll();
    BDBaseCodeBll _objBaseCodeBll = new BDBaseCodeBll();

    private bool EnableYearSeason
    {
        get
        {
            // True unless the year-season setting equals "NONE". A missing setting falls back to
            // "NONE", so the feature is off by default. It decides whether custom codes 8 and 9
            // use the code picker (on) or a plain text box (off), both in InitUI and again when
            // saving in ControlToModel.
            return !"NONE".Equals(PubClass.GetSystemValue(SystemKeyConstants.FeatureYearSeason, "NONE"));
        }
    }

    private bool IsApproveMenu
    {
        get
        {
            // Menu 1209 is treated as the approval menu. The id comes from the menuId query value
            // stored in hidMenuId on first load, so it is still known during a later save
            // postback.
            return "1209".Equals(hidMenuId.Value);
        }
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        // Registered on every request so the AjaxPro methods ChineseCap, ExistItem and ExistSubNo
        // stay callable from the page script after any postback.
        AjaxPro.Utility.RegisterTypeForAjax(typeof(ProCode_Bas_BasItemImputApp), this.Page);

        // The image upload control needs a full postback, because a file input cannot be sent
        // through an UpdatePanel partial postback. Triggers added in code are not kept in view
        // state, so this runs on every request.
        var trigger = new System.Web.UI.PostBackTrigger { ControlID = upLoadImg.UniqueID };
        UpdatePanel1.Triggers.Add(trigger);

        if (!IsPostBack)
        {
            // Read only on the first load; the value is not stored anywhere else in this class, so
            // it is available just to markup rendered on that first response.
            isOpenAutoProcess = PubClass.GetSystemValue("Open_Auto_Process", "0").Trim().Equals("1");

            new_item_app = PubClass.GetSystemValue("new_item_app", "0").Trim().Equals("1");
            Hnew_item_app.Value = new_item_app ? "1" : "0";
            //是否启用自动加盟
            if (GVar.TradeType == "1")
            {
                // Only when the login branch has trade type "1" are its auto_join and auto_selft
                // columns read. Otherwise, or when the branch row is missing, both hidden fields
                // keep whatever value the markup gives them.
                var dtBranchInfo = _objBranchInfoBll.GetBranchInfoByID(GVar.LoginBranchNo);
                if (dtBranchInfo.Rows.Count > 0)
                {
                    var autoJoin = dtBranchInfo.Rows[0]["auto_join"].ToString();

                    var autoSelft = dtBranchInfo.Rows[0]["auto_selft"].ToString();

                    auto_join = "1".Equals(autoJoin);
                    auto_selft = "1".Equals(autoSelft);

                    // Mirrored into hidden fields because btnSave_Click and RefuteApprove run on
                    // later postbacks, where auto_join and auto_selft have dropped back to false.
                    HAutoJoin.Value = auto_join ? "1" : "0";

                    HAutoSelft.Value = auto_selft ? "1" : "0";
                }
            }

            // Opens the first tab with the basic item data on first display.
            RegisterJs("TabShowDiv('divBlock1','btn1ItemInfo');", this.Page);

            hidRefreshid.Value = Refreshid;
            // hidRefreshid is first set to the default and then replaced by the query value when
            // one was passed.
            if (Request.QueryString["Refreshid"] != null)
            {
                Refreshid = Request.QueryString["Refreshid"].ToString();
                hidRefreshid.Value = Refreshid;
            }

            // hidMenuId keeps the menu id across postbacks so IsApproveMenu can still be evaluated
            // when the user saves.
            hidMenuId.Value = Request.QueryString["menuId"];

            // Each tab button first runs ShowIsDiv with its tab number. Returning false from the
            // onclick handler cancels the postback the button would otherwise make, so the tab can
            // refuse to switch.
            btn1ItemInfo.Attributes.Add("onclick", "if(!ShowIsDiv(1,'btn1ItemInfo')) return false;");
            btn1Attribute.Attributes.Add("onclick", "if(!ShowIsDiv(2,'btn1Attribute')) return false;");
            btn1PriceAttribute.Attributes.Add("onclick", "if(!ShowIsDiv(3,'btn1PriceAttribute')) return false;");
            btn1Picture.Attributes.Add("onclick", "if(!ShowIsDiv(6,'btn1Picture')) return false;");
            btn1ZdyAttribute.Attributes.Add("onclick", "if(!ShowIsDiv(11,'btn1ZdyAttribute')) return false;");
            // ComparisonValue runs in the browser before the save postback is sent.
            btnSave.Attributes.Add("onclick", "ComparisonValue()");



            // The stock-type list is enabled here only when batch management (item_batch "1") is
            // switched on; otherwise it keeps the state given in the markup.
            if (PubClass.GetSystemValue("item_batch").Equals("1"))
            {
                ddlListStockType.Enabled = true;
            }
            
            // InitUI hides unused custom attributes and InitOtherPrice locks price boxes beyond
            // the configured counts. Both run before any data is loaded, because InitOtherPrice
            // writes 0.00 into disabled boxes and would otherwise overwrite prices loaded by
            // setOrderMessage.
            InitUI();
            InitOtherPrice();

            // Adds the auto-transfer item type "4" up front. setOrderMessage checks Contains
            // before adding it, so an edited type-4 item does not get a second entry.
            ddlItemType.Items.Add(new ListItem("自动转货", "4"));

            // type "3" edits the application named by item_no, type "2" loads it and turns it into
            // a copy, and any other value, including none, starts a blank new application.
            if (Request.QueryString["type"] == "3")
            {
                if (!string.IsNullOrEmpty(Request.QueryString["item_no"]))
                {
                    hidItem.Value = Request.QueryString["item_no"];
                    strTitle = "修改商品";
                    // The item number is locked while editing because it is the key later passed
                    // to UpdateApp.
                    txtItemNo.Enabled = false;
                    setOrderMessage(hidItem.Value.Trim());
                }
            }
            else if (Request.QueryString["type"] == "2")
            {
                hidItem.Value = Request.QueryString["item_no"];
                setOrderMessage(hidItem.Value.Trim());
                CopyAdd();
            }
            else
            {
                NewToControl();
            }
            if (GVar.IsDemo)
            {
                // Demo installs block new entries after 10 days or once the product table holds
                // 100 rows. SysNewDate is used as the install date only when it has more than 9
                // characters; otherwise today's date is used and the day count is 0. Example: an
                // install date 12 days back gives dayNum 12, which exceeds 10.
                DateTime tModifyDate = DateTime.Now.Date;
                if (!String.IsNullOrEmpty(GVar.SysNewDate) && GVar.SysNewDate.Length > 9)
                {
                    string tDate = GVar.SysNewDate;
                    tModifyDate = DateTime.Parse(tDate);
                }
                int dayNum = (DateTime.Now - tModifyDate).Days;

                DataTable dt = _objItemInfoBll.Select();//取出商品表中所有商品
                if (dayNum > 10 || (dt != null && dt.Rows.Count >= 100))
                {
                    // In new and copy modes (type "1" or "2") the whole form is locked and the
                    // message is shown. In the other modes saving stays possible, but starting
                    // another item is disabled.
                    if (Request.QueryString["type"] == "1" || Request.QueryString["type"] == "2")
                    {
                        lblMsg.Text = dayNum > 10 ? "演示版：安装超过10天不能新增" : "演示版：记录超过100不能新增";
                        btnSave.Enabled = false;
                        btnInsert.Enabled = false;
                        btnCopy.Enabled = false;
                        pnlData.Enabled = false;
                        cbxAdd2.Visible = false;
                    }
                    else
                    {
                        btnInsert.Enabled = false;
                        btnCopy.Enabled = false;
                    }
                }
            }
        }
        // Registered on every request, including partial postbacks, so the client-side text
        // selection and key handlers are bound again after each page update.
        RegisterJs2("setselect", "selectText();", this.Page);
        RegisterJs2("bindKd", "bindTxtKeyDown();", this.Page);
    }

    public void InitOtherPrice()
    {
        //得到会员价和批发价的个数
        int vipprice_num = System.Convert.ToInt32(PubClass.GetSystemValue("vip_price_num", "5"));
        // VIP prices 2 to 5 and wholesale prices 1 to 8 are enabled up to the counts in
        // vip_price_num (default 5) and ws_price_num (default 8). Boxes past the count are
        // disabled and set to 0.00. Example: vip_price_num 3 keeps VIP 2 and 3 editable, and
        // disables and zeroes 4 and 5. The first VIP box is never touched here.
        int wsprice_num = System.Convert.ToInt32(PubClass.GetSystemValue("ws_price_num", "8"));

        if (vipprice_num >= 2)
        {
            txtVipPrice2.Enabled = true;
        }
        else
        {
            txtVipPrice2.Enabled = false;
            txtVipPrice2.Text = "0.00";
        }
        if (vipprice_num >= 3)
        {
            txtVipPrice3.Enabled = true;
        }
        else
        {
            txtVipPrice3.Enabled = false;
            txtVipPrice3.Text = "0.00";
        }
        if (vipprice_num >= 4)
        {
            txtVipPrice4.Enabled = true;
        }
        else
        {
            txtVipPrice4.Enabled = false;
            txtVipPrice4.Text = "0.00";
        }
        if (vipprice_num >= 5)
        {
            txtVipPrice5.Enabled = true;
        }
        else
        {
            txtVipPrice5.Enabled = false;
            txtVipPrice5.Text = "0.00";
        }

        // A wholesale count of 0 disables and zeroes all eight wholesale boxes, while 8 or more
        // leaves all of them enabled.
        if (wsprice_num >= 1)
        {
            txtBasePrice1.Enabled = true;
        }
        else
        {
            txtBasePrice1.Enabled = false;
            txtBasePrice1.Text = "0.00";
        }
        if (wsprice_num >= 2)
        {
            txtBasePrice2.Enabled = true;
        }
        else
        {
            txtBasePrice2.Enabled = false;
            txtBasePrice2.Text = "0.00";
        }
        if (wsprice_num >= 3)
        {
            txtBasePrice3.Enabled = true;
        }
        else
        {
            txtBasePrice3.Enabled = false;
            txtBasePrice3.Text = "0.00";
        }

        if (wsprice_num >= 4)
        {
            txtBasePrice4.Enabled = true;
        }
        else
        {
            txtBasePrice4.Enabled = false;
            txtBasePrice4.Text = "0.00";
        }

        if (wsprice_num >= 5)
        {
            txtBasePrice5.Enabled = true;
        }
        else
        {
            txtBasePrice5.Enabled = false;
            txtBasePrice5.Text = "0.00";
        }

        if (wsprice_num >= 6)
        {
            txtBasePrice6.Enabled = true;
        }
        else
        {
            txtBasePrice6.Enabled = false;
            txtBasePrice6.Text = "0.00";
        }

        if (wsprice_num >= 7)
        {
            txtBasePrice7.Enabled = true;
        }
        else
        {
            txtBasePrice7.Enabled = false;
            txtBasePrice7.Text = "0.00";
        }

        if (wsprice_num >= 8)
        {
            txtBasePrice8.Enabled = true;
        }
        else
        {
            txtBasePrice8.Enabled = false;
            txtBasePrice8.Text = "0.00";
        }
    }

    public void InitUI()
    {
        //从系统设置库得到自定义的名称，控制前台是否显示
        string proCode1 = PubClass.GetSystemValue("item_pro_code1").Trim();
        // Each item_pro_codeN setting switches custom attribute N on when it starts with "1". The
        // label is the setting from its third character on, so "1,Size" shows "Size：". Attributes
        // that are off have their whole table row hidden.
        string proCode2 = PubClass.GetSystemValue("item_pro_code2").Trim();
        string proCode3 = PubClass.GetSystemValue("item_pro_code3").Trim();
        string proCode4 = PubClass.GetSystemValue("item_pro_code4").Trim();
        string proCode5 = PubClass.GetSystemValue("item_pro_code5").Trim();
        string proCode6 = PubClass.GetSystemValue("item_pro_code6").Trim();
        string proCode7 = PubClass.GetSystemValue("item_pro_code7").Trim();
        string proCode8 = PubClass.GetSystemValue("item_pro_code8").Trim();
        string proCode9 = PubClass.GetSystemValue("item_pro_code9").Trim();

        // When auto_pro_codeN is "1", a free text box is shown for codes 7 to 9. This lets the
        // user type a value that has no base code yet; saving under the approval menu then creates
        // that base code.
        string pro_code7_auto_set = PubClass.GetSystemValue("auto_pro_code7").Trim();
        string pro_code8_auto_set = PubClass.GetSystemValue("auto_pro_code8").Trim();
        string pro_code9_auto_set = PubClass.GetSystemValue("auto_pro_code9").Trim();

        string sName = "";

        // Counts the visible custom attributes. When it stays 0, the custom-attribute tab button
        // is hidden at the end.
        int m = 0;
        if (proCode1.StartsWith("1"))
        {
            lbZdy1.Visible = true;
            txtProCode1.Visible = true;

            sName = proCode1.Substring(2);
            lbZdy1.Text = sName.ToString().Trim() + "：";
            sName = "";
            m++;
        }
        else
        {
            trProCode1.Visible = false;
        }
        if (proCode2.StartsWith("1"))
        {
            lbZdy2.Visible = true;
            txtProCode2.Visible = true;

            sName = proCode2.Substring(2);
            lbZdy2.Text = sName.ToString().Trim() + "：";
            sName = "";
            m++;
        }
        else
        {
            trProCode2.Visible = false;
        }
        if (proCode3.StartsWith("1"))
        {
            lbZdy3.Visible = true;
            txtProCode3.Visible = true;

            sName = proCode3.Substring(2);
            lbZdy3.Text = sName.ToString().Trim() + "：";
            sName = "";
            m++;
        }
        else
        {
            trProCode3.Visible = false;
        }
        if (proCode4.StartsWith("1"))
        {
            lbZdy4.Visible = true;
            txtProCode4.Visible = true;

            sName = proCode4.Substring(2);
            lbZdy4.Text = sName.ToString().Trim() + "：";
            sName = "";
            m++;
        }
        else
        {
            trProCode4.Visible = false;
        }
        if (proCode5.StartsWith("1"))
        {
            lbZdy5.Visible = true;
            txtProCode5.Visible = true;

            sName = proCode5.Substring(2);
            lbZdy5.Text = sName.ToString().Trim() + "：";
            sName = "";
            m++;
        }
        else
        {
            trProCode5.Visible = false;
        }
        if (proCode6.StartsWith("1"))
        {
            lbZdy6.Visible = true;
            txtProCode6.Visible = true;

            sName = proCode6.Substring(2);
            lbZdy6.Text = sName.ToString().Trim() + "：";
            sName = "";
            m++;
        }
        else
        {
            trProCode6.Visible = false;
        }
        if (proCode7.StartsWith("1"))
        {
            lbZdy7.Visible = true;
            // Code 7 always shows the picker. Its text box appears only when auto-generation for
            // code 7 is set.
            ucProCode7.Visible = true;

            sName = proCode7.Substring(2);
            lbZdy7.Text = sName.ToString().Trim() + "：";
            sName = "";
            m++;

            // 自动生成
            txtProCode7.Visible = "1".Equals(pro_code7_auto_set);
        }
        else
        {
            trProCode7.Visible = false;
        }

        // Read lazily and shared by codes 8 and 9, so the year-season setting is fetched at most
        // once in this method.
        Boolean? enableYearSeason = null;

        if (proCode8.StartsWith("1"))
        {
            lbZdy8.Visible = true;

            
            {
                if (!enableYearSeason.HasValue)
                {
                    enableYearSeason = EnableYearSeason;
                }
                // With year-season on, code 8 uses the picker and hides the text box; with it off,
                // the text box is the only input and the picker is hidden.
                txtProCode8.Visible = !enableYearSeason.Value;
                ucProCode8.Visible = !txtProCode8.Visible;
            }

            sName = proCode8.Substring(2);
            lbZdy8.Text = sName.ToString().Trim() + "：";
            sName = "";
            m++;

            // 自动生成
            if (!txtProCode8.Visible) {
                // In picker mode, the auto-generate setting can bring the text box back beside the
                // picker. In text mode the box is already visible, so the setting changes nothing.
                txtProCode8.Visible = "1".Equals(pro_code8_auto_set);
            }
        }
        else
        {
            trProCode8.Visible = false;
        }
        if (proCode9.StartsWith("1"))
        {
            lbZdy9.Visible = true;

            
            {
                if (!enableYearSeason.HasValue)
                {
                    enableYearSeason = EnableYearSeason;
                }
                // Code 9 follows the same rules as code 8, using the cached year-season value.
                txtProCode9.Visible = !enableYearSeason.Value;
                ucProCode9.Visible = !txtProCode9.Visible;
            }

            sName = proCode9.Substring(2);
            lbZdy9.Text = sName.ToString().Trim() + "：";
            sName = "";
            m++;

            // 自动生成
            if (!txtProCode9.Visible) {
                txtProCode9.Visible = "1".Equals(pro_code9_auto_set);
            }
        }
        else
        {
            trProCode9.Visible = false;
        }
        if (m == 0)
        {
            // With no custom attribute enabled, the tab that would hold them is hidden.
            btn1ZdyAttribute.Visible = false;
        }
    }

    protected void setOrderMessage(string strItemNO)
    {
        //从数据库中获取记录信息
        DataTable dt = _objAppItemBll.SelectOrderMessage(strItemNO);

        if (dt.Rows.Count > 0)
        {
            txtItemNo.Text = dt.Rows[0]["item_no"].ToString().Trim();
            txtItemName.Text = dt.Rows[0]["item_name"].ToString().Trim();
            txtSubName.Text = dt.Rows[0]["item_subname"].ToString().Trim();
            txtSubNo.Text = dt.Rows[0]["item_subno"].ToString().Trim();
            txtHelpCode.Text = dt.Rows[0]["item_rem"].ToString().Trim();
            txtItemCls.objNo.Text = dt.Rows[0]["item_clsno"].ToString().Trim();
            txtItemCls.objName.Text = dt.Rows[0]["item_clsname"].ToString().Trim();
            txtItemCls.objTextShow.Text = string.Format("[{0}]{1}", txtItemCls.objNo.Text, txtItemCls.objName.Text);
            txtBranch.objNo.Text = dt.Rows[0]["item_brand"].ToString().Trim();
            txtBranch.objName.Text = dt.Rows[0]["brand_name"].ToString().Trim();
            txtBranch.objTextShow.Text = string.Format("[{0}]{1}", txtBranch.objNo.Text, txtBranch.objName.Text);
            txtBranchNo.Text = dt.Rows[0]["app_branch_no"].ToString().Trim();
            // Any error while selecting the item type, such as a stored value that is not in the
            // list, is swallowed so the rest of the form still loads.
            try
            {
                if (dt.Rows[0]["combine_sta"].ToString() == "" || dt.Rows[0]["combine_sta"].ToString() == null)
                {
                    ddlItemType.SelectedIndex = 0;
                }
                else
                {
                    // ListItem equality compares both text and value, so Contains finds the entry
                    // added in Page_Load and the type is not listed twice.
                    if (dt.Rows[0]["combine_sta"].ToString() == "4" && !ddlItemType.Items.Contains(new ListItem("自动转货", "4")))
                    {
                        ddlItemType.Items.Add(new ListItem("自动转货", "4"));
                    }
                    if (dt.Rows[0]["combine_sta"].ToString() == "P" && !ddlItemType.Items.Contains(new ListItem("自动加工", "P")))
                    {
                        ddlItemType.Items.Add(new ListItem("自动加工", "P"));
                    }
                    ddlItemType.SelectedValue = dt.Rows[0]["combine_sta"].ToString();
                }
                // Types "1", "A" and "P" cannot manage stock, and "P" also fixes the stock type to
                // "B". Type "4" must manage stock, so its checkbox is checked and locked.
                if (ddlItemType.SelectedValue.Trim() == "1" || ddlItemType.SelectedValue.Trim() == "A" || ddlItemType.SelectedValue.Trim() == "P")
                {
                    ckStock.Checked = false;
                    ckStock.Enabled = false;
                    if (ddlItemType.SelectedValue.Trim() == "P")
                    {
                        ddlListStockType.SelectedValue = "B";
                        ddlListStockType.Enabled = false;
                    }
                }
				else if (ddlItemType.SelectedValue.Trim() == "4")
                {
                    ckStock.Checked = true;
                    ckStock.Enabled = false;
                }
                else
                {
                    ckStock.Enabled = true;
                }
            }

            catch (Exception)
            {
            }
            // Maps the stored supplier flag letter to its text: "A" "购销", "B" "代销", "C" "联营" with
            // a rate, "F" "扣率代销" with a rate. Unknown letters are shown as "购销". ControlToModel
            // maps the text back to these letters.
            switch (dt.Rows[0]["item_sup_flag"].ToString().Trim())
            {

                case "A":
                    txtSupFlag.Text = "购销";
                    txtCombRate.Enabled = false;
                    break;
                case "B":
                    txtSupFlag.Text = "代销";
                    txtCombRate.Enabled = false;
                    ckStock.Checked = true;
                    ckStock.Enabled = false;
                    break;
                case "C":
                    txtSupFlag.Text = "联营";
                    txtCombRate.Text = PubClass.FormatRate(dt.Rows[0]["sup_ly_rate"].ToString().Trim()).Trim();
                    txtCombRate.Enabled = true;
                    lblCombRate.Text = "联营扣率：";
                    ckStock.Checked = false;
                    ckStock.Enabled = false;
                    break;

                case "F":
                    txtSupFlag.Text = "扣率代销";
                    txtCombRate.Text = PubClass.FormatRate(dt.Rows[0]["sup_ly_rate"].ToString().Trim()).Trim();
                    txtCombRate.Enabled = true;
                    lblCombRate.Text = "代销扣率：";
                    ckStock.Checked = true;
                    ckStock.Enabled = false;
                    break;
                default:
                    txtSupFlag.Text = "购销";
                    txtCombRate.Enabled = false;
                    break;
            }
            txtPoCycle.Text = dt.Rows[0]["po_cycle"].ToString().Trim();
            txtVipAccNum.Text = PubClass.FormatNum(dt.Rows[0]["vip_acc_num"].ToString().Trim());
            if (SIString.TryDec(dt.Rows[0]["sale_price"]) > 0)
            {
                // Gross margin is computed as (sale price − purchase price) / sale price, with
                // four decimals, before FormatRate. Example: sale 10.00 and price 8.00 give (10 −
                // 8) / 10 = 0.2000. A zero or negative sale price skips the division and shows
                // 0.00.
                txtMlRate.Text = PubClass.FormatRate(((SIString.TryDec(dt.Rows[0]["sale_price"])
                    - SIString.TryDec(dt.Rows[0]["price"])) / SIString.TryDec(dt.Rows[0]["sale_price"])).ToString("0.0000"));
            }
            else
            {
                txtMlRate.Text = PubClass.FormatRate("0.00");
            }
            // PriceRight is read as a string of flags. Character 0 governs the purchase price and
            // margin, 2 the sale and minimum sale price, 3 the wholesale prices, 4 the VIP prices
            // and 5 the scheme price. Without the right, the box switches to password mode and the
            // value goes into the value attribute, because a password TextBox does not render its
            // Text.
            if (!GVar.PriceRight.Substring(0, 1).Equals("1"))
            {
                txtMlRate.TextMode = TextBoxMode.Password;
                txtMlRate.Attributes.Add("value", txtMlRate.Text);
            }
            txtItemSize.Text = dt.Rows[0]["item_size"].ToString().Trim();
            txtProductArea.Text = dt.Rows[0]["product_area"].ToString().Trim();
            txtPurchaseSpec.Text = dt.Rows[0]["purchase_spec"].ToString().Trim();

            if (dt.Rows[0]["build_date"].ToString().Trim() == null)
            {
                txtBuildDate.Text = string.Empty;
            }
            else
            {
                txtBuildDate.Text = PubClass.FormatDate(dt.Rows[0]["build_date"].ToString());
            }
            // The creator name is looked up from oper_id, while the raw id goes into txtBuildNo.
            // ControlToModel falls back to txtBuildNo whenever the shown name is not the current
            // operator's.
            txtBuildMan.Text = _sysOperatorBll.GetOperatorName(dt.Rows[0]["oper_id"].ToString().Trim());
            txtBuildNo.Text = dt.Rows[0]["oper_id"].ToString().Trim();
            txtModiDate.Text = PubClass.FormatDate(dt.Rows[0]["modify_date"].ToString().Trim());
            if (dt.Rows[0]["modify_oper_id"].ToString().Trim() != "")
            {
                txtModiOper.Text = _sysOperatorBll.GetOperatorName(dt.Rows[0]["modify_oper_id"].ToString().Trim());
            }
            else
            {
                txtModiOper.Text = "";
            }
            txtProductArea.Text = dt.Rows[0]["product_area"].ToString().Trim();
            // Supplier names are masked as "****" when the login branch may not see suppliers
            // (GetIsSupVisible returns "0") and its trade type is neither "0" nor "99". The
            // supplier number itself stays visible.
            var isControl = CommonDAL.GetIsSupVisible(GVar.LoginBranchNo) == "0"
                            && GVar.TradeType != "0"
                            && GVar.TradeType != "99";
            txtSupNo.objNo.Text = dt.Rows[0]["main_supcust"].ToString().Trim();
            txtSupNo.objName.Text = !isControl ? dt.Rows[0]["supcust_name"].ToString().Trim() : "****";
            txtSupNo.objTextShow.Text = string.Format("[{0}]{1}", txtSupNo.objNo.Text, !isControl ? txtSupNo.objName.Text : "****");
            txtPurchaseTax.Text = PubClass.FormatRate(dt.Rows[0]["purchase_tax"].ToString());
            txtSaleTax.Text = PubClass.FormatRate(dt.Rows[0]["sale_tax"].ToString());
            // hidSupNo keeps the supplier as it was loaded, so btnSave_Click can tell whether the
            // user switched to another supplier.
            hidSupNo.Text = dt.Rows[0]["main_supcust"].ToString().Trim();
            if (GVar.PriceRight.Substring(0, 1).Equals("1"))
            {
                txtPrice.Text = PubClass.FormatPrice(dt.Rows[0]["price"].ToString().Trim());
            }
            else
            {
                txtPrice.TextMode = TextBoxMode.Password;
                txtPrice.Attributes.Add("value", PubClass.FormatPrice(dt.Rows[0]["price"].ToString().Trim()));
            }
            if (GVar.PriceRight.Substring(2, 1).Equals("1"))
            {
                txtSalePrice.Text = PubClass.FormatPrice(dt.Rows[0]["sale_price"].ToString().Trim());
            }
            else
            {
                txtSalePrice.TextMode = TextBoxMode.Password;
                txtSalePrice.Attributes.Add("value", PubClass.FormatPrice(dt.Rows[0]["sale_price"].ToString().Trim()));
            }
            if (GVar.PriceRight.Substring(3, 1).Equals("1"))
            {
                txtBasePrice.Text = PubClass.FormatPrice(dt.Rows[0]["base_price"].ToString().Trim());
                txtBasePrice1.Text = PubClass.FormatPrice(dt.Rows[0]["base_price1"].ToString().Trim());
                txtBasePrice2.Text = PubClass.FormatPrice(dt.Rows[0]["base_price2"].ToString().Trim());
                txtBasePrice3.Text = PubClass.FormatPrice(dt.Rows[0]["base_price3"].ToString().Trim());
                txtBasePrice4.Text = PubClass.FormatPrice(dt.Rows[0]["base_price4"].ToString().Trim());
                txtBasePrice5.Text = PubClass.FormatPrice(dt.Rows[0]["base_price5"].ToString().Trim());
                txtBasePrice6.Text = PubClass.FormatPrice(dt.Rows[0]["base_price6"].ToString().Trim());
                txtBasePrice7.Text = PubClass.FormatPrice(dt.Rows[0]["base_price7"].ToString().Trim());
                txtBasePrice8.Text = PubClass.FormatPrice(dt.Rows[0]["base_price8"].ToString().Trim());

            }
            else
            {
                txtBasePrice.TextMode = TextBoxMode.Password;
                txtBasePrice.Attributes.Add("value", PubClass.FormatPrice(dt.Rows[0]["base_price"].ToString().Trim()));

                txtBasePrice1.TextMode = TextBoxMode.Password;
                txtBasePrice1.Attributes.Add("value", PubClass.FormatPrice(dt.Rows[0]["base_price1"].ToString().Trim()));

                txtBasePrice2.TextMode = TextBoxMode.Password;
                txtBasePrice2.Attributes.Add("value", PubClass.FormatPrice(dt.Rows[0]["base_price2"].ToString().Trim()));

                txtBasePrice3.TextMode = TextBoxMode.Password;
                txtBasePrice3.Attributes.Add("value", PubClass.FormatPrice(dt.Rows[0]["base_price3"].ToString().Trim()));

                txtBasePrice4.TextMode = TextBoxMode.Password;
                txtBasePrice4.Attributes.Add("value", PubClass.FormatPrice(dt.Rows[0]["base_price4"].ToString().Trim()));

                txtBasePrice5.TextMode = TextBoxMode.Password;
                txtBasePrice5.Attributes.Add("value", PubClass.FormatPrice(dt.Rows[0]["base_price5"].ToString().Trim()));

                txtBasePrice6.TextMode = TextBoxMode.Password;
                txtBasePrice6.Attributes.Add("value", PubClass.FormatPrice(dt.Rows[0]["base_price6"].ToString().Trim()));

                txtBasePrice7.TextMode = TextBoxMode.Password;
                txtBasePrice7.Attributes.Add("value", PubClass.FormatPrice(dt.Rows[0]["base_price7"].ToString().Trim()));

                txtBasePrice8.TextMode = TextBoxMode.Password;
                txtBasePrice8.Attributes.Add("value", PubClass.FormatPrice(dt.Rows[0]["base_price8"].ToString().Trim()));
            }
            if (GVar.PriceRight.Substring(4, 1).Equals("1"))
            {
                txtVipPrice.Text = PubClass.FormatPrice(dt.Rows[0]["vip_price"].ToString());
                txtVipPrice2.Text = PubClass.FormatPrice(dt.Rows[0]["vip_price2"].ToString());
                txtVipPrice3.Text = PubClass.FormatPrice(dt.Rows[0]["vip_price3"].ToString());
                txtVipPrice4.Text = PubClass.FormatPrice(dt.Rows[0]["vip_price4"].ToString());
                txtVipPrice5.Text = PubClass.FormatPrice(dt.Rows[0]["vip_price5"].ToString());
            }
            else
            {
                txtVipPrice.TextMode = TextBoxMode.Password;
                txtVipPrice.Attributes.Add("value", PubClass.FormatPrice(dt.Rows[0]["vip_price"].ToString().Trim()));

                txtVipPrice2.TextMode = TextBoxMode.Password;
                txtVipPrice2.Attributes.Add("value", PubClass.FormatPrice(dt.Rows[0]["vip_price2"].ToString().Trim()));

                txtVipPrice3.TextMode = TextBoxMode.Password;
                txtVipPrice3.Attributes.Add("value", PubClass.FormatPrice(dt.Rows[0]["vip_price3"].ToString().Trim()));

                txtVipPrice4.TextMode = TextBoxMode.Password;
                txtVipPrice4.Attributes.Add("value", PubClass.FormatPrice(dt.Rows[0]["vip_price4"].ToString().Trim()));

                txtVipPrice5.TextMode = TextBoxMode.Password;
                txtVipPrice5.Attributes.Add("value", PubClass.FormatPrice(dt.Rows[0]["vip_price5"].ToString().Trim()));
            }
            if (GVar.PriceRight.Substring(5, 1).Equals("1"))
            {
                txtSchemePrice.Text = PubClass.FormatPrice(dt.Rows[0]["scheme_price"].ToString());
            }
            else
            {
                txtSchemePrice.TextMode = TextBoxMode.Password;
                txtSchemePrice.Attributes.Add("value", PubClass.FormatPrice(dt.Rows[0]["scheme_price"].ToString().Trim()));
            }
            if (GVar.PriceRight.Substring(2, 1).Equals("1"))
            {
                txtSaleMinPrice.Text = PubClass.FormatPrice(dt.Rows[0]["sale_min_price"].ToString());
            }
            else
            {
                txtSaleMinPrice.TextMode = TextBoxMode.Password;
                txtSaleMinPrice.Attributes.Add("value", PubClass.FormatPrice(dt.Rows[0]["sale_min_price"].ToString().Trim()));
              
            }
            if (dt.Rows[0]["branch_price"].ToString().Trim() == "1")
            {
                ckBranchPrice.Checked = true;
            }
            else
            {
                ckBranchPrice.Checked = false;
            }
            if (dt.Rows[0]["change_price"].ToString().Trim() == "1")
            {
                ckChangePrice.Checked = true;
            }
            else
            {
                ckChangePrice.Checked = false;
            }
            if (dt.Rows[0]["base_sn_flag"].ToString().Trim() == "1")
            {
                ckBaseSnFlag.Checked = true;
            }
            else
            {
                ckBaseSnFlag.Checked = false;
            }
            // SelectedValue throws when the stored value is not in the list. Unlike the item type
            // above, these assignments are not wrapped in a try, so an unknown value stops the
            // load.
            ddlMeasureFlag.SelectedValue = dt.Rows[0]["measure_flag"].ToString().Trim();
            ddlSaleFlag.SelectedValue = dt.Rows[0]["sale_flag"].ToString().Trim();
            if (ddlItemType.SelectedValue.Trim() == "P")
            {
                ddlListStockType.Enabled = false;
            }
            ddlListStockType.SelectedValue = dt.Rows[0]["stock_type"].ToString().Trim();
            if (dt.Rows[0]["en_gift"].ToString().Trim() == "1")
            {
                ckPresentPrice.Checked = true;
            }
            else
            {
                ckPresentPrice.Checked = false;
            }
            txtItemSupcust.Text = dt.Rows[0]["item_supcust"].ToString().Trim();
            txtItemRemark.Text = dt.Rows[0]["memo"].ToString().Trim();
            txtValidDays.Text = PubClass.FormatNum(dt.Rows[0]["valid_days"].ToString().Trim());
            // Overrides the checked state set above by item type and supplier flag with the stored
            // value. The enabled state chosen above remains in place.
            if (dt.Rows[0]["item_stock"].ToString().Trim() == "1")
            {
                ckStock.Checked = true;
            }
            else
            {
                ckStock.Checked = false;
            }
            if (dt.Rows[0]["status"].ToString().Trim() == "1")
            {
                ckPurchase.Checked = true;
            }
            else
            {
                ckPurchase.Checked = false;
            }
            if (dt.Rows[0]["en_dis"].ToString().Trim() == "1")
            {
                ckDiscount.Checked = true;
            }
            else
            {
                ckDiscount.Checked = false;
            }
            if (dt.Rows[0]["vip_acc_flag"].ToString().Trim() == "1")
            {
                ckPoint.Checked = true;
            }
            else
            {
                ckPoint.Checked = false;
            }
            ddlListDpfmType.SelectedValue = dt.Rows[0]["dpfm_type"].ToString().Trim();
            txtRate.Text = PubClass.FormatRate(dt.Rows[0]["return_rate"].ToString());

            txtUnitNo.Text = dt.Rows[0]["unit_no"].ToString().Trim();
            // Codes 1 to 6 store a code id. Codes 7 to 9 store a code name and are read only when
            // the row has those columns, so a result set without them leaves them empty.
            string code1 = dt.Rows[0]["pro_code1"].ToString().Trim();
            string code2 = dt.Rows[0]["pro_code2"].ToString().Trim();
            string code3 = dt.Rows[0]["pro_code3"].ToString().Trim();
            string code4 = dt.Rows[0]["pro_code4"].ToString().Trim();
            string code5 = dt.Rows[0]["pro_code5"].ToString().Trim();
            string code6 = dt.Rows[0]["pro_code6"].ToString().Trim();
            string code7 = string.Empty;
            string code8 = string.Empty;
            string code9 = string.Empty;
            if (dt.Columns.Contains("pro_code7")) {
                code7 = dt.Rows[0]["pro_code7"].ToString().Trim();
            }
            if (dt.Columns.Contains("pro_code8")) {
                code8 = dt.Rows[0]["pro_code8"].ToString().Trim();
            }
            if (dt.Columns.Contains("pro_code9")) {
                code9 = dt.Rows[0]["pro_code9"].ToString().Trim();
            }

            BDBaseCodeBll _dbBaseCode = new BDBaseCodeBll();
            if (!String.IsNullOrEmpty(code1))
            {
                // Each of codes 1 to 6 is looked up among base codes of type S1 to S6 to show its
                // name. If the id is no longer there, the id is still shown on its own, so it is
                // kept on the next save.
                DataTable dt1 = _dbBaseCode.SelectByTypeNoAndCodeId("S1", code1);
                if (dt1.Rows.Count > 0)
                {
                    if (!String.IsNullOrEmpty(code1))
                    {
                        txtProCode1.objNo.Text = code1;
                        txtProCode1.objName.Text = dt1.Rows[0]["code_name"].ToString().Trim();
                    }
                }
                else
                {
                    if (!String.IsNullOrEmpty(code1))
                    {
                        txtProCode1.objNo.Text = code1;
                    }
                }
            }
            if (!String.IsNullOrEmpty(code2))
            {
                DataTable dt2 = _dbBaseCode.SelectByTypeNoAndCodeId("S2", code2);
                if (dt2.Rows.Count > 0)
                {
                    if (!String.IsNullOrEmpty(code2))
                    {
                        txtProCode2.objNo.Text = code2;
                        txtProCode2.objName.Text = dt2.Rows[0]["code_name"].ToString().Trim();
                    }
                }
                else
                {
                    if (!String.IsNullOrEmpty(code2))
                    {
                        txtProCode2.objNo.Text = code2;
                    }
                }
            }
            if (!String.IsNullOrEmpty(code3))
            {
                DataTable dt3 = _dbBaseCode.SelectByTypeNoAndCodeId("S3", code3);
                if (dt3.Rows.Count > 0)
                {
                    if (!String.IsNullOrEmpty(code3))
                    {
                        txtProCode3.objNo.Text = code3;
                        txtProCode3.objName.Text = dt3.Rows[0]["code_name"].ToString().Trim();
                    }
                }
                else
                {
                    if (!String.IsNullOrEmpty(code3))
                    {
                        txtProCode3.objNo.Text = code3;
                    }
                }
            }
            if (!String.IsNullOrEmpty(code4))
            {
                DataTable dt4 = _dbBaseCode.SelectByTypeNoAndCodeId("S4", code4);
                if (dt4.Rows.Count > 0)
                {
                    if (!String.IsNullOrEmpty(code4))
                    {
                        txtProCode4.objNo.Text = code4;
                        txtProCode4.objName.Text = dt4.Rows[0]["code_name"].ToString().Trim();
                    }
                }
                else
                {
                    if (!String.IsNullOrEmpty(code4))
                    {
                        txtProCode4.objNo.Text = code4;
                    }
                }
            }
            if (!String.IsNullOrEmpty(code5))
            {
                DataTable dt5 = _dbBaseCode.SelectByTypeNoAndCodeId("S5", code5);
                if (dt5.Rows.Count > 0)
                {
                    if (!String.IsNullOrEmpty(code5))
                    {
                        txtProCode5.objNo.Text = code5;
                        txtProCode5.objName.Text = dt5.Rows[0]["code_name"].ToString().Trim();
                    }
                }
                else
                {
                    if (!String.IsNullOrEmpty(code5))
                    {
                        txtProCode5.objNo.Text = code5;
                    }
                }
            }
            if (!String.IsNullOrEmpty(code6))
            {
                DataTable dt6 = _dbBaseCode.SelectByTypeNoAndCodeId("S6", code6);
                if (dt6.Rows.Count > 0)
                {
                    if (!String.IsNullOrEmpty(code6))
                    {
                        txtProCode6.objNo.Text = code6;
                        txtProCode6.objName.Text = dt6.Rows[0]["code_name"].ToString().Trim();
                    }
                }
                else
                {
                    if (!String.IsNullOrEmpty(code6))
                    {
                        txtProCode6.objNo.Text = code6;
                    }
                }
            }

            // Codes 7 to 9 are matched by name in types S7 to S9. A known name fills the picker
            // with its id and name; an unknown one goes into the free text box, which
            // ControlToModel prefers when that box is visible and not blank.
            txtProCode7.Text = string.Empty;
            txtProCode8.Text = string.Empty;
            txtProCode9.Text = string.Empty;
            if (!String.IsNullOrEmpty(code7))
            {
                DataTable dt7 = _dbBaseCode.SelectByTypeNoAndCodeName("S7", code7);
                if (dt7.Rows.Count > 0)
                {
                    ucProCode7.objNo.Text = dt7.Rows[0]["code_id"].ToString().Trim();
                    ucProCode7.objName.Text = dt7.Rows[0]["code_name"].ToString().Trim();
                }
                else
                {
                    txtProCode7.Text = code7;
                }
            }
            if (!String.IsNullOrEmpty(code8))
            {
                DataTable dt8 = _dbBaseCode.SelectByTypeNoAndCodeName("S8", code8);
                if (dt8.Rows.Count > 0)
                {
                    ucProCode8.objNo.Text = dt8.Rows[0]["code_id"].ToString().Trim();
                    ucProCode8.objName.Text = dt8.Rows[0]["code_name"].ToString().Trim();
                }
                else
                {
                    txtProCode8.Text = code8;
                }
            }
            if (!String.IsNullOrEmpty(code9))
            {
                DataTable dt9 = _dbBaseCode.SelectByTypeNoAndCodeName("S9", code9);
                if (dt9.Rows.Count > 0)
                {
                    ucProCode9.objNo.Text = dt9.Rows[0]["code_id"].ToString().Trim();
                    ucProCode9.objName.Text = dt9.Rows[0]["code_name"].ToString().Trim();
                }
                else
                {
                    txtProCode9.Text = code9;
                }
            }

            upLoadImg.SetImage(dt.Rows[0]["item_picture"].ToString());

            // An existing application cannot use the continuous-add option. OnSupplyEnabled then
            // locks the supplier picker where the applying branch may not change it.
            cbxAdd.Enabled = false;
            OnSupplyEnabled();
        }
    }

    private void OnSupplyEnabled()
    {
        // Acts only under menu 1209. It finds the applying branch named in txtBranchNo and
        // disables the supplier picker for franchise branches (trade_type "1") or branches whose
        // header is not "0000", enabling it otherwise. With no matching branch the picker is left
        // as it is, and any error is shown as an alert instead of failing the page.
        try
        {
            //20120809录入商品界面，如果供应商不是当前机构的或者不属于总部的话，将供应商录入框禁用
            var menuId = "";
            if (Request.QueryString["menuId"] != null)//如果菜单编号不为空的话，就为menuId赋值（“OrderMenu_Initial”菜单编号为“0”) 
            {
                menuId = Request.QueryString["menuId"].ToString();
            }
            if (menuId == "1209")
            {
                DataTable partUsedTable = _branchBll.SelectBranch();
                List<t_bd_branch_info> bdList = partUsedTable.ToList<t_bd_branch_info>();//LINQ方法，转换为强类型集合
                string branchNo = txtBranchNo.Text.Trim();

                bdList = bdList.Where(x => x.branch_no == branchNo).ToList();
                // DefaultIfEmpty().First() yields null when no branch matches, which the next
                // check handles.
                t_bd_branch_info SMODEL = bdList.DefaultIfEmpty().First();
                if (SMODEL != null)
                {
                    if (SMODEL.trade_type == "1" || SMODEL.branch_header != "0000")
                    {
                        txtSupNo.ctlEnabled = false;//加盟商供应商选择框不可编辑
                    }
                    else
                    {
                        txtSupNo.ctlEnabled = true;//供应商选择框可编辑
                    }
                }
            }
        }
        catch (Exception ex)
        {
            Alert(ex.Message, this.Page);
        }
    }

    private void NewToControl()
    {
        // Resets the form for a blank application, clears the texts, sets default flags and
        // prices, and prefills pickers from the query string. After that, the setup row with
        // item_no "default", if present, supplies further defaults; class, brand and supplier
        // passed in the query string win over it.
        strTitle = "新品申请";
        txtItemNo.Enabled = true;
        txtSize.Value = "";
        txtItemName.Text = "";
        txtSubName.Text = "";
        txtItemNo.Text = "";
        txtSubNo.Text = "";

        txtHelpCode.Text = "";
        cbxAdd.Enabled = true;
        if (ddlItemType.Items.Count > 0)
        {
            ddlItemType.SelectedIndex = 0;
        }
        txtPoCycle.Text = "0";
        txtVipAccNum.Text = "0.00";
        ckBranchPrice.Checked = false;
        ckChangePrice.Checked = true;
        ckDiscount.Checked = true;
        ckBaseSnFlag.Checked = false;
        ckPresentPrice.Checked = true;
        txtValidDays.Text = "0.00";
        txtItemRemark.Text = "";
        txtItemSupcust.Text = "";
        // The applying branch defaults to the login branch. btnSave_Click falls back to the login
        // branch again if this box is blank at save time.
        txtBranchNo.Text = GVar.LoginBranchNo;
        ckStock.Checked = true;
        ddlMeasureFlag.SelectedValue = "0";
        if (ddlListStockType.Items.Count > 0)
        {
            ddlListStockType.SelectedIndex = 0;
        }
        // The creator name is kept when already filled, so repeated resets after a save do not
        // overwrite it.
        if (txtBuildMan.Text.Trim() == "")
        {
            txtBuildMan.Text = GVar.OperName;
        }
        txtBuildDate.Text = PubClass.FormatDate(DateTime.Now);
        txtModiOper.Text = "";
        txtModiDate.Text = "";
        string type = Request.QueryString["typeid"];
        string typeNo = Request.QueryString["typeno"];
        string typeName = Request.QueryString["typename"];
        // typeid chooses one picker to fill from typeno and typename: "0" class, "1" brand, "2"
        // supplier, "3" code 8, "4" code 9. Otherwise item_clsno, item_brand and main_supcust
        // query values are used when given.
        if (type == "0")
        {
            txtItemCls.objNo.Text = typeNo;
            txtItemCls.objName.Text = typeName;
        }
        else if (!string.IsNullOrEmpty(Request.QueryString["item_clsno"]))
        {
            txtItemCls.objNo.Text = Request.QueryString["item_clsno"].ToString();
            txtItemCls.objName.Text = Request.QueryString["item_clsname"].ToString();
            txtItemCls.objTextShow.Text = string.Format("[{0}]{1}", txtItemCls.objNo.Text, txtItemCls.objName.Text);
        }
        else
        {
            txtItemCls.objNo.Text = "";
            txtItemCls.objName.Text = "";
        }
        if (type == "1")
        {
            txtBranch.objNo.Text = typeNo;
            txtBranch.objName.Text = typeName;
        }
        else if (!string.IsNullOrEmpty(Request.QueryString["item_brand"]))
        {
            txtBranch.objNo.Text = Request.QueryString["item_brand"].ToString();
            txtBranch.objName.Text = Request.QueryString["brand_name"].ToString();
            txtBranch.objTextShow.Text = string.Format("[{0}]{1}", txtBranch.objNo.Text, txtBranch.objName.Text);
        }
        else
        {
            txtBranch.objNo.Text = "";
            txtBranch.objName.Text = "";
            txtBranch.objTextShow.Text = "";
        }
        ckStock.Enabled = true;
        if (type == "2" || !string.IsNullOrEmpty(Request.QueryString["main_supcust"]))
        {
            if (type == "2")
            {
                txtSupNo.objNo.Text = typeNo;
                txtSupNo.objName.Text = typeName;
            }
            else
            {
                txtSupNo.objNo.Text = Request.QueryString["main_supcust"].ToString();
                txtSupNo.objName.Text = Request.QueryString["supcust_name"].ToString();
            }
            txtSupNo.objTextShow.Text = string.Format("[{0}]{1}", txtSupNo.objNo.Text, txtSupNo.objName.Text);
            // selSupFlag2 returns the flag text and rate joined by '#'. Without a '#' the flag and
            // stock settings are left untouched. Example: "联营#0.15" shows that flag with a rate of
            // 0.15 and unchecks and locks stock management.
            string supflag = _objSupBll.selSupFlag2(txtSupNo.objNo.Text.Trim());/*查询供应[帐供应商类型*/
            if (supflag != "")
            {
                if (supflag.Split('#').Length > 1)
                {
                    txtSupFlag.Text = supflag.Split('#')[0];
                    switch (txtSupFlag.Text.Trim())
                    {
                        case "购销":
                            ckStock.Checked = true;
                            txtCombRate.Enabled = false;
                            break;
                        case "代销":
                            ckStock.Checked = true;
                            ckStock.Enabled = false;
                            txtCombRate.Enabled = false;
                            break;
                        case "扣率代销":
                            ckStock.Checked = true;
                            ckStock.Enabled = false;
                            lblCombRate.Text = "代销扣率：";
                            txtCombRate.Enabled = true;
                            txtCombRate.Text = PubClass.FormatRate(supflag.Split('#')[1]);
                            break;
                        case "联营":
                            ckStock.Checked = false;
                            ckStock.Enabled = false;
                            lblCombRate.Text = "联营扣率：";
                            txtCombRate.Enabled = true;
                            txtCombRate.Text = PubClass.FormatRate(supflag.Split('#')[1]);
                            break;
                        default:
                            ckStock.Checked = true;
                            txtCombRate.Enabled = false;
                            break;
                    }
                }
            }

        }
        else
        {
            // With no supplier given, the flag is cleared and the rate reset, so the supplier must
            // be chosen before saving.
            txtSupNo.objNo.Text = "";
            txtSupNo.objName.Text = "";
            txtSupNo.objTextShow.Text = "";
            txtSupFlag.Text = "";
            txtCombRate.Text = PubClass.FormatRate("0");
        }
        if (type == "3")
        {
            ucProCode8.objNo.Text = typeNo;
            ucProCode8.objName.Text = typeName;
        }
        else
        {
            ucProCode8.objNo.Text = string.Empty;
            ucProCode8.objName.Text = string.Empty;
        }
        if (type == "4")
        {
            ucProCode9.objNo.Text = typeNo;
            ucProCode9.objName.Text = typeName;
        }
        else
        {
            ucProCode9.objNo.Text = string.Empty;
            ucProCode9.objName.Text = string.Empty;
        }
        ckPurchase.Checked = true;
        ckPoint.Checked = true;
        txtPrice.Text = "0.00";
        txtSalePrice.Text = "0.00";
        txtBasePrice.Text = "0.00";
        txtSaleMinPrice.Text = "0.00";
        txtVipPrice.Text = "0.00";
        // Called after the prices are reset, so disabled VIP and wholesale boxes are locked and
        // zeroed again.
        InitOtherPrice();
        txtSchemePrice.Text = "0.00";
        txtPurchaseTax.Text = Const.GoodsPurchaseTax.ToString();
        txtSaleTax.Text = Const.GoodsSaleTax.ToString();
        txtRate.Text = "0.00";
        if (ddlListDpfmType.Items.Count > 0)
        {
            ddlListDpfmType.SelectedValue = "0";
        }
        txtItemSize.Text = "";
        txtPurchaseSpec.Text = "1.00";
        txtProductArea.Text = "";
        txtUnitNo.Text = "";
        btnUp.Enabled = false;
        btnDown.Enabled = false;
        txtPrice.Enabled = true;
        txtSalePrice.Enabled = true;
        txtBasePrice.Enabled = true;
        txtVipPrice.Enabled = true;
        txtSchemePrice.Enabled = true;
        txtMlRate.Enabled = true;
        txtMlRate.Text = PubClass.FormatRate("0.00");
        BDItemSetupBll bll = new BDItemSetupBll();
        // The default setup row is read only when it exists; its values override the plain
        // defaults set above.
        if (bll.Exists("default"))
        {
            DataTable dtNew = bll.Select();
            DataRow[] drNew = dtNew.Select(" item_no='default'");
            if (drNew != null && drNew.Length > 0)
            {
                if (drNew[0]["item_clsno"].ToString().Trim() != "" && string.IsNullOrEmpty(Request.QueryString["item_clsno"]))
                {
                    txtItemCls.objNo.Text = drNew[0]["item_clsno"].ToString().Trim();
                }
                if (drNew[0]["item_brand"].ToString().Trim() != "" && string.IsNullOrEmpty(Request.QueryString["item_brand"]))
                {
                    txtBranch.objNo.Text = drNew[0]["item_brand"].ToString().Trim();
                    txtBranch.objName.Text = drNew[0]["item_brandname"].ToString().Trim();
                }

                try
                {
                    // Handles the item type as setOrderMessage does, except that only types "1"
                    // and "P" turn stock management off here. Errors are swallowed.
                    if (drNew[0]["combine_sta"].ToString() == "" || drNew[0]["combine_sta"].ToString() == null)
                    {
                        ddlItemType.SelectedIndex = 0;
                    }
                    else
                    {
                        if (dtNew.Rows[0]["combine_sta"].ToString() == "4" && !ddlItemType.Items.Contains(new ListItem("自动转货", "4")))
                        {
                            ddlItemType.Items.Add(new ListItem("自动转货", "4"));
                        }
                        if (dtNew.Rows[0]["combine_sta"].ToString() == "P" && !ddlItemType.Items.Contains(new ListItem("自动加工", "P")))
                        {
                            ddlItemType.Items.Add(new ListItem("自动加工", "P"));
                        }
                        ddlItemType.SelectedValue = drNew[0]["combine_sta"].ToString();
                    }
                    if (ddlItemType.SelectedValue.Trim() == "1" || ddlItemType.SelectedValue.Trim() == "P")
                    {
                        ckStock.Checked = false;
                        ckStock.Enabled = false;
                    }
                    else
                    {
                        ckStock.Checked = true;
                        ckStock.Enabled = true;
                    }
                }
                catch (Exception)
                {
                }
                txtSubName.Text = drNew[0]["item_subname"].ToString();

                txtHelpCode.Text = drNew[0]["item_rem"].ToString();
                // The default supplier is used only when none came in the query string, and its
                // flag updates stock and rate as in the query path.
                if (drNew[0]["main_supcust"].ToString().Trim() != "" && string.IsNullOrEmpty(Request.QueryString["main_supcust"]))
                {
                    txtSupNo.objNo.Text = drNew[0]["main_supcust"].ToString().Trim();
                    string supflag = _objSupBll.selSupFlag2(txtSupNo.objNo.Text.Trim());
                    if (supflag != "")
                    {
                        if (supflag.Split('#').Length > 1)
                        {
                            txtSupFlag.Text = supflag.Split('#')[0];
                            switch (txtSupFlag.Text.Trim())
                            {
                                case "购销":
                                    ckStock.Checked = true;
                                    txtCombRate.Enabled = false;
                                    break;
                                case "代销":
                                    ckStock.Checked = true;
                                    ckStock.Enabled = false;
                                    txtCombRate.Enabled = false;
                                    break;
                                case "联营":
                                    ckStock.Checked = false;
                                    ckStock.Enabled = false;
                                    lblCombRate.Text = "联营扣率：";
                                    txtCombRate.Enabled = true;
                                    txtCombRate.Text = PubClass.FormatRate(supflag.Split('#')[1]);
                                    break;
                                case "扣率代销":
                                    ckStock.Checked = true;
                                    ckStock.Enabled = false;
                                    lblCombRate.Text = "代销扣率：";
                                    txtCombRate.Enabled = true;
                                    txtCombRate.Text = PubClass.FormatRate(supflag.Split('#')[1]);
                                    break;
                                default:
                                    ckStock.Checked = true;
                                    txtCombRate.Enabled = false;
                                    break;
                            }
                        }
                    }
                }
                txtUnitNo.Text = drNew[0]["unit_no"].ToString().Trim();

                txtItemSize.Text = drNew[0]["item_size"].ToString().Trim();
                txtPurchaseTax.Text = PubClass.FormatRate(drNew[0]["purchase_tax"].ToString());
                txtSaleTax.Text = PubClass.FormatRate(drNew[0]["sale_tax"].ToString());

                txtPrice.Text = PubClass.FormatPrice(drNew[0]["price"].ToString().Trim());
                txtSalePrice.Text = PubClass.FormatPrice(drNew[0]["sale_price"].ToString().Trim());
                txtBasePrice.Text = PubClass.FormatPrice(drNew[0]["base_price"].ToString().Trim());

                txtVipPrice.Text = PubClass.FormatPrice(drNew[0]["vip_price"].ToString());

                txtPoCycle.Text = PubClass.FormatPrice(drNew[0]["po_cycle"].ToString());
                txtSaleMinPrice.Text = PubClass.FormatPrice(drNew[0]["sale_min_price"].ToString());
                txtSchemePrice.Text = PubClass.FormatPrice(drNew[0]["trans_price"].ToString());

                // These stored flags are applied last and override the checkbox states that item
                // type and supplier flag set above.
                ckStock.Checked = drNew[0]["item_stock"].ToString().Trim() == "1" ? true : false;
                ckPurchase.Checked = drNew[0]["status"].ToString().Trim() == "1" ? true : false;
                ckDiscount.Checked = drNew[0]["en_dis"].ToString().Trim() == "1" ? true : false;
                ckPoint.Checked = drNew[0]["vip_acc_flag"].ToString().Trim() == "1" ? true : false;

                ckBranchPrice.Checked = drNew[0]["branch_price"].ToString().Trim() == "1" ? true : false;
                ckChangePrice.Checked = drNew[0]["change_price"].ToString().Trim() == "1" ? true : false;
                ckPresentPrice.Checked = drNew[0]["en_gift"].ToString().Trim() == "1" ? true : false;

                ddlListDpfmType.SelectedValue = drNew[0]["dpfm_type"].ToString().Trim();
                txtRate.Text = PubClass.FormatRate(drNew[0]["return_rate"].ToString());
            }
        }
        // Applied at the end, so the supplier lock reflects the final branch and supplier chosen
        // above.
        OnSupplyEnabled();
    }

    private void CopyAdd()
    {
        // Turns the loaded item into a new copy. Field values stay, but the item number, hidItem
        // and modifier fields are cleared, so the next save takes the insert path. The applying
        // branch becomes the login branch, and price boxes are re-enabled and then relocked by
        // InitOtherPrice.
        strTitle = "复制新品";
        cbxAdd.Enabled = false;
        btnUp.Enabled = false;
        btnDown.Enabled = false;
        txtItemNo.Text = "";
        txtItemNo.Enabled = true;
        if (txtBuildMan.Text.Trim() == "")
        {
            txtBuildMan.Text = GVar.OperName;
        }
        txtBuildDate.Text = PubClass.FormatDate(DateTime.Now);
        txtModiOper.Text = "";
        txtModiDate.Text = "";
        hidItem.Value = "";
        txtItemNo.Focus();
        txtPrice.Enabled = true;
        txtSalePrice.Enabled = true;
        txtBasePrice.Enabled = true;
        txtVipPrice.Enabled = true;
        txtSchemePrice.Enabled = true;
        txtMlRate.Enabled = true;
        InitOtherPrice();
        txtBranchNo.Text = GVar.LoginBranchNo;
        OnSupplyEnabled();
    }

    private void ControlToModel()
    {
        // Copies every control into the shared model. It sets neither app_branch_no nor the modify
        // fields; btnSave_Click adds those afterwards.
        model.item_no = txtItemNo.Text.Trim();
        model.item_name = txtItemName.Text.Trim();
        model.item_subname = txtSubName.Text.Trim();

        // With bi_sub_have_set "1", a blank code is stored as "0". btnSave_Click exempts this
        // placeholder from its duplicate checks.
        if (PubClass.GetSystemValue("bi_sub_have_set") != "1")
        {
            model.item_subno = txtSubNo.Text.Trim();
        }
        else
        {
            if (txtSubNo.Text.Trim() == "")
            {
                model.item_subno = "0";
            }
            else
            {
                model.item_subno = txtSubNo.Text.Trim();
            }
        }
        model.item_rem = txtHelpCode.Text.Trim();
        // Class and brand numbers are upper-cased, so lower-case input matches stored codes.
        model.item_clsno = txtItemCls.objNo.Text.Trim().ToUpper();
        model.item_brand = txtBranch.objNo.Text.Trim().ToUpper();
        // Maps the flag text back to its letter. "租赁" becomes "D", and any other text, empty
        // included, is stored as "A".
        switch (txtSupFlag.Text.Trim())
        {
            case "购销":
                model.item_sup_flag = "A";
                break;
            case "代销":
                model.item_sup_flag = "B";
                break;
            case "联营":
                model.item_sup_flag = "C";
                break;
            case "租赁":
                model.item_sup_flag = "D"; break;
            // Rate consignment is stored as "F", which setOrderMessage reads back.
            case "扣率代销":
                model.item_sup_flag = "F";
                break;
            default:
                model.item_sup_flag = "A";
                break;
        }
        model.sup_ly_rate = SIString.TryDec(txtCombRate.Text.Trim());
        model.main_supcust = txtSupNo.objNo.Text.Trim();
        model.unit_no = txtUnitNo.Text.Trim();
        model.combine_sta = ddlItemType.SelectedValue;
        model.po_cycle = SIString.TryInt(txtPoCycle.Text.Trim());
        model.vip_acc_num = SIString.TryDec(txtVipAccNum.Text.Trim());
        model.measure_flag = ddlMeasureFlag.SelectedValue;
        model.sale_flag = ddlSaleFlag.SelectedValue;
        model.item_supcust = txtItemSupcust.Text.Trim();
        model.memo = txtItemRemark.Text.Trim();
        model.valid_days = SIString.TryDec(txtValidDays.Text.Trim());
        model.item_size = txtItemSize.Text.Trim();
        model.product_area = txtProductArea.Text.Trim();
        model.purchase_spec = SIString.TryDec(txtPurchaseSpec.Text.Trim());
        // A blank build date means now; otherwise the shown text is parsed with Convert.ToDateTime
        // under the current culture.
        if (txtBuildDate.Text.Trim() == "")
        {
            model.build_date = DateTime.Now;
        }
        else
        {
            model.build_date = Convert.ToDateTime(txtBuildDate.Text.Trim());
        }
        // When the creator shown is empty or is the current operator, the current operator id is
        // stored; otherwise the id loaded into txtBuildNo is kept.
        if (txtBuildMan.Text.Trim() == "" || txtBuildMan.Text.Trim() == GVar.OperName)
        {
            model.oper_id = GVar.OperId;
        }
        else
        {
            model.oper_id = txtBuildNo.Text.Trim();
        }
        model.unit_no = txtUnitNo.Text.Trim();
        // Codes 1 to 6 are saved as the picker's id.
        model.pro_code1 = txtProCode1.objNo.Text;
        model.pro_code2 = txtProCode2.objNo.Text;
        model.pro_code3 = txtProCode3.objNo.Text;
        model.pro_code4 = txtProCode4.objNo.Text;
        model.pro_code5 = txtProCode5.objNo.Text;
        model.pro_code6 = txtProCode6.objNo.Text;
        // Code 7 prefers the typed text when its box is visible and not blank, and otherwise takes
        // the picker's name. Codes 7 to 9 store names, not ids, matching how setOrderMessage reads
        // them back.
        if (txtProCode7.Visible && !String.IsNullOrWhiteSpace(txtProCode7.Text))
        {
            model.pro_code7 = txtProCode7.Text.Trim();
        }
        else
        {
            model.pro_code7 = ucProCode7.objName.Text;
        }
        if (EnableYearSeason)
        {
            if (txtProCode8.Visible && !String.IsNullOrWhiteSpace(txtProCode8.Text))
            {
                model.pro_code8 = txtProCode8.Text.Trim();
            }
            else
            {
                model.pro_code8 = ucProCode8.objName.Text;
            }
            if (txtProCode9.Visible && !String.IsNullOrWhiteSpace(txtProCode9.Text))
            {
                model.pro_code9 = txtProCode9.Text.Trim();
            }
            else
            {
                model.pro_code9 = ucProCode9.objName.Text;
            }
        }
        else
        {
            // 自动生成
            model.pro_code8 = txtProCode8.Text;
            // Without year-season, codes 8 and 9 come only from the text boxes, untrimmed, and the
            // pickers are ignored.
            model.pro_code9 = txtProCode9.Text;
        }
        // Purchase tax uses decimal.Parse, so text that is not a number throws. In btnSave_Click
        // that exception is caught and reported as a failed save.
        model.purchase_tax = txtPurchaseTax.Text.Trim() != "" ? decimal.Parse(txtPurchaseTax.Text.Trim()) : 0;
        model.sale_tax = txtSaleTax.Text.Trim() != "" ? SIString.TryDec(txtSaleTax.Text) : 0;
        model.price = txtPrice.Text.Trim() != "" ? SIString.TryDec(txtPrice.Text) : 0;
        model.sale_price = txtSalePrice.Text.Trim() != "" ? SIString.TryDec(txtSalePrice.Text) : 0;
        model.base_price = txtBasePrice.Text.Trim() != "" ? SIString.TryDec(txtBasePrice.Text) : 0;
        model.base_price1 = txtBasePrice1.Text.Trim() != "" ? SIString.TryDec(txtBasePrice1.Text) : 0;
        model.base_price2 = txtBasePrice2.Text.Trim() != "" ? SIString.TryDec(txtBasePrice2.Text) : 0;
        model.base_price3 = txtBasePrice3.Text.Trim() != "" ? SIString.TryDec(txtBasePrice3.Text) : 0;
        model.base_price4 = txtBasePrice4.Text.Trim() != "" ? SIString.TryDec(txtBasePrice4.Text) : 0;
        model.base_price5 = txtBasePrice5.Text.Trim() != "" ? SIString.TryDec(txtBasePrice5.Text) : 0;
        model.base_price6 = txtBasePrice6.Text.Trim() != "" ? SIString.TryDec(txtBasePrice6.Text) : 0;
        model.base_price7 = txtBasePrice7.Text.Trim() != "" ? SIString.TryDec(txtBasePrice7.Text) : 0;
        model.base_price8 = txtBasePrice8.Text.Trim() != "" ? SIString.TryDec(txtBasePrice8.Text) : 0;
        model.vip_price = txtVipPrice.Text.Trim() != "" ? SIString.TryDec(txtVipPrice.Text) : 0;
        model.vip_price2 = txtVipPrice2.Text.Trim() != "" ? SIString.TryDec(txtVipPrice2.Text) : 0;
        model.vip_price3 = txtVipPrice3.Text.Trim() != "" ? SIString.TryDec(txtVipPrice3.Text) : 0;
        model.vip_price4 = txtVipPrice4.Text.Trim() != "" ? SIString.TryDec(txtVipPrice4.Text) : 0;
        model.vip_price5 = txtVipPrice5.Text.Trim() != "" ? SIString.TryDec(txtVipPrice5.Text) : 0;
        model.scheme_price = txtSchemePrice.Text.Trim() != "" ? SIString.TryDec(txtSchemePrice.Text.Trim()) : 0;
        model.sale_min_price = txtSaleMinPrice.Text.Trim() != "" ? SIString.TryDec(txtSaleMinPrice.Text.Trim()) : 0;
        if (ckBranchPrice.Checked)
        {
            model.branch_price = "1";
        }
        else
        {
            model.branch_price = "0";
        }
        if (ckBaseSnFlag.Checked)
        {
            model.base_sn_flag = "1";
        }
        else
        {
            model.base_sn_flag = "0";
        }
        if (ckChangePrice.Checked)
        {
            model.change_price = "1";
        }
        else
        {
            model.change_price = "0";
        }
        if (ckPresentPrice.Checked)
        {
            model.en_gift = "1";
        }
        else
        {
            model.en_gift = "0";
        }
        if (ckStock.Checked)
        {
            model.item_stock = "1";
        }
        else
        {
            model.item_stock = "0";
        }
        // Types "1" and "P" always store stock management as "0", whatever the checkbox says.
        if (model.combine_sta == "1" || model.combine_sta == "P")
        {
            model.item_stock = "0";
        }
        if (ckPurchase.Checked)
        {
            model.status = "1";
        }
        else
        {
            model.status = "0";
        }
        if (ckDiscount.Checked)
        {
            model.en_dis = "1";
        }
        else
        {
            model.en_dis = "0";
        }
        if (ckPoint.Checked)
        {
            model.vip_acc_flag = "1";
        }
        else
        {
            model.vip_acc_flag = "0";
        }
        model.stock_type = ddlListStockType.SelectedValue;
        model.dpfm_type = ddlListDpfmType.SelectedValue;
        // A blank return rate is stored as 0.
        if(string.IsNullOrEmpty(txtRate.Text)){
            model.return_rate = 0;
        }
        else {
            model.return_rate = SIString.TryDec(txtRate.Text);
        }
        model.product_area = txtProductArea.Text.Trim();
        // The picture stored is the URL the upload control currently holds.
        model.item_picture = upLoadImg.imgUrl;
    }

    protected void gvList_Bind()
    {
    }

    protected void btnHid_Click(object sender, EventArgs e)
    {
        // Checks a newly chosen supplier against the applying branch with OnSupplyValidate. On
        // failure the picker is cleared and the reason is shown.
        string OnSupplyNo = txtSupNo.objNo.Text.Trim();
        string OnBranchNo = txtBranchNo.Text.Trim();
        string OnMsg = string.Empty;
        if (!OnSupplyValidate(OnSupplyNo, OnBranchNo, ref OnMsg))
        {
            txtSupNo.objNo.Text = "";
            txtSupNo.objTextShow.Text = "";
            Alert(OnMsg, Page);
            return;
        }
        // A valid supplier updates the flag text, consignment rate and stock checkbox from
        // selSupFlag2. Flags without a case of their own, "代销" among them, take the default
        // branch.
        string supflag = _objSupBll.selSupFlag2(OnSupplyNo);/*查询供应[帐供应商类型*/
        if (supflag != "")
        {
            if (supflag.Split('#').Length > 1)
            {
                txtSupFlag.Text = supflag.Split('#')[0];
                switch (txtSupFlag.Text.Trim())
                {
                    case "购销":
                        ckStock.Checked = true;
                        ckStock.Enabled = true;
                        txtCombRate.Enabled = false;
                        break;
                    case "扣率代销":
                        ckStock.Checked = true;
                        ckStock.Enabled = false;
                        lblCombRate.Text = "代销扣率：";
                        txtCombRate.Enabled = true;
                        txtCombRate.Text = PubClass.FormatRate(supflag.Split('#')[1]);
                        break;
                    case "联营":
                        ckStock.Checked = false;
                        ckStock.Enabled = false;
                        lblCombRate.Text = "联营扣率：";
                        txtCombRate.Enabled = true;
                        txtCombRate.Text = PubClass.FormatRate(supflag.Split('#')[1]);
                        break;
                    default:
                        ckStock.Checked = true;
                        txtCombRate.Enabled = false;
                        ckStock.Enabled = true;
                        break;
                }
            }
        }
    }

    public bool OnSupplyValidate(string supplyNo, string branchNo, ref string msg)
    {
        // Returns true when the supplier may be used by the branch; otherwise it returns false
        // with the reason in msg. A missing branch or supplier gives a "does not exist" message.
        // Exceptions become the message and also return false.
        List<t_bd_supcust_info> data = null;
        try
        {
            /*2012.08.09字段修改*/
            DataTable partUsedTable = _branchBll.SelectBranch();
            List<t_bd_branch_info> bdList = partUsedTable.ToList<t_bd_branch_info>();//LINQ方法，转换为强类型集合
            bdList = bdList.Where(x => (string.IsNullOrWhiteSpace(x.branch_no) == false && x.branch_no.Trim() == branchNo.Trim())).ToList<t_bd_branch_info>();
            t_bd_branch_info branch = bdList.DefaultIfEmpty().First();
            var supPartUsedTable = _objSupcustBll.SelectSup(supplyNo);
            data = supPartUsedTable.ToList<t_bd_supcust_info>();
            // Supplier numbers are trimmed on the row side only. Both callers pass trimmed text,
            // so the match works.
            data = data.Where(x => x.supcust_no.Trim() == supplyNo).ToList();
            t_bd_supcust_info sup = data.DefaultIfEmpty().First();
            if (sup != null)
            {
                if (branch != null)
                {
                    if (branch.trade_type == "1"
                        || branch.branch_header != "0000") //1=加盟门店,不等于0000表示分店
                    {
                        // For a franchise branch (trade_type "1") the allowed owner is the branch
                        // itself; for a sub-branch it is the header. The supplier's branch_grant
                        // must be "0000" or that owner. Example: franchise "F01" accepts suppliers
                        // granted to "0000" or "F01".
                        string headerNo
                               = branch.trade_type == "1" ? branch.branch_no : branch.branch_header;
                        if (sup.branch_grant == "0000")
                        {
                            return true;
                        }
                        if (sup.branch_grant == headerNo)/*送货供应商门店是加盟商或分店的父机构，则可以发货*/
                        {
                            return true;
                        }
                        msg = string.Format("供应商{0}不属于加盟商{1},不能使用！", supplyNo, headerNo);
                    }
                    else
                    {
                        /*供应商门店主键为0000时表示可以总部新品申请，其他门店送货时发起*/
                        if (sup.branch_grant == "0000")
                        {
                            return true;
                        }
                        msg = string.Format("机构[{0}]没有供应商权限或供应商{1}不属于总部,不能使用！", branchNo, supplyNo);
                    }
                }
                else
                {
                    msg = string.Format("门店{0}不存在！", branchNo);
                }
            }
            else
            {
                msg = string.Format("供应商{0}不存在！", supplyNo);
            }
        }
        catch (Exception ex)
        {
            msg = ex.Message;
        }
        return false;
    }

    protected void btnSave_Click(object sender, EventArgs e)
    {

        // Validates the form step by step. At the first failure it shows an alert, focuses the
        // field and returns; otherwise it saves. An edit (hidItem set) updates the application. A
        // new item is first checked against products, extra barcodes and pending applications,
        // then inserted and logged. HisSave is "1" while saving and returns to "0" only when the
        // whole path finishes.
        if (GVar.IsDemo)
        {
            DateTime tModifyDate = DateTime.Now.Date;
            if (!String.IsNullOrEmpty(GVar.SysNewDate) && GVar.SysNewDate.Length > 9)
            {
                string tDate = GVar.SysNewDate;
                tModifyDate = DateTime.Parse(tDate);
            }
            int dayNum = (DateTime.Now - tModifyDate).Days;

            DataTable dt = _objItemInfoBll.Select();//取出商品表中所有商品
            if (dayNum > 10 || (dt != null && dt.Rows.Count >= 100))
            {
                // Here only new mode (type "1") is blocked, which differs from Page_Load, where
                // type "2" is also locked.
                if (Request.QueryString["type"] == "1")
                {
                    string errormsg = dayNum > 10 ? "演示版：安装超过10天不能新增" : "演示版：记录超过100不能新增";
                    ScriptManager.RegisterStartupScript(this, this.GetType(), "popscript", "<script>alert('" + errormsg + "');</script>", false);
                    btnSave.Enabled = false;
                    btnInsert.Enabled = false;
                    btnCopy.Enabled = false;
                    pnlData.Enabled = false;
                    return;
                }
            }
        }

        int lastDivId;
        if (int.TryParse(HLastID.Value, out lastDivId))
        {
            // Reopens the tab the user was on (HLastID and HLastName), since the postback redraws
            // the page. The name is JavaScript-encoded because it is placed inside a string
            // literal.
            RegisterJs("ShowIsDiv(" + lastDivId + ",'" + HttpUtility.JavaScriptStringEncode(HLastName.Value) + "');", this);
        }
        HisSave.Value = "1";
        string autoItemNoSet = PubClass.GetSystemValue("bi_auto_itemno_set").Trim();
        //自动编码....

        if (txtSupFlag.Text.Trim() == "联营" | txtSupFlag.Text.Trim() == "扣率代销")
        {
            // Text that is not numeric is read as 0 by TryDec.
            if (SIString.TryDec(txtCombRate.Text.Trim()) == 0)
            {
                // The warning is shown, but the save goes on; a zero rate is not refused.
                ScriptManager.RegisterClientScriptBlock(this, this.GetType(), "popscript1", "<script>alert('联营或扣率代销的商品,扣率等于0');</script>", false);
            }
        }
        // Bundle items ("1") and auto-processed items ("P") may not use the batch stock type "P".
        if (ddlItemType.SelectedValue == "1" || ddlItemType.SelectedValue == "P")
        {
            if (ddlListStockType.SelectedValue == "P")
            {
                string strMsg = "捆绑商品不允许使用批次库管！";
                if (ddlItemType.SelectedValue == "P") {
                    strMsg = "自动加工商品不允许使用批次库管！";
                }
                Alert(strMsg, this.Page);
                return;
            }
        }

        if (string.IsNullOrEmpty(txtItemNo.Text.Trim()))
        {
           
            // A blank item number is generated when bi_auto_itemno_set is set. A rule starting
            // with "cls/" needs a class first, because the class number is passed to AutoItemNo.
            if (autoItemNoSet != "0" && autoItemNoSet != "")
            {
                if (string.IsNullOrEmpty(txtItemCls.objNo.Text.Trim()) && autoItemNoSet.StartsWith("cls/") == true)
                {
                    Alert("设定了货号按类别为前缀自动生成，请先选择类别！", this.Page);
                    txtItemCls.objNo.Focus();
                    return;
                }

                txtItemNo.Text = _objItemInfoBll.AutoItemNo(autoItemNoSet, txtItemCls.objNo.Text.Trim(), "itemno", txtSupNo.objNo.Text);
            }
            else
            {
                Alert("货号不能为空，请输入！", this.Page);
                txtItemNo.Focus();
                return;
            }
        }
        else
        {
            if (hidItem.Value.Trim() == "" && PubClass.GetSystemValue("verify_plu") == "1")
            {
                // verify_plu "1" applies only to new items. GetPLU recomputes the check digit of a
                // 7, 8, 12 or 13 digit number, so a wrong last digit on an 8 or 13 digit code is
                // replaced.
                txtItemNo.Text = GetPLU(txtItemNo.Text.Trim());
            }
        }
        if (string.IsNullOrEmpty(txtItemName.Text.Trim()))
        {
        
            // With bi_auto_name_set "1", a blank name is built from the brand name followed by the
            // item number. The short name and the help code, cut to 10 characters, are derived
            // from it.
            if (PubClass.GetSystemValue("bi_auto_name_set") == "1")
            {
                //自动编码....
                if (string.IsNullOrEmpty(txtBranch.objNo.Text.Trim()))
                {
                    Alert("设定了品名按品牌+货号自动生成,请先选择品牌！", this.Page);
                    txtBranch.objNo.Focus();
                    return;
                }
                txtItemName.Text = txtBranch.objName.Text.Trim() + txtItemNo.Text.Trim();
                txtItemName.Text = SIString.GetString(txtItemName.Text, 80);
                txtSubName.Text = SIString.GetString(txtItemName.Text, 20);
                string str = PubClass.getZJMCode(txtItemName.Text.Trim());
                if (str.Length > 10)
                {
                    str = str.Substring(0, 10);
                }
                txtHelpCode.Text = str;
            }
            else
            {
                Alert("商品名称不能为空，请输入！", this.Page);
                txtSubName.Focus();
                txtItemName.Focus();
                return;
            }
        }
        else
        {
            txtItemName.Text = SIString.GetString(txtItemName.Text, 80);
            if (string.IsNullOrEmpty(txtSubName.Text.Trim()))
            {
                txtSubName.Text = SIString.GetString(txtItemName.Text, 20);
            }
    
            string str = "";
            // A typed help code is kept, but both typed and generated codes are cut to their first
            // 10 characters.
            if (string.IsNullOrEmpty(txtHelpCode.Text.Trim()))
            {
                //商品简称要自动生成
                str = PubClass.getZJMCode(txtItemName.Text.Trim());
            }
            else
            {
                str = txtHelpCode.Text.Trim();
            }

            if (str.Length > 10)
            {
                str = str.Substring(0, 10);
            }
            txtHelpCode.Text = str;
        }
        // Unless bd_repeat_itemname is "1", names must be unique. New items are checked with mode
        // "1&"; edits use "3&" plus the current item number.
        if (PubClass.GetSystemValue("bd_repeat_itemname") != "1")
        {
            bool flag = false;
            if (hidItem.Value.Trim() == "")
            {
                flag = _objItemInfoBll.ItemExist(txtItemName.Text.Trim(), "1&");
            }
            else
            {
                flag = _objItemInfoBll.ItemExist(txtItemName.Text.Trim(), "3&" + hidItem.Value.Trim());
            }
            if (flag)
            {
                Alert("商品名称已经存在,请在[基本档案]->[商品设置]中修改设置或者重新输入商品名称！", this.Page);
                txtItemName.Focus();
                return;
            }
        }
        if (PubClass.GetSystemValue("item_cls_end").Trim().Equals("1"))
        {
            string item_cls_level = PubClass.GetSystemValue("item_cls_level").Trim();
            int length = 0;
            int len = 0;
            int.TryParse(item_cls_level, out len);
            // Only last-level classes are allowed. The code must be longer than GetClslong minus
            // 2. Example: if GetClslong returns 6, "0101" (4 characters) is refused and "010101"
            // passes.
            length = _objItemInfoBll.GetClslong(txtItemCls.objNo.Text.Trim());
            if (txtItemCls.objNo.Text.Trim().Length <= length - 2)
            {
                Alert("系统设置了只能选择末级类别编码！", this.Page);
                txtItemCls.objNo.Focus();
                return;
            }
        }
        if (string.IsNullOrEmpty(txtSubNo.Text.Trim()))
        {
            string autoSubNoSet = PubClass.GetSystemValue("bi_auto_subno_set").Trim();
            // Auto rules for a blank code: "equalno/" copies the item number, "itemno/N" takes its
            // last N characters, and other rules go to AutoItemNo, where "cls/" needs a class and
            // "sup/" needs a supplier.
            if (autoSubNoSet != "0" && autoSubNoSet != "")
            {
                if (autoSubNoSet.StartsWith("equalno/") == true)
                {
                    txtSubNo.Text = txtItemNo.Text;
                }
                else if (autoSubNoSet.StartsWith("itemno/") == true)
                {
                    string[] subnos = autoSubNoSet.Split('/');
                    // Example: "itemno/4" with item number "6901234567892" gives "7892". An item
                    // number shorter than N is used whole.
                    int length = Convert.ToInt32(subnos[1]);
                    if (txtItemNo.Text.Length < length)
                    {
                        length = txtItemNo.Text.Length;
                    }
                    txtSubNo.Text = txtItemNo.Text.Substring(txtItemNo.Text.Length - length);
                }
                else
                {
                    if (string.IsNullOrEmpty(txtItemCls.objNo.Text.Trim()) && autoSubNoSet.StartsWith("cls/") == true)
                    {
                        Alert("设定了自编码按类别为前缀自动生成，请先选择类别！", this.Page);
                        txtItemCls.objNo.Focus();
                        return;
                    }
                    if (string.IsNullOrEmpty(txtSupNo.objNo.Text.Trim()) && autoSubNoSet.StartsWith("sup/") == true)
                    {
                        Alert("设定了自编码按供应商为前缀自动生成，请先选择供应商！", this.Page);
                        txtSupNo.objNo.Focus();
                        return;
                    }
                    txtSubNo.Text = _objItemInfoBll.AutoItemNo(autoSubNoSet, txtItemCls.objNo.Text.Trim(), "subno", txtSupNo.objNo.Text);
                }
                // Unless bi_code_repeatabili is "1", a generated code is checked for duplicates
                // like a typed one: "2&" for new items, "4&" plus the item number for edits.
                if (PubClass.GetSystemValue("bi_code_repeatabili") != "1")
                {
                    bool flag = false;
                    if (hidItem.Value.Trim() == "")
                    {
                        flag = _objItemInfoBll.ItemExist(txtSubNo.Text.Trim(), "2&");
                    }
                    else
                    {
                        flag = _objItemInfoBll.ItemExist(txtSubNo.Text.Trim(), "4&" + hidItem.Value.Trim());
                    }
                    if (flag)
                    {
                        Alert("商品自编码已经存在,请在[基本档案]->[商品设置]中修改设置或者重新输入商品自编码！", this.Page);
                        txtSubNo.Focus();
                        return;
                    }
                }
            }
            else if (PubClass.GetSystemValue("bi_sub_have_set") != "1")
            {
                // Without an auto rule, a blank code is an error unless bi_sub_have_set is "1", in
                // which case ControlToModel stores "0".
                Alert("自编码不能为空，请输入！", this.Page);
                txtSubNo.Focus();
                return;
            }
        }
        else
        {
            if (PubClass.GetSystemValue("bi_code_repeatabili") != "1")
            {
                // With bi_sub_have_set on, a subno of "0" skips the duplicate check, because "0"
                // is the placeholder value.
                if (!(PubClass.GetSystemValue("bi_sub_have_set") == "1" && txtSubNo.Text.Trim() == "0"))
                {
                    bool flag = false;
                    if (hidItem.Value.Trim() == "")
                    {
                        flag = _objItemInfoBll.ItemExist(txtSubNo.Text.Trim(), "2&"); //2表示查自编码是否存在,1表示查品名是否存在
                    }
                    else
                    {
                        flag = _objItemInfoBll.ItemExist(txtSubNo.Text.Trim(), "4&" + hidItem.Value.Trim());
                    }
                    if (flag)
                    {
                        Alert("商品自编码已经存在,请在[基本档案]->[商品设置]中修改设置或者重新输入商品自编码！", this.Page);
                        txtSubNo.Focus();
                        return;
                    }
                }
            }
        }

        if (string.IsNullOrEmpty(txtBranch.objNo.Text.Trim()))
        {
            Alert("品牌不能为空，请输入！", this.Page);
            txtBranch.objNo.Focus();
            return;
        }

        // The brand must exist, not just be filled in.
        if (!_dbBrand.Exists(txtBranch.objNo.Text.Trim()))
        {
            Alert("输入的品牌不存在，请重新输入！", this.Page);
            txtBranch.objNo.Focus();
            return;
        }

        if (string.IsNullOrEmpty(txtPurchaseSpec.Text.Trim()))
        {
            RegisterJs("TabShowDiv('divBlock2','btn1Attribute');", this.Page);
            Alert("进货规格不能为空，请重新输入！", this.Page);
            txtPurchaseSpec.Focus();
            return;
        }

        // A purchase spec of 0 or below, negatives included, is refused.
        if (SIString.TryDec(txtPurchaseSpec.Text.Trim()) <= 0)
        {
            RegisterJs("TabShowDiv('divBlock2','btn1Attribute');", this.Page);
            Alert("进货规格不能为0，请重新输入！", this.Page);
            txtPurchaseSpec.Focus();
            return;
        }
        // The sale price may not be below the minimum sale price. Both at 0 pass.
        if (SIString.TryDec(txtSalePrice.Text.Trim()) < SIString.TryDec(txtSaleMinPrice.Text.Trim()))
        {
            Alert("最低售价不能大于零售价", this.Page);
            txtSaleMinPrice.Focus();
            return;
       
        }
        string sup = txtSupNo.objNo.Text.Trim();
        string branch = txtBranchNo.Text.Trim();
        string msg = string.Empty;
        if (string.IsNullOrEmpty(txtSupNo.objNo.Text.Trim()))
        {
            Alert("供应商不能为空，请输入！", this.Page);
            txtSupNo.objNo.Focus();
            return;
        }
        // The supplier is validated again on save, since it may come from defaults or the query
        // string without the picker's change event.
        if (!OnSupplyValidate(sup, branch, ref msg))
        {
            txtSupNo.objNo.Text = "";
            txtSupNo.objTextShow.Text = "";
            Alert(msg, this.Page);
            return;
        }
        // Auto-transfer items (type "4") must manage stock.
        if (ddlItemType.SelectedValue == "4" && !ckStock.Checked)
        {
            Alert("自动转货的商品必须管理库存！", this.Page);
            return;
        }
        if (string.IsNullOrEmpty(txtItemCls.objNo.Text.Trim()))
        {
            Alert("商品类别不能为空，请输入！", this.Page);
            txtItemCls.objNo.Focus();
            return;
        }
        if (!_objItemClsBll.Exists(txtItemCls.objNo.Text.Trim(), "0"))
        {
            Alert("输入的类别不存在，请重新输入！", this.Page);
            txtItemCls.objNo.Focus();
            return;
        }
        // Unless the grant is "ALL" or empty, the first two characters of the class code (or the
        // whole code if shorter) must occur somewhere in the grant string. Example: grant "01,03"
        // accepts class "0105", because "01" occurs in it.
        if (GVar.ItemClsDataGrant.Trim().ToUpper() != "ALL" && GVar.ItemClsDataGrant.Trim() != "")
        {
            bool flagitemclsno = false;
            if (txtItemCls.objNo.Text.Trim().Length <= 2)
            {
                flagitemclsno = GVar.ItemClsDataGrant.Contains(txtItemCls.objNo.Text.Trim());
            }
            else
            {
                flagitemclsno = GVar.ItemClsDataGrant.Contains(txtItemCls.objNo.Text.Trim().Substring(0, 2));
            }
            if (!flagitemclsno)
            {
                Alert("你没有该商品类别的权限，请重新输入！", this.Page);
                txtItemCls.objNo.Focus();
                return;
            }
        }
        // Unless bi_inprc_saleprc is "0", the sale price may not be below the purchase price.
        if (PubClass.GetSystemValue("bi_inprc_saleprc") != "0")
        {
            if (SIString.TryDec(txtSalePrice.Text.Trim()) < SIString.TryDec(txtPrice.Text.Trim()))
            {
                Alert("零售价必须大于或等于进价", this.Page);
                txtSalePrice.Focus();
                return;
            }
        }
        if (hidItem.Value.Trim() != "")
        {
            // For an edit, changing the item type is refused while ExistStockQty reports stock,
            // unless the new type is "2" or "3". Turning stock management off is refused under the
            // same stock condition.
            if (ddlItemType.SelectedValue != "2" && ddlItemType.SelectedValue != "3")
            {
                string itemType = _objItemInfoBll.GetItemType(txtItemNo.Text.Trim());
                if (ddlItemType.SelectedValue.ToString().Trim() != itemType.Trim())
                {
                    if (_objPcPriceFlowMasterBll.ExistStockQty(txtItemNo.Text.Trim()))
                    {
                        Alert("当前库存不为零，无法修改商品类型。请先将该商品的库存调整为0！", this.Page);
                        ddlItemType.Focus();
                        return;
                    }
                }
            }
            if (!ckStock.Checked)
            {
                if (_objPcPriceFlowMasterBll.ExistStockQty(txtItemNo.Text.Trim()))
                {
                    if (txtSupFlag.Text.Trim() == "联营" || ddlItemType.SelectedValue.Trim() == "1")
                    {
                        Alert("当前库存不为零。请先将该商品的库存调整为0！", this.Page);
                    }
                    else
                    {
                        Alert("当前库存不为零，无法修改管理库存。请先将该商品的库存调整为0！", this.Page);
                    }

                    ckStock.Focus();
                    return;
                }
            }
        }
        //向代销商品中添加普通商品限制
        if ("1".Equals(PubClass.GetSystemValue("dx_flag", "0")))
        {
            // With dx_flag "1" and a "代销" supplier, types "2" and "3" are refused. Switching an
            // existing item to a different supplier is also refused while GetGoodsStockByItemNo
            // returns any stock row.
            var itemType = ddlItemType.SelectedValue;

            if ("代销".Equals(txtSupFlag.Text.Trim()))
            {
                if ("2".Equals(itemType) || "3".Equals(itemType))
                {
                    Alert("商品对应的主供应商为代销，商品类型属性则不允许定义为【制单组合】或者【制单拆分】类型！", this.Page);
                    return;
                }
                //检查是商品更改了供应商，由非代销类的供应商更改为代销，并且库存不为0
                if (!String.IsNullOrEmpty(hidItem.Value) && !String.IsNullOrEmpty(txtSupNo.objNo.Text)
                    && !String.IsNullOrEmpty(hidSupNo.Text) && txtSupNo.objNo.Text.Trim() != hidSupNo.Text.Trim())
                {
                    List<t_im_branch_stock> stockQuery = _objItemInfoBll.GetGoodsStockByItemNo(hidItem.Value);
                    if (stockQuery != null && stockQuery.Count > 0)
                    {
                        //如果非代销类供应商更改为代销并且库存不为0，则不允许修改。
                        Alert("商品对应的主供应商为代销，但其当前库存不为0，所以不允更改其供应商为代销类供应商！", this.Page);
                        return;
                    }
                }
            }
        }
        /*
         * 商品表中的产地字段长度为18
         * 录入商品、直接进货时、后台验证需要加上
         */
        string str_bi_area = txtProductArea.Text.Trim();
        // The limit counts bytes in the system default encoding, not characters, so multibyte
        // characters use up the 18 faster than single-byte ones.
        int int_len = System.Text.Encoding.Default.GetByteCount(str_bi_area);
        if (int_len > 18)
        {
            Alert("产地信息长度过长，请修改", this.Page);
            txtProductArea.Focus();
            return;
        }
        try
        {
            // The edit path stamps the modify date and operator, and keeps the applying branch
            // from the form or falls back to the login branch.
            if (hidItem.Value.Trim() != "")
            {
                ControlToModel();
                model.modify_date = DateTime.Now;//修改日期
                model.modify_oper_id = GVar.OperId;//修改商品信息的操作员编号
                if (txtBranchNo.Text.Trim() == "")
                {
                    model.app_branch_no = GVar.LoginBranchNo;
                }
                else
                {
                    model.app_branch_no = txtBranchNo.Text.Trim();
                }
                // The shown modifier fields are updated only after UpdateApp returns; if it
                // throws, the catch below reports the failure.
                _objAppItemBll.UpdateApp(model, txtItemNo.Text.Trim());
                txtModiOper.Text = GVar.OperName;
                txtModiDate.Text = PubClass.FormatDate(DateTime.Now);
            }
            else
            {
                ControlToModel();
                if (txtBranchNo.Text.Trim() == "")
                {
                    model.app_branch_no = GVar.LoginBranchNo;
                }
                else
                {
                    model.app_branch_no = txtBranchNo.Text.Trim();
                }
                // ExistItem returns 1 when the number is in the product file, 2 for extra barcodes
                // and 3 for a pending application. Any other non-zero value also stops the save,
                // but without a message.
                int count = _objItemInfoBll.ExistItem(model.item_no);
                if (count != 0)
                {
                    
                    switch (count)
                    {
                        case 1:
                            Alert("该货号在商品档案中已经存在，请重新输入或进行自采申请处理！", this.Page);
                            break;
                        case 2:
                            Alert("该货号在附加条码中已经存在，请重新输入或进行自采申请处理！", this.Page);
                            break;
                        case 3:
                            Alert("该货号在新品申请单中已经存在，请重新输入或进行自采申请处理！", this.Page);
                            break;
                        default:
                            break;
                    }
                    txtItemNo.Focus();
                    return;
                }
                _objAppItemBll.InsertItem(model, txtItemNo.Text.Trim());
                #region 操作日志

                // Writes an operation log entry naming the new application and its table. The
                // succMsg suffix is empty here.
                string succMsg = string.Empty;
                string OpType = "新品申请";
                string OpMemoLog = "新增新品申请[" + txtItemNo.Text.Trim() + "]";
                string TypeFlag = "U";
                string OpObject = txtItemNo.Text.Trim();
                string OrderTableName = "t_bd_appitem_info";
                OpMemoLog += succMsg.Trim();

                PubClass.GetOperLog(OpType, OpMemoLog, TypeFlag, OpObject, OrderTableName, "后台数据库日志");

                #endregion
            }
            // Under the approval menu, code values typed into visible text boxes become base codes
            // of types S7 to S9, so later loads find them by name and show them in the pickers.
            if (model!=null && IsApproveMenu) 
            {
                if (txtProCode7.Visible && !String.IsNullOrWhiteSpace(model.pro_code7)) {
                    _objBaseCodeBll.GenerateBaseCode("S7", model.pro_code7);
                }
                if (txtProCode8.Visible && !String.IsNullOrWhiteSpace(model.pro_code8)) {
                    _objBaseCodeBll.GenerateBaseCode("S8", model.pro_code8);
                }
                if (txtProCode9.Visible && !String.IsNullOrWhiteSpace(model.pro_code9)) {
                    _objBaseCodeBll.GenerateBaseCode("S9", model.pro_code9);
                }
            }
            // When new_item_app or auto_join is on, ItemApp runs for the saved number. A false
            // result stops here without the success message, and HisSave stays "1".
            if (Hnew_item_app.Value == "1" || HAutoJoin.Value == "1")
            {
                bool flag = ItemApp(model.item_no);
                if (!flag)
                {
                    return;
                }
            }
            txtItemNo.Enabled = false;
            // 如果是新品申请菜单。
            if (hidBtnState.Value == "" && strTitle == "新品申请" && cbxAdd.Checked)
            {
                // In new-item mode with continuous add (cbxAdd) and no pending button state, the
                // form resets for the next entry. It becomes a copy when cbxAdd2 is checked and an
                // item number exists; otherwise AddNewToControl clears it.
                ScriptManager.RegisterClientScriptBlock(this, this.GetType(), "popscript", "<script>alert('保存成功!');</script>", false);
                if (cbxAdd2.Checked && txtItemNo.Text.Trim() != "")
                {
                    CopyAdd();
                    txtItemNo.Focus();
                    cbxAdd.Enabled = true;
                    strTitle = "新品申请";
                }
                else
                {
                    AddNewToControl();
                }
                return;
            }
            // hidBtnState says where the save was started: "add" opens a new entry, "copy" starts
            // a copy, "close" may close the window, and anything else stays in edit mode.
            switch (hidBtnState.Value)
            {
                // 根据不同地点，进行保存后续的操作。
                // 在'登记商品' 界面点击保存
                case "add":
                    btnInsert_Click(sender, e);
                    ScriptManager.RegisterClientScriptBlock(this, this.GetType(), "popscript", "<script>alert('保存成功!');</script>", false);
                    txtItemNo.Focus();
                    break;
                // 在'复制商品' 界面点击保存
                case "copy":
                    ScriptManager.RegisterClientScriptBlock(this, this.GetType(), "popscript", "<script>alert('保存成功!');</script>", false);
                    btnCopy_Click(sender, e);
                    txtItemNo.Focus();
                    break;
                    // 在'商品信息' 界面点击保存
                case "close":
                    btnClose_Click(sender, e);
                    break;

                default:// 在'修改商品' 界面点击保存
                    // After the first save of a new item, hidItem takes its number, so saving
                    // again updates the same application instead of inserting a duplicate.
                    hidItem.Value = txtItemNo.Text.Trim();
                    ScriptManager.RegisterClientScriptBlock(this, this.GetType(), "popscript", "<script>alert('保存成功!');</script>", false);
                    break;
            }
            HisSave.Value = "0";
        }
        catch (Exception ex)
        {
            // Any exception from the update or insert path is shown in an alert. The message is
            // JavaScript-encoded because it is placed inside a string literal.
            ScriptManager.RegisterClientScriptBlock(this, this.GetType(), "popscript0", "<script>alert('保存失败!" + HttpUtility.JavaScriptStringEncode(ex.Message) + "');</script>", false);
        }
    }

    /// <summary>
    /// 自动审核代码部分功能。
    /// </summary>
    /// <param name="appItemNo"></param>
    /// <returns></returns>
    protected int RefuteApprove(string appItemNo)
    {
        // Rechecks a stored application and returns the number of the first rule it breaks: 0
        // duplicate name, 1 class not last level, 2 duplicate code, 3 blank code, 4 blank class, 5
        // blank brand, 6 unknown brand, 7 blank spec, 8 spec not above 0, 9 and 10 missing or
        // unknown supplier when bd_need_supplier is not "0", 11 and 12 blank or unknown class, 13
        // sale price below purchase price. Otherwise 14 means no such application, 15 approval
        // changed nothing, and 16 means approved.
        DataTable dt = _objAppItemBll.SelectOrderMessage(appItemNo);
        if (dt.Rows.Count > 0)
        {
            string item_name = dt.Rows[0]["item_name"].ToString().Trim();//商品名称
            string item_clsno = dt.Rows[0]["item_clsno"].ToString().Trim();//商品类别
            string item_subno = dt.Rows[0]["item_subno"].ToString().Trim();//商品自编码
            string item_brand = dt.Rows[0]["item_brand"].ToString().Trim();//品牌
            string purchase_spec = dt.Rows[0]["purchase_spec"].ToString().Trim();//进货规格
            string main_supcust = dt.Rows[0]["main_supcust"].ToString().Trim();//主供货商
            string price = dt.Rows[0]["price"].ToString().Trim();//进价
            string sale_price = dt.Rows[0]["sale_price"].ToString().Trim();//零售价
            string item_size = dt.Rows[0]["item_size"].ToString().Trim();//门店/门店主键
            string app_branch_no = dt.Rows[0]["app_branch_no"].ToString().Trim();//申请商品的门店no
            string oper_id = dt.Rows[0]["oper_id"].ToString().Trim();//申请商品的操作员no
            bool flag;
            if (PubClass.GetSystemValue("bd_repeat_itemname") != "1")
            {
                flag = false;
                flag = _objItemInfoBll.ItemExist(item_name, "1&");
                if (flag)
                {
                    return 0;
                }
            }
            if (PubClass.GetSystemValue("item_cls_end").Trim().Equals("1"))
            {
                string item_cls_level = PubClass.GetSystemValue("item_cls_level").Trim();
                int length = 0;
                int len = 0;
                int.TryParse(item_cls_level, out len);
                length = _objItemInfoBll.GetClslong(item_clsno.Trim());
                if (item_clsno.Trim().Length <= length - 2)
                {
                    return 1;
                }
            }
            if (PubClass.GetSystemValue("bi_code_repeatabili") != "1")
            {
                flag = false;
                flag = _objItemInfoBll.ItemExist(item_subno, "2&");
                if (flag)
                {
                    return 2;
                }
            }
            if (string.IsNullOrEmpty(item_subno.Trim()))
            {
                return 3;
            }
            if (string.IsNullOrEmpty(item_clsno.Trim()))
            {
                return 4;
            }
            if (string.IsNullOrEmpty(item_brand.Trim()))
            {
                return 5;
            }
            if (!_dbBrand.Exists(item_brand.Trim()))
            {
                return 6;
            }
            if (string.IsNullOrEmpty(purchase_spec.Trim()))
            {
                return 7;
            }
            if (SIString.TryDec(purchase_spec.Trim()) <= 0)
            {
                return 8;
            }
            if (PubClass.GetSystemValue("bd_need_supplier") != "0")
            {
                if (string.IsNullOrEmpty(main_supcust.Trim()))
                {
                    return 9;
                }
                if (!_objSupcustBll.Exists(main_supcust.Trim(), "S"))
                {
                    return 10;
                }
            }
            if (string.IsNullOrEmpty(item_clsno.Trim()))
            {
                return 11;
            }
            if (!_objItemClsBll.Exists(item_clsno.Trim(), "0"))
            {
                return 12;
            }
            if (PubClass.GetSystemValue("bi_inprc_saleprc") != "0")
            {
                if (SIString.TryDec(sale_price.Trim()) < SIString.TryDec(price.Trim()))
                {
                    return 13;
                }
            }
            // The ApproveFlag result is only tested for being above 0; any positive value counts
            // as approved.
            int result = _objAppItemBll.ApproveFlag(appItemNo);
            if (result > 0)
            {
                var br_bll = new BDBranchInfoBll();
                var appBranch = br_bll.SelectBranch(app_branch_no);
                //if system value is enable update goods_net_in_price when auto approve
                if(CommonBLL.GetSystemValue("gys_inprice_bygoods","0").Equals("1")){
                    // With gys_inprice_bygoods "1", approving an application from a branch of
                    // trade type "1" or "8" also calls UpdateInPriceByGoods for that branch.
                    var approveBranchNo = app_branch_no == null ? "" : app_branch_no;
                    if (!String.IsNullOrEmpty(approveBranchNo) && appBranch != null && appBranch.Rows != null && appBranch.Rows.Count > 0 
                        && appBranch.Columns.Contains("trade_type") && appBranch.Rows[0]["trade_type"] != null)
                    {
                        if ((appBranch.Rows[0]["trade_type"].ToString().Equals("1"))
                            || (appBranch.Rows[0]["trade_type"].ToString().Equals("8")))
                        {
                            var oBll = new BDAppitemInfoBll();
                            oBll.UpdateInPriceByGoods(appItemNo, approveBranchNo);
                        }
                    }
                }
                //自动加盟切本机设置为自动审核通过
                if (CommonBLL.GetSystemValue("autoself_approveitem", "0").Equals("1") || HAutoJoin.Value.Equals("1"))
                {
                    //为自由门店时
                    if (appBranch != null && appBranch.Rows != null && appBranch.Rows.Count > 0
                            && appBranch.Columns.Contains("trade_type") && appBranch.Rows[0]["trade_type"] != null
                            && appBranch.Rows[0]["trade_type"].ToString().Equals("1"))
                    {
                        var scheme = System.Web.HttpContext.Current.Request.Url.Scheme;
                        var authority = System.Web.HttpContext.Current.Request.Url.Host;
                        var port = System.Web.HttpContext.Current.Request.Url.Port;
                        var paths = System.Web.HttpContext.Current.Request.Url.AbsolutePath.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
                        String httppost = string.Format("{0}://{1}{2}/{3}/api/SelfpurchaseApp/Insert",
                                                scheme,
                                                authority,
                                                port > 0 && port != 80 ? ":" + port.ToString() : "",
                                                paths[0]);
                        // The request carries an unapproved master (approve_flag "0") and one
                        // detail line for the approved item. It asks for auto-approval unless the
                        // branch auto-joins without auto self-purchase (HAutoJoin "1" and
                        // HAutoSelft "0").
                        SelfpurchaseAppDTO ht = new SelfpurchaseAppDTO();
                        ht.supcust_no = main_supcust ?? "";
                        ht.branch_no = app_branch_no ?? "";
                        ht.oper_id = oper_id ?? "";
                        ht.approve_flag = "0";
                        List<SelfpurchaseAppDetailDTO> id = new List<SelfpurchaseAppDetailDTO>();
                        id.Add(new SelfpurchaseAppDetailDTO()
                        {
                            item_no = appItemNo,
                            item_subno = item_subno,
                            item_name = item_name,
                            item_size = item_size
                        });
                        SelfpurchaseAppDTO sendDTO = new SelfpurchaseAppDTO { master = ht, detail = id, IsAutoApprove = true };
                        if (HAutoJoin.Value.Equals("1") && HAutoSelft.Value.Equals("0"))
                        {
                            sendDTO.IsAutoApprove = false;
                        }
                        // The post runs on a started Task that is not awaited, so 16 is returned
                        // without waiting, and nothing about the post's outcome reaches the
                        // caller.
                        var http = new Task(() =>
                        {
                            WebHelper.Post(httppost, JsonConvert.SerializeObject(sendDTO));
                        });
                        http.Start();
                    }
                }
                return 16;
            }
            else
            {
                return 15;
            }
        }
        return 14;

    }
    public string GetPLU(string itemno)
    {
        //自动添加校验位
        int itemnoLen = itemno.Length;
        // Only numbers of length 7, 8, 12 or 13 get a check digit; any other length is returned
        // unchanged.
        if (itemnoLen != 7 && itemnoLen != 8 && itemnoLen != 12 && itemnoLen != 13)
        {
            return itemno;
        }
        try
        {
            // Convert.ToInt64 serves only as a digits test. Text that is not a number throws, and
            // the catch returns the input unchanged.
            Convert.ToInt64(itemno);
            if (itemnoLen > 8)
            {
                itemnoLen = 12;
            }
            else
            {
                itemnoLen = 7;
            }
            // Lengths 8 and 13 are cut back to 7 and 12, so an existing last digit is dropped and
            // recomputed.
            itemno = itemno.Substring(0, itemnoLen);
            int odd = 0;
            int even = 0;
            int yushu = 0;
            if (itemnoLen == 7)
            {
                // For 7 digits, positions 0, 2, 4 and 6 are weighted 3 and positions 1, 3 and 5
                // weighted 1. Example: "1234567" gives 3 × (1 + 3 + 5 + 7) = 48 plus 2 + 4 + 6 =
                // 12, a total of 60.
                odd += 3 * int.Parse(itemno.Substring(0, 1));
                for (int i = 1; i <= 3; i++)
                {
                    odd += 3 * int.Parse(itemno.Substring(2 * i, 1));
                    even += int.Parse(itemno.Substring(2 * i - 1, 1));
                }
            }
            else
            {
                // For 12 digits, odd positions 1 to 11 are weighted 3 and even positions 0 to 10
                // weighted 1. Example: "400638133393" gives 3 × 23 = 69 plus 20, a total of 89.
                for (int i = 1; i <= 6; i++)
                {
                    odd += 3 * int.Parse(itemno.Substring(2 * i - 1, 1));
                    even += int.Parse(itemno.Substring(2 * i - 2, 1));
                }
            }
            yushu = odd + even;
            // The check digit is 10 minus the last digit of the sum, with 10 written as "0".
            // Example: a sum of 89 appends 1, and a sum of 60 appends 0, giving "12345670".
            odd = 10 - int.Parse(yushu.ToString().Substring(yushu.ToString().Length - 1, 1));
            if (odd == 10)
            {
                itemno += "0";
            }
            else
            {
                itemno += odd;
            }
            return itemno;
        }
        catch
        {
            return itemno;
        }
    }
    public bool CheckData(DataTable dt)
    {
        return true;
    }

    protected void btnCopy_Click(object sender, EventArgs e)
    {
        // Under the demo limits the save, new and copy buttons are disabled, but unlike
        // btnInsert_Click the data panel stays enabled, and a copy is still prepared below.
        if (GVar.IsDemo)
        {
            DateTime tModifyDate = DateTime.Now.Date;
            if (!String.IsNullOrEmpty(GVar.SysNewDate) && GVar.SysNewDate.Length > 9)
            {
                string tDate = GVar.SysNewDate;
                tModifyDate = DateTime.Parse(tDate);
            }
            int dayNum = (DateTime.Now - tModifyDate).Days;

            if (dayNum > 10)
            {
                ScriptManager.RegisterStartupScript(this, this.GetType(), "popscript", "<script>alert('演示版状态下：安装超过10天不能新品申请！');</script>", false);
                btnSave.Enabled = false;
                btnInsert.Enabled = false;
                btnCopy.Enabled = false;
            }
            else
            {
                DataTable dt = _objItemInfoBll.Select();//取出商品表中所有商品
                if (dt != null && dt.Rows.Count >= 100)//判断商品中记录数是否大于100条
                {
                    btnSave.Enabled = false;
                    btnInsert.Enabled = false;
                    btnCopy.Enabled = false;
                }
            }
        }
        RegisterJs("TabShowDiv('divBlock1','btn1ItemInfo');", this.Page);
        // Prepares a copy of the item now shown and clears hidBtnState, so the next save follows
        // the plain new-item path.
        CopyAdd();
        hidBtnState.Value = "";

        txtItemNo.Focus();
        // Renames the title of the parent modal dialog, searching MasterModalDiv5 down to
        // MasterModalDiv1 and stopping at the first one found.
        RegisterJs2("aa", "for(var i = 5;i >= 1;i--) {if (parent.document.getElementById('ui-dialog-title-MasterModalDiv'+i)) {parent.document.getElementById('ui-dialog-title-MasterModalDiv'+i).innerText = '新增商品';break;}}", this.Page);
    }

    protected void btnInsert_Click(object sender, EventArgs e)
    {
        // Starts a new entry. It becomes a copy of the current item when cbxAdd2 is checked and an
        // item number exists; otherwise the form is reset by NewToControl.
        RegisterJs("TabShowDiv('divBlock1','btn1ItemInfo');", this.Page);
        hidBtnState.Value = "";
        hidItem.Value = "";
        if (cbxAdd2.Checked && txtItemNo.Text.Trim() != "")
        {
            CopyAdd();
            txtItemNo.Focus();
        }
        else
        {
            NewToControl();
        }
        if (GVar.IsDemo)
        {
            DateTime tModifyDate = DateTime.Now.Date;
            if (!String.IsNullOrEmpty(GVar.SysNewDate) && GVar.SysNewDate.Length > 9)
            {
                string tDate = GVar.SysNewDate;
                tModifyDate = DateTime.Parse(tDate);
            }
            int dayNum = (DateTime.Now - tModifyDate).Days;

            if (dayNum > 10)
            {
                btnSave.Enabled = false;
                btnInsert.Enabled = false;
                btnCopy.Enabled = false;
                pnlData.Enabled = false;
            }
            else
            {
                DataTable dt = _objItemInfoBll.Select();//取出商品表中所有商品
                if (dt != null && dt.Rows.Count >= 100)
                {
                    btnSave.Enabled = false;
                    btnInsert.Enabled = false;
                    btnCopy.Enabled = false;
                    pnlData.Enabled = false;
                }
            }
        }
        RegisterJs2("aa", "for(var i = 5;i >= 1;i--) {if (parent.document.getElementById('ui-dialog-title-MasterModalDiv'+i)) {parent.document.getElementById('ui-dialog-title-MasterModalDiv'+i).innerText = '新增商品';break;}}", this.Page);
    }

    protected void AddNewToControl()
    {
        // Resets the form after a continuous-add save. Class, brand, supplier and custom codes are
        // left as they were, so the next entry inherits them. Flag defaults then come from the
        // "default" setup row when it exists.
        RegisterJs("TabShowDiv('divBlock1','btn1ItemInfo');", this.Page);
        hidBtnState.Value = "";
        hidItem.Value = "";
        strTitle = "新品申请";
        txtItemNo.Enabled = true;
        txtSize.Value = "";
        txtItemName.Text = "";
        txtSubName.Text = "";
        txtItemNo.Text = "";
        txtSubNo.Text = "";
        txtHelpCode.Text = "";
        cbxAdd.Enabled = true;
        if (ddlItemType.Items.Count > 0)
        {
            ddlItemType.SelectedIndex = 0;
        }
        txtPoCycle.Text = "0";
        txtVipAccNum.Text = "0.00";

        // Branch pricing starts checked here, while NewToControl starts it unchecked; the default
        // row can override both.
        ckBranchPrice.Checked = true;
        ckBaseSnFlag.Checked = false;
        ckPresentPrice.Checked = true;
        ckChangePrice.Checked = true;
        txtItemSupcust.Text = "";
        txtItemRemark.Text = "";
        txtValidDays.Text = "0";
        ckDiscount.Checked = true;
        ckPoint.Checked = true;
        if (ddlListStockType.Items.Count > 0)
        {
            ddlListStockType.SelectedIndex = 0;
        }
        if (txtBuildMan.Text.Trim() == "")
        {
            txtBuildMan.Text = GVar.OperName;
        }
        txtBuildDate.Text = PubClass.FormatDate(DateTime.Now);
        txtModiOper.Text = "";
        txtModiDate.Text = "";
        ckPurchase.Checked = true;
        txtPrice.Text = "0.00";
        txtSalePrice.Text = "0.00";
        txtBasePrice.Text = "0.00";
        txtSaleMinPrice.Text = "0.00";
        txtVipPrice.Text = "0.00";
        txtSchemePrice.Text = "0.00";
        txtPurchaseTax.Text = Const.GoodsPurchaseTax.ToString();
        txtSaleTax.Text = Const.GoodsSaleTax.ToString();
        txtRate.Text = "0.00";
        if (ddlListDpfmType.Items.Count > 0)
        {
            ddlListDpfmType.SelectedValue = "0";
        }
        txtItemSize.Text = "";
        txtPurchaseSpec.Text = "1.00";
        txtProductArea.Text = "";
        txtUnitNo.Text = "";
        btnUp.Enabled = false;
        btnDown.Enabled = false;
        txtPrice.Enabled = true;
        txtSalePrice.Enabled = true;
        txtBasePrice.Enabled = true;
        txtVipPrice.Enabled = true;
        txtSchemePrice.Enabled = true;
        txtMlRate.Enabled = true;

        BDItemSetupBll bll = new BDItemSetupBll();
        if (bll.Exists("default"))
        {
            DataTable dtNew = bll.Select();
            DataRow[] drNew = dtNew.Select(" item_no='default'");
            if (drNew != null && drNew.Length > 0)
            {
                ckBranchPrice.Checked = drNew[0]["branch_price"].ToString().Trim() == "1" ? true : false;
                ckChangePrice.Checked = drNew[0]["change_price"].ToString().Trim() == "1" ? true : false;
                ckPresentPrice.Checked = drNew[0]["en_gift"].ToString().Trim() == "1" ? true : false;
                ckStock.Checked = drNew[0]["item_stock"].ToString().Trim() == "1" ? true : false;
                ckPurchase.Checked = drNew[0]["status"].ToString().Trim() == "1" ? true : false;
                ckDiscount.Checked = drNew[0]["en_dis"].ToString().Trim() == "1" ? true : false;
                ckPoint.Checked = drNew[0]["vip_acc_flag"].ToString().Trim() == "1" ? true : false;
            }
        }
    }

    protected void btnClose_Click(object sender, EventArgs e)
    {
        // With CommPage "1" the browser window is closed; without CommPage the first tab is shown
        // again. Any other CommPage value does nothing.
        if (Request.QueryString["CommPage"] != null)
        {
            if (Request.QueryString["CommPage"].ToString() == "1")
            {
                ScriptManager.RegisterStartupScript(this.Page, this.GetType(), "SHOW", "<script> window.close();</script>", false);
                return;
            }
        }
        else
        {
            RegisterJs("TabShowDiv('divBlock1','btn1ItemInfo');", this.Page);
        }
    }

    protected void btnUpDown_Click(object sender, EventArgs e)
    {
        // Moves to the previous or next item of the list table kept in Session under "CataGlory".
        // Nothing happens when that table is missing or no item is loaded.
        DataTable gridCurDataTable = (Session["CataGlory"]) as DataTable;
        if (gridCurDataTable == null)
        {
            return;
        }
        DataColumn[] col = new DataColumn[1];
        foreach (DataColumn column in gridCurDataTable.Columns)
        {
            if (column.ColumnName.ToLower() == "item_no")
            {
                col[0] = column;
                break;
            }
        }
        // item_no becomes the primary key so Rows.Find can locate the current item by number.
        gridCurDataTable.PrimaryKey = col;

        int size = gridCurDataTable.Rows.Count;
        string key = gridCurDataTable.Rows[0]["item_no"].ToString();
        if (!hidItem.Value.Trim().Equals(string.Empty))
        {
            DataRow row = gridCurDataTable.Rows.Find(hidItem.Value.Trim());
            if (row == null)
            {
                if (sender.Equals(btnUp))
                {
                    key = Convert.ToInt32(gridCurDataTable.Rows[gridCurDataTable.Rows.Count - 1][0].ToString()).ToString();
                    size = gridCurDataTable.Rows.Count;
                }
                else
                {
                    key = Convert.ToInt32(gridCurDataTable.Rows[0][0].ToString()).ToString();
                    size = gridCurDataTable.Rows.IndexOf(row);
                }
            }
            else
            {
                // The first column is read as the item's running position across all pages: "1" is
                // the very first item and gvCount the last. Converting it through Int32 gives
                // plain digits for the comparisons below.
                key = Convert.ToInt32(row[0].ToString()).ToString();/*处理大量数据时，避免变成科学记数法*/
                size = gridCurDataTable.Rows.IndexOf(row);
            }

            int opIndex = 0;

            string opMSG = "";
            string pageFlag = "";
            int beginIndex = 0;
            if (sender.Equals(btnUp))
            {
                opMSG = "该商品已是当前页第一条商品,是否加载上一页商品？\\r\\n加载后请重新点击上一条进行操作";
                beginIndex = 0;
                pageFlag = "btnUp";
                // Up targets the row before the current index and Down the row after. Example:
                // current index 3 moves to 2 or 4.
                opIndex = size - 1;
            }
            else
            {
                opMSG = "该商品已是当前页最后一条商品,是否加载下一页商品？\\r\\n加载后请重新点击下一条进行操作";
                beginIndex = gridCurDataTable.Rows.Count - 1;
                pageFlag = "btnDown";
                opIndex = size + 1;
            }

            if (key == "1" && sender.Equals(btnUp))
            {
                ScriptManager.RegisterClientScriptBlock(this, this.GetType(), "popscript", "<script>alert('当前商品已经是第一页的第一条!');</script>", false);
                return;
            }
            if (key == Convert.ToInt32(Request.QueryString["gvCount"]).ToString() && sender.Equals(btnDown))
            {
                ScriptManager.RegisterClientScriptBlock(this, this.GetType(), "popscript", "<script>alert('当前商品已经是最后一页的最后一条!');</script>", false);
                return;
            }
            // At the edge of the loaded page, the gvNext script asks whether to load the
            // neighbouring page instead of moving.
            if (size == beginIndex)
            {
                RegisterJs("gvNext('" + opMSG + "','" + pageFlag + "');", this.Page);
                return;
            }

            row = gridCurDataTable.Rows[opIndex];
            hidItem.Value = row["item_no"].ToString();
            // The chosen row's item becomes hidItem and is loaded, so a later save updates that
            // item.
            setOrderMessage(hidItem.Value.Trim());
        }
    }

    protected void gvList_CellEdit(object sender, GridViewCellEventArgs e)
    {
    }

    [AjaxPro.AjaxMethod()]
    public string ChineseCap(string chrstr)
    {
        // Returns the help code for a name, cut to 10 characters, matching what btnSave_Click
        // stores.
        string str = PubClass.getZJMCode(chrstr);
        if (str.Length > 10)
        {
            str = str.Substring(0, 10);
        }
        return str;
    }

    protected void ckBranchPrice_SelectedIndexChanged(object sender, EventArgs e)
    {
        // Shows the attribute tab again after this control's postback, so the user stays on the
        // tab they were editing.
        RegisterJs("TabShowDiv('divBlock2','btn1Attribute');", this.Page);
    }

    protected void ckBaseSnFlag_SelectedIndexChanged(object sender, EventArgs e)
    {
        RegisterJs("TabShowDiv('divBlock2','btn1Attribute');", this.Page);
    }

    protected void ddlItemType_SelectedIndexChanged(object sender, EventArgs e)
    {
        // First resets stock and rate from the supplier flag, then lets the item type override.
        // Types "1" and "P" turn stock off, and "A" also turns off purchasing and fixes the stock
        // type to "B".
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
        if (ddlItemType.SelectedValue.Trim() == "1" || ddlItemType.SelectedValue.Trim() == "P")
        {
            ckStock.Checked = false;
            ckStock.Enabled = false;
        }
        if (ddlItemType.SelectedValue.Trim() == "A")
        {
            ckStock.Checked = false;
            ckStock.Enabled = false;
            ckPurchase.Checked = false;
            ckPurchase.Enabled = false;
            ddlListStockType.SelectedValue = "B";
            ddlListStockType.Enabled = false;
        }
        else
        {
            ddlListStockType.Enabled = true;
        }
        //向代销商品中添加普通商品验证
        if ("1".Equals(PubClass.GetSystemValue("dx_flag", "0")))
        {
            // With dx_flag "1" and a "代销" supplier, types "2" and "3" only get a warning here;
            // btnSave_Click refuses them.
            var itemType = ddlItemType.SelectedValue;

            if (!String.IsNullOrEmpty(txtSupFlag.Text) && "代销".Equals(txtSupFlag.Text.Trim()))
            {
                if ("2".Equals(itemType) || "3".Equals(itemType))
                {
                    Alert("商品对应的主供应商为代销，商品类型属性则不允许定义为【制单组合】或者【制单拆分】类型！", this.Page);
                }
            }
        }
    }

    [AjaxPro.AjaxMethod()]
    public int ExistItem(string item_no)
    {
        // Returns 0 for an empty number; otherwise it returns the ExistItem code (1 product file,
        // 2 extra barcodes, 3 pending application).
        if (string.IsNullOrEmpty(item_no))
        {
            return 0;
        }

        return _objItemInfoBll.ExistItem(item_no.Trim());
    }

    [AjaxPro.AjaxMethod()]
    public int ExistSubNo(string subNo, string itemNo)
    {
        // Returns 0 when the code is free, empty, or duplicates are allowed (bi_code_repeatabili
        // "1"). It returns 1 when the code is used in the product file and 2 when it is used by
        // another application. An empty itemNo means a new item.
        int result = 0;
        if (string.IsNullOrEmpty(subNo))
        {
            return result;
        }
        if (PubClass.GetSystemValue("bi_code_repeatabili") != "1")
        {
            bool flag = false;
            if (itemNo.Trim() == "")
            {
                flag = _objItemInfoBll.ItemExist(subNo.Trim(), "2&"); //2表示查自编码是否存在,1表示查品名是否存在
            }
            else
            {
                flag = _objItemInfoBll.ItemExist(subNo.Trim(), "4&" + itemNo.Trim());
            }
            if (flag)
            {
                result = 1;
            }
            if (result != 0)//result=1说明自编码已经存在，无需重新验证，
            {
                return result;
            }
            if (itemNo.Trim() == "")
            {
                flag = _objItemInfoBll.ItemExistApp(subNo.Trim(), "2&"); //2表示查自编码是否存在,1表示查品名是否存在
            }
            else
            {
                flag = _objItemInfoBll.ItemExistApp(subNo.Trim(), "4&" + itemNo.Trim());
            }
            if (flag)
            {
                result = 2;
            }
            
            return result;
        }
        return result;
    }

    protected void cbxCheckItem_CheckedChanged(object sender, EventArgs e)
    {
        // Writes the system-wide Is_GetGoodsInfo setting immediately, so the change affects every
        // user, not just this form.
        if (cbxCheckItem.Checked)
        {
            PubClass.SetSystemValue("Is_GetGoodsInfo", "1");
        }
        else
        {
            PubClass.SetSystemValue("Is_GetGoodsInfo", "0");
        }
    }

    protected void ddlListStockType_SelectedIndexChanged(object sender, EventArgs e)
    {
        // The batch stock type "P" is refused when stock is not managed, or for types "1" and "P";
        // the list goes back to "B". The attribute tab is reopened in every case.
        if (ddlListStockType.SelectedValue == "P")
        {
            if (!ckStock.Checked)
            {
                RegisterJs2("attr2click", "$('#btn1Attribute').click();", this.Page);
                Alert("不管理库存的商品的库管类型不允许为批次", this.Page);
                ddlListStockType.SelectedValue = "B";
                return;
            }
            if (ddlItemType.SelectedValue == "1")
            {
                RegisterJs2("attr2click", "$('#btn1Attribute').click();", this.Page);
                Alert("捆绑商品不允许使用批次库管！", this.Page);
                ddlListStockType.SelectedValue = "B";
                return;
            }
            if (ddlItemType.SelectedValue == "P")
            {
                RegisterJs2("attr2click", "$('#btn1Attribute').click();", this.Page);
                Alert("自动加工商品不允许使用批次库管！", this.Page);
                ddlListStockType.SelectedValue = "B";
                return;
            }
        }
        RegisterJs2("attr2click", "$('#btn1Attribute').click();", this.Page);
    }

    protected void ckStock_CheckedChanged(object sender, EventArgs e)
    {
        // Stock management cannot be switched off while the stock type is batch ("P"); the
        // checkbox is checked again.
        if (!ckStock.Checked)
        {
            if (ddlListStockType.SelectedValue == "P")
            {
                Alert("当前商品为批次商品，必须管理库存！", this.Page);
                ckStock.Checked = true;
            }
        }
    }
}
