/*
 * Edits four stored system settings for an external shop app (app ID, secret, shop ID, token) and
 * can request a new token from the service's OAuth endpoint. Values are read from and written to
 * system settings through PubClass, and each save writes one operation-log entry per setting, with
 * the secret and token masked. The token button only fills the textbox; the token is stored only
 * when Save runs.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Newtonsoft.Json;
using System.Net;
using System.IO;
using System.Text;
using System.Collections.Generic;
using System.Linq;
using EVMETOR.ISHOP4.MODEL;
using EVMETOR.ISHOP4.BLL;
using EVMETOR.Common;
using JalviNo.CalteNo.Common;
/// <summary>
/// 系统设置页面（微信相关）
/// </summary>
public partial class ProCode_Weixin_YZSystemSettingNew : BasePage
{
    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            // SaveCheck and ShowFormat have empty bodies, so on first load only Show does any
            // work.
            SaveCheck();
            ShowFormat();
            Show();
        }
        RegisterJs("SetDivHegith(2, '', 'divQuery');" +
                   "$('#divTree').height(window.screen.availHeight-window.screenTop - 80);"
                   , Page);

    }

    protected void btnSave_Click(object sender, EventArgs e)
    {
        try
        {
            // Any exception from saving or logging is caught and shown with its message; settings
            // written before the failure stay written.
            Save();
            Alert("保存成功！", Page);
        }
        catch (Exception ex)
        {
            Alert("保存失败！\n" + ex.Message, Page);
        }
    }

    protected void btnDefault_Click(object sender, EventArgs e)
    {
        SetDefault();
    }

    public void SaveCheck()
    {
    }

    private void Show()
    {
        try
        {
            // Each value falls back to "" when no setting exists.
            txtAppID.Text = PubClass.GetSystemValue("yz_appid", "");
            txtAppSecert.Text = PubClass.GetSystemValue("yz_appsecert", "");
            txtBranchNo.Text = PubClass.GetSystemValue("yz_branchno", "");
            txtToken.Text = PubClass.GetSystemValue("yz_token", "");            
        }
        catch
        {
            ScriptManager.RegisterStartupScript(this.Page, this.GetType(), "SHOWd", "<script>alert('数据展示出错!');</script>", false);
        }
    }

    private void ShowFormat()
    {

    }

    /// <summary>
    /// 保存
    /// </summary>
    public void Save()
    {
        // Each setting is written first and then logged with the same type, mode "U" and table
        // name; only the content and location differ.
        string oper_type = "系统设置";
        string oper_content = "";
        string oper_mode = "U";
        string loctation = "";
        string loctationTableName = "t_sys_system";

        //有赞APP相关
        PubClass.SetSystemValue("yz_appid", txtAppID.Text.Trim());
        oper_content = "有赞APP应用ID：" + txtAppID.Text;
        loctation = txtAppID.Text;
        PubClass.GetOperLog(oper_type, oper_content, oper_mode, loctation, loctationTableName, "后台数据库日志");

        PubClass.SetSystemValue("yz_appsecert", txtAppSecert.Text.Trim());
        // The secret is logged as "******" rather than its value; the token below is masked the
        // same way.
        oper_content = "有赞APP应用密钥：******";
        loctation = "******";
        PubClass.GetOperLog(oper_type, oper_content, oper_mode, loctation, loctationTableName, "后台数据库日志");

        PubClass.SetSystemValue("yz_branchno", txtBranchNo.Text.Trim());
        oper_content = "有赞APP有赞店铺ID：" + txtBranchNo.Text;
        loctation = txtBranchNo.Text;
        PubClass.GetOperLog(oper_type, oper_content, oper_mode, loctation, loctationTableName, "后台数据库日志");

        PubClass.SetSystemValue("yz_token", txtToken.Text.Trim());
        oper_content = "有赞APPtoken：******";
        loctation = "******";
        PubClass.GetOperLog(oper_type, oper_content, oper_mode, loctation, loctationTableName, "后台数据库日志");
    }
    /// <summary>
    /// 还原默认
    /// </summary>
    public void SetDefault()
    {
        try
        {
            // "Restore default" reloads the saved settings into the form, which discards unsaved
            // edits; it writes nothing.
            Show();
            Alert("还原默认成功！", Page);
        }
        catch (Exception ex)
        {
            Alert("还原默认失败！\n" + ex.Message, Page);
        }
    }

    /// <summary>
    /// 获取TOKEN
    /// </summary>    
    protected void btnToken_Click(object sender, EventArgs e)
    {
        try
        {
            string responseStr = string.Empty;

            var url = "https://open.youzan.com/oauth/token";
            //拿到公共请求参数
            Dictionary<string, string> completeParams = this.buildCompleteParams();
            //构造要请求 有赞API的字符串
            string paramStr = this.buildParamStr(completeParams);

            WebRequest wReq = WebRequest.Create(url);
            wReq.Method = "POST";
            wReq.ContentType = "application/x-www-form-urlencoded";           
            byte[] postData = System.Text.Encoding.UTF8.GetBytes(paramStr);            
            Stream reqstream = null;

            // The request stream is opened only when there is a body to send; because all four
            // keys are always present, the string is never empty.
            if (!string.IsNullOrWhiteSpace(paramStr))
            {
                reqstream = wReq.GetRequestStream();               
                reqstream.Write(postData, 0, postData.Length);
                reqstream.Close();
            }
            WebResponse wResp = wReq.GetResponse();
            Stream respStream = wResp.GetResponseStream();
            StreamReader reader = new StreamReader(respStream, Encoding.UTF8);
            responseStr = reader.ReadToEnd();
            // The JSON response maps onto TokenData; the textbox is replaced only when
            // access_token is present, so an error response leaves the old token.
            TokenData rt = JsonConvert.DeserializeObject<TokenData>(responseStr);
            if (rt != null && rt.access_token != null) {
                this.txtToken.Text = rt.access_token;
            }
            reader.Close();
            reader.Dispose();

            reqstream.Dispose();
            respStream.Close();
            respStream.Dispose();
        }
        catch (Exception)
        {
            Alert("获取Token失败！", Page);
        }
    }

    /// <summary>
    /// 组装参数
    /// </summary>
    /// <returns></returns>
    private Dictionary<string, string> buildCompleteParams()
    {
        Dictionary<string, string> completeParams = this.getCommonParams();
        return completeParams;
    }

    /// <summary>
    /// 获取参数
    /// </summary>
    /// <returns></returns>
    private Dictionary<string, string> getCommonParams()
    {
        // grant_type "silent" asks for a token for the shop given by kdt_id, with no user
        // authorization step.
        return new Dictionary<string, string>{
            {"client_id", txtAppID.Text.Trim()},
            {"client_secret", txtAppSecert.Text.Trim()},
            {"grant_type","silent"},
            {"kdt_id", txtBranchNo.Text.Trim()}
        };
    }

    /// <summary>
    /// 功能描述：构造请求参数串
    /// </summary>
    /// <returns>返回结果描述：全部请求参数的合集。形如“key1=value1&key2=value2&key3=value3”</returns>
    private string buildParamStr(Dictionary<string, string> param)
    {
        string result = string.Empty;
        //按照顺序拼接每一个字段的key和value，并且中间以 & 连接。示例：key1=value1&key2=value2&key3=value3
        foreach (string key in param.Keys.ToList()) 
        {
            // The first key gets no leading "&": for example client_id=a, grant_type=silent gives
            // "client_id=a&grant_type=silent". Values are joined as they are.
            if (param.Keys.ToList().IndexOf(key) == 0)
                result += key + "=" + param[key]; 
            else
                result += "&" + key + "=" + param[key];
        }
            

        return result;
    }
    /// <summary>
    /// Mirrors the token response's JSON fields; only access_token is read.
    /// </summary>
    public class TokenData
    {
        public string access_token { get; set; }
        public string expires_in { get; set; }
        public string scope { get; set; }
    }
}
