/*
 * Reads and writes system parameters in t_sys_system and keeps rows read from the database in a
 * process-wide cache shared by every instance. A read checks the cache unless refresh is true,
 * then falls back to the database and caches what it finds. A write updates or inserts the row and
 * can evict that row's cache entry. ClearCache drops every entry with the shared prefix.
 */
using System.Linq;
using EVMETOR.ISHOP4.DAL;
using JalviNo.CalteNo.Domain.Admin.Contract;
using JalviNo.CalteNo.Entity;
using JalviNo.CalteNo.Infrastructure.Cache;
using JalviNo.CalteNo.Infrastructure.Repositories;

namespace JalviNo.CalteNo.Domain.Admin.Implement
{
    /// <summary>
    /// 系统参数服务
    /// </summary>
    public class SysSettingService : ISysSettingService
    {
        /// <summary>
        /// 已读取的系统参数放在进程缓存里，键为 "Model_" + sys_var_id
        /// </summary>
        private const string CacheKeyPrefix = "Model_";

        /// <summary>
        /// The cache is static, so all SysSettingService instances share it.
        /// </summary>
        private static readonly ICache _items = new Cache();

        public t_sys_system GetSysteItemByVarId(string varId, bool refresh)
        {
            // refresh skips the cache lookup, but the fresh row is still cached further down.
            t_sys_system item = refresh ? null : _items.Get(CacheKeyPrefix + varId) as t_sys_system;
            if (item != null)
            {
                return item;
            }
            using (var rep = new EvmetorRepository())
            {
                item = rep.t_sys_system.AsNoTracking().FirstOrDefault(t => t.sys_var_id == varId);
            }
            if (item == null)
            {
                // A missing row also evicts any stale cached copy, so a deleted parameter is not
                // returned by later reads.
                _items.Remove(CacheKeyPrefix + varId);
                return null;
            }
            _items.Insert(CacheKeyPrefix + varId, item);
            return item;
        }

        /// <summary>
        /// 清除已读取的系统参数（设置页直接写表后调用，之后的读取从数据库重新取值）
        /// </summary>
        public static void ClearCache()
        {
            _items.ClearCache(CacheKeyPrefix);
        }

        public void SetSystemValByVarId(string varId, string value, bool refresh)
        {
            var parameters = new[] { DBHelper.Param("@sys_var_id", varId), DBHelper.Param("@sys_var_value", value) };
            // The update runs first; when it changes no row, the parameter is taken as absent and
            // inserted.
            if (DBHelper.ExecuteNonQuery("UPDATE t_sys_system SET sys_var_value = @sys_var_value WHERE sys_var_id = @sys_var_id", parameters) == 0)
            {
                DBHelper.ExecuteNonQuery("INSERT INTO t_sys_system (sys_var_id, sys_var_value) VALUES (@sys_var_id, @sys_var_value)",
                    DBHelper.Param("@sys_var_id", varId), DBHelper.Param("@sys_var_value", value));
            }
            if (refresh)
            {
                _items.Remove(CacheKeyPrefix + varId);
            }
        }

        public string GetSystemValByVarId(string varId, string defaultValue, bool refresh)
        {
            var item = GetSysteItemByVarId(varId, refresh);
            // A row whose value is null is treated the same as a missing row.
            return item == null || item.sys_var_value == null ? defaultValue : item.sys_var_value;
        }

        public bool SheetFirstValibaleBatch()
        {
            return GetSystemValByVarId(SystemKeyConstants.SheetFirstValibaleBatch, "0", true).Trim() == "1";
        }
    }
}
