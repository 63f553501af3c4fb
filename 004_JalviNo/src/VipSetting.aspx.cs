/*
 * Loads, edits, saves and resets the member (VIP) business settings shown on one page. On the
 * first request, showData reads each stored key and sets the matching radio pair, text box or
 * drop-down list; Page_Load then hides rows according to the TradeVersions value. btnSave_Click
 * goes through the controls in a fixed order. Most keys are written as "1"/"0" or as text through
 * SetValueByPramId, and each write is logged with PubClass.GetOperLog. Ten custom properties and
 * three special dates are encoded as "1/name" or "0", written through PubClass.SetSystemValue and
 * mirrored into the code table. Both save and SetDefault finish by calling showData again, so the
 * form shows what was stored.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using EVMETOR.ISHOP4.BLL;
using EVMETOR.ISHOP4.DAL;
using EVMETOR.ISHOP4.MODEL;

public partial class ProCode_Vip_VipSetting : BasePage
{
    /// <summary>
    /// Set to true only when TradeVersions is "2"; otherwise it keeps its initial false on every
    /// request, because a new page instance is created per request.
    /// </summary>
    public bool isMom = false;

    /// <summary>
    /// Fills the controls once, then applies TradeVersions-based row hiding and a client layout
    /// script on every request, postbacks included.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        // showData runs only on the first GET. On a postback it is skipped so the user's edits,
        // restored from posted data and view state, are not overwritten by stored values before
        // the click handlers read them.
        if (!Page.IsPostBack)
        {
            showData();
        }

        // Read on every request and compared after Trim, so " A " and "A" select the same branch.
        // Each comparison calls Trim again on the same string.
        string TradeVersions = PubClass.GetSystemValue("TradeVersions");

        //MOM系统屏蔽设置项
        if (TradeVersions.Trim() == "2")
        {
            // Only the MOM value "2" reaches this branch; the "A" branch below is an else-if, so
            // the two never both apply here.
            isMom = true;
        }
        else if (TradeVersions.Trim() == "A")
        { 
            //直营门店隐藏卡ID手填与手机号同
            IdeqTelShow.Style["Display"] = "none";
        }

        // A separate check from the else-if above. For "A" both the card-ID row and the yearly
        // count-card row end up hidden.
        if (TradeVersions.Trim() == "A")
        { 
            //直营门店隐藏计次年卡设置
            DegreeShow.Style["Display"] = "none";
        }

        // The complement of the check above: for every value except "A", the quick card issue row
        // and the recharge-alert row are hidden. So exactly one of the two groups is hidden on
        // each request.
        if (TradeVersions.Trim() != "A")
        {
            //非直营门店隐藏 快速发卡
            trQuickMakeCard.Style["Display"] = "none";
            trAfterSuccessSavAlert.Style["Display"] = "none";
        }

        // Registered on every request, because client script registered during one request is not
        // kept for the next; without it, postbacks would lose the div sizing.
        BasePage.RegisterJs("SetDivHegith(2, '', 'divQuery',50);$('#divTree').height(window.screen.availHeight-window.screenTop - 80);", this.Page);
    }

    #region 按钮事件
    //保存
    public void btnSave_Click(Object sender, EventArgs e)
    {
        // Save handler. Settings are written and logged one at a time in page order, with no
        // transaction around them. If a validation return or an exception happens partway, every
        // key written before that point stays stored. The custom property and special date values
        // are written only after all thirteen of them pass validation.
        try
        {
            #region 会员常规
            // These five locals are shared by every log call below. Only note and memo change per
            // setting; type, operType and changeTable stay fixed for the whole save.
            string type = "会员业务设置";
            string note = "";
            string operType = "U";
            string memo = "";
            string changeTable = "t_rm_vip_reference";

            //前台会员号不可见
            SetValueByPramId("pos_vipno_visible", rdo3.Checked ? "1" : "0");
            // The toggle settings all follow this shape: the stored value is "1" or "0", while
            // note and memo hold readable text (enabled / not enabled) for the operation log.
            note = "前台会员号不可见：" + (rdo3.Checked ? "启用" : "不启用");
            memo = rdo3.Checked ? "启用" : "不启用";
            // Logging follows each write, so a key can be stored even if its log call then throws.
            // That exception jumps to the catch and ends the save.
            PubClass.GetOperLog(type, note, operType, memo, changeTable, "后台数据库日志");


            //会员消费不需要输入密码
            SetValueByPramId("pos_vip_password", rdo5.Checked ? "1" : "0");
            note = "会员卡消费不需要输入密码：" + (rdo5.Checked ? "启用" : "不启用");
            memo = rdo5.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(type, note, operType, memo, changeTable, "后台数据库日志");

            //会员消费积分输入密码
            SetValueByPramId("IsScorePwd", rdoScorePwdY.Checked ? "1" : "0");
            note = "会员积分付款输入密码：" + (rdoScorePwdY.Checked ? "启用" : "不启用");
            memo = rdoScorePwdY.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(type, note, operType, memo, changeTable, "后台数据库日志");

            //会员储值消费自动输入密码
            SetValueByPramId("pos_vip_pay_password", rdoPayPwdY.Checked ? "1" : "0");
            note = "前台储值卡付款输入密码：" + (rdoPayPwdY.Checked ? "启用" : "不启用");
            memo = rdoPayPwdY.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(type, note, operType, memo, changeTable, "后台数据库日志");

            //自动弹出积分窗口
            SetValueByPramId("auto_vip_pay", rdo7.Checked ? "1" : "0");
            note = "自动弹出积分付款窗口：" + (rdo7.Checked ? "启用" : "不启用");
            memo = rdo7.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(type, note, operType, memo, changeTable, "后台数据库日志");

            //0积分设置
            SetValueByPramId("jf_change_zero", rdo8.Checked ? "1" : "0");
            note = "允许0积分兑换礼品：" + (rdo8.Checked ? "启用" : "不启用");
            memo = rdo8.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(type, note, operType, memo, changeTable, "后台数据库日志");

            //会员生日提醒
            decimal vipbirth = 0;
            // Days fields: a non-empty value is converted through SIString.TryDec and then written
            // back in its decimal text form. An empty box takes the else branch, which stores the
            // empty string as it is.
            if (!string.IsNullOrEmpty(txtVipBrith.Text.Trim()))
            {
                // The decimal is converted back with ToString before storing, so what is saved is
                // the converted form, not the raw text. For example, input " 7 " is trimmed,
                // converted and stored as "7".
                vipbirth = EVMETOR.Common.SIString.TryDec(txtVipBrith.Text.Trim());
                SetValueByPramId("vip_bthtip_days", vipbirth.ToString());
                note = "允许0生日会员提醒包含天数：" + vipbirth.ToString();
                memo = vipbirth.ToString();
            }
            else
            {
                // The empty value is stored and logged unchanged. On the next load, showData
                // copies it straight back into the text box, so the field stays blank.
                SetValueByPramId("vip_bthtip_days", txtVipBrith.Text.Trim());
                note = "允许0生日会员提醒包含天数：" + txtVipBrith.Text;
                memo = txtVipBrith.Text;
            }
            PubClass.GetOperLog(type, note, operType, memo, changeTable, "后台数据库日志");

            //预产期提醒
            decimal vippre = 0;
            // Same empty/non-empty handling as the birthday days above, for the due-date reminder
            // days key.
            if (!string.IsNullOrEmpty(txtPreProduction.Text.Trim()))
            {
                vippre = EVMETOR.Common.SIString.TryDec(txtPreProduction.Text.Trim());
                SetValueByPramId("vip_pre_days", vippre.ToString());
                note = "预产期提醒包含天数：" + vippre.ToString();
                memo = vippre.ToString();
            }
            else
            {
                SetValueByPramId("vip_pre_days", txtPreProduction.Text.Trim());
                note = "预产期提醒包含天数：" + txtPreProduction.Text;
                memo = txtPreProduction.Text;
            }
            PubClass.GetOperLog(type, note, operType, memo, changeTable, "后台数据库日志");

            //宝宝生日提醒
            decimal vipBabyBirth = 0;
            // Same pattern for the baby birthday reminder days key.
            if (!string.IsNullOrEmpty(txtBabyBrith.Text.Trim()))
            {
                vipBabyBirth = EVMETOR.Common.SIString.TryDec(txtBabyBrith.Text.Trim());
                SetValueByPramId("vip_babyBrith_days", vipBabyBirth.ToString());
                note = "宝宝生日提醒包含天数：" + vipBabyBirth.ToString();
                memo = vipBabyBirth.ToString();
            }
            else
            {
                SetValueByPramId("vip_babyBrith_days", txtBabyBrith.Text.Trim());
                note = "宝宝生日提醒包含天数：" + txtBabyBrith.Text;
                memo = txtBabyBrith.Text;
            }
            PubClass.GetOperLog(type, note, operType, memo, changeTable, "后台数据库日志");

            //购买商品前预计天内会员商品将使用完
            decimal tsday = 0;
            // Same pattern for the "expected to be used up within N days" prompt key. The number
            // is also placed inside the log sentence.
            if (!string.IsNullOrEmpty(txtTSDays.Text.Trim()))
            {
                tsday = EVMETOR.Common.SIString.TryDec(txtTSDays.Text.Trim());
                SetValueByPramId("vip_usedays_tsdays", tsday.ToString());
                note = "会员购买商品后预计" + tsday.ToString() + "天内将使用完时进行提示";
                memo = tsday.ToString();
            }
            else
            {
                SetValueByPramId("vip_usedays_tsdays", txtTSDays.Text.Trim());
                note = "会员购买商品后预计" + txtTSDays.Text + "天内将使用完时进行提示";
                memo = txtTSDays.Text;
            }
            PubClass.GetOperLog(type, note, operType, memo, changeTable, "后台数据库日志");

            //积分有效期
            decimal vipvlid = 0;
            // Points validity in years. If an empty or non-positive value is stored here, showData
            // later displays 2 in its place, because it falls back on any parsed value <= 0.
            if (!string.IsNullOrEmpty(txtVipValidDay.Text.Trim()))
            {
                vipvlid = EVMETOR.Common.SIString.TryDec(txtVipValidDay.Text.Trim());
                SetValueByPramId("pos_vip_valid_day", vipvlid.ToString());
                note = "积分默认有效期：" + vipvlid + "年";
                memo = vipvlid.ToString();
            }
            else
            {
                SetValueByPramId("pos_vip_valid_day", txtVipValidDay.Text.Trim());
                note = "积分默认有效期：" + txtVipValidDay.Text + "年";
                memo = txtVipValidDay.Text;
            }
            PubClass.GetOperLog(type, note, operType, memo, changeTable, "后台数据库日志");

            //储值有效期
            decimal vipstp = 0;
            // Stored-value validity follows the same rules. On reload, showData also shows 2 for
            // empty or non-positive values, although SetDefault writes 3 for this key.
            if (!string.IsNullOrEmpty(txtSaveValidDay.Text.Trim()))
            {
                vipstp = EVMETOR.Common.SIString.TryDec(txtSaveValidDay.Text.Trim());
                SetValueByPramId("pos_save_valid_day", vipstp.ToString());
                note = "储值默认有效期：" + vipstp + "年";
                memo = vipstp.ToString();
            }
            else
            {
                SetValueByPramId("pos_save_valid_day", txtSaveValidDay.Text.Trim());
                note = "储值默认有效期：" + txtSaveValidDay.Text + "年";
                memo = txtSaveValidDay.Text;
            }
            PubClass.GetOperLog(type, note, operType, memo, changeTable, "后台数据库日志");

            //会员电话不允许重复设置
            SetValueByPramId("can_vip_tel_same", rdo9.Checked ? "1" : "0");
            note = "会员手机号不允许重复：" + (rdo9.Checked ? "启用" : "不启用");
            memo = rdo9.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(type, note, operType, memo, changeTable, "后台数据库日志");

            //会员其它ID（非卡ID和手机号）不允许重复设置
            SetValueByPramId("can_vip_social_same", rdoSocialY.Checked ? "1" : "0");
            note = "会员其它ID号不允许重复：" + (rdoSocialY.Checked ? "启用" : "不启用");
            memo = rdoSocialY.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(type, note, operType, memo, changeTable, "后台数据库日志");

            // 会员卡挂失后才能换卡设置
            SetValueByPramId("can_vip_card_change", rdo10Y.Checked ? "1" : "0");
            note = "会员卡挂失后和废卡才能进行换卡：" + (rdo10Y.Checked ? "启用" : "不启用");
            memo = rdo10Y.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(type, note, operType, memo, changeTable, "后台数据库日志");

            //允许会员跨店孳询设置
            SetValueByPramId("vip_otherbranch_qty", rdoOtherBranchQtyY.Checked ? "1" : "0");
            note = "会员消费支持跨店查询：" + (rdoOtherBranchQtyY.Checked ? "启用" : "不启用");
            memo = rdoOtherBranchQtyY.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(type, note, operType, memo, changeTable, "后台数据库日志");

            //会员按区域管理
            SetValueByPramId(JalviNo.CalteNo.Domain.SystemKeyConstants.vip_manage_by_area, rdoSetVipLevelAreaY.Checked ? "1" : "0");
            // The key for the preceding write comes from SystemKeyConstants, not a literal.
            // showData reads the value through the same constant, but tags the radio button with
            // the literal text "vip_manage_by_area".
            note = "会员按区域管理：" + (rdoSetVipLevelAreaY.Checked ? "启用" : "不启用");
            memo = rdoSetVipLevelAreaY.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(type, note, operType, memo, changeTable, "后台数据库日志");

            //会员按分店群组管理：
            SetValueByPramId("vipgroup_flag", rdoSetVipBranchGroupY.Checked ? "1" : "0");
            // The area setting just above and this branch-group setting are kept mutually
            // exclusive on the client side by the two CheckedChanged handlers at the end of the
            // class. Save itself writes both values as they stand.
            note = "会员按分店群组管理：" + (rdoSetVipBranchGroupY.Checked ? "启用" : "不启用");
            memo = rdoSetVipBranchGroupY.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(type, note, operType, memo, changeTable, "后台数据库日志");

            //前台会员提示礼券
            SetValueByPramId("vip_notice_gift", rdoPosNoticeGiftY.Checked ? "1" : "0");
            note = "前台输入会员后提醒会员礼券信息：" + (rdoPosNoticeGiftY.Checked ? "启用" : "不启用");
            memo = rdoPosNoticeGiftY.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(type, note, operType, memo, changeTable, "后台数据库日志");

            //会员档案允许修改发卡门店
            SetValueByPramId("vip_change_branch", rdoSetCardBranchY.Checked ? "1" : "0");
            note = "允许0会员档案允许修改发卡门店：" + (rdoSetCardBranchY.Checked ? "启用" : "不启用");
            memo = rdoSetCardBranchY.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(type, note, operType, memo, changeTable, "后台数据库日志");

            //允许修改发卡人
            SetValueByPramId("vip_change_oper", rdoSetCardOperY.Checked ? "1" : "0");
            note = "允许会员档案修改发卡人：" + (rdoSetCardOperY.Checked ? "启用" : "不启用");
            memo = rdoSetCardOperY.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(type, note, operType, memo, changeTable, "后台数据库日志");

            //允许修改推荐人卡ID
            SetValueByPramId("vip_change_ref", rdoSetReferrerIdY.Checked ? "1" : "0");
            note = "允许会员档案修改推荐人卡ID：" + (rdoSetReferrerIdY.Checked ? "启用" : "不启用");
            memo = rdoSetReferrerIdY.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(type, note, operType, memo, changeTable, "后台数据库日志");

            //门店会员查询权限
            SetValueByPramId("vipquery_flag", rdoBranchQueryY.Checked ? "1" : "0");
            note = "会员门店查询限制：" + (rdoBranchQueryY.Checked ? "启用" : "不启用");
            memo = rdoBranchQueryY.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(type, note, operType, memo, changeTable, "后台数据库日志");

            //会员取货输入密码
            SetValueByPramId("pos_QHPwd", rdoQHPwdY.Checked ? "1" : "0");
            note = "会员取货输入密码：" + (rdoQHPwdY.Checked ? "启用" : "不启用");
            memo = rdoQHPwdY.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(type, note, operType, memo, changeTable, "后台数据库日志");

            //会员生日价
            SetValueByPramId("vip_birthday_price", ddlVipPrice.SelectedValue.Trim() + "/" + ddlVipType.SelectedValue.Trim() + "/" + txtVipZK.Text.ToString().Trim());
            // The preceding write stores "price/type/discount" built from two drop-down values and
            // the discount text; for example "1/0/100". showData splits this string on '/'. The
            // memo keeps only the type part.
            note = "会员生日" + ddlVipPrice.SelectedItem.Text + "享受：" + ddlVipType.SelectedItem.Text.Trim() + "*" + txtVipZK.Text.ToString().Trim() + "折扣";
            memo = ddlVipType.SelectedValue.Trim();
            PubClass.GetOperLog(type, note, operType, memo, changeTable, "后台数据库日志");

            //积分付款提醒
            SetValueByPramId("vip_accpay_tip", rdoVipPayY.Checked ? "1" : "0");
            note = "可以使用积分付款时给予提醒：" + (rdoVipPayY.Checked ? "启用" : "不启用");
            memo = rdoVipPayY.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(type, note, operType, memo, changeTable, "后台数据库日志");

            //积分付款限额
            SetValueByPramId("vip_pay_rmb", string.IsNullOrEmpty(txtVipRMB.Text.Trim()) ? "0" : txtVipRMB.Text.Trim());
            // Payment limits: each blank box is stored as "0", not as the empty string. Non-blank
            // text is stored trimmed and unconverted, so non-numeric text is saved as typed.
            SetValueByPramId("vip_pay_acc", string.IsNullOrEmpty(txtVipAcc.Text.Trim()) ? "0" : txtVipAcc.Text.Trim());
            note = "积分付款金额占整单金额最大比例:" + txtVipRMB.Text + "积分" + txtVipAcc.Text + "进行付款";
            // The memo joins the two raw values with ":", for example "50:100". The blank-to-"0"
            // substitution used for storing is not applied here.
            memo = txtVipRMB.Text.Trim() + ":" + txtVipAcc.Text.Trim();
            PubClass.GetOperLog(type, note, operType, memo, changeTable, "后台数据库日志");

            //储值卡付款限额
            SetValueByPramId("vip_sav_rmb", string.IsNullOrEmpty(txtSavRMB.Text.Trim()) ? "0" : txtSavRMB.Text.Trim());
            // Same blank-to-"0" rule for the stored-value payment pair, vip_sav_rmb and
            // vip_sav_sav.
            SetValueByPramId("vip_sav_sav", string.IsNullOrEmpty(txtSavPay.Text.Trim()) ? "0" : txtSavPay.Text.Trim());
            note = "储值付款金额占整单金额最大比例:" + txtSavRMB.Text + "储值" + txtSavPay.Text + "进行付款";
            memo = txtSavRMB.Text.Trim() + ":" + txtSavPay.Text.Trim();
            PubClass.GetOperLog(type, note, operType, memo, changeTable, "后台数据库日志");

            //卡ID与卡号及手机号等效
            SetValueByPramId("vip_IdeqTel", rdoIdeqTelY.Checked ? "1" : "0");
            note = "会员发卡卡号及手机号等于卡ID：" + (rdoIdeqTelY.Checked ? "启用" : "不启用");
            memo = rdoIdeqTelY.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(type, note, operType, memo, changeTable, "后台数据库日志");

            //快速发卡
            SetValueByPramId("quick_makecard", rdoQuickMakeCardY.Checked ? "1" : "0");
            note = "快速发卡：" + (rdoQuickMakeCardY.Checked ? "启用" : "不启用");
            memo = rdoQuickMakeCardY.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(type, note, operType, memo, changeTable, "后台数据库日志");

            //办卡成功后提示充值
            SetValueByPramId("mc_success_sav_alert", rdoAftSuccessSavAlertY.Checked ? "1" : "0");
            note = "办卡成功后提示充值：" + (rdoAftSuccessSavAlertY.Checked ? "启用" : "不启用");
            memo = rdoAftSuccessSavAlertY.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(type, note, operType, memo, changeTable, "后台数据库日志");

            //计次消费会员密码
            SetValueByPramId("pos_vip_jici_pwd", rdoVipJiCiPwdY.Checked ? "1" : "0");
            note = "会员计次充值消费输入密码：" + (rdoVipJiCiPwdY.Checked ? "启用" : "不启用");
            memo = rdoVipJiCiPwdY.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(type, note, operType, memo, changeTable, "后台数据库日志");

            //计次年卡每天使用次数
            #region 计次年卡每天使用次数
            string nianKa = string.Empty;
            // The yearly count-card value is validated before it is written. An empty or sub-1
            // count shows an alert and returns, but every setting saved above stays stored.
            if (yearDegreeY.Checked)
            {
                if (yearDegreeNum.Text.Trim() != "")
                {
                    // Convert.ToInt32 throws FormatException on non-numeric text and
                    // OverflowException on values outside the int range. That ends up in the outer
                    // catch as a "save failed" alert, after the earlier keys have already been
                    // written.
                    if (Convert.ToInt32(yearDegreeNum.Text.Trim()) < 1)
                    {
                        Alert("计次年卡启用后，次数必须大于0！", this.Page);
                        yearDegreeNum.Focus();
                        return;
                    }
                    else
                    {
                        //提示文本
                        string txtVal = yearDegreeNum.Text.Trim();
                        // Builds "1/count"; for example, a count of 3 gives "1/3". showData later
                        // checks for the '/' and shows the part after it. The count is stored as
                        // trimmed text, not as the parsed integer.
                        nianKa += "1";
                        nianKa += "/";
                        nianKa += txtVal;
                    }
                }
                else
                {
                    Alert("计次年卡启用后，次数不可为空！", this.Page);
                    yearDegreeNum.Focus();
                    return;
                }
            }
            else
                nianKa = "0";
            //统一设置自定义属性值
            PubClass.SetSystemValue("annualcard_flag", nianKa);
            // The log text uses the untrimmed box content, while the stored value used the trimmed
            // form.
            note = "计次年卡每天使用【多少】次以上时提示：" + (yearDegreeY.Checked ? "启用,值为：" + yearDegreeNum.Text : "不启用");
            memo = yearDegreeY.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(type, note, operType, memo, changeTable, "后台数据库日志");
            #endregion


            //积分兑换必须输入
            SetValueByPramId("score_dh_pwd", rdoScoreDhPwdY.Checked ? "1" : "0");
            note = "会员积分兑换输入密码：" + (rdoScoreDhPwdY.Checked ? "启用" : "不启用");
            memo = rdoScoreDhPwdY.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(type, note, operType, memo, changeTable, "后台数据库日志");

            //孕婴信息
            SetValueByPramId("need_yf_in_vip", rdoNeedYfInfoInVipInfoY.Checked ? "1" : "0");
            note = "会员信息中孕婴基本信息为必填项：" + (rdoNeedYfInfoInVipInfoY.Checked ? "启用" : "不启用");
            memo = rdoNeedYfInfoInVipInfoY.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(type, note, operType, memo, changeTable, "后台数据库日志");

            //其他门店卡标示
            SetValueByPramId("pos_show_nonevip_msg", rdoShowOtherAreaMsgY.Checked ? "1" : "0");
            note = "前台其他区域会员无法使用提示：" + (rdoShowOtherAreaMsgY.Checked ? "启用" : "不启用");
            memo = rdoShowOtherAreaMsgY.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(type, note, operType, memo, changeTable, "后台数据库日志");

            //JSF
            SetValueByPramId("makecard_byface", rdoJSFY.Checked ? "1" : "0");
            note = "慧眼识人刷脸即会员：" + (rdoJSFY.Checked ? "启用" : "不启用");
            memo = rdoJSFY.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(type, note, operType, memo, changeTable, "后台数据库日志");

            //会员消费返利
            SetRebateValueByPramId("sale_vip_rebate", radoVipSaleRebate_Y.Checked ? "1" : "0");
            // The preceding write goes through SetRebateValueByPramId, a separate store from the
            // other settings. showData must read it back with GetRebateValueByPramId to match.
            note = "会员消费返利：" + (radoVipSaleRebate_Y.Checked ? "启用" : "不启用");
            memo = radoVipSaleRebate_Y.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(type, note, operType, memo, changeTable, "后台数据库日志");

            //IC卡最新密码
            SetValueByPramId("validate_ic_pwd", rdoValidateM1Y.Checked ? "1" : "0");
            note = "验证IC卡最新密码：" + (rdoValidateM1Y.Checked ? "启用" : "不启用");
            memo = rdoValidateM1Y.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(type, note, operType, memo, changeTable, "后台数据库日志");

            //加盟店默认设置
            SetValueByPramId("vip_default_branch", rdoVipDefaultBranchY.Checked ? "1" : "0");
            note = "加盟店独立会员默认设置：" + (rdoVipDefaultBranchY.Checked ? "启用" : "不启用");
            memo = rdoVipDefaultBranchY.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(type, note, operType, memo, changeTable, "后台数据库日志");

            // 会员信息修改二次校验
            SetValueByPramId("vip_modify_check", rboModifyVIPCheck_Y.Checked ? "1" : "0");
            note = "会员信息修改二次校验：" + (rboModifyVIPCheck_Y.Checked ? "启用" : "不启用");
            memo = rboModifyVIPCheck_Y.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(type, note, operType, memo, changeTable, "后台数据库日志");

            //微商城会员注册按分店挏定
            SetValueByPramId("reg_use_realbranch", rdoRegisterUseRealBranch_Y.Checked ? "1" : "0");
            note = "微商城会员注册按实际分店绑定：" + (rdoRegisterUseRealBranch_Y.Checked ? "启用" : "不启用");
            memo = rdoRegisterUseRealBranch_Y.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(type, note, operType, memo, changeTable, "后台数据库日志");

            //PLUS会员相关设置
            //PLUS会员自动升降级设置
            SetValueByPramId(
                "plus_auto_vip_type",
                (rdoPlusAutoUpgrade_Y.Checked ? "1" : "0") + "/" +
                (rdoPlusAutoDowngrade_Y.Checked ? "1" : "0")
            );
            // The preceding write packs two flags into "upgrade/downgrade"; for example "1/0".
            // showData decodes this with StartsWith("1") and EndsWith("/1"), so the order of the
            // parts matters.
            note = string.Format(
                "PLUS会员自动升降级（自动升级/自动降级）：{0}/{1}",
                    rdoPlusAutoUpgrade_Y.Checked ? "启用" : "不启用",
                    rdoPlusAutoDowngrade_Y.Checked ? "启用" : "不启用"
                   );//note
            memo = string.Format(
                "{0}/{1}",
                rdoPlusAutoUpgrade_Y.Checked ? "启用" : "不启用",
                rdoPlusAutoDowngrade_Y.Checked ? "启用" : "不启用");//memo
            PubClass.GetOperLog(type, note, operType, memo, changeTable, "后台数据库日志");

            //微订单下单是否自动绑定会员推荐人  
            SetValueByPramId("wx_set_referrer", rdoWxSetReferrer_Y.Checked ? "1" : "0");
            note = "微订单下单自动绑定会员推荐人：" + (rdoWxSetReferrer_Y.Checked ? "启用" : "不启用");
            memo = rdoWxSetReferrer_Y.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(type, note, operType, memo, changeTable, "后台数据库日志");

            //会员登录 VIP 前台未绑定微小店提示框
            SetValueByPramId("vip_wxd_tips", rdoVipWxdTips_Y.Checked ? "1" : "0");
            note = "前台未绑定微小店的会员登录时弹提示框：" + (rdoVipWxdTips_Y.Checked ? "启用" : "不启用");
            memo = rdoVipWxdTips_Y.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(type, note, operType, memo, changeTable, "后台数据库日志");

            //代金券参与PLUS消费返利
            SetValueByPramId("plus_dj_flag", rdoPlusDjFlagY.Checked ? "0" : "1");
            // This key uses inverted encoding: the "Y" radio stores "0" and "N" stores "1".
            // showData reads it the same inverted way, treating "0" (also its default) as checked
            // Y.
            note = "代金券参与PLUS消费返利：" + (rdoPlusDjFlagY.Checked ? "启用" : "不启用");
            memo = rdoPlusDjFlagY.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(type, note, operType, memo, changeTable, "后台数据库日志");
            //积分消费参与PLUS会员消费返利
            SetValueByPramId("plus_jf_flag", rdoPlusJfFlagY.Checked ? "0" : "1");
            // plus_jf_flag uses the same inverted encoding as plus_dj_flag: "0" means the Y radio.
            note = "积分消费参与PLUS会员消费返利：" + (rdoPlusJfFlagY.Checked ? "启用" : "不启用");
            memo = rdoPlusJfFlagY.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(type, note, operType, memo, changeTable, "后台数据库日志");

            //专项余额限制门店消费类型为且的关系  
            SetValueByPramId("vip_specsav_branch", rdoVipUseSpecSavY.Checked ? "1" : "0");
            note = "专项余额限制门店消费类型为且的关系：" + (rdoVipUseSpecSavY.Checked ? "启用" : "不启用");
            memo = rdoVipUseSpecSavY.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(type, note, operType, memo, changeTable, "后台数据库日志");

            #region 会员打印显示

            //"会员卡号"
            SetValueByPramId("pos_vipno_print", rdoVipNo.Checked ? "1" : "0");
            note = "会员前台消费打印会员卡号：" + (rdoVipNo.Checked ? "启用" : "不启用");
            memo = rdoVipNo.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(type, note, operType, memo, changeTable, "后台数据库日志");

            //"会员姓名"
            SetValueByPramId("pos_vipname_print", rdoVipName.Checked ? "1" : "0");
            note = "会员前台消费打印会员姓名：" + (rdoVipName.Checked ? "启用" : "不启用");
            memo = rdoVipName.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(type, note, operType, memo, changeTable, "后台数据库日志");

            //"会员类型"
            SetValueByPramId("pos_viptype_print", rdoVipType.Checked ? "1" : "0");
            note = "会员前台消费打印会员等级：" + (rdoVipType.Checked ? "启用" : "不启用");
            memo = rdoVipType.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(type, note, operType, memo, changeTable, "后台数据库日志");

            //"本次积分"
            SetValueByPramId("pos_print_jf_bc", rdoVipCurPoints.Checked ? "1" : "0");
            note = "会员前台消费打印本次积分：" + (rdoVipCurPoints.Checked ? "启用" : "不启用");
            memo = rdoVipCurPoints.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(type, note, operType, memo, changeTable, "后台数据库日志");

            //"积分合计"
            SetValueByPramId("pos_vip_consume", rdoVipConsumePoints.Checked ? "1" : "0");
            note = "会员前台消费打印积分合计：" + (rdoVipConsumePoints.Checked ? "启用" : "不启用");
            memo = rdoVipConsumePoints.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(type, note, operType, memo, changeTable, "后台数据库日志");

            //"重打印不打印储值余额和剩余积分"
            SetValueByPramId("pos_vip_reprint", rdoVipReprint.Checked ? "1" : "0");
            note = "重打印不打印储值余额和剩余积分：" + (rdoVipReprint.Checked ? "启用" : "不启用");
            memo = rdoVipReprint.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(type, note, operType, memo, changeTable, "后台数据库日志");

            //"可用次数"
            SetValueByPramId("pos_vip_usenum", rdoVipVipUseNum.Checked ? "1" : "0");
            note = "会员前台消费打印可用次数：" + (rdoVipVipUseNum.Checked ? "启用" : "不启用");
            memo = rdoVipVipUseNum.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(type, note, operType, memo, changeTable, "后台数据库日志");

            //"有效期限"
            SetValueByPramId("pos_vip_validdate", rdoVipValiadDate.Checked ? "1" : "0");
            note = "会员前台消费打印有效期限：" + (rdoVipValiadDate.Checked ? "启用" : "不启用");
            memo = rdoVipValiadDate.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(type, note, operType, memo, changeTable, "后台数据库日志");

            //"居住地址"
            SetValueByPramId("pos_vip_address", rdoVipAddress.Checked ? "1" : "0");
            note = "会员前台消费打印居住地址：" + (rdoVipAddress.Checked ? "启用" : "不启用");
            memo = rdoVipAddress.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(type, note, operType, memo, changeTable, "后台数据库日志");

            //详细地址
            SetValueByPramId("pos_vip_detail_addr", rdoVipDetailAddress.Checked ? "1" : "0");
            note = "会员前台消费打印详细地址：" + (rdoVipDetailAddress.Checked ? "启用" : "不启用");
            memo = rdoVipDetailAddress.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(type, note, operType, memo, changeTable, "后台数据库日志");

            //手机号码
            SetValueByPramId("pos_vip_tel", rdoVipTel.Checked ? "1" : "0");
            note = "会员前台消费打印手机号码：" + (rdoVipTel.Checked ? "启用" : "不启用");
            memo = rdoVipTel.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(type, note, operType, memo, changeTable, "后台数据库日志");

            //会员手机号不允许为空
            SetValueByPramId("must_vip_tel_in", rdoVipTelNotNull_Y.Checked ? "1" : "0");
            note = "会员手机号不允许为空：" + (rdoVipTelNotNull_Y.Checked ? "启用" : "不启用");
            memo = rdoVipTelNotNull_Y.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(type, note, operType, memo, changeTable, "后台数据库日志");

            //"寄存取货打印手机号码"
            SetValueByPramId("deposit_print_mobile", rdoPosDepositPrintMobileY.Checked ? "1" : "0");
            note = "会员寄存取货打印手机号：" + (rdoPosDepositPrintMobileY.Checked ? "启用" : "不启用");
            memo = rdoPosDepositPrintMobileY.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(type, note, operType, memo, changeTable, "后台数据库日志");

            //"会员限量特价单"
            SetValueByPramId("vip_spe_price", rdoSpePriceY.Checked ? "1" : "0");
            note = "会员限量特价单：" + (rdoSpePriceY.Checked ? "启用" : "不启用");
            memo = rdoSpePriceY.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(type, note, operType, memo, changeTable, "后台数据库日志");

            //"计次充值时选取会员营业员"
            SetValueByPramId("auto_vip_sale_jc", rdoAutoVipSaleJCY.Checked ? "1" : "0");
            note = "计次充值时自动选取会员营业员：" + (rdoAutoVipSaleJCY.Checked ? "启用" : "不启用");
            memo = rdoAutoVipSaleJCY.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(type, note, operType, memo, changeTable, "后台数据库日志");

            //"前台会员消费是否打印备注"
            SetValueByPramId("pos_print_vip_memo", rdoPosPrintVipMemo_Y.Checked ? "1" : "0");
            note = "前台会员消费打印会员备注：" + (rdoPosPrintVipMemo_Y.Checked ? "启用" : "不启用");
            memo = rdoPosPrintVipMemo_Y.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(type, note, operType, memo, changeTable, "后台数据库日志");

            //"前台会员寄存是否打印剩余商品明细"
            SetValueByPramId("pos_print_vip_jc", rdoPosPrintVipJC_Y.Checked ? "1" : "0");
            note = "前台会员寄存打印剩余商品明细：" + (rdoPosPrintVipJC_Y.Checked ? "启用" : "不启用");
            memo = rdoPosPrintVipJC_Y.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(type, note, operType, memo, changeTable, "后台数据库日志");

            //"前台会员取货是否打印剩余商品明细"
            SetValueByPramId("pos_print_vip_qh", rdoPosPrintVipQH_Y.Checked ? "1" : "0");
            note = "前台会员取货打印剩余商品明细：" + (rdoPosPrintVipQH_Y.Checked ? "启用" : "不启用");
            memo = rdoPosPrintVipQH_Y.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(type, note, operType, memo, changeTable, "后台数据库日志");

            //会员消费打印会员节省的差价
            SetValueByPramId("pos_print_plusprice", rdoPosPrintPlusPrice_Y.Checked ? "1" : "0");
            note = "前台会员消费打印PLUS节省差价：" + (rdoPosPrintPlusPrice_Y.Checked ? "启用" : "不启用");
            memo = rdoPosPrintPlusPrice_Y.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(type, note, operType, memo, changeTable, "后台数据库日志");

            //会员消费打印PLUS会员购买二维码
            SetValueByPramId("pos_print_plusqrcode", rdoPosPrintPlusQRCode_Y.Checked ? "1" : "0");
            note = "前台会员消费打印PLUS购买二维码：" + (rdoPosPrintPlusQRCode_Y.Checked ? "启用" : "不启用");
            memo = rdoPosPrintPlusQRCode_Y.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(type, note, operType, memo, changeTable, "后台数据库日志");

            // Stored as "1" only when both the QR code radio and the no-limit checkbox are on.
            // With the QR option off, "0" is saved whatever the checkbox shows.
            SetValueByPramId("pos_plus_nolimit", rdoPosPrintPlusQRCode_Y.Checked && ckbPrintPlus.Checked ? "1" : "0");
            note = "前台会员消费打印PLUS购买二维码(不限制商品)：" + (rdoPosPrintPlusQRCode_Y.Checked && ckbPrintPlus.Checked ? "启用" : "不启用");
            memo = rdoPosPrintPlusQRCode_Y.Checked && ckbPrintPlus.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(type, note, operType, memo, changeTable, "后台数据库日志");

            //前台预售套餐消费打印剩余金额
            SetValueByPramId("pos_print_presaleprice", rdoPosPrintPresalePrice_Y.Checked ? "1" : "0");
            note = "前台预售套餐消费打印剩余金额：" + (rdoPosPrintPresalePrice_Y.Checked ? "启用" : "不启用");
            memo = rdoPosPrintPresalePrice_Y.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(type, note, operType, memo, changeTable, "后台数据库日志");

            //显示微会员标志
            SetValueByPramId("pos_show_wxvip", rdoShowWxVip_Y.Checked ? "1" : "0");
            note = "前台显示微会员标识：" + (rdoShowWxVip_Y.Checked ? "启用" : "不启用");
            memo = rdoShowWxVip_Y.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(type, note, operType, memo, changeTable, "后台数据库日志");


            //面单显示欠款及总额
            SetValueByPramId("posprint_picksum", rdoPosPrintPickSumY.Checked ? "1" : "0");
            note = "前台显示微会员标识：" + (rdoPosPrintPickSumY.Checked ? "启用" : "不启用");
            memo = rdoPosPrintPickSumY.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(type, note, operType, memo, changeTable, "后台数据库日志");

            #endregion

            //会员生日不允许为空
            SetValueByPramId("must_vip_bhd_in", rdoVipBirNotNull_Y.Checked ? "1" : "0");
            note = "会员生日不允许为空：" + (rdoVipBirNotNull_Y.Checked ? "启用" : "不启用");
            memo = rdoVipBirNotNull_Y.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(type, note, operType, memo, changeTable, "后台数据库日志");

            #endregion

            #region 会员参数
            //遍历设定会员参数提示显示文本
            string typeValue1 = string.Empty;
            // One local for each of the ten properties and three dates. Each starts empty and ends
            // as either "0" (disabled) or "1/name" (enabled with a name). A name is required
            // whenever the option is enabled, or the save returns early.
            string typeValue2 = string.Empty;
            string typeValue3 = string.Empty;
            string typeValue4 = string.Empty;
            string typeValue5 = string.Empty;
            string typeValue6 = string.Empty;
            string typeValue7 = string.Empty;
            string typeValue8 = string.Empty;
            string typeValue9 = string.Empty;
            string typeValue10 = string.Empty;
            string typeDate1 = string.Empty;
            string typeDate2 = string.Empty;
            string typeDate3 = string.Empty;
            #region 遍历设定会员参数提示显示文本
            //属性
            if (rdoPro1Y.Checked)
            {
                // An enabled property with a blank name stops the save at this point, so no custom
                // property or special date value is written on this request. The general settings
                // above were already stored.
                if (txtTypeName1.Text.Trim() != "")
                {
                    //提示文本
                    string txtVal = txtTypeName1.Text.Trim();
                    // For example, an enabled property named "Hobby" becomes "1/Hobby". showData
                    // splits on '/' and shows index 1, so a name containing '/' would display only
                    // its first segment.
                    typeValue1 += "1";
                    typeValue1 += "/";
                    typeValue1 += txtVal;
                }
                else
                {
                    // Returns inside the try, so neither the success alert nor the reload through
                    // showData runs. The user's input stays on the form.
                    Alert("自定义属性启用后，名称不可为空！", this.Page);
                    txtTypeName1.Focus();
                    return;
                }
            }
            else
                typeValue1 = "0";

            // Properties 2 to 10 repeat the same enabled/name check, each using its own radio and
            // text box.
            if (rdoPro2Y.Checked)
            {
                if (txtTypeName2.Text.Trim() != "")
                {
                    //提示文本
                    string txtVal = txtTypeName2.Text.Trim();
                    typeValue2 += "1";
                    typeValue2 += "/";
                    typeValue2 += txtVal;
                }
                else
                {
                    Alert("自定义属性启用后，名称不可为空！", this.Page);
                    txtTypeName2.Focus();
                    return;
                }
            }
            else
                typeValue2 = "0";

            if (rdoPro3Y.Checked)
            {
                if (txtTypeName3.Text.Trim() != "")
                {
                    //提示文本
                    string txtVal = txtTypeName3.Text.Trim();
                    typeValue3 += "1";
                    typeValue3 += "/";
                    typeValue3 += txtVal;
                }
                else
                {
                    Alert("自定义属性启用后，名称不可为空！", this.Page);
                    txtTypeName3.Focus();
                    return;
                }
            }
            else
                typeValue3 = "0";

            if (rdoPro4Y.Checked)
            {
                if (txtTypeName4.Text.Trim() != "")
                {
                    //提示文本
                    string txtVal = txtTypeName4.Text.Trim();
                    typeValue4 += "1";
                    typeValue4 += "/";
                    typeValue4 += txtVal;
                }
                else
                {
                    Alert("自定义属性启用后，名称不可为空！", this.Page);
                    txtTypeName4.Focus();
                    return;
                }
            }
            else
                typeValue4 = "0";

            if (rdoPro5Y.Checked)
            {
                if (txtTypeName5.Text.Trim() != "")
                {
                    //提示文本
                    string txtVal = txtTypeName5.Text.Trim();
                    typeValue5 += "1";
                    typeValue5 += "/";
                    typeValue5 += txtVal;
                }
                else
                {
                    Alert("自定义属性启用后，名称不可为空！", this.Page);
                    txtTypeName5.Focus();
                    return;
                }
            }
            else
                typeValue5 = "0";

            if (rdoPro6Y.Checked)
            {
                if (txtTypeName6.Text.Trim() != "")
                {
                    //提示文本
                    string txtVal = txtTypeName6.Text.Trim();
                    typeValue6 += "1";
                    typeValue6 += "/";
                    typeValue6 += txtVal;
                }
                else
                {
                    Alert("自定义属性启用后，名称不可为空！", this.Page);
                    txtTypeName6.Focus();
                    return;
                }
            }
            else
                typeValue6 = "0";

            if (rdoPro7Y.Checked)
            {
                if (txtTypeName7.Text.Trim() != "")
                {
                    //提示文本
                    string txtVal = txtTypeName7.Text.Trim();
                    typeValue7 += "1";
                    typeValue7 += "/";
                    typeValue7 += txtVal;
                }
                else
                {
                    Alert("自定义属性启用后，名称不可为空！", this.Page);
                    txtTypeName7.Focus();
                    return;
                }
            }
            else
                typeValue7 = "0";

            if (rdoPro8Y.Checked)
            {
                if (txtTypeName8.Text.Trim() != "")
                {
                    //提示文本
                    string txtVal = txtTypeName8.Text.Trim();
                    typeValue8 += "1";
                    typeValue8 += "/";
                    typeValue8 += txtVal;
                }
                else
                {
                    Alert("自定义属性启用后，名称不可为空！", this.Page);
                    txtTypeName8.Focus();
                    return;
                }
            }
            else
                typeValue8 = "0";

            if (rdoPro9Y.Checked)
            {
                if (txtTypeName9.Text.Trim() != "")
                {
                    //提示文本
                    string txtVal = txtTypeName9.Text.Trim();
                    typeValue9 += "1";
                    typeValue9 += "/";
                    typeValue9 += txtVal;
                }
                else
                {
                    Alert("自定义属性启用后，名称不可为空！", this.Page);
                    txtTypeName9.Focus();
                    return;
                }
            }
            else
                typeValue9 = "0";

            if (rdoPro10Y.Checked)
            {
                if (txtTypeName10.Text.Trim() != "")
                {
                    //提示文本
                    string txtVal = txtTypeName10.Text.Trim();
                    typeValue10 += "1";
                    typeValue10 += "/";
                    typeValue10 += txtVal;
                }
                else
                {
                    Alert("自定义属性启用后，名称不可为空！", this.Page);
                    txtTypeName10.Focus();
                    return;
                }
            }
            else
                typeValue10 = "0";

            //特殊日期
            if (rdoDate1Y.Checked)
            {
                // Special dates use the same "1/name" or "0" encoding and the same early return.
                // Only the alert text differs from the properties.
                if (txtDateName1.Text.Trim() != "")
                {
                    //提示文本
                    string txtVal = txtDateName1.Text.Trim();
                    typeDate1 += "1";
                    typeDate1 += "/";
                    typeDate1 += txtVal;
                }
                else
                {
                    Alert("自定义特殊日期启用后，名称不可为空！", this.Page);
                    txtDateName1.Focus();
                    return;
                }
            }
            else
                typeDate1 = "0";

            if (rdoDate2Y.Checked)
            {
                if (txtDateName2.Text.Trim() != "")
                {
                    //提示文本
                    string txtVal = txtDateName2.Text.Trim();
                    typeDate2 += "1";
                    typeDate2 += "/";
                    typeDate2 += txtVal;
                }
                else
                {
                    Alert("自定义特殊日期启用后，名称不可为空！", this.Page);
                    txtDateName2.Focus();
                    return;
                }
            }
            else
                typeDate2 = "0";
            if (rdoDate3Y.Checked)
            {
                if (txtDateName3.Text.Trim() != "")
                {
                    //提示文本
                    string txtVal = txtDateName3.Text.Trim();
                    typeDate3 += "1";
                    typeDate3 += "/";
                    typeDate3 += txtVal;
                }
                else
                {
                    Alert("自定义特殊日期启用后，名称不可为空！", this.Page);
                    txtDateName3.Focus();
                    return;
                }
            }
            else
                typeDate3 = "0";
            #endregion
            //统一设置自定义属性值
            PubClass.SetSystemValue("annex_property1", typeValue1);
            // All thirteen custom values are written together here, after every check has passed.
            // They are stored through PubClass.SetSystemValue, not the CommonBLL wrapper used for
            // the other keys.
            PubClass.SetSystemValue("annex_property2", typeValue2);
            PubClass.SetSystemValue("annex_property3", typeValue3);
            PubClass.SetSystemValue("annex_property4", typeValue4);
            PubClass.SetSystemValue("annex_property5", typeValue5);
            PubClass.SetSystemValue("annex_property6", typeValue6);
            PubClass.SetSystemValue("annex_property7", typeValue7);
            PubClass.SetSystemValue("annex_property8", typeValue8);
            PubClass.SetSystemValue("annex_property9", typeValue9);
            PubClass.SetSystemValue("annex_property10", typeValue10);
            PubClass.SetSystemValue("vip_spec_date1", typeDate1);
            PubClass.SetSystemValue("vip_spec_date2", typeDate2);
            PubClass.SetSystemValue("vip_spec_date3", typeDate3);

            // The note includes the raw name whenever the box has text, while memo follows only
            // the radio. A disabled property whose box was not cleared would therefore be logged
            // with its name.
            note = "设置 -- 属性1" + (string.IsNullOrEmpty(txtTypeName1.Text) ? "" : ",值为：" + txtTypeName1.Text);
            memo = rdoPro1Y.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(type, note, operType, memo, changeTable, "后台数据库日志");

            note = "设置 -- 属性2" + (string.IsNullOrEmpty(txtTypeName2.Text) ? "" : ",值为：" + txtTypeName2.Text);
            memo = rdoPro2Y.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(type, note, operType, memo, changeTable, "后台数据库日志");

            note = "设置 -- 属性3" + (string.IsNullOrEmpty(txtTypeName3.Text) ? "" : ",值为：" + txtTypeName3.Text);
            memo = rdoPro3Y.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(type, note, operType, memo, changeTable, "后台数据库日志");

            note = "设置 -- 属性4" + (string.IsNullOrEmpty(txtTypeName4.Text) ? "" : ",值为：" + txtTypeName4.Text);
            memo = rdoPro4Y.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(type, note, operType, memo, changeTable, "后台数据库日志");

            note = "设置 -- 属性5" + (string.IsNullOrEmpty(txtTypeName5.Text) ? "" : ",值为：" + txtTypeName5.Text);
            memo = rdoPro5Y.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(type, note, operType, memo, changeTable, "后台数据库日志");

            note = "设置 -- 属性6" + (string.IsNullOrEmpty(txtTypeName6.Text) ? "" : ",值为：" + txtTypeName6.Text);
            memo = rdoPro6Y.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(type, note, operType, memo, changeTable, "后台数据库日志");

            note = "设置 -- 属性7" + (string.IsNullOrEmpty(txtTypeName7.Text) ? "" : ",值为：" + txtTypeName7.Text);
            memo = rdoPro7Y.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(type, note, operType, memo, changeTable, "后台数据库日志");

            note = "设置 -- 属性8" + (string.IsNullOrEmpty(txtTypeName8.Text) ? "" : ",值为：" + txtTypeName8.Text);
            memo = rdoPro8Y.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(type, note, operType, memo, changeTable, "后台数据库日志");

            note = "设置 -- 属性9" + (string.IsNullOrEmpty(txtTypeName9.Text) ? "" : ",值为：" + txtTypeName9.Text);
            memo = rdoPro9Y.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(type, note, operType, memo, changeTable, "后台数据库日志");

            note = "设置 -- 属性10" + (string.IsNullOrEmpty(txtTypeName10.Text) ? "" : ",值为：" + txtTypeName10.Text);
            memo = rdoPro10Y.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(type, note, operType, memo, changeTable, "后台数据库日志");
            #endregion

            #region 代码表
            //数据库保存体统代码特殊类型
            UpdateCodeType("V1", rdoPro1Y.Checked ? "1" : "0", txtTypeName1.Text.Trim()); ;
            // Mirrors each property into the code table with a type number and a "1"/"0" flag. The
            // properties use type numbers V1 to V9, and the tenth property uses V0. The return
            // counts are ignored.
            UpdateCodeType("V2", rdoPro2Y.Checked ? "1" : "0", txtTypeName2.Text.Trim());
            UpdateCodeType("V3", rdoPro3Y.Checked ? "1" : "0", txtTypeName3.Text.Trim());
            UpdateCodeType("V4", rdoPro4Y.Checked ? "1" : "0", txtTypeName4.Text.Trim());
            UpdateCodeType("V5", rdoPro5Y.Checked ? "1" : "0", txtTypeName5.Text.Trim());
            UpdateCodeType("V6", rdoPro6Y.Checked ? "1" : "0", txtTypeName6.Text.Trim());
            UpdateCodeType("V7", rdoPro7Y.Checked ? "1" : "0", txtTypeName7.Text.Trim());
            UpdateCodeType("V8", rdoPro8Y.Checked ? "1" : "0", txtTypeName8.Text.Trim());
            UpdateCodeType("V9", rdoPro9Y.Checked ? "1" : "0", txtTypeName9.Text.Trim());
            UpdateCodeType("V0", rdoPro10Y.Checked ? "1" : "0", txtTypeName10.Text.Trim());

            // Special dates use type numbers d1 to d3 in the same code table.
            UpdateCodeType("d1", rdoDate1Y.Checked ? "1" : "0", txtDateName1.Text.Trim());
            UpdateCodeType("d2", rdoDate2Y.Checked ? "1" : "0", txtDateName2.Text.Trim());
            UpdateCodeType("d3", rdoDate3Y.Checked ? "1" : "0", txtDateName3.Text.Trim());
            #endregion

            // A fixed script key is used, so the page registers at most one success alert per
            // request under "SHOW15".
            ScriptManager.RegisterStartupScript(this.Page, this.GetType(), "SHOW15", "<script>alert('保存成功!');</script>", false);

            // Reloads every control from the stored values, so the form shows what was actually
            // saved, for example the decimal form of the days fields or 2 for non-positive
            // validity years.
            showData();
            return;
        }
        catch (Exception ex)
        {
            // ex.Message is placed inside a JavaScript string literal. "\\n" in C# produces the
            // two characters \n, which the browser's alert shows as a line break.
            ScriptManager.RegisterStartupScript(this.Page, this.GetType(), "SHOW16", "<script>alert('保存失败!\\n" + ex.Message + "');</script>", false);
            return;
        }
    }

    //默认
    protected void btnDefault_Click(Object sender, EventArgs e)
    {
        // Resets the settings to their defaults; SetDefault does its own alerting for both success
        // and failure.
        SetDefault();
    }

    #endregion

    #region 自定义方法

    /// <summary>
    /// One instance per page object, used only by UpdateCodeType below.
    /// </summary>
    private EVMETOR.ISHOP4.BLL.BDBaseCodeBll _objBaseCodeBll = new EVMETOR.ISHOP4.BLL.BDBaseCodeBll();

    /// <summary>
    /// Returns the count reported by BDBaseCodeBll.UpdateCodeType. Its callers in this class ignore
    /// it.
    /// </summary>
    int UpdateCodeType(string typeno, string values, string name)
    {
        return _objBaseCodeBll.UpdateCodeType(typeno, values, name);
    }

    /// <summary>
    /// Writes fixed defaults for a subset of the keys that btnSave_Click handles. Keys such as
    /// vip_pre_days, quick_makecard and the PLUS options are left as stored. The custom properties
    /// and dates are not reset: they are rebuilt from whatever the controls currently show.
    /// </summary>
    public void SetDefault()
    {
        try
        {
            // The general defaults are written with no logging, unlike the save path, so resets
            // leave no operation log entries.
            SetValueByPramId("pos_vipno_visible", "0");
            SetValueByPramId("pos_vip_password", "0");
            SetValueByPramId("IsScorePwd", "0");
            SetValueByPramId("pos_vip_pay_password", "1");
            SetValueByPramId("auto_vip_pay", "0");
            SetValueByPramId("jf_change_zero", "1");
            SetValueByPramId("vip_bthtip_days", "0");
            SetValueByPramId("pos_vip_valid_day", "2");
            SetValueByPramId("pos_save_valid_day", "3");
            SetValueByPramId("can_vip_tel_same", "0");
            SetValueByPramId("can_vip_social_same", "0");
            SetValueByPramId("can_vip_card_change", "0");
            SetValueByPramId("vip_otherbranch_qty", "0");
            SetValueByPramId("vip_change_branch", "0");
            // The same "price/type/discount" format that btnSave_Click writes. showData splits
            // "1/0/100" into price "1", type "0" and discount "100".
            SetValueByPramId("vip_birthday_price", "1/0/100");
            SetValueByPramId("vip_accpay_tip", "0");
            SetValueByPramId("score_dh_pwd", "0");
            SetValueByPramId("pos_show_nonevip_msg", "0");

            SetValueByPramId("pos_vipno_print", "1");
            SetValueByPramId("pos_vipname_print", "0");
            SetValueByPramId("pos_print_jf_bc", "1");
            SetValueByPramId("pos_vip_consume", "1");
            SetValueByPramId("pos_vip_reprint", "1");
            SetValueByPramId("pos_vip_usenum", "0");
            SetValueByPramId("pos_vip_validdate", "0");
            SetValueByPramId("pos_vip_address", "0");
            SetValueByPramId("pos_vip_detail_addr", "0");
            SetValueByPramId("pos_vip_tel", "0");
            SetValueByPramId("must_vip_tel_in", "0");
            // These two keys are written here but are never read or saved anywhere else in this
            // class, so this page has no control for them.
            SetValueByPramId("pos_tel_protect", "1");
            SetValueByPramId("posprint_tel_protect", "1");
            SetValueByPramId("deposit_print_mobile", "1");
            SetValueByPramId("pos_print_vip_memo", "0");

            // The last fixed default; the custom property and date values after this point depend
            // on the current page state.
            SetValueByPramId("posprint_picksum", "0");

            //遍历显示设置隐藏或属性显示的控件
            string typeValue1 = string.Empty;
            // Same encoding as in btnSave_Click, but with no blank-name check. An enabled property
            // with a blank box keeps the empty string and is stored as "".
            string typeValue2 = string.Empty;
            string typeValue3 = string.Empty;
            string typeValue4 = string.Empty;
            string typeValue5 = string.Empty;
            string typeValue6 = string.Empty;
            string typeValue7 = string.Empty;
            string typeValue8 = string.Empty;
            string typeValue9 = string.Empty;
            string typeValue10 = string.Empty;
            string typeDate1 = string.Empty;
            string typeDate2 = string.Empty;
            string typeDate3 = string.Empty;
            #region 遍历显示设置隐藏或属性显示的控件
            //属性
            if (rdoPro1Y.Checked)
            {
                // If the box is blank, nothing is appended and the value stays "". When showData
                // later reads a "" value, it treats that property as disabled.
                if (txtTypeName1.Text.Trim() != "")
                {
                    //提示文本
                    string txtVal = txtTypeName1.Text.Trim();
                    typeValue1 += "1";
                    typeValue1 += "/";
                    typeValue1 += txtVal;
                }
            }
            else
                typeValue1 = "0";

            if (rdoPro2Y.Checked)
            {
                if (txtTypeName2.Text.Trim() != "")
                {
                    //提示文本
                    string txtVal = txtTypeName2.Text.Trim();
                    typeValue2 += "1";
                    typeValue2 += "/";
                    typeValue2 += txtVal;
                }
            }
            else
                typeValue2 = "0";

            if (rdoPro3Y.Checked)
            {
                if (txtTypeName3.Text.Trim() != "")
                {
                    //提示文本
                    string txtVal = txtTypeName3.Text.Trim();
                    typeValue3 += "1";
                    typeValue3 += "/";
                    typeValue3 += txtVal;
                }
            }
            else
                typeValue3 = "0";

            if (rdoPro4Y.Checked)
            {
                if (txtTypeName4.Text.Trim() != "")
                {
                    //提示文本
                    string txtVal = txtTypeName4.Text.Trim();
                    typeValue4 += "1";
                    typeValue4 += "/";
                    typeValue4 += txtVal;
                }
            }
            else
                typeValue4 = "0";

            if (rdoPro5Y.Checked)
            {
                if (txtTypeName5.Text.Trim() != "")
                {
                    //提示文本
                    string txtVal = txtTypeName5.Text.Trim();
                    typeValue5 += "1";
                    typeValue5 += "/";
                    typeValue5 += txtVal;
                }
            }
            else
                typeValue5 = "0";

            if (rdoPro6Y.Checked)
            {
                if (txtTypeName6.Text.Trim() != "")
                {
                    //提示文本
                    string txtVal = txtTypeName6.Text.Trim();
                    typeValue6 += "1";
                    typeValue6 += "/";
                    typeValue6 += txtVal;
                }
            }
            else
                typeValue6 = "0";

            if (rdoPro7Y.Checked)
            {
                if (txtTypeName7.Text.Trim() != "")
                {
                    //提示文本
                    string txtVal = txtTypeName7.Text.Trim();
                    typeValue7 += "1";
                    typeValue7 += "/";
                    typeValue7 += txtVal;
                }
            }
            else
                typeValue7 = "0";

            if (rdoPro8Y.Checked)
            {
                if (txtTypeName8.Text.Trim() != "")
                {
                    //提示文本
                    string txtVal = txtTypeName8.Text.Trim();
                    typeValue8 += "1";
                    typeValue8 += "/";
                    typeValue8 += txtVal;
                }
            }
            else
                typeValue8 = "0";

            if (rdoPro9Y.Checked)
            {
                if (txtTypeName9.Text.Trim() != "")
                {
                    //提示文本
                    string txtVal = txtTypeName9.Text.Trim();
                    typeValue9 += "1";
                    typeValue9 += "/";
                    typeValue9 += txtVal;
                }
            }
            else
                typeValue9 = "0";

            if (rdoPro10Y.Checked)
            {
                if (txtTypeName10.Text.Trim() != "")
                {
                    //提示文本
                    string txtVal = txtTypeName10.Text.Trim();
                    typeValue10 += "1";
                    typeValue10 += "/";
                    typeValue10 += txtVal;
                }
            }
            else
                typeValue10 = "0";

            //特殊日期
            if (rdoDate1Y.Checked)
            {
                if (txtDateName1.Text.Trim() != "")
                {
                    //提示文本
                    string txtVal = txtDateName1.Text.Trim();
                    typeDate1 += "1";
                    typeDate1 += "/";
                    typeDate1 += txtVal;
                }
            }
            else
                typeDate1 = "0";

            if (rdoDate2Y.Checked)
            {
                if (txtDateName2.Text.Trim() != "")
                {
                    //提示文本
                    string txtVal = txtDateName2.Text.Trim();
                    typeDate2 += "1";
                    typeDate2 += "/";
                    typeDate2 += txtVal;
                }
            }
            else
                typeDate2 = "0";

            if (rdoDate3Y.Checked)
            {
                if (txtDateName3.Text.Trim() != "")
                {
                    //提示文本
                    string txtVal = txtDateName3.Text.Trim();
                    typeDate3 += "1";
                    typeDate3 += "/";
                    typeDate3 += txtVal;
                }
            }
            else
                typeDate3 = "0";

            #endregion

            

            //统一设置自定义属性值
            PubClass.SetSystemValue("annex_property1", typeValue1);
            // These writes mirror btnSave_Click, except that the values are not checked first, so
            // empty strings can be stored.
            PubClass.SetSystemValue("annex_property2", typeValue2);
            PubClass.SetSystemValue("annex_property3", typeValue3);
            PubClass.SetSystemValue("annex_property4", typeValue4);
            PubClass.SetSystemValue("annex_property5", typeValue5);
            PubClass.SetSystemValue("annex_property6", typeValue6);
            PubClass.SetSystemValue("annex_property7", typeValue7);
            PubClass.SetSystemValue("annex_property8", typeValue8);
            PubClass.SetSystemValue("annex_property9", typeValue9);
            PubClass.SetSystemValue("annex_property10", typeValue10);
            PubClass.SetSystemValue("vip_spec_date1", typeDate1);
            PubClass.SetSystemValue("vip_spec_date2", typeDate2);
            PubClass.SetSystemValue("vip_spec_date3", typeDate3);

            #region 代码表
            //数据库保存体统代码特殊类型
            UpdateCodeType("V1", rdoPro1Y.Checked ? "1" : "0", txtTypeName1.Text.Trim()); ;
            // The same V1–V9/V0 and d1–d3 mapping as in save, using the current radio states and
            // names.
            UpdateCodeType("V2", rdoPro2Y.Checked ? "1" : "0", txtTypeName2.Text.Trim());
            UpdateCodeType("V3", rdoPro3Y.Checked ? "1" : "0", txtTypeName3.Text.Trim());
            UpdateCodeType("V4", rdoPro4Y.Checked ? "1" : "0", txtTypeName4.Text.Trim());
            UpdateCodeType("V5", rdoPro5Y.Checked ? "1" : "0", txtTypeName5.Text.Trim());
            UpdateCodeType("V6", rdoPro6Y.Checked ? "1" : "0", txtTypeName6.Text.Trim());
            UpdateCodeType("V7", rdoPro7Y.Checked ? "1" : "0", txtTypeName7.Text.Trim());
            UpdateCodeType("V8", rdoPro8Y.Checked ? "1" : "0", txtTypeName8.Text.Trim());
            UpdateCodeType("V9", rdoPro9Y.Checked ? "1" : "0", txtTypeName9.Text.Trim());
            UpdateCodeType("V0", rdoPro10Y.Checked ? "1" : "0", txtTypeName10.Text.Trim());

            UpdateCodeType("d1", rdoDate1Y.Checked ? "1" : "0", txtDateName1.Text.Trim());
            UpdateCodeType("d2", rdoDate2Y.Checked ? "1" : "0", txtDateName2.Text.Trim());
            UpdateCodeType("d3", rdoDate3Y.Checked ? "1" : "0", txtDateName3.Text.Trim());
            #endregion
            //刷新常规设置页面
            showData();

            // Only reached after showData returns. showData catches its own errors, so a display
            // failure still leads to this success alert.
            Alert("还原默认成功！", this.Page);
            return;
        }
        catch (Exception ex)
        {
            // The "\n" here is a real newline character passed to Alert, unlike the escaped form
            // used in the save failure script.
            Alert("还原默认失败！\n" + ex.Message, this.Page);
            return;
        }
    }

    #region 属性详细设置和可见性设置

    #region 属性
    //属性一
    protected void rdoPro1Y_CheckedChanged(object sender, EventArgs e)
    {
        // Enabling a property only unlocks its name box. The old text is kept, because only the N
        // handler clears it.
        txtTypeName1.Enabled = true;
    }
    protected void rdoPro1N_CheckedChanged(object sender, EventArgs e)
    {
        // Disabling clears the name, so a later save writes "0" for this property and the code
        // table gets an empty name.
        txtTypeName1.Enabled = false;
        txtTypeName1.Text = "";
    }

    //属性二
    protected void rdoPro2Y_CheckedChanged(object sender, EventArgs e)
    {
        // Properties 2 to 10 use the same enable/disable-and-clear handler pair, each for its own
        // text box.
        txtTypeName2.Enabled = true;
    }
    protected void rdoPro2N_CheckedChanged(object sender, EventArgs e)
    {
        txtTypeName2.Enabled = false;
        txtTypeName2.Text = "";
    }

    //属性三
    protected void rdoPro3Y_CheckedChanged(object sender, EventArgs e)
    {
        txtTypeName3.Enabled = true;
    }
    protected void rdoPro3N_CheckedChanged(object sender, EventArgs e)
    {
        txtTypeName3.Enabled = false;
        txtTypeName3.Text = "";
    }

    //属性四
    protected void rdoPro4Y_CheckedChanged(object sender, EventArgs e)
    {
        txtTypeName4.Enabled = true;
    }
    protected void rdoPro4N_CheckedChanged(object sender, EventArgs e)
    {
        txtTypeName4.Enabled = false;
        txtTypeName4.Text = "";
    }

    //属性五
    protected void rdoPro5Y_CheckedChanged(object sender, EventArgs e)
    {
        txtTypeName5.Enabled = true;
    }
    protected void rdoPro5N_CheckedChanged(object sender, EventArgs e)
    {
        txtTypeName5.Enabled = false;
        txtTypeName5.Text = "";
    }

    //属性六
    protected void rdoPro6Y_CheckedChanged(object sender, EventArgs e)
    {
        txtTypeName6.Enabled = true;
    }
    protected void rdoPro6N_CheckedChanged(object sender, EventArgs e)
    {
        txtTypeName6.Enabled = false;
        txtTypeName6.Text = "";
    }

    //属性七
    protected void rdoPro7Y_CheckedChanged(object sender, EventArgs e)
    {
        txtTypeName7.Enabled = true;
    }
    protected void rdoPro7N_CheckedChanged(object sender, EventArgs e)
    {
        txtTypeName7.Enabled = false;
        txtTypeName7.Text = "";
    }

    //属性八
    protected void rdoPro8Y_CheckedChanged(object sender, EventArgs e)
    {
        txtTypeName8.Enabled = true;
    }
    protected void rdoPro8N_CheckedChanged(object sender, EventArgs e)
    {
        txtTypeName8.Enabled = false;
        txtTypeName8.Text = "";
    }

    //属性九
    protected void rdoPro9Y_CheckedChanged(object sender, EventArgs e)
    {
        txtTypeName9.Enabled = true;
    }
    protected void rdoPro9N_CheckedChanged(object sender, EventArgs e)
    {
        txtTypeName9.Enabled = false;
        txtTypeName9.Text = "";
    }

    //属性十
    protected void rdoPro10Y_CheckedChanged(object sender, EventArgs e)
    {
        txtTypeName10.Enabled = true;
    }
    protected void rdoPro10N_CheckedChanged(object sender, EventArgs e)
    {
        txtTypeName10.Enabled = false;
        txtTypeName10.Text = "";
    }

    #endregion
    #region 特殊日期
    //生日
    protected void rdoDate1Y_CheckedChanged(object sender, EventArgs e)
    {
        // The three special dates use the same enable/disable pattern as the custom properties.
        txtDateName1.Enabled = true;
    }
    protected void rdoDate1N_CheckedChanged(object sender, EventArgs e)
    {
        txtDateName1.Enabled = false;
        txtDateName1.Text = "";
    }

    //会员日
    protected void rdoDate2Y_CheckedChanged(object sender, EventArgs e)
    {
        txtDateName2.Enabled = true;
    }
    protected void rdoDate2N_CheckedChanged(object sender, EventArgs e)
    {
        txtDateName2.Enabled = false;
        txtDateName2.Text = "";
    }

    //活动日
    protected void rdoDate3Y_CheckedChanged(object sender, EventArgs e)
    {
        txtDateName3.Enabled = true;
    }
    protected void rdoDate3N_CheckedChanged(object sender, EventArgs e)
    {
        txtDateName3.Enabled = false;
        txtDateName3.Text = "";
    }
    #endregion
    #endregion

    //自动使用年卡
    protected void yearDegreeY_CheckedChanged(object sender, EventArgs e)
    {
        // Unlocks the daily-count box. Save then requires the box to hold an integer of at least
        // 1.
        yearDegreeNum.Enabled = true;
    }
    protected void yearDegreeN_CheckedChanged(object sender, EventArgs e)
    {
        // Clearing here lets save write "0" for annualcard_flag, since the N radio makes
        // yearDegreeY unchecked.
        yearDegreeNum.Enabled = false;
        yearDegreeNum.Text = "";
    }

    #region 显示参数
    /// <summary>
    /// Adds an HTML attribute (data-id by default) carrying the setting key to the radio button's
    /// rendered output. Attributes.Add on an existing key replaces the old value, so repeated
    /// showData calls do not duplicate it.
    /// </summary>
    private void setAttribute(RadioButton control, string value, string key = "data-id")
    {
        control.Attributes.Add(key, value);
    }

    /// <summary>
    /// Copies stored settings into the controls: for each radio pair, Y is checked when the value
    /// equals "1" and N is set to the opposite. Text settings go straight into their boxes. Any
    /// exception stops the load at that point and shows one generic alert, so controls after the
    /// failing setting keep their earlier state.
    /// </summary>
    void showData()
    {
        try
        {
            #region 会员常规

            //自动弹出积分付款窗口
            setAttribute(rdo7, "auto_vip_pay");
            // When no default is passed, the one-argument GetValueByPramId applies. Whatever it
            // returns is trimmed, and anything other than "1" leaves the N radio checked.
            rdo7.Checked = GetValueByPramId("auto_vip_pay").Equals("1") ? true : false;
            rdo7_2.Checked = !(rdo7.Checked);

            //会员消费不需要输入密码
            setAttribute(rdo5, "pos_vip_password");
            rdo5.Checked = GetValueByPramId("pos_vip_password").Equals("1") ? true : false;
            rdo5_2.Checked = !(rdo5.Checked);

            //会员消费积分输入密码
            setAttribute(rdoScorePwdY, "IsScorePwd");
            rdoScorePwdY.Checked = GetValueByPramId("IsScorePwd").Equals("1") ? true : false;
            rdoScorePwdN.Checked = !(rdoScorePwdY.Checked);

            //会员储值消费自动输入密码
            setAttribute(rdoPayPwdY, "pos_vip_pay_password");
            // The default "1" makes the Y radio checked when the key has no stored value. The same
            // holds for the other reads that pass "1".
            rdoPayPwdY.Checked = GetValueByPramId("pos_vip_pay_password", "1").Equals("1") ? true : false;
            rdoPayPwdN.Checked = !(rdoPayPwdY.Checked);

            //前台会员号不可见
            setAttribute(rdo3, "pos_vipno_visible");
            rdo3.Checked = GetValueByPramId("pos_vipno_visible").Equals("1") ? true : false;
            rdo3_2.Checked = !(rdo3.Checked);

            //会员手机号不允许重复设置
            setAttribute(rdo9, "can_vip_tel_same");
            rdo9.Checked = GetValueByPramId("can_vip_tel_same", "0").Equals("1") ? true : false;
            rdo9_2.Checked = !(rdo9.Checked);

            //会员其它ID（非卡ID和手机号）不允许重复设置
            setAttribute(rdoSocialY, "can_vip_social_same");
            rdoSocialY.Checked = GetValueByPramId("can_vip_social_same").Equals("1");
            rdoSocialN.Checked = !(rdoSocialY.Checked);

            // 会员卡挂失后才能换卡设置
            setAttribute(rdo10Y, "can_vip_card_change");
            rdo10Y.Checked = GetValueByPramId("can_vip_card_change", "0").Equals("1");
            rdo10N.Checked = !(rdo10Y.Checked);

            //0积分设置
            setAttribute(rdo8, "jf_change_zero");
            rdo8.Checked = GetValueByPramId("jf_change_zero").Equals("1") ? true : false;
            rdo8_2.Checked = !(rdo8.Checked);

            //会员生日提醒
            txtVipBrith.Text = GetValueByPramId("vip_bthtip_days");
            //预产期提醒
            txtPreProduction.Text = GetValueByPramId("vip_pre_days");
            //宝宝生日提醒
            txtBabyBrith.Text = GetValueByPramId("vip_babyBrith_days");
            //购买商品时预计天数将用完会员商品
            txtTSDays.Text = GetValueByPramId("vip_usedays_tsdays");

            yearDegreeNum.Text = GetValueByPramId("annualcard_flag");

            //积分有效期
            int vipVlidDay = 0;
            // int.TryParse leaves 0 on empty or non-integer text, such as a decimal "2.5" stored
            // by save. That 0 is then replaced by 2, so the box always shows a positive whole
            // number.
            int.TryParse(GetValueByPramId("pos_vip_valid_day"), out vipVlidDay);
            if (vipVlidDay <= 0) vipVlidDay = 2;
            txtVipValidDay.Text = vipVlidDay.ToString();

            //储值有效期
            int vipstp = 0;
            int.TryParse(GetValueByPramId("pos_save_valid_day"), out vipstp);
            // The same fallback to 2 applies to the stored-value validity.
            if (vipstp <= 0) vipstp = 2;
            txtSaveValidDay.Text = vipstp.ToString();

            //允许会员跨店孳询设置
            setAttribute(rdoOtherBranchQtyY, "vip_otherbranch_qty");
            rdoOtherBranchQtyY.Checked = GetValueByPramId("vip_otherbranch_qty").Equals("1") ? true : false;
            rdoOtherBranchQtyN.Checked = !(rdoOtherBranchQtyY.Checked);

            //会员按区域管理设置
            setAttribute(rdoSetVipLevelAreaY, "vip_manage_by_area");
            // Read through the same SystemKeyConstants member that the save path writes, so the
            // key is spelled in one place.
            rdoSetVipLevelAreaY.Checked = GetValueByPramId(
                JalviNo.CalteNo.Domain.SystemKeyConstants.vip_manage_by_area).Equals("1")
                    ? true : false;
            rdoSetVipLevelAreaN.Checked = !(rdoSetVipLevelAreaY.Checked);

            //会员按分店群组管理设置
            setAttribute(rdoSetVipBranchGroupY, "vipgroup_flag");
            rdoSetVipBranchGroupY.Checked = GetValueByPramId("vipgroup_flag").Equals("1") ? true : false;
            rdoSetVipBranchGroupN.Checked = !(rdoSetVipBranchGroupY.Checked);

            //会员档案允许修改发卡门店
            setAttribute(rdoSetCardBranchY, "vip_change_branch");
            rdoSetCardBranchY.Checked = GetValueByPramId("vip_change_branch").Equals("1") ? true : false;
            rdoSetCardBranchN.Checked = !(rdoSetCardBranchY.Checked);

            //发卡人允许修改
            setAttribute(rdoSetCardOperY, "vip_change_oper");
            rdoSetCardOperY.Checked = GetValueByPramId("vip_change_oper").Equals("1") ? true : false;
            rdoSetCardOperN.Checked = !(rdoSetCardOperY.Checked);

            //推荐人卡号允许修改
            rdoSetReferrerIdY.Checked = GetValueByPramId("vip_change_ref").Equals("1") ? true : false;
            // This pair has no data-id attribute set, unlike most other radio pairs on the page.
            rdoSetReferrerIdN.Checked = !(rdoSetReferrerIdY.Checked);

            //前台提醒礼券
            setAttribute(rdoPosNoticeGiftY, "vip_notice_gift");
            rdoPosNoticeGiftY.Checked = GetValueByPramId("vip_notice_gift", "1").Equals("1") ? true : false;
            rdoPosNoticeGiftN.Checked = !(rdoPosNoticeGiftY.Checked);

            //会员取货输入密码
            setAttribute(rdoQHPwdY, "pos_QHPwd");
            rdoQHPwdY.Checked = GetValueByPramId("pos_QHPwd").Equals("1") ? true : false;
            rdoQHPwdN.Checked = !(rdoQHPwdY.Checked);

            //会员生日价
            string priceBirth = GetValueByPramId("vip_birthday_price");
            // Parsing proceeds only for a non-empty string containing '/'. Otherwise the drop-down
            // lists and discount box keep their current values.
            if (priceBirth != "" && priceBirth.Contains("/"))
            {
                string[] price = priceBirth.Split('/');
                if (price.Length > 1)
                {
                    // Setting SelectedValue to a value not in the list throws. The empty catch
                    // swallows that, so the rest of showData still runs; the discount box is then
                    // left unchanged.
                    try
                    {
                        ddlVipPrice.SelectedValue = price[0].ToString();
                        ddlVipType.SelectedValue = price[1].ToString();
                        // An older two-part value such as "1/0" has no discount part, so 100 is
                        // shown instead.
                        if (price.Length < 3)
                        {
                            txtVipZK.Text = "100";
                        }
                        else
                        {
                            txtVipZK.Text = price[2].ToString();
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }

            //积分付款提醒
            setAttribute(rdoVipPayY, "vip_accpay_tip");
            rdoVipPayY.Checked = GetValueByPramId("vip_accpay_tip").Equals("1") ? true : false;
            rdoVipPayN.Checked = !(rdoVipPayY.Checked);
            // Limit fields default to "0" when absent, which matches how save stores a blank box.
            txtVipRMB.Text = GetValueByPramId("vip_pay_rmb", "0");
            txtVipAcc.Text = GetValueByPramId("vip_pay_acc", "0");
            txtSavRMB.Text = GetValueByPramId("vip_sav_rmb", "0");
            txtSavPay.Text = GetValueByPramId("vip_sav_sav", "0");

            //卡ID手填与手机号同
            setAttribute(rdoIdeqTelY, "vip_IdeqTel");
            rdoIdeqTelY.Checked = GetValueByPramId("vip_IdeqTel").Equals("1") ? true : false;
            rdoIdeqTelN.Checked = !(rdoIdeqTelY.Checked);

            //快速办卡
            setAttribute(rdoQuickMakeCardY, "quick_makecard");
            rdoQuickMakeCardY.Checked = GetValueByPramId("quick_makecard").Equals("1") ? true : false;
            rdoQuickMakeCardN.Checked = !(rdoQuickMakeCardY.Checked);

            //办卡成功后提示充值
            setAttribute(rdoAftSuccessSavAlertY, "mc_success_sav_alert");
            rdoAftSuccessSavAlertY.Checked = GetValueByPramId("mc_success_sav_alert").Equals("1") ? true : false;
            rdoAftSuccessSavAlertN.Checked = !(rdoAftSuccessSavAlertY.Checked);

            //计次消费会员密码
            setAttribute(rdoVipJiCiPwdY, "pos_vip_jici_pwd");
            rdoVipJiCiPwdY.Checked = GetValueByPramId("pos_vip_jici_pwd").Equals("1") ? true : false;
            rdoVipJiCiPwdN.Checked = !(rdoVipJiCiPwdY.Checked);

            #region 年卡每天使用次数

            //年卡提示
            string isnian = PubClass.GetSystemValue("annualcard_flag", "0");

            // For "1/3", Y is checked and 3 is shown. A non-zero value with no '/' enables the box
            // but leaves it empty. The default "0" and an empty value go to the else branch.
            if (!isnian.Equals("0") && !string.IsNullOrEmpty(isnian))
            {
                yearDegreeY.Checked = true;
                yearDegreeN.Checked = false;
                if (isnian.IndexOf('/') > -1)
                {
                    string[] ary = isnian.Split('/');
                    // Index 1 is the text after the first '/'; any further '/' segments are
                    // ignored.
                    yearDegreeNum.Text = ary[1];
                    yearDegreeNum.Enabled = true;
                }
                else
                {
                    yearDegreeNum.Text = "";
                    yearDegreeNum.Enabled = true;
                }
            }
            else
            {
                // Only the Y radio is cleared here. The N radio keeps its markup or view-state
                // value.
                yearDegreeY.Checked = false;
                yearDegreeNum.Text = "";
            }

            #endregion

            //积分兑换必须输入
            setAttribute(rdoScoreDhPwdY, "score_dh_pwd");
            rdoScoreDhPwdY.Checked = GetValueByPramId("score_dh_pwd").Equals("1") ? true : false;
            rdoScoreDhPwdN.Checked = !(rdoScoreDhPwdY.Checked);

            //孕婴信息
            setAttribute(rdoNeedYfInfoInVipInfoY, "need_yf_in_vip");
            rdoNeedYfInfoInVipInfoY.Checked = GetValueByPramId("need_yf_in_vip").Equals("1") ? true : false;
            rdoNeedYfInfoInVipInfoN.Checked = !(rdoNeedYfInfoInVipInfoY.Checked);

            //其他门店卡标示
            setAttribute(rdoShowOtherAreaMsgY, "pos_show_nonevip_msg");
            rdoShowOtherAreaMsgY.Checked = GetValueByPramId("pos_show_nonevip_msg").Equals("1") ? true : false;
            rdoShowOtherAreaMsgN.Checked = !(rdoShowOtherAreaMsgY.Checked);

            // The face-recognition card pair is set without a data-id attribute, as are the next
            // few pairs.
            rdoJSFY.Checked = GetValueByPramId("makecard_byface").Equals("1") ? true : false;
            rdoJSFN.Checked = !(rdoJSFY.Checked);

            rdoValidateM1Y.Checked = GetValueByPramId("validate_ic_pwd", "0").Equals("1") ? true : false;
            rdoValidateM1N.Checked = !(rdoValidateM1Y.Checked);

            rdoVipDefaultBranchY.Checked = GetValueByPramId("vip_default_branch", "0").Equals("1") ? true : false;
            rdoVipDefaultBranchN.Checked = !(rdoVipDefaultBranchY.Checked);

            //会员信息修改二次校验设置
            rboModifyVIPCheck_Y.Checked = GetValueByPramId("vip_modify_check", "0").Equals("1") ? true : false;
            rboModifyVIPCheck_N.Checked = !(rboModifyVIPCheck_Y.Checked);

            //微商城会员注册按分店绑定
            rdoRegisterUseRealBranch_Y.Checked = GetValueByPramId("reg_use_realbranch", "0").Equals("1") ? true : false;
            rdoRegisterUseRealBranch_N.Checked = !(rdoRegisterUseRealBranch_Y.Checked);

            //PLUS会员自动升降级
            string vipType = GetValueByPramId("plus_auto_vip_type", "1/1");
            // Decodes the "upgrade/downgrade" pair; for example "1/0" gives upgrade on and
            // downgrade off. The default "1/1" turns both on when nothing is stored.
            rdoPlusAutoUpgrade_Y.Checked = vipType.StartsWith("1");
            rdoPlusAutoUpgrade_N.Checked = !(rdoPlusAutoUpgrade_Y.Checked);
            rdoPlusAutoDowngrade_Y.Checked = vipType.EndsWith("/1");
            rdoPlusAutoDowngrade_N.Checked = !(rdoPlusAutoDowngrade_Y.Checked);
            // Called directly with null arguments, because the handler reads only the radio
            // buttons. This applies the rule that downgrade is disabled and forced off when
            // upgrade is off.
            rdoPlusAutoUpgrade_Y_CheckedChanged(null, null);

            //微订单下单是否自动绑定会员推荐人
            rdoWxSetReferrer_Y.Checked = GetValueByPramId("wx_set_referrer", "0").Equals("1") ? true : false;
            rdoWxSetReferrer_N.Checked = !(rdoWxSetReferrer_Y.Checked);

            //前台会员登录时微小店绑定提示框
            rdoVipWxdTips_Y.Checked = GetValueByPramId("vip_wxd_tips", "1").Equals("1") ? true : false;
            rdoVipWxdTips_N.Checked = !(rdoVipWxdTips_Y.Checked);

            rdoBranchQueryY.Checked = GetValueByPramId("vipquery_flag").Equals("1") ? true : false;
            rdoBranchQueryN.Checked = !(rdoBranchQueryY.Checked);

            #endregion

            #region 打印显示

            //会员卡号
            setAttribute(rdoVipNo, "pos_vipno_print");
            rdoVipNo.Checked = GetValueByPramId("pos_vipno_print", "1").Equals("1") ? true : false;
            rdoVipNo_2.Checked = !(rdoVipNo.Checked);

            //会员姓名
            setAttribute(rdoVipName, "pos_vipname_print");
            rdoVipName.Checked = GetValueByPramId("pos_vipname_print", "1").Equals("1") ? true : false;
            rdoVipName_2.Checked = !(rdoVipName.Checked);

            //会员"会员类型"
            setAttribute(rdoVipType, "pos_viptype_print");
            rdoVipType.Checked = GetValueByPramId("pos_viptype_print", "0").Equals("1") ? true : false;
            rdoVipType_2.Checked = !(rdoVipType.Checked);

            //"本次积分"
            setAttribute(rdoVipCurPoints, "pos_print_jf_bc");
            rdoVipCurPoints.Checked = GetValueByPramId("pos_print_jf_bc", "1").Equals("1") ? true : false;
            rdoVipCurPoints_2.Checked = !(rdoVipCurPoints.Checked);

            //"积分合计"
            setAttribute(rdoVipConsumePoints, "pos_vip_consume");
            rdoVipConsumePoints.Checked = GetValueByPramId("pos_vip_consume", "1").Equals("1") ? true : false;
            rdoVipConsumePoints_2.Checked = !(rdoVipConsumePoints.Checked);

            //"可用次数"
            setAttribute(rdoVipVipUseNum, "pos_vip_usenum");
            rdoVipVipUseNum.Checked = GetValueByPramId("pos_vip_usenum", "0").Equals("1") ? true : false;
            rdoVipVipUseNum_2.Checked = !(rdoVipVipUseNum.Checked);

            //"重打印不打印储值余额和剩余积分"
            setAttribute(rdoVipReprint, "pos_vip_reprint");
            rdoVipReprint.Checked = GetValueByPramId("pos_vip_reprint", "1").Equals("1") ? true : false;
            rdoVipReprint_2.Checked = !(rdoVipReprint.Checked);

            //"有效期限"
            setAttribute(rdoVipValiadDate, "pos_vip_validdate");
            rdoVipValiadDate.Checked = GetValueByPramId("pos_vip_validdate", "0").Equals("1") ? true : false;
            rdoVipValiadDate_2.Checked = !(rdoVipValiadDate.Checked);

            //"居住地址"
            setAttribute(rdoVipAddress, "pos_vip_address");
            rdoVipAddress.Checked = GetValueByPramId("pos_vip_address", "0").Equals("1") ? true : false;
            rdoVipAddress_2.Checked = !(rdoVipAddress.Checked);

            //"详细地址"
            setAttribute(rdoVipDetailAddress, "pos_vip_detail_addr");
            rdoVipDetailAddress.Checked = GetValueByPramId("pos_vip_detail_addr", "0").Equals("1") ? true : false;
            rdoVipDetailAddress_2.Checked = !(rdoVipDetailAddress.Checked);

            //"手机号码"
            setAttribute(rdoVipTel, "pos_vip_tel");
            rdoVipTel.Checked = GetValueByPramId("pos_vip_tel", "1").Equals("1") ? true : false;
            rdoVipTel_2.Checked = !(rdoVipTel.Checked);

            //会员手机号不允许为空
            setAttribute(rdoVipTelNotNull_Y, "must_vip_tel_in");
            rdoVipTelNotNull_Y.Checked = GetValueByPramId("must_vip_tel_in", "0").Equals("1") ? true : false;
            rdoVipTelNotNull_N.Checked = !(rdoVipTelNotNull_Y.Checked);


            //"寄存取货打印手机号码"
            setAttribute(rdoPosDepositPrintMobileY, "deposit_print_mobile");
            rdoPosDepositPrintMobileY.Checked = GetValueByPramId("deposit_print_mobile", "1").Equals("1") ? true : false;
            rdoPosDepositPrintMobileN.Checked = !(rdoPosDepositPrintMobileY.Checked);

            //"会员特价单"
            setAttribute(rdoSpePriceY, "vip_spe_price");
            rdoSpePriceY.Checked = GetValueByPramId("vip_spe_price", "0").Equals("1") ? true : false;
            rdoSpePriceN.Checked = !(rdoSpePriceY.Checked);

            //"计次充值时选取会员营业员"
            setAttribute(rdoAutoVipSaleJCY, "auto_vip_sale_jc");
            rdoAutoVipSaleJCY.Checked = GetValueByPramId("auto_vip_sale_jc", "0").Equals("1") ? true : false;
            rdoAutoVipSaleJCN.Checked = !(rdoAutoVipSaleJCY.Checked);

            //"前台会员消费是否打印备注"
            setAttribute(rdoPosPrintVipMemo_Y, "pos_print_vip_memo");
            rdoPosPrintVipMemo_Y.Checked = GetValueByPramId("pos_print_vip_memo", "0").Equals("1") ? true : false;
            rdoPosPrintVipMemo_N.Checked = !(rdoPosPrintVipMemo_Y.Checked);

            setAttribute(rdoPosPrintVipJC_Y, "pos_print_vip_jc");
            rdoPosPrintVipJC_Y.Checked = GetValueByPramId("pos_print_vip_jc", "1").Equals("1") ? true : false;
            rdoPosPrintVipJC_N.Checked = !(rdoPosPrintVipJC_Y.Checked);

            setAttribute(rdoPosPrintVipQH_Y, "pos_print_vip_qh");
            rdoPosPrintVipQH_Y.Checked = GetValueByPramId("pos_print_vip_qh", "0").Equals("1") ? true : false;
            rdoPosPrintVipQH_N.Checked = !(rdoPosPrintVipQH_Y.Checked);

            //会员消费是否打印会员节省的差价
            setAttribute(rdoPosPrintPlusPrice_Y, "pos_print_plusprice");
            rdoPosPrintPlusPrice_Y.Checked = GetValueByPramId("pos_print_plusprice", "0").Equals("1") ? true : false;
            rdoPosPrintPlusPrice_N.Checked = !(rdoPosPrintPlusPrice_Y.Checked);

            //会员消费是否打印PLUS会员购买二维码
            setAttribute(rdoPosPrintPlusQRCode_Y, "pos_print_plusqrcode");
            rdoPosPrintPlusQRCode_Y.Checked = GetValueByPramId("pos_print_plusqrcode", "0").Equals("1") ? true : false;
            rdoPosPrintPlusQRCode_N.Checked = !(rdoPosPrintPlusQRCode_Y.Checked);

            // A plain bool comparison is used here instead of the ternary form used elsewhere; the
            // result is the same.
            ckbPrintPlus.Checked = GetValueByPramId("pos_plus_nolimit", "0").Equals("1") ;
            // The checkbox can only be changed while the QR code option is on. The save path also
            // stores "0" whenever the QR option is off.
            ckbPrintPlus.Enabled = rdoPosPrintPlusQRCode_Y.Checked;

            //前台预售套餐消费打印剩余金额
            setAttribute(rdoPosPrintPresalePrice_Y, "pos_print_presaleprice");
            rdoPosPrintPresalePrice_Y.Checked = GetValueByPramId("pos_print_presaleprice", "0").Equals("1") ? true : false;
            rdoPosPrintPresalePrice_N.Checked = !(rdoPosPrintPresalePrice_Y.Checked);

            //显示微会员标志
            setAttribute(rdoShowWxVip_Y, "pos_show_wxvip");
            rdoShowWxVip_Y.Checked = GetValueByPramId("pos_show_wxvip", "0").Equals("1") ? true : false;
            rdoShowWxVip_N.Checked = !(rdoShowWxVip_Y.Checked);

            //面单显示欠款及总额
            setAttribute(rdoPosPrintPickSumY, "posprint_picksum");
            rdoPosPrintPickSumY.Checked = GetValueByPramId("posprint_picksum", "0").Equals("1") ? true : false;
            rdoPosPrintPickSumN.Checked = !(rdoPosPrintPickSumY.Checked);

            //会员消费返利
            radoVipSaleRebate_Y.Checked = GetRebateValueByPramId("sale_vip_rebate", "0").Equals("1") ? true : false;
            // The preceding line reads the rebate flag from the rebate store, matching
            // SetRebateValueByPramId in save.
            radoVipSaleRebate_N.Checked = !(radoVipSaleRebate_Y.Checked);

            //会员生日必填
            setAttribute(rdoVipBirNotNull_Y, "must_vip_bhd_in");
            rdoVipBirNotNull_Y.Checked = GetValueByPramId("must_vip_bhd_in", "0").Equals("1") ? true : false;
            rdoVipBirNotNull_N.Checked = !(rdoVipBirNotNull_Y.Checked);

            //代金券参与PLUS消费返利
            rdoPlusDjFlagY.Checked = GetValueByPramId("plus_dj_flag", "0").Equals("0") ? true : false;
            // The inverted encoding: a stored "0", or a missing value (default "0"), checks Y.
            rdoPlusDjFlagN.Checked = !(rdoPlusDjFlagY.Checked);

            //积分消费参与PLUS会员消费返利
            rdoPlusJfFlagY.Checked = GetValueByPramId("plus_jf_flag", "0").Equals("0") ? true : false;
            rdoPlusJfFlagN.Checked = !(rdoPlusJfFlagY.Checked);

            // Normal encoding: "1" checks Y. The default "0" leaves N checked.
            rdoVipUseSpecSavY.Checked = GetValueByPramId("vip_specsav_branch", "0").Equals("1") ? true : false;//限制逻辑为且的关系
            rdoVipUseSpecSavN.Checked = !(rdoVipUseSpecSavY.Checked);


            #endregion

            #region 会员参数

            
            //属性
            //属性1
            string valueProp1 = PubClass.GetSystemValue("annex_property1","0");
            // Custom values are read through PubClass.GetSystemValue with default "0", matching
            // the store they are written to.
            string valueProp2 = PubClass.GetSystemValue("annex_property2","0");
            string valueProp3 = PubClass.GetSystemValue("annex_property3","0");
            string valueProp4 = PubClass.GetSystemValue("annex_property4","0");
            string valueProp5 = PubClass.GetSystemValue("annex_property5","0");
            string valueProp6 = PubClass.GetSystemValue("annex_property6","0");
            string valueProp7 = PubClass.GetSystemValue("annex_property7","0");
            string valueProp8 = PubClass.GetSystemValue("annex_property8","0");
            string valueProp9 = PubClass.GetSystemValue("annex_property9","0");
            string valueProp10 = PubClass.GetSystemValue("annex_property10", "0");

            string valueDate1 = PubClass.GetSystemValue("vip_spec_date1","0");

            string valueDate2 = PubClass.GetSystemValue("vip_spec_date2","0");

            string valueDate3 = PubClass.GetSystemValue("vip_spec_date3", "0");

            

            //属性1
            if (!valueProp1.Equals("0") && !string.IsNullOrEmpty(valueProp1))
            {
                // Any value other than "0" or empty is treated as enabled; for example "1/Hobby"
                // checks Y and shows "Hobby".
                rdoPro1Y.Checked = true;
                rdoPro1N.Checked = false;
                string[] ary1 = valueProp1.Split('/');
                // Index 1 exists only if the value contains '/'. A value such as "1" throws here,
                // which ends showData in its catch with the display-error alert.
                txtTypeName1.Text = ary1[1];
                txtTypeName1.Enabled = true;
            }
            else
            {
                rdoPro1Y.Checked = false;
                txtTypeName1.Text = "";
            }

            //属性2
            if (!valueProp2.Equals("0") && !string.IsNullOrEmpty(valueProp2))
            {
                // Properties 2 to 10 are restored the same way, each from its own key.
                rdoPro2Y.Checked = true;
                rdoPro2N.Checked = false;
                string[] ary2 = valueProp2.Split('/');
                txtTypeName2.Text = ary2[1];
                txtTypeName2.Enabled = true;
            }
            else
            {
                rdoPro2Y.Checked = false;
                txtTypeName2.Text = "";
            }

            //属性3
            if (!valueProp3.Equals("0") && !string.IsNullOrEmpty(valueProp3))
            {
                rdoPro3Y.Checked = true;
                rdoPro3N.Checked = false;
                string[] ary3 = valueProp3.Split('/');
                txtTypeName3.Text = ary3[1];
                txtTypeName3.Enabled = true;
            }
            else
            {
                rdoPro3Y.Checked = false;
                txtTypeName3.Text = "";
            }

            //属性4
            if (!valueProp4.Equals("0") && !string.IsNullOrEmpty(valueProp4))
            {
                rdoPro4Y.Checked = true;
                rdoPro4N.Checked = false;
                string[] ary4 = valueProp4.Split('/');
                txtTypeName4.Text = ary4[1];
                txtTypeName4.Enabled = true;
            }
            else
            {
                rdoPro4Y.Checked = false;
                txtTypeName4.Text = "";
            }

            //属性5
            if (!valueProp5.Equals("0") && !string.IsNullOrEmpty(valueProp5))
            {
                rdoPro5Y.Checked = true;
                rdoPro5N.Checked = false;
                string[] ary5 = valueProp5.Split('/');
                txtTypeName5.Text = ary5[1];
                txtTypeName5.Enabled = true;
            }
            else
            {
                rdoPro5Y.Checked = false;
                txtTypeName5.Text = "";
            }

            //属性6
            if (!valueProp6.Equals("0") && !string.IsNullOrEmpty(valueProp6))
            {
                rdoPro6Y.Checked = true;
                rdoPro6N.Checked = false;
                string[] ary6 = valueProp6.Split('/');
                txtTypeName6.Text = ary6[1];
                txtTypeName6.Enabled = true;
            }
            else
            {
                rdoPro6Y.Checked = false;
                txtTypeName6.Text = "";
            }

            //属性7
            if (!valueProp7.Equals("0") && !string.IsNullOrEmpty(valueProp7))
            {
                rdoPro7Y.Checked = true;
                rdoPro7N.Checked = false;
                string[] ary7 = valueProp7.Split('/');
                txtTypeName7.Text = ary7[1];
                txtTypeName7.Enabled = true;
            }
            else
            {
                rdoPro7Y.Checked = false;
                txtTypeName7.Text = "";
            }

            //属性8
            if (!valueProp8.Equals("0") && !string.IsNullOrEmpty(valueProp8))
            {
                rdoPro8Y.Checked = true;
                rdoPro8N.Checked = false;
                string[] ary8 = valueProp8.Split('/');
                txtTypeName8.Text = ary8[1];
                txtTypeName8.Enabled = true;
            }
            else
            {
                rdoPro8Y.Checked = false;
                txtTypeName8.Text = "";
            }

            //属性9
            if (!valueProp9.Equals("0") && !string.IsNullOrEmpty(valueProp9))
            {
                rdoPro9Y.Checked = true;
                rdoPro9N.Checked = false;
                string[] ary9 = valueProp9.Split('/');
                txtTypeName9.Text = ary9[1];
                txtTypeName9.Enabled = true;
            }
            else
            {
                rdoPro9Y.Checked = false;
                txtTypeName9.Text = "";
            }

            //属性10
            if (!valueProp10.Equals("0") && !string.IsNullOrEmpty(valueProp10))
            {
                rdoPro10Y.Checked = true;
                rdoPro10N.Checked = false;
                string[] ary10 = valueProp10.Split('/');
                txtTypeName10.Text = ary10[1];
                txtTypeName10.Enabled = true;
            }
            else
            {
                rdoPro10Y.Checked = false;
                txtTypeName10.Text = "";
            }

            //特殊日期
            //生日
            if (!valueDate1.Equals("0") && !string.IsNullOrEmpty(valueDate1))
            {
                // Special dates use the same split rule as the properties; for example "1/Member
                // Day" shows "Member Day".
                rdoDate1Y.Checked = true;
                rdoDate1N.Checked = false;
                string[] aryDate1 = valueDate1.Split('/');
                txtDateName1.Text = aryDate1[1];
                txtDateName1.Enabled = true;
            }
            else
            {
                rdoDate1Y.Checked = false;
                txtDateName1.Text = "";
            }

            //会员日
            if (!valueDate2.Equals("0") && !string.IsNullOrEmpty(valueDate2))
            {
                rdoDate2Y.Checked = true;
                rdoDate2N.Checked = false;
                string[] aryDate2 = valueDate2.Split('/');
                txtDateName2.Text = aryDate2[1];
                txtDateName2.Enabled = true;
            }
            else
            {
                rdoDate2Y.Checked = false;
                txtDateName2.Text = "";
            }

            //活动日
            if (!valueDate3.Equals("0") && !string.IsNullOrEmpty(valueDate3))
            {
                rdoDate3Y.Checked = true;
                rdoDate3N.Checked = false;
                string[] aryDate3 = valueDate3.Split('/');
                txtDateName3.Text = aryDate3[1];
                txtDateName3.Enabled = true;
            }
            else
            {
                rdoDate3Y.Checked = false;
                txtDateName3.Text = "";
            }

            #endregion
        }
        catch
        {
            // Catches everything with no details and uses the script key "SHOW". Controls already
            // filled before the failure keep their new values.
            ScriptManager.RegisterStartupScript(this.Page, this.GetType(), "SHOW", "<script>alert('数据展示出错!');</script>", false);
            return;
        }
    }

    /// <summary>
    /// Trims the value returned by CommonBLL.GetSystemValue. Callers compare the result with "1",
    /// so surrounding spaces in stored values do not change the result.
    /// </summary>
    private string GetValueByPramId(string pramId)
    {
        return CommonBLL.GetSystemValue(pramId).Trim();
    }

    /// <summary>
    /// Like the overload above, but passes defValue to CommonBLL for use when no value is stored.
    /// The result is trimmed in the same way.
    /// </summary>
    private string GetValueByPramId(string pramId, string defValue)
    {
        return CommonBLL.GetSystemValue(pramId, defValue).Trim();
    }

    /// <summary>
    /// Returns CommonBLL's bool result; every call in this class ignores it, so the save path
    /// cannot tell whether a key was written.
    /// </summary>
    private bool SetValueByPramId(string key, string value)
    {
        return CommonBLL.SetSystemValue(key, value);
    }

    /// <summary>
    /// Reads from the separate rebate store, trimmed like the other getters.
    /// </summary>
    private string GetRebateValueByPramId(string pramId, string defValue)
    {
        return CommonBLL.GetRebateSystemValue(pramId, defValue).Trim();
    }

    /// <summary>
    /// The only writer to the rebate store in this class; it is used for sale_vip_rebate.
    /// </summary>
    private bool SetRebateValueByPramId(string key, string value)
    {
        return CommonBLL.SetRebateSystemValue(key, value);
    }

    #endregion

    /// <summary>
    /// Keeps the no-limit checkbox usable only while the QR code option is on. The checkbox's
    /// checked state is not changed here.
    /// </summary>
    protected void rdoPosPrintPlusQRCode_Y_CheckedChanged(object sender, EventArgs e)
    {
        if (rdoPosPrintPlusQRCode_Y.Checked)
        {
            ckbPrintPlus.Enabled = true;
        }
        else
        {
            ckbPrintPlus.Enabled = false;
        }
    }

    /// <summary>
    /// Keeps area-based and branch-group management from both showing Y: choosing area Y switches
    /// branch group to N.
    /// </summary>
    protected void rdoSetVipLevelAreaY_CheckedChanged(object sender, EventArgs e)
    {
        RadioButton rdo = sender as RadioButton;
        if (rdo.Checked && rdoSetVipBranchGroupY.Checked)
        {
            rdoSetVipBranchGroupN.Checked = true;
            rdoSetVipBranchGroupY.Checked = false;
        }
    }

    /// <summary>
    /// The mirror rule: choosing branch group Y switches area management to N.
    /// </summary>
    protected void rdoSetVipBranchGroupY_CheckedChanged(object sender, EventArgs e)
    {
        RadioButton rdo = sender as RadioButton;
        if (rdo.Checked && rdoSetVipLevelAreaY.Checked)
        {
            rdoSetVipLevelAreaN.Checked = true;
            rdoSetVipLevelAreaY.Checked = false;
        }
    }

    /// <summary>
    /// Auto downgrade depends on auto upgrade. With upgrade off, both downgrade radios are disabled
    /// and N is forced, so save then writes "0/0".
    /// </summary>
    protected void rdoPlusAutoUpgrade_Y_CheckedChanged(object sender, EventArgs e)
    {
        bool isChecked = rdoPlusAutoUpgrade_Y.Checked;
        // A chained assignment: both downgrade radios get the same Enabled value in one statement.
        rdoPlusAutoDowngrade_Y.Enabled = rdoPlusAutoDowngrade_N.Enabled = isChecked;
        if (!isChecked)
        {
            // Both radios are set explicitly, because server-side changes to one radio button do
            // not uncheck the other radio in its group.
            rdoPlusAutoDowngrade_N.Checked = true;
            rdoPlusAutoDowngrade_Y.Checked = false;
        }
    }
    #endregion
}
