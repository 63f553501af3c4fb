/*
 * Serves report grids over HTTP POST: each endpoint takes a JSON body, checks required keys, calls
 * the report application service with the caller's operator, branch, trade type and area, and
 * reports errors through the response's success and message. Query, QueryPrintData and Export go
 * through GetReportSum first, which loads the operator's saved summary snapshot for the key from
 * SnapshotFlag or builds and saves one, then pass that snapshot's time to ReportAS.Query.
 * CreateReportSum rebuilds and overwrites the snapshot on request. The selector endpoints look up
 * branches, operators, classes and brands for the report conditions.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Web.Http;
using JalviNo.CalteNo.Application.Common;
using JalviNo.CalteNo.Application.Core;
using JalviNo.CalteNo.Common;
using JalviNo.CalteNo.Common.ReportTool;
using Newtonsoft.Json.Linq;
using Gvar = JalviNo.CalteNo.PublicComponent.GlobalContext.Gvar;

namespace JalviNo.CalteNo.WebApi
{
    /// <summary>
    /// 报表控制器基类：查询（分页、排序、合计行）、打印数据、导出Excel、生成合计，以及报表条件的选择框。
    /// 查询范围（操作员、分店、经营类型、区域）取自登录上下文。
    /// </summary>
    /// <typeparam name="T">报表行实体类</typeparam>
    public abstract class BaseReportController<T> : BaseController where T : class, new()
    {
        /// <summary>
        /// 导出文件所在的站点目录
        /// </summary>
        protected static readonly string _exportDirName = "ExportFiles";

        /// <summary>
        /// 传入报表的应用服务
        /// </summary>
        protected BaseReportController(BaseReportAppService<T> reportAS)
            : base(reportAS)
        {
            // Kept typed as the report service so the report and selector calls below can reach
            // it; the same instance is also handed to the base constructor.
            ReportAS = reportAS;
        }

        /// <summary>
        /// 报表的应用服务
        /// </summary>
        protected BaseReportAppService<T> ReportAS { get; private set; }

        #region 报表

        /// <summary>
        /// 报表查询：rows（每页行数）、page（页号，从1开始）必填，sort/order（asc、desc）可选；
        /// 合计行与记录数来自汇总快照，分页只取快照生成时间以前的数据
        /// </summary>
        [HttpPost]
        public virtual GridResponseDTO<T> Query([FromBody] JObject data)
        {
            var result = new GridResponseDTO<T>();
            try
            {
                if (data == null)
                {
                    result.success = false;
                    result.message = string.Format(Message.ArgNull, "data");
                    return result;
                }
                if (data["rows"] == null)
                {
                    result.success = false;
                    result.message = string.Format(Message.ArgNull, "rows");
                    return result;
                }
                if (data["page"] == null)
                {
                    result.success = false;
                    result.message = string.Format(Message.ArgNull, "page");
                    return result;
                }
                int rows = data["rows"].ToObject<int>();
                int page = data["page"].ToObject<int>();
                string sort = data["sort"] != null ? data["sort"].ToObject<string>() : null;
                string order = data["order"] != null ? data["order"].ToObject<string>() : null;
                // isAsc is false only when a sort column is given and order is exactly "desc",
                // case-sensitive: sort "amt" with order "desc" sorts descending, while no sort, or
                // order "DESC", stays ascending.
                bool isAsc = !(!string.IsNullOrEmpty(sort) && order == "desc");

                // The snapshot is read before the rows so its time can bound them; when none comes
                // back, footer and total keep their defaults and reportTime stays null.
                ReportSumDTO<T> reportSum = GetReportSum(data);
                DateTime? reportTime = null;
                if (reportSum != null)
                {
                    result.footer.Add(reportSum.row);
                    result.total = reportSum.total;
                    reportTime = reportSum.time;
                }

                Dictionary<string, JToken> dic = CreateDic(data);
                // Converts the 1-based page into an inclusive row range: page 3 with 20 rows per
                // page gives rows 41 to 60.
                int minRowNo = (page - 1) * rows + 1;
                int maxRowNo = minRowNo + rows - 1;
                List<T> list = ReportAS.Query(minRowNo, maxRowNo, sort, isAsc, dic, CurrentOperId, CurrentBranchNo, CurrentBranchTradeType, IsAreaLogin, CurrentAreaNo, reportTime);
                // A null list leaves rows at the DTO's default instead of replacing it.
                if (list != null)
                {
                    result.rows = list;
                }
            }
            catch (Exception ex)
            {
                // Any failure, including a rows or page value that cannot convert to int, comes
                // back as a failed response carrying the exception message.
                result.success = false;
                result.message = ex.Message;
            }
            return result;
        }

        /// <summary>
        /// 打印数据：按条件与排序取全部行
        /// </summary>
        [HttpPost]
        public virtual QueryListResponseDTO<T> QueryPrintData([FromBody] JObject data)
        {
            var result = new QueryListResponseDTO<T>();
            try
            {
                if (data == null)
                {
                    result.success = false;
                    result.message = string.Format(Message.ArgNull, "data");
                    return result;
                }
                // Goes through QueryAll, so printing takes every row with the grid's sort and
                // snapshot time instead of a single page.
                List<T> list = QueryAll(data);
                if (list != null)
                {
                    result.data = list;
                }
            }
            catch (Exception ex)
            {
                result.success = false;
                result.message = ex.Message;
            }
            return result;
        }

        /// <summary>
        /// 导出Excel到 ~/ExportFiles：columns（表格列）必填，groupColumns（合并表头）可选；
        /// 文件名为 报表名_时间_操作员.xls，由 ReportToolsManager 登记任务并在后台写盘
        /// </summary>
        [HttpPost]
        public virtual ExportResponseDTO Export([FromBody] JObject data)
        {
            var result = new ExportResponseDTO();
            if (data == null)
            {
                result.success = false;
                result.message = string.Format(Message.ArgNull, "data");
                return result;
            }
            if (data["columns"] == null)
            {
                result.success = false;
                result.message = string.Format(Message.ArgNull, "columns");
                return result;
            }
            // The checks above run before any task is registered, so a rejected request leaves no
            // export task behind.
            ReportToolsManager manager = ReportToolsManager.Instance;
            // For row type SaleSumDTO and operator 1001 this gives
            // SaleSum_yyyyMMddHHmmss_1001.xls; the timestamp is to the second.
            string fileName = string.Format("{0}_{1:yyyyMMddHHmmss}_{2}.xls", ReportModuleName, DateTime.Now, CurrentOperId);
            string errMsg = string.Empty;
            // When the manager refuses the task, errMsg carries its reason back and no data is
            // queried.
            if (!manager.AddExportTask(fileName, ref errMsg))
            {
                result.success = false;
                result.message = errMsg;
                return result;
            }
            // From here on the task exists, so the empty-data path and the catch both mark it
            // Faild before returning.
            try
            {
                List<ExcelColumn> columns = data["columns"].ToObject<List<ExcelColumn>>();
                List<ExcelColumn> groupColumns = data["groupColumns"] != null ? data["groupColumns"].ToObject<List<ExcelColumn>>() : null;
                List<T> list = QueryAll(data);
                if (list == null || list.Count == 0)
                {
                    manager.SetTaskStuats(fileName, (int)ExportTaskState.Faild);
                    result.success = false;
                    result.message = "没有查询到任何数据";
                    return result;
                }
                // The manager may change the name according to the row count, so the returned name
                // is used for both the disk path and filePath.
                fileName = manager.ChangeFileExt(fileName, list.Count);
                string path = Path.Combine(GenerateExportDir(), fileName);
                // Only int, long, decimal and double properties, nullable or not, count as
                // numeric; a column gets a sum entry when its field names such a property, matched
                // ignoring case.
                var numericFields = new HashSet<string>(ReportProperties.Where(pi => IsNumeric(pi.PropertyType)).Select(pi => pi.Name), StringComparer.OrdinalIgnoreCase);
                // ToDictionary throws on a field listed twice among the columns, and the catch
                // below reports that as a failed export.
                var sumUpDic = columns.Where(c => !string.IsNullOrEmpty(c.field) && numericFields.Contains(c.field))
                    .ToDictionary(c => c.field, c => (SumExpression)null);
                // The master data holds only the operator name, read from the global context
                // rather than from the request.
                var dataMaster = new Dictionary<string, string> { { "OperName", Gvar.OperName } };
                // The table is disposed after the writer returns, and the reader passed to the
                // writer reads this same table.
                using (DataTable table = ToDataTable(list))
                {
                    manager.GenerateExcelUsingSXSSF<T>(null, dataMaster, columns, new Dictionary<string, ExcelColumnFormatter>(),
                        new Dictionary<string, string>(), path, table.CreateDataReader(), sumUpDic, groupColumns);
                }
                // The path is relative to the site with a forward slash and uses the same
                // directory name as the disk path, so the two must stay in step.
                result.filePath = _exportDirName + "/" + fileName;
            }
            catch (Exception ex)
            {
                manager.SetTaskStuats(fileName, (int)ExportTaskState.Faild);
                result.success = false;
                result.message = ex.Message;
            }
            return result;
        }

        /// <summary>
        /// 生成合计（汇总快照），之后的分页查询、打印、导出沿用它
        /// </summary>
        [HttpPost]
        public virtual QueryOneResponseDTO<bool> CreateReportSum([FromBody] JObject data)
        {
            var result = new QueryOneResponseDTO<bool>();
            try
            {
                if (data == null)
                {
                    result.success = false;
                    result.message = string.Format(Message.ArgNull, "data");
                    return result;
                }
                // Unlike GetReportSum, this always rebuilds the snapshot and overwrites any saved
                // one for this operator and key, so later queries use the new totals and time.
                string gridFlag = SnapshotFlag(data);
                ReportSumDTO<T> reportSum = ReportAS.CreateReportSum(CreateDic(data), CurrentOperId, CurrentBranchNo, CurrentBranchTradeType, IsAreaLogin, CurrentAreaNo);
                ReportAS.SaveReportSum(CurrentOperId, gridFlag, reportSum);
                result.data = true;
                // count is the snapshot's total, or 0 when that total is null.
                result.count = reportSum.total ?? 0;
            }
            catch (Exception ex)
            {
                result.success = false;
                result.message = ex.Message;
                result.data = false;
            }
            return result;
        }

        /// <summary>
        /// 取合计：本操作员本表格（gridFlag）的汇总快照；还没有时生成一个并保存
        /// </summary>
        protected virtual ReportSumDTO<T> GetReportSum(JObject data)
        {
            // Snapshots are keyed by operator and SnapshotFlag, so each operator's grids keep
            // their own; the first query, print or export for a key builds and saves one on the
            // fly.
            string gridFlag = SnapshotFlag(data);
            ReportSumDTO<T> reportSum = ReportAS.GetReportSum(CurrentOperId, gridFlag);
            if (reportSum == null)
            {
                reportSum = ReportAS.CreateReportSum(CreateDic(data), CurrentOperId, CurrentBranchNo, CurrentBranchTradeType, IsAreaLogin, CurrentAreaNo);
                ReportAS.SaveReportSum(CurrentOperId, gridFlag, reportSum);
            }
            return reportSum;
        }

        /// <summary>
        /// 汇总快照的标识：表格标识 gridFlag（没有时为空）
        /// </summary>
        protected virtual string SnapshotFlag(JObject data)
        {
            // A missing gridFlag gives an empty key, so requests that omit it share one snapshot
            // per operator.
            return data["gridFlag"] != null ? data["gridFlag"].ToObject<string>() : string.Empty;
        }

        #endregion

        #region 选择框

        /// <summary>
        /// 根据条件查询分店（弹出框）
        /// </summary>
        [HttpPost]
        public virtual GridResponseDTO<BranchDTO> QueryBranches([FromBody] JObject data)
        {
            var result = new GridResponseDTO<BranchDTO>();
            try
            {
                if (data == null)
                {
                    result.success = false;
                    result.message = string.Format(Message.ArgNull, "data");
                    return result;
                }
                // The list is not paged, so it is ordered by id here and total is simply its full
                // count.
                List<BranchDTO> list = ReportAS.QueryBranches(CreateDic(data)).OrderBy(t => t.id).ToList();
                result.rows.AddRange(list);
                result.total = list.Count;
            }
            catch (Exception ex)
            {
                result.success = false;
                result.message = ex.Message;
            }
            return result;
        }

        /// <summary>
        /// 根据编码查询分店
        /// </summary>
        [HttpPost]
        public virtual QueryOneResponseDTO<BranchDTO> QueryBranchById([FromBody] JObject data)
        {
            var result = new QueryOneResponseDTO<BranchDTO>();
            try
            {
                if (data == null)
                {
                    result.success = false;
                    result.message = string.Format(Message.ArgNull, "data");
                    return result;
                }
                if (data["id"] == null)
                {
                    result.success = false;
                    result.message = string.Format(Message.ArgNull, "id");
                    return result;
                }
                string id = data["id"].ToObject<string>();
                // A blank or whitespace-only code is refused before any query runs.
                if (string.IsNullOrEmpty(id.Trim()))
                {
                    result.success = false;
                    result.message = "请输入分店编码！";
                    return result;
                }
                List<BranchDTO> list = ReportAS.QueryBranchById(id);
                result.count = list.Count;
                // data is set only on exactly one match; with several matches data stays null and
                // count tells how many, and with none success stays true while message names the
                // code.
                result.data = list.Count == 1 ? list[0] : null;
                if (list.Count == 0)
                {
                    result.message = string.Format("分店【{0}】不存在！", id);
                }
            }
            catch (Exception ex)
            {
                result.success = false;
                result.message = ex.Message;
            }
            return result;
        }

        /// <summary>
        /// 查询人员（query：编号或名称包含）
        /// </summary>
        [HttpPost]
        public virtual GridResponseDTO<OperDTO> QueryOpers([FromBody] JObject data)
        {
            var result = new GridResponseDTO<OperDTO>();
            try
            {
                if (data == null)
                {
                    result.success = false;
                    result.message = string.Format(Message.ArgNull, "data");
                    return result;
                }
                // A JSON null query makes ToObject return null, which the ?? below turns into an
                // empty string, the same as a missing key.
                string query = data["query"] != null ? data["query"].ToObject<string>() : string.Empty;
                List<OperDTO> list = ReportAS.QueryOpers(query ?? string.Empty);
                result.rows.AddRange(list);
                result.total = list.Count;
            }
            catch (Exception ex)
            {
                result.success = false;
                result.message = ex.Message;
            }
            return result;
        }

        /// <summary>
        /// 查询类别
        /// </summary>
        [HttpPost]
        public virtual GridResponseDTO<ItemClassDTO> QueryClsno([FromBody] JObject data)
        {
            var result = new GridResponseDTO<ItemClassDTO>();
            try
            {
                if (data == null)
                {
                    result.success = false;
                    result.message = string.Format(Message.ArgNull, "data");
                    return result;
                }
                // The request body is turned into the condition dictionary by CreateDic, as in the
                // branch and brand lookups.
                List<ItemClassDTO> list = ReportAS.QueryClsno(CreateDic(data));
                result.rows.AddRange(list);
                result.total = list.Count;
            }
            catch (Exception ex)
            {
                result.success = false;
                result.message = ex.Message;
            }
            return result;
        }

        /// <summary>
        /// 查询品牌
        /// </summary>
        [HttpPost]
        public virtual GridResponseDTO<ItemBrandDTO> QueryBrand([FromBody] JObject data)
        {
            var result = new GridResponseDTO<ItemBrandDTO>();
            try
            {
                if (data == null)
                {
                    result.success = false;
                    result.message = string.Format(Message.ArgNull, "data");
                    return result;
                }
                List<ItemBrandDTO> list = ReportAS.QueryBrand(CreateDic(data));
                result.rows.AddRange(list);
                result.total = list.Count;
            }
            catch (Exception ex)
            {
                result.success = false;
                result.message = ex.Message;
            }
            return result;
        }

        #endregion

        #region 辅助

        /// <summary>
        /// 导出目录（站点的 ~/ExportFiles），没有时建立
        /// </summary>
        protected virtual string GenerateExportDir()
        {
            // Resolves under the application's base directory; creating the folder on demand lets
            // the first export work on a fresh deployment.
            string dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, _exportDirName);
            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }
            return dir;
        }

        /// <summary>
        /// 导出文件名中的报表名（行实体类名去掉DTO）
        /// </summary>
        protected virtual string ReportModuleName
        {
            get
            {
                string name = typeof(T).Name;
                // EndsWith is case-sensitive here, so SaleSumDTO becomes SaleSum while SaleSumDto
                // keeps its full name.
                return name.EndsWith("DTO") ? name.Substring(0, name.Length - 3) : name;
            }
        }

        /// <summary>
        /// 按条件与排序取全部行（打印、导出），用汇总快照的时间
        /// </summary>
        private List<T> QueryAll(JObject data)
        {
            // Sort rules match Query; the range 1 to int.MaxValue requests every row, and the
            // snapshot time is the same one the paged grid uses.
            string sort = data["sort"] != null ? data["sort"].ToObject<string>() : null;
            string order = data["order"] != null ? data["order"].ToObject<string>() : null;
            bool isAsc = !(!string.IsNullOrEmpty(sort) && order == "desc");
            ReportSumDTO<T> reportSum = GetReportSum(data);
            DateTime? reportTime = reportSum != null ? reportSum.time : null;
            return ReportAS.Query(1, int.MaxValue, sort, isAsc, CreateDic(data), CurrentOperId, CurrentBranchNo, CurrentBranchTradeType, IsAreaLogin, CurrentAreaNo, reportTime);
        }

        /// <summary>
        /// Reflected again on each access; ToDataTable reads it once so the column list and each
        /// row's values share one property order.
        /// </summary>
        private static PropertyInfo[] ReportProperties
        {
            get { return typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance); }
        }

        private static bool IsNumeric(Type type)
        {
            // Unwrapping nullable types makes int? numeric as well, while float, short and other
            // types are not.
            Type t = Nullable.GetUnderlyingType(type) ?? type;
            return t == typeof(decimal) || t == typeof(int) || t == typeof(long) || t == typeof(double);
        }

        /// <summary>
        /// 报表行转成表（列名、类型同属性），供导出读取
        /// </summary>
        private static DataTable ToDataTable(List<T> list)
        {
            var table = new DataTable();
            PropertyInfo[] properties = ReportProperties;
            foreach (var pi in properties)
            {
                // DataTable columns cannot be typed Nullable<T>, so the underlying type is used
                // and null property values become DBNull below.
                table.Columns.Add(pi.Name, Nullable.GetUnderlyingType(pi.PropertyType) ?? pi.PropertyType);
            }
            foreach (T item in list)
            {
                table.Rows.Add(properties.Select(pi => pi.GetValue(item) ?? DBNull.Value).ToArray());
            }
            return table;
        }

        #endregion
    }
}
