using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Newtonsoft.Json;

namespace EVMETOR.ISHOP4.BLL
{
    /// <summary>
    /// 扩展方法：数据表转JSON（打印、导出时交给客户端的数据）、转模型列表
    /// </summary>
    public static class ExtensonMethod
    {
        /// <summary>
        /// 数据表转为JSON数组（每行一个对象，列名为键）；null为"[]"
        /// </summary>
        public static string ToJson(this DataTable dt)
        {
            return dt == null ? "[]" : JsonConvert.SerializeObject(dt);
        }

        /// <summary>
        /// 数据表转为模型列表：每行一个T，列填同名属性（DBNull不填，字符串去掉首尾空格）
        /// </summary>
        public static List<T> ToList<T>(this DataTable dt) where T : new()
        {
            return dt.Rows.Cast<DataRow>().Select(row =>
            {
                var model = new T();
                foreach (var pi in typeof(T).GetProperties().Where(p => p.CanWrite && dt.Columns.Contains(p.Name) && row[p.Name] != DBNull.Value))
                {
                    Type t = Nullable.GetUnderlyingType(pi.PropertyType) ?? pi.PropertyType;
                    pi.SetValue(model, t == typeof(string) ? row[pi.Name].ToString().Trim() : Convert.ChangeType(row[pi.Name], t));
                }
                return model;
            }).ToList();
        }
    }
}
