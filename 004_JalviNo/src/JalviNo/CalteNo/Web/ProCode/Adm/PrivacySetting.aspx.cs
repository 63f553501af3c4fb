/*
 * Lets an administrator choose how member names and phone numbers are displayed, and whether six
 * digits of a member's phone number are hidden on front-end printouts. Both choices are stored as
 * system values through PubClass. On the first request, Show reads the two values into radio
 * buttons. On a save postback, btnSave_Click calls Save, which maps the checked radios back to
 * codes, stores each code and writes one operation log entry per setting.
 */
using JalviNo.CalteNo.Entity;
using JalviNo.CalteNo.Infrastructure;
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using NPOI.HSSF.Util;
using NPOI.HSSF.UserModel;
using EVMETOR.ISHOP4.BLL;
using EVMETOR.ISHOP4.MODEL;

namespace JalviNo.CalteNo.Web.ProCode.Adm
{
    public class PrivacySetting : BasePage
    {
        #region Controls
        protected System.Web.UI.UpdatePanel UpdatePanel1;
        protected System.Web.UI.WebControls.RadioButton rdoHiddenY;
        protected System.Web.UI.WebControls.RadioButton rdoHiddenN;
        protected System.Web.UI.WebControls.RadioButton rdoShow;
        protected System.Web.UI.WebControls.RadioButton rdotelsixHiddenY;
        protected System.Web.UI.WebControls.RadioButton rdotelsixHiddenN;
        protected System.Web.UI.WebControls.Button btnSave;
        protected System.Web.UI.WebControls.Button btnExit;
        #endregion

        #region Events
        protected void Page_Load(object sender, EventArgs e)
        {

            AjaxPro.Utility.RegisterTypeForAjax(typeof(PrivacySetting), this.Page);
            // Radios are filled only on the first request; on a postback they keep the user's
            // choices, which Save then reads.
            if (!IsPostBack)
            {
                this.SaveCheck();


                Show();

            }
            // Registered on every request, postbacks included, to size the query area and the tree
            // panel in the browser.
            RegisterJs("SetDivHegith(0, '', 'divQuery',50);$('#divTree').height(window.screen.availHeight-window.screenTop - 80);", this.Page);
        }

        /// <summary>
        /// Any exception from Save is shown with its message. A setting already stored before the
        /// failure stays changed.
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            try
            {
                Save();

                Alert("保存成功！", this.Page);
            }
            catch (Exception ex)
            {
                Alert("保存失败！\n" + ex.Message, this.Page);

            }
        }
        #endregion
        #region Methods
        private bool SaveCheck()
        {
            return true;
        }
        private void Show()
        {
            try
            {
                // Both lookups pass "0" as the fallback value.
                var type = PubClass.GetSystemValue("nameOrPhone_ShowType", "0");
                var pos_hide_tel_six = PubClass.GetSystemValue("pos_hide_tel_six", "0");
                // Mapping: "0" checks rdoHiddenY, "1" checks rdoHiddenN, and any other value, for
                // example "abc", checks rdoShow. Save writes rdoShow back as "2", so an unknown
                // stored value becomes "2" after the next save.
                if (type.Equals("0"))
                {
                    this.rdoHiddenY.Checked = true;
                    this.rdoHiddenN.Checked = false;
                    this.rdoShow.Checked = false;
                }
                else if (type.Equals("1"))
                {
                    this.rdoHiddenY.Checked = false;
                    this.rdoHiddenN.Checked = true;
                    this.rdoShow.Checked = false;
                }
                else
                {
                    this.rdoHiddenY.Checked = false;
                    this.rdoHiddenN.Checked =false;
                    this.rdoShow.Checked = true;
                }
                // Only "0" shows the digits. Any other stored value checks rdotelsixHiddenY and is
                // saved back as "1".
                if (pos_hide_tel_six.Equals("0"))
                {
                    this.rdotelsixHiddenN.Checked = true;
                    this.rdotelsixHiddenY.Checked = false;
                }
                else
                {
                    this.rdotelsixHiddenN.Checked = false;
                    this.rdotelsixHiddenY.Checked = true;
                }
            }
            catch (Exception)
            {
                // A failure while reading leaves the radios partly set and only raises a browser
                // alert.
                ScriptManager.RegisterStartupScript(this.Page, this.GetType(), "SHOWd", "<script>alert('数据展示出错!');</script>", false);
            }
        }

        private void Save()
        {
            //保存操作员日志
            string SenderName = "系统设置";
            string LogText = "";
            #region 成功操作日志
            string OperType = "U";
            string extra = "";
            string OperTable = "t_sys_system";
            #endregion

            #region  修改会员姓名、手机号显示方式

            LogText = "会员姓名、手机号显示方式";
            // rdoShow wins and gives "2". Otherwise rdoHiddenY gives "0". If neither is checked,
            // the value falls through to "1", the code that Show maps to rdoHiddenN.
            string value = this.rdoShow.Checked ? "2" :  this.rdoHiddenY.Checked ? "0" : "1";
            PubClass.SetSystemValue("nameOrPhone_ShowType", value);
            // Extra text for the log: shown, hidden but revealable by click, or hidden and not
            // revealable.
            extra = this.rdoShow.Checked ? "显示" : this.rdoHiddenY.Checked ? "隐藏（点击可显示）" : "隐藏（点击不可显示）";
            // Each log entry is written after its value is stored, so an exception in
            // SetSystemValue also skips that entry.
            PubClass.GetOperLog(SenderName, LogText, OperType, extra, OperTable, "后台数据库日志");

            #endregion

            #region 前台打印会员手机号隐藏6位

            LogText = "前台打印会员手机号隐藏6位";
            string rdotelsixHiddenYvalue = this.rdotelsixHiddenY.Checked ? "1" : "0";
            PubClass.SetSystemValue("pos_hide_tel_six", rdotelsixHiddenYvalue);
            extra = this.rdotelsixHiddenY.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(SenderName, LogText, OperType, extra, OperTable, "后台数据库日志");

            #endregion



        }
        #endregion
    }
}
