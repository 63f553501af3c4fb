/*
 * Backs a POS sales-settings page. On the first request GetData reads each setting with
 * PubClass.GetSystemValue into paired Y/N radios, check boxes and text boxes. btnSave_Click runs
 * SaveData, which writes every control back with PubClass.SetSystemValue and logs one operation
 * entry per setting. Most values are "1" or "0", but some are inverted or packed, such as "1/2",
 * "0/1", "1/30", or lists split on '|' or ','; GetData and SaveData must agree on each layout.
 * CheckedChanged handlers lock, unlock or reset dependent controls on postback, and GetData calls
 * some of them so the page starts in the same state.
 */
using System;
using System.Data;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using EVMETOR.Common;

using BasePage = JalviNo.CalteNo.PublicComponent.BasePage;
using JalviNo.CalteNo.PublicComponent;
using JalviNo.CalteNo.WebAPI;
using JalviNo.CalteNo.Entity.Implement.Pos.Pub;
using Newtonsoft.Json;
using JalviNo.CalteNo.Entity;

public partial class ProCode_Rtm_SaleSetting : BasePage
{
    /// <summary>
    /// Set from the SetChangeSalePrice system value at the start of every Page_Load. GetData and
    /// SaveData both read it; SaveData is reached through btnSave_Click, which ASP.NET runs after
    /// Page_Load. It is true only for the exact text "1".
    /// </summary>
    private bool isSetChangeSalePrice;

    /// <summary>
    /// Supplies the starting state of the promotion-platform radios in GetData. SaveData does not
    /// write those settings through this service; it writes them with PubClass.SetSystemValue under
    /// its own keys.
    /// </summary>
    private JalviNo.CalteNo.Domain.Rtm.Contract.ISaleSettingService saleSetting = new JalviNo.CalteNo.Domain.Rtm.Implement.SaleSettingService();
    private JalviNo.CalteNo.Domain.Admin.Contract.IOperGrantService _operGrantService = new JalviNo.CalteNo.Domain.Admin.Implement.OperGrantService();

    /// <summary>
    /// The flag is refreshed first because GetData, the script registration below and SaveData all
    /// depend on it during this request.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        //是否使用调价功能
        isSetChangeSalePrice = PubClass.GetSystemValue("SetChangeSalePrice", "0") == "1";

        // Controls are filled only on the first request. On a postback they keep what the browser
        // posted and what the handlers set, so calling GetData again would overwrite the user's
        // unsaved edits. Everything after this block runs on every request, postbacks included.
        if (!IsPostBack)
        {
            AddCheckData();

            // Must run before GetData. It switches the promotion root off and locks the four
            // dependent pairs on N, and GetData then replaces the root with the service value and
            // re-applies the enable rule.
            InitAndroidCtrlsCheckStatus();
            GetData();
        }

        // Shows the price-change block only while the feature flag is on. GetData loads its
        // controls and SaveData writes them under the same condition, so the block's keys are
        // untouched when it is hidden.
        if (isSetChangeSalePrice)
        {
            BasePage.RegisterJs("$(\"#setChangeSalePrice\").css(\"display\", \"\");", Page);
        }
        // This flag is compared with the text "true", unlike most settings here, which use "1".
        // Any other stored value leaves the two blocks with their markup style.
        if (PubClass.GetSystemValue("new_pay_kezhi", "false") == "true")
        {
            BasePage.RegisterJs("$(\"#dvKezhiSetMaster\").removeAttr(\"style\");$(\"#dvKezhiSetDetail\").removeAttr(\"style\");", Page);
        }
        BasePage.RegisterJs("SetDivHegith(0, '', 'divQuery');", Page);
        // Made visible on every request, whatever its markup default.
        trOutGoods.Visible = true;
        //屏蔽快速录单
        BasePage.RegisterJs2("bqs", "$(\"#trQuickSheet\").css(\"display\",\"none\");", Page);
        //屏蔽储值卡余额不足弹窗
        BasePage.RegisterJs2("djq", "$(\"#trPromptOfInsufficientBal\").css(\"display\",\"none\");", Page);
        //屏蔽快速录单审核
        BasePage.RegisterJs2("qco", "$(\"#trQuickRecordOpenApprove\").css(\"display\",\"none\");", Page);

        // Runs after GetData on the first request. When enable_acc_time is "1", these radios end
        // up enabled even if GetData locked them because pos_rec_acctime was on; their checked
        // state is left as GetData set it.
        if (PubClass.GetSystemValue("enable_acc_time", "0") == "1")
        {
            rdoAccontTimeY.Enabled = true;
            rdoAccontTimeN.Enabled = true;
        }
        // Made visible on every request, whatever its markup default.
        tr2.Visible = true;
    }

    /// <summary>
    /// 赋属性
    /// </summary>
    /// <param name="control"></param>
    /// <param name="value"></param>
    private void setAttribute(RadioButton control, string value, string key = "data-id")
    {
        // Adds the system key under the given attribute name, data-id by default, to the control's
        // Attributes collection, which ASP.NET writes into the rendered markup. Client script can
        // then map a radio to the setting it edits. Only the Y radio of a pair is tagged, and some
        // pairs get no tag.
        control.Attributes.Add(key, value);
    }

    /// <summary>
    /// 加载数据
    /// </summary>
    public void GetData()
    {
        // Used only for the pos_dct_max value read below.
        string value = string.Empty;

        #region 价格设置
        // Each pair below follows one pattern: tag the Y radio with its system key, check Y when
        // the stored value equals the enabled text, and set N to the opposite so that exactly one
        // radio of the pair is checked. SaveData writes the same key from the Y radio.
        setAttribute(rdoSpePriceSingleY, "pos_speprice_single");
        rdoSpePriceSingleY.Checked = (PubClass.GetSystemValue("pos_speprice_single", "0") == "1");
        rdoSpePriceSingleN.Checked = !rdoSpePriceSingleY.Checked;

        setAttribute(rdoSpePriceAllY, "pos_speprice_all");
        rdoSpePriceAllY.Checked = (PubClass.GetSystemValue("pos_speprice_all", "0") == "1");
        rdoSpePriceAllN.Checked = !rdoSpePriceAllY.Checked;

        setAttribute(rdoSingleSpePriceY, "pos_single_speprice");
        rdoSingleSpePriceY.Checked = (PubClass.GetSystemValue("pos_single_speprice", "0") == "1");
        rdoSingleSpePriceN.Checked = !rdoSingleSpePriceY.Checked;

        setAttribute(rdoPriceNewAllY, "pos_price_new_all");
        rdoPriceNewAllY.Checked = (PubClass.GetSystemValue("pos_price_new_all", "0") == "1");
        rdoPriceNewAllN.Checked = !rdoPriceNewAllY.Checked;

        setAttribute(rdoDisNewAllY, "pos_dis_new_all");
        rdoDisNewAllY.Checked = (PubClass.GetSystemValue("pos_dis_new_all", "0") == "1");
        rdoDisNewAllN.Checked = !rdoDisNewAllY.Checked;

        setAttribute(rdoAllPrcAlowMinY, "all_prc_alow_minp");
        rdoAllPrcAlowMinY.Checked = (PubClass.GetSystemValue("all_prc_alow_minp", "1") == "1");
        rdoAllPrcAlowMinN.Checked = !rdoAllPrcAlowMinY.Checked;

        setAttribute(rdoVipDctItemY, "pos_vip_dct_item");
        rdoVipDctItemY.Checked = (PubClass.GetSystemValue("pos_vip_dct_item", "0") == "1");
        rdoVipDctItemN.Checked = !rdoVipDctItemY.Checked;

        setAttribute(rdoSingleAmtReduceY, "pos_single_amt_rec");
        rdoSingleAmtReduceY.Checked = (PubClass.GetSystemValue("pos_single_amt_rec", "0") == "1");
        rdoSingleAmtReduceN.Checked = !rdoSingleAmtReduceY.Checked;

        setAttribute(rdoAllAmtReduceY, "pos_all_amt_rec");
        rdoAllAmtReduceY.Checked = (PubClass.GetSystemValue("pos_all_amt_rec", "0") == "1");
        rdoAllAmtReduceN.Checked = !rdoAllAmtReduceY.Checked;

        setAttribute(rdoDisOnSourcePrcY, "pos_dis_on_source");
        rdoDisOnSourcePrcY.Checked = (PubClass.GetSystemValue("pos_dis_on_source", "0") == "1");
        rdoDisOnSourcePrcN.Checked = !rdoDisOnSourcePrcY.Checked;

        setAttribute(rdoFullAmtOnSourceY, "pos_amt_on_source");
        rdoFullAmtOnSourceY.Checked = (PubClass.GetSystemValue("pos_amt_on_source", "0") == "1");
        rdoFullAmtOnSourceN.Checked = !rdoFullAmtOnSourceY.Checked;

        setAttribute(rdoSpePriceJoinFullY, "pos_amt_join_full");
        rdoSpePriceJoinFullY.Checked = (PubClass.GetSystemValue("pos_amt_join_full", "1") == "1");
        rdoSpePriceJoinFullN.Checked = !rdoSpePriceJoinFullY.Checked;

        // pos_dct_max is selected only when it is one of the six listed values. Any other stored
        // text, for example "0.2", falls back to "0". SaveData writes the list's trimmed
        // SelectedValue back.
        value = PubClass.GetSystemValue("pos_dct_max", "0");
        if (value == "0" || value == "1.0" || value == "0.1" || value == "0.5" || value == "0.05" || value == "0.9")
        {
            ddlMoneyType.SelectedValue = value;
        }
        else
        {
            ddlMoneyType.SelectedValue = "0";
        }
        #endregion


        // Same Y/N pattern as above. The next pair differs because it is read inverted.
        setAttribute(rdoStoteTipY, "pos_non_stock_alert");
        rdoStoteTipY.Checked = (PubClass.GetSystemValue("pos_non_stock_alert", "0") == "1");
        rdoStoteTipN.Checked = !rdoStoteTipY.Checked;

        // This pair is read inverted: a stored "1" checks N, and SaveData writes "1" when N is
        // checked. The save log describes the setting as a prohibition, so Y is the "prohibition
        // enabled" state and N the "not enabled" state.
        setAttribute(rdoStoteSaleY, "pos_non_stock_sale");
        rdoStoteSaleN.Checked = (PubClass.GetSystemValue("pos_non_stock_sale", "1") == "1");
        rdoStoteSaleY.Checked = !rdoStoteSaleN.Checked;

        // The two item-type boxes apply only when Y is checked, and then they load their own keys.
        // With N they are locked and keep their markup state, and SaveData leaves their keys
        // unwritten.
        if (rdoStoteSaleY.Checked)
        {
            cbStandardItems.Checked = PubClass.GetSystemValue("pos_standard_non_stock_sale", "1") == "1";
            cbBatchItems.Checked = PubClass.GetSystemValue("pos_batch_non_stock_sale", "1") == "1";
        }
        else
        {
            cbStandardItems.Enabled = false;
            cbBatchItems.Enabled = false;
        }

        setAttribute(rdoPriceZeroY, "pos_prc_zero_sale");
        rdoPriceZeroY.Checked = (PubClass.GetSystemValue("pos_prc_zero_sale", "0") == "1");
        rdoPriceZeroN.Checked = !rdoPriceZeroY.Checked;

        setAttribute(rdoRetPrcAlertY, "pos_neg_prc_alert");
        rdoRetPrcAlertY.Checked = (PubClass.GetSystemValue("pos_neg_prc_alert", "0") == "1");
        rdoRetPrcAlertN.Checked = !rdoRetPrcAlertY.Checked;

        setAttribute(rdoSaleManInputY, "pos_saleman_input");
        rdoSaleManInputY.Checked = (PubClass.GetSystemValue("pos_saleman_input", "0") == "1");
        rdoSaleManInputN.Checked = !rdoSaleManInputY.Checked;

        setAttribute(rdoTendSaleManInputY, "pos_p_saleman_input");
        rdoTendSaleManInputY.Checked = (PubClass.GetSystemValue("pos_p_saleman_input", "0") == "1");
        rdoTendSaleManInputN.Checked = !rdoTendSaleManInputY.Checked;

        setAttribute(rdoWOrderPromoteSaleIdY, "pos_w_prom_saleid");
        rdoWOrderPromoteSaleIdY.Checked = (PubClass.GetSystemValue("pos_w_prom_saleid", "1") == "1");
        rdoWOrderPromoteSaleIdN.Checked = !rdoWOrderPromoteSaleIdY.Checked;

        setAttribute(rdoWOrderSaleManInputY, "pos_w_saleman_input");
        rdoWOrderSaleManInputY.Checked = (PubClass.GetSystemValue("pos_w_saleman_input", "0") == "1");
        rdoWOrderSaleManInputN.Checked = !rdoWOrderSaleManInputY.Checked;

        //微订单
        setAttribute(rdoWXNotAllBranchY, "wx_not_all_branch");
        rdoWXNotAllBranchY.Checked = (PubClass.GetSystemValue("wx_not_all_branch", "0") == "1");
        rdoWXNotAllBranchN.Checked = !rdoWXNotAllBranchY.Checked;

        //快速录单
        setAttribute(rdoQuickSheetY, "quick_record");
        rdoQuickSheetY.Checked = (PubClass.GetSystemValue("quick_record", "0") == "1");
        rdoQuickSheetN.Checked = !rdoQuickSheetY.Checked;

        //按单退货
        setAttribute(rdoExitSheetY, "pos_ri_open_select");
        rdoExitSheetY.Checked = (PubClass.GetSystemValue("pos_ri_open_select", "1") == "1");
        rdoExitSheetN.Checked = !rdoExitSheetY.Checked;

        // No data-id tag is added to this pair or to the return_sale_man_stop pair below, so
        // client script cannot find them by key.
        rdoAllExitY.Checked = (PubClass.GetSystemValue("pos_ret_more", "1") == "1");
        rdoAllExitN.Checked = !rdoAllExitY.Checked;

        setAttribute(rdoExitOnlyY, "pos_ret_only");
        rdoExitOnlyY.Checked = (PubClass.GetSystemValue("pos_ret_only", "1") == "1");
        rdoExitOnlyN.Checked = !rdoExitOnlyY.Checked;

        rdoSaleManStopY.Checked = (PubClass.GetSystemValue("return_sale_man_stop", "0") == "1");
        rdoSaleManStopN.Checked = !rdoSaleManStopY.Checked;
        //设置淘汰退货
        setAttribute(rdoReturnWashY, "pos_rtn_wash");
        rdoReturnWashY.Checked = (PubClass.GetSystemValue("pos_rtn_wash", "1") == "1");
        rdoReturnWashN.Checked = !rdoReturnWashY.Checked;

        //设置退货跨门店
        setAttribute(rdoBackitemCrossY, "pos_backitem_cross");
        rdoBackitemCrossY.Checked = (PubClass.GetSystemValue("pos_backitem_cross", "0") == "1");
        rdoBackitemCrossN.Checked = !rdoBackitemCrossY.Checked;

        //POS收银计算对账统计方式增加对账
        rdorRecAcctimeY.Checked = (PubClass.GetSystemValue("pos_rec_acctime", "0") == "1");
        rdorRecAcctimeN.Checked = !rdorRecAcctimeY.Checked;

        // pos_rec_acctime decides which of two dependent pairs can be edited. When it is on, the
        // account-time pair is forced to N and locked while the print pair loads its stored value.
        // When it is off, the reverse happens. RecAcctime_CheckedChanged applies the same split on
        // postback, and Page_Load may unlock the account-time pair afterwards.
        if (rdorRecAcctimeY.Checked)
        {
            rdoAccontTimeY.Checked = false;
            rdoAccontTimeN.Checked = true;
            rdoAccontTimeY.Enabled = false;
            rdoAccontTimeN.Enabled = false;
            rdoDZPrintY.Checked = (PubClass.GetSystemValue("pos_dzprint", "0") == "1");
            rdoDZPrintN.Checked = !rdoDZPrintY.Checked;
        }
        else
        {
            // is_modify_acc_time is read only on this branch. With pos_rec_acctime on, N was
            // forced above, so SaveData will write "0" for it.
            rdoAccontTimeY.Checked = (PubClass.GetSystemValue("is_modify_acc_time", "0") == "1");
            rdoAccontTimeN.Checked = !rdoAccontTimeY.Checked;
            rdoAccontTimeY.Enabled = true;
            rdoAccontTimeN.Enabled = true;
            // pos_dzprint is not read on this branch. SaveData therefore writes "0" for it unless
            // the user turns pos_rec_acctime on before saving.
            rdoDZPrintY.Checked = false;
            rdoDZPrintN.Checked = true;
            rdoDZPrintY.Enabled = false;
            rdoDZPrintN.Enabled = false;
        }



        setAttribute(rdoRmbPayAllY, "pos_pay_all");
        rdoRmbPayAllY.Checked = (PubClass.GetSystemValue("pos_pay_all", "0") == "1");
        rdoRmbPayAllN.Checked = !rdoRmbPayAllY.Checked;

        setAttribute(rdoTotRollBackY, "pos_tot_rollback");
        rdoTotRollBackY.Checked = (PubClass.GetSystemValue("pos_tot_rollback", "0") == "1");
        rdoTotRollBackN.Checked = !rdoTotRollBackY.Checked;

        setAttribute(rdoVipNoInputY, "pos_vipno_input");
        rdoVipNoInputY.Checked = (PubClass.GetSystemValue("pos_vipno_input", "0") == "1");
        rdoVipNoInputN.Checked = !rdoVipNoInputY.Checked;

        setAttribute(rdoSaleVipNoInputY, "pos_salevipno_input");
        // pos_salevipno_input is stored as "required/mode", for example "1/2". The first character
        // says whether every sale needs a member card. The part after '/' picks which auto-member
        // checkbox is ticked: "1" ticks ckbSaleVipAutoJalviNo and "2" ticks ckbSaleVipAutoKZ. The
        // default "0/1" means not required, with the first checkbox.
        rdoSaleVipNoInputY.Checked = (PubClass.GetSystemValue("pos_salevipno_input", "0/1").StartsWith("1"));
        rdoSaleVipNoInputN.Checked = !rdoSaleVipNoInputY.Checked;
        // The handler reads neither argument. Calling it here gives the two auto-member boxes the
        // lock and tick state that matches the radio just loaded. The stored mode is then applied
        // on top of that state below.
        SaleVipNoInput_CheckedChanged(null, null);

        // The stored "/2" is honoured only when the card is required. If it is not required, the
        // handler has already forced ckbSaleVipAutoJalviNo on and both boxes off.
        if (rdoSaleVipNoInputY.Checked && PubClass.GetSystemValue("pos_salevipno_input", "0/1").EndsWith("/2"))
        {
            ckbSaleVipAutoKZ.Checked = true;
            ckbSaleVipAutoJalviNo.Checked = false;
        }

        setAttribute(rdoVipNoY, "pos_key_input");
        // pos_key_input is inverted: Y is checked when the stored value is "0". SaveData writes
        // "0" for Y and "1" for N, so the round trip keeps the same radio.
        rdoVipNoY.Checked = (PubClass.GetSystemValue("pos_key_input", "0") == "0");
        rdoVipNoN.Checked = !rdoVipNoY.Checked;

        setAttribute(rdoChuzhiNoY, "pos_key_input_sav");
        // Same inversion as pos_key_input: Y means a stored "0".
        rdoChuzhiNoY.Checked = (PubClass.GetSystemValue("pos_key_input_sav", "0") == "0");
        rdoChuzhiNoN.Checked = !rdoChuzhiNoY.Checked;

        setAttribute(rdoIsLikeY, "pos_vip_IsLike");
        // Also inverted: Y is checked only when the stored value is "0". SaveData writes Y as "0"
        // and N as "1".
        rdoIsLikeY.Checked = (PubClass.GetSystemValue("pos_vip_IsLike", "1") == "0");
        rdoIsLikeN.Checked = !rdoIsLikeY.Checked;

        setAttribute(rdoVipJZFirstY, "pos_vip_jzfirst");
        rdoVipJZFirstY.Checked = (PubClass.GetSystemValue("pos_vip_jzfirst", "1").Equals("1"));
        rdoVipJZFirstN.Checked = !rdoVipJZFirstY.Checked;

        setAttribute(rdoVipMsgGZY, "pos_vip_gz_msg");
        rdoVipMsgGZY.Checked = (PubClass.GetSystemValue("pos_vip_gz_msg", "0") == "1");
        rdoVipMsgGZN.Checked = !rdoVipMsgGZY.Checked;

        // Six '|'-separated flags, one per fuzzy-search field, in the order chkCardID, chkCardNo,
        // chkMobile, chkTel, chkVipName, chkVipZJM; each flag is "1" when ticked. The indexing
        // below needs at least six parts, and SaveData always writes exactly six. Example:
        // "0|0|1|0|0|0" ticks only chkMobile.
        string strRange = PubClass.GetSystemValue("pos_viplike_range", "0|0|1|0|0|0");
        string[] aryRange = strRange.Split('|');
        chkCardID.Checked = (aryRange[0] == "1");
        chkCardNo.Checked = (aryRange[1] == "1");
        chkMobile.Checked = (aryRange[2] == "1");
        chkTel.Checked = (aryRange[3] == "1");
        chkVipName.Checked = (aryRange[4] == "1");
        chkVipZJM.Checked = (aryRange[5] == "1");


        // 3、销售界面会员卡信息的显示
        string strVipDispMsg = PubClass.GetSystemValue("pos_sale_msg", "1,2,3,4,5,6,7,8,9,10");
        // pos_sale_msg holds up to ten comma-separated slots, in the order of the ten check boxes
        // below. A non-empty slot ticks its box and fills the matching txtnum box. An empty or
        // missing slot clears the box and shows the slot's position number. Example: "1,,3/2"
        // ticks chkCard_Id with "1", clears chkVip_Name with "2", ticks chkLevel with "2", and
        // clears slots four to ten with "4" to "10".
        string[] aryVipDispMsg = strVipDispMsg.Split(',');

        // Reused for every slot to hold the start index returned by GetPosSaleMsgSubStringIndex.
        int subIndex = 0;
        // The Length test stops a short list, such as one with only three slots, from indexing
        // past its end; the missing slots take the else branch.
        if (aryVipDispMsg.Length > 0 && !String.IsNullOrEmpty(aryVipDispMsg[0]))
        {
            chkCard_Id.Checked = true;

            // Substring from the returned index drops everything up to and including the first
            // '/'. A slot without '/' is shown whole, so "3/2" shows "2" and "7" shows "7".
            subIndex = GetPosSaleMsgSubStringIndex(aryVipDispMsg[0]);
            txtnum1.Text = aryVipDispMsg[0].Substring(subIndex);
        }
        else
        {
            // An empty slot shows its position number. SaveData writes that same number back as
            // the slot's value if the box is later ticked with an empty text.
            chkCard_Id.Checked = false;
            txtnum1.Text = "1";
        }

        if (aryVipDispMsg.Length > 1 && !String.IsNullOrEmpty(aryVipDispMsg[1]))
        {
            chkVip_Name.Checked = true;

            subIndex = GetPosSaleMsgSubStringIndex(aryVipDispMsg[1]);
            txtnum2.Text = aryVipDispMsg[1].Substring(subIndex);
        }
        else
        {
            chkVip_Name.Checked = false;
            txtnum2.Text = "2";
        }

        if (aryVipDispMsg.Length > 2 && !String.IsNullOrEmpty(aryVipDispMsg[2]))
        {
            chkLevel.Checked = true;

            subIndex = GetPosSaleMsgSubStringIndex(aryVipDispMsg[2]);
            txtnum3.Text = aryVipDispMsg[2].Substring(subIndex);
        }
        else
        {
            chkLevel.Checked = false;
            txtnum3.Text = "3";
        }

        if (aryVipDispMsg.Length > 3 && !String.IsNullOrEmpty(aryVipDispMsg[3]))
        {
            chkPhone.Checked = true;

            subIndex = GetPosSaleMsgSubStringIndex(aryVipDispMsg[3]);
            txtnum4.Text = aryVipDispMsg[3].Substring(subIndex);
        }
        else
        {
            chkPhone.Checked = false;
            txtnum4.Text = "4";
        }

        if (aryVipDispMsg.Length > 4 && !String.IsNullOrEmpty(aryVipDispMsg[4]))
        {
            chkBirthday.Checked = true;

            subIndex = GetPosSaleMsgSubStringIndex(aryVipDispMsg[4]);
            txtnum5.Text = aryVipDispMsg[4].Substring(subIndex);
        }
        else
        {
            chkBirthday.Checked = false;
            txtnum5.Text = "5";
        }

        if (aryVipDispMsg.Length > 5 && !String.IsNullOrEmpty(aryVipDispMsg[5]))
        {
            chkScore.Checked = true;

            subIndex = GetPosSaleMsgSubStringIndex(aryVipDispMsg[5]);
            txtnum6.Text = aryVipDispMsg[5].Substring(subIndex);
        }
        else
        {
            chkScore.Checked = false;
            txtnum6.Text = "6";
        }

        if (aryVipDispMsg.Length > 6 && !String.IsNullOrEmpty(aryVipDispMsg[6]))
        {
            chkUsedate.Checked = true;

            subIndex = GetPosSaleMsgSubStringIndex(aryVipDispMsg[6]);
            txtnum7.Text = aryVipDispMsg[6].Substring(subIndex);
        }
        else
        {
            chkUsedate.Checked = false;
            txtnum7.Text = "7";
        }

        if (aryVipDispMsg.Length > 7 && !String.IsNullOrEmpty(aryVipDispMsg[7]))
        {
            chkMemo.Checked = true;

            subIndex = GetPosSaleMsgSubStringIndex(aryVipDispMsg[7]);
            txtnum8.Text = aryVipDispMsg[7].Substring(subIndex);
        }
        else
        {
            chkMemo.Checked = false;
            txtnum8.Text = "8";
        }

        if (aryVipDispMsg.Length > 8 && !String.IsNullOrEmpty(aryVipDispMsg[8]))
        {
            chkBranch_No.Checked = true;

            subIndex = GetPosSaleMsgSubStringIndex(aryVipDispMsg[8]);
            txtnum9.Text = aryVipDispMsg[8].Substring(subIndex);
        }
        else
        {
            chkBranch_No.Checked = false;
            txtnum9.Text = "9";
        }

        if (aryVipDispMsg.Length > 9 && !String.IsNullOrEmpty(aryVipDispMsg[9]))
        {
            chkSaleMan.Checked = true;

            subIndex = GetPosSaleMsgSubStringIndex(aryVipDispMsg[9]);
            txtnum10.Text = aryVipDispMsg[9].Substring(subIndex);
        }
        else
        {
            chkSaleMan.Checked = false;
            // Slots after the tenth are ignored. SaveData always writes exactly ten slots joined
            // by nine commas.
            txtnum10.Text = "10";
        }

        setAttribute(rdoVipSavSameY, "pos_vip_sav");
        rdoVipSavSameY.Checked = (PubClass.GetSystemValue("pos_vip_sav", "1") == "1");
        rdoVipSavSameN.Checked = !rdoVipSavSameY.Checked;

        //找零记录储值卡
        setAttribute(rdoPosChgSavY, "pos_chg_sav");
        rdoPosChgSavY.Checked = (PubClass.GetSystemValue("pos_chg_sav", "0") == "1");
        rdoPosChgSavN.Checked = !rdoPosChgSavY.Checked;

        setAttribute(rdoShpPayChgY, "pos_getnum_gwj");
        rdoShpPayChgY.Checked = (PubClass.GetSystemValue("pos_getnum_gwj", "0") == "1");
        rdoShpPayChgN.Checked = !rdoShpPayChgY.Checked;
        //精确识别礼券号段
        setAttribute(rdoCheckShpY, "pos_check_shp");
        rdoCheckShpY.Checked = (PubClass.GetSystemValue("pos_check_shp", "0") == "1");
        rdoCheckShpN.Checked = !rdoCheckShpY.Checked;

        setAttribute(rdoReturnGiftCertY, "pos_return_gift");
        rdoReturnGiftCertY.Checked = (PubClass.GetSystemValue("pos_return_gift", "1") == "1");
        rdoReturnGiftCertN.Checked = !rdoReturnGiftCertY.Checked;



        setAttribute(rdosPosApproveY, "pos_reg_approve");
        rdosPosApproveY.Checked = (PubClass.GetSystemValue("pos_reg_approve", "0") == "1");
        rdosPosApproveN.Checked = !rdosPosApproveY.Checked;

        setAttribute(rdReturnBySheetY, "pos_return_bysheet");
        rdReturnBySheetY.Checked = (PubClass.GetSystemValue("pos_return_bysheet", "0") == "1");
        rdReturnBySheetN.Checked = !rdReturnBySheetY.Checked;
        //前台助记码销售
        setAttribute(rdosZJMY, "pos_zjm_input");
        rdosZJMY.Checked = (PubClass.GetSystemValue("pos_zjm_input", "0") == "1");
        rdosZJMN.Checked = !rdosZJMY.Checked;
        //前台商品编码入录禁止模糊查询 
        setAttribute(rdoSaleKeyY, "pos_query_item");
        rdoSaleKeyY.Checked = (PubClass.GetSystemValue("pos_query_item", "0") == "1");
        rdoSaleKeyN.Checked = !rdoSaleKeyY.Checked;
        //前台销售计重商品允许改数量
        setAttribute(rdoScalQtyModifyY, "pos_scalqty_modify");
        rdoScalQtyModifyY.Checked = (PubClass.GetSystemValue("pos_scalqty_modify", "0") == "1");
        rdoScalQtyModifyN.Checked = !rdoScalQtyModifyY.Checked;
        //前台会员消费使用会员自身默认营业员
        setAttribute(rdoVipPosSalemanY, "pos_vip_saleman");
        rdoVipPosSalemanY.Checked = (PubClass.GetSystemValue("pos_vip_saleman", "0") == "1");
        rdoVipPosSalemanN.Checked = !rdoVipPosSalemanY.Checked;
        //营销员绑定
        setAttribute(rdoVipBindSaleManY, "vip_bind_saleman");
        rdoVipBindSaleManY.Checked = (PubClass.GetSystemValue("vip_bind_saleman", "0") == "1");
        rdoVipBindSaleManN.Checked = !rdoVipBindSaleManY.Checked;


        setAttribute(rdoSavPaySavReturnY, "pos_savpay_savRet");
        rdoSavPaySavReturnY.Checked = (PubClass.GetSystemValue("pos_savpay_savRet", "0") == "1");
        rdoSavPaySavReturnN.Checked = !rdoSavPaySavReturnY.Checked;

        setAttribute(rdoReturnAmtTips_Y, "ret_amt_tips");
        rdoReturnAmtTips_Y.Checked = (PubClass.GetSystemValue("ret_amt_tips", "1") == "1");
        rdoReturnAmtTips_N.Checked = !rdoReturnAmtTips_Y.Checked;
        // chkNoMsg is loaded whatever state the pos_savpay_savRet pair has. Only the
        // rdoSavPaySavReturn handlers change whether it can be edited.
        chkNoMsg.Checked = (PubClass.GetSystemValue("chk_no_msg", "0") == "1");

        setAttribute(rdoScorePayRetY, "pos_scorepay_Ret");
        rdoScorePayRetY.Checked = (PubClass.GetSystemValue("pos_scorepay_Ret", "0") == "1");
        rdoScorePayRetN.Checked = !rdoScorePayRetY.Checked;

        setAttribute(rdoDetainGoodsY, "pos_detain_goods");
        rdoDetainGoodsY.Checked = (PubClass.GetSystemValue("pos_detain_goods", "0") == "1");
        rdoDetainGoodsN.Checked = !rdoDetainGoodsY.Checked;

        setAttribute(rdoJCNoPointY, "jcqh_no_point");
        rdoJCNoPointY.Checked = (PubClass.GetSystemValue("jcqh_no_point", "0") == "1");
        rdoJCNoPointN.Checked = !rdoJCNoPointY.Checked;

        setAttribute(rhoOblyVIPUseJCY, "pos_vip_detain");
        rhoOblyVIPUseJCY.Checked = (PubClass.GetSystemValue("pos_vip_detain", "0") == "1");
        rhoOblyVIPUseJCN.Checked = !rhoOblyVIPUseJCY.Checked;

        setAttribute(rhoOnlyBranchUseJCY, "pos_branch_detain");
        rhoOnlyBranchUseJCY.Checked = (PubClass.GetSystemValue("pos_branch_detain", "0") == "1");
        rhoOnlyBranchUseJCN.Checked = !rhoOnlyBranchUseJCY.Checked;

        // pos_jc_limit_days is "0" when off, or "1/N" when limited to N days, which is the form
        // SaveData builds. Any other non-empty value also checks Y. Example: "1/30" checks Y and
        // shows 30 in an enabled box.
        string strJCLimitDays = PubClass.GetSystemValue("pos_jc_limit_days", "0");
        if (!strJCLimitDays.Equals("0") && !string.IsNullOrEmpty(strJCLimitDays))
        {
            rdoJCLimitDaysY.Checked = true;
            rdoJCLimitDaysN.Checked = false;

            // Without a slash, as in a bare "1", Y is still checked but the day box is left empty
            // and enabled. SaveData will then refuse to save until a number is entered.
            if (strJCLimitDays.IndexOf('/') > -1)
            {
                string[] loJCLimitDays = strJCLimitDays.Split('/');
                JCLimitDays.Text = loJCLimitDays[1];
                JCLimitDays.Enabled = true;
            }
            else
            {
                JCLimitDays.Text = "";
                JCLimitDays.Enabled = true;
            }
        }
        else
        {
            rdoJCLimitDaysY.Checked = false;
            JCLimitDays.Text = "";
        }

        setAttribute(rdoYFHYQKY, "pos_tx_yhhyqk");
        rdoYFHYQKY.Checked = (PubClass.GetSystemValue("pos_tx_yhhyqk", "0") == "1");
        rdoYFHYQKN.Checked = !rdoYFHYQKY.Checked;

        setAttribute(rdoBBSRQKY, "pos_tx_bbsrqk");
        rdoBBSRQKY.Checked = (PubClass.GetSystemValue("pos_tx_bbsrqk", "0") == "1");
        rdoBBSRQKN.Checked = !rdoBBSRQKY.Checked;

        // Free text shown as stored. SaveData writes the trimmed text back without checking its
        // format.
        txtYCQTXSJ.Text = PubClass.GetSystemValue("pos_tx_ycqtxsj", "");

        setAttribute(rdoAutoCardY, "pos_auto_savcard");
        // Loaded from its own key here. The handler call further down may force this pair to N and
        // lock it when set_user_pop_savpay is on.
        rdoAutoCardY.Checked = (PubClass.GetSystemValue("pos_auto_savcard", "1").Equals("1"));
        rdoAutoCardN.Checked = !rdoAutoCardY.Checked;

        setAttribute(rdoCjAccKeyY, "pos_cj_acc_key");
        rdoCjAccKeyY.Checked = (PubClass.GetSystemValue("pos_cj_acc_key", "0").Equals("1"));
        rdoCjAccKeyN.Checked = !rdoCjAccKeyY.Checked;

        setAttribute(rdoSaleJszY, "pos_jtjsz");
        rdoSaleJszY.Checked = (PubClass.GetSystemValue("pos_jtjsz", "0") == "1");
        rdoSaleJszN.Checked = !rdoSaleJszY.Checked;

        setAttribute(radYCTJY, "pos_yctj");
        radYCTJY.Checked = (PubClass.GetSystemValue("pos_yctj", "0") == "1");
        radYCTJN.Checked = !radYCTJY.Checked;

        setAttribute(radSelectMoreCXY, "pos_selectmorecx");
        radSelectMoreCXY.Checked = (PubClass.GetSystemValue("pos_selectmorecx", "0") == "1");
        radSelectMoreCXN.Checked = !radSelectMoreCXY.Checked;
        //偶数特价促销中的奇数部分按照原售价进行销售
        setAttribute(radPromotionOddOnSaleOn, "pos_promotion_odd");
        radPromotionOddOnSaleOn.Checked = (PubClass.GetSystemValue("pos_promotion_odd", "0") == "1");
        radPromotionOddOnSaleOff.Checked = !radPromotionOddOnSaleOn.Checked;

        setAttribute(radSendGWQeffectY, "pos_GWQ_effect");
        radSendGWQeffectY.Checked = (PubClass.GetSystemValue("pos_GWQ_effect", "0") == "1");
        radSendGWQeffectN.Checked = !radSendGWQeffectY.Checked;

        setAttribute(rdoCheckPlusLimitY, "chk_plus_limit_all");
        rdoCheckPlusLimitY.Checked = (PubClass.GetSystemValue("chk_plus_limit_all", "1") == "1");
        rdoCheckPlusLimitN.Checked = !rdoCheckPlusLimitY.Checked;

        setAttribute(rdoPosCalQtyY, "pos_cal_qty");
        rdoPosCalQtyY.Checked = (PubClass.GetSystemValue("pos_cal_qty", "0") == "1");
        rdoPosCalQtyN.Checked = !rdoPosCalQtyY.Checked;


        setAttribute(radPromotionNoAccY, "promotion_noacc");
        radPromotionNoAccY.Checked = (PubClass.GetSystemValue("promotion_noacc", "1") == "1");
        radPromotionNoAccN.Checked = !radPromotionNoAccY.Checked;

        setAttribute(radVipAccPayFlagY, "pos_accpay_flag");
        radVipAccPayFlagY.Checked = (PubClass.GetSystemValue("pos_accpay_flag", "0") == "1");
        radVipAccPayFlagN.Checked = !radVipAccPayFlagY.Checked;

        setAttribute(radCertAccPayFlagY, "pos_certpay_flag");
        radCertAccPayFlagY.Checked = (PubClass.GetSystemValue("pos_certpay_flag", "0") == "1");
        radCertAccPayFlagN.Checked = !radCertAccPayFlagY.Checked;

        setAttribute(radPosSaleNoAccY, "pos_noacc");
        radPosSaleNoAccY.Checked = (PubClass.GetSystemValue("pos_noacc", "0") == "1");
        radPosSaleNoAccN.Checked = !radPosSaleNoAccY.Checked;

        // pos_cashierbill is "1" when Y. When N it is "0/X", where X is "1" if cbCashierBillRMB is
        // ticked. Any value starting with "1" checks Y.
        setAttribute(rdoPOSCashierBillY, "pos_cashierbill");
        string cashierbill = PubClass.GetSystemValue("pos_cashierbill", "1");
        rdoPOSCashierBillY.Checked = (cashierbill.StartsWith("1"));
        rdoPOSCashierBillN.Checked = !rdoPOSCashierBillY.Checked;
        // For N the RMB box is unlocked and ticked when the third character is "1". Example: "0/1"
        // ticks the box, while a bare "0" is shorter than three characters and leaves it clear.
        if (!cashierbill.StartsWith("1"))
        {
            cbCashierBillRMB.Enabled = true;
            cbCashierBillRMB.Checked = cashierbill.Length >= 3 && cashierbill.Substring(2, 1).Equals("1");
        }

        setAttribute(rdoCustOrderSavPayReturnSavY, "pos_custorder_savret");
        rdoCustOrderSavPayReturnSavY.Checked = (PubClass.GetSystemValue("pos_custorder_savret", "0") == "1");
        rdoCustOrderSavPayReturnSavN.Checked = !rdoCustOrderSavPayReturnSavY.Checked;

        setAttribute(rdoDJQServalUseY, "limit_use_cert_num");
        rdoDJQServalUseY.Checked = (PubClass.GetSystemValue("limit_use_cert_num", "1") == "1");
        rdoDJQServalUseN.Checked = !rdoDJQServalUseY.Checked;

        setAttribute(rdoCKSQY, "pos_tx_cksq");
        rdoCKSQY.Checked = (PubClass.GetSystemValue("pos_tx_cksq", "0") == "1");
        rdoCKSQN.Checked = !rdoCKSQY.Checked;

        // Shows the stored amount after PubClass.FormatAmount. SaveData runs the typed text
        // through the same method before storing it, so the displayed and stored forms match.
        txtPosChgAmt.Text = PubClass.FormatAmount(PubClass.GetSystemValue("pos_chg_amt", "1"));
        // This label shows FormatAmount applied to zero and has no stored key of its own.
        lbPosChgNoLimitAmt.Text = PubClass.FormatAmount(0);
        //前台会员查询支持线上会员查询
        setAttribute(rdoPosVipScanCodeY, "pos_vip_scan_code");
        rdoPosVipScanCodeY.Checked = (PubClass.GetSystemValue("pos_vip_scan_code", "0") == "1");
        rdoPosVipScanCodeN.Checked = !rdoPosVipScanCodeY.Checked;
        //储值卡付款余额不足时弹出充值窗口
        setAttribute(rdoPromptOfInsufficientBalY, "savecd_pmp_insuffbal");
        rdoPromptOfInsufficientBalY.Checked = (PubClass.GetSystemValue("savecd_pmp_insuffbal", "0") == "1");
        rdoPromptOfInsufficientBalN.Checked = !rdoPromptOfInsufficientBalY.Checked;
        //仅限会员挂账
        setAttribute(rdOnlyMembersDebtsY, "only_members_debts");
        rdOnlyMembersDebtsY.Checked = (PubClass.GetSystemValue("only_members_debts", "0") == "1");
        rdOnlyMembersDebtsN.Checked = !rdOnlyMembersDebtsY.Checked;
        //禁止计次充值手工录入
        setAttribute(rdNoJCEnterY, "no_jc_enter");
        rdNoJCEnterY.Checked = (PubClass.GetSystemValue("no_jc_enter", "0") == "1");
        rdNoJCEnterN.Checked = !rdNoJCEnterY.Checked;
        //前台计次消费必须选择技师
        setAttribute(rdJCTechEnterY, "jc_tech_enter");
        rdJCTechEnterY.Checked = (PubClass.GetSystemValue("jc_tech_enter", "0") == "1");
        rdJCTechEnterN.Checked = !rdJCTechEnterY.Checked;

        setAttribute(rdOpenDrawerByPayWayY, "open_drawer_bypayway");
        rdOpenDrawerByPayWayY.Checked = (PubClass.GetSystemValue("open_drawer_bypayway", "0") == "1");
        rdOpenDrawerByPayWayN.Checked = !rdOpenDrawerByPayWayY.Checked;

        // No data-id tag is set for this pair. When cashier_all_use is off, chkIsHead is locked,
        // but its tick is still loaded from chk_head_shared below.
        rdPosCashierAllBranchUse_Y.Checked = (PubClass.GetSystemValue("cashier_all_use", "0") == "1");
        rdPosCashierAllBranchUse_N.Checked = !rdPosCashierAllBranchUse_Y.Checked;
        if (rdPosCashierAllBranchUse_N.Checked)
        {
            chkIsHead.Enabled = false;
        }
        // Loaded after, and independently of, the lock decision above. SaveData writes
        // chk_head_shared from this box whether or not it is locked.
        chkIsHead.Checked = (PubClass.GetSystemValue("chk_head_shared", "0") == "1");

        setAttribute(rdPosKZVipOffline_Y, "kz_vip_offline");
        rdPosKZVipOffline_Y.Checked = (PubClass.GetSystemValue("kz_vip_offline", "0") == "1");
        rdPosKZVipOffline_N.Checked = !rdPosKZVipOffline_Y.Checked;

        setAttribute(rdPosKZVipStHid_Y, "kz_vip_st_hid");
        rdPosKZVipStHid_Y.Checked = (PubClass.GetSystemValue("kz_vip_st_hid", "0") == "1");
        rdPosKZVipStHid_N.Checked = !rdPosKZVipStHid_Y.Checked;

        // No data-id tag is set for this pair. When the professional radio is chosen,
        // cbEnableSIXUNVIP is locked but still shows its stored value until
        // rdPosKZPlatform_Pro_CheckedChanged clears it.
        rdPosKZPlatform_Plat.Checked = (PubClass.GetSystemValue("kz_is_platpos", "0") == "1");
        rdPosKZPlatform_Pro.Checked = !rdPosKZPlatform_Plat.Checked;
        if (!rdPosKZPlatform_Plat.Checked)
        {
            cbEnableSIXUNVIP.Enabled = false;
        }
        cbEnableSIXUNVIP.Checked = (PubClass.GetSystemValue("pos_enable_jalvino_vip", "0") == "1");
        cbEnableKZYTH.Checked = (PubClass.GetSystemValue("pos_enable_kzyth", "1") == "1");

        setAttribute(rdoQROpenApprove_Y, "qr_open_approve");
        rdoQROpenApprove_Y.Checked = (PubClass.GetSystemValue("qr_open_approve", "0") == "1");
        rdoQROpenApprove_N.Checked = !rdoQROpenApprove_Y.Checked;
        setAttribute(rdoGWQSelect_Y, "gwq_select");
        rdoGWQSelect_Y.Checked = (PubClass.GetSystemValue("gwq_select", "0") == "1");
        rdoGWQSelect_N.Checked = !rdoGWQSelect_Y.Checked;

        setAttribute(rdoDefaultAmount_Y, "default_amount");
        rdoDefaultAmount_Y.Checked = (PubClass.GetSystemValue("default_amount", "0") == "1");
        rdoDefaultAmount_N.Checked = !rdoDefaultAmount_Y.Checked;

        setAttribute(rdoBankPayRequireCardNo_Y, "Bank_Require_CardNo");
        rdoBankPayRequireCardNo_Y.Checked = (PubClass.GetSystemValue("Bank_Require_CardNo", "0") == "1");
        rdoBankPayRequireCardNo_N.Checked = !rdoBankPayRequireCardNo_Y.Checked;

        setAttribute(RadioSendBranchY, "send_tax_input");
        RadioSendBranchY.Checked = (PubClass.GetSystemValue("send_tax_input", "0") == "1");
        RadioSendBranchN.Checked = !RadioSendBranchY.Checked;

        setAttribute(rdoOutGoods_Y, "pos_no_down_novalid");
        rdoOutGoods_Y.Checked = (PubClass.GetSystemValue("pos_no_down_novalid", "1") == "1");
        rdoOutGoods_N.Checked = !rdoOutGoods_Y.Checked;

        setAttribute(rdoAlertRMBPay_Y, "pos_rmbpay_alert");
        rdoAlertRMBPay_Y.Checked = (PubClass.GetSystemValue("pos_rmbpay_alert", "0") == "1");
        rdoAlertRMBPay_N.Checked = !rdoAlertRMBPay_Y.Checked;

        setAttribute(rdoQHCheckMode_Y, "pos_QHCode");
        rdoQHCheckMode_Y.Checked = (PubClass.GetSystemValue("pos_QHCode", "0") == "1");
        rdoQHCheckMode_N.Checked = !rdoQHCheckMode_Y.Checked;

        setAttribute(rdoQHCheckModifyMobile_Y, "pos_qhcheck_modify_mobile");
        rdoQHCheckModifyMobile_Y.Checked = (PubClass.GetSystemValue("pos_qhcheck_modify_mobile", "1") == "1");
        rdoQHCheckModifyMobile_N.Checked = !rdoQHCheckModifyMobile_Y.Checked;

        setAttribute(rdoOnlySearchLastOrder_Y, "pos_only_search_last_order");
        rdoOnlySearchLastOrder_Y.Checked = (PubClass.GetSystemValue("pos_only_search_last_order", "0") == "1");
        rdoOnlySearchLastOrder_N.Checked = !rdoOnlySearchLastOrder_Y.Checked;

        setAttribute(rdoBanInputBatchSale_Y, "pos_non_input_batch_sale");
        rdoBanInputBatchSale_Y.Checked = (PubClass.GetSystemValue("pos_non_input_batch_sale", "0") == "1");
        rdoBanInputBatchSale_N.Checked = !rdoBanInputBatchSale_Y.Checked;

        setAttribute(rdoRMBPayY, "pos_payway_other");
        rdoRMBPayY.Checked = (PubClass.GetSystemValue("pos_payway_other", "0") == "1");
        rdoRMBPayN.Checked = !rdoRMBPayY.Checked;
        //扫码支付即会员
        setAttribute(rdoPayCorrespond_Y, "pos_pay_vip");
        rdoPayCorrespond_Y.Checked = (PubClass.GetSystemValue("pos_pay_vip", "0") == "1");
        rdoPayCorrespond_N.Checked = !rdoPayCorrespond_Y.Checked;

        // cbNoTipsUnVip is loaded only while pos_pay_vip is on; otherwise it is locked with its
        // markup state. SaveData writes pos_notips_unvip only while pos_pay_vip is on.
        if (rdoPayCorrespond_Y.Checked)
        {
            cbNoTipsUnVip.Checked = (PubClass.GetSystemValue("pos_notips_unvip", "0") == "1");
        }
        else
        {
            cbNoTipsUnVip.Enabled = false;
        }

        setAttribute(rdoNoUserGiftGroup_Y, "pos_no_use_giftgroup_return");
        rdoNoUserGiftGroup_Y.Checked = (PubClass.GetSystemValue("pos_no_use_giftgroup_return", "0") == "1");
        rdoNoUserGiftGroup_N.Checked = !rdoNoUserGiftGroup_Y.Checked;

        setAttribute(rdoGiftOnlyUseOne_Y, "pos_no_gifttype_useone");
        rdoGiftOnlyUseOne_Y.Checked = (PubClass.GetSystemValue("pos_no_gifttype_useone", "0") == "1");
        rdoGiftOnlyUseOne_N.Checked = !rdoGiftOnlyUseOne_Y.Checked;

        setAttribute(rdoToBeCancel_Y, "msg_to_be_cancel");
        rdoToBeCancel_Y.Checked = (PubClass.GetSystemValue("msg_to_be_cancel", "1") == "1");
        rdoToBeCancel_N.Checked = !rdoToBeCancel_Y.Checked;


        setAttribute(rdoGiftQueryNoLimit_Y, "gift_query_nolimit");
        rdoGiftQueryNoLimit_Y.Checked = (PubClass.GetSystemValue("gift_query_nolimit", "0") == "1");
        rdoGiftQueryNoLimit_N.Checked = !rdoGiftQueryNoLimit_Y.Checked;

        //线上礼券付款单次限用
        TxtOnlineGfitNum.Text = PubClass.GetSystemValue("pos_no_OnLineGiftNum", "0");

        // The code_search_like tag is added here, ahead of the automatic_getbill pair. That pair's
        // Y radio gets no tag, and code_search_like itself is loaded two statements further down.
        setAttribute(rdoCodeSearchLike_Y, "code_search_like");

        rdoAutomaticGetbill_Y.Checked = (PubClass.GetSystemValue("automatic_getbill", "0") == "1");
        rdoAutomaticGetbill_N.Checked = !rdoAutomaticGetbill_Y.Checked;

        rdoCodeSearchLike_Y.Checked = (PubClass.GetSystemValue("code_search_like", "0") == "1");
        rdoCodeSearchLike_N.Checked = !rdoCodeSearchLike_Y.Checked;

        rdoDiscountByCuXiao_Y.Checked = (PubClass.GetSystemValue("discount_by_cuxiao", "0") == "1");
        rdoDiscountByCuXiao_N.Checked = !rdoDiscountByCuXiao_Y.Checked;

        setAttribute(rdoSetUserPopCouponWhenPay_Y, "set_user_pop_coupon");
        rdoSetUserPopCouponWhenPay_Y.Checked = (PubClass.GetSystemValue("set_user_pop_coupon", "0") == "1");
        rdoSetUserPopCouponWhenPay_N.Checked = !rdoSetUserPopCouponWhenPay_Y.Checked;

        setAttribute(rdoSetUserPopSavPayWhenPay_Y, "set_user_pop_savpay");
        rdoSetUserPopSavPayWhenPay_Y.Checked = (PubClass.GetSystemValue("set_user_pop_savpay", "0") == "1");
        rdoSetUserPopSavPayWhenPay_N.Checked = !rdoSetUserPopSavPayWhenPay_Y.Checked;

        setAttribute(rdoTotAutoUseSavCard_Y, "set_tot_use_savcard");
        // This pair, like rdoAutoCard, is overridden to N and locked by the handler call below
        // when set_user_pop_savpay is on.
        rdoTotAutoUseSavCard_Y.Checked = (PubClass.GetSystemValue("set_tot_use_savcard", "0") == "1");
        rdoTotAutoUseSavCard_N.Checked = !rdoTotAutoUseSavCard_Y.Checked;

        // The handler forces rdoTotAutoUseSavCard and rdoAutoCard to N and locks them, which
        // overrides the values loaded above. It runs only when automatic stored-value payment is
        // on; otherwise both pairs keep their stored values. It must follow both loads and come
        // before the tip pair below, which then reloads from its own key.
        if (rdoSetUserPopSavPayWhenPay_Y.Checked)
        {
            rdoSetUserPopSavPayWhenPay_CheckedChanged(null, null);
        }

        setAttribute(rdoSetUserPopCouponWhenPayTip_Y, "set_user_pop_coupon_tip");
        rdoSetUserPopCouponWhenPayTip_Y.Checked = (PubClass.GetSystemValue("set_user_pop_coupon_tip", "0") == "1");
        rdoSetUserPopCouponWhenPayTip_N.Checked = !rdoSetUserPopCouponWhenPayTip_Y.Checked;
        // The coupon tip pair can be edited only while the coupon Y radio is checked, matching
        // rdoSetUserPopCouponWhenPay_CheckedChanged. Its stored value is still shown while it is
        // locked.
        rdoSetUserPopCouponWhenPayTip_Y.Enabled = rdoSetUserPopCouponWhenPay_Y.Checked;
        rdoSetUserPopCouponWhenPayTip_N.Enabled = rdoSetUserPopCouponWhenPay_Y.Checked;

        setAttribute(rdoSetUserPopSavPayWhenPay_Y, "set_user_pop_savpay_tip");
        rdoSetUserPopSavPayWhenPayTip_Y.Checked = (PubClass.GetSystemValue("set_user_pop_savpay_tip", "0") == "1");
        rdoSetUserPopSavPayWhenPayTip_N.Checked = !rdoSetUserPopSavPayWhenPayTip_Y.Checked;
        // Same rule for the stored-value tip pair. Because it is loaded after the handler call
        // above, the stored tip value replaces the N that the handler forced.
        rdoSetUserPopSavPayWhenPayTip_Y.Enabled = rdoSetUserPopSavPayWhenPay_Y.Checked;
        rdoSetUserPopSavPayWhenPayTip_N.Enabled = rdoSetUserPopSavPayWhenPay_Y.Checked;

        setAttribute(rdoAsyncTotY, "async_tot");
        rdoAsyncTotY.Checked = (PubClass.GetSystemValue("async_tot", "1") == "1");
        rdoAsyncTotN.Checked = !rdoAsyncTotY.Checked;

        //前台会员输入一键查询 
        setAttribute(rdoCommonVipInputY, "common_vip_input");
        rdoCommonVipInputY.Checked = (PubClass.GetSystemValue("common_vip_input", "1") == "1");
        rdoCommonVipInputN.Checked = !rdoCommonVipInputY.Checked;

        setAttribute(rdoVipSaleQueryAllY, "pos_query_vipsale_all");
        rdoVipSaleQueryAllY.Checked = (PubClass.GetSystemValue("pos_query_vipsale_all", "0") == "1");
        rdoVipSaleQueryAllN.Checked = !rdoVipSaleQueryAllY.Checked;

        setAttribute(rdoReturnNotModSaleManY, "pos_return_nomod_saleman");
        rdoReturnNotModSaleManY.Checked = (PubClass.GetSystemValue("pos_return_nomod_saleman", "0") == "1");
        rdoReturnNotModSaleManN.Checked = !rdoReturnNotModSaleManY.Checked;

        setAttribute(rdoFlowNoPrintNewTypeY, "pos_flowno_print_type");
        rdoFlowNoPrintNewTypeY.Checked = (PubClass.GetSystemValue("pos_flowno_print_type", "1") == "1");
        rdoFlowNoPrintNewTypeN.Checked = !rdoFlowNoPrintNewTypeY.Checked;

        setAttribute(rdoPlusWelcomeTipsY, "pos_plus_welcome_tips");
        rdoPlusWelcomeTipsY.Checked = (PubClass.GetSystemValue("pos_plus_welcome_tips", "0") == "1");
        rdoPlusWelcomeTipsN.Checked = !rdoPlusWelcomeTipsY.Checked;

        setAttribute(rdoPlusAuthenticationY, "pos_plus_authentication");
        rdoPlusAuthenticationY.Checked = (PubClass.GetSystemValue("pos_plus_authentication", "0") == "1");
        rdoPlusAuthenticationN.Checked = !rdoPlusAuthenticationY.Checked;

        //缴款相关的
        txtJKAmtDown.Text = PubClass.FormatAmount(PubClass.GetSystemValue("jk_down_amt", "0"));
        // Both payment amounts pass through FormatAmount for display; SaveData applies the same
        // method before storing them.
        txtJKAmtUp.Text = PubClass.FormatAmount(PubClass.GetSystemValue("jk_up_amt", "0"));
        // jk_down_alert and jk_up_alert each hold three states. "1" checks the Y radio, "2" checks
        // the Y1 radio, and anything else, "0" included, checks the N radio. Only one radio of
        // each trio is set here.
        string strJkDownAlert = PubClass.GetSystemValue("jk_down_alert", "0");
        string strJkUpAlert = PubClass.GetSystemValue("jk_up_alert", "0");
        if (strJkDownAlert.Equals("1"))
        {
            rdoJKAmtDownY.Checked = true;
        }
        else if (strJkDownAlert.Equals("2"))
        {
            rdoJKAmtDownY1.Checked = true;
        }
        else
        {
            rdoJKAmtDownN.Checked = true;
        }

        // Same three-way mapping for the upper limit: "1" checks Y, "2" checks Y1, and anything
        // else checks N.
        if (strJkUpAlert.Equals("1"))
        {
            rdoJKAmtUpY.Checked = true;
        }
        else if (strJkUpAlert.Equals("2"))
        {
            rdoJKAmtUpY1.Checked = true;
        }
        else
        {
            rdoJKAmtUpN.Checked = true;
        }

        setAttribute(rdoJKAmtFsY, "jk_amt_fs");
        rdoJKAmtFsY.Checked = (PubClass.GetSystemValue("jk_amt_fs", "0").Equals("1"));
        rdoJKAmtFsN.Checked = !rdoJKAmtFsY.Checked;

        // The root state comes from the service, not from a system value.
        // ModifyAndroidCtrlsByRootSet must run next, before the four dependent pairs, because it
        // resets them all to N and sets whether they can be edited.
        rdoAndroidPromY.Checked = saleSetting.EnabledAndroidProm();
        rdoAndroidPromN.Checked = !rdoAndroidPromY.Checked;

        ModifyAndroidCtrlsByRootSet();

        // Each dependent Y is checked only when both the root and its own service flag are on.
        // Example: the service reports the plan flag on while the root is off, which gives N.
        rdoAndroidPromPlanY.Checked = rdoAndroidPromY.Checked && saleSetting.EnabledAndroidPromPlan();
        rdoAndroidPromPlanN.Checked = !rdoAndroidPromPlanY.Checked;

        rdoAndroidDiscountInPromY.Checked = rdoAndroidPromY.Checked && saleSetting.EnabledAndroidDiscountInProm();
        rdoAndroidDiscountInPromN.Checked = !rdoAndroidDiscountInPromY.Checked;

        rdoAndroidOnlyOneInSameRangeY.Checked = rdoAndroidPromY.Checked && saleSetting.EnabledAndroidOnlyOneInSameRange();
        rdoAndroidOnlyOneInSameRangeN.Checked = !rdoAndroidOnlyOneInSameRangeY.Checked;

        rdoAndroidModifyQtyWhenSendY.Checked = rdoAndroidPromY.Checked && saleSetting.EnabledAndroidModifyQtyWhenSend();
        rdoAndroidModifyQtyWhenSendN.Checked = !rdoAndroidModifyQtyWhenSendY.Checked;

        // Loaded only while the price-change feature flag is on. Otherwise these controls keep
        // their markup values, and SaveData skips them.
        if (isSetChangeSalePrice)
        {
            if (PubClass.GetSystemValue("ChangeSalePrice", "0") == "1")
            {
                ChangSalePriceY.Checked = true;
                ChangSalePriceN.Checked = false;
            }
            else
            {
                ChangSalePriceY.Checked = false;
                ChangSalePriceN.Checked = true;
            }

            if (PubClass.GetSystemValue("TakeGoods", "0") == "1")
            {
                TakeGoodsY.Checked = true;
                TakeGoodsN.Checked = false;
            }
            else
            {
                TakeGoodsY.Checked = false;
                TakeGoodsN.Checked = true;
            }

            #region 解密数据库链接字符串(调价功能连接本部数据库使用)

            // The login name comes from the USER ID entry of the main connection string, not from
            // the ChangeSalePriceDBU key that SaveData writes. A null result, meaning no such
            // entry, leaves the field unchanged. The password field is never filled here.
            string mainDbUserId = GetMainDbConnectionValue("USER ID");
            if (mainDbUserId != null)
            {
                txtServerLoginName.Value = mainDbUserId;
            }

            #endregion

            // Server name, port and database name round-trip through their own system keys;
            // SaveData writes them back only while one of the two features is on.
            txtServerName.Value = PubClass.GetSystemValue("ChangeSalePriceSN", "");
            txtServerPort.Value = PubClass.GetSystemValue("ChangeSalePriceSP", "");
            txtDbName.Value = PubClass.GetSystemValue("ChangeSalePriceDBN", "");
        }
    }

    public void AddCheckData()
    {

    }

    /// <summary>
    /// 保存数据
    /// </summary>
    public void SaveData()
    {
        // Any exception thrown by a step below is caught at the end and shown as a save-failure
        // alert. Steps that already ran before the exception are not undone here.
        try
        {
            // These values feed every GetOperLog call below. OperContent and OperValue are
            // overwritten for each setting, while MenuName, OperType "U" and OperTable stay fixed;
            // only the promotion-platform and price-change entries pass their own table name.
            string MenuName = "销售设置";
            string OperContent = "";
            string OperType = "U";
            string OperValue = "";
            string OperTable = "t_rm_vip_reference";

            #region 价格设置
            // Each setting follows two steps: write the new value with SetSystemValue, then log a
            // readable description and the enabled or disabled text. The value written must use
            // the encoding GetData reads, including the inverted and packed keys.
            PubClass.SetSystemValue("pos_speprice_single", rdoSpePriceSingleY.Checked ? "1" : "0");
            OperContent = "优惠过的商品允许单笔折扣/议价：" + (rdoSpePriceSingleY.Checked ? "启用" : "不启用");
            OperValue = rdoSpePriceSingleY.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(MenuName, OperContent, OperType, OperValue, OperTable, "后台数据库日志");

            PubClass.SetSystemValue("pos_speprice_all", rdoSpePriceAllY.Checked ? "1" : "0");
            OperContent = "优惠过的商品允许整笔折扣/议价：" + (rdoSpePriceAllY.Checked ? "启用" : "不启用");
            OperValue = rdoSpePriceAllY.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(MenuName, OperContent, OperType, OperValue, OperTable, "后台数据库日志");

            PubClass.SetSystemValue("pos_single_speprice", rdoSingleSpePriceY.Checked ? "1" : "0");
            OperContent = "单笔议价不可低于最低折扣：" + (rdoSingleSpePriceY.Checked ? "启用" : "不启用");
            OperValue = rdoSingleSpePriceY.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(MenuName, OperContent, OperType, OperValue, OperTable, "后台数据库日志");

            PubClass.SetSystemValue("pos_price_new_all", rdoPriceNewAllY.Checked ? "1" : "0");
            OperContent = "禁止议价的商品可整笔议价：" + (rdoPriceNewAllY.Checked ? "启用" : "不启用");
            OperValue = rdoPriceNewAllY.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(MenuName, OperContent, OperType, OperValue, OperTable, "后台数据库日志");

            PubClass.SetSystemValue("pos_dis_new_all", rdoDisNewAllY.Checked ? "1" : "0");
            OperContent = "禁止议价的商品可整笔议价：" + (rdoDisNewAllY.Checked ? "启用" : "不启用");
            OperValue = rdoDisNewAllY.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(MenuName, OperContent, OperType, OperValue, OperTable, "后台数据库日志");

            PubClass.SetSystemValue("all_prc_alow_minp", rdoAllPrcAlowMinY.Checked ? "1" : "0");
            OperContent = "整单议价后价格是否允许低于最低售价：" + (rdoAllPrcAlowMinY.Checked ? "启用" : "不启用");
            OperValue = rdoAllPrcAlowMinY.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(MenuName, OperContent, OperType, OperValue, OperTable, "后台数据库日志");

            PubClass.SetSystemValue("pos_vip_dct_item", rdoVipDctItemY.Checked ? "1" : "0");
            OperContent = "禁止折扣的商品可按会员折扣：" + (rdoVipDctItemY.Checked ? "启用" : "不启用");
            OperValue = rdoVipDctItemY.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(MenuName, OperContent, OperType, OperValue, OperTable, "后台数据库日志");

            PubClass.SetSystemValue("pos_single_amt_rec", rdoSingleAmtReduceY.Checked ? "1" : "0");
            OperContent = "单笔议价/折扣可按金额折让：" + (rdoSingleAmtReduceY.Checked ? "启用" : "不启用");
            OperValue = rdoSingleAmtReduceY.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(MenuName, OperContent, OperType, OperValue, OperTable, "后台数据库日志");

            PubClass.SetSystemValue("pos_all_amt_rec", rdoAllAmtReduceY.Checked ? "1" : "0");
            OperContent = "整笔议价/折扣可按金额折让：" + (rdoAllAmtReduceY.Checked ? "启用" : "不启用");
            OperValue = rdoAllAmtReduceY.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(MenuName, OperContent, OperType, OperValue, OperTable, "后台数据库日志");

            PubClass.SetSystemValue("pos_dis_on_source", rdoDisOnSourcePrcY.Checked ? "1" : "0");
            OperContent = "手工打折是在原价基础上打折：" + (rdoDisOnSourcePrcY.Checked ? "启用" : "不启用");
            OperValue = rdoDisOnSourcePrcY.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(MenuName, OperContent, OperType, OperValue, OperTable, "后台数据库日志");

            PubClass.SetSystemValue("pos_amt_on_source", rdoFullAmtOnSourceY.Checked ? "1" : "0");
            OperContent = "买满促销的买满金额按原价计算：" + (rdoFullAmtOnSourceY.Checked ? "启用" : "不启用");
            OperValue = rdoFullAmtOnSourceY.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(MenuName, OperContent, OperType, OperValue, OperTable, "后台数据库日志");

            PubClass.SetSystemValue("pos_amt_join_full", rdoSpePriceJoinFullY.Checked ? "1" : "0");
            OperContent = "优惠过的商品参与买满促销：" + (rdoSpePriceJoinFullY.Checked ? "启用" : "不启用");
            OperValue = rdoSpePriceJoinFullY.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(MenuName, OperContent, OperType, OperValue, OperTable, "后台数据库日志");

            // Stores the list's trimmed SelectedValue, which GetData only ever selects from its
            // six accepted values.
            PubClass.SetSystemValue("pos_dct_max", ddlMoneyType.SelectedValue.Trim());
            OperContent = "金额尾数处理方式：" + ddlMoneyType.SelectedValue.Trim();
            OperValue = ddlMoneyType.SelectedValue.Trim();
            PubClass.GetOperLog(MenuName, OperContent, OperType, OperValue, OperTable, "后台数据库日志");
            #endregion

            PubClass.SetSystemValue("pos_non_stock_alert", rdoStoteTipY.Checked ? "1" : "0");
            OperContent = "销售零(负)库存商品时提示：" + (rdoStoteTipY.Checked ? "启用" : "不启用");
            OperValue = rdoStoteTipY.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(MenuName, OperContent, OperType, OperValue, OperTable, "后台数据库日志");

            // Inverted, matching the read: a checked N writes "1". The log text describes the
            // prohibition, so N is logged as not enabled.
            PubClass.SetSystemValue("pos_non_stock_sale", rdoStoteSaleN.Checked ? "1" : "0");
            OperContent = "前台禁止销售零(负)库存商品：" + (rdoStoteSaleN.Checked ? "不启用" : "启用");
            OperValue = rdoStoteSaleN.Checked ? "不启用" : "启用";
            PubClass.GetOperLog(MenuName, OperContent, OperType, OperValue, OperTable, "后台数据库日志");

            // Written only while Y is checked; with N, both keys keep their earlier stored values.
            // A hidden box is saved as "0" even if it is ticked.
            if (rdoStoteSaleY.Checked)
            {
                PubClass.SetSystemValue("pos_standard_non_stock_sale", (cbStandardItems.Visible && cbStandardItems.Checked) ? "1" : "0");
                PubClass.SetSystemValue("pos_batch_non_stock_sale", (cbBatchItems.Visible && cbBatchItems.Checked) ? "1" : "0");
            }

            PubClass.SetSystemValue("pos_prc_zero_sale", rdoPriceZeroY.Checked ? "1" : "0");
            OperContent = "前台是否允许销售单价为零的商品：" + (rdoPriceZeroY.Checked ? "启用" : "不启用");
            OperValue = rdoPriceZeroY.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(MenuName, OperContent, OperType, OperValue, OperTable, "后台数据库日志");

            PubClass.SetSystemValue("pos_neg_prc_alert", rdoRetPrcAlertY.Checked ? "1" : "0");
            OperContent = "单笔议价/折扣后单价低于进价提示：" + (rdoRetPrcAlertY.Checked ? "启用" : "不启用");
            OperValue = rdoRetPrcAlertY.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(MenuName, OperContent, OperType, OperValue, OperTable, "后台数据库日志");

            PubClass.SetSystemValue("pos_saleman_input", rdoSaleManInputY.Checked ? "1" : "0");
            OperContent = "每单必须输入营业员：" + (rdoSaleManInputY.Checked ? "启用" : "不启用");
            OperValue = rdoSaleManInputY.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(MenuName, OperContent, OperType, OperValue, OperTable, "后台数据库日志");

            PubClass.SetSystemValue("pos_p_saleman_input", rdoTendSaleManInputY.Checked ? "1" : "0");
            OperContent = "项目储值消费每单必须输入营业员：" + (rdoTendSaleManInputY.Checked ? "启用" : "不启用");
            OperValue = rdoTendSaleManInputY.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(MenuName, OperContent, OperType, OperValue, OperTable, "后台数据库日志");

            PubClass.SetSystemValue("pos_w_prom_saleid", rdoWOrderPromoteSaleIdY.Checked ? "1" : "0");
            OperContent = "微订单营业员取商品推广所属营销员：" + (rdoWOrderPromoteSaleIdY.Checked ? "启用" : "不启用");
            OperValue = rdoWOrderPromoteSaleIdY.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(MenuName, OperContent, OperType, OperValue, OperTable, "后台数据库日志");

            PubClass.SetSystemValue("pos_w_saleman_input", rdoWOrderSaleManInputY.Checked ? "1" : "0");
            OperContent = "微订单营业员取会员档案营业员：" + (rdoWOrderSaleManInputY.Checked ? "启用" : "不启用");
            OperValue = rdoWOrderSaleManInputY.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(MenuName, OperContent, OperType, OperValue, OperTable, "后台数据库日志");

            //微订单
            PubClass.SetSystemValue("wx_not_all_branch", rdoWXNotAllBranchY.Checked ? "1" : "0");
            OperContent = "门店前台不允许处理其他门店微订单：" + (rdoWXNotAllBranchY.Checked ? "启用" : "不启用");
            OperValue = rdoWXNotAllBranchY.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(MenuName, OperContent, OperType, OperValue, OperTable, "后台数据库日志");

            //快速录单
            PubClass.SetSystemValue("quick_record", rdoQuickSheetY.Checked ? "1" : "0");
            OperContent = "快速录单：" + (rdoQuickSheetY.Checked ? "启用" : "不启用");
            OperValue = rdoQuickSheetY.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(MenuName, OperContent, OperType, OperValue, OperTable, "后台数据库日志");

            //按单退货
            PubClass.SetSystemValue("pos_ri_open_select", rdoExitSheetY.Checked ? "1" : "0");
            OperContent = "按单退货时，弹出选择商品窗口：" + (rdoExitSheetY.Checked ? "启用" : "不启用");
            OperValue = rdoExitSheetY.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(MenuName, OperContent, OperType, OperValue, OperTable, "后台数据库日志");

            PubClass.SetSystemValue("pos_ret_more", rdoAllExitY.Checked ? "1" : "0");
            OperContent = "按单退货时，一单允许多次退货：" + (rdoAllExitY.Checked ? "启用" : "不启用");
            OperValue = rdoAllExitY.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(MenuName, OperContent, OperType, OperValue, OperTable, "后台数据库日志");

            PubClass.SetSystemValue("pos_ret_only", rdoExitOnlyY.Checked ? "1" : "0");
            OperContent = "按单退货时，只能退该单商品：" + (rdoExitOnlyY.Checked ? "启用" : "不启用");
            OperValue = rdoExitOnlyY.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(MenuName, OperContent, OperType, OperValue, OperTable, "后台数据库日志");

            //按单退时若原单营业员禁用取当前营业员
            PubClass.SetSystemValue("return_sale_man_stop", rdoSaleManStopY.Checked ? "1" : "0");
            OperContent = "按单退货时，若原单营业员禁用取当前营业员：" + (rdoSaleManStopY.Checked ? "启用" : "不启用");
            OperValue = rdoSaleManStopY.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(MenuName, OperContent, OperType, OperValue, OperTable, "后台数据库日志");

            //设置淘汰退货
            PubClass.SetSystemValue("pos_rtn_wash", rdoReturnWashY.Checked ? "1" : "0");
            OperContent = "淘汰商品允许退货：" + (rdoReturnWashY.Checked ? "启用" : "不启用");
            OperValue = rdoReturnWashY.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(MenuName, OperContent, OperType, OperValue, OperTable, "后台数据库日志");

            //设置退货跨门店
            PubClass.SetSystemValue("pos_backitem_cross", rdoBackitemCrossY.Checked ? "1" : "0");
            OperContent = "允许跨门店退货：" + (rdoBackitemCrossY.Checked ? "启用" : "不启用");
            OperValue = rdoBackitemCrossY.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(MenuName, OperContent, OperType, OperValue, OperTable, "后台数据库日志");

            //POS收银计算对账记录
            PubClass.SetSystemValue("pos_rec_acctime", rdorRecAcctimeY.Checked ? "1" : "0");
            OperContent = "前台收银对账记录对账记录：" + (rdorRecAcctimeY.Checked ? "启用" : "不启用");
            OperValue = rdorRecAcctimeY.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(MenuName, OperContent, OperType, OperValue, OperTable, "后台数据库日志");

            //收银允许修改对账
            PubClass.SetSystemValue("is_modify_acc_time", rdoAccontTimeY.Checked ? "1" : "0");
            // The is_modify_acc_time value written just above comes from the radio even when
            // pos_rec_acctime forced it to N and locked it. Turning pos_rec_acctime on therefore
            // saves "0" for it.
            OperContent = "前台收银对账允许修改对账时间：" + (rdoAccontTimeY.Checked ? "启用" : "不启用");
            OperValue = rdoAccontTimeY.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(MenuName, OperContent, OperType, OperValue, OperTable, "后台数据库日志");

            PubClass.SetSystemValue("pos_pay_all", rdoRmbPayAllY.Checked ? "1" : "0");
            OperContent = "按‘人民币’键付全款：" + (rdoRmbPayAllY.Checked ? "启用" : "不启用");
            OperValue = rdoRmbPayAllY.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(MenuName, OperContent, OperType, OperValue, OperTable, "后台数据库日志");

            PubClass.SetSystemValue("pos_tot_rollback", rdoTotRollBackY.Checked ? "1" : "0");
            OperContent = "按'结算键'恢复销售状态：" + (rdoTotRollBackY.Checked ? "启用" : "不启用");
            OperValue = rdoTotRollBackY.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(MenuName, OperContent, OperType, OperValue, OperTable, "后台数据库日志");

            // Packs the required flag and the auto-member mode as "required/mode" for GetData to
            // split. The mode is "2" when ckbSaleVipAutoKZ is ticked and "1" otherwise. Example: Y
            // with that box ticked writes "1/2"; N writes "0/1", because the handler forces the
            // box off.
            PubClass.SetSystemValue("pos_salevipno_input", string.Format("{0}/{1}", rdoSaleVipNoInputY.Checked ? "1" : "0", ckbSaleVipAutoKZ.Checked ? "2" : "1"));
            OperContent = "每单必须使用会员卡：" + (rdoSaleVipNoInputY.Checked ? "启用" : "不启用");
            OperValue = rdoSaleVipNoInputY.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(MenuName, OperContent, OperType, OperValue, OperTable, "后台数据库日志");

            PubClass.SetSystemValue("pos_vipno_input", rdoVipNoInputY.Checked ? "1" : "0");
            OperContent = "每单必须使用会员卡：" + (rdoVipNoInputY.Checked ? "启用" : "不启用");
            OperValue = rdoVipNoInputY.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(MenuName, OperContent, OperType, OperValue, OperTable, "后台数据库日志");

            // Inverted: Y stores "0" and N stores "1", matching GetData. The next two keys use the
            // same inversion.
            PubClass.SetSystemValue("pos_key_input", rdoVipNoY.Checked ? "0" : "1");
            OperContent = "禁止键盘输入会员号：" + (rdoVipNoY.Checked ? "启用" : "不启用");
            OperValue = rdoVipNoY.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(MenuName, OperContent, OperType, OperValue, OperTable, "后台数据库日志");

            PubClass.SetSystemValue("pos_key_input_sav", rdoChuzhiNoY.Checked ? "0" : "1");
            OperContent = "禁止键盘输入储值卡号：" + (rdoChuzhiNoY.Checked ? "启用" : "不启用");
            OperValue = rdoChuzhiNoY.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(MenuName, OperContent, OperType, OperValue, OperTable, "后台数据库日志");

            PubClass.SetSystemValue("pos_vip_IsLike", rdoIsLikeY.Checked ? "0" : "1");
            OperContent = "输入会员号允许模糊查询：" + (rdoIsLikeY.Checked ? "启用" : "不启用");
            OperValue = rdoIsLikeY.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(MenuName, OperContent, OperType, OperValue, OperTable, "后台数据库日志");

            PubClass.SetSystemValue("pos_vip_jzfirst", rdoVipJZFirstY.Checked ? "1" : "0");
            OperContent = "前台输入会员号优先精准匹配：" + (rdoVipJZFirstY.Checked ? "启用" : "不启用");
            OperValue = rdoVipJZFirstY.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(MenuName, OperContent, OperType, OperValue, OperTable, "后台数据库日志");

            PubClass.SetSystemValue("pos_vip_gz_msg", rdoVipMsgGZY.Checked ? "1" : "0");
            OperContent = "输入会员后，提示挂账信息：" + (rdoVipMsgGZY.Checked ? "启用" : "不启用");
            OperValue = rdoVipMsgGZY.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(MenuName, OperContent, OperType, OperValue, OperTable, "后台数据库日志");

            // Rebuilds the six-part '|' list in the order GetData reads it, and btnSave_Click has
            // already ensured at least one part is "1". Example: only chkCardNo and chkMobile
            // ticked gives "0|1|1|0|0|0".
            string myRange = (chkCardID.Checked ? "1" : "0") + "|"
                           + (chkCardNo.Checked ? "1" : "0") + "|"
                           + (chkMobile.Checked ? "1" : "0") + "|"
                           + (chkTel.Checked ? "1" : "0") + "|"
                           + (chkVipName.Checked ? "1" : "0") + "|"
                           + (chkVipZJM.Checked ? "1" : "0");
            PubClass.SetSystemValue("pos_viplike_range", myRange);
            OperContent = "输入会员号允许模糊查询范围：" + myRange;
            OperValue = myRange;
            PubClass.GetOperLog(MenuName, OperContent, OperType, OperValue, OperTable, "后台数据库日志");

            // Builds exactly ten comma slots in the order GetData reads them. An unticked box
            // gives an empty slot, and a ticked box with empty text gives its position number.
            // Example: box 1 ticked with text "5", box 3 ticked with empty text, and the rest
            // clear gives "5,,3,,,,,,,".
            string myVipDispMsg = (chkCard_Id.Checked ? (txtnum1.Text == "" ? "1" : txtnum1.Text) : "") + ","
                           + (chkVip_Name.Checked ? (txtnum2.Text == "" ? "2" : txtnum2.Text) : "") + ","
                           + (chkLevel.Checked ? (txtnum3.Text == "" ? "3" : txtnum3.Text) : "") + ","
                           + (chkPhone.Checked ? (txtnum4.Text == "" ? "4" : txtnum4.Text) : "") + ","
                           + (chkBirthday.Checked ? (txtnum5.Text == "" ? "5" : txtnum5.Text) : "") + ","
                           + (chkScore.Checked ? (txtnum6.Text == "" ? "6" : txtnum6.Text) : "") + ","
                           + (chkUsedate.Checked ? (txtnum7.Text == "" ? "7" : txtnum7.Text) : "") + ","
                           + (chkMemo.Checked ? (txtnum8.Text == "" ? "8" : txtnum8.Text) : "") + ","
                           + (chkBranch_No.Checked ? (txtnum9.Text == "" ? "9" : txtnum9.Text) : "") + ","
                           + (chkSaleMan.Checked ? (txtnum10.Text == "" ? "10" : txtnum10.Text) : "");
            PubClass.SetSystemValue("pos_sale_msg", myVipDispMsg);

            OperContent = "销售会员提示自定义：" + myVipDispMsg;
            OperValue = myVipDispMsg;
            PubClass.GetOperLog(MenuName, OperContent, OperType, OperValue, OperTable, "后台数据库日志");

            // 5、前台会员卡和储值卡同时使用
            PubClass.SetSystemValue("pos_vip_sav", rdoVipSavSameY.Checked ? "1" : "0");
            OperContent = "前台会员卡和储值卡同时使用：" + (rdoVipSavSameY.Checked ? "启用" : "不启用");
            OperValue = rdoVipSavSameY.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(MenuName, OperContent, OperType, OperValue, OperTable, "后台数据库日志");

            //找零记录储值卡
            PubClass.SetSystemValue("pos_chg_sav", rdoPosChgSavY.Checked ? "1" : "0");
            OperContent = "前台找零金额记录：" + (rdoPosChgSavY.Checked ? "启用" : "不启用");
            OperValue = rdoPosChgSavY.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(MenuName, OperContent, OperType, OperValue, OperTable, "后台数据库日志");

            PubClass.SetSystemValue("pos_getnum_gwj", rdoShpPayChgY.Checked ? "1" : "0");
            OperContent = "购物券付款找零：" + (rdoShpPayChgY.Checked ? "启用" : "不启用");
            OperValue = rdoShpPayChgY.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(MenuName, OperContent, OperType, OperValue, OperTable, "后台数据库日志");

            //精确识别礼券号段
            PubClass.SetSystemValue("pos_check_shp", rdoCheckShpY.Checked ? "1" : "0");
            OperContent = "礼券必须检测有效性：" + (rdoCheckShpY.Checked ? "启用" : "不启用");
            OperValue = rdoCheckShpY.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(MenuName, OperContent, OperType, OperValue, OperTable, "后台数据库日志");

            PubClass.SetSystemValue("pos_return_gift", rdoReturnGiftCertY.Checked ? "1" : "0");
            OperContent = "礼券必须检测有效性：" + (rdoReturnGiftCertY.Checked ? "启用" : "不启用");
            OperValue = rdoReturnGiftCertY.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(MenuName, OperContent, OperType, OperValue, OperTable, "后台数据库日志");



            // 3、前台机注册审核功能
            PubClass.SetSystemValue("pos_reg_approve", rdosPosApproveY.Checked ? "1" : "0");
            OperContent = "前台机注册增加审核功能：" + (rdosPosApproveY.Checked ? "启用" : "不启用");
            OperValue = rdosPosApproveY.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(MenuName, OperContent, OperType, OperValue, OperTable, "后台数据库日志");
            // 仅只支持按单退货
            PubClass.SetSystemValue("pos_return_bysheet", rdReturnBySheetY.Checked ? "1" : "0");
            OperContent = "仅只支持按单退货：" + (rdReturnBySheetY.Checked ? "启用" : "不启用");
            OperValue = rdReturnBySheetY.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(MenuName, OperContent, OperType, OperValue, OperTable, "后台数据库日志");
            //前台助记码销售
            PubClass.SetSystemValue("pos_zjm_input", rdosZJMY.Checked ? "1" : "0");
            OperContent = "前台支持助记码销售 ：" + (rdosZJMY.Checked ? "启用" : "不启用");
            OperValue = rdosZJMY.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(MenuName, OperContent, OperType, OperValue, OperTable, "后台数据库日志");

            //前台会员卡自动带出储值卡
            PubClass.SetSystemValue("pos_auto_savcard", rdoAutoCardY.Checked ? "1" : "0");
            OperContent = "前台会员卡自动带出储值卡 ：" + (rdoAutoCardY.Checked ? "启用" : "不启用");
            OperValue = rdoAutoCardY.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(MenuName, OperContent, OperType, OperValue, OperTable, "后台数据库日志");

            //前台会员冲减积分禁止键盘输入会员号
            PubClass.SetSystemValue("pos_cj_acc_key", rdoCjAccKeyY.Checked ? "1" : "0");
            OperContent = "前台会员冲减积分禁止键盘输入会员号 ：" + (rdoCjAccKeyY.Checked ? "启用" : "不启用");
            OperValue = rdoCjAccKeyY.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(MenuName, OperContent, OperType, OperValue, OperTable, "后台数据库日志");

            //前台商品编码入录禁止模糊查询
            PubClass.SetSystemValue("pos_query_item", rdoSaleKeyY.Checked ? "1" : "0");
            OperContent = "前台销售商品编码入录禁止模糊查询 ：" + (rdoSaleKeyY.Checked ? "启用" : "不启用");
            OperValue = rdoSaleKeyY.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(MenuName, OperContent, OperType, OperValue, OperTable, "后台数据库日志");

            //前台销售计重商品允许改数量
            PubClass.SetSystemValue("pos_scalqty_modify", rdoScalQtyModifyY.Checked ? "1" : "0");
            OperContent = "前台销售计重商品允许改数量 ：" + (rdoScalQtyModifyY.Checked ? "启用" : "不启用");
            OperValue = rdoScalQtyModifyY.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(MenuName, OperContent, OperType, OperValue, OperTable, "后台数据库日志");

            //前台会员消费使用会员自身默认营业员
            PubClass.SetSystemValue("pos_vip_saleman", rdoVipPosSalemanY.Checked ? "1" : "0");
            OperContent = "前台会员消费使用会员自身默认营业员 ：" + (rdoVipPosSalemanY.Checked ? "启用" : "不启用");
            OperValue = rdoVipPosSalemanY.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(MenuName, OperContent, OperType, OperValue, OperTable, "后台数据库日志");

            PubClass.SetSystemValue("vip_bind_saleman", rdoVipBindSaleManY.Checked ? "1" : "0");
            OperContent = "没有所属营销员的会员在前台结算自动绑定当前营销员 ：" + (rdoVipBindSaleManY.Checked ? "启用" : "不启用");
            OperValue = rdoVipBindSaleManY.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(MenuName, OperContent, OperType, OperValue, OperTable, "后台数据库日志");


            PubClass.SetSystemValue("pos_savpay_savRet", rdoSavPaySavReturnY.Checked ? "1" : "0");
            OperContent = "按单退货时，如含储值卡付款则默认退回储值卡 ：" + (rdoSavPaySavReturnY.Checked ? "启用" : "不启用");
            OperValue = rdoSavPaySavReturnY.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(MenuName, OperContent, OperType, OperValue, OperTable, "后台数据库日志");

            //原单含移动支付时按单退货提示操作员
            PubClass.SetSystemValue("ret_amt_tips", rdoReturnAmtTips_Y.Checked ? "1" : "0");
            OperContent = "若原单具有移动支付方式，提示操作员：" + (rdoReturnAmtTips_Y.Checked ? "启用" : "不启用");
            OperValue = rdoReturnAmtTips_Y.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(MenuName, OperContent, OperType, OperValue, OperTable, "后台数据库日志");
            PubClass.SetSystemValue("chk_no_msg", chkNoMsg.Checked ? "1" : "0");
            OperContent = "不显示消息提醒：" + (chkNoMsg.Checked ? "启用" : "不启用");
            OperValue = chkNoMsg.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(MenuName, OperContent, OperType, OperValue, OperTable, "后台数据库日志");

            PubClass.SetSystemValue("pos_scorepay_Ret", rdoScorePayRetY.Checked ? "1" : "0");
            OperContent = "按单退货时，如含积分付款则默认退回积分 ：" + (rdoScorePayRetY.Checked ? "启用" : "不启用");
            OperValue = rdoScorePayRetY.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(MenuName, OperContent, OperType, OperValue, OperTable, "后台数据库日志");

            PubClass.SetSystemValue("pos_detain_goods", rdoDetainGoodsY.Checked ? "1" : "0");
            OperContent = "寄存取货时若此单有欠款则扣留等额的寄存商品 ：" + (rdoDetainGoodsY.Checked ? "启用" : "不启用");
            OperValue = rdoDetainGoodsY.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(MenuName, OperContent, OperType, OperValue, OperTable, "后台数据库日志");

            //寄存取货不允许小数
            PubClass.SetSystemValue("jcqh_no_point", rdoJCNoPointY.Checked ? "1" : "0");
            OperContent = "寄存取货时不能输入小数 ：" + (rdoJCNoPointY.Checked ? "启用" : "不启用");
            OperValue = rdoJCNoPointY.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(MenuName, OperContent, OperType, OperValue, OperTable, "后台数据库日志");

            //只允许会员使用寄存功能
            PubClass.SetSystemValue("pos_vip_detain", rhoOblyVIPUseJCY.Checked ? "1" : "0");
            OperContent = "只允许会员使用寄存功能 ：" + (rhoOblyVIPUseJCY.Checked ? "启用" : "不启用");
            OperValue = rhoOblyVIPUseJCY.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(MenuName, OperContent, OperType, OperValue, OperTable, "后台数据库日志");

            PubClass.SetSystemValue("pos_branch_detain", rhoOnlyBranchUseJCY.Checked ? "1" : "0");
            OperContent = "禁止跨店寄存 ：" + (rhoOnlyBranchUseJCY.Checked ? "启用" : "不启用");
            OperValue = rhoOnlyBranchUseJCY.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(MenuName, OperContent, OperType, OperValue, OperTable, "后台数据库日志");

            // Becomes "1/N" when the limit is on with a valid day count, and "0" when it is off.
            // Example: Y with the text "30" stores "1/30".
            string strJCLimitDays = "";
            if (rdoJCLimitDaysY.Checked)
            {
                if (JCLimitDays.Text.Trim() != "")
                {
                    // Convert.ToInt32 throws on text that is not a whole number, such as "abc" or
                    // "2.5". The outer catch then shows the save-failure alert; a negative number
                    // gets its own alert instead.
                    if (Convert.ToInt32(JCLimitDays.Text.Trim()) < 0)
                    {
                        BasePage.Alert("寄存时间启用后，天数必须大于等于0！", Page);
                        JCLimitDays.Focus();
                        // Returning here skips every later setting and the success message.
                        // Settings earlier in this method have already been passed to
                        // SetSystemValue and logged.
                        return;
                    }
                    else
                    {
                        string strJCLimitDaysYN = JCLimitDays.Text.Trim();
                        strJCLimitDays += "1";
                        strJCLimitDays += "/" + strJCLimitDaysYN;
                    }
                }
                else
                {
                    BasePage.Alert("寄存时间启用后，天数不可为空！", Page);
                    JCLimitDays.Focus();
                    return;
                }
            }
            else
            {
                strJCLimitDays = "0";
            }
            PubClass.SetSystemValue("pos_jc_limit_days", strJCLimitDays);
            // The log shows the day text as typed, not the stored "1/N" form.
            OperContent = "前台寄存只寄存n天内的销售单：" + (rdoJCLimitDaysY.Checked ? "启用,值为：" + JCLimitDays.Text : "不启用");
            OperValue = rdoJCLimitDaysY.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(MenuName, OperContent, OperType, OperValue, OperTable, "后台数据库日志");


            PubClass.SetSystemValue("pos_tx_yhhyqk", rdoYFHYQKY.Checked ? "1" : "0");
            OperContent = "前台提醒孕妇怀孕情况 ：" + (rdoYFHYQKY.Checked ? "启用" : "不启用");
            OperValue = rdoYFHYQKY.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(MenuName, OperContent, OperType, OperValue, OperTable, "后台数据库日志");

            PubClass.SetSystemValue("pos_tx_bbsrqk", rdoBBSRQKY.Checked ? "1" : "0");
            OperContent = "前台提醒宝宝生日情况 ：" + (rdoBBSRQKY.Checked ? "启用" : "不启用");
            OperValue = rdoBBSRQKY.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(MenuName, OperContent, OperType, OperValue, OperTable, "后台数据库日志");

            PubClass.SetSystemValue("pos_tx_ycqtxsj", txtYCQTXSJ.Text.Trim());
            OperContent = "孕妇预产期提醒时间 ：" + txtYCQTXSJ.Text.Trim();
            OperValue = txtYCQTXSJ.Text.Trim();
            PubClass.GetOperLog(MenuName, OperContent, OperType, OperValue, OperTable, "后台数据库日志");


            PubClass.SetSystemValue("pos_jtjsz", rdoSaleJszY.Checked ? "1" : "0");
            OperContent = "件数折按照N数N折计算(阶梯折) ：" + (rdoSaleJszY.Checked ? "启用" : "不启用");
            OperValue = rdoSaleJszY.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(MenuName, OperContent, OperType, OperValue, OperTable, "后台数据库日志");


            PubClass.SetSystemValue("pos_yctj", radYCTJY.Checked ? "1" : "0");
            OperContent = "促销优惠过的商品可参与条件组合促销 ：" + (radYCTJY.Checked ? "启用" : "不启用");
            OperValue = radYCTJY.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(MenuName, OperContent, OperType, OperValue, OperTable, "后台数据库日志");


            PubClass.SetSystemValue("pos_selectmorecx", radSelectMoreCXY.Checked ? "1" : "0");
            OperContent = "前台促销方案允许多选(优惠叠加) ：" + (radSelectMoreCXY.Checked ? "启用" : "不启用");
            OperValue = radSelectMoreCXY.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(MenuName, OperContent, OperType, OperValue, OperTable, "后台数据库日志");

            PubClass.SetSystemValue("pos_promotion_odd", radPromotionOddOnSaleOn.Checked ? "1" : "0");
            OperContent = "偶数特价促销中的奇数部分按照原售价进行销售 ：" + (radPromotionOddOnSaleOn.Checked ? "启用" : "不启用");
            OperValue = radPromotionOddOnSaleOn.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(MenuName, OperContent, OperType, OperValue, OperTable, "后台数据库日志");

            PubClass.SetSystemValue("pos_GWQ_effect", radSendGWQeffectY.Checked ? "1" : "0");
            OperContent = "本次消费赠送礼券立即生效 ：" + (radSendGWQeffectY.Checked ? "启用" : "不启用");
            OperValue = radSendGWQeffectY.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(MenuName, OperContent, OperType, OperValue, OperTable, "后台数据库日志");

            PubClass.SetSystemValue("chk_plus_limit_all", rdoCheckPlusLimitY.Checked ? "1" : "0");
            OperContent = "PLUS会员输入商品检测PLUS限额 ：" + (rdoCheckPlusLimitY.Checked ? "启用" : "不启用");
            OperValue = rdoCheckPlusLimitY.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(MenuName, OperContent, OperType, OperValue, OperTable, "后台数据库日志");


            PubClass.SetSystemValue("pos_cal_qty", rdoPosCalQtyY.Checked ? "1" : "0");
            OperContent = "前台13位金额码可享受【直接特价】 ：" + (rdoPosCalQtyY.Checked ? "启用" : "不启用");
            OperValue = rdoPosCalQtyY.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(MenuName, OperContent, OperType, OperValue, OperTable, "后台数据库日志");


            //促销方案不积分时整单不享受积分
            PubClass.SetSystemValue("promotion_noacc", radPromotionNoAccY.Checked ? "1" : "0");
            OperContent = "促销方案不积分时整单不享受积分 ：" + (radPromotionNoAccY.Checked ? "启用" : "不启用");
            OperValue = radPromotionNoAccY.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(MenuName, OperContent, OperType, OperValue, OperTable, "后台数据库日志");

            PubClass.SetSystemValue("pos_accpay_flag", radVipAccPayFlagY.Checked ? "1" : "0");
            OperContent = "销售单据积分付款后整单不享受积分 ：" + (radVipAccPayFlagY.Checked ? "启用" : "不启用");
            OperValue = radVipAccPayFlagY.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(MenuName, OperContent, OperType, OperValue, OperTable, "后台数据库日志");

            PubClass.SetSystemValue("pos_certpay_flag", radCertAccPayFlagY.Checked ? "1" : "0");
            OperContent = "销售单据礼券付款后整单不享受积分 ：" + (radCertAccPayFlagY.Checked ? "启用" : "不启用");
            OperValue = radCertAccPayFlagY.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(MenuName, OperContent, OperType, OperValue, OperTable, "后台数据库日志");

            PubClass.SetSystemValue("pos_noacc", radPosSaleNoAccY.Checked ? "1" : "0");
            OperContent = "销售单据整单不享受积分 ：" + (radPosSaleNoAccY.Checked ? "启用" : "不启用");
            OperValue = radPosSaleNoAccY.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(MenuName, OperContent, OperType, OperValue, OperTable, "后台数据库日志");

            // Y writes "1". N writes "0/" plus the RMB box state, which is the layout GetData
            // parses by its third character. Example: N with the box ticked writes "0/1".
            string txtCashierbill = rdoPOSCashierBillY.Checked ? "1" : "0";

            OperContent = "收银员查看前台收银对账金额 ：" + (rdoPOSCashierBillY.Checked ? "启用" : "不启用");
            if (txtCashierbill.Equals("0"))
            {
                txtCashierbill = string.Format("{0}/{1}", txtCashierbill, cbCashierBillRMB.Checked ? "1" : "0");
                // Only the N case adds a "/RMB" part to the log text.
                OperContent = string.Format("{0}/RMB:{1}", OperContent, cbCashierBillRMB.Checked ? "启用" : "不启用");
            }

            PubClass.SetSystemValue("pos_cashierbill", txtCashierbill);
            OperValue = rdoPOSCashierBillY.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(MenuName, OperContent, OperType, OperValue, OperTable, "后台数据库日志");

            //取消订货时储值卡付款默认退回储值卡
            PubClass.SetSystemValue("pos_custorder_savret", rdoCustOrderSavPayReturnSavY.Checked ? "1" : "0");
            OperContent = "取消订货时，如含储值卡付款则默认退回储值卡 ：" + (rdoCustOrderSavPayReturnSavY.Checked ? "启用" : "不启用");
            OperValue = rdoCustOrderSavPayReturnSavY.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(MenuName, OperContent, OperType, OperValue, OperTable, "后台数据库日志");


            PubClass.SetSystemValue("limit_use_cert_num", rdoDJQServalUseY.Checked ? "1" : "0");
            OperContent = "对于一单销售是否可使用多个类型代金券 ：" + (rdoDJQServalUseY.Checked ? "启用" : "不启用");
            OperValue = rdoDJQServalUseY.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(MenuName, OperContent, OperType, OperValue, OperTable, "后台数据库日志");

            PubClass.SetSystemValue("pos_tx_cksq", rdoCKSQY.Checked ? "1" : "0");
            OperContent = "前台通过授权卡进行授权（限磁卡） ：" + (rdoCKSQY.Checked ? "启用" : "不启用");
            OperValue = rdoCKSQY.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(MenuName, OperContent, OperType, OperValue, OperTable, "后台数据库日志");


            // The typed text is passed through FormatAmount before it is stored and logged, so the
            // stored form is whatever that method returns.
            string newPosChgAmt = PubClass.FormatAmount(txtPosChgAmt.Text.Trim());
            PubClass.SetSystemValue("pos_chg_amt", newPosChgAmt);
            OperContent = "抹零不允许超过：" + newPosChgAmt;
            OperValue = newPosChgAmt;
            PubClass.GetOperLog(MenuName, OperContent, OperType, OperValue, OperTable, "后台数据库日志");

            //前台会员查询支持线上会员查询 
            PubClass.SetSystemValue("pos_vip_scan_code", rdoPosVipScanCodeY.Checked ? "1" : "0");
            OperContent = "前台会员查询支持线上会员查询：" + (rdoPosVipScanCodeY.Checked ? "启用" : "不启用");
            OperValue = rdoPosVipScanCodeY.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(MenuName, OperContent, OperType, OperValue, OperTable, "后台数据库日志");

            //前台对账后打印
            PubClass.SetSystemValue("pos_dzprint", rdoDZPrintY.Checked ? "1" : "0");
            // The pos_dzprint value written just above is always saved. When pos_rec_acctime is
            // off, the radios were forced to N, so "0" is written.
            OperContent = " 前台对账后打印 ：" + (rdoDZPrintY.Checked ? "启用" : "不启用");
            OperValue = rdoDZPrintY.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(MenuName, OperContent, OperType, OperValue, OperTable, "后台数据库日志");
            //储值卡付款余额不足时弹出充值窗口
            PubClass.SetSystemValue("savecd_pmp_insuffbal", rdoPromptOfInsufficientBalY.Checked ? "1" : "0");
            OperContent = "储值卡付款余额不足时弹出充值窗口：" + (rdoPromptOfInsufficientBalY.Checked ? "启用" : "不启用");
            OperValue = rdoPromptOfInsufficientBalY.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(MenuName, OperContent, OperType, OperValue, OperTable, "后台数据库日志");

            PubClass.SetSystemValue("only_members_debts", rdOnlyMembersDebtsY.Checked ? "1" : "0");
            OperContent = "仅限会员挂账：" + (rdOnlyMembersDebtsY.Checked ? "启用" : "不启用");
            OperValue = rdOnlyMembersDebtsY.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(MenuName, OperContent, OperType, OperValue, OperTable, "后台数据库日志");

            //禁止计次充值手工录入
            PubClass.SetSystemValue("no_jc_enter", rdNoJCEnterY.Checked ? "1" : "0");
            OperContent = "禁止计次充值手工录入：" + (rdNoJCEnterY.Checked ? "启用" : "不启用");
            OperValue = rdNoJCEnterY.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(MenuName, OperContent, OperType, OperValue, OperTable, "后台数据库日志");
            //前台计次消费必须选择技师
            PubClass.SetSystemValue("jc_tech_enter", rdJCTechEnterY.Checked ? "1" : "0");
            OperContent = "前台计次消费必须选择技师：" + (rdJCTechEnterY.Checked ? "启用" : "不启用");
            OperValue = rdJCTechEnterY.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(MenuName, OperContent, OperType, OperValue, OperTable, "后台数据库日志");

            // 按付款方式设置开启钱箱
            PubClass.SetSystemValue("open_drawer_bypayway", rdOpenDrawerByPayWayY.Checked ? "1" : "0");
            OperContent = "按付款方式设置开启钱箱：" + (rdOpenDrawerByPayWayY.Checked ? "启用" : "不启用");
            OperValue = rdOpenDrawerByPayWayY.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(MenuName, OperContent, OperType, OperValue, OperTable, "后台数据库日志");

            PubClass.SetSystemValue("cashier_all_use", rdPosCashierAllBranchUse_Y.Checked ? "1" : "0");
            OperContent = "前台收银员通用：" + (rdPosCashierAllBranchUse_Y.Checked ? "启用" : "不启用");
            OperValue = rdPosCashierAllBranchUse_Y.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(MenuName, OperContent, OperType, OperValue, OperTable, "后台数据库日志");

            // Written from the box whether or not it is locked, so a locked box still saves its
            // tick.
            PubClass.SetSystemValue("chk_head_shared", chkIsHead.Checked ? "1" : "0");
            OperContent = "仅限总部：" + (chkIsHead.Checked ? "启用" : "不启用");
            OperValue = chkIsHead.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(MenuName, OperContent, OperType, OperValue, OperTable, "后台数据库日志");

            PubClass.SetSystemValue("kz_vip_offline", rdPosKZVipOffline_Y.Checked ? "1" : "0");
            OperContent = "客至断网会员销售：" + (rdPosKZVipOffline_Y.Checked ? "启用" : "不启用");
            OperValue = rdPosKZVipOffline_Y.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(MenuName, OperContent, OperType, OperValue, OperTable, "后台数据库日志");

            PubClass.SetSystemValue("kz_vip_st_hid", rdPosKZVipStHid_Y.Checked ? "1" : "0");
            OperContent = "客至寄存/取货功能：" + (rdPosKZVipStHid_Y.Checked ? "隐藏" : "显示");
            OperValue = rdPosKZVipStHid_Y.Checked ? "隐藏" : "显示";
            PubClass.GetOperLog(MenuName, OperContent, OperType, OperValue, OperTable, "后台数据库日志");

            PubClass.SetSystemValue("kz_is_platpos", rdPosKZPlatform_Plat.Checked ? "1" : "0");
            OperContent = "客至零售中台/客至专业版：" + (rdPosKZPlatform_Plat.Checked ? "零售中台" : "专业版");
            OperValue = rdPosKZPlatform_Plat.Checked ? "零售中台" : "专业版";
            PubClass.GetOperLog(MenuName, OperContent, OperType, OperValue, OperTable, "后台数据库日志");

            // Written whatever the box's lock state is. A "0" is saved only when the box is clear,
            // as it is after the professional-mode handler runs.
            PubClass.SetSystemValue("pos_enable_jalvino_vip", cbEnableSIXUNVIP.Checked ? "1" : "0");
            OperContent = "仅限总部：" + (cbEnableSIXUNVIP.Checked ? "启用" : "不启用");
            OperValue = cbEnableSIXUNVIP.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(MenuName, OperContent, OperType, OperValue, OperTable, "后台数据库日志");

            PubClass.SetSystemValue("pos_enable_kzyth", cbEnableKZYTH.Checked ? "1" : "0");
            OperContent = "启用客至一体化：" + (cbEnableKZYTH.Checked ? "启用" : "不启用");
            OperValue = cbEnableKZYTH.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(MenuName, OperContent, OperType, OperValue, OperTable, "后台数据库日志");

            PubClass.SetSystemValue("qr_open_approve", rdoQROpenApprove_Y.Checked ? "1" : "0");
            OperContent = "快速录单可以审核：" + (rdoQROpenApprove_Y.Checked ? "启用" : "不启用");
            OperValue = rdoQROpenApprove_Y.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(MenuName, OperContent, OperType, OperValue, OperTable, "后台数据库日志");

            PubClass.SetSystemValue("gwq_select", rdoGWQSelect_Y.Checked ? "1" : "0");
            OperContent = "结算时弹出购物券选择：" + (rdoGWQSelect_Y.Checked ? "启用" : "不启用");
            OperValue = rdoGWQSelect_Y.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(MenuName, OperContent, OperType, OperValue, OperTable, "后台数据库日志");
            PubClass.SetSystemValue("default_amount", rdoDefaultAmount_Y.Checked ? "1" : "0");
            OperContent = "结算界面自动默认销售金额为结算金额：" + (rdoDefaultAmount_Y.Checked ? "启用" : "不启用");
            OperValue = rdoDefaultAmount_Y.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(MenuName, OperContent, OperType, OperValue, OperTable, "后台数据库日志");

            PubClass.SetSystemValue("Bank_Require_CardNo", rdoBankPayRequireCardNo_Y.Checked ? "1" : "0");
            OperContent = "银行卡结账时必须输入银行卡号：" + (rdoBankPayRequireCardNo_Y.Checked ? "启用" : "不启用");
            OperValue = rdoBankPayRequireCardNo_Y.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(MenuName, OperContent, OperType, OperValue, OperTable, "后台数据库日志");

            PubClass.SetSystemValue("send_tax_input", RadioSendBranchY.Checked ? "1" : "0");
            OperContent = "允许总部为门店发放礼券：" + (RadioSendBranchY.Checked ? "启用" : "不启用");
            OperValue = RadioSendBranchY.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(MenuName, OperContent, OperType, OperValue, OperTable, "后台数据库日志");

            PubClass.SetSystemValue("pos_no_down_novalid", rdoOutGoods_Y.Checked ? "1" : "0");
            OperContent = "前台淘汰商品下载：" + (rdoOutGoods_Y.Checked ? "启用" : "不启用");
            OperValue = rdoOutGoods_Y.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(MenuName, OperContent, OperType, OperValue, OperTable, "后台数据库日志");

            PubClass.SetSystemValue("pos_rmbpay_alert", rdoAlertRMBPay_Y.Checked ? "1" : "0");
            OperContent = "前台人民币现金结算时需操作员再次确认：" + (rdoAlertRMBPay_Y.Checked ? "启用" : "不启用");
            OperValue = rdoAlertRMBPay_Y.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(MenuName, OperContent, OperType, OperValue, OperTable, "后台数据库日志");

            PubClass.SetSystemValue("pos_QHCode", rdoQHCheckMode_Y.Checked ? "1" : "0");
            OperContent = "取货校验模式：" + (rdoQHCheckMode_Y.Checked ? "启用" : "不启用");
            OperValue = rdoQHCheckMode_Y.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(MenuName, OperContent, OperType, OperValue, OperTable, "后台数据库日志");

            PubClass.SetSystemValue("pos_qhcheck_modify_mobile", rdoQHCheckModifyMobile_Y.Checked ? "1" : "0");
            OperContent = "取货校验允许修改手机号：" + (rdoQHCheckModifyMobile_Y.Checked ? "启用" : "不启用");
            OperValue = rdoQHCheckModifyMobile_Y.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(MenuName, OperContent, OperType, OperValue, OperTable, "后台数据库日志");

            PubClass.SetSystemValue("pos_only_search_last_order", rdoOnlySearchLastOrder_Y.Checked ? "1" : "0");
            OperContent = "交易查询仅允许查询最后一单：" + (rdoOnlySearchLastOrder_Y.Checked ? "启用" : "不启用");
            OperValue = rdoOnlySearchLastOrder_Y.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(MenuName, OperContent, OperType, OperValue, OperTable, "后台数据库日志");

            PubClass.SetSystemValue("pos_non_input_batch_sale", rdoBanInputBatchSale_Y.Checked ? "1" : "0");
            OperContent = "禁止前台销售手工输入批次号销售：" + (rdoBanInputBatchSale_Y.Checked ? "启用" : "不启用");
            OperValue = rdoBanInputBatchSale_Y.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(MenuName, OperContent, OperType, OperValue, OperTable, "后台数据库日志");

            PubClass.SetSystemValue("pos_payway_other", rdoRMBPayY.Checked ? "1" : "0");
            OperContent = "前台移动支付支持与其他付款方式同时存在再次确认：" + (rdoRMBPayY.Checked ? "启用" : "不启用");
            OperValue = rdoRMBPayY.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(MenuName, OperContent, OperType, OperValue, OperTable, "后台数据库日志");

            PubClass.SetSystemValue("pos_pay_vip", rdoPayCorrespond_Y.Checked ? "1" : "0");
            OperContent = "扫码支付即会员：" + (rdoPayCorrespond_Y.Checked ? "启用" : "不启用");
            OperValue = rdoPayCorrespond_Y.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(MenuName, OperContent, OperType, OperValue, OperTable, "后台数据库日志");
            // Written only while pos_pay_vip is on; otherwise pos_notips_unvip keeps its earlier
            // stored value.
            if (rdoPayCorrespond_Y.Checked)
            {
                PubClass.SetSystemValue("pos_notips_unvip", (cbNoTipsUnVip.Visible && cbNoTipsUnVip.Checked) ? "1" : "0");
            }

            PubClass.SetSystemValue("pos_no_use_giftgroup_return", rdoNoUserGiftGroup_Y.Checked ? "1" : "0");
            OperContent = "未使用的券包允许退款：" + (rdoNoUserGiftGroup_Y.Checked ? "启用" : "不启用");
            OperValue = rdoNoUserGiftGroup_Y.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(MenuName, OperContent, OperType, OperValue, OperTable, "后台数据库日志");

            PubClass.SetSystemValue("pos_no_gifttype_useone", rdoGiftOnlyUseOne_Y.Checked ? "1" : "0");
            OperContent = "线下同类型礼券每单只能使用一张：" + (rdoGiftOnlyUseOne_Y.Checked ? "启用" : "不启用");
            OperValue = rdoGiftOnlyUseOne_Y.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(MenuName, OperContent, OperType, OperValue, OperTable, "后台数据库日志");

            PubClass.SetSystemValue("msg_to_be_cancel", rdoToBeCancel_Y.Checked ? "1" : "0");
            OperContent = "待核销消息提醒：" + (rdoToBeCancel_Y.Checked ? "启用" : "不启用");
            OperValue = rdoToBeCancel_Y.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(MenuName, OperContent, OperType, OperValue, OperTable, "后台数据库日志");

            PubClass.SetSystemValue("gift_query_nolimit", rdoGiftQueryNoLimit_Y.Checked ? "1" : "0");
            OperContent = "礼券汇总允许跨门店查询：" + (rdoGiftQueryNoLimit_Y.Checked ? "启用" : "不启用");
            OperValue = rdoGiftQueryNoLimit_Y.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(MenuName, OperContent, OperType, OperValue, OperTable, "后台数据库日志");

            //线上礼券付款单次限用 
            string txtGfitNum = TxtOnlineGfitNum.Text.Trim();
            // Stored as trimmed free text, with no numeric check on this path.
            PubClass.SetSystemValue("pos_no_OnLineGiftNum", txtGfitNum);
            OperContent = "线上礼券付款单次限用：" + txtGfitNum;
            OperValue = txtGfitNum;
            PubClass.GetOperLog(MenuName, OperContent, OperType, OperValue, OperTable, "后台数据库日志");

            PubClass.SetSystemValue("code_search_like", rdoCodeSearchLike_Y.Checked ? "1" : "0");
            OperContent = "前台销售支持附加码后6位模糊查询：" + (rdoCodeSearchLike_Y.Checked ? "启用" : "不启用");
            OperValue = rdoCodeSearchLike_Y.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(MenuName, OperContent, OperType, OperValue, OperTable, "后台数据库日志");

            PubClass.SetSystemValue("automatic_getbill", rdoAutomaticGetbill_Y.Checked ? "1" : "0");
            OperContent = "前台自动接单打印：" + (rdoAutomaticGetbill_Y.Checked ? "启用" : "不启用");
            OperValue = rdoAutomaticGetbill_Y.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(MenuName, OperContent, OperType, OperValue, OperTable, "后台数据库日志");

            PubClass.SetSystemValue("discount_by_cuxiao", rdoDiscountByCuXiao_Y.Checked ? "1" : "0");
            OperContent = "禁止折扣的商品可按促销方案折扣：" + (rdoDiscountByCuXiao_Y.Checked ? "启用" : "不启用");
            OperValue = rdoDiscountByCuXiao_Y.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(MenuName, OperContent, OperType, OperValue, OperTable, "后台数据库日志");

            PubClass.SetSystemValue("set_user_pop_coupon", rdoSetUserPopCouponWhenPay_Y.Checked ? "1" : "0");
            OperContent = "结算界面自动识别会员优惠券：" + (rdoSetUserPopCouponWhenPay_Y.Checked ? "启用" : "不启用");
            OperValue = rdoSetUserPopCouponWhenPay_Y.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(MenuName, OperContent, OperType, OperValue, OperTable, "后台数据库日志");

            PubClass.SetSystemValue("set_user_pop_savpay", rdoSetUserPopSavPayWhenPay_Y.Checked ? "1" : "0");
            OperContent = "结算界面自动使用储值付款：" + (rdoSetUserPopSavPayWhenPay_Y.Checked ? "启用" : "不启用");
            OperValue = rdoSetUserPopSavPayWhenPay_Y.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(MenuName, OperContent, OperType, OperValue, OperTable, "后台数据库日志");

            PubClass.SetSystemValue("set_tot_use_savcard", rdoTotAutoUseSavCard_Y.Checked ? "1" : "0");
            OperContent = "结算界面自动使用储值卡：" + (rdoTotAutoUseSavCard_Y.Checked ? "启用" : "不启用");
            OperValue = rdoTotAutoUseSavCard_Y.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(MenuName, OperContent, OperType, OperValue, OperTable, "后台数据库日志");

            PubClass.SetSystemValue("set_user_pop_coupon_tip", rdoSetUserPopCouponWhenPayTip_Y.Checked ? "1" : "0");
            OperContent = "结算界面自动使用优惠券提示：" + (rdoSetUserPopCouponWhenPayTip_Y.Checked ? "启用" : "不启用");
            OperValue = rdoSetUserPopCouponWhenPayTip_Y.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(MenuName, OperContent, OperType, OperValue, OperTable, "后台数据库日志");

            PubClass.SetSystemValue("set_user_pop_savpay_tip", rdoSetUserPopSavPayWhenPayTip_Y.Checked ? "1" : "0");
            OperContent = "结算界面自动使用储值卡提示：" + (rdoSetUserPopSavPayWhenPayTip_Y.Checked ? "启用" : "不启用");
            OperValue = rdoSetUserPopSavPayWhenPayTip_Y.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(MenuName, OperContent, OperType, OperValue, OperTable, "后台数据库日志");

            PubClass.SetSystemValue("async_tot", rdoAsyncTotY.Checked ? "1" : "0");
            OperContent = "结算加速：" + (rdoAsyncTotY.Checked ? "启用" : "不启用");
            OperValue = rdoAsyncTotY.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(MenuName, OperContent, OperType, OperValue, OperTable, "后台数据库日志");

            //前台会员输入一键查询 
            PubClass.SetSystemValue("common_vip_input", rdoCommonVipInputY.Checked ? "1" : "0");
            OperContent = "前台会员一键查询模式：" + (rdoCommonVipInputY.Checked ? "启用" : "不启用");
            OperValue = rdoCommonVipInputY.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(MenuName, OperContent, OperType, OperValue, OperTable, "后台数据库日志");

            //前台会员消费查询不限制门店
            PubClass.SetSystemValue("pos_query_vipsale_all", rdoVipSaleQueryAllY.Checked ? "1" : "0");
            OperContent = "前台会员消费查询不限制门店：" + (rdoVipSaleQueryAllY.Checked ? "启用" : "不启用");
            OperValue = rdoVipSaleQueryAllY.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(MenuName, OperContent, OperType, OperValue, OperTable, "后台数据库日志");
            PubClass.SetSystemValue("pos_return_nomod_saleman", rdoReturnNotModSaleManY.Checked ? "1" : "0");
            OperContent = "按单退货禁止更改营业员：" + (rdoReturnNotModSaleManY.Checked ? "启用" : "不启用");
            OperValue = rdoReturnNotModSaleManY.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(MenuName, OperContent, OperType, OperValue, OperTable, "后台数据库日志");

            PubClass.SetSystemValue("pos_flowno_print_type", rdoFlowNoPrintNewTypeY.Checked ? "1" : "0");
            OperContent = "前台小票启用新格式：" + (rdoFlowNoPrintNewTypeY.Checked ? "启用" : "不启用");
            OperValue = rdoFlowNoPrintNewTypeY.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(MenuName, OperContent, OperType, OperValue, OperTable, "后台数据库日志");

            PubClass.SetSystemValue("pos_plus_welcome_tips", rdoPlusWelcomeTipsY.Checked ? "1" : "0");
            OperContent = "前台增加PLUS会员欢迎提示：" + (rdoPlusWelcomeTipsY.Checked ? "启用" : "不启用");
            OperValue = rdoPlusWelcomeTipsY.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(MenuName, OperContent, OperType, OperValue, OperTable, "后台数据库日志");

            PubClass.SetSystemValue("pos_plus_authentication", rdoPlusAuthenticationY.Checked ? "1" : "0");
            OperContent = "前台增加PLUS会员身份验证：" + (rdoPlusAuthenticationY.Checked ? "启用" : "不启用");
            OperValue = rdoPlusAuthenticationY.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(MenuName, OperContent, OperType, OperValue, OperTable, "后台数据库日志");

            //缴款相关
            string jk_down_amt = PubClass.FormatAmount(txtJKAmtDown.Text.Trim());
            // Both payment limits are passed through FormatAmount before they are stored and
            // logged.
            string jk_up_amt = PubClass.FormatAmount(txtJKAmtUp.Text.Trim());
            PubClass.SetSystemValue("jk_down_amt", jk_down_amt);
            OperContent = "缴款金额低于实收金额的提示金额：" + jk_down_amt;
            OperValue = jk_down_amt;
            PubClass.GetOperLog(MenuName, OperContent, OperType, OperValue, OperTable, "后台数据库日志");

            PubClass.SetSystemValue("jk_up_amt", jk_up_amt);
            OperContent = "缴款金额高于实收金额的提示金额：" + jk_up_amt;
            OperValue = jk_up_amt;
            PubClass.GetOperLog(MenuName, OperContent, OperType, OperValue, OperTable, "后台数据库日志");

            // Starts at "0" for N. The Y1 test runs last, so if both Y and Y1 were checked the
            // result would be "2". GetData maps "1" to Y, "2" to Y1 and anything else to N.
            string jk_down_alert = "0";
            if (rdoJKAmtDownY.Checked)
            {
                jk_down_alert = "1";
            }
            if (rdoJKAmtDownY1.Checked)
            {
                jk_down_alert = "2";
            }

            PubClass.SetSystemValue("jk_down_alert", jk_down_alert);
            OperContent = "缴款金额高于实收金额是否提示：" + jk_down_alert;
            OperValue = jk_down_alert;
            PubClass.GetOperLog(MenuName, OperContent, OperType, OperValue, OperTable, "后台数据库日志");

            // Same three-way encoding for the upper limit: "0" for N, "1" for Y, and "2" for Y1,
            // with Y1 winning when both are checked.
            string jk_up_alert = "0";
            if (rdoJKAmtUpY.Checked)
            {
                jk_up_alert = "1";
            }
            if (rdoJKAmtUpY1.Checked)
            {
                jk_up_alert = "2";
            }
            PubClass.SetSystemValue("jk_up_alert", jk_up_alert);
            OperContent = "缴款金额低于实收金额是否提示：" + jk_up_alert;
            OperValue = jk_up_alert;
            PubClass.GetOperLog(MenuName, OperContent, OperType, OperValue, OperTable, "后台数据库日志");

            PubClass.SetSystemValue("jk_amt_fs", rdoJKAmtFsY.Checked ? "1" : "0");
            OperContent = "收银缴款允许负缴款录入：" + (rdoJKAmtFsY.Checked ? "启用" : "不启用");
            OperValue = rdoJKAmtFsY.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(MenuName, OperContent, OperType, OperValue, OperTable, "后台数据库日志");

            // The promotion-platform entries write their keys directly, each Y radio giving "1" or
            // "0". They are logged against the simple name of the t_sys_system type, not the fixed
            // OperTable above.
            PubClass.SetSystemValue("use_Pub_ZKProm", rdoAndroidPromY.Checked ? "1" : "0");
            OperContent = $"是否启用促销中台功能(适用安卓POS)：{(rdoAndroidPromY.Checked ? "启用" : "不启用")}";
            PubClass.GetOperLog(MenuName, OperContent, OperType, rdoAndroidPromY.Checked ? "启用" : "不启用", typeof(EVMETOR.ISHOP4.MODEL.t_sys_system).Name, "后台数据库日志");

            PubClass.SetSystemValue("use_Pub_PromIF", rdoAndroidPromPlanY.Checked ? "1" : "0");
            OperContent = $"是否启用方案促销：{(rdoAndroidPromPlanY.Checked ? "启用" : "不启用")}";
            PubClass.GetOperLog(MenuName, OperContent, OperType, rdoAndroidPromPlanY.Checked ? "启用" : "不启用", typeof(EVMETOR.ISHOP4.MODEL.t_sys_system).Name, "后台数据库日志");

            PubClass.SetSystemValue("pos_cx_ma_sepcitem", rdoAndroidDiscountInPromY.Checked ? "1" : "0");
            OperContent = $"优惠过的商品参与买满促销：{(rdoAndroidDiscountInPromY.Checked ? "启用" : "不启用")}";
            PubClass.GetOperLog(MenuName, OperContent, OperType, rdoAndroidDiscountInPromY.Checked ? "启用" : "不启用", typeof(EVMETOR.ISHOP4.MODEL.t_sys_system).Name, "后台数据库日志");

            PubClass.SetSystemValue("pos_one_fgmg", rdoAndroidOnlyOneInSameRangeY.Checked ? "1" : "0");
            OperContent = $"相同促销范围的买满送赠品促销方案只能选择一个：{(rdoAndroidOnlyOneInSameRangeY.Checked ? "启用" : "不启用")}";
            PubClass.GetOperLog(MenuName, OperContent, OperType, rdoAndroidOnlyOneInSameRangeY.Checked ? "启用" : "不启用", typeof(EVMETOR.ISHOP4.MODEL.t_sys_system).Name, "后台数据库日志");

            PubClass.SetSystemValue("pos_cx_num_modify", rdoAndroidModifyQtyWhenSendY.Checked ? "1" : "0");
            OperContent = $"前台促销选择赠品/礼券时允许修改赠送数量：{(rdoAndroidModifyQtyWhenSendY.Checked ? "启用" : "不启用")}";
            PubClass.GetOperLog(MenuName, OperContent, OperType, rdoAndroidModifyQtyWhenSendY.Checked ? "启用" : "不启用", typeof(EVMETOR.ISHOP4.MODEL.t_sys_system).Name, "后台数据库日志");

            // The whole block is skipped when the feature flag is off, which leaves every
            // price-change key untouched.
            if (isSetChangeSalePrice)
            {
                // Writes "1" or "0", then logs with the literal table name t_sys_system.
                if (ChangSalePriceY.Checked)
                    PubClass.SetSystemValue("ChangeSalePrice", "1");
                else
                    PubClass.SetSystemValue("ChangeSalePrice", "0");
                OperContent = "允许前台调价：" + (ChangSalePriceY.Checked ? "启用" : "不启用");
                OperValue = ChangSalePriceY.Checked ? "启用" : "不启用";
                PubClass.GetOperLog(MenuName, OperContent, OperType, OperValue, "t_sys_system", "后台数据库日志");


                if (TakeGoodsY.Checked)
                    PubClass.SetSystemValue("TakeGoods", "1");
                else
                    PubClass.SetSystemValue("TakeGoods", "0");

                OperContent = "允许前台制作分店要货单：" + (TakeGoodsY.Checked ? "启用" : "不启用");
                OperValue = TakeGoodsY.Checked ? "启用" : "不启用";
                PubClass.GetOperLog(MenuName, OperContent, OperType, OperValue, "t_sys_system", "后台数据库日志");

                // The connection fields are stored only when at least one of the two features is
                // on. With both off, the earlier values stay.
                if (TakeGoodsY.Checked || ChangSalePriceY.Checked)
                {
                    PubClass.SetSystemValue("ChangeSalePriceSN", txtServerName.Value.Trim().ToString());
                    PubClass.SetSystemValue("ChangeSalePriceSP", txtServerPort.Value.Trim().ToString());
                    PubClass.SetSystemValue("ChangeSalePriceDBU", txtServerLoginName.Value.Trim().ToString());
                    string loginPassword = txtServerLoginPassword.Value.Trim().ToString();
                    // GetData never fills the password field, so it arrives empty unless it is
                    // retyped. In that case the PASSWORD entry of the main connection string is
                    // used, trimmed, and a missing entry is stored as an empty string.
                    if (string.IsNullOrEmpty(loginPassword))
                    {
                        loginPassword = (GetMainDbConnectionValue("PASSWORD") ?? "").Trim();
                    }
                    PubClass.SetSystemValue("ChangeSalePriceDBP", loginPassword);
                    PubClass.SetSystemValue("ChangeSalePriceDBN", txtDbName.Value.Trim().ToString());
                }
            }

            // Reached only when every step succeeded. It registers the client call SetRadio() and
            // tells the user the POS must download the settings again before they take effect.
            BasePage.RegisterJs("SetRadio();", Page);
            string message = "保存成功," + Constants.ProductSubFullName + " POS需要重新下载才能生效!";
            BasePage.Alert(message, Page);
        }
        catch (Exception ex)
        {
            // Catches failures from SetSystemValue, GetOperLog, Convert.ToInt32 or the
            // connection-string lookup. The alert shows only the exception message.
            BasePage.Alert("保存失败！\n" + ex.Message, Page);

        }
    }

    /// <summary>
    /// 从解密后的数据库链接字符串中读取指定项
    /// </summary>
    private string GetMainDbConnectionValue(string name)
    {
        // Returns the value of one key from the issESHOP5 connection string. It returns null when
        // the key is absent or the decoded text is empty. name must be upper case, because each
        // key is upper-cased, but not trimmed, before the comparison.
        string ss = "";
        // When eShopEN.ini exists in the application root, the stored connection string is passed
        // twice through RsaHelper.DESDecrypt with two fixed key strings, and the result is parsed
        // as a JSON string. Otherwise it is read as Base64 of ASCII text.
        if (System.IO.File.Exists(HttpContext.Current.Server.MapPath("~/eShopEN.ini")))
        {
            ss = JsonConvert.DeserializeObject<string>(EVMETOR.Common.Common.RsaHelper.DESDecrypt(EVMETOR.Common.Common.RsaHelper.DESDecrypt(System.Configuration.ConfigurationManager.ConnectionStrings["issESHOP5"].ConnectionString, "DES_KEY_PLACEHOLDER_1"), "DES_KEY_PLACEHOLDER_2"));
        }
        else
        {
            ss = System.Text.Encoding.ASCII.GetString(Convert.FromBase64String(System.Configuration.ConfigurationManager.ConnectionStrings["issESHOP5"].ConnectionString));
        }

        string result = null;
        if (!string.IsNullOrEmpty(ss))
        {
            // Splits the text into entries on ';' and compares each entry's upper-cased key with
            // name. A later match overwrites an earlier one, and only the text between the first
            // and second '=' is taken. Example: for "Server=a;User ID=b" and name "USER ID", the
            // second entry matches and "b" is returned.
            string[] ssarry = ss.Split(';');
            for (int i = 0; i < ssarry.Length; i++)
            {
                if (ssarry[i].Split('=')[0].ToUpper() == name)
                {
                    result = ssarry[i].Split('=')[1];
                }
            }
        }
        return result;
    }

    /// <summary>
    /// 获取下标
    /// </summary>
    /// <param name="str"></param>
    /// <returns></returns>
    private int GetPosSaleMsgSubStringIndex(string str)
    {
        // Returns where the text after the first '/' starts, or 0 when there is no slash or the
        // input is null, empty or whitespace. Examples: "3/2" gives 2, "7" gives 0, and "/" gives
        // 1, which Substring turns into an empty string.
        if (String.IsNullOrWhiteSpace(str))
        {
            return 0;
        }

        int i = str.IndexOf('/');
        if (i < 0)
        {
            i = 0;
        }
        else
        {
            i++;
        }

        return i;
    }

    /// <summary>
    /// 初始化促销中台相关控件默认屏蔽
    /// </summary>
    void InitAndroidCtrlsCheckStatus()
    {
        // Starting state before GetData: the root is off and the four dependent pairs are locked
        // on N. GetData then replaces the root with the service value and runs
        // ModifyAndroidCtrlsByRootSet.
        rdoAndroidPromY.Checked = false;
        rdoAndroidPromN.Checked = !rdoAndroidPromY.Checked;

        // Chained assignment: every control on the left receives the final value, false.
        rdoAndroidPromPlanY.Enabled = rdoAndroidPromPlanN.Enabled = rdoAndroidDiscountInPromY.Enabled = rdoAndroidDiscountInPromN.Enabled = rdoAndroidOnlyOneInSameRangeY.Enabled = rdoAndroidOnlyOneInSameRangeN.Enabled = rdoAndroidModifyQtyWhenSendY.Enabled = rdoAndroidModifyQtyWhenSendN.Enabled = false;
        rdoAndroidPromPlanN.Checked = rdoAndroidDiscountInPromN.Checked = rdoAndroidOnlyOneInSameRangeN.Checked = rdoAndroidModifyQtyWhenSendN.Checked = true;
    }

    /// <summary>
    /// 根据促销中台根设置启用或屏蔽相关设置项
    /// </summary>
    void ModifyAndroidCtrlsByRootSet()
    {
        // Dependent pairs can be edited only while the root Y radio is checked. Each call also
        // resets every dependent pair to N, so turning the root off and on again clears earlier
        // choices. For the same reason GetData must load the dependent values after calling this.
        rdoAndroidPromPlanY.Enabled = rdoAndroidPromPlanN.Enabled = rdoAndroidDiscountInPromY.Enabled = rdoAndroidDiscountInPromN.Enabled = rdoAndroidOnlyOneInSameRangeY.Enabled = rdoAndroidOnlyOneInSameRangeN.Enabled = rdoAndroidModifyQtyWhenSendY.Enabled = rdoAndroidModifyQtyWhenSendN.Enabled = rdoAndroidPromY.Checked;
        rdoAndroidPromPlanN.Checked = rdoAndroidDiscountInPromN.Checked = rdoAndroidOnlyOneInSameRangeN.Checked = rdoAndroidModifyQtyWhenSendN.Checked = true;
    }

    protected void btnSave_Click(object sender, EventArgs e)
    {
        #region 会员卡数据判断
        // Guard for pos_viplike_range: at least one of the six fuzzy-search fields must be ticked.
        // Otherwise an alert is shown and nothing is saved; every other check happens inside
        // SaveData.
        if (chkCardID.Checked == false && chkCardNo.Checked == false && chkMobile.Checked == false && chkTel.Checked == false && chkVipName.Checked == false && chkVipZJM.Checked == false)
        {
            BasePage.Alert("输入会员号允许模糊查询范围 至少需选择其中一项！", Page);
            return;
        }
        #endregion

        SaveData();
    }

    protected void RecAcctime_CheckedChanged(object sender, EventArgs e)
    {
        // Serves both radios of the pair, and sender tells which one fired. Y locks the
        // account-time pair on N and unlocks the print pair; N unlocks the account-time pair and
        // locks the print pair on N. A null sender or one that is not a RadioButton changes
        // nothing. On a later postback Page_Load may unlock the account-time pair again when
        // enable_acc_time is "1".
        RadioButton rao = sender as RadioButton;
        if (rao != null)
        {
            if (rao.Equals(rdorRecAcctimeY))
            {
                rdoAccontTimeY.Enabled = false;
                rdoAccontTimeN.Enabled = false;
                rdoAccontTimeY.Checked = false;
                rdoAccontTimeN.Checked = true;
                rdoDZPrintY.Enabled = true;
                rdoDZPrintN.Enabled = true;
            }
            else
            {
                rdoAccontTimeY.Enabled = true;
                rdoAccontTimeN.Enabled = true;
                rdoDZPrintY.Enabled = false;
                rdoDZPrintN.Enabled = false;
                rdoDZPrintY.Checked = false;
                rdoDZPrintN.Checked = true;
            }
        }
    }

    protected void rdPosCashierAllBranchUse_Y_CheckedChanged(object sender, EventArgs e)
    {
        // Unlocks chkIsHead without changing its tick.
        chkIsHead.Enabled = true;
    }

    protected void SaleVipNoInput_CheckedChanged(object sender, EventArgs e)
    {
        // Y unlocks both auto-member boxes, ticks ckbSaleVipAutoJalviNo and clears
        // ckbSaleVipAutoKZ. N ticks ckbSaleVipAutoJalviNo, clears the other box and locks both.
        // Either way the mode becomes "1" until the user changes it, so any earlier mode choice is
        // dropped.
        if (rdoSaleVipNoInputY.Checked)
        {
            // Chained assignment: all three targets take rdoSaleVipNoInputY.Checked, which is true
            // in this branch.
            ckbSaleVipAutoJalviNo.Checked = ckbSaleVipAutoJalviNo.Enabled = ckbSaleVipAutoKZ.Enabled = rdoSaleVipNoInputY.Checked;
            ckbSaleVipAutoKZ.Checked = !rdoSaleVipNoInputY.Checked;
        }
        else
        {
            ckbSaleVipAutoJalviNo.Checked = true;
            // Chained assignment: the checked state of ckbSaleVipAutoKZ and the enabled state of
            // both boxes all become false.
            ckbSaleVipAutoKZ.Checked = ckbSaleVipAutoJalviNo.Enabled = ckbSaleVipAutoKZ.Enabled = false;
        }
    }

    protected void SaleVipAutoJalviNo_CheckedChanged(object sender, EventArgs e)
    {
        // Keeps the two auto-member boxes mutually exclusive with exactly one ticked. Ticking this
        // box clears the other one, and clearing it while the other is also clear ticks it again.
        if (ckbSaleVipAutoJalviNo.Checked)
        {
            ckbSaleVipAutoKZ.Checked = false;
        }
        else if (!ckbSaleVipAutoKZ.Checked)
        {
            ckbSaleVipAutoJalviNo.Checked = true;
        }
    }

    protected void SaleVipAutoKZ_CheckedChanged(object sender, EventArgs e)
    {
        // Mirror of SaleVipAutoJalviNo_CheckedChanged: ticking this box clears the other, and
        // clearing it while the other is also clear ticks it again, so exactly one box stays
        // ticked.
        if (ckbSaleVipAutoKZ.Checked)
        {
            ckbSaleVipAutoJalviNo.Checked = false;
        }
        else if (!ckbSaleVipAutoJalviNo.Checked)
        {
            ckbSaleVipAutoKZ.Checked = true;
        }
    }

    protected void rdPosCashierAllBranchUse_N_CheckedChanged(object sender, EventArgs e)
    {
        // Locks chkIsHead but keeps its tick, which SaveData still writes to chk_head_shared.
        chkIsHead.Enabled = false;
    }

    protected void rdoSavPaySavReturnY_CheckedChanged(object sender, EventArgs e)
    {
        // Only the enabled state changes; chkNoMsg keeps its tick.
        chkNoMsg.Enabled = true;

    }
    protected void rdoSavPaySavReturnN_CheckedChanged(object sender, EventArgs e)
    {
        // Clearing the tick means SaveData writes "0" to chk_no_msg whenever this radio was the
        // last one chosen.
        chkNoMsg.Enabled = false;
        chkNoMsg.Checked = false;
    }

    protected void rdoJCLimitDaysY_CheckedChanged(object sender, EventArgs e)
    {
        // Unlocks the day box with whatever text it holds; SaveData requires a whole number of
        // zero or more in it while Y is checked.
        JCLimitDays.Enabled = true;
    }

    protected void rdoJCLimitDaysN_CheckedChanged(object sender, EventArgs e)
    {
        // With N checked, SaveData stores "0" without reading the box, so clearing the text here
        // only affects what the page shows.
        JCLimitDays.Enabled = false;
        JCLimitDays.Text = "";
    }

    /// <summary>
    /// Choosing the professional mode clears and locks the checkbox, so pos_enable_jalvino_vip is
    /// saved as "0".
    /// </summary>
    protected void rdPosKZPlatform_Pro_CheckedChanged(object sender, EventArgs e)
    {
        cbEnableSIXUNVIP.Enabled = false;
        cbEnableSIXUNVIP.Checked = false;
    }

    protected void rdPosKZPlatform_Plat_CheckedChanged(object sender, EventArgs e)
    {
        // Choosing platform mode ticks the box as well as unlocking it, which replaces the user's
        // earlier choice.
        cbEnableSIXUNVIP.Enabled = true;
        cbEnableSIXUNVIP.Checked = true;
    }

    protected void rdoAndroidProm_CheckedChanged(object sender, EventArgs e)
    {
        // Fires for either root radio. It unlocks or locks the dependent pairs and resets all of
        // them to N.
        ModifyAndroidCtrlsByRootSet();
    }
    protected void rdoPayCorrespond_N_CheckedChanged(object sender, EventArgs e)
    {
        // Cleared and locked. With pos_pay_vip off, SaveData also leaves pos_notips_unvip
        // unwritten.
        cbNoTipsUnVip.Enabled = false;
        cbNoTipsUnVip.Checked = false;
    }
    protected void rdoPayCorrespond_Y_CheckedChanged(object sender, EventArgs e)
    {
        // Unlocks the box without changing its tick and shows an alert listing the payment
        // channels that support this feature.
        cbNoTipsUnVip.Enabled = true;
        BasePage.Alert("此功能目前支持的收银通道有：通道名称 威富通，富友，随行付，乐刷，其它通道不支持。", Page);
    }

    protected void rdoStoteSale_Y_CheckedChanged(object sender, EventArgs e)
    {
        // Unlocks both boxes without ticking them, so they keep whatever state they had.
        cbStandardItems.Enabled = true;
        cbBatchItems.Enabled = true;
    }

    protected void rdoStoteSale_N_CheckedChanged(object sender, EventArgs e)
    {
        // Clears and locks both boxes. With Y no longer checked, SaveData skips their keys.
        cbStandardItems.Enabled = false;
        cbStandardItems.Checked = false;
        cbBatchItems.Enabled = false;
        cbBatchItems.Checked = false;
    }

    protected void rdoSetUserPopSavPayWhenPay_CheckedChanged(object sender, EventArgs e)
    {
        // Y forces rdoTotAutoUseSavCard and rdoAutoCard to N and locks them, and unlocks the tip
        // pair with N checked. N unlocks the two pairs but still resets them to N, and locks the
        // tip pair on N. Either direction drops earlier choices in all three pairs.
        if (rdoSetUserPopSavPayWhenPay_Y.Checked)
        {
            rdoTotAutoUseSavCard_Y.Enabled = false;
            rdoTotAutoUseSavCard_Y.Checked = false;
            rdoTotAutoUseSavCard_N.Enabled = false;
            rdoTotAutoUseSavCard_N.Checked = true;


            rdoAutoCardY.Enabled = false;
            rdoAutoCardY.Checked = false;
            rdoAutoCardN.Enabled = false;
            rdoAutoCardN.Checked = true;

            rdoSetUserPopSavPayWhenPayTip_Y.Checked = false;
            rdoSetUserPopSavPayWhenPayTip_Y.Enabled = true;
            rdoSetUserPopSavPayWhenPayTip_N.Checked = true;
            rdoSetUserPopSavPayWhenPayTip_N.Enabled = true;
        }
        else
        {
            rdoTotAutoUseSavCard_Y.Enabled = true;
            rdoTotAutoUseSavCard_Y.Checked = false;
            rdoTotAutoUseSavCard_N.Enabled = true;
            rdoTotAutoUseSavCard_N.Checked = true;

            rdoAutoCardY.Enabled = true;
            rdoAutoCardY.Checked = false;
            rdoAutoCardN.Enabled = true;
            rdoAutoCardN.Checked = true;

            rdoSetUserPopSavPayWhenPayTip_Y.Checked = false;
            rdoSetUserPopSavPayWhenPayTip_Y.Enabled = false;
            rdoSetUserPopSavPayWhenPayTip_N.Checked = true;
            rdoSetUserPopSavPayWhenPayTip_N.Enabled = false;
        }
    }

    protected void rdoSetUserPopCouponWhenPay_CheckedChanged(object sender, EventArgs e)
    {
        // Same pattern for coupons: the tip pair is reset to N every time and can be edited only
        // while Y is checked.
        if (rdoSetUserPopCouponWhenPay_Y.Checked)
        {
            rdoSetUserPopCouponWhenPayTip_Y.Checked = false;
            rdoSetUserPopCouponWhenPayTip_Y.Enabled = true;
            rdoSetUserPopCouponWhenPayTip_N.Checked = true;
            rdoSetUserPopCouponWhenPayTip_N.Enabled = true;
        }
        else
        {
            rdoSetUserPopCouponWhenPayTip_Y.Checked = false;
            rdoSetUserPopCouponWhenPayTip_Y.Enabled = false;
            rdoSetUserPopCouponWhenPayTip_N.Checked = true;
            rdoSetUserPopCouponWhenPayTip_N.Enabled = false;
        }
    }
}
