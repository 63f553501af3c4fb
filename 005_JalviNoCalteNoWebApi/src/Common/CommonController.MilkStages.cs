/*
 * Serves HTTP endpoints that take a JSON body, check that the required keys are present, pass the
 * values to ComAS and wrap what comes back in response objects. Most lookups follow one of two
 * patterns. A by-id lookup fills data only when exactly one record matches. A paged grid query
 * drops paging when loadAll is set and then reports the returned row count as the total. Most
 * endpoints turn exceptions into a response with success false and the exception text instead of
 * throwing. The two upload methods save the first posted file under ~/Photo with a GUID-prefixed
 * name, and both refuse server-script names through IsServerScriptFile and the static
 * ServerScriptExtensions set.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using JalviNo.CalteNo.Application.Common;
using JalviNo.CalteNo.Application.Impl;
using JalviNo.CalteNo.Application.Vip;
using JalviNo.CalteNo.Common;
using JalviNo.CalteNo.Domain.Common.Repository;
using JalviNo.CalteNo.Domain.Core.UnitOfW;
using JalviNo.CalteNo.Entity;
using JalviNo.CalteNo.Entity.Common;
using JalviNo.CalteNo.Entity.Vip;
using JalviNo.CalteNo.Infrastructure.Data.EF;
using JalviNo.CalteNo.Infrastructure.Tools;
using JalviNo.CalteNo.PublicComponent;
using JalviNo.CalteNo.PublicComponent.ConfigManager;
using JalviNo.CalteNo.WebApi.Models;
using JalviNo.eShop.PosModel;
using EVMETOR.Common;
using EVMETOR.ISHOP4.BLL;
using EVMETOR.ISHOP4.MODEL;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing.Text;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Web;
using System.Web.Http;
using System.Web.UI.WebControls;
using JalviNo.CalteNo.Application.Core;
using System.Runtime.ConstrainedExecution;

namespace JalviNo.CalteNo.WebApi.Common
{
    public partial class CommonController : BaseController
    {
        #region 查询商品剩余小时数

        /// <summary>
        /// 查询商品剩余小时数
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        [HttpPost]
        public QueryListResponseDTO<MSaleInfoDTO> MQueryItemSaleInfo([FromBody]JObject data)
        {
            var reponse = new QueryListResponseDTO<MSaleInfoDTO>();
            try
            {
                if (data == null)
                {
                    reponse.success = false;
                    reponse.message = string.Format(Message.ArgNull, "data");
                    return reponse;
                }
                // item_no and branch_no are read straight from the body before the parameter
                // dictionary is built, so they can fill in those keys when the dictionary from
                // CreateQueryParamDic lacks them.
                string item_no = data["item_no"].ToObject<string>();              
                string branch_no = data["branch_no"].ToObject<string>();                
                Dictionary<string, object> queryDic = CreateQueryParamDic(data);

                // Keys already in the dictionary win. The explicit values are only added when
                // missing, which also keeps Dictionary.Add from throwing on a duplicate key.
                if (!queryDic.Keys.Contains("item_no"))
                {
                    queryDic.Add("item_no", item_no);
                }
                if (!queryDic.Keys.Contains("branch_no"))
                {
                    // Only an exact empty string falls back to the logged-in branch: branch_no ""
                    // becomes CurrentBranchNo, while "B01" is passed on unchanged.
                    queryDic.Add("branch_no", branch_no == "" ? CurrentBranchNo : branch_no);
                }
                // The current operator and branch are passed to the service alongside the filter
                // dictionary.
                var results = ComAS.MQueryItemSaleInfo(queryDic, CurrentOperId, CurrentBranchNo);

                // An empty or null result sets data to null rather than leaving an empty list, so
                // a client has to handle a missing list as well as a filled one.
                if (results != null && results.Count > 0)
                {
                    reponse.data.AddRange(results);
                } 
                else
                {
                    reponse.data = null;
                }

                return reponse;
            }
            catch (Exception ex)
            {
                // Any exception ends here and comes back as success false with the exception text
                // as the message.
                reponse.success = false;
                reponse.message = ex.Message;
                return reponse;
            }
        }
        #endregion

        #region 图片附件上传(通用)

        /// <summary>
        /// 图片附件上传(通用)
        ///只实现单个文件上传
        /// </summary>
        /// <returns></returns>
        public JObject UpLoadFileMobbile()
        {
            // Every outcome, success or failure, is returned as one "result" property inside this
            // object, not as an HTTP error status.
            JObject JsonContect = new JObject();
            try
            {

                // This is the virtual root for saved files; relateType may append a subfolder
                // further down.
                string RelativePath = "~/Photo/"; //上传文件的虚拟路径""
                // extension is a caller-declared list of allowed types, read from the request
                // values. The actual file extension has to appear inside this string.
                string extension = HttpContext.Current.Request["extension"] != null ? HttpContext.Current.Request["extension"].ToString() : "";//文件类型(文档/图信/图片/视频/音频/可执行文件)
                string relateType = HttpContext.Current.Request["relateType"] != null ? HttpContext.Current.Request["relateType"].ToString() : "";//单据类型(订单/询价单/采购单)
                HttpFileCollection files = HttpContext.Current.Request.Files;

                // relateType and extension are both required. If either is blank or missing, code
                // 999 is returned before any file is looked at.
                if (string.IsNullOrWhiteSpace(relateType))
                {
                    gd<int, string> fail = new gd<int, string>(999, "参数错误");
                    JsonContect.Add("result", JObject.FromObject(fail));
                    return JsonContect;
                }
                if (string.IsNullOrWhiteSpace(extension))
                {
                    gd<int, string> fail = new gd<int, string>(999, "参数错误");
                    JsonContect.Add("result", JObject.FromObject(fail));
                    return JsonContect;
                }

                // A request with no posted file returns code 999 with a message asking the user to
                // choose a file.
                if (files == null || files.Count <= 0)
                {
                    gd<int, string> fail = new gd<int, string>(999, "请选择文件");
                    JsonContect.Add("result", JObject.FromObject(fail));
                    return JsonContect;
                }
                // Only the first posted file is handled; any further files in the same request are
                // ignored.
                HttpPostedFile file = files[0];
                // The extension is taken without its dot and lowered, so "Photo.JPG" gives "jpg".
                var Extensional = Path.GetExtension(file.FileName).Replace(".", "").ToLower();//实际文件扩展名
                // Code 22 is returned when the name has no extension, or the lowered declared
                // string does not contain the extension (a substring search, so "jpg,png" accepts
                // "jpg"), or IsServerScriptFile flags the name.
                if (string.IsNullOrWhiteSpace(Path.GetExtension(file.FileName)) || extension.ToLower().IndexOf(Extensional) < 0 || IsServerScriptFile(file.FileName))
                {
                    gd<int, string> failtype = new gd<int, string>(22, "文件格式不合法");
                    JsonContect.Add("result", JObject.FromObject(failtype));
                    return JsonContect;
                }
                // Only "Item" adds a subfolder, giving "~/Photo/Item". Any other relateType keeps
                // the plain "~/Photo/" root.
                switch (relateType)
                {
                    case "Item":
                        RelativePath += "Item";
                        break;
                }
                // The folder is mapped to a physical path and created on first use, so SaveAs does
                // not fail because a directory is missing.
                if (!Directory.Exists(HttpContext.Current.Server.MapPath(RelativePath)))
                {
                    Directory.CreateDirectory(HttpContext.Current.Server.MapPath(RelativePath)); //如果不存在当前路径则创建新的文件夹
                }

                // A new GUID is put in front of the bare file name, and Path.GetFileName drops any
                // client-side folders. Two uploads of "a.png" therefore become separate files such
                // as "<guid>a.png" and never overwrite each other.
                string excel = Guid.NewGuid().ToString() + Path.GetFileName(file.FileName);
                file.SaveAs(HttpContext.Current.Server.MapPath(RelativePath + "/" + excel));
                // Code 0 carries the virtual path of the saved file. Because of the joining "/",
                // an Item upload yields "~/Photo/Item/<guid>a.png" and any other upload yields
                // "~/Photo//<guid>a.png".
                JsonContect.Add("result", JObject.FromObject(new ge<int, string>(0, RelativePath + "/" + excel)));
                return JsonContect;
            }
            catch (Exception)
            {
                // Any failure, such as a save error, becomes code 999 with a generic retry
                // message. The exception text is not passed back.
                JsonContect.Add("result", JObject.FromObject(new gd<int, string>(999, "出现错误!请刷新页面重试!")));
                return JsonContect;
            }
        }


        /// <summary>
        /// 图片附件上传(通用)
        //  只实现单个文件上传/不作文件类型验证（服务器端脚本除外）
        /// </summary>
        /// <returns></returns>
        public JObject UpLoadFileMobbile2()
        {
            // Follows the same flow as UpLoadFileMobbile but with no extension or relateType
            // parameters: the first posted file is always saved directly under "~/Photo/".
            JObject JsonContect = new JObject();
            try
            {
                string RelativePath = "~/Photo/"; //上传文件的虚拟路径""
                HttpFileCollection files = HttpContext.Current.Request.Files;
                if (files == null || files.Count <= 0)
                {
                    gd<int, string> fail = new gd<int, string>(999, "请选择文件");
                    JsonContect.Add("result", JObject.FromObject(fail));
                    return JsonContect;
                }
                HttpPostedFile file = files[0];
                // This is the only type check here: "report.pdf" passes and "page.aspx" is refused
                // with code 22.
                if (IsServerScriptFile(file.FileName))
                {
                    gd<int, string> failtype = new gd<int, string>(22, "文件格式不合法");
                    JsonContect.Add("result", JObject.FromObject(failtype));
                    return JsonContect;
                }
                // The folder is created when missing, just as in the first upload method.
                if (!Directory.Exists(HttpContext.Current.Server.MapPath(RelativePath)))
                {
                    Directory.CreateDirectory(HttpContext.Current.Server.MapPath(RelativePath)); //如果不存在当前路径则创建新的文件夹
                }

                // The GUID prefix keeps stored names unique. The returned path takes the form
                // "~/Photo//<guid>name".
                string excel = Guid.NewGuid().ToString() + Path.GetFileName(file.FileName);
                file.SaveAs(HttpContext.Current.Server.MapPath(RelativePath + "/" + excel));
                JsonContect.Add("result", JObject.FromObject(new ge<int, string>(0, RelativePath + "/" + excel)));
                return JsonContect;
            }
            catch (Exception)
            {
                // Errors are reduced to code 999 and the generic retry message, the same as in
                // UpLoadFileMobbile.
                JsonContect.Add("result", JObject.FromObject(new gd<int, string>(999, "出现错误!请刷新页面重试!")));
                return JsonContect;
            }
        }

        #endregion

        /// <summary>
        /// 服务器端可执行的脚本文件扩展名
        /// </summary>
        private static readonly HashSet<string> ServerScriptExtensions = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "asp", "aspx", "ashx", "asmx", "asa", "asax", "ascx", "axd", "cdx", "cer", "cshtml", "vbhtml",
            "config", "svc", "rem", "soap", "shtml", "shtm", "stm", "idc", "htr", "php", "jsp"
        };

        /// <summary>
        /// 判断文件是否为服务器端脚本
        /// </summary>
        private static bool IsServerScriptFile(string fileName)
        {
            // A null name is treated as empty. Directory parts are removed and trailing dots and
            // spaces trimmed, because Windows drops those characters when it creates a file.
            // Without the trim, "shell.aspx. " would not yield the extension "aspx".
            string name = Path.GetFileName(fileName ?? "").TrimEnd('.', ' ');
            // The set was built with OrdinalIgnoreCase, so "A.ASPX" matches "aspx". A name with no
            // extension gives "" and is not matched.
            return ServerScriptExtensions.Contains(Path.GetExtension(name).TrimStart('.'));
        }

        #region  手机店员查询图片

        /// <summary>
        /// 手机店员查询图片
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public List<PhonePicture> QueryPhonePicture([FromBody] JObject data)
        {
            // The list stays empty when the service finds nothing; only an exception changes the
            // return value to null.
            List<PhonePicture> pictures = new List<PhonePicture>();
            try
            {
                var query = CreateQueryParamDic(data);
                var typeNo = data["typeNo"];
                if (typeNo != null)
                {
                    string _type = typeNo.ToString();
                }

                // The service result is appended to the list. List.AddRange throws on a null
                // argument, and the catch below turns that into a null return.
                var result = ComAS.QueryPhonePicture(query);
                pictures.AddRange(result);
            }
            catch (Exception ex)
            {
                // On any failure callers get null, not an empty list, and no message is kept.
                return null;
            }

            return pictures;
        }

        #endregion


        #region 微服务注册
        ///// <summary>
        ///// 微服务注册
        ///// </summary>
        ///// <returns></returns>
        [HttpPost]
        public JObject WapRegisterService()
        {
            // The reply holds nothing but a "success" flag.
            JObject JsonContect = new JObject();
            try
            {
                // The outcome comes entirely from the service call. An exception is reported as
                // success false with no message.
                bool isSuccess = ComAS.WapRegisterService();

                JsonContect.Add(new JProperty("success", isSuccess));
            }
            catch (Exception ex)
            {
                JsonContect.Add(new JProperty("success", false));
            }
            return JsonContect;
        }

        #endregion


        #region 获取助记码
        ///// <summary>
        ///// 获取助记码
        ///// </summary>
        ///// <returns></returns>
        [HttpPost]
        public BaseResponseDTO GetZJM([FromBody]JObject data)
        {
            var reponse = new BaseResponseDTO();
            try
            {
                if (data == null)
                {
                    reponse.success = false;
                    reponse.message = string.Format(Message.ArgNull, "data");
                    return reponse;
                }
                // "code" must be present in the body; its value is what gets passed to
                // ComAS.GetZJM.
                if (data["code"] == null)
                {
                    reponse.success = false;
                    reponse.message = string.Format(Message.ArgNull, "code");
                    return reponse;
                }
                string itemNo = data["code"].ToObject<string>();
                // An empty code returns the response untouched: no message, and success left as
                // the response type sets it.
                if (string.IsNullOrEmpty(itemNo))
                {
                    return reponse;
                }
                var msg = ComAS.GetZJM(itemNo);//获取助记码

                // The result travels back in message, not in a data field, so clients read the
                // returned code from there.
                reponse.message = msg;

                return reponse;

            }
            catch (Exception ex)
            {
                // Exceptions overwrite message with their own text and set success false.
                reponse.success = false;
                reponse.message = ex.Message;
                return reponse;
            }
        }

        #endregion

        #region 2018年4月2日  查询 机构(用于单据打印查询机构)

        /// <summary>
        /// 查询 机构
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        [HttpPost]
        public virtual QueryListResponseDTO<BranchDTO> MQueryBranchesForSheet([FromBody]JObject data)
        {
            var reponse = new QueryListResponseDTO<BranchDTO>();
            try
            {
                if (data == null)
                {
                    reponse.success = false;
                    reponse.message = string.Format(Message.ArgNull, "data");
                    return reponse;
                }
                // tradeType and filterTradeType only need to be present; this method does not
                // check their values.
                if (data["tradeType"] == null)
                {
                    reponse.success = false;
                    reponse.message = string.Format(Message.ArgNull, "tradeType");
                    return reponse;
                }
                if (data["filterTradeType"] == null)
                {
                    reponse.success = false;
                    reponse.message = string.Format(Message.ArgNull, "filterTradeType");
                    return reponse;
                }

                // The login's branch and trade type are added after the body's parameters.
                // Dictionary.Add throws if the body already produced either key, and that
                // exception lands in the catch below.
                Dictionary<string, object> queryDic = CreateQueryParamDic(data);
                queryDic.Add("loginBranchNo", CurrentBranchNo);
                queryDic.Add("loginTradeType", GlobalContext.Gvar.TradeType);
                // IsAreaLogin and CurrentAreaNo are passed to the service together with the
                // dictionary.
                var results = ComAS.MQueryBranchesForSheet(IsAreaLogin, CurrentAreaNo, queryDic);
                // The system variable dcm_branch_mode is read with "0" passed as the second
                // argument.
                var dcm_branch_mode = ComAS.GetSystemVarById("dcm_branch_mode", "0");
                // && binds tighter than ||, so this reads as (results non-empty and mode "1") or
                // mode "2". Mode "1" needs results, mode "2" enters regardless, and any other
                // value such as "0" keeps the first list.
                if (results != null && results.Count > 0 && dcm_branch_mode == "1" || dcm_branch_mode == "2")
                {
                    // The ids of the branches found are collected. The list is then replaced by
                    // QueryBranchStockByBranch for those ids, with the mode passed as an integer
                    // ("1" becomes 1, "2" becomes 2).
                    var ids = results.Select(p => p.id).ToArray();

                    results = ComAS.QueryBranchStockByBranch(ids, dcm_branch_mode.TryInt());
                }
                // Branches are sorted by id ascending, whichever of the two queries produced them.
                results = results.OrderBy(t => t.id).ToList();

                reponse.data.AddRange(results);

                return reponse;
            }
            catch (Exception ex)
            {
                reponse.success = false;
                reponse.message = ex.Message;
                return reponse;
            }
        }

        #endregion

        #region 库位相关操作

        #region  库位查询(根据库位编号查询)
        /// <summary>
        /// 库位查询(根据库位编号查询)
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        [HttpPost]
        public QueryOneResponseDTO<PlaceInfoDTO> QueryPalceInfoById([FromBody]JObject data)
        {
            var reponse = new QueryOneResponseDTO<PlaceInfoDTO>();
            try
            {
                if (data == null)
                {
                    reponse.success = false;
                    reponse.message = string.Format(Message.ArgNull, "data");
                    return reponse;
                }
                if (data["id"] == null)
                {
                    reponse.success = false;
                    reponse.message = string.Format(Message.ArgNull, "id");
                    return reponse;
                }
                string id = data["id"].ToObject<string>();
                // id must not be blank after trimming, so "  " is refused just like "".
                if (string.IsNullOrEmpty(id.Trim()))
                {
                    reponse.success = false;
                    reponse.message = string.Format("请输入库位编码！", id);
                    return reponse;
                }
                string operType = null;
                if (data["operType"] != null)
                {
                    operType = data["operType"].ToObject<string>();
                }
                // The lookup is scoped to the logged-in branch.
                List<PlaceInfoDTO> place = ComAS.QueryPalceInfoById(id, CurrentBranchNo);
                if (place != null && place.Count > 0)
                {
                    // More than one match is treated as ambiguous: data stays null and count holds
                    // the number of matches. For example, three places sharing the code give count
                    // 3 with no record.
                    if (place.Count > 1)
                    {
                        reponse.data = null;
                        reponse.count = place.Count;
                    }
                    else
                    {
                        reponse.data = place[0];
                        reponse.count = place.Count;
                    }
                }
                else
                {
                    // When nothing matches, success is not set to false; count 0 and a "missing or
                    // disabled" message are set instead. Callers have to check data or count, not
                    // success alone.
                    reponse.data = null;
                    reponse.count = 0;
                    reponse.message = string.Format("库位【{0}】不存在或已被停用！", id);
                }
                return reponse;

            }
            catch (Exception ex)
            {
                reponse.success = false;
                reponse.message = ex.Message;
                return reponse;
            }
        }
        #endregion

        #region 分页查询库位信息
        /// <summary>
        /// 分页查询库位信息
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        [HttpPost]
        public GridResponseDTO<PlaceInfoDTO> QueryPalceInfos([FromBody]JObject data)
        {
            var reponse = new GridResponseDTO<PlaceInfoDTO>();
            try
            {
                if (data == null)
                {
                    reponse.success = false;
                    reponse.message = string.Format(Message.ArgNull, "data");
                    return reponse;
                }
                // rows and page must both be present even when loadAll is true, because these
                // checks run before loadAll is read.
                if (data["rows"] == null)
                {
                    reponse.success = false;
                    reponse.message = string.Format(Message.ArgNull, "rows");
                    return reponse;
                }
                if (data["page"] == null)
                {
                    reponse.success = false;
                    reponse.message = string.Format(Message.ArgNull, "page");
                    return reponse;
                }
                // A JSON null in rows or page converts to a null int and is passed to the service
                // as null.
                int? rows = data["rows"].ToObject<int?>();
                int? page = data["page"].ToObject<int?>();
                bool loadAll = (data["loadAll"] == null) ? false : data["loadAll"].ToObject<bool>();
                // loadAll clears paging, so the service is called with null page and rows.
                if (loadAll)
                {
                    rows = null;
                    page = null;
                }
                string query = (data["query"] == null) ? "" : data["query"].ToObject<string>();
                var operType = (data["operType"] == null) ? null : data["operType"].ToObject<string>();
                var status = (data["status"] == null) ? null : data["status"].ToObject<string>();
                int count = 0;
                var result = new List<PlaceInfoDTO>();
                string branchNo = CurrentBranchNo;
                // The search is scoped to CurrentBranchNo, and the service reports the total
                // through the out parameter.
                result = ComAS.QueryPalceInfos(query, page, rows, branchNo, out count);
                // With loadAll, total becomes the number of rows returned; 37 records give total
                // 37. Otherwise total is whatever count the service reported.
                if (loadAll)
                {
                    count = result.Count;
                }
                // Rows are appended only when there are results, while total is set in either
                // case.
                if (result != null && result.Count > 0)
                {
                    reponse.rows.AddRange(result);

                }
                reponse.total = count;
                return reponse;
            }
            catch (Exception ex)
            {
                reponse.success = false;
                reponse.message = ex.Message;
                return reponse;
            }
        }
        #endregion


        #endregion

        #region 奶粉阶段相关操作

        #region 分页查询奶粉阶段信息
        /// <summary>
        /// 分页查询奶粉阶段信息
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        [HttpPost]
        public GridResponseDTO<BaseCodeDTO> QueryBabyMilkStages([FromBody]JObject data)
        {
            var reponse = new GridResponseDTO<BaseCodeDTO>();
            try
            {
                if (data == null)
                {
                    reponse.success = false;
                    reponse.message = string.Format(Message.ArgNull, "data");
                    return reponse;
                }
                // The paging contract matches QueryPalceInfos: both keys are required and loadAll
                // overrides them.
                if (data["rows"] == null)
                {
                    reponse.success = false;
                    reponse.message = string.Format(Message.ArgNull, "rows");
                    return reponse;
                }
                if (data["page"] == null)
                {
                    reponse.success = false;
                    reponse.message = string.Format(Message.ArgNull, "page");
                    return reponse;
                }
                int? rows = data["rows"].ToObject<int?>();
                int? page = data["page"].ToObject<int?>();
                bool loadAll = (data["loadAll"] == null) ? false : data["loadAll"].ToObject<bool>();
                if (loadAll)
                {
                    rows = null;
                    page = null;
                }
                string query = (data["query"] == null) ? "" : data["query"].ToObject<string>();
                int count = 0;
                var result = new List<BaseCodeDTO>();
                // There is no branch filter here; only query, page and rows reach the service.
                result = ComAS.QueryBabyMilkStages(query, page, rows, out count);
                // The loadAll total is recounted from the returned list, exactly as in the place
                // query.
                if (loadAll)
                {
                    count = result.Count;
                }
                if (result != null && result.Count > 0)
                {
                    reponse.rows.AddRange(result);

                }
                reponse.total = count;
                return reponse;
            }
            catch (Exception ex)
            {
                reponse.success = false;
                reponse.message = ex.Message;
                return reponse;
            }
        }
        #endregion

        #region 奶粉阶段查询(根据奶粉阶段编号查询)
        /// <summary>
        /// 奶粉阶段查询(根据奶粉阶段编号查询)
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        [HttpPost]
        public QueryOneResponseDTO<BaseCodeDTO> QueryBabyMilkStageById([FromBody]JObject data)
        {
            var reponse = new QueryOneResponseDTO<BaseCodeDTO>();
            try
            {
                if (data == null)
                {
                    reponse.success = false;
                    reponse.message = string.Format(Message.ArgNull, "data");
                    return reponse;
                }
                if (data["id"] == null)
                {
                    reponse.success = false;
                    reponse.message = string.Format(Message.ArgNull, "id");
                    return reponse;
                }
                string id = data["id"].ToObject<string>();
                // A blank or whitespace-only id is refused before the service is called.
                if (string.IsNullOrEmpty(id.Trim()))
                {
                    reponse.success = false;
                    reponse.message = string.Format("请输入编码！", id);
                    return reponse;
                }
                // The lookup uses the id alone, with no branch scope.
                List<BaseCodeDTO> place = ComAS.QueryBabyMilkStageById(id);
                if (place != null && place.Count > 0)
                {
                    // Several matches leave data null and put the match count in count.
                    if (place.Count > 1)
                    {
                        reponse.data = null;
                        reponse.count = place.Count;
                    }
                    else
                    {
                        reponse.data = place[0];
                        reponse.count = place.Count;
                    }
                }
                else
                {
                    // This is the one by-id lookup here that sets no message when nothing matches;
                    // only count 0 and data null signal that.
                    reponse.data = null;
                    reponse.count = 0;
                }
                return reponse;

            }
            catch (Exception ex)
            {
                reponse.success = false;
                reponse.message = ex.Message;
                return reponse;
            }
        }
        #endregion

        #region 奶粉阶段查询(根据奶粉阶段编号查询)
        /// <summary>
        /// 奶粉阶段查询(根据奶粉阶段编号查询)
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        [HttpPost]
        public QueryOneResponseDTO<BaseMilkStageDTO> QueryMilkStageById([FromBody]JObject data)
        {
            var reponse = new QueryOneResponseDTO<BaseMilkStageDTO>();
            try
            {
                if (data == null)
                {
                    reponse.success = false;
                    reponse.message = string.Format(Message.ArgNull, "data");
                    return reponse;
                }
                if (data["id"] == null)
                {
                    reponse.success = false;
                    reponse.message = string.Format(Message.ArgNull, "id");
                    return reponse;
                }
                string id = data["id"].ToObject<string>();
                if (string.IsNullOrEmpty(id.Trim()))
                {
                    reponse.success = false;
                    reponse.message = string.Format("请输入奶粉阶段编码！", id);
                    return reponse;
                }
                // Calls ComAS.QueryMilkStageById and returns BaseMilkStageDTO records, which
                // differs from QueryBabyMilkStageById even though the id checks are the same.
                List<BaseMilkStageDTO> place = ComAS.QueryMilkStageById(id);
                if (place != null && place.Count > 0)
                {
                    // Ambiguous codes return the count without a record, so a client can tell
                    // "several" apart from "none".
                    if (place.Count > 1)
                    {
                        reponse.data = null;
                        reponse.count = place.Count;
                    }
                    else
                    {
                        reponse.data = place[0];
                        reponse.count = place.Count;
                    }
                }
                else
                {
                    // When nothing matches, the requested code is put into the message, and
                    // success is left unchanged.
                    reponse.data = null;
                    reponse.count = 0;
                    reponse.message = string.Format("奶粉阶段【{0}】不存在！", id);
                }
                return reponse;

            }
            catch (Exception ex)
            {
                reponse.success = false;
                reponse.message = ex.Message;
                return reponse;
            }
        }
        #endregion

        #region 分页查询奶粉阶段信息
        /// <summary>
        /// 分页查询奶粉阶段信息
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        [HttpPost]
        public GridResponseDTO<BaseMilkStageDTO> QueryMilkStages([FromBody]JObject data)
        {
            var reponse = new GridResponseDTO<BaseMilkStageDTO>();
            try
            {
                if (data == null)
                {
                    reponse.success = false;
                    reponse.message = string.Format(Message.ArgNull, "data");
                    return reponse;
                }
                if (data["rows"] == null)
                {
                    reponse.success = false;
                    reponse.message = string.Format(Message.ArgNull, "rows");
                    return reponse;
                }
                if (data["page"] == null)
                {
                    reponse.success = false;
                    reponse.message = string.Format(Message.ArgNull, "page");
                    return reponse;
                }
                int? rows = data["rows"].ToObject<int?>();
                int? page = data["page"].ToObject<int?>();
                // The condition is written the other way round from the sibling methods but means
                // the same: a missing loadAll counts as false.
                bool loadAll = (data["loadAll"] != null) ? data["loadAll"].ToObject<bool>() : false;
                if (loadAll)
                {
                    rows = null;
                    page = null;
                }
                string query = (data["query"] == null) ? "" : data["query"].ToObject<string>();
                var operType = (data["operType"] == null) ? null : data["operType"].ToObject<string>();
                var status = (data["status"] == null) ? null : data["status"].ToObject<string>();
                int count = 0;
                var result = new List<BaseMilkStageDTO>();
                string branchNo = CurrentBranchNo;
                // Only query, page and rows reach the service, and count comes back through the
                // out parameter.
                result = ComAS.QueryMilkStages(query, page, rows, out count);
                // loadAll replaces the service count with the size of the returned list.
                if (loadAll)
                {
                    count = result.Count;
                }
                if (result != null && result.Count > 0)
                {
                    reponse.rows.AddRange(result);

                }
                reponse.total = count;
                return reponse;
            }
            catch (Exception ex)
            {
                reponse.success = false;
                reponse.message = ex.Message;
                return reponse;
            }
        }
        #endregion


        #endregion

        #region 会员群组相关操作

        #region 分页查询会员群组信息
        /// <summary>
        /// 分页查询会员群组信息
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        [HttpPost]
        public GridResponseDTO<BaseVipGroupDTO> QueryVipGroups([FromBody]JObject data)
        {
            var reponse = new GridResponseDTO<BaseVipGroupDTO>();
            try
            {
                if (data == null)
                {
                    reponse.success = false;
                    reponse.message = string.Format(Message.ArgNull, "data");
                    return reponse;
                }
                if (data["rows"] == null)
                {
                    reponse.success = false;
                    reponse.message = string.Format(Message.ArgNull, "rows");
                    return reponse;
                }
                if (data["page"] == null)
                {
                    reponse.success = false;
                    reponse.message = string.Format(Message.ArgNull, "page");
                    return reponse;
                }
                int? rows = data["rows"].ToObject<int?>();
                int? page = data["page"].ToObject<int?>();
                bool loadAll = (data["loadAll"] == null) ? false : data["loadAll"].ToObject<bool>();
                if (loadAll)
                {
                    rows = null;
                    page = null;
                }
                string query = (data["query"] == null) ? "" : data["query"].ToObject<string>();
                // type defaults to "" when absent and is passed last, after the out count.
                string type = (data["type"] == null) ? "" : data["type"].ToObject<string>();
                int count = 0;
                var result = new List<BaseVipGroupDTO>();
                result = ComAS.QueryVipGroups(query, page, rows, out count, type);
                // With loadAll, the total is taken from the rows actually returned.
                if (loadAll)
                {
                    count = result.Count;
                }
                if (result != null && result.Count > 0)
                {
                    reponse.rows.AddRange(result);

                }
                reponse.total = count;
                return reponse;
            }
            catch (Exception ex)
            {
                reponse.success = false;
                reponse.message = ex.Message;
                return reponse;
            }
        }
        #endregion

        #region 会员群组查询(根据会员群组编号查询)
        /// <summary>
        /// 会员群组查询(根据会员群组编号查询)
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        [HttpPost]
        public QueryOneResponseDTO<BaseVipGroupDTO> QueryVipGroupById([FromBody]JObject data)
        {
            var reponse = new QueryOneResponseDTO<BaseVipGroupDTO>();
            try
            {
                if (data == null)
                {
                    reponse.success = false;
                    reponse.message = string.Format(Message.ArgNull, "data");
                    return reponse;
                }
                if (data["id"] == null)
                {
                    reponse.success = false;
                    reponse.message = string.Format(Message.ArgNull, "id");
                    return reponse;
                }
                string id = data["id"].ToObject<string>();
                // The trimmed id has to be non-empty, otherwise a prompt for the group code is
                // returned.
                if (string.IsNullOrEmpty(id.Trim()))
                {
                    reponse.success = false;
                    reponse.message = string.Format("请输入群组编码！", id);
                    return reponse;
                }
                // The group lookup is not scoped to a branch.
                List<BaseVipGroupDTO> place = ComAS.QueryVipGroupById(id);
                if (place != null && place.Count > 0)
                {
                    // Duplicate codes give data null together with the count of matching groups.
                    if (place.Count > 1)
                    {
                        reponse.data = null;
                        reponse.count = place.Count;
                    }
                    else
                    {
                        reponse.data = place[0];
                        reponse.count = place.Count;
                    }
                }
                else
                {
                    // A missing group gives count 0 and a "does not exist" message that includes
                    // the requested id.
                    reponse.data = null;
                    reponse.count = 0;
                    reponse.message = string.Format("会员群组【{0}】不存在！", id);
                }
                return reponse;

            }
            catch (Exception ex)
            {
                reponse.success = false;
                reponse.message = ex.Message;
                return reponse;
            }
        }
        #endregion


        #endregion

        #region 纸尿裤码数相关操作

        #region 根据纸尿裤码数查询纸尿裤码数信息(根据纸尿裤码数编号查询)
        /// <summary>
        /// 纸尿裤码数查询(根据纸尿裤码数编号查询)
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        [HttpPost]
        public QueryOneResponseDTO<BaseDiaperSizeDTO> QueryDiaperSizeById([FromBody]JObject data)
        {
            var reponse = new QueryOneResponseDTO<BaseDiaperSizeDTO>();
            try
            {
                if (data == null)
                {
                    reponse.success = false;
                    reponse.message = string.Format(Message.ArgNull, "data");
                    return reponse;
                }
                if (data["id"] == null)
                {
                    reponse.success = false;
                    reponse.message = string.Format(Message.ArgNull, "id");
                    return reponse;
                }
                string id = data["id"].ToObject<string>();
                // Blank codes are refused with a prompt before the service is queried.
                if (string.IsNullOrEmpty(id.Trim()))
                {
                    reponse.success = false;
                    reponse.message = string.Format("请输入纸尿裤码数编码！", id);
                    return reponse;
                }
                // The lookup uses the id alone; the list it returns decides the three outcomes
                // below.
                List<BaseDiaperSizeDTO> place = ComAS.QueryDiaperSizeById(id);
                if (place != null && place.Count > 0)
                {
                    // When two or more size records match, data stays null and count reports how
                    // many matched.
                    if (place.Count > 1)
                    {
                        reponse.data = null;
                        reponse.count = place.Count;
                    }
                    else
                    {
                        reponse.data = place[0];
                        reponse.count = place.Count;
                    }
                }
                else
                {
                    // No match gives data null, count 0 and a message naming the missing code,
                    // while success keeps its default.
                    reponse.data = null;
                    reponse.count = 0;
                    reponse.message = string.Format("纸尿裤码数【{0}】不存在！", id);
                }
                return reponse;

            }
            catch (Exception ex)
            {
                reponse.success = false;
                reponse.message = ex.Message;
                return reponse;
            }
        }
        #endregion

        #endregion
    }
}
