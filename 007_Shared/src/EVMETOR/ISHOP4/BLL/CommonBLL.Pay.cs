/*
 * Reads and writes per-branch payment parameters in t_wx_alipay_set, records changes to mobile-pay
 * settings, and clears the cached system settings. SetBranchPaySystemValue updates first and
 * inserts if no row matched, keyed on branch and variable id. RefreshSystemSetting should follow
 * any direct write to the settings tables, so that later reads go back to the database.
 */
using System;
using EVMETOR.ISHOP4.DAL;

namespace EVMETOR.ISHOP4.BLL
{
    public static partial class CommonBLL
    {
        /// <summary>
        /// 门店独立的支付参数（t_wx_alipay_set），不存在时为空串
        /// </summary>
        public static string GetBranchPaySystemValue(string branchNo, string varId)
        {
            return GetBranchPaySystemValue(branchNo, varId, string.Empty);
        }

        /// <summary>
        /// 门店独立的支付参数（去掉首尾空格），不存在或为NULL时返回默认值
        /// </summary>
        public static string GetBranchPaySystemValue(string branchNo, string varId, string defaultValue)
        {
            object value = DBHelper.ExecuteScalar("SELECT sys_var_value FROM t_wx_alipay_set WHERE branch_no = @branch_no AND sys_var_id = @id",
                DBHelper.Param("@branch_no", branchNo), DBHelper.Param("@id", varId));
            // ExecuteScalar gives null when there is no row and DBNull when the value is NULL;
            // both return the default, and any other value is trimmed.
            return value == null || value == DBNull.Value ? defaultValue : value.ToString().Trim();
        }

        /// <summary>
        /// 写门店独立的支付参数：已有则修改，没有则增加
        /// </summary>
        public static bool SetBranchPaySystemValue(string branchNo, string varId, string value)
        {
            // A factory builds new parameter objects for each statement, so no SqlParameter is
            // shared between the two commands. A null value is stored as an empty string.
            var ps = new Func<System.Data.SqlClient.SqlParameter[]>(() => new[] { DBHelper.Param("@branch_no", branchNo), DBHelper.Param("@id", varId), DBHelper.Param("@value", value ?? string.Empty) });
            // Zero updated rows means the pair is new, so it is inserted.
            if (DBHelper.ExecuteNonQuery("UPDATE t_wx_alipay_set SET sys_var_value = @value WHERE branch_no = @branch_no AND sys_var_id = @id", ps()) == 0)
            {
                DBHelper.ExecuteNonQuery("INSERT INTO t_wx_alipay_set (branch_no, sys_var_id, sys_var_value) VALUES (@branch_no, @id, @value)", ps());
            }
            // The result is true whatever the statements returned.
            return true;
        }

        /// <summary>
        /// 记下移动支付设置的变动（t_sys_mobilepay_mess）
        /// </summary>
        public static int InsertMobilePayMess(string message)
        {
            // oper_date comes from the web server's clock, not the database's.
            return DBHelper.ExecuteNonQuery("INSERT INTO t_sys_mobilepay_mess (mess, oper_date) VALUES (@mess, @oper_date)",
                DBHelper.Param("@mess", message), DBHelper.Param("@oper_date", DateTime.Now));
        }

        /// <summary>
        /// 设置页直接写表后清除已读取的系统参数，之后重新从数据库取值
        /// </summary>
        public static void RefreshSystemSetting()
        {
            JalviNo.CalteNo.Domain.Admin.Implement.SysSettingService.ClearCache();
        }
    }
}
