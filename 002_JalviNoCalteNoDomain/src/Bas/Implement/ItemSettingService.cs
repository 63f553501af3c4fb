/*
 * Answers item-setting questions by reading system parameters through its own SysSettingService
 * instance.
 */
using JalviNo.CalteNo.Domain.Admin.Contract;
using JalviNo.CalteNo.Domain.Admin.Implement;
using JalviNo.CalteNo.Domain.Bas.Contract;

namespace JalviNo.CalteNo.Domain.Bas.Implement
{
    /// <summary>
    /// 商品档案参数服务
    /// </summary>
    public class ItemSettingService : IItemSettingService
    {
        private readonly ISysSettingService _sysSet = new SysSettingService();

        /// <summary>
        /// A missing parameter defaults to "0"; only a trimmed value of exactly "1" returns true.
        /// </summary>
        public bool ItemDieOutDefaultInJoinHeadContainsChild()
        {
            // 设置页保存后即显示，故从数据库重新读取
            return _sysSet.GetSystemValByVarId("join_h_item_dieout", "0", true).Trim() == "1";
        }
    }
}
