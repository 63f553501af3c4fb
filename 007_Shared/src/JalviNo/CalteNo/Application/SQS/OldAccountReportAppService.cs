/*
 * Sends report and picker queries to a separately configured database. GetReportData is overridden
 * to open a connection built from the old_account_conn system setting, and all six picker methods
 * go through Pick into that same override. Subclasses supply only the SQL. Each query reads the
 * setting afresh and throws InvalidOperationException when it is blank.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using JalviNo.CalteNo.Application.Common;
using JalviNo.CalteNo.Application.Core;
using JalviNo.CalteNo.Common;
using JalviNo.CalteNo.Domain.Admin.Implement;
using Newtonsoft.Json.Linq;

namespace JalviNo.CalteNo.Application.SQS
{
    /// <summary>
    /// 旧账薄报表的基类：报表与选择框都查旧账薄的库。旧账薄的连接串是系统参数 old_account_conn（旧账薄配置中填写），
    /// 没有配置时查询出错（控制器回答“请在旧账薄--旧账薄配置 中完成配置再做查询”）。
    /// </summary>
    /// <typeparam name="T">报表行实体类</typeparam>
    public abstract class OldAccountReportAppService<T> : BaseReportAppService<T> where T : class, new()
    {
        /// <summary>
        /// 旧账薄连接串的系统参数
        /// </summary>
        public const string OldAccountConnVarId = "old_account_conn";

        /// <summary>
        /// 旧账薄的连接串，没有配置时出错
        /// </summary>
        protected static string OldAccountConnection()
        {
            string conn = new SysSettingService().GetSystemValByVarId(OldAccountConnVarId, string.Empty, true);
            // A setting that is null, empty or only whitespace counts as not configured.
            if (string.IsNullOrWhiteSpace(conn))
            {
                throw new InvalidOperationException("旧账薄未配置");
            }
            return conn;
        }

        /// <summary>
        /// 在旧账薄的库上查询
        /// </summary>
        protected override DataTable GetReportData(string sql, List<SqlParameter> parameters)
        {
            var dt = new DataTable();
            // The connection string is read on every call, so a changed setting applies to the
            // next query. The adapter opens and closes its own connection during Fill and is
            // disposed afterwards.
            using (var adapter = new SqlDataAdapter(sql, OldAccountConnection()))
            {
                // The caller's SqlParameter objects are attached directly. A SqlParameter can
                // belong to only one collection at a time, so each call needs freshly created
                // parameters.
                adapter.SelectCommand.Parameters.AddRange(parameters.ToArray());
                adapter.Fill(dt);
            }
            return dt;
        }

        #region 选择框（按编码）

        private List<TPicker> Pick<TPicker>(string sql, string value, Func<DataRow, TPicker> toPicker)
        {
            DataTable dt = GetReportData(sql, new List<SqlParameter> { new SqlParameter("@value", value) });
            return dt.Rows.Cast<DataRow>().Select(toPicker).ToList();
        }

        /// <summary>
        /// 按编号查询操作员
        /// </summary>
        public List<OperDTO> QueryOperById(string id)
        {
            // The id is trimmed before binding, so a null id throws here. The codes and names
            // returned are trimmed as well.
            return Pick("SELECT oper_id, oper_name FROM t_sys_operator WHERE oper_id = @value", id.Trim(),
                r => new OperDTO { id = SIConverter.TryStr(r["oper_id"]).Trim(), name = SIConverter.TryStr(r["oper_name"]).Trim() });
        }

        /// <summary>
        /// 按编号查询类别
        /// </summary>
        public List<ItemClassDTO> QueryClsnoById(string id)
        {
            return Pick("SELECT item_clsno, item_clsname FROM t_bd_item_cls WHERE item_clsno = @value", id.Trim(),
                r => new ItemClassDTO { id = SIConverter.TryStr(r["item_clsno"]).Trim(), name = SIConverter.TryStr(r["item_clsname"]).Trim() });
        }

        /// <summary>
        /// 查询 pid 的下级类别（pid 为空时查顶级类别）
        /// </summary>
        public List<ItemClassDTO> QueryItemClsParents(string pid)
        {
            // A null pid is treated as empty, and ISNULL on cls_parent lets classes with no parent
            // match the empty value, which returns the top level.
            return Pick("SELECT item_clsno, item_clsname FROM t_bd_item_cls WHERE ISNULL(cls_parent, '') = @value ORDER BY item_clsno", (pid ?? string.Empty).Trim(),
                r => new ItemClassDTO { id = SIConverter.TryStr(r["item_clsno"]).Trim(), name = SIConverter.TryStr(r["item_clsname"]).Trim() });
        }

        /// <summary>
        /// 按编号查询品牌
        /// </summary>
        public List<ItemBrandDTO> QueryBrandById(string id)
        {
            return Pick("SELECT item_brand, item_brandname FROM t_bd_item_brand WHERE item_brand = @value", id.Trim(),
                r => new ItemBrandDTO { id = SIConverter.TryStr(r["item_brand"]).Trim(), name = SIConverter.TryStr(r["item_brandname"]).Trim() });
        }

        /// <summary>
        /// 按编号查询付款方式
        /// </summary>
        public List<PayWayDTO> QueryPayWayById(string id)
        {
            return Pick("SELECT pay_way, pay_name FROM t_bd_payment_info WHERE pay_way = @value", id.Trim(),
                r => new PayWayDTO { id = SIConverter.TryStr(r["pay_way"]).Trim(), name = SIConverter.TryStr(r["pay_name"]).Trim() });
        }

        /// <summary>
        /// 查询付款方式（编号或名称包含 query）
        /// </summary>
        public List<PayWayDTO> QueryPayWay(string query)
        {
            // The query is wrapped in % on both sides and compared with both code and name, so an
            // empty or null query matches every row whose code or name is not null. Unlike the
            // by-id lookups, the query is not trimmed.
            return Pick("SELECT pay_way, pay_name FROM t_bd_payment_info WHERE pay_way LIKE @value OR pay_name LIKE @value ORDER BY pay_way", "%" + (query ?? string.Empty) + "%",
                r => new PayWayDTO { id = SIConverter.TryStr(r["pay_way"]).Trim(), name = SIConverter.TryStr(r["pay_name"]).Trim() });
        }

        #endregion
    }
}
