/*
 * Serves point-of-sale clients that pull master data over HTTP POST. Each action forwards its
 * arguments to the inherited downloadBll object and returns that object's result, usually a string
 * held as a file name for data written under the ~/webservice/zip folder. Most actions take one of
 * three shapes. The first passes trimmed branch and POS ids, an isGetAll flag and a minFlowId
 * parsed to long. The second does the same but parses a minBkDateTime string through
 * ParseDateTime. The third forwards untrimmed oldTS, targetTS and deleteZipFileName strings. A few
 * actions instead return an MD5-prefixed key for a file on disk, guarded by IsUnderDirectory, or
 * join advertisement rows into an ampersand-separated string.
 */
using EVMETOR.Common;
using EVMETOR.ISHOP4.BLL;
using EVMETOR.ISHOP4.MODEL;
using EVMETOR.ISHOP4.MODEL.Report;
using EVMETOR.ISHOP4.WEBSERVICE;
using JalviNo.CalteNo.Application.Core;
using JalviNo.CalteNo.WebApi.Common;
using JalviNo.CalteNo.WebApi.Common.Filters.Pos;
using JalviNo.CalteNo.WebApi.Common.ZipHelper;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Web;
using System.Web.Http;
using zlib.net;

namespace JalviNo.CalteNo.WebApi.Rtm
{
    /// <summary>
    /// The class declares no fields, so downloadBll, MapPath, ParseDateTime and GetPostData all
    /// come from POSControllerBase or a type above it. Each action reads only its own parameters
    /// and these inherited members.
    /// </summary>
    public class DownLoadController : POSControllerBase
    {
        /// <summary>
        /// Returns the BLL's t_sys_chk_value for the branch as it comes back. The branch number is
        /// not trimmed here, unlike in the flow-id actions. This action, UpdateItemFlag and
        /// GetZipPosInfo carry no Trace attribute.
        /// </summary>
        [HttpPost]
        public t_sys_chk_value GetCheckValue(string branchNo)
        {
            return downloadBll.GetCheckValue(branchNo);
        }

        /// <summary>
        /// Takes no input from the request and returns the BLL's bool unchanged.
        /// </summary>
        [HttpPost]
        public bool UpdateItemFlag() {
            return downloadBll.UpdateItemFlag();
        }

        /// <summary>
        /// Sets the pattern that most GetZip actions repeat. It parses the flow id, resolves the
        /// zip folder, then lets the BLL write the data and return the name it chose. Control
        /// returns only after the BLL call finishes, so the name is complete when the client
        /// receives it.
        /// </summary>
        [HttpPost]
        public string GetZipPosInfo(string branchNo, string posId, bool isGetAll, string minFlowId)
        {
            // The parse runs before any folder or BLL work. A null value throws
            // ArgumentNullException, "abc" throws FormatException and "9223372036854775808" throws
            // OverflowException, so a bad flow id never reaches the BLL.
            long minDwFlowId = long.Parse(minFlowId);
            string fileDir = MapPath("~/webservice/zip");

            // Directory.CreateDirectory also creates any missing parent folders. After this check
            // the BLL is always handed a folder that exists.
            if (!Directory.Exists(fileDir))
            {
                Directory.CreateDirectory(fileDir);
            }

            // Trimming turns " 001 " into "001" before the lookup. A null branchNo or posId throws
            // NullReferenceException here, before the BLL runs.
            string fileName = downloadBll.GetPosInfo(branchNo.Trim(), posId.Trim(), isGetAll, fileDir, minDwFlowId);
            return fileName;
        }

        /// <summary>
        /// Follows the same steps as GetZipPosInfo and differs only in the BLL method it calls and
        /// in carrying the Trace attribute.
        /// </summary>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.Download)]
        public string GetZipCashierInfo(string branchNo, string posId, bool isGetAll, string minFlowId)
        {
            long minDwFlowId = long.Parse(minFlowId);
            string fileDir = MapPath("~/webservice/zip");

            if (!Directory.Exists(fileDir))
            {
                Directory.CreateDirectory(fileDir);
            }

            string fileName = downloadBll.GetCashierInfo(branchNo.Trim(), posId.Trim(), isGetAll, fileDir, minDwFlowId);
            return fileName;
        }

        [HttpPost]
        [Trace(TraceLevel = TraceLevel.Download)]
        public string GetZipBranchInfo(string branchNo, string posId, bool isGetAll, string minFlowId)
        {
            long minDwFlowId = long.Parse(minFlowId);
            string fileDir = MapPath("~/webservice/zip");

            if (!Directory.Exists(fileDir))
            {
                Directory.CreateDirectory(fileDir);
            }

            string fileName = downloadBll.GetBranchInfo(branchNo.Trim(), posId.Trim(), isGetAll, fileDir, minDwFlowId);
            return fileName;
        }

        /// <summary>
        /// Unlike the three actions above, this one does not create the zip folder. The BLL
        /// receives the mapped path whether or not the folder exists yet. The same holds for every
        /// later action except GetZipItemBarCode.
        /// </summary>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.Download)]
        public string GetZipSysParam(string branchNo, string posId, bool isGetAll, string minFlowId)
        {
            long minDwFlowId = long.Parse(minFlowId);
            string fileDir = MapPath("~/webservice/zip");

            string fileName = downloadBll.GetSysParam(branchNo.Trim(), posId.Trim(), isGetAll, fileDir, minDwFlowId);
            return fileName;
        }

        [HttpPost]
        [Trace(TraceLevel = TraceLevel.Download)]
        public string GetZipBaseCode(string branchNo, string posId, bool isGetAll, string minFlowId)
        {
            long minDwFlowId = long.Parse(minFlowId);
            string fileDir = MapPath("~/webservice/zip");

            string fileName = downloadBll.GetBaseCode(branchNo.Trim(), posId.Trim(), isGetAll, fileDir, minDwFlowId);
            return fileName;
        }

        [HttpPost]
        [Trace(TraceLevel = TraceLevel.Download)]
        public string GetZipItemCls(string branchNo, string posId, bool isGetAll, string minFlowId)
        {
            long minDwFlowId = long.Parse(minFlowId);
            string fileDir = MapPath("~/webservice/zip");

            string fileName = downloadBll.GetItemCls(branchNo.Trim(), posId.Trim(), isGetAll, fileDir, minDwFlowId);
            return fileName;
        }

        [HttpPost]
        [Trace(TraceLevel = TraceLevel.Download)]
        public string GetZipItemInfo(string branchNo, string posId, bool isGetAll, string minFlowId)
        {
            long minDwFlowId = long.Parse(minFlowId);
            string fileDir = MapPath("~/webservice/zip");

            string fileName = downloadBll.GetItemInfo(branchNo.Trim(), posId.Trim(), isGetAll, fileDir, minDwFlowId);
            return fileName;
        }

        /// <summary>
        /// Starts the timestamp shape. oldTS, targetTS and deleteZipFileName are forwarded exactly
        /// as received, with no parsing or trimming, so any checking of their format is left to the
        /// BLL.
        /// </summary>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.Download)]
        public string GetOper_Data_Grant(string branchNo, string posId, string oldTS, string targetTS, string deleteZipFileName)
        {
            string fileDir = MapPath("~/webservice/zip");

            string filePath = downloadBll.GetOper_Data_Grant(branchNo, posId, oldTS, targetTS, fileDir, deleteZipFileName);
            return filePath;
        }

        [HttpPost]
        [Trace(TraceLevel = TraceLevel.Download)]
        public string GetCM_Data_New(string branchNo, string posId, string oldTS, string targetTS, string deleteZipFileName)
        {
            string fileDir = MapPath("~/webservice/zip");

            string filePath = downloadBll.GetCM_Data_New(branchNo, posId, oldTS, targetTS, fileDir, deleteZipFileName);
            return filePath;
        }

        [HttpPost]
        [Trace(TraceLevel = TraceLevel.Download)]
        public string GetZipItemMatchInfo(string branchNo, string posId, bool isGetAll, string minFlowId)
        {
            long minDwFlowId = long.Parse(minFlowId);
            string fileDir = MapPath("~/webservice/zip");

            string fileName = downloadBll.GetItemMatchInfo(branchNo.Trim(), posId.Trim(), isGetAll, fileDir, minDwFlowId);
            return fileName;
        }

        [HttpPost]
        [Trace(TraceLevel = TraceLevel.Download)]
        public string GetZipVipInfo_New(string branchNo, string posId, string oldTS, string targetTS, string deleteZipFileName)
        {
            string fileDir = MapPath("~/webservice/zip");
            string fileName = downloadBll.GetVipInfo_New(branchNo, posId, oldTS, targetTS, fileDir, deleteZipFileName);
            return fileName;
        }

        [HttpPost]
        [Trace(TraceLevel = TraceLevel.Download)]
        public string GetVipInfoSpecMombaby_New(string branchNo, string posId, string oldTS, string targetTS, string deleteZipFileName)
        {
            string fileDir = MapPath("~/webservice/zip");
            string fileName = downloadBll.GetVipInfoSpecMombaby_New(branchNo, posId, oldTS, targetTS, fileDir, deleteZipFileName);
            return fileName;
        }

        /// <summary>
        /// Passes the table name straight to the BLL and returns its string result without change.
        /// </summary>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.Download)]
        public string GetMaxTS(string tableName)
        {
            return downloadBll.GetMaxTS(tableName);
        }

        /// <summary>
        /// Timestamp counterpart of GetZipItemInfo. The explicit "this." prefixes reach the same
        /// inherited members as the unprefixed calls elsewhere.
        /// </summary>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.Download)]
        public string GetZipItemInfo_New(string branchNo, string posId, string oldTS, string targetTS, string deleteZipFileName)
        {
            string fileDir = this.MapPath("~/webservice/zip");

            string fileName = this.downloadBll.GetItemInfo_New(branchNo, posId, oldTS, targetTS, fileDir, deleteZipFileName);
            return fileName;
        }

        /// <summary>
        /// The only flow-id action that returns a bool. It parses minFlowId the same way, with the
        /// same exceptions, but passes branchNo and posId untrimmed.
        /// </summary>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.Download)]
        public bool IsCmData(string branchNo, string posId, string tableName, string minFlowId)
        {
            long minDwFlowId = long.Parse(minFlowId);
            return downloadBll.IsCmData(branchNo, posId, tableName, minDwFlowId);
        }

        /// <summary>
        /// Forwards the old timestamp and table name and returns whatever string the BLL derives
        /// from them.
        /// </summary>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.Download)]
        public string GetDataTransIniTs(string oldTS, string tableName)
        {
            return downloadBll.GetDataTransIniTs(oldTS, tableName);
        }

        /// <summary>
        /// Same flow-id steps as the other GetZip actions, though the BLL method here keeps the
        /// GetZip prefix in its own name.
        /// </summary>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.Download)]
        public string GetZipItemKitchenPrintInfo(string branchNo, string posId, bool isGetAll, string minFlowId)
        {
            long minDwFlowId = long.Parse(minFlowId);
            string fileDir = MapPath("~/webservice/zip");

            string fileName = downloadBll.GetZipItemKitchenPrintInfo(branchNo.Trim(), posId.Trim(), isGetAll, fileDir, minDwFlowId);
            return fileName;
        }

        /// <summary>
        /// The fourth and last action that creates the zip folder before calling the BLL.
        /// </summary>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.Download)]
        public string GetZipItemBarCode(string branchNo, string posId, bool isGetAll, string minFlowId)
        {
            long minDwFlowId = long.Parse(minFlowId);
            string fileDir = MapPath("~/webservice/zip");

            if (!Directory.Exists(fileDir))
            {
                Directory.CreateDirectory(fileDir);
            }

            string fileName = downloadBll.GetItemBarCode(branchNo.Trim(), posId.Trim(), isGetAll, fileDir, minDwFlowId);
            return fileName;
        }

        [HttpPost]
        [Trace(TraceLevel = TraceLevel.Download)]
        public string GetZipItemComb(string branchNo, string posId, bool isGetAll, string minFlowId)
        {
            long minDwFlowId = long.Parse(minFlowId);
            string fileDir = MapPath("~/webservice/zip");

            string fileName = downloadBll.GetItemComb(branchNo.Trim(), posId.Trim(), isGetAll, fileDir, minDwFlowId);
            return fileName;
        }

        [HttpPost]
        [Trace(TraceLevel = TraceLevel.Download)]
        public string GetZipItemElement(string branchNo, string posId, bool isGetAll, string minFlowId)
        {
            long minDwFlowId = long.Parse(minFlowId);
            string fileDir = MapPath("~/webservice/zip");

            string fileName = downloadBll.GetItemElement(branchNo.Trim(), posId.Trim(), isGetAll, fileDir, minDwFlowId);
            return fileName;
        }

        /// <summary>
        /// Starts the date-time shape. minBkDateTime goes through the inherited ParseDateTime, and
        /// the resulting DateTime is kept in a local named minDwFlowId. It is passed to
        /// GetBranchPriceSqlLite where the flow-id actions pass a long.
        /// </summary>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.Download)]
        public string GetZipBranchPrice(string branchNo, string posId, bool isGetAll, string minBkDateTime)
        {
            DateTime minDwFlowId = ParseDateTime(minBkDateTime);
            string fileDir = MapPath("~/webservice/zip");

            string fileName = downloadBll.GetBranchPriceSqlLite(branchNo.Trim(), posId.Trim(), isGetAll, fileDir, minDwFlowId);
            return fileName;
        }

        [HttpPost]
        [Trace(TraceLevel = TraceLevel.Download)]
        public string GetZipVipBirthdayPlan(string branchNo, string posId, bool isGetAll, string minBkDateTime)
        {
            DateTime minDwFlowId = ParseDateTime(minBkDateTime);
            string fileDir = MapPath("~/webservice/zip");

            string fileName = downloadBll.GetVipBirthdayPlanMasterAndDetails(branchNo.Trim(), posId.Trim(), isGetAll, fileDir, minDwFlowId);
            return fileName;
        }

        [HttpPost]
        [Trace(TraceLevel = TraceLevel.Download)]
        public string GetZipVipSpecPrice(string branchNo, string posId, bool isGetAll, string minBkDateTime)
        {
            DateTime minDwFlowId = ParseDateTime(minBkDateTime);
            string fileDir = MapPath("~/webservice/zip");

            string fileName = downloadBll.GetVipSpecPriceMasterAndDetails(branchNo.Trim(), posId.Trim(), isGetAll, fileDir, minDwFlowId);
            return fileName;
        }

        /// <summary>
        /// Lacks the GetZip prefix in its name but takes the flow-id shape: it parses, resolves the
        /// folder, trims the ids and calls the BLL.
        /// </summary>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.Download)]
        public string GetBarcodeStock(string branchNo, string posId, bool isGetAll, string minFlowId)
        {
            long minDwFlowId = long.Parse(minFlowId);
            string fileDir = MapPath("~/webservice/zip");

            string fileName = downloadBll.GetBarcodeStock(branchNo.Trim(), posId.Trim(), isGetAll, fileDir, minDwFlowId);
            return fileName;
        }

        [HttpPost]
        [Trace(TraceLevel = TraceLevel.Download)]
        public string GetZipPayMentInfo(string branchNo, string posId, bool isGetAll, string minFlowId)
        {
            long minDwFlowId = long.Parse(minFlowId);
            string fileDir = MapPath("~/webservice/zip");

            string fileName = downloadBll.GetPayMentInfo(branchNo.Trim(), posId.Trim(), isGetAll, fileDir, minDwFlowId);
            return fileName;
        }

        [HttpPost]
        [Trace(TraceLevel = TraceLevel.Download)]
        public string GetZipPromotionInfo(string branchNo, string posId, bool isGetAll, string minFlowId)
        {
            long minDwFlowId = long.Parse(minFlowId);
            string fileDir = MapPath("~/webservice/zip");

            string fileName = downloadBll.GetZipPromotionInfo(branchNo.Trim(), posId.Trim(), isGetAll, fileDir, minDwFlowId);
            return fileName;
        }

        /// <summary>
        /// Mixes two shapes. The ids are trimmed and isGetAll is passed as in the flow-id actions,
        /// while minTS and maxTS are forwarded as raw strings together with deleteZipFileName.
        /// </summary>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.Download)]
        public string GetZipPromotionInfo_New(string branchNo, string posId, bool isGetAll, string minTS, string maxTS, string deleteZipFileName)
        {
            string fileDir = MapPath("~/webservice/zip");

            string fileName = downloadBll.GetZipPromotionInfo_New(branchNo.Trim(), posId.Trim(), isGetAll, minTS, maxTS, fileDir, deleteZipFileName);
            return fileName;
        }

        [HttpPost]
        [Trace(TraceLevel = TraceLevel.Download)]
        public string GetZipVipTypeInfo(string branchNo, string posId, bool isGetAll, string minFlowId)
        {
            long minDwFlowId = long.Parse(minFlowId);
            string fileDir = MapPath("~/webservice/zip");

            string fileName = downloadBll.GetVipTypeInfo(branchNo.Trim(), posId.Trim(), isGetAll, fileDir, minDwFlowId);
            return fileName;
        }

        [HttpPost]
        [Trace(TraceLevel = TraceLevel.Download)]
        public string GetZipVipInfo(string branchNo, string posId, bool isGetAll, string minFlowId)
        {
            long minDwFlowId = long.Parse(minFlowId);
            string fileDir = MapPath("~/webservice/zip");

            string fileName = downloadBll.GetVipInfo(branchNo.Trim(), posId.Trim(), isGetAll, fileDir, minDwFlowId);
            return fileName;
        }

        [HttpPost]
        [Trace(TraceLevel = TraceLevel.Download)]
        public string GetZipMailMsgInfo(string branchNo, string posId, bool isGetAll, string minFlowId)
        {
            long minDwFlowId = long.Parse(minFlowId);
            string fileDir = MapPath("~/webservice/zip");

            string fileName = downloadBll.GetMailMsgInfo(branchNo.Trim(), posId.Trim(), isGetAll, fileDir, minDwFlowId);
            return fileName;
        }

        /// <summary>
        /// Takes no isGetAll flag, passes the folder as the first argument and forwards the ids
        /// untrimmed. Only minFlowId is parsed.
        /// </summary>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.Download)]
        public string GetDataPic(string branchNo, string posId, string minFlowId)
        {
            long minDwFlowId = long.Parse(minFlowId);
            string fileDir = MapPath("~/webservice/zip");

            string fileName = downloadBll.GetDataPic(fileDir, branchNo, posId, minDwFlowId);
            return fileName;
        }

        /// <summary>
        /// Hands the BLL both the physical path of ~/Photo and its virtual form, so the result can
        /// refer to files either way. Nothing from the request is used.
        /// </summary>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.Download)]
        public string GetFileListByPic()
        {
            string fileDir = MapPath("~/Photo");

            string fileName = downloadBll.GetFoldAll(fileDir, "~/Photo");
            return fileName;
        }

        /// <summary>
        /// Forwards to the BLL method spelled GetVipPlusIno, which is the method this action
        /// depends on.
        /// </summary>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.Download)]
        public string GetZipVipPlusInfo(string branchNo, string posId, string oldTS, string targetTS, string deleteZipFileName)
        {
            string fileDir = MapPath("~/webservice/zip");

            string fileName = downloadBll.GetVipPlusIno(branchNo, posId, oldTS, targetTS, fileDir, deleteZipFileName);
            return fileName;
        }

        /// <summary>
        /// The price download forwards to GetVipPlusItemInfo with the same timestamp arguments as
        /// GetZipVipPlusInfo.
        /// </summary>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.Download)]
        public string GetZipVipPlusPrice(string branchNo, string posId, string oldTS, string targetTS, string deleteZipFileName)
        {
            string fileDir = MapPath("~/webservice/zip");

            string fileName = downloadBll.GetVipPlusItemInfo(branchNo, posId, oldTS, targetTS, fileDir, deleteZipFileName);
            return fileName;
        }

        [HttpPost]
        [Trace(TraceLevel = TraceLevel.Download)]
        public string GetZipVipSetup(string branchNo, string posId, string oldTS, string targetTS, string deleteZipFileName)
        {
            string fileDir = MapPath("~/webservice/zip");

            string fileName = downloadBll.GetVipSetup(branchNo, posId, oldTS, targetTS, fileDir, deleteZipFileName);
            return fileName;
        }


        /// <summary>
        /// The data names come from the request body through GetPostData, while the branch and POS
        /// ids come from the action parameters. The BLL receives all three and returns a count as a
        /// long.
        /// </summary>
        [HttpPost]
        public long GetAddDownDataNum(string branchNo, string posId)
        {
            ArrayList dataNameList = GetPostData<ArrayList>();
            // The zero is always overwritten by the BLL result. It is not a fallback.
            long dataCnt = 0;

            dataCnt = downloadBll.GetAddDownDataNum(branchNo, posId, dataNameList);
            return dataCnt;
        }

        /// <summary>
        /// Reports whether automatic data download is switched on. The answer comes from a system
        /// setting, not from any branch or POS argument.
        /// </summary>
        [HttpPost]
        public bool AutoDownDataYesOrNo()
        {
            bool status = false;

            // The comparison is exact and case-sensitive. Only the value "1" yields true, so "1 ",
            // "true" or the "0" passed as the fallback all yield false.
            status = "1".Equals(CommonBLL.GetSystemValue("Mt_CreateDB", "0"));
            return status;
        }

		/// <summary>
		/// Returns a key for the branch's pre-built item archive, or an empty string when that
		/// archive cannot be used.
		/// </summary>
		[HttpPost]
		public string GetMonDataZipInfo(string branchNo)
		{
			string fileName = "";
			string md5 = "";
			// The branch number is concatenated into the path. A value such as "../x" could point
			// outside the zip folder, so the next check compares the resolved path against the
			// folder.
			string filePath = MapPath("~/webservice/zip/" + branchNo + "_item.zip");
			// The containment test comes first, so a path that escapes the folder is rejected
			// before File.Exists ever looks at it. Either failure gives the same empty result.
			if (!IsUnderDirectory(MapPath("~/webservice/zip"), filePath) || !File.Exists(filePath))
			{
				fileName = "";
			}
			else
			{
				md5 = FileOper.GetFileMD5(filePath);
				// For branchNo "0001" the key is the hash followed directly by "0001_item.zip",
				// with no separator. A client splitting it must know the length of the hash.
				fileName = md5 + branchNo + "_item.zip";
			}
			return fileName;
		}

        /// <summary>
        /// Joins the trimmed adver_content values of every row the BLL returns for the type and
        /// branch. No rows gives an empty string.
        /// </summary>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.Download)]
        public string GetBFNameInfoOther(string adverType, string branchNo)
        {
            string result = "";
            DataTable dtBFInfo = downloadBll.GetBFNameInfo(adverType, branchNo);

            foreach (DataRow dr in dtBFInfo.Rows)
            {
                // The separator is added only when the text built so far is non-empty. Rows "
                // a.jpg " and "b.mp4" give "a.jpg&b.mp4". If the first row trims to "", the next
                // value gets no leading ampersand: rows "" and "x" give "x".
                result = result + (result == "" ? "" : "&") + dr["adver_content"].ToString().Trim();
            }
            return result;
        }
        /// <summary>
        /// Returns the MD5-prefixed key for a file under ~/DoubleScreenFiles. It returns an empty
        /// string when the name resolves outside that folder or the file is missing. Any exception
        /// from hashing is rethrown to the caller.
        /// </summary>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.Download)]
        public string GetBFFilesInfo(string fileName)
        {
            try
            {
                string fileKey = "";
                string md5 = "";
               
                // fileName comes straight from the request, so it may contain separators or ".."
                // segments. The containment check below is what keeps the lookup inside the
                // folder.
                string filePath =  MapPath("~/DoubleScreenFiles/" + fileName);
                if (!IsUnderDirectory(MapPath("~/DoubleScreenFiles"), filePath) || !File.Exists(filePath))
                {
                    fileKey = "";
                }
                else
                {
                    md5 = FileOper.GetFileMD5(filePath);
                    // The key is the hash immediately followed by the requested name, for example
                    // the hash then "intro.mp4".
                    fileKey = md5 + fileName;

                }

                return fileKey;
            }
            catch (Exception ex)
            { throw ex; }

        }

        /// <summary>
        /// Decides containment on fully resolved paths, so ".." segments are collapsed before
        /// comparing. For base "C:\site\zip", the path "C:\site\zip\..\web.config" resolves to
        /// "C:\site\web.config" and is rejected.
        /// </summary>
        private static bool IsUnderDirectory(string baseDir, string filePath)
        {
            // Stripping any trailing separators and then adding exactly one makes the prefix end
            // at a folder boundary. The base "C:\site\zip" becomes "C:\site\zip\", so
            // "C:\site\zip2\a.zip" does not match, and neither does the base folder itself.
            string root = Path.GetFullPath(baseDir).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            // The case-insensitive ordinal comparison treats "C:\SITE\ZIP\a.zip" as inside
            // "C:\site\zip\".
            return Path.GetFullPath(filePath).StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }



        /// <summary>
        /// Uses the same BLL query as GetBFNameInfoOther but joins the com_no column instead, with
        /// the same ampersand rule.
        /// </summary>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.Download)]
        public string GetComnoInfoOther(string adverType, string branchNo)
        {
            string result = "";
            DataTable dtBFInfo = downloadBll.GetBFNameInfo(adverType, branchNo);
            foreach (DataRow dr in dtBFInfo.Rows)
            {
                result = result + (result == "" ? "" : "&") + dr["com_no"].ToString().Trim();
            }
            return result;
        }
        /// <summary>
        /// Overload without a branch. It calls the single-argument BLL query and joins
        /// adver_content with the same empty-aware ampersand rule.
        /// </summary>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.Download)]
        public string GetBFNameInfo(string adverType)
        {
            string result = "";
            DataTable dtBFInfo = downloadBll.GetBFNameInfo(adverType);

            foreach (DataRow dr in dtBFInfo.Rows)
            {
                result = result + (result == "" ? "" : "&") + dr["adver_content"].ToString().Trim();
            }
            return result;
        }

        /// <summary>
        /// Branch-less version of GetComnoInfoOther. It joins com_no from the single-argument
        /// query.
        /// </summary>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.Download)]
        public string GetComnoInfo(string adverType)
        {
            string result = "";
            DataTable dtBFInfo = downloadBll.GetBFNameInfo(adverType);
            foreach (DataRow dr in dtBFInfo.Rows)
            {
                result = result + (result == "" ? "" : "&") + dr["com_no"].ToString().Trim();
            }
            return result;
        }

        /// <summary>
        /// Date-time shape: ParseDateTime feeds a DateTime to the BLL along with the trimmed ids
        /// and the isGetAll flag.
        /// </summary>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.Download)]
        public string GetSysBranchCashierStyle(string branchNo, string posId, bool isGetAll, string minBkDateTime)
        {
            DateTime minDwFlowId = ParseDateTime(minBkDateTime);
            string fileDir = MapPath("~/webservice/zip");

            string fileName = downloadBll.GetSysBranchCashierStyle(branchNo.Trim(), posId.Trim(), isGetAll, fileDir, minDwFlowId);
            return fileName;
        }

        [HttpPost]
        [Trace(TraceLevel = TraceLevel.Download)]
        public string GetSysBranchFormatSupport(string branchNo, string posId, bool isGetAll, string minBkDateTime)
        {
            DateTime minDwFlowId = ParseDateTime(minBkDateTime);
            string fileDir = MapPath("~/webservice/zip");

            string fileName = downloadBll.GetSysBranchFormatSupport(branchNo.Trim(), posId.Trim(), isGetAll, fileDir, minDwFlowId);
            return fileName;
        }

        /// <summary>
        /// Timestamp shape with raw strings. Like the other timestamp actions, it does no folder
        /// creation.
        /// </summary>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.Download)]
        public string GetVipSavePaySet(string branchNo, string posId, string oldTS, string targetTS, string deleteZipFileName)
        {
            string fileDir = MapPath("~/webservice/zip");
            string fileName = downloadBll.GetVipSavePaySet(branchNo, posId, oldTS, targetTS, fileDir, deleteZipFileName);
            return fileName;
        }

        [HttpPost]
        [Trace(TraceLevel = TraceLevel.Download)]
        public string GetPosSysSettingValue(string branchNo, string posId, string oldTS, string targetTS, string deleteZipFileName)
        {
            string fileDir = MapPath("~/webservice/zip");
            string fileName = downloadBll.GetPosSysSettingValue(branchNo, posId, oldTS, targetTS, fileDir, deleteZipFileName);
            return fileName;
        }

        /// <summary>
        /// The only action with no return value. Success is signaled only by the absence of an
        /// exception, so a client learns nothing about what the BLL stored.
        /// </summary>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.Download)]
        public void SetPosBreakPointTS(string branchNo, string posId, string sys_var_id, string targetTS) 
        {
            downloadBll.SetPosBreakPointTS(branchNo, posId, sys_var_id, targetTS);
        }

        /// <summary>
        /// Date-time shape, forwarding the parsed DateTime and trimmed ids to GetWxShopAwardInfo.
        /// </summary>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.Download)]
        public string GetZipWxShopAwardInfo(string branchNo, string posId, bool isGetAll, string minBkDateTime)
        {
            DateTime minDwFlowId = ParseDateTime(minBkDateTime);
            string fileDir = MapPath("~/webservice/zip");

            string fileName = downloadBll.GetWxShopAwardInfo(branchNo.Trim(), posId.Trim(), isGetAll, fileDir, minDwFlowId);
            return fileName;
        }

        /// <summary>
        /// Returns the BLL result directly without a local variable. Otherwise it matches the other
        /// timestamp actions.
        /// </summary>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.Download)]
        public string GetDataServiceFee(string branchNo, string posId, string oldTS, string targetTS, string deleteZipFileName)
        {
            string fileDir = MapPath("~/webservice/zip");
            return downloadBll.GetDataServiceFee(branchNo, posId, oldTS, targetTS, fileDir, deleteZipFileName);
        }

        // 获取门店门店分组同步数据
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.Download)]
        public List<t_bd_branch_group_info> GetBranchGroupInfo(string branchNo) {
            // The list is returned as the BLL builds it, and Web API serializes it into the
            // response body.
            return downloadBll.GetBranchGroupInfo(branchNo);
        }
    }
}
