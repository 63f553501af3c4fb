/*
 * Turns the filter window's JSON rules into one condition string, skipping rules whose column or
 * operator fails the whitelist and doubling quotes in values.
 */
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json;

namespace JalviNo.CalteNo.PublicComponent
{
    public partial class BasePage
    {
        /// <summary>
        /// 过滤窗口（CommonPage/FiltrateWhere.aspx）写回的过滤条件（JSON数组，每项col列名、oper比较符、value值、join与前一项的连接and/or）
        /// 转为条件表达式，如“[item_no] LIKE '%01%' AND [sale_price] >= '10'”，可作DataView.RowFilter，也可作查询的WHERE条件。
        /// 比较符：=、&lt;&gt;、&gt;、&gt;=、&lt;、&lt;=、like（包含）、llike（开头是）；列名只取字母、数字、下划线，其余的条件略去
        /// </summary>
        public static string CreateFiltrateWhere(string filtrate)
        {
            // A JSON null deserializes to null, which becomes an empty list, so the method returns
            // an empty string.
            var items = JsonConvert.DeserializeObject<List<Dictionary<string, string>>>(filtrate) ?? new List<Dictionary<string, string>>();
            var where = new StringBuilder();
            foreach (var item in items)
            {
                string col, oper, value, join;
                item.TryGetValue("col", out col);
                item.TryGetValue("oper", out oper);
                item.TryGetValue("value", out value);
                item.TryGetValue("join", out join);
                // A missing operator defaults to "=", and lowercasing lets "LIKE" pass the
                // operator check.
                oper = (oper ?? "=").Trim().ToLower();
                if (string.IsNullOrEmpty(col) || !Regex.IsMatch(col, "^[A-Za-z0-9_]+$")
                    || !Regex.IsMatch(oper, "^(=|<>|>|>=|<|<=|like|llike)$"))
                {
                    continue;
                }
                // Doubling quotes keeps the value inside its literal, so O'Neil becomes 'O''Neil'.
                value = (value ?? string.Empty).Replace("'", "''");
                // The first kept rule gets no connector, so its join is ignored; any join other
                // than "or" becomes AND.
                if (where.Length > 0)
                {
                    where.Append("or".Equals((join ?? string.Empty).Trim().ToLower()) ? " OR " : " AND ");
                }
                // Tracing {"col":"item_no","oper":"llike","value":"01"} gives [item_no] LIKE
                // '01%', and oper "like" gives '%01%'.
                if (oper == "like" || oper == "llike")
                {
                    // RowFilter的LIKE只认首尾的通配符，值中的%、*、[]去掉
                    value = Regex.Replace(value, @"[%*\[\]]", string.Empty);
                    where.Append("[" + col + "] LIKE '" + (oper == "like" ? "%" : string.Empty) + value + "%'");
                }
                else
                {
                    where.Append("[" + col + "] " + oper + " '" + value + "'");
                }
            }
            return where.ToString();
        }
    }
}
