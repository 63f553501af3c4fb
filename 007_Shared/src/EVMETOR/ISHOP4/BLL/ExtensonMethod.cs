/*
 * Converts DataTables for callers: to a JSON array through Json.NET, and to lists of models filled
 * by reflection. ToList maps each row through ToModel.
 */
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
        /// 数据表转为模型列表：每行一个T（见ToModel）
        /// </summary>
        public static List<T> ToList<T>(this DataTable dt) where T : new()
        {
            return dt.Rows.Cast<DataRow>().Select(row => row.ToModel<T>()).ToList();
        }

        /// <summary>
        /// 数据行转成模型：按列名填同名属性（不分大小写）；字符串去掉首尾空格，空值或没有的列为空串
        /// </summary>
        public static T ToModel<T>(this DataRow row) where T : new()
        {
            var model = new T();
            foreach (var pi in typeof(T).GetProperties().Where(p => p.CanWrite))
            {
                // Convert.ChangeType cannot target Nullable<T>, so a decimal? property is
                // converted as decimal.
                Type t = Nullable.GetUnderlyingType(pi.PropertyType) ?? pi.PropertyType;
                object value = row.Table.Columns.Contains(pi.Name) ? row[pi.Name] : DBNull.Value;
                if (value == DBNull.Value)
                {
                    // For a missing column or a NULL value, string properties become "" and other
                    // properties keep their default, so a nullable property stays null and an int
                    // stays 0.
                    if (t == typeof(string))
                    {
                        pi.SetValue(model, string.Empty, null);
                    }
                    continue;
                }
                // Other types go through Convert.ChangeType, so a decimal column can fill an int
                // property; a value that cannot be converted throws.
                pi.SetValue(model, t == typeof(string) ? value.ToString().Trim() : Convert.ChangeType(value, t), null);
            }
            return model;
        }
    }
}
