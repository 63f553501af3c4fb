/*
 * Serves POS clients from an ASMX web service in two parts: an upgrade part that builds file
 * manifests and zip packages on disk, and a set of thin web methods that each hand their arguments
 * to a new PosServiceBll. GetPosFileLists compares the client's file list with a cached JSON
 * manifest of the POSUpdate folder, built by GenerateServerConfig and GenerateUpdateFiles through
 * ReadJsonFile and WriteJsonFile, and zips the files whose MD5 differs. GetPosTempFileLists and
 * IsExistDifferFiles read the TempPos folder instead. They use t_sys_temp_file rows, read by
 * GetExistFile and written by InsertTempFile, to tell which files a given pos has already
 * received. Manifest and incremental zip writes share one static lock.
 */
using AjaxPro;
using DBHelper = EVMETOR.ISHOP4.DAL.DBHelper;
using t_rm_vip_info = EVMETOR.ISHOP4.WEBSERVICE.t_rm_vip_info;
using Autofac;
using Newtonsoft.Json;
using JalviNo.CalteNo.Application.Carpark;
using JalviNo.CalteNo.Application.Common.Account.VipTypes;
using JalviNo.CalteNo.Application.Core;
using JalviNo.CalteNo.Application.Merch.Products;
using JalviNo.CalteNo.Application.Pos;
using JalviNo.CalteNo.Application.Store;
using JalviNo.CalteNo.Common;
using JalviNo.CalteNo.Entity;
using JalviNo.CalteNo.Entity.Bd;
using JalviNo.CalteNo.Entity.Rm;
using JalviNo.CalteNo.Entity.Sys;
using JalviNo.eShop.FrameWorkLib;
using JalviNo.eShop.FrameWorkLib.Autofac;
using JalviNo.eShop.FrameWorkLib.AutofacEx;
using JalviNo.eShop.FrameWorkLib.QuartzNet;
using JalviNo.eShop.PosModel;
using EVMETOR.Common;
using EVMETOR.ISHOP4.WEBSERVICE;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Web.Http;
using System.Web.Http.Results;
using System.Web.Services;

public partial class PosService : System.Web.Services.WebService
{
    /// <summary>
    /// POS升级：升级配置文件、增量升级文件的锁
    /// </summary>
    private static readonly object _lockConfigFile = new object();

    /// <summary>
    /// pos自动升级获取升级列表
    /// </summary>
    /// <param name="dotnetFrameworkVersion"></param>
    /// <param name="currentVersion"></param>
    /// <param name="clientFiles"></param> 
    /// <returns></returns>
    [WebMethod]
    [Trace(TraceLevel = TraceLevel.Sys)]
    public string GetPosFileLists(string dotnetFrameworkVersion, int currentVersion, string fileName, List<UpdateFile> clientFiles, bool isforcedUpgrade = false)
    {
        // The string returned is a path relative to ~/POS, from which the client fetches the zip.
        // The whole body runs inside ExecuteMethod, with null as the second argument.
        return ExecuteMethod(bll =>
        {
            // dotnetFrameworkVersion is put into folder and file names below, so a character that
            // is invalid in a file name, or a ".." sequence, is rejected before Server.MapPath
            // sees it. An empty value is allowed and gives the plain Temp and POSUpdate folders.
            if (!string.IsNullOrEmpty(dotnetFrameworkVersion) && (dotnetFrameworkVersion.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0 || dotnetFrameworkVersion.Contains("..")))
            {
                throw new ArgumentException("dotnetFrameworkVersion参数无效!", "dotnetFrameworkVersion");
            }

            ////从服务器中获取POS升级版本
            int serverVersion = 0;
            // A version string that fails to parse leaves serverVersion at 0, and that 0 still
            // goes into the zip and manifest names. A non-empty framework string is passed as
            // true.
            int.TryParse(GetPosVersionByFramework(fileName, !string.IsNullOrEmpty(dotnetFrameworkVersion)), out serverVersion);

            ////记录目录
            var tempDir = Server.MapPath(string.Format("~/POS/Temp{0}", dotnetFrameworkVersion));
            // POSUpdate{fw} holds the full set of files to distribute, and Temp{fw} holds the
            // generated manifests and zips; for "4.0" these are ~/POS/POSUpdate4.0 and
            // ~/POS/Temp4.0. Only the Temp folder is created here. Directory.GetFiles in
            // GenerateUpdateFiles throws DirectoryNotFoundException if POSUpdate is missing.
            var posUpdateDirectory = Server.MapPath(string.Format("~/POS/POSUpdate{0}", dotnetFrameworkVersion));

            if (!Directory.Exists(tempDir))
            {
                Directory.CreateDirectory(tempDir);
            }

            ////增量升级配置文件
            string fullPath = Path.Combine(tempDir, $"AutoUpdate{dotnetFrameworkVersion}.json");

            ////增量升级压缩包文件
            string ZipFileName = $"{serverVersion}PosIncrementalUpdate{dotnetFrameworkVersion}.zip";
            // Both names carry the server version, so each version gets its own zip and
            // incremental manifest. For example, serverVersion 12 with "4.0" gives
            // 12PosIncrementalUpdate4.0.zip and 12PosIncrementalUpdate4.0.json side by side in
            // Temp4.0.
            var incrementalUpdateJsonPath = Path.Combine(tempDir, $"{serverVersion}PosIncrementalUpdate{dotnetFrameworkVersion}.json");

            ////读取服务器配置文件

            AutoUpdate clientconfig = new AutoUpdate
            {
                Version = currentVersion,
                FileLists = clientFiles
            };

            /////读取文件
            AutoUpdate serverconfig = GenerateServerConfig(fullPath, serverVersion, posUpdateDirectory, isforcedUpgrade);

            List<UpdateFile> differFiles = new List<UpdateFile>();

            // A server file is sent when the client has no file of that name, when the server
            // entry has no hash, or when the hashes differ. Files that exist only on the client
            // are ignored, so this list never deletes anything. Example: client a.dll=ab01; server
            // a.dll=ab01 and b.dll=cd02; differFiles = [b.dll].
            foreach (var serverFile in serverconfig.FileLists)
            {
                // Names are matched with string ==, so the match is case sensitive. If the client
                // sent duplicate names, the first entry wins. A null clientFiles makes
                // FirstOrDefault throw once the server list has any entry.
                UpdateFile clientFile = clientconfig.FileLists.FirstOrDefault(c => c.Name == serverFile.Name);

                if (clientFile == null || string.IsNullOrEmpty(serverFile.LastVer) || clientFile.LastVer != serverFile.LastVer)
                {
                    differFiles.Add(serverFile);
                }
            }

            ////产生压缩文件
            if (differFiles.Count > 0)
            {
                AutoUpdate incrementalUpdateJson = new AutoUpdate
                {
                    Version = serverVersion
                };

                // bIsProduce starts true, so a missing incremental manifest always leads to a new
                // zip.
                var bIsProduce = true;
                // This is the same static lock GenerateServerConfig takes. It serializes reading
                // the incremental manifest and rewriting the zip, so concurrent requests in this
                // application don't write these files at the same moment.
                lock (_lockConfigFile)
                {
                    if (System.IO.File.Exists(incrementalUpdateJsonPath))
                    {
                        incrementalUpdateJson = this.ReadJsonFile(incrementalUpdateJsonPath);
                        // The stored manifest is reused only if it has the same number of entries
                        // and every differing file has an Equals match in it. In that case the zip
                        // built for an earlier client with the same set of differences is served
                        // again. Any mismatch in count or entries causes a rebuild.
                        if (differFiles.Count == incrementalUpdateJson.FileLists.Count)
                        {
                            var bResult = true;
                            ////文件相同，升级配置文件相同
                            foreach (var diffFile in differFiles)
                            {
                                if (!incrementalUpdateJson.FileLists.Exists(z => z.Equals(diffFile)))
                                    bResult = false;

                            }

                            bIsProduce = (!bResult);
                        }
                    }


                    // isforcedUpgrade rebuilds the zip even when the stored manifest matches.
                    if (bIsProduce || isforcedUpgrade)
                    {
                        string EmptyPath = string.Empty;
                        //合并个文件到一个压缩文件中
                        var ZipFilePath = Path.Combine(tempDir, ZipFileName);
                        // ZipFiles receives the absolute server paths, and the empty third
                        // argument is passed as given. A false result aborts the call. The old
                        // manifest stays unchanged, because it is written only after the zip
                        // succeeds.
                        if (!ZipClass.ZipFiles(differFiles.Select(f => f.ServerName).ToList<string>(), ZipFilePath, EmptyPath))
                        {
                            throw new Exception("创建压缩文件失败!");
                        }

                        ////更新增量升级配置文件
                        incrementalUpdateJson.FileLists = new List<UpdateFile>();
                        // The manifest is replaced, not merged. It records exactly the set of
                        // files in the zip, and the next request's comparison depends on that.
                        incrementalUpdateJson.FileLists.AddRange(differFiles);
                        WriteJsonFile(incrementalUpdateJsonPath, incrementalUpdateJson);

                    }
                }

            }

            // The same relative path is returned when no file differs. In that case this call
            // writes no zip, and the file exists only if an earlier call made it. Example: "4.0"
            // and version 12 return Temp4.0/12PosIncrementalUpdate4.0.zip.
            return string.Format("Temp{1}/{0}", ZipFileName, dotnetFrameworkVersion);

        }, null);


    }

    /// <summary>
    /// 产生服务器配置文件
    /// </summary>
    /// <param name="fullPath"></param> 
    /// <param name="serverVersion"></param>
    /// <returns></returns>
    private AutoUpdate GenerateServerConfig(string fullPath, int serverVersion, string posUpdateDirectory, bool isforcedUpgrade)
    {
        // This starting object is used only when no manifest file exists yet. Otherwise it is
        // replaced by the file's contents.
        AutoUpdate serverconfig = new AutoUpdate { Version = serverVersion };

        lock (_lockConfigFile)
        {
            if (System.IO.File.Exists(fullPath))
            {
                // A file that deserializes to null makes the next line throw
                // NullReferenceException.
                serverconfig = this.ReadJsonFile(fullPath);

                // The cached manifest is rebuilt only when the server version is above the stored
                // one or a forced upgrade is requested. An equal or lower version keeps the stored
                // list, even if files in POSUpdate have changed. Example: stored 11 and server 12
                // rebuilds; stored 12 and server 12 reuses.
                if (serverVersion > serverconfig.Version||isforcedUpgrade)
                {
                    serverconfig.Version = serverVersion;

                    serverconfig.FileLists = this.GenerateUpdateFiles(posUpdateDirectory);
                    this.WriteJsonFile(fullPath, serverconfig);
                }

            }
            else
            {
                serverconfig.FileLists = this.GenerateUpdateFiles(posUpdateDirectory);
                this.WriteJsonFile(fullPath, serverconfig);
            }
        }

        return serverconfig;
    }

    /// <summary>
    ///产生升级文件
    /// </summary>
    /// <param name="posUpdateDirectory"></param>
    /// <returns></returns>
    private List<UpdateFile> GenerateUpdateFiles(string posUpdateDirectory)
    {
        List<UpdateFile> updateFiles = new List<UpdateFile>();
        // Only files at the top level are listed; subfolders are not searched.
        string[] files = Directory.GetFiles(posUpdateDirectory);

        // One MD5 instance is reused for every file, and ComputeHash reads each stream to its end.
        using (var md5 = System.Security.Cryptography.MD5.Create())
        {
            foreach (string f in files)
            {
                var fileName = Path.GetFileName(f);
                // The updater executable and its serializer assembly are left out of the manifest,
                // so it never offers them for download.
                if (fileName != "JalviNo.CalteNo.PosUpdate.exe" && fileName != "JalviNo.CalteNo.PosUpdate.XmlSerializers.dll")
                {
                    using (var stream = System.IO.File.OpenRead(f))
                    {
                        UpdateFile uf = new UpdateFile();
                        uf.Name = Path.GetFileName(f);
                        uf.ServerName = f;
                        // Size is taken from the stream's byte length before the stream is hashed.
                        uf.Size = (int)stream.Length;
                        // The hash becomes lowercase hex with no separators: BitConverter gives
                        // "AB-01-...", and the replace and lowercase turn it into "ab01...". The
                        // client's LastVer must use this same form, or the comparison in
                        // GetPosFileLists treats the file as changed.
                        uf.LastVer = BitConverter.ToString(md5.ComputeHash(stream)).Replace("-", "").ToLowerInvariant();
                        updateFiles.Add(uf);
                    }
                }

            }
        }

        return updateFiles;
    }

    /// <summary>
    /// 读json文件
    /// </summary>
    /// <param name="fullPath"></param>
    /// <returns></returns>
    private AutoUpdate ReadJsonFile(string fullPath)
    {
        string data = System.IO.File.ReadAllText(fullPath);

        // The whole file is read as text and deserialized with Json.NET defaults. Both callers
        // hold _lockConfigFile around this call.
        return JsonConvert.DeserializeObject<AutoUpdate>(data);

    }

    /// <summary>
    /// 写JSON文件
    /// </summary>
    /// <param name="fullPath"></param>
    /// <param name="updateConfig"></param>
    private void WriteJsonFile(string fullPath, AutoUpdate updateConfig)
    {
        // WriteAllText overwrites any existing file at the path.
        System.IO.File.WriteAllText(fullPath, JsonConvert.SerializeObject(updateConfig, Formatting.Indented));
    }

    /// <summary>
    /// pos增量更新获取升级文件数组
    /// </summary>
    /// <returns></returns>
    [WebMethod]
    [Trace(TraceLevel = TraceLevel.Sys)]
    public byte[] GetPosTempFileLists(bool isFramework4, int currentVersion, string fileName, string pos_id, ref List<UpdateFile> differFiles)
    {

        // Any exception below is written to a JSON log file and answered with a one-byte array,
        // the same length as the answer when nothing is new.
        try
        {
            var strZipFileName = "";
            // strZipFileName is "4.0" for framework-4 clients and empty otherwise. It goes only
            // into the zip name.
            strZipFileName = isFramework4 ? "4.0" : "";
            ////从服务器中获取POS升级版本
            int serverVersion = 0;
            // A server version that fails to parse stays 0. That 0 goes into the zip name and into
            // each file's LastVer.
            int.TryParse(GetPosVersionByFramework(fileName, isFramework4), out serverVersion);

            ////记录目录
            var tempDir = Server.MapPath(string.Format("~/POS/TempPos", strZipFileName));

            if (!Directory.Exists(tempDir))
            {
                Directory.CreateDirectory(tempDir);
            }

            var directoryInfo = new DirectoryInfo(tempDir);

            List<UpdateFile> serverFiles = new List<UpdateFile>();
            foreach (FileInfo file in directoryInfo.GetFiles())
            {
                // Every non-zip file in the folder is a candidate; zips are skipped because this
                // folder also holds the zips built below. LastVer is set to the server version,
                // and InsertTempFile later stores it as the row's version.
                if (file.Extension != ".zip")
                {
                    UpdateFile uf = new UpdateFile();
                    uf.Name = file.Name;
                    uf.ServerName = file.FullName;
                    uf.LastVer = serverVersion.ToString();
                    uf.Size = (int)file.Length;
                    serverFiles.Add(uf);
                }

            }

            // An empty folder returns null, not the one-byte array.
            if (serverFiles.Count == 0)
                return null;

            //查询之前产生的升级文件
            List<UpdateFile> lstCurFile = GetExistFile(pos_id, currentVersion.ToString());

            ////产生压缩文件
            string ZipFileName = $"{serverVersion}PosTempUpdate{strZipFileName}_{Guid.NewGuid():N}.zip";
            // The GUID in the name, formatted as 32 hex digits, gives each request its own zip
            // path. This part runs without the lock.
            var ZipFilePath = Path.Combine(tempDir, ZipFileName);
            var newFiles = new List<UpdateFile>();
            foreach (var serverFile in serverFiles)
            {
                // A file counts as already delivered when this pos has a row with the same name
                // and size for the client's current version. Content is not hashed, so a changed
                // file of the same size is not sent again. Example: rows list a.dll 2048, and the
                // folder holds a.dll 2048 and b.dll 512, so only b.dll is zipped.
                UpdateFile clientFile = lstCurFile.FirstOrDefault(c => c.Name == serverFile.Name && c.Size == serverFile.Size);

                if (clientFile == null)
                {
                    newFiles.Add(serverFile);
                }
            }
            // When nothing is new, this one-byte array is what the client receives.
            byte[] bf = new byte[1];

            if (newFiles.Count > 0)
            {
                string EmptyPath = string.Empty;

                //合并要升级的文件到压缩文件中
                if (!ZipClass.ZipFiles(newFiles.Select(f => f.ServerName).ToList<string>(), ZipFilePath, EmptyPath))
                {
                    throw new Exception("创建压缩文件失败!");
                }

                // The ref list is replaced only when new files exist; otherwise the caller's list
                // comes back unchanged. The rows saved next store the server version, and
                // GetExistFile looks rows up by the client's current version. So they match once
                // the client reports that version.
                differFiles = newFiles;

                ////保存到Temp库中
                InsertTempFile(pos_id, newFiles);

            }

            if (System.IO.File.Exists(ZipFilePath)) //判断文件是否存在
            {
                bf = System.IO.File.ReadAllBytes(ZipFilePath);
            }
            // The zip is deleted after it is read, whether or not this call created it.
            // File.Delete does nothing for a missing file in an existing folder.
            System.IO.File.Delete(ZipFilePath);
            return bf;
        }
        catch (Exception ex)
        {
            var errorLog = new AutoUpdate();
            errorLog.FileLists = new List<UpdateFile>();
            errorLog.FileLists.Add(new UpdateFile { Name = ex.Message, LastVer = ex.StackTrace });
            // The log file name uses a timestamp down to the second under ~/POS. The message goes
            // in Name and the stack trace in LastVer.
            System.IO.File.WriteAllText(Server.MapPath(string.Format("~/POS/Log{0:yyyyMMddHHmmss}.json", DateTime.Now)), JsonConvert.SerializeObject(errorLog, Formatting.Indented));
            return new byte[1];
        }

    }


    /// <summary>
    /// 返回之前已经存在的文件列表
    /// </summary>
    /// <returns></returns>
    public List<UpdateFile> GetExistFile(string pos_id, string version)
    {
        List<UpdateFile> lstUpdateFile = new List<UpdateFile>();

        try
        {
            // Single quotes in both values are doubled so each stays inside its string literal,
            // and null becomes an empty string. The comparison uses like, so % or _ in a value
            // acts as a wildcard.
            string strSql = string.Format("select file_name,file_length,server_name,version from t_sys_temp_file where pos_id like '{0}' and version like '{1}' ", (pos_id ?? string.Empty).Replace("'", "''"), (version ?? string.Empty).Replace("'", "''"));

            DataTable dt = DBHelper.GetData(strSql);
            if (dt.Rows.Count > 0)
            {
                // A DBNull file_length makes Convert.ToInt32 throw InvalidCastException. The catch
                // below handles it, and the rows read before it are still returned.
                foreach (DataRow dr in dt.Rows)
                {
                    UpdateFile uf = new UpdateFile();
                    uf.Name = dr["file_name"].ToString();
                    uf.ServerName = dr["server_name"].ToString();
                    uf.Size = Convert.ToInt32(dr["file_length"]);
                    uf.LastVer = dr["version"].ToString();
                    lstUpdateFile.Add(uf);
                }
            }
        }
        catch (Exception ex)
        {
            // Errors are logged and swallowed, so a failed query looks like an empty history.
            // Callers then treat every file as new.
            SaveErrorLog(ex.Message);
        }

        return lstUpdateFile;
    }

    /// <summary>
    /// 保存临时文件列表
    /// </summary>
    /// <param name="pos_id"></param>
    /// <param name="lstFile"></param>
    /// <returns></returns>
    public bool InsertTempFile(string pos_id, List<UpdateFile> lstFile)
    {
        bool bReturn = true;
        try
        {
            // oper_date comes from the database server's getdate(); the other values are bound as
            // parameters.
            string strSql = "insert into t_sys_temp_file(file_name,file_length,oper_date,pos_id,version,server_name) values(@file_name,@file_length,getdate(),@pos_id,@version,@server_name)";
            SqlParameter[] parameters;
            foreach (UpdateFile fileNode in lstFile)
            {
                // One insert runs per file, each with its own parameter array.
                parameters = new SqlParameter[]
                {
                    new SqlParameter("@file_name", fileNode.Name),
                    new SqlParameter("@file_length", fileNode.Size),
                    new SqlParameter("@pos_id",pos_id),
                    new SqlParameter("@version",fileNode.LastVer),
                    new SqlParameter("@server_name",fileNode.ServerName)
                };

                DBHelper.ExecuteSql(strSql, parameters);

            }

        }
        catch (Exception ex)
        {
            // The first failing insert stops the loop, so files after it get no row. The method
            // logs the message and returns false.
            SaveErrorLog(ex.Message);
            bReturn = false;
        }

        return bReturn;

    }

    /// <summary>
    /// 判断指定目录下是否还存在要升级的文件
    /// 如果存在，增加版本号
    /// </summary>
    /// <returns></returns>
    [WebMethod]
    [Trace(TraceLevel = TraceLevel.Sys)]
    public bool IsExistDifferFiles(string pos_id, int currentVersion)
    {
        bool bReturn = false;

        ////记录（文件）目录
        var tempDir = Server.MapPath(string.Format("~/POS/TempPos"));
        // A missing TempPos folder, or one that holds only zip files, means there is nothing to
        // deliver.
        if (!System.IO.Directory.Exists(tempDir))
        {
            return false;
        }

        ////从Temp目录下读取文件
        var directoryInfo = new DirectoryInfo(tempDir);
        List<UpdateFile> serverFiles = new List<UpdateFile>();
        foreach (FileInfo file in directoryInfo.GetFiles())
        {
            if (file.Extension != ".zip")
            {
                UpdateFile uf = new UpdateFile();
                uf.Name = file.Name;
                uf.ServerName = file.FullName;
                uf.Size = (int)file.Length;
                serverFiles.Add(uf);
            }

        }

        if (serverFiles.Count == 0)
            return false;


        ////查询服务器的文件是否已经存在
        List<UpdateFile> lstCurFile = GetExistFile(pos_id, currentVersion.ToString());
        List<UpdateFile> differFiles = new List<UpdateFile>();
        foreach (var serverFile in serverFiles)
        {
            // This is the same name-and-size test as in GetPosTempFileLists. It tells whether that
            // method would build a non-empty zip for this pos and version, but writes no zip and
            // no rows itself.
            UpdateFile clientFile = lstCurFile.FirstOrDefault(c => c.Name == serverFile.Name && c.Size == serverFile.Size);

            if (clientFile == null)
            {
                differFiles.Add(serverFile);
            }
        }

        if (differFiles.Count > 0)
        {
            bReturn = true;
        }
        else
        {
            bReturn = false;
        }

        return bReturn;
    }

    [WebMethod]
    [Trace(TraceLevel = TraceLevel.Sys)]
    public bool PosLogin(string branchNo, string posId, string operId, string client_version)
    {
        // This wrapper and the ones after it each create their own PosServiceBll and return its
        // result. Each rethrows any caught exception and sets the local to null in finally.
        var service = new PosServiceBll();
        try
        {
            // client_version is passed along with the branch, pos and operator ids.
            return service.PosLogin(branchNo, posId, operId,client_version);
        }
        catch (Exception ex)
        {
            throw ex;
        }
        finally
        {
            service = null;
        }
    }
    /// <summary>
    /// 获取门店版本
    /// </summary>
    /// <returns></returns>
    [WebMethod]
    [Trace(TraceLevel = TraceLevel.Sys)]
    public string GetIshopVersion()
    {
        PosServiceBll service = new PosServiceBll();

        try
        {
            // The version string comes straight from the BLL.
            return service.GetIshopVersion();
        }
        catch (Exception ex)
        {
            throw ex;
        }
        finally
        {
            service = null;
        }
    }

    [WebMethod]
    [Trace(TraceLevel = TraceLevel.Sys)]
    public bool CheckBranch(string branchNo)
    {
        PosServiceBll service = new PosServiceBll();

        try
        {
            // The flag comes straight from PosServiceBll.CheckBranch.
            return service.CheckBranch(branchNo);
        }
        catch (Exception ex)
        {
            throw ex;
        }
        finally
        {
            service = null;
        }
    }

    [WebMethod]
    [Trace(TraceLevel = TraceLevel.Sys)]
    public int SetCashierPwd(string cashierId, string nPwd)
    {
        var flag = 0;
        PosServiceBll service = new PosServiceBll();

        try
        {
            // flag holds the BLL's integer result, which is returned unchanged.
            flag = service.SetCashierPwd(cashierId, nPwd);
            return flag;
        }
        catch (Exception ex)
        {
            throw ex;
        }
        finally
        {
            service = null;
        }
    }

    [WebMethod]															
    [Trace(TraceLevel = TraceLevel.ITEM)]
    public string GetItemSupSaleWay(string branchNo, string itemNo)
    {
        var service = new PosServiceBll();

        try
        {
            // Branch and item numbers go to the BLL as given.
            return service.GetItemSupSaleWay(branchNo, itemNo);
        }
        catch (Exception ex)
        {
            throw ex;
        }
        finally
        {
            service = null;
        }
    }




    [WebMethod]
    [Trace(TraceLevel = TraceLevel.ITEM)]
    public DataTable GetStockQuery(string itemNo, string subNo, string branchNO, string clsNo, string ppNo)
    {
        PosServiceBll service = new PosServiceBll();

        try
        {
            DataTable dt = service.GetStockQuery(itemNo, subNo, branchNO, clsNo, ppNo);
            // A DataTable returned from an ASMX method needs a TableName to serialize as XML. A
            // null table from the BLL would throw here.
            dt.TableName = "GetStockQuery";
            return dt;
        }
        catch (Exception ex)
        {
            throw ex;
        }
        finally
        {
            service = null;
        }
    }

    [WebMethod]
    [Trace(TraceLevel = TraceLevel.ITEM)]
    public DataTable GetStockQueryByKey(string branchNO, string keyQuery,string cashierNo,string loginBranchNo,string loginTradeType,bool isNoZero)
    {
        // Look_Franchise_Stock is read before ExecuteMethod, with "1" as the default, and trimmed
        // before it is passed on.
        string FranchiseStock = PubClass.GetSystemValue("Look_Franchise_Stock", "1");
        return ExecuteMethod((bll) =>
        {
            // loginBranchNo and loginTradeType are trimmed, so a null in either throws
            // NullReferenceException inside the lambda.
            var dt= bll.GetStockQueryByKey(branchNO, keyQuery,cashierNo,loginBranchNo.Trim(),loginTradeType.Trim(),isNoZero,FranchiseStock.Trim());
            return dt;
        },null);
    }



    /// <summary>
    /// 获取会员信息
    /// </summary>
    /// <param name="cardNo"></param>
    /// <returns></returns>
    [WebMethod]
    [Trace(TraceLevel = TraceLevel.VIP)]
    public DataTable GetVipCardInfo(string cardNo)
    {
        PosServiceBll service = new PosServiceBll();

        try
        {
            DataTable dt = service.GetVipCardInfo(cardNo);
            // The table is named so it can be serialized; a null table from the BLL throws here.
            dt.TableName = "GetVipCardInfo";
            return dt;
        }
        catch (Exception ex)
        {
            throw ex;
        }
        finally
        {
            service = null;
        }
    }

    [WebMethod]
    [Trace(TraceLevel = TraceLevel.VIP)]
    public t_rm_vip_info GetVipCardData(string cardNo, string vipAccDctType)
    {
        PosServiceBll service = new PosServiceBll();

        try
        {
            // vipAccDctType is passed through unchanged with the card number.
            return service.GetVipCardData(cardNo, vipAccDctType);
        }
        catch (Exception ex)
        {
            throw ex;
        }
        finally
        {
            service = null;
        }
    }

    [WebMethod]
    [Trace(TraceLevel = TraceLevel.VIP)]
    public t_rm_vip_info GetVipInfo(string cardNo)
    {
        PosServiceBll service = new PosServiceBll();

        try
        {
            return service.GetVipInfo(cardNo);
        }
        catch (Exception ex)
        {
            throw ex;
        }
        finally
        {
            service = null;
        }
    }

    [WebMethod]
    [Trace(TraceLevel = TraceLevel.VIP)]
    public bool CheckVipTypeIsValid(string typeId, bool isManageByArea, string branchNo)
    {
        PosServiceBll service = new PosServiceBll();
        try
        {
            var res = service.CheckVipTypeIsValid(typeId, isManageByArea, branchNo);
            // The BLL returns a result wrapper, and only its Data flag goes back to the client.
            return res.Data;
        }
        catch (Exception ex)
        {
            throw ex;
        }
        finally
        {
            service = null;
        }
    }

    [WebMethod]
    [Trace(TraceLevel = TraceLevel.VIP)]
    public bool CheckVipTypeIsValidByCardId(string cardId, bool isManageByArea, string branchNo)
    {
        PosServiceBll service = new PosServiceBll();
        try
        {
            // This is the same check as CheckVipTypeIsValid, keyed by card id instead of type id.
            // Only Data is returned.
            var res = service.CheckVipTypeIsValidByCardId(cardId, isManageByArea, branchNo);
            return res.Data;
        }
        catch (Exception ex)
        {
            throw ex;
        }
        finally
        {
            service = null;
        }
    }

    [WebMethod]
    [Trace(TraceLevel = TraceLevel.VIP)]
    public DataTable GetVipCardInfoByOthers(string whereVar, int type)
    {
        PosServiceBll service = new PosServiceBll();
        try
        {
            // whereVar and type go to the BLL as given, and the table is named for serialization.
            DataTable dt = service.GetVipCardInfoByOthers(whereVar, type);
            dt.TableName = "GetVipCardInfoByOthers";
            return dt;
        }
        catch (Exception ex)
        {
            throw ex;
        }
        finally
        {
            service = null;
        }
    }


    [WebMethod]
    [Trace(TraceLevel = TraceLevel.VIP)]
    public bool SavCardUpdatePass(string cardNo, string cardId, string oldPass, string newPass, ref string mess)
    {
        PosServiceBll service = new PosServiceBll();
        try
        {
            // mess is a ref parameter, so any message the BLL sets goes back to the client with
            // the result.
            return service.SavCardUpdatePass(cardNo, cardId, oldPass, newPass, ref mess);
        }
        catch (Exception ex)
        {
            throw ex;
        }
        finally
        {
            service = null;
        }
    }

    /// <summary>
    /// 根据卡物品购买金额
    /// </summary>
    /// <param name="branchNo"></param>
    /// <param name="vipNum"></param>
    /// <returns></returns>
    [WebMethod]
    [Trace(TraceLevel = TraceLevel.VIP)]
    public DataTable GetGoodsByVip(string branchNo, decimal vipNum)
    {
        PosServiceBll service = new PosServiceBll();
        try
        {
            DataTable dt = service.GetGoodsByVip(branchNo, vipNum);
            // A null from the BLL is replaced by an empty table. This way the TableName assignment
            // can't fail and a named table is always returned.
            if (dt == null)
            {
                dt = new DataTable();
            }
            dt.TableName = "GetGoodsByVip";
            return dt;
        }
        catch (Exception ex)
        {
            throw ex;
        }
        finally
        {
            service = null;
        }
    }

    [WebMethod]
    [Trace(TraceLevel = TraceLevel.VIP)]
    public int AddScore(string strModel, decimal add_score)
    {
        PosServiceBll service = new PosServiceBll();
        try
        {


            // strModel arrives encrypted. PubClass.DESDecrypt turns it back into JSON, and
            // Json.NET builds the vip model from it. Input that fails to decrypt or parse throws,
            // and the exception is rethrown.
            t_rm_vip_info model=JsonConvert.DeserializeObject<t_rm_vip_info>(PubClass.DESDecrypt(strModel, "DES_KEY_PLACEHOLDER"));

            var result = service.AddScore(model, add_score);
            return result.Data;
        }
        catch (Exception ex)
        {
            throw ex;
        }
        finally
        {
            service = null;
        }
    }

    [WebMethod]
    [Trace(TraceLevel = TraceLevel.VIP)]
    public DataTable GetValueTendByVipNo(string cardNo)
    {
        PosServiceBll service = new PosServiceBll();

        try
        {
            DataTable dt = service.GetValueTendByVipNo(cardNo);
            // As in GetGoodsByVip, a null result becomes an empty table before it is named.
            if (dt == null)
            {
                dt = new DataTable();
            }

            dt.TableName = "GetValueTendByVipNo";
            return dt;
        }
        catch (Exception ex)
        {
            throw ex;
        }
        finally
        {
            service = null;
        }
    }

    [WebMethod]
    [Trace(TraceLevel = TraceLevel.VIP)]
    public int CheckDelTendVip(string cardId, string itemNo)
    {
        PosServiceBll service = new PosServiceBll();

        try
        {
            // Only the Data part of the BLL result is returned.
            var result = service.CheckDelTendVip(cardId, itemNo);
            return result.Data;
        }
        catch (Exception ex)
        {
            throw ex;
        }
        finally
        {
            service = null;
        }

    }



    [WebMethod]
    [Trace(TraceLevel = TraceLevel.VIP)]
    public int UpTendVipInfo(string card_id, List<t_rm_tend_vip_info> mod)
    {
        PosServiceBll service = new PosServiceBll();
        try
        {
            // The card id and the list of tend records go to the BLL, and its Data value is
            // returned.
            var result = service.UpTendVipInfo(card_id, mod);
            return result.Data;
        }
        catch (Exception ex)
        {
            throw ex;
        }
        finally
        {
            service = null;
        }

    }


    [WebMethod]
    [Trace(TraceLevel = TraceLevel.VIP)]
    public decimal GetVipPayPoint(string strFlowNo, string strStoreNo, string strCardNo)
    {
        PosServiceBll service = new PosServiceBll();
        try
        {
            // Flow, store and card numbers go straight to the BLL, and the decimal it returns is
            // the answer.
            return service.GetVipPayPoint(strFlowNo, strStoreNo, strCardNo);
        }
        catch (Exception ex)
        {
            throw ex;
        }
        finally
        {
            service = null;
        }
    }

    [WebMethod]
    [Trace(TraceLevel = TraceLevel.VIP)]
    public decimal GetVipPayRemainPoint(string strFlowNo, string strStoreNo, string strCardNo)
    {
        PosServiceBll service = new PosServiceBll();
        try
        {
            // This is the same pattern as GetVipPayPoint, calling the BLL's remaining-point
            // lookup.
            return service.GetVipPayRemainPoint(strFlowNo, strStoreNo, strCardNo);
        }
        catch (Exception ex)
        {
            throw ex;
        }
        finally
        {
            service = null;
        }
    }


    [WebMethod]
    [Trace(TraceLevel = TraceLevel.VIP)]
    public int InserGoodsFlow(DataTable dtVipGood, string branchNo, string card_id, string operId, decimal adAcc)
    {
        PosServiceBll service = new PosServiceBll();

        try
        {
            // The goods table and the account values go to the BLL unchanged, and its integer
            // result is returned.
            return service.InserGoodsFlow(dtVipGood, branchNo, card_id, operId, adAcc);
        }
        catch (Exception ex)
        {
            throw ex;
        }
        finally
        {
            service = null;
        }
    }


    [WebMethod]
    [Trace(TraceLevel = TraceLevel.VIP | TraceLevel.POS_SELL)]
    public bool SavCardAddAmtByRMB(string storeNo, string cashierNO, string shiftNumber, string sheetNo, string cardId, string cardNo, decimal addAmt, decimal addAcc, string strRemainAmt, decimal payAmt, string payType, string payCardNum, string checkdata)
    {
        PosServiceBll service = new PosServiceBll();

        try
        {
            // All thirteen values, including checkdata, are passed to the BLL in the same order.
            return service.SavCardAddAmtByRMB(storeNo, cashierNO, shiftNumber, sheetNo, cardId, cardNo, addAmt, addAcc, strRemainAmt, payAmt, payType, payCardNum, checkdata);
        }
        catch (Exception ex)
        {
            throw ex;
        }
        finally
        {
            service = null;
        }
    }

    [WebMethod]
    [Trace(TraceLevel = TraceLevel.VIP | TraceLevel.POS_SELL)]
    public bool SavCardAddAmtByRMBForWeight(string storeNo, string cashierNO, string shiftNumber, string sheetNo, string cardId, string cardNo, decimal addAmt, decimal addAcc, string strRemainAmt, decimal payAmt, string payType, string payCardNum, string snedCode, int sendGiftQty,int sendGiftCnt, string checkdata)
    {
        PosServiceBll service = new PosServiceBll();

        try
        {
            // This adds the gift code and the gift quantity and count to the arguments of
            // SavCardAddAmtByRMB.
            return service.SavCardAddAmtByRMBForWeight(storeNo, cashierNO, shiftNumber, sheetNo, cardId, cardNo, addAmt, addAcc, strRemainAmt, payAmt, payType, payCardNum, snedCode,sendGiftQty, sendGiftCnt, checkdata);
        }
        catch (Exception ex)
        {
            throw ex;
        }
        finally
        {
            service = null;
        }
    }


    [WebMethod]
    [Trace(TraceLevel = TraceLevel.VIP | TraceLevel.POS_SELL)]
    public bool SavCardAddAmtByRMBForWeightBySendCnt(string storeNo, string cashierNO, string shiftNumber,
        string sheetNo, string cardId, string cardNo, decimal addAmt, decimal addAcc, string strRemainAmt,
        decimal payAmt, string payType, string payCardNum, string snedCode, int sendGiftQty,
        int sendGiftCnt, string sendCnt, string sendAmt, string saleId,string checkdata)
    {
        PosServiceBll service = new PosServiceBll();

        try
        {
            // This calls the BLL's SavCardAddAmtByRMBForWeight with sendCnt, sendAmt and saleId
            // placed after sendGiftCnt. So this method and the one above call the same BLL method
            // name with different argument lists.
            return service.SavCardAddAmtByRMBForWeight(storeNo, cashierNO, shiftNumber, sheetNo, cardId, cardNo, addAmt, addAcc, strRemainAmt, payAmt, payType, payCardNum, snedCode, sendGiftQty, sendGiftCnt,sendCnt, sendAmt,  saleId, checkdata);
        }
        catch (Exception ex)
        {
            throw ex;
        }
        finally
        {
            service = null;
        }
    }
  
}
