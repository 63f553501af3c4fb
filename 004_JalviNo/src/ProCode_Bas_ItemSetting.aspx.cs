/*
 * Backs an item-settings page: it reads system values through PubClass into radio buttons, check
 * boxes, drop-downs and text boxes, lets the user change them, and writes them back, with an
 * operation-log entry for most keys. Show fills the controls on the first request and again after
 * SetDefault rewrites the defaults. Save reads the same controls and encodes them into the same
 * key names and slash-separated strings that Show parses, stopping at the first failed check with
 * an alert. The event handlers only enable, disable, show, hide or clear controls so that the
 * inputs for the chosen rule are editable, and nothing is stored until Save runs. ShowEnable,
 * ShowEnable1, SetVipPriceNum, SetWsPriceNum and ckGetItemNo_CheckedChanged are shared by the
 * handlers, Show and Save to keep control states in line with the stored values.
 */
using JalviNo.CalteNo.Domain.Bas.Contract;
using JalviNo.CalteNo.Domain.Bas.Implement;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using JalviNo.CalteNo.Domain;
using JalviNo.CalteNo.Application;
using JalviNo.CalteNo.Entity;
using System.Data;
using EVMETOR.Common;

public partial class ProCode_Bas_ItemSetting : BasePage
{
    #region 属性

    /// <summary>
    /// Item-setting service instance created with the page. It is read only in Show, to decide
    /// which of the join-group die-out radio buttons is checked.
    /// </summary>
    private IItemSettingService _itemSettingService = new ItemSettingService();
    
    #endregion
    /// <summary>
    /// Runs on every request. SaveCheck and Show run only on the first request, because on a
    /// postback the controls already carry the user's edits in view state, and re-running Show
    /// would overwrite them with stored values before the click handlers read them.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            SaveCheck();
            Show();
        }
        // The client script call is registered on every request, postbacks included, so it runs
        // again each time the page is returned. Its arguments are passed through unchanged.
        RegisterJs("SetDivHegith(2, '', 'divQuery',51);", this.Page);
    }
    #region 事件

    #region 编码设置

    /// <summary>
    /// Turning automatic item numbers on enables the length, step, vendor and prefix inputs.
    /// ShowEnable then uses ddlItemNoPreType to pick which of the two prefix boxes is editable.
    /// </summary>
    protected void rdoAutoItemNOY_CheckedChanged(object sender, EventArgs e)
    {
        ShowEnable();
    }
    /// <summary>
    /// Turning automatic item numbers off disables those inputs but leaves their text, so switching
    /// back restores what was typed.
    /// </summary>
    protected void rdoAutoItemNON_CheckedChanged(object sender, EventArgs e)
    {
        ShowUnEnable();
    }
    /// <summary>
    /// Turning automatic sub-codes on: ShowEnable1 enables the rule drop-down and the inputs that
    /// match its current value.
    /// </summary>
    protected void rdoSubNoY_CheckedChanged(object sender, EventArgs e)
    {
        ShowEnable1();
    }
    /// <summary>
    /// Turning sub-codes off disables every sub-code input and unchecks ckGetItemNo, so turning
    /// sub-codes back on starts from the rule-based inputs rather than the copy option.
    /// </summary>
    protected void rdoSubNoN_CheckedChanged(object sender, EventArgs e)
    {
        ShowUnEnable1();
    }
    /// <summary>
    /// Value "1" selects the prefix-length panel divbm1 with txtPreNums1. Any other value selects
    /// the fixed-prefix panel divbm2 with txtPreNums2, and the other box stays hidden and disabled.
    /// </summary>
    protected void ddlItemNoPreType_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (ddlItemNoPreType.SelectedValue == "1")
        {
            divbm1.Visible = true;
            divbm2.Visible = false;
            txtPreNums1.Enabled = true;
            txtPreNums2.Enabled = false;
        }
        else
        {
            divbm2.Visible = true;
            divbm1.Visible = false;
            txtPreNums2.Enabled = true;
            txtPreNums1.Enabled = false;
        }
    }
    /// <summary>
    /// Switches the sub-code rule panels. Value "1" shows divSub1 (txtPreNum1), "2" shows divSub3
    /// (txtPreNum3), "3" shows divSub4 (txtPreNum4), and any other value shows divSub2
    /// (txtPreNum2). Exactly one prefix box is enabled at a time.
    /// </summary>
    protected void ddlPris_SelectedIndexChanged(object sender, EventArgs e)
    {

        if (ddlPris.SelectedValue == "1")
        {
            divSub1.Visible = true;
            divSub2.Visible = false;
            txtPreNum1.Enabled = true;
            txtPreNum2.Enabled = false;
            divSub3.Visible = false;
            txtPreNum3.Enabled = false;
            divSub4.Visible = false;
            txtPreNum4.Enabled = false;
            txtSubNo.Enabled = true;
            txtSubNum.Enabled = true;
        }
        else if (ddlPris.SelectedValue == "2")
        {
            divSub1.Visible = false;
            divSub2.Visible = false;
            txtPreNum1.Enabled = false;
            txtPreNum2.Enabled = false;
            divSub3.Visible = true;
            txtPreNum3.Enabled = true;
            divSub4.Visible = false;
            txtPreNum4.Enabled = false;
            txtSubNo.Enabled = true;
            txtSubNum.Enabled = true;
        }
        else if (ddlPris.SelectedValue == "3")
        {
            // For value "3" only txtPreNum4 stays editable. The sub-code length and step boxes are
            // disabled, just as Show disables them when it restores an itemno rule.
            txtSubNo.Enabled = false;
            txtSubNum.Enabled = false;
            divSub1.Visible = false;
            divSub2.Visible = false;
            txtPreNum1.Enabled = false;
            txtPreNum2.Enabled = false;
            divSub3.Visible = false;
            txtPreNum3.Enabled = false;
            divSub4.Visible = true;
            txtPreNum4.Enabled = true;
            return;
        }
        else
        {
            divSub2.Visible = true;
            divSub1.Visible = false;
            txtPreNum2.Enabled = true;
            txtPreNum1.Enabled = false;
            divSub3.Visible = false;
            txtPreNum3.Enabled = false;
            divSub4.Visible = false;
            txtPreNum4.Enabled = false;
            txtSubNo.Enabled = true;
            txtSubNum.Enabled = true;
        }
    }
    #endregion

    /// <summary>
    /// Enabling custom attribute 1 only unlocks its name box. CheckProCode later requires that name
    /// to be non-empty and distinct from the other eight names.
    /// </summary>
    protected void rdoItemTypeZDY1Y_CheckedChanged(object sender, EventArgs e)
    {
        txtTypeName1.Enabled = true;
    }

    /// <summary>
    /// Disabling attribute 1 disables and blanks its name. Save then stores "0" for item_pro_code1,
    /// and its log line omits the name.
    /// </summary>
    protected void rdoItemTypeZDY1N_CheckedChanged(object sender, EventArgs e)
    {
        txtTypeName1.Enabled = false;
        txtTypeName1.Text = "";
    }

    /// <summary>
    /// Attributes 2 to 6 follow the same enable and disable pattern as attribute 1.
    /// </summary>
    protected void rdoItemTypeZDY2Y_CheckedChanged(object sender, EventArgs e)
    {
        txtTypeName2.Enabled = true;
    }

    protected void rdoItemTypeZDY2N_CheckedChanged(object sender, EventArgs e)
    {
        txtTypeName2.Enabled = false;
        txtTypeName2.Text = "";
    }

    protected void rdoItemTypeZDY3Y_CheckedChanged(object sender, EventArgs e)
    {
        txtTypeName3.Enabled = true;
    }

    protected void rdoItemTypeZDY3N_CheckedChanged(object sender, EventArgs e)
    {
        txtTypeName3.Enabled = false;
        txtTypeName3.Text = "";
    }

    protected void rdoItemTypeZDY4Y_CheckedChanged(object sender, EventArgs e)
    {
        txtTypeName4.Enabled = true;
    }

    protected void rdoItemTypeZDY4N_CheckedChanged(object sender, EventArgs e)
    {
        txtTypeName4.Enabled = false;
        txtTypeName4.Text = "";
    }

    protected void rdoItemTypeZDY5Y_CheckedChanged(object sender, EventArgs e)
    {
        txtTypeName5.Enabled = true;
    }

    protected void rdoItemTypeZDY5N_CheckedChanged(object sender, EventArgs e)
    {
        txtTypeName5.Enabled = false;
        txtTypeName5.Text = "";
    }

    protected void rdoItemTypeZDY6Y_CheckedChanged(object sender, EventArgs e)
    {
        txtTypeName6.Enabled = true;
    }

    protected void rdoItemTypeZDY6N_CheckedChanged(object sender, EventArgs e)
    {
        txtTypeName6.Enabled = false;
        txtTypeName6.Text = "";
    }

    /// <summary>
    /// Attributes 7 to 9 also own a check box (chkItemTypeZDY7 here), whose state Save stores as
    /// auto_pro_code7. The check box is usable only while the attribute is enabled.
    /// </summary>
    protected void rdoItemTypeZDY7Y_CheckedChanged(object sender, EventArgs e)
    {
        txtTypeName7.Enabled = true;
        chkItemTypeZDY7.Enabled = true;
    }

    /// <summary>
    /// Disabling attribute 7 also clears its check box, so Save writes auto_pro_code7 as "0" along
    /// with item_pro_code7 "0".
    /// </summary>
    protected void rdoItemTypeZDY7N_CheckedChanged(object sender, EventArgs e)
    {
        txtTypeName7.Enabled = false;
        txtTypeName7.Text = "";
        chkItemTypeZDY7.Enabled = false;
        chkItemTypeZDY7.Checked = false;
    }

    protected void rdoItemTypeZDY8Y_CheckedChanged(object sender, EventArgs e)
    {
        txtTypeName8.Enabled = true;
        chkItemTypeZDY8.Enabled = true;
    }

    protected void rdoItemTypeZDY8N_CheckedChanged(object sender, EventArgs e)
    {
        txtTypeName8.Enabled = false;
        txtTypeName8.Text = "";
        chkItemTypeZDY8.Enabled = false;
        chkItemTypeZDY8.Checked = false;
    }

    protected void rdoItemTypeZDY9Y_CheckedChanged(object sender, EventArgs e)
    {
        txtTypeName9.Enabled = true;
        chkItemTypeZDY9.Enabled = true;
    }

    protected void rdoItemTypeZDY9N_CheckedChanged(object sender, EventArgs e)
    {
        txtTypeName9.Enabled = false;
        txtTypeName9.Text = "";
        chkItemTypeZDY9.Enabled = false;
        chkItemTypeZDY9.Checked = false;
    }

    /// <summary>
    /// Button handler. All reading, validation and writing happens in Save.
    /// </summary>
    protected void btnSave_Click(object sender, EventArgs e)
    {
        Save();
    }
    /// <summary>
    /// Resets the stored keys to fixed defaults and redraws the page, through SetDefault.
    /// </summary>
    protected void btnDefault_Click(object sender, EventArgs e)
    {
        SetDefault();
    }

    /// <summary>
    /// Applies the chosen member-price count to the member-price check boxes at once. An empty
    /// value leaves them as they are, and nothing is stored until Save.
    /// </summary>
    protected void ddlVipPriceNumSelected_Changed(object sender, EventArgs e)
    {
        string selectedVal = ddlVipPriceNum.SelectedValue.Trim();
        if (selectedVal != "")
            SetVipPriceNum(selectedVal);
    }

    /// <summary>
    /// Same as the member-price handler, for the wholesale-price check boxes.
    /// </summary>
    protected void ddlWsPriceNumSelected_Changed(object sender, EventArgs e)
    {
        string selectedVal = ddlWsPriceNum.SelectedValue.Trim();
        if (selectedVal != "")
            SetWsPriceNum(selectedVal);
    }

    /// <summary>
    /// Enabling the batch-change length limit fills an empty box from the stored
    /// item_batch_safe_len_num, with 1000 as TryInt's fallback, so the field does not start blank
    /// while enabled.
    /// </summary>
    protected void rdoBatchSafeLengthY_CheckedChanged(object sender, EventArgs e)
    {
        txtBatchSafeLength.Enabled = true;
        if (txtBatchSafeLength.Text == "")
            txtBatchSafeLength.Text = SIString.TryInt(PubClass.GetSystemValue("item_batch_safe_len_num"), 1000).ToString();
    }

    /// <summary>
    /// Disabling the limit blanks the box, and Save then writes an empty item_batch_safe_len_num.
    /// </summary>
    protected void rdoBatchSafeLengthN_CheckedChanged(object sender, EventArgs e)
    {
        txtBatchSafeLength.Enabled = false;
        txtBatchSafeLength.Text = "";
    }

    /// <summary>
    /// Same pattern for the sale-price check multiple, using item_sale_price_times with 100 as its
    /// fallback.
    /// </summary>
    protected void rdoCheckItemSalePriceY_CheckedChanged(object sender, EventArgs e)
    {
        txtCheckItemSalePrice.Enabled = true;
        if (txtCheckItemSalePrice.Text == "")
            txtCheckItemSalePrice.Text = SIString.TryInt(PubClass.GetSystemValue("item_sale_price_times"), 100).ToString();
    }

    protected void rdoCheckItemSalePriceN_CheckedChanged(object sender, EventArgs e)
    {
        txtCheckItemSalePrice.Enabled = false;
        txtCheckItemSalePrice.Text = "";
    }

    #endregion

    #region 方法
    #region 默认方法

    /// <summary>
    /// Makes the item-number inputs editable for the automatic rule. txtPreNums1 is enabled first
    /// and then corrected: value "0" in ddlItemNoPreType leaves only the fixed-prefix box
    /// txtPreNums2 editable, and any other value leaves only txtPreNums1.
    /// </summary>
    public void ShowEnable()
    {
        txtItemNoNum.Enabled = true;
        txtNoNum.Enabled = true;
        ddlItemNoPreType.Enabled = true;
        txtPreNums1.Enabled = true;
        txtVenderNo.Enabled = true;
        if (ddlItemNoPreType.SelectedValue == "0")
        {
            txtPreNums1.Enabled = false;
            txtPreNums2.Enabled = true;
        }
        else
        {
            txtPreNums2.Enabled = false;
            txtPreNums1.Enabled = true;
        }
    }

    /// <summary>
    /// Makes the sub-code inputs editable for the current rule. The length and step boxes are left
    /// untouched when SelectedIndex is 3. Only the branches for values "2" and "3" touch txtPreNum3
    /// and txtPreNum4; for other values those two boxes keep their previous Enabled state.
    /// </summary>
    public void ShowEnable1()
    {
        if (ddlPris.SelectedIndex != 3)
        {
            txtSubNo.Enabled = true;
            txtSubNum.Enabled = true;
        }
        ddlPris.Enabled = true;
        txtPreNum1.Enabled = true;
        ckGetItemNo.Enabled = true;
        if (ddlPris.SelectedValue == "0")
        {
            txtPreNum1.Enabled = false;
            txtPreNum2.Enabled = true;
        }
        else if (ddlPris.SelectedValue == "2")
        {
            txtPreNum1.Enabled = false;
            txtPreNum2.Enabled = false;
            txtPreNum3.Enabled = true;
            txtPreNum4.Enabled = false;
        }
        else if (ddlPris.SelectedValue == "3")
        {
            txtPreNum1.Enabled = false;
            txtPreNum2.Enabled = false;
            txtPreNum3.Enabled = false;
            txtPreNum4.Enabled = true;
        }
        else
        {
            txtPreNum2.Enabled = false;
            txtPreNum1.Enabled = true;
        }
    }

    /// <summary>
    /// Disables every item-number input without clearing text, so the values survive a toggle back
    /// to automatic numbering.
    /// </summary>
    public void ShowUnEnable()
    {
        txtItemNoNum.Enabled = false;
        txtNoNum.Enabled = false;
        ddlItemNoPreType.Enabled = false;
        txtPreNums1.Enabled = false;
        txtPreNums2.Enabled = false;
        txtVenderNo.Enabled = false;
    }

    /// <summary>
    /// Disables every sub-code input and unchecks ckGetItemNo. This is the only method here that
    /// clears that check box.
    /// </summary>
    public void ShowUnEnable1()
    {
        txtSubNo.Enabled = false;
        txtSubNum.Enabled = false;
        ddlPris.Enabled = false;
        txtPreNum1.Enabled = false;
        txtPreNum2.Enabled = false;
        txtPreNum3.Enabled = false;
        txtPreNum4.Enabled = false;
        ckGetItemNo.Enabled = false;
        ckGetItemNo.Checked = false;
    }

    /// <summary>
    /// Attaches client-side onblur handlers that call checkObject with mode 2, or mode 14 for
    /// txtPreNum4. For the two step boxes, a value of zero or less shows an alert, resets the box
    /// to 1 and refocuses it, so a step of 0 is caught in the browser before Save.
    /// </summary>
    public void SaveCheck()
    {
        txtItemNoNum.Attributes.Add("onblur", "checkObject(this,2)");
        txtNoNum.Attributes.Add("onblur", "checkObject(this,2);if(this.value*1<=0){alert('顺序号步长必须大于零');this.value='1';this.focus();}");
        txtPreNums1.Attributes.Add("onblur", "checkObject(this,2)");
        txtSubNo.Attributes.Add("onblur", "checkObject(this,2)");
        txtSubNum.Attributes.Add("onblur", "checkObject(this,2);if(this.value*1<=0){alert('顺序号步长必须大于零');this.value='1';this.focus();}");
        txtPreNum1.Attributes.Add("onblur", "checkObject(this,2)");
        txtPreNum4.Attributes.Add("onblur", "checkObject(this,14)");
    }

    /// <summary>
    /// Writes every setting in a fixed order: yes/no switches and numeric limits, price counts and
    /// price-field flags, category level, the nine custom attributes, then the item-number and
    /// sub-code rules. A failed check alerts, focuses the offending box and returns, but
    /// SetSystemValue calls made before that point stay made. For example, a duplicate attribute
    /// name stops the save after the switches are written but before any item_pro_code key.
    /// </summary>
    public void Save()
    {
        try
        {
            // Shared log arguments. Every GetOperLog call below passes the same function name,
            // method type "U" and t_name; only log_type and log_value change per setting.
            string mainFunctionName = "商品设置";
            string log_type = "";
            string method_type = "U";
            string log_value = "";
            string t_name = "t_rm_vip_reference";

            //添加[商品名称不能重复]设置
            if (rdoItemNameN.Checked)
            {
                PubClass.SetSystemValue("bd_repeat_itemname", "0");
            }
            else if (rdoItemNameY.Checked)
            {
                PubClass.SetSystemValue("bd_repeat_itemname", "1");
            }
            log_type = "设置 -- 商品名称不能重复";
            log_value = rdoItemNameN.Checked ? "不启用" : "启用";
            PubClass.GetOperLog(mainFunctionName, log_type, method_type, log_value, t_name, "后台数据库日志");

            //添加[供应商名称不能重复]设置
            if (rdoSupplierNameN.Checked)
            {
                PubClass.SetSystemValue("bi_sup_repeat_set", "0");
            }
            else if (rdoSupplierNameY.Checked)
            {
                PubClass.SetSystemValue("bi_sup_repeat_set", "1");
            }
            log_type = "设置 -- 供应商名称不能重复";
            log_value = rdoSupplierNameN.Checked ? "不启用" : "启用";
            PubClass.GetOperLog(mainFunctionName, log_type, method_type, log_value, t_name, "后台数据库日志");

            //添加[不允许铁卡铜皮转换]设置
            if (rdoStockSupplierN.Checked)
            {
                PubClass.SetSystemValue("bi_stock_sup_set", "0");
            }
            else if (rdoStockSupplierY.Checked)
            {
                PubClass.SetSystemValue("bi_stock_sup_set", "1");
            }
            log_type = "设置 -- 不允许转换不同经营方式的供应商";
            log_value = rdoStockSupplierN.Checked ? "不启用" : "启用";
            PubClass.GetOperLog(mainFunctionName, log_type, method_type, log_value, t_name, "后台数据库日志");

            //添加[客户名称不能重复]设置
            if (rdoCustNameN.Checked)
            {
                PubClass.SetSystemValue("bi_cust_repeat_set", "0");
            }
            else if (rdoCustNameY.Checked)
            {
                PubClass.SetSystemValue("bi_cust_repeat_set", "1");
            }
            log_type = "设置 -- 客户名称不能重复";
            log_value = rdoCustNameN.Checked ? "不启用" : "启用";
            PubClass.GetOperLog(mainFunctionName, log_type, method_type, log_value, t_name, "后台数据库日志");

            //添加[商品自编码允许重复]设置
            if (rdoOneOwnCodingN.Checked)
            {
                PubClass.SetSystemValue("bi_code_repeatabili", "0");
            }
            else if (rdoOneOwnCodingY.Checked)
            {
                PubClass.SetSystemValue("bi_code_repeatabili", "1");
            }
            log_type = "设置 -- 商品自编码允许重复";
            log_value = rdoOneOwnCodingN.Checked ? "不启用" : "启用";
            PubClass.GetOperLog(mainFunctionName, log_type, method_type, log_value, t_name, "后台数据库日志");

            //添加[商品自编码允许不填写]设置
            if (rdoItemsubNoN.Checked)
            {
                PubClass.SetSystemValue("bi_sub_have_set", "0");
            }
            else if (rdoItemsubNoY.Checked)
            {
                PubClass.SetSystemValue("bi_sub_have_set", "1");
            }
            log_type = "设置 -- 自编码允许为空";
            log_value = rdoItemsubNoN.Checked ? "不启用" : "启用";
            PubClass.GetOperLog(mainFunctionName, log_type, method_type, log_value, t_name, "后台数据库日志");

            //添加[助记码是否随商品名称自动更新]设置
            if (rdoZJMUpdateN.Checked)
            {
                PubClass.SetSystemValue("zjm_update", "0");
            }
            else if (rdoZJMUpdateY.Checked)
            {
                PubClass.SetSystemValue("zjm_update", "1");
            }
            log_type = "设置 -- 助记码是否随商品名称自动更新";
            log_value = rdoZJMUpdateN.Checked ? "不启用" : "启用";
            PubClass.GetOperLog(mainFunctionName, log_type, method_type, log_value, t_name, "后台数据库日志");

            if (rdoItemZeroCanChangeStockN.Checked)
            {
                PubClass.SetSystemValue("item_zero_can_change_stock", "0");
            }
            else if (rdoItemZeroCanChangeStockY.Checked)
            {
                PubClass.SetSystemValue("item_zero_can_change_stock", "1");
            }
            log_type = "设置 -- 只允许零库存商品变更是否管理库存属性";
            log_value = rdoItemZeroCanChangeStockN.Checked ? "不启用" : "启用";
            PubClass.GetOperLog(mainFunctionName, log_type, method_type, log_value, t_name, "后台数据库日志");

            //添加[当前零售价必须大于或等于进价]设置
            if (rdoSalePriceN.Checked)
            {
                PubClass.SetSystemValue("bi_inprc_saleprc", "0");
            }
            else if (rdoSalePriceY.Checked)
            {
                PubClass.SetSystemValue("bi_inprc_saleprc", "1");
            }
            log_type = "设置 -- 当前零售价必须大于或等于进价";
            log_value = rdoSalePriceN.Checked ? "不启用" : "启用";
            PubClass.GetOperLog(mainFunctionName, log_type, method_type, log_value, t_name, "后台数据库日志");

            //添加[校验商品的PLU编码]设置
            if (rdoItmePluN.Checked)
            {
                PubClass.SetSystemValue("verify_plu", "0");
            }
            else if (rdoItmePluY.Checked)
            {
                PubClass.SetSystemValue("verify_plu", "1");
            }
            log_type = "设置 -- 校验商品的PLU编码";
            log_value = rdoItmePluN.Checked ? "不启用" : "启用";
            PubClass.GetOperLog(mainFunctionName, log_type, method_type, log_value, t_name, "后台数据库日志");

            //添加[陈列架位上限统一管理]设置
            if (rdoStoeDisN.Checked)
            {
                PubClass.SetSystemValue("place_maintenance", "0");
            }
            else if (rdoStoeDisY.Checked)
            {
                PubClass.SetSystemValue("place_maintenance", "1");
            }
            log_type = "设置 -- 商品存量指标管理方式";
            log_value = rdoStoeDisN.Checked ? "不启用" : "启用";
            PubClass.GetOperLog(mainFunctionName, log_type, method_type, log_value, t_name, "后台数据库日志");

            if (rdoWarnAppItemZeroN.Checked)
            {
                PubClass.SetSystemValue("warn_zero_appitem", "0");
            }
            else if (rdoWarnAppItemZeroY.Checked)
            {
                PubClass.SetSystemValue("warn_zero_appitem", "1");
            }
            log_type = "设置 -- 新品审核后对于进价低于等于零的信息进行提示";
            log_value = rdoWarnAppItemZeroN.Checked ? "不启用" : "启用";
            PubClass.GetOperLog(mainFunctionName, log_type, method_type, log_value, t_name, "后台数据库日志");

            if (rdoInPriceByGoodsN.Checked)
            {
                PubClass.SetSystemValue("gys_inprice_bygoods", "0");
            }
            else if (rdoInPriceByGoodsY.Checked)
            {
                PubClass.SetSystemValue("gys_inprice_bygoods", "1");
            }
            log_type = "设置 -- 新品审核加盟商进价采用商品档案进价";
            log_value = rdoInPriceByGoodsN.Checked ? "不启用" : "启用";
            PubClass.GetOperLog(mainFunctionName, log_type, method_type, log_value, t_name, "后台数据库日志");
            // Stores the exact-match item-number length as an integer string, with 13 as TryInt's
            // fallback. For example, "8" is stored as "8" and "abc" as "13".
            string strNewValue = SIString.TryInt(txtItemNoPreciseLength.Text, 13).ToString();
            PubClass.SetSystemValue("itemno_precise_len", strNewValue);
            log_type = "设置 -- 商品货号默认精确查询长度";
            PubClass.GetOperLog(mainFunctionName, log_type, method_type, strNewValue, t_name, "后台数据库日志");

            if (rdoBatchSafeLengthN.Checked)
            {
                PubClass.SetSystemValue("item_batch_safe_len", "0");
            }
            else if (rdoBatchSafeLengthY.Checked)
            {
                PubClass.SetSystemValue("item_batch_safe_len", "1");
            }
            log_type = "设置 -- 商品批量修改安全性长度";
            log_value = rdoBatchSafeLengthN.Checked ? "不启用" : "启用";
            PubClass.GetOperLog(mainFunctionName, log_type, method_type, log_value, t_name, "后台数据库日志");

            // The numeric limit is written only while the switch is on; otherwise an empty string
            // is stored. The Y handler turns that empty value into 1000 when the switch is enabled
            // again.
            if (rdoBatchSafeLengthY.Checked)
                strNewValue = SIString.TryInt(txtBatchSafeLength.Text, 1000).ToString();
            else
                strNewValue = "";
            PubClass.SetSystemValue("item_batch_safe_len_num", strNewValue);
            log_type = "设置 -- 商品批量修改安全性长度值";
            PubClass.GetOperLog(mainFunctionName, log_type, method_type, strNewValue, t_name, "后台数据库日志");

            if (rdoCheckItemSalePriceN.Checked)
            {
                PubClass.SetSystemValue("item_sale_price_check", "0");
            }
            else if (rdoCheckItemSalePriceY.Checked)
            {
                PubClass.SetSystemValue("item_sale_price_check", "1");
            }
            log_type = "设置 -- 商品零售价校验";
            log_value = rdoCheckItemSalePriceN.Checked ? "不启用" : "启用";
            PubClass.GetOperLog(mainFunctionName, log_type, method_type, log_value, t_name, "后台数据库日志");

            // Same rule for the sale-price multiple: it is stored only when checking is on and is
            // empty otherwise, with 100 as the fallback.
            if (rdoCheckItemSalePriceY.Checked)
                strNewValue = SIString.TryInt(txtCheckItemSalePrice.Text, 100).ToString();
            else
                strNewValue = "";
            PubClass.SetSystemValue("item_sale_price_times", strNewValue);
            log_type = "设置 -- 商品零售价校验倍数值";
            PubClass.GetOperLog(mainFunctionName, log_type, method_type, strNewValue, t_name, "后台数据库日志");


            // Written directly from the Y radio, so any state other than Y stores "0". Show does
            // not read this key; it asks _itemSettingService instead.
            PubClass.SetSystemValue("join_h_item_dieout", rdoItemDieOutWithJoinGroupY.Checked ? "1" : "0");
            log_type = "商品设置 -- 加盟总部及其下属自营店 商品是否默认为淘汰";
            PubClass.GetOperLog(mainFunctionName, log_type, method_type, rdoItemDieOutWithJoinGroupN.Checked ? "不启用" : "启用", t_name, "后台数据库日志");


            // bi_change_price is set to "1" on every save regardless of the page controls, so Show
            // afterwards checks rdoPrcChangeSheet.
            PubClass.SetSystemValue("bi_change_price", "1");
            PubClass.GetSystemValue("chang_price_hq", "1");
            if (rdoAllPrcChangeN.Checked)
            {
                PubClass.SetSystemValue("chang_price_hq", "0");
            }
            else if (rdoAllPrcChangeY.Checked)
            {
                PubClass.SetSystemValue("chang_price_hq", "1");
            }
            log_type = "设置 -- 总部集中调价";
            log_value = rdoAllPrcChangeN.Checked ? "不启用" : "启用";
            PubClass.GetOperLog(mainFunctionName, log_type, method_type, log_value, t_name, "后台数据库日志");

            // The trimmed member-price and wholesale-price counts are stored as selected. Show
            // restores them into the drop-downs and feeds them to SetVipPriceNum and
            // SetWsPriceNum.
            string vip_price_num = ddlVipPriceNum.SelectedValue.Trim();
            PubClass.SetSystemValue("vip_price_num", vip_price_num);
            log_type = "设置 -- 系统启用会员价数量";
            log_value = vip_price_num;
            PubClass.GetOperLog(mainFunctionName, log_type, method_type, log_value, t_name, "后台数据库日志");


            string ws_price_num = ddlWsPriceNum.SelectedValue.Trim();
            PubClass.SetSystemValue("ws_price_num", ws_price_num);
            log_type = "设置 -- 系统启用批发价数量";
            log_value = ws_price_num;
            PubClass.GetOperLog(mainFunctionName, log_type, method_type, log_value, t_name, "后台数据库日志");

            // Builds a 17-character flag string with one '1' or '0' per price field. The fixed
            // order is purchase, wholesale, sale, exchange, member, wholesale 1 to 8, then member
            // 2 to 5, and Show reads it back by index 0 to 16. Adding or reordering a field must
            // change both places. This value is not logged.
            StringBuilder builder_px_usestring = new StringBuilder();
            builder_px_usestring.Append((this.ckInprice.Checked == true) ? '1' : '0');
            builder_px_usestring.Append((this.ckWhPrice.Checked == true) ? '1' : '0');
            builder_px_usestring.Append((this.ckOutPrice.Checked == true) ? '1' : '0');
            builder_px_usestring.Append((this.ckExchagePrice.Checked == true) ? '1' : '0');
            builder_px_usestring.Append((this.ckVipPrice.Checked == true) ? '1' : '0');
            builder_px_usestring.Append((this.ckWhPrice1.Checked == true) ? '1' : '0');
            builder_px_usestring.Append((this.ckWhPrice2.Checked == true) ? '1' : '0');
            builder_px_usestring.Append((this.ckWhPrice3.Checked == true) ? '1' : '0');
            builder_px_usestring.Append((this.ckWhPrice4.Checked == true) ? '1' : '0');
            builder_px_usestring.Append((this.ckWhPrice5.Checked == true) ? '1' : '0');
            builder_px_usestring.Append((this.ckWhPrice6.Checked == true) ? '1' : '0');
            builder_px_usestring.Append((this.ckWhPrice7.Checked == true) ? '1' : '0');
            builder_px_usestring.Append((this.ckWhPrice8.Checked == true) ? '1' : '0');
            builder_px_usestring.Append((this.ckVipPrice2.Checked == true) ? '1' : '0');
            builder_px_usestring.Append((this.ckVipPrice3.Checked == true) ? '1' : '0');
            builder_px_usestring.Append((this.ckVipPrice4.Checked == true) ? '1' : '0');
            builder_px_usestring.Append((this.ckVipPrice5.Checked == true) ? '1' : '0');
            PubClass.SetSystemValue("bd_px_usestring", builder_px_usestring.ToString());



            if (rdoItemTypeEndN.Checked)
            {
                PubClass.SetSystemValue("item_cls_end", "0");
            }
            else if (rdoItemTypeEndY.Checked)
            {
                PubClass.SetSystemValue("item_cls_end", "1");
            }
            log_type = "设置 -- 商品类别必须选择末级类别";
            log_value = rdoItemTypeEndN.Checked ? "不启用" : "启用";
            PubClass.GetOperLog(mainFunctionName, log_type, method_type, log_value, t_name, "后台数据库日志");

            // Stores the category level from ddlItemType. Show maps it back with SelectedIndex =
            // level − 1, so level "3" selects the third entry.
            string item_cls_level = ddlItemType.SelectedValue.Trim();
            PubClass.SetSystemValue("item_cls_level", item_cls_level);
            log_type = "设置 -- 商品分类";
            log_value = "设置商品分类为" + item_cls_level + "级类别";
            PubClass.GetOperLog(mainFunctionName, log_type, method_type, log_value, t_name, "后台数据库日志");

            // Each attribute code starts empty. CheckProCode fills it in as "1/name" when the
            // attribute is enabled or "0" when it is not; for example, attribute 2 enabled as 花色
            // becomes "1/花色".
            string item_pro_code1 = string.Empty;
            string item_pro_code2 = string.Empty;
            string item_pro_code3 = string.Empty;
            string item_pro_code4 = string.Empty;
            string item_pro_code5 = string.Empty;
            string item_pro_code6 = string.Empty;
            string item_pro_code7 = string.Empty;
            string item_pro_code8 = string.Empty;
            string item_pro_code9 = string.Empty;

            // All nine name boxes are handed to every check, so each name can be compared with the
            // other eight.
            List<TextBox> textBoxes = new List<TextBox>() { txtTypeName1, txtTypeName2, txtTypeName3, txtTypeName4, txtTypeName5, txtTypeName6, txtTypeName7, txtTypeName8, txtTypeName9 };

            // Checks run from attribute 1 to 9 and stop at the first failure, before any
            // item_pro_code key is written. The nine attribute keys are therefore stored together
            // or not at all.
            if (!CheckProCode(rdoItemTypeZDY1Y, txtTypeName1, ref item_pro_code1, textBoxes))
                return;
            if (!CheckProCode(rdoItemTypeZDY2Y, txtTypeName2, ref item_pro_code2, textBoxes))
                return;
            if (!CheckProCode(rdoItemTypeZDY3Y, txtTypeName3, ref item_pro_code3, textBoxes))
                return;
            if (!CheckProCode(rdoItemTypeZDY4Y, txtTypeName4, ref item_pro_code4, textBoxes))
                return;
            if (!CheckProCode(rdoItemTypeZDY5Y, txtTypeName5, ref item_pro_code5, textBoxes))
                return;
            if (!CheckProCode(rdoItemTypeZDY6Y, txtTypeName6, ref item_pro_code6, textBoxes))
                return;
            if (!CheckProCode(rdoItemTypeZDY7Y, txtTypeName7, ref item_pro_code7, textBoxes))
                return;
            if (!CheckProCode(rdoItemTypeZDY8Y, txtTypeName8, ref item_pro_code8, textBoxes))
                return;
            if (!CheckProCode(rdoItemTypeZDY9Y, txtTypeName9, ref item_pro_code9, textBoxes))
                return;

            PubClass.SetSystemValue("item_pro_code1", item_pro_code1);
            PubClass.SetSystemValue("item_pro_code2", item_pro_code2);
            PubClass.SetSystemValue("item_pro_code3", item_pro_code3);
            PubClass.SetSystemValue("item_pro_code4", item_pro_code4);
            PubClass.SetSystemValue("item_pro_code5", item_pro_code5);
            PubClass.SetSystemValue("item_pro_code6", item_pro_code6);
            PubClass.SetSystemValue("item_pro_code7", item_pro_code7);
            PubClass.SetSystemValue("item_pro_code8", item_pro_code8);
            PubClass.SetSystemValue("item_pro_code9", item_pro_code9);

            // Only attributes 7 to 9 have the auto flag. It is stored even when the attribute is
            // disabled, in which case the disable handler has already unchecked it.
            PubClass.SetSystemValue("auto_pro_code7", chkItemTypeZDY7.Checked ? "1" : "0");
            PubClass.SetSystemValue("auto_pro_code8", chkItemTypeZDY8.Checked ? "1" : "0");
            PubClass.SetSystemValue("auto_pro_code9", chkItemTypeZDY9.Checked ? "1" : "0");

            // One log entry per attribute. The name is appended only when its box is not empty,
            // and the state is taken from the N radio.
            log_type = "设置 -- 属性1" + (string.IsNullOrEmpty(txtTypeName1.Text) ? "" : ",值为：" + txtTypeName1.Text);
            log_value = rdoItemTypeZDY1N.Checked ? "不启用" : "启用";
            PubClass.GetOperLog(mainFunctionName, log_type, method_type, log_value, t_name, "后台数据库日志");
            log_type = "设置 -- 属性2" + (string.IsNullOrEmpty(txtTypeName2.Text) ? "" : ",值为：" + txtTypeName2.Text);
            log_value = rdoItemTypeZDY2N.Checked ? "不启用" : "启用";
            PubClass.GetOperLog(mainFunctionName, log_type, method_type, log_value, t_name, "后台数据库日志");
            log_type = "设置 -- 属性3" + (string.IsNullOrEmpty(txtTypeName3.Text) ? "" : ",值为：" + txtTypeName3.Text);
            log_value = rdoItemTypeZDY3N.Checked ? "不启用" : "启用";
            PubClass.GetOperLog(mainFunctionName, log_type, method_type, log_value, t_name, "后台数据库日志");
            log_type = "设置 -- 属性4" + (string.IsNullOrEmpty(txtTypeName4.Text) ? "" : ",值为：" + txtTypeName4.Text);
            log_value = rdoItemTypeZDY4N.Checked ? "不启用" : "启用";
            PubClass.GetOperLog(mainFunctionName, log_type, method_type, log_value, t_name, "后台数据库日志");
            log_type = "设置 -- 属性5" + (string.IsNullOrEmpty(txtTypeName5.Text) ? "" : ",值为：" + txtTypeName5.Text);
            log_value = rdoItemTypeZDY5N.Checked ? "不启用" : "启用";
            PubClass.GetOperLog(mainFunctionName, log_type, method_type, log_value, t_name, "后台数据库日志");
            log_type = "设置 -- 属性6" + (string.IsNullOrEmpty(txtTypeName6.Text) ? "" : ",值为：" + txtTypeName6.Text);
            log_value = rdoItemTypeZDY6N.Checked ? "不启用" : "启用";
            PubClass.GetOperLog(mainFunctionName, log_type, method_type, log_value, t_name, "后台数据库日志");
            log_type = "设置 -- 属性7" + (string.IsNullOrEmpty(txtTypeName7.Text) ? "" : ",值为：" + txtTypeName7.Text);
            log_value = rdoItemTypeZDY7N.Checked ? "不启用" : "启用";
            PubClass.GetOperLog(mainFunctionName, log_type, method_type, log_value, t_name, "后台数据库日志");
            log_type = "设置 -- 属性8" + (string.IsNullOrEmpty(txtTypeName8.Text) ? "" : ",值为：" + txtTypeName8.Text);
            log_value = rdoItemTypeZDY8N.Checked ? "不启用" : "启用";
            PubClass.GetOperLog(mainFunctionName, log_type, method_type, log_value, t_name, "后台数据库日志");
            log_type = "设置 -- 属性9" + (string.IsNullOrEmpty(txtTypeName9.Text) ? "" : ",值为：" + txtTypeName9.Text);
            log_value = rdoItemTypeZDY9N.Checked ? "不启用" : "启用";
            PubClass.GetOperLog(mainFunctionName, log_type, method_type, log_value, t_name, "后台数据库日志");

            // Called after the attribute settings and before the item-number and sub-code rules. A
            // validation return in the block below happens after this call.
            PubClass.UpdateSql();

            #region  货号、自编码
            // Item-number rule, stored as "0" when off. When on, it is slash-separated: the
            // prefix-length rule is "cls/prefix/remaining/step/length/vendor" and the fixed-prefix
            // rule is "gd/prefix text/step/length/vendor". Show splits on '/' and reads the same
            // positions, so the field order here and in Show must stay matched.
            string bi_auto_itemno_set = "0";
            if (rdoAutoItemNOY.Checked)
            {
                // Re-applies the enabled state of the item-number inputs on the returned page
                // before any check can focus one of them.
                ShowEnable();
                if (txtItemNoNum.Text.Trim() == "")
                {
                    Alert("货号位数不能为空！", this.Page);
                    txtItemNoNum.Focus();
                    return;
                }
                if (txtNoNum.Text.Trim() == "")
                {
                    Alert("顺序号步长不能为空！", this.Page);
                    txtNoNum.Focus();
                    return;
                }
                // Blank input was rejected above, but other non-numeric text still parses to the
                // fallback 0.
                int itemnoNum = SIString.TryInt(txtNoNum.Text.Trim(), 0);
                int itembmNum = SIString.TryInt(txtItemNoNum.Text.Trim(), 0);

                // The length must lie in 0 to 40 inclusive, although the alert mentions only the
                // upper bound.
                if (itembmNum < 0 || itembmNum > 40)
                {
                    Alert("货号位数不能大于40！", this.Page);
                    txtItemNoNum.Focus();
                    return;
                }
                // Prefix-length rule (SelectedIndex 1). The prefix digits plus the vendor digits
                // must stay below the total length. For example, length 13, prefix 2 and vendor 3
                // give 5, leaving 8 digits; with step 1 this stores "cls/2/8/1/13", and "/3" is
                // appended below.
                if (ddlItemNoPreType.SelectedIndex == 1)
                {
                    divbm1.Visible = true;
                    divbm2.Visible = false;
                    var venderNoNumss = SIString.TryInt(txtVenderNo.Text.Trim(), 0);
                    var allss = SIString.TryInt(txtPreNums1.Text.Trim(), 0) + venderNoNumss;

                    if (itembmNum <= allss)
                    {
                        Alert("货号编码位数不能小于或等于前缀位数！", this.Page);
                        txtPreNums1.Focus();
                        return;
                    }
                    bi_auto_itemno_set = "cls/";
                    // The prefix length is stored as typed (trimmed), while the remaining-digit
                    // field is derived from the total minus prefix and vendor digits.
                    bi_auto_itemno_set += txtPreNums1.Text.Trim() + "/";
                    var numsss = itembmNum - allss;
                    bi_auto_itemno_set += numsss + "/" + itemnoNum + "/" + itembmNum;
                }
                else if (ddlItemNoPreType.SelectedIndex == 0)
                {
                    // Fixed-prefix rule (SelectedIndex 0). The prefix is literal text, so its
                    // character count plus the vendor digits must be below both the total length
                    // and 40. For example, prefix "AB" with vendor 3 needs a length of at least 6
                    // and is stored as "gd/AB/step/length".
                    divbm2.Visible = true;
                    divbm1.Visible = false;
                    var venderNoNums = SIString.TryInt(txtVenderNo.Text.Trim(), 0);
                    var all = SIString.TryInt(txtPreNums2.Text.Trim().Length, 0) + venderNoNums;
                    if (itembmNum <= all)
                    {
                        Alert("长度编码位数不能小于或等于固定位数！", this.Page);
                        txtPreNums2.Focus();
                        return;
                    }
                    if (40 <= all)
                    {
                        Alert("货号固定位数长度不能大于或等于货号最大长度！", this.Page);
                        txtPreNums2.Focus();
                        return;
                    }
                    bi_auto_itemno_set = "gd/";
                    bi_auto_itemno_set += txtPreNums2.Text.Trim() + "/";
                    bi_auto_itemno_set += itemnoNum + "/" + itembmNum;
                }
                // The vendor text is appended untrimmed as the last field for both rules. Show
                // reads it from position 4 for gd or position 5 for cls.
                bi_auto_itemno_set = bi_auto_itemno_set + "/" + txtVenderNo.Text;
                PubClass.SetSystemValue("bi_auto_itemno_set", bi_auto_itemno_set);
            }

            else
            {
                PubClass.SetSystemValue("bi_auto_itemno_set", "0");
            }
            // Sub-code rule. The stored formats are "equalno/" when ckGetItemNo is checked,
            // "cls/prefix/step/step/length", "gd/prefix text/step/length",
            // "sup/prefix/step/step/length" or "itemno/n". The cls and sup forms carry the step
            // twice, and for them Show reads the step from position 3 and the length from position
            // 4.
            string bi_auto_subno_set = "0";
            if (rdoSubNoY.Checked)
            {
                ShowEnable();
                // Copying the item number skips every length, step and prefix check. The stored
                // "equalno/" splits into "equalno" and an empty field, which Show treats as its
                // fallback case and uses to recheck ckGetItemNo.
                if (ckGetItemNo.Checked)
                {
                    bi_auto_subno_set = "equalno/";
                }
                else
                {
                    // For SelectedIndex 3 (the itemno rule) the length and step boxes are
                    // disabled, so neither their emptiness nor the 30 limit is checked.
                    if (txtSubNo.Text.Trim() == "" && ddlPris.SelectedIndex != 3)
                    {
                        Alert("自编码位数不能为空！", this.Page);
                        txtSubNo.Focus();
                        return;
                    }
                    if (txtSubNum.Text.Trim() == "" && ddlPris.SelectedIndex != 3)
                    {
                        Alert("顺序号步长不能为空！", this.Page);
                        txtSubNum.Focus();
                        return;
                    }
                    int subnoNum = SIString.TryInt(txtSubNo.Text.Trim(), 0);
                    if (subnoNum < 0 || (subnoNum > 30 && ddlPris.SelectedIndex != 3))
                    {
                        Alert("自编码位数不能大于30！", this.Page);
                        txtSubNo.Focus();
                        return;
                    }
                    int subnumNum = SIString.TryInt(txtSubNum.Text.Trim(), 0);
                    // Prefix-digit rule: the prefix must be shorter than the sub-code length. For
                    // example, length 8, prefix 2 and step 1 give "cls/2/1/1/8".
                    if (ddlPris.SelectedIndex == 1)
                    {
                        bi_auto_subno_set = "cls/";
                        var allSpi = SIString.TryInt(txtPreNum1.Text.Trim(), 0);
                        if (subnoNum <= allSpi)
                        {
                            Alert("自编码编码位数不能小于或等于前缀位数！", this.Page);
                            txtPreNum1.Focus();
                            return;
                        }
                        bi_auto_subno_set += allSpi + "/" + subnumNum + "/" + subnumNum + "/" + subnoNum;
                    }
                    else if (ddlPris.SelectedIndex == 0)
                    {
                        // Fixed-prefix rule: the character count of the literal prefix text must
                        // be below the sub-code length. For example, "A1" with length 6 and step 1
                        // gives "gd/A1/1/6".
                        bi_auto_subno_set = "gd/";
                        var allZi = SIString.TryInt(txtPreNum2.Text.Trim().Length, 0);
                        if (subnoNum <= allZi)
                        {
                            Alert("自编码固定编码位数长度不能大于或等于编码位数！", this.Page);
                            txtPreNum2.Focus();
                            return;
                        }
                        // The prefix text itself, not its length, is stored, so Show can put it
                        // back into txtPreNum2.
                        bi_auto_subno_set += txtPreNum2.Text.Trim() + "/" + subnumNum + "/" + subnoNum;
                    }
                    else if (ddlPris.SelectedIndex == 2)
                    {
                        // Supplier-prefix rule, validated and encoded like the cls form but tagged
                        // "sup".
                        bi_auto_subno_set = "sup/";
                        var allGys = SIString.TryInt(txtPreNum3.Text.Trim(), 0);
                        if (subnoNum <= allGys)
                        {
                            Alert("自编码编码位数不能小于或等于前缀位数！", this.Page);
                            txtPreNum3.Focus();
                            return;
                        }
                        bi_auto_subno_set += allGys + "/" + subnumNum + "/" + subnumNum + "/" + subnoNum;
                    }
                    else if (ddlPris.SelectedIndex == 3)
                    {
                        // The item-number-based rule stores only the number from txtPreNum4, with
                        // fallback 0.
                        bi_auto_subno_set = "itemno/";
                        var allGys = SIString.TryInt(txtPreNum4.Text.Trim(), 0);
                        bi_auto_subno_set += allGys;
                    }
                }
                // Written only after every sub-code check has passed. A failed check leaves the
                // previous bi_auto_subno_set in place and skips the success alert.
                PubClass.SetSystemValue("bi_auto_subno_set", bi_auto_subno_set);
            }

            else
            {
                PubClass.SetSystemValue("bi_auto_subno_set", "0");
            }
            #endregion

            // Reached only when no check returned early.
            Alert("保存成功！", this.Page);
        }
        catch (Exception ex)
        {
            // Any exception, including one raised by SetSystemValue or GetOperLog, ends the save
            // and shows the exception message. The settings after the failing call are not
            // processed.
            Alert("保存失败！\n" + ex.Message, this.Page);
            return;
        }
    }

    /// <summary>
    /// Builds the stored code for one custom attribute into pro_code. It returns false after an
    /// alert when an enabled attribute has a blank or duplicate name. The name is trimmed and
    /// compared with the trimmed text of the other eight boxes, so "花色" and " 花色 " count as the
    /// same. A disabled attribute yields "0" and always passes. pro_code is appended to, so it must
    /// start empty to get the form "1/name".
    /// </summary>
    private bool CheckProCode(RadioButton rdoItemTypeY, TextBox txtTypeName, ref string pro_code, List<TextBox> textBoxes)
    {
        bool flag = true;
        if (rdoItemTypeY.Checked)
        {
            if (txtTypeName.Text.Trim() != "")
            {
                var newV = txtTypeName.Text.Trim();
                pro_code = pro_code + "1";
                pro_code = pro_code + "/";
                pro_code = pro_code + newV;
                // Exclusion is by control reference, so the box being checked is never compared
                // with itself. Blank boxes never match because newV is non-empty here.
                var valueList = textBoxes.Where(t => t != txtTypeName).Select(t => t.Text.Trim());
                if (valueList.Contains(newV))
                {
                    Alert("自定义属性名称【" + newV + "】已重用，请更换其它属性名称！", this.Page);
                    txtTypeName.Focus();
                    flag = false;
                }
            }
            else
            {
                Alert("自定义属性启用后，名称不可为空！", this.Page);
                txtTypeName.Focus();
                flag = false;
            }
        }
        else
        {
            pro_code = "0";
        }
        return flag;
    }

    /// <summary>
    /// Writes a fixed default for most of the keys Save manages, including bd_need_supplier, which
    /// Save never writes. It then disables both automatic-numbering sections and calls Show so the
    /// page reflects the stored state. Keys not written here, such as zjm_update,
    /// item_sale_price_check, vip_price_num, ws_price_num and auto_pro_code7 to 9, keep their
    /// current values. No operation log is written.
    /// </summary>
    public void SetDefault()
    {
        try
        {
            PubClass.SetSystemValue("bd_repeat_itemname", "0");
            PubClass.SetSystemValue("bd_need_supplier", "1");
            PubClass.SetSystemValue("bi_sup_repeat_set", "1");
            PubClass.SetSystemValue("bi_stock_sup_set", "0");
            PubClass.SetSystemValue("bi_cust_repeat_set", "1");
            PubClass.SetSystemValue("bi_code_repeatabili", "0");
            PubClass.SetSystemValue("bi_inprc_saleprc", "1");
            PubClass.SetSystemValue("bi_sub_have_set", "0");
            PubClass.SetSystemValue("verify_plu", "0");
            PubClass.SetSystemValue("place_maintenance", "0");
            PubClass.SetSystemValue("warn_zero_appitem", "0");
            PubClass.SetSystemValue("itemno_precise_len", "13");
            PubClass.SetSystemValue("item_batch_safe_len", "1");
            PubClass.SetSystemValue("item_batch_safe_len_num", "1000");
            PubClass.SetSystemValue("join_h_item_dieout", "0");

            PubClass.SetSystemValue("bi_change_price", "1");
            PubClass.SetSystemValue("chang_price_hq", "1");

            // Uses the same 17-position layout that Save builds: purchase, wholesale and sale on,
            // exchange off, member on, and the rest off. Show produces the same string when the
            // stored value is empty.
            var usestring = "11101000000000000";
            PubClass.SetSystemValue("bd_px_usestring", usestring);


            PubClass.SetSystemValue("item_cls_end", "0");
            PubClass.SetSystemValue("item_cls_level", "3");
            PubClass.SetSystemValue("item_pro_code1", "0");
            PubClass.SetSystemValue("item_pro_code2", "0");
            PubClass.SetSystemValue("item_pro_code3", "0");
            PubClass.SetSystemValue("item_pro_code4", "0");
            PubClass.SetSystemValue("item_pro_code5", "0");
            PubClass.SetSystemValue("item_pro_code6", "0");
            PubClass.SetSystemValue("item_pro_code7", "0");
            PubClass.SetSystemValue("item_pro_code8", "0");
            PubClass.SetSystemValue("item_pro_code9", "0");
            // Show does not disable the numbering inputs when it reads "0", so these calls are
            // what turn them off after a reset.
            ShowUnEnable();
            PubClass.SetSystemValue("bi_auto_itemno_set", "0");
            ShowUnEnable1();
            PubClass.SetSystemValue("bi_auto_subno_set", "0");
            Show();
            Alert("还原默认成功！", this.Page);
        }
        catch (Exception ex)
        {
            Alert("还原默认失败！\n" + ex.Message, this.Page);
            return;
        }
    }

    /// <summary>
    /// Reads each key with GetSystemValue and sets the paired controls, using the default given in
    /// each call when a key is missing. It then restores the price flags, price counts, category
    /// settings, item-number and sub-code rules and the nine attributes. Finally it locks
    /// attributes 8 and 9 when the year-season feature key is set. Any exception stops the
    /// remaining steps and shows an alert, leaving the controls set so far as they are.
    /// </summary>
    public void Show()
    {
        try
        {
            #region 编码设置
            // Only an exact "0" means off; any other stored value checks the Y radio. Both radios
            // are set explicitly because Show also runs after SetDefault on a postback, when the
            // old selection is still present.
            if (PubClass.GetSystemValue("bd_repeat_itemname", "0").Equals("0"))
            {
                rdoItemNameN.Checked = true;
                rdoItemNameY.Checked = false;
            }
            else
            {
                rdoItemNameY.Checked = true;
                rdoItemNameN.Checked = false;
            }

            //添加[供应商名称不能重复]设置
            if (PubClass.GetSystemValue("bi_sup_repeat_set", "0").Equals("0"))
            {
                rdoSupplierNameN.Checked = true;
                rdoSupplierNameY.Checked = false;
            }
            else
            {
                rdoSupplierNameN.Checked = false;
                rdoSupplierNameY.Checked = true;
            }


            //添加[不允许铁卡铜皮转换]设置
            if (PubClass.GetSystemValue("bi_stock_sup_set", "0").Equals("0"))
            {
                rdoStockSupplierN.Checked = true;
                rdoStockSupplierY.Checked = false;
            }
            else
            {
                rdoStockSupplierN.Checked = false;
                rdoStockSupplierY.Checked = true;
            }


            //添加[客户名称不能重复]设置
            if (PubClass.GetSystemValue("bi_cust_repeat_set", "0").Equals("0"))
            {
                rdoCustNameN.Checked = true;
                rdoCustNameY.Checked = false;
            }
            else
            {
                rdoCustNameN.Checked = false;
                rdoCustNameY.Checked = true;
            }

            //添加[商品自编码允许重复]设置
            if (PubClass.GetSystemValue("bi_code_repeatabili", "0").Equals("0"))
            {
                rdoOneOwnCodingN.Checked = true;
                rdoOneOwnCodingY.Checked = false;
            }
            else
            {
                rdoOneOwnCodingY.Checked = true;
                rdoOneOwnCodingN.Checked = false;
            }

            //添加[商品自编码允许不填写]设置

            if (PubClass.GetSystemValue("bi_sub_have_set", "0").Equals("0"))
            {
                rdoItemsubNoN.Checked = true;
                rdoItemsubNoY.Checked = false;
            }
            else
            {
                rdoItemsubNoY.Checked = true;
                rdoItemsubNoN.Checked = false;
            }
            //20141218 助记码是否随商品名称自动更新
            if (PubClass.GetSystemValue("zjm_update", "1").Equals("0"))
            {
                // zjm_update defaults to "1" here, so a missing key shows Y, unlike most keys,
                // which default to "0".
                rdoZJMUpdateN.Checked = true;
                rdoZJMUpdateY.Checked = false;
            }
            else
            {
                rdoZJMUpdateY.Checked = true;
                rdoZJMUpdateN.Checked = false;
            }
            //添加[当前零售价必须大于或等于进价]设置
            if (PubClass.GetSystemValue("bi_inprc_saleprc", "1").Equals("0"))
            {
                // bi_inprc_saleprc also defaults to "1", matching the value SetDefault writes.
                rdoSalePriceN.Checked = true;
                rdoSalePriceY.Checked = false;
            }
            else
            {
                rdoSalePriceN.Checked = false;
                rdoSalePriceY.Checked = true;
            }
            if (PubClass.GetSystemValue("item_zero_can_change_stock", "0").Equals("0"))
            {
                rdoItemZeroCanChangeStockN.Checked = true;
                rdoItemZeroCanChangeStockY.Checked = false;
            }
            else
            {
                rdoItemZeroCanChangeStockY.Checked = true;
                rdoItemZeroCanChangeStockN.Checked = false;
            }
            //添加[校验商品的PLU编码]设置
            if (PubClass.GetSystemValue("verify_plu", "0").Equals("0"))
            {
                rdoItmePluN.Checked = true;
                rdoItmePluY.Checked = false;
            }
            else
            {
                rdoItmePluY.Checked = true;
                rdoItmePluN.Checked = false;
            }

            if (PubClass.GetSystemValue("place_maintenance", "0").Equals("0"))
            {
                rdoStoeDisN.Checked = true;
                rdoStoeDisY.Checked = false;
            }
            else
            {
                rdoStoeDisY.Checked = true;
                rdoStoeDisN.Checked = false;
            }
            if (PubClass.GetSystemValue("warn_zero_appitem", "0").Equals("0"))
            {
                rdoWarnAppItemZeroN.Checked = true;
                rdoWarnAppItemZeroY.Checked = false;
            }
            else
            {
                rdoWarnAppItemZeroY.Checked = true;
                rdoWarnAppItemZeroN.Checked = false;
            }

            if (PubClass.GetSystemValue("gys_inprice_bygoods", "0").Equals("0"))
            {
                rdoInPriceByGoodsN.Checked = true;
                rdoInPriceByGoodsY.Checked = false;
            }
            else
            {
                rdoInPriceByGoodsY.Checked = true;
                rdoInPriceByGoodsN.Checked = false;
            }

            // Non-numeric or missing values show as 13, the same fallback Save uses.
            txtItemNoPreciseLength.Text = SIString.TryInt(PubClass.GetSystemValue("itemno_precise_len"), 13).ToString();

            // When the length limit is on, the box is enabled and filled from
            // item_batch_safe_len_num with fallback 1000. When it is off, the box is disabled and
            // blank, matching the radio handlers.
            if (PubClass.GetSystemValue("item_batch_safe_len", "1").Equals("0"))
            {
                rdoBatchSafeLengthN.Checked = true;
                rdoBatchSafeLengthY.Checked = false;
                txtBatchSafeLength.Enabled = false;
                txtBatchSafeLength.Text = "";
            }
            else
            {
                rdoBatchSafeLengthY.Checked = true;
                rdoBatchSafeLengthN.Checked = false;
                txtBatchSafeLength.Enabled = true;
                txtBatchSafeLength.Text = SIString.TryInt(PubClass.GetSystemValue("item_batch_safe_len_num"), 1000).ToString();
            }

            // The sale-price check defaults to off when missing. When it is on, the multiple falls
            // back to 100.
            if (PubClass.GetSystemValue("item_sale_price_check", "0").Equals("0"))
            {
                rdoCheckItemSalePriceN.Checked = true;
                rdoCheckItemSalePriceY.Checked = false;
                txtCheckItemSalePrice.Enabled = false;
                txtCheckItemSalePrice.Text = "";
            }
            else
            {
                rdoCheckItemSalePriceY.Checked = true;
                rdoCheckItemSalePriceN.Checked = false;
                txtCheckItemSalePrice.Enabled = true;
                txtCheckItemSalePrice.Text = SIString.TryInt(PubClass.GetSystemValue("item_sale_price_times"), 100).ToString();
            }

            // The join-group die-out choice comes from the service, and the N radio is always set
            // to the opposite of Y.
            rdoItemDieOutWithJoinGroupY.Checked = _itemSettingService.ItemDieOutDefaultInJoinHeadContainsChild();
            rdoItemDieOutWithJoinGroupN.Checked = !rdoItemDieOutWithJoinGroupY.Checked;

            // Only "0" or "1" changes these radios; other values leave them untouched. After any
            // Save the key is "1", so rdoPrcChangeSheet ends up checked.
            if (PubClass.GetSystemValue("bi_change_price").Equals("0"))
            {
                rdoPrcChangeItem.Checked = true;
                rdoPrcChangeSheet.Checked = false;
            }
            else if (PubClass.GetSystemValue("bi_change_price").Equals("1"))
            {
                rdoPrcChangeItem.Checked = false;
                rdoPrcChangeSheet.Checked = true;
            }
            // Only one radio is set here; the other is not cleared explicitly.
            if (PubClass.GetSystemValue("chang_price_hq", "1").Equals("1"))
            {
                rdoAllPrcChangeY.Checked = true;
            }
            else
            {
                rdoAllPrcChangeN.Checked = true;
            }

            // Normalises the flag string to at least 17 characters before indexing. An empty value
            // becomes "111" + "01" + twelve zeros, i.e. "11101000000000000", the SetDefault value.
            // A shorter stored string is padded with '0', so "10101" gains twelve trailing zeros.
            // Characters past position 16 are ignored.
            string px_usestring = PubClass.GetSystemValue("bd_px_usestring");
            string default_usestring = "000000000000";
            if (px_usestring.Length == 0)
            {
                px_usestring = px_usestring.PadRight(3, '1') + "01" + default_usestring;
            }
            else
            {
                px_usestring = px_usestring.PadRight(17, '0');
            }
            char[] px_usestring_ary = px_usestring.ToCharArray();
            // Indexes 0 to 16 must follow the order in which Save appends the flags.
            ckInprice.Checked = ((px_usestring_ary[0].Equals('1')) ? (true) : (false));//进价
            ckWhPrice.Checked = ((px_usestring_ary[1].Equals('1')) ? (true) : (false));//批发价
            ckOutPrice.Checked = ((px_usestring_ary[2].Equals('1')) ? (true) : (false));//零售价
            ckExchagePrice.Checked = ((px_usestring_ary[3].Equals('1')) ? (true) : (false));//兑换价
            ckVipPrice.Checked = ((px_usestring_ary[4].Equals('1')) ? (true) : (false));//会员价
            ckWhPrice1.Checked = ((px_usestring_ary[5].Equals('1')) ? (true) : (false));//批发1
            ckWhPrice2.Checked = ((px_usestring_ary[6].Equals('1')) ? (true) : (false));//批发2
            ckWhPrice3.Checked = ((px_usestring_ary[7].Equals('1')) ? (true) : (false));//批发3
            ckWhPrice4.Checked = ((px_usestring_ary[8].Equals('1')) ? (true) : (false));//批发4
            ckWhPrice5.Checked = ((px_usestring_ary[9].Equals('1')) ? (true) : (false));//批发5
            ckWhPrice6.Checked = ((px_usestring_ary[10].Equals('1')) ? (true) : (false));//批发6
            ckWhPrice7.Checked = ((px_usestring_ary[11].Equals('1')) ? (true) : (false));//批发7
            ckWhPrice8.Checked = ((px_usestring_ary[12].Equals('1')) ? (true) : (false));//批发8
            ckVipPrice2.Checked = ((px_usestring_ary[13].Equals('1')) ? (true) : (false));
            ckVipPrice3.Checked = ((px_usestring_ary[14].Equals('1')) ? (true) : (false));
            ckVipPrice4.Checked = ((px_usestring_ary[15].Equals('1')) ? (true) : (false));
            ckVipPrice5.Checked = ((px_usestring_ary[16].Equals('1')) ? (true) : (false));
            // The counts default to "5" member prices and "8" wholesale prices when missing.
            string vip_price_num = PubClass.GetSystemValue("vip_price_num", "5");
            string ws_price_num = PubClass.GetSystemValue("ws_price_num", "8");
            if (!string.IsNullOrEmpty(vip_price_num))
            {
                ddlVipPriceNum.SelectedValue = vip_price_num;
            }
            if (!string.IsNullOrEmpty(ws_price_num))
            {
                ddlWsPriceNum.SelectedValue = ws_price_num;
            }
            //根据选择的会员价数量，对界面显示进行相应设置
            SetVipPriceNum(vip_price_num);
            // These are applied after the check boxes are set, so a flag stored as '1' beyond the
            // current count is shown unchecked and disabled, and the next Save stores it as '0'.
            // For example, a member count of 3 clears ckVipPrice4 and ckVipPrice5.
            SetWsPriceNum(ws_price_num);


            #endregion

            #region 商品分类
            // Level "3" selects index 2. int.Parse is used, so a stored non-numeric level throws
            // into the catch and skips every step after it.
            string item_cls_level = PubClass.GetSystemValue("item_cls_level");
            if (!item_cls_level.Equals("0") && !string.IsNullOrEmpty(item_cls_level))
            {
                ddlItemType.SelectedIndex = int.Parse(item_cls_level) - 1;
            }
            if (PubClass.GetSystemValue("item_cls_end", "0").Equals("0"))
            {
                rdoItemTypeEndN.Checked = true;
                rdoItemTypeEndY.Checked = false;
            }
            else
            {
                rdoItemTypeEndN.Checked = false;
                rdoItemTypeEndY.Checked = true;
            }
            #endregion

            #region 编码设置
            // A value other than "0" or empty turns automatic item numbers on and is split on '/'.
            // For "gd/AB/1/13/3" the result is prefix text AB, step 1, length 13 and vendor 3. For
            // "cls/2/8/1/13/3" it is prefix 2, step 1, length 13 and vendor 3; the remaining-digit
            // field 8 is not shown, since Save recomputes it.
            string bi_auto_itemno_set = PubClass.GetSystemValue("bi_auto_itemno_set");
            if (!bi_auto_itemno_set.Equals("0") && !string.IsNullOrEmpty(bi_auto_itemno_set))
            {
                rdoAutoItemNOY.Checked = true;
                string[] arr = bi_auto_itemno_set.Split('/');
                if (arr[0].Trim().Equals("gd"))
                {
                    ddlItemNoPreType.SelectedIndex = 0;
                    divbm1.Visible = false;
                    divbm2.Visible = true;
                    txtPreNums2.Text = arr[1];
                    txtItemNoNum.Text = arr[3];
                    txtNoNum.Text = arr[2];
                    txtVenderNo.Text = arr[4];
                }
                else if (arr[0].Trim().Equals("cls"))
                {
                    ddlItemNoPreType.SelectedIndex = 1;
                    divbm2.Visible = false;
                    divbm1.Visible = true;
                    txtPreNums1.Text = arr[1];
                    txtItemNoNum.Text = arr[4];
                    txtNoNum.Text = arr[3];
                    txtVenderNo.Text = arr[5];
                }

                // Called after the prefix type is restored, so the correct prefix box is editable.
                ShowEnable();
            }
            else
            {
                // For "0" only the radios are set; the inputs are not disabled here.
                rdoAutoItemNON.Checked = true;
                rdoAutoItemNOY.Checked = false;
            }

            // Sub-code rule restore. Positions follow Save's formats: for gd the step is at 2 and
            // the length at 3, for cls and sup the step is at 3 and the length at 4, and for
            // itemno the number is at 1. Any other tag, including "equalno", checks ckGetItemNo
            // instead.
            string bi_auto_subno_set = PubClass.GetSystemValue("bi_auto_subno_set");
            if (!bi_auto_subno_set.Equals("0") && !string.IsNullOrEmpty(bi_auto_subno_set))
            {
                rdoSubNoY.Checked = true;
                string[] arr = bi_auto_subno_set.Split('/');
                if (arr[0].Trim().Equals("gd"))
                {
                    ddlPris.SelectedIndex = 0;
                    divSub1.Visible = false;
                    divSub2.Visible = true;
                    txtPreNum2.Text = arr[1];
                    txtSubNo.Text = arr[3];
                    txtSubNum.Text = arr[2];

                }
                else if (arr[0].Trim().Equals("cls"))
                {
                    ddlPris.SelectedIndex = 1;
                    divSub2.Visible = false;
                    divSub1.Visible = true;
                    txtPreNum1.Text = arr[1];
                    txtSubNo.Text = arr[4];
                    txtSubNum.Text = arr[3];
                }
                else if (arr[0].Trim().Equals("sup"))
                {
                    ddlPris.SelectedIndex = 2;
                    divSub1.Visible = false;
                    divSub2.Visible = false;
                    divSub3.Visible = true;
                    divSub4.Visible = false;
                    txtPreNum3.Enabled = true;
                    txtPreNum3.Text = arr[1];
                    txtSubNo.Text = arr[4];
                    txtSubNum.Text = arr[3];
                }
                else if (arr[0].Trim().Equals("itemno"))
                {
                    ddlPris.SelectedIndex = 3;
                    divSub1.Visible = false;
                    divSub2.Visible = false;
                    divSub3.Visible = false;
                    divSub4.Visible = true;
                    txtPreNum4.Enabled = true;
                    txtPreNum4.Text = arr[1];
                    txtSubNo.Enabled = false;
                    txtSubNum.Enabled = false;
                }
                else ckGetItemNo.Checked = true;

                // ShowEnable1 enables the inputs for the restored rule. The check-box handler is
                // then called directly with null arguments to disable them again when ckGetItemNo
                // is checked; the handler uses neither argument.
                ShowEnable1();
                ckGetItemNo_CheckedChanged(null, null);
            }
            else
            {
                rdoSubNoN.Checked = true;
                rdoSubNoY.Checked = false;
            }
            #endregion

            #region
            // Missing attribute keys default to "0", which ShowProCode treats as disabled.
            string item_pro_code1 = PubClass.GetSystemValue("item_pro_code1", "0");
            string item_pro_code2 = PubClass.GetSystemValue("item_pro_code2", "0");
            string item_pro_code3 = PubClass.GetSystemValue("item_pro_code3", "0");
            string item_pro_code4 = PubClass.GetSystemValue("item_pro_code4", "0");
            string item_pro_code5 = PubClass.GetSystemValue("item_pro_code5", "0");
            string item_pro_code6 = PubClass.GetSystemValue("item_pro_code6", "0");
            string item_pro_code7 = PubClass.GetSystemValue("item_pro_code7", "0");
            string item_pro_code8 = PubClass.GetSystemValue("item_pro_code8", "0");
            string item_pro_code9 = PubClass.GetSystemValue("item_pro_code9", "0");
            string auto_pro_code7 = PubClass.GetSystemValue("auto_pro_code7", "0");
            string auto_pro_code8 = PubClass.GetSystemValue("auto_pro_code8", "0");
            string auto_pro_code9 = PubClass.GetSystemValue("auto_pro_code9", "0");


            ShowProCode(rdoItemTypeZDY1Y, rdoItemTypeZDY1N, txtTypeName1, item_pro_code1);
            ShowProCode(rdoItemTypeZDY2Y, rdoItemTypeZDY2N, txtTypeName2, item_pro_code2);
            ShowProCode(rdoItemTypeZDY3Y, rdoItemTypeZDY3N, txtTypeName3, item_pro_code3);
            ShowProCode(rdoItemTypeZDY4Y, rdoItemTypeZDY4N, txtTypeName4, item_pro_code4);
            ShowProCode(rdoItemTypeZDY5Y, rdoItemTypeZDY5N, txtTypeName5, item_pro_code5);
            ShowProCode(rdoItemTypeZDY6Y, rdoItemTypeZDY6N, txtTypeName6, item_pro_code6);
            ShowProCode(rdoItemTypeZDY7Y, rdoItemTypeZDY7N, txtTypeName7, item_pro_code7, chkItemTypeZDY7, auto_pro_code7);
            ShowProCode(rdoItemTypeZDY8Y, rdoItemTypeZDY8N, txtTypeName8, item_pro_code8, chkItemTypeZDY8, auto_pro_code8);
            ShowProCode(rdoItemTypeZDY9Y, rdoItemTypeZDY9N, txtTypeName9, item_pro_code9, chkItemTypeZDY9, auto_pro_code9);

            // Any value of the year-season feature key other than "NONE" locks attributes 8 and 9
            // against change. Their auto check boxes are not touched here.
            if (!"NONE".Equals(PubClass.GetSystemValue(SystemKeyConstants.FeatureYearSeason, "NONE")))
            {
                rdoItemTypeZDY8Y.Enabled = rdoItemTypeZDY8N.Enabled = txtTypeName8.Enabled = rdoItemTypeZDY9Y.Enabled = rdoItemTypeZDY9N.Enabled = txtTypeName9.Enabled = false;
            }
            #endregion
        }
        catch (Exception ex)
        {
            Alert("数据展示失败！\n" + ex.Message, this.Page);
            return;
        }
    }

    /// <summary>
    /// Restores one attribute from its stored code. A code other than "0" or empty checks Y and
    /// shows the part after the first '/', so "1/尺码" shows 尺码. The names 花色 and 尺码 lock both radios
    /// and the box. A "0" code unchecks Y and blanks the name but does not check N. The optional
    /// check box exists only for attributes 7 to 9 and follows the attribute's state.
    /// </summary>
    private void ShowProCode(RadioButton rdoItemTypeY, RadioButton rdoItemTypeN, TextBox txtTypeName, string pro_code, CheckBox chkItemType = null, string autoProCode = "")
    {
        if (!pro_code.Equals("0") && !string.IsNullOrEmpty(pro_code))
        {
            rdoItemTypeY.Checked = true;
            rdoItemTypeN.Checked = false;
            string[] arr = pro_code.Split('/');
            txtTypeName.Text = arr[1];
            txtTypeName.Enabled = true;
            if (arr[1] == "花色" || arr[1] == "尺码")
            {
                rdoItemTypeY.Enabled = false;
                rdoItemTypeN.Enabled = false;
                txtTypeName.Enabled = false;
            }
            if (chkItemType != null)
            {
                chkItemType.Enabled = true;
                chkItemType.Checked = "1".Equals(autoProCode);
            }
        }
        else
        {
            rdoItemTypeY.Checked = false;
            txtTypeName.Text = "";
            if (chkItemType != null)
            {
                chkItemType.Enabled = false;
                chkItemType.Checked = false;
            }
        }
    }

    /// <summary>
    /// 根据选择的会员价数量，对界面显示进行相应设置
    /// </summary>
    /// <param name="selectedVal"></param>
    public void SetVipPriceNum(string selectedVal)
    {
        // Parses the count with 5 as TryDec's fallback. The checks cascade: each threshold the
        // count fails disables and unchecks that box and every higher one, so a count of k leaves
        // the first k boxes enabled. For example, "2" enables ckVipPrice and ckVipPrice2 and
        // clears 3 to 5, and a count of 0 clears all five. Enabling a box does not change its
        // Checked state.
        decimal selectedValue = SIString.TryDec(selectedVal, 5m);
        if (selectedValue >= 1)
            ckVipPrice.Enabled = true;
        else
        {
            ckVipPrice.Enabled = false;
            ckVipPrice2.Enabled = false;
            ckVipPrice3.Enabled = false;
            ckVipPrice4.Enabled = false;
            ckVipPrice5.Enabled = false;
            ckVipPrice.Checked = false;
            ckVipPrice2.Checked = false;
            ckVipPrice3.Checked = false;
            ckVipPrice4.Checked = false;
            ckVipPrice5.Checked = false;

        }
        if (selectedValue >= 2)
            ckVipPrice2.Enabled = true;
        else
        {
            ckVipPrice2.Enabled = false;
            ckVipPrice3.Enabled = false;
            ckVipPrice4.Enabled = false;
            ckVipPrice5.Enabled = false;
            ckVipPrice2.Checked = false;
            ckVipPrice3.Checked = false;
            ckVipPrice4.Checked = false;
            ckVipPrice5.Checked = false;
        }
        if (selectedValue >= 3)
            ckVipPrice3.Enabled = true;
        else
        {
            ckVipPrice3.Enabled = false;
            ckVipPrice4.Enabled = false;
            ckVipPrice5.Enabled = false;
            ckVipPrice3.Checked = false;
            ckVipPrice4.Checked = false;
            ckVipPrice5.Checked = false;
        }
        if (selectedValue >= 4)
            ckVipPrice4.Enabled = true;
        else
        {
            ckVipPrice4.Enabled = false;
            ckVipPrice5.Enabled = false;
            ckVipPrice4.Checked = false;
            ckVipPrice5.Checked = false;
        }
        if (selectedValue >= 5)
            ckVipPrice5.Enabled = true;
        else
        {
            ckVipPrice5.Enabled = false;
            ckVipPrice5.Checked = false;
        }
    }

    /// <summary>
    /// 根据选择的批发价数量，对界面显示进行相应设置
    /// </summary>
    /// <param name="selectedVal"></param>
    public void SetWsPriceNum(string selectedVal)
    {
        // Same cascade for the eight wholesale boxes, with 8 as the fallback. For example, "5"
        // leaves ckWhPrice1 to 5 enabled and clears 6 to 8.
        decimal selectedValue = SIString.TryDec(selectedVal, 8m);
        if (selectedValue >= 1)
            ckWhPrice1.Enabled = true;
        else
        {
            ckWhPrice1.Enabled = false;
            ckWhPrice2.Enabled = false;
            ckWhPrice3.Enabled = false;
            ckWhPrice4.Enabled = false;
            ckWhPrice5.Enabled = false;
            ckWhPrice6.Enabled = false;
            ckWhPrice7.Enabled = false;
            ckWhPrice8.Enabled = false;
            ckWhPrice1.Checked = false;
            ckWhPrice2.Checked = false;
            ckWhPrice3.Checked = false;
            ckWhPrice4.Checked = false;
            ckWhPrice5.Checked = false;
            ckWhPrice6.Checked = false;
            ckWhPrice7.Checked = false;
            ckWhPrice8.Checked = false;
        }
        if (selectedValue >= 2)
            ckWhPrice2.Enabled = true;
        else
        {
            ckWhPrice2.Enabled = false;
            ckWhPrice3.Enabled = false;
            ckWhPrice4.Enabled = false;
            ckWhPrice5.Enabled = false;
            ckWhPrice6.Enabled = false;
            ckWhPrice7.Enabled = false;
            ckWhPrice8.Enabled = false;
            ckWhPrice2.Checked = false;
            ckWhPrice3.Checked = false;
            ckWhPrice4.Checked = false;
            ckWhPrice5.Checked = false;
            ckWhPrice6.Checked = false;
            ckWhPrice7.Checked = false;
            ckWhPrice8.Checked = false;
        }
        if (selectedValue >= 3)
            ckWhPrice3.Enabled = true;
        else
        {
            ckWhPrice3.Enabled = false;
            ckWhPrice4.Enabled = false;
            ckWhPrice5.Enabled = false;
            ckWhPrice6.Enabled = false;
            ckWhPrice7.Enabled = false;
            ckWhPrice8.Enabled = false;
            ckWhPrice3.Checked = false;
            ckWhPrice4.Checked = false;
            ckWhPrice5.Checked = false;
            ckWhPrice6.Checked = false;
            ckWhPrice7.Checked = false;
            ckWhPrice8.Checked = false;
        }
        if (selectedValue >= 4)
            ckWhPrice4.Enabled = true;
        else
        {
            ckWhPrice4.Enabled = false;
            ckWhPrice5.Enabled = false;
            ckWhPrice6.Enabled = false;
            ckWhPrice7.Enabled = false;
            ckWhPrice8.Enabled = false;
            ckWhPrice4.Checked = false;
            ckWhPrice5.Checked = false;
            ckWhPrice6.Checked = false;
            ckWhPrice7.Checked = false;
            ckWhPrice8.Checked = false;
        }
        if (selectedValue >= 5)
            ckWhPrice5.Enabled = true;
        else
        {
            ckWhPrice5.Enabled = false;
            ckWhPrice6.Enabled = false;
            ckWhPrice7.Enabled = false;
            ckWhPrice8.Enabled = false;
            ckWhPrice5.Checked = false;
            ckWhPrice6.Checked = false;
            ckWhPrice7.Checked = false;
            ckWhPrice8.Checked = false;
        }
        if (selectedValue >= 6)
            ckWhPrice6.Enabled = true;
        else
        {
            ckWhPrice6.Enabled = false;
            ckWhPrice7.Enabled = false;
            ckWhPrice8.Enabled = false;
            ckWhPrice6.Checked = false;
            ckWhPrice7.Checked = false;
            ckWhPrice8.Checked = false;
        }
        if (selectedValue >= 7)
            ckWhPrice7.Enabled = true;
        else
        {
            ckWhPrice7.Enabled = false;
            ckWhPrice8.Enabled = false;
            ckWhPrice7.Checked = false;
            ckWhPrice8.Checked = false;
        }
        if (selectedValue >= 8)
            ckWhPrice8.Enabled = true;
        else
        {
            ckWhPrice8.Enabled = false;
            ckWhPrice8.Checked = false;
        }
    }
    #region 子编码方式改变的相关方法
    /// <summary>
    /// When checked, every sub-code rule input is disabled because the sub-code copies the item
    /// number. When unchecked, all four prefix boxes are enabled whatever rule is selected, while
    /// the length and step boxes stay locked for SelectedIndex 3.
    /// </summary>
    protected void ckGetItemNo_CheckedChanged(object sender, EventArgs e)
    {
        if (ckGetItemNo.Checked)
        {
            txtSubNo.Enabled = false;
            txtSubNum.Enabled = false;
            ddlPris.Enabled = false;
            txtPreNum1.Enabled = false;
            txtPreNum2.Enabled = false;
            txtPreNum3.Enabled = false;
            txtPreNum4.Enabled = false;
        }
        else
        {
            if (ddlPris.SelectedIndex != 3)
            {
                txtSubNo.Enabled = true;
                txtSubNum.Enabled = true;
            }
            ddlPris.Enabled = true;
            txtPreNum1.Enabled = true;
            txtPreNum2.Enabled = true;
            txtPreNum3.Enabled = true;
            txtPreNum4.Enabled = true;
        }
    }
    #endregion
    #endregion
    #endregion
}
