using JalviNo.CalteNo.Entity;

namespace JalviNo.CalteNo.Domain.Admin.Contract
{
    /// <summary>
    /// 系统参数（t_sys_system）服务
    /// </summary>
    public interface ISysSettingService
    {
        /// <summary>
        /// 取系统参数行，refresh为true时从数据库重新读取，否则可用已读取的值
        /// </summary>
        t_sys_system GetSysteItemByVarId(string varId, bool refresh);

        /// <summary>
        /// 取系统参数值，参数不存在时返回默认值
        /// </summary>
        string GetSystemValByVarId(string varId, string defaultValue, bool refresh);

        /// <summary>
        /// 单据批次默认为最初的有效批次号（系统参数SheetFirstValibaleBatch为1）
        /// </summary>
        /// <summary>
        /// 写系统参数（没有该参数时新增）；refresh 为 true 时同时清除它的缓存
        /// </summary>
        void SetSystemValByVarId(string varId, string value, bool refresh);

        bool SheetFirstValibaleBatch();
    }
}
