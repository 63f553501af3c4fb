/*
 * Shows the deduction settings, which are stored as system values, on radio buttons and
 * checkboxes, and writes them back on save. Each value has a default when it is unset. deduct_type
 * "0" to "3" maps to RadioButton4, 1, 2 and 3, and the priority pair RadioButton5 and 6 is usable
 * only under type "0". The sale rate must be between 0 and 1 and is stored with two decimals. The
 * auto-calculation time is stored as "flag/hh/mm", and only its flag is shown.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using EVMETOR.ISHOP4.BLL;
using EVMETOR.ISHOP4.MODEL;
using EVMETOR.Common;
using EVMETOR.WebControl;
 
public partial class ProCode_Rtm_PercentageSetting : BasePage
{
    SYSPosStatusBll _bll = new SYSPosStatusBll();
    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            AjaxPro.Utility.RegisterTypeForAjax(typeof(ProCode_Rtm_PercentageSetting), Page);
            InitUI();
        }
        RegisterJs("SetDivHegith(0, '', 'divQuery');", Page);
    }

    protected void InitUI()
    {
        string deduct_type = PubClass.GetSystemValue("deduct_type", "0");
        string deduct_priority = PubClass.GetSystemValue("deduct_priority", "0");
        string deduct_specitem = PubClass.GetSystemValue("deduct_specitem", "0");
        string vippriceitem_join = PubClass.GetSystemValue("vippriceitem_join", "0");
        string pay_sav_notjoin = PubClass.GetSystemValue("pay_sav_notjoin", "0");
        string pay_shp_notjoin = PubClass.GetSystemValue("pay_shp_notjoin", "0");
        string pay_jf_notjoin = PubClass.GetSystemValue("pay_jf_notjoin", "0");
        string deduct_plan_new = PubClass.GetSystemValue("deduct_plan_new", "0");
        string sale_rate = PubClass.GetSystemValue("sale_rate", "1.00");
        string autoClacTime = PubClass.GetSystemValue("SaleManComputTime", "0/00/00");
        
        // The priority buttons start disabled and are enabled only for type "0". An unknown type
        // leaves the four type buttons as the markup set them.
        RadioButton5.Enabled = false;
        RadioButton6.Enabled = false;
        switch (deduct_type)
        {
            case "0":
                RadioButton4.Checked = true;
                RadioButton5.Enabled = true;
                RadioButton6.Enabled = true;
                RadioButton1.Checked = false;
                RadioButton3.Checked = false;
                RadioButton2.Checked = false;
                break;
            case "1":
                RadioButton1.Checked = true;
                RadioButton4.Checked = false;
                RadioButton2.Checked = false;
                RadioButton3.Checked = false;
                break;
            case "2":
                RadioButton2.Checked = true;
                RadioButton4.Checked = false;
                RadioButton3.Checked = false;
                RadioButton1.Checked = false;
                break;
            case "3":
                RadioButton3.Checked = true;
                RadioButton4.Checked = false;
                RadioButton1.Checked = false;
                RadioButton2.Checked = false;
                break;

        }
        // A priority other than "0" or "1" leaves both priority buttons unchecked.
        RadioButton5.Checked = (deduct_priority == "0");
        RadioButton6.Checked = (deduct_priority == "1");
        chkSpecNotT.Checked = (deduct_specitem == "1");
        chkVipPriceP.Checked = (vippriceitem_join == "1");
        chkSaveCard.Checked = (pay_sav_notjoin == "1");
        chkCompon.Checked = (pay_shp_notjoin == "1");
        chkVipJf.Checked = (pay_jf_notjoin == "1");
        rodCoverByDetail.Checked = (deduct_plan_new == "1");
        rdoCoverByProject.Checked = !rodCoverByDetail.Checked;
        txtSaleRate.Text = sale_rate;
        // "1/04/00" splits into "1", "04" and "00", so Y is checked. A value with no "/" leaves
        // both buttons as the markup set them.
        string[] strTemp = autoClacTime.Split('/');
        if (strTemp != null && strTemp.Length>1)
        {
            rdoAutoCalcY.Checked = (strTemp[0] == "1");
            rdoAutoCalcN.Checked = !rdoAutoCalcY.Checked;
        }
    }
    protected void btnSave_Click(object sender, EventArgs e)
    {
        try
        {
            // Type "0" is saved when RadioButton4 is checked or when none of the other type
            // buttons is.
            string scales = "0";
            if (RadioButton1.Checked)
            {
                scales = "1";
            }
            else if (RadioButton2.Checked)
            {
                scales = "2";
            }
            else if (RadioButton3.Checked)
            {
                scales = "3";
            }
            PubClass.SetSystemValue("deduct_type", scales);
            // Priority "1" is saved whenever RadioButton5 is not checked.
            PubClass.SetSystemValue("deduct_priority", RadioButton5.Checked ? "0" : "1");
            PubClass.SetSystemValue("deduct_specitem", chkSpecNotT.Checked ? "1" : "0");
            PubClass.SetSystemValue("vippriceitem_join", chkVipPriceP.Checked ? "1" : "0");
            PubClass.SetSystemValue("pay_sav_notjoin", chkSaveCard.Checked ? "1" : "0");
            PubClass.SetSystemValue("pay_shp_notjoin", chkCompon.Checked ? "1" : "0");
            PubClass.SetSystemValue("pay_jf_notjoin", chkVipJf.Checked ? "1" : "0");
            PubClass.SetSystemValue("deduct_plan_new", rodCoverByDetail.Checked ? "1" : "0");
            // Choosing Y always stores the fixed time "1/04/00"; N stores "0/00/00".
            PubClass.SetSystemValue("SaleManComputTime", (rdoAutoCalcY.Checked ? "1/04/00" : "0/00/00"));
            // Unparsable text becomes 0. Every setting above is already written before this range
            // check, so an out-of-range rate blocks only the rate.
            decimal saleRate = SIString.TryDec(txtSaleRate.Text, 0);
            if (saleRate < 0 || saleRate > 1)
            {
                throw new Exception("请设置0到1之间的小数");
            }
            // Stored with two decimals, for example 0.456 becomes "0.46".
            PubClass.SetSystemValue("sale_rate", saleRate.ToString("0.00"));
            Alert("保存成功", this.Page);
        }
        catch (Exception ex)
        {
            Alert(string.Format("保存失败，原因：{0}", ex.Message), this.Page);
        }
    }
    /// <summary>
    /// Priority choices are usable only while RadioButton4 is checked.
    /// </summary>
    protected void RadioButton4_CheckedChanged(object sender, EventArgs e)
    {
        RadioButton5.Enabled = RadioButton4.Checked;
        RadioButton6.Enabled = RadioButton4.Checked;
    }
    /// <summary>
    /// chkVipPriceP is usable only while chkSpecNotT is checked; unchecking chkSpecNotT also clears
    /// chkVipPriceP.
    /// </summary>
    protected void chkSpecNotT_CheckedChanged(object sender, EventArgs e)
    {
        chkVipPriceP.Enabled = chkSpecNotT.Checked;
        if (!chkSpecNotT.Checked)
        {
            chkVipPriceP.Checked = false;
        }
    }
}
