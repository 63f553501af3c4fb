/*
 * Validates and saves one product record from the item-entry web form. The click handler first
 * runs a chain of checks against form controls, system parameters read through
 * PubClass.GetSystemValue, and lookups made through the business-layer objects. Where parameters
 * call for automatic generation, it fills in the item number, sub-number, name, short name and
 * help code as it goes. ControlToModel then copies the form into the page's shared model, a few
 * checks run on that model, and the item is updated (hidItem holds the existing item number) or
 * inserted. The update path compares the row read before saving with the form to write operation
 * logs, and both paths can post the item as JSON to the online shop. Finally hidBtnState decides
 * whether the form is cleared, copied, closed or kept open for further editing.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Collections.Generic;
using EVMETOR.Common;

using System.Text;
using System.Web.ModelBinding;
using Newtonsoft.Json;
using EVMETOR.ISHOP4.BLL;
using EVMETOR.ISHOP4.MODEL;
using EVMETOR.ISHOP4.MODEL.Bas;

/// <summary>
/// 商品信息
/// </summary>
public partial class ProCode_Bas_BasItemImput : BasePage
{      
    /// <summary>
    /// Saves the product form: checks edit rights, codes, names, brand, supplier, category, prices
    /// and stock rules, then updates the existing item (hidItem set) or inserts a new one, writes
    /// change logs, and can push the item to the online shop. Every failed check alerts the user
    /// and returns before anything is written.
    /// </summary>
    protected void btnSave_Click(object sender, EventArgs e)
    {
        string menuId = Request.QueryString["menuId"];
        // Edit rights come from the grant row for the menu id in the query string. A missing row,
        // or grant1 equal to "0", blocks saving. The only exception is the operator id "1001",
        // which passes on to the checks below regardless of the grant row.
        DataRow userGrant = GetUserGrant(menuId);
        if (userGrant == null || userGrant["grant1"].ToString().Trim() == "0")
        {
            if (GVar.OperId != "1001")
            {
                Alert("当前用户没有编辑权限，不允许保存！", this.Page);
                return;
            }
        }        

        #region 判断演示权限
        // In demo mode, days are counted from the install date in GVar.SysNewDate, which is used
        // only when it is at least 10 characters long; otherwise today is used and the count is 0.
        // More than 10 days, or 100 or more rows from the item table, disables the save, insert
        // and copy buttons and the data panel, but only when the query string type is "1". For
        // example, an install 12 days ago gives days = 12, so the 10-day message is chosen even if
        // the row limit is also reached.
        if (GVar.IsDemo)
        {
            DateTime monitorBeginDate = DateTime.Now.Date;
            if (!string.IsNullOrEmpty(GVar.SysNewDate) && GVar.SysNewDate.Length > 9)
            {
                string tDate = GVar.SysNewDate;
                monitorBeginDate = DateTime.Parse(tDate);//记录安装时间
            }
            int days = (DateTime.Now - monitorBeginDate).Days;//记录已经安装的天数，超过10天不能新增
            DataTable dtInfo = _objItemInfoBll.Select();
            if (days > 10 || (dtInfo != null && dtInfo.Rows.Count >= 100))
            {
                if (Request.QueryString["type"] == "1")
                {
                    string msg = days > 10 ? "演示版：安装超过10天不能新增" : "演示版：记录超过100不能新增";
                    ScriptManager.RegisterStartupScript(this, GetType(), "popscript", "<script>alert('" + msg + "');</script>", false);
                    btnSave.Enabled = false;
                    btnInsert.Enabled = false;
                    btnCopy.Enabled = false;
                    pnlData.Enabled = false;
                }
            }
        }
        #endregion

        int lastId;
        // HLastID goes into the JavaScript call as a bare number when it parses as an int, and
        // otherwise as a quoted, escaped string literal; HLastName is always quoted. For example,
        // "42" gives ShowIsDiv(42,"name") while "A1" gives ShowIsDiv("A1","name"), so the script
        // stays a valid call either way.
        string lastIdJs = int.TryParse(HLastID.Value, out lastId)
            ? lastId.ToString()
            : HttpUtility.JavaScriptStringEncode(HLastID.Value, true);
        RegisterJs("ShowIsDiv(" + lastIdJs + "," + HttpUtility.JavaScriptStringEncode(HLastName.Value, true) + ");", this.Page);
        // HisSave is set to "1" here and set back to "0" only after the hidBtnState switch near
        // the end. Every early return leaves it at "1", and so do the save-and-add shortcut and
        // the catch block.
        HisSave.Value = "1";
        //新增时判断商品信息是否完整,货号,自编码,简称,类别,单位
        string autoItemNoSet = PubClass.GetSystemValue("bi_auto_itemno_set").Trim();
        //联营商品的扣率为0时，提示
        if (txtSupFlag.Text.Trim() == "联营" || txtSupFlag.Text.Trim() == "扣率代销")
        {
            // A joint-operation or rate-consignment supplier whose rate reads as 0 only gets a
            // warning script. Nothing returns here, so the save goes on.
            if (SIString.TryDec(txtCombRate.Text.Trim(), 0) == 0)
            {
                ScriptManager.RegisterClientScriptBlock(this, GetType(), "popscript1", "<script>alert('联营或扣率代销的商品,扣率等于0');</script>", false);
            }
        }

        // Item types "1" and "P" cannot use batch stock mode "P". The message starts as the
        // bundled-item text and is swapped for the auto-processing text when the type is "P", so
        // the user sees the reason that matches the chosen type.
        if (ddlItemType.SelectedValue== "1" || ddlItemType.SelectedValue == "P")
        {
            if (ddlListStockType.SelectedValue == "P")
            {
                string message = "捆绑商品不允许使用批次库管！";
                message = ddlItemType.SelectedValue == "P" ? "自动加工商品不允许使用批次库管！" : message;
                Alert(message, this.Page);
                return;
            }
        }
        
        if (string.IsNullOrEmpty(txtItemNo.Text.Trim()))
        {
            // A blank item number is generated only when a generation setting exists. AutoItemNo
            // receives the setting, the category, the literal "itemno" and the supplier, and its
            // result is upper-cased. A supplier is required here for every setting, while a
            // category is required only for settings starting with "cls/".
            if (autoItemNoSet != "0" && autoItemNoSet != "")
            {
                if (string.IsNullOrEmpty(txtItemCls.objNo.Text.Trim()) && autoItemNoSet.StartsWith("cls/"))
                {
                    Alert("设定了货号按类别为前缀自动生成，请先选择类别！", this.Page);
                    txtItemCls.objNo.Focus();
                    return;
                }
                if (string.IsNullOrEmpty(txtSupNo.objNo.Text.Trim()))
                {
                    Alert("设定了货号按供应商为前缀后几位自动生成，请选择供应商！", this.Page);
                    txtSupNo.objNo.Focus();
                    return;
                }
                txtItemNo.Text = _objItemInfoBll.AutoItemNo(autoItemNoSet, txtItemCls.objNo.Text.Trim(), "itemno", txtSupNo.objNo.Text).ToUpper();
                // An empty result from AutoItemNo is read as a clash with an existing number. The
                // alert then points the user to the item settings, or to typing a number by hand.
                if (string.IsNullOrEmpty(txtItemNo.Text.Trim()))
                {
                    Alert("商品货号已经存在,请在[基本档案]->[商品设置]中修改设置或者重新输入商品货号！", this.Page);
                    txtItemNo.Focus();
                    return;
                }
            }
            else
            {
                Alert("货号不能为空，请输入！", this.Page);
                txtItemNo.Focus();
                return;
            }
        }

        if (string.IsNullOrEmpty(txtItemName.Text.Trim()))
        {
            // A blank name is accepted only when bi_auto_name_set is "1". The name then becomes
            // the brand name followed by the item number, limited to 80 through
            // SIString.GetString, and the short name is limited to 20 from that name. For example,
            // brand name "BR" and item number "A100" give the name "BRA100".
            if (PubClass.GetSystemValue("bi_auto_name_set") == "1")
            {
                if (string.IsNullOrEmpty(txtBranch.objNo.Text.Trim()))
                {
                    Alert("设定了品名按品牌+货号自动生成,请先选择品牌！", this.Page);
                    txtBranch.objNo.Focus();
                    return;
                }
                txtItemName.Text = txtBranch.objName.Text.Trim() + txtItemNo.Text.Trim();
                txtItemName.Text = SIString.GetString(txtItemName.Text, 80);
                txtSubName.Text = SIString.GetString(txtItemName.Text, 20);
                string helpCode = PubClass.getZJMCode(txtItemName.Text.Trim());
                // The help code from PubClass.getZJMCode is cut to its first 10 characters, the
                // same limit applied to a typed code below.
                if (helpCode.Length > 10) helpCode = helpCode.Substring(0, 10);
                txtHelpCode.Text = helpCode;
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
            // A typed name is still limited to 80 through GetString. The short name is filled from
            // the name only when it is blank. A typed help code is kept, but it is cut to 10
            // characters just like a generated one.
            txtItemName.Text = SIString.GetString(txtItemName.Text, 80);
            if (string.IsNullOrEmpty(txtSubName.Text.Trim()))
            {
                txtSubName.Text = SIString.GetString(txtItemName.Text, 20);
            }

            string helpCode = string.Empty;
            if (string.IsNullOrEmpty(txtHelpCode.Text.Trim()))
            {
                helpCode = PubClass.getZJMCode(txtItemName.Text.Trim());
            }
            else
            {
                helpCode = txtHelpCode.Text.Trim();
            }
            if (helpCode.Length > 10) helpCode = helpCode.Substring(0, 10);
            txtHelpCode.Text = helpCode;
        }

        //判断商品名称是否重复
        if (PubClass.GetSystemValue("bd_repeat_itemname") != "1")
        {
            // Unless bd_repeat_itemname is "1", the name must not already exist. ItemExist takes a
            // mode prefix: "1&" for a new item, or "3&" followed by the item number from hidItem
            // when editing, so the edited item's own number travels with the query.
            bool nameExit = false;
            if (hidItem.Value.Trim() == "")
            {
                nameExit = _objItemInfoBll.ItemExist(txtItemName.Text.Trim(), "1&");
            }
            else
            {
                nameExit = _objItemInfoBll.ItemExist(txtItemName.Text.Trim(), "3&" + hidItem.Value.Trim());
            }
            if (nameExit)
            {
                Alert("商品名称已经存在,请在[基本档案]->[商品设置]中修改设置或者重新输入商品名称！", this.Page);
                txtItemName.Focus();
                return;
            }
        }

        //判断是否只能选择末级类别
        if (PubClass.GetSystemValue("item_cls_end").Trim().Equals("1"))
        {
            // With item_cls_end "1", only leaf categories are allowed. GetClslong returns a length
            // for the category code, and a code no longer than that length minus 2 is refused. For
            // example, if 6 comes back, a 4-character code is refused and a 5- or 6-character code
            // passes.
            string itemClsLevel = PubClass.GetSystemValue("item_cls_level").Trim();
            int lenLevel = 0;
            int clsG = 0;
            Int32.TryParse(itemClsLevel, out lenLevel);
            clsG = _objItemInfoBll.GetClslong(txtItemCls.objNo.Text.Trim());
            if ((txtItemCls.objNo.Text.Trim()).Length <= clsG - 2)
            {
                Alert("系统设置了只能选择末级类别编码！", this.Page);
                txtItemCls.objNo.Focus();
                return;
            }
        }

        if (string.IsNullOrEmpty(txtSubNo.Text.Trim()))
        {
            // This runs only when the sub-number box is blank. "itemno/N" takes the last N
            // characters of the item number, or all of it when the number is shorter. "equalno/"
            // copies the item number. Any other setting calls AutoItemNo with "subno". For
            // example, "itemno/4" with item number "690123" gives "0123"; with item number "12" it
            // gives "12".
            string subNoSet = PubClass.GetSystemValue("bi_auto_subno_set").Trim();
            if (subNoSet != "0" && subNoSet != "")
            {
                if (subNoSet.StartsWith("itemno/"))
                {
                    string[] sArray = subNoSet.Split('/');
                    int subLen = Convert.ToInt32(sArray[1]);
                    if (txtItemNo.Text.Length < subLen) subLen = txtItemNo.Text.Length;
                    txtSubNo.Text = (txtItemNo.Text.Substring(txtItemNo.Text.Length - subLen));
                }
                else if (subNoSet.StartsWith("equalno/"))
                {
                    txtSubNo.Text = txtItemNo.Text;
                }
                else
                {
                    // Settings starting with "cls/" need a category and settings starting with
                    // "sup/" need a supplier before AutoItemNo can build a prefix. Any other
                    // setting passes both checks.
                    if (string.IsNullOrEmpty(txtItemCls.objNo.Text.Trim()) && subNoSet.StartsWith("cls/"))
                    {
                        Alert("设定了货号按类别为前缀自动生成，请先选择类别！", this.Page);
                        txtItemCls.objNo.Focus();
                        return;
                    }
                    if (string.IsNullOrEmpty(txtSupNo.objNo.Text.Trim()) && subNoSet.StartsWith("sup/"))
                    {
                        Alert("设定了自编码按供应商为前缀自动生成，请先选择供应商！", this.Page);
                        txtSupNo.objNo.Focus();
                        return;
                    }
                    txtSubNo.Text = _objItemInfoBll.AutoItemNo(subNoSet, txtItemCls.objNo.Text.Trim(), "subno", txtSupNo.objNo.Text);
                }
                // An empty generated sub-number is reported as a clash with an existing one. This
                // matches how an empty generated item number is handled above.
                if (string.IsNullOrEmpty(txtSubNo.Text.Trim()))
                {
                    Alert("商品自编码已经存在,请在[基本档案]->[商品设置]中修改设置或者重新输入商品自编码！", this.Page);
                    txtSubNo.Focus();
                    return;
                }
                // Unless bi_code_repeatabili is "1", a generated sub-number must not already
                // exist. The query uses "2&" for a new item, or "4&" followed by the hidItem
                // number when editing, mirroring the prefixes of the name check.
                if (PubClass.GetSystemValue("bi_code_repeatabili") != "1")
                {
                    bool isExist = false;
                    if (hidItem.Value.Trim() == "")
                    {
                        isExist = _objItemInfoBll.ItemExist(txtSubNo.Text.Trim(), "2&");
                    }
                    else
                    {
                        isExist = _objItemInfoBll.ItemExist(txtSubNo.Text.Trim(), "4&" + hidItem.Value.Trim());
                    }
                    if (isExist)
                    {
                        Alert("商品自编码已经存在,请在[基本档案]->[商品设置]中修改设置或者重新输入商品自编码！", this.Page);
                        txtSubNo.Focus();
                        return;
                    }
                }
            }
            else if (PubClass.GetSystemValue("bi_sub_have_set") != "1")
            {
                Alert("自编码不能为空，请输入！", this.Page);
                txtSubNo.Focus();
                return;
            }
        }
        else if (PubClass.GetSystemValue("bi_code_repeatabili") != "1" && !(PubClass.GetSystemValue("bi_sub_have_set") == "1" && txtSubNo.Text.Trim() == "0"))
        {
            bool isExist = false;
            if (hidItem.Value.Trim() == "")
            {
                isExist = _objItemInfoBll.ItemExist(txtSubNo.Text.Trim(), "2&");
            }
            else
            {
                isExist = _objItemInfoBll.ItemExist(txtSubNo.Text.Trim(), "4&" + hidItem.Value.Trim());
            }
            if (isExist)
            {
                Alert("商品自编码已经存在,请在[基本档案]->[商品设置]中修改设置或者重新输入商品自编码！", this.Page);
                txtSubNo.Focus();
                return;
            }
        }

        #region 检查货号与自编码是否合法
        // Both codes must be filled for this cross-check to run. QueryItemInfo, called in "new" or
        // "old" mode, is read here as a conflict between this item number and another item's
        // sub-number, or between this sub-number and another item's item number, as the alert text
        // states.
        if (!string.IsNullOrEmpty(txtItemNo.Text.Trim()) && !string.IsNullOrEmpty(txtSubNo.Text.Trim()))
        {
            string _itemNo = txtItemNo.Text.Trim();
            string _subNo = txtSubNo.Text.Trim();
            bool isExist = false;
            if (hidItem.Value.Trim() == "")
            {

                isExist = _objItemInfoBll.QueryItemInfo(_itemNo, _subNo, "new");

            }
            else
            {
                isExist = _objItemInfoBll.QueryItemInfo(_itemNo, _subNo, "old");
            }

            if (isExist)
            {
                Alert("输入的货号与档案中已有商品的自编码相同或者输入的自编码与档案中已有商品的货号相同,请重新输入！", this.Page);
                txtSubNo.Focus();
                return;
            }
        }
        #endregion

        if (string.IsNullOrEmpty(txtBranch.objNo.Text.Trim()))
        {
            Alert("品牌不能为空，请输入！", this.Page);
            txtBranch.objNo.Focus();
            return;
        }
        // The brand must be non-blank and must pass _dbBrand.Exists. A code typed without picking
        // from the lookup is therefore still checked against the brand table.
        if (!_dbBrand.Exists(txtBranch.objNo.Text.Trim()))
        {
            Alert("输入的品牌不存在，请重新输入！", this.Page);
            txtBranch.objNo.Focus();
            return;
        }

        if (string.IsNullOrEmpty(txtPurchaseSpec.Text.Trim()))
        {
            // The purchase spec must be present and must read as a number above 0. Before each
            // alert, TabShowDiv switches the page to the tab that holds this field, so the box
            // that receives focus is on screen.
            RegisterJs("TabShowDiv('divBlock2','btn1Attribute');", this.Page);
            Alert("进货规格不能为空，请重新输入！", this.Page);
            txtPurchaseSpec.Focus();
            return;
        }

        if (SIString.TryDec(txtPurchaseSpec.Text.Trim(), 0) <= 0)
        {
            RegisterJs("TabShowDiv('divBlock2','btn1Attribute');", this.Page);
            Alert("进货规格不能为0，请重新输入！", this.Page);
            txtPurchaseSpec.Focus();
            return;
        }

        if (string.IsNullOrEmpty(txtSupNo.objNo.Text.Trim()))
        {
            Alert("供应商不能为空，请输入！", this.Page);
            txtSupNo.objNo.Focus();
            return;
        }

        // The supplier is checked against the operator's data rights only when it differs from the
        // main supplier that GetItemNoMainSup returns for this item number. If it is unchanged,
        // the rights lookup is skipped entirely.
        string strBeforeSupNo = _objItemInfoBll.GetItemNoMainSup(txtItemNo.Text.Trim());
        string strAfterSupNo = txtSupNo.objNo.Text.Trim();
        if (strBeforeSupNo != strAfterSupNo)
        {
            Dictionary<string, string> conditions = new Dictionary<string, string>();
            // The condition dictionary is filled by GetDataGrantConditions first, then extended
            // with the login branch, operator and branch-type values from GVar. ExistsByBranch is
            // then called with the "S" type to confirm that the supplier exists within those
            // limits.
            GetDataGrantConditions(ref conditions);
            conditions.Add("LoginBranchNo", GVar.LoginBranchNo);
            conditions.Add("OperId", GVar.OperId);
            conditions.Add("IsAreaOper", GVar.IsAreaOper.ToString());
            conditions.Add("IsBranchLeague", GVar.IsBranchLeague.ToString());
            conditions.Add("BranchHeader", GVar.BranchHeader);
            conditions.Add("TradeType", GVar.TradeType);
            if (!_objSupcustBll.ExistsByBranch(strAfterSupNo, "S", conditions))
            {
                Alert("输入的供应商不存在或没有权限，请重新输入！", this.Page);
                txtSupNo.objNo.Focus();
                return;
            }
        }

        if (string.IsNullOrEmpty(txtItemCls.objNo.Text.Trim()))
        {
            Alert("商品类别不能为空，请输入！", this.Page);
            txtItemCls.objNo.Focus();
            return;
        }
        // The category must be non-blank and must pass Exists with "0" as the second argument
        // before the operator's category rights are looked at.
        if (!_objItemClsBll.Exists(txtItemCls.objNo.Text.Trim(),"0"))
        {
            Alert("输入的类别不存在，请重新输入！", this.Page);
            txtItemCls.objNo.Focus();
            return;
        }
        //如果操作员对商品类别有权限配置,则新增或修改商品前判断该操作员对该商品类别的权限
        if (GVar.ItemClsDataGrant.Trim().ToUpper() != "ALL" && GVar.ItemClsDataGrant.Trim() != "")
        {
            bool found = false;
            if ((txtItemCls.objNo.Text.Trim()).Length <= 2)
            {
                found = GVar.ItemClsDataGrant.Contains(txtItemCls.objNo.Text.Trim());
            }
            else
            {
                found = GVar.ItemClsDataGrant.Contains(txtItemCls.objNo.Text.Trim().Substring(0, 2));
            }
            if (!found)
            {
                Alert("你没有该商品类别的权限，请重新输入！", this.Page);
                txtItemCls.objNo.Focus();
                return;
            }
        }

        // The sale price is compared with the minimum price, and the alert phrases the rule from
        // the minimum price's side. With a sale price of 10 and a minimum of 12, the save stops
        // and focus goes to the minimum price.
        if (SIString.TryDec(txtSalePrice.Text.Trim(), 0) < SIString.TryDec(txtSaleMinPrice.Text.Trim()))
        {
            Alert("最低售价不能大于零售价", this.Page);
            txtSaleMinPrice.Focus();
            return;
        }
        // Unless bi_inprc_saleprc is "0", the sale price must be at least the purchase price. With
        // a purchase price of 8 and a sale price of 7.5, the save stops.
        if (PubClass.GetSystemValue("bi_inprc_saleprc") != "0" && SIString.TryDec(txtSalePrice.Text.Trim(), 0) < SIString.TryDec(txtPrice.Text.Trim()))
        {
            Alert("零售价必须大于或等于进价", this.Page);
            txtSalePrice.Focus();
            return;
        }

        // The checks in this block apply only when editing an existing item, that is, when hidItem
        // holds an item number.
        if (hidItem.Value.Trim() != "")
        {

            // For item types other than "2" and "3", changing the type away from the stored one is
            // refused while ExistStockQty reports stock. The exception is hidDelStock "1", the
            // flag that later makes the update path call ClearStock for this item.
            if (ddlItemType.SelectedValue != "2" && ddlItemType.SelectedValue != "3")
            {  //制单拆分(2)，制单组合(3),自动转货(4)
                //检查库存与商品类型
                string itemType = _objItemInfoBll.GetItemType(txtItemNo.Text.Trim());
                //新旧不同并且是要更改为制单组合或者制单拆分
                if (ddlItemType.SelectedValue.ToString().Trim() != itemType.Trim()
                    && _objPcPriceFlowMasterBll.ExistStockQty(txtItemNo.Text.Trim())
                    && hidDelStock.Text.Trim() != "1")
                {
                    Alert("当前库存不为零，无法修改商品类型。请先将该商品的库存调整为0！", this.Page);
                    ddlItemType.Focus();
                    return;
                }
            }

            //不管理库存、或者启用捆绑商品控制库存 ,则不会发生业务
            if (ckStock.Checked == true)
            {
                // Turning stock management on is refused when the stored item_stock is "0" and
                // CheckBusiness returns "1" for this item number. If no stored row comes back, the
                // change is allowed.
                DataTable dtBeforeModify = _objItemInfoBll.GetItemInfoByItem(txtItemNo.Text.Trim());
                if (dtBeforeModify.Rows.Count > 0)
                {
                    if (dtBeforeModify.Rows[0]["item_stock"].ToString().Trim() == "0" && CheckBusiness(txtItemNo.Text.Trim()) == "1")
                    {
                        Alert("当前商品已发生业务,不允许修改为管理库存！", this.Page);
                        return;
                    }
                }
            }
            //如果至零，检查商品是否存在成分商品并且该成分商品的状态是被淘汰、停购或者停售
            if (ddlSaleFlag.SelectedValue.Trim() == "0")
            {
                // When the sale flag is set to "0", GetCombItemNo looks up a linked item number.
                // If the login branch's price row for that item has sale_flag "1", "2" or "3", the
                // save stops. Only the first returned row is read.
                EVMETOR.ISHOP4.BLL.BDItemCombsplitBll bdItemCombsplitBll = new EVMETOR.ISHOP4.BLL.BDItemCombsplitBll();
                EVMETOR.ISHOP4.BLL.PCBranchPriceBll pcBranchPriceBll = new EVMETOR.ISHOP4.BLL.PCBranchPriceBll();
                string str = bdItemCombsplitBll.GetCombItemNo(txtItemNo.Text.Trim());
                if (!string.IsNullOrEmpty(str))
                {
                    DataTable dt = pcBranchPriceBll.SelectPCBranchPriceInfo(GVar.LoginBranchNo, str);
                    if (dt.Rows.Count > 0)
                    {
                        string status = dt.Rows[0]["sale_flag"].ToString();
                        if (status == "1" || status == "2"
                            || status == "3")
                        {
                            Alert("存在自动转货商品的商品状态是被淘汰、停购或者停售，不允许修改成分商品！", this.Page);
                            return;
                        }
                    }
                }
            }
            //检查标准混售商品的成分商品，该成分商品只能为普通商品
            string combNo = new EVMETOR.ISHOP4.BLL.BDItemElementBll().itemCombExists(txtItemNo.Text.Trim());
            // A non-empty result from itemCombExists marks this item as a component of a
            // mixed-sale item. In that case its type must stay "0" and its stock mode "B", and
            // each rule has its own alert.
            if (combNo.Length > 0)
            {
                if (ddlItemType.SelectedValue.Trim() != "0")
                {
                    Alert("混售商品的成分商品的商品类型必须为普通商品", this.Page);
                    return;
                }
                if (ddlListStockType.SelectedValue != "B")
                {
                    Alert("混售商品的成分商品的库存方式必须为标准", this.Page);
                    return;
                }
            }
            //限制未发生业务的商品的修改
            checkIsOrNotModifyEleItemType();
        }

        //新增规则：自动转货的商品必须采用管理库存的模式
        if (ddlItemType.SelectedValue == "4")
        {
            // Item type "4" is refused unless stock management is checked. This rule applies to
            // new and edited items alike.
            if (!ckStock.Checked)
            {
                Alert("自动转货的商品必须管理库存！", this.Page);
                return;
            }
        }
        //验证自定义代码
        if (!string.IsNullOrEmpty(txtProCode5.objNo.Text.Trim()))
        {
            // Custom codes 5 and 6 are checked against base codes "S5" and "S6" only when their
            // label is visible, so an unknown code in a hidden field passes. The alert names the
            // field by its label text, with the full-width colon removed.
            bool isExist = _objBaseCodeBll.Exists("S5", txtProCode5.objNo.Text.Trim());
            if (lbZdy5.Visible && !isExist)
            {
                Alert("当前" + lbZdy5.Text.Trim().Replace("：", "") + "不存在，请修改！", this.Page);
                txtProCode5.Focus();
                return;
            }
        }
        if (!string.IsNullOrEmpty(txtProCode6.objNo.Text.Trim()))
        {
            bool isExist = _objBaseCodeBll.Exists("S6", txtProCode6.objNo.Text.Trim());
            if (lbZdy6.Visible && !isExist)
            {
                Alert("当前" + lbZdy6.Text.Trim().Replace("：", "") + "不存在，请修改！", this.Page);
                txtProCode6.Focus();
                return;
            }
        }
        //批次商品控制
        if (ckDayClear.Checked && ddlListStockType.SelectedValue.ToString() == "P")
        {
            Alert("当前商品是批次商品，不允许为日清商品！", this.Page);
            return;
        }
        // High-value items must be of type "0". The box is unchecked before returning, so the next
        // submit does not meet the same refusal.
        if (ddlItemType.SelectedValue != "0" && ckHigh.Checked == true)
        {
            Alert("只有普通商品才可设置为高值商品！", this.Page);
            ckHigh.Checked = false;
            return;
        }

        //代销商品的限制验证
        if ("1".Equals(PubClass.GetSystemValue("dx_flag", "0")))
        {
            string _itemType = this.ddlItemType.SelectedValue;
            if ("代销".Equals(txtSupFlag.Text.Trim()))
            {
                if ("2".Equals(_itemType) || "3".Equals(_itemType))//制单拆分(2)，制单组合(3)
                {
                    Alert("商品对应的主供应商为代销，商品类型属性则不允许定义为【制单组合】或者【制单拆分】类型！", this.Page);
                    return;
                }
                if (!string.IsNullOrEmpty(hidItem.Value) && !string.IsNullOrEmpty(this.txtSupNo.objNo.Text) && !string.IsNullOrEmpty(this.hidSupNo.Text))
                {
                    if (this.txtSupNo.objNo.Text.Trim() != this.hidSupNo.Text.Trim())
                    {
                        List<t_im_branch_stock> listStock = _objItemInfoBll.GetGoodsStockByItemNo(hidItem.Value);
                        if (listStock != null && listStock.Count > 0)
                        {
                            Alert("商品当前库存为0时才允许更改商品对供应商为代销供应商！", this.Page);
                            return;
                        }
                    }
                }
            }
        }
        // With bi_stock_sup_set "1", a supplier that differs from the stored main_supcust is
        // refused while any branch stock row exists for the item number. For a new item no stored
        // row is found, so bfSupNo stays empty and the outcome depends only on whether stock rows
        // exist under the entered number.
        bool enbleChangeSup = PubClass.GetSystemValue("bi_stock_sup_set", "0") == "1";//启用转换供应商是否有库存的限制
        if (enbleChangeSup)
        {
            //如果有库存并且供应商被修改了不允许保存
            DataTable dt = _objItemInfoBll.GetItemInfoByItem(txtItemNo.Text.Trim());
            string bfSupNo = string.Empty;
            EVMETOR.ISHOP4.BLL.BDItemInfoBll _bll = new EVMETOR.ISHOP4.BLL.BDItemInfoBll();
            bool isHasStock = _bll.GetGoodsStockByItemNo(txtItemNo.Text.Trim()).Count > 0;
            if (dt.Rows.Count > 0)
            {
                bfSupNo = dt.Rows[0]["main_supcust"].ToString().Trim();
            }
            //修改时，利用主供应商判断是否一样
            if (txtSupNo.objNo.Text != bfSupNo)
            {
                if (isHasStock)
                {
                    Alert("商品有库存时，不允许转换不同的供应商！", this.Page);
                    return;
                }
            }
        }


        if (ddlListStockType.SelectedValue == "P")
        {
            GetGoodsStockByItemNo(txtItemNo.Text.Trim());

        }

        // Holds the stock type read from the row before the update. Only the edit path with
        // exactly one stored row sets it, so after an insert it stays empty and the
        // batch-to-standard conversion at the end cannot run.
        string beModel_List_Stock_Type = string.Empty; //保存之前的库管属性


        // Every step from ControlToModel on sits inside this try, so any exception becomes a "save
        // failed" alert carrying the message. The checks above run outside it.
        try
        {
            // ControlToModel copies the form into the shared model. The price and reminder checks
            // below read the model, not the controls.
            ControlToModel();

            #region 检查商品价格

            // When dpfm_type is "1", return_rate is treated as an amount compared with the sale
            // price. For example, a return rate of 12 against a sale price of 10 stops the save.
            if (model.dpfm_type == "1")
            {
                if (model.return_rate > model.sale_price && model.return_rate != null)
                {
                    Alert("商品提成金额大于售价！", this.Page);
                    return;
                }
            }

            //检查比例是否超过系统参数的倍数
            if(PubClass.GetSystemValue("item_sale_price_check").Trim().Equals("1"))
            {
               // When item_sale_price_check is "1", the sale price divided by the purchase price
               // may not exceed item_sale_price_times, with 100 passed to SIString.TryInt as the
               // fallback. A zero purchase price skips the test, so the division never runs on
               // zero. For example, a price of 2 and a sale price of 250 give 125, which is above
               // 100.
               int maxSale= SIString.TryInt(PubClass.GetSystemValue("item_sale_price_times"),100);
               if(model.price!=0 && (model.sale_price/model.price) >maxSale)
               {
                   Alert(string.Format("商品零售价不允许超过进价{0}倍！",maxSale.ToString()), this.Page);
                   return;
               }
            }
            #endregion end

            // Expiry reminders must fall strictly: first > second > third. For example, 30/15/7
            // passes, while 30/30/7 or 30/15/15 is refused before anything is written.
            if (model.second_remind > 0 || model.third_remind > 0)
            {
                // The block runs only when the second or third level is above 0, so a first level
                // set on its own is never checked. A negative first level is refused whenever a
                // later level is set.
                if (model.first_remind < 0)
                {
                    Alert("请设置正确的日期数，到期预警提醒：一级>二级>三级！", this.Page);
                    txtFirst_remind.Focus();
                    return;
                }

                if (model.second_remind > 0 && model.second_remind >= model.first_remind)
                {
                    Alert("请设置正确的日期数，到期预警提醒：一级>二级>三级！", this.Page);
                    txtSecond_remind.Focus();
                    return;
                }

                // The third level is always compared with the second. A third level above 0
                // therefore needs a larger second level: 30/0/7 is refused because 7 >= 0.
                if (model.third_remind >= model.second_remind)
                {
                    Alert("请设置正确的日期数，到期预警提醒：一级>二级>三级！", this.Page);
                    txtThird_remind.Focus();
                    return;
                }
            }
            //修改记录
            if (hidItem.Value.Trim() != "")
            {
                //增加最后修改操作员和时间
                model.modify_date = DateTime.Now; //fiscal_sales的主机同步时间戳更新使用
                // The modify date and operator are placed on the model before UpdateAndSup writes
                // it, so they are stored in the same update.
                model.modify_oper_id = GVar.OperId;
                //根据物料编号从数据库中检索出来该记录修改前的所有信息
                DataTable dtBeModify = _objItemInfoBll.GetItemInfoByItem(txtItemNo.Text.Trim());

                //修改前供应商的明细价格 
                //新增修改供应商价格的日志记录
                string strSupPriceModify = string.Empty;
                DataTable bfSup = gvSupList.DtSource;

                // Supplier price changes are matched by position. Row i of dtSupStar, the supplier
                // grid kept from the last load, is compared with row i of the grid's current
                // source only when both rows carry the same supplier number. Each change becomes
                // one sentence ending in the full-width stop "。", which the log loop later splits
                // on.
                if (dtSupStar != null)
                {
                    for(int i=0;i<dtSupStar.Rows.Count;i++)
                    {
                        if (gvSupList.DtSource.Rows.Count > i && dtSupStar.Rows[i]["supcust_no"].ToString().Trim() == SIString.TryStr(gvSupList.DtSource.Rows[i]["supcust_no"]).Trim() &&
                            dtSupStar.Rows[i]["appointed_price"].ToString().Trim() != gvSupList.DtSource.Rows[i]["appointed_price"].ToString().Trim())
                        {
                            strSupPriceModify += "[" + SIString.TryStr(gvSupList.DtSource.Rows[i]["supcust_no"]).Trim() + "]约定价格旧值为:" + dtSupStar.Rows[i]["appointed_price"].ToString().Trim() + "新值为:" + gvSupList.DtSource.Rows[i]["appointed_price"].ToString().Trim() + "。";
                        }
                    }
                }

                //修改前客户的加权率

                DataTable custTmp = gvCustomerList.DtSource;

                //更改供应商价格方式
                _objItemInfoBll.UpdateAndSup(model, txtItemNo.Text.Trim(), bfSup, custTmp);

                #region 同步商品信息到云平台

                // When the upload box is checked, the item is posted as JSON to the cloud push
                // operation for the shop id in wx_shopid. The test endpoint is used when
                // member_code_test is "true" (default "false"). Both the old and the current price
                // carry sale_price, the member price carries vip_price, the branch is fixed as
                // "0000", and the type name is sent empty.
                if (this.cbxuploadwxshop.Checked)
                {

                    var shopid=EVMETOR.ISHOP4.BLL.CommonBLL.GetSystemValue("wx_shopid");
                    var isTest = "true".Equals(EVMETOR.ISHOP4.BLL.CommonBLL.GetSystemValue("member_code_test", "false"));
                    string url = string.Empty;
                    if (isTest)
                        url = "https://cloud-test.example/OperAtion/C?operation=PushItemInfo&shopid=" + shopid;
                    else
                        url = "https://cloud.example/OperAtion/C?operation=PushItemInfo&shopid=" + shopid;
                    

                    wxshop_item_info model1 = new wxshop_item_info();
                    model1.item_no = this.model.item_no;
                    model1.item_name = this.model.item_name;
                    model1.item_oldprice = this.model.sale_price;
                    model1.item_price = this.model.sale_price;
                    model1.item_mprice = this.model.vip_price;
                    model1.brandno = this.model.item_brand;
                    model1.branch_no = "0000";
                    model1.item_spec = this.model.item_size;
                    model1.item_subno = this.model.item_subno;
                    model1.item_unit = this.model.unit_no;
                    model1.overitemtype = "0";
                    model1.type_no = this.model.item_clsno;
                    model1.type_name = "";

                    var jsonstr=Newtonsoft.Json.JsonConvert.SerializeObject(model1);

                    // RequestToOnline is given a 2000 timeout argument. Any reply other than "ok"
                    // only shows an alert: the database update has already happened and is kept.
                    var res = this.RequestToOnline(url, null, "POST", "application/json", jsonstr, 2000);
                    if (res != "ok")
                    {
                        Alert("同步微商城失败，请稍微重试,原因："+res, this.Page);
                    }
                }

                #endregion
                //根据参数判断是否更改商品库存的状态
                if (hidDelStock.Text.Trim() == "1")
                {
                    // ClearStock runs after the update only when hidDelStock is "1", the same flag
                    // that let the item type change through while stock still existed.
                    _objItemInfoBll.ClearStock(txtItemNo.Text.Trim(), "");
                }

                // Rebinding reloads the supplier grid and resets dtSupStar from it. The next save
                // on this page then compares supplier prices against what was just stored.
                BindSupList(txtItemNo.Text.Trim());
                dtSupStar = gvSupList.DtSource;
                txtModiOper.Text = GVar.OperName;
                txtModiDate.Text = PubClass.FormatDate(DateTime.Now);

                #region 操作日志
                string strContentModifyMain = string.Empty;
                //修改前的数据处理
                if (SIString.TryDec(txtSaleMinPrice.Text.Trim(), 0) != SIString.TryDec(dtBeModify.Rows[0]["sale_min_price"].ToString().Trim()))
                {
                    strContentModifyMain += "最低限价原值为：" + dtBeModify.Rows[0]["sale_min_price"].ToString().Trim() + "，新值为：" + txtSaleMinPrice.Text.Trim() + "；";
                }
                if (SIString.TryDec(txtBasePrice1.Text.Trim(), 0) != SIString.TryDec(dtBeModify.Rows[0]["base_price1"].ToString().Trim()))
                {
                    strContentModifyMain += "批发价1原值为：" + dtBeModify.Rows[0]["base_price1"].ToString().Trim() + "，新值为：" + txtBasePrice1.Text.Trim() + "；";
                }
                if (SIString.TryDec(txtBasePrice2.Text.Trim(), 0) != SIString.TryDec(dtBeModify.Rows[0]["base_price2"].ToString().Trim()))
                {
                    strContentModifyMain += "批发价2原值为：" + dtBeModify.Rows[0]["base_price2"].ToString().Trim() + "，新值为：" + txtBasePrice2.Text.Trim() + "；";
                }
                if (SIString.TryDec(txtBasePrice3.Text.Trim(), 0) != SIString.TryDec(dtBeModify.Rows[0]["base_price3"].ToString().Trim()))
                {
                    strContentModifyMain += "批发价3原值为：" + dtBeModify.Rows[0]["base_price3"].ToString().Trim() + "，新值为：" + txtBasePrice3.Text.Trim() + "；";
                }
                if (SIString.TryDec(txtBasePrice4.Text.Trim(), 0) != SIString.TryDec(dtBeModify.Rows[0]["base_price4"].ToString().Trim()))
                {
                    strContentModifyMain += "批发价4原值为：" + dtBeModify.Rows[0]["base_price4"].ToString().Trim() + "，新值为：" + txtBasePrice4.Text.Trim() + "；";
                }
                if (SIString.TryDec(txtBasePrice5.Text.Trim(), 0) != SIString.TryDec(dtBeModify.Rows[0]["base_price5"].ToString().Trim()))
                {
                    strContentModifyMain += "批发价5原值为：" + dtBeModify.Rows[0]["base_price5"].ToString().Trim() + "，新值为：" + txtBasePrice5.Text.Trim() + "；";
                }
                if (SIString.TryDec(txtBasePrice6.Text.Trim(), 0) != SIString.TryDec(dtBeModify.Rows[0]["base_price6"].ToString().Trim()))
                {
                    strContentModifyMain += "批发价6原值为：" + dtBeModify.Rows[0]["base_price6"].ToString().Trim() + "，新值为：" + txtBasePrice6.Text.Trim() + "；";
                }
                if (SIString.TryDec(txtBasePrice7.Text.Trim(), 0) != SIString.TryDec(dtBeModify.Rows[0]["base_price7"].ToString().Trim()))
                {
                    strContentModifyMain += "批发价7原值为：" + dtBeModify.Rows[0]["base_price7"].ToString().Trim() + "，新值为：" + txtBasePrice7.Text.Trim() + "；";
                }
                if (SIString.TryDec(txtBasePrice8.Text.Trim(), 0) != SIString.TryDec(dtBeModify.Rows[0]["base_price8"].ToString().Trim()))
                {
                    strContentModifyMain += "批发价8原值为：" + dtBeModify.Rows[0]["base_price8"].ToString().Trim() + "，新值为：" + txtBasePrice8.Text.Trim() + "；";
                }
                              
                //strContentModifyMain不为空，创建对商品信息的修改日志
                if (strContentModifyMain.Trim() != "")
                {
                    string strModule = "商品档案";
                    string strContents = "商品[" + txtItemNo.Text.Trim() + "]";
                    string flagModify = "U";
                    string modifyValue = txtItemNo.Text.Trim();
                    string tableName = "t_bd_item_info";
                    strContents += strContentModifyMain.Trim();
                    PubClass.GetOperLog(strModule, strContents, flagModify, modifyValue, tableName, "后台数据库日志");
                }
                //修改参数值日志

                if (dtBeModify.Rows.Count > 0 && dtBeModify.Rows.Count == 1)
                {
                    string strMainSupOrg = dtBeModify.Rows[0]["main_supcust"].ToString().Trim();
                    string strItemClsnoOrg = dtBeModify.Rows[0]["item_clsno"].ToString().Trim();
                    string strItemBrandOrg = dtBeModify.Rows[0]["item_brand"].ToString().Trim();
                    string strItemStatusOrg = dtBeModify.Rows[0]["sale_flag"].ToString().Trim();
                    string strChangePriceOrg = dtBeModify.Rows[0]["change_price"].ToString().Trim();
                    string strStatus = dtBeModify.Rows[0]["status"].ToString().Trim();
                    string strItemStockOrg = dtBeModify.Rows[0]["item_stock"].ToString().Trim();
                    string strEnDiscOrg = dtBeModify.Rows[0]["en_dis"].ToString().Trim();
                    string strFocusFlagOrg = dtBeModify.Rows[0]["is_focus"].ToString().Trim();
                    bool strIsMilkOrg = (bool)dtBeModify.Rows[0]["is_milk"];
                    string strMilkStageNoOrg = dtBeModify.Rows[0]["milkstage_no"].ToString().Trim();
                    string strHighFlagOrg = dtBeModify.Rows[0]["is_high"].ToString().Trim();
                    string strPromotionFlagOrg = string.Empty;
                    // promote_flag is read only when the column is present. Otherwise it stays
                    // empty, matches neither "N" nor "Y", and no promotion log is written.
                    if (dtBeModify.Columns.Contains("promote_flag"))
                    {
                        strPromotionFlagOrg = dtBeModify.Rows[0]["promote_flag"].ToString().Trim();
                    }
                    string strPointFlagOrg = dtBeModify.Rows[0]["vip_acc_flag"].ToString().Trim();
                    string strPresentPriceOrg = dtBeModify.Rows[0]["en_gift"].ToString().Trim();
                    string strBranchPriceOrg = dtBeModify.Rows[0]["branch_price"].ToString().Trim();
                    string strBaseSnFlagOrg = dtBeModify.Rows[0]["Base_Sn_Flag"].ToString().Trim();
                    string vip_mark_percentage = dtBeModify.Rows[0]["vip_mark_percentage"].ToString().Trim(); //会员营销提成计算标志
                    string strTryFlagOrg = dtBeModify.Rows[0]["try_flag"].ToString().Trim();                  //商品试用品
                    string strStatusItemtype = dtBeModify.Rows[0]["stock_type"].ToString().Trim();
                    beModel_List_Stock_Type = strStatusItemtype;
                    // The stored return_rate and the rate box are both read as decimals, so a
                    // formatting difference alone does not produce a commission log.
                    decimal _modelSale = SIString.TryDec(dtBeModify.Rows[0]["return_rate"].ToString().Trim(), 0);
                    decimal _boxSale = SIString.TryDec(txtRate.Text.Trim(), 0);

                    if (txtSupNo.objNo.Text.Trim() != strMainSupOrg)
                    {
                        string strCaption = "主供应商修改";
                        string strContent = "商品[" + txtItemNo.Text.Trim() + "]主供应商" + strMainSupOrg + "，修改为" + txtSupNo.objNo.Text.Trim();
                        PubClass.GetOperLog(strCaption, strContent, "U", txtItemNo.Text.Trim(), "t_bd_item_info", "后台数据库日志");
                    }
                    if (txtItemCls.objNo.Text.Trim() != strItemClsnoOrg)
                    {
                        string strCaption = "商品类别修改";
                        string strContent = "商品[" + txtItemNo.Text.Trim() + "]商品类别" + strItemClsnoOrg + "，修改为" + txtItemCls.objNo.Text.Trim();
                        PubClass.GetOperLog(strCaption, strContent, "U", txtItemNo.Text.Trim(), "t_bd_item_info", "后台数据库日志");
                    }
                    if (txtBranch.objNo.Text.Trim() != strItemBrandOrg)
                    {
                        string strCaption = "商品品牌修改";
                        string strContent = "商品[" + txtItemNo.Text.Trim() + "]商品品牌" + strItemBrandOrg + "，修改为" + txtBranch.objNo.Text.Trim();
                        PubClass.GetOperLog(strCaption, strContent, "U", txtItemNo.Text.Trim(), "t_bd_item_info", "后台数据库日志");
                    }
                    if (_modelSale != _boxSale)
                    {
                        string strCaption = "商品提成修改";
                        string strContent = "商品[" + txtItemNo.Text.Trim() + "]提成数值" + dtBeModify.Rows[0]["return_rate"].ToString().Trim() + "，修改为" + txtRate.Text.Trim();
                        PubClass.GetOperLog(strCaption, strContent, "U", txtItemNo.Text.Trim(), "t_bd_item_info", "后台数据库日志");
                    }
                    // Each checkbox logs only a real transition. Checked with a stored "0" logs
                    // enabling, and unchecked with a stored "1" logs disabling. Any other stored
                    // value logs nothing, and the same pattern repeats for the flags below.
                    if (ckChangePrice.Checked)
                    {
                        if (strChangePriceOrg == "0")
                            PubClass.GetOperLog("商品允许前台议价", "商品[" + txtItemNo.Text.Trim() + "]商品允许前台议价，修改为启用"
                                , "U", txtItemNo.Text.Trim(), "t_bd_item_info", "后台数据库日志");
                    }
                    else
                    {
                        if (strChangePriceOrg == "1")
                            PubClass.GetOperLog("商品允许前台议价", "商品[" + txtItemNo.Text.Trim() + "]商品允许前台议价，修改为不启用"
                                , "U", txtItemNo.Text.Trim(), "t_bd_item_info", "后台数据库日志");
                    }
                    if (ckStock.Checked)
                    {
                        if (strItemStockOrg == "0")
                            PubClass.GetOperLog("商品管理库存", "商品[" + txtItemNo.Text.Trim() + "]商品管理库存参数，修改为启用"
                                , "U", txtItemNo.Text.Trim(), "t_bd_item_info", "后台数据库日志");
                    }
                    else
                    {
                        if (strItemStockOrg == "1")
                            PubClass.GetOperLog("商品管理库存", "商品[" + txtItemNo.Text.Trim() + "]商品管理库存参数，修改为不启用"
                                , "U", txtItemNo.Text.Trim(), "t_bd_item_info", "后台数据库日志");
                        // When stock management is turned off and hidDelStock is "1", an extra
                        // entry records the stock deletion against t_im_branch_stock. The flag is
                        // then emptied so it cannot carry over to a later save on this page.
                        if (hidDelStock.Text.Trim() == "1")
                        {
                            PubClass.GetOperLog("商品管理库存", "商品[" + txtItemNo.Text.Trim() + "]商品管理库存参数，修改为不启用且删除此商品的库存记录"
                                , "U", txtItemNo.Text.Trim(), "t_im_branch_stock", "后台数据库日志");
                            hidDelStock.Text = "";
                        }
                    }
                    if (ckDiscount.Checked)
                    {
                        if (strEnDiscOrg == "0")
                            PubClass.GetOperLog("商品前台折扣", "商品[" + txtItemNo.Text.Trim() + "]商品前台折扣参数，修改为启用"
                                , "U", txtItemNo.Text.Trim(), "t_bd_item_info", "后台数据库日志");
                    }
                    else
                    {
                        if (strEnDiscOrg == "1")
                            PubClass.GetOperLog("商品前台折扣", "商品[" + txtItemNo.Text.Trim() + "]商品前台折扣参数，修改为不启用"
                                , "U", txtItemNo.Text.Trim(), "t_bd_item_info", "后台数据库日志");
                    }
                    if (ckFocus.Checked)
                    {
                        if (strFocusFlagOrg == "0")
                            PubClass.GetOperLog("商品是否关注", "商品[" + txtItemNo.Text.Trim() + "]商品是否关注参数，修改为启用"
                                , "U", txtItemNo.Text.Trim(), "t_bd_item_info", "后台数据库日志");
                    }
                    else
                    {
                        if (strFocusFlagOrg == "1")
                            PubClass.GetOperLog("商品是否关注", "商品[" + txtItemNo.Text.Trim() + "]商品是否关注参数，修改为不启用"
                                , "U", txtItemNo.Text.Trim(), "t_bd_item_info", "后台数据库日志");
                    }
                    if (ckIsMilk.Checked)
                    {
                        // The milk flag was cast to bool when read, so it is compared as a bool
                        // here rather than against "0" or "1".
                        if (!strIsMilkOrg)
                            PubClass.GetOperLog("商品是否奶粉", "商品[" + txtItemNo.Text.Trim() + "]商品是否奶粉参数，修改为启用"
                                , "U", txtItemNo.Text.Trim(), "t_bd_item_info", "后台数据库日志");
                    }
                    else
                    {
                        if (strIsMilkOrg)
                            PubClass.GetOperLog("商品是否奶粉", "商品[" + txtItemNo.Text.Trim() + "]商品是否奶粉参数，修改为不启用"
                                , "U", txtItemNo.Text.Trim(), "t_bd_item_info", "后台数据库日志");
                    }
                    if (ckHigh.Checked)
                    {
                        if (strHighFlagOrg == "0")
                            PubClass.GetOperLog("商品是否高值", "商品[" + txtItemNo.Text.Trim() + "]商品是否高值参数，修改为启用"
                                , "U", txtItemNo.Text.Trim(), "t_bd_item_info", "后台数据库日志");
                    }
                    else
                    {
                        if (strHighFlagOrg == "1")
                            PubClass.GetOperLog("商品是否高值", "商品[" + txtItemNo.Text.Trim() + "]商品是否高值参数，修改为不启用"
                                , "U", txtItemNo.Text.Trim(), "t_bd_item_info", "后台数据库日志");

                    }
                    if (ckPromotionFlag.Checked)
                    {
                        // The promotion flag is stored as "N" or "Y", not "0" or "1" like the
                        // other checkbox flags.
                        if (strPromotionFlagOrg == "N")
                            PubClass.GetOperLog("商品是否促销", "商品[" + txtItemNo.Text.Trim() + "]商品是否促销参数，修改为启用"
                                , "U", txtItemNo.Text.Trim(), "t_bd_item_info", "后台数据库日志");
                    }
                    else
                    {
                        if (strPromotionFlagOrg == "Y")
                            PubClass.GetOperLog("商品是否促销", "商品[" + txtItemNo.Text.Trim() + "]商品是否促销参数，修改为不启用"
                                , "U", txtItemNo.Text.Trim(), "t_bd_item_info", "后台数据库日志");
                    }
                    if (ckPoint.Checked)
                    {
                        if (strPointFlagOrg == "0")
                            PubClass.GetOperLog("商品管理积分", "商品[" + txtItemNo.Text.Trim() + "]商品管理积分参数，修改为启用"
                                , "U", txtItemNo.Text.Trim(), "t_bd_item_info", "后台数据库日志");
                    }
                    else
                    {
                        if (strPointFlagOrg == "1")
                            PubClass.GetOperLog("商品管理积分", "商品[" + txtItemNo.Text.Trim() + "]商品管理积分参数，修改为不启用"
                                , "U", txtItemNo.Text.Trim(), "t_bd_item_info", "后台数据库日志");
                    }
                    if (ckPresentPrice.Checked)
                    {
                        if (strPresentPriceOrg == "0")
                            PubClass.GetOperLog("商品前台赠送", "商品[" + txtItemNo.Text.Trim() + "]商品前台赠送参数，修改为启用"
                                , "U", txtItemNo.Text.Trim(), "t_bd_item_info", "后台数据库日志");
                    }
                    else
                    {
                        if (strPresentPriceOrg == "1")
                            PubClass.GetOperLog("商品前台赠送", "商品[" + txtItemNo.Text.Trim() + "]商品前台赠送参数，修改为不启用"
                                , "U", txtItemNo.Text.Trim(), "t_bd_item_info", "后台数据库日志");
                    }
                    if (ckBranchPrice.Checked)
                    {
                        if (strBranchPriceOrg == "0")
                            PubClass.GetOperLog("商品分店变价", "商品[" + txtItemNo.Text.Trim() + "]商品分店变价参数，修改为启用"
                                , "U", txtItemNo.Text.Trim(), "t_bd_item_info", "后台数据库日志");
                    }
                    else
                    {
                        if (strBranchPriceOrg == "1")
                            PubClass.GetOperLog("商品分店变价", "商品[" + txtItemNo.Text.Trim() + "]商品分店变价参数，修改为不启用"
                                , "U", txtItemNo.Text.Trim(), "t_bd_item_info", "后台数据库日志");
                    }
                    if (ckBaseSnFlag.Checked)
                    {
                        if (strBaseSnFlagOrg == "0")
                            PubClass.GetOperLog("商品序列号管理", "商品[" + txtItemNo.Text.Trim() + "]商品序列号管理参数，修改为启用", "U", txtItemNo.Text.Trim(), "t_bd_item_info", "后台数据库日志");
                    }
                    else
                    {
                        if (strBaseSnFlagOrg == "1")
                            PubClass.GetOperLog("商品序列号管理", "商品[" + txtItemNo.Text.Trim() + "]商品序列号管理参数，修改为不启用", "U", txtItemNo.Text.Trim(), "t_bd_item_info", "后台数据库日志");
                    }
                    if (ckTryflag.Checked)
                    {
                        if (strTryFlagOrg == "0")
                            PubClass.GetOperLog("商品试用品", "商品[" + txtItemNo.Text.Trim() + "]商品试用品参数，修改为启用", "U", txtItemNo.Text.Trim(), "t_bd_item_info", "后台数据库日志");
                    }
                    else
                    {
                        if (strTryFlagOrg == "1")
                            PubClass.GetOperLog("商品试用品", "商品[" + txtItemNo.Text.Trim() + "]商品试用品参数，修改为不启用", "U", txtItemNo.Text.Trim(), "t_bd_item_info", "后台数据库日志");
                    }
                    // The new sale flag is turned into a label for "0", "1" and "2". Any other
                    // value leaves the label empty, while the old value is always logged as its
                    // raw code.
                    if (ddlSaleFlag.SelectedValue.Trim() != strItemStatusOrg)
                    {
                        string strItemStatusNow = string.Empty;
                        if (ddlSaleFlag.SelectedValue.Trim() == "0")
                        {
                            strItemStatusNow = "正常";
                        }
                        else if (ddlSaleFlag.SelectedValue.Trim() == "1")
                        {
                            strItemStatusNow = "停售";
                        }
                        else if (ddlSaleFlag.SelectedValue.Trim() == "2")
                        {
                            strItemStatusNow = "淘汰";
                        }
                        string strCaption = "商品状态修改";
                        string strContent = "商品[" + txtItemNo.Text.Trim() + "]状态" + strItemStatusOrg + "，修改为" + strItemStatusNow;
                        PubClass.GetOperLog(strCaption, strContent, "U", txtItemNo.Text.Trim(), "t_bd_item_info", "后台数据库日志");
                    }

                    // Milk stage changes are logged with raw codes on both sides, without turning
                    // either into a label.
                    if (ddMilkStage.SelectedValue.Trim() != strMilkStageNoOrg)
                    {
                        string strMilkStageNoNow = ddMilkStage.SelectedValue;
                        string strCaption = "商品奶粉阶段属性修改";
                        string strContent = "商品[" + txtItemNo.Text.Trim() + "]状态" + strMilkStageNoOrg + "，修改为" + strMilkStageNoNow;
                        PubClass.GetOperLog(strCaption, strContent, "U", txtItemNo.Text.Trim(), "t_bd_item_info", "后台数据库日志");
                    }

                    // The new stock type is turned into a label for "B", "P" and "F", while the
                    // old type is logged as its raw code. For example, a change from "B" to "P"
                    // logs "B" and "批次".
                    if (ddlListStockType.SelectedValue.Trim() != strStatusItemtype)
                    {
                        string strItemStatus = string.Empty;
                        if (ddlListStockType.SelectedValue.Trim() == "B")
                        {
                            strItemStatus = "标准";
                        }
                        else if (ddlListStockType.SelectedValue.Trim() == "P")
                        {
                            strItemStatus = "批次";
                        }
                        else if (ddlListStockType.SelectedValue.Trim() == "F")
                        {
                            strItemStatus = "服装";
                        }
                        string strCaption = "库管标示修改";
                        string strContent = "商品[" + txtItemNo.Text.Trim() + "]状态" + strStatusItemtype + "，修改为" + strItemStatus;
                        PubClass.GetOperLog(strCaption, strContent, "U", txtItemNo.Text.Trim(), "t_bd_item_info", "后台数据库日志");
                    }

                    //会员营销提成计算标志
                    if (ckVipMarkPercentageCompute.Checked)
                    {
                        if (vip_mark_percentage == "0")
                        {
                          PubClass.GetOperLog("商品会员营销提成计算", "商品[" + txtItemNo.Text.Trim() + "]商品会员营销提成计算参数，修改为启用", "U", txtItemNo.Text.Trim(), "t_bd_item_info", "后台数据库日志");
                        }
                    }
                    else
                    {
                        if (vip_mark_percentage == "1")
                        {
                          PubClass.GetOperLog("商品会员营销提成计算", "商品[" + txtItemNo.Text.Trim() + "]商品会员营销提成计算参数，修改为不启用", "U", txtItemNo.Text.Trim(), "t_bd_item_info", "后台数据库日志");
                        }
                    }

                }

                //修改供应商约定价格日志
                string[] strSplit = strSupPriceModify.Split('。');
                // Splitting on the full-width stop leaves an empty trailing piece, which the blank
                // check skips. For example, two changes give three pieces, and only the first two
                // are logged.
                for (int i = 0; i < strSplit.Length; i++)
                {
                    if (strSplit[i].Trim() != "")
                    {
                        PubClass.GetOperLog("供应商价格修改", "商品[" + txtItemNo.Text.Trim() + "]修改供应商" + strSplit[i], "U", txtItemNo.Text.Trim(), "t_bd_supcust_item", "后台数据库日志");
                    }
                }
                // With item_price_Info "1", every price on the saved model is copied into a branch
                // price record and written by UpdateAllPrice. Each price that differs from the
                // stored row then gets its own log entry.
                if (PubClass.GetSystemValue("item_price_Info").Equals("1"))
                {
                    //同步更新按店商品报价
                    PCBranchPriceBll bll = new PCBranchPriceBll();
                    t_pc_branch_price modelPrice = new t_pc_branch_price();
                    modelPrice.item_no = model.item_no;
                    modelPrice.price = model.price;
                    modelPrice.base_price = model.base_price;
                    modelPrice.sale_price = model.sale_price;
                    modelPrice.scheme_price = model.scheme_price;
                    modelPrice.vip_price = model.vip_price;
                    modelPrice.vip_price2 = model.vip_price2;
                    modelPrice.vip_price3 = model.vip_price3;
                    modelPrice.vip_price4 = model.vip_price4;
                    modelPrice.vip_price5 = model.vip_price5;
                    modelPrice.base_price1 = model.base_price1;
                    modelPrice.base_price2 = model.base_price2;
                    modelPrice.base_price3 = model.base_price3;
                    modelPrice.base_price4 = model.base_price4;
                    modelPrice.base_price5 = model.base_price5;
                    modelPrice.base_price6 = model.base_price6;
                    modelPrice.base_price7 = model.base_price7;
                    modelPrice.base_price8 = model.base_price8;
                    bll.UpdateAllPrice(modelPrice);
                    // The comparison goes through Equals on decimal values, and decimal equality
                    // ignores trailing zeros, so 10 and 10.00 are not logged as a change.
                    if (!SIString.TryDec(dtBeModify.Rows[0]["price"]).Equals(modelPrice.price))
                    {
                        PubClass.GetOperLog("商品价格修改"
                            , string.Format("将进价从 {0} 调整为 {1} ", SIString.TryStr(dtBeModify.Rows[0]["price"]), modelPrice.price)
                            , "U", modelPrice.item_no, "t_bd_item_info", "后台数据库日志");
                    }
                    if (!SIString.TryDec(dtBeModify.Rows[0]["sale_price"]).Equals(modelPrice.sale_price))
                    {
                        PubClass.GetOperLog("商品价格修改"
                            , string.Format("将零售价从 {0} 调整为 {1} ", SIString.TryStr(dtBeModify.Rows[0]["sale_price"]), modelPrice.sale_price)
                            , "U", modelPrice.item_no, "t_bd_item_info", "后台数据库日志");
                    }
                    if (!SIString.TryDec(dtBeModify.Rows[0]["base_price"]).Equals(modelPrice.base_price))
                    {
                        PubClass.GetOperLog("商品价格修改"
                            , string.Format("将批发价从 {0} 调整为 {1} ", SIString.TryStr(dtBeModify.Rows[0]["base_price"]), modelPrice.base_price)
                            , "U", modelPrice.item_no, "t_bd_item_info", "后台数据库日志");
                    }
                    if (!SIString.TryDec(dtBeModify.Rows[0]["scheme_price"]).Equals(modelPrice.scheme_price))
                    {
                        PubClass.GetOperLog("商品价格修改"
                            , string.Format("将配送价从 {0} 调整为 {1} ", SIString.TryStr(dtBeModify.Rows[0]["scheme_price"]), modelPrice.scheme_price)
                            , "U", modelPrice.item_no, "t_bd_item_info", "后台数据库日志");
                    }
                    if (!SIString.TryDec(dtBeModify.Rows[0]["vip_price"]).Equals(modelPrice.vip_price))
                    {
                        PubClass.GetOperLog("商品价格修改"
                            , string.Format("将会员价从 {0} 调整为 {1} ", SIString.TryStr(dtBeModify.Rows[0]["vip_price"]), modelPrice.vip_price)
                            , "U", modelPrice.item_no, "t_bd_item_info", "后台数据库日志");
                    }
                    if (!SIString.TryDec(dtBeModify.Rows[0]["vip_price2"]).Equals(modelPrice.vip_price2))
                    {
                        PubClass.GetOperLog("商品价格修改"
                            , string.Format("将会员价2从 {0} 调整为 {1} ", SIString.TryStr(dtBeModify.Rows[0]["vip_price2"]), modelPrice.vip_price2)
                            , "U", modelPrice.item_no, "t_bd_item_info", "后台数据库日志");
                    }
                    if (!SIString.TryDec(dtBeModify.Rows[0]["vip_price3"]).Equals(modelPrice.vip_price3))
                    {
                        PubClass.GetOperLog("商品价格修改"
                            , string.Format("将会员价3从 {0} 调整为 {1} ", SIString.TryStr(dtBeModify.Rows[0]["vip_price3"]), modelPrice.vip_price3)
                            , "U", modelPrice.item_no, "t_bd_item_info", "后台数据库日志");
                    }
                    if (!SIString.TryDec(dtBeModify.Rows[0]["vip_price4"]).Equals(modelPrice.vip_price4))
                    {
                        PubClass.GetOperLog("商品价格修改"
                            , string.Format("将会员价4从 {0} 调整为 {1} ", SIString.TryStr(dtBeModify.Rows[0]["vip_price4"]), modelPrice.vip_price4)
                            , "U", modelPrice.item_no, "t_bd_item_info", "后台数据库日志");
                    }
                    if (!SIString.TryDec(dtBeModify.Rows[0]["vip_price5"]).Equals(modelPrice.vip_price5))
                    {
                        PubClass.GetOperLog("商品价格修改"
                            , string.Format("将会员价5从 {0} 调整为 {1} ", SIString.TryStr(dtBeModify.Rows[0]["vip_price5"]), modelPrice.vip_price5)
                            , "U", modelPrice.item_no, "t_bd_item_info", "后台数据库日志");
                    }
                    if (!SIString.TryDec(dtBeModify.Rows[0]["base_price1"]).Equals(modelPrice.base_price1))
                    {
                        PubClass.GetOperLog("商品价格修改"
                            , string.Format("将批发价1从 {0} 调整为 {1} ", SIString.TryStr(dtBeModify.Rows[0]["base_price1"]), modelPrice.base_price1)
                            , "U", modelPrice.item_no, "t_bd_item_info", "后台数据库日志");
                    }
                    if (!SIString.TryDec(dtBeModify.Rows[0]["base_price2"]).Equals(modelPrice.base_price2))
                    {
                        PubClass.GetOperLog("商品价格修改"
                            , string.Format("将批发价2从 {0} 调整为 {1} ", SIString.TryStr(dtBeModify.Rows[0]["base_price2"]), modelPrice.base_price2)
                            , "U", modelPrice.item_no, "t_bd_item_info", "后台数据库日志");
                    }
                    if (!SIString.TryDec(dtBeModify.Rows[0]["base_price3"]).Equals(modelPrice.base_price3))
                    {
                        PubClass.GetOperLog("商品价格修改"
                            , string.Format("将批发价3从 {0} 调整为 {1} ", SIString.TryStr(dtBeModify.Rows[0]["base_price3"]), modelPrice.base_price3)
                            , "U", modelPrice.item_no, "t_bd_item_info", "后台数据库日志");
                    }
                    if (!SIString.TryDec(dtBeModify.Rows[0]["base_price4"]).Equals(modelPrice.base_price4))
                    {
                        PubClass.GetOperLog("商品价格修改"
                            , string.Format("将批发价4从 {0} 调整为 {1} ", SIString.TryStr(dtBeModify.Rows[0]["base_price4"]), modelPrice.base_price4)
                            , "U", modelPrice.item_no, "t_bd_item_info", "后台数据库日志");
                    }
                    if (!SIString.TryDec(dtBeModify.Rows[0]["base_price5"]).Equals(modelPrice.base_price5))
                    {
                        PubClass.GetOperLog("商品价格修改"
                            , string.Format("将批发价5从 {0} 调整为 {1} ", SIString.TryStr(dtBeModify.Rows[0]["base_price5"]), modelPrice.base_price5)
                            , "U", modelPrice.item_no, "t_bd_item_info", "后台数据库日志");
                    }
                    if (!SIString.TryDec(dtBeModify.Rows[0]["base_price6"]).Equals(modelPrice.base_price6))
                    {
                        PubClass.GetOperLog("商品价格修改"
                            , string.Format("将批发价6从 {0} 调整为 {1} ", SIString.TryStr(dtBeModify.Rows[0]["base_price6"]), modelPrice.base_price6)
                            , "U", modelPrice.item_no, "t_bd_item_info", "后台数据库日志");
                    }
                    if (!SIString.TryDec(dtBeModify.Rows[0]["base_price7"]).Equals(modelPrice.base_price7))
                    {
                        PubClass.GetOperLog("商品价格修改"
                            , string.Format("将批发价7从 {0} 调整为 {1} ", SIString.TryStr(dtBeModify.Rows[0]["base_price7"]), modelPrice.base_price7)
                            , "U", modelPrice.item_no, "t_bd_item_info", "后台数据库日志");
                    }
                    if (!SIString.TryDec(dtBeModify.Rows[0]["base_price8"]).Equals(modelPrice.base_price8))
                    {
                        PubClass.GetOperLog("商品价格修改"
                            , string.Format("将批发价8从 {0} 调整为 {1} ", SIString.TryStr(dtBeModify.Rows[0]["base_price8"]), modelPrice.base_price8)
                            , "U", modelPrice.item_no, "t_bd_item_info", "后台数据库日志");
                    }
                }
                #endregion end

                // The branch list is rebound only on the update path; the insert path does not
                // call it.
                BindBranchList(txtItemNo.Text.ToString());
            }
            //新增记录
            else
            {
                // A new item number is stored in upper case, and ExistItem checks it again on the
                // server side before inserting. Codes 1, 2 and 3 mean the number already exists in
                // the item file, among extra barcodes, or in new-item applications. Any other
                // non-zero code stops the save without a message, but still moves focus to the
                // item number.
                model.item_no = model.item_no.ToUpper();
                //后台检查商品货号是否重复
                int resultExistItem = _objItemInfoBll.ExistItem(model.item_no);
                if (resultExistItem != 0)
                {
                    if (resultExistItem == 1)
                    {
                        Alert("该货号在商品档案中已经存在，请重新输入或进行自采申请处理！", this.Page);
                    }
                    else if (resultExistItem == 2)
                    {
                        Alert("该货号在附加条码中已经存在，请重新输入或进行自采申请处理！", this.Page);
                    }
                    else if (resultExistItem == 3)
                    {
                        Alert("该货号在新品申请单中已经存在，请重新输入或进行自采申请处理！", this.Page);
                    }
                    txtItemNo.Focus();
                    return;
                }            
                // InsertItem receives the model and the trimmed item-number box. The model number
                // was upper-cased above, but the box text is passed as typed.
                _objItemInfoBll.InsertItem(model,txtItemNo.Text.Trim());

                #region 同步商品信息到云平台

                // The online-shop push here builds the same payload and takes the same endpoint
                // choice as the update path. A failure only shows an alert, and the inserted item
                // is kept.
                if (this.cbxuploadwxshop.Checked)
                {

                    var shopid = EVMETOR.ISHOP4.BLL.CommonBLL.GetSystemValue("wx_shopid");
                    var isTest = "true".Equals(EVMETOR.ISHOP4.BLL.CommonBLL.GetSystemValue("member_code_test", "false"));
                    string url = string.Empty;
                    if (isTest)
                        url = "https://cloud-test.example/OperAtion/C?operation=PushItemInfo&shopid=" + shopid;
                    else
                        url = "https://cloud.example/OperAtion/C?operation=PushItemInfo&shopid=" + shopid;


                    wxshop_item_info model2 = new wxshop_item_info();
                    model2.item_no = this.model.item_no;
                    model2.item_name = this.model.item_name;
                    model2.item_oldprice = this.model.sale_price;
                    model2.item_price = this.model.sale_price;
                    model2.item_mprice = this.model.vip_price;
                    model2.brandno = this.model.item_brand;
                    model2.branch_no = "0000";
                    model2.item_spec = this.model.item_size;
                    model2.item_subno = this.model.item_subno;
                    model2.item_unit = this.model.unit_no;
                    model2.overitemtype = "0";
                    model2.type_no = this.model.item_clsno;
                    model2.type_name = "";
                    
                    var json = Newtonsoft.Json.JsonConvert.SerializeObject(model2);

                    var res = this.RequestToOnline(url, null, "POST", "application/json", json, 2000);
                    if (res != "ok")
                    {
                        Alert("同步微商城失败，请稍微重试,原因：" + res, this.Page);
                    }
                }

                #endregion


            }

            if ((model) != null)
            {
                // Custom codes 7 to 9 are registered as base codes "S7" to "S9" when their box is
                // visible and the model value is not blank or whitespace.
                if (txtProCode7.Visible && !String.IsNullOrWhiteSpace((model).pro_code7))
                    _objBaseCodeBll.GenerateBaseCode("S7", (model).pro_code7);
                if (txtProCode8.Visible && !String.IsNullOrWhiteSpace((model).pro_code8))
                    _objBaseCodeBll.GenerateBaseCode("S8", (model).pro_code8);
                if (txtProCode9.Visible && !String.IsNullOrWhiteSpace((model).pro_code9))
                    _objBaseCodeBll.GenerateBaseCode("S9", (model).pro_code9);
            }

            //终端所有组合绑定商品状态定义与商品状态一致.商品为组合商品勾选了组合自动修改状态
            string Mark_Item_No = txtItemNo.Text.Trim();
            if (!string.IsNullOrEmpty(model.combine_sta) && model.combine_sta == "4")//品牌组合状态：0：链接错误；1：正常；2：停止；3：已作废；4：混售的商品(没有对应品牌组合，是指和品牌组合绑定的那个商品)
            {
                // For a combine_sta "4" item, a sale flag other than "0" is passed to
                // UpdateCombineItemSaleFlag for the login branch with role "1". Stock types "B"
                // and "P" are then copied to the combined items, while "F" is not.
                string sale_flag_new = ddlSaleFlag.SelectedValue.Trim();
                string branch_no_new = GVar.LoginBranchNo.Trim();
                if (sale_flag_new != "0")//修改头商品的一个策略，若修改商品状态为非正常，则所有分店的组合商品的状态修改为停止(2)，否则状态不变
                {
                    EVMETOR.ISHOP4.BLL.ItemOutBll itemOutBll = new EVMETOR.ISHOP4.BLL.ItemOutBll();
                    itemOutBll.UpdateCombineItemSaleFlag(branch_no_new,Mark_Item_No, sale_flag_new, "1");//第四个参数 1：头  2：成分
                }
                string ListStockType = ddlListStockType.SelectedValue;
                if (ListStockType == "B" || ListStockType == "P")//如果是标准和批次才更新商品库管属性
                {
                    
                    _objItemInfoBll.UpdateStockTypForComb4(Mark_Item_No, ListStockType);//更新组合商品库管属性
                }
            }

            #region 判断如果没有启用根据门店价格保存设置价格功能(废除设置价格参数:item_price_Info)，只在商品档案保存商品价格，表t_pc_branch_price中无价格

            // Unless item_price_Info is "1", the price, sale price, wholesale, member, scheme and
            // margin boxes are disabled after saving. Prices then cannot be edited on this form
            // once the item has been saved.
            if (!PubClass.GetSystemValue("item_price_Info").Equals("1"))
            {
                txtPrice.Enabled = false;
                txtSalePrice.Enabled = false;
                txtBasePrice.Enabled = false;
                txtVipPrice.Enabled = false;
                txtSchemePrice.Enabled = false;
                txtMlRate.Enabled = false;
            }

            #endregion end

            // Once saved, the item number is locked and the auxiliary-attribute and supplier tabs
            // become available, which holds for both the insert and update paths.
            txtItemNo.Enabled = false;
            btn1AuxiliaryAttributes.Enabled = true;
            btn1Supcust.Enabled = true;

            // The supplier grid is rebound and dtSupStar reset on both paths, so a second save
            // compares supplier prices against the stored state.
            BindSupList(txtItemNo.Text.Trim());
            dtSupStar = gvSupList.DtSource;
            //保存按钮不为空时点击新增再点击保存按钮为新增保存
            if (hidBtnState.Value == "" && strTitle == "新增商品" && cbxAdd.Checked)
            {
                ScriptManager.RegisterClientScriptBlock(this, GetType(), "popscript", "<script>alert('保存成功!');</script>", false);
                if (cbxAdd2.Checked && (txtItemNo.Text.Trim() != ""))
                {
                    CopyAdd();
                    txtItemNo.Focus();
                    cbxAdd.Enabled = true;
                    strTitle = "新增商品";
                }
                else
                {
                    AddNewToControl();
                }
                return;
            }
            // "add" runs the insert handler and then alerts, while "copy" alerts first and then
            // runs the copy handler. "close" closes with no alert. The default stores the item
            // number in hidItem, so the next save on this page takes the update path.
            switch (hidBtnState.Value)
            {
                case "add":
                    btnInsert_Click(sender, e);
                    ScriptManager.RegisterClientScriptBlock(this, GetType(), "popscript", "<script>alert('保存成功!');</script>", false);
                    txtItemNo.Focus();
                    break;
                case "copy":
                    ScriptManager.RegisterClientScriptBlock(this, GetType(), "popscript", "<script>alert('保存成功!');</script>", false);
                    btnCopy_Click(sender, e);
                    txtItemNo.Focus();
                    break;
                case "close":
                    btnClose_Click(sender, e);
                    break;
                default:
                    hidItem.Value = txtItemNo.Text.Trim();
                    ScriptManager.RegisterClientScriptBlock(this, GetType(), "popscript", "<script>alert('保存成功!');</script>", false);
                    break;
            }
            HisSave.Value = "0";
            //来自批次转标准，并且case为close,将tSC标示修改为B,更新该商品该日期下品牌为SC的部分，将其完全转为B
            if (!string.IsNullOrEmpty(beModel_List_Stock_Type) && beModel_List_Stock_Type.Equals("P") && model.stock_type.Equals("B") && PubClass.GetSystemValue("item_batch2base").Equals("1"))
            {
                convertStockTypeFromBatchToBase(model);
                beModel_List_Stock_Type = string.Empty;
            }
        }
        catch (Exception exp)
        {
            // The exception message is JavaScript-encoded so that quotes or line breaks in it
            // cannot break the alert script.
            ScriptManager.RegisterClientScriptBlock(this, GetType(), "popscript0", "<script>alert('保存失败!" + HttpUtility.JavaScriptStringEncode(exp.Message) + "');</script>", false);
        }

    }
}
