/*
 * Loads and saves the stored-value card settings as system parameters identified by string keys,
 * and keeps a grid of score-to-stored-value conversion tiers. On the first request, Page_Load
 * fills every control through showData. btnSave_Click validates the text boxes in a fixed order
 * and stops at the first failure. It then writes each setting through SetValueByPramId or
 * PubClass.SetSystemValue and calls showData again, so the form shows the stored values. Add and
 * Del change the tier table through _rmVipSaveBll and rebind it with BindingGv, and both register
 * script that scrolls divQuery back to the tier area.
 */
using EVMETOR.Common;
using EVMETOR.ISHOP4.BLL;
using EVMETOR.ISHOP4.DAL;
using EVMETOR.ISHOP4.MODEL;
using System;
using System.Data;
using System.Web.UI;

public partial class ProCode_Vip_SaveCardSetting : BasePage
{
    private RMVipAmtSetBll _rmVipAmtBll = new RMVipAmtSetBll();
    /// <summary>
    /// Business object behind the conversion-tier table: it lists, inserts and deletes tiers for
    /// BindingGv, Add and Del.
    /// </summary>
    private RMVipSaveSetBll _rmVipSaveBll = new RMVipSaveSetBll();

    protected void Page_Load(object sender, EventArgs e)
    {
        // Registers this page type with AjaxPro so that client script can call the [AjaxMethod]
        // IsExistVipAcc.
        AjaxPro.Utility.RegisterTypeForAjax(typeof(ProCode_Vip_SaveCardSetting), Page);
        RegisterJs2("divQueryHeight", "SetDivHegith(1, '', 'divQuery',55);", Page);
        if (!Page.IsPostBack)
        {
            // The grant-amount box can be edited only when saving_grant_set is "1". btnSave_Click
            // checks that box's number format only while it is enabled.
            if (this.GetValueByPramId("saving_grant_set") == "1")
            {
                this.txtSavingGrantAmt.Enabled = true;
            }
            // Seeding the flag on the first request keeps the later (bool) cast from meeting a
            // null entry on postbacks, because ViewState carries it across round trips.
            ViewState["SaveCardScroll"] = false;
            showData();
            RegisterJs("$('#divTree').height(window.screen.availHeight-window.screenTop - 80);", Page);
        }

        //针刷新后滚动
        if (IsPostBack && (bool)ViewState["SaveCardScroll"])
        {
            //针对页面最外层的滚动条，页面滚动到最下面，会出大多数现操作不方便的问题。如果个别页面滚动到最下面，用户可以方便的操作，可以不做处理；
            RegisterJs("$('#divTree').height(window.screen.availHeight-window.screenTop - 80);document.getElementById('divQuery').scrollTop=632;", Page);
            // Scrolls the divGv1 grid container as well as divQuery, so the user lands back near
            // the tier grid after the refresh.
            RegisterJs2("divGv1", "$('#divTree').height(window.screen.availHeight-window.screenTop - 80);document.getElementById('divGv1').scrollTop=360;", Page);
            // Clearing the flag limits the scroll script to a single postback.
            ViewState["SaveCardScroll"] = false;
        }
    }

    /// <summary>
    /// 保存
    /// </summary>
    public void btnSave_Click(object sender, EventArgs e)
    {
        try
        {
            // An empty score or value box counts as 0. Non-numeric text makes Convert.ToDecimal
            // throw, and the outer catch reports that as a save failure.
            decimal svScore = 0;
            decimal svValue = 0;
            if (this.txtScore.Text.Trim() == "")
            {
                svScore = 0;
            }
            else
            {
                svScore = Convert.ToDecimal(this.txtScore.Text.Trim());
            }

            if (this.txtSavValue.Text.Trim() == "")
            {
                svValue = 0;
            }
            else
            {
                svValue = Convert.ToDecimal(this.txtSavValue.Text.Trim());
            }

            // A conversion needs both sides. For example, score 100 with the value box blank gives
            // svScore 100 and svValue 0, which is rejected.
            if (svScore > 0 && svValue == 0)
            {
                Alert("积分转储值参数，请设置换取储值金额，此金额不能为0或空！", Page);
                return;
            }

            int result = 1;
            if (string.IsNullOrEmpty(this.txtSavPrintNum.Text.Trim()))
            {
                Alert("前台储值卡充值打印小票份数不能为空！", Page);
                return;
            }
            // Only whole numbers pass here, so the later SIString.TryInt fallback of 1 for the
            // print count is not reached through this path.
            if (!int.TryParse(this.txtSavPrintNum.Text, out result))
            {
                Alert("前台储值卡充值打印小票份数有误！", Page);
                return;
            }

            decimal grantAmtBelow = 0;
            // The grant amount is rejected for bad number text only while its box is enabled. When
            // the box is disabled, any text gets past this check and is saved as typed.
            if (!decimal.TryParse(this.txtSavingGrantAmt.Text, out grantAmtBelow) && this.txtSavingGrantAmt.Enabled)
            {
                Alert("加盟店储值授权金额最低提醒值有误！", Page);
                return;
            }

            #region 储值卡付款参数验证

            // A top limit of 0 or less means no limit, so the comparison is skipped. For example,
            // top limit 500 with a floor amount of 600 is rejected.
            if (SIString.TryDec(txtVipSaveAmtTopLimit.Text, 0) > 0 && (SIString.TryDec(txtVipSaveAmtTopLimit.Text, 0) < SIString.TryDec(txtSavLimitAmt.Text, 0)))
            {
                Alert("储值卡余额上限不能小于储值卡留底金额 ！", Page);
                return;
            }

            // Blank or unparsable text goes through TryDec's default of 0, so it passes this
            // check.
            if (SIString.TryDec(txtVipLowerAmtLimit.Text, 0) < 0)
            {
                Alert("储值卡付款最低金额限制不能小于0 ！", Page);
                return;
            }

            // A ratio of 0 means no ratio limit. Any other value must be above 0 and below 100, so
            // 99.5 passes and 100 is rejected.
            if (SIString.TryDec(txtVipRatioAmtTopLimit.Text, 0) != 0)
            {
                if (SIString.TryDec(txtVipRatioAmtTopLimit.Text, 0) < 0 || SIString.TryDec(txtVipRatioAmtTopLimit.Text, 0) >= 100)
                {
                    Alert("储值卡付款最高比例限制必须大于0且小于100 ！", Page);
                    return;
                }
            }
            // Only the day and month limits are required; the other payment limits may be left
            // blank and then count as 0.
            if (string.IsNullOrEmpty(txtDayLimit.Text))
            {
                Alert("储值卡每日限额不能为空", Page);
                txtDayLimit.Focus();
                return;
            }
            if (string.IsNullOrEmpty(txtMonthLimit.Text))
            {
                Alert("储值卡每月限额不能为空", Page);
                txtMonthLimit.Focus();
                return;
            }
            // dayAmt holds the parsed monthly limit. A monthly limit of 0 skips the comparison;
            // otherwise, for example, month 1000 with day 2000 is rejected.
            decimal dayAmt = SIString.TryDec(txtMonthLimit.Text, 0);
            if (dayAmt > 0 && dayAmt < SIString.TryDec(txtDayLimit.Text, 0))
            {
                Alert("储值卡每月限额不得小于每日限额！", Page);
                return;
            }

            #endregion

            // Each Yes/No radio pair is stored as "1" when its Yes button is checked and "0"
            // otherwise.
            SetValueByPramId("pos_sav_plus", rdo1.Checked ? "1" : "0");
            SetValueByPramId("vip_sav_amt_equal", rdoSaveAmtEqualY.Checked ? "1" : "0");
            SetValueByPramId("pos_vipsav_branch", rdoVipSavBranch.Checked ? "1" : "0");
            SetValueByPramId("pos_sav_prnflow", rdo2.Checked ? "1" : "0");
            SetValueByPramId("pos_sav_prnname", rdo3.Checked ? "1" : "0");
            SetValueByPramId("pos_sav_prnamt", rdoPosSavPrnAmtY.Checked ? "1" : "0");
            SetValueByPramId("pos_spec_sav_prnamt", rdoPosSpecSavPrnAmtY.Checked ? "1" : "0");

            #region 积分转账值
            string scoreValue = this.txtScore.Text.Trim();
            if (!string.IsNullOrEmpty(scoreValue))
            {
                // Non-empty text is re-emitted through decimal's own ToString, so surrounding
                // spaces are dropped. An empty box is stored as an empty string rather than 0.
                scoreValue = Convert.ToDecimal(scoreValue).ToString();
            }
            SetValueByPramId("vip_to_savamt_accu", scoreValue);

            string scoreAmt = this.txtSavValue.Text.Trim();
            if (!string.IsNullOrEmpty(scoreAmt))
            {
                scoreAmt = Convert.ToDecimal(scoreAmt).ToString();
            }
            SetValueByPramId("vip_to_savamt_amt", scoreAmt);
            #endregion

            #region 储值卡余额

            // The floor amount kept on the card, the same value checked against the balance top
            // limit above.
            string savLimitAmt = this.txtSavLimitAmt.Text.Trim();
            if (!string.IsNullOrEmpty(savLimitAmt))
            {
                savLimitAmt = Convert.ToDecimal(savLimitAmt).ToString();
            }
            SetValueByPramId("pos_sav_min", savLimitAmt);

            #endregion

            #region 打印小票参数

            // The count was already validated as an integer, so it is stored in its parsed form.
            SetValueByPramId("pos_sav_print_num", SIString.TryInt(this.txtSavPrintNum.Text.Trim(), 1).ToString());

            #endregion

            #region 加盟店储值授权金额最低提醒值
            SetValueByPramId("grant_amt_below", this.txtSavingGrantAmt.Text.Trim());
            #endregion

            #region 是否按积分倍数计算储值金额


            SetValueByPramId("vip_to_savamt_accm", rdoVip2SavAmtByAccMultipleOn.Checked ? "1" : "0");

            #endregion

            #region 反复购次数

            // An unparsable repurchase count is stored as 1, while showData shows an unparsable
            // stored value as 0.
            SetValueByPramId("pos_sav_rebate_num", SIString.TryInt(this.txtReBateNum.Text.Trim(), 1).ToString());

            #endregion

            #region 储值卡退卡支付
            SetValueByPramId("pos_sav_tkzf", this.rdoCardTKZFY.Checked ? "1" : "0");

            #endregion

            #region 修改赠送记录的规格

            SetValueByPramId("mod_present_spec", this.rdoModifyPresentSpecY.Checked ? "1" : "0");

            #endregion

            #region 总部或分店的库存没有该规格时是否可以使用该规格操作

            SetValueByPramId("pos_spec_pay", this.rdoSpecPayY.Checked ? "1" : "0");
            #endregion

            #region 储值卡充值按价格表
            // Choosing No stores "0" and greys out both tip options. Choosing Yes stores "1" or
            // "2" according to the checked tip; if neither tip is checked, nothing is written and
            // the previous value stays.
            if (this.rdoDiscountN.Checked == true)
            {
                this.rdoDisTips1.Enabled = false;
                this.rdoDisTips2.Enabled = false;
                PubClass.SetSystemValue("pos_sav_discount_tips", "0");
            }
            else if (this.rdoDiscountY.Checked == true)
            {
                if (this.rdoDisTips1.Checked == true)
                {
                    PubClass.SetSystemValue("pos_sav_discount_tips", "1");
                }
                else if (this.rdoDisTips2.Checked == true)
                {
                    PubClass.SetSystemValue("pos_sav_discount_tips", "2");
                }
            }
            #endregion



            #region 储值卡支付


            // Each payment limit is stored with two decimals, for example "12.5" becomes "12.50".
            // Unparsable text goes through TryDec's default.
            SetValueByPramId("vip_save_toplimit", SIString.TryDec(this.txtVipSaveTopLimit.Text).ToString("0.00"));

            SetValueByPramId("vip_savamt_toplimit", SIString.TryDec(this.txtVipSaveAmtTopLimit.Text).ToString("0.00"));

            SetValueByPramId("vip_lower_amtlimit", SIString.TryDec(this.txtVipLowerAmtLimit.Text).ToString("0.00"));

            SetValueByPramId("vip_ratamt_toplimit", SIString.TryDec(this.txtVipRatioAmtTopLimit.Text).ToString("0.00"));

            string dayLimit = SIString.TryDec(this.txtDayLimit.Text).ToString("0.00");
            SetValueByPramId("vip_day_limit", dayLimit);

            string monthLimit = SIString.TryDec(this.txtMonthLimit.Text).ToString("0.00");
            SetValueByPramId("vip_month_limit", monthLimit);
            #endregion

            // The alert reminds the user that a recharge window already open keeps the old
            // parameters until it is reopened.
            ScriptManager.RegisterStartupScript(Page, GetType(), "SHOW15", "<script>alert('保存成功!\\r\\n注意：如果您已经打开了储值卡充值窗口，必\\r\\n须重新打开此窗口才能应用新的储值参数控制!');</script>", false);
            // Reloading from storage makes the form show the values as they were normalized and
            // saved.
            showData();
        }
        catch (Exception ex)
        {
            // The exception text is escaped for a single-quoted JavaScript string. Backslashes are
            // doubled first so the escapes added after them are not doubled again, quotes are
            // escaped, CR is dropped and LF becomes \n.
            ScriptManager.RegisterStartupScript(Page, GetType(), "SHOW16", "<script>alert('保存失败!\\n" + ex.Message.Replace("\\", "\\\\").Replace("'", "\\'").Replace("\r", "").Replace("\n", "\\n") + "');</script>", false);
        }
    }
    /// <summary>
    /// Tags a radio button with the parameter key it maps to, as a data-id attribute by default, so
    /// the rendered markup carries that key.
    /// </summary>
    private void setAttribute(System.Web.UI.WebControls.RadioButton control, string value, string key = "data-id")
    {
        control.Attributes.Add(key, value);
    }
    /// <summary>
    /// 显示数据
    /// </summary>
    private void showData()
    {
        // Any failure while filling the controls is reported with one generic alert, and the
        // controls read so far keep their values.
        try
        {
            #region 储值卡转加盟店储值参数 1,储值卡转加盟店储值

            this.setAttribute(this.rdo1, "pos_sav_plus");
            // Only a stored "1" selects Yes. An empty or any other value selects the No button of
            // the pair.
            this.rdo1.Checked = GetValueByPramId("pos_sav_plus").Equals("1") ? true : false;
            this.rdo1_2.Checked = !this.rdo1.Checked;
            #endregion

            #region 储值卡退卡支付
            this.setAttribute(this.rdoCardTKZFY, "pos_sav_tkzf");
            // Unlike the other pairs, card-return payment defaults to "1", so an unset parameter
            // shows Yes.
            this.rdoCardTKZFY.Checked = GetValueByPramId("pos_sav_tkzf", "1").Equals("1") ? true : false;
            this.rdoCardTKZFN.Checked = !this.rdoCardTKZFY.Checked;
            #endregion

            #region 修改赠送记录的规格
            this.setAttribute(this.rdoModifyPresentSpecY, "mod_present_spec");
            this.rdoModifyPresentSpecY.Checked = GetValueByPramId("mod_present_spec", "0").Equals("1") ? true : false;
            this.rdoModifyPresentSpecN.Checked = !this.rdoModifyPresentSpecY.Checked;
            #endregion

            #region 总部或分店的库存没有该规格时是否可以使用该规格操作
            this.setAttribute(this.rdoSpecPayY, "pos_spec_pay");
            this.rdoSpecPayY.Checked = GetValueByPramId("pos_spec_pay", "0").Equals("1") ? true : false;
            this.rdoSpecPayN.Checked = !this.rdoSpecPayY.Checked;
            #endregion

            #region 储值卡储值储值储值金额与充值金额相等

            this.setAttribute(this.rdoSaveAmtEqualY, "vip_sav_amt_equal");
            this.rdoSaveAmtEqualY.Checked = GetValueByPramId("vip_sav_amt_equal").Equals("1") ? true : false;
            this.rdoSaveAmtEqualN.Checked = !this.rdoSaveAmtEqualY.Checked;

            #endregion

            #region 打印小票参数

            this.setAttribute(this.rdo2, "pos_sav_prnflow");
            this.rdo2.Checked = GetValueByPramId("pos_sav_prnflow").Equals("1") ? true : false;
            this.rdo2_2.Checked = !this.rdo2.Checked;

            this.setAttribute(this.rdo3, "pos_sav_prnname");
            this.rdo3.Checked = GetValueByPramId("pos_sav_prnname").Equals("1") ? true : false;
            this.rdo3_2.Checked = !this.rdo3.Checked;

            this.setAttribute(this.rdoPosSavPrnAmtY, "pos_sav_prnamt");
            // These print flags are read through PubClass.GetSystemValue with "0" as the default,
            // not through GetValueByPramId.
            rdoPosSavPrnAmtY.Checked = PubClass.GetSystemValue("pos_sav_prnamt", "0") == "1";
            rdoPosSavPrnAmtN.Checked = !rdoPosSavPrnAmtY.Checked;

            this.setAttribute(this.rdoPosSpecSavPrnAmtY, "pos_spec_sav_prnamt");
            rdoPosSpecSavPrnAmtY.Checked = PubClass.GetSystemValue("pos_spec_sav_prnamt", "0") == "1";
            rdoPosSpecSavPrnAmtN.Checked = !rdoPosSpecSavPrnAmtY.Checked;
            #endregion

            #region 储值金额与积分之间转换关系

            // Fills the conversion-tier grid, the same binding that Add and Del use after they
            // change the table.
            BindingGv();
            #endregion

            #region 储值卡余额留底金额

            this.txtSavLimitAmt.Text = GetValueByPramId("pos_sav_min").Trim();

            #endregion

            #region 储值会员储值时默认是否本人

            this.setAttribute(this.rdoVipSavBranch, "pos_vipsav_branch");
            this.rdoVipSavBranch.Checked = GetValueByPramId("pos_vipsav_branch").Equals("1") ? true : false;
            this.rdoVipSavBranch_2.Checked = !this.rdoVipSavBranch.Checked;

            #endregion

            // An unparsable stored print count shows as 1, and an unparsable repurchase count
            // shows as 0.
            this.txtSavPrintNum.Text = SIString.TryInt(GetValueByPramId("pos_sav_print_num"), 1).ToString();
            this.txtReBateNum.Text = SIString.TryInt(GetValueByPramId("pos_sav_rebate_num"), 0).ToString();

            #region 加盟店储值授权金额最低提醒值
            this.txtSavingGrantAmt.Text = GetValueByPramId("grant_amt_below").Trim();
            #endregion

            #region 是否按积分倍数计算储值金额

            this.setAttribute(this.rdoVip2SavAmtByAccMultipleOn, "vip_to_savamt_accm");
            this.rdoVip2SavAmtByAccMultipleOn.Checked = PubClass.GetSystemValue("vip_to_savamt_accm", "0") == "1";
            this.rdoVip2SavAmtByAccMultipleOff.Checked = !this.rdoVip2SavAmtByAccMultipleOn.Checked;
            #endregion

            #region 储值卡支付

            // Each payment limit is shown with two decimals, for example a stored "300" appears as
            // "300.00".
            txtVipSaveTopLimit.Text = SIString.TryDec(GetValueByPramId("vip_save_toplimit").Trim()).ToString("0.00");
            // vip_save_toplimit
            txtVipSaveAmtTopLimit.Text = SIString.TryDec(GetValueByPramId("vip_savamt_toplimit").Trim()).ToString("0.00");
            // vip_savamt_toplimit
            txtVipLowerAmtLimit.Text = SIString.TryDec(GetValueByPramId("vip_lower_amtlimit").Trim()).ToString("0.00");
            // vip_lower_amtlimit
            txtVipRatioAmtTopLimit.Text = SIString.TryDec(GetValueByPramId("vip_ratamt_toplimit").Trim()).ToString("0.00");
            // vip_ratamt_toplimit

            string dayLimit = PubClass.GetSystemValue("vip_day_limit");
            // vip_day_limit
            if (!string.IsNullOrEmpty(dayLimit))
            {
                // The day and month boxes are filled only when a value is stored. Otherwise they
                // keep whatever they already held, and btnSave_Click then rejects them if they are
                // empty.
                this.txtDayLimit.Text = SIString.TryDec(dayLimit).ToString("0.00");
            }
            string monthLimit = PubClass.GetSystemValue("vip_month_limit");
            // vip_month_limit
            if (!string.IsNullOrEmpty(monthLimit))
            {
                this.txtMonthLimit.Text = SIString.TryDec(monthLimit).ToString("0.00");
            }

            #endregion


            #region 储值金额是否按价格表定义进行打折

            string disTips = "";
            disTips = PubClass.GetSystemValue("pos_sav_discount_tips");
            // A stored "1" or "2" selects Yes with the matching tip checked and both tips enabled.
            // Anything else, including empty, selects No and disables both tips.
            if (disTips.Equals("1"))
            {
                this.rdoDiscountY.Checked = true;

                this.rdoDisTips1.Checked = true;
                this.rdoDisTips1.Enabled = true;
                this.rdoDisTips2.Enabled = true;
                this.rdoDisTips2.Checked = false;
            }
            else if (disTips.Equals("2"))
            {
                this.rdoDiscountY.Checked = true;

                this.rdoDisTips2.Enabled = true;
                this.rdoDisTips2.Checked = true;
                this.rdoDisTips1.Enabled = true;
                this.rdoDisTips1.Checked = false;
            }
            else
            {
                this.rdoDiscountN.Checked = true;
                this.rdoDiscountY.Checked = false;
                this.rdoDisTips1.Enabled = false;
                this.rdoDisTips2.Enabled = false;
            }
            #endregion
        }
        catch
        {
            ScriptManager.RegisterStartupScript(Page, GetType(), "SHOW", "<script>alert('数据展示出错!');</script>", false);
        }
    }

    #region 数据操作
    private string GetValueByPramId(string pramId)
    {
        // Values are trimmed, so a stored value made only of spaces reads as an empty string.
        return CommonBLL.GetSystemValue(pramId).Trim();
    }

    private string GetValueByPramId(string pramId, string deValue)
    {
        string result = string.Empty;
        result = CommonBLL.GetSystemValue(pramId).Trim();
        // Falls back to deValue when the trimmed value is empty. For example, a stored " " trims
        // to "" and returns deValue.
        if (string.IsNullOrEmpty(result) || result == "")
        {
            result = deValue;
        }
        return result;
    }

    private bool SetValueByPramId(string key, string value)
    {
        // All parameter writes on this page made through SetValueByPramId go through
        // CommonBLL.SetSystemValue.
        return CommonBLL.SetSystemValue(key, value);
    }
    #endregion

    /// <summary>
    /// 添加按钮
    /// </summary>
    protected void btnAdd_Click(object sender, EventArgs e)
    {
        Add();
    }

    /// <summary>
    /// 删除按钮
    /// </summary>
    protected void btnDel_Click(object sender, EventArgs e)
    {
        Del();
    }

    /// <summary>
    /// 添加
    /// </summary>
    private void Add()
    {
        // The model is built from txtScore and txtSavValue, the same boxes btnSave_Click reads for
        // the score-to-value parameters.
        t_vip_acctoamt_set model = GetModel();
        // vip_amt is nullable. An explicit zero amount is rejected, for example a value box
        // holding "0".
        if (model.vip_amt == 0 && model.vip_amt.HasValue)
        {
            ScriptManager.RegisterStartupScript(this, GetType(), "myshow", "<script>alert('添加失败！金额不能为零！');document.getElementById('divQuery').scrollTop=652;</script>", false);
            return;
        }
        // Amounts above 10000000 are rejected; exactly 10000000 is allowed.
        if (model.vip_amt > 10000000 && model.vip_amt.HasValue)
        {
            ScriptManager.RegisterStartupScript(this, GetType(), "myshow", "<script>alert('添加失败！金额不能大于10000000！');document.getElementById('divQuery').scrollTop=652;</script>", false);
            return;
        }
        // A score of 0 is allowed; only negative scores are rejected.
        if (model.vip_acc < 0)
        {
            ScriptManager.RegisterStartupScript(this, GetType(), "myshow", "<script>alert('添加失败！对应积分必须大于等于零！');document.getElementById('divQuery').scrollTop=652;</script>", false);
            return;
        }

        int index = 0;
        string errMeg = "";
        try
        {
            // The insert reports a row count, and 1 means the tier was added.
            index = _rmVipSaveBll.InsertVipAcc2SavAmt(model);
        }
        catch (Exception ex)
        {
            // Single quotes are removed from the message so that it cannot end the JavaScript
            // string in the alert.
            errMeg = ex.Message.Replace("'", "");
            ScriptManager.RegisterStartupScript(this, GetType(), "myshow", "<script>alert('添加失败！" + errMeg + "');document.getElementById('divQuery').scrollTop=652;</script>", false);
        }

        // Any result other than 1 is treated as a duplicate tier. Because index stays 0 after an
        // exception, the else branch also runs in that case.
        if (index == 1)
        {
            BindingGv();
            this.txtScore.Text = "";
            this.txtSavValue.Text = "";
            this.txtScore.Focus();
            // Scrolls divQuery to 652 so the tier area stays in view after the postback.
            ScriptManager.RegisterStartupScript(this, GetType(), "myshow", "<script>document.getElementById('divQuery').scrollTop=652;</script>", false);
        }
        else
        {
            this.txtScore.Text = "";
            this.txtSavValue.Text = "";
            this.txtScore.Focus();
            ScriptManager.RegisterStartupScript(this, GetType(), "myshow", "<script>alert('添加失败！该积分档已存在列表中！');document.getElementById('divQuery').scrollTop=652;</script>", false);
        }
    }

    /// <summary>
    /// 删除
    /// </summary>
    private void Del()
    {
        // hidNO1 carries the key of the grid row to delete; an empty value means no row is
        // selected.
        string itemNo1 = this.hidNO1.Text;
        if (string.IsNullOrEmpty(itemNo1))
        {
            ScriptManager.RegisterStartupScript(this, GetType(), "myshow", "<script>alert('请选中一行进行删除！');document.getElementById('divQuery').scrollTop=652;</script>", false);
            return;
        }
        if (_rmVipSaveBll.DelVipAcc2SavAmt(itemNo1))
        {
            // The grid is rebound only after a successful delete, so a failure leaves the current
            // rows on screen.
            BindingGv();
            ScriptManager.RegisterStartupScript(this, GetType(), "myshow", "<script>document.getElementById('divQuery').scrollTop=652;</script>", false);
        }
        else
        {
            ScriptManager.RegisterStartupScript(Page, GetType(), "del", "<script>Alert('删除失败！');document.getElementById('divQuery').scrollTop=652;</script>", false);
        }
    }

    /// <summary>
    /// 得到Model
    /// </summary>
    private t_vip_acctoamt_set GetModel()
    {
        // card_type "0" matches the filter used by IsExistVipAcc, so tiers added here are the ones
        // that method finds.
        return new t_vip_acctoamt_set
        {
            card_type = "0",
            oper_date = DateTime.Now,
            oper_id = GVar.OperId,
            vip_acc = SIString.TryDec(txtScore.Text.Trim()),
            vip_amt = SIString.TryDec(txtSavValue.Text.Trim())
        };
    }

    /// <summary>
    /// Client-callable check for whether a score tier already exists. Single quotes are doubled
    /// before the value goes into the WHERE text, for example O'1 becomes O''1, and null becomes an
    /// empty string.
    /// </summary>
    [AjaxPro.AjaxMethod]
    public bool IsExistVipAcc(string vip_acc)
    {
        string meg = string.Empty;
        bool blobby = true; //如果是1则存在

        string tableName = "t_vip_acctoamt_set";
        string strWhere = string.Format(" and card_type='0' and vip_acc='{0}' ", (vip_acc ?? string.Empty).Replace("'", "''"));
        string idCol = "vip_amt";
        // meg receives any message from GetListCode and is not used further here; the method
        // returns GetListCode's result as is.
        blobby = PubClass.GetListCode(null, tableName, strWhere, idCol, ref meg);
        return blobby;
    }

    /// <summary>
    /// Selecting Yes for price-table discounting enables both tip options without changing which
    /// one is checked.
    /// </summary>
    protected void rdoDiscountY_CheckedChanged(object sender, EventArgs e)
    {
        if (this.rdoDiscountY.Checked == true)
        {
            this.rdoDisTips1.Enabled = true;
            this.rdoDisTips2.Enabled = true;
        }
    }
    /// <summary>
    /// Selecting No disables both tips and resets the choice to tip 1, so re-enabling Yes starts
    /// from tip 1.
    /// </summary>
    protected void rdoDiscountN_CheckedChanged(object sender, EventArgs e)
    {
        if (this.rdoDiscountN.Checked == true)
        {
            this.rdoDisTips1.Enabled = false;
            this.rdoDisTips2.Enabled = false;
            this.rdoDisTips1.Checked = true;
            this.rdoDisTips2.Checked = false;
        }
    }

    /// <summary>
    /// 数据绑定列表
    /// </summary>
    private void BindingGv()
    {
        // Column settings are applied to gv1 before binding.
        ColumnsSetting.SetGeneralColunms(gv1);
        DataTable dt = _rmVipSaveBll.GetAcctoAmtList();
        // An empty table gets one blank row so that the grid has a row to render instead of none.
        // A null table is bound unchanged.
        if (dt != null && dt.Rows.Count < 1)
        {
            dt.Rows.Add(dt.NewRow());
        }
        gv1.DataSource = dt;
        gv1.DataBind();
    }
}
