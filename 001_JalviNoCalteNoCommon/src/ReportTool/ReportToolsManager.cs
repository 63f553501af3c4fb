/*
 * Tracks one asynchronous Excel export per user and module, and writes the workbook for it.
 * AddExportTask registers a task keyed by the user id and module name parsed from the file name.
 * It refuses the task while an earlier one is still running or was finished too recently.
 * GenerateExcelUsingSXSSF copies a template, fills placeholders, headers, data rows and a sum row,
 * then hands the workbook to SaveToExcel on a background task, which marks the entry Finish.
 * AutoCheckExportFinish reads file names that WriteCookie stored in a cookie, reports the finished
 * ones and moves them to Export. InitTimeOutParameters must run first, or both timeouts stay at -1
 * and the throttling checks are skipped.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Linq;
using System.Reflection;
using System.Web;
using NPOI;
using NPOI.HSSF;
using NPOI.HSSF.UserModel;
using NPOI.HSSF.Util;
using NPOI.SS;
using NPOI.SS.UserModel;
using NPOI.SS.Util;
using System.IO;
using System.Threading.Tasks;
using System.Data;
using System.Linq.Expressions;

namespace JalviNo.CalteNo.Common.ReportTool
{
    /// <summary>
    /// Singleton that holds the export task table and the two timeouts; all callers go through
    /// Instance.
    /// </summary>
    public class ReportToolsManager
    {
        /// <summary>
        /// Private so the only instance is the one created by the Lazy field.
        /// </summary>
        private ReportToolsManager() { }

        #region 参数设置列表

        #region 报表导出的一些配置参数
        /// <summary>
        /// Cookie name under which WriteCookie keeps a comma-separated, URL-encoded list of file
        /// names that AutoCheckExportFinish later polls.
        /// </summary>
        private const string finshExportCookieName = "ToDoExport";

        /// <summary>
        /// Used both as the system-setting key read in InitTimeOutParameters and as the cookie name
        /// written by AsyncExportWriteJQueryTimeOutCookie.
        /// </summary>
        private const string JsQueryTimeOutCookieName = "ReportAsyncJSQueryTimeout";
        /// <summary>
        /// 报表生成超时时间（大于此时间时，表示操作生成报表失败，可重新开始生成,单位：秒）
        /// </summary>
        private volatile int reportTimeOut = -1;

        /// <summary>
        /// 报表操作终止时间间隔（小于此时间间隔时，禁止操作，单位：秒）
        /// </summary>
        private volatile int frequentTimeOut = -1;

        /// <summary>
        /// Seconds written to the system setting when no export timeout is configured yet.
        /// </summary>
        private int default_reportTimeOut = 600;

        /// <summary>
        /// Seconds written to the system setting when no request interval is configured yet.
        /// </summary>
        private int default_frequentTimeOut = 10;
        #endregion
        #endregion

        #region 单例对象
        /// <summary>
        /// Lazy with its default mode creates the instance once even when several threads read
        /// Instance at the same time.
        /// </summary>
        private static readonly Lazy<ReportToolsManager> lazy =
            new Lazy<ReportToolsManager>(() => { return new ReportToolsManager(); });

        public static ReportToolsManager Instance { get { return lazy.Value; } }
        #endregion

        #region 报表导出管理字典
        /// <summary>
        /// 导出任务字典,Key:userid,value:<key:modalname ,value:任务信息>
        /// </summary>
        private ConcurrentDictionary<string, Dictionary<string, ExportResultInfo>> userReportTaskDic = new ConcurrentDictionary<string, Dictionary<string, ExportResultInfo>>();
        #endregion

        #region "ReportToolsInitial"

        /// <summary>
        /// The configured values are read through GetSysFun; empty ones are initialised with the
        /// defaults through SetSysFun. A value that does not parse becomes 0 after TryParse.
        /// </summary>
        public void InitTimeOutParameters(Func<string, string, bool, string> GetSysFun, Func<string, string, bool, bool> SetSysFun, out int jsQueryInterval)
        {
            // The third argument is passed as true for every read and write here; its meaning lies
            // with the supplied delegates.
            string report = GetSysFun("ReportAsyncExportTimeout", "", true);
            string freqt = GetSysFun("ReportAsyncRequstInterval", "", true);
            string jsQ = GetSysFun(JsQueryTimeOutCookieName, "", true);

            if (string.IsNullOrEmpty(report))
            {//初始化
                SetSysFun("ReportAsyncExportTimeout", default_reportTimeOut.ToString(), true);
                report = default_reportTimeOut.ToString();
            }
            if (string.IsNullOrEmpty(freqt))
            {//初始化
                SetSysFun("ReportAsyncRequstInterval", default_frequentTimeOut.ToString(), true);
                freqt = default_frequentTimeOut.ToString();
            }

            if (string.IsNullOrEmpty(jsQ))
            {//初始化
                SetSysFun(JsQueryTimeOutCookieName, "300000", true);//默认5分钟
                jsQ = "300000";
            }
            // These initial values are overwritten by TryParse, which stores 0 on failure. A
            // result of 0 or less later disables the matching check in AddExportTask, since both
            // checks require a value greater than 0.
            int reportVal = -1; int freqVal = -1; int jsQVal = 300000;
            int.TryParse(report, out reportVal);
            int.TryParse(freqt, out freqVal);
            int.TryParse(jsQ, out jsQVal);
            reportTimeOut = reportVal;
            frequentTimeOut = freqVal;
            // Handed back to the caller rather than kept in a field;
            // AsyncExportWriteJQueryTimeOutCookie is the member that passes such a value to the
            // client.
            jsQueryInterval = jsQVal;
        }


        public void GetCurrentControllerModuleName()
        {
            string actionPath = HttpContext.Current.Request.Path;
        }

        /// <summary>
        /// 检查当前模块是否支持异步导出
        /// </summary>
        /// <returns></returns>
        public bool CheckCanUseAsyncModual()
        {
            return true;
        }
        #endregion

        #region "报表管理"
        /// <summary>
        /// 添加一个导出任务
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public bool AddExportTask(string fileName, ref string ErrorMsg)
        {
            ErrorMsg = string.Empty;
            // Both keys come from the file name itself. For "Sales_20x_u7.xls" the module is
            // "Sales" and the user is "u7"; a name without "_20" gives an empty module name, which
            // is still used as a key.
            string moduleName = GetModuleNameFromFileOrPath(fileName, false);
            string userID = GetUserIDFromFileOrPath(fileName, false);
            ExportResultInfo exportInfo = new ExportResultInfo() { ModuleName = moduleName, FileName = fileName };
            // If another thread adds the same user between the check and TryAdd, TryAdd simply
            // returns false, and the indexer below returns whichever dictionary was stored.
            if (!userReportTaskDic.ContainsKey(userID))
            {
                userReportTaskDic.TryAdd(userID, new Dictionary<string, ExportResultInfo>());
            }
            var userDic = userReportTaskDic[userID];
            if (!userDic.ContainsKey(moduleName))
            {
                userDic.Add(moduleName, exportInfo);
                return true;
            }
            //存在任务
            var oldexportInfo = userDic[moduleName];
            // Finished or already handed out: a new task is allowed only after frequentTimeOut
            // seconds have passed since the file was written.
            if (oldexportInfo.Status >= (int)ExportTaskState.Finish)
            {
                var fileCreateTime = oldexportInfo.FileCreatedTime;
                var current = DateTime.Now;
                // FileCreatedTime holds DateTime ticks. The difference is converted to seconds and
                // rounded by Convert.ToInt32. For example, with frequentTimeOut 10 and a file
                // written 4 seconds ago, the message asks to wait 6 seconds and false is returned.
                int timeSpan = Convert.ToInt32(new TimeSpan(current.Ticks - fileCreateTime).TotalSeconds);
                if (frequentTimeOut > 0 && timeSpan < frequentTimeOut)
                {
                    ErrorMsg = string.Format("操作太频繁，请{0}秒后尝试..", frequentTimeOut - timeSpan);
                    return false;
                }
                //已经完成，但是未下载
                if (oldexportInfo.Status == (int)ExportTaskState.Export)
                {
                    // The status Export is set by AutoCheckExportFinish once the file has been
                    // reported to the client. The old file on disk is removed before its entry is
                    // replaced.
                    DeleteFile(oldexportInfo);
                }
                userDic[moduleName] = exportInfo;
                return true;
            }
            else if (oldexportInfo.Status == (int)ExportTaskState.Faild)
            {//生成失败，重新生成
                // A failed task is replaced at once, with no waiting time.
                userDic[moduleName] = exportInfo;
                return true;
            }
            else
            {//执行中,判断执行时间是否已超时
                // Any other status counts as still running, measured from RequestTime in ticks.
                // With reportTimeOut 600 and a request made 100 seconds ago, the caller is told to
                // wait 500 seconds. After that time, or when reportTimeOut is 0 or less, the old
                // task is treated as dead and replaced.
                int timespan = Convert.ToInt32(new TimeSpan(DateTime.Now.Ticks - oldexportInfo.RequestTime).TotalSeconds);
                if (reportTimeOut > 0 && timespan < reportTimeOut)
                {
                    ErrorMsg = string.Format("上次操作的报表正在生成，请耐心等候{0}秒", reportTimeOut - timespan);
                    return false;
                }
                else
                {//已经超时，状态设置错误
                    DeleteFile(oldexportInfo);
                    userDic[moduleName] = exportInfo;
                    return true;
                }
            }
        }

        /// <summary>
        /// Picks the extension from the row count and re-registers the task under the resulting
        /// name. For example, 70000 rows turn "Sales_20x_u7.xls" into "Sales_20x_u7.xlsx".
        /// </summary>
        public string ChangeFileExt(string fileName, int realDataCount)
        {
            string fileExt = ".xls";
            //大于65535使用.xlsx
            if (realDataCount >= 65535)
            {
                fileExt = ".xlsx";
            }
            // ".xlsx" is stripped before ".xls"; in the other order, "x.xlsx" would leave a stray
            // "x" behind.
            fileName = fileName.Replace(".xlsx", "").Replace(".xls", "") + fileExt;
            string moduleName = GetModuleNameFromFileOrPath(fileName, false);
            string userID = GetUserIDFromFileOrPath(fileName, false); ;
            // The fresh info object holds only the name and the module. It replaces the user's
            // entry for this module, so later lookups match the new file name instead of the old
            // one.
            ExportResultInfo exportInfo = new ExportResultInfo() { FileName = fileName, ModuleName = moduleName };

            // Nothing is registered when the user has no task table yet, but the renamed file name
            // is still returned.
            if (userReportTaskDic.ContainsKey(userID))
            {
                userReportTaskDic[userID][moduleName] = exportInfo;
            }
            return fileName;
        }

        /// <summary>
        /// 验证文件是否有效
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public bool CheckFileIsValid(string fileName)
        {
            string moduleName = GetModuleNameFromFileOrPath(fileName, false);
            string userID = GetUserIDFromFileOrPath(fileName, false);
            if (!userReportTaskDic.ContainsKey(userID))
            {
                return false;
            }
            var userDic = userReportTaskDic[userID];
            if (!userDic.ContainsKey(moduleName))
            {
                return false;
            }
            var exportInfo = userDic[moduleName];
            // string.Equals here is an ordinal, case-sensitive comparison, so a file whose module
            // entry has since been replaced by another name is rejected.
            if (!exportInfo.FileName.Equals(fileName))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns false when no entry exists for the file's user and module; otherwise it
        /// overwrites the status with no check of the previous value.
        /// </summary>
        public bool SetTaskStuats(string fileName, int status)
        {
            var config = GetConfigInfo(fileName);
            if (config == null)
            {
                return false;
            }
            config.Status = status;
            return true;
        }

        /// <summary>
        /// 获取文件对应的信息（无效时返回null）
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public ExportResultInfo GetConfigInfo(string fileName)
        {
            // Lookup is by user and module only, so the returned entry may belong to a newer file
            // name; callers that care compare FileName themselves.
            string moduleName = GetModuleNameFromFileOrPath(fileName, false);
            string userID = GetUserIDFromFileOrPath(fileName, false);
            if (!userReportTaskDic.ContainsKey(userID))
            {
                return null;
            }
            var userDic = userReportTaskDic[userID];
            if (!userDic.ContainsKey(moduleName))
            {
                return null;
            }
            var exportInfo = userDic[moduleName];
            return exportInfo;
        }

        /// <summary>
        /// 获取文件模块名
        /// </summary>
        /// <param name="fileNameOrPath"></param>
        /// <returns></returns>
        public string GetModuleNameFromFileOrPath(string fileNameOrPath, bool isPath = false)
        {
            string fileName = isPath ? Path.GetFileName(fileNameOrPath) : fileNameOrPath;
            // The module name is everything before the first "_20". For example,
            // "Sales_20x_u7.xls" gives "Sales", and "Sales.xls" gives an empty string.
            if (fileName.IndexOf("_20") == -1)
            {
                return string.Empty;
            }
            var moduleName = fileName.Substring(0, fileName.IndexOf("_20"));
            return moduleName;
        }

        /// <summary>
        /// 获取文件用户
        /// </summary>
        /// <param name="fileNameOrPath"></param>
        /// <param name="isPath"></param>
        /// <returns></returns>
        public string GetUserIDFromFileOrPath(string fileNameOrPath, bool isPath = false)
        {
            string fileName = isPath ? Path.GetFileName(fileNameOrPath) : fileNameOrPath;
            if (fileName.LastIndexOf('_') == -1)
            {
                return string.Empty;
            }
            // The user id is the text after the last underscore, with any ".xlsx" or ".xls"
            // removed. For example, "Sales_20x_u7.xlsx" gives "u7.xlsx", which becomes "u7".
            var UserID = fileName.Substring(fileName.LastIndexOf('_') + 1);
            UserID = UserID.IndexOf(".xlsx") != -1 ? UserID.Replace(".xlsx", "") : UserID;
            UserID = UserID.IndexOf(".xls") != -1 ? UserID.Replace(".xls", "") : UserID;
            return UserID;
        }

        #endregion

        #region "生成Excel部分"

        /// <summary>
        /// Exceptions from the delete and the template copy happen outside the try block and reach
        /// the caller. Everything from opening the workbook onward is logged instead. The method
        /// returns before the file is saved, because saving runs on a separate task.
        /// </summary>
        public void GenerateExcelUsingSXSSF<T>(Dictionary<int, object> mapping,Dictionary<string, string> dataMaster, List<ExcelColumn> columns,
          Dictionary<string, ExcelColumnFormatter> formatters, Dictionary<string, string> styles,
          string path, IDataReader dataReader,Dictionary<string,SumExpression> sumUpDic, List<ExcelColumn> r1 = null)
        {
            if (File.Exists(path))
            {
                File.Delete(path);
            }
            var fileName = System.IO.Path.GetFileName(path);
            // The template sits in a Template folder next to the output file. For example,
            // "dir\Sales_20x_u7.xlsx" uses "dir\Template\baseReport.xlsx", and an .xls output uses
            // "baseReport.xlt".
            string templetePath = string.Format("{0}\\Template\\baseReport.{1}"
                                , System.IO.Path.GetDirectoryName(path)
                                , System.IO.Path.GetExtension(path).Contains("xlsx") ? "xlsx" : "xlt");
            var opUserName = dataMaster.ContainsKey("OperName") ? dataMaster["OperName"] : "";
            File.Copy(templetePath, path);
            // Sum keys are lowercased so they match the lowercased schema column names read in the
            // data loop.
            bool NeedSumUp = sumUpDic != null && sumUpDic.Keys.Count > 0;
            SumExpressionCollect sumExHelper = new SumExpressionCollect(sumUpDic);
            var SumUpResultDic = new Dictionary<string, decimal>();
            if (NeedSumUp)
            {
                // When any sum entry has no expression, the dictionary keys themselves are summed.
                // When all entries carry expressions, the field names gathered by
                // SumExpressionCollect are summed instead.
                if (!IsSumUseExpression(sumUpDic))
                {
                    sumUpDic.Keys.ToList().ForEach(x => { SumUpResultDic.Add(x.ToLower(), 0); });
                }
                else
                { 
                    sumExHelper.MemberFiled.ForEach(x => { SumUpResultDic.Add(x.ToLower(), 0); });
                }
            }
            
            try
            {
                using (FileStream file = System.IO.File.OpenRead(path))
                {
                    IWorkbook workBook = null;
                    if (Path.GetExtension(path) == ".xlsx")
                    {
                       workBook = new NPOI.XSSF.UserModel.XSSFWorkbook(file);
                    }
                    else
                    {
                        workBook = new HSSFWorkbook(file);
                    }

                    ISheet sheet = workBook.GetSheetAt(0);

                    // Uses the Excel header and footer codes: &L and &R start the left and right
                    // sections, &'宋体' sets the font, &10 sets the size, and &B toggles bold. The
                    // current time and operator name are filled in.
                    string footString= string.Format("&L&'宋体'&10 &B打印时间:&B {0} &R&'宋体'&10 &B打印人:&B {1}", DateTime.Now.ToString(), opUserName);
                    var footer = sheet.Footer;
                    footer.Right = footString;
                    //填充表头
                    for (int rn = 0; rn <= sheet.LastRowNum; rn++)
                    {
                        IRow hRow = sheet.GetRow(rn);
                        if (null != hRow)
                        {
                            for (int cn = 0; cn < hRow.Cells.Count; cn++)
                            {
                                if (null != hRow.GetCell(cn) && dataMaster.ContainsKey(hRow.GetCell(cn).ToString()))
                                {
                                    hRow.GetCell(cn).SetCellValue(dataMaster[hRow.GetCell(cn).ToString()].ToString());
                                }
                            }
                        }
                    }

                    // Generated rows start right after the template's last row.
                    var toInsertRow = sheet.LastRowNum + 1;
                    sheet = workBook.GetSheetAt(0);

                    //列添加
                    if (columns != null && columns.Count > 0)
                    {
                        // Data cells and column widths follow orderIndex. The grouped first header
                        // row below walks the columns in the order they were passed in.
                        var orderColumns = columns.OrderBy(e => e.orderIndex).ToList();

                        if (r1 != null && r1.Count > 0)
                        {
                            #region "首行表头第一部分"
                            var firstRow = new List<ExcelColumn>();
                            // Builds the group header. A column with groupId -1 gets a blank
                            // single cell; otherwise the r1 entry for its group is added once, and
                            // the following columns it spans are skipped. For example, groupIds
                            // [-1,5,5,-1] with group 5 spanning 2 columns give blank, group 5,
                            // blank.
                            for (var i = 0; i < columns.Count; i++)
                            {
                                if (columns[i].groupId == -1)
                                {
                                    firstRow.Add(new ExcelColumn() { title = "", field = "", colspan = 1 });
                                    continue;
                                }
                                var sumCols = firstRow.Sum(e => e.colspan);
                                if (i >= sumCols)
                                {
                                    var include = r1.FirstOrDefault(e => e.groupId == columns[i].groupId);
                                    firstRow.Add(include);
                                }
                            }
                            var header_1 = sheet.CreateRow(toInsertRow);

                            int sum = 0;
                            for (int i = 0; i < firstRow.Count; i++)
                            {
                                var column = firstRow[i];
                                // sum is the next free column index. A span wider than one column
                                // is merged across its width. In the example above, the cells
                                // start at 0, 1 (merged with 2) and 3.
                                var cell = header_1.CreateCell(sum);
                                cell.SetCellValue(column.title);
                                if (firstRow[i].colspan > 1)
                                {
                                    ExcelHelper.SetCellRangeAddress(sheet, toInsertRow, toInsertRow,
                                            sum, sum + firstRow[i].colspan - 1);
                                    sum = sum + firstRow[i].colspan;
                                }
                                else
                                {
                                    sum++;
                                }
                            }
                            toInsertRow++;
                            #endregion
                        }
                        //首行表头
                        var header = sheet.CreateRow(toInsertRow);

                        for (int i = 0; i < orderColumns.Count; i++)
                        {
                            var column = orderColumns[i];
                            int width = 75;
                            if (column.width.HasValue)
                            {
                                width = column.width.Value;
                            }
                            // SetColumnWidth takes units of 1/256 of a character. A width of 75
                            // becomes 75*256*10/75 = 2560, which is 10 characters, and 150 gives
                            // 20 characters.
                            sheet.SetColumnWidth(i, width * 256 * 10 / 75);

                            var cell = header.CreateCell(i);
                            cell.SetCellValue(column.title);
                        }


                        var styleDic = CreateStyleDic(workBook, styles);
                        // Each schema row describes one reader column, and its first field is the
                        // column name used to find the matching property of T.
                        var dt= dataReader.GetSchemaTable();
                        //表格数据
                        var els = NeedSumUp ? SumUpResultDic.Keys.ToArray() : new string[0];
                        int after = 1;
                        int over = 0;
                        // Properties are matched to column names without regard to case. A DBNull
                        // or null value leaves the property at its default. The value is assigned
                        // as returned by the reader, so its type must fit the property.
                        var properties = new List<PropertyInfo>(typeof(T).GetProperties());
                        while (dataReader.Read())
                        {
                            T t = Activator.CreateInstance<T>();
                            for (int ct = 0; ct < dt.Rows.Count; ct++)
                            {
                                string colName=SIConverter.TryStr(dt.Rows[ct][0]).ToLower();
                                PropertyInfo PInfo = properties.Find((p) => { return p.Name.ToLower() == colName; });
                                if (PInfo != null && dataReader[ct]!=DBNull.Value && dataReader[ct]!=null)
                                {
                                    PInfo.SetValue(t, dataReader[ct], null);
                                }
                                //计算总和
                                if (NeedSumUp && els.Contains(colName))
                                {
                                    SumUpResultDic[colName] += SIConverter.TryDec(dataReader[ct]);
                                }
                            }
                            // after is the 1-based data row count. It becomes the row's rn value
                            // and its offset below the column header, so the first data row lands
                            // at toInsertRow + 1.
                            ModifyDataRowNo(t, after);
                            over = toInsertRow + after;
                            this.InsertOneRowIntoSheet(formatters, sheet, orderColumns, styleDic, t, over);
                            after++;

                            #region 集合拆开部分
                            // Mapping keys are row numbers. After a reader row, the entries with
                            // consecutive keys starting at the current count are inserted as extra
                            // rows, stopping at the first missing key, the first value that is not
                            // a T, or a key beyond mapping.Count. For example, {1:x, 2:a, 3:b}
                            // inserts a and b after the first reader row.
                            if (mapping != null && 0 < mapping.Count)
                            {
                                for (int i = after; i <= mapping.Count; i++)
                                {
                                    if (mapping.ContainsKey(i))
                                    {
                                        object maptmp = mapping[i];
                                        if (maptmp is T)
                                        {

                                            over = toInsertRow + after;
                                            // Extra rows are written with lastRow false, so they
                                            // use formatters just like reader rows.
                                            InsertOneRowIntoSheet<T>(formatters, sheet, orderColumns, styleDic, (T)maptmp, over, false);
                                            after++;
                                        }
                                        else
                                            break;
                                    }
                                    else
                                        break;
                                }
                            }
                            #endregion

                        }
                        #region 统计行
                        // The sum row is built from the collected totals; without any sums it is a
                        // T with default values. It takes the next row number.
                        var sumRow = CreateSum<T>(dt, SumUpResultDic, sumUpDic);
                        ModifyDataRowNo(sumRow, after);
                        for (int i = 0; i < 65535; i++)
                            InsertOneRowIntoSheet(formatters, sheet, orderColumns, styleDic, sumRow, toInsertRow + after, true);
                        #endregion
                        #region 尾行
                        dt = null;
                        // The reader is closed here after all rows are read. If an exception is
                        // thrown earlier, it is left to the caller.
                        if (!dataReader.IsClosed)
                        {
                            dataReader.Close();
                        }


                        #endregion

                    }
                    // If the user's entry for this module now names a different file, because a
                    // newer export replaced it, the workbook is dropped without saving. In that
                    // case the copied template stays at path.
                    var configInfo = this.GetConfigInfo(fileName);
                    if (configInfo == null || !configInfo.FileName.Equals(fileName))
                    {
                        workBook = null;
                        return;
                    }
                    configInfo.FileCreatedTime = DateTime.Now.Ticks;
                    configInfo.FileServerPath = path;
                    // Status is reset to 0 for the time the background save runs; SaveToExcel sets
                    // Finish when it is done.
                    configInfo.Status = 0;
                    // The read stream is closed before the save task starts, because SaveToExcel
                    // deletes and rewrites the same path.
                    file.Close();
                    Task.Run(() => { SaveToExcel(workBook, path); });

                }
            }
            catch (System.Exception ex)
            {
                Logger.Error(ex);
            }
        }

        /// <summary>
        /// 修改指定行的序号（t对象里面必须含有个long 类型的rn属性）
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="t"></param>
        /// <param name="no"></param>
        private void ModifyDataRowNo<T>(T t, long no)
        {
            // Only a property named exactly "rn" with type long is set; rows of other types are
            // left unchanged.
            var propertyNo = typeof(T).GetProperties().FirstOrDefault(p => p.Name == "rn" && p.PropertyType == typeof(long));
            if (null == propertyNo)
            {
                return;
            }
            propertyNo.SetValue(t, no, null);
        }

        /// <summary>
        /// 向工作表插入一行数据
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="formatters"></param>
        /// <param name="sheet"></param>
        /// <param name="orderColumns"></param>
        /// <param name="styleDic"></param>
        /// <param name="rowData"></param>
        /// <param name="toInsertRowNum">该行的序号（从1开始）</param>
        public void InsertOneRowIntoSheet<T>(Dictionary<string, ExcelColumnFormatter> formatters, ISheet sheet, List<ExcelColumn> orderColumns
                                         , Dictionary<string, ICellStyle> styleDic, T rowData, int toInsertRowNum, bool lastRow = false)
        {
            var row = sheet.CreateRow(toInsertRowNum);
            for (int j = 0; j < orderColumns.Count; j++)
            {
                var column = orderColumns[j];
                var cell = row.CreateCell(j);
                // GetDataCellValue returns a double, a DateTime, a string or null. Because of
                // dynamic, the SetCellValue overload is chosen at run time from that type, and a
                // null value leaves the cell empty.
                dynamic value = GetDataCellValue(column.field, rowData);
                if (value != null)
                {
                    dynamic sValue = value;
                    // Formatters are keyed by the column's formatter name. They are skipped for
                    // the sum row, so totals are written unformatted.
                    if (formatters.ContainsKey(column.formatter) && !lastRow)
                    {
                        ExcelColumnFormatter formatter = formatters[column.formatter];
                        if (formatter != null)
                        {
                            sValue = formatter(value, rowData);
                        }
                    }
                    cell.SetCellValue(sValue);
                }
                //设置样式
                if (styleDic.ContainsKey(column.formatter))
                {
                    var style = styleDic[column.formatter];
                    cell.CellStyle = style;
                }
                //设置对齐方式
                if (!string.IsNullOrEmpty(column.align))
                {
                    // The align text is compared without regard to case; any other non-empty value
                    // falls back to General.
                    if (column.align.ToLower() == "center")
                    {
                        cell.CellStyle.Alignment = HorizontalAlignment.Center;
                    }
                    else if (column.align.ToLower() == "left")
                    {
                        cell.CellStyle.Alignment = HorizontalAlignment.Left;
                    }
                    else if (column.align.ToLower() == "right")
                    {
                        cell.CellStyle.Alignment = HorizontalAlignment.Right;
                    }
                    else
                    {
                        cell.CellStyle.Alignment = HorizontalAlignment.General;
                    }
                }
                else
                {
                    cell.CellStyle.Alignment = HorizontalAlignment.General;
                }

            }
        }
        #endregion

        #region "操作文件部分"

        /// <summary>
        /// 保存文件到磁盘
        /// </summary>
        /// <param name="workBook"></param>
        /// <param name="path"></param>
        public void SaveToExcel(IWorkbook workBook, string path)
        {

            try
            {
                // The file is deleted first, because OpenWrite would otherwise keep any trailing
                // bytes of a longer old file.
                if (System.IO.File.Exists(path))
                {
                    System.IO.File.Delete(path);
                }
                using (System.IO.FileStream fs = System.IO.File.OpenWrite(path))
                {
                    workBook.Write(fs); //写入文件  
                }
                {
                    var filename = System.IO.Path.GetFileName(path);
                    var configInfo = GetConfigInfo(filename);
                    // Finish plus a new FileCreatedTime makes AutoCheckExportFinish report the
                    // file. It also starts the frequentTimeOut window in AddExportTask. Failures
                    // in this block, including a missing entry, are only logged.
                    configInfo.Status = (int)ExportTaskState.Finish;
                    configInfo.FileCreatedTime = DateTime.Now.Ticks;
                }
            }
            catch (Exception e)
            {
                Logger.Error(e);
            }
        }

        /// <summary>
        /// 写cookei帮助客户端删除文件
        /// </summary>
        /// <param name="fileName"></param>
        public void WriteCookie(string fileName)
        {
            var cookieName = finshExportCookieName;
            HttpCookie currentCookie = HttpContext.Current.Request.Cookies[cookieName];
            string moduleName = Instance.GetModuleNameFromFileOrPath(fileName, false);
            List<string> newCookieList = new List<string>();
            if (currentCookie != null && currentCookie.Value != null)
            {
                // Old entries that contain the module name anywhere in them are dropped, so each
                // module keeps one pending file. For example, "A_20x_u7.xls,B_20y_u7.xls" plus
                // "A_20z_u7.xlsx" becomes "B_20y_u7.xls,A_20z_u7.xlsx". An empty module name
                // matches every entry, which clears the list.
                var finishList = HttpUtility.UrlDecode(currentCookie.Value).Split(new char[] { ',' }, 
                                    StringSplitOptions.RemoveEmptyEntries).ToList();
                finishList.ForEach(x =>
                        {
                            if (x.IndexOf(moduleName) == -1)
                            {
                                newCookieList.Add(x);
                            }
                        });
            }
            newCookieList.Add(fileName);
            // An absent cookie leaves the list holding only the new file name.
            var cookieValue = string.Join(",", newCookieList);
            // The joined list is URL-encoded, and AutoCheckExportFinish decodes it before
            // splitting.
            HttpCookie httpCookie = new HttpCookie(cookieName, HttpUtility.UrlEncode(cookieValue));
            HttpContext.Current.Response.Cookies.Add(httpCookie);
        }

        /// <summary>
        /// 将异步查询的超时时间写入Cookie （毫秒）
        /// </summary>
        /// <param name="value"></param>
        public void AsyncExportWriteJQueryTimeOutCookie(int value)
        {
            var cookieName = JsQueryTimeOutCookieName;
            // The value is written as plain text, with no encoding and no expiry set here.
            HttpCookie httpCookie = new HttpCookie(cookieName, value.ToString());
            HttpContext.Current.Response.Cookies.Add(httpCookie);
        }

        /// <summary>
        /// 自动检查导出是否完成，如果完成则返回所有导出已经完成的文件编码
        /// </summary>
        /// <returns></returns>
        public string AutoCheckExportFinish()
        {
            var cookieName = finshExportCookieName;
            // Each reported path is prefixed with a comma, so two finished files give ",p1,p2",
            // and nothing finished gives an empty string.
            string fininsh = string.Empty;
            HttpCookie currentCookie = HttpContext.Current.Request.Cookies[cookieName];
            if (currentCookie == null || string.IsNullOrEmpty(currentCookie.Value))
            {
                return string.Empty;
            }
            var finishList = HttpUtility.UrlDecode(currentCookie.Value).Split(new char[] { ',' },
                                            StringSplitOptions.RemoveEmptyEntries).ToList();
            //需要过滤之前的cookie
            finishList.ForEach(x =>
            {
                ExportResultInfo configInfo = Instance.GetConfigInfo(x);
                // A file is reported only when it is the current operator's, still the registered
                // file and Finished. Older or replaced names in the cookie, and other users', are ignored.
                if (configInfo != null && configInfo.Status == (int)ExportTaskState.Finish
                    && configInfo.FileName.Equals(x) && GetUserIDFromFileOrPath(x) == PublicComponent.GlobalContext.Gvar.OperId)
                {
                    fininsh += ("," + configInfo.FileOutPutPath);
                    // Moving the task to Export means each finished file is reported only once. It
                    // also makes AddExportTask delete that file when the module is exported again.
                    configInfo.Status = (int)ExportTaskState.Export;
                }
            });
            return fininsh;
        }

        /// <summary>
        /// 删除一个文件
        /// </summary>
        /// <param name="exportInfo"></param>
        private void DeleteFile(ExportResultInfo exportInfo)
        {
            // Only FileServerPath is removed; when it is missing or the file no longer exists,
            // nothing happens.
            if (System.IO.File.Exists(exportInfo.FileServerPath))
            {
                System.IO.File.Delete(exportInfo.FileServerPath);
            }
        }

        #endregion

        #region "私有方法"

        /// <summary>
        /// Gives every cell of one column, from the first to the last row, the style, creating any
        /// missing cells. It also sets the column default so cells created later get the same
        /// style.
        /// </summary>
        protected void FillWholeColStyle(ISheet ws, int col, ICellStyle style)
        {
            int firstRow = ws.FirstRowNum;
            int lastRow = ws.LastRowNum;

            // GetCellRange creates missing rows and cells, so this call fills in the whole column
            // range on the sheet.
            var range = GetCellRange(ws, new CellRangeAddress(firstRow, lastRow, col, col));

            foreach (var c in range)
            {
                c.CellStyle = style;
            }

            ws.SetDefaultColumnStyle(col, style);
        }

        private object GetDataCellValue(string fieldName, object obj)
        {
            if (obj == null)
            {
                return null;
            }
            // GetProperty matches the name exactly and with case, unlike the data loop. A missing
            // property or a null object gives null, which leaves the cell empty.
            var property = obj.GetType().GetProperty(fieldName);
            if (property == null)
            {
                return null;
            }
            var pType = property.PropertyType;
            // Nullable<T> is unwrapped so that, for example, int? is converted as Int32 and not
            // sent to the string branch.
            if (pType.IsGenericType && pType.GetGenericTypeDefinition() == typeof(Nullable<>))
            {
                pType = pType.GetGenericArguments()[0];
            }
            var v = property.GetValue(obj);
            return ConvertToCellValue(v, pType);
        }

        /// <summary>
        /// 获取一个属性的值（兼容DataTable和实体对象）
        /// </summary>
        /// <param name="propertyName"></param>
        /// <param name="obj"></param>
        /// <returns></returns>
        private object GetPropertyValue(string propertyName, object obj)
        {
            if (obj == null)
            {
                return null;
            }
            // Same lookup and Nullable unwrapping as GetDataCellValue, but the value keeps its own
            // numeric type through ConvertObjectToDynamic.
            var property = obj.GetType().GetProperty(propertyName);
            if (property == null)
            {
                return null;
            }
            var pType = property.PropertyType;
            if (pType.IsGenericType && pType.GetGenericTypeDefinition() == typeof(Nullable<>))
            {
                pType = pType.GetGenericArguments()[0];
            }
            var v = property.GetValue(obj);
            return ConvertObjectToDynamic(v, pType);
        }

        protected object ConvertToCellValue(object v, Type pType)
        {
            // The switch uses the plain type name. Every numeric type becomes a double, because
            // that is the numeric type a cell stores.
            switch (pType.Name)
            {
                case "Byte":
                case "Int16":
                case "Int32":
                case "Int64":
                case "Decimal":
                case "Single":
                case "Double":
                    double dTemp = 0.0;
                    if (v != null)
                    {
                        // The text form is parsed back. For example, a decimal 12.50 becomes 12.5,
                        // and text that does not parse gives 0.
                        bool pb = double.TryParse(v.ToString(), out dTemp);
                        return dTemp;
                    }
                    break;
                case "DateTime":
                    DateTime dtTemp = DateTime.MinValue;
                    if (v != null)
                    {
                        bool pb = DateTime.TryParse(v.ToString(), out dtTemp);
                        // DateTime.MinValue counts as no date, so the cell stays empty.
                        if (dtTemp != DateTime.MinValue)
                        {
                            return dtTemp;
                        }
                    }
                    break;
                default:
                    if (v != null)
                    {
                        return v.ToString();
                    }
                    break;
            }
            return null;
        }

        protected object ConvertObjectToDynamic(object v, Type pType)
        {
            // Unwraps Nullable here too, because CreateSum passes the raw property type.
            if (pType.IsGenericType && pType.GetGenericTypeDefinition() == typeof(Nullable<>))
            {
                pType = pType.GetGenericArguments()[0];
            }
            switch (pType.Name)
            {
                case "Byte":
                case "Single":
                case "Double":
                    return SIConverter.TryDou(v);
                case "Int16":
                    Int16 i16Temp = 0;
                    if (v != null)
                    {
                        // Parsing goes through text, so a value with a fractional part does not
                        // fit an integer type. For example, a sum of 12.5 for an Int32 property
                        // gives 0, while 30 gives 30.
                        bool pb = Int16.TryParse(v.ToString(), out i16Temp);
                        return i16Temp;
                    }
                    break;
                case "Int32":
                    Int32 i32Temp = 0;
                    if (v != null)
                    {
                        bool pb = Int32.TryParse(v.ToString(), out i32Temp);
                        return i32Temp;
                    }
                    break;
                case "Int64":
                    Int64 i64Temp = 0;
                    if (v != null)
                    {
                        bool pb = Int64.TryParse(v.ToString(), out i64Temp);
                        return i64Temp;
                    }
                    break;
                case "Decimal":
                    return SIConverter.TryDec(v);
                case "DateTime":
                    DateTime dtTemp = DateTime.MinValue;
                    if (v != null)
                    {
                        bool pb = DateTime.TryParse(v.ToString(), out dtTemp);
                        if (dtTemp != DateTime.MinValue)
                        {
                            return dtTemp;
                        }
                    }
                    break;
                default:
                    if (v != null)
                    {
                        return v.ToString();
                    }
                    break;
            }
            return null;
        }

        /// <summary>
        /// Collects the rectangle row by row, left to right, creating any missing rows and cells.
        /// For example, rows 0 to 2 of one column give height 3, width 1 and three cells.
        /// </summary>
        protected ICellRange<ICell> GetCellRange(ISheet ws, CellRangeAddress range)
        {
            int firstRow = range.FirstRow;
            int firstColumn = range.FirstColumn;
            int lastRow = range.LastRow;
            int lastColumn = range.LastColumn;
            int height = lastRow - firstRow + 1;
            int width = lastColumn - firstColumn + 1;
            List<ICell> temp = new List<ICell>(height * width);
            for (int rowIn = firstRow; rowIn <= lastRow; rowIn++)
            {
                for (int colIn = firstColumn; colIn <= lastColumn; colIn++)
                {
                    IRow row = ws.GetRow(rowIn);
                    if (row == null)
                    {
                        row = ws.CreateRow(rowIn);
                    }

                    ICell cell = row.GetCell(colIn);
                    if (cell == null)
                    {
                        cell = row.CreateCell(colIn);
                    }

                    temp.Add(cell);
                }
            }

            return SSCellRange<ICell>.Create(firstRow, firstColumn, height, width, temp, typeof(HSSFCell));
        }


        /// <summary>
        /// Makes one style per key, with thin borders on all four sides. A non-empty value is used
        /// as the number format string, and an empty one keeps the default format.
        /// </summary>
        private static Dictionary<string, ICellStyle> CreateStyleDic(IWorkbook wk, Dictionary<string, string> styles)
        {
            var styleDic = new Dictionary<string, ICellStyle>();
            IDataFormat format = wk.CreateDataFormat();
            ICellStyle style = null;

            foreach (var o in styles)
            {
                style = wk.CreateCellStyle();
                if (!string.IsNullOrEmpty(styles[o.Key]))
                {
                    style.DataFormat = format.GetFormat(styles[o.Key]);
                }
                style.BorderLeft = BorderStyle.Thin;
                style.BorderRight = BorderStyle.Thin;
                style.BorderTop = BorderStyle.Thin;
                style.BorderBottom = BorderStyle.Thin;
                styleDic.Add(o.Key, style);
            }
            return styleDic;
        }

        /// <summary>
        /// Expression解析
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="exp"></param>
        /// <returns></returns>
        private decimal ExpressionLambdaToResult<T>(Expression exp)
        {
            return 0;
        }

        /// <summary>
        /// 是否是全部使用表达式计算合计
        /// </summary>
        /// <param name="sumUpDic"></param>
        /// <returns></returns>
        private bool IsSumUseExpression(Dictionary<string, SumExpression> sumUpDic)
        {
            // Returns true only when every entry has an expression; an empty dictionary also
            // returns true, because Any finds nothing.
            if (sumUpDic.Any(p => p.Value == null))
            {
                return false;
            }
            return true;
        }



        /// <summary>
        /// 创建合计行
        /// </summary>
        private T CreateSum<T>(DataTable dt, Dictionary<string, decimal> sumData, Dictionary<string, SumExpression> sumUpDic)
        {
            List<PropertyInfo> plist = new List<PropertyInfo>(typeof(T).GetProperties());
            T sum_DataRow = Activator.CreateInstance<T>();
            // Builds a new T from scratch on each call, copying the totals whose lowercased keys
            // match a schema column into the property of the same name.
            Action calculateFunc = () =>
            {
                sum_DataRow = Activator.CreateInstance<T>();
                for (int ct = 0; ct < dt.Rows.Count; ct++)
                {
                    string colName = SIConverter.TryStr(dt.Rows[ct][0]).ToLower();
                    if (sumData.ContainsKey(colName))
                    {
                        var PInfo = plist.Find((p) => { return p.Name.ToLower() == colName; });
                        if (PInfo != null)
                        {                            
                            PInfo.SetValue(sum_DataRow, ConvertObjectToDynamic(sumData[colName], PInfo.PropertyType), null);
                        }
                    }
                }
            };
            calculateFunc();
            // The expressions are evaluated against the first-pass row, and their results are
            // stored in sumData. The second pass then copies them into a fresh row. A result is
            // picked up only if its key is lowercase and equals a schema column name, because the
            // copy looks up lowercased column names.
            if (sumUpDic != null && IsSumUseExpression(sumUpDic))
            {
                foreach (var kv in sumUpDic)
                {
                    var result = kv.Value.ToSumResult<T>(sum_DataRow);
                    if (!sumData.ContainsKey(kv.Key))
                    {
                        sumData.Add(kv.Key, result);
                    }
                    else
                    {
                        sumData[kv.Key] = result;
                    }
                }
                calculateFunc();
            }    
            return sum_DataRow;
        }

    }

        #endregion
}
