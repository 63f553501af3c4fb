/*
 * Serves the POS client's setup and upgrade endpoints: branch and POS lookups, MAC address
 * registration and checks, and building update packages. Most endpoints pass straight through to
 * bll and return its result, with DataTables serialized to a binary string. Incremental upgrades
 * follow one path. GetPosFileLists asks GenerateServerConfig for an MD5 manifest of the POSUpdate
 * directory, compares it with the client's posted file list, and zips the differing files into the
 * Temp directory. The manifest and diff JSON files are read and written only while _lockConfigFile
 * is held. Temp-file delivery (GetPosTempFileLists, IsExistDifferFiles) instead compares files in
 * ~/POS/TempPos against rows recorded per pos_id in t_sys_temp_file.
 */
using JalviNo.CalteNo.Application.Core;
using JalviNo.CalteNo.WebApi.Common.Filters.Pos;
using JalviNo.CalteNo.Entity.PO.Pos;
using JalviNo.CalteNo.PublicComponent;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Web.Http;
using JalviNo.eShop.PosModel;
using System.Data;
using System.Data.SqlClient;
using EVMETOR.ISHOP4.WEBSERVICE;
using JalviNo.eShop.PosModel.common;
using JalviNo.CalteNo.Entity.Enum;
using JalviNo.CalteNo.Entity;
using System.Drawing;
using System.IO;
using JalviNo.eShop.PosModel.PosInit;
using System.Web;
using JalviNo.CalteNo.Common;
using JalviNo.CalteNo.Application.Interface.Sys;
using JalviNo.CalteNo.Domain.Service.Sys;
using Newtonsoft.Json;
using EVMETOR.Common;
namespace JalviNo.CalteNo.WebApi.Rtm
{
    public partial class POSController : POSControllerBase
    {

        /// <summary>
        /// Returns the POS list and the matching branch list together in one binary-serialized
        /// DataSet. The two tables are named "GetPosList" and "GetBranchList" so the caller can
        /// tell them apart.
        /// </summary>
        [Trace(TraceLevel = TraceLevel.Sys)]
        [HttpPost]
        public string GetBranchPosList()
        {
            PosServiceBll posServ = new PosServiceBll();
            try
            {
                DataSet ds = new DataSet();

                DataTable dtPosList = new DataTable();
                DataTable dtBranchList = new DataTable();


                dtPosList = posServ.GetPosList();
                if (dtPosList != null && dtPosList.Rows.Count > 0)
                {
                    string branchNos = string.Empty;

                    #region 获取小票机对应分店信息
                    // Builds a quoted, comma-separated list of branch numbers and trims the
                    // trailing comma afterwards; rows with branch_no 001 and 002 give '001','002'.
                    // Duplicate branch numbers are not removed.
                    for (int i = 0; i < dtPosList.Rows.Count; i++)
                    {
                        object objBranchNo = dtPosList.Rows[i]["branch_no"];
                        branchNos += string.Format("'{0}',", objBranchNo);
                    }

                    //去除最后一个逗号
                    branchNos = branchNos.TrimEnd(',');
                    #endregion

                    // Only branches belonging to listed POS machines are requested.
                    dtBranchList = posServ.GetBranchList(branchNos);
                }
                else
                {
                    // With no POS rows, GetBranchList is called with null instead of an empty
                    // list.
                    dtBranchList = posServ.GetBranchList(null);
                }


                // Names are set only on non-null tables, but both tables are then added to the
                // DataSet.
                if (dtBranchList != null)
                {
                    dtBranchList.TableName = "GetBranchList";
                }
                if (dtPosList != null)
                {
                    dtPosList.TableName = "GetPosList";
                }
                ds.Tables.Add(dtPosList);
                ds.Tables.Add(dtBranchList);

                return DataSetConvertor.ToBinaryString(ds);
            }
            catch (Exception ex)
            {
                // The error is logged and then rethrown to the caller.
                Logger.Error(ex);
                throw ex;
            }
            finally
            {
                posServ = null;
            }

        }

        /// <summary>
        /// POS机列表-对应小票机信息
        /// </summary>
        [Trace(TraceLevel = TraceLevel.Sys)]
        [HttpPost]
        public string GetPosList()
        {
            // The table is renamed so the client can find it after deserialization.
            DataTable dt = bll.GetPosList();
            dt.TableName = "GetPosList";
            return DataTableConvertor.ToBinaryString(dt);
        }

        /// <summary>
        /// 分店信息列表
        /// </summary>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.Sys)]
        public string GetBranchList()
        {
            // Returns null rather than an empty serialized table when bll yields no table, unlike
            // GetMacAddr.
            DataTable dt = bll.GetBranchList(null);
            if (dt == null)
            {
                return null;
            }
            dt.TableName = "GetBranchList";
            return DataTableConvertor.ToBinaryString(dt);
        }

        /// <summary>
        /// POS机MAC地址列表
        /// </summary>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.Sys)]
        public string GetMacAddr(string branchNo, string posId, string macAddr)
        {
            // A null result is replaced with an empty table, so the caller always receives a
            // decodable table named GetMacAddr.
            DataTable dt = bll.GetMacAddr(branchNo, posId, macAddr);
            if (dt == null)
            {
                dt = new DataTable();
            }
            dt.TableName = "GetMacAddr";
            return DataTableConvertor.ToBinaryString(dt);
        }

        /// <summary>
        /// Result passes through unchanged from bll.
        /// </summary>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.Sys)]
        public string GetOtherPosMac(string posId, string posMac)
        {
            return bll.GetOtherPosMac(posId, posMac);
        }

        ///<summary>
        /// 更新POS机MAC地址
        /// </summary>
        /// <param name="branchNo">分店编号</param>
        /// <param name="posId">POS编号</param>
        /// <param name="posMac">POS机MAC地址</param>
        [Trace(TraceLevel = TraceLevel.Sys)]
        [HttpPost]
        public Result<bool> UpdatePosMac(string branchNo, string posId, string posMac, string hddSn)
        {


            Result<bool> result = new Result<bool>();

            // Any MAC shorter than 12 characters is rejected before bll is called; "AABBCCDDEE"
            // (10 chars) fails with Data false. A null posMac throws here because Length is read
            // first.
            if (posMac.Length < 12)
            {
                result.Data = false;
                return result.SetError("POS机[" + posId + "]，MAC地址有误，请检查！");
            }

            string nPosMac = posMac;

            // This overload records the disk serial number and passes null for host IP and host
            // name.
            return bll.UpdatePosMac(branchNo, posId, nPosMac, null, null, hddSn);
        }

        /// <summary>
        /// Same length rule as the overload above, but this one records host IP and host name and
        /// passes null for the disk serial.
        /// </summary>
        [Trace(TraceLevel = TraceLevel.Sys)]
        [HttpPost]
        public Result<bool> UpdatePosMac(string branchNo, string posId, string posMac, string posHostIp, string posHostName)
        {
            Result<bool> result = new Result<bool>();

            if (posMac.Length < 12)
            {
                result.Data = false;
                return result.SetError("POS机[" + posId + "]，MAC地址有误，请检查！");
            }

            string nPosMac = posMac;

            return bll.UpdatePosMac(branchNo, posId, nPosMac, posHostIp, posHostName, null);
        }

        /// <summary>
        /// Returns bll's flag for the given branch unchanged.
        /// </summary>
        [HttpPost]
        public bool GetPosUpgradeSet(string branch_no)
        {
            return bll.GetPosUpgradeSet(branch_no);
        }



        /// <summary>
        /// 检查POSID是否存在，存在返回0，不存在返回1，mac不一致返回-1
        /// </summary>
        /// <param name="branchNo">分店编号</param>
        /// <param name="posId">POSID</param>
        /// <param name="posMac">Mac地址</param>
        [Trace(TraceLevel = TraceLevel.Sys)]
        [HttpPost]
        public ResponseDto<long> CheckPosInfoByEvmetorWeb(string branchNo, string posId, string posMac)
        {
            ResponseDto<long> result = new ResponseDto<long>();

            string message = string.Empty;

            // An empty string is passed for the fourth argument; only Data and the out message are
            // copied into the response, and success is not set.
            long resultId = bll.CheckPosInfo(branchNo, posId, posMac, string.Empty, out message).Data;
            result.Result = resultId;
            result.message = message;
            return result;
        }

        [Trace(TraceLevel = TraceLevel.Sys)]
        [HttpPost]
        public bool UpdatePosMacByEvmetorWeb(string branchNo, string posId, string posMac)
        {
            // Unlike UpdatePosMac, there is no MAC length check here. Any exception is logged and
            // reported as false.
            try
            {
                return bll.UpdatePosMac(branchNo, posId, posMac, null, null, null).Data;
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return false;
            }
        }

        /// <summary>
        /// 获取当前交易版本
        /// </summary>
        [Trace(TraceLevel = TraceLevel.Sys)]
        [HttpPost]
        public ResponseDto<string> GetTradeVersions()
        {
            ResponseDto<string> result = new ResponseDto<string>();
            try
            {
                // success is set first and cleared in the catch, so a thrown lookup still returns
                // a response with the full exception text in message.
                result.success = true;

                //获取当前交易版本
                string tradeVersions = _sysSetSrv.GetSystemValByVarId("TradeVersions", "0", true);

                result.Result = tradeVersions;
            }

            catch (Exception ex)
            {
                SaveErrorLog(ex.Message);
                result.success = false;
                result.message = ex.ToString();
            }
            return result;
           
        }


        /// <summary>
        /// 获取需要增量更新的数据
        /// </summary>
        /// <param name="currentVersion">当前版本</param>
        [Trace(TraceLevel = TraceLevel.Sys)]
        [HttpPost]
        public string GetPosFileLists(string dotnetFrameworkVersion, int currentVersion, string fileName, bool isforcedUpgrade)
        {
            // The client's current file list (names and MD5s in LastVer) comes from the posted
            // body, not from parameters.
            var posFileLists = GetPostData<List<UpdateFile>>();
            string result;
            try
            {
                // If the version text does not parse, serverVersion stays 0, and that 0 then
                // appears in the zip and diff file names.
                int.TryParse(GetPosVersionByFramework(fileName, !string.IsNullOrEmpty(dotnetFrameworkVersion)), out var serverVersion);
                // Rejects framework strings that could leave ~/POS, such as ones containing path
                // separators or "..". An empty string is allowed and selects the unsuffixed
                // directories.
                if (!string.IsNullOrEmpty(dotnetFrameworkVersion) && (dotnetFrameworkVersion.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0 || dotnetFrameworkVersion.Contains("..")))
                {
                    throw new ArgumentException("框架版本参数无效!");
                }
                // Example with dotnetFrameworkVersion "4.0": the packages go to ~/POS/Temp4.0, and
                // the source files are read from ~/POS/POSUpdate4.0.
                var serverPosDirectory = MapPath($"~/POS/Temp{dotnetFrameworkVersion}");
                var posUpdateDirectory = MapPath($"~/POS/POSUpdate{dotnetFrameworkVersion}");
                if (!Directory.Exists(serverPosDirectory))
                {
                    Directory.CreateDirectory(serverPosDirectory);
                }
                var serverConfigPath = Path.Combine(serverPosDirectory, $"AutoUpdate{dotnetFrameworkVersion}.json");
                // With serverVersion 120 and "4.0", the zip is 120PosIncrementalUpdate4.0.zip and
                // its diff manifest is 120PosIncrementalUpdate4.0.json, both in the Temp
                // directory.
                var serverFileName = $"{serverVersion}PosIncrementalUpdate{dotnetFrameworkVersion}.zip";
                var serverDiffConfigPath = Path.Combine(serverPosDirectory, $"{serverVersion}PosIncrementalUpdate{dotnetFrameworkVersion}.json");

                var clientDiffConfig = new AutoUpdate
                {
                    Version = currentVersion,
                    FileLists = posFileLists
                };

                // Gets the full server manifest, rebuilt from disk only when the version rose or
                // an upgrade is forced.
                var serverDiffConfig = GenerateServerConfig(serverConfigPath, serverVersion, posUpdateDirectory, isforcedUpgrade);

                var fileNames = new List<UpdateFile>();

                foreach (var serverFile in serverDiffConfig.FileLists)
                {

                    // A server file is sent when the client lacks that name, the server hash is
                    // empty, or the hashes differ. Client files that are missing on the server are
                    // ignored.
                    var clientFile = clientDiffConfig.FileLists.FirstOrDefault(c => c.Name == serverFile.Name);

                    if (clientFile == null || string.IsNullOrEmpty(serverFile.LastVer) || clientFile.LastVer != serverFile.LastVer)
                    {
                        fileNames.Add(serverFile);
                    }
                }

                if (fileNames.Count > 0)
                {
                    var serverDiffInfo = new AutoUpdate
                    {
                        Version = serverVersion
                    };
                    // A package is rebuilt unless a diff manifest for this version already lists
                    // exactly the same files: the same count, and each file found via
                    // UpdateFile.Equals.
                    var isNewDiffPackage = true;
                    lock (_lockConfigFile)
                    {
                        // A missing diff manifest leaves isNewDiffPackage true, so the first
                        // request for a version always creates the zip.
                        if (File.Exists(serverDiffConfigPath))
                        {
                            serverDiffInfo = ReadJsonFile(serverDiffConfigPath);
                            if (fileNames.Count == serverDiffInfo.FileLists.Count)
                            {
                                var allExist = true;
                                foreach (var diffFile in fileNames)
                                {
                                    if (!serverDiffInfo.FileLists.Exists(z => z.Equals(diffFile)))
                                    {
                                        allExist = false;
                                    }
                                }
                                isNewDiffPackage = !allExist;
                            }

                        }
                        // The zip and its diff manifest are written under the lock, so concurrent
                        // clients reuse one package instead of overwriting it mid-write.
                        if (isNewDiffPackage|| isforcedUpgrade)
                        {
                            string password = string.Empty;
                            string filenames = Path.Combine(serverPosDirectory, serverFileName);
                            if (!ZipClass.ZipFiles(fileNames.Select(f => f.ServerName).ToList(), filenames, password))
                            {
                                throw new Exception("创建压缩文件失败!");
                            }
                            serverDiffInfo.FileLists = new List<UpdateFile>();
                            serverDiffInfo.FileLists.AddRange(fileNames);
                            WriteJsonFile(serverDiffConfigPath, serverDiffInfo);
                        }
                    }
                }
                // The relative package path is returned even when no file differed and no zip was
                // written.
                result = $"Temp{dotnetFrameworkVersion}/{serverFileName}";
            }
            catch (Exception ex)
            {
                // On failure, the exception message and stack trace are written to a timestamped
                // ~/POS/Log*.json file. The client receives the Base64 text of a one-byte array
                // instead of a path.
                var autoUpdateConfig = new AutoUpdate
                {
                    FileLists = new List<UpdateFile>()
                    {
                        new UpdateFile
                        {
                            Name = ex.Message,
                            LastVer = ex.StackTrace
                        }
                    }
                };
                File.WriteAllText(MapPath($"~/POS/Log{DateTime.Now:yyyyMMddHHmmss}.json"), JsonConvert.SerializeObject(autoUpdateConfig, Formatting.Indented));
                result = Convert.ToBase64String(new byte[1]);
            }
            return result;
        }

        /// <summary>
        /// Loads the cached manifest at fullPath, or creates it when absent. An existing manifest
        /// is regenerated and saved only if serverVersion is higher than the stored Version or
        /// isforcedUpgrade is set; otherwise the stored file list is returned as is, even if the
        /// directory changed.
        /// </summary>
        private AutoUpdate GenerateServerConfig(string fullPath, int serverVersion, string posUpdateDirectory, bool isforcedUpgrade)
        {
            AutoUpdate autoUpdateConfig = new AutoUpdate
            {
                Version = serverVersion
            };
            lock (_lockConfigFile)
            {
                if (File.Exists(fullPath))
                {
                    autoUpdateConfig = ReadJsonFile(fullPath);

                    if (serverVersion > autoUpdateConfig.Version || isforcedUpgrade)
                    {
                        autoUpdateConfig.Version = serverVersion;
                        autoUpdateConfig.FileLists = GenerateUpdateFiles(posUpdateDirectory);
                        WriteJsonFile(fullPath, autoUpdateConfig);
                    }
                }
                else
                {
                    // First call for this framework: the manifest is built from disk with the
                    // requested version.
                    autoUpdateConfig.FileLists = GenerateUpdateFiles(posUpdateDirectory);
                    WriteJsonFile(fullPath, autoUpdateConfig);
                }

            }
            return autoUpdateConfig;
        }

        /// <summary>
        /// Lists every file directly in posUpdateDirectory, without subdirectories, with its full
        /// path, its size cast to int, and its MD5 as 32 lowercase hex characters in LastVer. That
        /// hash is what GetPosFileLists compares against the client's list.
        /// </summary>
        private List<UpdateFile> GenerateUpdateFiles(string posUpdateDirectory)
        {
            var fileLists = new List<UpdateFile>();
            var serverFileNames = Directory.GetFiles(posUpdateDirectory);
            using (var md5 = System.Security.Cryptography.MD5.Create())
            {
                foreach (var serverFileName in serverFileNames)
                {
                    // The updater executable and its serializer assembly are left out of the
                    // manifest, so they are never placed in a package.
                    if (Path.GetFileName(serverFileName) == "JalviNo.CalteNo.PosUpdate.exe" || Path.GetFileName(serverFileName) == "JalviNo.CalteNo.PosUpdate.XmlSerializers.dll")
                    {
                       continue; 
                    }
                    using (var serverFileStream = File.OpenRead(serverFileName))
                    {
                        var serverFile = new UpdateFile
                        {
                            Name = Path.GetFileName(serverFileName),
                            ServerName = serverFileName,
                            Size = (int)serverFileStream.Length,
                            LastVer = BitConverter.ToString(md5.ComputeHash(serverFileStream)).Replace("-", "").ToLowerInvariant()
                        };
                        fileLists.Add(serverFile);
                    }
                }
            }
            return fileLists;
        }
        /// <summary>
        /// Deserializes an AutoUpdate manifest. Callers hold _lockConfigFile while using this.
        /// </summary>
        private AutoUpdate ReadJsonFile(string fullPath)
        {
            var json = File.ReadAllText(fullPath);
            return JsonConvert.DeserializeObject<AutoUpdate>(json);
        }
        /// <summary>
        /// Overwrites the file with indented JSON of the manifest.
        /// </summary>
        private void WriteJsonFile(string fullPath, AutoUpdate updateConfig)
        {
            File.WriteAllText(fullPath, JsonConvert.SerializeObject(updateConfig, Formatting.Indented));
        }

        /// <summary>
        /// 获取需要增量更新的数据
        /// </summary>
        /// <param name="currentVersion">当前版本</param>
        [Trace(TraceLevel = TraceLevel.Sys)]
        [HttpPost]
        public QueryResponseDto<UpdateFile> GetPosTempFileLists(bool isFramework4, int currentVersion, string fileName, string pos_id)
        {
            // Sends the files in ~/POS/TempPos that this pos_id has not yet been recorded as
            // receiving, as a Base64 zip in message. Each file is then recorded in t_sys_temp_file
            // under the server version.
            QueryResponseDto<UpdateFile> response = new QueryResponseDto<UpdateFile>();
            response.JsonContent = "";
            List<UpdateFile> files = new List<UpdateFile>();
            // When there is nothing to send, message carries the Base64 of this one-byte array and
            // Result is an empty list.
            byte[] json = new byte[1];
            string fileJson = string.Empty;
            try
            {
                // version4 changes only the zip file name; the directory resolved below is
                // ~/POS/TempPos either way.
                var version4 = isFramework4 ? "4.0" : "";
                int.TryParse(GetPosVersionByFramework(fileName, isFramework4), out var serverVersion);
                var posTempDirectory = MapPath(string.Format("~/POS/TempPos", version4));
                if (!Directory.Exists(posTempDirectory))
                {
                    Directory.CreateDirectory(posTempDirectory);
                }
                var dir = new DirectoryInfo(posTempDirectory);
                List<UpdateFile> lstfile = new List<UpdateFile>();
                foreach (var file in dir.GetFiles())
                {
                    UpdateFile temp = new UpdateFile();
                    temp.Name = file.Name;
                    temp.ServerName = file.FullName;
                    // Each file's LastVer is the server version, not a hash. This is the value
                    // InsertTempFile stores, and later GetExistFile calls match against it.
                    temp.LastVer = serverVersion.ToString();
                    temp.Size = (int)file.Length;
                    lstfile.Add(temp);
                }
                if (lstfile.Count == 0)
                {
                    fileJson = Convert.ToBase64String(json);
                    response.message = fileJson;
                    response.Result = files;
                    return response;
                }
                // Example: with server version 120 and client currentVersion 118, rows stored
                // under 118 are looked up. If none exist, every file is sent and recorded as 120.
                // A later call with currentVersion 120 then skips files whose name and size match.
                List<UpdateFile> lstExitfiles = GetExistFile(pos_id, currentVersion.ToString());
                var fileNames = $"{serverVersion}PosTempUpdate{version4}.zip";
                var fileFullName = Path.Combine(posTempDirectory, fileNames);
                List<UpdateFile> nonExistfiles = new List<UpdateFile>();
                foreach (var serverFile in lstfile)
                {
                    // A file counts as already delivered only when both its name and its size
                    // match a recorded row, so a resized file is sent again.
                    var exitFile = lstExitfiles.FirstOrDefault(c => c.Name == serverFile.Name && c.Size == serverFile.Size);
                    if (exitFile == null)
                    {
                        nonExistfiles.Add(serverFile);
                    }
                }
                // Zipping, reading and deleting the package happen under _lockFileList, because
                // concurrent calls use the same zip path.
                lock (_lockFileList)
                {
                    if (nonExistfiles.Count > 0)
                    {
                        string password = string.Empty;
                        if (!ZipClass.ZipFiles(nonExistfiles.Select(f => f.ServerName).ToList(), fileFullName, password))
                        {
                            throw new Exception("创建压缩文件失败!");
                        }

                        files = nonExistfiles;
                        InsertTempFile(pos_id, nonExistfiles);
                    }
                    // The zip is read only if it exists; when nothing was new, the one-byte array
                    // from above is encoded. The zip is then deleted so it does not linger in
                    // TempPos.
                    if (File.Exists(fileFullName))
                    {
                        json = File.ReadAllBytes(fileFullName);
                    }
                    File.Delete(fileFullName);
                }
                fileJson = Convert.ToBase64String(json);
                response.message = fileJson;
                response.Result = files;
            }
            catch (Exception ex)
            {
                // Errors are logged to a timestamped JSON file the same way GetPosFileLists does,
                // and the same one-byte Base64 value is returned.
                var autoUpdateConfig = new AutoUpdate
                {
                    FileLists = new List<UpdateFile>()
                    {
                        new UpdateFile
                        {
                            Name = ex.Message,
                            LastVer = ex.StackTrace
                        }
                    }
                };
                File.WriteAllText(MapPath($"~/POS/Log{DateTime.Now:yyyyMMddHHmmss}.json"), JsonConvert.SerializeObject(autoUpdateConfig, Formatting.Indented));
                fileJson = Convert.ToBase64String(new byte[1]);
                response.message = fileJson;
                response.Result = files;
            }
            return response;
        }

        /// <summary>
        /// Reads the rows recorded for this pos_id and version into UpdateFile objects. Any
        /// database error is logged and yields an empty list.
        /// </summary>
        public List<UpdateFile> GetExistFile(string pos_id, string version)
        {
            List<UpdateFile> files = new List<UpdateFile>();
            try
            {
                // Single quotes are doubled because both values are embedded in the SQL text
                // rather than passed as parameters. Null becomes an empty string.
                string safePosId = (pos_id ?? string.Empty).Replace("'", "''");
                string safeVersion = (version ?? string.Empty).Replace("'", "''");
                string strSql = string.Format(@"select file_name,file_length,server_name,version from t_sys_temp_file where pos_id like '{0}' and version like '{1}' ", safePosId, safeVersion);
                DataTable dt = DBHelper.GetData(strSql);
                if (dt.Rows.Count > 0)
                {
                    foreach (DataRow _dr in dt.Rows)
                    {
                        var file = new UpdateFile();
                        file.Name = _dr["file_name"].ToString();
                        file.ServerName = _dr["server_name"].ToString();
                        // Convert.ToInt32 throws on a DBNull file_length; that exception is caught
                        // below, and the rows read so far are returned.
                        file.Size = Convert.ToInt32(_dr["file_length"]);
                        file.LastVer = _dr["version"].ToString();
                        files.Add(file);
                    }
                }
            }
            catch (Exception ex)
            {
                SaveErrorLog(ex.Message);
            }
            return files;
        }

        /// <summary>
        /// Records one row per file with the current database time. It returns false if any insert
        /// fails; rows inserted before the failure remain, since no transaction is used.
        /// </summary>
        public bool InsertTempFile(string pos_id, List<UpdateFile> lstFile)
        {
            bool result = true;
            try
            {
                // The statement is parameterized, so file names and paths are sent as values, not
                // as SQL text.
                string strSql = @"insert into t_sys_temp_file(file_name,file_length,oper_date,pos_id,version,server_name) values(@file_name,@file_length,getdate(),@pos_id,@version,@server_name)";
                foreach (UpdateFile _file in lstFile)
                {
                    SqlParameter[] sqlParms = new SqlParameter[]{
                   new SqlParameter("@file_name",_file.Name),
                   new SqlParameter("@file_length",_file.Size),
                   new SqlParameter("@pos_id",pos_id),
                   new SqlParameter("@version",_file.LastVer),
                   new SqlParameter("@server_name",_file.ServerName)
                  };
                    DBHelper.ExecuteSql(strSql, sqlParms);
                }

            }
            catch (Exception ex)
            {
                SaveErrorLog(ex.Message);
                result = false;
            }
            return result;
        }

        /// <summary>
        /// 判断服务器压缩包是否存在，如果存在返回true,不存在false
        /// </summary>
        /// <param name="currentVersion">pos机版本号</param>
        [Trace(TraceLevel = TraceLevel.Sys)]
        [HttpPost]
        public bool IsExistDifferFiles(string pos_id, int currentVersion)
        {
            // Runs the same name-and-size comparison as GetPosTempFileLists, but zips nothing and
            // writes no rows, so it can be called before a download.
            bool result = false;
            var posTempDirectory = MapPath(string.Format("~/POS/TempPos"));
            if (!Directory.Exists(posTempDirectory))
            {
                return false;
            }
            var dir = new DirectoryInfo(posTempDirectory);
            List<UpdateFile> lstfile = new List<UpdateFile>();
            foreach (var file in dir.GetFiles())
            {
                // Zip files are skipped so a leftover package in TempPos is not counted as a
                // pending file.
                if (file.Extension == ".zip")
                {
                    continue;
                }
                var temp = new UpdateFile();
                temp.Name = file.Name;
                temp.ServerName = file.FullName;
                temp.Size = (int)file.Length;
                lstfile.Add(temp);
            }
            if (lstfile.Count == 0)
            {
                return false;
            }
            // The lookup uses the client's currentVersion, which matches rows recorded under the
            // server version by GetPosTempFileLists.
            List<UpdateFile> lstExitfiles = GetExistFile(pos_id, currentVersion.ToString());
            List<UpdateFile> nonExistfiles = new List<UpdateFile>();
            foreach (var serverFile in lstfile)
            {
                var exitFile = lstExitfiles.FirstOrDefault(c => c.Name == serverFile.Name && c.Size == serverFile.Size);
                if (exitFile == null)
                {
                    nonExistfiles.Add(serverFile);
                }
            }
            // true means at least one file in TempPos has no matching record for this POS and
            // version.
            if (nonExistfiles.Count > 0)
                result = true;
            else
                result = false;
            return result;
        }

        /// <summary>
        /// 登录成功更新POS机信息
        /// </summary>
        [Trace(TraceLevel = TraceLevel.Sys)]
        [HttpPost]
        public bool PosLogin(string branchNo, string posId, string operId,string client_version)
        {
            // Passes the login details, including the client version, straight to bll.
            return bll.PosLogin(branchNo, posId, operId,client_version);
        }
         

        [Trace(TraceLevel = TraceLevel.Sys)]
        [HttpPost]
        public string GetIshopVersion()
        {
            // Result passes through unchanged.
            return bll.GetIshopVersion();
        }
         
        /// <summary>
        /// 校验pos机的分店是否存在，存在返回true，不存在返回false
        /// </summary>
        /// <param name="branchNo">分店编号</param>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.Sys)]
        public bool CheckBranch(string branchNo)
        {
            // Result passes through unchanged.
            return bll.CheckBranch(branchNo);
        }

        /// <summary>
        /// 设置收银员密码
        /// </summary>
        /// <param name="cashierId">收银员ID</param>
        /// <param name="nPwd">新密码</param>
        /// <returns>0表示收银员密码修改成功，负数代表对应错误</returns>
        [Trace(TraceLevel = TraceLevel.Sys)]
        [HttpPost]
        public int SetCashierPwd(string cashierId, string nPwd)
        {
            // The value from bll is returned as is; per the summary, 0 means success and negative
            // values are errors.
            int result = 0;
            result = bll.SetCashierPwd(cashierId, nPwd);
            return result;
        }



        /// <summary>
        /// 获取商品供应商销售方式（代收/直销）
        /// </summary>
        /// <param name="branchNo">分店编号</param>
        /// <param name="itemNo">商品编码</param>
        /// <returns>商品供应商销售方式（代收/直销）</returns>
        [Trace(TraceLevel = TraceLevel.ITEM)]
        [HttpPost]
        public string GetItemSupSaleWay(string branchNo, string itemNo)
        {
            // Result passes through unchanged.
            return bll.GetItemSupSaleWay(branchNo, itemNo);
        }
    }
}
