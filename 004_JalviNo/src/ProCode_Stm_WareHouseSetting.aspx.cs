/*
 * Lets an operator view and change warehouse-related system settings held through PubClass system
 * values. On first load, Show reads each key into a pair of radio buttons, and for the stock
 * prompt also a checkbox. Save writes the same keys back from the controls and records each one
 * with PubClass.GetOperLog. The CheckedChanged handlers keep the stock-prompt controls consistent,
 * so the tip modes and the head-office checkbox can only be used when prompts are on. The default
 * button resets two keys and then calls Show, so the page matches what is stored.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using EVMETOR.ISHOP4.BLL;
using EVMETOR.ISHOP4.MODEL.Views;
using JalviNo.CalteNo.Domain;

public partial class ProCode_Stm_WareHouseSetting : BasePage
{
    #region 页面初始化
    protected void Page_Load(object sender, EventArgs e)
    {
        // Controls are filled from stored settings only on first load; on postback they keep the
        // operator's edits so Save can read them.
        if (!IsPostBack)
        {
            Show();
        }
        
        // Registered on every request; it sizes divQuery and sets divTree's height from the
        // screen's available height minus 80 pixels.
        RegisterJs("SetDivHegith(0, '', 'divQuery',50);$('#divTree').height(window.screen.availHeight-window.screenTop - 80);", Page);
    }
    #endregion

    #region 页面上按钮的操作
    protected void btnSave_Click(object sender, EventArgs e)
    {
        try
        {
            // Keys are written one at a time, so if a later write throws, the earlier keys stay
            // stored while the operator sees the failure alert.
            Save();
            Alert("保存成功！", this.Page);
        }
        catch (Exception ex)
        {
            Alert("保存失败！\n" + ex.Message, this.Page);
        }
    }
    protected void btnDefault_Click(object sender, EventArgs e)
    {
        try
        {
            SetDefault();
            // Show re-reads all settings, so the ones SetDefault leaves alone are shown as stored.
            Show();
            Alert("还原默认成功！", this.Page);
        }
        catch (Exception ex)
        {
            Alert("还原默认失败！\n" + ex.Message, this.Page);
        }
    }
    #endregion

    #region 用户自定义事件
    //用户自己定义的事件
    protected void rdoStoreN_CheckedChanged(object sender, EventArgs e)
    {
        // Turning prompts off disables both tip modes, resets them to the first mode and clears
        // the checkbox. This matches how Show displays a stored prompt_zero that is neither 1 nor
        // 2.
        if (rdoStoreN.Checked)
        {
            rdoTips1.Enabled = false;
            rdoTips2.Enabled = false;
            rdoTips1.Checked = true;
            rdoTips2.Checked = false;
            cbxTips.Checked = false;
            cbxTips.Enabled = false;
        }
    }
    protected void rdoTips1_CheckedChanged(object sender, EventArgs e)
    {
        // The head-office checkbox belongs only to the second tip mode, so choosing the first
        // clears and disables it.
        if (rdoTips1.Checked)
        {
            cbxTips.Checked = false;
            cbxTips.Enabled = false;
        }
    }
    protected void rdoTips2_CheckedChanged(object sender, EventArgs e)
    {
        if (rdoTips2.Checked)
        {
            // Enables the checkbox without ticking it.
            cbxTips.Enabled = true;
        }
    }
    protected void rdoStoreY_CheckedChanged(object sender, EventArgs e)
    {
        if (rdoStoreY.Checked)
        {
            // Re-enables both tip modes but leaves cbxTips disabled until the second mode is
            // chosen.
            rdoTips1.Enabled = true;
            rdoTips2.Enabled = true;
        }
    }
    #endregion

    #region 业务操作

    private void Show()
    {
        try
        {
            //盘点或仓处理 查询或盘点入库，传单时均按单头仓处理
            if (PubClass.GetSystemValue("isPDorZCbyHead", "0").Equals("1"))
            {
                // Only an exact "1" selects the Y radio; any other value selects N. The other
                // two-state settings below follow the same rule.
                rdoPDorZCbyHeadY.Checked = true;
                rdoPDorZCbyHeadN.Checked = false;
            }
            else
            {
                rdoPDorZCbyHeadY.Checked = false;
                rdoPDorZCbyHeadN.Checked = true;
            }

            //药品联动：进销存商品的有效数量联动药品的有效数量
            if (PubClass.GetSystemValue("yp_linkage_num").Equals("1"))
            {
                rdoYPLinkageY.Checked = true;
                rdoYPLinkageN.Checked = false;
            }
            else
            {
                rdoYPLinkageN.Checked = true;
                rdoYPLinkageY.Checked = false;
            }

            //库存量提示：
            string sPZero = "";
            // prompt_zero has three states. 1 means prompts on in the first tip mode. 2 means the
            // second mode, where a prompt_zero_OnlyHQ of 1 also ticks cbxTips. Any other value
            // means prompts off.
            sPZero = PubClass.GetSystemValue("prompt_zero");
            if (sPZero.Equals("1"))
            {
                rdoStoreY.Checked = true;
                rdoTips1.Checked = true; rdoTips1.Enabled = true;
                rdoTips2.Enabled = true; cbxTips.Enabled = false; cbxTips.Checked = false;
                rdoTips2.Checked = false;
            }
            else if (sPZero.Equals("2"))
            {
                rdoStoreY.Checked = true; rdoTips2.Checked = true;
                rdoTips1.Enabled = true; rdoTips2.Enabled = true;
                string sOnlyHQ = PubClass.GetSystemValue("prompt_zero_OnlyHQ", "0");
                if (sOnlyHQ == "1")
                {
                    cbxTips.Checked = true;
                }
                cbxTips.Enabled = true;
                rdoTips1.Checked = false;
            }
            else
            {
                rdoStoreN.Checked = true; rdoStoreY.Checked = false;
                rdoTips1.Enabled = false; rdoTips2.Enabled = false;
                rdoTips1.Checked = true; rdoTips2.Checked = false;
                cbxTips.Enabled = false; cbxTips.Checked = false;
            }

            if (PubClass.GetSystemValue(SystemKeyConstants.Look_Other_Stock).Equals("1"))
            {
                rdoStockQueryN.Checked = false;
                rdoStockQueryY.Checked = true;
            }
            else
            {
                rdoStockQueryN.Checked = true;
                rdoStockQueryY.Checked = false;
            }

            if (PubClass.GetSystemValue("ch_check_qty").Equals("1"))
            { 
                rdoCHCheckQtyY.Checked = true;
                rdoCHCheckQtyN.Checked = false;
            }
            else
            { 
                rdoCHCheckQtyN.Checked = true;
                rdoCHCheckQtyY.Checked = false;
            }
        }
        catch
        {
            // A failure here shows a generic alert; controls already set keep their new values and
            // the rest keep their markup state.
            ScriptManager.RegisterStartupScript(this.Page, this.GetType(), "SHOWd", "<script>alert('数据展示出错!');</script>", false);
        }

    }

    private void Save()
    {
        // These values are shared by every GetOperLog call below; operNo stays empty for the first
        // two entries and is later set to a text describing each setting.
        string operName = "仓库设置";
        string operNo = "";
        string operType = "U";
        string operResult = "";
        string operateTable = "t_sys_system";

        //盘点或仓处理 查询或盘点入库，传单时均按单头仓处理
        string isPDorZCbyHead = rdoPDorZCbyHeadY.Checked ? "1" : "0";
        PubClass.SetSystemValue("isPDorZCbyHead", isPDorZCbyHead);
        operResult = rdoPDorZCbyHeadY.Checked ? "启用" : "不启用";
        // One log entry follows each setting, five in all, each written after its value is stored.
        PubClass.GetOperLog(operName, operNo, operType, operResult, operateTable, "后台数据库日志");

        //药品联动：进销存商品的有效数量联动药品的有效数量
        if (rdoYPLinkageN.Checked)
        {
            PubClass.SetSystemValue("yp_linkage_num", "0");
            operResult = "不启用";
        }
        else if (rdoYPLinkageY.Checked)
        {
            PubClass.SetSystemValue("yp_linkage_num", "1");
            operResult = "启用";
        }
        PubClass.GetOperLog(operName, operNo, operType, operResult, operateTable, "后台数据库日志");

        //库存量提示：
        if (rdoStoreN.Checked)
        {
            // Besides storing 0 for both keys, this disables the tip radios on the page sent back.
            rdoTips1.Enabled = false; rdoTips2.Enabled = false;
            PubClass.SetSystemValue("prompt_zero", "0");
            PubClass.SetSystemValue("prompt_zero_OnlyHQ", "0");
        }
        else if (rdoStoreY.Checked)
        {
            if (rdoTips1.Checked)
            {
                PubClass.SetSystemValue("prompt_zero", "1");
                PubClass.SetSystemValue("prompt_zero_OnlyHQ", "0");
            }
            else if (rdoTips2.Checked)
            {
                // Mode 2 is the only case where prompt_zero_OnlyHQ can be stored as 1, taken from
                // cbxTips; the other branches store 0.
                PubClass.SetSystemValue("prompt_zero", "2");
                if (cbxTips.Checked)
                {
                    PubClass.SetSystemValue("prompt_zero_OnlyHQ", "1");
                }
                else
                {
                    PubClass.SetSystemValue("prompt_zero_OnlyHQ", "0");
                }
            }
        }
        operNo = "商品出库时，库存量不足时提示：" + (rdoStoreN.Checked ? "不启用" : "启用");
        operResult = rdoStoreN.Checked ? "不启用" : "启用";
        PubClass.GetOperLog(operName, operNo, operType, operResult, operateTable, "后台数据库日志");


        if (rdoStockQueryN.Checked)
        {
            // Only a checked N radio stores 0; any other state stores 1.
            PubClass.SetSystemValue(SystemKeyConstants.Look_Other_Stock, "0");
        }
        else
        {
            PubClass.SetSystemValue(SystemKeyConstants.Look_Other_Stock, "1");
        }
        // The log text follows rdoStockQueryY, while the stored value above follows
        // rdoStockQueryN.
        operNo = "允许分店查询其他分店库存：" + (rdoStockQueryY.Checked ? "启用" : "不启用");
        operResult = rdoStockQueryY.Checked ? "启用" : "不启用";
        PubClass.GetOperLog(operName, operNo, operType, operResult, operateTable, "后台数据库日志");
     
        //复核单录入时细数量时，与原单数量不一致时进行提示
        if (rdoCHCheckQtyN.Checked)
        {
            PubClass.SetSystemValue("ch_check_qty", "0");
        }
        else if (rdoCHCheckQtyY.Checked)
        {
            PubClass.SetSystemValue("ch_check_qty", "1");
        }
        operNo = "复核单录入时细数量时，与原单数量不一致时进行提示：" + (rdoCHCheckQtyN.Checked ? "不启用" : "启用");
        operResult = rdoCHCheckQtyN.Checked ? "不启用" : "启用";
        PubClass.GetOperLog(operName, operNo, operType, operResult, operateTable, "后台数据库日志");
    }
    /// <summary>
    /// Resets only isPDorZCbyHead to 0 and yp_linkage_num to 1, with no log entry; the
    /// stock-prompt, other-stock and recheck settings stay as stored.
    /// </summary>
    public void SetDefault()
    {    
        //盘点或仓处理 查询或盘点入库，传单时均按单头仓处理
        PubClass.SetSystemValue("isPDorZCbyHead", "0");
        
        //药品联动：进销存商品的有效数量联动药品的有效数量
        PubClass.SetSystemValue("yp_linkage_num", "1");
    }
    #endregion
}
