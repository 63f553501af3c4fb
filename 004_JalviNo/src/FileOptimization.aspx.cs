/*
 * Checks master data for items, categories, brands, suppliers, clients and combination items
 * against field rules, repairs some of the problems, and exports the findings to Excel.
 * btnCheck_Click runs one validation loop for each ticked checkbox, rd0 to rd5. Each loop writes
 * every broken rule as a code, name and message row into a table kept in ViewState under a
 * per-category key. btnYH_Click and btnAbnormal_Click read those tables back, so a check must run
 * first. Repairs choose their action by the exact message text, so that text must match the
 * check's wording. ConvertTo and CreateItem turn reloaded rows into the model objects that the
 * repairs edit and save.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Text.RegularExpressions;
using EVMETOR.Common;
using EVMETOR.ISHOP4.BLL;
using EVMETOR.ISHOP4.MODEL;
public partial class ProCode_Adm_FileOptimization : BasePage
{
    /// <summary>
    /// Runs on every request, postbacks included. It adds a client-side onclick to btnCheck that
    /// sets lbDesc's text to a searching message before the postback is sent, so the user sees
    /// progress while the check runs. lbDesc.ClientID is used instead of the server ID because the
    /// rendered element id can carry container prefixes.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        btnCheck.Attributes.Add("onclick", "$('#" + lbDesc.ClientID + "').text('正在检索......');");
    }

    /// <summary>
    /// Runs the checks for every ticked category. Any combination of rd0 to rd5 can be ticked, and
    /// each section builds its own result table independently. Each section raises its num counter
    /// once per record, however many rule rows that record adds, so the summary counts abnormal
    /// records rather than problem rows.
    /// </summary>
    protected void btnCheck_Click(object sender, EventArgs e)
    {
        // All six summaries and stored tables are reset before checking. A category left unticked
        // in this run therefore has no table afterwards, and its repair or export button shows the
        // please-search-first alert instead of acting on earlier results.
        lbItemNo.Text = ""; ViewState["ItemTable"] = null;
        lbClase.Text = ""; ViewState["ClassTable"] = null;
        lbBrand.Text = ""; ViewState["BrandTable"] = null;
        lbSupper.Text = ""; ViewState["SupperTable"] = null;
        lbClient.Text = ""; ViewState["ClientTable"] = null;
        lbCombina.Text = ""; ViewState["CombinaTable"] = null;

        // These business-layer objects are created once and shared by all sections; supcust, for
        // instance, serves the item, supplier, client and combination checks.
        BDItemInfoBll item = new BDItemInfoBll();
        BDSupcustItemBll suppitem = new BDSupcustItemBll();
        BDItemClsBll itemcls = new BDItemClsBll();
        BDItemBrandBll itembrand = new BDItemBrandBll();
        BDSupcustInfoBll supcust = new BDSupcustInfoBll();
        BDAppitemInfoBll Appitem = new BDAppitemInfoBll();
        // Read once per click; the item section tests it when choosing how to check mixed-sale
        // component items.
        string VersionType = PubClass.GetSystemValue("TradeVersions").Trim();
        if (rd0.Checked)
        {
            // Result table layout used by all six sections: code, name, message. The repair and
            // export handlers read the columns by index 0, 1 and 2, so the column order must not
            // change.
            DataTable dt = new DataTable();
            dt.Columns.Add("编码", System.Type.GetType("System.String"));
            dt.Columns.Add("名称", System.Type.GetType("System.String"));
            dt.Columns.Add("异常", System.Type.GetType("System.String"));
            // Loads the items visible under the current data-grant settings. The repair handler
            // makes the same call with a quoted code list in the fourth argument; here both filter
            // arguments are empty.
            DataTable dtitem = item.GetItemInfoList(GVar.DataGrantType, GVar.ItemClsDataGrant, GVar.ItemBrandDataGrant, "", "");
            int num = 0;
            foreach (DataRow dr in dtitem.Rows)
            {
                bool error = false;
                // A missing item number leaves column 0 as DBNull and stops every further check
                // for this row, because the rest sits in the else branch. The repair handler skips
                // rows whose code is empty.
                if (dr["item_no"] == null || dr["item_no"].ToString().Trim() == "")
                {
                    DataRow dr1 = dt.NewRow(); dr1[1] = dr["item_name"].ToString();
                    dr1[2] = "商品货号为空";
                    dt.Rows.Add(dr1); error = true;
                }
                else
                {
                    // The 40-character limit is measured after trimming. An over-long number skips
                    // the character and additional-barcode checks below, which live in the else
                    // branch.
                    if (dr["item_no"].ToString().Trim().Length > 40) //商品货号约定最大40位
                    {
                        DataRow dr2 = dt.NewRow();
                        dr2[0] = dr["item_no"].ToString();
                        dr2[1] = dr["item_name"].ToString();
                        dr2[2] = "商品货号过长";
                        dt.Rows.Add(dr2); error = true;
                    }
                    else
                    {
                        // The whitespace test runs on the untrimmed value, so an item number such
                        // as 'AB12 ' passes the trimmed length check but is reported here for its
                        // trailing space.
                        Regex regblank = new Regex(@"[\s]+");
                        if (regblank.IsMatch(dr["item_no"].ToString()))
                        {
                            DataRow dr3 = dt.NewRow();
                            dr3[0] = dr["item_no"].ToString();
                            dr3[1] = dr["item_name"].ToString();
                            dr3[2] = "商品货号存在空格";
                            dt.Rows.Add(dr3); error = true;
                        }
                        else
                        {
                            // Reached when no whitespace was found. It accepts ASCII letters,
                            // digits, '/' and '-', so 'A-01/2' passes, while 'A_01' or a number
                            // containing Chinese characters is reported.
                            regblank = new Regex(@"^[A-Za-z0-9/-]+$");
                            if (!regblank.IsMatch(dr["item_no"].ToString()))
                            {
                                DataRow dr4 = dt.NewRow();
                                dr4[0] = dr["item_no"].ToString();
                                dr4[1] = dr["item_name"].ToString();
                                dr4[2] = "商品货号只可输入大小写字母、数字和中横线";
                                dt.Rows.Add(dr4); error = true;
                            }
                        }
                        // Runs whatever the format checks decided, so one number can be reported
                        // both for bad characters and for matching an existing additional barcode.
                        if (item.ExistsBarCode(dr["item_no"].ToString()))
                        {
                            DataRow dr5 = dt.NewRow();
                            dr5[0] = dr["item_no"].ToString();
                            dr5[1] = dr["item_name"].ToString();
                            dr5[2] = "该货号存在相同的附加条码，请重新录入！"; dt.Rows.Add(dr5); error = true;
                        }
                    }
                    // The name, category, subcode, brand, spec, supplier, price, combination and
                    // branch-price rules run only when the item number itself passed. Each rule
                    // below is independent, so one item can add many rows while num still rises by
                    // one.
                    if (!error)  //检查[货号、品名、类别]是否重复
                    {
                        // An empty name leaves column 1 empty and skips the length and
                        // duplicate-name tests.
                        if (dr["item_name"] == null || dr["item_name"].ToString().Trim() == "")
                        {
                            DataRow dr6 = dt.NewRow(); dr6[0] = dr["item_no"].ToString();
                            dr6[2] = "商品品名为空";
                            dt.Rows.Add(dr6); error = true;
                        }
                        else
                        {
                            // The 60-character limit uses the trimmed name; the repair handler
                            // shortens such names to their first 60 characters.
                            if (dr["item_name"].ToString().Trim().Length > 60)//商品品名约定最大60位
                            {
                                DataRow dr7 = dt.NewRow();
                                dr7[0] = dr["item_no"].ToString();
                                dr7[1] = dr["item_name"].ToString();
                                dr7[2] = "商品品名过长";
                                dt.Rows.Add(dr7); error = true;
                            }
                            else if (PubClass.GetSystemValue("bd_repeat_itemname") != "1")
                            {
                                // Runs when the bd_repeat_itemname setting is anything but '1'.
                                // ItemExist receives the name plus '3&' followed by the item
                                // number; the subcode check below calls it with '4&' and the
                                // subcode instead.
                                bool existsitem = false;
                                existsitem = item.ItemExist(dr["item_name"].ToString(), "3&" + dr["item_no"].ToString());
                                if (existsitem)
                                {
                                    DataRow dr8 = dt.NewRow();
                                    dr8[0] = dr["item_no"].ToString();
                                    dr8[1] = dr["item_name"].ToString();
                                    dr8[2] = "商品名称已经存在,请在[基本档案]->[商品设置]中修改设置或者重新输入商品名称！";
                                    dt.Rows.Add(dr8); error = true;
                                }
                            }
                        }
                        // Category checks cover an empty code, a non-leaf code when leaf-only is
                        // on, and a code with no matching category. The repair handles the empty
                        // and not-found messages the same way, using the default category from the
                        // item setup.
                        if (dr["item_clsno"] == null || dr["item_clsno"].ToString().Trim() == "")
                        {
                            DataRow dr9 = dt.NewRow();
                            dr9[0] = dr["item_no"].ToString();
                            dr9[1] = dr["item_name"].ToString();
                            dr9[2] = "商品类别编码为空";
                            dt.Rows.Add(dr9); error = true;
                        }
                        else
                        {
                            // With item_cls_end set to '1', a code is reported when its trimmed
                            // length is at most the GetClslong value minus 2. If GetClslong
                            // returns 6, the code '0102' (length 4) is reported and '010203'
                            // passes.
                            if (PubClass.GetSystemValue("item_cls_end").Trim().Equals("1"))
                            {
                                string strlevel = PubClass.GetSystemValue("item_cls_level").Trim();
                                int cls_level = 0;
                                int level = 0;
                                int.TryParse(strlevel, out level);
                                cls_level = item.GetClslong(dr["item_clsno"].ToString().Trim());
                                if (dr["item_clsno"].ToString().Trim().Length <= (cls_level - 2))
                                {
                                    DataRow dr9 = dt.NewRow(); dr9[0] = dr["item_no"].ToString();
                                    dr9[1] = dr["item_name"].ToString();
                                    dr9[2] = "系统设置了只能选择末级类别编码";
                                    dt.Rows.Add(dr9); error = true;
                                }
                            }
                            // Runs even after a leaf-level failure, so one code can add two rows.
                            // A null result or zero rows counts as a missing category.
                            DataTable dtExist = itemcls.Select(dr["item_clsno"].ToString().Trim());
                            if (dtExist == null || dtExist.Rows.Count == 0)
                            {
                                DataRow dr10 = dt.NewRow();
                                dr10[0] = dr["item_no"].ToString();
                                dr10[1] = dr["item_name"].ToString();
                                dr10[2] = "商品类别不存在";
                                dt.Rows.Add(dr10); error = true;
                            }
                        }
                        // An empty subcode is reported unless bi_sub_have_set is '1'. The repair
                        // fills it from the first 30 characters of the item number.
                        if (dr["item_subno"] == null || dr["item_subno"].ToString().Trim() == "")
                        {
                            if (PubClass.GetSystemValue("bi_sub_have_set") != "1")
                            {
                                DataRow dr9 = dt.NewRow();
                                dr9[0] = dr["item_no"].ToString();
                                dr9[1] = dr["item_name"].ToString();
                                dr9[2] = "商品自编码为空";
                                dt.Rows.Add(dr9); error = true;
                            }
                        }
                        else if (dr["item_subno"].ToString().Length > 30)//商品自编码约定最大30位
                        {
                            DataRow dr2 = dt.NewRow();
                            dr2[0] = dr["item_no"].ToString();
                            dr2[1] = dr["item_name"].ToString();
                            dr2[2] = "商品自编码过长";
                            dt.Rows.Add(dr2); error = true;
                        }
                        else
                        {
                            // The duplicate-subcode search runs unless bi_code_repeatabili is '1'.
                            if (PubClass.GetSystemValue("bi_code_repeatabili") != "1")
                            {
                                bool existssubno = false;
                                existssubno = item.ItemExist(dr["item_subno"].ToString(), "4&" + dr["item_no"].ToString());
                                if (existssubno)
                                {
                                    DataRow dr8 = dt.NewRow();
                                    dr8[0] = dr["item_no"].ToString();
                                    dr8[1] = dr["item_name"].ToString();
                                    dr8[2] = "商品自编码已经存在,请在[基本档案]->[商品设置]中修改设置或者重新输入商品自编码";
                                    dt.Rows.Add(dr8); error = true;
                                }
                            }
                            // QueryItemInfo with 'old' is checked whatever the duplicate setting.
                            // A true result is reported as the subcode equalling another item's
                            // number, and the repair replaces the subcode with the item number cut
                            // to 30 characters.
                            string item_no = dr["item_no"].ToString();
                            string item_subno = dr["item_subno"].ToString();
                            bool existssubno1 = false;
                            existssubno1 = item.QueryItemInfo(item_no, item_subno, "old");
                            if (existssubno1 == true)
                            {
                                DataRow dr8 = dt.NewRow();
                                dr8[0] = dr["item_no"].ToString();
                                dr8[1] = dr["item_name"].ToString();
                                dr8[2] = "自编码与档案中其他商品的货号相同";
                                dt.Rows.Add(dr8); error = true;
                            }
                        }
                        // An empty brand code and an unknown brand produce separate messages. The
                        // repair treats both alike and uses the setup's default brand.
                        if (dr["item_brand"] == null || dr["item_brand"].ToString().Trim() == "")
                        {
                            DataRow dr11 = dt.NewRow();
                            dr11[0] = dr["item_no"].ToString();
                            dr11[1] = dr["item_name"].ToString();
                            dr11[2] = "商品品牌编码为空";
                            dt.Rows.Add(dr11); error = true;
                        }
                        else if (!itembrand.Exists(dr["item_brand"].ToString().Trim()))
                        {
                            DataRow dr12 = dt.NewRow();
                            dr12[0] = dr["item_no"].ToString();
                            dr12[1] = dr["item_name"].ToString();
                            dr12[2] = "输入的品牌不存在";
                            dt.Rows.Add(dr12); error = true;
                        }
                        // purchase_spec must be present, and TryDec must give a value above zero.
                        // '0' and '-2' are both reported with the cannot-be-0 message.
                        if (dr["purchase_spec"] == null || dr["purchase_spec"].ToString().Trim() == "")
                        {
                            DataRow dr13 = dt.NewRow();
                            dr13[0] = dr["item_no"].ToString();
                            dr13[1] = dr["item_name"].ToString();
                            dr13[2] = "进货规格为空";
                            dt.Rows.Add(dr13); error = true;
                        }
                        else if (SIString.TryDec(dr["purchase_spec"].ToString().Trim(), 0) <= 0)
                        {
                            DataRow dr111 = dt.NewRow(); dr111[0] = dr["item_no"].ToString();
                            dr111[1] = dr["item_name"].ToString();
                            dr111[2] = "进货规格不能为0";
                            dt.Rows.Add(dr111); error = true;
                        }
                        // Supplier rules cover an empty code, a zero rate for the two rate-based
                        // supply modes, and a supplier that is missing or outside the user's
                        // grant.
                        if (dr["main_supcust"] == null || dr["main_supcust"].ToString().Trim() == "")
                        {
                            DataRow dr5 = dt.NewRow(); dr5[0] = dr["item_no"].ToString();
                            dr5[1] = dr["item_name"].ToString();
                            dr5[2] = "供应商为空";
                            dt.Rows.Add(dr5); error = true;
                        }
                        else
                        {
                            // selSupFlag2 returns text of the form mode#rate. '联营#0' gives mode
                            // '联营' and rate 0, so a row is added. '联营#' also counts as 0 through
                            // the empty-string substitution, while '联营#0.15' passes. A flag with
                            // no '#', or any mode other than the two cases, adds nothing.
                            string supFlag = suppitem.selSupFlag2(dr["main_supcust"].ToString());
                            if (supFlag != "")
                            {
                                if (supFlag.Split('#').Length > 1)
                                {
                                    string supflag;
                                    supflag = supFlag.Split('#')[0].ToString();
                                    switch (supflag)
                                    {
                                        case "联营": if (Convert.ToDecimal(string.IsNullOrEmpty(supFlag.Split('#')[1]) ? "0" : supFlag.Split('#')[1]) == 0)
                                            {
                                                DataRow dr6 = dt.NewRow();
                                                dr6[0] = dr["item_no"].ToString(); dr6[1] = dr["item_name"].ToString();
                                                dr6[2] = "联营的商品,扣率等于0";
                                                dt.Rows.Add(dr6); error = true;
                                            }
                                            break;
                                        case "扣率代销": if (Convert.ToDecimal(string.IsNullOrEmpty(supFlag.Split('#')[1]) ? "0" : supFlag.Split('#')[1]) == 0)
                                            {
                                                DataRow dr7 = dt.NewRow(); dr7[0] = dr["item_no"].ToString();
                                                dr7[1] = dr["item_name"].ToString();
                                                dr7[2] = "扣率代销的商品,扣率等于0";
                                                dt.Rows.Add(dr7); error = true;
                                            }
                                            break;
                                    }
                                }
                            }
                            // The branch-scoped existence check runs when the main supplier stored
                            // for the item (GetItemNoMainSup) differs from this row's
                            // main_supcust. When the two are equal, the grant lookup is skipped
                            // and no row is added.
                            if (item.GetItemNoMainSup(dr["item_no"].ToString().Trim()) != dr["main_supcust"].ToString().Trim())
                            {
                                // Builds the filter dictionary for ExistsByBranch.
                                // GetDataGrantConditions fills the grant entries first, and the
                                // login context is added after. Dictionary.Add throws on an
                                // existing key, so GetDataGrantConditions must not have set any of
                                // these six keys.
                                Dictionary<string, string> dicsup = new Dictionary<string, string>();
                                GetDataGrantConditions(ref dicsup);
                                dicsup.Add("LoginBranchNo", GVar.LoginBranchNo);
                                dicsup.Add("OperId", GVar.OperId);
                                dicsup.Add("IsAreaOper", GVar.IsAreaOper.ToString());
                                dicsup.Add("IsBranchLeague", GVar.IsBranchLeague.ToString());
                                dicsup.Add("BranchHeader", GVar.BranchHeader);
                                dicsup.Add("TradeType", GVar.TradeType);
                                // 'S' is the record type passed here, the same one the supplier
                                // duplicate check uses; the client section uses 'C'.
                                if (!supcust.ExistsByBranch(dr["main_supcust"].ToString().Trim(), "S", dicsup))
                                {
                                    DataRow dr14 = dt.NewRow(); dr14[0] = dr["item_no"].ToString();
                                    dr14[1] = dr["item_name"].ToString();
                                    dr14[2] = "输入的供应商不存在或没有权限";
                                    dt.Rows.Add(dr14); error = true;
                                }
                            }
                        }
                        // Equal prices pass; a sale price of 10 with a minimum of 12 is reported.
                        if (SIString.TryDec(dr["sale_price"], 0) < SIString.TryDec(dr["sale_min_price"], 0))
                        {
                            DataRow dr15 = dt.NewRow(); dr15[0] = dr["item_no"].ToString();
                            dr15[1] = dr["item_name"].ToString();
                            dr15[2] = "最低售价不能大于零售价";
                            dt.Rows.Add(dr15); error = true;
                        }
                        // Unless bi_inprc_saleprc is '0', a sale price below the purchase price in
                        // column price is reported, for example price 8 with sale price 7.5. Equal
                        // values pass.
                        if ((PubClass.GetSystemValue("bi_inprc_saleprc") != "0") && (SIString.TryDec(dr["sale_price"], 0) < SIString.TryDec(dr["price"], 0)))
                        {
                            DataRow dr16 = dt.NewRow(); dr16[0] = dr["item_no"].ToString();
                            dr16[1] = dr["item_name"].ToString(); dr16[2] = "零售价必须大于或等于进价";
                            dt.Rows.Add(dr16); error = true;
                        }

                        // A non-empty result from itemCombExists marks the item as a component of
                        // a mixed-sale item. Such components must be ordinary items (combine_sta
                        // '0') with standard stock (stock_type 'B'). Both VersionType branches
                        // apply these same two rules.
                        if (VersionType == "A")
                        {
                            string itemCombExists = new BDItemElementBll().itemCombExists(dr["item_no"].ToString().Trim());
                            if (itemCombExists.Length > 0)
                            {
                                // The DataRow indexer yields DBNull rather than null for an empty
                                // column, and DBNull converts to an empty string. A missing
                                // combine_sta or stock_type therefore fails these comparisons and
                                // is reported.
                                if ((dr["combine_sta"] ?? "").ToString().Trim() != "0")
                                {
                                    DataRow dr17 = dt.NewRow();
                                    dr17[0] = dr["item_no"].ToString();
                                    dr17[1] = dr["item_name"].ToString();
                                    dr17[2] = "混售商品的成分商品的商品类型必须为普通商品";
                                    dt.Rows.Add(dr17); error = true;
                                }
                                if ((dr["stock_type"] ?? "").ToString().Trim() != "B")
                                {
                                    DataRow dr17 = dt.NewRow();
                                    dr17[0] = dr["item_no"].ToString();
                                    dr17[1] = dr["item_name"].ToString();
                                    dr17[2] = "混售商品的成分商品的库存方式必须为标准";
                                    dt.Rows.Add(dr17); error = true;
                                }
                            }
                        }
                        else
                        {
                            string itemCombExists = new BDItemElementBll().itemCombExists(dr["item_no"].ToString().Trim());
                            if (itemCombExists.Length > 0)
                            {
                                if ((dr["combine_sta"] ?? "").ToString().Trim() != "0")
                                {
                                    DataRow dr18 = dt.NewRow();
                                    dr18[0] = dr["item_no"].ToString();
                                    dr18[1] = dr["item_name"].ToString();
                                    dr18[2] = "混售商品的成分商品的商品类型必须为普通商品";
                                    dt.Rows.Add(dr18); error = true;
                                }
                                if ((dr["stock_type"] ?? "").ToString().Trim() != "B")
                                {
                                    DataRow dr18 = dt.NewRow();
                                    dr18[0] = dr["item_no"].ToString();
                                    dr18[1] = dr["item_name"].ToString();
                                    dr18[2] = "混售商品的成分商品的库存方式必须为标准";
                                    dt.Rows.Add(dr18); error = true;
                                }
                            }
                        }
                        // Batch stock (stock_type 'P') is refused for combine_sta '1' and 'P'. The
                        // message is the auto-processing one when combine_sta is exactly 'P', and
                        // the bundle one otherwise. The repair switches both to standard stock
                        // 'B'.
                        if ((dr["combine_sta"] ?? "").ToString().Trim() == "1" || (dr["combine_sta"] ?? "").ToString().Trim() == "P")
                        {
                            if ((dr["stock_type"] ?? "").ToString().Trim() == "P")
                            {
                                DataRow dr6 = dt.NewRow();
                                dr6[0] = dr["item_no"].ToString();
                                dr6[1] = dr["item_name"].ToString();
                                string str = "捆绑商品不允许使用批次库管";
                                if (dr["combine_sta"].ToString() == "P")
                                {
                                    str = "自动加工商品不允许使用批次库管";
                                }
                                dr6[2] = str; dt.Rows.Add(dr6); error = true;
                            }
                        }
                        // Items with combine_sta '4' must manage stock, so item_stock '0' is
                        // reported; the repair sets it to '1'.
                        if ((dr["combine_sta"] ?? "").ToString().Trim() == "4")
                        {
                            if ((dr["item_stock"] ?? "").ToString().Trim() == "0")
                            {
                                DataRow dr19 = dt.NewRow();
                                dr19[0] = dr["item_no"].ToString();
                                dr19[1] = dr["item_name"].ToString();
                                dr19[2] = "自动转货的商品必须管理库存";
                                dt.Rows.Add(dr19); error = true;
                            }
                        }
                        // When dpfm_type is '1', return_rate is compared with the sale price as an
                        // amount; a value of 15 against a price of 12 is reported.
                        if ((dr["dpfm_type"] ?? "").ToString().Trim() == "1")
                        {
                            if (SIString.TryDec(dr["return_rate"], 0) > SIString.TryDec(dr["sale_price"], 0))
                            {
                                DataRow dr10 = dt.NewRow();
                                dr10[0] = dr["item_no"].ToString();
                                dr10[1] = dr["item_name"].ToString();
                                dr10[2] = "商品提成金额大于售价";
                                dt.Rows.Add(dr10); error = true;
                            }
                        }
                        string LoginBranchNo = GVar.LoginBranchNo;
                        string TradeType = GVar.TradeType;
                        bool Superbranchflag;
                        // Super-grant mode needs both the super_grant_flag setting (read with
                        // default '0') equal to '1' and the session's SuperGrant_flag true; if
                        // either is false, the flag is false.
                        if (PubClass.GetSystemValue("super_grant_flag", "0") == "1" && GVar.SuperGrant_flag)
                            Superbranchflag = true;
                        else
                            Superbranchflag = false;

                        // An item with no branch price row for the current branch and trade type
                        // is reported; the repair calls InserBraPrice for that item number.
                        DataTable dtitembranchprice = item.GetBranchPrice(dr["item_no"].ToString(), LoginBranchNo, TradeType, Superbranchflag);
                        if (dtitembranchprice.Rows.Count < 1 || dtitembranchprice.Rows == null)
                        {
                            DataRow dr19 = dt.NewRow();
                            dr19[0] = dr["item_no"].ToString();
                            dr19[1] = dr["item_name"].ToString();
                            dr19[2] = "没有与商品对应的分店价格";
                            dt.Rows.Add(dr19); error = true;
                        }
                    }
                }
                if (error)
                {
                    num++;
                }
            }
            // The summary gives the total rows loaded and the records with at least one problem.
            // The DataTable goes into ViewState, which the page serialises into its output, so a
            // large result set is carried by every later postback.
            lbItemNo.Text = "共" + dtitem.Rows.Count + "条记录，检索出异常数据" + num + "条";
            ViewState["ItemTable"] = dt;
        }
        // Category section: structure rules run first, then format, duplicate, name and parent
        // checks, which run only when the structure passed.
        if (rd1.Checked)
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("编码", System.Type.GetType("System.String"));
            dt.Columns.Add("名称", System.Type.GetType("System.String"));
            dt.Columns.Add("异常", System.Type.GetType("System.String"));
            // An empty argument loads all categories; the repair handler passes a quoted code list
            // instead.
            DataTable dt2 = itemcls.DataList("");
            int num = 0;
            foreach (DataRow dr in dt2.Rows)
            {
                bool errorcls = false;
                if (dr["item_clsno"] == null || dr["item_clsno"].ToString().Trim() == "")
                {
                    DataRow dr1 = dt.NewRow(); dr1[1] = dr["item_clsname"].ToString();
                    dr1[2] = "类别编码为空"; dt.Rows.Add(dr1); errorcls = true;
                }
                else
                {
                    // A top-level category (no parent) must have exactly two characters, counted
                    // untrimmed: '01' passes, while '1' and '010' are reported.
                    if (dr["cls_parent"] == null || dr["cls_parent"].ToString().Trim() == "")//检查1级类别编码,2位
                    {
                        if (dr["item_clsno"].ToString().Length != 2)
                        {
                            DataRow dr3 = dt.NewRow(); dr3[0] = dr["item_clsno"].ToString();
                            dr3[1] = dr["item_clsname"].ToString(); dr3[2] = "一级类别编码只能是两位";
                            dt.Rows.Add(dr3); errorcls = true;
                        }
                    }
                    else
                    {
                        #region 类别编码的级数由系统参数控制，类别编码长度不能超过级数的两倍
                        // Child codes may use at most twice the level count from item_cls_level,
                        // with 6 given as TryInt's second argument. With level 3, '010203' passes
                        // and '01020304' is reported.
                        int level = SIString.TryInt(PubClass.GetSystemValue("item_cls_level"), 6);
                        if (dr["item_clsno"].ToString().Trim().Length > level * 2)
                        {
                            DataRow dr3 = dt.NewRow(); dr3[0] = dr["item_clsno"].ToString();
                            dr3[1] = dr["item_clsname"].ToString(); dr3[2] = "目前系统设定无法新增" + level + "级以下类别";
                            dt.Rows.Add(dr3); errorcls = true;
                        }
                        #endregion
                        // Each level uses two characters, so an odd length such as '01020' is
                        // reported. Both child tests are independent: with level 3, '0102030' adds
                        // two rows.
                        if (dr["item_clsno"].ToString().Trim().Length % 2 != 0)
                        {
                            DataRow dr3 = dt.NewRow(); dr3[0] = dr["item_clsno"].ToString();
                            dr3[1] = dr["item_clsname"].ToString(); dr3[2] = "类别编码每级两位";
                            dt.Rows.Add(dr3); errorcls = true;
                        }
                    }
                    // Format, duplicate, name and parent checks are skipped when a structure rule
                    // failed.
                    if (!errorcls)
                    {
                        Regex regblank = new Regex(@"[\s]+");//检查 类别编码  是否有空格存在，只可输入大写、小写字母和数字
                        if (regblank.IsMatch(dr["item_clsno"].ToString()))
                        {
                            DataRow dr4 = dt.NewRow(); dr4[0] = dr["item_clsno"].ToString();
                            dr4[1] = dr["item_clsname"].ToString(); dr4[2] = "类别编码存在空格";
                            dt.Rows.Add(dr4); errorcls = true;
                        }
                        else
                        {
                            // Category codes allow ASCII letters and digits only, without the '/'
                            // and '-' accepted for item numbers.
                            regblank = new Regex(@"^[A-Za-z0-9]+$");
                            if (!regblank.IsMatch(dr["item_clsno"].ToString()))
                            {
                                DataRow dr5 = dt.NewRow(); dr5[0] = dr["item_clsno"].ToString();
                                dr5[1] = dr["item_clsname"].ToString();
                                dr5[2] = "类别编码只可输入大小写字母和数字";
                                dt.Rows.Add(dr5); errorcls = true;
                            }
                        }
                        DataTable excelDT = new DataTable();
                        // Select on the code returning more than one row is taken as a duplicate
                        // code; a single row is the record itself.
                        excelDT = itemcls.Select(dr["item_clsno"].ToString());
                        if (excelDT != null && excelDT.Rows.Count > 1) //检查商品类别编码是否重复
                        {
                            DataRow dr5 = dt.NewRow();
                            dr5[0] = dr["item_clsno"].ToString();
                            dr5[1] = dr["item_clsname"].ToString();
                            dr5[2] = "重复类别编码";
                            dt.Rows.Add(dr5); errorcls = true;
                        }
                        // An empty name skips the length and same-parent duplicate checks.
                        if (dr["item_clsname"] == null || dr["item_clsname"].ToString().Trim() == "")
                        {
                            DataRow dr6 = dt.NewRow();
                            dr6[0] = dr["item_clsno"].ToString();
                            dr6[2] = "类别名称为空";
                            dt.Rows.Add(dr6); errorcls = true;
                        }
                        else // 检查类别名称是否超长
                        {
                            // The 20-character limit uses the trimmed name. The category repair
                            // shortens such names to 20 characters, and that is the only category
                            // fix.
                            if (dr["item_clsname"].ToString().Trim().Length > 20)
                            {
                                DataRow dr7 = dt.NewRow();
                                dr7[0] = dr["item_clsno"].ToString();
                                dr7[1] = dr["item_clsname"].ToString();
                                dr7[2] = "类别名称过长";
                                dt.Rows.Add(dr7); errorcls = true;
                            }
                            else
                            {
                                // 检查类别名称，在同目录下是否有重复
                                string cls_parent = dr["cls_parent"] == null ? string.Empty : dr["cls_parent"].ToString().Trim();
                                // ExistsClsName receives the trimmed parent code (empty for a
                                // top-level category), the name and the record's own code; a true
                                // result is reported as a duplicate name.
                                if (itemcls.ExistsClsName(cls_parent, dr["item_clsname"].ToString(), dr["item_clsno"].ToString()))
                                {
                                    DataRow dr8 = dt.NewRow();
                                    dr8[0] = dr["item_clsno"].ToString();
                                    dr8[1] = dr["item_clsname"].ToString();
                                    dr8[2] = "类别名称重复";
                                    dt.Rows.Add(dr8); errorcls = true;
                                }
                            }
                        }
                        // A non-empty parent must itself be found by Select; zero rows or null
                        // means the parent is missing.
                        if (dr["cls_parent"] != null && dr["cls_parent"].ToString().Trim() != "") // 检查上级类别是否存在
                        {
                            excelDT = itemcls.Select(dr["cls_parent"].ToString().Trim());
                            if (excelDT == null || excelDT.Rows.Count == 0)
                            {
                                DataRow dr9 = dt.NewRow();
                                dr9[0] = dr["item_clsno"].ToString();
                                dr9[1] = dr["item_clsname"].ToString();
                                dr9[2] = "上级类别不存在";
                                dt.Rows.Add(dr9); errorcls = true;
                            }
                        }
                    }
                }
                if (errorcls)
                {
                    num++;
                }
            }
            lbClase.Text = "共" + dt2.Rows.Count + "条记录，检索出异常数据" + num + "条";
            ViewState["ClassTable"] = dt;
        }
        // Brand section: the level rules depend on brand_one_level_6bit, and the format,
        // duplicate, name and parent checks follow only when those rules pass.
        if (rd2.Checked)
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("编码", System.Type.GetType("System.String"));
            dt.Columns.Add("名称", System.Type.GetType("System.String"));
            dt.Columns.Add("异常", System.Type.GetType("System.String"));

            // An empty argument loads all brands; the repair passes a quoted code list.
            DataTable dt2 = itembrand.SelectBrand("");
            int num = 0;
            foreach (DataRow dr in dt2.Rows)
            {
                bool errorbrand = false;
                if (dr["item_brand"] == null || dr["item_brand"].ToString().Trim() == "")
                {
                    DataRow dr1 = dt.NewRow(); dr1[1] = dr["item_brandname"].ToString();
                    dr1[2] = "品牌编码为空";
                    dt.Rows.Add(dr1); errorbrand = true;
                }
                else
                {
                    #region 检查品牌编码级数
                    string strbrandlevel = PubClass.GetSystemValue("brand_one_level_6bit", "0");
                    // When brand_one_level_6bit is '1', brands are flat. A top-level code may have
                    // up to six trimmed characters, and any brand with a parent is reported as not
                    // allowed below level 1.
                    if ("1".Equals(strbrandlevel))//检查1级品牌编码,6位
                    {
                        if (dr["brand_parent"] == null || dr["brand_parent"].ToString().Trim() == "")//检查1级品牌编码长度不超过6位
                        {
                            if (dr["item_brand"].ToString().Trim().Length > 6)
                            {
                                DataRow dr3 = dt.NewRow(); dr3[0] = dr["item_brand"].ToString();
                                dr3[1] = dr["item_brandname"].ToString(); dr3[2] = "品牌编码不能大于六位";
                                dt.Rows.Add(dr3); errorbrand = true;
                            }
                        }
                        else
                        {
                            DataRow dr3 = dt.NewRow(); dr3[0] = dr["item_brand"].ToString();
                            dr3[1] = dr["item_brandname"].ToString(); dr3[2] = "目前系统设定无法新增1级以下品牌";
                            dt.Rows.Add(dr3); errorbrand = true;
                        }
                    }
                    else //检查1级品牌编码,2位
                    {
                        // Otherwise a top-level brand code needs exactly two trimmed characters,
                        // so '01' passes and '001' is reported.
                        if (dr["brand_parent"] == null || dr["brand_parent"].ToString().Trim() == "")
                        {
                            if (dr["item_brand"].ToString().Trim().Length != 2)
                            {
                                DataRow dr3 = dt.NewRow(); dr3[0] = dr["item_brand"].ToString();
                                dr3[1] = dr["item_brandname"].ToString(); dr3[2] = "一级品牌编码只能是两位";
                                dt.Rows.Add(dr3); errorbrand = true;
                            }
                        }
                        else
                        {
                            // Child brand codes follow the category scheme: at most twice
                            // item_brand_level (read with default '3'), and an even length. With
                            // level 3, '0102' passes, '01020' fails the even-length test, and
                            // '0102030' adds two rows.
                            int level = SIString.TryInt(PubClass.GetSystemValue("item_brand_level", "3"));
                            if (dr["item_brand"].ToString().Trim().Length > level * 2)
                            {
                                DataRow dr3 = dt.NewRow(); dr3[0] = dr["item_brand"].ToString();
                                dr3[1] = dr["item_brandname"].ToString(); dr3[2] = "目前系统设定无法新增" + level + "级以下品牌";
                                dt.Rows.Add(dr3); errorbrand = true;
                            }
                            if (dr["item_brand"].ToString().Trim().Length % 2 != 0)
                            {
                                DataRow dr3 = dt.NewRow(); dr3[0] = dr["item_brand"].ToString();
                                dr3[1] = dr["item_brandname"].ToString(); dr3[2] = "品牌编码每级两位";
                                dt.Rows.Add(dr3); errorbrand = true;
                            }
                        }
                    }
                    #endregion
                    if (!errorbrand)
                    {
                        #region 检查品牌编码是否存在空格，只可输入大写、小写字母和数字;检查品牌编码是否重复
                        // Whitespace is tested before the character set; brand codes allow ASCII
                        // letters and digits only.
                        Regex regblank = new Regex(@"[\s]+");
                        if (regblank.IsMatch(dr["item_brand"].ToString()))
                        {
                            DataRow dr4 = dt.NewRow(); dr4[0] = dr["item_brand"].ToString();
                            dr4[1] = dr["item_brandname"].ToString(); dr4[2] = "品牌编码存在空格";
                            dt.Rows.Add(dr4); errorbrand = true;
                        }
                        else
                        {
                            regblank = new Regex(@"^[A-Za-z0-9]+$");
                            if (!regblank.IsMatch(dr["item_brand"].ToString()))
                            {
                                DataRow dr5 = dt.NewRow(); dr5[0] = dr["item_brand"].ToString();
                                dr5[1] = dr["item_brandname"].ToString();
                                dr5[2] = "品牌编码只可输入大小写字母和数字";
                                dt.Rows.Add(dr5); errorbrand = true;
                            }
                        }
                        // 检查品牌编码是否重复
                        if (itembrand.IsRepeat(dr["item_brand"].ToString()))
                        {
                            // IsRepeat on the code runs whatever the format result, so one code
                            // can carry both a format row and a duplicate row.
                            DataRow dr5 = dt.NewRow();
                            dr5[0] = dr["item_brand"].ToString();
                            dr5[1] = dr["item_brandname"].ToString();
                            dr5[2] = "重复品牌编码";
                            dt.Rows.Add(dr5); errorbrand = true;
                        }
                        #endregion
                        //检查品牌名称不能为空
                        if (dr["item_brandname"] == null || dr["item_brandname"].ToString().Trim() == "")
                        {
                            // An empty brand name leaves column 1 empty and skips the length and
                            // duplicate-name tests.
                            DataRow dr6 = dt.NewRow();
                            dr6[0] = dr["item_brand"].ToString();
                            dr6[2] = "品牌名称为空";
                            dt.Rows.Add(dr6); errorbrand = true;
                        }
                        else
                        {
                            // Trimmed names above 20 characters are reported, and the repair cuts
                            // them to 20. The ExistsBrandName duplicate lookup runs only for names
                            // within the limit.
                            if (dr["item_brandname"].ToString().Trim().Length > 20)//检查品牌名称长度是否超20位
                            {
                                DataRow dr7 = dt.NewRow();
                                dr7[0] = dr["item_brand"].ToString();
                                dr7[1] = dr["item_brandname"].ToString();
                                dr7[2] = "品牌名称过长";
                                dt.Rows.Add(dr7); errorbrand = true;
                            }
                            else if (itembrand.ExistsBrandName(dr["item_brandname"].ToString(), dr["item_brand"].ToString()))
                            {
                                DataRow dr8 = dt.NewRow();
                                dr8[0] = dr["item_brand"].ToString();
                                dr8[1] = dr["item_brandname"].ToString();  // 检查品牌名称，在同目录下是否有重复
                                dr8[2] = "品牌名称重复";
                                dt.Rows.Add(dr8); errorbrand = true;
                            }
                        }
                        // A non-empty parent brand must pass itembrand.Exists; an empty parent
                        // needs no lookup.
                        if (dr["brand_parent"] != null && dr["brand_parent"].ToString().Trim() != "" && !itembrand.Exists(dr["brand_parent"].ToString().Trim()))// 检查上级品牌是否存在
                        {
                            DataRow dr9 = dt.NewRow();
                            dr9[0] = dr["item_brand"].ToString();
                            dr9[1] = dr["item_brandname"].ToString();
                            dr9[2] = "上级品牌不存在";
                            dt.Rows.Add(dr9); errorbrand = true;
                        }
                    }
                }
                if (errorbrand)
                {
                    num++;
                }
            }
            lbBrand.Text = "共" + dt2.Rows.Count + "条记录，检索出异常数据" + num + "条";
            ViewState["BrandTable"] = dt;
        }
        // Supplier section. Unlike the item section, the length, format and duplicate checks on
        // the code all run, so one code can add up to three rows. The remaining rules run only
        // when none of them failed.
        if (rd3.Checked)
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("编码", System.Type.GetType("System.String"));
            dt.Columns.Add("名称", System.Type.GetType("System.String"));
            dt.Columns.Add("异常", System.Type.GetType("System.String"));

            // SelectSup takes no filter; the repair reloads suppliers by code list through
            // SelectAllSup.
            DataTable dt2 = supcust.SelectSup();
            int num = 0;
            foreach (DataRow dr in dt2.Rows)
            {
                bool errorsup = false;
                if (dr["supcust_no"] == null || dr["supcust_no"].ToString().Trim() == "")
                {
                    DataRow dr1 = dt.NewRow(); dr1[1] = dr["sup_name"].ToString();
                    dr1[2] = "供应商编码为空";
                    dt.Rows.Add(dr1); errorsup = true;
                }
                else
                {
                    // The 8-character limit is measured after trimming.
                    if (dr["supcust_no"].ToString().Trim().Length > 8)  //供应商编码约定最大8位
                    {
                        DataRow dr2 = dt.NewRow();
                        dr2[0] = dr["supcust_no"].ToString();
                        dr2[1] = dr["sup_name"].ToString();
                        dr2[2] = "供应商编码过长";
                        dt.Rows.Add(dr2); errorsup = true;
                    }
                    Regex regblank = new Regex(@"[\s]+");
                    if (regblank.IsMatch(dr["supcust_no"].ToString()))
                    {
                        DataRow dr3 = dt.NewRow();
                        dr3[0] = dr["supcust_no"].ToString();
                        dr3[1] = dr["sup_name"].ToString();
                        dr3[2] = "供应商编码存在空格";
                        dt.Rows.Add(dr3); errorsup = true;
                    }
                    else
                    {
                        regblank = new Regex(@"^[A-Za-z0-9]+$");
                        if (!regblank.IsMatch(dr["supcust_no"].ToString().Trim()))
                        {
                            DataRow dr4 = dt.NewRow();
                            dr4[0] = dr["supcust_no"].ToString();
                            dr4[1] = dr["sup_name"].ToString();
                            dr4[2] = "供应商编码只可输入大小写字母和数字";
                            dt.Rows.Add(dr4); errorsup = true;
                        }
                    }
                    // The duplicate code check uses record type 'S'; the client section passes
                    // 'C'.
                    if (supcust.IsRepeat(dr["supcust_no"].ToString().Trim(), "S"))
                    {
                        DataRow dr5 = dt.NewRow();
                        dr5[0] = dr["supcust_no"].ToString();
                        dr5[1] = dr["sup_name"].ToString();
                        dr5[2] = "供应商编码重复";
                        dt.Rows.Add(dr5); errorsup = true;
                    }
                    if (!errorsup)  //检查[编码、名称、类型]是否重复
                    {
                        if (dr["sup_name"] == null || dr["sup_name"].ToString().Trim() == "")
                        {
                            DataRow dr6 = dt.NewRow(); dr6[0] = dr["supcust_no"].ToString();
                            dr6[2] = "供应商名称为空";
                            dt.Rows.Add(dr6); errorsup = true;
                        }
                        else
                        {
                            // The 60-character limit uses the trimmed name and does not stop the
                            // duplicate-name test. The supplier repair shortens such names to 60
                            // characters.
                            if (dr["sup_name"].ToString().Trim().Length > 60) //供应商名称约定最大60位
                            {
                                DataRow dr7 = dt.NewRow();
                                dr7[0] = dr["supcust_no"].ToString();
                                dr7[1] = dr["sup_name"].ToString();
                                dr7[2] = "供应商名称过长";
                                dt.Rows.Add(dr7); errorsup = true;
                            }
                            // Here the duplicate-name search runs when bi_sup_repeat_set equals
                            // '1', whereas the item-name search runs when its setting is not '1'.
                            if (PubClass.GetSystemValue("bi_sup_repeat_set").Equals("1"))
                            {
                                if (supcust.SelectSupName(dr["sup_name"].ToString().Trim(), dr["supcust_no"].ToString().Trim(), "S"))
                                {
                                    DataRow dr8 = dt.NewRow();
                                    dr8[0] = dr["supcust_no"].ToString();
                                    dr8[1] = dr["sup_name"].ToString();
                                    dr8[2] = "供应商名称重复";
                                    dt.Rows.Add(dr8); errorsup = true;
                                }
                            }
                        }
                        // An empty supcust_clsno is reported with a please-choose-an-area message.
                        if (dr["supcust_clsno"] == null || dr["supcust_clsno"].ToString().Trim() == "")
                        {
                            DataRow dr9 = dt.NewRow();
                            dr9[0] = dr["supcust_no"].ToString();
                            dr9[1] = dr["sup_name"].ToString();
                            dr9[2] = "请选择区域";
                            dt.Rows.Add(dr9); errorsup = true;
                        }
                        // Mobile numbers are checked with IsTelephone1 and landlines with
                        // IsTelephone; empty values are not checked.
                        if ((dr["mobile"] ?? "").ToString().Trim() != "") //手机/联系人电话
                        {
                            if (!IsTelephone1((dr["mobile"] ?? "").ToString().Trim()))
                            {
                                DataRow dr16 = dt.NewRow();
                                dr16[0] = dr["supcust_no"].ToString();
                                dr16[1] = dr["sup_name"].ToString();
                                dr16[2] = "手机号码不正确";
                                dt.Rows.Add(dr16); errorsup = true;
                            }
                        }
                        if ((dr["sup_tel"] ?? "").ToString().Trim() != "") // 电话
                        {
                            if (!IsTelephone((dr["sup_tel"] ?? "").ToString().Trim()))
                            {
                                DataRow dr17 = dt.NewRow();
                                dr17[0] = dr["supcust_no"].ToString();
                                dr17[1] = dr["sup_name"].ToString();
                                dr17[2] = "电话号码不正确";
                                dt.Rows.Add(dr17); errorsup = true;
                            }
                        }
                        // Unlike the phone fields, the settlement-cycle field check_out_day is
                        // required.
                        if ((dr["check_out_day"] ?? "").ToString().Trim() == "") //结账周期
                        {
                            DataRow dr18 = dt.NewRow();
                            dr18[0] = dr["supcust_no"].ToString();
                            dr18[1] = dr["sup_name"].ToString();
                            dr18[2] = "结账周期不能为空";
                            dt.Rows.Add(dr18); errorsup = true;
                        }
                        // A non-empty operator id must pass SYSOperatorBll.Exists; a new business
                        // object is created for each such row.
                        if ((dr["oper_id"] ?? "").ToString().Trim() != "") //业务员
                        {
                            SYSOperatorBll oper = new SYSOperatorBll();
                            if (!oper.Exists(dr["oper_id"].ToString().Trim()))
                            {
                                DataRow dr19 = dt.NewRow();
                                dr19[0] = dr["supcust_no"].ToString();
                                dr19[1] = dr["sup_name"].ToString();
                                dr19[2] = "业务员不存在或停用";
                                dt.Rows.Add(dr19); errorsup = true;
                            }
                        }
                        // A non-empty branch_grant must pass ExistBranch.
                        if ((dr["branch_grant"] ?? "").ToString().Trim() != "" && !supcust.ExistBranch(dr["branch_grant"].ToString().Trim())) //供应商机构
                        {
                            DataRow dr20 = dt.NewRow();
                            dr20[0] = dr["supcust_no"].ToString();
                            dr20[1] = dr["sup_name"].ToString();
                            dr20[2] = "机构不存在";
                            dt.Rows.Add(dr20); errorsup = true;
                        }
                        // Membership card ids are checked only when the wmusevip setting is '1'.
                        if (PubClass.GetSystemValue("wmusevip").Equals("1"))
                        {
                            if ((dr["vip_card_id"] ?? "").ToString().Trim() != "" && !supcust.ExistVip(dr["vip_card_id"].ToString().Trim())) //会员卡号
                            {
                                DataRow dr21 = dt.NewRow();
                                dr21[0] = dr["supcust_no"].ToString();
                                dr21[1] = dr["sup_name"].ToString();
                                dr21[2] = "会员不存在";
                                dt.Rows.Add(dr21); errorsup = true;
                            }
                        }
                        // For sale_way 'F' the discount must lie between 0 and 1 inclusive: 1.2
                        // and -0.1 are reported, while 0, 0.85 and 1 pass.
                        if ((dr["sale_way"] ?? "").ToString().Trim() == "F") //销售类型
                        {
                            if (SIString.TryDec(dr["discount"], 0) > Convert.ToDecimal(1) || SIString.TryDec(dr["discount"], 0) < Convert.ToDecimal(0))
                            {
                                DataRow dr22 = dt.NewRow();
                                dr22[0] = dr["supcust_no"].ToString();
                                dr22[1] = dr["sup_name"].ToString();
                                dr22[2] = "联营扣率必须大于0且小于1";
                                dt.Rows.Add(dr22); errorsup = true;
                            }
                        }
                    }
                }
                if (errorsup)
                {
                    num++;
                }
            }
            // The summary uses the same format as the item section, counting suppliers with at
            // least one problem.
            lbSupper.Text = "共" + dt2.Rows.Count + "条记录，检索出异常数据" + num + "条";
            ViewState["SupperTable"] = dt;
        }
        // Client section: it applies the supplier rules to SelectAllCust(""), with record type 'C'
        // and client wording in the messages, so the two loops need to be changed together.
        if (rd4.Checked)
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("编码", System.Type.GetType("System.String"));
            dt.Columns.Add("名称", System.Type.GetType("System.String"));
            dt.Columns.Add("异常", System.Type.GetType("System.String"));

            DataTable dt2 = supcust.SelectAllCust("");
            int num = 0;
            foreach (DataRow dr in dt2.Rows)
            {
                bool errorcust = false;
                if (dr["supcust_no"] == null || dr["supcust_no"].ToString().Trim() == "")
                {
                    DataRow dr1 = dt.NewRow(); dr1[1] = dr["sup_name"].ToString();
                    dr1[2] = "客户编码为空";
                    dt.Rows.Add(dr1); errorcust = true;
                }
                else
                {
                    if (dr["supcust_no"].ToString().Trim().Length > 8)  //客户编码约定最大8位
                    {
                        DataRow dr2 = dt.NewRow();
                        dr2[0] = dr["supcust_no"].ToString();
                        dr2[1] = dr["sup_name"].ToString();
                        dr2[2] = "客户编码过长";
                        dt.Rows.Add(dr2); errorcust = true;
                    }
                    Regex regblank = new Regex(@"[\s]+");
                    if (regblank.IsMatch(dr["supcust_no"].ToString()))
                    {
                        DataRow dr3 = dt.NewRow();
                        dr3[0] = dr["supcust_no"].ToString();
                        dr3[1] = dr["sup_name"].ToString();
                        dr3[2] = "客户编码存在空格";
                        dt.Rows.Add(dr3); errorcust = true;
                    }
                    else
                    {
                        regblank = new Regex(@"^[A-Za-z0-9]+$");
                        if (!regblank.IsMatch(dr["supcust_no"].ToString().Trim()))
                        {
                            DataRow dr4 = dt.NewRow();
                            dr4[0] = dr["supcust_no"].ToString();
                            dr4[1] = dr["sup_name"].ToString();
                            dr4[2] = "客户编码只可输入大小写字母和数字";
                            dt.Rows.Add(dr4); errorcust = true;
                        }
                    }
                    // 'C' selects client codes for the duplicate check.
                    if (supcust.IsRepeat(dr["supcust_no"].ToString().Trim(), "C"))
                    {
                        DataRow dr5 = dt.NewRow();
                        dr5[0] = dr["supcust_no"].ToString();
                        dr5[1] = dr["sup_name"].ToString();
                        dr5[2] = "客户编码重复";
                        dt.Rows.Add(dr5); errorcust = true;
                    }
                    if (!errorcust)  //检查[编码、名称、类型]是否重复
                    {
                        if (dr["sup_name"] == null || dr["sup_name"].ToString().Trim() == "")
                        {
                            DataRow dr6 = dt.NewRow(); dr6[0] = dr["supcust_no"].ToString();
                            dr6[2] = "客户名称为空";
                            dt.Rows.Add(dr6); errorcust = true;
                        }
                        else
                        {
                            if (dr["sup_name"].ToString().Trim().Length > 60) //客户名称约定最大60位
                            {
                                DataRow dr7 = dt.NewRow();
                                dr7[0] = dr["supcust_no"].ToString();
                                dr7[1] = dr["sup_name"].ToString();
                                dr7[2] = "客户名称过长";
                                dt.Rows.Add(dr7); errorcust = true;
                            }
                            // Client names use the same bi_sup_repeat_set switch as supplier
                            // names.
                            if (PubClass.GetSystemValue("bi_sup_repeat_set").Equals("1"))
                            {
                                if (supcust.SelectSupName(dr["sup_name"].ToString().Trim(), dr["supcust_no"].ToString().Trim(), "C"))
                                {
                                    DataRow dr8 = dt.NewRow();
                                    dr8[0] = dr["supcust_no"].ToString();
                                    dr8[1] = dr["sup_name"].ToString();
                                    dr8[2] = "客户名称重复";
                                    dt.Rows.Add(dr8); errorcust = true;
                                }
                            }
                        }
                        if (dr["supcust_clsno"] == null || dr["supcust_clsno"].ToString().Trim() == "")
                        {
                            DataRow dr9 = dt.NewRow();
                            dr9[0] = dr["supcust_no"].ToString();
                            dr9[1] = dr["sup_name"].ToString();
                            dr9[2] = "请选择区域";
                            dt.Rows.Add(dr9); errorcust = true;
                        }
                        if ((dr["mobile"] ?? "").ToString().Trim() != "") //手机/联系人电话
                        {
                            if (!IsTelephone1((dr["mobile"] ?? "").ToString().Trim()))
                            {
                                DataRow dr16 = dt.NewRow();
                                dr16[0] = dr["supcust_no"].ToString();
                                dr16[1] = dr["sup_name"].ToString();
                                dr16[2] = "手机号码不正确";
                                dt.Rows.Add(dr16); errorcust = true;
                            }
                        }
                        if ((dr["sup_tel"] ?? "").ToString().Trim() != "") // 电话
                        {
                            if (!IsTelephone((dr["sup_tel"] ?? "").ToString().Trim()))
                            {
                                DataRow dr17 = dt.NewRow();
                                dr17[0] = dr["supcust_no"].ToString();
                                dr17[1] = dr["sup_name"].ToString();
                                dr17[2] = "电话号码不正确";
                                dt.Rows.Add(dr17); errorcust = true;
                            }
                        }
                        if ((dr["check_out_day"] ?? "").ToString().Trim() == "") //结账周期
                        {
                            DataRow dr18 = dt.NewRow();
                            dr18[0] = dr["supcust_no"].ToString();
                            dr18[1] = dr["sup_name"].ToString();
                            dr18[2] = "结账周期不能为空";
                            dt.Rows.Add(dr18); errorcust = true;
                        }
                        if ((dr["oper_id"] ?? "").ToString().Trim() != "") //业务员
                        {
                            SYSOperatorBll oper = new SYSOperatorBll();
                            if (!oper.Exists(dr["oper_id"].ToString().Trim()))
                            {
                                DataRow dr19 = dt.NewRow();
                                dr19[0] = dr["supcust_no"].ToString();
                                dr19[1] = dr["sup_name"].ToString();
                                dr19[2] = "业务员不存在或停用";
                                dt.Rows.Add(dr19); errorcust = true;
                            }
                        }
                        if ((dr["branch_grant"] ?? "").ToString().Trim() != "" && !supcust.ExistBranch(dr["branch_grant"].ToString().Trim())) //客户机构
                        {
                            DataRow dr20 = dt.NewRow();
                            dr20[0] = dr["supcust_no"].ToString();
                            dr20[1] = dr["sup_name"].ToString();
                            dr20[2] = "机构不存在";
                            dt.Rows.Add(dr20); errorcust = true;
                        }
                        if (PubClass.GetSystemValue("wmusevip").Equals("1"))
                        {
                            if ((dr["vip_card_id"] ?? "").ToString().Trim() != "" && !supcust.ExistVip(dr["vip_card_id"].ToString().Trim())) //会员卡号
                            {
                                DataRow dr21 = dt.NewRow();
                                dr21[0] = dr["supcust_no"].ToString();
                                dr21[1] = dr["sup_name"].ToString();
                                dr21[2] = "会员不存在";
                                dt.Rows.Add(dr21); errorcust = true;
                            }
                        }
                        if ((dr["sale_way"] ?? "").ToString().Trim() == "F") //销售类型
                        {
                            if (SIString.TryDec(dr["discount"], 0) > Convert.ToDecimal(1) || SIString.TryDec(dr["discount"], 0) < Convert.ToDecimal(0))
                            {
                                DataRow dr22 = dt.NewRow();
                                dr22[0] = dr["supcust_no"].ToString();
                                dr22[1] = dr["sup_name"].ToString();
                                dr22[2] = "联营扣率必须大于0且小于1";
                                dt.Rows.Add(dr22); errorcust = true;
                            }
                        }
                    }
                }
                if (errorcust)
                {
                    num++;
                }
            }
            lbClient.Text = "共" + dt2.Rows.Count + "条记录，检索出异常数据" + num + "条";
            ViewState["ClientTable"] = dt;
        }
        // Combination section: the three rules form an else-if chain, so each record adds at most
        // one row and the first failing rule decides the message.
        if (rd5.Checked)
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("编码", System.Type.GetType("System.String"));
            dt.Columns.Add("名称", System.Type.GetType("System.String"));
            dt.Columns.Add("异常", System.Type.GetType("System.String"));

            // Rows from SelectCombina are read for comb_item_no, item_no, item_name, stock_type
            // and combine_sta.
            DataTable dt2 = supcust.SelectCombina();
            int num = 0;
            foreach (DataRow dr in dt2.Rows)
            {
                bool errorcust = false;
                // With no combination code, both the code and the name are blank in the result.
                if (dr["comb_item_no"] == null || dr["comb_item_no"].ToString().Trim() == "")
                {
                    DataRow dr1 = dt.NewRow(); dr1[1] = "";
                    dr1[2] = "组合商品为空";
                    dt.Rows.Add(dr1); errorcust = true;
                }
                else if (dr["item_no"] == null || dr["item_no"].ToString().Trim() == "")
                {
                    DataRow dr1 = dt.NewRow(); dr1[0] = dr["comb_item_no"].ToString(); dr1[1] = dr["item_name"].ToString();
                    dr1[2] = "成品商品为空";
                    dt.Rows.Add(dr1); errorcust = true;
                }
                else if (dr["stock_type"] != null && dr["stock_type"].ToString().Trim() == "P" && dr["combine_sta"].ToString().Trim() == "1")
                {
                    // A batch-stock (stock_type 'P') item under combine_sta '1' is reported. The
                    // item number goes into the message because column 0 holds the combination
                    // code.
                    DataRow dr1 = dt.NewRow(); dr1[0] = dr["comb_item_no"].ToString(); dr1[1] = dr["item_name"].ToString();
                    dr1[2] = "捆绑商品的成品商品" + dr["item_no"].ToString() + "不允许为批次商品，请重新设置成分商品！";
                    dt.Rows.Add(dr1); errorcust = true;
                }

                if (errorcust)
                {
                    num++;
                }
            }
            lbCombina.Text = "共" + dt2.Rows.Count + "条记录，检索出异常数据" + num + "条";
            ViewState["CombinaTable"] = dt;
        }
    }
    /// <summary>
    /// Landline pattern. The 11-digit alternative has no anchors, so any text containing eleven
    /// consecutive digits matches. The other alternatives must match the whole string: '12345678',
    /// '010-12345678', '0755-1234567-123' and '1234567-12' pass, and '123-456' fails.
    /// </summary>
    public bool IsTelephone(string str_telephone)
    {
        return Regex.IsMatch(str_telephone, @"((\d{11})|^((\d{7,8})|(\d{4}|\d{3})-(\d{7,8})|(\d{4}|\d{3})-(\d{7,8})-(\d{4}|\d{3}|\d{2}|\d{1})|(\d{7,8})-(\d{4}|\d{3}|\d{2}|\d{1}))$)");
    }
    /// <summary>
    /// Mobile pattern anchored only at the start: one or more '1', then characters from the bracket
    /// set, then nine digits. '13812345678' passes, and '12812345678' fails because a 2 follows the
    /// 1. A longer string with a valid prefix also passes.
    /// </summary>
    public bool IsTelephone1(string str_telephone)
    {
        return Regex.IsMatch(str_telephone, @"^[1]+[3,4,5,6,7,8]+\d{9}");
    }
    /// <summary>
    /// Repair handler shared by btnYH to btnYH4, dispatched on the clicked button's ID. Each case
    /// reloads the records named in its stored check table, finds the model for each problem row by
    /// code, and applies the fix tied to the message. num counts fix calls, so an item with two
    /// fixable rows adds 2, while the summary's total is the number of problem rows.
    /// </summary>
    protected void btnYH_Click(object sender, EventArgs e)
    {
        BDItemSetupBll itemset = new BDItemSetupBll();
        BDItemInfoBll item = new BDItemInfoBll();
        BDItemClsBll itemcls = new BDItemClsBll();
        BDItemBrandBll itembrand = new BDItemBrandBll();
        BDSupcustInfoBll supcust = new BDSupcustInfoBll();
        BDSupcustItemBll suppitem = new BDSupcustItemBll();
        HtmlButton btn = sender as HtmlButton;
        switch (btn.ID)
        {
            case "btnYH":
                {
                    int num = 0;
                    // The table is null until a check with rd0 ticked has run in this page's
                    // state; the alert then ends the handler.
                    if (ViewState["ItemTable"] == null)
                    {
                        Alert("请先检索", Page);
                        return;
                    }
                    DataTable dt = ViewState["ItemTable"] as DataTable;
                    DataTable dtsetup = itemset.Select();
                    // The setup row whose item_no is 'default' supplies the default category,
                    // brand, size and supplier. When it is absent, those four kinds of fix are
                    // skipped and not counted.
                    DataRow[] disetup = dtsetup.Select(" item_no='default'");
                    string itemno = "";
                    foreach (DataRow dr1 in dt.Rows)
                    {
                        // Builds a SQL-style list of distinct codes. Each code is wrapped in
                        // single quotes, with inner quotes doubled, and followed by a comma; the
                        // comma-prefixed Contains test drops repeats. Codes A1, A1 and B'2 give
                        // 'A1','B''2' once the trailing comma is trimmed, and an empty code
                        // contributes ''.
                        string code = "'" + (dr1[0] ?? "").ToString().Replace("'", "''") + "',";
                        if (!("," + itemno).Contains("," + code))
                        {
                            itemno = itemno + code;
                        }
                    }
                    itemno = itemno.TrimEnd(',');
                    // Reloads the listed items with the same grant filters as the check, so each
                    // fix edits current field values rather than the stored messages.
                    DataTable dtitem = item.GetItemInfoList(GVar.DataGrantType, GVar.ItemClsDataGrant, GVar.ItemBrandDataGrant, itemno, "");
                    // ConvertTo copies the columns onto t_bd_item_info properties by name, giving
                    // the objects that UpdateAndSup saves.
                    IList<t_bd_item_info> iitem = ConvertTo<t_bd_item_info>(dtitem);
                    foreach (DataRow dr in dt.Rows)
                    {
                        if (dr[0] != null && dr[0].ToString().Trim() != "")
                        {
                            // The match compares the model's item_no with the stored code exactly.
                            // Rows for the same item get the same model object, so a later fix for
                            // that item saves the earlier changes again along with its own.
                            t_bd_item_info i = iitem.FirstOrDefault(p => p.item_no == dr[0].ToString());
                            if (i != null)
                            {
                                if (dr[2].ToString().Trim() == "商品品名过长")
                                {
                                    // The check reported names whose trimmed length exceeds 60, so
                                    // the untrimmed name has at least 61 characters and
                                    // Substring(0, 60) has enough to cut.
                                    i.item_name = i.item_name.Substring(0, 60);
                                    // UpdateAndSup receives the whole model and its item number,
                                    // with the same two null arguments in every fix below.
                                    item.UpdateAndSup(i, i.item_no, null, null);
                                    num++;
                                }
                                // Category fixes are counted only when the default setup provides
                                // a non-empty category code.
                                if ((dr[2].ToString().Trim() == "商品类别编码为空") || (dr[2].ToString().Trim() == "商品类别不存在"))
                                {
                                    if (disetup != null && disetup.Length > 0)
                                    {
                                        i.item_clsno = disetup[0]["item_clsno"].ToString().Trim();
                                        if (!string.IsNullOrEmpty(i.item_clsno))
                                        {
                                            item.UpdateAndSup(i, i.item_no, null, null);
                                            num++;
                                        }
                                    }
                                }
                                if (dr[2].ToString().Trim() == "商品自编码为空")
                                {
                                    // The subcode becomes the item number, cut to 30 characters
                                    // when longer: a 35-character number gives its first 30, and a
                                    // 12-character one is copied whole.
                                    i.item_subno = i.item_no.Substring(0, i.item_no.Length > 30 ? 30 : i.item_no.Length);
                                    item.UpdateAndSup(i, i.item_no, null, null);
                                    num++;
                                }
                                if (dr[2].ToString().Trim() == "商品自编码过长")
                                {
                                    // The check measured the untrimmed subcode against 30, so it
                                    // has at least 31 characters here.
                                    i.item_subno = i.item_subno.Substring(0, 30);
                                    item.UpdateAndSup(i, i.item_no, null, null);
                                    num++;
                                }
                                if (dr[2].ToString().Trim() == "自编码与档案中其他商品的货号相同")
                                {
                                    i.item_subno = i.item_no.Substring(0, i.item_no.Length > 30 ? 30 : i.item_no.Length);
                                    item.UpdateAndSup(i, i.item_no, null, null);
                                    num++;
                                }
                                if ((dr[2].ToString().Trim() == "商品品牌编码为空") || (dr[2].ToString().Trim() == "输入的品牌不存在"))
                                {
                                    if (disetup != null && disetup.Length > 0)
                                    {
                                        i.item_brand = disetup[0]["item_brand"].ToString().Trim();
                                        if (!string.IsNullOrEmpty(i.item_brand))
                                        {
                                            item.UpdateAndSup(i, i.item_no, null, null);
                                            num++;
                                        }
                                    }
                                }
                                if ((dr[2].ToString().Trim() == "进货规格为空") || (dr[2].ToString().Trim() == "进货规格不能为0"))
                                {
                                    if (disetup != null && disetup.Length > 0)
                                    {
                                        // The spec comes from the default setup's item_size, or 1
                                        // when that is empty, and a parsed value of zero or below
                                        // is replaced by 1. So item_size '' gives 1, '0' gives 1
                                        // and '6' gives 6.
                                        i.purchase_spec = (disetup[0]["item_size"] == null || disetup[0]["item_size"].ToString().Trim() == "") ? 1 : Convert.ToDecimal(disetup[0]["item_size"].ToString().Trim());
                                        if (i.purchase_spec <= 0 && i.purchase_spec != null)
                                        {
                                            i.purchase_spec = 1;
                                        }
                                        item.UpdateAndSup(i, i.item_no, null, null);
                                        num++;
                                    }
                                }
                                if ((dr[2].ToString().Trim() == "供应商为空") || (dr[2].ToString().Trim() == "输入的供应商不存在或没有权限"))
                                {
                                    if (disetup != null && disetup.Length > 0)
                                    {
                                        i.main_supcust = disetup[0]["main_supcust"].ToString().Trim();
                                        if (!string.IsNullOrEmpty(i.main_supcust))
                                        {
                                            item.UpdateAndSup(i, i.item_no, null, null);
                                            num++;
                                        }
                                    }
                                }
                                // Mixed-sale component fixes set the fields the check required:
                                // combine_sta '0' and stock_type 'B'.
                                if (dr[2].ToString().Trim() == "混售商品的成分商品的商品类型必须为普通商品")
                                {
                                    i.combine_sta = "0";
                                    item.UpdateAndSup(i, i.item_no, null, null);
                                    num++;
                                }
                                if (dr[2].ToString().Trim() == "混售商品的成分商品的库存方式必须为标准")
                                {
                                    i.stock_type = "B";
                                    item.UpdateAndSup(i, i.item_no, null, null);
                                    num++;
                                }
                                if ((dr[2].ToString().Trim() == "捆绑商品不允许使用批次库管") || (dr[2].ToString().Trim() == "自动加工商品不允许使用批次库管"))
                                {
                                    // Bundle and auto-processing items leave batch stock the same
                                    // way, by switching to stock_type 'B'.
                                    i.stock_type = "B";
                                    item.UpdateAndSup(i, i.item_no, null, null);
                                    num++;
                                }
                                if (dr[2].ToString().Trim() == "自动转货的商品必须管理库存")
                                {
                                    i.item_stock = "1";
                                    item.UpdateAndSup(i, i.item_no, null, null);
                                    num++;
                                }
                                if (dr[2].ToString().Trim() == "没有与商品对应的分店价格")
                                {
                                    // Counted once InserBraPrice returns, whatever rows it adds.
                                    item.InserBraPrice(dr[0].ToString().Trim());
                                    num++;
                                }
                            }
                        }
                    }
                    // num can be above or below the problem-row count, since some rows have no fix
                    // and some items take several.
                    lbItemNo.Text = "异常数据共" + dt.Rows.Count + "条，已成功优化" + num + "条";
                }
                break;
            // Category repair: reloads the listed categories with DataList and fixes only
            // over-long names; every other category message is left as is and not counted.
            case "btnYH1":
                {
                    int num = 0;
                    if (ViewState["ClassTable"] == null)
                    {
                        Alert("请先检索", Page);
                        return;
                    }
                    DataTable dt2 = ViewState["ClassTable"] as DataTable;
                    string wrongclassstr = "";
                    foreach (DataRow dr in dt2.Rows)
                    {
                        string code = "'" + (dr[0] ?? "").ToString().Replace("'", "''") + "',";
                        if (!("," + wrongclassstr).Contains("," + code))
                        {
                            wrongclassstr = wrongclassstr + code;
                        }
                    }
                    wrongclassstr = wrongclassstr.TrimEnd(',');
                    DataTable dtitemcls = itemcls.DataList(wrongclassstr);
                    IList<t_bd_item_cls> iitemcls = ConvertTo<t_bd_item_cls>(dtitemcls);
                    foreach (DataRow dr1 in dt2.Rows)
                    {
                        if (dr1[0] != null && dr1[0].ToString().Trim() != "")
                        {
                            t_bd_item_cls ic = iitemcls.FirstOrDefault(p => p.item_clsno == dr1[0].ToString());
                            if (ic != null)
                            {
                                if (dr1[2].ToString().Trim() == "类别名称过长")
                                {
                                    // The check's trimmed length above 20 means the name has at
                                    // least 21 characters here.
                                    ic.item_clsname = ic.item_clsname.Substring(0, 20);
                                    itemcls.UpdateCls(ic);
                                    num++;
                                }
                            }
                        }
                    }
                    lbClase.Text = "异常数据共" + dt2.Rows.Count + "条，已成功优化" + num + "条";
                }
                break;
            // Brand repair follows the category case: SelectBrand reloads by code list, and only
            // the name-too-long message is fixed, cutting to 20 characters and saving with Update.
            case "btnYH2":
                {
                    int num = 0;
                    if (ViewState["BrandTable"] == null)
                    {
                        Alert("请先检索", Page);
                        return;
                    }
                    DataTable dt3 = ViewState["BrandTable"] as DataTable;
                    string wrongbrandstr = "";
                    foreach (DataRow dr in dt3.Rows)
                    {
                        string code = "'" + (dr[0] ?? "").ToString().Replace("'", "''") + "',";
                        if (!("," + wrongbrandstr).Contains("," + code))
                        {
                            wrongbrandstr = wrongbrandstr + code;
                        }
                    }
                    wrongbrandstr = wrongbrandstr.TrimEnd(',');
                    DataTable dtItemBrand = itembrand.SelectBrand(wrongbrandstr);
                    IList<t_bd_item_brand> iitembrand = ConvertTo<t_bd_item_brand>(dtItemBrand);
                    foreach (DataRow dr1 in dt3.Rows)
                    {
                        if (dr1[0] != null && dr1[0].ToString().Trim() != "")
                        {
                            t_bd_item_brand i = iitembrand.FirstOrDefault(p => p.item_brand == dr1[0].ToString());
                            if (i != null)
                            {
                                if (dr1[2].ToString().Trim() == "品牌名称过长")
                                {
                                    i.item_brandname = i.item_brandname.Substring(0, 20);
                                    itembrand.Update(i);
                                    num++;
                                }
                            }
                        }
                    }
                    lbBrand.Text = "异常数据共" + dt3.Rows.Count + "条，已成功优化" + num + "条";
                }
                break;
            // Supplier repair reloads by code list through SelectAllSup and cuts over-long names
            // to 60 characters; other supplier messages are not fixed.
            case "btnYH3":
                {
                    int num = 0;
                    if (ViewState["SupperTable"] == null)
                    {
                        Alert("请先检索", Page);
                        return;
                    }
                    DataTable dt4 = ViewState["SupperTable"] as DataTable;
                    string wrongsupstr = "";
                    foreach (DataRow dr in dt4.Rows)
                    {
                        string code = "'" + (dr[0] ?? "").ToString().Replace("'", "''") + "',";
                        if (!("," + wrongsupstr).Contains("," + code))
                        {
                            wrongsupstr = wrongsupstr + code;
                        }
                    }
                    wrongsupstr = wrongsupstr.TrimEnd(',');
                    DataTable dtItemBrand = supcust.SelectAllSup(wrongsupstr);
                    IList<t_bd_supcust_info> isup = ConvertTo<t_bd_supcust_info>(dtItemBrand);
                    foreach (DataRow dr1 in dt4.Rows)
                    {
                        if (dr1[0] != null && dr1[0].ToString().Trim() != "")
                        {
                            t_bd_supcust_info s = isup.FirstOrDefault(p => p.supcust_no == dr1[0].ToString());
                            if (s != null)
                            {
                                if (dr1[2].ToString().Trim() == "供应商名称过长")
                                {
                                    s.sup_name = s.sup_name.Substring(0, 60);
                                    supcust.Update(s);
                                    num++;
                                }
                            }
                        }
                    }
                    lbSupper.Text = "异常数据共" + dt4.Rows.Count + "条，已成功优化" + num + "条";
                }
                break;
            // Client repair works like the supplier case but reloads through SelectAllCust and
            // matches the client message.
            case "btnYH4":
                {
                    int num = 0;
                    if (ViewState["ClientTable"] == null)
                    {
                        Alert("请先检索", Page);
                        return;
                    }
                    DataTable dt5 = ViewState["ClientTable"] as DataTable;
                    string wrongcuststr = "";
                    foreach (DataRow dr in dt5.Rows)
                    {
                        string code = "'" + (dr[0] ?? "").ToString().Replace("'", "''") + "',";
                        if (!("," + wrongcuststr).Contains("," + code))
                        {
                            wrongcuststr = wrongcuststr + code;
                        }
                    }
                    wrongcuststr = wrongcuststr.TrimEnd(',');
                    DataTable dtItemBrand = supcust.SelectAllCust(wrongcuststr);
                    IList<t_bd_supcust_info> isup = ConvertTo<t_bd_supcust_info>(dtItemBrand);
                    foreach (DataRow dr1 in dt5.Rows)
                    {
                        if (dr1[0] != null && dr1[0].ToString().Trim() != "")
                        {
                            t_bd_supcust_info s = isup.FirstOrDefault(p => p.supcust_no == dr1[0].ToString());
                            if (s != null)
                            {
                                if (dr1[2].ToString().Trim() == "客户名称过长")
                                {
                                    s.sup_name = s.sup_name.Substring(0, 60);
                                    supcust.Update(s);
                                    num++;
                                }
                            }
                        }
                    }
                    lbClient.Text = "异常数据共" + dt5.Rows.Count + "条，已成功优化" + num + "条";
                }
                break;
            default:
                break;

        }
    }

    /// <summary>
    /// Export handler shared by btnAbnormal to btnAbnormal5. Each case writes its category's stored
    /// table to Excel, alerts when no check has run, and does nothing visible when the table has no
    /// rows.
    /// </summary>
    protected void btnAbnormal_Click(object sender, EventArgs e)
    {
        HtmlButton btn = sender as HtmlButton;
        switch (btn.ID)
        {
            case "btnAbnormal":
                if (ViewState["ItemTable"] == null)
                {
                    Alert("请先检索", Page);
                    return;
                }
                DataTable dt = ViewState["ItemTable"] as DataTable;
                if (dt.Rows.Count > 0) CreateExcel(dt, "商品异常数据");
                break;
            case "btnAbnormal1":
                if (ViewState["ClassTable"] == null)
                {
                    Alert("请先检索", Page);
                    return;
                }
                // dt is declared in the first case, and C# scopes it to the whole switch block, so
                // later cases assign it without a new declaration.
                dt = ViewState["ClassTable"] as DataTable;
                if (dt.Rows.Count > 0) CreateExcel(dt, "类别异常数据");
                break;
            case "btnAbnormal2":
                if (ViewState["BrandTable"] == null)
                {
                    Alert("请先检索", Page);
                    return;
                }
                dt = ViewState["BrandTable"] as DataTable;
                if (dt.Rows.Count > 0) CreateExcel(dt, "品牌异常数据");
                break;
            case "btnAbnormal3":
                if (ViewState["SupperTable"] == null)
                {
                    Alert("请先检索", Page);
                    return;
                }
                dt = ViewState["SupperTable"] as DataTable;
                if (dt.Rows.Count > 0) CreateExcel(dt, "供应商异常数据");
                break;
            case "btnAbnormal4":
                if (ViewState["ClientTable"] == null)
                {
                    Alert("请先检索", Page);
                    return;
                }
                dt = ViewState["ClientTable"] as DataTable;
                if (dt.Rows.Count > 0) CreateExcel(dt, "客户异常数据");
                break;
            case "btnAbnormal5":
                if (ViewState["CombinaTable"] == null)
                {
                    Alert("请先检索", Page);
                    return;
                }
                dt = ViewState["CombinaTable"] as DataTable;
                if (dt.Rows.Count > 0) CreateExcel(dt, "组合商品异常数据");
                break;
            default:
                break;
        }
    }

    public void CreateExcel(DataTable dt, string fileName)
    {
        // The name gets a timestamp to the second and the .xls extension: '商品异常数据', for example,
        // is followed by year-month-day, an underscore, hours, minutes, seconds and '.xls'.
        fileName = fileName + DateTime.Now.ToString("yyyy-MM-dd_HHmmss") + ".xls";
        string filedir = GenerateExportDir();
        string filePath = filedir + "\\" + fileName;
        // The ExcelHelper call writes the table to the physical path inside the export directory.
        JalviNo.CalteNo.Common.ExcelHelper.GenerateExcel(dt, filePath);
        string relFile = "ExportFiles/" + fileName;
        // The script text carries its own script tags, hence the final argument false. On load it
        // calls a client function named Export with the relative path 'ExportFiles/' plus the file
        // name.
        ScriptManager.RegisterStartupScript(Page, Page.GetType(), "onrptexport", "<script>Export('" + relFile + "');</script>", false);
    }

    /// <summary>
    /// 生成导出目录(物理目录)
    /// </summary>
    /// <returns>生成的目录</returns>
    public virtual string GenerateExportDir()
    {
        // The export folder is ExportFiles under the application root, mapped to a physical path.
        string dir = HttpContext.Current.Server.MapPath("~/ExportFiles");//导出目录
        if (!System.IO.Directory.Exists(dir))
        {
            // Access rules are set only when the folder is first created: an Allow rule granting
            // Modify to the IIS_IUSRS group, with ContainerInherit and InheritOnly flags, is
            // applied to the new directory. An existing folder is returned with its rules
            // unchanged.
            System.IO.DirectoryInfo info = System.IO.Directory.CreateDirectory(dir);
            //以下代码为解决导出问题，开启IIS_IUSRS访问权限
            System.Security.AccessControl.DirectorySecurity ds = new System.Security.AccessControl.DirectorySecurity();
            ds.AddAccessRule(new System.Security.AccessControl.FileSystemAccessRule("IIS_IUSRS", System.Security.AccessControl.FileSystemRights.Modify, System.Security.AccessControl.InheritanceFlags.ContainerInherit, System.Security.AccessControl.PropagationFlags.InheritOnly, System.Security.AccessControl.AccessControlType.Allow));
            info.SetAccessControl(ds);
        }
        return dir;
    }

    /// <summary>
    /// 将一个DataTable转换为List[T]类型
    /// </summary>
    /// <typeparam name="T">类型模版</typeparam>
    /// <param name="table">DataTable数据</param>
    /// <returns>List[T]类型的值</returns>
    public static IList<T> ConvertTo<T>(DataTable table)
    {
        // A null table gives null; otherwise the rows are copied into a list in table order and
        // passed to the list overload.
        if (table == null)
            return null;
        List<DataRow> rows = new List<DataRow>();

        foreach (DataRow row in table.Rows)
            rows.Add(row);

        return ConvertTo<T>(rows);
    }
    /// <summary>
    /// 将一个DataRow列表转换为List[T]模型
    /// </summary>
    /// <typeparam name="T">模型名称</typeparam>
    /// <param name="rows">DataRow的列表</param>
    /// <returns>List[T]类型的值</returns>
    public static IList<T> ConvertTo<T>(IList<DataRow> rows)
    {
        // A null list gives null, an empty list gives an empty result, and each row yields one
        // object in the same order.
        IList<T> list = null;
        if (rows != null)
        {
            list = new List<T>();

            foreach (DataRow row in rows)
            {
                T item = CreateItem<T>(row);
                list.Add(item);
            }
        }
        return list;
    }
    /// <summary>
    /// 将DataRow类型的值转换为T类型的值
    /// </summary>
    /// <typeparam name="T">类的类型</typeparam>
    /// <param name="row">DataRow数据上的值</param>
    /// <returns>T类型的值</returns>
    public static T CreateItem<T>(DataRow row)
    {
        // A null row gives default(T), and Activator.CreateInstance<T> needs a public
        // parameterless constructor. Each column is copied to the public property of exactly the
        // same name. Any failure is swallowed, so a column with no matching property, a DBNull
        // value for a value-type or string property, or a type mismatch leaves that property at
        // its default.
        T obj = default(T);
        if (row != null)
        {
            obj = Activator.CreateInstance<T>();

            foreach (DataColumn column in row.Table.Columns)
            {
                System.Reflection.PropertyInfo prop = obj.GetType().GetProperty(column.ColumnName);
                try
                {
                    object value = row[column.ColumnName];
                    prop.SetValue(obj, value, null);
                }
                catch
                {
                }
            }
        }
        return obj;
    }
}
