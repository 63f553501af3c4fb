/*
 * Rebate parameters are stored as ordinary system parameters, so both methods pass the same id and
 * value on to GetSystemValue and SetSystemValue.
 */
namespace EVMETOR.ISHOP4.BLL
{
    public static partial class CommonBLL
    {
        /// <summary>
        /// 会员消费返利的参数（同系统参数t_sys_system，去掉首尾空格），不存在或为NULL时返回默认值
        /// </summary>
        public static string GetRebateSystemValue(string varId, string defaultValue)
        {
            return GetSystemValue(varId, defaultValue);
        }

        /// <summary>
        /// 写会员消费返利的参数（系统参数）
        /// </summary>
        public static bool SetRebateSystemValue(string varId, string value)
        {
            return SetSystemValue(varId, value);
        }
    }
}
