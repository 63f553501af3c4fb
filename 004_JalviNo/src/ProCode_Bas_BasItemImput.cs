/*
 * Code-behind for an item entry and edit form. On the first request, Page_Load reads system
 * settings and wires the tab buttons to client script. It then calls InitUI to lay out the custom
 * attribute rows, checkboxes and milk stage list, and uses the query-string "type" to choose
 * between editing, copying and creating an item. Demo limits, view-only mode and the user's grant
 * can then disable buttons; the grant check runs on every request. The Bind methods fill the
 * supplier, barcode and branch price grids. GetGoodsStockByItemNo passes nonzero branch stock rows
 * through TransferbarBcodeStock into barcode stock records.
 */
using EVMETOR.ISHOP4.BLL;
using EVMETOR.ISHOP4.DAL;
using EVMETOR.ISHOP4.MODEL;
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using JalviNo.CalteNo.Application.Vip;
using JalviNo.CalteNo.Domain;

public partial class ProCode_Bas_BasItemImput : BasePage
{
    /// <summary>
    /// Kept in ViewState so the title survives postbacks; the getter returns an empty string when
    /// nothing has been stored yet.
    /// </summary>
    private string strTitle
    {
        get { return (ViewState["strTitle"] as string) ?? string.Empty; }
        set { ViewState["strTitle"] = value; }
    }
    /// <summary>
    /// Set only on the first request, from the "systrialwarehouse" setting; as a plain field it is
    /// false again on every postback. InitUI reads it right after it is set, to hide ckTryflag.
    /// </summary>
    public bool _blWareHouse;
    private static string strSupTag;
    /// <summary>
    /// Like _blWareHouse, this is assigned only on the first request and is not carried across
    /// postbacks.
    /// </summary>
    public bool isOpenAutoProcess;

    /// <summary>
    /// Server controls matching the markup. Their state is kept between postbacks by ViewState,
    /// which is why later code sets enabled and visible flags in both directions.
    /// </summary>
    protected HtmlForm form1;
    protected ScriptManager ScriptManager1;
    protected UpdatePanel UpdatePanel1;
    protected Panel pnlData;
    protected Button btn1ItemInfo;
    protected Button btn1Attribute;
    protected Button btn1PriceAttribute;
    protected Button btn1ZdyAttribute;
    protected Button btn1BranchPrice;
    protected Button btn1AuxiliaryAttributes;
    protected Button btn1Supcust;
    protected Button btnCustomer;
    protected Button btn1Picture;
    protected HiddenField HLastID;
    protected HiddenField HLastName;
    protected TextBox txtItemNo;
    protected TextBox txtItemName;
    protected TextBox txtSubNo;
    protected Label zbm;
    protected TextBox txtHelpCode;
    protected Controls_UCBaseCode txtBranch;
    protected TextBox txtSubName;
    protected Controls_UCBaseCode txtItemCls;
    protected TextBox txtItemSize;
    protected Controls_UCBaseCode txtSupNo;
    protected TextBox hidSupNo;
    protected TextBox txtUnitNo;
    protected TextBox txtSupFlag;
    protected Label lblCombRate;
    protected TextBox txtCombRate;
    protected TextBox txtPurchaseSpec;
    protected TextBox txtMlRate;
    protected DropDownList ddlItemType;
    protected Button hidBtnDelItem;
    protected HiddenField hidSelectedItemType;
    protected HtmlTableCell lbMeasureFlag;
    protected DropDownList ddlMeasureFlag;
    protected TextBox txtPrice;
    protected TextBox txtSalePrice;
    protected TextBox txtBasePrice;
    protected TextBox txtSaleMinPrice;
    protected TextBox txtSchemePrice;
    protected TextBox txtVipPrice;
    protected DropDownList ddMilkStage;
    protected CheckBox ckStock;
    protected CheckBox ckDiscount;
    protected CheckBox ckChangePrice;
    protected CheckBox ckPresentPrice;
    protected CheckBox ckPoint;
    protected CheckBox ckBranchPrice;
    protected CheckBox ckTryflag;
    protected CheckBox ckDayClear;
    protected CheckBox ckVipMarkPercentageCompute;
    protected CheckBox ckFocus;
    protected CheckBox ckHigh;
    protected CheckBox ckIsMilk;
    protected CheckBox ckPromotionFlag;
    protected TextBox txtItemSupcust;
    protected TextBox txtProductArea;
    protected TextBox txtEnglishName;
    protected TextBox txtValidDays;
    protected TextBox txtPoCycle;
    protected TextBox txtPurchaseTax;
    protected TextBox txtSaleTax;
    protected DropDownList ddlSaleFlag;
    protected TextBox txtItemRemark;
    protected CheckBox ckBaseSnFlag;
    protected DropDownList ddlListDpfmType;
    protected TextBox txtRate;
    protected DropDownList ddlListStockType;
    protected HtmlInputHidden stockTypeAlter;
    protected TextBox txtVipAccNum;
    protected TextBox txtUseDays;
    protected TextBox txtPackageRatio;
    protected TextBox txtNotSaleDays;
    protected TextBox txtFirst_remind;
    protected TextBox txtSecond_remind;
    protected TextBox txtThird_remind;
    protected TextBox txtBuildMan;
    protected TextBox txtBuildNo;
    protected TextBox txtBuildDate;
    protected TextBox txtModiOper;
    protected TextBox txtModiDate;
    protected TextBox txtVipPrice2;
    protected TextBox txtVipPrice3;
    protected TextBox txtVipPrice4;
    protected TextBox txtVipPrice5;
    protected TextBox txtBasePrice1;
    protected TextBox txtBasePrice2;
    protected TextBox txtBasePrice3;
    protected TextBox txtBasePrice4;
    protected TextBox txtBasePrice5;
    protected TextBox txtBasePrice6;
    protected TextBox txtBasePrice7;
    protected TextBox txtBasePrice8;
    protected TextBox txtAddBarcode;
    protected Button btnAddBarcode;
    protected Button btn1DelBarcode;
    protected TextBox hidNOCode;
    protected Label lblBarcode;
    protected EVMETOR.WebControl.GridViewEx gvBarcodeList;
    protected HtmlTableRow trProCode1;
    protected Label lbZdy1;
    protected Controls_UCBaseCode txtProCode1;
    protected TextBox hidProCode1;
    protected HtmlTableRow trProCode2;
    protected Label lbZdy2;
    protected Controls_UCBaseCode txtProCode2;
    protected TextBox hidProCode2;
    protected HtmlTableRow trProCode3;
    protected Label lbZdy3;
    protected Controls_UCBaseCode txtProCode3;
    protected TextBox hidProCode3;
    protected HtmlTableRow trProCode4;
    protected Label lbZdy4;
    protected Controls_UCBaseCode txtProCode4;
    protected TextBox hidProCode4;
    protected HtmlTableRow trProCode5;
    protected Label lbZdy5;
    protected Controls_UCBaseCode txtProCode5;
    protected TextBox hidProCode5;
    protected HtmlTableRow trProCode6;
    protected Label lbZdy6;
    protected Controls_UCBaseCode txtProCode6;
    protected TextBox hidProCode6;
    protected HtmlTableRow trProCode7;
    protected Label lbZdy7;
    protected Controls_UCBaseCode ucProCode7;
    protected TextBox txtProCode7;
    protected HtmlTableRow trProCode8;
    protected Label lbZdy8;
    protected Controls_UCBaseCode ucProCode8;
    protected TextBox txtProCode8;
    protected HtmlTableRow trProCode9;
    protected Label lbZdy9;
    protected Controls_UCBaseCode ucProCode9;
    protected TextBox txtProCode9;
    protected Controls_UCPictureUpload upLoadImg;
    protected HtmlGenericControl labRemark;
    protected Button btn1AddSup;
    protected Button btn1DelSup;
    protected TextBox hidSupCode;
    protected TextBox hidIsDeleteRow;
    protected Label lblSupAlert;
    protected EVMETOR.WebControl.GridViewEx gvSupList;
    protected Button btn1AddCustomer;
    protected Button btn1DelCustomer;
    protected TextBox hidCustomerCode;
    protected TextBox hidCustomerIsDeleteRow;
    protected EVMETOR.WebControl.GridViewEx gvCustomerList;
    protected Label lblBranchPrice;
    protected EVMETOR.WebControl.GridViewEx gvBranchList;
    protected HiddenField txtColor;
    protected HiddenField txtSize;
    protected HiddenField hidItem;
    protected HiddenField hidBtnState;
    protected HiddenField hidDescription;
    protected TextBox hidDelStock;
    protected Button hidSupList;
    protected Button hidBranchPrice;
    protected Button btnHid;
    protected HtmlTable table2;
    protected CheckBox cbxAdd;
    protected CheckBox cbxuploadwxshop;
    protected CheckBox cbxAdd2;
    protected CheckBox cbxPrice;
    protected CheckBox cbxCheckItem;
    protected Label lblMsg;
    protected Button btnInsert;
    protected Button btnCopy;
    protected Button btnUp;
    protected Button btnDown;
    protected Button btnSave;
    protected HiddenField hidRefreshid;
    protected HiddenField HisSave;

    /// <summary>
    /// 是否开启“年份季节”信息录入功能
    /// </summary>
    private bool EnableYearSeason
    {
        get
        {
            // True whenever the setting holds anything other than exactly "NONE". "NONE" is also
            // the fallback passed to GetSystemValue, so the year and season input stays off when
            // that fallback is used.
            return !"NONE".Equals(PubClass.GetSystemValue(SystemKeyConstants.FeatureYearSeason,"NONE"));
        }
    }

    /// <summary>
    /// Business-layer objects are created anew with each page instance, so each request gets its
    /// own.
    /// </summary>
    EVMETOR.ISHOP4.BLL.BDItemInfoBll _objItemInfoBll = new BDItemInfoBll();
    EVMETOR.ISHOP4.BLL.BDSupcustInfoBll _objSupcustBll = new BDSupcustInfoBll();
    EVMETOR.ISHOP4.BLL.BDItemBarcodeBll _objItemBarcodeBll = new BDItemBarcodeBll();
    EVMETOR.ISHOP4.BLL.BDSupcustItemBll _objSupBll = new BDSupcustItemBll();
    public string operation;
    public static string Refreshid;
    /// <summary>
    /// Loads the item's branch stock rows and calls AddBarcodeStock only when at least one row
    /// exists, so an item without stock produces no alert at all.
    /// </summary>
    public void GetGoodsStockByItemNo(string item_no)
    {


        List<t_im_branch_stock> list = new List<t_im_branch_stock>();
        // The empty list created above is replaced at once by the query result.
        list = _objItemInfoBll.GetGoodsStockByItemNo(item_no);
        if (list.Count > 0)
        {
            AddBarcodeStock(list);
        }
    }

    /// <summary>
    /// 新增条码库存
    /// </summary>
    /// <param name="list">t_im_branch_stock列表</param>
    public void AddBarcodeStock(List<t_im_branch_stock> list)
    {
        // iTag starts at 100 and is overwritten by each insert, so only the last successful insert
        // decides which alert is shown. Example: rows with quantities 5, 0 and 3 make two inserts,
        // and the second result is tested. If every row has zero quantity, iTag stays 100 and the
        // last branch's message appears.
        int iTag = 100;
        for (int i = 0; i < list.Count; i++)
        {
            // Rows whose stock quantity converts to zero are skipped and create no barcode stock
            // record.
            if (Convert.ToDecimal(list[i].stock_qty) != 0)
            {
                try
                {
                    iTag = _objItemInfoBll.AddBarcodeStock(TransferbarBcodeStock(list[i]));
                }
                catch (Exception)
                {
                    // A failing insert raises an alert, but the loop goes on with the next row and
                    // iTag keeps its earlier value.
                    Alert("操作异常，稍后重试", this.Page);
                }
            }
        }
        // A result of -10 shows nothing, 0 asks the user to retry, and any other value reports
        // that batch-0 records were generated.
        if (iTag == -10) { }
        else if (iTag == 0)
        {
            Alert("稍后重试！", this.Page);
        }
        else
        {
            Alert("生成批次为0的记录！", this.Page);
        }


    }


    /// <summary>
    /// 转换为t_im_barcode_stock
    /// </summary>
    /// <param name="list">t_im_branch_stock列表</param>
    /// <returns></returns>
    public t_im_barcode_stock TransferbarBcodeStock(t_im_branch_stock list)
    {
        // Returns null when given null; otherwise it copies the item, branch and quantity into a
        // new record.
        t_im_barcode_stock model = null;
        if (list != null)
        {
            model = new t_im_barcode_stock();
            model.item_no = list.item_no;
            model.branch_no = list.branch_no;
            // Every generated record uses barcode "0", today as the production date, and a
            // validity date 50 days later.
            model.item_barcode = "0";
            model.stock_qty = list.stock_qty;
            model.produce_date = DateTime.Now;
            model.valid_date = DateTime.Now.AddDays(50);
        }
        return model;
    }
    protected void Page_Load(object sender, EventArgs e)
    {
        // AjaxPro registration runs on every request, postbacks included, so client-side calls to
        // this page type stay available.
        AjaxPro.Utility.RegisterTypeForAjax(typeof(ProCode_Bas_BasItemImput), this.Page);
        // The picture upload control is made a full postback trigger, because an asynchronous
        // UpdatePanel postback does not carry file uploads.
        PostBackTrigger pt = new PostBackTrigger();
        pt.ControlID = upLoadImg.UniqueID;
        UpdatePanel1.Triggers.Add(pt);
        // Everything inside this block runs only on the first load; postbacks rely on ViewState
        // for the settings made here.
        if (!IsPostBack)
        {
            // The asterisk in zbm is shown unless the "bi_sub_have_set" setting is "1".
            if (PubClass.GetSystemValue("bi_sub_have_set") != "1")
            {
                zbm.Text = "*";
            }
            else
            {
                zbm.Text = "";
            }
            _blWareHouse = PubClass.GetSystemValue("systrialwarehouse").Trim().Equals("1");
            isOpenAutoProcess = PubClass.GetSystemValue("Open_Auto_Process", "0").Trim().Equals("1");

            // Opens the first tab, item info, when the page first appears.
            RegisterJs("TabShowDiv('divBlock1','btn1ItemInfo');", this.Page);
            // Refreshid is static, so its value is shared by every user and request in the
            // application; the hidden field therefore takes only this request's query-string
            // value and stays empty when there is none.
            hidRefreshid.Value = string.Empty;
            // The hidden field keeps this request's own Refreshid, so client script reads the
            // value passed to this page.
            if (Request.QueryString["Refreshid"] != null)
            {
                Refreshid = Request.QueryString["Refreshid"].ToString();
                hidRefreshid.Value = Refreshid;
            }
            // CommPage=1 hides the client-side close button.
            if (Request.QueryString["CommPage"] != null && Request.QueryString["CommPage"].ToString() == "1")
            {
                RegisterJs2("hct", "$('#btnClose').hide();", this.Page);
            }
            // Each tab button runs ShowIsDiv with its tab number. When the script returns false,
            // the button's postback is cancelled. Tab numbers 4 and 10 are not used here.
            btn1ItemInfo.Attributes.Add("onclick", "if(!ShowIsDiv(1,'btn1ItemInfo')) return false;");
            btn1Attribute.Attributes.Add("onclick", "if(!ShowIsDiv(2,'btn1Attribute')) return false;");
            btn1PriceAttribute.Attributes.Add("onclick", "if(!ShowIsDiv(3,'btn1PriceAttribute')) return false;");
            btn1AuxiliaryAttributes.Attributes.Add("onclick", "if(!ShowIsDiv(5,'btn1AuxiliaryAttributes')) return false;");
            btn1Supcust.Attributes.Add("onclick", "if(!ShowIsDiv(7,'btn1Supcust')) return false;");
            btn1Picture.Attributes.Add("onclick", "if(!ShowIsDiv(6,'btn1Picture')) return false;");
            btnCustomer.Attributes.Add("onclick", "if(!ShowIsDiv(8,'btnCustomer')) return false;");
            btn1BranchPrice.Attributes.Add("onclick", "if(!ShowIsDiv(9,'btn1BranchPrice')) return false;");
            btn1ZdyAttribute.Attributes.Add("onclick", "if(!ShowIsDiv(11,'btn1ZdyAttribute')) return false;");
            ddlListStockType.Attributes.Add("onchange", "checkListStockType()");
            btnSave.Attributes.Add("onclick", "ComparisonValue()");
            // InitUI runs after _blWareHouse is assigned, because it reads that field to decide
            // whether ckTryflag is shown.
            InitUI();
            initWeightInfo();
            // The stock type dropdown is enabled only when the "item_batch" setting is "1".
            if(PubClass.GetSystemValue("item_batch").Equals("1"))
            {
                ddlListStockType.Enabled = true;
            }

            // Edit mode needs an item_no. The item number box is locked, and when
            // "item_price_Info" is not "1" the price, VIP price, scheme price and margin fields
            // become read-only.
            if (Request.QueryString["type"] == "3") //修改
            {
                if (!string.IsNullOrEmpty(Request.QueryString["item_no"]))
                {
                    hidItem.Value = Request.QueryString["item_no"];
                    strTitle = "修改商品";
                    txtItemNo.Enabled = false;
                    setOrderMessage(hidItem.Value.Trim());
                    if (!PubClass.GetSystemValue("item_price_Info").Equals("1"))
                    {
                        txtPrice.Enabled = false;
                        txtSalePrice.Enabled = false;
                        txtBasePrice.Enabled = false;
                        txtVipPrice.Enabled = false;

                        txtVipPrice2.Enabled = false;
                        txtVipPrice3.Enabled = false;
                        txtVipPrice4.Enabled = false;
                        txtVipPrice5.Enabled = false;

                        txtSchemePrice.Enabled = false;
                        txtMlRate.Enabled = false;
                    }
                }
            }
            else if (Request.QueryString["type"] == "2") //复制
            {
                // Copy mode loads the source item first and then calls CopyAdd.
                hidItem.Value = Request.QueryString["item_no"];
                setOrderMessage(hidItem.Value.Trim());
                CopyAdd();
            }
            else//新增
            {
                // Any other type value, including a missing one, opens a blank new item.
                NewToControl();
            }
            // Demo mode uses the install date from GVar.SysNewDate when that string has more than
            // 9 characters; otherwise today is used, which makes the day count zero.
            if (GVar.IsDemo)
            {
                DateTime instDate = DateTime.Now.Date;
                if (!string.IsNullOrEmpty(GVar.SysNewDate) && GVar.SysNewDate.Length > 9)
                {
                    string instStr = GVar.SysNewDate;
                    instDate = DateTime.Parse(instStr);
                }
                // TimeSpan.Days counts whole days only; for example, 10 days and 20 hours gives
                // 10, which does not exceed the limit.
                int days = (DateTime.Now - instDate).Days;
                DataTable DT = _objItemInfoBll.Select();
                // The limit is reached after more than 10 days or at 100 or more items. Example:
                // installed 12 days ago with 40 items gives days = 12, so adding new items is
                // blocked.
                if (days > 10 || (DT != null && DT.Rows.Count >= 100))
                {
                    // For type "1" or "2" the whole data panel and the save button are disabled
                    // with a message. For other types, including edit, only Insert and Copy are
                    // disabled.
                    if (Request.QueryString["type"] == "1" || Request.QueryString["type"] == "2")
                    {
                        lblMsg.Text = days > 10 ? "演示版：安装超过10天不能新增" : "演示版：记录超过100不能新增";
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
            operation = Request.QueryString["operation"];
            // ItemQuery is a view-only mode: every editing, navigation and upload control is
            // disabled or hidden, and the options table is hidden with CSS.
            if (operation != null && operation == "ItemQuery")//查看商品详情
            {
                btnInsert.Enabled = false;
                btnCopy.Enabled = false;
                btnUp.Enabled = false;
                btnDown.Enabled = false;
                btnSave.Enabled = false;
                cbxCheckItem.Enabled = false;
                cbxAdd2.Enabled = false;
                btnAddBarcode.Enabled = false;
                btn1DelBarcode.Enabled = false;
                btn1AddSup.Enabled = false;
                btn1DelSup.Enabled = false;
                // The upload and delete buttons and the file input inside upLoadImg are looked up
                // by their IDs.
                upLoadImg.FindControl("btnUpPic").Visible = false;
                upLoadImg.FindControl("btnDelPic").Visible = false;
                upLoadImg.FindControl("fud_UpPic").Visible = false;
                table2.Style["display"] = "none";
                // The branch price tab is shown only for trade type "1" or for login branch
                // "0000".
                if (GVar.TradeType == "1"|| GVar.LoginBranchNo == "0000" )//批发业务(总店可查看所有)
                {
                    btn1BranchPrice.Visible = true;
                }
                else
                {
                    btn1BranchPrice.Visible = false;
                }

                // The supplier tab is shown only for login branch "0000" when the user is not an
                // area operator.
                if (GVar.LoginBranchNo == "0000" 
                    && !GVar.IsAreaOper)
                {
                    btn1Supcust.Visible = true;//配送供应商没必要使用分店执行或者是区域操作员以及特导致建立异地供应商 此处将变量拆为配送供应商以及供应商
                }
                else
                {
                    btn1Supcust.Visible = false;
                }
            }
        }
        // The grant check runs on every request, postbacks included. Save is disabled when there
        // is no grant row or grant1 is "0", unless the operator ID is "1001".
        string strMenuId = Request.QueryString["menuId"]; //获取模块ID
        DataRow drRight = GetUserGrant(strMenuId);
        if (drRight == null || drRight["grant1"].ToString().Trim() == "0")
            if (GVar.OperId != "1001")
                btnSave.Enabled = false;

        // Both client scripts are registered again on every request, so text selection and key
        // bindings are restored after each postback.
        RegisterJs2("setselect", "selectText();", this.Page); //选中文本
        RegisterJs2("bindKd", "bindTxtKeyDown();", this.Page); // 点击事件
    }

    /// <summary>
    /// Configures the nine custom attribute rows, the item type list, the option checkboxes and the
    /// milk stage dropdown. It is called only on the first request, and the result then persists
    /// through ViewState.
    /// </summary>
    public void InitUI()
    {
        string str_item_pro_code1 = PubClass.GetSystemValue("item_pro_code1").Trim();
        string str_item_pro_code2 = PubClass.GetSystemValue("item_pro_code2").Trim();
        string str_item_pro_code3 = PubClass.GetSystemValue("item_pro_code3").Trim();
        string str_item_pro_code4 = PubClass.GetSystemValue("item_pro_code4").Trim();
        string str_item_pro_code5 = PubClass.GetSystemValue("item_pro_code5").Trim();
        string str_item_pro_code6 = PubClass.GetSystemValue("item_pro_code6").Trim();
        string str_item_pro_code7 = PubClass.GetSystemValue("item_pro_code7").Trim();
        string str_item_pro_code8 = PubClass.GetSystemValue("item_pro_code8").Trim();
        string str_item_pro_code9 = PubClass.GetSystemValue("item_pro_code9").Trim();
        string str_auto_pro_code7 = PubClass.GetSystemValue("auto_pro_code7").Trim();
        string str_auto_pro_code8 = PubClass.GetSystemValue("auto_pro_code8").Trim();
        string str_auto_pro_code9 = PubClass.GetSystemValue("auto_pro_code9").Trim();

        string strDispName = "";
        int intZdyCount = 0;
        // A slot is enabled when its setting starts with "1". The label shows the text from the
        // third character onward plus a full-width colon; for example, "1:Brand" becomes "Brand：".
        // A disabled slot hides its whole table row.
        if (str_item_pro_code1.StartsWith("1"))
        {
            lbZdy1.Visible = true;
            txtProCode1.Visible = true;
            strDispName = str_item_pro_code1.Substring(2);
            lbZdy1.Text = strDispName.ToString().Trim() + "：";
            strDispName = "";
            intZdyCount++;
        }
        else
        {
            trProCode1.Visible = false;
        }
        if (str_item_pro_code2.StartsWith("1"))
        {
            lbZdy2.Visible = true;
            txtProCode2.Visible = true;
            strDispName = str_item_pro_code2.Substring(2);
            lbZdy2.Text = strDispName.ToString().Trim() + "：";
            strDispName = "";
            intZdyCount++;
        }
        else
        {
            trProCode2.Visible = false;
        }
        if (str_item_pro_code3.StartsWith("1"))
        {
            lbZdy3.Visible = true;
            txtProCode3.Visible = true;
            strDispName = str_item_pro_code3.Substring(2);
            lbZdy3.Text = strDispName.ToString().Trim() + "：";
            strDispName = "";
            intZdyCount++;
        }
        else
        {
            trProCode3.Visible = false;
        }
        if (str_item_pro_code4.StartsWith("1"))
        {
            lbZdy4.Visible = true;
            txtProCode4.Visible = true;
            strDispName = str_item_pro_code4.Substring(2);
            lbZdy4.Text = strDispName.ToString().Trim() + "：";
            strDispName = "";
            intZdyCount++;
        }
        else
        {
            trProCode4.Visible = false;
        }
        if (str_item_pro_code5.StartsWith("1"))
        {
            lbZdy5.Visible = true;
            txtProCode5.Visible = true;
            strDispName = str_item_pro_code5.Substring(2);
            lbZdy5.Text = strDispName.ToString().Trim() + "：";
            strDispName = "";
            intZdyCount++;
        }
        else
        {
            trProCode5.Visible = false;
        }
        if (str_item_pro_code6.StartsWith("1"))
        {
            lbZdy6.Visible = true;
            txtProCode6.Visible = true;
            strDispName = str_item_pro_code6.Substring(2);
            lbZdy6.Text = strDispName.ToString().Trim() + "：";
            strDispName = "";
            intZdyCount++;
        }
        else
        {
            trProCode6.Visible = false;
        }
        // Slot 7 always uses the ucProCode7 picker. The extra text box appears only when
        // "auto_pro_code7" is "1".
        if (str_item_pro_code7.StartsWith("1"))
        {
            lbZdy7.Visible = true;
            ucProCode7.Visible = true;
            strDispName = str_item_pro_code7.Substring(2);
            lbZdy7.Text = strDispName.ToString().Trim() + "：";
            strDispName = "";
            intZdyCount++;
            txtProCode7.Visible = "1".Equals(str_auto_pro_code7);
        }
        else
        {
            trProCode7.Visible = false;
        }

        // Computed lazily and shared by slots 8 and 9, so the year and season setting is read at
        // most once per call.
        bool? isShowYearSeason=null;
        if (str_item_pro_code8.StartsWith("1"))
        {
            lbZdy8.Visible = true;
            if (!isShowYearSeason.HasValue)
            {
                isShowYearSeason = EnableYearSeason;
            }
            // When year and season input is off, only the plain text box appears. When it is on,
            // the picker appears, and the text box is added back only when the auto setting is
            // "1". Example: feature on and "auto_pro_code8" set to "0" shows ucProCode8 and hides
            // txtProCode8.
            txtProCode8.Visible = !isShowYearSeason.Value;
            ucProCode8.Visible = !txtProCode8.Visible;
            strDispName = str_item_pro_code8.Substring(2);
            lbZdy8.Text = strDispName.ToString().Trim() + "：";
            strDispName = "";
            intZdyCount++;
            if (!txtProCode8.Visible)
            {
                txtProCode8.Visible = "1".Equals(str_auto_pro_code8);
            }
        }
        else
        {
            trProCode8.Visible = false;
        }
        if (str_item_pro_code9.StartsWith("1"))
        {
            lbZdy9.Visible = true;
            if (!isShowYearSeason.HasValue)
            {
                isShowYearSeason = EnableYearSeason;
            }
            txtProCode9.Visible = !isShowYearSeason.Value;
            ucProCode9.Visible = !txtProCode9.Visible;
            strDispName = str_item_pro_code9.Substring(2);
            lbZdy9.Text = strDispName.ToString().Trim() + "：";
            strDispName = "";
            intZdyCount++;
            if (!txtProCode9.Visible)
            {
                txtProCode9.Visible = "1".Equals(str_auto_pro_code9);
            }
        }
        else
        {
            trProCode9.Visible = false;
        }
        // The custom attribute tab button is hidden when none of the nine slots is enabled.
        if (intZdyCount == 0) //自定义属性全为否
            btn1ZdyAttribute.Visible = false;
        // This entry is appended on each call, so it appears only once because InitUI runs only on
        // the first load.
        ddlItemType.Items.Add(new ListItem("自动转货", "4"));
        // An empty "Is_GetGoodsInfo" value leaves the box checked; any other value checks it only
        // when it is "1".
        string str1 = PubClass.GetSystemValue("Is_GetGoodsInfo", "");
        if (string.IsNullOrEmpty(str1))
        {
            cbxCheckItem.Checked = true;
        }
        else
        {
            cbxCheckItem.Checked = str1 == "1" ? true : false;
        }

        if (!_blWareHouse)
        {
            ckTryflag.Visible = false;
        }
        // Checkbox choices are restored from cookies of the same name. Only the value "1" means
        // checked, and a missing cookie leaves the markup default.
        if (HttpContext.Current.Request.Cookies["cbxAdd"] != null)
            cbxAdd.Checked = HttpContext.Current.Request.Cookies["cbxAdd"].Value == "1" ? true : false;
        if (HttpContext.Current.Request.Cookies["cbxuploadwxshop"] != null)
            cbxuploadwxshop.Checked = HttpContext.Current.Request.Cookies["cbxuploadwxshop"].Value == "1" ? true : false;

        if (HttpContext.Current.Request.Cookies["cbxAdd2"] != null)
            cbxAdd2.Checked = HttpContext.Current.Request.Cookies["cbxAdd2"].Value == "1" ? true : false;
        if (HttpContext.Current.Request.Cookies["cbxPrice"] != null)
            cbxPrice.Checked = HttpContext.Current.Request.Cookies["cbxPrice"].Value == "1" ? true : false;

        //奶期数据绑定打开
        List<System.Linq.Expressions.Expression<Func<MilkStageDefineDTO, bool>>> _condList = new List<System.Linq.Expressions.Expression<Func<MilkStageDefineDTO, bool>>>();
        MilkStageDefineAppService milkStageDefineAppService = new MilkStageDefineAppService();
        List<MilkStageDefineDTO> milkStageDefineDTOs = new List<MilkStageDefineDTO>();
        int _total =0;
        milkStageDefineDTOs = milkStageDefineAppService.LoadData(_condList, default(int?), default(int?), null,default(bool?), ref _total);
        ddMilkStage.DataSource = milkStageDefineDTOs;
        ddMilkStage.DataValueField = "milkstage_no";
        ddMilkStage.DataTextField = "milkstage_name";
        ddMilkStage.DataBind();
        ddMilkStage.Enabled = false;
    }

    /// <summary>
    /// The postback closes the supplier tab, so this click handler reopens it.
    /// </summary>
    protected void hidSupList_Click(object sender, EventArgs e)
    {
        RegisterJs("TabShowDiv('divBlock7','btn1Supcust');", this.Page);

    }
    /// <summary>
    /// Binds the item's supplier rows. It then checks whether the supplier in txtSupNo falls within
    /// the operator's data scope, using the grant conditions plus the branch, operator, area,
    /// league, header and trade type values.
    /// </summary>
    private void BindSupList(string itemNo)
    {
        DataTable dtInfo;
        dtInfo = _objSupBll.SelectSupList(itemNo);
        // lblSupAlert is only ever switched on here, when the result has no rows.
        if (dtInfo.Rows.Count < 1 ||
            dtInfo.Rows == null)
        {
            lblSupAlert.Visible = true;
        }
        gvSupList.DtSource = dtInfo;
        gvSupList.DataTableBing();
        string supNo = txtSupNo.objNo.Text.Trim();
        Dictionary<string, string> conditions = new Dictionary<string, string>();
        GetDataGrantConditions(ref conditions);
        conditions.Add("LoginBranchNo", GVar.LoginBranchNo);
        conditions.Add("OperId", GVar.OperId);
        conditions.Add("IsAreaOper", GVar.IsAreaOper.ToString());
        conditions.Add("IsBranchLeague", GVar.IsBranchLeague.ToString());
        conditions.Add("BranchHeader", GVar.BranchHeader);
        conditions.Add("TradeType", GVar.TradeType);
        
        // Outside the operator's scope, the grid, the add and delete buttons are disabled and
        // labRemark is shown before returning. Inside it, the same controls are set back, because
        // their earlier state persists through ViewState.
        if (!this._objSupcustBll.ExistsByBranch(supNo, "S", conditions))// 如果供应商不属于当前操作范围内,则不允许添加配送明细
        {
            ((WebControl)gvSupList).Enabled = false;
            btn1AddSup.Enabled = false;
            btn1DelSup.Enabled = false;
            labRemark.Visible = true;
            return;
        }
        ((WebControl)gvSupList).Enabled = true;
        btn1AddSup.Enabled = true;
        btn1DelSup.Enabled = true;
        labRemark.Visible = false;
    }
    /// <summary>
    /// 根据商品编号查询条码列表
    /// </summary>
    /// <param name="itemNo">商品编号</param>
    private void BindBarcodeList(string itemNo)
    {
        DataTable dtInfo;
        dtInfo = _objItemBarcodeBll.selBarcodeFlag(itemNo);
        // Unlike the supplier alert, this label is set in both directions, so it hides again once
        // barcodes exist.
        lblBarcode.Visible = dtInfo.Rows.Count < 1 ||
            dtInfo.Rows == null;
        gvBarcodeList.DtSource = dtInfo;
        gvBarcodeList.DataTableBing();
    }

    private void BindBranchList(string itemNo)
    {
        // Works on local copies of the login branch and trade type, so the area operator override
        // below leaves GVar unchanged.
        string loginBranchNo = GVar.LoginBranchNo;
        string tradeType = GVar.TradeType;

        // The super grant applies only when the system setting is "1" and the current user's
        // GVar.SuperGrant_flag is also set.
        bool super_grant_flag = PubClass.GetSystemValue("super_grant_flag", "0") == "1" && GVar.SuperGrant_flag ? true : false;

        // An area operator logged in at branch "0000" queries with the area number and trade type
        // "99" instead.
        if (loginBranchNo == "0000" && GVar.IsAreaOper)
        {
            loginBranchNo = GVar.CBranchAearNo;
            tradeType = "99";
        }

        DataTable dtInfo;
        dtInfo = _objItemInfoBll.GetBranchPrice(itemNo, loginBranchNo, tradeType, super_grant_flag);
        // An empty result shows a message that there are no branch prices for the item or no
        // permission to view them; the grid is bound either way.
        if (dtInfo.Rows.Count < 1 ||
            dtInfo.Rows == null)
        {
            lblBranchPrice.Visible = true;
            lblBranchPrice.Text = "没有与商品对应的分店价格或无查看权限";
        }
        gvBranchList.DtSource = dtInfo;
        gvBranchList.DataTableBing();
    }
}
