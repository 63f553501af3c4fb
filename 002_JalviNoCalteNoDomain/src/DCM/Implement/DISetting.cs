/*
 * Reads two transfer-in switches from system parameters, always bypassing the cache so that saved
 * changes apply at once.
 */
using JalviNo.CalteNo.Domain.Admin.Implement;

namespace JalviNo.CalteNo.Domain.DCM.Implement
{
    /// <summary>
    /// 配送调入设置（系统参数）
    /// </summary>
    public class DISetting
    {
        private readonly SysSettingService _sysSetting = new SysSettingService();

        /// <summary>
        /// 调入按调出单收货（系统参数 TransInBySheet 为 1）
        /// </summary>
        public bool TransInBySheet()
        {
            // A missing parameter reads as "0", so the switch is off unless the trimmed value is
            // exactly "1".
            return _sysSetting.GetSystemValByVarId("TransInBySheet", "0", true).Trim() == "1";
        }

        /// <summary>
        /// 调入按配送发货收货（系统参数 TransInBySend 为 1）
        /// </summary>
        public bool TransInBySend()
        {
            return _sysSetting.GetSystemValByVarId("TransInBySend", "0", true).Trim() == "1";
        }
    }
}
