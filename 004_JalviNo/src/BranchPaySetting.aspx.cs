/*
 * Edits the per-branch payment settings for the branch chosen in txtBranchNo. Every key is read
 * and written through the private Get/SetBranchPaySystemValue helpers, which pass the picker's
 * branch number to CommonBLL. Page_Load shows or hides sections from system-wide flags, and on
 * first load Show fills every control from the stored values; btnQuery reloads them for a newly
 * picked branch. btnSave_Click runs Save, which writes each setting and logs it through
 * PubClass.GetOperLog with secret values masked as "******", then registers a client script chosen
 * by the saved alipay_version. Two AjaxPro methods let client script ask whether a sisspay_shopno
 * is stored and check a shop number.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using EVMETOR.Common;
using EVMETOR.WebControl;
using EVMETOR.ISHOP4.BLL;
using EVMETOR.ISHOP4.MODEL;
using EVMETOR.ISHOP4.DAL;
using JalviNo.CalteNo.PublicComponent;
using EvmetorPayCore;

public partial class ProCode_Adm_BranchPaySetting : BasePage
{
    /// <summary>
    /// Save uses _paybll to check for the SWX and SZF payment rows and to insert any that are
    /// missing.
    /// </summary>
    private BDPaymentInfoBll _paybll = new BDPaymentInfoBll();

    #region 加载
    protected void Page_Load(object sender, EventArgs e)
    {
        // Div6 and Div8 show only when the system-wide syz_yzf value is exactly "1". Any other
        // value hides them, including the "0" default for a missing key. This runs on every
        // request, so a changed flag takes effect on the next postback.
        if (PubClass.GetSystemValue("syz_yzf", "0") == "1")
        {
            Div6.Visible = true;
            Div8.Visible = true;
        }
        else
        {
            Div6.Visible = false;
            Div8.Visible = false;
        }
        if (PubClass.GetSystemValue("open_yzf_any", "0") == "1")
        {
            Div9.Visible = true;
            Div10.Visible = true;
        }
        else
        {
            Div9.Visible = false;
            Div10.Visible = false;
        }
        // When GVar.TradeType is "3", the picker is overwritten with the login branch on every
        // request. Every Get/Set call on this page then targets that branch, whatever was picked.
        if (GVar.TradeType == "3")
        {
            txtBranchNo.objNo.Text = GVar.LoginBranchNo;
            txtBranchNo.objTextShow.Text = GVar.LoginBranchName;
        }
        // Registers the class with AjaxPro so that client script can call IsSaveShopNo and
        // CheckShopNo.
        AjaxPro.Utility.RegisterTypeForAjax(typeof(ProCode_Adm_BranchPaySetting), this.Page);
        // Controls are filled only on the first request. On postback they keep the posted values,
        // so btnSave_Click saves what the user entered.
        if (!IsPostBack)
        {
            Show();
        }
        RegisterJs("SetDivHegith(2, '', 'divQuery');$('#divTree').height(window.screen.availHeight-window.screenTop - 80);", this.Page);
    }
    #endregion

    /// <summary>
    /// Re-reads every setting for the branch now in the picker, replacing any unsaved edits.
    /// </summary>
    protected void btnQuery_Click(object sender, EventArgs e)
    {
        Show();
    }

    /// <summary>
    /// When no branch is picked, Save throws "请选择门店" before any key is written. That error, and any
    /// other failure during saving, is shown as an alert prefixed with "保存失败！". Keys written before
    /// a failure stay written.
    /// </summary>
    protected void btnSave_Click(object sender, EventArgs e)
    {
        try
        {
            Save();
            CommonBLL.InsertMobilePayMess("门店独立线下支付设置已经修改");
            Alert("保存成功！", this.Page);
            // Reads back the version Save just stored ("1.0" when rdoZfb1 was checked) and
            // registers setZfb1 or setZfb2 to match it.
            if (GetBranchPaySystemValue("alipay_version", "1.0") == "1.0")
            {
                RegisterJs("setZfb1();", this.Page);
            }
            else
            {
                RegisterJs("setZfb2();", this.Page);
            }
        }
        catch (Exception ex)
        {
            Alert("保存失败！" + ex.Message, this.Page);
        }
    }

    /// <summary>
    /// 判断是否开启了思迅Pay功能
    /// </summary>
    /// <returns></returns>
    [AjaxPro.AjaxMethod]
    public bool IsSaveShopNo()
    {
        // True when the current branch has a non-empty sisspay_shopno. With no branch picked, the
        // helper returns "" and the result is false.
        bool saveShopNo = GetBranchPaySystemValue("sisspay_shopno", "") == "" ? false : true;
        return saveShopNo;
    }

    /// <summary>
    /// 校验商户代号是否有效
    /// </summary>
    /// <param name="shopNo"></param>
    /// <returns></returns>
    [AjaxPro.AjaxMethod]
    public string CheckShopNo(string shopNo)
    {
        // Builds a request with interface_type 8 for the entered number and the product's short
        // name. LockKey and LockSerialNo fall back to "00000000" when empty.
        EvmetorPayInfo pay = new EvmetorPayInfo();
        pay.interface_type = 8;
        pay.evmetor_pay_id = shopNo;
        pay.app_name = Constants.ProductSubShortName;
        pay.softdog_id = string.IsNullOrEmpty(GlobalContext.Gvar.LockKey) ? "00000000" : GlobalContext.Gvar.LockKey;
        pay.lock_serial_no = string.IsNullOrEmpty(GlobalContext.Gvar.LockSerialNo) ? "00000000" : GlobalContext.Gvar.LockSerialNo;
        PayMain pm = new PayMain();
        PayReturnToProduct rtn = pm.Main(pay);
        // The client gets one of three results: the merchant name when tradeflag is 1 and a name
        // came back, "" when tradeflag is 2, or "ok" in every other case, including tradeflag 1
        // with an empty name.
        if (rtn.tradeflag == 1 && !string.IsNullOrEmpty(rtn.merchant_name))
        {
            return rtn.merchant_name;
        }
        else if (rtn.tradeflag == 2)
        {
            return "";
        }
        else
        {
            return "ok";
        }
    }

    #region 保存
    /// <summary>
    /// Writes each setting for the picked branch in a fixed order. Each write is followed by a log
    /// entry under LogClass and TableName with Oper "U", and Content and OldVal are reassigned
    /// before every entry. Secret values (zfb_md5key, alipay_key, wzf_paternerkey, yzf_key,
    /// yzf_md5key, syz_appsecret) are logged only as "******".
    /// </summary>
    public void Save()
    {
        String LogClass = "门店独立线下支付设置";//日志分类
        String Content = "";//操作内容
        String Oper = "U";//操作代码
        String OldVal = "";//原记录
        String TableName = "t_wx_alipay_set";//表名

        #region 支付宝授权--1.0
        // alipay_version and sisspay_facefirst are saved whichever version is chosen. This first
        // SetBranchPaySystemValue call also throws when no branch is picked, so in that case
        // nothing is written.
        SetBranchPaySystemValue("alipay_version", rdoZfb1.Checked ? "1.0" : "2.0");
        Content = "支付宝版本：" + (rdoZfb1.Checked ? "1.0" : "2.0");
        OldVal = rdoZfb1.Checked ? "1.0" : "2.0";
        PubClass.GetOperLog(LogClass, Content, Oper, OldVal, TableName, "后台数据库日志");
        //优先启用思迅pay刷脸
        SetBranchPaySystemValue("sisspay_facefirst", ckSpayFaceFirst.Checked ? "1" : "0");
        Content = "是否优先启用思迅pay刷脸：" + (ckSpayFaceFirst.Checked ? "1" : "0");
        OldVal = ckSpayFaceFirst.Checked ? "1" : "0";
        PubClass.GetOperLog(LogClass, Content, Oper, OldVal, TableName, "后台数据库日志");
        // Only the chosen version's keys are written. With 1.0 checked, alipay_appid,
        // alipay_UseAuthoriza, alipay_key, alipay_public_key and alipay_dis_mode keep their stored
        // values; with 2.0 checked, zfb_partner and zfb_md5key are left as they were.
        if (rdoZfb1.Checked)
        {
            //合作者身份ID
            SetBranchPaySystemValue("zfb_partner", txtPartnerID.Text.Trim());
            Content = "支付宝合作者身份ID：" + txtPartnerID.Text;
            OldVal = txtPartnerID.Text;
            PubClass.GetOperLog(LogClass, Content, Oper, OldVal, TableName, "后台数据库日志");
            //交易安全校验码（MD5）
            SetBranchPaySystemValue("zfb_md5key", txtMD5KEY.Text.Trim());
            Content = "商户支付宝账号交易安全校验码：******";
            OldVal = "******";
            PubClass.GetOperLog(LogClass, Content, Oper, OldVal, TableName, "后台数据库日志");
        }
        #endregion
        #region 支付宝授权--2.0
        else
        {
            //开发者Appid
            SetBranchPaySystemValue("alipay_appid", txtAppID.Text.Trim());
            Content = "开发者ID：" + txtAppID.Text;
            OldVal = txtAppID.Text;
            PubClass.GetOperLog(LogClass, Content, Oper, OldVal, TableName, "后台数据库日志");
            //授权方式
            SetBranchPaySystemValue("alipay_UseAuthoriza", UseAliPayAuthorization.Checked ? "1" : "0");
            // The log text uses the bool's ToString, such as "True", while the stored value is "1"
            // or "0".
            Content = "是否使用支付宝授权：" + UseAliPayAuthorization.Checked;
            OldVal = UseAliPayAuthorization.Checked.ToString();
            PubClass.GetOperLog(LogClass, Content, Oper, OldVal, TableName, "后台数据库日志");
            //商户私钥
            SetBranchPaySystemValue("alipay_key", txtPrivateKey.Text.Trim());
            Content = "商户私钥：******";
            OldVal = "******";
            PubClass.GetOperLog(LogClass, Content, Oper, OldVal, TableName, "后台数据库日志");
            //支付宝公钥
            SetBranchPaySystemValue("alipay_public_key", txtPublicKey.Text.Trim());
            Content = "支付宝公钥：" + txtPublicKey.Text;
            OldVal = txtPublicKey.Text;
            PubClass.GetOperLog(LogClass, Content, Oper, OldVal, TableName, "后台数据库日志");
            //优惠模式
            SetBranchPaySystemValue("alipay_dis_mode", ddlDisMode.SelectedValue);
            Content = "优惠模式：" + ddlDisMode.SelectedValue;
            OldVal = ddlDisMode.SelectedValue;
            PubClass.GetOperLog(LogClass, Content, Oper, OldVal, TableName, "后台数据库日志");
        }
        #endregion

        #region 微信支付
        //公众号Appid
        SetBranchPaySystemValue("wzf_appid", txtWGZH.Text.Trim());
        Content = "微信公众号：" + txtWGZH.Text;
        OldVal = txtWGZH.Text;
        PubClass.GetOperLog(LogClass, Content, Oper, OldVal, TableName, "后台数据库日志");
        //商户号
        SetBranchPaySystemValue("wzf_mch_id", txtWSHH.Text.Trim());
        Content = "商户号：" + txtWSHH.Text;
        OldVal = txtWSHH.Text;
        PubClass.GetOperLog(LogClass, Content, Oper, OldVal, TableName, "后台数据库日志");

        //子商户号
        SetBranchPaySystemValue("wzf_sub_mch_id", txtWZSHH.Text.Trim());
        Content = "子商户号：" + txtWZSHH.Text;
        OldVal = txtWZSHH.Text;
        PubClass.GetOperLog(LogClass, Content, Oper, OldVal, TableName, "后台数据库日志");

        //子公众号Appid
        SetBranchPaySystemValue("wzf_sub_appid", txtFaceAppId.Text.Trim());
        Content = "子公众号/小程序Appid：" + txtFaceAppId.Text;
        OldVal = txtFaceAppId.Text;
        PubClass.GetOperLog(LogClass, Content, Oper, OldVal, TableName, "后台数据库日志");

        //支付API密钥
        SetBranchPaySystemValue("wzf_paternerkey", txtWAPI.Text.Trim());
        Content = "支付API密钥：******";
        OldVal = "******";
        PubClass.GetOperLog(LogClass, Content, Oper, OldVal, TableName, "后台数据库日志");

        //服务器地址
        SetBranchPaySystemValue("wzf_wxpay_serverip", txtWAddr.Text.Trim());
        Content = "服务器地址：" + txtWAddr.Text;
        OldVal = txtWAddr.Text;
        PubClass.GetOperLog(LogClass, Content, Oper, OldVal, TableName, "后台数据库日志");
        #endregion

        #region 翼支付
        //交易KEY
        SetBranchPaySystemValue("yzf_key", txtKEY.Text.Trim());
        Content = "翼支付交易KEY：******";
        OldVal = "******";
        PubClass.GetOperLog(LogClass, Content, Oper, OldVal, TableName, "后台数据库日志");
        //MD5KEY
        SetBranchPaySystemValue("yzf_md5key", txtMD5KEYNew.Text.Trim());
        Content = "翼支付MD5KEY：******";
        OldVal = "******";
        PubClass.GetOperLog(LogClass, Content, Oper, OldVal, TableName, "后台数据库日志");
        //子商户号
        SetBranchPaySystemValue("yzf_mch_id", txtYZFSHH.Text.Trim());
        Content = "翼支付商户号：" + txtYZFSHH.Text;
        OldVal = txtYZFSHH.Text;
        PubClass.GetOperLog(LogClass, Content, Oper, OldVal, TableName, "后台数据库日志");
        //是否打印
        SetBranchPaySystemValue("yzf_is_print", cbxISYZFPrint.Checked ? "1" : "0");
        Content = "翼支付打印：" + (cbxISYZFPrint.Checked ? "开启" : "关闭");
        OldVal = cbxISYZFPrint.Checked ? "1" : "0";
        PubClass.GetOperLog(LogClass, Content, Oper, OldVal, TableName, "后台数据库日志");
        //打印次数
        SetBranchPaySystemValue("yzf_print_num", txtYZFPrintNum.Text.Trim());
        // yzf_print_num is stored exactly as typed, with no numeric check here.
        Content = "翼支付打印次数：" + txtYZFPrintNum.Text;
        OldVal = txtYZFPrintNum.Text;
        PubClass.GetOperLog(LogClass, Content, Oper, OldVal, TableName, "后台数据库日志");
        #endregion
        // Runs after the wzf and yzf keys are written; the sisspay and syz keys below are written
        // after this call.
        CommonBLL.RefreshSystemSetting();
        //思迅Pay商户号
        if (GetBranchPaySystemValue("sisspay_shopno", "") != "" && txtShopno.Text.Trim() == "")
        {
            // Reached when a shop number was stored and the box is now empty. The empty number and
            // the current txtPayName are written, which clears the stored number, and no payment
            // rows are added. When nothing was stored and the box is empty, neither branch runs
            // and the sisspay keys are untouched.
            SetBranchPaySystemValue("sisspay_shopno", txtShopno.Text.Trim());
            Content = "思迅Pay商户号：" + txtShopno.Text;
            OldVal = txtShopno.Text;
            PubClass.GetOperLog(LogClass, Content, Oper, OldVal, TableName, "后台数据库日志");
            SetBranchPaySystemValue("sisspay_shopname", txtPayName.Text.Trim());
            Content = "思迅Pay商户名称：" + txtPayName.Text;
            OldVal = txtPayName.Text;
            PubClass.GetOperLog(LogClass, Content, Oper, OldVal, TableName, "后台数据库日志");
            // sisspay_sisspayapi goes through CommonBLL.SetSystemValue rather than the branch
            // helper, so it is written without a branch number.
            CommonBLL.SetSystemValue("sisspay_sisspayapi", "payapi.example");
        }
        else if (txtShopno.Text.Trim() != "")
        {
            // A non-empty number is saved together with its name, whether or not one was stored
            // before.
            SetBranchPaySystemValue("sisspay_shopno", txtShopno.Text.Trim());
            Content = "思迅Pay商户号：" + txtShopno.Text;
            OldVal = txtShopno.Text;
            PubClass.GetOperLog(LogClass, Content, Oper, OldVal, TableName, "后台数据库日志");
            SetBranchPaySystemValue("sisspay_shopname", txtPayName.Text.Trim());
            Content = "思迅Pay商户名称：" + txtPayName.Text;
            OldVal = txtPayName.Text;
            PubClass.GetOperLog(LogClass, Content, Oper, OldVal, TableName, "后台数据库日志");
            CommonBLL.SetSystemValue("sisspay_sisspayapi", "payapi.example");
            // One model object is filled and inserted for each missing row. Exists is checked with
            // pay_flag "0" first, so repeated saves insert SWX and SZF at most once each.
            t_bd_payment_info paymentInfo = new t_bd_payment_info();
            //微信
            if (!_paybll.Exists("SWX", "0"))
            {
                paymentInfo.pay_way = "SWX";
                paymentInfo.pay_flag = "0";
                paymentInfo.pay_name = "思迅Pay_微信";
                paymentInfo.rate = 1;
                paymentInfo.default_amt = 0;
                paymentInfo.jf_flag = "1";
                paymentInfo.acc_flag = "";
                paymentInfo.pay_memo = "系统默认";
                this._paybll.Insert(paymentInfo);
            }
            //支付宝
            if (!_paybll.Exists("SZF", "0"))
            {
                paymentInfo.pay_way = "SZF";
                paymentInfo.pay_flag = "0";
                paymentInfo.pay_name = "思迅Pay_支付宝";
                paymentInfo.rate = 1;
                paymentInfo.default_amt = 0;
                paymentInfo.jf_flag = "1";
                paymentInfo.acc_flag = "";
                paymentInfo.pay_memo = "系统默认";
                this._paybll.Insert(paymentInfo);
            }
        }
        //电信商户appid
        SetBranchPaySystemValue("syz_appid", txtSYZappid.Text.Trim());
        // The syz keys are written whatever the sisspay block did. An empty box stores an empty
        // value, but Show then falls back to the system-wide value for appid and appsecret.
        Content = "电信商户appid：" + txtSYZappid.Text;
        OldVal = txtSYZappid.Text;
        PubClass.GetOperLog(LogClass, Content, Oper, OldVal, TableName, "后台数据库日志");
        //电信商户appsecret
        SetBranchPaySystemValue("syz_appsecret", txtAppsecret.Text.Trim());
        Content = "电信商户appsecret：******";
        OldVal = "******";
        PubClass.GetOperLog(LogClass, Content, Oper, OldVal, TableName, "后台数据库日志");
        //电信商户openid
        SetBranchPaySystemValue("syz_openid", txtOpenid.Text.Trim());
        Content = "电信商户openid：" + txtOpenid.Text;
        OldVal = txtOpenid.Text;
        PubClass.GetOperLog(LogClass, Content, Oper, OldVal, TableName, "后台数据库日志");
    }
    #endregion
    #region 显示
    /// <summary>
    /// Fills every control from the picked branch's stored values. With no branch picked every
    /// helper returns "", so fields come up empty except where the defaults below apply. Any
    /// exception triggers a generic alert through a startup script, and the controls filled before
    /// the error keep their values.
    /// </summary>
    private void Show()
    {
        try
        {
            //思迅Pay商户号
            txtShopno.Text = GetBranchPaySystemValue("sisspay_shopno", "");
            //思迅pay名称
            txtPayName.Text = GetBranchPaySystemValue("sisspay_shopname", "");
            //优先启用思迅pay刷脸
            ckSpayFaceFirst.Checked = GetBranchPaySystemValue("sisspay_facefirst", "0") == "1";
            //支付宝
            txtPartnerID.Text = GetBranchPaySystemValue("zfb_partner");
            txtMD5KEY.Text = GetBranchPaySystemValue("zfb_md5key");
            //版本控制
            string alipayVersion = GetBranchPaySystemValue("alipay_version");
            // A missing version counts as "1.0", so rdoZfb1 gets checked and exactly one radio
            // button is set.
            alipayVersion = String.IsNullOrEmpty(alipayVersion) ? "1.0" : alipayVersion;
            rdoZfb1.Checked = (alipayVersion == "1.0");
            rdoZfb2.Checked = (alipayVersion != "1.0");
            UseAliPayAuthorization.Checked = GetBranchPaySystemValue("alipay_UseAuthoriza", "0") == "1";
            // When alipay_UseAuthoriza is "1", both key boxes are disabled, but their text is
            // still loaded below.
            txtPrivateKey.Enabled = !UseAliPayAuthorization.Checked;
            txtPublicKey.Enabled = !UseAliPayAuthorization.Checked;
            //优惠模式
            string disMode = GetBranchPaySystemValue("alipay_dis_mode", "3").Trim();
            if (disMode == "3")
            {
                ddlDisMode.SelectedValue = "3";
            }
            else if (disMode == "2")
            {
                ddlDisMode.SelectedValue = "2";
            }
            else
            {
                ddlDisMode.SelectedValue = "1";
            }
            txtAppID.Text = GetBranchPaySystemValue("alipay_appid");
            txtPrivateKey.Text = GetBranchPaySystemValue("alipay_key");
            txtPublicKey.Text = GetBranchPaySystemValue("alipay_public_key");
            //微信支付
            txtWGZH.Text = GetBranchPaySystemValue("wzf_appid");
            txtWSHH.Text = GetBranchPaySystemValue("wzf_mch_id");
            txtWAPI.Text = GetBranchPaySystemValue("wzf_paternerkey");
            txtWAddr.Text = GetBranchPaySystemValue("wzf_wxpay_serverip");
            txtWZSHH.Text = GetBranchPaySystemValue("wzf_sub_mch_id");
            txtFaceAppId.Text = GetBranchPaySystemValue("wzf_sub_appid");
            //翼支付
            txtKEY.Text = GetBranchPaySystemValue("yzf_key", "");
            txtMD5KEYNew.Text = GetBranchPaySystemValue("yzf_md5key", "");
            txtYZFSHH.Text = GetBranchPaySystemValue("yzf_mch_id", "");
            cbxISYZFPrint.Checked = GetBranchPaySystemValue("yzf_is_print", "0") == "1";
            // yzf_print_num shows "0" when unset.
            txtYZFPrintNum.Text = GetBranchPaySystemValue("yzf_print_num", "0");
            //电信商户
            txtSYZappid.Text = GetBranchPaySystemValue("syz_appid");
            // appid and appsecret fall back to the system-wide syz values when the branch has
            // none; openid has no fallback.
            if (string.IsNullOrEmpty(txtSYZappid.Text))
            {
                txtSYZappid.Text = PubClass.GetSystemValue("syz_appid", "");
            }
            txtAppsecret.Text = GetBranchPaySystemValue("syz_appsecret");
            if (string.IsNullOrEmpty(txtAppsecret.Text))
            {
                txtAppsecret.Text = PubClass.GetSystemValue("syz_appsecret", "");
            }
            txtOpenid.Text = GetBranchPaySystemValue("syz_openid");
        }
        catch
        {
            ScriptManager.RegisterStartupScript(this.Page, this.GetType(), "SHOWd",
               "<script>alert('数据展示出错!');</script>", false);
        }
    }
    #endregion

    #region 获取各种SYSTEM_VALUE的值
    /// <summary>
    /// Every write needs a branch. An empty picker throws "请选择门店", which Save lets propagate to
    /// btnSave_Click.
    /// </summary>
    private bool SetBranchPaySystemValue(string sysId, string sysVal)
    {
        string branchNo = this.txtBranchNo.objNo.Text.Trim();
        if (string.IsNullOrEmpty(branchNo))
        {
            throw new Exception("请选择门店");
        }
        return CommonBLL.SetBranchPaySystemValue(branchNo, sysId, sysVal);
    }

    /// <summary>
    /// Returns "" without querying when no branch is picked.
    /// </summary>
    private string GetBranchPaySystemValue(string sysId)
    {
        string branchNo = this.txtBranchNo.objNo.Text.Trim();
        if (string.IsNullOrEmpty(branchNo))
        {
            return "";
        }
        return CommonBLL.GetBranchPaySystemValue(branchNo, sysId);
    }

    /// <summary>
    /// With no branch picked this returns "" rather than def, so callers comparing against the
    /// default see an empty string.
    /// </summary>
    private string GetBranchPaySystemValue(string sysId, string def)
    {
        string branchNo = this.txtBranchNo.objNo.Text.Trim();
        if (string.IsNullOrEmpty(branchNo))
        {
            return "";
        }
        return CommonBLL.GetBranchPaySystemValue(branchNo, sysId, def);
    }
    #endregion

    #region 微支付优先刷脸服务
    /// <summary>
    /// Turning the box on requires txtFaceAppId, the value Save stores as wzf_sub_appid, to be
    /// filled. If it is empty, the box is unchecked again and an alert explains why. Turning the
    /// box off is always allowed, and nothing is stored until btnSave runs.
    /// </summary>
    protected void ckSpayFaceFirst_CheckedChanged(object sender, EventArgs e)
    {
        CheckBox obj = sender as CheckBox;
        if (obj != null && obj.Checked == true)
        {
            string faceApp_id = this.txtFaceAppId.Text;
            if (string.IsNullOrEmpty(faceApp_id.Trim()))
            {
                obj.Checked = false;
                Alert("此参数开启，请先确认已填写【微支付设置】中的[子公众号/小程序Appid]！", this.Page);
            }
        }
    }
    #endregion
}
