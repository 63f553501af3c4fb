/*
 * Lets an administrator store the SQL Server connection settings and product mode used for
 * seamless querying, then runs the SQL scripts for that mode against the database. Show loads each
 * stored value into a pair of boxes: a visible one and an "Enc" twin. Save and btnTestCon_Click
 * compare each pair to tell an unchanged field from a retyped one, and Save tests the connection
 * through dbConnect before it writes anything. After a successful save, btnSave_Click reloads the
 * form with Show and then calls Setting, which decrypts the reloaded values and runs the scripts
 * in one transaction. Masked boxes render without their text, so HiddenText and hidenBtn_Click
 * write the values back with startup script.
 */
namespace JalviNo.CalteNo.Web.ProCode.Adm
{
    using System;
    using System.IO;
    using System.Net;
    using System.Data;
    using System.Web;
    using System.Web.UI;
    using System.Text;
    using System.Data.SqlClient;
    using System.Configuration;
    using System.Collections.Generic;
    using System.Web.UI.WebControls;
    using System.ComponentModel;

    using ServerControl;
    using EVMETOR.AjaxControls;
    using EVMETOR.Common;
    using System.Linq;
    using System.Reflection;

    /// <summary>
    /// 无缝查询配置界面
    /// </summary>
    public class SeamlessQuerySet : BasePage
    {
        /// <summary>
        /// 1433端口连接数据库字符串
        /// </summary>
        private const string Conn1 = "Data Source={0};Initial Catalog={1};User ID={2};Password={3};Connect Timeout=5;Workstation ID={4};Application Name={5}";

        /// <summary>
        /// 非1433端口连接数据库字符串
        /// </summary>
        private const string Conn2 = "Data Source={0},{1};Initial Catalog={2};User ID={3};Password={4};Connect Timeout=5;Workstation ID={5};Application Name={6}";

        #region 定义控件
        /// <summary>
        /// Its item values are the numeric EProducts values as strings; the selected one is stored
        /// as sys_prodid and names the script folder that Setting runs.
        /// </summary>
        protected DropDownList ddlDisMode;
        protected TextBox txtIPAdress;
        /// <summary>
        /// Each Enc box holds the value last loaded from storage, encrypted if it was saved from
        /// typed text; it equals its visible twin until the user edits that field.
        /// </summary>
        protected TextBox txtEncIP;
        protected TextBox txtPort;
        protected TextBox txtEncPort;
        protected TextBox txtUseName;
        protected TextBox txtEncName;
        protected TextBox txtPassword;
        protected TextBox txtEncPwd;
        /// <summary>
        /// Despite its name, its text is used as the Initial Catalog of the connection string, not
        /// as the host.
        /// </summary>
        protected TextBox txtServerName;
        protected Button btnTestCon;
        protected Button btnSave;
        protected Button btnQuit;
        /// <summary>
        /// Client script sets this to a box's ID when that masked box is emptied; hidenBtn_Click
        /// only checks that it is non-empty and then clears it.
        /// </summary>
        protected TextBox hiddTxtID;
        protected TextBox hiddTxtPort;
        protected TextBox hiddTxUserN;
        /// <summary>
        /// Clicked from the input handlers built in Page_Load rather than by the user.
        /// </summary>
        protected Button hidenIDBtn;
        protected Button hidenPortBtn;
        protected Button hidenUserNBtn;
        #endregion
        #region 页面加载
        protected void Page_Load(object sender, EventArgs e)
        {
            // Set on every request so the password box is always masked, which is why its text has
            // to be restored with script on each render.
            txtPassword.TextMode = TextBoxMode.Password;
            // When the IP box is cleared in the browser, this writes the box's ID into hiddTxtID
            // and clicks hidenIDBtn, posting back so the box can switch to plain text. These
            // handlers are registered on every request, including postbacks.
            initJs.Append("$('#" + txtIPAdress.ClientID + "').on('input',function(){if($(this).val().length==0){ $('#" + hiddTxtID.ClientID + "').val('" + txtIPAdress.ID + "');  $('#" + hidenIDBtn.ClientID + "').click();}});");
            initJs.Append("$('#" + txtPort.ClientID + "').on('input',function(){if($(this).val().length==0) {$('#" + hiddTxtPort.ClientID + "').val('" + txtPort.ID + "'); $('#" + hidenPortBtn.ClientID + "').click();}});");
            initJs.Append("$('#" + txtUseName.ClientID + "').on('input',function(){if($(this).val().length==0) {$('#" + hiddTxUserN.ClientID + "').val('" + txtPort.ID + "'); $('#" + hidenUserNBtn.ClientID + "').click();}});");
            RegisterJs(initJs.ToString(), this.Page);
            // The list is filled and the stored values loaded only on the first request; on
            // postbacks the controls keep their posted values, which the visible-versus-Enc
            // comparisons rely on.
            if (!IsPostBack)
            {
                InitSelectList();
                Show();
            }
        }
        #endregion
        #region 显示
        /// <summary>
        /// 显示
        /// </summary>
        public void Show()
        {
            string mode = "";//模式（极致专业版，专卖版）
            string ip = "";//IP
            string port = "";//端口
            string userName = "";//用户名
            string pwd = "";//密码

            mode = PubClass.GetSystemValue("sys_prodid");
            // Falls back to "0", the first EProducts value, when no mode is stored.
            ddlDisMode.SelectedValue = !string.IsNullOrEmpty(mode) ? mode : "0";
            ip = PubClass.GetSystemValue("prodid_ip");
            // A stored value goes into both the visible and Enc boxes so that the two compare
            // equal until the user edits the field; the box is masked so the stored text is not
            // shown plainly.
            if (!string.IsNullOrEmpty(ip))
            { txtIPAdress.TextMode = TextBoxMode.Password; txtIPAdress.Text = txtEncIP.Text = ip; }
            else { txtIPAdress.Text = txtEncIP.Text = string.Empty; txtIPAdress.TextMode = TextBoxMode.SingleLine; }
            port = PubClass.GetSystemValue("prodid_port");
            if (!string.IsNullOrEmpty(port))
            {
                txtPort.Text = txtEncPort.Text = port;
                txtPort.TextMode = TextBoxMode.Password;
            }
            else { txtPort.Text = txtEncPort.Text = string.Empty; txtPort.TextMode = TextBoxMode.SingleLine; }
            userName = PubClass.GetSystemValue("prodid_name");
            if (!string.IsNullOrEmpty(userName))
            {
                txtUseName.Text = txtEncName.Text = userName;
                txtUseName.TextMode = TextBoxMode.Password;
            }
            else { txtUseName.Text = txtEncName.Text = string.Empty; txtUseName.TextMode = TextBoxMode.SingleLine; }
            // The password box is already in Password mode from Page_Load, so only its text is set
            // here.
            pwd = PubClass.GetSystemValue("prodid_pwd");
            if (!string.IsNullOrEmpty(pwd))
            {
                txtPassword.Text = pwd;
                txtEncPwd.Text = pwd;
            }
            else
            {
                txtPassword.Text = string.Empty;
                txtEncPwd.Text = string.Empty;
            }
            // Must run after the masked boxes are filled; otherwise their values would arrive
            // empty in the browser.
            HiddenText();
            // The ip variable is reused here for the value that is used as the database name.
            ip = PubClass.GetSystemValue("prodid_svname");
            txtServerName.Text = !string.IsNullOrEmpty(ip) ? ip : string.Empty;
        }

        #endregion
        #region 保存
        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            try
            {
                var msg = "";
                // Show runs before Setting because Setting decrypts the Enc boxes, and those hold
                // the newly stored values only after Show reloads them.
                if (this.Save(out msg))
                {
                    this.Show();
                    this.Setting();
                    Alert("保存成功！", this.Page);
                }
                else
                {
                    // The form is not reloaded after a failed save, so the masked boxes are
                    // refilled by script and keep what the user typed.
                    HiddenText();
                    Alert(msg, this.Page);
                }
            }
            catch (Exception ex)
            {
                // An exception from Setting arrives here after Save has already written the
                // settings, hence the message that the data was saved; apostrophes are removed
                // from the error text before it goes into the alert.
                this.Show();
                Alert(string.Format("数据已保存，但是在服务器上配置视图失败！\r\n{0}", ex.Message.Replace("'", "")), this.Page);
            }
        }
        /// <summary>
        /// 保存
        /// </summary>
        /// <returns></returns>
        public bool Save(out string msg)
        {
            msg = "";
            string pwd = txtEncPwd.Text.Trim() == txtPassword.Text.Trim() ? PubClass.DESDecrypt(txtEncPwd.Text.Trim()) : txtPassword.Text.Trim();
            string ip = txtEncIP.Text.Trim() == txtIPAdress.Text.Trim() ? PubClass.DESDecrypt(txtEncIP.Text.Trim()) : txtIPAdress.Text.Trim();
            string port = txtEncPort.Text.Trim() == txtPort.Text.Trim() ? PubClass.DESDecrypt(txtEncPort.Text.Trim()) : txtPort.Text.Trim();
            string userName = txtEncName.Text.Trim() == txtUseName.Text.Trim() ? PubClass.DESDecrypt(txtEncName.Text.Trim()) : txtUseName.Text.Trim();
            var serverName = txtServerName.Text.Trim();
            // All five values are required, and an empty one stops the save before any connection
            // attempt.
            if (string.IsNullOrEmpty(pwd) || string.IsNullOrEmpty(ip) || string.IsNullOrEmpty(port) || string.IsNullOrEmpty(userName) || string.IsNullOrEmpty(serverName))
            {
                msg = "数据库连接信息不全";
                return false;
            }

            string value = "";
            // Settings are written only after a test connection with these values opens, and
            // "ceshi" becomes that connection's Application Name.
            if (this.dbConnect(ip, port, serverName, userName, pwd, "ceshi", out msg))
            {
                value = ddlDisMode.SelectedValue;
                PubClass.SetSystemValue("sys_prodid", ddlDisMode.SelectedValue);

                // Saving works the other way round: an unchanged field already holds the encrypted
                // stored text and is written back as is, while a retyped field is encrypted first,
                // so storage holds encrypted values either way.
                value = txtEncIP.Text.Trim() == txtIPAdress.Text.Trim() ? txtIPAdress.Text.Trim() : PubClass.DESEncrypt(txtIPAdress.Text.Trim());
                PubClass.SetSystemValue("prodid_ip", value);

                value = txtEncPort.Text.Trim() == txtPort.Text.Trim() ? txtPort.Text.Trim() : PubClass.DESEncrypt(txtPort.Text.Trim());
                PubClass.SetSystemValue("prodid_port", value);

                value = txtEncName.Text.Trim() == txtUseName.Text.Trim() ? txtUseName.Text.Trim() : PubClass.DESEncrypt(txtUseName.Text.Trim());
                PubClass.SetSystemValue("prodid_name", value);

                value = txtEncPwd.Text.Trim() == txtPassword.Text.Trim() ? txtPassword.Text.Trim() : PubClass.DESEncrypt(txtPassword.Text.Trim());
                PubClass.SetSystemValue("prodid_pwd", value);

                // The database name is stored without encryption, and Show reads it back the same
                // way.
                value = txtServerName.Text.Trim();
                PubClass.SetSystemValue("prodid_svname", value);
                return true;
            }
            else
            {
                // Keeps the exception text from dbConnect when there is one, and otherwise uses a
                // generic failure message.
                msg = string.IsNullOrEmpty(msg) ? "测试连接失败！请检查配置" : msg;
                return false;
            }
        }
        #endregion
        #region 设置数据库视图或存储过程
        /// <summary>
        /// 设置数据库视图或存储过程
        /// </summary>
        private void Setting()
        {
            try
            {
                var pOrder_SellMode = ddlDisMode.SelectedValue;
                // Unlike Save, this chooses by whether the Enc box is empty. After Show, the Enc
                // box holds the stored encrypted value, which is decrypted here; the visible text
                // is used only when nothing was stored.
                var pDbPwd = string.IsNullOrEmpty(txtEncPwd.Text.Trim()) ? txtPassword.Text : PubClass.DESDecrypt(txtEncPwd.Text.Trim());
                var pSvIP = string.IsNullOrEmpty(txtEncIP.Text.Trim()) ? txtIPAdress.Text : PubClass.DESDecrypt(txtEncIP.Text.Trim());
                var pSvPort = string.IsNullOrEmpty(txtEncPort.Text.Trim()) ? txtPort.Text : PubClass.DESDecrypt(txtEncPort.Text.Trim());
                var pDbUserName = string.IsNullOrEmpty(txtEncName.Text.Trim()) ? txtUseName.Text : PubClass.DESDecrypt(txtEncName.Text.Trim());
                var pSvName = txtServerName.Text.Trim();
                string strConn = string.Empty;
                // Only the exact text "1433" selects Conn1, and the application name "settingview"
                // tags this connection.
                if (pSvPort.Equals("1433"))
                {
                    strConn = string.Format(Conn1, pSvIP, pSvName, pDbUserName, pDbPwd, Dns.GetHostName().Trim(), "settingview");
                }
                else
                {
                    strConn = string.Format(Conn2, pSvIP, pSvPort, pSvName, pDbUserName, pDbPwd, Dns.GetHostName().Trim(), "settingview");
                }
                if (strConn == null)
                {
                    throw new Exception("未指定数据库连接参数！");
                }
                using (SqlConnection objCon = new SqlConnection(strConn))
                {
                    objCon.Open();
                    var objcmd = new SqlCommand();
                    objcmd.Connection = objCon;
                    // All script batches from every file share this one transaction, so a
                    // SqlException in a later file also undoes batches already run from earlier
                    // files.
                    var objTrans = objCon.BeginTransaction();
                    objcmd.Transaction = objTrans;
                    try
                    {
                        // The folder is named by the selected mode value; for example, mode 2
                        // reads ~/WebPages/SQS/sqlScripts/2. Both folders are created when absent,
                        // so a new or empty folder simply contributes no scripts.
                        var pMode = Server.MapPath("~/WebPages/SQS/sqlScripts/" + pOrder_SellMode);
                        var pComm = Server.MapPath("~/WebPages/SQS/sqlScripts/Common");
                        if (!Directory.Exists(pComm))
                        {
                            Directory.CreateDirectory(pComm);
                        }
                        if (!Directory.Exists(pMode))
                        {
                            Directory.CreateDirectory(pMode);
                        }
                        string[] objFiles = Directory.GetFiles(pMode);
                        string[] objCommFiles = Directory.GetFiles(pComm);
                        var objCollFiles = objFiles.ToList();
                        // Mode-specific files run before the Common files, and within each folder
                        // they run in whatever order Directory.GetFiles returns them.
                        objCollFiles.AddRange(objCommFiles);
                        foreach(var item in objCollFiles)
                        {
                            // Files are read with Encoding.Default, the system's default ANSI code
                            // page.
                            var objSR = new StreamReader(item, System.Text.Encoding.Default);
                            var objRS = objSR.ReadToEnd();
                            // SqlCommand cannot run the GO separator, so each file is split into
                            // batches at a line holding lowercase "go" between CRLF line breaks. A
                            // file with LF-only endings, or with "GO" in capitals, is sent as one
                            // command.
                            string[] objCmds = objRS.Split(new[] { "\r\ngo\r\n" }, StringSplitOptions.RemoveEmptyEntries);
                            for (int j = 0; j < objCmds.Length; j++)
                            {
                                objcmd.CommandText = objCmds[j];
                                objcmd.ExecuteNonQuery();
                            }
                        }
                        objTrans.Commit();
                    }
                    catch (SqlException ex)
                    {
                        // Rolls back every batch run so far and rethrows the SQL error text as a
                        // plain Exception, which btnSave_Click shows.
                        objTrans.Rollback();
                        throw new Exception(ex.Message);
                    }
                    objCon.Close();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion
        #region 测试连接  、测试功能是否可用
        /// <summary>
        /// 测试连接
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void btnTestCon_Click(object sender, EventArgs e)
        {
            // Uses the same unchanged-versus-retyped rule as Save, so the entered values can be
            // tested without saving them.
            string pDbPwd = txtEncPwd.Text.Trim() == txtPassword.Text.Trim() ? PubClass.DESDecrypt(txtEncPwd.Text.Trim()) : txtPassword.Text.Trim();
            string pSvIP = txtEncIP.Text.Trim() == txtIPAdress.Text.Trim() ? PubClass.DESDecrypt(txtEncIP.Text.Trim()) : txtIPAdress.Text.Trim();
            string pSvPort = txtEncPort.Text.Trim() == txtPort.Text.Trim() ? PubClass.DESDecrypt(txtEncPort.Text.Trim()) : txtPort.Text.Trim();
            string pDbUserName = txtEncName.Text.Trim() == txtUseName.Text.Trim() ? PubClass.DESDecrypt(txtEncName.Text.Trim()) : txtUseName.Text.Trim();
            var pSvName = txtServerName.Text.Trim();
            string msg = null;
            if (this.dbConnect(pSvIP, pSvPort, pSvName, pDbUserName, pDbPwd, "ceshi", out msg))
            {
                Alert("测试连接成功！", this.Page);
            }
            else
            {
                if (!string.IsNullOrEmpty(msg))
                {
                    Alert(msg, this.Page);
                }
                else
                {
                    Alert("测试连接失败！请检查配置", this.Page);
                }
            }
            // Runs whatever the outcome, so the masked boxes keep their values after the postback.
            HiddenText();
        }
        #endregion
        #region 

        /// <summary>
        /// 得到描述属性
        /// </summary>
        /// <param name="enumValue"></param>
        /// <returns></returns>
        public String GetEnumDescription(Enum enumValue)
        {
            String str = enumValue.ToString();

            // Finds the enum member's field by name and returns its DescriptionAttribute text, or
            // the member name when it has none.
            FieldInfo field = enumValue.GetType().GetField(str);
            object[] objs = field.GetCustomAttributes(typeof(DescriptionAttribute), false);   //   获取描述属性
            if (objs == null || objs.Length == 0)     //   当描述属性没有时，直接返回名称
                return str;
            DescriptionAttribute descriptionAttribute = (DescriptionAttribute)objs[0];
            return descriptionAttribute.Description;
        }

        /// <summary>
        /// 初始化enum下拉列表
        /// </summary>
        private void InitSelectList()
        {

            // Adds one item per EProducts value in ascending numeric order, with the description
            // as text and the number as value; for example, YYT6 gives Value "3". Item 0 starts
            // selected.
            foreach (int item in Enum.GetValues(typeof(EProducts)))
            {
                ListItem list = new ListItem() { Text = GetEnumDescription((EProducts)item), Value = item.ToString(), Selected = item == 0 };
                ddlDisMode.Items.Add(list);
            }

        }
        #endregion
        #region 脱密字符串
        /// <summary>
        /// 隐藏txt
        /// </summary>
        private void HiddenText()
        {
            // Writes a field's value back only when its Enc box is non-empty, that is, when a
            // stored value was loaded. The password is always written because its box is always
            // masked. JavaScriptStringEncode keeps quotes in the values from breaking the quoted
            // script string.
            var strip = string.IsNullOrEmpty(txtEncIP.Text.Trim()) ? "" : string.Format("document.getElementById('{0}').value='{1}';",
             txtIPAdress.ClientID, HttpUtility.JavaScriptStringEncode(txtIPAdress.Text));
            var strpo = string.IsNullOrEmpty(txtEncPort.Text.Trim()) ? "" : string.Format("document.getElementById('{0}').value='{1}';",
txtPort.ClientID, HttpUtility.JavaScriptStringEncode(txtPort.Text));
            var strun = string.IsNullOrEmpty(txtEncName.Text.Trim()) ? "" : string.Format("document.getElementById('{0}').value='{1}';",
txtUseName.ClientID, HttpUtility.JavaScriptStringEncode(txtUseName.Text));
            var strpo1 = string.Format("document.getElementById('{0}').value='{1}';",
txtPassword.ClientID, HttpUtility.JavaScriptStringEncode(txtPassword.Text));
            var script1 = string.Format("<script>{0}{1}{2}{3}</script>", strip, strpo, strun, strpo1);
            // This script key is shared with hidenBtn_Click.
            ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), "setpasswold", script1, false);
        }
        #endregion
        #region 测试数据库连接
        /// <summary>
        /// 测试数据库连接
        /// </summary>
        /// <param name="ServerName"></param>
        /// <param name="ServerPort"></param>
        /// <param name="DbName"></param>
        /// <param name="DbUser"></param>
        /// <param name="DbPass"></param>
        /// <param name="AppId"></param>
        /// <returns></returns>
        public bool dbConnect(String ServerName, String ServerPort, String DbName, String DbUser, String DbPass, String AppId,out string msg)
        {
            msg = "";
            try
            {
                string strConnecting = string.Empty;
                // The port text is trimmed before the 1433 check; with Conn2, any other text is
                // placed after the comma in Data Source exactly as typed.
                if (ServerPort.Trim().Equals("1433"))
                {
                    strConnecting = string.Format(Conn1, ServerName, DbName, DbUser, DbPass, Dns.GetHostName().Trim(), AppId);
                }
                else
                {
                    strConnecting = string.Format(Conn2, ServerName, ServerPort, DbName, DbUser, DbPass, Dns.GetHostName().Trim(), AppId);
                }
                if (strConnecting == null)
                {
                    msg = "未指定数据库连接参数！";
                    return false;
                }
                using (SqlConnection objCon = new SqlConnection(strConnecting))
                {
                    // Open throws when the server cannot be reached within the 5-second timeout or
                    // the login fails, and that path ends in the catch below with the error
                    // message.
                    objCon.Open();
                    bool result = false;
                    if (objCon.State == ConnectionState.Open)
                    {
                        result = true;
                    }
                    objCon.Close();
                    return result;
                }
            }
            catch (Exception ex)
            {
                // Apostrophes are stripped because callers pass this message straight to Alert.
                msg = ex.Message.Replace("'", "");                
                return false;
            }
        }
        #endregion
        /// <summary>
        /// 主要是时期忘记之前oninput添加的脱密过程
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void hidenBtn_Click(object sender, EventArgs e)
        {
            // Each marker set by the client input handlers switches its box to plain text and
            // focuses it so the user can retype visibly. The marker is then cleared so a later
            // postback does not repeat the switch.
            if (!string.IsNullOrEmpty(hiddTxtID.Text))
            {
                txtIPAdress.TextMode = TextBoxMode.SingleLine;
                hiddTxtID.Text = string.Empty;
                txtIPAdress.Focus();
                
            }
            if (!string.IsNullOrEmpty(hiddTxtPort.Text))
            {
                txtPort.TextMode = TextBoxMode.SingleLine;
                hiddTxtPort.Text = string.Empty;
                txtPort.Focus();
            }
            if (!string.IsNullOrEmpty(hiddTxUserN.Text))
            {
                txtUseName.TextMode = TextBoxMode.SingleLine;
                hiddTxUserN.Text = string.Empty;
                txtUseName.Focus();
            }
            // Boxes that are still masked get their values written back by script, since masked
            // boxes render empty; unmasked boxes show their own text.
            var strip = txtIPAdress.TextMode == TextBoxMode.SingleLine ? "" : string.Format("document.getElementById('{0}').value='{1}';",
                 txtIPAdress.ClientID, HttpUtility.JavaScriptStringEncode(txtIPAdress.Text));
            var strpo = txtPort.TextMode == TextBoxMode.SingleLine ? "" : string.Format("document.getElementById('{0}').value='{1}';",
    txtPort.ClientID, HttpUtility.JavaScriptStringEncode(txtPort.Text));
            var strun = txtUseName.TextMode == TextBoxMode.SingleLine ? "" : string.Format("document.getElementById('{0}').value='{1}';",
    txtUseName.ClientID, HttpUtility.JavaScriptStringEncode(txtUseName.Text));
            var strpo1 = string.Format("document.getElementById('{0}').value='{1}';",
    txtPassword.ClientID, HttpUtility.JavaScriptStringEncode(txtPassword.Text));
            var script1 = string.Format("<script>{0}{1}{2}{3}</script>", strip, strpo, strun, strpo1);
            ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), "setpasswold", script1, false);
        }
        #region 枚举
        /// <summary>
        /// 敛迹版本
        /// </summary>
        public enum EProducts
        {
            /// <summary>
            /// 孕婴童3
            /// </summary>
            [Description("孕婴童3")]
            YYT3=0,
            /// <summary>
            /// 孕婴童专业版
            /// </summary>
            [Description("孕婴童专业版")]
            YYT = 1,
            /// <summary>
            /// 爱贝7
            /// </summary>
            [Description("爱贝7")]
            AB7=2,
            /// <summary>
            /// eShop系列
            /// </summary>
            [Description("eShop系列")]
            YYT6=3,
            /// <summary>
            /// 专卖9
            /// </summary>
            [Description("专卖9")]
            ZM9=4,
        }
        #endregion

        /// <summary>
        /// Layout script that the input handlers appended in Page_Load are added to; the page
        /// object is created per request, so the builder starts fresh each time.
        /// </summary>
        private StringBuilder initJs = new StringBuilder("SetDivHegith(0, '', 'divQuery',50);$('#divTree').height(window.screen.availHeight-window.screenTop - 80);");
    }
}
