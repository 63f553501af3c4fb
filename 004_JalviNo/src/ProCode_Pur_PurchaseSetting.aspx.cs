/*
 * Backs an ASP.NET settings page for purchasing options, each kept as a string under a key through
 * PubClass.GetSystemValue and PubClass.SetSystemValue. On the first request Show reads the keys
 * into Y/N radio pairs, two day-count text boxes and the automatic supplier-code inputs. Save does
 * the reverse: it validates the text inputs, writes each key, records most changes with
 * PubClass.GetOperLog, and then calls Show again. SetDefault overwrites a fixed subset of keys and
 * also reloads through Show. ShowEnable1 and ShowUnEnable1 toggle the supplier-code inputs from
 * Show, Save and the radio handlers, so the input state follows the Y/N choice.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using JalviNo.CalteNo.Common;

public partial class ProCode_Pur_PurchaseSetting : BasePage
{
    protected void Page_Load(object sender, EventArgs e)
    {
        // Controls are filled from stored settings only on the first request. On postbacks the
        // controls keep the posted values, so the user's edits are not overwritten before Save
        // reads them.
        if (!IsPostBack) 
        {
            Show();
            SaveCheck();
        }
        // Sits outside the IsPostBack check so the layout script is registered on every response,
        // including postbacks.
        RegisterJs("SetDivHegith(2, '', 'divQuery',50);" + "SetDivTreeHeightIn5();", this.Page);
    }

    protected void btnSave_Click(object sender, EventArgs e)
    {
        // SaveCheck re-adds the client onblur checks before Save runs. Save may return early on a
        // validation alert, and the page is then rendered again.
        SaveCheck();
        Save();
    }
    protected void btnDefault_Click(object sender, EventArgs e)
    {
        // SetDefault writes its default values and then refreshes the controls through Show, so no
        // separate reload is needed here.
        SetDefault();
    }

    protected void rdoSupNoY_CheckedChanged(object sender, EventArgs e)
    {
        // Changes only which supplier-code inputs are enabled. The stored bi_auto_sup_set value
        // changes only when Save runs.
        ShowEnable1();
    }

    protected void rdoSupNoN_CheckedChanged(object sender, EventArgs e)
    {
        // Disables every supplier-code input. Save then writes "0" for bi_auto_sup_set if this
        // radio is still selected.
        ShowUnEnable1();
    }

    protected void ddlPris_SelectedIndexChanged(object sender, EventArgs e)
    {
        // Value "0" shows divSub2 with txtPreNum2, the same layout Show builds for a stored "gd"
        // format. Any other value shows divSub1 with txtPreNum1, as Show does for "cls".
        if (ddlPris.SelectedValue == "0")
        {
            divSub1.Visible = false;
            divSub2.Visible = true;
            txtPreNum2.Enabled = true;
        }
        else
        {
            divSub2.Visible = false;
            divSub1.Visible = true;
            txtPreNum1.Enabled = true;
        }
    }

    /// <summary>
    /// Stores the setting key on the Y radio of a pair under the attribute name, which defaults to
    /// data-id, so the rendered markup carries the key name.
    /// </summary>
    private void setAttribute(RadioButton control, string value, string key = "data-id")
    {
        control.Attributes.Add(key, value);
    }

    /// <summary>
    /// 显示参数值
    /// </summary>
    public void Show()
    {
        // Any exception in the reads below, for example an index past the end of the split
        // supplier-code value, lands in the catch. Controls already set before the failure keep
        // their new state.
        try
        {
            // An empty stored value shows 30 days. Any other text, including non-numeric text, is
            // copied into the box unchanged.
            if (PubClass.GetSystemValue("Order_Valid_Day") == "")
            { txtSheetDate.Text = "30"; }
            else
            {
                txtSheetDate.Text = PubClass.GetSystemValue("Order_Valid_Day");
            }

            if (PubClass.GetSystemValue("external_acc") == "")
            { txtPayDate.Text = "30"; }
            else
            {
                txtPayDate.Text = PubClass.GetSystemValue("external_acc");
            }

            // For keys tested against "0", only an exact "0" selects N. Any other value, including
            // an empty string, selects Y. Each branch sets both buttons so exactly one of the pair
            // is checked.
            setAttribute(rdoMainSupperY, "supitem_ctrl");//按主供应商选择商品
            if (PubClass.GetSystemValue("supitem_ctrl").Equals("0"))
            {
                rdoMainSupperN.Checked = true;
                rdoMainSupperY.Checked = false;
            }
            else
            {
                rdoMainSupperY.Checked = true;
                rdoMainSupperN.Checked = false;
            }

            setAttribute(rdoSheetExitY, "rtn_by_sheet");//变更采购退单
            if (PubClass.GetSystemValue("rtn_by_sheet").Equals("0"))
            {
                rdoSheetExitN.Checked = true;
                rdoSheetExitY.Checked = false;
            }
            else
            {
                rdoSheetExitY.Checked = true;
                rdoSheetExitN.Checked = false;
            }

            setAttribute(rdoSheetPurY, "must_order");//变更采购收货单
            if (PubClass.GetSystemValue("must_order").Equals("0"))
            {
                rdoSheetPurN.Checked = true;
                rdoSheetPurY.Checked = false;
            }
            else
            {
                rdoSheetPurY.Checked = true;
                rdoSheetPurN.Checked = false;
            }

            setAttribute(rdoPrice1Y, "Prompt_out_avg");//提示采购退单价格比较低是否打开或关闭
            if (PubClass.GetSystemValue("Prompt_out_avg").Equals("0"))
            {
                rdoPrice1N.Checked = true;
                rdoPrice1Y.Checked = false;
            }
            else
            {
                rdoPrice1Y.Checked = true;
                rdoPrice1N.Checked = false;
            }

            setAttribute(rdoAtuoPayY, "Purchase_atuo_pay");//并指定业务单据收货后提示是否付款
            // This key is tested against "1" instead, so an empty or unknown value selects N, the
            // opposite default to the "0"-tested keys above.
            if (PubClass.GetSystemValue("Purchase_atuo_pay").Equals("1"))
            {
                rdoAtuoPayY.Checked = true;
                rdoAtuoPayN.Checked = false;
            }
            else
            {
                rdoAtuoPayN.Checked = true;
                rdoAtuoPayY.Checked = false;
            }

            setAttribute(rdoPrice2Y, "Prompt_in_avg");//提示采购收货单价格是否打开或关闭
            if (PubClass.GetSystemValue("Prompt_in_avg").Equals("0"))
            {
                rdoPrice2N.Checked = true;
                rdoPrice2Y.Checked = false;
            }
            else
            {
                rdoPrice2Y.Checked = true;
                rdoPrice2N.Checked = false;
            }

            setAttribute(rdoPODuplicateY, "Prompt_po_duplicate");//采购订单重复订货时提示  
            // A compact form of the same pair logic: Y is checked only for an exact "1", and N is
            // always its negation.
            rdoPODuplicateY.Checked = PubClass.GetSystemValue("Prompt_po_duplicate").Equals("1");
            rdoPODuplicateN.Checked = !rdoPODuplicateY.Checked;

            setAttribute(rdoItemPriceY, "Prompt_ar_inprc");//提示商品录入价格是否打开或关闭
            if (PubClass.GetSystemValue("Prompt_ar_inprc").Equals("0"))
            {
                rdoItemPriceN.Checked = true;
                rdoItemPriceY.Checked = false;
            }
            else
            {
                rdoItemPriceY.Checked = true;
                rdoItemPriceN.Checked = false;
            }

            setAttribute(rdoPurCostSaveY, "Noallow_in_avg");//单价高于成本后不允许保存是否打开或关闭
            if (PubClass.GetSystemValue("Noallow_in_avg").Equals("1"))
            {
                rdoPurCostSaveY.Checked = true;
                rdoPurCostSaveN.Checked = false;
            }
            else
            {
                rdoPurCostSaveN.Checked = true;
                rdoPurCostSaveY.Checked = false;
            }

            setAttribute(rdoPurInpSaveY, "Noallow_ar_inprc");//单价高于商品录入价后不允许保存是否打开或关闭
            if (PubClass.GetSystemValue("Noallow_ar_inprc").Equals("1"))
            {
                rdoPurInpSaveY.Checked = true;
                rdoPurInpSaveN.Checked = false;
            }
            else
            {
                rdoPurInpSaveN.Checked = true;
                rdoPurInpSaveY.Checked = false;
            }
            setAttribute(rdoNum1Y, "ro_auto_calc_price");//根据数量和金额，是否自动计算单价，默认不计算
            if (PubClass.GetSystemValue("ro_auto_calc_price").Equals("1"))
            {
                rdoNum1Y.Checked = true;
                rdoNum1N.Checked = false;
            }
            else
            {
                rdoNum1N.Checked = true;
                rdoNum1Y.Checked = false;
            }

            setAttribute(rdozidongSupY, "auto_update_supp"); ;//自动修改商品对应供应商是否打开或关闭
            if (PubClass.GetSystemValue("auto_update_supp").Equals("1"))
            {
                rdozidongSupN.Checked = false;
                rdozidongSupY.Checked = true;
            }
            else
            {
                rdozidongSupN.Checked = true;
                rdozidongSupY.Checked = false;
            }

            setAttribute(rdoPrice0Y, "pi_change_inprice");
            // Only this key is trimmed before the comparison, so " 1" still counts as enabled here
            // but would not for the other keys.
            if (PubClass.GetSystemValue("pi_change_inprice").Trim().Equals("1"))//收货审核后更新商品进价
            {
                rdoPrice0Y.Checked = true;
                rdoPrice0N.Checked = false;
            }
            else
            {
                rdoPrice0N.Checked = true;
                rdoPrice0Y.Checked = false;
            }

            setAttribute(rdoInOnlyOneY, "PO_stock_one-off");//采购订单只能入库一次
            if (PubClass.GetSystemValue("PO_stock_one-off").Equals("1"))
            {
                rdoInOnlyOneY.Checked = true;
                rdoInOnlyOneN.Checked = false;
            }
            else
            {
                rdoInOnlyOneN.Checked = true;
                rdoInOnlyOneY.Checked = false;
            }

            setAttribute(rdoInPrice0Y, "pi_zero");//采购收货单进价为0允许入库
            if (PubClass.GetSystemValue("pi_zero").Equals("1"))
            {
                rdoInPrice0Y.Checked = true;
                rdoInPrice0N.Checked = false;
            }
            else
            {
                rdoInPrice0N.Checked = true;
                rdoInPrice0Y.Checked = false;
            }

            setAttribute(rdoInSheetY, "PI_QtyLimit_ByOrder");//实际入库数量不能大于订单数量的设置
            if (PubClass.GetSystemValue("PI_QtyLimit_ByOrder").Equals("1"))
            {
                rdoInSheetN.Checked = false;
                rdoInSheetY.Checked = true;
            }
            else
            {
                rdoInSheetN.Checked = true;
                rdoInSheetY.Checked = false;
            }

            setAttribute(rdoSheetReturnY, "get_sheet");//按单退货时不能重复引用原单据的设置
            if (PubClass.GetSystemValue("get_sheet").Equals("1"))
            {
                rdoSheetReturnN.Checked = false;
                rdoSheetReturnY.Checked = true;
            }
            else
            {
                rdoSheetReturnY.Checked = false;
                rdoSheetReturnN.Checked = true;
            }

            setAttribute(rdoPurInOutY, "pur_in_out");//采购入库单出库入单出库单按业务单号审核
            // The two-argument overload passes "0" as a fallback. The comparison with "0"
            // therefore decides the N/Y choice the same way as the keys above.
            if (PubClass.GetSystemValue("pur_in_out", "0").Equals("0"))
            {
                rdoPurInOutN.Checked = true;
                rdoPurInOutY.Checked = false;
            }
            else
            {
                rdoPurInOutY.Checked = true;
                rdoPurInOutN.Checked = false;
            }

            setAttribute(rdoGenSheetY, "gen_sheet");//采购退单自动生成收货单
            if (PubClass.GetSystemValue("gen_sheet", "0").Equals("0"))
            {
                rdoGenSheetN.Checked = true;
                rdoGenSheetY.Checked = false;
            }
            else
            {
                rdoGenSheetY.Checked = true;
                rdoGenSheetN.Checked = false;
            }

            setAttribute(rdoOverNotInY, "over_not_In");//超过订单商品是否允许生成收货单
            if (PubClass.GetSystemValue("over_not_In", "0").Equals("0"))
            {
                rdoOverNotInN.Checked = true;
                rdoOverNotInY.Checked = false;
            }
            else
            {
                rdoOverNotInY.Checked = true;
                rdoOverNotInN.Checked = false;
            }

            setAttribute(rdoPurTaxInputY, "pur_tax_input");//采购业务中取值为进价，输入的含税价格是不含税价
            if (PubClass.GetSystemValue("pur_tax_input", "0").Equals("0"))
            {
                rdoPurTaxInputN.Checked = true;
                rdoPurTaxInputY.Checked = false;
            }
            else
            {
                rdoPurTaxInputY.Checked = true;
                rdoPurTaxInputN.Checked = false;
            }

            setAttribute(rdoPurGuideChangeStockY, "PurGuideAdjustBranch");//采购向导可调整机构仓库
            if (PubClass.GetSystemValue("PurGuideAdjustBranch", "0").Equals("0"))
            {
                rdoPurGuideChangeStockN.Checked = true;
                rdoPurGuideChangeStockY.Checked = false;
            }
            else
            {
                rdoPurGuideChangeStockY.Checked = true;
                rdoPurGuideChangeStockN.Checked = false;
            }

            setAttribute(rdoCombineSplitUsePromotionY, "CombineSplitUseSale");//捆绑商品拆分应用促销进价
            rdoCombineSplitUsePromotionN.Checked = PubClass.GetSystemValue("CombineSplitUseSale", "0").Equals("0");
            rdoCombineSplitUsePromotionY.Checked = !rdoCombineSplitUsePromotionN.Checked;            

            //给分店做采购时，商品参考信息销售数量按分店统计
            rdoSalesQtyByBranchN.Checked = PubClass.GetSystemValue("po_sale_qty_branch", "0").Equals("0");
            rdoSalesQtyByBranchY.Checked = !rdoSalesQtyByBranchN.Checked;

            // These two pairs receive no data-id attribute. Only a stored "0" (or the "0"
            // fallback) selects N.
            rdoCreateFundsWithPurZeroN.Checked = PubClass.GetSystemValue("supfunds_pur_zero", "0").Equals("0");
            rdoCreateFundsWithPurZeroY.Checked = !rdoCreateFundsWithPurZeroN.Checked;

            rdoImportInPriceN.Checked = PubClass.GetSystemValue("puchase_import_price", "0").Equals("0");
            rdoImportInPriceY.Checked = !rdoImportInPriceN.Checked;

            //自动生成供应商编码：此处的值是一个字符串：gd/3/2/4格式，第一个字符串表示是固定编码还是按区域动态生成编码；

            string tmpstr = PubClass.GetSystemValue("bi_auto_sup_set");
            // Both "0" and empty mean that automatic supplier codes are off. Any other text is
            // parsed as the slash-separated format that Save writes.
            if (!tmpstr.Equals("0") && !string.IsNullOrEmpty(tmpstr))
            {
                rdoSupNoY.Checked = true;
                // Example: "gd/AB/2/6" splits into ["gd","AB","2","6"]. The part at index 1 is the
                // prefix, index 2 the step and index 3 the digit count. A value with fewer than
                // four parts throws and reaches the catch.
                string[] tmpvalue = tmpstr.Split(new char[] { '/' });
                // "gd" keeps a fixed prefix text in txtPreNum2 and selects index 0. "cls" keeps a
                // prefix digit count in txtPreNum1 and selects index 1. Any other first part
                // leaves the dropdown as it was but still fills the step and digit boxes.
                if (tmpvalue[0].Trim().Equals("gd"))//格式gd/3/2/4
                {
                    ddlPris.SelectedIndex = 0;
                    divSub1.Visible = false;
                    divSub2.Visible = true;
                    txtPreNum2.Text = tmpvalue[1];
                    txtPreNum2.Enabled = true;
                }
                else if (tmpvalue[0].Trim().Equals("cls"))//格式cls/3/2/4
                {
                    ddlPris.SelectedIndex = 1;
                    divSub2.Visible = false;
                    divSub1.Visible = true;
                    txtPreNum1.Text = tmpvalue[1];
                    txtPreNum1.Enabled = true;
                }
                // The stored order is prefix/step/digits, so index 3 goes to the digit-count box
                // and index 2 to the step box.
                txtSubNo.Text = tmpvalue[3];
                txtSubNum.Text = tmpvalue[2];
                ShowEnable1();
            }
            else
            {
                // Clears Y explicitly. Otherwise a Y left checked by an earlier Show call in the
                // same request would stay selected alongside N.
                rdoSupNoN.Checked = true;
                rdoSupNoY.Checked = false;
                ShowUnEnable1();
            }
        }
        catch
        {
            // Registers the error alert as a startup script under the key "SHOWd", so the alert
            // appears once the page loads.
            ScriptManager.RegisterStartupScript(this.Page, this.GetType(), "SHOWd", "<script>alert('数据展示出错!');</script>", false);
        }
    }

    /// <summary>
    /// 保存设置
    /// </summary>
    public void Save()
    {
        try
        {
            // These values are shared by every GetOperLog call below: the window title, the update
            // type "U" and the table name. Only the message and the shown value change per
            // setting.
            string strWindowTitle = "采购设置";
            string strLogInfo = "";
            string strLogType = "U";
            string strValue0 = "";
            string strTable = "t_rm_vip_reference";

            string strValue = txtSheetDate.Text.Trim();//采购订单下单后N天自动失效
            // Settings are written one at a time. An early return at any later check leaves every
            // key written before it already saved, and it skips the success alert and the Show
            // refresh.
            if (strValue == "")
            {
                BasePage.Alert("采购订单有效天数不能为空,请重新输入!", this.Page);
                txtSheetDate.Focus();
                return;
            }

            // Non-numeric text throws here and is reported by the catch as a failed save. Parsing
            // trims away leading zeros: "030" parses to 30 and is stored as "30".
            decimal sunds1 = Convert.ToDecimal(strValue);
            PubClass.SetSystemValue("Order_Valid_Day", sunds1.ToString());//保存数据
            strLogInfo = "设置采购订单有效天数为：" + txtSheetDate.Text;
            strValue0 = txtSheetDate.Text;
            PubClass.GetOperLog(strWindowTitle, strLogInfo, strLogType, strValue0, strTable, "后台数据库日志");

            // By this point Order_Valid_Day has already been written and logged, even if this
            // check then stops the save.
            string strValue2 = txtPayDate.Text.Trim();//付款日期默认为业务发生后N天
            if (strValue2 == "")
            {
                BasePage.Alert("付款日期默认为业务发生后N天不能为空,请重新输入!", this.Page);
                txtPayDate.Focus();
                return;
            }

            decimal sunds2 = Convert.ToDecimal(strValue2);
            PubClass.SetSystemValue("external_acc", sunds2.ToString());//保存数据
            strLogInfo = "设置付款日期默认为业务发生后天数为：" + txtPayDate.Text;
            strValue0 = txtPayDate.Text;
            PubClass.GetOperLog(strWindowTitle, strLogInfo, strLogType, strValue0, strTable, "后台数据库日志");

            // Each pair writes "0" when N is checked and "1" when Y is checked. If neither is
            // checked, the key is not written, but the log line still reports it as enabled
            // because it tests only N.
            if (rdoMainSupperN.Checked)//按主供应商选择商品
            {
                PubClass.SetSystemValue("supitem_ctrl", "0");
            }
            else if (rdoMainSupperY.Checked)
            {
                PubClass.SetSystemValue("supitem_ctrl", "1");
            }
            strLogInfo = "按主供应商选择商品：" + (rdoMainSupperN.Checked ? "不启用" : "启用");
            strValue0 = rdoMainSupperN.Checked ? "不启用" : "启用";
            PubClass.GetOperLog(strWindowTitle, strLogInfo, strLogType, strValue0, strTable, "后台数据库日志");

            if (rdoSheetExitN.Checked)//变更采购退单
            {
                PubClass.SetSystemValue("rtn_by_sheet", "0");
            }
            else if (rdoSheetExitY.Checked)
            {
                PubClass.SetSystemValue("rtn_by_sheet", "1");
            }
            strLogInfo = "按采购收货单退货：" + (rdoSheetExitN.Checked ? "不启用" : "启用");
            strValue0 = rdoSheetExitN.Checked ? "不启用" : "启用";
            PubClass.GetOperLog(strWindowTitle, strLogInfo, strLogType, strValue0, strTable, "后台数据库日志");


            if (rdoSheetPurN.Checked)//变更采购收货单
            {
                PubClass.SetSystemValue("must_order", "0");
            }
            else if (rdoSheetPurY.Checked)
            {
                PubClass.SetSystemValue("must_order", "1");
            }
            strLogInfo = "按采购订单收货：" + (rdoSheetPurN.Checked ? "不启用" : "启用");
            strValue0 = rdoSheetPurN.Checked ? "不启用" : "启用";
            PubClass.GetOperLog(strWindowTitle, strLogInfo, strLogType, strValue0, strTable, "后台数据库日志");


            if (rdoPrice1N.Checked)//提示采购退单价格比较低是否打开或关闭
            {
                PubClass.SetSystemValue("Prompt_out_avg", "0");
            }
            else if (rdoPrice1Y.Checked)
            {
                PubClass.SetSystemValue("Prompt_out_avg", "1");
            }
            strLogInfo = "退货价低于成本价时提示：" + (rdoPrice1N.Checked ? "不启用" : "启用");
            strValue0 = rdoPrice1N.Checked ? "不启用" : "启用";
            PubClass.GetOperLog(strWindowTitle, strLogInfo, strLogType, strValue0, strTable, "后台数据库日志");

            if (rdoAtuoPayN.Checked)//并指定业务单据收货后提示是否付款
            {
                PubClass.SetSystemValue("Purchase_atuo_pay", "0");
            }
            else if (rdoAtuoPayY.Checked)
            {
                PubClass.SetSystemValue("Purchase_atuo_pay", "1");
            }
            strLogInfo = "采购收货、采购退货审核后提示付款：" + (rdoAtuoPayN.Checked ? "不启用" : "启用");
            strValue0 = rdoAtuoPayN.Checked ? "不启用" : "启用";
            PubClass.GetOperLog(strWindowTitle, strLogInfo, strLogType, strValue0, strTable, "后台数据库日志");

            if (rdoPrice2N.Checked)//提示采购收货单价格是否打开或关闭
            {
                PubClass.SetSystemValue("Prompt_in_avg", "0");
            }
            else if (rdoPrice2Y.Checked)
            {
                PubClass.SetSystemValue("Prompt_in_avg", "1");
            }
            strLogInfo = "进价高于成本价时提示：" + (rdoPrice2N.Checked ? "不启用" : "启用");
            strValue0 = rdoPrice2N.Checked ? "不启用" : "启用";
            PubClass.GetOperLog(strWindowTitle, strLogInfo, strLogType, strValue0, strTable, "后台数据库日志");

            // Unlike the if/else pairs, this line always writes a value: "1" whenever N is not
            // checked.
            PubClass.SetSystemValue("Prompt_po_duplicate", rdoPODuplicateN.Checked ? "0" : "1");//采购订单重复订货时提示  
            strLogInfo = "采购订单重复订货时提示：" + (rdoPODuplicateN.Checked ? "不启用" : "启用");
            strValue0 = rdoPODuplicateN.Checked ? "不启用" : "启用";
            PubClass.GetOperLog(strWindowTitle, strLogInfo, strLogType, strValue0, strTable, "后台数据库日志");


            if (rdoItemPriceN.Checked)//提示商品档案录入价格是否打开或关闭
            {
                PubClass.SetSystemValue("Prompt_ar_inprc", "0");
            }
            else if (rdoItemPriceY.Checked)
            {
                PubClass.SetSystemValue("Prompt_ar_inprc", "1");
            }
            strLogInfo = "进价高于商品档案进价时提示：" + (rdoItemPriceN.Checked ? "不启用" : "启用");
            strValue0 = rdoItemPriceN.Checked ? "不启用" : "启用";
            PubClass.GetOperLog(strWindowTitle, strLogInfo, strLogType, strValue0, strTable, "后台数据库日志");


            if (rdoPurCostSaveN.Checked)//单价高于成本后不允许保存是否打开或关闭
            {
                PubClass.SetSystemValue("Noallow_in_avg", "0");
            }
            else if (rdoPurCostSaveY.Checked)
            {
                PubClass.SetSystemValue("Noallow_in_avg", "1");
            }
            strLogInfo = "采购订单、收货单单价高于成本价时不允许做单：" +
                (rdoPurCostSaveN.Checked ? "不启用" : "启用");
            strValue0 = rdoPurCostSaveN.Checked ? "不启用" : "启用";
            PubClass.GetOperLog(strWindowTitle, strLogInfo, strLogType, strValue0, strTable, "后台数据库日志");


            if (rdoPurInpSaveN.Checked)//单价高于商品档案录入价后不允许保存是否打开或关闭
            {
                PubClass.SetSystemValue("Noallow_ar_inprc", "0");
            }
            else if (rdoPurInpSaveY.Checked)
            {
                PubClass.SetSystemValue("Noallow_ar_inprc", "1");
            }
            strLogInfo = "采购订单、收货单单价高于商品档案进价时不允许做单：" +
                 (rdoPurInpSaveN.Checked ? "不启用" : "启用");
            strValue0 = rdoPurInpSaveN.Checked ? "不启用" : "启用";
            PubClass.GetOperLog(strWindowTitle, strLogInfo, strLogType, strValue0, strTable, "后台数据库日志");

            if (rdoNum1N.Checked)//根据数量和金额，是否自动计算单价，默认不计算
            {
                PubClass.SetSystemValue("ro_auto_calc_price", "0");
            }
            else if (rdoNum1Y.Checked)
            {
                PubClass.SetSystemValue("ro_auto_calc_price", "1");
            }
            strLogInfo = "收货单按数量与总价自动计算单价：" + (rdoNum1N.Checked ? "不启用" : "启用");
            strValue0 = rdoNum1N.Checked ? "不启用" : "启用";
            PubClass.GetOperLog(strWindowTitle, strLogInfo, strLogType, strValue0, strTable, "后台数据库日志");

            PubClass.GetSystemValue("auto_update_supp", "0");
            if (rdozidongSupN.Checked)//自动修改商品对应供应商是否打开或关闭
            {
                PubClass.SetSystemValue("auto_update_supp", "0");
            }
            else if (rdozidongSupY.Checked)
            {
                PubClass.SetSystemValue("auto_update_supp", "1");
            }
            strLogInfo = "收货审核后，自动更新商品主供应商：" + (rdozidongSupN.Checked ? "不启用" : "启用");
            strValue0 = rdozidongSupN.Checked ? "不启用" : "启用";
            PubClass.GetOperLog(strWindowTitle, strLogInfo, strLogType, strValue0, strTable, "后台数据库日志");

            PubClass.GetSystemValue("pi_change_inprice", "0");
            if (rdoPrice0N.Checked)//收货审核后更新商品进价 
            {
                PubClass.SetSystemValue("pi_change_inprice", "0");
            }
            else if (rdoPrice0Y.Checked)
            {
                PubClass.SetSystemValue("pi_change_inprice", "1");
            }
            strLogInfo = "收货审核后更新商品档案进价：" + (rdoPrice0N.Checked ? "不启用" : "启用");
            strValue0 = rdoPrice0N.Checked ? "不启用" : "启用";
            PubClass.GetOperLog(strWindowTitle, strLogInfo, strLogType, strValue0, strTable, "后台数据库日志");


            if (rdoInOnlyOneN.Checked)//订单入库一次
            {
                PubClass.SetSystemValue("PO_stock_one-off", "0");
            }
            else if (rdoInOnlyOneY.Checked)
            {
                PubClass.SetSystemValue("PO_stock_one-off", "1");
            }
            strLogInfo = "采购订单只允许入库一次：" + (rdoInOnlyOneN.Checked ? "不启用" : "启用");
            strValue0 = rdoInOnlyOneN.Checked ? "不启用" : "启用";
            PubClass.GetOperLog(strWindowTitle, strLogInfo, strLogType, strValue0, strTable, "后台数据库日志");

            if (rdoInPrice0N.Checked)//收货单允许0进价商品入库
            {
                PubClass.SetSystemValue("pi_zero", "0");
            }
            else if (rdoInPrice0Y.Checked)
            {
                PubClass.SetSystemValue("pi_zero", "1");
            }
            strLogInfo = "采购收货允许0进价商品入库：" + (rdoInPrice0N.Checked ? "不启用" : "启用");
            strValue0 = rdoInPrice0N.Checked ? "不启用" : "启用";
            PubClass.GetOperLog(strWindowTitle, strLogInfo, strLogType, strValue0, strTable, "后台数据库日志");

            if (rdoInSheetN.Checked)//实际入库数量不能大于订单数量
            {
                PubClass.SetSystemValue("PI_QtyLimit_ByOrder", "0");
            }
            else if (rdoInSheetY.Checked)
            {
                PubClass.SetSystemValue("PI_QtyLimit_ByOrder", "1");
            }
            strLogInfo = "按单收货实际入库数量不能大于订单数量：" + (rdoInSheetN.Checked ? "不启用" : "启用");
            strValue0 = rdoInSheetN.Checked ? "不启用" : "启用";
            PubClass.GetOperLog(strWindowTitle, strLogInfo, strLogType, strValue0, strTable, "后台数据库日志");

            if (rdoSheetReturnN.Checked)
            { PubClass.SetSystemValue("get_sheet", "0"); }
            else if (rdoSheetReturnY.Checked)
            { PubClass.SetSystemValue("get_sheet", "1"); }
            strLogInfo = "按单退货时不能多次引用原始单据：" + (rdoSheetReturnN.Checked ? "不启用" : "启用");
            strValue0 = rdoSheetReturnN.Checked ? "不启用" : "启用";
            PubClass.GetOperLog(strWindowTitle, strLogInfo, strLogType, strValue0, strTable, "后台数据库日志");

            // These four keys (pur_in_out, gen_sheet, over_not_In, pur_tax_input) are stored
            // without an operation-log entry.
            if (rdoPurInOutN.Checked)
            { PubClass.SetSystemValue("pur_in_out", "0"); }
            else if (rdoPurInOutY.Checked)
            { PubClass.SetSystemValue("pur_in_out", "1"); }

            if (rdoGenSheetN.Checked)
            { PubClass.SetSystemValue("gen_sheet", "0"); }
            else if (rdoGenSheetY.Checked)
            { PubClass.SetSystemValue("gen_sheet", "1"); }

            if (rdoOverNotInN.Checked)
            { PubClass.SetSystemValue("over_not_In", "0"); }
            else if (rdoOverNotInY.Checked)
            { PubClass.SetSystemValue("over_not_In", "1"); }

            if (rdoPurTaxInputN.Checked)
            {
                PubClass.SetSystemValue("pur_tax_input", "0");
            }
            else if (rdoPurTaxInputY.Checked)
            {
                PubClass.SetSystemValue("pur_tax_input", "1");
            }

            if (rdoPurGuideChangeStockN.Checked)
            {
                PubClass.SetSystemValue("PurGuideAdjustBranch", "0");
            }
            else if (rdoPurGuideChangeStockY.Checked)
            {
                PubClass.SetSystemValue("PurGuideAdjustBranch", "1");
            }
            // This log uses "禁用" for the off state, where the other settings log "不启用".
            strLogInfo = string.Format("采购向导可调整机构仓库：{0}", rdoPurGuideChangeStockN.Checked ? "禁用" : "启用");
            strValue0 = rdoPurGuideChangeStockN.Checked ? "禁用" : "启用";
            PubClass.GetOperLog(strWindowTitle, strLogInfo, strLogType, strValue0, strTable, "后台数据库日志");

            // Written from the Y button, so "0" is stored whenever Y is unchecked, including when
            // neither button is checked.
            PubClass.SetSystemValue("CombineSplitUseSale", rdoCombineSplitUsePromotionY.Checked ? "1" : "0");
            strLogInfo = string.Format("捆绑商品拆分应用促销进价：{0}", rdoCombineSplitUsePromotionY.Checked ? "启用" : "不启用");
            strValue0 = rdoCombineSplitUsePromotionN.Checked ? "不启用" : "启用";
            PubClass.GetOperLog(strWindowTitle, strLogInfo, strLogType, strValue0, strTable, "后台数据库日志");

            if (rdoSalesQtyByBranchN.Checked)
            {
                PubClass.SetSystemValue("po_sale_qty_branch", "0");
            }
            else if (rdoSalesQtyByBranchY.Checked)
            {
                PubClass.SetSystemValue("po_sale_qty_branch", "1");
            }
            strLogInfo = string.Format("给分店做采购时商品参考信息销量按分店统计：{0}", rdoSalesQtyByBranchY.Checked ? "启用" : "不启用");
            strValue0 = rdoSalesQtyByBranchN.Checked ? "不启用" : "启用";
            PubClass.GetOperLog(strWindowTitle, strLogInfo, strLogType, strValue0, strTable, "后台数据库日志");


            //采购收货/退货单据金额为零可生成供应商账款
            if (rdoCreateFundsWithPurZeroY.Checked)
            {
                PubClass.SetSystemValue("supfunds_pur_zero", "1");
            }
            else
            {
                PubClass.SetSystemValue("supfunds_pur_zero", "0");
            }

            // As with the import-price key below, the else branch writes "0" whenever Y is
            // unchecked, so this key is always written.
            strLogInfo = string.Format("采购收货/退货单据金额为零可生成供应商账款：{0}", rdoCreateFundsWithPurZeroY.Checked ? "启用" : "不启用");
            strValue0 = rdoCreateFundsWithPurZeroY.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(strWindowTitle, strLogInfo, strLogType, strValue0, strTable, "后台数据库日志");

            //采购单据导入时以导入单据的价格为准
            if (rdoImportInPriceY.Checked)
            {
                PubClass.SetSystemValue("puchase_import_price", "1");
            }
            else
            {
                PubClass.SetSystemValue("puchase_import_price", "0");
            }

            strLogInfo = string.Format("采单据导入时以导入单据的价格为准：{0}", rdoImportInPriceY.Checked ? "启用" : "不启用");
            strValue0 = rdoImportInPriceY.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(strWindowTitle, strLogInfo, strLogType, strValue0, strTable, "后台数据库日志");

            //自动创建供应商编码
            string str = "0";
            // Only the Y choice is validated and encoded. The N branch stores "0", which Show
            // reads back as disabled.
            if (rdoSupNoY.Checked)
            {
                // Keeps the code inputs enabled in this response, so the user can correct a value
                // after any of the alerts below.
                ShowEnable1();

                // txtSubNo is the total code length in digits. It is saved last in the stored
                // string, and Show reads it back from index 3.
                if (string.IsNullOrEmpty(txtSubNo.Text.Trim()))
                {
                    BasePage.Alert("请输入编码位数！", this.Page);
                    txtSubNo.Focus();
                    return;
                }
                int tmpv1 = 0;
                bool isSubInt = int.TryParse(txtSubNo.Text.Trim(), out tmpv1);
                if (!isSubInt)
                {
                    BasePage.Alert("编码位数请输入1-8之间的正整数！", this.Page);
                    txtSubNo.Focus();
                    return;
                }
                // Values above 8 or below 0 are rejected.
                if (tmpv1 < 0 || tmpv1 > 8)
                {
                    BasePage.Alert("编码位数不能大于8位！", this.Page);
                    txtSubNo.Focus();
                    return;
                }

                if (string.IsNullOrEmpty(txtSubNum.Text.Trim()))
                {
                    BasePage.Alert("请输入顺序号步长！", this.Page);
                    txtSubNum.Focus();
                    return;
                }
                int tmpv2 = 0;
                // The step only has to parse as an int. It is saved in the middle position of the
                // stored string.
                bool isSubNumInt = int.TryParse(txtSubNum.Text.Trim(), out tmpv2);
                if (!isSubNumInt)
                {
                    BasePage.Alert("顺序号步长必须为1-100之间的正整数！", this.Page);
                    txtSubNum.Focus();
                    return;
                }

                // Index 1 builds the "cls" format, where the prefix is a digit count. Index 0
                // builds "gd", where the prefix is fixed text. Any other index leaves str as "0",
                // which is then stored.
                if (ddlPris.SelectedIndex == 1)
                {
                    str = "cls/";
                    if (string.IsNullOrEmpty(txtPreNum1.Text.Trim()))
                    {
                        BasePage.Alert("请输入区域编码前缀位数！", this.Page);
                        txtPreNum1.Focus();
                        return;
                    }
                    int tmpv3 = 0;
                    bool isPreNum1Int = int.TryParse(txtPreNum1.Text.Trim(), out tmpv3);
                    if (!isPreNum1Int)
                    {
                        BasePage.Alert("区域编码前缀位数必须为1-2之间的正整数！", this.Page);
                        txtPreNum1.Focus();
                        return;
                    }
                    // The prefix digit count must be 1 or 2.
                    if (tmpv3 <= 0 || tmpv3 > 2)
                    {
                        BasePage.Alert("区域编码前缀位数必须为1-2之间的正整数！", this.Page);
                        txtPreNum1.Focus();
                        return;
                    }
                    // The prefix must be shorter than the whole code. For example, prefix 2 needs
                    // a code length of at least 3, and a code length of 2 is rejected.
                    if (tmpv1 <= tmpv3)
                    {
                        BasePage.Alert("前缀使用区域编码位数必须小于编码位数！", this.Page);
                        txtPreNum1.Focus();
                        return;
                    }
                    // Example: prefix 2, step 1 and length 5 give "cls/2/1/5", which Show splits
                    // back into those three boxes.
                    str = str + tmpv3 + "/" + tmpv2 + "/" + tmpv1;
                }
                else if (ddlPris.SelectedIndex == 0)
                {
                    // The fixed prefix is stored as trimmed text, not as a number, so any
                    // characters are accepted.
                    if (string.IsNullOrEmpty(txtPreNum2.Text) || txtPreNum2.Text.Trim() == "")
                    {
                        BasePage.Alert("请输入固定编码值！", this.Page);
                        txtPreNum2.Focus();
                        return;
                    }
                    // The prefix text must leave room for the sequence part. With a code length of
                    // 6, "AB" (2 characters) passes but "ABCDEF" (6 characters) is rejected.
                    if (txtPreNum2.Text.Trim().Length >= tmpv1)
                    {
                        BasePage.Alert("固定编码位数不能大于或等于编码位数！", this.Page);
                        txtPreNum2.Focus();
                        return;
                    }
                    str = "gd/";
                    // Example: prefix "AB", step 2 and length 6 give "gd/AB/2/6".
                    str = str + txtPreNum2.Text.Trim() + "/" + tmpv2 + "/" + tmpv1;
                }

                // Written only after every check above has passed, so a failed check leaves the
                // stored format unchanged.
                PubClass.SetSystemValue("bi_auto_sup_set", str);
                strLogInfo = string.Format("自动生成供应商编码：启用，编号位数：{0}，顺序号步长：{1}",
                    txtSubNo.Text, txtSubNum.Text);
                strValue0 = "启用";
                PubClass.GetOperLog(strWindowTitle, strLogInfo, strLogType, strValue0, strTable, "后台数据库日志");
            }
            else
            {
                // "0" is the value that Show's check treats as disabled.
                PubClass.SetSystemValue("bi_auto_sup_set", "0");
                strLogInfo = "自动生成供应商编码：不启用";
                strValue0 = "不启用";
                PubClass.GetOperLog(strWindowTitle, strLogInfo, strLogType, strValue0, strTable, "后台数据库日志");
            }

            // Show runs again after saving, so the controls show the values as stored, for example
            // "30" after "030" was typed.
            BasePage.Alert("保存成功！", this.Page);
            Show();
        }
        catch
        {
            // Any exception, including a failed decimal conversion, ends the save here. Keys
            // written before the failure stay saved.
            BasePage.Alert("保存失败！", this.Page);
        }
    }

    /// <summary>
    /// 设置默认的参数设置
    /// </summary>
    public void SetDefault()
    {
        try
        {
            // Resets two day counts and a fixed list of flags. Keys not listed, such as gen_sheet,
            // pur_tax_input, Purchase_atuo_pay, Prompt_po_duplicate, get_sheet, supfunds_pur_zero
            // and puchase_import_price, keep their stored values.
            PubClass.SetSystemValue("Order_Valid_Day", "30");
            PubClass.SetSystemValue("external_acc", "30");
            PubClass.SetSystemValue("supitem_ctrl", "0");
            PubClass.SetSystemValue("rtn_by_sheet", "0");
            PubClass.SetSystemValue("must_order", "0");
            // These two prompt keys, and Prompt_ar_inprc below, default to "1" (on). The other
            // flags default to "0".
            PubClass.SetSystemValue("Prompt_out_avg", "1");
            PubClass.SetSystemValue("Prompt_in_avg", "1");
            PubClass.SetSystemValue("Noallow_in_avg", "0");
            PubClass.SetSystemValue("Prompt_ar_inprc", "1");
            PubClass.SetSystemValue("Noallow_ar_inprc", "0");
            PubClass.SetSystemValue("ro_auto_calc_price", "0");
            PubClass.SetSystemValue("auto_update_supp", "0");
            PubClass.SetSystemValue("pi_change_inprice", "0");
            PubClass.SetSystemValue("PO_stock_one-off", "0");
            PubClass.SetSystemValue("pi_zero", "0");
            PubClass.SetSystemValue("PI_QtyLimit_ByOrder", "0");
            PubClass.SetSystemValue("pur_in_out", "0");
            PubClass.SetSystemValue("over_not_In", "0");
            PubClass.SetSystemValue("PurGuideAdjustBranch", "0");
            PubClass.SetSystemValue("CombineSplitUseSale", "0");
            PubClass.SetSystemValue("po_sale_qty_branch", "0");
            // "0" turns automatic supplier codes off, so Show disables the code inputs.
            PubClass.SetSystemValue("bi_auto_sup_set", "0");

            // Reloads the controls before the alert, so the page shows the restored values.
            Show();
            BasePage.Alert("还原默认成功！", this.Page);
        }
        catch (Exception ex)
        {
            // Unlike Save, the failure alert here includes the exception message.
            BasePage.Alert("还原默认失败！\n" + ex.Message, this.Page);
        }
    }

    /// <summary>
    /// 输入检查
    /// </summary>
    public void SaveCheck()
    {
        // Attaches client-side onblur checks. The numbers 2 and 27 are passed through unchanged to
        // the client function checkObject.
        txtSheetDate.Attributes.Add("onblur", "checkObject(this,2)");

        txtPayDate.Attributes.Add("onblur", "checkObject(this,2)");
        txtPreNum1.Attributes.Add("onblur", "checkObject(this,27)");
    }

    /// <summary>
    /// 当启用自动创建供应商编码时，显示可输入项
    /// </summary>
    public void ShowEnable1()
    {
        // The step and length boxes and the dropdown are always enabled. Only one of the two
        // prefix boxes is enabled, chosen by the dropdown value.
        txtSubNo.Enabled = true;
        txtSubNum.Enabled = true;
        ddlPris.Enabled = true;
        // Value "0" is the fixed-text prefix, so only txtPreNum2 is editable. Any other value
        // leaves only txtPreNum1 editable.
        if (ddlPris.SelectedValue == "0")
        {
            txtPreNum2.Enabled = true;
            txtPreNum1.Enabled = false;
        }
        else
        {
            txtPreNum1.Enabled = true;
            txtPreNum2.Enabled = false;
        }
    }

    /// <summary>
    /// 当不启用自动创建供应商编码时，显示不可输入项
    /// </summary>
    public void ShowUnEnable1()
    {
        // Disables the step and length boxes and the dropdown.
        txtSubNo.Enabled = false;
        txtSubNum.Enabled = false;
        ddlPris.Enabled = false;
        // Both branches disable both prefix boxes, so the result does not depend on the dropdown
        // value.
        if (ddlPris.SelectedValue == "0")
        {
            txtPreNum2.Enabled = false;
            txtPreNum1.Enabled = false;
        }
        else
        {
            txtPreNum1.Enabled = false;
            txtPreNum2.Enabled = false;
        }
    }
}
