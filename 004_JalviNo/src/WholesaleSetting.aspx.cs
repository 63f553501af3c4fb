/*
 * Loads wholesale-related system settings into radio buttons, checkboxes and text boxes, and
 * writes them back as strings through PubClass. Show reads each key with PubClass.GetSystemValue
 * and sets the matching controls. Save walks the same controls in a fixed order, calling
 * PubClass.SetSystemValue and then PubClass.GetOperLog for each setting. SetDefault overwrites a
 * subset of keys and calls Show to refresh the page. Most settings are "0"/"1" flags, but the
 * below-cost price control, the chain customer mode and the automatic customer code rule are
 * slash-separated strings, and postback handlers switch the controls that depend on them.
 */
using JalviNo.CalteNo.Domain;
using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

/// <summary>
/// Page code-behind built on BasePage, whose Alert and RegisterJs helpers it uses for messages and
/// startup script.
/// </summary>
public class ProCode_Wsm_WholesaleSetting : BasePage
{
    /// <summary>
    /// On/off pair for automatic customer code generation; Y unlocks the code fields through
    /// ShowEnable1 and N locks them through ShowUnEnable1.
    /// </summary>
    protected RadioButton rdoSupNoY;
    protected RadioButton rdoSupNoN;
    /// <summary>
    /// Total code digits; Save parses it as the last part of bi_auto_cust_set and rejects values
    /// above 8.
    /// </summary>
    protected TextBox txtSubNo;
    /// <summary>
    /// Sequence step; stored as the third part of bi_auto_cust_set, and Save only checks that it
    /// parses as an integer.
    /// </summary>
    protected TextBox txtSubNum;
    /// <summary>
    /// Prefix kind. Index 0 (value "0") is a fixed prefix stored as "gd", and index 1 (value "1")
    /// is a region-code prefix length stored as "cls". The handlers compare SelectedValue while
    /// Show and Save use SelectedIndex, so the list items must keep that index/value pairing.
    /// </summary>
    protected DropDownList ddlPris;
    /// <summary>
    /// Panel holding txtPreNum1, the region prefix length, shown for the "cls" kind.
    /// </summary>
    protected HtmlGenericControl divSub1;
    protected TextBox txtPreNum1;
    /// <summary>
    /// Panel holding txtPreNum2, the fixed prefix text, shown for the "gd" kind.
    /// </summary>
    protected HtmlGenericControl divSub2;
    protected TextBox txtPreNum2;
    protected RadioButton rdoBuyerDefaultY;
    protected RadioButton rdoBuyerDefaultN;
    protected TextBox txtSheetDate;
    protected RadioButton rdoSheetExitY;
    protected RadioButton rdoSheetExitN;
    protected RadioButton rdoSheetPurY;
    protected RadioButton rdoSheetPurN;
    protected RadioButton rdoPrice2Y;
    protected RadioButton rdoPrice2N;
    /// <summary>
    /// Sub-options of the below-cost price control, written as the second to fourth parts of
    /// wm_lowsale_tip and visible only while rdoPrice2Y is checked.
    /// </summary>
    protected CheckBox chkTip;
    protected CheckBox chkNoSave;
    protected CheckBox chkNoApprove;
    protected RadioButton rdoShopCard2Y;
    protected RadioButton rdoShopCard2N;
    protected RadioButton rdoNum1Y;
    protected RadioButton rdoNum1N;
    protected RadioButton rdoStockNumY;
    protected RadioButton rdoStockNumN;
    protected RadioButton rdozidongSupY;
    protected RadioButton rdozidongSupN;
    protected RadioButton rdopresellqtyY;
    protected RadioButton rdopresellqtyN;
    /// <summary>
    /// Chain customer mode radios 1 to 3, stored as the first part of adm_customer_type; cbxJMD is
    /// its second part and can be used only in modes 1 and 3.
    /// </summary>
    protected RadioButton rdoAdmCustomer1;
    protected RadioButton rdoAdmCustomer2;
    protected RadioButton rdoAdmCustomer3;
    protected CheckBox cbxJMD;
    protected RadioButton rdoHeadquartersY;
    protected RadioButton rdoHeadquartersN;
    protected RadioButton rdoApproveForLowerLevelY;
    protected RadioButton rdoApproveForLowerLevelN;
    protected RadioButton rdoChangeWeiXinSheetY;
    protected RadioButton rdoChangeWeiXinSheetN;
    protected RadioButton rdoWMusevipY;
    protected RadioButton rdoWMusevipN;
    protected RadioButton rdoUnPromitOnLessCreditY;
    protected RadioButton rdoUnPromitOnLessCreditN;
    protected RadioButton rdoAdmManageCustomerY;
    protected RadioButton rdoAdmManageCustomerN;
    protected RadioButton rdoSoCheckY;
    protected RadioButton rdoSoCheckN;
    protected RadioButton rdoRateY;
    protected RadioButton rdoRateN;
    protected Button btnSave;
    protected Button btnDefault;
    protected Button Button2;

    protected void Page_Load(object sender, EventArgs e)
    {
        // Settings are loaded from storage only on the first request. On a postback the controls
        // keep their posted and view-state values, so Save writes what the user edited instead of
        // reloading it.
        if (!IsPostBack)
        {
            this.Show();
            SaveCheck();
        }

        // The layout script goes to BasePage.RegisterJs on every request, postbacks included, so
        // the size adjustments run again after each round trip.
        BasePage.RegisterJs("SetDivHegith(2, '', 'divQuery',50);$('#divTree').height(window.screen.availHeight-window.screenTop - 80);", Page);
    }

    protected void btnSave_Click(object sender, EventArgs e)
    {
        this.Save();
    }

    protected void btnDefault_Click(object sender, EventArgs e)
    {
        this.SetDefault();
    }

    //客户编码前半部分
    protected void rdoSupNoY_CheckedChanged(object sender, EventArgs e)
    {
        // Turning automatic codes on re-enables the code fields and picks the prefix panel from
        // the current ddlPris value.
        ShowEnable1();
    }

    protected void rdoSupNoN_CheckedChanged(object sender, EventArgs e)
    {
        // Turning automatic codes off locks the code fields but leaves their text, which Save
        // ignores on the off path.
        ShowUnEnable1();
    }

    protected void ddlPris_SelectedIndexChanged(object sender, EventArgs e)
    {
        // Value "1" is the region-prefix kind. Only the matching panel is shown and only its box
        // is enabled here; the other box keeps whatever enabled state it had.
        if (this.ddlPris.SelectedValue == "1")
        {
            this.divSub1.Visible = true;
            this.divSub2.Visible = false;
            this.txtPreNum1.Enabled = true;
        }
        else
        {
            this.divSub2.Visible = true;
            this.divSub1.Visible = false;
            this.txtPreNum2.Enabled = true;
        }
    }

    /// <summary>
    /// 设置属性
    /// </summary>
    /// <param name="control"></param>
    /// <param name="value"></param>
    /// <param name="key"></param>
    private void setAttribute(System.Web.UI.WebControls.RadioButton control, string value, string key = "data-id")
    {
        // Attributes.Add renders an extra HTML attribute on the radio. Show uses it to put each
        // setting's key name on the Y button, and the attribute name defaults to data-id.
        control.Attributes.Add(key, value);
    }

    /// <summary>
    /// Sets the controls from storage. For most flags "0" selects N and any other value selects Y.
    /// For wm_shop_card, wm_stock_num, AdmManageCustomer, so_check and so_rate_more, only "1"
    /// selects Y and anything else selects N. Both radios of a pair are always set explicitly
    /// rather than left to the group to clear.
    /// </summary>
    public void Show()
    {
        // Any exception while reading or parsing skips the remaining assignments and shows an
        // alert; controls set before the failure keep their new values.
        try
        {
            //允许批发销售业务员默认当前登陆业务员
            setAttribute(rdoBuyerDefaultY, "ws_buyer_default");
            // GetSystemValue is called with "0" as its second argument for most flags here; a
            // stored "1" shows Y.
            if (PubClass.GetSystemValue("ws_buyer_default", "0").Equals("0"))
            {
                this.rdoBuyerDefaultN.Checked = true;
                this.rdoBuyerDefaultY.Checked = false;
            }
            else
            {
                this.rdoBuyerDefaultY.Checked = true;
                this.rdoBuyerDefaultN.Checked = false;
            }

            //客户信用额不足提示
            setAttribute(rdoUnPromitOnLessCreditY, SystemKeyConstants.ws_promit_lesscredit);
            // Some keys come from SystemKeyConstants and others are string literals; Save must use
            // the same key as Show for each pair, or the page will show a value other than the one
            // it saved.
            if (PubClass.GetSystemValue(SystemKeyConstants.ws_promit_lesscredit, "0").Equals("0"))
            {
                this.rdoUnPromitOnLessCreditN.Checked = true;
                this.rdoUnPromitOnLessCreditY.Checked = false;
            }
            else
            {
                this.rdoUnPromitOnLessCreditY.Checked = true;
                this.rdoUnPromitOnLessCreditN.Checked = false;
            }

            //批发订单有效天数
            this.txtSheetDate.Text = PubClass.GetSystemValue(SystemKeyConstants.ws_order_validity);

            //按批发销售单退货
            this.setAttribute(rdoSheetExitY, "ws_back_by_order");
            if (PubClass.GetSystemValue(SystemKeyConstants.ws_back_by_order, "0").Equals("0"))
            {
                this.rdoSheetExitN.Checked = true;
                this.rdoSheetExitY.Checked = false;
            }
            else
            {
                this.rdoSheetExitY.Checked = true;
                this.rdoSheetExitN.Checked = false;
            }

            //按批发订单销售
            this.setAttribute(rdoSheetPurY, "ws_by_order");
            if (PubClass.GetSystemValue(SystemKeyConstants.ws_by_order, "0").Equals("0"))
            {
                this.rdoSheetPurN.Checked = true;
                this.rdoSheetPurY.Checked = false;
            }
            else
            {
                this.rdoSheetPurY.Checked = true;
                this.rdoSheetPurN.Checked = false;
            }

            //销售价低于成本价控制
            string price2 = PubClass.GetSystemValue(SystemKeyConstants.wm_lowsale_tip, "0");
            // wm_lowsale_tip is "0" when off, otherwise "1/<tip>/<no save>/<no approve>/" as Save
            // builds it.
            if (price2.Equals("0"))
            {
                this.rdoPrice2N.Checked = true;
                this.rdoPrice2Y.Checked = false;
                this.chkTip.Checked = false;
                this.chkNoSave.Checked = false;
                this.chkNoApprove.Checked = false;
                this.chkTip.Visible = false;
                this.chkNoSave.Visible = false;
                this.chkNoApprove.Visible = false;
            }
            else
            {
                // RemoveEmptyEntries drops the trailing empty part, so "1/1/0/0/" gives the four
                // parts "1","1","0","0" and checks only chkTip.
                var array = price2.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
                this.chkTip.Visible = true;
                this.chkNoSave.Visible = true;
                this.chkNoApprove.Visible = true;
                this.rdoPrice2Y.Checked = true;
                this.rdoPrice2N.Checked = false;

                // Any other shape falls back to the tip option alone. SetDefault's plain "1"
                // splits into one part, so it shows Y with chkTip checked and the other two
                // cleared.
                if (array != null && array.Length == 4 && array[0] == "1")
                {
                    this.chkTip.Checked = array[1] == "1";
                    this.chkNoSave.Checked = array[2] == "1";
                    this.chkNoApprove.Checked = array[3] == "1";
                }
                else
                {
                    this.chkTip.Checked = true;
                    this.chkNoSave.Checked = false;
                    this.chkNoApprove.Checked = false;
                }
            }

            //允许营业执号重复
            setAttribute(rdoShopCard2Y, "wm_shop_card");
            // This flag passes "1" as its second argument and compares with "1"; a stored "0" or
            // any other value shows N.
            if (PubClass.GetSystemValue("wm_shop_card", "1").Equals("1"))
            {
                this.rdoShopCard2Y.Checked = true;
                this.rdoShopCard2N.Checked = false;
            }
            else
            {
                this.rdoShopCard2N.Checked = true;
                this.rdoShopCard2Y.Checked = false;
            }

            //销售价格按保留金额
            setAttribute(rdoNum1Y, "sh_sellprc_with_amt");
            if (PubClass.GetSystemValue("sh_sellprc_with_amt", "0").Equals("0"))
            {
                this.rdoNum1N.Checked = true;
                this.rdoNum1Y.Checked = false;
            }
            else
            {
                this.rdoNum1Y.Checked = true;
                this.rdoNum1N.Checked = false;
            }

            //审核后提示立即付款
            setAttribute(rdozidongSupY, "pay_atonce");
            if (PubClass.GetSystemValue(SystemKeyConstants.pay_atonce, "0").Equals("0"))
            {
                this.rdozidongSupN.Checked = true;
                this.rdozidongSupY.Checked = false;
            }
            else
            {
                this.rdozidongSupN.Checked = false;
                this.rdozidongSupY.Checked = true;
            }

            //批发销售库存不足时不允许审核
            setAttribute(rdoStockNumY, "wm_stock_num");
            // Only "1" selects Y, and no second argument is passed for this key.
            if (PubClass.GetSystemValue("wm_stock_num").Equals("1"))
            {
                this.rdoStockNumY.Checked = true;
                this.rdoStockNumN.Checked = false;
            }
            else
            {
                this.rdoStockNumY.Checked = false;
                this.rdoStockNumN.Checked = true;
            }

            //批发销售是否显示[预售数量
            setAttribute(rdopresellqtyY, "col_presell_qty");
            // "0" or an empty value counts as off; the key is read twice for the two tests.
            if (PubClass.GetSystemValue(SystemKeyConstants.col_presell_qty).Equals("0") || string.IsNullOrEmpty(PubClass.GetSystemValue(SystemKeyConstants.col_presell_qty)))
            {
                this.rdopresellqtyN.Checked = true;
                this.rdopresellqtyY.Checked = false;
            }
            else
            {
                this.rdopresellqtyN.Checked = false;
                this.rdopresellqtyY.Checked = true;
            }

            // The chained assignment clears all three mode radios and disables and unchecks
            // cbxJMD, so a blank or unrecognised value shows no mode selected.
            rdoAdmCustomer1.Checked = rdoAdmCustomer2.Checked = rdoAdmCustomer3.Checked = cbxJMD.Enabled = cbxJMD.Checked = false;
            // Stored as "<mode>/<flag>". For example "3/1" selects mode 3 and enables cbxJMD
            // checked, while "2/0" selects mode 2 and leaves cbxJMD disabled.
            var customer_type = PubClass.GetSystemValue("adm_customer_type", string.Empty);
            if (!string.IsNullOrWhiteSpace(customer_type))
            {
                var customer_type_arr = customer_type.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
                // The flag counts only when a second part exists and equals "1"; a lone "1"
                // selects mode 1 with cbxJMD enabled but unchecked.
                var chk_checked = customer_type_arr.Length >= 2 && customer_type_arr[1].Equals("1");
                // Modes outside 1 to 3, such as the "0" from "0/0", match no case and leave
                // everything cleared.
                switch (customer_type_arr[0])
                {
                    case "1":
                        rdoAdmCustomer1.Checked = true;
                        cbxJMD.Enabled = true;
                        cbxJMD.Checked = chk_checked;
                        break;
                    case "2":
                        rdoAdmCustomer2.Checked = true;
                        break;
                    case "3":
                        rdoAdmCustomer3.Checked = true;
                        cbxJMD.Enabled = true;
                        cbxJMD.Checked = chk_checked;
                        break;
                }
            }

            // Unlike most flag pairs here, this pair gets no data-id attribute; a stored "0" shows
            // N.
            var wmusevip = PubClass.GetSystemValue("wmusevip", "0");
            if (wmusevip.Equals("0"))
            {
                this.rdoWMusevipN.Checked = true;
                this.rdoWMusevipY.Checked = false;
            }
            else
            {
                this.rdoWMusevipN.Checked = false;
                this.rdoWMusevipY.Checked = true;
            }

            //批发模块可审核下级门店的业务单据
            setAttribute(rdoApproveForLowerLevelY, "app_for_lowerlevel");
            var AppForLowerLevel = PubClass.GetSystemValue("app_for_lowerlevel", "0");
            if (AppForLowerLevel.Equals("0"))
            {
                this.rdoApproveForLowerLevelN.Checked = true;
                this.rdoApproveForLowerLevelY.Checked = false;
            }
            else
            {
                this.rdoApproveForLowerLevelN.Checked = false;
                this.rdoApproveForLowerLevelY.Checked = true;
            }

            //总部可直接为门店批发出库或退货
            setAttribute(rdoHeadquartersY, "hq_wholesale");
            // hq_wholesale is read twice; "0" or an empty value shows N.
            if (PubClass.GetSystemValue("hq_wholesale").Equals("0") || string.IsNullOrEmpty(PubClass.GetSystemValue("hq_wholesale")))
            {
                this.rdoHeadquartersN.Checked = true;
                this.rdoHeadquartersY.Checked = false;
            }
            else
            {
                this.rdoHeadquartersN.Checked = false;
                this.rdoHeadquartersY.Checked = true;
            }

            //批发销售单引入微订单允许修改原单信息
            setAttribute(rdoChangeWeiXinSheetY, "changeWeiXinSheet");
            var changeWeiXinSheet = PubClass.GetSystemValue("changeWeiXinSheet", "0");
            if ("0".Equals(changeWeiXinSheet))
            {
                this.rdoChangeWeiXinSheetN.Checked = true;
                this.rdoChangeWeiXinSheetY.Checked = false;
            }
            else
            {
                this.rdoChangeWeiXinSheetN.Checked = false;
                this.rdoChangeWeiXinSheetY.Checked = true;
            }

            //总部可修改客户所属机构
            setAttribute(rdoAdmManageCustomerY, "AdmManageCustomer");
            if (PubClass.GetSystemValue("AdmManageCustomer").Equals("1"))
            {
                this.rdoAdmManageCustomerY.Checked = true;
                this.rdoAdmManageCustomerN.Checked = false;
            }
            else
            {
                this.rdoAdmManageCustomerY.Checked = false;
                this.rdoAdmManageCustomerN.Checked = true;
            }

            //批发销售单必须进行出库复核
            setAttribute(rdoSoCheckY, "so_check");
            if (PubClass.GetSystemValue("so_check", "0").Equals("1"))
            {
                this.rdoSoCheckY.Checked = true;
                this.rdoSoCheckN.Checked = false;
            }
            else
            {
                this.rdoSoCheckN.Checked = true;
                this.rdoSoCheckY.Checked = false;
            }

            setAttribute(rdoRateY, "so_rate_more");
            if (PubClass.GetSystemValue("so_rate_more", "0").Equals("1"))
            {
                this.rdoRateY.Checked = true;
                this.rdoRateN.Checked = false;
            }
            else
            {
                this.rdoRateN.Checked = true;
                this.rdoRateY.Checked = false;
            }

            // bi_auto_cust_set is "0" when off, otherwise "<kind>/<prefix>/<step>/<digits>". For
            // example "cls/2/1/6" selects index 1 and puts 2 in txtPreNum1, 1 in txtSubNum and 6
            // in txtSubNo.
            var p = PubClass.GetSystemValue("bi_auto_cust_set");
            if (!p.Equals("0") && !string.IsNullOrEmpty(p))
            {
                this.rdoSupNoY.Checked = true;
                // Split keeps empty parts so positions stay fixed. A value with fewer than four
                // parts makes a later index read throw, and the catch turns that into the display
                // alert.
                string[] array = p.Split(new char[] { '/' });

                // A first part other than "gd" or "cls" leaves ddlPris and both prefix boxes
                // unchanged but still fills the digit and step boxes.
                if (array[0].Trim().Equals("gd"))
                {
                    this.ddlPris.SelectedIndex = 0;
                    this.txtPreNum2.Text = array[1];
                }
                else if (array[0].Trim().Equals("cls"))
                {
                    this.ddlPris.SelectedIndex = 1;
                    this.txtPreNum1.Text = array[1];
                }

                this.txtSubNo.Text = array[3];
                this.txtSubNum.Text = array[2];
                // Called after ddlPris is set so the panel for the loaded prefix kind is the one
                // shown and enabled.
                ShowEnable1();
            }
            else
            {
                // Off, or an empty value: the N radio is selected and the fields are locked with
                // whatever text they already hold.
                this.rdoSupNoY.Checked = false;
                this.rdoSupNoN.Checked = true;
                ShowUnEnable1();
            }
        }
        catch
        {
            ScriptManager.RegisterStartupScript(Page, base.GetType(), "SHOWd", "<script>alert('数据展示出错!');</script>", false);
        }
    }

    /// <summary>
    /// Writes each setting back in page order, logging a description and content after each one
    /// through PubClass.GetOperLog with operation type "U". The automatic code rule is validated
    /// and written last. A validation failure there returns after every earlier setting has already
    /// been stored and logged, and no success alert is shown.
    /// </summary>
    public void Save()
    {
        try
        {
            const string module = "批发设置";
            var operCont = string.Empty;
            const string operType = "U";  //操作类型 Insert C ，Update  U, Delete D
            var tableChinese = string.Empty;

            // Passed unchanged as the reference argument of every log call in this method.
            const string reference = "t_rm_vip_reference";

            //允许批发销售业务员默认当前登陆业务员
            if (rdoBuyerDefaultN.Checked)
            {
                PubClass.SetSystemValue("ws_buyer_default", "0");
            }
            else if (this.rdoBuyerDefaultY.Checked)
            {
                PubClass.SetSystemValue("ws_buyer_default", "1");
            }

            //客户信用额不足提示
            if (this.rdoUnPromitOnLessCreditN.Checked)
            {
                PubClass.SetSystemValue(SystemKeyConstants.ws_promit_lesscredit, "0");
            }
            else if (this.rdoUnPromitOnLessCreditY.Checked)
            {
                PubClass.SetSystemValue(SystemKeyConstants.ws_promit_lesscredit, "1");
            }

            // The description and content test only the Y radio. If neither radio of a pair is
            // checked, nothing is written above, yet the log still reports "not enabled".
            tableChinese = "批发单业务员默认当前登陆员：" + (rdoBuyerDefaultY.Checked ? "启用" : "不启用");
            operCont = rdoBuyerDefaultY.Checked ? "启用" : "不启用";
            //记录日志
            PubClass.GetOperLog(module, tableChinese, operType, operCont, reference, "后台数据库日志");

            // Exact comparison with "": an empty box becomes 30 both on screen and in storage. A
            // box holding only spaces is not empty here, so its trimmed value, an empty string, is
            // stored.
            if (this.txtSheetDate.Text != "")
            {
                PubClass.SetSystemValue(SystemKeyConstants.ws_order_validity, txtSheetDate.Text.Trim());
            }
            else
            {
                txtSheetDate.Text = "30";
                PubClass.SetSystemValue(SystemKeyConstants.ws_order_validity, txtSheetDate.Text.Trim());
            }

            // Logged after the default is applied, so an empty box is recorded as 30.
            tableChinese = "批发订单有效天数：" + txtSheetDate.Text.Trim();
            operCont = txtSheetDate.Text.Trim();
            //记录日志
            PubClass.GetOperLog(module, tableChinese, operType, operCont, reference, "后台数据库日志");

            if (this.rdoSheetExitN.Checked)
            {
                PubClass.SetSystemValue(SystemKeyConstants.ws_back_by_order, "0");
            }
            else if (this.rdoSheetExitY.Checked)
            {
                PubClass.SetSystemValue(SystemKeyConstants.ws_back_by_order, "1");
            }

            tableChinese = "按批发销售单退货：" + (rdoSheetExitY.Checked ? "启用" : "不启用");
            operCont = rdoSheetExitY.Checked ? "启用" : "不启用";
            //记录日志
            PubClass.GetOperLog(module, tableChinese, operType, operCont, reference, "后台数据库日志");

            if (this.rdoSheetPurN.Checked)
            {
                PubClass.SetSystemValue(SystemKeyConstants.ws_by_order, "0");
            }
            else if (this.rdoSheetPurY.Checked)
            {
                PubClass.SetSystemValue(SystemKeyConstants.ws_by_order, "1");
            }

            tableChinese = "按批发订单销售：" + (rdoSheetPurY.Checked ? "启用" : "不启用");
            operCont = rdoSheetPurY.Checked ? "启用" : "不启用";
            //记录日志
            PubClass.GetOperLog(module, tableChinese, operType, operCont, reference, "后台数据库日志");

            //销售价低于成本价控制
            string price_str = "1/";
            // price_str starts as "1/" and gains one "1/" or "0/" per checkbox only on the Y path.
            // For example, tip and no-approve checked gives "1/1/0/1/", which Show splits back
            // into four parts. On the N path "0" is stored and price_str stays "1/" for the log.
            if (rdoPrice2N.Checked)
            {
                PubClass.SetSystemValue(SystemKeyConstants.wm_lowsale_tip, "0");
            }
            else if (rdoPrice2Y.Checked)
            {
                if (chkTip.Checked)
                {
                    price_str += "1/";
                }
                else
                {
                    price_str += "0/";
                }
                if (chkNoSave.Checked)
                {
                    price_str += "1/";
                }
                else
                {
                    price_str += "0/";
                }
                if (chkNoApprove.Checked)
                {
                    price_str += "1/";
                }
                else
                {
                    price_str += "0/";
                }
                PubClass.SetSystemValue(SystemKeyConstants.wm_lowsale_tip, price_str);
            }

            tableChinese = "销售价低于成本价控制：" + (rdoPrice2Y.Checked ? "启用" : "不启用") + price_str;
            operCont = rdoPrice2Y.Checked ? "启用" : "不启用" + price_str;
            //记录日志
            PubClass.GetOperLog(module, tableChinese, operType, operCont, reference, "后台数据库日志");

            // wm_shop_card is written as "0"/"1" like the others, which matches Show's test for
            // "1".
            if (this.rdoShopCard2N.Checked)
            {
                PubClass.SetSystemValue("wm_shop_card", "0");
            }
            else if (this.rdoShopCard2Y.Checked)
            {
                PubClass.SetSystemValue("wm_shop_card", "1");
            }

            tableChinese = "允许营业执号重复：" + (rdoShopCard2Y.Checked ? "启用" : "不启用");
            operCont = rdoShopCard2Y.Checked ? "启用" : "不启用";
            //记录日志
            PubClass.GetOperLog(module, tableChinese, operType, operCont, reference, "后台数据库日志");

            if (this.rdoNum1N.Checked)
            {
                PubClass.SetSystemValue("sh_sellprc_with_amt", "0");
            }
            else if (this.rdoNum1Y.Checked)
            {
                PubClass.SetSystemValue("sh_sellprc_with_amt", "1");
            }

            tableChinese = "销售价格按保留金额：" + (rdoNum1Y.Checked ? "启用" : "不启用");
            operCont = rdoNum1Y.Checked ? "启用" : "不启用";
            //记录日志
            PubClass.GetOperLog(module, tableChinese, operType, operCont, reference, "后台数据库日志");

            if (this.rdozidongSupN.Checked)
            {
                PubClass.SetSystemValue(SystemKeyConstants.pay_atonce, "0");
            }
            else if (this.rdozidongSupY.Checked)
            {
                PubClass.SetSystemValue(SystemKeyConstants.pay_atonce, "1");
            }

            tableChinese = "审核后提示立即付款：" + (rdozidongSupY.Checked ? "启用" : "不启用");
            operCont = rdozidongSupY.Checked ? "启用" : "不启用";
            //记录日志
            PubClass.GetOperLog(module, tableChinese, operType, operCont, reference, "后台数据库日志");

            if (this.rdoStockNumN.Checked)
            {
                PubClass.SetSystemValue("wm_stock_num", "0");
            }
            else if (this.rdoStockNumY.Checked)
            {
                PubClass.SetSystemValue("wm_stock_num", "1");
            }

            tableChinese = "批发销售库存不足时不允许审核：" + (rdoStockNumY.Checked ? "启用" : "不启用");
            operCont = rdoStockNumY.Checked ? "启用" : "不启用";
            //记录日志
            PubClass.GetOperLog(module, tableChinese, operType, operCont, reference, "后台数据库日志");

            // Show treats "0" and empty the same, so storing "0" here reads back as N.
            if (this.rdopresellqtyN.Checked)
            {
                PubClass.SetSystemValue(SystemKeyConstants.col_presell_qty, "0");
            }
            else if (this.rdopresellqtyY.Checked)
            {
                PubClass.SetSystemValue(SystemKeyConstants.col_presell_qty, "1");
            }
            tableChinese = "批发销售是否显示[预售数量]：" + (rdopresellqtyY.Checked ? "启用" : "不启用");
            operCont = rdopresellqtyY.Checked ? "启用" : "不启用";
            //记录日志
            PubClass.GetOperLog(module, tableChinese, operType, operCont, reference, "后台数据库日志");

            // The checkbox flag is read once and used for modes 1 and 3. Mode 2 always stores
            // "2/0" and no selected mode stores "0/0", all shapes Show can read back.
            var customer_type_suffix = this.cbxJMD.Checked ? "1" : "0";
            if (rdoAdmCustomer1.Checked)
            {
                PubClass.SetSystemValue("adm_customer_type", string.Format("{0}/{1}", "1", customer_type_suffix));
                tableChinese = "连锁客户管理方式：共享所有客户信息：加盟店除外：" + customer_type_suffix;
                operCont = "共享所有客户信息：加盟店除外：" + customer_type_suffix;
            }
            else if (rdoAdmCustomer2.Checked)
            {
                PubClass.SetSystemValue("adm_customer_type", "2/0");
                tableChinese = "连锁客户管理方式：独立管理客户信息";
                operCont = "独立管理客户信息";
            }
            else if (rdoAdmCustomer3.Checked)
            {
                PubClass.SetSystemValue("adm_customer_type", string.Format("{0}/{1}", "3", customer_type_suffix));
                tableChinese = "连锁客户管理方式：共享总部客户信息：加盟店除外：" + customer_type_suffix;
                operCont = "共享总部客户信息：加盟店除外：" + customer_type_suffix;
            }
            else
            {
                PubClass.SetSystemValue("adm_customer_type", "0/0");
                tableChinese = "连锁客户管理方式：未进行连锁客户管理";
                operCont = "未进行连锁客户管理";
            }
            //记录日志
            PubClass.GetOperLog(module, tableChinese, operType, operCont, reference, "后台数据库日志");

            if (rdoHeadquartersN.Checked)
            {
                PubClass.SetSystemValue("hq_wholesale", "0");
            }
            else if (rdoHeadquartersY.Checked)
            {
                PubClass.SetSystemValue("hq_wholesale", "1");
            }

            tableChinese = "总部可直接为门店批发出库或退货：" + (rdoHeadquartersY.Checked ? "启用" : "不启用");
            operCont = rdoHeadquartersY.Checked ? "启用" : "不启用";
            //记录日志
            PubClass.GetOperLog(module, tableChinese, operType, operCont, reference, "后台数据库日志");

            if (this.rdoApproveForLowerLevelN.Checked)
            {
                PubClass.SetSystemValue("app_for_lowerlevel", "0");
            }
            else if (this.rdoApproveForLowerLevelY.Checked)
            {
                PubClass.SetSystemValue("app_for_lowerlevel", "1");
            }
            tableChinese = "总部可为下属门店所做客户结算单进行审核：" + (rdoApproveForLowerLevelY.Checked ? "启用" : "不启用");
            operCont = rdoApproveForLowerLevelY.Checked ? "启用" : "不启用";
            //记录日志
            PubClass.GetOperLog(module, tableChinese, operType, operCont, reference, "后台数据库日志");

            if (this.rdoWMusevipN.Checked)
            {
                PubClass.SetSystemValue("wmusevip", "0");
            }
            else if (this.rdoWMusevipY.Checked)
            {
                PubClass.SetSystemValue("wmusevip", "1");
            }

            tableChinese = "批发业务可使用会员卡积分：" + (rdoWMusevipY.Checked ? "启用" : "不启用");
            operCont = rdoWMusevipY.Checked ? "启用" : "不启用";
            //记录日志
            PubClass.GetOperLog(module, tableChinese, operType, operCont, reference, "后台数据库日志");

            //批发销售单引入微订单允许修改原单信息
            if (this.rdoChangeWeiXinSheetN.Checked)
            {
                PubClass.SetSystemValue("changeWeiXinSheet", "0");
            }
            else if (this.rdoChangeWeiXinSheetY.Checked)
            {
                PubClass.SetSystemValue("changeWeiXinSheet", "1");
            }

            tableChinese = string.Format("批发销售单引入微订单允许修改原单信息：{0}", this.rdoChangeWeiXinSheetY.Checked ? "启用" : "不启用");
            operCont = rdoChangeWeiXinSheetY.Checked ? "启用" : "不启用";
            //记录日志
            PubClass.GetOperLog(module, tableChinese, operType, operCont, reference, "后台数据库日志");

            //总部可修改客户所属机构
            if (this.rdoAdmManageCustomerY.Checked)
            {
                PubClass.SetSystemValue("AdmManageCustomer", "1");
            }
            else if (this.rdoAdmManageCustomerN.Checked)
            {
                PubClass.SetSystemValue("AdmManageCustomer", "0");
            }

            tableChinese = string.Format("总部可修改客户所属机构：{0}", rdoAdmManageCustomerY.Checked ? "启用" : "不启用");
            operCont = rdoAdmManageCustomerY.Checked ? "启用" : "不启用";
            //记录日志
            PubClass.GetOperLog(module, tableChinese, operType, operCont, reference, "后台数据库日志");

            //批发销售单必须进行出库复核
            if (this.rdoSoCheckY.Checked)
            {
                PubClass.SetSystemValue("so_check", "1");
            }
            else if (this.rdoSoCheckN.Checked)
            {
                PubClass.SetSystemValue("so_check", "0");
            }

            tableChinese = string.Format("批发销售单必须进行出库复核：{0}", rdoSoCheckY.Checked ? "启用" : "不启用");
            operCont = rdoSoCheckY.Checked ? "启用" : "不启用";
            //记录日志
            PubClass.GetOperLog(module, tableChinese, operType, operCont, reference, "后台数据库日志");

            //批发销售单价格允许高于零售价
            if (this.rdoRateY.Checked)
            {
                PubClass.SetSystemValue("so_rate_more", "1");
            }
            else if (this.rdoRateN.Checked)
            {
                PubClass.SetSystemValue("so_rate_more", "0");
            }

            tableChinese = string.Format("批发销售，批发订单折扣率允许大于1：{0}", rdoRateY.Checked ? "启用" : "不启用");
            operCont = rdoRateY.Checked ? "启用" : "不启用";
            //记录日志
            PubClass.GetOperLog(module, tableChinese, operType, operCont, reference, "后台数据库日志");

            //自动生成客户编码
            string str = "0";
            // Only the enabled path validates. ShowEnable1 runs first so the fields are enabled
            // when an alert sends focus back to one of them.
            if (rdoSupNoY.Checked == true)
            {
                ShowEnable1();
                if (string.IsNullOrEmpty(this.txtSubNo.Text.Trim()))
                {
                    Alert("请输入编码位数！", Page);
                    txtSubNo.Focus();
                    return;
                }

                // i2 is the total digit count; the range check below accepts 0 to 8.
                int i2 = 0;
                if (!int.TryParse(this.txtSubNo.Text.Trim(), out i2))
                {
                    Alert("编码位数请输入1-8之间的正整数！", Page);
                    txtSubNo.Focus();
                    return;
                }
                if (i2 < 0 || i2 > 8)
                {
                    Alert("编码位数不能大于8位！", Page);
                    txtSubNo.Focus();
                    return;
                }
                if (string.IsNullOrEmpty(this.txtSubNum.Text.Trim()))
                {
                    Alert("请输入顺序号步长！", Page);
                    txtSubNum.Focus();
                    return;
                }
                // i1 is the step; only integer parsing is enforced for it here.
                int i1 = 0;
                if (!int.TryParse(this.txtSubNum.Text.Trim(), out i1))
                {
                    Alert("顺序号步长必须为1-100之间的正整数！", Page);
                    txtSubNum.Focus();
                    return;
                }
                // Index 1 builds "cls/<prefix length>/<step>/<digits>". The prefix length must be
                // 1 or 2 and below the digit count; for example prefix 2, step 1 and 6 digits
                // gives "cls/2/1/6".
                if (ddlPris.SelectedIndex == 1)
                {
                    str = "cls/";
                    if (string.IsNullOrEmpty(this.txtPreNum1.Text.Trim()))
                    {
                        Alert("请输入区域编码前缀位数！", Page);
                        txtPreNum1.Focus();
                        return;
                    }

                    int i = 0;
                    if (!int.TryParse(this.txtPreNum1.Text.Trim(), out i))
                    {
                        Alert("区域编码前缀位数必须为1-2之间的正整数！", Page);
                        txtPreNum1.Focus();
                        return;
                    }
                    if (i <= 0 || i > 2)
                    {
                        Alert("区域编码前缀位数必须为1-2之间的正整数！", Page);
                        txtPreNum1.Focus();
                        return;
                    }
                    // Equality also fails: a prefix length of 2 with 2 digits is rejected.
                    if (i2 <= i)
                    {
                        Alert("前缀使用区域编码位数必须小于编码位数！", Page);
                        txtPreNum1.Focus();
                        return;
                    }
                    str += i + "/" + i1 + "/" + i2;
                }
                else if (ddlPris.SelectedIndex == 0)
                {
                    // Index 0 uses the trimmed fixed prefix text, whose length must be below the
                    // digit count. "A1" with step 1 and 6 digits gives "gd/A1/1/6", while "A1"
                    // with 2 digits is rejected.
                    if (string.IsNullOrEmpty(this.txtPreNum2.Text) || this.txtPreNum2.Text.Trim() == "")
                    {
                        Alert("请输入固定编码值！", Page);
                        txtPreNum2.Focus();
                        return;
                    }
                    if (this.txtPreNum2.Text.Trim().Length >= i2)
                    {
                        Alert("固定编码位数不能大于或等于编码位数！", Page);
                        txtPreNum2.Focus();
                        return;
                    }
                    str = "gd/";
                    str += txtPreNum2.Text.Trim() + "/" + i1 + "/" + i2;
                }

                // If ddlPris has neither index 0 nor 1, str keeps its initial "0", so the rule is
                // stored as off even on this path.
                PubClass.SetSystemValue("bi_auto_cust_set", str);

                tableChinese = string.Format("自动生成客户编码:启用,编码位数:{0},顺序号位数:{1}", txtSubNo.Text, txtSubNum.Text);
                operCont = txtSheetDate.Text.Trim();
                PubClass.GetOperLog(module, tableChinese, operType, operCont, reference, "后台数据库日志");
            }
            else
            {
                // The off path stores "0" without checking the code fields, so their text can be
                // anything.
                PubClass.SetSystemValue("bi_auto_cust_set", "0");
                tableChinese = "自动生成客户编码：不启用";
                operCont = "不启用";
                PubClass.GetOperLog(module, tableChinese, operType, operCont, reference, "后台数据库日志");

            }

            // Reached only when no validation check returned early.
            Alert("保存成功！", Page);
        }
        catch
        {
            // Any exception from a write or log call ends the save at that point; settings written
            // before it stay stored.
            Alert("保存失败！", Page);
        }
    }

    /// <summary>
    /// Overwrites nine keys with fixed values, then reloads the controls through Show so they
    /// reflect storage. Keys not listed here, such as ws_buyer_default or so_check, keep their
    /// stored values. wm_lowsale_tip becomes a plain "1", which Show displays as Y with only the
    /// tip option, and adm_customer_type becomes "3/0", shown as mode 3 with cbxJMD enabled but
    /// unchecked.
    /// </summary>
    public void SetDefault()
    {
        try
        {
            PubClass.SetSystemValue(SystemKeyConstants.ws_order_validity, "30");
            PubClass.SetSystemValue(SystemKeyConstants.ws_back_by_order, "1");
            PubClass.SetSystemValue(SystemKeyConstants.ws_by_order, "1");
            PubClass.SetSystemValue("so_negative", "0");
            PubClass.SetSystemValue(SystemKeyConstants.wm_lowsale_tip, "1");
            PubClass.SetSystemValue(SystemKeyConstants.pay_atonce, "0");
            PubClass.SetSystemValue("wm_stock_num", "0");
            PubClass.SetSystemValue("adm_customer_type", "3/0");
            PubClass.SetSystemValue("bi_auto_cust_set", "0");
            // Show catches its own exceptions, so a display failure shows its own alert and this
            // method still reports success.
            this.Show();
            Alert("还原默认成功！", Page);
        }
        catch (Exception e)
        {
            // Unlike Save, this alert includes the exception message after a line break.
            Alert("还原默认失败！\n" + e.Message, Page);
        }
    }

    /// <summary>
    /// Attaches the client-side checkObject(this,2) call to the blur event of the order validity
    /// and region prefix boxes; Page_Load calls it on the first request only.
    /// </summary>
    public void SaveCheck()
    {
        this.txtSheetDate.Attributes.Add("onblur", "checkObject(this,2)");
        this.txtPreNum1.Attributes.Add("onblur", "checkObject(this,2)");
    }

    /// <summary>
    /// Enables the code fields and shows one prefix panel. Value "0" shows divSub2 with txtPreNum2,
    /// the fixed prefix, and any other value shows divSub1 with txtPreNum1, the region prefix
    /// length. Show, the Y radio handler and Save all call it.
    /// </summary>
    public void ShowEnable1()
    {
        this.txtSubNo.Enabled = true;
        this.txtSubNum.Enabled = true;
        this.ddlPris.Enabled = true;
        if (ddlPris.SelectedValue == "0")
        {
            this.txtPreNum2.Enabled = true;
            this.txtPreNum1.Enabled = false;
            this.divSub1.Visible = false;
            this.divSub2.Visible = true;
        }
        else
        {
            this.txtPreNum1.Enabled = true;
            this.txtPreNum2.Enabled = false;
            this.divSub1.Visible = true;
            this.divSub2.Visible = false;
        }
    }

    /// <summary>
    /// Disables the code fields. Both branches disable both prefix boxes and neither changes panel
    /// visibility, so the last shown panel stays visible but locked.
    /// </summary>
    public void ShowUnEnable1()
    {
        this.txtSubNo.Enabled = false;
        this.txtSubNum.Enabled = false;
        this.ddlPris.Enabled = false;
        if (ddlPris.SelectedValue == "0")
        {
            this.txtPreNum2.Enabled = false;
            this.txtPreNum1.Enabled = false;
        }
        else
        {
            this.txtPreNum1.Enabled = false;
            this.txtPreNum2.Enabled = false;
        }
    }

    /// <summary>
    /// Handles a customer mode change. cbxJMD is enabled for every mode except 2 and is always
    /// cleared, so switching modes drops the previous flag, in line with Show enabling it only for
    /// modes 1 and 3.
    /// </summary>
    protected void AdmCustomer_CheckedChanged(object sender, EventArgs e)
    {
        cbxJMD.Enabled = !rdoAdmCustomer2.Checked;
        cbxJMD.Checked = false;
    }
    /// <summary>
    /// Shows the three sub-options only while Y is checked. Hiding them keeps their checked state,
    /// and Save ignores that state on the N path.
    /// </summary>
    protected void Price2_CheckedChanged(object sender, EventArgs e)
    {
        if (rdoPrice2Y.Checked)
        {
            this.chkTip.Visible = true;
            this.chkNoSave.Visible = true;
            this.chkNoApprove.Visible = true;
        }
        else
        {
            this.chkTip.Visible = false;
            this.chkNoSave.Visible = false;
            this.chkNoApprove.Visible = false;
        }
    }
}
