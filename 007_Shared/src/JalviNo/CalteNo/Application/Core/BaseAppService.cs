using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using EVMETOR.ISHOP4.DAL;
using JalviNo.CalteNo.Common;
using Newtonsoft.Json.Linq;

namespace JalviNo.CalteNo.Application.Core
{
    /// <summary>
    /// 应用服务基类：Web API控制器通过它读数据库（BaseController.BaseAS）
    /// </summary>
    public abstract class BaseAppService
    {
        /// <summary>
        /// 执行查询（参数化）
        /// </summary>
        protected static DataTable GetData(string sql, List<SqlParameter> parameters)
        {
            return DBHelper.GetData(sql, parameters.ToArray());
        }

        /// <summary>
        /// 分店的“供应商可见”标志（t_bd_branch_info.is_sup_visible，0-不可见）；分店不存在时为空串
        /// </summary>
        public string GetBranchSupVisible(string branchNo)
        {
            DataTable dt = GetData("SELECT is_sup_visible FROM t_bd_branch_info WHERE branch_no = @branch_no",
                new List<SqlParameter> { new SqlParameter("@branch_no", branchNo ?? string.Empty) });
            return dt.Rows.Count == 0 ? string.Empty : SIConverter.TryStr(dt.Rows[0]["is_sup_visible"]).Trim();
        }

        /// <summary>
        /// 按登录分店限定查询范围的条件（以 AND 开头）：
        /// 区域操作员看本区域的分店；总部（trade_type 0）看全部；加盟总店（trade_type 1）看以它为店头的分店和自己；其余只看本店。
        /// </summary>
        /// <param name="branchColumn">数据里的分店列，如 a.branch_no</param>
        protected internal static string BranchScopeSql(string branchColumn, string branchNo, string tradeType, bool isAreaLogin, string areaNo, List<SqlParameter> parameters)
        {
            if (isAreaLogin)
            {
                parameters.Add(new SqlParameter("@scope_area_no", areaNo ?? string.Empty));
                return " AND " + branchColumn + " IN (SELECT branch_no FROM t_bd_branch_info WHERE area_no = @scope_area_no)";
            }
            if (tradeType == "0")
            {
                return string.Empty;
            }
            parameters.Add(new SqlParameter("@scope_branch_no", branchNo ?? string.Empty));
            if (tradeType == "1")
            {
                return " AND " + branchColumn + " IN (SELECT branch_no FROM t_bd_branch_info WHERE branch_header = @scope_branch_no OR branch_no = @scope_branch_no)";
            }
            return " AND " + branchColumn + " = @scope_branch_no";
        }

        /// <summary>
        /// 取条件的文字值（没有该条件时为空串）
        /// </summary>
        protected internal static string ParamStr(Dictionary<string, JToken> dicParams, string key)
        {
            JToken token;
            if (dicParams == null || !dicParams.TryGetValue(key, out token) || token == null || token.Type == JTokenType.Null)
            {
                return string.Empty;
            }
            return token.ToObject<string>().Trim();
        }

        /// <summary>
        /// 取日期条件，没有或不是日期时为null
        /// </summary>
        protected internal static DateTime? ParamDate(Dictionary<string, JToken> dicParams, string key)
        {
            DateTime value;
            return DateTime.TryParse(ParamStr(dicParams, key), out value) ? value : (DateTime?)null;
        }
    }
}
