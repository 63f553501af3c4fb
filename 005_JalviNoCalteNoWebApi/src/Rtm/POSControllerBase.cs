/*
 * Gives the POS Web API controllers a common base. Each controller instance creates its own
 * business-layer objects, a settings service and a JSON serializer with no length cap. The two
 * lock objects are static, so every instance shares them. Subclasses read the posted body through
 * GetPostData and turn POS time strings into DateTime values with ParseDateTime or
 * ParseNullableDateTime. They read configuration through GetSystemValue, whose one-argument form
 * always requests a fresh read with an empty default.
 */
using System;
using System.Globalization;
using System.IO;
using System.Web.Http;
using System.Web.Script.Serialization;
using EVMETOR.ISHOP4.BLL;
using EVMETOR.ISHOP4.WEBSERVICE;
using JalviNo.CalteNo.Domain.Admin.Contract;
using JalviNo.CalteNo.Domain.Admin.Implement;
using JalviNo.CalteNo.WebApi.Models.Services.Rtm.Pos;
using JalviNo.eShop.PosModel.common;

namespace JalviNo.CalteNo.WebApi.Rtm
{
    /// <summary>
    /// POS接口（api/POS、DownLoad、UpLoad、Tools）的基类：业务层、系统参数，以及POS提交数据（DataTableConvertor格式）的读取
    /// </summary>
    public abstract class POSControllerBase : ApiController
    {
        /// <summary>
        /// POS服务业务层（与PosService.asmx共用）
        /// </summary>
        protected readonly PosServiceBll bll = new PosServiceBll();

        /// <summary>
        /// POS启动服务（灰度、服务器时间、初始参数）
        /// </summary>
        protected readonly POSService service = new POSService();

        /// <summary>
        /// 会员业务层
        /// </summary>
        protected readonly RMVipInfoBll _RMVipInfoBll = new RMVipInfoBll();

        /// <summary>
        /// POS下载业务层
        /// </summary>
        protected readonly DownloadBll downloadBll = new DownloadBll();

        /// <summary>
        /// POS上传业务层
        /// </summary>
        protected readonly UploadBll uploadBll = new UploadBll();

        /// <summary>
        /// 排队叫号业务层
        /// </summary>
        protected readonly QueueCallBll queueCallBll = new QueueCallBll();

        /// <summary>
        /// 电子发票业务层
        /// </summary>
        protected readonly EVMETOR.ISHOP4.WEBSERVICE.BLL.PosTaxTicketBll posTaxbll = new EVMETOR.ISHOP4.WEBSERVICE.BLL.PosTaxTicketBll();

        /// <summary>
        /// 系统参数
        /// </summary>
        protected readonly ISysSettingService _sysSetSrv = new SysSettingService();

        /// <summary>
        /// 对象转JSON字符串
        /// </summary>
        protected readonly JavaScriptSerializer serizer = new JavaScriptSerializer { MaxJsonLength = int.MaxValue };

        /// <summary>
        /// POS升级：升级配置文件、增量升级文件的读写锁
        /// </summary>
        protected static readonly object _lockConfigFile = new object();
        /// <summary>
        /// This object is kept apart from _lockConfigFile, so code holding one lock never waits on
        /// the other. Because both are static, each one serializes work across all controller
        /// instances and therefore across concurrent requests.
        /// </summary>
        protected static readonly object _lockFileList = new object();

        /// <summary>
        /// 读取POS提交的数据（请求正文为DataTableConvertor.ToBinaryString写出的字符串）
        /// </summary>
        protected T GetPostData<T>()
        {
            // The whole body is read as text and waited on synchronously through Result, so the
            // calling thread stays blocked until the content has fully arrived.
            string body = Request.Content.ReadAsStringAsync().Result;
            // Any exception thrown while converting the text propagates to the action unchanged,
            // because nothing in this method catches it.
            return DataTableConvertor.FromBinaryString<T>(body);
        }

        /// <summary>
        /// 站点虚拟路径（~/...）对应的物理路径
        /// </summary>
        protected string MapPath(string virtualPath)
        {
            // Every leading '~' and '/' is stripped so that Path.Combine treats the rest as
            // relative, and forward slashes become the platform separator. For example,
            // "~/Config/pos.xml" becomes BaseDirectory joined with Config\pos.xml on Windows. A
            // null virtualPath throws NullReferenceException.
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, virtualPath.TrimStart('~', '/').Replace('/', Path.DirectorySeparatorChar));
        }

        /// <summary>
        /// POS传来的时间字符串（yyyyMMddHHmmss，或常规的日期格式）
        /// </summary>
        protected DateTime ParseDateTime(string value)
        {
            DateTime result;
            // The compact 14-digit form is tried first, exactly and independent of culture, so
            // such strings are never handed to the general parser.
            if (DateTime.TryParseExact(value, "yyyyMMddHHmmss", CultureInfo.InvariantCulture, DateTimeStyles.None, out result))
            {
                return result;
            }
            // Any other form falls back to the invariant culture. An unparseable string throws
            // FormatException, and null throws ArgumentNullException.
            return DateTime.Parse(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// 可为空的时间字符串，空为null
        /// </summary>
        protected DateTime? ParseNullableDateTime(string value)
        {
            // Null and empty both map to null, but a whitespace-only string still reaches
            // ParseDateTime and throws there.
            if (string.IsNullOrEmpty(value))
            {
                return null;
            }
            return ParseDateTime(value);
        }

        /// <summary>
        /// 记录错误日志
        /// </summary>
        protected void SaveErrorLog(string msg)
        {
            JalviNo.CalteNo.Common.Logger.Error(msg);
        }

        /// <summary>
        /// 系统参数值（未设置为空字符串）
        /// </summary>
        protected string GetSystemValue(string sysVarId)
        {
            // Empty text is the default and refresh is forced to true, so each call asks the
            // settings service to reload rather than reuse a cached value.
            return GetSystemValue(sysVarId, string.Empty, true);
        }

        /// <summary>
        /// 系统参数值
        /// </summary>
        /// <param name="sysVarId">参数编号</param>
        /// <param name="defaultValue">未设置时的值</param>
        /// <param name="refresh">是否从数据库重新读取</param>
        protected string GetSystemValue(string sysVarId, string defaultValue, bool refresh = true)
        {
            return _sysSetSrv.GetSystemValByVarId(sysVarId, defaultValue, refresh);
        }
    }
}
