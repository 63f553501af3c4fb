using System;
using System.Collections;

namespace JalviNo.CalteNo.Infrastructure.Cache
{
    /// <summary>
    /// 缓存接口
    /// </summary>
    public interface ICache
    {
        /// <summary>
        /// 获取缓存项数量
        ///
        /// </summary>
        /// <returns></returns>
        int Count { get; }
        /// <summary>
        /// 通过Key索引获取或添加缓存项；添加缓存项
        /// 索引key的值
        ///
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        object this[string key] { get; set; }

        /// <summary>
        /// 获取缓存值
        /// 缓存值
        ///
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        object Get(string key);
        /// <summary>
        /// 按给定Action委托对缓存逐一操作
        ///
        /// </summary>
        /// <param name="action"></param>
        void GetByAction(Action<IDictionaryEnumerator> action);

        /// <summary>
        /// 添加缓存
        ///
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        object Add(string key, object value);
        /// <summary>
        /// 添加缓存
        ///
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <param name="absoluteExpiration"></param>
        /// <returns></returns>
        object Add(string key, object value, DateTime absoluteExpiration);
        /// <summary>
        /// 添加缓存
        ///
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <param name="slidingExpiration"></param>
        /// <returns></returns>
        object Add(string key, object value, TimeSpan slidingExpiration);

        /// <summary>
        /// 存储缓存项，如果Key已存在用新值替换Hashtable中对应key的value。
        ///
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        void Insert(string key, object value);
        /// <summary>
        /// 存储缓存项，如果Key已存在则用新值替换Hashtable中对应key的value。
        ///
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <param name="absoluteExpiration"></param>
        void Insert(string key, object value, DateTime absoluteExpiration);
        /// <summary>
        /// 存储缓存项，如果Key已存在用新值替换Hashtable中对应key的value。
        ///
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <param name="slidingExpiration"></param>
        void Insert(string key, object value, TimeSpan slidingExpiration);

        /// <summary>
        /// 移除指定键的缓存项
        /// 移除的缓存项
        ///
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        object Remove(string key);

        /// <summary>
        /// 移除所有以指定前缀开始的键
        ///
        /// </summary>
        /// <param name="prefix"></param>
        void ClearCache(string prefix);
        /// <summary>
        /// 清空所有键
        /// </summary>
        void ClearAllCache();
    }
}
