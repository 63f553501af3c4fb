/*
 * Drives a member card entry page that creates new member records or edits existing ones. It has
 * tabs for base data, custom properties, health, cosmetic, mother-and-baby, labels, area and
 * referrer. On first load the query string fills ViewState and the lookup lists are bound; then
 * either ControlState with SetDefault resets the form or setDate fills it from storage.
 * btnSave_Click checks setting-driven rules, builds the record with ControlToModel and writes
 * member, health, baby, area and label data keyed by card ID. Baby rows live in Session until that
 * save, and labels travel as comma lists in hidden fields.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using EVMETOR.Common;
using EVMETOR.ISHOP4.BLL;
using EVMETOR.ISHOP4.BLL.Vip;
using EVMETOR.ISHOP4.DAL.Vip;
using EVMETOR.ISHOP4.MODEL;
using EVMETOR.ISHOP4.MODEL.Vip;
using EVMETOR.WebControl;
using System.Text;
using EVMETOR.ISHOP4.DAL;
using System.Data.OleDb;
using JalviNo.CalteNo.Domain;
using JalviNo.CalteNo.Domain.Admin.Implement;
using JalviNo.CalteNo.Domain.Admin.Contract;
using JalviNo.CalteNo.Application.Vip;
using t_rm_vip_info_spec_mombaby = EVMETOR.ISHOP4.WEBSERVICE.t_rm_vip_info_spec_mombaby;

public partial class ProCode_Bas_VipInfoInput : BasePage
{
    //region<操作权限>

    private IOperGrantService _operGrant = new OperGrantService();

    /// <summary>
    /// Business objects are created once per page instance and reused by the handlers below.
    /// _objVipInfoBll carries most reads and writes of the member record, its tags and baby rows,
    /// and the Encrypt and Decrypt calls applied to the stored balance.
    /// </summary>
    private RMVipTypeBll _objVipTypeBll = new RMVipTypeBll();
    private RMVipInfoBll _objVipInfoBll = new RMVipInfoBll();

    /// <summary>
    /// Used only for the separate health record. That record is keyed by the same card ID and
    /// written after the main member row in both branches of btnSave_Click.
    /// </summary>
    private RMVipHealthInfoBll _objvhInfoBll = new RMVipHealthInfoBll();

    private BDBaseCodeBll _objBaseCodelBll = new BDBaseCodeBll();

    private BDItemInfoBll _objItemInfoBll = new BDItemInfoBll();

    /// <summary>
    /// Diaper brand lookups for baby rows: ValidBabyInfo uses its existence check and SetBabyInfo
    /// uses its name lookup.
    /// </summary>
    private BDItemBrandBll _objItemBrandBll = new BDItemBrandBll();

    /// <summary>
    /// Queried in the edit branch of btnSave_Click to read the Member_salesperson column of the
    /// current operator.
    /// </summary>
    private SYSOperatorBll _objOperatorBll = new SYSOperatorBll();

    private RmVipMkPlanBll _planMasterBll = new RmVipMkPlanBll();

    /// <summary>
    /// Static, so one value is shared by every request and every page instance in the application
    /// domain rather than kept per user.
    /// </summary>
    public static String Refreshid = "noRefreshid";

    /// <summary>
    /// Lazy defers creating the branch business object until SetDefault first reads Value, which
    /// only happens when vip_default_branch is "1".
    /// </summary>
    private Lazy<BDBranchInfoBll> branchBLL = new Lazy<BDBranchInfoBll>();

    /// <summary>
    /// Session key for the working list of baby rows between postbacks. BindBabyList writes it,
    /// GetBabyList reads it, and a first load in CreateNew mode sets it to null.
    /// </summary>
    private readonly string babySessionName = "BabyLists";

    /// <summary>
    /// Captured into ViewState on the first load and "0" when absent. btnSave_Click passes it into
    /// the lookup filters for both the member and the referrer.
    /// </summary>
    public String VipManageByArea
    {
        get
        {
            if (this.ViewState["vip_manage_by_area"] == null)
            {
                return "0";
            }
            else
            {
                return (this.ViewState["vip_manage_by_area"].ToString());
            }
        }
    }

    /// <summary>
    /// Page mode, compared against SheetState values. It comes from the type query parameter on
    /// first load and is overwritten by btnInsert_Click and by a successful save; missing ViewState
    /// gives 0.
    /// </summary>
    public Int32 OperType
    {
        get
        {
            if (this.ViewState["OperType"] == null)
            {
                return 0;
            }
            else
            {
                return (Convert.ToInt16(this.ViewState["OperType"].ToString()));
            }
        }
    }
    /// <summary>
    /// Card type ID from the type_no query parameter. When set, SetDefault selects it ahead of any
    /// stored default card type and leaves the list editable.
    /// </summary>
    public String TypeID
    {
        get
        {
            if (this.ViewState["TypeID"] == null)
            {
                return "";
            }
            else
            {
                return (this.ViewState["TypeID"].ToString());
            }
        }
    }
    /// <summary>
    /// Card ID of the member being edited. setDate loads this record when the page opens in Modify
    /// mode, and a successful save stores the saved ID here.
    /// </summary>
    public String CardID
    {
        get
        {
            if (this.ViewState["CardID"] == null)
            {
                return "";
            }
            else
            {
                return (this.ViewState["CardID"].ToString());
            }
        }
    }

    /// <summary>
    /// Without a MenuID value the page behaves as menu 6202, which shows the card-issue block. Any
    /// other value shows table2 and its title instead.
    /// </summary>
    public String MenuID
    {
        get
        {
            if (this.ViewState["MenuID"] == null)
            {
                return "6202";
            }
            else
            {
                return (this.ViewState["MenuID"].ToString());
            }
        }
    }
    #region "页面事件"
    /// <summary>
    /// Page_Load
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void Page_Load(object sender, EventArgs e)
    {
        // Registers the AjaxMethod members of this class so client script can call ChineseCap,
        // CardNoSame, GetTradeVersion and ShowRecharge without a full postback.
        AjaxPro.Utility.RegisterTypeForAjax(typeof(ProCode_Bas_VipInfoInput), this.Page);

        // The upload control is made a full postback trigger of UpdatePanel1, because a file
        // upload cannot travel through a partial update. The trigger is added in code on every
        // request, including postbacks.
        PostBackTrigger trigger = new PostBackTrigger();
        trigger.ControlID = upLoadImg.UniqueID;
        UpdatePanel1.Triggers.Add(trigger);

        // Copied into ViewState whenever the query carries it; otherwise the MenuID property falls
        // back to ViewState or the 6202 default.
        if (Request.QueryString["MenuID"] != null)
        {
            this.ViewState["MenuID"] = Request.QueryString["MenuID"];
        }
        // hidTxtSendCard tells client script which layout is active: "1" for the card-issue block
        // and "0" for the table layout.
        if (MenuID == "6202")
        {
            RegisterJs2("ivSendCardShow", "$('#divSendCard').attr('style','display:block')", this.Page);
            this.hidTxtSendCard.Text = "1";
        }
        else
        {
            RegisterJs2("tbShow", "$('#table2').attr('style','display:block');$('#tbTitle').attr('style','display:block')", this.Page);
            this.hidTxtSendCard.Text = "0";
        }
        // First-load setup only. Everything set in this block must survive later postbacks through
        // ViewState, control state or Session.
        if (!IsPostBack)
        {
            RegisterJs("TabShowDiv('divBlock1','btnBaseInfo');", this.Page);
            // The open_gwqamt setting only toggles the label and input for the GWQAmt amount.
            // setDate still fills txtGWQAmt either way.
            if (PubClass.GetSystemValue("open_gwqamt") == "1")
            {
                this.showGWQAmtTxt.Style["Display"] = "";
                showGWQAmtInp.Style["Display"] = "";
            }
            else
            {
                showGWQAmtInp.Style["Display"] = "none";
                showGWQAmtTxt.Style["Display"] = "none";
            }
            InitUI();
            // The health buttons and entity type list appear only when vip_HealthInfo_show is "1".
            // The same setting gates loading, clearing and saving health data elsewhere in the
            // page.
            if (PubClass.GetSystemValue("vip_HealthInfo_show", "0") == "1")
            {
                this.btnOtherInfo1.Visible = true;
                this.btnOtherInfo2.Visible = true;

                this.dllEntityType.DataSource = _objVipInfoBll.getVipEntityType();
                this.dllEntityType.DataTextField = "code_name";
                this.dllEntityType.DataValueField = "code_id";
                this.dllEntityType.DataBind();
            }
            // Stored once here so the VipManageByArea property can answer on later postbacks
            // without reading the setting again.
            this.ViewState["vip_manage_by_area"] = PubClass.GetSystemValue(SystemKeyConstants.vip_manage_by_area, "0");

            // TradeVersions selects optional sections. "3" or "B" shows the cosmetic tab, and "M"
            // shows the area picker and turns on the area rules in setDate and btnSave_Click.
            var tradeVersion = PubClass.GetSystemValue("TradeVersions").Trim();
            this.btnMomBabyInfo.Visible = true;
            if (tradeVersion == "3" || "B".Equals(tradeVersion))
            {
                this.btnCosmeticInfo.Visible = true;
            }

            this.AreaContainer.Visible = (tradeVersion == "M");
            // Each tab button calls ShowIsDiv with its block number, and a false result cancels
            // the postback so tab switching stays on the client. The label tab also passes
            // fetchVipLabel to that call.
            this.btnBaseInfo.Attributes.Add("onclick", "if(!ShowIsDiv(1,'btnBaseInfo')) return false;");
            this.btnOtherInfo.Attributes.Add("onclick", "if(!ShowIsDiv(2,'btnOtherInfo')) return false;");
            this.btnOtherInfo1.Attributes.Add("onclick", "if(!ShowIsDiv(3,'btnOtherInfo1')) return false;");
            this.btnOtherInfo2.Attributes.Add("onclick", "if(!ShowIsDiv(4,'btnOtherInfo2')) return false;");
            this.btnPicture.Attributes.Add("onclick", "if(!ShowIsDiv(5,'btnPicture')) return false;");
            this.btnExtraInfo.Attributes.Add("onclick", "if(!ShowIsDiv(6,'btnExtraInfo')) return false;");
            this.btnCosmeticInfo.Attributes.Add("onclick", "if(!ShowIsDiv(7,'btnCosmeticInfo')) return false;");
            this.btnMomBabyInfo.Attributes.Add("onclick", "if(!ShowIsDiv(8,'btnMomBabyInfo')) return false;");
            this.btnVipLabel.Attributes.Add("onclick", "if(!ShowIsDiv(9,'btnVipLabel',fetchVipLabel)) return false;");
            // Previous and next post back only when the client function checkModificationAdd
            // returns true for the pressed button.
            this.btnUp.Attributes.Add("onclick", "if(checkModificationAdd('btnUp')) return true;else return false;");
            this.btnDown.Attributes.Add("onclick", "if(checkModificationAdd('btnDown')) return true;else return false;");

            // Builds the client check attached to the card-issue save button. Card ID and card
            // number must be non-empty and contain no Chinese characters, and the name must be
            // non-empty and at most 8 bytes as counted by lenB. A level must be selected, and the
            // two password boxes must match when either is filled. ClientIDs are embedded so the
            // script addresses the rendered elements.
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("if (document.getElementById('" + card_id.ClientID + "').value.trim() == '')");
            sb.AppendLine("{alert('请输入会员ID！');return false;}");
            sb.AppendLine("if (document.getElementById('" + card_id.ClientID + "').value.hasChinese())");
            sb.AppendLine("{alert('会员ID不能含有中文！');return false;}");
            sb.AppendLine("if (document.getElementById('" + card_no.ClientID + "').value.trim() == '')");
            sb.AppendLine("{alert('请输入会员卡号！');return false;}");
            sb.AppendLine("if (document.getElementById('" + card_no.ClientID + "').value.hasChinese())");
            sb.AppendLine("{alert('会员卡号不能含有中文！');return false;}");
            sb.AppendLine("if (document.getElementById('" + vip_name.ClientID + "').value.trim() == '')");
            sb.AppendLine("{alert('请输入会员姓名！');return false;}");
            sb.AppendLine("if (document.getElementById('" + vip_name.ClientID + "').value.lenB() > 8)");
            sb.AppendLine("{alert('会员姓名最大长度为8个字节(一个汉字占两个字节)！');return false;}");
            sb.AppendLine("if (document.getElementById('" + card_type.ClientID + "').selectedIndex == -1)");
            sb.AppendLine("{alert('会员等级不能为空！');return false;}");
            sb.AppendLine("if(document.getElementById('" + pass.ClientID + "').value !=  '' || document.getElementById('" + pass2.ClientID + "').value !=  '')");
            sb.AppendLine("{" + "if(document.getElementById('" + pass.ClientID + "').value!=document.getElementById('" + pass2.ClientID + "').value)" + "{alert('两次密码输入不一致！');return false;}}");
            // Only menu 6203 ends the script with return true. For other menus the script returns
            // a value only when one of the checks fails.
            if (MenuID == "6203")
            {
                sb.AppendLine("return true;");
            }
            this.btnSaveForSendCard.Attributes.Add("onclick", sb.ToString());


            // Query values are copied into ViewState so OperType, CardID and TypeID remain
            // readable on postbacks. card_id also goes into hidCardID, which btnUpDown_Click uses
            // to find the current row.
            if (Request.QueryString["type"] != null)
            {
                this.ViewState["OperType"] = Request.QueryString["type"];
            }

            if (Request.QueryString["card_id"] != null)
            {
                this.ViewState["CardID"] = Request.QueryString["card_id"];
                this.hidCardID.Text = Request.QueryString["card_id"];

            }

            if (Request.QueryString["type_no"] != null)
            {
                this.ViewState["TypeID"] = Request.QueryString["type_no"];
            }

            // Card types are filtered by login branch, the area-management setting and the
            // operator's area. The first entry is preselected whenever the bound list is
            // non-empty.
            string currentVipManageByArea = PubClass.GetSystemValue(SystemKeyConstants.vip_manage_by_area, "0");
            bool isAreaOper = BasePage.GVar.IsAreaOper;
            string curBranchAreaNo = BasePage.GVar.CBranchAearNo;
            card_type.DataSource = _objVipTypeBll.getVipTypeInfoByArea(BasePage.GVar.LoginBranchNo,
                currentVipManageByArea, isAreaOper, curBranchAreaNo);
            card_type.DataTextField = "TYPE_NAME";
            card_type.DataValueField = "TYPE_ID";
            card_type.DataBind();
            if (card_type != null && card_type.Items.Count > 0)
            {
                card_type.SelectedIndex = 0;
            }

            // Fills hidAllLabels with every tag before the mode-specific setup. setDate and
            // ControlState then set the two hidden lists of ticked tags.
            InitVipLabel();

            // CreateNew drops any baby list left in Session from an earlier record, and Modify
            // loads the record named by CardID. ControlState runs after setDate, so the
            // Modify-mode referrer lock sees the loaded referrer.
            if (OperType == (int)SheetState.CreateNew)
            {
                this.Session[this.babySessionName] = null;
            }
            else if (OperType == (int)SheetState.Modify)
            {
                //获取数据并显示
                setDate(CardID);
            }

            ControlState(OperType);
            // GetName runs after InitUI and may hide a special-date row entirely when its stored
            // use flag is not "1".
            GetName();

            // IsWx3 hides both create-member buttons. Otherwise both buttons call the client
            // function ShowWxdQrCode, with 1 when GetWxdShopId returns a value and 0 when it does
            // not.
            if (this._operGrant.IsWx3())
            {
                this.btnCrtVip.Visible = false;
                this.btnCrtVipNormal.Visible = false;
            }
            else
            {
                string wxdShopId = this._operGrant.GetWxdShopId();
                if (!string.IsNullOrEmpty(wxdShopId))
                {
                    this.btnCrtVip.OnClientClick = "return ShowWxdQrCode(1)";
                    this.btnCrtVipNormal.OnClientClick = "return ShowWxdQrCode(1)";
                }
                else
                {
                    this.btnCrtVip.OnClientClick = "return ShowWxdQrCode(0)";
                    this.btnCrtVipNormal.OnClientClick = "return ShowWxdQrCode(0)";
                }
            }
        }




        // Runs on every request so the enabled state of the baby detail fields follows the current
        // ddlIsBirth value.
        ddlIsBirthChanged();
        // When hidSocialIdIsChanged holds "1", the other-info tab is reopened once and the flag is
        // reset to "0".
        if (hidSocialIdIsChanged.Text.Trim() == "1")
        {
            RegisterJs("TabShowDiv('divBlock2','btnOtherInfo');", this.Page);
            hidSocialIdIsChanged.Text = "0";
        }
        // hidProCnt holds the count InitUI computed on first load: enabled custom properties plus
        // enabled special dates. InitUI moved some date controls into the tdLabel and tdControl
        // cells, and those moves are repeated here on each request. Above 12, date 2 goes to the
        // first cell pair and date 3 to the second. At exactly 12, each date whose setting starts
        // with "1" is put into the first pair.
        if (hidProCnt.Value != "")
        {
            int iPro = Convert.ToInt32(hidProCnt.Value);
            if (iPro > 12)
            {
                tdLabel2.Controls.Add(lblProDate3);
                tdControl2.Controls.Add(txtProDate3);
                tdLabel1.Controls.Add(lblProDate2);
                tdControl1.Controls.Add(txtProDate2);
            }
            else if (iPro > 11)
            {
                string strdate2 = PubClass.GetSystemValue("vip_spec_date2").Trim();
                string strdate3 = PubClass.GetSystemValue("vip_spec_date3").Trim();
                if (strdate2.StartsWith("1"))
                {
                    tdLabel1.Controls.Add(lblProDate2);
                    tdControl1.Controls.Add(txtProDate2);
                }

                if (strdate3.StartsWith("1"))
                {
                    tdLabel1.Controls.Add(lblProDate3);
                    tdControl1.Controls.Add(txtProDate3);
                }
            }
            // The special-date tip appears only when no custom property and no special date is
            // enabled.
            if (iPro == 0)
            {
                this.lblSpdaTips.Visible = true;
            }
            else
            {
                this.lblSpdaTips.Visible = false;
            }
        }
        // These scripts are registered on every response, postbacks included. The password
        // clearing runs 100 ms after load, and the two label functions run each time.
        RegisterJs2("clrPwd", "window.setTimeout(clearPwdddd, 100);", this.Page);


        RegisterJs2("fillCheckBox", "funcInitVipLabelCheckBoxes()", this.Page);
        RegisterJs2("checkCheckBox", "funcInitCheckTheLabel()", this.Page);
    }
    #endregion


    #region "自定义函数"
    /// <summary>
    /// Puts default values into the new-member form. When a setup row keyed "default" exists, each
    /// field takes its stored value if non-empty and a built-in fallback if not; without that row
    /// every field gets its fallback. The two counts are added as years, so iVipValidDay = 2 sets
    /// the card end date two years from today. A branch-level card type may finally override and
    /// lock card_type.
    /// </summary>
    private void SetDefault(Int32 iVipValidDay, Int32 iSaveVlidDay)
    {
        RMVipSetupBll bll = new RMVipSetupBll();
        Boolean existsDefaultVIP = false;
        // Both the Exists and the Select call use the key "default", and only the first returned
        // row is read.
        if (bll.Exists("default"))
        {
            DataTable dt = bll.Select("default");
            DataRow[] drs = dt.Select();
            if (drs != null && drs.Length > 0)
            {
                existsDefaultVIP = true;
                string strCard_type = drs[0]["card_type"].ToString().Trim();
                string strSale_id = drs[0]["sale_id"].ToString().Trim();
                string strVip_sex = drs[0]["vip_sex"].ToString().Trim();
                string strPass = drs[0]["pass"].ToString();
                string strVip_start_date = PubClass.FormatDate(drs[0]["vip_start_date"].ToString());
                string strVip_end_date = PubClass.FormatDate(drs[0]["vip_end_date"].ToString());
                string strSav_start_date = PubClass.FormatDate(drs[0]["sav_start_date"].ToString());
                string strSav_end_date = PubClass.FormatDate(drs[0]["sav_end_date"].ToString());
                string strVip_creditamt = PubClass.FormatAmount(drs[0]["vip_creditamt"].ToString());
                #region 初始化设置默认会员
                //类型
                if (!string.IsNullOrEmpty(TypeID))
                {
                    card_type.SelectedValue = TypeID;
                }
                else if (!string.IsNullOrEmpty(strCard_type))
                {
                    card_type.SelectedValue = strCard_type;
                    card_type.Enabled = false;
                }
                else
                {
                    card_type.SelectedIndex = 0;
                }
                //营业员
                if (!string.IsNullOrEmpty(strSale_id))
                {
                    // The stored salesperson is applied only if it exists for the login branch. If
                    // it does not, both salesperson boxes keep whatever they held.
                    if (_objVipInfoBll.ExistsSaleID(strSale_id, GVar.LoginBranchNo))
                    {
                        ucSaleman.objNo.Text = strSale_id;
                        ucSaleman.objTextShow.Text = strSale_id;
                    }
                }
                else
                {
                    ucSaleman.objNo.Text = string.Empty;
                    ucSaleman.objTextShow.Text = string.Empty;
                }
                //性别
                if (!string.IsNullOrEmpty(strVip_sex))
                {
                    vip_sex.SelectedValue = strVip_sex;
                }
                else
                {
                    vip_sex.SelectedValue = "女";
                }
                //密码
                if (!string.IsNullOrEmpty(strPass))
                {
                    pass.Attributes.Add("value", strPass);
                    pass2.Attributes.Add("value", strPass);
                    pass2.Text = pass.Text = strPass;
                }
                else
                {
                    pass.Attributes.Add("value", string.Empty);
                    pass2.Attributes.Add("value", string.Empty);
                    pass2.Text = pass.Text = string.Empty;
                }
                //卡有效日期
                if (!string.IsNullOrEmpty(strVip_start_date))
                {
                    vip_start_date.Text = PubClass.FormatDate(strVip_start_date);
                }
                else
                {
                    vip_start_date.Text = PubClass.FormatDate(DateTime.Now);
                }
                if (!string.IsNullOrEmpty(strVip_end_date))
                {
                    vip_end_date.Text = PubClass.FormatDate(strVip_end_date);
                }
                else
                {
                    vip_end_date.Text = PubClass.FormatDate(DateTime.Now.AddYears(iVipValidDay));
                }
                //储值有效日期
                if (!string.IsNullOrEmpty(strSav_start_date))
                {
                    sav_start_date.Text = PubClass.FormatDate(strSav_start_date);
                }
                else
                {
                    sav_start_date.Text = PubClass.FormatDate(DateTime.Now);
                }
                if (!string.IsNullOrEmpty(strSav_end_date))
                {
                    sav_end_date.Text = PubClass.FormatDate(strSav_end_date);
                }
                else
                {
                    sav_end_date.Text = PubClass.FormatDate(DateTime.Now.AddYears(iSaveVlidDay));
                }
                //信用额度
                if (!string.IsNullOrEmpty(strVip_creditamt))
                {
                    decimal tempVip_creditamt = SIString.TryDec(strVip_creditamt);
                    txtCreditAmt.Text = tempVip_creditamt.ToString(GVar.AmountFormat);
                }
                else
                {
                    txtCreditAmt.Text = Convert.ToDecimal(0).ToString(GVar.AmountFormat);
                }
                #endregion
            }
        }
        // Fallback when no default setup row exists: the type comes from the query or the first
        // entry, with no salesperson, sex "女" and an empty password. Both start dates are today
        // and the end dates are today plus the given numbers of years.
        if (!existsDefaultVIP)
        {
            //类型
            if (!string.IsNullOrEmpty(TypeID))
            {
                card_type.SelectedValue = TypeID;
            }
            else
            {
                card_type.SelectedIndex = 0;
            }
            //营业员
            ucSaleman.objNo.Text = string.Empty;
            ucSaleman.objTextShow.Text = string.Empty;
            //性别
            vip_sex.SelectedValue = "女";
            //密码
            pass.Attributes.Add("value", string.Empty);
            pass2.Attributes.Add("value", string.Empty);
            pass.Text = string.Empty;
            pass2.Text = string.Empty;
            //卡有效日期
            sav_start_date.Text = vip_start_date.Text = PubClass.FormatDate(DateTime.Now);
            vip_end_date.Text = PubClass.FormatDate(DateTime.Now.AddYears(iVipValidDay));
            //储值有效日期
            sav_end_date.Text = PubClass.FormatDate(DateTime.Now.AddYears(iSaveVlidDay));

            //信用额度
            txtCreditAmt.Text = Convert.ToDecimal(0).ToString(GVar.AmountFormat);
        }

        // With vip_default_branch "1" and the login branch passing IsJoinTypeWithBranch, the
        // branch's own setup record can set and lock the card type, overriding both earlier steps.
        // A null record or a blank card_type leaves the earlier choice.
        if (PubClass.GetSystemValue("vip_default_branch", "0").Equals("1"))
        {
            if (branchBLL.Value.IsJoinTypeWithBranch(GVar.LoginBranchNo))
            {
                var currBranchDefaultVipSetupModel = bll.GetInfoByBranch(GVar.LoginBranchNo);

                if (currBranchDefaultVipSetupModel is not null
                    && !string.IsNullOrWhiteSpace(currBranchDefaultVipSetupModel.card_type))
                {
                    card_type.SelectedValue = currBranchDefaultVipSetupModel.card_type;
                    card_type.Enabled = false;
                }
            }
        }

    }

    /// <summary>
    /// Sets values and enabled states for the given mode. CreateNew clears every input, sets
    /// balances and counters to zero in the configured formats, makes the logged-in operator and
    /// branch the issuers, and ends with SetDefault. Modify only locks fields and loads no data, so
    /// callers run setDate first when they need values.
    /// </summary>
    private void ControlState(Int32 OperType)
    {
        switch ((SheetState)OperType)
        {
            case SheetState.CreateNew:
                upLoadImg.SetImage("");
                this.btnUp.Enabled = false;
                this.btnDown.Enabled = false;
                card_id.Enabled = true;
                card_id.Text = "";
                card_no.Text = "";
                vip_name.Text = "";
                vip_tel.Text = "";
                this.txtZJM.Text = "";
                mobile.Text = "";
                vip_email.Text = "";
                social_id.Text = "";
                bth_flag.SelectedValue = "0"; //0公历，1农历
                birthday.Text = "";
                vip_zip.Text = "";
                vip_tax.Text = System.Convert.ToDecimal(0).ToString(GVar.AmountFormat);
                oper_date.Text = PubClass.FormatDate(DateTime.Now);

                #region 卡类型
                int strVipDays = 0;
                int strSaveDays = 0;
                // Both validity settings fall back to 2 when missing, unparsable (TryParse leaves
                // 0) or not positive. SetDefault adds them as years.
                int.TryParse(CommonBLL.GetSystemValue("pos_vip_valid_day"), out strVipDays);//有效天数
                int.TryParse(CommonBLL.GetSystemValue("pos_save_valid_day"), out strSaveDays);//有效天数
                if (strVipDays <= 0)
                {
                    strVipDays = 2;
                }
                if (strSaveDays <= 0)
                {
                    strSaveDays = 2;
                }
                // use_num starts from the card type's limit_times through cardType_Limt. That
                // method explains when it gives 99999 and when it gives 0.
                Decimal cardType_Limt = new Decimal(99999);
                string cardType = this.card_type.SelectedValue;
                cardType_Limt = this.cardType_Limt(cardType);
                use_num.Text = cardType_Limt.ToString(GVar.NumberFormat);

                save_amt.Text = System.Convert.ToDecimal(0).ToString(GVar.AmountFormat);
                residual_amt.Text = System.Convert.ToDecimal(0).ToString(GVar.AmountFormat);
                consum_amt.Text = System.Convert.ToDecimal(0).ToString(GVar.AmountFormat);
                consum_count.Text = System.Convert.ToDecimal(0).ToString(GVar.NumberFormat);

                card_status.SelectedValue = "0";

                use_num.Text = cardType_Limt.ToString(GVar.NumberFormat);
                now_acc_num.Text = Convert.ToDecimal(0).ToString(GVar.NumberFormat);
                acc_num.Text = Convert.ToDecimal(0).ToString(GVar.NumberFormat);
                dec_num.Text = Convert.ToDecimal(0).ToString(GVar.NumberFormat);

                oper_date.Text = PubClass.FormatDate(DateTime.Now);
                #endregion
                # region 客户
                father_card.Text = "";
                marriage.SelectedValue = "未婚";
                homeplace.Text = "";
                reg_place.Text = "";
                live_place.Text = "";
                degree.Text = "";
                company.Text = "";
                txtVipAdd.Text = "";
                nation.SelectedValue = "汉";
                height.Text = "";
                weight.Text = "";
                blood_type.Text = "A";
                favor.Text = "";
                vip_credentials.SelectedValue = "1";
                rblwork.SelectedValue = "8";
                vip_intent.SelectedValue = "2";
                memo.Text = "";
                txtage.Text = "";
                // Unless vip_change_oper is "1", the issuing operator control is disabled. It is
                // still filled with the current operator below.
                if (PubClass.GetSystemValue("vip_change_oper").Trim() != "1")
                {
                    ucOperman.ctlEnabled = false;
                }
                //发卡人
                ucOperman.objNo.Text = BasePage.GVar.OperId;
                ucOperman.objTextShow.Text = GetOperName(BasePage.GVar.OperId);

                // The issuing branch defaults to the login branch. Unless vip_change_branch is
                // "1", every part of the branch picker is disabled.
                txtBranchNo.objNo.Text = BasePage.GVar.LoginBranchNo;
                //修改人与修改时间
                modify_name.Text = "";
                modify_date.Text = "";

                //发卡门店是否可以修改
                if (PubClass.GetSystemValue("vip_change_branch").Trim() != "1")
                {
                    txtBranchNo.objNo.Enabled = false;
                    txtBranchNo.objImage.Disabled = true;
                    txtBranchNo.objTextShow.Enabled = false;
                    txtBranchNo.ctlEnabled = false;
                }
                #endregion
                #region 特殊日期

                // Clears all ten custom property pickers and their hidden copies. InitUI decides
                // which of them are visible.
                txtProCode1.objNo.Text = "";
                txtProCode1.objName.Text = "";
                txtProCode1.objTextShow.Text = "";
                hidProCode1.Text = "";
                txtProCode2.objNo.Text = "";
                txtProCode2.objName.Text = "";
                txtProCode2.objTextShow.Text = "";
                hidProCode2.Text = "";
                txtProCode3.objNo.Text = "";
                txtProCode3.objName.Text = "";
                txtProCode3.objTextShow.Text = "";
                hidProCode3.Text = "";
                txtProCode4.objNo.Text = "";
                txtProCode4.objName.Text = "";
                txtProCode4.objTextShow.Text = "";
                hidProCode4.Text = "";
                txtProCode5.objNo.Text = "";
                txtProCode5.objName.Text = "";
                txtProCode5.objTextShow.Text = "";
                hidProCode5.Text = "";
                txtProCode6.objNo.Text = "";
                txtProCode6.objName.Text = "";
                txtProCode6.objTextShow.Text = "";
                hidProCode6.Text = "";
                txtProCode7.objNo.Text = "";
                txtProCode7.objName.Text = "";
                txtProCode7.objTextShow.Text = "";
                hidProCode7.Text = "";
                txtProCode8.objNo.Text = "";
                txtProCode8.objName.Text = "";
                txtProCode8.objTextShow.Text = "";
                hidProCode8.Text = "";
                txtProCode9.objNo.Text = "";
                txtProCode9.objName.Text = "";
                txtProCode9.objTextShow.Text = "";
                hidProCode9.Text = "";
                txtProCode10.objNo.Text = "";
                txtProCode10.objName.Text = "";
                txtProCode10.objTextShow.Text = "";
                hidProCode10.Text = "";
                #endregion
                #region 健康信息
                // Health fields are cleared only when health info is shown, the same condition
                // that gates loading and saving them.
                if (PubClass.GetSystemValue("vip_HealthInfo_show", "0") == "1")
                {
                    HealthInfoControlState();
                }
                #endregion
                #region 妆品
                InitConsmeticInfo();
                #endregion
                #region 标签
                // Emptying both tag lists makes SaveVipLabel treat every tag the user ticks as a
                // change for the new card.
                this.hidInitCheckLabels.Text = "";
                this.hidCheckLabels.Text = "";
                #endregion
                // Runs after all the resets so the values chosen by SetDefault are the ones left
                // in the form.
                SetDefault(strVipDays, strSaveDays);

                RegisterJs2("checkCheckBox3", "funcInitCheckTheLabel()", this.Page);
                break;
            // The card ID is locked in Modify because the update and the label, baby, area and
            // health saves are all keyed by it.
            case SheetState.Modify:
                card_id.Enabled = false;
                if (PubClass.GetSystemValue("vip_change_branch").Trim() != "1")
                {
                    txtBranchNo.objNo.Enabled = false;
                    txtBranchNo.objImage.Disabled = true;
                    txtBranchNo.ctlEnabled = false;
                }
                if (PubClass.GetSystemValue("vip_change_oper").Trim() != "1")
                {
                    ucOperman.ctlEnabled = false;
                }
                // Unless vip_change_ref is "1", the referrer stays editable only while it is
                // empty, so a referrer once set cannot be changed from this page.
                if (PubClass.GetSystemValue(SystemKeyConstants.vip_change_ref).Trim() != "1")
                {
                    this.txtReferrerId.ctlEnabled = txtReferrerId.objNo.Text.Trim() == string.Empty;
                }

                break;
        }
    }

    /// <summary>
    /// Resets the cosmetic tab: both radio lists go to value "0", the date and memo are blanked,
    /// and every checkbox is cleared.
    /// </summary>
    public void InitConsmeticInfo()
    {
        radHZpfwt.SelectedValue = "0";
        ucHZDate.Text = "";
        txtHZMemo.Text = "";
        chkZZ1.Checked = false;
        chkZZ2.Checked = false;
        chkZZ3.Checked = false;
        chkZZ4.Checked = false;
        radHZqyy.SelectedValue = "0";
        chkPFFN1.Checked = false;
        chkPFFN2.Checked = false;
        chkPFFN3.Checked = false;
        chkPFFN4.Checked = false;
        chkPFFN5.Checked = false;
        chkPFFN6.Checked = false;
        chkPFFN7.Checked = false;
        chkPFFN8.Checked = false;
        chkPFFN9.Checked = false;
        chkPFFN10.Checked = false;
        chkGZSX1.Checked = false;
        chkGZSX2.Checked = false;
        chkGZSX3.Checked = false;
        chkGZSX4.Checked = false;
        chkGZSX5.Checked = false;
    }
    /// <summary>
    /// Serializes every tag as an object with Name = tag_id and Label = tag_name, ordered by
    /// name_len ascending, into hidAllLabels for the client. With no tags the method returns before
    /// hiding lblLabelTips, so the tip stays visible.
    /// </summary>
    private void InitVipLabel()
    {
        DataTable dtVipTags = _objVipInfoBll.GetAllVipTags();
        if (dtVipTags.Rows.Count <= 0)
        {
            return;
        }
        lblLabelTips.Visible = false;

        List<Object> contact = new List<object>();
        var rows = dtVipTags.Select("", "name_len asc");
        for (int i = 0; i < rows.Length; i++)
        {
            contact.Add(new { Name = rows[i]["tag_id"].TryStr(""), Label = rows[i]["tag_name"].TryStr("") });
        }
        string allLabels = Newtonsoft.Json.JsonConvert.SerializeObject(contact);
        this.hidAllLabels.Text = allLabels;
        return;
    }


    #region 保存标签


    /// <summary>
    /// Compares the tags the record had when loaded (hidInitCheckLabels) with the tags now ticked
    /// (hidCheckLabels); both hold comma-terminated ID lists. Example: initial "1,2," and ticked
    /// "2,3," give newAddedLabels = [1] (initial but no longer ticked) and newRemovedLabels = [3]
    /// (ticked but not initial). SaveTagsForVip then receives [3] followed by [1]. With no
    /// difference nothing is written and true is returned.
    /// </summary>
    private bool SaveVipLabel(string cardId)
    {
        List<string> oriLabelIds = new List<string>();
        string _oriLabelIds = this.hidInitCheckLabels.Text;
        if (!string.IsNullOrEmpty(_oriLabelIds))
        {
            // TrimEnd removes the trailing comma so Split does not yield an empty last ID.
            string temp = _oriLabelIds.TrimEnd(',');
            oriLabelIds = temp.Split(',').ToList<string>();
        }
        List<string> checkedLabelIds = new List<string>();
        string _checkedLabelIds = this.hidCheckLabels.Text;
        if (!string.IsNullOrEmpty(_checkedLabelIds))
        {
            string temp = _checkedLabelIds.TrimEnd(',');
            checkedLabelIds = temp.Split(',').ToList<string>();
        }

        List<string> newAddedLabels = new List<string>();
        foreach (var ol in oriLabelIds)
        {
            if (!checkedLabelIds.Contains(ol))
            {
                newAddedLabels.Add(ol);
            }
        }
        List<string> newRemovedLabels = new List<string>();
        foreach (var cl in checkedLabelIds)
        {
            if (!oriLabelIds.Contains(cl))
            {
                newRemovedLabels.Add(cl);
            }
        }
        if (newAddedLabels.Count == 0 && newRemovedLabels.Count == 0)
        {
            return true;
        }
        return _objVipInfoBll.SaveTagsForVip(cardId, newRemovedLabels, newAddedLabels, BasePage.GVar.OperId);
    }


    #endregion

    #region 健康信息
    /// <summary>
    /// Blanks every health control for a new record. SetHealthInfoData fills the same set of
    /// controls from a stored record.
    /// </summary>
    private void HealthInfoControlState()
    {
        this.txtDishnAge.Text = "";
        this.txtIntroName.Text = "";
        this.txtIntroId.Text = "";
        this.txtIntroPhone.Text = "";
        this.txthbalc.Text = "";
        this.txtBloodSugar1.Text = "";
        this.txtBloodSugar2.Text = "";
        this.txtBSNum.Text = "";
        this.chkHypertension.Checked = false;
        this.chekBPNormal.Checked = false;
        this.txtBloodpressure.Text = "";
        this.txtBPNum.Text = "";
        this.txtBPAge.Text = "";
        this.txthypotensor.Text = "";
        this.chkHyperlipidemia.Checked = false;
        this.chekLipidNormal.Checked = false;
        this.txtLipidAge.Text = "";
        this.txtFibrate.Text = "";
        this.chkHepatopathy.Checked = false;
        this.txtLiverFun.Text = "";
        this.chkGlycuresis.Checked = false;
        this.chkMGlycuresis.Checked = false;
        this.chkCGlycuresis.Checked = false;
        this.chkPRO.Checked = false;
        this.txtPROValue.Text = "";
        this.chkRicim.Checked = false;
        this.txtRicimValue.Text = "";
        this.txtNowpharmacy.Text = "";
        this.chkDoctorTrue.Checked = false;
        this.chkDoctorFlase.Checked = false;
        this.chkBier.Checked = false;
        this.txtBierNum.Text = "";
        this.chkAlcohol.Checked = false;
        this.txtAlcoholNum.Text = "";
        this.chkSmoke.Checked = false;
        this.txtSmokeNum.Text = "";
        this.txtSportNum.Text = "";
        this.txtSportWay.Text = "";
        this.chkWeak.Checked = false;
        this.txtWeakNum.Text = "";
        this.chkPolyphagia.Checked = false;
        this.chkPolydipsia.Checked = false;
        this.chkDiuresis.Checked = false;
        this.chkEmaciation.Checked = false;
        this.chkEyeDisease.Checked = false;
        this.chkAningeres.Checked = false;
        this.chkWeep.Checked = false;
        this.chkDim.Checked = false;
        this.chkFloaters.Checked = false;
        this.chkHemorrhage.Checked = false;
        this.chkPhotophoby.Checked = false;
        this.chkBlindness.Checked = false;
        this.chkHandCold.Checked = false;
        this.chkFootCold.Checked = false;
        this.chkDiabeticFoot.Checked = false;
        this.chiHeartDisease.Checked = false;
        this.txtHDAage.Text = "";
        this.chkCerebrovascular.Checked = false;
        this.txtCereAage.Text = "";
        this.chkInsomnia.Checked = false;
        this.chkDiarrhea.Checked = false;
        this.chkAstriction.Checked = false;
        this.chkDAReplace.Checked = false;
        this.chkHeartRate.Checked = false;
        this.chkCold.Checked = false;
        this.txtColdAage.Text = "";
        this.chkImmune.Checked = false;
        this.chkPruritus.Checked = false;
        this.chkBlister.Checked = false;
        this.chkTinnitus.Checked = false;
        this.chkGastralgia.Checked = false;
        this.txtJL.Text = "";
        this.txtByProduct.Text = "";
        this.txtPhysicalTruth.Text = "";
        this.txtOtherRecord.Text = "";
        this.txtOtherDescribe.Text = "";
        this.chikTeturnvisitTrue.Checked = false;
        this.chikTeturnvisitFlase.Checked = false;

    }
    #endregion
    /// <summary>
    /// Loads one member by card ID and copies it into every tab: base fields, balances, custom
    /// property names, special dates, health, cosmetic choices, baby rows, tags, referrer, area,
    /// GWQAmt and isWXVip. A missing record raises an alert and leaves the form unchanged. An
    /// exception while filling raises one generic alert and keeps whatever was already set. Called
    /// on first load in Modify mode and by btnUpDown_Click.
    /// </summary>
    private void setDate(string cardid)
    {
        t_rm_vip_info model = _objVipInfoBll.GetVipInfoByCardIDNO(cardid);
        #region 查询无数据
        if (model == null)
        {
            BasePage.Alert("查询无数据", this.Page);
            return;
        }
        #endregion

        try
        {
            model.vip_name.Trim();
            #region MyRegion
            card_id.Text = model.card_id;
            card_no.Text = model.card_no;
            // The stored type is selected only if that type still exists; otherwise card_type
            // keeps its current selection.
            if (_objVipTypeBll.Exists(model.card_type))
            {
                card_type.SelectedValue = model.card_type;
            }
            vip_name.Text = model.vip_name;
            vip_sex.SelectedValue = model.vip_sex.Trim();
            vip_tel.Text = model.vip_tel;
            this.txtZJM.Text = model.vip_zjm;
            mobile.Text = model.mobile;
            vip_email.Text = model.vip_email;
            social_id.Text = model.social_id;
            bth_flag.SelectedValue = model.bth_flag;


            // Age in whole years: the year difference, minus one when this year's birthday has not
            // arrived. A birth month of 8 with a current month of 6 gives month = -1, as does the
            // same month with the current day below the birth day; otherwise month is 0. Without a
            // birthday the age box shows the stored vip_add1 text, which ControlToModel saves back
            // from txtage.
            if (model.birthday.HasValue)
            {
                birthday.Text = PubClass.FormatDate(model.birthday);

                int month;
                if (DateTime.Now.Month - model.birthday.Value.Month >= 0)
                {
                    if (DateTime.Now.Month - model.birthday.Value.Month == 0 && DateTime.Now.Day - model.birthday.Value.Day < 0)
                    {
                        month = -1;
                    }
                    else
                    {
                        month = 0;
                    }
                }
                else
                {
                    month = -1;
                }

                txtage.Text = (DateTime.Now.Year - model.birthday.Value.Year + month).ToString();
            }
            else
            {
                birthday.Text = "";
                txtage.Text = model.vip_add1;
            }


            vip_zip.Text = model.vip_zip.Trim();
            if (model.vip_tax != null)
            {
                vip_tax.Text = System.Convert.ToDecimal(model.vip_tax).ToString(GVar.NumberFormat);
            }
            if (model.vip_creditamt != null)
            {
                txtCreditAmt.Text = System.Convert.ToDecimal(model.vip_creditamt).ToString(GVar.AmountFormat);
            }
            if (model.vip_start_date != null)
            {
                vip_start_date.Text = PubClass.FormatDate(model.vip_start_date);
            }
            if (model.vip_end_date != null)
            {
                vip_end_date.Text = PubClass.FormatDate(model.vip_end_date);
            }
            if (model.use_num != null)
            {
                use_num.Text = Convert.ToDecimal(model.use_num).ToString(GVar.NumberFormat);
            }
            if (model.save_amt != null)
            {
                save_amt.Text = Convert.ToDecimal(model.save_amt).ToString(GVar.AmountFormat);
            }
            // The stored balance text goes through _objVipInfoBll.Decrypt before display, and
            // ControlToModel passes it back through Encrypt on save. An empty stored value shows
            // zero.
            if (!string.IsNullOrEmpty(model.residual_amt))
            {
                decimal decResidual_amt = _objVipInfoBll.Decrypt(model.residual_amt);
                residual_amt.Text = decResidual_amt.ToString(GVar.AmountFormat);
            }
            else
            {
                residual_amt.Text = System.Convert.ToDecimal(0).ToString(GVar.AmountFormat);
            }
            if (model.consum_amt != null)
            {
                consum_amt.Text = Convert.ToDecimal(model.consum_amt).ToString(GVar.AmountFormat);
            }
            if (model.consum_count != null)
            {
                consum_count.Text = Convert.ToDecimal(model.consum_count).ToString(GVar.NumberFormat);
            }
            card_status.SelectedValue = model.card_status;

            if (model.now_acc_num != null)
            {
                now_acc_num.Text = Convert.ToDecimal(model.now_acc_num).ToString(GVar.NumberFormat);
            }
            if (model.acc_num != null)
            {
                acc_num.Text = Convert.ToDecimal(model.acc_num).ToString(GVar.NumberFormat);
            }
            if (model.dec_num != null)
            {
                dec_num.Text = Convert.ToDecimal(model.dec_num).ToString(GVar.NumberFormat);
            }
            {
                oper_date.Text = PubClass.FormatDate(model.oper_date);
            }

            // The password boxes are blanked instead of showing the stored value. ControlToModel
            // sets model.pass only when a new password is typed.
            pass.Attributes.Add("value", string.Empty);
            pass2.Attributes.Add("value", string.Empty);
            pass.Text = string.Empty;
            pass2.Text = string.Empty;
            father_card.Text = model.father_card;

            //营业员
            if (model.sale_id != null)
            {
                ucSaleman.objNo.Text = model.sale_id;

                ucSaleman.objName.Text = model.sale_name;
            }

            marriage.SelectedValue = model.marriage;
            homeplace.Text = model.homeplace;
            reg_place.Text = model.reg_place;
            live_place.Text = model.live_place;
            degree.Text = model.degree;
            company.Text = model.company;
            txtVipAdd.Text = model.vip_add;

            salary_level.SelectedValue = model.salary_level;
            nation.SelectedValue = model.nation;

            if (model.height != null)
            {
                height.Text = Convert.ToDecimal(model.height).ToString(GVar.NumberFormat);
            }
            if (model.weight != null)
            {
                weight.Text = Convert.ToDecimal(model.weight).ToString(GVar.AmountFormat);

            }
            blood_type.Text = model.blood_type;

            favor.Text = model.favor;

            // Each of these three assignments has its own try, so an unknown or out-of-range
            // stored value keeps that list's current selection and the load goes on. vip_work and
            // vip_intent are stored one-based: a vip_work of "8" selects index 7.
            try
            {
                vip_credentials.SelectedValue = model.vip_credentials;
            }
            catch (Exception)
            {

            }


            try
            {
                rblwork.SelectedIndex = Convert.ToInt32(model.vip_work) - 1;
            }
            catch (Exception)
            {

            }

            try
            {
                vip_intent.SelectedIndex = Convert.ToInt32(model.vip_intent) - 1;
            }
            catch (Exception)
            {

            }


            upLoadImg.SetImage(model.photo);
            memo.Text = model.memo;

            // Each custom property stores a base-code ID. The ID goes into objNo here, and its
            // name is looked up below.
            txtProCode1.objNo.Text = model.annex_property1.Trim();

            txtProCode2.objNo.Text = model.annex_property2.Trim();

            txtProCode3.objNo.Text = model.annex_property3.Trim();

            txtProCode4.objNo.Text = model.annex_property4.Trim();

            txtProCode5.objNo.Text = model.annex_property5.Trim();

            txtProCode6.objNo.Text = model.annex_property6.Trim();

            txtProCode7.objNo.Text = model.annex_property7.Trim();

            txtProCode8.objNo.Text = model.annex_property8.Trim();

            txtProCode9.objNo.Text = model.annex_property9.Trim();

            txtProCode10.objNo.Text = model.annex_property10.Trim();

            BDBaseCodeBll bccode = new BDBaseCodeBll();

            // The lookup uses type "V" plus the property's number and takes code_name from the
            // first row. An ID with no match leaves objName as it was.
            if (!string.IsNullOrEmpty(model.annex_property1.Trim()))
            {
                DataTable baseCodedt = bccode.SelectByTypeNoAndCodeId("V1", model.annex_property1.Trim());
                if (baseCodedt.Rows.Count > 0 && !string.IsNullOrEmpty(model.annex_property1.Trim()))
                {
                    txtProCode1.objName.Text = baseCodedt.Rows[0]["code_name"].ToString().Trim();
                }
            }
            if (!string.IsNullOrEmpty(model.annex_property2.Trim()))
            {
                DataTable baseCodedt = bccode.SelectByTypeNoAndCodeId("V2", model.annex_property2.Trim());
                if (baseCodedt.Rows.Count > 0 && !string.IsNullOrEmpty(model.annex_property2.Trim()))
                {
                    txtProCode2.objName.Text = baseCodedt.Rows[0]["code_name"].ToString().Trim();
                }
            }
            if (!string.IsNullOrEmpty(model.annex_property3.Trim()))
            {
                DataTable baseCodedt = bccode.SelectByTypeNoAndCodeId("V3", model.annex_property3.Trim());
                if (baseCodedt.Rows.Count > 0 && !string.IsNullOrEmpty(model.annex_property3.Trim()))
                {
                    txtProCode3.objName.Text = baseCodedt.Rows[0]["code_name"].ToString().Trim();
                }
            }
            if (!string.IsNullOrEmpty(model.annex_property4.Trim()))
            {
                DataTable baseCodedt = bccode.SelectByTypeNoAndCodeId("V4", model.annex_property4.Trim());
                if (baseCodedt.Rows.Count > 0 && !string.IsNullOrEmpty(model.annex_property4.Trim()))
                {
                    txtProCode4.objName.Text = baseCodedt.Rows[0]["code_name"].ToString().Trim();
                }
            }
            if (!string.IsNullOrEmpty(model.annex_property5.Trim()))
            {
                DataTable baseCodedt = bccode.SelectByTypeNoAndCodeId("V5", model.annex_property5.Trim());
                if (baseCodedt.Rows.Count > 0 && !string.IsNullOrEmpty(model.annex_property5.Trim()))
                {
                    txtProCode5.objName.Text = baseCodedt.Rows[0]["code_name"].ToString().Trim();
                }
            }
            if (!string.IsNullOrEmpty(model.annex_property6.Trim()))
            {
                DataTable baseCodedt = bccode.SelectByTypeNoAndCodeId("V6", model.annex_property6.Trim());
                if (baseCodedt.Rows.Count > 0 && !string.IsNullOrEmpty(model.annex_property6.Trim()))
                {
                    txtProCode6.objName.Text = baseCodedt.Rows[0]["code_name"].ToString().Trim();
                }
            }
            if (!string.IsNullOrEmpty(model.annex_property7.Trim()))
            {
                DataTable baseCodedt = bccode.SelectByTypeNoAndCodeId("V7", model.annex_property7.Trim());
                if (baseCodedt.Rows.Count > 0 && !string.IsNullOrEmpty(model.annex_property7.Trim()))
                {
                    txtProCode7.objName.Text = baseCodedt.Rows[0]["code_name"].ToString().Trim();
                }
            }
            if (!string.IsNullOrEmpty(model.annex_property8.Trim()))
            {
                DataTable baseCodedt = bccode.SelectByTypeNoAndCodeId("V8", model.annex_property8.Trim());
                if (baseCodedt.Rows.Count > 0 && !string.IsNullOrEmpty(model.annex_property8.Trim()))
                {
                    txtProCode8.objName.Text = baseCodedt.Rows[0]["code_name"].ToString().Trim();
                }
            }
            if (!string.IsNullOrEmpty(model.annex_property9.Trim()))
            {
                DataTable baseCodedt = bccode.SelectByTypeNoAndCodeId("V9", model.annex_property9.Trim());
                if (baseCodedt.Rows.Count > 0 && !string.IsNullOrEmpty(model.annex_property9.Trim()))
                {
                    txtProCode9.objName.Text = baseCodedt.Rows[0]["code_name"].ToString().Trim();
                }
            }
            if (!string.IsNullOrEmpty(model.annex_property10.Trim()))
            {
                DataTable baseCodedt = bccode.SelectByTypeNoAndCodeId("V10", model.annex_property10.Trim());
                if (baseCodedt.Rows.Count > 0 && !string.IsNullOrEmpty(model.annex_property10.Trim()))
                {
                    txtProCode10.objName.Text = baseCodedt.Rows[0]["code_name"].ToString().Trim();
                }
            }

            txtProDate1.Text = PubClass.FormatDate(model.vip_spec_date1);
            txtProDate2.Text = PubClass.FormatDate(model.vip_spec_date2);
            txtProDate3.Text = PubClass.FormatDate(model.vip_spec_date3);
            if (model.sav_start_date != null)
            {
                sav_start_date.Text = PubClass.FormatDate(model.sav_start_date);
            }
            if (model.sav_end_date != null)
            {
                sav_end_date.Text = PubClass.FormatDate(model.sav_end_date);
            }


            //发卡人
            ucOperman.objNo.Text = model.oper_id.Trim();
            // GetOperName returns the operator ID itself when no operator row matches, so the
            // display is never blank for a stored ID.
            ucOperman.objTextShow.Text = GetOperName(model.oper_id.Trim());
            txtBranchNo.objNo.Text = model.branch_no.Trim();
            txtBranchNo.objName.Text = model.branch_name.Trim();
            // The modify time is shown with seconds here, while a successful save writes only the
            // formatted current date into the same box.
            if (model.modify_date != null)
            {
                modify_date.Text = model.modify_date.Value.ToString("yyyy-MM-dd HH:mm:ss");
            }
            if (!string.IsNullOrEmpty(model.modify_oper))
            {
                modify_name.Text = GetOperName(model.modify_oper.Trim());
            }

            #endregion

            #region 健康信息
            // Health data is a second record read by card ID, loaded only when the health tab is
            // enabled.
            if (PubClass.GetSystemValue("vip_HealthInfo_show", "0") == "1")
            {
                SetHealthInfoData(cardid);
            }
            #endregion

            #region 妆品信息
            // Cosmetic answers are stored as comma lists of checkbox numbers: an hz_zz of "1,3"
            // ticks chkZZ1 and chkZZ3, and unknown numbers are ignored. An empty radio value
            // selects "0".
            this.radHZpfwt.SelectedValue = model.hz_pfwt == "" ? "0" : model.hz_pfwt;
            if (model.hz_date != null)
            {
                this.ucHZDate.Text = PubClass.FormatDate(model.hz_date);
            }
            else
            {
                this.ucHZDate.Text = "";
            }
            this.txtHZMemo.Text = model.hz_memo;
            if (model.hz_zz != "")
            {
                foreach (var v in model.hz_zz.Split(','))
                {
                    switch (v)
                    {
                        case "1":
                            this.chkZZ1.Checked = true;
                            break;

                        case "2":
                            this.chkZZ2.Checked = true;
                            break;

                        case "3":
                            this.chkZZ3.Checked = true;
                            break;

                        case "4":
                            this.chkZZ4.Checked = true;
                            break;

                        default:
                            break;
                    }
                }
            }

            this.radHZqyy.SelectedValue = model.hz_qgyy == "" ? "0" : model.hz_qgyy;
            if (model.hz_pffn != "")
            {
                foreach (var v in model.hz_pffn.Split(','))
                {
                    switch (v)
                    {
                        case "1":
                            this.chkPFFN1.Checked = true;
                            break;

                        case "2":
                            this.chkPFFN2.Checked = true;
                            break;

                        case "3":
                            this.chkPFFN3.Checked = true;
                            break;

                        case "4":
                            this.chkPFFN4.Checked = true;
                            break;

                        case "5":
                            this.chkPFFN5.Checked = true;
                            break;

                        case "6":
                            this.chkPFFN6.Checked = true;
                            break;

                        case "7":
                            this.chkPFFN7.Checked = true;
                            break;

                        case "8":
                            this.chkPFFN8.Checked = true;
                            break;

                        case "9":
                            this.chkPFFN9.Checked = true;
                            break;

                        case "10":
                            this.chkPFFN10.Checked = true;
                            break;

                        default:
                            break;
                    }
                }
            }

            if (model.hz_gzsx != "")
            {
                foreach (var v in model.hz_gzsx.Split(','))
                {
                    switch (v)
                    {
                        case "1":
                            this.chkGZSX1.Checked = true;
                            break;

                        case "2":
                            this.chkGZSX2.Checked = true;
                            break;

                        case "3":
                            this.chkGZSX3.Checked = true;
                            break;

                        case "4":
                            this.chkGZSX4.Checked = true;
                            break;

                        case "5":
                            this.chkGZSX5.Checked = true;
                            break;

                        default:
                            break;
                    }
                }
            }

            #endregion

            #region 孕婴特性
            // Baby rows are loaded whatever TradeVersions holds. BindBabyList also stores them in
            // Session, so later baby edits and the main save work on this list. The first baby, if
            // any, fills the detail fields.
            var tradeVersion = PubClass.GetSystemValue("TradeVersions").Trim();
            {
                List<t_rm_vip_info_spec_mombaby> babies = _objVipInfoBll.GetMombabySpecInfoList(cardid);

                BindBabyList(babies);
                this.ClearBabyInfo();
                if (babies != null && babies.Count > 0)
                {
                    t_rm_vip_info_spec_mombaby baby1 = babies.First();
                    this.SetBabyInfo(baby1);
                }
            }
            #endregion
            #region 获取会员标签

            // Tag IDs are joined as "id," entries into both hidden fields. Right after loading,
            // SaveVipLabel therefore finds no difference until the user changes a tick.
            DataTable dtTags = _objVipInfoBll.GetTagsOfVip(cardid);
            if (dtTags.Rows.Count > 0)
            {
                System.Text.StringBuilder allLabelIds = new System.Text.StringBuilder();
                for (int i = 0; i < dtTags.Rows.Count; i++)
                {
                    var dr = dtTags.Rows[i];
                    var tagId = dr["tag_id"].TryStr("");
                    if (!string.IsNullOrEmpty(tagId))
                    {
                        allLabelIds.AppendFormat("{0},", tagId);
                    }
                }
                this.hidCheckLabels.Text = allLabelIds.ToString();
                this.hidInitCheckLabels.Text = allLabelIds.ToString();
            }
            else
            {
                this.hidCheckLabels.Text = string.Empty;
                this.hidInitCheckLabels.Text = string.Empty;
            }

            #endregion
            #region 会员推荐人
            // The referrer is shown as stored. ControlState in Modify mode may lock it afterwards.
            this.txtReferrerId.objNo.Text = model.referrer_id;
            this.txtReferrerId.objName.Text = model.referrer_name;
            #endregion
            #region 会员区域
            // For trade version "M" the area ID is read from the area record, and its name is
            // looked up as a class of type "C". The name stays blank when no row or no
            // supcust_clsname column comes back.
            if (PubClass.GetSystemValue("TradeVersions").Trim() == "M")
            {
                var bll = new RmVipAreaBll();
                var areaModel = new t_rm_vip_area();
                areaModel = bll.GetModel(model.card_id);
                this.AreaId.objNo.Text = areaModel.area_id;
                var supCustClsBLL = new BDSupcustClsBll();
                var areaDt = supCustClsBLL.Select(areaModel.area_id ?? string.Empty, "C");
                this.AreaId.objName.Text = areaDt.Columns.Contains("supcust_clsname") && areaDt.Rows.Count > 0 ? areaDt.Rows[0]["supcust_clsname"].ToString() : "";
            }
            #endregion

            #region 国味券金额
            // GWQAmt is converted with Convert.ToDecimal and shown in the amount format, even when
            // the input for it is hidden.
            this.txtGWQAmt.Text = System.Convert.ToDecimal(model.GWQAmt).ToString(GVar.AmountFormat);
            #endregion

            #region 微信绑定
            // The checkbox only reflects whether an openid is stored. ControlToModel does not read
            // isWXVip.
            isWXVip.Checked = !string.IsNullOrEmpty(model.openid);
            #endregion

        }
        catch
        {
            // Any failure in the block above lands here with a single alert. Fields filled before
            // the failure keep their new values and the rest keep their old ones.
            BasePage.Alert("数据展示失败!", this.Page);
        }
    }

    /// <summary>
    /// Fills the health tab from '&amp;'-joined groups as written by ControlToHealthInfoModel. Each
    /// group is split and read by position. An empty stored group is replaced by a template with
    /// the same number of parts; for example "0&amp;0&amp;&amp;&amp;&amp;" gives six parts for
    /// Hypertension. A part equal to "0" leaves its checkbox unticked, and any other value ticks
    /// it. A stored group with fewer parts than are read makes the indexing throw, and the empty
    /// catch then stops filling the remaining fields.
    /// </summary>
    private void SetHealthInfoData(string cardId)
    {
        t_rm_vip_info model = _objVipInfoBll.GetVipHealthInfoById(cardId);
        if (model == null)
        {
            return;
        }
        try
        {
            #region 健康信息处理
            string[] str;

            this.txtDishnAge.Text = model.Dishn_age;
            this.txtIntroName.Text = model.Intro_name;
            this.txtIntroId.Text = model.Intro_id;
            this.txtIntroPhone.Text = model.Intro_phone;
            this.txthbalc.Text = model.Hbalc;

            if (!string.IsNullOrEmpty(model.Lately_case))
            {
                str = model.Lately_case.Split('&');
            }
            else
            {
                // Three parts, for txtBloodSugar1, txtBloodSugar2 and txtBSNum, in the order
                // Lately_case is saved.
                const String c = @"&&";
                str = c.Split('&');
            }
            this.txtBloodSugar1.Text = str[0];
            this.txtBloodSugar2.Text = str[1];
            this.txtBSNum.Text = str[2];

            if (!string.IsNullOrEmpty(model.Hypertension))
            {
                str = model.Hypertension.Split('&');
            }
            else
            {
                const String c = @"0&0&&&&";
                str = c.Split('&');
            }
            this.chkHypertension.Checked = str[0] == "0" ? false : true;
            this.chekBPNormal.Checked = str[1] == "0" ? false : true;
            this.txtBloodpressure.Text = str[2];
            this.txtBPNum.Text = str[3];
            this.txtBPAge.Text = str[4];
            this.txthypotensor.Text = str[5];

            if (!string.IsNullOrEmpty(model.Hyperlipidemia))
            {
                str = model.Hyperlipidemia.Split('&');
            }
            else
            {
                const String c = @"0&0&&";
                str = c.Split('&');
            }

            this.chkHyperlipidemia.Checked = str[0] == "0" ? false : true;
            this.chekLipidNormal.Checked = str[1] == "0" ? false : true;
            this.txtLipidAge.Text = str[2];
            this.txtFibrate.Text = str[3];

            if (!string.IsNullOrEmpty(model.Hepatopathy))
            {
                str = model.Hepatopathy.Split('&');
            }
            else
            {
                const String c = @"0&";
                str = c.Split('&');
            }
            this.chkHepatopathy.Checked = str[0] == "0" ? false : true;
            this.txtLiverFun.Text = str[1];
            if (!string.IsNullOrEmpty(model.Glycuresis))
            {
                str = model.Glycuresis.Split('&');
            }
            else
            {
                // Seven parts: four flags, the PRO value, a flag and the Ricim value, in the order
                // ControlToHealthInfoModel writes them.
                const String c = @"0&0&0&0&&0&";
                str = c.Split('&');
            }
            this.chkGlycuresis.Checked = str[0] == "0" ? false : true;
            this.chkMGlycuresis.Checked = str[1] == "0" ? false : true;
            this.chkCGlycuresis.Checked = str[2] == "0" ? false : true;
            this.chkPRO.Checked = str[3] == "0" ? false : true;
            this.txtPROValue.Text = str[4];
            this.chkRicim.Checked = str[5] == "0" ? false : true;
            this.txtRicimValue.Text = str[6];
            this.txtNowpharmacy.Text = model.Now_pharmacy;
            // Doctor_guide has three states on read: empty ticks neither box, "0" ticks the false
            // box and "1" the true box. On save only the true box is consulted, so a record saved
            // with neither box ticked is written as "0".
            if (string.IsNullOrEmpty(model.Doctor_guide))
            {
                this.chkDoctorTrue.Checked = false;
                this.chkDoctorFlase.Checked = false;
            }
            else if (model.Doctor_guide == "0")
            {
                this.chkDoctorTrue.Checked = false;
                this.chkDoctorFlase.Checked = true;
            }
            else if (model.Doctor_guide == "1")
            {
                this.chkDoctorTrue.Checked = true;
                this.chkDoctorFlase.Checked = false;
            }
            if (!string.IsNullOrEmpty(model.Diet))
            {
                str = model.Diet.Split('&');
            }
            else
            {
                const String c = @"0&&0&&0&";
                str = c.Split('&');
            }
            this.chkBier.Checked = str[0] == "0" ? false : true;
            this.txtBierNum.Text = str[1];
            this.chkAlcohol.Checked = str[2] == "0" ? false : true;
            this.txtAlcoholNum.Text = str[3];
            this.chkSmoke.Checked = str[4] == "0" ? false : true;
            this.txtSmokeNum.Text = str[5];
            if (!string.IsNullOrEmpty(model.Sport))
            {
                str = model.Sport.Split('&');
            }
            else
            {
                const String c = @"&";
                str = c.Split('&');
            }
            this.txtSportNum.Text = str[0];
            this.txtSportWay.Text = str[1];
            if (!string.IsNullOrEmpty(model.Metabolism))
            {
                str = model.Metabolism.Split('&');
            }
            else
            {
                const String c = @"0&&0&0&0&0";
                str = c.Split('&');
            }

            this.chkWeak.Checked = str[0] == "0" ? false : true;
            this.txtWeakNum.Text = str[1];
            this.chkPolyphagia.Checked = str[2] == "0" ? false : true;
            this.chkPolydipsia.Checked = str[3] == "0" ? false : true;
            this.chkDiuresis.Checked = str[4] == "0" ? false : true;
            this.chkEmaciation.Checked = str[5] == "0" ? false : true;
            if (!string.IsNullOrEmpty(model.Eye_disease))
            {
                str = model.Eye_disease.Split('&');
            }
            else
            {
                const String c = @"0&0&0&0&0&0&0&0";
                str = c.Split('&');
            }
            this.chkEyeDisease.Checked = str[0] == "0" ? false : true;
            this.chkAningeres.Checked = str[1] == "0" ? false : true;
            this.chkWeep.Checked = str[2] == "0" ? false : true;
            this.chkDim.Checked = str[3] == "0" ? false : true;
            this.chkFloaters.Checked = str[4] == "0" ? false : true;
            this.chkHemorrhage.Checked = str[5] == "0" ? false : true;
            this.chkPhotophoby.Checked = str[6] == "0" ? false : true;
            this.chkBlindness.Checked = str[7] == "0" ? false : true;
            if (!string.IsNullOrEmpty(model.Vessel_disease))
            {
                str = model.Vessel_disease.Split('&');
            }
            else
            {
                const String c = @"0&0&0&0&&0&";
                str = c.Split('&');
            }
            this.chkHandCold.Checked = str[0] == "0" ? false : true;
            this.chkFootCold.Checked = str[1] == "0" ? false : true;
            this.chkDiabeticFoot.Checked = str[2] == "0" ? false : true;
            this.chiHeartDisease.Checked = str[3] == "0" ? false : true;
            this.txtHDAage.Text = str[4];
            this.chkCerebrovascular.Checked = str[5] == "0" ? false : true;
            this.txtCereAage.Text = str[6];
            if (!string.IsNullOrEmpty(model.Nerve_disease))
            {
                str = model.Nerve_disease.Split('&');
            }
            else
            {
                const String c = @"0&0&0&0&0";
                str = c.Split('&');
            }
            this.chkInsomnia.Checked = str[0] == "0" ? false : true;
            this.chkDiarrhea.Checked = str[1] == "0" ? false : true;
            this.chkAstriction.Checked = str[2] == "0" ? false : true;
            this.chkDAReplace.Checked = str[3] == "0" ? false : true;
            this.chkHeartRate.Checked = str[4] == "0" ? false : true;
            if (!string.IsNullOrEmpty(model.Immune))
            {
                str = model.Immune.Split('&');
            }
            else
            {
                // "0&&0" splits into three parts: the cold flag, its text and the immune flag.
                const String c = @"0&&0";
                str = c.Split('&');
            }
            this.chkCold.Checked = str[0] == "0" ? false : true;
            this.txtColdAage.Text = str[1];
            this.chkImmune.Checked = str[2] == "0" ? false : true;
            if (!string.IsNullOrEmpty(model.Synthesis))
            {
                str = model.Synthesis.Split('&');
            }
            else
            {
                const String c = @"0&0&0&0";
                str = c.Split('&');
            }
            this.chkPruritus.Checked = str[0] == "0" ? false : true;
            this.chkBlister.Checked = str[1] == "0" ? false : true;
            this.chkTinnitus.Checked = str[2] == "0" ? false : true;
            this.chkGastralgia.Checked = str[3] == "0" ? false : true;
            this.txtJL.Text = model.Jl;
            this.txtByProduct.Text = model.By_product;
            this.txtPhysicalTruth.Text = model.Physical_truth;
            this.txtOtherRecord.Text = model.Other_case;
            this.txtOtherDescribe.Text = model.Condition_describe;
            // Is_returnvisit is read with the same three states as Doctor_guide and saved the same
            // way from the true box only.
            if (string.IsNullOrEmpty(model.Is_returnvisit))
            {
                this.chikTeturnvisitTrue.Checked = false;
                this.chikTeturnvisitFlase.Checked = false;
            }
            else if (model.Is_returnvisit == "0")
            {
                this.chikTeturnvisitTrue.Checked = false;
                this.chikTeturnvisitFlase.Checked = true;
            }
            else if (model.Is_returnvisit == "1")
            {
                this.chikTeturnvisitTrue.Checked = true;
                this.chikTeturnvisitFlase.Checked = false;
            }

            #endregion
        }
        catch
        {
        }
    }

    /// <summary>
    /// Resets the baby detail fields and sets ddlIsBirth to "0". The Session list is not touched.
    /// </summary>
    private void ClearBabyInfo()
    {
        this.txtRowIndex.Text = string.Empty;
        this.txtBabyId.Text = string.Empty;
        this.txtBabyName.Text = string.Empty;
        this.txtBabyZJM.Text = string.Empty;
        this.UCBabyBirth.Text = string.Empty;
        this.UCBabyBirthLunar.Text = string.Empty;
        this.rdoBabySex.SelectedValue = string.Empty;
        this.txtDiaperBrand.objNo.Text = string.Empty;
        this.txtDiaperBrand.objTextShow.Text = string.Empty;
        this.txtFirstMilkBrand.Text = string.Empty;
        this.txtSecondMilkBrand.Text = string.Empty;
        this.txtThirdMilkBrand.Text = string.Empty;
        this.txtMotherName.Text = string.Empty;
        this.ddlIsBirth.SelectedValue = "0";
        this.txtMilkStage.Text = string.Empty;
        this.txtBabyWeight.Text = string.Empty;
        this.txtDiaperSize.Text = string.Empty;
        this.ucPreBirth.Text = string.Empty;
    }

    /// <summary>
    /// Shows one baby row in the detail fields. txtRowIndex and txtBabyId carry the row position
    /// and stored ID, so btnSaveBaby_Click can decide whether to replace this row or append one.
    /// The diaper brand display reads "[brand]name" from the brand lookup. ddlIsBirthChanged runs
    /// last so the enabled fields match the row's BirthFlag.
    /// </summary>
    private void SetBabyInfo(t_rm_vip_info_spec_mombaby spec)
    {
        this.txtRowIndex.Text = spec.RowIndex.ToString();
        this.txtBabyId.Text = spec.BabyId.ToString();
        this.txtBabyName.Text = spec.BabyName;
        this.txtBabyZJM.Text = spec.BabyZJM;
        this.UCBabyBirth.Text = spec.BabyBirthday.HasValue ? spec.BabyBirthday.Value.ToString("yyyy-MM-dd") : "";
        this.UCBabyBirthLunar.Text = spec.BabyBirthdayLunar.HasValue ? spec.BabyBirthdayLunar.Value.ToString("yyyy-MM-dd") : "";
        this.rdoBabySex.SelectedValue = spec.BabySex;
        this.txtDiaperBrand.objNo.Text = spec.DiaperBrand;
        this.txtDiaperBrand.objTextShow.Text = string.Empty;
        if (!string.IsNullOrEmpty(spec.DiaperBrand))
        {
            this.txtDiaperBrand.objTextShow.Text = string.Format("[{0}]{1}", spec.DiaperBrand, this._objItemBrandBll.getBrandName(spec.DiaperBrand));
        }
        this.txtFirstMilkBrand.Text = spec.FirstMilkBrand;
        this.txtSecondMilkBrand.Text = spec.SecondMilkBrand;
        this.txtThirdMilkBrand.Text = spec.ThirdMilkBrand;
        this.txtMotherName.Text = spec.MotherName;
        this.ddlIsBirth.SelectedValue = spec.BirthFlag;
        this.txtMilkStage.Text = spec.MilkStage;
        this.txtBabyWeight.Text = spec.BabyWeight.ToString();
        this.txtDiaperSize.Text = spec.DiaperSize;
        this.ucPreBirth.Text = spec.PreBirthDate.HasValue ? spec.PreBirthDate.Value.ToString("yyyy-MM-dd") : "";
        ddlIsBirthChanged();
    }

    /// <summary>
    /// Binds the grid and stores the same list object in Session. Passing null clears both.
    /// </summary>
    private void BindBabyList(List<t_rm_vip_info_spec_mombaby> babies)
    {
        this.gvBabyList.DataSource = babies;
        this.Session[this.babySessionName] = babies;
        this.gvBabyList.DataBind();
    }

    /// <summary>
    /// Never returns null: a missing Session entry yields a new empty list, which is stored only
    /// when BindBabyList is later called with it.
    /// </summary>
    private List<t_rm_vip_info_spec_mombaby> GetBabyList()
    {
        List<t_rm_vip_info_spec_mombaby> babies = this.Session[this.babySessionName] as List<t_rm_vip_info_spec_mombaby>;
        if (babies == null)
        {
            babies = new List<t_rm_vip_info_spec_mombaby>();
        }
        return babies;
    }

    /// <summary>
    /// Born ("1") enables the birth dates, baby ZJM, weight, diaper size and milk stage. Any other
    /// value disables them and also clears the baby ZJM text.
    /// </summary>
    private void ddlIsBirthChanged()
    {
        if (ddlIsBirth.SelectedValue.ToString() == "1")
        {
            this.UCBabyBirth.Enabled = true;
            this.UCBabyBirthLunar.Enabled = true;
            this.txtBabyZJM.Enabled = true;
            this.txtBabyWeight.Enabled = true;
            this.txtDiaperSize.Enabled = true;
            this.txtMilkStage.Enabled = true;
        }
        else
        {
            this.UCBabyBirth.Enabled = false;
            this.UCBabyBirthLunar.Enabled = false;
            this.txtBabyZJM.Enabled = false;
            this.txtBabyWeight.Enabled = false;
            this.txtDiaperSize.Enabled = false;
            this.txtMilkStage.Enabled = false;
            this.txtBabyZJM.Text = "";
        }
    }


    /// <summary>
    /// Client-callable. Converts text to its ZJM code through PubClass.getZJMCode and cuts the
    /// result to at most 10 characters.
    /// </summary>
    [AjaxPro.AjaxMethod]
    public string ChineseCap(string chrstr)
    {
        string Car = PubClass.getZJMCode(chrstr);
        if (Car.Length > 10)
        {
            Car = Car.Substring(0, 10);
        }
        return Car;
    }

    /// <summary>
    /// Ignores its argument and reports whether the vip_IdeqTel setting is "1".
    /// </summary>
    [AjaxPro.AjaxMethod]
    public bool vip_IdeqTel(string chrstr)
    {
        bool can_in = PubClass.GetSystemValue("vip_IdeqTel") == "1";
        return can_in;
    }

    /// <summary>
    /// 会员ID与会员卡号同时存在返回1
    /// </summary>
    /// <param name="card_id"></param>
    /// <param name="card_no"></param>
    /// <returns></returns>
    [AjaxPro.AjaxMethod]
    public string CardNoSame(string card_id, string card_no)
    {
        // Returns the string flags "1" and "0" to the client, mapped from the business layer's
        // bool.
        if (!_objVipInfoBll.CardNoSame(card_id, card_no))
        {
            return "0";
        }
        return "1";
    }

    [AjaxPro.AjaxMethod]
    public string GetTradeVersion()
    {
        // Returns TradeVersions trimmed, the same form most of the server-side checks compare
        // against.
        var tradeVersion = PubClass.GetSystemValue("TradeVersions").Trim();
        return tradeVersion;
    }
    #endregion

    #region "页面控件"

    #region < 按钮 >

    /// <summary>
    /// btnSave_Click
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void btnSave_Click(object sender, EventArgs e)
    {
        //检测会员的详细地址是否为空
        if (string.IsNullOrEmpty(this.txtVipAdd.Text.Trim())
    && PubClass.GetSystemValue("TradeVersions").Trim() == "M")
        {
            // Checks before the first write: setting-driven rules, then the model, field values
            // and the referrer, and finally insert or update. Each failed check shows an alert and
            // returns. For trade version "M" the detailed address is required first.
            Alert("会员详细地址为空，请重新输入", this.Page);
            return;
        }
        // hidISSave is cleared here and set to "1" only after a successful save. btnClose_Click
        // uses it to decide whether to call parent.ExecFun before closing.
        hidISSave.Text = "";

        // Duplicate mobile numbers are rejected only when can_vip_tel_same is "1" and a mobile is
        // entered. TelSame receives the current card ID together with the number.
        if (PubClass.GetSystemValue("can_vip_tel_same", "0") == "1"
            && mobile.Text.Trim() != ""
            && _objVipInfoBll.TelSame(card_id.Text.Trim(), mobile.Text.Trim()))
        {
            Alert("保存失败：会员手机号不允许重复！可以在[会员管理]->[业务设置]中关闭此设置.", this.Page);
            return;
        }
        if (PubClass.GetSystemValue("must_vip_tel_in", "0") == "1" && mobile.Text.Trim() == "")
        {
            Alert("手机不允许为空,可以在[会员管理]->[业务设置]中关闭此设置！", this.Page);
            return;
        }
        if (PubClass.GetSystemValue("must_vip_bhd_in", "0") == "1" && birthday.Text.Trim() == "")
        {
            Alert("生日不允许为空,可以在[会员管理]->[业务设置]中关闭此设置！", this.Page);
            return;
        }
        // Same pattern for the other ID number, controlled by can_vip_social_same.
        if (!string.IsNullOrEmpty(this.social_id.Text.Trim()) &&
                PubClass.GetSystemValue("can_vip_social_same", "0").Equals("1") &&
                _objVipInfoBll.ExistsSocialID(this.card_id.Text.Trim(), this.social_id.Text.Trim()))
        {
            Alert("保存失败：会员其它ID号不允许重复！可以在[会员管理]->[业务设置]中关闭此设置.", this.Page);
            return;
        }
        // A non-empty father card must exist. The self-reference check sits in the else branch, so
        // it also runs when the father card is empty, where it can only match an empty card ID.
        String fatherCardId = this.father_card.Text.Trim();
        if (!String.IsNullOrEmpty(fatherCardId) && !_objVipInfoBll.Exists(fatherCardId))
        {
            Alert(String.Format("保存失败：父卡ID[{0}]不存在！", fatherCardId), this.Page);
            return;
        }
        else
        {
            if (fatherCardId == this.card_id.Text.Trim())
            {
                Alert("保存失败：父卡不能是会员卡自身！", this.Page);
                return;
            }
        }

        Boolean isOK = false;
        // The model is built from the form here. Baby rows come from Session, not from the baby
        // detail fields, so detail edits not yet committed with btnSaveBaby_Click are not part of
        // this save.
        t_rm_vip_info model = this.ControlToModel();


        if (!String.IsNullOrEmpty(model.sale_id))
        {
            // The salesperson is checked against branch "0000" here, while SetDefault checks the
            // login branch.
            if (!_objVipInfoBll.ExistsSaleID(model.sale_id, "0000"))
            {
                Alert("保存失败：不存在对应营业员或已禁用，请重新输入或选择！", this.Page);
                return;
            }
        }

        if (model.sav_start_date > model.sav_end_date)
        {
            Alert("保存失败：储值有效日期，结束日期不能小于开始日期！", this.Page);
            return;
        }
        if (model.vip_start_date > model.vip_end_date)
        {
            Alert("保存失败：积分有效日期，结束日期不能小于开始日期！", this.Page);
            return;
        }
        // Future birthdays are rejected only when TradeVersions equals "A".
        String tradeVersion = PubClass.GetSystemValue("TradeVersions");
        if (tradeVersion == "A")
        {
            if (model.birthday > DateTime.Now)//生日大于当前日期
            {
                Alert("保存失败：生日不能大于当前日期！", this.Page);
                return;
            }
        }


        // The issuing branch box must hold exactly four characters and the branch must exist; an
        // empty box is rejected in the else branch. The issuing operator below gets only the
        // four-character check.
        if (!String.IsNullOrEmpty(this.txtBranchNo.objNo.Text))
        {
            string branchno = this.txtBranchNo.objNo.Text.Trim();
            if (branchno.Length != 4)
            {
                Alert("发卡门店不对，请重新选择！", this.Page);
                return;
            }
            else
            {
                BDBranchInfoBll bdBranchinBll = new BDBranchInfoBll();

                if (!bdBranchinBll.Exists(branchno))
                {
                    Alert("发卡门店不存在，请重新选择！", this.Page);
                    return;
                }
            }
        }
        else
        {
            string newbranchno = this.txtBranchNo.objNo.Text.Trim();
            if (string.IsNullOrEmpty(newbranchno))
            {
                Alert("发卡门店不能为空，请选择！", this.Page);
                return;
            }

        }


        if (!String.IsNullOrEmpty(this.ucOperman.objNo.Text))
        {
            string operid = this.ucOperman.objNo.Text.Trim();

            if (operid.Length != 4)
            {
                Alert("发卡人不对，请重新选择！", this.Page);
                return;
            }
        }
        else
        {
            string newoperid = this.ucOperman.objNo.Text.Trim();
            if (string.IsNullOrEmpty(newoperid))
            {
                Alert("发卡人不能为空，请选择！", this.Page);
                return;
            }
        }
        // For a birthday marked lunar (bth_flag "1"), the entered date is passed to
        // ChineseCalendar as lunar parts. A ChineseCalendarException rejects it, with the month
        // and day shown in the alert. DateTime.MinValue is skipped.
        if (!string.IsNullOrEmpty(model.bth_flag) && model.bth_flag.Trim() == "1")
        {
            if (model.birthday != null)
            {
                DateTime dt = (DateTime)model.birthday;
                bool b = true;
                if (dt > DateTime.MinValue)
                {
                    try
                    {
                        var cc = new ChineseCalendar(dt.Year, dt.Month, dt.Day, false);
                        if (cc.Date.Day > 31)
                        {
                            b = false;
                        }
                    }
                    catch (ChineseCalendarException)
                    {
                        b = false;
                    }
                    if (!b)
                    {
                        Alert(String.Format( "保存失败：您把公历设置为农历，月份{0}中没有{1}日，请检查！",dt.Month,dt.Day), this.Page);
                        return;
                    }
                }

            }
        }

        #region 校验推荐人


        // The filter scopes GetVipInfo by the operator's login context: area, branch, trade type
        // and salesperson. Referrer checks run only when the lookup finds nothing or the found
        // card has an empty referrer_id, so an existing referrer is not checked again.
        var filter = new Dictionary<string, string>();
        filter.Add("card_id", model.card_id);
        filter.Add("isAreaLogin", GVar.IsAreaOper.ToString());
        filter.Add("vipManageByArea", this.VipManageByArea);
        filter.Add("isVipOnly", GVar.IsVipOnly);
        filter.Add("currentBranchTradeType", GVar.TradeType);
        filter.Add("loginBranchNo", GVar.LoginBranchNo);
        filter.Add("areaNo", GVar.CBranchAearNo);
        filter.Add("oper_id", GVar.OperId);
        filter.Add("sale_flag", GVar.Sale_flag.ToString());
        filter.Add("sale_id", GVar.Sale_id);
        t_rm_vip_info ovipModel = _objVipInfoBll.GetVipInfo(filter);
        if (ovipModel == null || ovipModel.referrer_id.TryStr() == string.Empty)
        {
            string referrerId = referrerId = txtReferrerId.objNo.Text.Trim();
            // A typed referrer must exist and must differ from the card being saved.
            if (!String.IsNullOrEmpty(referrerId) && !_objVipInfoBll.Exists(referrerId))
            {
                Alert(String.Format("保存失败：推荐人卡ID[{0}]不存在！", referrerId), this.Page);
                return;
            }
            else
            {
                if (referrerId == this.card_id.Text.Trim())
                {
                    Alert("保存失败：推荐人卡ID不能是会员卡自身！", this.Page);
                    return;
                }
            }
            //校验推荐人有效性
            filter = new Dictionary<string, string>();
            // The referrer is fetched with the same scoping filter. When found it must have a card
            // type name, a card_status of "0" and a savings validity window containing now; a
            // referrer not found under this filter passes.
            filter.Add("card_id", referrerId.Trim());
            filter.Add("isAreaLogin", GVar.IsAreaOper.ToString());
            filter.Add("vipManageByArea", this.VipManageByArea);
            filter.Add("isVipOnly", GVar.IsVipOnly);
            filter.Add("currentBranchTradeType", GVar.TradeType);
            filter.Add("loginBranchNo", GVar.LoginBranchNo);
            filter.Add("areaNo", GVar.CBranchAearNo);
            filter.Add("oper_id", GVar.OperId);
            filter.Add("sale_flag", GVar.Sale_flag.ToString());
            filter.Add("sale_id", GVar.Sale_id);
            var refVipModel = _objVipInfoBll.GetVipInfo(filter);
            if (refVipModel != null)
            {
                if (string.IsNullOrEmpty(refVipModel.Type_Name))
                {
                    RegisterJs2("SHOW", "alert('此卡卡类别不存在，不能设为推荐人！')", Page);
                    txtReferrerId.Focus();
                    return;
                }
                else if (refVipModel.card_status != "0")
                {
                    RegisterJs2("SHOW6", "alert('会员卡状态不正常，不能设为推荐人！')", Page);
                    txtReferrerId.Focus();
                    return;
                }
                else if (refVipModel.sav_start_date > DateTime.Now
                             || refVipModel.sav_end_date < DateTime.Now)
                {
                    RegisterJs2("SHOW6", "alert('会员卡已过期，不能设为推荐人！')", Page);
                    txtReferrerId.Focus();
                    return;
                }
            }
        }
        #endregion

        #region 新建
        // New record: the card ID must not exist in any branch, since ExistsBranch returns the
        // branch that holds it or an empty string. The member row is inserted first, then health
        // info, baby rows, area and tags, each keyed by the card ID.
        if (OperType == (int)SheetState.CreateNew)
        {
            //判断是否存在相同的会员ID
            string branch = _objVipInfoBll.ExistsBranch(this.card_id.Text.Trim());

            if (branch != "")
            {
                Alert(string.Format("保存失败：会员ID[{0}]重复，该ID已存在分店"
                    + branch + "中！", this.card_id.Text.Trim()), this.Page);
                return;
            }

            Int32 result = _objVipInfoBll.Insert(model);

            if (PubClass.GetSystemValue("vip_HealthInfo_show", "0") == "1")
            {
                t_rm_vip_info vipHealthModel = this.ControlToHealthInfoModel();

                _objvhInfoBll.Insert(vipHealthModel);
            }

            #region 孕婴特性新增

            tradeVersion = PubClass.GetSystemValue("TradeVersions").Trim();

            string errStr = "";

            // Every Session baby row is validated before SaveMombabyListSpecInfo writes the list.
            // On failure errStr receives the business layer's message.
            foreach (var dr in model.MombabySpecial)
            {
                if (!this.ValidBabyInfo(dr))
                {
                    return;
                }
            }
            if (!_objVipInfoBll.SaveMombabyListSpecInfo(model.card_id, model.MombabySpecial, ref errStr))
            {
                BasePage.Alert(String.Format("保存失败！错误信息：{0}", errStr), this.Page);
                return;
            }
            #endregion
            // AddOrUpdateVipAreaInfo deletes any area row when the picker is empty and upserts it
            // otherwise.
            if (tradeVersion == "M")
            {
                var isSaved = this.AddOrUpdateVipAreaInfo(model.card_id, AreaId.objNo.Text.Trim());
                if (!isSaved)
                {
                    BasePage.Alert(String.Format("保存失败！错误信息：{0}", "保存会员区域信息失败，请重试!"), this.Page);
                    return;
                }
            }

            // The tag result is not checked here. isOK depends only on Insert returning a positive
            // count.
            this.SaveVipLabel(model.card_id);

            isOK = result > 0 ? true : false;
        }
        #endregion
        #region 编辑
        else
        {
            // Edit: the stored record is read before the update, so CreateModifyLog can compare
            // name and mobile and the permission check can compare sale IDs.
            var cuser = _objOperatorBll.SelectOperatorById(BasePage.GVar.OperId.ToString().Trim());
            var oriModel = this._objVipInfoBll.GetVipInfoByCardIDNO(model.card_id);
            var modelLog = CreateModifyLog(model, oriModel);

            if (cuser != null)
            {
                // Operators whose Member_salesperson column is "0" or empty may save only when the
                // salesperson is unchanged. Null and empty sale IDs count as equal.
                if (cuser.Rows[0]["Member_salesperson"].ToString() == "0"
                    || string.IsNullOrEmpty((cuser.Rows[0]["Member_salesperson"] ?? "").ToString()))
                {
                    if ((oriModel.sale_id ?? "") != (model.sale_id ?? ""))
                    {
                        Alert("该用户没有修改会员营业员的权限，如想开启，请到【用户管理】内增加此用户权限", this.Page);
                        return;
                    }
                }
            }

            tradeVersion = PubClass.GetSystemValue("TradeVersions").Trim();

            // In trade version "M" the area may be cleared only while CanDelete2 returns true for
            // the card.
            if (tradeVersion == "M" && string.IsNullOrEmpty(this.AreaId.objNo.Text) && _objVipInfoBll.CanDelete2(model.card_id)==false)
            {
                Alert(String.Format("会员卡[{0}]已有订奶业务发生，区域不能为空!", model.card_id), this.Page);
                return;
            }

            // isOK reflects only UpdateVipInfo. The tag, health, baby and area saves that follow
            // can still stop the handler with their own alerts.
            isOK = _objVipInfoBll.UpdateVipInfo(model);

            this.SaveVipLabel(model.card_id);

            #region 健康信息编辑

            if (PubClass.GetSystemValue("vip_HealthInfo_show", "0") == "1")
            {
                t_rm_vip_info vipHealthModel = this.ControlToHealthInfoModel();

                #region 判定是已经存在

                // Health info is upserted: it is updated when a row for the card exists and
                // inserted otherwise.
                if (_objvhInfoBll.Exists(vipHealthModel.card_id))
                {
                    _objvhInfoBll.Update(vipHealthModel);
                }
                else
                {
                    _objvhInfoBll.Insert(vipHealthModel);
                }

                #endregion
            }

            #endregion
            #region 孕婴特性编辑
            tradeVersion = PubClass.GetSystemValue("TradeVersions").Trim();
            string errStr = "";
            foreach (var dr in model.MombabySpecial)
            {
                if (!this.ValidBabyInfo(dr))
                {
                    return;
                }
            }

            if (!_objVipInfoBll.SaveMombabyListSpecInfo(model.card_id, model.MombabySpecial, ref errStr))
            {
                BasePage.Alert(String.Format("保存失败！错误信息：{0}", errStr), this.Page);
                return;
            }
            #endregion

            if (tradeVersion == "M")
            {
                var isSaved = this.AddOrUpdateVipAreaInfo(model.card_id, this.AreaId.objNo.Text.Trim());
                if (!isSaved)
                {
                    BasePage.Alert(String.Format("保存失败！错误信息：{0}", "保存会员区域信息失败，请重试!"), this.Page);
                    return;
                }
            }

            // One operation log entry per changed field, written only after a successful update.
            if (isOK && modelLog != null && modelLog.Count > 0)
            {
                foreach (KeyValuePair<string, string> kvp in modelLog)
                {
                    PubClass.GetOperLog("会员档案", kvp.Key, "U", kvp.Value, "t_rm_vip_info", "后台数据库日志");
                }
            }
        }
        #endregion

        if (isOK)
        {
            // After success the page switches to Modify mode for the saved card. The age is
            // recalculated with the same month rule as setDate, the modifier fields are refreshed,
            // and ControlState applies the Modify locks.
            this.ViewState["OperType"] = Convert.ToInt16(SheetState.Modify);
            this.ViewState["CardID"] = card_id.Text.Trim();
            this.ViewState["TypeID"] = this.TypeID;
            if (birthday.Text != null && birthday.Text.Trim() != "")
            {
                DateTime bir = default(DateTime);
                DateTime.TryParse(birthday.Text, out bir);

                int month;
                if (DateTime.Now.Month - model.birthday.Value.Month >= 0)
                {
                    if (DateTime.Now.Month - model.birthday.Value.Month == 0 && DateTime.Now.Day - model.birthday.Value.Day < 0)
                    {
                        month = -1;
                    }
                    else
                    {
                        month = 0;
                    }
                }
                else
                {
                    month = -1;
                }

                txtage.Text = (DateTime.Now.Year - bir.Year + month).ToString();
            }
            // model.modify_oper holds the current operator, stamped in ControlToModel.
            modify_name.Text = GetOperName(model.modify_oper.Trim());
            modify_date.Text = PubClass.FormatDate(System.DateTime.Now);
            ControlState(OperType);
            this.hidISSave.Text = "1";
            Alert("保存成功!", this.Page);
            // Clearing hidFormChanged marks the form as saved for client script.
            hidFormChanged.Text = "";
            RegisterJs("TabShowDiv('divBlock1','btnBaseInfo');", this.Page);
        }
        else
        {
            Alert("保存失败!", this.Page);
        }
    }
    /// <summary>
    /// 生成修改日志
    /// </summary>
    /// <param name="model"></param>
    /// <param name="oriModel"></param>
    /// <returns></returns>
    private Dictionary<string, string> CreateModifyLog(t_rm_vip_info model, t_rm_vip_info oriModel)
    {
        // Only name and mobile are compared. Each key is a fixed prefix plus the new value and
        // each value is the new value, so at most two entries are produced.
        Dictionary<string, string> modelLog = new Dictionary<string, string>();

        if (model.vip_name != oriModel.vip_name)
        {
            modelLog.Add("姓名：" + model.vip_name, model.vip_name);
        }
        if (model.mobile != oriModel.mobile)
        {
            modelLog.Add("手机号：" + model.mobile, model.mobile);

        }

        return modelLog;
    }

    private bool ValidBabyInfo(t_rm_vip_info_spec_mombaby baby)
    {
        // Checks one baby row. The diaper brand, when given, must exist, and a lunar birthday must
        // be accepted by ChineseCalendar. A birthday after now is rejected when ddlIsBirth
        // currently reads "1"; that check reads the form's dropdown, not the row's BirthFlag, so
        // in the main save every row is judged by the current selection. Returns false after
        // showing an alert.
        if (!string.IsNullOrEmpty(baby.DiaperBrand) && !this._objItemBrandBll.Exists(baby.DiaperBrand))
        {
            Alert("纸尿裤品牌不存在，请重新输入", this.Page);
            return false;
        }
        if (baby.BabyBirthdayLunar != null)
        {
            DateTime dt = (DateTime)baby.BabyBirthdayLunar;
            bool b = true;
            if (dt > DateTime.MinValue)
            {
                try
                {
                    var cc = new ChineseCalendar(dt.Year, dt.Month, dt.Day, false);
                    if (cc.Date.Day > 31)
                    {
                        b = false;
                    }
                }
                catch (ChineseCalendarException cex)
                {
                    b = false;
                    // On a calendar exception both the exception message and the month/day alert
                    // are raised.
                    Alert(cex.Message, this.Page);
                }
                if (!b)
                {
                    Alert(String.Format("保存失败：农历月份{0}中没有{1}日，请检查！", dt.Month, dt.Day), this.Page);
                    return false;
                }
            }

        }
        if (this.ddlIsBirth.SelectedValue.Equals("1") && baby.BabyBirthday > DateTime.Now)
        {
            Alert("宝宝出生日期应在今日或者今日之前", this.Page);
            return false;
        }

        return true;
    }

    /// <summary>
    /// 校验孕婴信息中主要信息是否都已经录入系统
    /// </summary>
    /// <param name="errMsg"></param>
    /// <returns></returns>
    protected bool CheckYfInfo(ref string errMsg)
    {
        // Used by btnSaveBaby_Click when need_yf_in_vip is "1". The mother's name is always
        // required. Unborn ("0") also requires the expected birth date; born requires the
        // birthday, the weight and the baby name. The first missing item sets errMsg and returns
        // false.
        if (string.IsNullOrEmpty(this.txtMotherName.Text))
        {
            errMsg = "【孕妇姓名】必填";
            return false;
        }
        if (this.ddlIsBirth.SelectedValue == "0")
        {
            if (string.IsNullOrEmpty(this.ucPreBirth.Text))
            {
                errMsg = "【预产期】必填";
                return false;
            }
        }
        else
        {
            if (string.IsNullOrEmpty(this.UCBabyBirth.Text) || string.IsNullOrEmpty(this.txtBabyWeight.Text))
            {
                errMsg = "【农历生日】和【宝宝体重】必填";
                return false;
            }
            if (string.IsNullOrEmpty(this.txtBabyName.Text))
            {
                errMsg = "【宝宝姓名】必填";
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// btnInsert_Click
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void btnInsert_Click(object sender, EventArgs e)
    {
        // Switches the page to a new record while keeping TypeID, drops the Session baby list and
        // clears the baby fields. With cbxAdd2 ticked and a card ID present, CopyAdd keeps the
        // other entered data; otherwise ControlState clears everything.
        this.hidISSave.Text = "";
        this.ViewState["OperType"] = Convert.ToInt16(SheetState.CreateNew);
        this.ViewState["CardID"] = "";
        this.ViewState["TypeID"] = this.TypeID;
        this.BindBabyList(null);
        this.ClearBabyInfo();
        if (cbxAdd2.Checked && card_id.Text.Trim() != "")
        {
            this.CopyAdd();
        }
        else
        {
            ControlState(OperType);
        }

        // dealVipIdEqualsTel is appended to onkeyup only if not already there, so repeated clicks
        // do not add it twice.
        if (!card_id.Attributes["onkeyup"].Contains("dealVipIdEqualsTel")
            && PubClass.GetSystemValue("vip_IdeqTel") == "1")
        {
            card_id.Attributes["onkeyup"] = card_id.Attributes["onkeyup"] + "dealVipIdEqualsTel();";
        }
        RegisterJs("TabShowDiv('divBlock1','btnBaseInfo');", this.Page);
        RegisterJs2("InitFileds", "initFiledsAdd();", this.Page);
    }

    /// <summary>
    /// 复制新增
    /// </summary>
    private void CopyAdd()
    {
        //会员图片
        upLoadImg.SetImage("");
        // Leaves names, contacts and the other tabs as entered. Only the image, card ID, card
        // number, counters, balances, password, issuer and modifier are reset, and the branch and
        // operator locks are applied as in CreateNew.
        this.btnUp.Enabled = false;
        this.btnDown.Enabled = false;
        card_id.Enabled = true;
        card_id.Text = "";
        card_no.Text = "";

        #region 卡类型
        Decimal cardType_Limt = new Decimal(99999);
        string cardType = this.card_type.SelectedValue;
        cardType_Limt = this.cardType_Limt(cardType);
        use_num.Text = cardType_Limt.ToString(GVar.NumberFormat); ;

        save_amt.Text = System.Convert.ToDecimal(0).ToString(GVar.AmountFormat);
        residual_amt.Text = System.Convert.ToDecimal(0).ToString(GVar.AmountFormat);
        consum_amt.Text = System.Convert.ToDecimal(0).ToString(GVar.AmountFormat);
        consum_count.Text = System.Convert.ToDecimal(0).ToString(GVar.NumberFormat);

        card_status.SelectedValue = "0";

        use_num.Text = cardType_Limt.ToString(GVar.NumberFormat);
        now_acc_num.Text = Convert.ToDecimal(0).ToString(GVar.NumberFormat);
        acc_num.Text = Convert.ToDecimal(0).ToString(GVar.NumberFormat);
        dec_num.Text = Convert.ToDecimal(0).ToString(GVar.NumberFormat);
        oper_date.Text = PubClass.FormatDate(DateTime.Now);

        pass.Attributes.Add("value", "");
        pass2.Attributes.Add("value", "");
        pass.Text = string.Empty;
        pass2.Text = string.Empty;

        //发卡人
        ucOperman.objNo.Text = BasePage.GVar.OperId;
        ucOperman.objTextShow.Text = GetOperName(BasePage.GVar.OperId);

        //修改人与修改时间
        modify_name.Text = "";
        modify_date.Text = "";

        //发卡门店是否可以修改
        if (PubClass.GetSystemValue("vip_change_branch").Trim() != "1")
        {
            txtBranchNo.objNo.Enabled = false;
            txtBranchNo.objImage.Disabled = true;
            txtBranchNo.objTextShow.Enabled = false;
            txtBranchNo.ctlEnabled = false;
        }
        //发卡人是否可以修改
        if (PubClass.GetSystemValue("vip_change_oper").Trim() != "1")
        {
            ucOperman.ctlEnabled = false;
        }

        #endregion
    }

    protected override void OnPreRender(EventArgs args)
    {
        // Runs after all event handlers, so whatever pass.Text and pass2.Text hold at that point
        // is written into the value attribute of the rendered boxes.
        base.OnPreRender(args);

        pass.Attributes["value"] = pass.Text;
        pass2.Attributes["value"] = pass2.Text;
    }

    /// <summary>
    /// btnClose_Click
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void btnClose_Click(object sender, EventArgs e)
    {
        // A "1" in hidISSave means a save succeeded during this page's life, so the parent's
        // ExecFun runs before parent.close.
        if (hidISSave.Text == "1")
        {
            ScriptManager.RegisterStartupScript(this.Page, this.GetType(), "SHOW", "<script> parent.ExecFun();parent.close();</script>", false);
        }
        else
        {
            ScriptManager.RegisterStartupScript(this.Page, this.GetType(), "SHOW", "<script>parent.close();</script>", false);
        }
    }

    #endregion

    #region < 上一条，下一条 >

    /// <summary>
    /// btnUpDown_Click 上一条/下一条
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void btnUpDown_Click(object sender, EventArgs e)
    {
        // Moves to the previous or next member in the list DataTable stored in Session under
        // "VipInfo"; without it nothing happens. The first column is read as an integer position:
        // 1 means the very first member and the gvCount query value the last. At the first or last
        // row of the table, client script gvNext is asked to load the neighbouring page instead.
        this.hidBtnState.Text = "";
        DataTable dt = Session["VipInfo"] as DataTable;
        if (dt == null)
        {
            return;
        }
        RegisterJs2("fillCheckBox2", "funcInitVipLabelCheckBoxes()", this.Page);

        // The column whose name lowercases to card_id becomes the primary key. Rows.Find needs
        // that key to locate the card held in hidCardID.
        DataColumn[] primaryColumn = new DataColumn[1];
        foreach (DataColumn column in dt.Columns)
        {
            if (column.ColumnName.ToLower() == "card_id")
            {
                primaryColumn[0] = column;
                break;
            }
        }
        dt.PrimaryKey = primaryColumn;
        #region 判断会员查询总条数

        if (!hidCardID.Text.Trim().Equals(string.Empty))
        {
            DataRow dr = dt.Rows.Find(hidCardID.Text.Trim());

            //是否是主键里面的数据
            Int32 cardId;//当前条目的索引ID
            Int32 index;//当前条目的排行索引
            // When the current card is not in the table, the up button uses the last row's
            // position and the down button the first row's position.
            if (dr == null)
            {
                #region 不是主键数据，判断按钮事情
                if (sender.Equals(this.btnUp))
                {
                    //按钮为向上按钮
                    cardId = Convert.ToInt32(dt.Rows[dt.Rows.Count - 1][0].ToString());
                    index = dt.Rows.Count;
                }
                else
                {
                    //按钮为下一条按钮
                    cardId = Convert.ToInt32(dt.Rows[0][0].ToString());
                    index = dt.Rows.IndexOf(dr);
                }
                #endregion
            }
            else
            {
                cardId = Convert.ToInt32(dr[0].ToString());
                index = dt.Rows.IndexOf(dr);
            }
            // y is the edge index for the chosen direction: 0 going up and the last row going
            // down. With 20 rows and the current row at index 19, pressing down gives index == y,
            // so gvNext is asked to load the next page; at index 5 it loads row 6.
            Int32 curr = Int32.MinValue;//当前条目调整到下个条目的索引
            string sendDealJS = "";
            string script = "";
            int y = Int32.MinValue;//总控制

            //判断按钮的情况，并且判断条目查询出来的值大于当前GV里面的值
            if (sender.Equals(this.btnUp))
            {
                sendDealJS = "该会员已是当前页第一条会员,是否加载上一页会员？\\r\\n加载后请重新点击上一条进行操作";
                y = 0;
                script = "btnUp";
                curr = index - 1;
            }
            else
            {
                sendDealJS = "该会员已是当前页最后一条会员,是否加载下一页会员？\\r\\n加载后请重新点击下一条进行操作";
                y = dt.Rows.Count - 1;
                script = "btnDown";
                curr = index + 1;
            }
            //支持跨页上一条下一条
            if (cardId == 1 && sender.Equals(this.btnUp))
            {
                //提示已经是第一条数据
                BasePage.Alert("当前会员已经是第一页的第一条!", this.Page);
                RegisterJs2("InitFiledsForUpDown", "initFiledsAdd();", this.Page);
                return;
            }
            if (cardId == Convert.ToInt32(Request.QueryString["gvCount"]) && sender.Equals(this.btnDown))
            {
                //提示已经是最后一条数据
                BasePage.Alert("当前会员已经是最后一页的最后一条!", this.Page);
                RegisterJs2("InitFiledsForUpDown", "initFiledsAdd();", this.Page);
                return;
            }
            if (index == y)
            {
                RegisterJs("gvNext('" + sendDealJS + "','" + script + "');", this.Page);
            }
            else
            {
                // The chosen row becomes the current card and is loaded with setDate. The picker
                // display texts are then rebuilt as "[number]name", because setDate sets only
                // number and name.
                DataRow dr2 = dt.Rows[curr];
                this.hidCardID.Text = dr2["card_id"].ToString();
                setDate(dr2["card_id"].ToString());

                RegisterJs2("checkCheckBox2", "funcInitCheckTheLabel()", this.Page);

                if (PubClass.GetSystemValue("TradeVersions").Trim() == "M")
                {
                    this.AreaId.objTextShow.Text = string.Empty;
                    if (!string.IsNullOrEmpty(this.AreaId.objNo.Text))
                    {
                        this.AreaId.objTextShow.Text = "[" + this.AreaId.objNo.Text.Trim() + "]" + this.AreaId.objName.Text.Trim();
                    }
                }
                if (!string.IsNullOrEmpty(this.txtBranchNo.objNo.Text))
                {
                    this.txtBranchNo.objTextShow.Text = "[" + this.txtBranchNo.objNo.Text.Trim() + "]" + this.txtBranchNo.objName.Text.Trim();
                }
                if (!string.IsNullOrEmpty(this.ucSaleman.objNo.Text))
                {
                    this.ucSaleman.objTextShow.Text = "[" + this.ucSaleman.objNo.Text.Trim() + "]" + this.ucSaleman.objName.Text.Trim();
                }
                RegisterJs2("InitFiledsForUpDown", "initFiledsAdd();", this.Page);
            }
        }
        #endregion
    }

    #endregion
    #region 控件
    #region 控件相关

    #region <控制实体>
    /// <summary>
    /// 控制实体
    /// </summary>
    /// <returns></returns>
    private t_rm_vip_info ControlToModel()
    {
        // Reads every base-tab control into a new model. Empty numeric and date boxes leave the
        // value unset. Filled dates use DateTime.TryParse, so unparsable text becomes
        // DateTime.MinValue, while filled numbers use decimal.Parse and throw on bad text. Modify
        // date and operator are stamped with now and the current operator.
        t_rm_vip_info model = new t_rm_vip_info();
        model.card_id = card_id.Text.Trim();
        model.card_no = card_no.Text.Trim();
        model.card_type = card_type.SelectedValue;
        model.vip_name = vip_name.Text.Trim();
        model.vip_sex = vip_sex.SelectedValue;
        model.vip_tel = vip_tel.Text.Trim();
        model.vip_zjm = this.txtZJM.Text.Trim();
        model.mobile = mobile.Text.Trim();
        model.vip_email = vip_email.Text.Trim();
        model.social_id = this.social_id.Text.Trim();
        model.bth_flag = bth_flag.Text.Trim();
        if (birthday.Text != "")
        {
            DateTime bir = default(DateTime);
            DateTime.TryParse(birthday.Text, out bir);
            model.birthday = bir;
        }
        model.vip_add1 = txtage.Text.Trim();
        model.vip_zip = vip_zip.Text.Trim();
        if (vip_tax.Text.Trim() != "")
        {
            model.vip_tax = decimal.Parse(vip_tax.Text.Trim());
        }
        if (txtCreditAmt.Text.Trim() != "")
        {
            model.vip_creditamt = decimal.Parse(txtCreditAmt.Text.Trim());
        }
        if (vip_start_date.Text != "")
        {
            DateTime bir = default(DateTime);
            DateTime.TryParse(vip_start_date.Text, out bir);
            model.vip_start_date = bir;
        }
        if (vip_end_date.Text != "")
        {
            DateTime bir = default(DateTime);
            DateTime.TryParse(vip_end_date.Text, out bir);
            model.vip_end_date = bir;
        }
        if (use_num.Text.Trim() != "")
        {
            model.use_num = (int)Convert.ToDecimal(use_num.Text.Trim());
        }
        if (save_amt.Text.Trim() != "")
        {
            model.save_amt = decimal.Parse(save_amt.Text.Trim());
        }

        // residual_amt is converted without an empty check, so the box must hold a number.
        // ControlState, CopyAdd and setDate all fill it with at least zero.
        decimal residualAmt = Convert.ToDecimal(this.residual_amt.Text.Trim());
        model.residual_amt = _objVipInfoBll.Encrypt(residualAmt.ToString());

        if (consum_amt.Text.Trim() != "")
        {
            model.consum_amt = decimal.Parse(consum_amt.Text.Trim());
        }
        if (consum_count.Text.Trim() != "")
        {
            model.consum_count = (int)Convert.ToDecimal(consum_count.Text.Trim());
        }
        model.card_status = card_status.Text.Trim();

        if (now_acc_num.Text.Trim() != "")
        {
            model.now_acc_num = decimal.Parse(now_acc_num.Text.Trim());
        }
        if (acc_num.Text.Trim() != "")
        {
            model.acc_num = decimal.Parse(acc_num.Text.Trim());
        }
        if (dec_num.Text.Trim() != "")
        {
            model.dec_num = decimal.Parse(dec_num.Text.Trim());
        }
        // An empty issuing branch falls back to the login branch in the model, but btnSave_Click
        // still rejects an empty branch box before saving.
        if (this.txtBranchNo.objNo.Text.Trim() == "")
        {
            //发卡门店为空则自动为当前门店
            model.branch_no = BasePage.GVar.LoginBranchNo;
        }
        else
        {
            model.branch_no = this.txtBranchNo.objNo.Text.Trim();
        }
        //发卡日期
        DateTime odate = System.DateTime.Now;
        DateTime.TryParse(oper_date.Text.Trim(), out odate);
        model.oper_date = odate;
        if (pass.Text.Trim() != "")
        {
            model.pass = pass.Text.Trim();
        }
        model.father_card = father_card.Text.Trim();
        if (ucSaleman.objNo.Text.Trim() != "")
        {
            model.sale_id = ucSaleman.objNo.Text.Trim();
        }
        model.item_amt = null;
        model.source_card_id = "";
        model.marriage = this.marriage.SelectedValue;
        model.homeplace = this.homeplace.Text.Trim();
        model.reg_place = this.reg_place.Text.Trim();
        model.live_place = this.live_place.Text.Trim();
        model.degree = this.degree.Text.Trim();
        model.company = this.company.Text.Trim();
        // The detailed address is cut by SIString.GetString with a limit of 80.
        model.vip_add = SIString.GetString(txtVipAdd.Text.Trim(), 80);
        model.duty = "";
        model.salary_level = salary_level.SelectedValue;
        model.nation = this.nation.SelectedValue;
        if (this.height.Text.Trim() != "")
        {
            model.height = decimal.Parse(this.height.Text.Trim());
        }
        if (this.weight.Text.Trim() != "")
        {
            model.weight = decimal.Parse(this.weight.Text.Trim());
        }
        model.blood_type = this.blood_type.Text.Trim();
        model.favor = this.favor.Text.Trim();
        model.vip_credentials = (vip_credentials.SelectedValue).Trim();
        model.vip_work = this.rblwork.SelectedValue;
        model.vip_intent = vip_intent.SelectedValue;

        model.photo = this.upLoadImg.imgUrl;
        model.picture_type = "";
        model.memo = this.memo.Text.Trim();

        model.annex_property1 = this.txtProCode1.objNo.Text.Trim();
        model.annex_property2 = this.txtProCode2.objNo.Text.Trim();
        model.annex_property3 = this.txtProCode3.objNo.Text.Trim();
        model.annex_property4 = this.txtProCode4.objNo.Text.Trim();
        model.annex_property5 = this.txtProCode5.objNo.Text.Trim();
        model.annex_property6 = this.txtProCode6.objNo.Text.Trim();
        model.annex_property7 = this.txtProCode7.objNo.Text.Trim();
        model.annex_property8 = this.txtProCode8.objNo.Text.Trim();
        model.annex_property9 = this.txtProCode9.objNo.Text.Trim();
        model.annex_property10 = this.txtProCode10.objNo.Text.Trim();

        if (this.txtProDate1.Text.Trim() != "")
        {
            model.vip_spec_date1 = Convert.ToDateTime(this.txtProDate1.Text.Trim());
        }
        if (this.txtProDate2.Text.Trim() != "")
        {
            model.vip_spec_date2 = Convert.ToDateTime(this.txtProDate2.Text.Trim());
        }
        if (this.txtProDate3.Text.Trim() != "")
        {
            model.vip_spec_date3 = Convert.ToDateTime(this.txtProDate3.Text.Trim());
        }
        if (sav_start_date.Text != "")
        {
            DateTime bir = default(DateTime);
            DateTime.TryParse(sav_start_date.Text, out bir);
            model.sav_start_date = bir;
        }
        if (sav_end_date.Text != "")
        {
            DateTime bir = default(DateTime);
            DateTime.TryParse(sav_end_date.Text, out bir);
            model.sav_end_date = bir;
        }
        model.oper_id = ucOperman.objNo.Text;
        model.modify_date = DateTime.Now;
        model.modify_oper = GVar.OperId;
        model.com_flag = "";

        //妆品信息
        model.hz_pfwt = this.radHZpfwt.SelectedValue;
        if (this.ucHZDate.Text != "")
        {
            DateTime bir = default(DateTime);
            DateTime.TryParse(this.ucHZDate.Text, out bir);
            model.hz_date = bir;
        }
        model.hz_memo = this.txtHZMemo.Text.Trim();
        // Ticked boxes are joined in ascending order with commas: ZZ2 and ZZ4 ticked give "2,4".
        // None ticked gives an empty string, which setDate reads back as no selection.
        string str = "";
        if (this.chkZZ1.Checked)
            str = str + (str != "" ? "," : "") + "1";
        if (this.chkZZ2.Checked)
            str = str + (str != "" ? "," : "") + "2";
        if (this.chkZZ3.Checked)
            str = str + (str != "" ? "," : "") + "3";
        if (this.chkZZ4.Checked)
            str = str + (str != "" ? "," : "") + "4";
        model.hz_zz = str;
        model.hz_qgyy = this.radHZqyy.SelectedValue;
        str = "";
        if (this.chkPFFN1.Checked)
            str = str + (str != "" ? "," : "") + "1";
        if (this.chkPFFN2.Checked)
            str = str + (str != "" ? "," : "") + "2";
        if (this.chkPFFN3.Checked)
            str = str + (str != "" ? "," : "") + "3";
        if (this.chkPFFN4.Checked)
            str = str + (str != "" ? "," : "") + "4";
        if (this.chkPFFN5.Checked)
            str = str + (str != "" ? "," : "") + "5";
        if (this.chkPFFN6.Checked)
            str = str + (str != "" ? "," : "") + "6";
        if (this.chkPFFN7.Checked)
            str = str + (str != "" ? "," : "") + "7";
        if (this.chkPFFN8.Checked)
            str = str + (str != "" ? "," : "") + "8";
        if (this.chkPFFN9.Checked)
            str = str + (str != "" ? "," : "") + "9";
        if (this.chkPFFN10.Checked)
            str = str + (str != "" ? "," : "") + "10";
        model.hz_pffn = str;
        str = "";
        if (this.chkGZSX1.Checked)
            str = str + (str != "" ? "," : "") + "1";
        if (this.chkGZSX2.Checked)
            str = str + (str != "" ? "," : "") + "2";
        if (this.chkGZSX3.Checked)
            str = str + (str != "" ? "," : "") + "3";
        if (this.chkGZSX4.Checked)
            str = str + (str != "" ? "," : "") + "4";
        if (this.chkGZSX5.Checked)
            str = str + (str != "" ? "," : "") + "5";
        model.hz_gzsx = str;

        //孕婴特性
        var tradeVersion = PubClass.GetSystemValue("TradeVersions").Trim();
        // The baby list is the Session list maintained by btnSaveBaby_Click and
        // btnDeleteBaby_Click.
        model.MombabySpecial = this.GetBabyList();
        model.referrer_id = this.txtReferrerId.objNo.Text.Trim();
        model.referrer_name = this.txtReferrerId.objName.Text.Trim();
        return model;
    }

    #endregion
    #region VipSpecialMombaby
    private t_rm_vip_info_spec_mombaby ControlToBabyModel()
    {
        // Builds one baby row from the detail fields. RowIndex and BabyId come from hidden text
        // through TryInt. The birth and expected-birth dates use DateTime.Parse and throw on text
        // that does not parse, while weight falls back to 0 through TryDec.
        var baby = new t_rm_vip_info_spec_mombaby();

        baby.RowIndex = (this.txtRowIndex.Text.TryInt());
        baby.BabyId = (this.txtBabyId.Text.TryInt());
        baby.CardId = (this.card_id.Text.Trim());
        baby.BabyName = (this.txtBabyName.Text.Trim());
        baby.BabyZJM = this.txtBabyZJM.Text.Trim();
        baby.BabySex = (this.rdoBabySex.SelectedValue);
        if (!string.IsNullOrEmpty(this.UCBabyBirth.Text.Trim()))
        {
            baby.BabyBirthday = (DateTime.Parse(this.UCBabyBirth.Text.Trim()));
        }
        if (!string.IsNullOrEmpty(this.UCBabyBirthLunar.Text.Trim()))
        {
            baby.BabyBirthdayLunar = (DateTime.Parse(this.UCBabyBirthLunar.Text.Trim()));
        }
        baby.DiaperBrand = (this.txtDiaperBrand.objNo.Text.Trim());
        baby.FirstMilkBrand = (this.txtFirstMilkBrand.Text.Trim());
        baby.SecondMilkBrand = (this.txtSecondMilkBrand.Text.Trim());
        baby.ThirdMilkBrand = (this.txtThirdMilkBrand.Text.Trim());

        baby.MotherName = (this.txtMotherName.Text.Trim());
        baby.BirthFlag = (this.ddlIsBirth.SelectedValue.ToString().Trim());
        if (!string.IsNullOrEmpty(this.ucPreBirth.Text.Trim()))
        {
            baby.PreBirthDate = (DateTime.Parse(this.ucPreBirth.Text.Trim()));
        }

        baby.BabyWeight = this.txtBabyWeight.Text.TryDec(0);
        baby.DiaperSize = (this.txtDiaperSize.Text.Trim());
        baby.MilkStage = (this.txtMilkStage.Text.Trim());

        return baby;
    }
    #endregion
    #region VipHealthInfo
    /// <summary>
    /// 控制实体--健康信息
    /// </summary>
    /// <returns></returns>
    private t_rm_vip_info ControlToHealthInfoModel()
    {
        // Writes the health tab back into '&'-joined groups in the fixed order SetHealthInfoData
        // reads. Free text inside a group has every '&' removed so it cannot shift the split
        // positions; a value typed as "a&b" is stored as "ab". Flags are "1" or "0". Text fields
        // outside the groups, such as txtJL, are stored as typed, untrimmed.
        t_rm_vip_info model = new t_rm_vip_info();
        model.card_id = card_id.Text.Trim();
        model.Entity_type = dllEntityType.SelectedValue;
        model.Dishn_age = this.txtDishnAge.Text.Trim();
        model.Intro_name = this.txtIntroName.Text.Trim();
        model.Intro_id = this.txtIntroId.Text.Trim();
        model.Intro_phone = this.txtIntroPhone.Text.Trim();
        model.Hbalc = this.txthbalc.Text.Trim();
        model.Lately_case = this.txtBloodSugar1.Text.Trim().Replace("&", "") + "&" +
        this.txtBloodSugar2.Text.Trim().Replace("&", "") + "&" + this.txtBSNum.Text.Trim().Replace("&", "");
        model.Hypertension = (this.chkHypertension.Checked ? "1" : "0") + "&" +
        (this.chekBPNormal.Checked ? "1" : "0") + "&" + this.txtBloodpressure.Text.Trim().Replace("&", "") +
        "&" + this.txtBPNum.Text.Trim().Replace("&", "") + "&" +
        this.txtBPAge.Text.Trim().Replace("&", "") + "&" + this.txthypotensor.Text.Trim().Replace("&", "");
        model.Hyperlipidemia = (this.chkHyperlipidemia.Checked ? "1" : "0") + "&" +
        (this.chekLipidNormal.Checked ? "1" : "0") + "&" + this.txtLipidAge.Text.Trim().Replace("&", "") + "&"
        + this.txtFibrate.Text.Trim().Replace("&", "");
        model.Hepatopathy = (this.chkHepatopathy.Checked ? "1" : "0") + "&" +
        this.txtLiverFun.Text.Trim().Replace("&", "");
        model.Glycuresis = (this.chkGlycuresis.Checked ? "1" : "0") + "&" + (this.chkMGlycuresis.Checked ? "1" : "0") + "&" +
        (this.chkCGlycuresis.Checked ? "1" : "0") + "&" + (this.chkPRO.Checked ? "1" : "0") + "&" +
        this.txtPROValue.Text.Trim().Replace("&", "") + "&" + (this.chkRicim.Checked ? "1" : "0") + "&" +
        this.txtRicimValue.Text.Trim().Replace("&", "");
        model.Now_pharmacy = this.txtNowpharmacy.Text.Trim();
        model.Doctor_guide = this.chkDoctorTrue.Checked ? "1" : "0";
        model.Diet = (this.chkBier.Checked ? "1" : "0") + "&" + this.txtBierNum.Text.Trim().Replace("&", "")
        + "&" + (this.chkAlcohol.Checked ? "1" : "0") + "&" + this.txtAlcoholNum.Text.Trim().Replace("&", "") + "&" +
        (this.chkSmoke.Checked ? "1" : "0") + "&" + this.txtSmokeNum.Text.Trim().Replace("&", "");
        model.Sport = this.txtSportNum.Text.Trim().Replace("&", "") + "&" + this.txtSportWay.Text.Trim().Replace("&", "");
        model.Metabolism = (this.chkWeak.Checked ? "1" : "0") + "&" + this.txtWeakNum.Text.Trim().Replace("&", "")
            + "&" + (this.chkPolyphagia.Checked ? "1" : "0") + "&" + (this.chkPolydipsia.Checked ? "1" : "0") + "&" +
        (this.chkDiuresis.Checked ? "1" : "0") + "&" + (this.chkEmaciation.Checked ? "1" : "0");
        model.Eye_disease = (this.chkEyeDisease.Checked ? "1" : "0") + "&" + (this.chkAningeres.Checked ? "1" : "0")
        + "&" + (this.chkWeep.Checked ? "1" : "0") + "&" + (this.chkDim.Checked ? "1" : "0") + "&" +
        (this.chkFloaters.Checked ? "1" : "0") + "&" + (this.chkHemorrhage.Checked ? "1" : "0") + "&" +
        (this.chkPhotophoby.Checked ? "1" : "0") + "&" + (this.chkBlindness.Checked ? "1" : "0");
        model.Vessel_disease = (this.chkHandCold.Checked ? "1" : "0") + "&" +
        (this.chkFootCold.Checked ? "1" : "0") + "&" + (this.chkDiabeticFoot.Checked ? "1" : "0") + "&" +
        (this.chiHeartDisease.Checked ? "1" : "0") + "&" + this.txtHDAage.Text.Trim().Replace("&", "") + "&" +
        (this.chkCerebrovascular.Checked ? "1" : "0") + "&" + this.txtCereAage.Text.Trim().Replace("&", "");
        model.Nerve_disease = (this.chkInsomnia.Checked ? "1" : "0") + "&" + (this.chkDiarrhea.Checked ? "1" : "0") +
        "&" + (this.chkAstriction.Checked ? "1" : "0") + "&" + (this.chkDAReplace.Checked ? "1" : "0") + "&" +
        (this.chkHeartRate.Checked ? "1" : "0");
        model.Immune = (this.chkCold.Checked ? "1" : "0") + "&" + this.txtColdAage.Text.Trim().Replace("&", "") +
        "&" + (this.chkImmune.Checked ? "1" : "0");
        model.Synthesis = (this.chkPruritus.Checked ? "1" : "0") + "&" + (this.chkBlister.Checked ? "1" : "0")
        + "&" + (this.chkTinnitus.Checked ? "1" : "0") + "&" + (this.chkGastralgia.Checked ? "1" : "0");
        model.Jl = this.txtJL.Text;
        model.By_product = this.txtByProduct.Text;
        model.Physical_truth = this.txtPhysicalTruth.Text;
        model.Other_case = this.txtOtherRecord.Text;
        model.Condition_describe = this.txtOtherDescribe.Text;
        model.Is_returnvisit = this.chikTeturnvisitTrue.Checked ? "1" : "0";
        return model;
    }
    #endregion
    #region CardExpr
    /// <summary>
    /// 计算卡可用次数
    /// </summary>
    /// <param name="strCardType"></param>
    /// <returns></returns>
    protected decimal cardType_Limt(string strCardType)
    {
        // Returns 99999 when no type is given or no row is found. When a row is found,
        // Decimal.TryParse replaces the value: a limit_times of "10" gives 10, but text that does
        // not parse, such as an empty column, gives 0 rather than 99999.
        Decimal cardType_Limt = new Decimal(99999);
        if (!string.IsNullOrEmpty(strCardType))
        {
            DataTable dt = _objVipTypeBll.GetVipTypeById(strCardType);
            if (dt != null && dt.Rows.Count > 0)
            {
                Decimal.TryParse(dt.Rows[0]["limit_times"].ToString(), out cardType_Limt);
            }
        }
        return cardType_Limt;
    }
    /// <summary>
    /// 更改类型
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public void cardtype_SelectIndexChanged(object sender, EventArgs e)
    {
        try
        {
            // Refreshes use_num for the newly chosen type. The catch rethrows the caught
            // exception.
            Decimal cardType_Limt = new Decimal(99999);
            string cardType = this.card_type.SelectedValue;
            cardType_Limt = this.cardType_Limt(cardType);
            use_num.Text = cardType_Limt.ToString(GVar.NumberFormat);
        }
        catch (Exception ex)
        {
            throw (ex);
        }
    }
    #endregion

    #endregion

    #region <GetOperName>
    /// <summary>
    /// 根据员工号找到员工
    /// 名称
    /// </summary>
    /// <param name="oper_id">员工号</param>
    /// <returns>员工名称</returns>
    public string GetOperName(string oper_id)
    {
        // Returns the trimmed oper_name of the first matching row, or the ID itself when nothing
        // is found.
        SYSOperatorBll spinfo = new SYSOperatorBll();
        DataTable dt = spinfo.SelectOperatorById(oper_id);
        string operName = oper_id;
        if (dt != null && dt.Rows.Count > 0)
        {
            operName = dt.Rows[0]["oper_name"].ToString().Trim();
        }
        return operName;
    }
    #endregion
    #region<卡详细信息隐藏域数值改变事件>
    protected void SocialId_TextChanged(object sender, EventArgs e)
    {
        // Derives birthday and age from an ID number of 15 or 18 characters when credential type
        // "1" is selected. A 15-character number gives "19" plus characters 6-7 as the year, 8-9
        // as the month and 10-11 as the day; an 18-character number uses characters 6-9, 10-11 and
        // 12-13. Years outside 1930 to 2100 stop with an alert, and an unparsable date is ignored.
        TextBox m_TextBox = sender as TextBox;
        string socialID = m_TextBox.Text.Trim();
        if (socialID.Length == 15 || socialID.Length == 18)
        {
            if (m_TextBox != null)
            {
                //证件类别
                if (vip_credentials.SelectedValue == "1")
                {

                    string new_birthday = string.Empty;
                    DateTime birthday = DateTime.Now;
                    if (socialID.Length == 15)
                    {
                        new_birthday = "19" + socialID.Substring(6, 2) + "-" + socialID.Substring(8, 2) + "-" +
                        socialID.Substring(10, 2);
                    }
                    else
                    {
                        new_birthday = socialID.Substring(6, 4) + "-" + socialID.Substring(10, 2) + "-" + socialID.Substring(12, 2);
                    }
                    if (1930 > new_birthday.Substring(0, 4).TryInt() || new_birthday.Substring(0, 4).TryInt() > 2100)
                    {
                        Alert("其它ID号错误，无法自动计算生日和年龄！", Page);
                        return;
                    }
                    if (DateTime.TryParse(new_birthday, out birthday))
                    {
                        birthday = Convert.ToDateTime(new_birthday);
                        this.birthday.Text = PubClass.FormatDate(birthday);
                        int month;
                        if (DateTime.Now.Month - birthday.Month >= 0)
                        {
                            if (DateTime.Now.Month - birthday.Month == 0 && DateTime.Now.Day - birthday.Day < 0)
                            {
                                month = -1;
                            }
                            else
                            {
                                month = 0;
                            }
                        }
                        else
                        {
                            month = -1;
                        }
                        this.txtage.Text = (DateTime.Now.Year - birthday.Year + month).ToString();
                    }
                }

            }
        }
    }
    #endregion
    #region<CardinsDropDownList事件>
    #region<设置会员证件类型绑定控件数据源>
    /// <summary>
    /// 
    /// </summary>
    /// <param name="selectrows"></param>
    /// <param name="currentSelect"></param>
    private void BindType2(DataView selectrows, GridView currentSelect)
    {
        // Binds only when the view is non-null and has a RowFilter; otherwise the grid keeps its
        // previous data.
        if (selectrows == null || selectrows.RowFilter.Length == 0)
            return;
        //绑定GV控件
        currentSelect.DataSource = selectrows;
        currentSelect.DataBind();
    }
    #endregion
    #endregion

    #region<设置会员个性特征项目信息颜色>
    /// <summary>
    /// 设置会员个性特征项目信息颜色
    /// </summary>
    public void InitUI()
    {
        // Lays out the custom property pickers and special dates from settings. A setting counts
        // as enabled when it starts with "1", and its text from index 2 on becomes the label plus
        // "：", so the second character is skipped. All ten pickers start hidden and only enabled
        // ones are shown.
        string strProCode1 = PubClass.GetSystemValue("annex_property1").Trim();
        string strProCode2 = PubClass.GetSystemValue("annex_property2").Trim();
        string strProCode3 = PubClass.GetSystemValue("annex_property3").Trim();
        string strProCode4 = PubClass.GetSystemValue("annex_property4").Trim();
        string strProCode5 = PubClass.GetSystemValue("annex_property5").Trim();
        string strProCode6 = PubClass.GetSystemValue("annex_property6").Trim();
        string strProCode7 = PubClass.GetSystemValue("annex_property7").Trim();
        string strProCode8 = PubClass.GetSystemValue("annex_property8").Trim();
        string strProCode9 = PubClass.GetSystemValue("annex_property9").Trim();
        string strProCode10 = PubClass.GetSystemValue("annex_property10").Trim();
        string strProDate1 = PubClass.GetSystemValue("vip_spec_date1").Trim();
        string strProDate2 = PubClass.GetSystemValue("vip_spec_date2").Trim();
        string strProDate3 = PubClass.GetSystemValue("vip_spec_date3").Trim();
        string getValue = "";
        int proCnt = 0;//会员属性个数
        int labOrderNum = 0;//属性序号

        lbZdy1.Visible = false;
        txtProCode1.Visible = false;
        lbZdy2.Visible = false;
        txtProCode2.Visible = false;
        lbZdy3.Visible = false;
        txtProCode3.Visible = false;
        lbZdy4.Visible = false;
        txtProCode4.Visible = false;
        lbZdy5.Visible = false;
        txtProCode5.Visible = false;
        lbZdy6.Visible = false;
        txtProCode6.Visible = false;
        lbZdy7.Visible = false;
        txtProCode7.Visible = false;
        lbZdy8.Visible = false;
        txtProCode8.Visible = false;
        lbZdy9.Visible = false;
        txtProCode9.Visible = false;
        lbZdy10.Visible = false;
        txtProCode10.Visible = false;

        if (strProCode1.StartsWith("1"))
        {
            lbZdy1.Visible = true;
            txtProCode1.Visible = true;
            getValue = strProCode1.Substring(2);
            lbZdy1.Text = getValue.ToString().Trim() + "：";
            getValue = "";
            proCnt = proCnt + 1;
        }
        if (strProCode2.StartsWith("1"))
        {
            lbZdy2.Visible = true;
            txtProCode2.Visible = true;
            getValue = strProCode2.Substring(2);
            lbZdy2.Text = getValue.ToString().Trim() + "：";
            getValue = "";
            proCnt = proCnt + 1;
        }
        if (strProCode3.StartsWith("1"))
        {
            lbZdy3.Visible = true;
            txtProCode3.Visible = true;
            getValue = strProCode3.Substring(2);
            lbZdy3.Text = getValue.ToString().Trim() + "：";
            getValue = "";
            proCnt = proCnt + 1;
        }
        if (strProCode4.StartsWith("1"))
        {
            lbZdy4.Visible = true;
            txtProCode4.Visible = true;
            getValue = strProCode4.Substring(2);
            lbZdy4.Text = getValue.ToString().Trim() + "：";
            getValue = "";
            proCnt = proCnt + 1;
        }
        if (strProCode5.StartsWith("1"))
        {
            lbZdy5.Visible = true;
            txtProCode5.Visible = true;
            getValue = strProCode5.Substring(2);
            lbZdy5.Text = getValue.ToString().Trim() + "：";
            getValue = "";
            proCnt = proCnt + 1;
        }
        if (strProCode6.StartsWith("1"))
        {
            lbZdy6.Visible = true;
            txtProCode6.Visible = true;
            getValue = strProCode6.Substring(2);
            lbZdy6.Text = getValue.ToString().Trim() + "：";
            getValue = "";
            proCnt = proCnt + 1;
        }
        if (strProCode7.StartsWith("1"))
        {
            lbZdy7.Visible = true;
            txtProCode7.Visible = true;
            getValue = strProCode7.Substring(2);
            lbZdy7.Text = getValue.ToString().Trim() + "：";
            getValue = "";
            proCnt = proCnt + 1;
        }
        if (strProCode8.StartsWith("1"))
        {
            lbZdy8.Visible = true;
            txtProCode8.Visible = true;
            getValue = strProCode8.Substring(2);
            lbZdy8.Text = getValue.ToString().Trim() + "：";
            getValue = "";
            proCnt = proCnt + 1;
        }
        if (strProCode9.StartsWith("1"))
        {
            lbZdy9.Visible = true;
            txtProCode9.Visible = true;
            getValue = strProCode9.Substring(2);
            lbZdy9.Text = getValue.ToString().Trim() + "：";
            getValue = "";
            proCnt = proCnt + 1;
        }
        if (strProCode10.StartsWith("1"))
        {
            lbZdy10.Visible = true;
            txtProCode10.Visible = true;
            getValue = strProCode10.Substring(2);
            lbZdy10.Text = getValue.ToString().Trim() + "：";
            getValue = "";
            proCnt = proCnt + 1;
        }
        // labOrderNum counts shown properties plus shown dates. With ten properties and date 1 on,
        // date 2 is the 12th item, moves into tdLabel1/tdControl1 and its own row is cleared; date
        // 3, as the 13th, moves into tdLabel2/tdControl2. The final count goes to hidProCnt for
        // Page_Load.
        labOrderNum = proCnt;
        if (strProDate1.StartsWith("1"))
        {
            getValue = strProDate1.Substring(2);
            this.lblProDate1.Text = getValue.ToString().Trim() + "：";
            this.lblProDate1.Visible = true;
            this.txtProDate1.Visible = true;
            this.txtProDate1.Text = "";
            this.lblProDate1.Text = getValue.ToString().Trim() + "：";
            labOrderNum = labOrderNum + 1;
        }
        if (strProDate2.StartsWith("1"))
        {
            getValue = strProDate2.Substring(2);
            this.lblProDate2.Text = getValue.ToString().Trim() + "：";
            this.lblProDate2.Visible = true;
            this.txtProDate2.Visible = true;
            this.txtProDate2.Text = "";
            this.lblProDate2.Text = getValue.ToString().Trim() + "：";
            if (labOrderNum >= 11)
            {
                tdLabel1.Controls.Add(lblProDate2);
                tdControl1.Controls.Add(txtProDate2);
                this.trdate2.Controls.Clear();
            }
            labOrderNum = labOrderNum + 1;
        }

        if (strProDate3.StartsWith("1"))
        {
            getValue = strProDate3.Substring(2);
            this.lblProDate3.Text = getValue.ToString().Trim() + "：";
            this.lblProDate3.Visible = true;
            this.txtProDate3.Visible = true;
            this.txtProDate3.Text = "";
            this.lblProDate3.Text = getValue.ToString().Trim() + "：";
            if (labOrderNum == 12)
            {
                tdLabel2.Controls.Add(lblProDate3);
                tdControl2.Controls.Add(txtProDate3);
                this.trdate3.Controls.Clear();
            }
            else if (labOrderNum == 11)
            {
                tdLabel1.Controls.Add(lblProDate3);
                tdControl1.Controls.Add(txtProDate3);
                this.trdate3.Controls.Clear();
            }
            labOrderNum = labOrderNum + 1;
        }
        this.hidProCnt.Value = labOrderNum.ToString();
    }
    #endregion

    #region<获取卡关联中文字段名>
    /// <summary>
    /// Hides the special-date rows d1, d2 and d3 whose use_flag is not "1". Rows with no entry keep
    /// their visibility.
    /// </summary>
    public void GetName()
    {
        //获取卡号控制显示设置
        DataTable dt = _objVipInfoBll.GetProName();
        foreach (DataRow myRow in dt.Rows)
        {
            String sType = myRow["type_no"].ToString().Trim();
            String use_flag = myRow["use_flag"].ToString().Trim();
            if (sType.Equals("d1"))
            {
                if (!use_flag.Equals("1"))
                {
                    trdate1.Visible = false;
                }
            }

            if (sType.Equals("d2"))
            {
                if (!use_flag.Equals("1"))
                {
                    trdate2.Visible = false;
                }
            }

            if (sType.Equals("d3"))
            {
                if (!use_flag.Equals("1"))
                {
                    trdate3.Visible = false;
                }
            }
        }
    }
    #endregion

    /// <summary>
    /// 是否已出生 1为是 0为否
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public void ddlIsBirth_OnSelectedIndexChanged(object sender, EventArgs e)
    {
        // After updating the enabled fields, clicks the mother-and-baby tab button on the client
        // so that tab is shown after the postback.
        ddlIsBirthChanged();
        RegisterJs2("xxs", "$('#btnMomBabyInfo').click();", this.Page);
    }

    /// <summary>
    /// 更新或新增会员区域信息
    /// </summary>
    /// <param name="vipCardId"></param>
    /// <param name="areaId"></param>
    /// <returns></returns>
    public bool AddOrUpdateVipAreaInfo(string vipCardId, string areaId)
    {
        // Empty or whitespace area: returns true when no area row exists, otherwise the result of
        // deleting that row. Any other area goes to AddOrUpdate.
        var currModel = new t_rm_vip_area();
        var vipAreaBll = new RmVipAreaBll();
        currModel.vip_card_id = vipCardId;
        currModel.area_id = areaId;
        if (string.IsNullOrWhiteSpace(currModel.area_id))
        {
            return !vipAreaBll.Exists(vipCardId) || vipAreaBll.Delete(vipCardId);
        }
        else
        {
            return vipAreaBll.AddOrUpdate(currModel);
        }
    }

    protected void txtUCBabyBirthLunar_TextChanged(object sender, EventArgs e)
    {
        // A txtUCBabyBirthLunar value of "0" converts the solar birthday to lunar; any other value
        // converts the lunar text to solar. The lunar result is formatted as year-MM-dd. When that
        // text is not a valid date, such as month 2 day 30, the day is replaced by the Gregorian
        // day count of that month, giving 28 or 29. A ChineseCalendarException clears the lunar
        // box and shows its message.
        if (txtUCBabyBirthLunar.Text == "0")
        {
            DateTime date;
            if (DateTime.TryParse(this.UCBabyBirth.Text, out date))
            {
                try
                {
                    var cc = new ChineseCalendar(date);
                    this.UCBabyBirthLunar.Text = string.Format("{0}-{1:d2}-{2:d2}", cc.ChineseYear, cc.ChineseMonth, cc.ChineseDay);
                    DateTime bndDate;
                    if (!DateTime.TryParse(this.UCBabyBirthLunar.Text, out bndDate))
                    {
                        this.UCBabyBirthLunar.Text = string.Format("{0}-{1:d2}-{2:d2}", cc.ChineseYear, cc.ChineseMonth, DateTime.DaysInMonth(cc.ChineseYear, cc.ChineseMonth));
                    }
                }
                catch (ChineseCalendarException cex)
                {
                    this.UCBabyBirthLunar.Text = "";
                    Alert(string.Format("{0}，请重新输入！", cex.Message), this.Page);
                }
            }
        }
        else
        {
            DateTime date;
            if (DateTime.TryParse(this.UCBabyBirthLunar.Text, out date))
            {
                try
                {
                    // Lunar to solar: the parsed parts are given to ChineseCalendar, and its Date,
                    // formatted yyyy-MM-dd, replaces the solar birthday.
                    var cc = new ChineseCalendar(date.Year, date.Month, date.Day, false);
                    this.UCBabyBirth.Text = cc.Date.ToString("yyyy-MM-dd");
                }
                catch (ChineseCalendarException cex)
                {
                    this.UCBabyBirthLunar.Text = "";
                    Alert(string.Format("{0}，请重新输入！", cex.Message), this.Page);
                }
            }
        }
        RegisterJs("TabShowDiv('divBlock8','btnMomBabyInfo');", this.Page);
    }

    protected void btnAddBaby_Click(object sender, EventArgs e)
    {
        // Prepares the detail fields for a new baby. At 10 rows it refuses; otherwise it clears
        // the fields and sets txtRowIndex to the current count. With three rows the index becomes
        // 3, which btnSaveBaby_Click treats as an append when BabyId is 0.
        var babies = this.GetBabyList();
        if (babies != null && babies.Count >= 10)
        {
            Alert("宝宝数已达上限，不可超过10个！", this.Page);
            RegisterJs("TabShowDiv('divBlock8','btnMomBabyInfo');", this.Page);
            return;
        }
        this.ClearBabyInfo();
        this.ddlIsBirthChanged();
        this.txtRowIndex.Text = babies.Count.ToString();
        RegisterJs("TabShowDiv('divBlock8','btnMomBabyInfo');", this.Page);
    }

    protected void OnRowDataBound(object sender, GridViewRowEventArgs e)
    {
        // Makes each data row post back the grid's Select command for its index, which raises
        // OnSelectedIndexChanged. The first cell is replaced with an ordinal: row index 0 shows
        // "一胎" and index 1 shows "二胎".
        if (e.Row.RowType == DataControlRowType.DataRow)
        {
            e.Row.Attributes["onclick"] = Page.ClientScript.GetPostBackClientHyperlink(this.gvBabyList, "Select$" + e.Row.RowIndex);
            e.Row.Attributes["style"] = "cursor:pointer";
            e.Row.Cells[0].Text = string.Format("{0}胎", ConvertNumToChineseNum(e.Row.RowIndex + 1));
        }
    }

    private string ConvertNumToChineseNum(int num)
    {
        // Indexes into an 11-character digit string, so 0 to 10 each map to one character and 11
        // or more give an empty string. The ten-baby limit keeps grid ordinals within that range.
        var s = "零一二三四五六七八九十";
        string result = string.Empty;
        if (s.Length > num)
        {
            result = s[num].ToString();
        }
        return result;
    }

    protected void OnSelectedIndexChanged(object sender, EventArgs e)
    {
        // Loads the selected row from the Session list by grid index and stamps that index as
        // RowIndex, so a later save replaces this row.
        var selectedRowIndex = this.gvBabyList.SelectedRow.RowIndex;
        var babies = this.GetBabyList();
        var baby = babies[selectedRowIndex];
        baby.RowIndex = selectedRowIndex;
        SetBabyInfo(baby);
        RegisterJs("TabShowDiv('divBlock8','btnMomBabyInfo');", this.Page);
    }

    protected void btnSaveBaby_Click(object sender, EventArgs e)
    {
        // Commits the detail fields into the Session list only; nothing reaches storage until
        // btnSave_Click. With need_yf_in_vip "1", the required items from CheckYfInfo are checked
        // first, then ValidBabyInfo. A row whose RowIndex equals the count and whose BabyId is 0
        // is appended, subject to the 10 limit; any other row replaces the entry at RowIndex.
        // hidFormChanged is set to "1".
        var babies = this.GetBabyList();

        string errMsg = string.Empty;

        if (PubClass.GetSystemValue("need_yf_in_vip", "0") == "1"
            && !this.CheckYfInfo(ref errMsg))
        {
            BasePage.Alert(string.Format("[会员管理]->[业务设置]中开启了[会员信息中孕婴基本信息为必填项]，请先完善[孕婴特性]中相关信息！{0}", errMsg), this.Page);
            RegisterJs("TabShowDiv('divBlock8','btnMomBabyInfo');", this.Page);
            return;
        }

        var baby = this.ControlToBabyModel();
        if (!this.ValidBabyInfo(baby))
        {
            return;
        }
        if (baby.RowIndex == babies.Count && baby.BabyId == 0)
        {
            if (babies.Count >= 10)
            {
                Alert("宝宝数已达上限，不可超过10个！", this.Page);
                RegisterJs("TabShowDiv('divBlock8','btnMomBabyInfo');", this.Page);
                return;
            }
            babies.Add(baby);
        }
        else
        {
            babies[baby.RowIndex] = baby;
        }
        this.BindBabyList(babies);
        this.hidFormChanged.Text = "1";
        RegisterJs("TabShowDiv('divBlock8','btnMomBabyInfo');", this.Page);
    }

    protected void btnDeleteBaby_Click(object sender, EventArgs e)
    {
        // Removes the grid-selected row from the Session list, rebinds, and shows the first
        // remaining row or clears the fields. Storage changes only at the next main save, which
        // passes the shortened list to SaveMombabyListSpecInfo.
        var babies = this.GetBabyList();
        var selectedRowIndex = this.gvBabyList.SelectedIndex;
        if (babies.Count == 0 || this.gvBabyList.SelectedIndex < 0)
        {
            Alert("请选中要删除的宝宝！", this.Page);
            RegisterJs("TabShowDiv('divBlock8','btnMomBabyInfo');", this.Page);
            return;
        }
        if (babies.Count > selectedRowIndex)
        {
            babies.RemoveAt(selectedRowIndex);
        }
        this.BindBabyList(babies);
        if (babies.Count > 0)
        {
            this.SetBabyInfo(babies.First());
        }
        else
        {
            this.ClearBabyInfo();
        }
        this.hidFormChanged.Text = "1";
        RegisterJs("TabShowDiv('divBlock8','btnMomBabyInfo');", this.Page);
    }

    [AjaxPro.AjaxMethod]
    public VipRechargeModel ShowRecharge(string cardID, int type)
    {
        // Returns an empty model when no card ID is given or type is 0; otherwise it returns the
        // business layer's model. An exception registers an alert and returns the empty model.
        VipRechargeModel model = new VipRechargeModel();
        if (string.IsNullOrEmpty(cardID))
        {
            return model;
        }
        if (type == 0)
        {
            return model;
        }
        try
        {
            model = _objVipInfoBll.ShowRecharge(cardID);
        }
        catch (Exception ex)
        {
            BasePage.Alert(ex.Message, this.Page);
        }
        return model;
    }

    [System.Web.Services.WebMethod]
    public static List<VipMarketingGroupDTO> GetVipLabels(string cardID, int type)
    {
        // Static page method. It returns an empty list when type is 0, when the vafunc_19 setting
        // is empty or when no card ID is given. Otherwise each row of GetVipMarketingGroupsOldData
        // maps group_no to flow_id, along with group_name and brief_desc. Any exception is
        // swallowed and the items collected so far are returned.
        var result = new List<VipMarketingGroupDTO>();

        if (type == 0)
        {
            return result;
        }
        try
        {
            bool isfuncoff = string.IsNullOrEmpty(PubClass.GetSystemValue("vafunc_19").Trim());
            if (isfuncoff)
            {
                return result;
            }
            if (string.IsNullOrEmpty(cardID))
            {
                return result;
            }

            var showPlanService = new RmVipMkPlanBll();
            var dt = showPlanService.GetVipMarketingGroupsOldData(cardID);
            if (dt != null && dt.Rows.Count > 0)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    var item = new VipMarketingGroupDTO();
                    item.flow_id = SIString.TryDec(dr["group_no"]);
                    item.group_name = SIString.TryStr(dr["group_name"]);
                    item.brief_desc = SIString.TryStr(dr["brief_desc"]);
                    result.Add(item);
                }
            }
        }
        catch (Exception)
        {
        }
        return result;
    }

    #endregion
    #endregion
}
