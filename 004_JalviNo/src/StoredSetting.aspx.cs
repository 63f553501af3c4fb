/*
 * Shows and saves a set of on/off system settings, each kept as "1" or "0" under its own key
 * through PubClass and shown as a pair of Y/N radio buttons. On the first request, Page_Load calls
 * ShowData to select one button of each pair from the stored values. btnSave_Click reads the Y
 * buttons, writes each key in turn, logs an operation entry after each write, and then calls
 * ShowData again so the form shows what was stored. The pair of radio buttons for each setting are
 * the only state shared between the two methods.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using JalviNo.CalteNo.Domain;

public partial class ProCode_Vip_StoredSetting : BasePage
{
    protected void Page_Load(object sender, EventArgs e)
    {
        // Loading only on the first request leaves the user's radio choices in place on a
        // postback, so btnSave_Click reads what was clicked rather than the stored values.
        if (!IsPostBack)
        {
            ShowData();
        }
        // This runs on every request, postbacks included, so the script is registered again after
        // each save.
        BasePage.RegisterJs("SetDivHegith(2, '', 'divQuery',50);", this.Page);
    }

    public void btnSave_Click(object sender, EventArgs e)
    {
        // These log fields are shared by all eight log calls; strOperInfo and strOldInfoKey are
        // overwritten for each setting before its log call.
        string strLogType = "通用设置";
        string strOperInfo = string.Empty;
        string strOperMode = "U";
        string strOldInfoKey = string.Empty;
        string tableName = "t_sys_system";
        
        try
        {
            
            string strValue = string.Empty;
            // Only the Y button decides the value: if N is checked, or neither button is, "0" is
            // stored.
            if (this.rdoJCAllowAllY.Checked)
            {
                strValue = "1";
            }
            else
            {
                strValue = "0";
            }
            // Each write is on its own, so if a later write or log call throws, the settings
            // already written stay changed and the catch still reports a failed save.
            PubClass.SetSystemValue("jc_allow_all", strValue);
            strOperInfo = "允许分店查看其它分店计次信息设置：" + (this.rdoJCAllowAllY.Checked ? "启用" : "不启用");
            // strOldInfoKey holds the state just saved, the same word that ends strOperInfo.
            strOldInfoKey = (this.rdoJCAllowAllY.Checked ? "启用" : "不启用");
            PubClass.GetOperLog(strLogType, strOperInfo, strOperMode, strOldInfoKey, tableName, "后台数据库日志");
            
            
            PubClass.SetSystemValue("jc_consume_p_saleman", this.rdoJCConsumePrintSaleManY.Checked ? "1" : "0");
            strOperInfo = "计次消费打印营业员信息：" + (this.rdoJCConsumePrintSaleManY.Checked ? "启用" : "不启用");
            strOldInfoKey = (this.rdoJCConsumePrintSaleManY.Checked ? "启用" : "不启用");
            PubClass.GetOperLog(strLogType, strOperInfo, strOperMode, strOldInfoKey, tableName, "后台数据库日志");
            //预售充值自定义金额
            PubClass.SetSystemValue("jc_cusmtom_recharge", this.rdoJCCustomRechargeY.Checked ? "1" : "0");
            strOperInfo = "预售套餐充值允许自定义充值金额：" + (this.rdoJCCustomRechargeY.Checked ? "启用" : "不启用");
            strOldInfoKey = (this.rdoJCCustomRechargeY.Checked ? "启用" : "不启用");
            PubClass.GetOperLog(strLogType, strOperInfo, strOperMode, strOldInfoKey, tableName, "后台数据库日志");
            //计次套餐方案允许修改套餐售价
            PubClass.SetSystemValue("tf_custom_recharge", this.rdoAllowTFCustomSaleY.Checked ? "1" : "0");
            strOperInfo = "计次套餐方案允许修改套餐售价：" + (this.rdoAllowTFCustomSaleY.Checked ? "启用" : "不启用");
            strOldInfoKey = (this.rdoAllowTFCustomSaleY.Checked ? "启用" : "不启用");
            PubClass.GetOperLog(strLogType, strOperInfo, strOperMode, strOldInfoKey, tableName, "后台数据库日志");

            // This key comes from SystemKeyConstants instead of a string literal; ShowData reads
            // the same constant, so the two stay in step.
            PubClass.SetSystemValue(SystemKeyConstants.pos_print_worker, this.rdoJCConsumePrintWorkerY.Checked ? "1" : "0");
            strOperInfo = "计次消费打印技师信息：" + (this.rdoJCConsumePrintWorkerY.Checked ? "启用" : "不启用");
            strOldInfoKey = (this.rdoJCConsumePrintWorkerY.Checked ? "启用" : "不启用");
            PubClass.GetOperLog(strLogType, strOperInfo, strOperMode, strOldInfoKey, tableName, "后台数据库日志");

            PubClass.SetSystemValue("jp_presell_change_price", this.rdoPresellChangePriceY.Checked ? "1" : "0");
            strOperInfo = "预售套餐允许修改明细消费金额：" + (this.rdoPresellChangePriceY.Checked ? "启用" : "不启用");
            strOldInfoKey = (this.rdoPresellChangePriceY.Checked ? "启用" : "不启用");
            PubClass.GetOperLog(strLogType, strOperInfo, strOperMode, strOldInfoKey, tableName, "后台数据库日志");

            //消费退单录入负数可以反冲消费次数
            PubClass.SetSystemValue("XCreverse", this.rdoXCreverseY.Checked ? "1" : "0");
            strOperInfo = "计次消费录入负数可以反冲消费次数：" + (this.rdoXCreverseY.Checked ? "启用" : "不启用");
            strOldInfoKey = (this.rdoXCreverseY.Checked ? "启用" : "不启用");
            PubClass.GetOperLog(strLogType, strOperInfo, strOperMode, strOldInfoKey, tableName, "后台数据库日志");


            //计次退剩余方案 套餐时默认退回礼券
            PubClass.SetSystemValue("jc_return_shp", this.rdoJCReturnSHPY.Checked ? "1" : "0");
            strOperInfo = "计次退剩余方案,套餐时默认退回礼券：" + (this.rdoJCReturnSHPY.Checked ? "启用" : "不启用");
            strOldInfoKey = (this.rdoJCReturnSHPY.Checked ? "启用" : "不启用");
            PubClass.GetOperLog(strLogType, strOperInfo, strOperMode, strOldInfoKey, tableName, "后台数据库日志");
            System.Web.UI.ScriptManager.RegisterStartupScript(this.Page, this.GetType(), "SHOW15", "<script>alert('保存成功!');</script>", false);
            // ShowData catches its own errors, so if reloading fails after a good save, both the
            // success alert and the display-error alert are registered.
            ShowData();
        }
        catch(Exception excp)
        {
            // The exception message is JavaScript-encoded, so quotes or line breaks in it cannot
            // end the alert string early; the escaped \n becomes a line break inside the alert.
            System.Web.UI.ScriptManager.RegisterStartupScript(this.Page, this.GetType(), "SHOW16", "<script>alert('保存失败!\\n"+HttpUtility.JavaScriptStringEncode(excp.Message)+"');</script>", false);
        }

    }

    /// <summary>
    /// Each key is read with a default of "0", and one button of its pair is checked from the
    /// result.
    /// </summary>
    private void ShowData()
    {
        try
        {
            string strValue = PubClass.GetSystemValue("jc_allow_all", "0");
            // This setting alone counts any non-empty value other than "0" as enabled, so a stored
            // "2" selects Y; every other setting needs exactly "1".
            if (!string.IsNullOrEmpty(strValue) && !strValue.Equals("0"))
            {
                this.rdoJCAllowAllY.Checked = true;
            }
            else
            {
                this.rdoJCAllowAllN.Checked = true;
            }

            string strJCConsumePrintSaleMan = PubClass.GetSystemValue("jc_consume_p_saleman", "0");
            if (!string.IsNullOrEmpty(strJCConsumePrintSaleMan) && strJCConsumePrintSaleMan.Equals("1"))
            {
                this.rdoJCConsumePrintSaleManY.Checked = true;
            }
            else
            {
                this.rdoJCConsumePrintSaleManN.Checked = true;
            }

            string strJCCustomRecharge = PubClass.GetSystemValue("jc_cusmtom_recharge", "0");
            if (!string.IsNullOrEmpty(strJCCustomRecharge) && strJCCustomRecharge.Equals("1"))
            {
                this.rdoJCCustomRechargeY.Checked = true;
            }
            else
            {
                this.rdoJCCustomRechargeN.Checked = true;
            }

            string tfCustomRecharge = PubClass.GetSystemValue("tf_custom_recharge", "0");
            if (!string.IsNullOrEmpty(tfCustomRecharge) && tfCustomRecharge.Equals("1"))
            {
                this.rdoAllowTFCustomSaleY.Checked = true;
            }
            else
            {
                this.rdoAllowTFCustomSaleN.Checked = true;
            }

            string strJCConsumePrintWorker = PubClass.GetSystemValue(SystemKeyConstants.pos_print_worker, "0");
            if (!string.IsNullOrEmpty(strJCConsumePrintWorker) && strJCConsumePrintWorker.Equals("1"))
            {
                this.rdoJCConsumePrintWorkerY.Checked = true;
            }
            else
            {
                this.rdoJCConsumePrintWorkerN.Checked = true;
            }
            string strPresellChangeSale = PubClass.GetSystemValue("jp_presell_change_price", "0");
            // A plain comparison gives the same result as the IsNullOrEmpty checks above: null or
            // an empty string is not "1" and selects N.
            if (strPresellChangeSale == "1")
            {
                this.rdoPresellChangePriceY.Checked = true;
            }
            else
            {
                this.rdoPresellChangePriceN.Checked = true;
            }
            string strXCreverse = PubClass.GetSystemValue("XCreverse", "0");
            if (strXCreverse == "1")
            {
                this.rdoXCreverseY.Checked = true;
            }
            else
            {
                this.rdoXCreverseN.Checked = true;
            }
            //计次退剩余方案 套餐时默认退回礼券
            string strReturn_Shp = PubClass.GetSystemValue("jc_return_shp", "0");
            if (strReturn_Shp == "1")
            {
                this.rdoJCReturnSHPY.Checked = true;
            }
            else
            {
                this.rdoJCReturnSHPN.Checked = true;
            }
        }
        catch
        {
            // The catch takes every exception, so the pairs set before the failure keep their new
            // selection and the later pairs keep whatever they showed before; the key "SHOW"
            // differs from the save alert keys, so both alerts can be registered on the same
            // response.
            System.Web.UI.ScriptManager.RegisterStartupScript(this.Page, this.GetType(), "SHOW", "<script>alert('数据展示出错!');</script>", false);
        }
    }
}
