/*
 * A settings page for transfer, delivery and requisition rules, where every option is a key in a
 * shared system key/value store accessed through PubClass. On the first request, Show reads each
 * key (most with a default) and sets a Yes/No radio pair and any sub-options, and
 * InitControlVisibleByTradeVersions decides whether one row is visible. On postbacks the controls
 * keep the user's edits, and Save writes every option back in a fixed order, logging most writes
 * through GetOperLog. SetDefault overwrites a fixed subset of keys and calls Show again. The
 * CheckedChanged handlers enable, disable or force dependent controls, which decides what Save
 * later reads from them.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using JalviNo.CalteNo.Application;
using JalviNo.CalteNo.Common;
using EVMETOR.Common;
using EVMETOR.ISHOP4.BLL;
using JalviNo.eShop.FrameWorkLib.Log4Net;
using EVMETOR.ISHOP4.DAL;

public partial class ProCode_DCM_DeliverySetting : BasePage
{
    /// <summary>
    /// Show and InitControlVisibleByTradeVersions run only on the first request, so on a postback
    /// the controls keep the values the user posted and Save writes those edits rather than freshly
    /// stored values.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            // Show runs first to fill the controls. The visibility step after it only touches one
            // row's Visible flag, so the values Show loaded stay as they are.
            this.Show();
            this.InitControlVisibleByTradeVersions();
        }

        // This call sits outside the IsPostBack check, so the script is registered on every
        // request, including the postbacks raised by Save, SetDefault and the CheckedChanged
        // handlers.
        BasePage.RegisterJs("SetDivHegith(0, '', 'divQuery',50);", this.Page);
    }

    /// <summary>
    /// 根据交易版本 初始化页面控件是否可见
    /// </summary>
    private void InitControlVisibleByTradeVersions()
    {
        // The row starts hidden and is shown only when the TradeVersions system value is exactly
        // "B". Any other value, or a null or empty one, keeps it hidden. Save still writes
        // ap_sheet_once from this row's radios whether or not the row is visible.
        try
        {
            //默认隐藏
            this.trExchangeBranchOnce.Visible = false;

            string tradevers = PubClass.GetSystemValue("TradeVersions");

            // The string.Equals overload is ordinal and case-sensitive, so "b" or " B" leave the
            // row hidden. The null/empty test only short-circuits cases the comparison would
            // already reject.
            if (!string.IsNullOrEmpty(tradevers) && "B".Equals(tradevers))
            {
                this.trExchangeBranchOnce.Visible = true;
            }
        }
        catch (Exception ee)
        {
            // Any exception from the lookup is shown to the user in an alert with its message. The
            // row stays hidden because the default was set before the lookup.
            BasePage.Alert("初始差异化版本数据失败！\n" + ee.Message, this.Page);
        }
    }

    protected void btnSave_Click(object sender, EventArgs e)
    {
        // Save reads the controls as posted, so whatever the handlers enabled, disabled or forced
        // during earlier postbacks is what gets stored.
        this.Save();
    }

    protected void btnDefault_Click(object sender, EventArgs e)
    {
        // SetDefault writes its defaults straight to the store and then reloads the page state
        // through Show.
        this.SetDefault();
    }

    /// <summary>
    /// Adds an HTML attribute, by default "data-id", to a radio button. Show uses it to tag some of
    /// the Yes buttons with the same system key their value is read from. Not every setting gets
    /// the tag: trans_out_by_sheet, trans_in_by_sheet, di_quote_do_price and the bound options have
    /// none.
    /// </summary>
    private void setAttribute(RadioButton control, string value, string key = "data-id")
    {
        // Attributes.Add writes the pair into the control's rendered attributes, so the key name
        // appears in the page's HTML next to the radio button.
        control.Attributes.Add(key, value);
    }

    /// <summary>
    /// 显示设置信息
    /// </summary>
    public void Show()
    {
        // Each block reads one key and checks exactly one button of its pair. Two tests are in
        // use. Blocks that test Equals("0") treat any other value as Yes, while blocks that test
        // Equals("1") treat any other value as No. So a stored "2" shows Yes for trans_appr_hq but
        // No for trans_out_by_sheet. Three-state keys (the bounds, dcm_fast_in, dcm_branch_mode)
        // and the slash-separated only_show_areabranch value are decoded separately below.
        try
        {

            // v holds the two stockage bound values in turn, and dyBound holds the requisition
            // bound value further down.
            string v = "";
            string dyBound = "";

            // ====== 直调调出
            setAttribute(rdoExchangeBrachY, "trans_appr_hq");
            // This key and trans_appr_area are read without a default argument. Only "0" selects
            // No, so "1" or any other value selects Yes.
            if (PubClass.GetSystemValue("trans_appr_hq").Equals("0"))
            {
                this.rdoExchangeBrachN.Checked = true;
                this.rdoExchangeBrachY.Checked = false;
            }
            else
            {
                this.rdoExchangeBrachY.Checked = true;
                this.rdoExchangeBrachN.Checked = false;
            }
            setAttribute(rdoExchangeAreaY, "trans_appr_area");
            // This uses the same "0 means No" test as trans_appr_hq, with no default argument.
            if (PubClass.GetSystemValue("trans_appr_area").Equals("0"))
            {
                this.rdoExchangeAreaN.Checked = true;
                this.rdoExchangeAreaY.Checked = false;
            }
            else
            {
                this.rdoExchangeAreaY.Checked = true;
                this.rdoExchangeAreaN.Checked = false;
            }
            setAttribute(rdoSaleToTryByHQY, "saleToTry_appr_hq");
            // The default "0" means a missing key shows No.
            if (PubClass.GetSystemValue("saleToTry_appr_hq", "0").Equals("0"))
            {
                this.rdoSaleToTryByHQN.Checked = true;
                this.rdoSaleToTryByHQY.Checked = false;
            }
            else
            {
                this.rdoSaleToTryByHQY.Checked = true;
                this.rdoSaleToTryByHQN.Checked = false;
            }
            setAttribute(rdoExchangeOneY, "trans_sheet_app");
            // "0", or a missing key through the default, shows No. Save writes "0" or "1" back.
            if (PubClass.GetSystemValue("trans_sheet_app", "0").Equals("0"))
            {
                this.rdoExchangeOneN.Checked = true;
                this.rdoExchangeOneY.Checked = false;
            }
            else
            {
                this.rdoExchangeOneY.Checked = true;
                this.rdoExchangeOneN.Checked = false;
            }
            // Only "1" counts as Yes here. This setting also decides whether the Exchange2 pair
            // can be edited, matching what rdoTranOutBySheet_CheckedChanged does when the user
            // changes it.
            if (PubClass.GetSystemValue("trans_out_by_sheet", "0").Equals("1"))
            {
                this.rdoTranOutBySheetY.Checked = true;
                this.rdoTranOutBySheetN.Checked = false;

                this.rdoExchange2Y.Enabled = true;
                this.rdoExchange2N.Enabled = true;
            }
            else
            {
                this.rdoTranOutBySheetY.Checked = false;
                this.rdoTranOutBySheetN.Checked = true;

                this.rdoExchange2Y.Enabled = false;
                this.rdoExchange2N.Enabled = false;
            }
            // The Exchange2 pair is checked from its own key whatever its enabled state, so a
            // stored "1" shows Yes even while the pair is disabled because trans_out_by_sheet is
            // off.
            if (PubClass.GetSystemValue("trans_out_by_send", "0").Equals("1"))
            {
                this.rdoExchange2Y.Checked = true;
                this.rdoExchange2N.Checked = false;
            }
            else
            {
                this.rdoExchange2Y.Checked = false;
                this.rdoExchange2N.Checked = true;
            }

            // ======直调调入
            if (PubClass.GetSystemValue("trans_in_by_sheet", "0").Equals("1"))
            {
                // trans_in_by_sheet gates two dependent pairs, Exchange1 (trans_in_by_send) and
                // DIPriceEqualDOPrice (di_quote_do_price). They are enabled or disabled together,
                // the same way rdoTranInBySheet_CheckedChanged does on a change.
                this.rdoTranInBySheetY.Checked = true;
                this.rdoTranInBySheetN.Checked = false;

                this.rdoExchange1Y.Enabled = true;
                this.rdoExchange1N.Enabled = true;
                this.rdoDIPriceEqualDOPriceY.Enabled = true;
                this.rdoDIPriceEqualDOPriceN.Enabled = true;
            }
            else
            {
                this.rdoTranInBySheetY.Checked = false;
                this.rdoTranInBySheetN.Checked = true;

                this.rdoExchange1Y.Enabled = false;
                this.rdoExchange1N.Enabled = false;
                this.rdoDIPriceEqualDOPriceY.Enabled = false;
                this.rdoDIPriceEqualDOPriceN.Enabled = false;
            }
            // This is checked independently of the enabled state set just above, so the stored
            // value shows even when the pair is disabled.
            if (PubClass.GetSystemValue("trans_in_by_send", "0").Equals("1"))
            {
                this.rdoExchange1Y.Checked = true;
                this.rdoExchange1N.Checked = false;
            }
            else
            {
                this.rdoExchange1Y.Checked = false;
                this.rdoExchange1N.Checked = true;
            }

            // Like trans_in_by_send, di_quote_do_price is shown from its own key even while its
            // pair is disabled.
            if (PubClass.GetSystemValue("di_quote_do_price", "0").Equals("1"))
            {
                this.rdoDIPriceEqualDOPriceY.Checked = true;
                this.rdoDIPriceEqualDOPriceN.Checked = false;
            }
            else
            {
                this.rdoDIPriceEqualDOPriceY.Checked = false;
                this.rdoDIPriceEqualDOPriceN.Checked = true;
            }


            setAttribute(rdoDcmInOutY, "dcm_in_out");
            // Only "0" selects No, so any other value, including an unexpected one, shows Yes.
            if (PubClass.GetSystemValue("dcm_in_out", "0").Equals("0"))
            {
                this.rdoDcmInOutN.Checked = true;
                this.rdoDcmInOutY.Checked = false;
            }
            else
            {
                this.rdoDcmInOutY.Checked = true;
                this.rdoDcmInOutN.Checked = false;
            }
            // Yes is preselected, and only a stored "0" switches to No. Save encodes the two
            // checkboxes as 1 = first only, 2 = second only, 3 = both. For example, a stored "3"
            // leaves Yes checked and ticks both boxes. A value outside 0–3 leaves Yes checked and
            // the checkboxes untouched.
            rdoDcmFastInN.Checked = false;
            rdoDcmFastInY.Checked = true;
            if (PubClass.GetSystemValue("dcm_fast_in", "0").Equals("0"))
            {
                rdoDcmFastInN.Checked = true;
                rdoDcmFastInY.Checked = false;
                this.chkFastInZB.Checked = false;
                this.chkFastInMD.Checked = false;
            }
            else if (PubClass.GetSystemValue("dcm_fast_in", "0").Equals("1"))
            {
                this.chkFastInZB.Checked = true;
                this.chkFastInMD.Checked = false;
            }
            else if (PubClass.GetSystemValue("dcm_fast_in", "0").Equals("2"))
            {
                this.chkFastInZB.Checked = false;
                this.chkFastInMD.Checked = true;
            }
            else if (PubClass.GetSystemValue("dcm_fast_in", "0").Equals("3"))
            {
                this.chkFastInZB.Checked = true;
                this.chkFastInMD.Checked = true;
            }

            // These are three-state values: "0" = No, "1" = Yes with the first sub-option, "2" =
            // Yes with the second. Any other value falls to No, and in that case the sub-options
            // are disabled. In the Yes cases their Enabled state is not set here.
            v = PubClass.GetSystemValue("stockage_bound_in", "0");
            if (v.Equals("1"))
            {
                this.rdoStockageBoundIN_Y.Checked = true;
                this.rdoStockageBoundIN_Y1.Checked = true;
            }
            else if (v.Equals("2"))
            {
                this.rdoStockageBoundIN_Y.Checked = true;
                this.rdoStockageBoundIN_Y2.Checked = true;
            }
            else
            {
                this.rdoStockageBoundIN_N.Checked = true;
                this.rdoStockageBoundIN_Y1.Enabled = false;
                this.rdoStockageBoundIN_Y2.Enabled = false;
            }
            // This is the same 0/1/2 encoding for the outbound bound, read and applied exactly
            // like stockage_bound_in.
            v = PubClass.GetSystemValue("stockage_bound_out", "0");
            if (v.Equals("1"))
            {
                this.rdoStockageBoundOut_Y.Checked = true;
                this.rdoStockageBoundOut_Y1.Checked = true;
            }
            else if (v.Equals("2"))
            {
                this.rdoStockageBoundOut_Y.Checked = true;
                this.rdoStockageBoundOut_Y2.Checked = true;
            }
            else
            {
                this.rdoStockageBoundOut_N.Checked = true;
                this.rdoStockageBoundOut_Y1.Enabled = false;
                this.rdoStockageBoundOut_Y2.Enabled = false;
            }

            setAttribute(rdoDySheetOneY, "dy_sheet_one");
            // Only "1" shows Yes. A missing key defaults to "0" and shows No.
            if (PubClass.GetSystemValue("dy_sheet_one", "0").Equals("1"))
            {
                this.rdoDySheetOneY.Checked = true;
                this.rdoDySheetOneN.Checked = false;
            }
            else
            {
                this.rdoDySheetOneY.Checked = false;
                this.rdoDySheetOneN.Checked = true;
            }
            setAttribute(rdoChangeDySheetPriceY, "change_dysheet_price");
            // Only "1" shows Yes, matching the "1"/"0" that Save writes for this key.
            if (PubClass.GetSystemValue("change_dysheet_price", "0").Equals("1"))
            {
                this.rdoChangeDySheetPriceY.Checked = true;
                this.rdoChangeDySheetPriceN.Checked = false;
            }
            else
            {
                this.rdoChangeDySheetPriceY.Checked = false;
                this.rdoChangeDySheetPriceN.Checked = true;
            }

            // 要货单有效天数
            string dysheetDate = PubClass.GetSystemValue("dy_sheet_validday", "");
            // The default "" makes a missing key show 30 days. A stored value is shown as it is,
            // without checking that it is a number. Save is where the text gets converted.
            if (dysheetDate.Equals(""))
            {
                txtDYSheetDate.Text = "30";
            }
            else
            {
                txtDYSheetDate.Text = dysheetDate;
            }

            setAttribute(rdoNoPriceWarmingY, "no_price_warming");
            // Unlike most keys, this one defaults to "1", so a missing key shows Yes.
            if (PubClass.GetSystemValue("no_price_warming", "1").Equals("1"))
            {
                this.rdoNoPriceWarmingY.Checked = true;
                this.rdoNoPriceWarmingN.Checked = false;
            }
            else
            {
                this.rdoNoPriceWarmingN.Checked = true;
                this.rdoNoPriceWarmingY.Checked = false;
            }
            
            setAttribute(rdoMyStockDisplayY, "my_stock_display");
            // This is the same rule as the "0 means No" blocks, written as one boolean: any stored
            // value other than "0" selects Yes.
            bool isStockDisplayY = !PubClass.GetSystemValue("my_stock_display", "0").Equals("0");
            rdoMyStockDisplayN.Checked = !isStockDisplayY;
            rdoMyStockDisplayY.Checked = isStockDisplayY;
            
            setAttribute(rdoOtherStockDisplayY, "other_stock_display");
            // other_stock_display follows exactly the same rule as my_stock_display above.
            bool isOtherStockDisplayY = !PubClass.GetSystemValue("other_stock_display", "0").Equals("0");
            rdoOtherStockDisplayN.Checked = !isOtherStockDisplayY;
            rdoOtherStockDisplayY.Checked = isOtherStockDisplayY;

            //直调收货产生直调差异单
            setAttribute(rdoDIDifferenceY, "di_difference");
            // Only "1" shows Yes. Save writes this key together with do_check and do_check_only.
            if (PubClass.GetSystemValue("di_difference", "0").Equals("1"))
            {
                this.rdoDIDifferenceY.Checked = true;
                this.rdoDIDifferenceN.Checked = false;
            }
            else
            {
                this.rdoDIDifferenceN.Checked = true;
                this.rdoDIDifferenceY.Checked = false;
            }

            //直调收货强制验货
            setAttribute(rdoDoCheckY, "do_check");
            // The DO-only checkbox is enabled, and checked from do_check_only, only when do_check
            // is "1". When do_check is off, the checkbox is not touched here, and Save still
            // writes do_check_only from its current state.
            if (PubClass.GetSystemValue("do_check", "0").Equals("1"))
            {
                this.rdoDoCheckY.Checked = true;
                this.rdoDoCheckN.Checked = false;

                cbxDOOnly.Enabled = true;
                // do_check_only is read only inside this branch, so its stored value shows only
                // while forced checking is on.
                if (PubClass.GetSystemValue("do_check_only", "0").Equals("1"))
                {
                    cbxDOOnly.Checked = true;
                }
            }
            else
            {
                this.rdoDoCheckN.Checked = true;
                this.rdoDoCheckY.Checked = false;
            }

            //调拨时只显示当前区域门店
            string onlyAreaBranch = PubClass.GetSystemValue("only_show_areabranch", "0");
            // The stored value is five "0"/"1" fields joined by '/', as built in Save: on/off
            // flag, then the DY, DO, AP and Except options. A value whose flag field is "0" means
            // off; a missing or blank key also counts as off.
            if (string.IsNullOrWhiteSpace(onlyAreaBranch) || onlyAreaBranch.Split('/')[0].Trim().Equals("0"))
            {
                // Both detail rows are disabled in this branch and in the Yes branch. On this page
                // only DeliveryOnlyAreaBranch_CheckedChanged enables them again.
                trDeliveryOnlyAreaBranchMore.Disabled = true;
                trDeliveryOnlyAreaBranchExcept.Disabled = true;

                rdoDeliveryOnlyAreaBranchN.Checked = true;
                rdoDeliveryOnlyAreaBranchY.Checked = false;
            }
            else
            {
                trDeliveryOnlyAreaBranchMore.Disabled = true;
                trDeliveryOnlyAreaBranchExcept.Disabled = true;

                // The flag field is not "0", so Yes is selected, and the four checkboxes are
                // enabled and filled from the remaining fields.
                rdoDeliveryOnlyAreaBranchY.Checked = true;
                rdoDeliveryOnlyAreaBranchN.Checked = false;

                // RemoveEmptyEntries drops blank fields, so later fields move left. "1//1/0/1"
                // splits into four entries and puts the AP value into cbxDO. Save always writes
                // five non-empty fields, so values it wrote split as expected: "1/0/1/1/0" gives
                // DY off, DO on, AP on, Except off.
                string[] checkedValue = onlyAreaBranch.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
                cbxDY.Enabled = true;
                cbxDO.Enabled = true;
                cbxAP.Enabled = true;
                cbxExcept.Enabled = true;
                // Each length check lets a shorter value work. A stored "1" selects Yes, enables
                // all four checkboxes, and changes none of their checked states.
                if (checkedValue.Length >= 2)
                {
                    // Only a field that is exactly "1" checks a box. Any other text, such as "0"
                    // or "true", leaves it unchecked.
                    cbxDY.Checked = !string.IsNullOrWhiteSpace(checkedValue[1]) && checkedValue[1].Equals("1");
                }
                if (checkedValue.Length >= 3)
                {
                    cbxDO.Checked = !string.IsNullOrWhiteSpace(checkedValue[2]) && checkedValue[2].Equals("1");
                }
                if (checkedValue.Length >= 4)
                {
                    cbxAP.Checked = !string.IsNullOrWhiteSpace(checkedValue[3]) && checkedValue[3].Equals("1");
                }
                if (checkedValue.Length >= 5)
                {
                    cbxExcept.Checked = !string.IsNullOrWhiteSpace(checkedValue[4]) && checkedValue[4].Equals("1");
                }
            }

            //要货单显示可订货数量
            setAttribute(rdoDYqtyY, "DYqty");
            // Only "1" shows Yes. A missing key defaults to "0".
            if (PubClass.GetSystemValue("DYqty", "0").Equals("1"))
            {
                this.rdoDYqtyY.Checked = true;
                this.rdoDYqtyN.Checked = false;
            }
            else
            {
                this.rdoDYqtyN.Checked = true;
                this.rdoDYqtyY.Checked = false;
            }

            setAttribute(rdoNotAllowStopBuyingItemY, "nallow_stopbuying");
            // This uses the same "1 means Yes" test, with "0" as the default for a missing key.
            if (PubClass.GetSystemValue("nallow_stopbuying", "0").Equals("1"))
            {
                this.rdoNotAllowStopBuyingItemY.Checked = true;
                this.rdoNotAllowStopBuyingItemN.Checked = false;
            }
            else
            {
                this.rdoNotAllowStopBuyingItemY.Checked = false;
                this.rdoNotAllowStopBuyingItemN.Checked = true;
            }

            //允许总部为门店做店间申请单
            setAttribute(rdoApplyByHeadY, "apply_by_head");
            // Only "1" shows Yes, and Save writes back "1" or "0".
            if (PubClass.GetSystemValue("apply_by_head", "0").Equals("1"))
            {
                this.rdoApplyByHeadY.Checked = true;
                this.rdoApplyByHeadN.Checked = false;
            }
            else
            {
                this.rdoApplyByHeadY.Checked = false;
                this.rdoApplyByHeadN.Checked = true;
            }


            //要货单只能选择总部仓库
            setAttribute(rdoDYOnlyHeadY, "dy_only_head");
            // Only "1" shows Yes. The default "0" applies when the key is missing.
            if (PubClass.GetSystemValue("dy_only_head", "0").Equals("1"))
            {
                this.rdoDYOnlyHeadY.Checked = true;
                this.rdoDYOnlyHeadN.Checked = false;
            }
            else
            {
                this.rdoDYOnlyHeadY.Checked = false;
                this.rdoDYOnlyHeadN.Checked = true;
            }

            //直调出库单收货分店只能选择总部仓库
            setAttribute(rdoDOOnlyHeadY, "do_only_head");
            // This is read with the same "1 means Yes" rule as dy_only_head.
            if (PubClass.GetSystemValue("do_only_head", "0").Equals("1"))
            {
                this.rdoDOOnlyHeadY.Checked = true;
                this.rdoDOOnlyHeadN.Checked = false;
            }
            else
            {
                this.rdoDOOnlyHeadY.Checked = false;
                this.rdoDOOnlyHeadN.Checked = true;
            }

            // ======直调互换引用一次
            setAttribute(rdoExchangeBranchOnceY, "ap_sheet_once");
            // This setting is loaded whether or not the row is visible. Visibility is decided
            // afterwards from TradeVersions.
            if (PubClass.GetSystemValue("ap_sheet_once", "0").Equals("1"))
            {
                this.rdoExchangeBranchOnceY.Checked = true;
                this.rdoExchangeBranchOnceN.Checked = false;
            }
            else
            {
                this.rdoExchangeBranchOnceY.Checked = false;
                this.rdoExchangeBranchOnceN.Checked = true;
            }

            // 要货单上下限
            dyBound = PubClass.GetSystemValue("dysheet_bound_in", "0");
            // This uses the same 0/1/2 encoding as the stockage bounds. Anything other than "1" or
            // "2" shows No and disables both sub-options.
            if (dyBound.Equals("1"))
            {
                this.rddySheetBoundIn_Y.Checked = true;
                this.rddySheetBoundIn_Y1.Checked = true;
            }
            else if (dyBound.Equals("2"))
            {
                this.rddySheetBoundIn_Y.Checked = true;
                this.rddySheetBoundIn_Y2.Checked = true;
            }
            else
            {
                this.rddySheetBoundIn_N.Checked = true;
                this.rddySheetBoundIn_Y1.Enabled = false;
                this.rddySheetBoundIn_Y2.Enabled = false;
            }
            // 跨店间下级机构是否可以向上级机构调货
            string mode = PubClass.GetSystemValue("dcm_branch_mode", "0");
            // "0" selects No and "1" selects Yes. Every other value lands on the warehouse option,
            // which covers the "2" Save writes for it and also any unexpected value.
            if (mode == "0")
            {
                rdoDcmBranchModeN.Checked = true;
                rdoDcmBranchModeY.Checked = false;
                rdoDcmBranchModeWareHouse.Checked = false;
            }
            else if (mode == "1")
            {
                rdoDcmBranchModeN.Checked = false;
                rdoDcmBranchModeY.Checked = true;
                rdoDcmBranchModeWareHouse.Checked = false;
            }
            else
            {
                rdoDcmBranchModeN.Checked = false;
                rdoDcmBranchModeY.Checked = false;
                rdoDcmBranchModeWareHouse.Checked = true;
            }

            //直调出库单单价低于成本价时，系统提示
            setAttribute(rdoPriceOutCostPirceY, "do_out_costprice");
            // Only "0" selects No, so any non-"0" value shows Yes.
            if (PubClass.GetSystemValue("do_out_costprice", "0").Equals("0"))
            {
                this.rdoPriceOutCostPirceN.Checked = true;
                this.rdoPriceOutCostPirceY.Checked = false;
            }
            else
            {
                this.rdoPriceOutCostPirceN.Checked = false;
                this.rdoPriceOutCostPirceY.Checked = true;
            }

            //直掉出库单引用采购收货单只可以引用一次
            if (PubClass.GetSystemValue("do_use_pi_onlyone", "0").Equals("1"))
            {
                // These last three keys use the "1 means Yes" test. A missing key defaults to "0"
                // and shows No.
                this.rdoDOUsePIOnlyOne_Y.Checked = true;
                this.rdoDOUsePIOnlyOne_N.Checked = false;
            }
            else
            {
                this.rdoDOUsePIOnlyOne_Y.Checked = false;
                this.rdoDOUsePIOnlyOne_N.Checked = true;
            }
            //直调出库单引用采购收货单时同时更新采购收货单状态
            if (PubClass.GetSystemValue("do_use_pi_update_status", "0").Equals("1"))
            {
                // Only a stored "1" checks Yes here.
                this.rdoDOUsePIUpdateStatus_Y.Checked = true;
                this.rdoDOUsePIUpdateStatus_N.Checked = false;
            }
            else
            {
                this.rdoDOUsePIUpdateStatus_Y.Checked = false;
                this.rdoDOUsePIUpdateStatus_N.Checked = true;
            }
            //直调出库单库存不足时是否自动更改数量为最大库存量
            if (PubClass.GetSystemValue("do_remove_stockout", "0").Equals("1"))
            {
                // A stored "1" selects Yes; anything else, including the default "0", selects No.
                this.rdoDOUseStockQty_Y.Checked = true;
                this.rdoDOUseStockQty_N.Checked = false;
            }
            else
            {
                this.rdoDOUseStockQty_Y.Checked = false;
                this.rdoDOUseStockQty_N.Checked = true;
            }
        }
        catch
        {
            // One catch covers the whole method. Controls set before the failing step keep their
            // new state, and the rest keep their previous state. The alert is registered through
            // ScriptManager under the key "SHOWd". The last argument is false because the script
            // text already carries its own script tags.
            System.Web.UI.ScriptManager.RegisterStartupScript(this.Page, this.GetType(), "SHOWd", "<script>alert('数据展示出错!');</script>", false);
        }
    }

    /// <summary>
    /// 保存
    /// </summary>
    public void Save()
    {
        // Each option is written by its own SetSystemValue call and usually followed by its own
        // GetOperLog call, in a fixed order. An exception midway leaves the keys written before it
        // changed and the later ones untouched, and the user sees only the failure alert.
        try
        {
            // These values are shared by every log call below. description and modifyValue are
            // overwritten for each option before it is logged.
            string menuName = "配送设置";//操作菜单名称
            string description = "";//描述
            string operself = "U";//操作类型
            string modifyValue = "";//修改后的值
            string tableName = "t_sys_system";//表名
            // With the else-if form, the key is not written when neither radio is checked. The log
            // line after it tests only the No button, so in that case it still records "enabled".
            if (this.rdoExchangeBrachN.Checked)
            {
                PubClass.SetSystemValue("trans_appr_hq", "0");
            }
            else if (this.rdoExchangeBrachY.Checked)
            {
                PubClass.SetSystemValue("trans_appr_hq", "1");
            }
            description = "分店间直调必须经过总部审批：" + (rdoExchangeBrachN.Checked ? "不启用" : "启用");
            modifyValue = rdoExchangeBrachN.Checked ? "不启用" : "启用";
            // The blank-value guard swaps in a single space. The fixed labels used here are never
            // blank, so it only matters if a label is changed to an empty string.
            PubClass.GetOperLog(menuName, description, operself, string.IsNullOrWhiteSpace(modifyValue) ? " " : modifyValue, tableName, "后台数据库日志");
            // This follows the same pattern as trans_appr_hq: write only if one radio is checked,
            // then log based on the No button.
            if (this.rdoSaleToTryByHQN.Checked)
            {
                PubClass.SetSystemValue("saleToTry_appr_hq", "0");
            }
            else if (this.rdoSaleToTryByHQY.Checked)
            {
                PubClass.SetSystemValue("saleToTry_appr_hq", "1");
            }
            description = "正品转试用品申请必须经过总部审核：" + (rdoSaleToTryByHQN.Checked ? "不启用" : "启用");
            modifyValue = rdoSaleToTryByHQN.Checked ? "不启用" : "启用";
            PubClass.GetOperLog(menuName, description, operself, string.IsNullOrWhiteSpace(modifyValue) ? " " : modifyValue, tableName, "后台数据库日志");

            // trans_appr_area is written and logged with the same else-if pattern.
            if (this.rdoExchangeAreaN.Checked)
            {
                PubClass.SetSystemValue("trans_appr_area", "0");
            }
            else if (this.rdoExchangeAreaY.Checked)
            {
                PubClass.SetSystemValue("trans_appr_area", "1");
            }
            description = "分店间直调必须经过区域经理审批：" + (rdoExchangeAreaN.Checked ? "不启用" : "启用");
            modifyValue = rdoExchangeAreaN.Checked ? "不启用" : "启用";
            PubClass.GetOperLog(menuName, description, operself, string.IsNullOrWhiteSpace(modifyValue) ? " " : modifyValue, tableName, "后台数据库日志");

            // The same pattern applies, and the sibling handlers use this pair to force Exchange1
            // when trans_in_by_sheet agrees.
            if (this.rdoExchangeOneN.Checked)
            {
                PubClass.SetSystemValue("trans_sheet_app", "0");
            }
            else if (this.rdoExchangeOneY.Checked)
            {
                PubClass.SetSystemValue("trans_sheet_app", "1");
            }
            description = "直调出库单只可引用一次：" + (rdoExchangeOneN.Checked ? "不启用" : "启用");
            modifyValue = rdoExchangeOneN.Checked ? "不启用" : "启用";
            PubClass.GetOperLog(menuName, description, operself, string.IsNullOrWhiteSpace(modifyValue) ? " " : modifyValue, tableName, "后台数据库日志");

            // This block tests only the Yes button, so the key is always written. Anything that is
            // not Yes, including neither radio checked, saves "0".
            if (this.rdoTranOutBySheetY.Checked)
            {
                PubClass.SetSystemValue("trans_out_by_sheet", "1");
            }
            else
            {
                PubClass.SetSystemValue("trans_out_by_sheet", "0");
            }
            description = "直调出库必须按单出库：" + (rdoTranOutBySheetY.Checked ? "启用" : "不启用");
            modifyValue = rdoTranOutBySheetY.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(menuName, description, operself, string.IsNullOrWhiteSpace(modifyValue) ? " " : modifyValue, tableName, "后台数据库日志");


            // Exchange2 is saved even when disabled. rdoTranOutBySheet_CheckedChanged forces it to
            // No when trans_out_by_sheet is switched off, so the stored value is then "0".
            if (this.rdoExchange2Y.Checked)
            {
                PubClass.SetSystemValue("trans_out_by_send", "1");
            }
            else
            {
                PubClass.SetSystemValue("trans_out_by_send", "0");
            }
            description = "直调出库必须按原单数量出库：" + (rdoExchange2Y.Checked ? "启用" : "不启用");
            modifyValue = rdoExchange2Y.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(menuName, description, operself, string.IsNullOrWhiteSpace(modifyValue) ? " " : modifyValue, tableName, "后台数据库日志");


            // Yes-only test, so trans_in_by_sheet is always written as "1" or "0".
            if (this.rdoTranInBySheetY.Checked)
            {
                PubClass.SetSystemValue("trans_in_by_sheet", "1");
            }
            else
            {
                PubClass.SetSystemValue("trans_in_by_sheet", "0");
            }
            description = "直调收货必须按单收货：" + (rdoTranInBySheetY.Checked ? "启用" : "不启用");
            modifyValue = rdoTranInBySheetY.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(menuName, description, operself, string.IsNullOrWhiteSpace(modifyValue) ? " " : modifyValue, tableName, "后台数据库日志");

            // When trans_in_by_sheet was switched off, the handler left No checked, so this writes
            // "0".
            if (this.rdoExchange1N.Checked)
            {
                PubClass.SetSystemValue("trans_in_by_send", "0");
            }
            else if (this.rdoExchange1Y.Checked)
            {
                PubClass.SetSystemValue("trans_in_by_send", "1");
            }
            description = "直调收货必须按直调出库数量收货：" + (rdoExchange1N.Checked ? "不启用" : "启用");
            modifyValue = rdoExchange1N.Checked ? "不启用" : "启用";
            PubClass.GetOperLog(menuName, description, operself, string.IsNullOrWhiteSpace(modifyValue) ? " " : modifyValue, tableName, "后台数据库日志");


            // The same applies to di_quote_do_price. It is forced to No alongside Exchange1 when
            // trans_in_by_sheet is off.
            if (this.rdoDIPriceEqualDOPriceN.Checked)
            {
                PubClass.SetSystemValue("di_quote_do_price", "0");
            }
            else if (this.rdoDIPriceEqualDOPriceY.Checked)
            {
                PubClass.SetSystemValue("di_quote_do_price", "1");
            }
            description = "直调收货必须按直调出库价格收货：" + (rdoDIPriceEqualDOPriceN.Checked ? "不启用" : "启用");
            modifyValue = rdoDIPriceEqualDOPriceN.Checked ? "不启用" : "启用";
            PubClass.GetOperLog(menuName, description, operself, string.IsNullOrWhiteSpace(modifyValue) ? " " : modifyValue, tableName, "后台数据库日志");

            // dcm_in_out is written only if one of its radios is checked, and logged from the No
            // button.
            if (this.rdoDcmInOutN.Checked)
            {
                PubClass.SetSystemValue("dcm_in_out", "0");
            }
            else if (this.rdoDcmInOutY.Checked)
            {
                PubClass.SetSystemValue("dcm_in_out", "1");
            }
            description = "总部可直接为门店完成出入库调货：" + (rdoDcmInOutN.Checked ? "不启用" : "启用");
            modifyValue = rdoDcmInOutN.Checked ? "不启用" : "启用";
            PubClass.GetOperLog(menuName, description, operself, string.IsNullOrWhiteSpace(modifyValue) ? " " : modifyValue, tableName, "后台数据库日志");

            // Yes with both checkboxes saves "3", first only "1", second only "2". Yes with
            // neither checkbox saves "0", which the next Show displays as No. The log line below
            // still records "enabled" for that case, because it tests only the No button.
            if (this.rdoDcmFastInN.Checked)
            {
                PubClass.SetSystemValue("dcm_fast_in", "0");
            }
            else if (this.rdoDcmFastInY.Checked)
            {
                // The both-checked case has to come first, or the first-only branch would catch it
                // and save "1".
                if (this.chkFastInZB.Checked && this.chkFastInMD.Checked)
                {
                    PubClass.SetSystemValue("dcm_fast_in", "3");
                }
                else if (this.chkFastInZB.Checked)
                {
                    PubClass.SetSystemValue("dcm_fast_in", "1");
                }
                else if (this.chkFastInMD.Checked)
                {
                    PubClass.SetSystemValue("dcm_fast_in", "2");
                }
                else
                {
                    PubClass.SetSystemValue("dcm_fast_in", "0");
                }
            }
            description = "总部直接快速调货：" + (rdoDcmFastInN.Checked ? "不启用" : "启用");
            modifyValue = rdoDcmFastInN.Checked ? "不启用" : "启用";
            PubClass.GetOperLog(menuName, description, operself, string.IsNullOrWhiteSpace(modifyValue) ? " " : modifyValue, tableName, "后台数据库日志");

            // Yes with the first sub-option saves "1". Yes with anything else, the second
            // sub-option or neither, saves "2", so Yes with no sub-option comes back on the next
            // load with the second one checked. No saves "0" whatever sub-option is still checked.
            if (this.rdoStockageBoundIN_Y.Checked)
            {
                if (this.rdoStockageBoundIN_Y1.Checked)
                {
                    PubClass.SetSystemValue("stockage_bound_in", "1");
                }
                else
                {
                    PubClass.SetSystemValue("stockage_bound_in", "2");
                }
            }
            else
            {
                PubClass.SetSystemValue("stockage_bound_in", "0");
            }
            // The log records only on/off, not which sub-option was stored.
            description = "直调入库上限控制：" + (rdoStockageBoundIN_Y.Checked ? "启用" : "不启用");
            modifyValue = rdoStockageBoundIN_Y.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(menuName, description, operself, string.IsNullOrWhiteSpace(modifyValue) ? " " : modifyValue, tableName, "后台数据库日志");
            // This uses the same 0/1/2 encoding as stockage_bound_in, with the same fallback to
            // "2" when the first sub-option is not checked.
            if (this.rdoStockageBoundOut_Y.Checked)
            {
                if (this.rdoStockageBoundOut_Y1.Checked)
                {
                    PubClass.SetSystemValue("stockage_bound_out", "1");
                }
                else
                {
                    PubClass.SetSystemValue("stockage_bound_out", "2");
                }
            }
            else
            {
                PubClass.SetSystemValue("stockage_bound_out", "0");
            }
            description = "直调出库下限控制：" + (rdoStockageBoundOut_Y.Checked ? "启用" : "不启用");
            modifyValue = rdoStockageBoundOut_Y.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(menuName, description, operself, string.IsNullOrWhiteSpace(modifyValue) ? " " : modifyValue, tableName, "后台数据库日志");

            // Yes-only test, so dy_sheet_one is always written.
            if (this.rdoDySheetOneY.Checked)
            {
                PubClass.SetSystemValue("dy_sheet_one", "1");
            }
            else
            {
                PubClass.SetSystemValue("dy_sheet_one", "0");
            }
            description = "门店要货单只可以引用一次：" + (rdoDySheetOneY.Checked ? "启用" : "不启用");
            modifyValue = rdoDySheetOneY.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(menuName, description, operself, string.IsNullOrWhiteSpace(modifyValue) ? " " : modifyValue, tableName, "后台数据库日志");

            // Always written, as "1" for Yes and "0" otherwise.
            if (this.rdoChangeDySheetPriceY.Checked)
            {
                PubClass.SetSystemValue("change_dysheet_price", "1");
            }
            else
            {
                PubClass.SetSystemValue("change_dysheet_price", "0");
            }
            description = "要货申请单明细价格不能修改：" + (rdoChangeDySheetPriceY.Checked ? "启用" : "不启用");
            modifyValue = rdoChangeDySheetPriceY.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(menuName, description, operself, string.IsNullOrWhiteSpace(modifyValue) ? " " : modifyValue, tableName, "后台数据库日志");

            // 要货单有效天数
            string sheetday = txtDYSheetDate.Text.Trim();
            // A blank box sets sheetday to "30" only for the log text. The key is not written, so
            // the old value stays stored. For example, with "15" stored and the box cleared, the
            // log says 30 but the next load shows 15.
            if (string.IsNullOrWhiteSpace(sheetday))
            {
                sheetday = "30";
            }
            else
            {
                // Non-blank text goes through TryInt with 30 as its argument, and the integer's
                // string form is stored. That string is also what appears in the log.
                int result = sheetday.TryInt(30);
                sheetday = result.ToString();
                PubClass.SetSystemValue("dy_sheet_validday", sheetday);
            }
            // Both the description and modifyValue use the final sheetday, so the log shows the
            // number as stored, or the "30" used for a blank box.
            description = string.Format("要货单有效天数(天)：{0}", sheetday);
            modifyValue = sheetday;
            PubClass.GetOperLog(menuName, description, operself, string.IsNullOrWhiteSpace(modifyValue) ? " " : modifyValue, tableName, "后台数据库日志");

            // Always written, so the stored value takes over from the "1" default Show uses for a
            // missing key.
            if (this.rdoNoPriceWarmingY.Checked)
            {
                PubClass.SetSystemValue("no_price_warming", "1");
            }
            else
            {
                PubClass.SetSystemValue("no_price_warming", "0");
            }
            description = "直调出库单价格为0时消息提示：" + (rdoNoPriceWarmingY.Checked ? "启用" : "不启用");
            modifyValue = rdoNoPriceWarmingY.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(menuName, description, operself, string.IsNullOrWhiteSpace(modifyValue) ? " " : modifyValue, tableName, "后台数据库日志");

            // my_stock_display and other_stock_display are each written from their own Yes button.
            if (this.rdoMyStockDisplayY.Checked)
            {
                PubClass.SetSystemValue("my_stock_display", "1");
            }
            else
            {
                PubClass.SetSystemValue("my_stock_display", "0");
            }
            description = "分店要货单、直调出库单显示库存信息：" + (rdoMyStockDisplayY.Checked ? "启用" : "不启用");
            modifyValue = rdoMyStockDisplayY.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(menuName, description, operself, string.IsNullOrWhiteSpace(modifyValue) ? " " : modifyValue, tableName, "后台数据库日志");

            // This key is saved independently of my_stock_display, with the same "1"/"0" values.
            if (this.rdoOtherStockDisplayY.Checked)
            {
                PubClass.SetSystemValue("other_stock_display", "1");
            }
            else
            {
                PubClass.SetSystemValue("other_stock_display", "0");
            }
            description = "分店要货单、直调出库单显示库存信息：" + (rdoOtherStockDisplayY.Checked ? "启用" : "不启用");
            modifyValue = rdoOtherStockDisplayY.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(menuName, description, operself, string.IsNullOrWhiteSpace(modifyValue) ? " " : modifyValue, tableName, "后台数据库日志");

            // di_difference is written here, but its log entry comes after the do_check writes
            // below.
            if (this.rdoDIDifferenceY.Checked)
            {
                PubClass.SetSystemValue("di_difference", "1");
            }
            else
            {
                PubClass.SetSystemValue("di_difference", "0");
            }

            //直调收货强制验货
            if (rdoDoCheckY.Checked)
            {
                // do_check and do_check_only get no log entries of their own.
                PubClass.SetSystemValue("do_check", "1");
            }
            else
            {
                PubClass.SetSystemValue("do_check", "0");
            }
            // do_check_only is saved from the checkbox whatever do_check is.
            // rdoDoCheckY_CheckedChanged clears the checkbox when forced checking is turned off,
            // so it saves "0" after such a change.
            PubClass.SetSystemValue("do_check_only", cbxDOOnly.Checked ? "1" : "0");


            // This entry describes di_difference only, even though it is written after the
            // do_check keys.
            description = "直调收货产生调拨差异单：" + (rdoDIDifferenceY.Checked ? "启用" : "不启用");
            modifyValue = rdoDIDifferenceY.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(menuName, description, operself, string.IsNullOrWhiteSpace(modifyValue) ? " " : modifyValue, tableName, "后台数据库日志");

            // This builds the five "0"/"1" fields that Show parses: the on/off flag, then DY, DO,
            // AP and Except. For example, Yes with DY and AP ticked gives "1/1/0/1/0". Turning the
            // setting off through the handler clears all four boxes, which gives "0/0/0/0/0".
            string onlyAreaBranch = string.Format("{0}/{1}/{2}/{3}/{4}", rdoDeliveryOnlyAreaBranchY.Checked ? "1" : "0", cbxDY.Checked ? "1" : "0", cbxDO.Checked ? "1" : "0", cbxAP.Checked ? "1" : "0", cbxExcept.Checked ? "1" : "0");
            PubClass.SetSystemValue("only_show_areabranch", onlyAreaBranch);
            // The raw slash string is appended to the label, so the log shows exactly which fields
            // were stored.
            description = "调拨时只显示当前区域门店：" + (rdoDeliveryOnlyAreaBranchY.Checked ? "启用" + onlyAreaBranch : "不启用" + onlyAreaBranch);
            modifyValue = rdoDeliveryOnlyAreaBranchY.Checked ? "启用" + onlyAreaBranch : "不启用" + onlyAreaBranch;
            PubClass.GetOperLog(menuName, description, operself, string.IsNullOrWhiteSpace(modifyValue) ? " " : modifyValue, tableName, "后台数据库日志");

            // The keys from here to do_only_head use the Yes-only test and are always written as
            // "1" or "0".
            if (this.rdoDYqtyY.Checked)
            {
                PubClass.SetSystemValue("DYqty", "1");
            }
            else
            {
                PubClass.SetSystemValue("DYqty", "0");
            }
            description = "分店要货单显示可订货数量：" + (rdoDYqtyY.Checked ? "启用" : "不启用");
            modifyValue = rdoDYqtyY.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(menuName, description, operself, string.IsNullOrWhiteSpace(modifyValue) ? " " : modifyValue, tableName, "后台数据库日志");

            // nallow_stopbuying is always written as "1" or "0".
            if (this.rdoNotAllowStopBuyingItemY.Checked)
            {
                PubClass.SetSystemValue("nallow_stopbuying", "1");
            }
            else
            {
                PubClass.SetSystemValue("nallow_stopbuying", "0");
            }
            description = "总部停购的商品，门店不允许要货：" + (rdoNotAllowStopBuyingItemY.Checked ? "启用" : "不启用");
            modifyValue = rdoNotAllowStopBuyingItemY.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(menuName, description, operself, string.IsNullOrWhiteSpace(modifyValue) ? " " : modifyValue, tableName, "后台数据库日志");

            // apply_by_head is written the same way, then logged.
            if (this.rdoApplyByHeadY.Checked)
            {
                PubClass.SetSystemValue("apply_by_head", "1");
            }
            else
            {
                PubClass.SetSystemValue("apply_by_head", "0");
            }
            description = "允许总部为门店做店间申请单：" + (rdoApplyByHeadY.Checked ? "启用" : "不启用");
            modifyValue = rdoApplyByHeadY.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(menuName, description, operself, string.IsNullOrWhiteSpace(modifyValue) ? " " : modifyValue, tableName, "后台数据库日志");

            // dy_only_head is written "1" only when its Yes button is checked.
            if (this.rdoDYOnlyHeadY.Checked)
            {
                PubClass.SetSystemValue("dy_only_head", "1");
            }
            else
            {
                PubClass.SetSystemValue("dy_only_head", "0");
            }
            description = "要货单发货分店只能选择总部仓库：" + (rdoDYOnlyHeadY.Checked ? "启用" : "不启用");
            modifyValue = rdoDYOnlyHeadY.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(menuName, description, operself, string.IsNullOrWhiteSpace(modifyValue) ? " " : modifyValue, tableName, "后台数据库日志");

            // do_only_head is handled like dy_only_head.
            if (this.rdoDOOnlyHeadY.Checked)
            {
                PubClass.SetSystemValue("do_only_head", "1");
            }
            else
            {
                PubClass.SetSystemValue("do_only_head", "0");
            }
            description = "直调出库单收货分店只能选择总部仓库：" + (rdoDOOnlyHeadY.Checked ? "启用" : "不启用");
            modifyValue = rdoDOOnlyHeadY.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(menuName, description, operself, string.IsNullOrWhiteSpace(modifyValue) ? " " : modifyValue, tableName, "后台数据库日志");

            // ap_sheet_once is saved even when its row is hidden because TradeVersions is not "B",
            // so it always stores whatever the hidden radios hold.
            if (this.rdoExchangeBranchOnceY.Checked)
            {
                PubClass.SetSystemValue("ap_sheet_once", "1");
            }
            else
            {
                PubClass.SetSystemValue("ap_sheet_once", "0");
            }
            // This log text is taken from the page itself: the cell's inner text plus the checked
            // radio's Text. Changing those labels in the markup changes the log wording.
            description = string.Format("{0}{1}", tdExchangeBranchOnce.InnerText,
                                        this.rdoExchangeBranchOnceY.Checked
                                            ? rdoExchangeBranchOnceY.Text.Trim()
                                            : rdoExchangeBranchOnceN.Text.Trim());
            modifyValue = this.rdoExchangeBranchOnceY.Checked
                              ? rdoExchangeBranchOnceY.Text.Trim()
                              : rdoExchangeBranchOnceN.Text.Trim();
            // Unlike the other entries, modifyValue is passed without the blank-to-space guard. An
            // empty radio Text would be logged as an empty string.
            PubClass.GetOperLog(menuName, description, operself, modifyValue, tableName, "后台数据库日志");

            // This uses the same 0/1/2 encoding as the stockage bounds. Yes without the first
            // sub-option saves "2".
            if (this.rddySheetBoundIn_Y.Checked)
            {
                if (this.rddySheetBoundIn_Y1.Checked)
                {
                    PubClass.SetSystemValue("dysheet_bound_in", "1");
                }
                else
                {
                    PubClass.SetSystemValue("dysheet_bound_in", "2");
                }
            }
            else
            {
                PubClass.SetSystemValue("dysheet_bound_in", "0");
            }
            description = "要货单上限控制：" + (rddySheetBoundIn_Y.Checked ? "启用" : "不启用");
            modifyValue = rddySheetBoundIn_Y.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(menuName, description, operself, string.IsNullOrWhiteSpace(modifyValue) ? " " : modifyValue, tableName, "后台数据库日志");

            // 门店向上级机构申请的要货单是否允许选择仓库
            if (rdoDcmBranchModeN.Checked)
            {
                // "0", "1" and "2" match what Show decodes. If no radio is checked, nothing is
                // written.
                PubClass.SetSystemValue("dcm_branch_mode", "0");
            }
            else if (rdoDcmBranchModeY.Checked)
            {
                PubClass.SetSystemValue("dcm_branch_mode", "1");
            }
            else if (rdoDcmBranchModeWareHouse.Checked)
            {
                PubClass.SetSystemValue("dcm_branch_mode", "2");
            }

            // The nested conditional checks No, then Yes, and otherwise logs the warehouse label.
            // That label is also what gets logged when no radio is checked at all.
            description = "门店向上级机构申请的要货单是否允许选择仓库：" + (rdoDcmBranchModeN.Checked
                                                              ? "不允许"
                                                              : (rdoDcmBranchModeY.Checked ? "允许" : "必须指定仓库"));
            modifyValue = rdoDcmBranchModeN.Checked
                              ? "不允许"
                              : (rdoDcmBranchModeY.Checked ? "允许" : "必须指定仓库");
            PubClass.GetOperLog(menuName, description, operself, string.IsNullOrWhiteSpace(modifyValue) ? " " : modifyValue, tableName, "后台数据库日志");


            // This entry logs "disabled" rather than "not enabled" for the off state. The stored
            // value is still "1" or "0".
            if (this.rdoPriceOutCostPirceY.Checked)
            {
                PubClass.SetSystemValue("do_out_costprice", "1");
            }
            else
            {
                PubClass.SetSystemValue("do_out_costprice", "0");
            }
            description = "直调出库单单价低于成本价时提示：" + (rdoPriceOutCostPirceY.Checked ? "启用" : "禁用");
            modifyValue = rdoPriceOutCostPirceY.Checked ? "启用" : "禁用";
            PubClass.GetOperLog(menuName, description, operself, string.IsNullOrWhiteSpace(modifyValue) ? " " : modifyValue, tableName, "后台数据库日志");


            // The remaining three keys are always written as "1" or "0" from their Yes buttons.
            if (this.rdoDOUsePIOnlyOne_Y.Checked)
            {
                PubClass.SetSystemValue("do_use_pi_onlyone", "1");
            }
            else
            {
                PubClass.SetSystemValue("do_use_pi_onlyone", "0");
            }
            description = "直掉出库单引用采购收货单只可以引用一次：" + (rdoDOUsePIOnlyOne_Y.Checked ? "启用" : "不启用");
            modifyValue = rdoDOUsePIOnlyOne_Y.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(menuName, description, operself, string.IsNullOrWhiteSpace(modifyValue) ? " " : modifyValue, tableName, "后台数据库日志");

            // do_use_pi_update_status is stored from its Yes button and then logged.
            if (this.rdoDOUsePIUpdateStatus_Y.Checked)
            {
                PubClass.SetSystemValue("do_use_pi_update_status", "1");
            }
            else
            {
                PubClass.SetSystemValue("do_use_pi_update_status", "0");
            }
            description = "直掉出库单引用采购收货单同步更新状态：" + (rdoDOUsePIUpdateStatus_Y.Checked ? "启用" : "不启用");
            modifyValue = rdoDOUsePIUpdateStatus_Y.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(menuName, description, operself, string.IsNullOrWhiteSpace(modifyValue) ? " " : modifyValue, tableName, "后台数据库日志");

            // The final setting is do_remove_stockout. Once it is written and logged, the success
            // alert follows.
            if (this.rdoDOUseStockQty_Y.Checked)
            {
                PubClass.SetSystemValue("do_remove_stockout", "1");
            }
            else
            {
                PubClass.SetSystemValue("do_remove_stockout", "0");
            }
            description = "直调出库单库存不足时自动更改数量为最大库存量：" + (rdoDOUseStockQty_Y.Checked ? "启用" : "不启用");
            modifyValue = rdoDOUseStockQty_Y.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(menuName, description, operself, string.IsNullOrWhiteSpace(modifyValue) ? " " : modifyValue, tableName, "后台数据库日志");

            // The success alert is reached only if every write and log call above returned without
            // throwing.
            BasePage.Alert("保存成功！", this.Page);
        }
        catch
        {
            // The exception is swallowed without its message. Keys written before the failure keep
            // their new values.
            BasePage.Alert("保存失败！", this.Page);
        }
    }

    /// <summary>
    /// 还原默认
    /// </summary>
    public void SetDefault()
    {
        // Only a fixed subset of keys is reset. Options such as trans_out_by_sheet,
        // trans_in_by_sheet, the bounds and the stock display flags keep their stored values, and
        // Show reloads them as they are.
        try
        {
            // Both approval keys default to "1", so Show will display Yes for each.
            PubClass.SetSystemValue("trans_appr_hq", "1");
            PubClass.SetSystemValue("trans_appr_area", "1");
            PubClass.SetSystemValue("trans_sheet_app", "0");
            // trans_in_by_send resets to "1" while trans_in_by_sheet is left alone. If
            // trans_in_by_sheet is off, Show shows the Exchange1 pair as Yes but disabled.
            PubClass.SetSystemValue("trans_in_by_send", "1");
            PubClass.SetSystemValue("dcm_in_out", "0");
            // "0" is the dcm_fast_in value Show displays as No with both checkboxes cleared.
            PubClass.SetSystemValue("dcm_fast_in", "0");
            PubClass.SetSystemValue("branch_scheme_price", "1");
            PubClass.SetSystemValue("no_price_warming", "1");
            PubClass.SetSystemValue("di_difference", "0");
            PubClass.SetSystemValue("only_area_branch", "0");
            PubClass.SetSystemValue("do_remove_stockout", "0");
            PubClass.SetSystemValue("do_out_costprice", "0");
            PubClass.SetSystemValue("di_quote_do_price", "0");
            // Page_Load does not run Show on postbacks, so this call is what makes the radios show
            // the reset values instead of the choices posted with the button click.
            this.Show();
            // This registers a client script call under the key "sheetLog" for this response. It
            // runs in addition to the alert below.
            BasePage.RegisterJs2("sheetLog", "SheetSettingLog()", this.Page);
            BasePage.Alert("还原默认成功！", this.Page);
        }
        catch (Exception ee)
        {
            // Keys written before the exception stay reset, and Show is skipped, so the page still
            // shows the earlier choices.
            BasePage.Alert("还原默认失败！\n" + ee.Message, this.Page);
        }
    }
    /// <summary>
    /// 直调出库单可引用一次 选择
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void rdoExchangeOneY_CheckedChanged(object sender, EventArgs e)
    {
        // Turning the reference-once option on forces Exchange1 to Yes, but only when
        // trans_in_by_sheet is on. Otherwise Exchange1 is disabled and left as it is.
        if (this.rdoExchangeOneY.Checked)
        {
            if (this.rdoTranInBySheetY.Checked)
            {
                this.rdoExchange1Y.Checked = true;
                this.rdoExchange1N.Checked = false;
            }
        }
    }
    /// <summary>
    /// 直调出库单可引用一次 ，设置值
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void rdoExchangeOneN_CheckedChanged(object sender, EventArgs e)
    {
        // This mirrors the handler above: No forces Exchange1 to No only when trans_in_by_sheet is
        // also No. In any other combination Exchange1 is left unchanged.
        if (this.rdoExchangeOneN.Checked)
        {
            if (this.rdoTranInBySheetN.Checked)
            {
                this.rdoExchange1N.Checked = true;
                this.rdoExchange1Y.Checked = false;
            }
        }
    }

    /// <summary>
    /// 直调调入必须按单收货选择项改变
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void rdoTranInBySheet_CheckedChanged(object sender, EventArgs e)
    {
        // Turning the sheet rule on enables both dependent pairs and forces them to Yes,
        // overriding their previous choices. Turning it off disables them and forces No, so Save
        // then writes "0" for trans_in_by_send and di_quote_do_price. Switching off and on again
        // gives Yes, not the earlier setting.
        if (this.rdoTranInBySheetY.Checked)
        {
            this.rdoExchange1Y.Enabled = true;
            this.rdoExchange1N.Enabled = true;

            this.rdoExchange1Y.Checked = true;
            this.rdoExchange1N.Checked = false;

            this.rdoDIPriceEqualDOPriceY.Enabled = true;
            this.rdoDIPriceEqualDOPriceN.Enabled = true;

            this.rdoDIPriceEqualDOPriceY.Checked = true;
            this.rdoDIPriceEqualDOPriceN.Checked = false;
        }
        else
        {
            this.rdoExchange1Y.Enabled = false;
            this.rdoExchange1N.Enabled = false;

            this.rdoExchange1Y.Checked = false;
            this.rdoExchange1N.Checked = true;

            this.rdoDIPriceEqualDOPriceY.Enabled = false;
            this.rdoDIPriceEqualDOPriceN.Enabled = false;

            this.rdoDIPriceEqualDOPriceY.Checked = false;
            this.rdoDIPriceEqualDOPriceN.Checked = true;
        }
    }


    /// <summary>
    /// 直调入库上下限选择项改变
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void rdoStockageBoundIn_CheckedChanged(object sender, EventArgs e)
    {
        // Only Enabled changes; the sub-option's checked state is kept. While No is selected, Save
        // writes "0" regardless, and the kept sub-option matters again once Yes is chosen.
        if (this.rdoStockageBoundIN_Y.Checked)
        {
            this.rdoStockageBoundIN_Y1.Enabled = true;
            this.rdoStockageBoundIN_Y2.Enabled = true;
        }
        else
        {
            this.rdoStockageBoundIN_Y1.Enabled = false;
            this.rdoStockageBoundIN_Y2.Enabled = false;
        }
    }
    /// <summary>
    /// 直调出库下上限选择项改变
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void rdoStockageBoundOut_CheckedChanged(object sender, EventArgs e)
    {
        // Only the sub-options' Enabled state changes, as for the inbound bound. While No is
        // selected, Save writes "0" for stockage_bound_out.
        if (this.rdoStockageBoundOut_Y.Checked)
        {
            this.rdoStockageBoundOut_Y1.Enabled = true;
            this.rdoStockageBoundOut_Y2.Enabled = true;
        }
        else
        {
            this.rdoStockageBoundOut_Y1.Enabled = false;
            this.rdoStockageBoundOut_Y2.Enabled = false;
        }
    }
    /// <summary>
    /// 快速调拨选项
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void rdoDcmFastIn_CheckedChanged(object sender, EventArgs e)
    {
        // Turning fast-in off both disables and clears the checkboxes. Turning it on ticks
        // neither, so saving right after choosing Yes stores "0" unless a checkbox is ticked.
        if (this.rdoDcmFastInY.Checked)
        {
            this.chkFastInZB.Enabled = true;
            this.chkFastInMD.Enabled = true;
        }
        else
        {
            this.chkFastInZB.Enabled = false;
            this.chkFastInMD.Enabled = false;
            this.chkFastInZB.Checked = false;
            this.chkFastInMD.Checked = false;
        }
    }
    /// <summary>
    /// 要货单上下限选择项改变
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void rddySheetBoundIn_CheckedChanged(object sender, EventArgs e)
    {
        // Only Enabled is toggled; checked states are kept. Save ignores the sub-options when No
        // is checked.
        if (this.rddySheetBoundIn_Y.Checked)
        {
            this.rddySheetBoundIn_Y1.Enabled = true;
            this.rddySheetBoundIn_Y2.Enabled = true;
        }
        else
        {
            this.rddySheetBoundIn_Y1.Enabled = false;
            this.rddySheetBoundIn_Y2.Enabled = false;
        }
    }

    /// <summary>
    /// 调拨时只显示当前区域门店选择项改变
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void DeliveryOnlyAreaBranch_CheckedChanged(object sender, EventArgs e)
    {
        // This is the only place the two detail rows are enabled, since Show leaves them disabled
        // in both of its branches. Turning the option off clears all four checkboxes, so Save
        // stores "0/0/0/0/0".
        if (this.rdoDeliveryOnlyAreaBranchY.Checked)
        {
            this.trDeliveryOnlyAreaBranchMore.Disabled = false;
            this.trDeliveryOnlyAreaBranchExcept.Disabled = false;

            this.cbxDY.Enabled = true;
            this.cbxDO.Enabled = true;
            this.cbxAP.Enabled = true;
            this.cbxExcept.Enabled = true;

        }
        else
        {
            this.trDeliveryOnlyAreaBranchMore.Disabled = true;
            this.trDeliveryOnlyAreaBranchExcept.Disabled = true;

            this.cbxDY.Enabled = false;
            this.cbxDO.Enabled = false;
            this.cbxAP.Enabled = false;
            cbxDY.Checked = false;
            cbxDO.Checked = false;
            cbxAP.Checked = false;

            this.cbxExcept.Enabled = false;
            cbxExcept.Checked = false;
        }
    }

    /// <summary>
    /// 直调收货强制验货改变
    /// </summary>
    protected void rdoDoCheckY_CheckedChanged(object sender, EventArgs e)
    {
        // Turning forced checking off clears the DO-only checkbox as well as disabling it, so Save
        // then writes do_check_only as "0".
        if (rdoDoCheckY.Checked)
        {
            cbxDOOnly.Enabled = true;
        }
        else
        {
            cbxDOOnly.Enabled = false;
            cbxDOOnly.Checked = false;
        }
    }

    /// <summary>
    /// 直调调出必须按单出库改变
    /// </summary>
    protected void rdoTranOutBySheet_CheckedChanged(object sender, EventArgs e)
    {
        // This works like rdoTranInBySheet_CheckedChanged for the outbound side. On forces
        // Exchange2 to Yes and enables it, and off forces No and disables it, so Save then writes
        // trans_out_by_send as "0".
        if (this.rdoTranOutBySheetY.Checked)
        {

            this.rdoExchange2Y.Enabled = true;
            this.rdoExchange2N.Enabled = true;

            this.rdoExchange2Y.Checked = true;
            this.rdoExchange2N.Checked = false;
        }
        else
        {

            this.rdoExchange2Y.Enabled = false;
            this.rdoExchange2N.Enabled = false;

            this.rdoExchange2Y.Checked = false;
            this.rdoExchange2N.Checked = true;
        }
    }

}
