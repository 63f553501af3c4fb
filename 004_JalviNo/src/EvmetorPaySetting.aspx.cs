/*
 * Sets up the merchant account for a payment service. On the first request Show fills the form
 * from stored system values, Save writes them back with one operation-log entry per value, and
 * SetDefault clears them. When the page is opened with apply=1, the merchant number can't be
 * typed. Instead btnGetShopno_Click asks a remote service with an MD5-signed request, and on
 * success passes the returned id through CheckShopNo to get the name shown in the browser.
 * CheckShopNo and IsSaveShopNo are also callable from client script through AjaxPro, and turning
 * on the face-first option (sisspay_facefirst) is refused until a sub-appid is stored.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using EVMETOR.ISHOP4.BLL;
using EVMETOR.ISHOP4.MODEL;
using EVMETOR.Common;
using AjaxPro;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Net;
using System.IO;

public partial class ProCode_Adm_EvmetorPaySetting : BasePage
{
    /// <summary>
    /// Business object for payment-method rows. Save uses it to check for, and add, the two payment
    /// ways tied to this merchant.
    /// </summary>
    EVMETOR.ISHOP4.BLL.BDPaymentInfoBll _paybll = new BDPaymentInfoBll();
     
    protected UpdatePanel UpdatePanel2;
    protected TextBox txtShopno;
    protected CheckBox ckSpayFaceFirst;
    protected Button btnGetShopno;
    protected TextBox txtPayName;
    protected Button btnSave;
    protected Button btnDefault;
    protected Button Button2;
    protected TextBox hidDescription;
    protected TextBox hidModifyValue;
    protected TextBox hidapply;

    protected void Page_Load(object sender, EventArgs e)
    {
        //系统设置注册ajax
        AjaxPro.Utility.RegisterTypeForAjax(typeof(ProCode_Adm_EvmetorPaySetting), this.Page);

       

        // Ajax registration and the layout script are redone on every request, postbacks included.
        // Show runs only on the first request, so values typed before a postback are not replaced
        // by stored ones.
        if (!IsPostBack)
        {
            Show();
        }

        RegisterJs("SetDivHegith(0, '', 'divQuery',50);", this.Page);
    }

    /// <summary>
    /// 获取申请的支付商户号
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void btnGetShopno_Click(object sender, EventArgs e)
    {
        string urlPath = "http://apply.payhub.example/Operation/GetMerchantPayId?";
        Dictionary<string, string>dic = new Dictionary<string, string>();
        // The apply serial number comes from system values. If it is missing, an empty serial is
        // signed and sent.
        string serialno = PubClass.GetSystemValue("spayapply_serialno", "");
        string key = "<APPLY_SIGN_KEY>";
        // Signed text has the form serialno=<serial>&key=<key>, e.g. serial A1 gives
        // 'serialno=A1&key=' followed by the key. The key itself is never put in the query.
        string signString = "serialno="+ serialno + "&key="+ key;
        string sign =MD5Encrypt(signString);
        // The sign that is sent is the MD5 of the UTF-8 bytes of that text, as 32 uppercase hex
        // digits with BitConverter's dashes removed, e.g. bytes 0A-1B-... become '0A1B...'.
        byte[] bytes = System.Text.Encoding.UTF8.GetBytes(signString);
        System.Security.Cryptography.MD5 md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
        byte[] hash = md5.ComputeHash(bytes);
        sign = BitConverter.ToString(hash).Replace("-", "").ToUpper();
        dic.Add("serialno", serialno);
        dic.Add("sign",sign);
        // The query becomes serialno=<serial>&sign=<hash>, appended after the '?' that already
        // ends urlPath.
        string parm = GetParms(dic); 
        // HttpGet returns an empty string on any request failure, and Json.NET turns that into
        // null, so a failed call ends in the 'under review' branch rather than an exception.
        string jsonStr = HttpGet(urlPath + parm);
        GetJalviNoPayId getpayid = JsonConvert.DeserializeObject<GetJalviNoPayId>(jsonStr);

        //审批完成，检查商户号

        if (getpayid != null && getpayid.success && getpayid.OutMerchantId != null)
        {
            // Only a success flag plus a non-null merchant id counts as approved. CheckShopNo then
            // looks up the name, which may come back as '' (unknown) or 'ok' and is passed to the
            // page as it is.
            string shopName = CheckShopNo(getpayid.OutMerchantId);
            // Both values are JavaScript-string-encoded because they are embedded inside
            // single-quoted literals of the startup script.
            RegisterJs("SettingOutMerchantShow('"+ HttpUtility.JavaScriptStringEncode(getpayid.OutMerchantId) + "','" + HttpUtility.JavaScriptStringEncode(shopName) + "')", this.Page);
            return;
        }
        else
        {
            // Any other reply, including a null result or success without a merchant id, is
            // reported as still under review.
            Alert("审核中",this.Page);
            return;
        }
         

    }

    /// <summary>
    /// Returns the lowercase hex MD5 of the input's GB2312 bytes, always 32 characters long, e.g. a
    /// byte 0x0a becomes '0a'.
    /// </summary>
    public string MD5Encrypt(string password)
    {
        System.Security.Cryptography.MD5CryptoServiceProvider md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
        byte[] hashedDataBytes;
        hashedDataBytes = md5.ComputeHash(System.Text.Encoding.GetEncoding("gb2312").GetBytes(password));
        System.Text.StringBuilder tmp = new System.Text.StringBuilder();
        foreach (byte i in hashedDataBytes)
        {
            tmp.Append(i.ToString("x2"));
        }
        return tmp.ToString();
    }
    /// <summary>
    /// HTTP GET方式请求数据.
    /// </summary>
    /// <param name="url">URL.</param>
    /// <returns></returns>
    public static string HttpGet(string url)
    {
        // Any exception, from creating the request to reading the body, is swallowed and this
        // empty result is returned, so callers can't tell a failure from an empty body.
        string result = string.Empty;
        try
        {
            HttpWebRequest req = (HttpWebRequest)WebRequest.Create(url);
            req.Method = "GET";
            using (HttpWebResponse resp = (HttpWebResponse)req.GetResponse())
            {
                using (Stream stream = resp.GetResponseStream())
                {
                    //获取内容  
                    using (StreamReader reader = new StreamReader(stream))
                    {
                        // Reads the whole body with StreamReader's default UTF-8 decoding, unless
                        // a byte-order mark says otherwise.
                        result = reader.ReadToEnd();
                    }
                }
            }
        }
        catch (Exception)
        {
        }
        return result;
    }

    /// <summary>
    /// Joins pairs as key=value separated by '&amp;', in enumeration order and without
    /// URL-encoding. E.g. {serialno:A1, sign:FF} gives 'serialno=A1&amp;sign=FF', and an empty
    /// dictionary gives ''.
    /// </summary>
    private string GetParms(Dictionary<string, string> dic)
    {
        string str = "";
        foreach (KeyValuePair<string, string> pair in dic)
        {
            str += pair.Key + "=" + pair.Value + "&";
        }
        // Drops the '&' added after the last pair.
        str = str.TrimEnd('&');
        return str;
    }

    /// <summary>
    /// 保存
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void btnSave_Click(object sender, EventArgs e)
    {
        this.Save();
    }

    protected void btnDefault_Click(object sender, EventArgs e)
    {
        SetDefault();
    }

    /// <summary>
    /// 展示
    /// </summary>
    public void Show()
    {
        try
        {

            // Missing values show as empty boxes and an unchecked face-first box. Only the stored
            // value '1' checks it.
            txtShopno.Text = PubClass.GetSystemValue("sisspay_shopno", "");
            txtPayName.Text = PubClass.GetSystemValue("sisspay_shopname", "");
            ckSpayFaceFirst.Checked= PubClass.GetSystemValue("sisspay_facefirst", "0")=="1";
            

            string apply = Request.QueryString["apply"];

            hidapply.Text = apply;

            // apply=1 switches to the apply flow, where the number comes only from the remote
            // lookup. Once a number is stored, the lookup button stays disabled.
            if (!string.IsNullOrEmpty(apply)&&apply=="1")
            {
                btnGetShopno.Visible = true;
                //如果显示，支付商户号不允许修改
                txtShopno.Enabled = false;

                if(txtShopno.Text.Trim()!="")
                {
                    //如果支付商户号不为空，则禁用获取按钮
                    btnGetShopno.Enabled = false;
                }

                Button2.Visible = false;
            }
            else
            {
                btnGetShopno.Visible = false;
            }
            
        }
        catch
        {
            // Any failure while reading settings becomes a generic alert. Controls filled before
            // the failure keep their values.
            ScriptManager.RegisterStartupScript(this.Page, this.GetType(), "SHOWd", "<script>alert('数据展示出错!');</script>", false);
        }
    }

    /// <summary>
    /// 检查输入的支付商户号是否存在
    /// </summary>
    /// <returns>  "":商户号不存在  "ok":检查成功  其他:商户名称 </returns>
    [AjaxPro.AjaxMethod]
    public string CheckShopNo(string shopNo)
    {

        // interface_type, the program short name and the lock key and serial are sent along with
        // the number. An empty lock key or serial is replaced by '00000000'.
        EvmetorPayCore.EvmetorPayInfo spayinfo = new EvmetorPayCore.EvmetorPayInfo();
        spayinfo.interface_type = 8;
        spayinfo.evmetor_pay_id = shopNo;
        spayinfo.app_name = JalviNo.CalteNo.PublicComponent.Constants.ProductSubShortName;
        spayinfo.softdog_id = string.IsNullOrEmpty(JalviNo.CalteNo.PublicComponent.GlobalContext.Gvar.LockKey) ? "00000000" : JalviNo.CalteNo.PublicComponent.GlobalContext.Gvar.LockKey;

        //如果序列号为空直接回传00000000
        spayinfo.lock_serial_no = string.IsNullOrEmpty(JalviNo.CalteNo.PublicComponent.GlobalContext.Gvar.LockSerialNo) ? "00000000" : JalviNo.CalteNo.PublicComponent.GlobalContext.Gvar.LockSerialNo;

        EvmetorPayCore.PayMain pm = new EvmetorPayCore.PayMain();
        // tradeflag 1 with a name returns the name, and tradeflag 2 returns ''. Every other
        // outcome, including tradeflag 1 with an empty name, returns 'ok'.
        EvmetorPayCore.PayReturnToProduct result = pm.Main(spayinfo);
        //下面根据查询出来的支付商户号是否在服务器存在判断填入的输入编码是否有效
        if (result.tradeflag == 1 && !string.IsNullOrEmpty(result.merchant_name))
        {
            return result.merchant_name;
        }
        else if (result.tradeflag == 2)
        {
            //  2表示商户编码在入驻名单里面不存在，请重新申请输入
            return "";
        }
        return "ok";
    }
    /// <summary>
    /// 检查是不是要保存shopNo(本地)
    /// </summary>
    /// <returns></returns>
    [AjaxPro.AjaxMethod]
    public bool IsSaveShopNo()
    { 
        // True exactly when a merchant number is already stored, whatever the box currently shows.
        var flag = PubClass.GetSystemValue("sisspay_shopno", "") == "" ? false : true;
            return flag;
        
    }

    /// <summary>
    /// Branch order matters. A stored number with an empty box is handled first and a non-empty box
    /// second. The remaining case, an empty box with nothing stored, only alerts and returns before
    /// the success message.
    /// </summary>
    public void Save()
    {
        string _module = "系统设置";
        string _desc = "";
        string _oper = "U";
        string _newVal = "";
        string _tableName = "t_sys_system";

        try
        {
            // This branch writes the empty box value over the stored number and also stores the
            // name, but leaves face-first and the payment rows as they are.
            if (PubClass.GetSystemValue("sisspay_shopno", "") != "" && txtShopno.Text.Trim()=="")
            {
                PubClass.SetSystemValue("sisspay_shopno", txtShopno.Text.Trim());
                _desc = "恒通Pay商户号：" + txtShopno.Text;
                _newVal = txtShopno.Text;
                PubClass.GetOperLog(_module, _desc, _oper, _newVal, _tableName, "后台数据库日志");

                PubClass.SetSystemValue("sisspay_shopname", txtPayName.Text.Trim());
                 

                _desc = "恒通Pay商户名称：" + txtPayName.Text;
                _newVal = txtPayName.Text;
                PubClass.GetOperLog(_module, _desc, _oper, _newVal, _tableName, "后台数据库日志");

              

                CommonBLL.SetSystemValue("sisspay_sisspayapi", "payapi.payhub.example");//固定支付接口地址
            }
            else if (txtShopno.Text.Trim() != "")
            {
                // Values are stored trimmed but logged as typed, each change paired with its own
                // operation-log entry.
                PubClass.SetSystemValue("sisspay_shopno", txtShopno.Text.Trim());
                _desc = "恒通Pay商户号：" + txtShopno.Text;
                _newVal = txtShopno.Text;
                PubClass.GetOperLog(_module, _desc, _oper, _newVal, _tableName, "后台数据库日志");

                PubClass.SetSystemValue("sisspay_shopname", txtPayName.Text.Trim());

                _desc = "恒通Pay商户名称：" + txtPayName.Text;
                _newVal = txtPayName.Text;
                PubClass.GetOperLog(_module, _desc, _oper, _newVal, _tableName, "后台数据库日志");
                //刷脸优先


                PubClass.SetSystemValue("sisspay_facefirst", ckSpayFaceFirst.Checked?"1":"0");


                _desc = "是否优先启用恒通pay刷脸：" + (ckSpayFaceFirst.Checked ? "1" : "0");
                _newVal = ckSpayFaceFirst.Checked ? "1" : "0";
                PubClass.GetOperLog(_module, _desc, _oper, _newVal, _tableName, "后台数据库日志");

                CommonBLL.SetSystemValue("sisspay_sisspayapi", "payapi.payhub.example");//固定支付接口地址

                // One payInfo object is reused. Each insert sets every field again, so the second
                // row carries nothing over from the first.
                t_bd_payment_info payInfo = new t_bd_payment_info();
                // Each payment row is inserted only when Exists reports none for that pay way with
                // flag '0', so saving again does not add it a second time.
                if (!_paybll.Exists("SWX", "0"))
                {
                    payInfo.pay_way = "SWX";
                    payInfo.pay_flag = "0";
                    payInfo.pay_name = "恒通Pay_微信";
                    payInfo.rate = 1;
                    payInfo.default_amt = 0;
                    payInfo.jf_flag = "1";
                    payInfo.acc_flag = "";
                    payInfo.pay_memo = "系统默认";
                    _paybll.Insert(payInfo);

                }
                if (!_paybll.Exists("SZF", "0"))
                {
                    payInfo.pay_way = "SZF";
                    payInfo.pay_flag = "0";
                    payInfo.pay_name = "恒通Pay_支付宝";
                    payInfo.rate = 1;
                    payInfo.default_amt = 0;
                    payInfo.jf_flag = "1";
                    payInfo.acc_flag = "";
                    payInfo.pay_memo = "系统默认";
                    _paybll.Insert(payInfo);

                }
            }
            else
            {
                if (txtShopno.Text.Trim() == "")
                {
                    Alert("恒通Pay商户号不能为空，请重新输入！", this.Page);
                    return;
                }
             
            }
             
            // Both storing branches reach this. A change notice goes to InsertMobilePayMess before
            // the success alert.
            CommonBLL.InsertMobilePayMess("恒通pay设置已经修改");
            Alert("保存成功！", this.Page);

        }
        catch
        {
            // Any exception from a store, log or insert call shows a generic failure. This method
            // does not undo writes made before the failure.
            Alert("保存失败！", this.Page);
        }
    }

    /// <summary>
    /// Clears the merchant number and name, turns face-first off and resets the API host.
    /// </summary>
    public void SetDefault()
    {
        try
        {

            this.PubClass.SetSystemValue("sisspay_shopno", "");

            this.PubClass.SetSystemValue("sisspay_sisspayapi", "payapi.payhub.example");

            this.PubClass.SetSystemValue("sisspay_shopname", "");

            this.PubClass.SetSystemValue("sisspay_facefirst", "0");


            Alert("还原默认成功！", this.Page);
        }
        catch (Exception ex)
        {
            Alert("还原默认失败！\n" + ex.Message, this.Page);
        }

    }
    protected void ckSpayFaceFirst_CheckedChanged(object sender, EventArgs e)
    {
        CheckBox checkBox = sender as CheckBox;
        // Only switching the option on is checked. Without a stored sub-appid the box is unchecked
        // again and the user is told to fill it in first. Switching off is always allowed.
        if (checkBox!=null && checkBox.Checked)
        {
            //检查是否存在微信appid
            string subAppid= PubClass.GetSystemValue("wzf_sub_appid", "");
            if (string.IsNullOrEmpty(subAppid.Trim()))
            {
                checkBox.Checked = false;
                Alert("此参数开启，请先确认已填写【移动支付】中的[子公众号/小程序Appid]！",this.Page);
            }
        }
    }
}
/// <summary>
/// Shape of the JSON reply from the merchant-id lookup. Only success and OutMerchantId are read by
/// this page.
/// </summary>
public class GetJalviNoPayId
{

            public bool success
        {
            get;
        set;
    }
            public string message
        {
            get;
        set;
    }
            public string data
        {
            get;
        set;
    }
            public string DataVerification
        {
            get;
        set;
    }
            public string OutMerchantId
        {
            get;
        set;
    }
}
