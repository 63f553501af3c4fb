/*
 * Serves second-screen adverts, product pictures, cashier style and format-support settings, and
 * branch messages. The setting and message methods build queries and pass them to Pack in the
 * shared part of the class. The picture pack instead gathers files from the site's Photo folder
 * and zips them directly through ZipTo. GetFoldAll lists a folder's files as virtual paths.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using EVMETOR.ISHOP4.DAL;

namespace EVMETOR.ISHOP4.BLL
{
    /// <summary>
    /// 下载：双屏广告、商品图片、收款机样式与格式支持、站内信
    /// </summary>
    public partial class DownloadBll
    {
        /// <summary>
        /// 双屏广告（adver_content广告内容/素材名，com_no合作伙伴编号）
        /// </summary>
        public DataTable GetBFNameInfo(string adverType)
        {
            return DBHelper.GetData("SELECT adver_content, com_no FROM t_bd_adver_info WHERE adver_type = @type ORDER BY adver_id",
                DBHelper.Param("@type", adverType));
        }

        /// <summary>
        /// 门店的（及不分门店的）双屏广告
        /// </summary>
        public DataTable GetBFNameInfo(string adverType, string branchNo)
        {
            // The branch condition text can refer to @branch, so the parameter is passed here.
            // Ordering by adver_id keeps the advert order the same between calls.
            return DBHelper.GetData("SELECT adver_content, com_no FROM t_bd_adver_info WHERE adver_type = @type AND " + OfBranchOrAll + " ORDER BY adver_id",
                DBHelper.Param("@type", adverType), DBHelper.Param("@branch", branchNo));
        }

        /// <summary>
        /// 下载收款机样式配置压缩包
        /// </summary>
        public string GetSysBranchCashierStyle(string branchNo, string posId, bool isGetAll, string fileFold, DateTime minBkDateTime)
        {
            return Pack(fileFold, ZipName(branchNo, posId, "cashierstyle"), null,
                Rows("t_sys_branch_cashier_style", OfBranchOrAll, branchNo, Since(isGetAll, minBkDateTime)));
        }

        /// <summary>
        /// 下载格式支持记录表压缩包
        /// </summary>
        public string GetSysBranchFormatSupport(string branchNo, string posId, bool isGetAll, string fileFold, DateTime minBkDateTime)
        {
            return Pack(fileFold, ZipName(branchNo, posId, "formatsupport"), null,
                Rows("t_sys_branch_format_support", OfBranchOrAll, branchNo, Since(isGetAll, minBkDateTime)));
        }

        /// <summary>
        /// 下载发给门店的站内信压缩包；minFlowId为收款机已有的最大信件号
        /// </summary>
        public string GetMailMsgInfo(string branchNo, string posId, bool isGetAll, string fileFold, long minFlowId)
        {
            string sql = "SELECT m.msg_id, m.oper_id, m.msg_from, m.msg_subject, m.msg_detail, m.oper_date FROM t_sys_mailmsg_info m " +
                "JOIN t_sys_mailmsg_branch b ON b.msg_id = m.msg_id WHERE b.branch_no = @branch";
            var ps = new List<SqlParameter> { DBHelper.Param("@branch", branchNo) };
            // On an incremental download, only messages with an id above the largest one the
            // register already holds are sent. Ordering by msg_id puts the largest id in the last
            // row.
            if (!isGetAll)
            {
                sql += " AND m.msg_id > @flow";
                ps.Add(DBHelper.Param("@flow", minFlowId));
            }
            return Pack(fileFold, ZipName(branchNo, posId, "mailmsg"), null, Sql("t_sys_mailmsg_info", sql + " ORDER BY m.msg_id", ps.ToArray()));
        }

        /// <summary>
        /// 商品图片目录（站点的Photo，与下载目录webservice/zip同在站点根下）
        /// </summary>
        private static string PhotoFold(string fileFold)
        {
            // Two levels up from the download folder: for site\webservice\zip this is site\Photo.
            return Path.GetFullPath(Path.Combine(fileFold, "..", "..", "Photo"));
        }

        /// <summary>
        /// 图片压缩：把minFlowId(时间戳)之后改过的商品图片压成包
        /// </summary>
        public string GetDataPic(string fileFold, string branchNo, string posId, long minFlowId)
        {
            string photo = PhotoFold(fileFold);
            if (!Directory.Exists(photo))
            {
                return string.Empty;
            }
            // A stamp of 0 or less, or one that does not parse in the 17-digit stamp format, gives
            // null, and then every picture is taken.
            DateTime? from = TsToDate(minFlowId);
            // Only files directly in Photo are looked at, not subfolders. A file counts as changed
            // when its last write time is after the stamp.
            List<string> files = Directory.GetFiles(photo).Where(f => !from.HasValue || File.GetLastWriteTime(f) > from.Value).ToList();
            if (files.Count == 0)
            {
                return string.Empty;
            }
            // Pack is not used here, so the download folder the zip goes into is created here when
            // it does not exist yet.
            if (!Directory.Exists(fileFold))
            {
                Directory.CreateDirectory(fileFold);
            }
            return ZipTo(files, fileFold, ZipName(branchNo, posId, "pic"));
        }

        /// <summary>
        /// 获取目录下（含子目录）全部文件的虚拟路径，逗号分隔
        /// </summary>
        public string GetFoldAll(string fileFold, string virtualPath)
        {
            if (!Directory.Exists(fileFold))
            {
                return string.Empty;
            }
            // The trailing separator makes the Substring below drop the folder and its separator.
            // With fileFold site\img, file site\img\a\b.jpg and virtualPath /img/, the result is
            // /img/a/b.jpg. Ordinal sorting keeps the order independent of culture.
            string root = Path.GetFullPath(fileFold).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return string.Join(",", Directory.GetFiles(fileFold, "*", SearchOption.AllDirectories)
                .Select(f => virtualPath.TrimEnd('/') + "/" + Path.GetFullPath(f).Substring(root.Length).Replace(Path.DirectorySeparatorChar, '/'))
                .OrderBy(f => f, StringComparer.Ordinal));
        }
    }
}
