/*
 * Builds INSERT and UPDATE statements from a model's public properties. Property names are taken
 * as column names, and properties whose value is null are skipped.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using EVMETOR.ISHOP4.DAL;

namespace EVMETOR.ISHOP4.BLL
{
    /// <summary>
    /// 按模型（属性名即列名）写表：新增写全部非空属性，修改按键列改写其余非空属性
    /// </summary>
    internal static class ModelSql
    {
        public static int Insert(string table, object model)
        {
            var values = Values(model);
            // Null properties are left out of the column list, so their columns get the table's
            // defaults.
            return DBHelper.ExecuteNonQuery("INSERT INTO " + table + " (" + string.Join(", ", values.Keys) + ") VALUES ("
                + string.Join(", ", values.Keys.Select(k => "@" + k)) + ")", Params(values));
        }

        public static int Update(string table, object model, params string[] keys)
        {
            var values = Values(model);
            // Key properties go to WHERE and the rest to SET. A null key has no parameter, and a
            // model with no non-null non-key property gives an empty SET; either makes the
            // statement fail.
            string set = string.Join(", ", values.Keys.Where(k => !keys.Contains(k)).Select(k => k + " = @" + k));
            string where = string.Join(" AND ", keys.Select(k => k + " = @" + k));
            return DBHelper.ExecuteNonQuery("UPDATE " + table + " SET " + set + " WHERE " + where, Params(values));
        }

        private static Dictionary<string, object> Values(object model)
        {
            return model.GetType().GetProperties().Select(p => new { p.Name, Value = p.GetValue(model, null) })
                .Where(p => p.Value != null).ToDictionary(p => p.Name, p => p.Value);
        }

        private static SqlParameter[] Params(Dictionary<string, object> values)
        {
            return values.Select(v => DBHelper.Param("@" + v.Key, v.Value)).ToArray();
        }
    }
}
