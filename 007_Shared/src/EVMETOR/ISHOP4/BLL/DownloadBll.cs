/*
 * Core of the register download: turns table queries into zipped XML packs and answers time-stamp
 * questions for incremental downloads. Stamps are modify_date values written as 17-digit text.
 * TsToDate reads them back, DateToTs writes them, and CheckTsTable limits stamp queries to the
 * tables in TsTables. Rows and Sql build Part queries. Pack runs them in a private work folder,
 * writes each as XML with schema, and hands the files to ZipTo, which returns the MD5 and pack
 * name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.IO;
using EVMETOR.ISHOP4.DAL;
using EVMETOR.ISHOP4.WEBSERVICE;
using JalviNo.CalteNo.Common;

namespace EVMETOR.ISHOP4.BLL
{
    /// <summary>
    /// 收款机下载：把门店要的资料按表写成XML（带架构，收款机读回DataSet），压成zip包放在下载目录，
    /// 返回包文件的MD5值+包名（收款机按包名取包、按MD5校验）；没有要下载的数据时返回空串。
    /// 时间戳(TS)取各表的modify_date，格式yyyyMMddHHmmssfff；增量下载取时间戳之后改过的行。
    /// </summary>
    public partial class DownloadBll
    {
        private const string TsFormat = "yyyyMMddHHmmssfff";

        /// <summary>
        /// 带时间戳(modify_date)的表，GetMaxTS/GetDataTransIniTs/IsCmData/GetAddDownDataNum只认这些表
        /// </summary>
        private static readonly HashSet<string> TsTables = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "t_bd_item_info", "t_bd_item_barcode", "t_bd_item_comb", "t_bd_item_element", "t_bd_item_match",
            "t_bd_item_kitchen_print", "t_bd_branch_price", "t_pm_promotion_plan", "t_rm_vip_info",
            "t_rm_vip_info_spec_mombaby", "t_rm_vip_plus_info", "t_rm_vip_plus_price", "t_rm_vip_setup",
            "t_rm_vip_savepay_set", "t_rm_service_fee", "t_rm_vip_spec_set", "t_rm_vip_birthday_plan_master",
            "t_rm_wxshop_award", "t_sys_branch_cashier_style", "t_sys_branch_format_support"
        };

        /// <summary>包中的一张表：表名（XML文件名）与取数SQL</summary>
        private sealed class Part
        {
            /// <summary>
            /// Becomes the DataTable name and the XML file name in the pack, so two parts of one
            /// pack need different names or one file overwrites the other.
            /// </summary>
            public string Name;
            public string Sql;
            public SqlParameter[] Params;
        }

        #region 时间戳

        /// <summary>时间戳转时间（含该毫秒之内）；空、0或不合格式时为null（不限）</summary>
        private static DateTime? TsToDate(string ts)
        {
            DateTime d;
            if (string.IsNullOrEmpty(ts) || !DateTime.TryParseExact(ts.Trim(), TsFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out d))
            {
                return null;
            }
            // Extends the stamp to the last tick of its millisecond: a stamp at .123 s becomes
            // .1239999 s. DateToTs drops everything below the millisecond. Without this, a row
            // stored at .1235 s would lie above its own stamp and be sent again by modify_date >
            // @since, and modify_date <= @until would miss it.
            return d.AddTicks(TimeSpan.TicksPerMillisecond - 1);
        }

        private static DateTime? TsToDate(long ts)
        {
            // Zero or a negative number means no bound. A positive number is read as the same
            // 17-digit text, and any other length fails to parse and also gives no bound.
            return ts <= 0 ? (DateTime?)null : TsToDate(ts.ToString(CultureInfo.InvariantCulture));
        }

        private static string DateToTs(object value)
        {
            // MAX over no rows comes back as DBNull, which becomes "0", a stamp that TsToDate
            // reads as no bound.
            return value is DateTime ? ((DateTime)value).ToString(TsFormat) : "0";
        }

        private static SqlParameter DateParam(string name, DateTime value)
        {
            // DateTime2 keeps the sub-millisecond ticks added by TsToDate. A DateTime parameter
            // would round them to SQL Server's 3 ms steps and shift the bound.
            return new SqlParameter(name, SqlDbType.DateTime2) { Value = value };
        }

        private static string CheckTsTable(string tableName)
        {
            // The name is trimmed and matched without regard to case. Only names in TsTables go on
            // to be concatenated into the SQL text; any other name throws ArgumentException.
            string table = (tableName ?? string.Empty).Trim();
            if (!TsTables.Contains(table))
            {
                throw new ArgumentException("表[" + tableName + "]没有时间戳，不能增量下载");
            }
            return table;
        }

        /// <summary>
        /// 获取基础表的最后时间戳
        /// </summary>
        public string GetMaxTS(string tableName)
        {
            return DateToTs(DBHelper.ExecuteScalar("SELECT MAX(modify_date) FROM " + CheckTsTable(tableName)));
        }

        /// <summary>
        /// 获取基础数据最大时间戳：oldTS之后改过的行的最大时间戳（本次增量下载的目标时间戳）；没有改动时仍为oldTS
        /// </summary>
        public string GetDataTransIniTs(string oldTS, string tableName)
        {
            DateTime? from = TsToDate(oldTS);
            string sql = "SELECT MAX(modify_date) FROM " + CheckTsTable(tableName);
            object max = from.HasValue ? DBHelper.ExecuteScalar(sql + " WHERE modify_date > @since", DateParam("@since", from.Value)) : DBHelper.ExecuteScalar(sql);
            // With no newer rows, MAX is DBNull and oldTS comes back unchanged, or "0" when it was
            // empty.
            return max is DateTime ? DateToTs(max) : (string.IsNullOrEmpty(oldTS) ? "0" : oldTS);
        }

        private static long CountChanged(string table, DateTime? from)
        {
            // Counts across the whole table with no branch filter, even for tables whose packs are
            // filtered by branch.
            string sql = "SELECT COUNT(*) FROM " + CheckTsTable(table);
            object n = from.HasValue ? DBHelper.ExecuteScalar(sql + " WHERE modify_date > @since", DateParam("@since", from.Value)) : DBHelper.ExecuteScalar(sql);
            return Convert.ToInt64(n);
        }

        /// <summary>
        /// 判断有无要下载的数据：表中minFlowId(时间戳)之后有改过的行
        /// </summary>
        public bool IsCmData(string branchNo, string posId, string tableName, long minFlowId)
        {
            return CountChanged(tableName, TsToDate(minFlowId)) > 0;
        }

        /// <summary>
        /// 多店追加下载：各表断点之后的增量数据总条数；断点每项为"表名,时间戳"
        /// </summary>
        public long GetAddDownDataNum(string branchNo, string posId, ArrayList arrBreakPoint)
        {
            long num = 0;
            foreach (object item in arrBreakPoint ?? new ArrayList())
            {
                // Each item is "table,stamp". An item without a comma counts the whole table, and
                // a table outside TsTables throws out of the whole sum.
                string[] pair = Convert.ToString(item).Split(',');
                num += CountChanged(pair[0], TsToDate(pair.Length > 1 ? pair[1] : string.Empty));
            }
            return num;
        }

        #endregion

        #region 打包

        /// <summary>表的行：where为门店等条件（可用@branch），from/to为时间戳区间（null不限）</summary>
        private static Part Rows(string table, string where, string branchNo, DateTime? from, DateTime? to = null)
        {
            // WHERE 1 = 1 lets every later condition be appended with AND, whether or not a where
            // text was given.
            string sql = "SELECT * FROM " + table + " WHERE 1 = 1" + (string.IsNullOrEmpty(where) ? string.Empty : " AND " + where);
            var ps = new List<SqlParameter>();
            // The branch parameter is added only when the condition text uses it.
            if (sql.Contains("@branch"))
            {
                ps.Add(DBHelper.Param("@branch", branchNo));
            }
            if (from.HasValue)
            {
                sql += " AND modify_date > @since";
                ps.Add(DateParam("@since", from.Value));
            }
            if (to.HasValue)
            {
                sql += " AND modify_date <= @until";
                ps.Add(DateParam("@until", to.Value));
            }
            return new Part { Name = table, Sql = sql, Params = ps.ToArray() };
        }

        private static Part Sql(string name, string sql, params SqlParameter[] ps)
        {
            return new Part { Name = name, Sql = sql, Params = ps };
        }

        private static string ZipName(string branchNo, string posId, string kind)
        {
            return branchNo + "_" + posId + "_" + kind + ".zip";
        }

        /// <summary>
        /// 删除收款机已取走的旧包，取各表写成XML压成zipName；返回包的MD5值+包名，没有数据时为空串
        /// </summary>
        private static string Pack(string fileFold, string zipName, string deleteZipFileName, params Part[] parts)
        {
            if (!Directory.Exists(fileFold))
            {
                Directory.CreateDirectory(fileFold);
            }
            if (!string.IsNullOrEmpty(deleteZipFileName))
            {
                // Path.GetFileName keeps only the file name, so only a file inside fileFold can be
                // removed this way.
                string old = Path.Combine(fileFold, Path.GetFileName(deleteZipFileName.Trim()));
                if (File.Exists(old))
                {
                    File.Delete(old);
                }
            }
            // Each call writes its XML files into its own GUID-named folder, so concurrent calls
            // do not overwrite each other's files.
            string work = Path.Combine(fileFold, Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(work);
            try
            {
                var files = new List<string>();
                int rows = 0;
                foreach (Part part in parts)
                {
                    DataTable dt = DBHelper.GetData(part.Sql, part.Params);
                    dt.TableName = part.Name;
                    rows += dt.Rows.Count;
                    string file = Path.Combine(work, part.Name + ".xml");
                    // WriteSchema puts the column types into the file, so the table can be read
                    // back into a DataSet with its types.
                    dt.WriteXml(file, XmlWriteMode.WriteSchema);
                    files.Add(file);
                }
                // Empty tables are still written when other parts have rows. When every part is
                // empty, no zip is made and the caller gets an empty string.
                if (rows == 0)
                {
                    return string.Empty;
                }
                return ZipTo(files, fileFold, zipName);
            }
            finally
            {
                // Runs on every exit, including the empty result and exceptions.
                Directory.Delete(work, true);
            }
        }

        private static string ZipTo(List<string> files, string fileFold, string zipName)
        {
            string zip = Path.Combine(fileFold, zipName);
            if (!ZipClass.ZipFiles(files, zip, null))
            {
                throw new IOException("生成下载包[" + zipName + "]失败");
            }
            // The MD5 text from FileOper.GetFileMD5 is followed directly by the pack name, with no
            // separator between them.
            return FileOper.GetFileMD5(zip) + zipName;
        }

        #endregion

        #region 校验值、商品修改标志

        /// <summary>
        /// 获取门店下载数据的校验值
        /// </summary>
        public t_sys_chk_value GetCheckValue(string branchNo)
        {
            // Item, barcode and member counts cover whole tables, while the price count is for
            // this branch only. item_ts is "0" when no item has a modify_date.
            return new t_sys_chk_value
            {
                branch_no = branchNo,
                item_num = Convert.ToInt32(DBHelper.ExecuteScalar("SELECT COUNT(*) FROM t_bd_item_info")),
                barcode_num = Convert.ToInt32(DBHelper.ExecuteScalar("SELECT COUNT(*) FROM t_bd_item_barcode")),
                price_num = Convert.ToInt32(DBHelper.ExecuteScalar("SELECT COUNT(*) FROM t_bd_branch_price WHERE branch_no = @branch", DBHelper.Param("@branch", branchNo))),
                vip_num = Convert.ToInt32(DBHelper.ExecuteScalar("SELECT COUNT(*) FROM t_rm_vip_info")),
                item_ts = GetMaxTS("t_bd_item_info")
            };
        }

        /// <summary>
        /// 更新商品信息修改标志：没有修改时间的商品记上当前时间，下次增量下载带上它们
        /// </summary>
        public bool UpdateItemFlag()
        {
            // Rows with a NULL modify_date never match modify_date > @since, so incremental
            // downloads skip them. Stamping them with the current time puts them after every
            // earlier stamp. The result is always true.
            DBHelper.ExecuteNonQuery("UPDATE t_bd_item_info SET modify_date = GETDATE() WHERE modify_date IS NULL");
            return true;
        }

        #endregion
    }
}
