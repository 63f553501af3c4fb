/*
 * Reads one product database's t_sys_system parameters. Every getter goes through GetText, which
 * fetches the row by sys_var_id using the stored connection values; the other getters then parse
 * or compare that text. Nothing is cached, so each call is a separate database read.
 */
using System;
using System.Globalization;
using DAL;
using Model;

namespace WxMessageSend
{
    /// <summary>
    /// 一个产品数据库中的自动发送设置（t_sys_system，每项一行，sys_var_id 见下列常量）
    /// <para>开关值为 1 时开启；没有该行时开关为关闭、数值为 0、模板为空。</para>
    /// </summary>
    public class MessSetting
    {
        private readonly SYSSystemDal _dal = new SYSSystemDal();
        private readonly string _serverName;
        private readonly string _dataBase;
        private readonly string _dbLogin;
        private readonly string _dbPassword;

        /// <summary>
        /// 由产品数据库连接参数构造
        /// </summary>
        public MessSetting(string serverName, string dataBase, string dbLogin, string dbPassword)
        {
            _serverName = serverName;
            _dataBase = dataBase;
            _dbLogin = dbLogin;
            _dbPassword = dbPassword;
        }

        /// <summary>
        /// 读取参数值；没有该参数时返回默认值
        /// </summary>
        public string GetText(string sysVarId, string defaultValue)
        {
            t_sys_system model = _dal.GetModel(_serverName, _dataBase, _dbLogin, _dbPassword, sysVarId);
            // Only a missing row or a null value gives the default. An empty stored value is
            // returned as empty.
            if (model == null || model.sys_var_value == null)
            {
                return defaultValue;
            }
            return model.sys_var_value;
        }

        /// <summary>
        /// 读取整数参数；没有或无法转换时返回默认值
        /// </summary>
        public int GetInt(string sysVarId, int defaultValue)
        {
            decimal value;
            // Parsing as decimal with the invariant culture accepts a sign, a '.' decimal point
            // and ',' group separators. A missing parameter reaches TryParse as empty text and so
            // returns the default.
            if (decimal.TryParse(GetText(sysVarId, string.Empty).Trim(), NumberStyles.Number, CultureInfo.InvariantCulture, out value))
            {
                // Floor rounds toward negative infinity: "24.9" gives 24 and "-1.5" gives -2. A
                // value outside the int range makes Convert.ToInt32 throw instead of returning the
                // default.
                return Convert.ToInt32(Math.Floor(value));
            }
            return defaultValue;
        }

        /// <summary>
        /// 读取小数参数；没有或无法转换时返回默认值
        /// </summary>
        public double GetDouble(string sysVarId, double defaultValue)
        {
            double value;
            if (double.TryParse(GetText(sysVarId, string.Empty).Trim(), NumberStyles.Number, CultureInfo.InvariantCulture, out value))
            {
                return value;
            }
            return defaultValue;
        }

        /// <summary>
        /// 读取开关：值为 1 时返回 1，否则返回 0
        /// </summary>
        public int GetFlag(string sysVarId)
        {
            // Only text equal to "1" after trimming counts as on; "true", "2" or a missing row all
            // give 0.
            return GetText(sysVarId, "0").Trim() == "1" ? 1 : 0;
        }
    }
}
