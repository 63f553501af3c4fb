using System.Collections.Concurrent;
using System.Linq;
using JalviNo.CalteNo.Domain.Admin.Contract;
using JalviNo.CalteNo.Entity;
using JalviNo.CalteNo.Infrastructure.Repositories;

namespace JalviNo.CalteNo.Domain.Admin.Implement
{
    /// <summary>
    /// 系统参数服务
    /// </summary>
    public class SysSettingService : ISysSettingService
    {
        /// <summary>
        /// 已读取的系统参数，Key:sys_var_id
        /// </summary>
        private static readonly ConcurrentDictionary<string, t_sys_system> _items = new ConcurrentDictionary<string, t_sys_system>();

        public t_sys_system GetSysteItemByVarId(string varId, bool refresh)
        {
            t_sys_system item;
            if (!refresh && _items.TryGetValue(varId, out item))
            {
                return item;
            }
            using (var rep = new EvmetorRepository())
            {
                item = rep.t_sys_system.AsNoTracking().FirstOrDefault(t => t.sys_var_id == varId);
            }
            if (item == null)
            {
                _items.TryRemove(varId, out item);
                return null;
            }
            _items[varId] = item;
            return item;
        }

        /// <summary>
        /// 清除已读取的系统参数（设置页直接写表后调用，之后的读取从数据库重新取值）
        /// </summary>
        public static void ClearCache()
        {
            _items.Clear();
        }

        public string GetSystemValByVarId(string varId, string defaultValue, bool refresh)
        {
            var item = GetSysteItemByVarId(varId, refresh);
            return item == null || item.sys_var_value == null ? defaultValue : item.sys_var_value;
        }

        public bool SheetFirstValibaleBatch()
        {
            return GetSystemValByVarId(SystemKeyConstants.SheetFirstValibaleBatch, "0", true).Trim() == "1";
        }
    }
}
