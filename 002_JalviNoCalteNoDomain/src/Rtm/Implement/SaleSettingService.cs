/*
 * Reads sales and cash-handover settings from the system variable store and turns them into
 * integers or on/off flags. The constructor creates a SysSettingService that every getter then
 * reads through. Integer getters fetch the whole record via QueryByVarId and return a default when
 * it is null, passing that same default to SIConverter.TryInt for the stored value. Boolean
 * getters ask for the value string with "0" as its default and return true only when it equals
 * "1". CashierJKModel is a plain data carrier that no code here reads or writes.
 */
using JalviNo.CalteNo.Common;
using JalviNo.CalteNo.Domain.Admin.Contract;
using JalviNo.CalteNo.Domain.Admin.Implement;
using JalviNo.CalteNo.Domain.Rtm.Contract;
using JalviNo.CalteNo.Entity;
using System;

namespace JalviNo.CalteNo.Domain.Rtm.Implement
{
    /// <summary>
    /// Amounts and the date are nullable, so a missing value stays distinct from zero.
    /// </summary>
    public class CashierJKModel
    {
        public string branch_no { get; set; }
        public string cashierId { get; set; }
        public string oper_date { get; set; }
        public decimal? rate { get; set; }
        public DateTime? hide_oper_date { get; set; }
        public string pay_way { get; set; }
        public decimal? shouldJKAmt { get; set; }
        public decimal? pay_amount { get; set; }
        public decimal? other_amt { get; set; }
        public decimal? hasJkAmt { get; set; }
        public string pay_flag { get; set; }
        public string sell_way { get; set; }
       
    }

    public class SaleSettingService : ISaleSettingService
    {
        /// <summary>
        /// Set once in the constructor; the getters only read through it, so they need no call
        /// order.
        /// </summary>
        private ISysSettingService _sysSet;

        public SaleSettingService()
        {
            _sysSet = new SysSettingService();
        }


        /// <summary>
        /// The default is 0, both when the variable is absent and as the fallback handed to TryInt.
        /// </summary>
        public int JKUpAlert()
        {
            //防超交,交款超限控
            var jk_up_alert = this.QueryByVarId("jk_up_alert");
            if (jk_up_alert != null)
                return SIConverter.TryInt(jk_up_alert.sys_var_value, 0);

            return 0;
        }

        public int JKDownAlert()
        {
            var jk_down_alert = this.QueryByVarId("jk_down_alert");
            if (jk_down_alert != null)
                return SIConverter.TryInt(jk_down_alert.sys_var_value, 0);

            return 0;
        }

        /// <summary>
        /// Unlike the alert getters, this one and JKUpAmt default to 1 rather than 0.
        /// </summary>
        public int JKDownAmt()
        {
            var jk_down_amt = this.QueryByVarId("jk_down_amt");
            if (jk_down_amt != null)
                return SIConverter.TryInt(jk_down_amt.sys_var_value, 1);

            return 1;
        }

        public int JKUpAmt()
        {
            var jk_up_amt = this.QueryByVarId("jk_up_amt");
            if (jk_up_amt != null)
                return SIConverter.TryInt(jk_up_amt.sys_var_value, 1);

            return 1;
        }

        public int JKAmtFs()
        {
            var jk_amt_fs = this.QueryByVarId("jk_amt_fs");
            if (jk_amt_fs != null)
                return SIConverter.TryInt(jk_amt_fs.sys_var_value,0);

            return 0;
        }

        public int RptSalemanProfit()
        {
            var itemVar = this.QueryByVarId("rpt_saleman_profit");
            if (itemVar != null)
                return SIConverter.TryInt(itemVar.sys_var_value, 0);

            return 0;
        }


        /// <summary>
        /// The comparison is exact and case-sensitive, so a stored "true" or " 1" yields false; an
        /// absent variable yields the "0" default and so false.
        /// </summary>
        public bool EnabledAndroidProm()
        {
            return _sysSet.GetSystemValByVarId("use_Pub_ZKProm", "0", true).Equals("1");
        }

        public bool EnabledAndroidPromPlan()
        {
            return _sysSet.GetSystemValByVarId("use_Pub_PromIF", "0", true).Equals("1");
        }

        public bool EnabledAndroidDiscountInProm()
        {
            return _sysSet.GetSystemValByVarId("pos_cx_ma_sepcitem", "0", true).Equals("1");
        }

        
        public bool EnabledAndroidOnlyOneInSameRange()
        {
            return _sysSet.GetSystemValByVarId("pos_one_fgmg", "0", true).Equals("1");
        }

        public bool EnabledAndroidModifyQtyWhenSend()
        {
            return _sysSet.GetSystemValByVarId("pos_cx_num_modify", "0", true).Equals("1");
        }

        /// <summary>
        /// Callers treat a null result as an unset variable and use their own default.
        /// </summary>
        private t_sys_system QueryByVarId(string varId)
        {
            return _sysSet.GetSysteItemByVarId(varId, true);
        }
    }
}
