/*
 * Supplies the settings the license client shares: service host and port from appSettings, the
 * database address and name from the connection string, the database version, and the dynamic key.
 * Every property except DynamicKey is recomputed on each access. Post carries the JSON body that
 * LockOper builds and returns the raw reply text.
 */
using System;
using System.Configuration;
using System.Data.SqlClient;
using System.IO;
using System.Net;
using System.Net.Cache;
using System.Text;
using EVMETOR.ISHOP4.DAL;

namespace JalviNo.CalteNo.Common
{
    /// <summary>
    /// 许可服务V2的公共信息：服务地址（设置LicenseHost）、本库的地址名称版本、动态密钥，及HTTP发送
    /// </summary>
    public static class LicenseHelperV2Common
    {
        /// <summary>保存动态密钥的系统参数</summary>
        public const string DynamicKeyVarId = "WEBXKFWDKEY";

        /// <summary>
        /// In-process copy of the dynamic key. The getter fills it from the system parameter when
        /// it is empty, and LockOper.LoginSoftV2 replaces it after a login.
        /// </summary>
        private static string _dynamicKey;

        /// <summary>
        /// 许可服务主机（appSettings: LicenseHost），未设置时为本机
        /// </summary>
        public static string DB_HOST
        {
            get
            {
                string host = ConfigurationManager.AppSettings["LicenseHost"];
                return string.IsNullOrWhiteSpace(host) ? "127.0.0.1" : host.Trim();
            }
        }

        /// <summary>
        /// 许可服务端口（appSettings: LicensePort），未设置时为15150
        /// </summary>
        public static int DB_PORT
        {
            get
            {
                int port;
                // A missing or non-numeric LicensePort falls back to 15150.
                return int.TryParse(ConfigurationManager.AppSettings["LicensePort"], out port) ? port : 15150;
            }
        }

        /// <summary>
        /// 数据库服务器地址（连接串的Data Source）
        /// </summary>
        public static string DB_ADDR
        {
            get { return ConnectionBuilder().DataSource; }
        }

        /// <summary>
        /// 数据库名（连接串的Initial Catalog）
        /// </summary>
        public static string DB_NAME
        {
            get { return ConnectionBuilder().InitialCatalog; }
        }

        /// <summary>
        /// 数据库版本（系统参数DataBase_Version）
        /// </summary>
        public static string Db_V
        {
            get { return ReadSystemValue("DataBase_Version"); }
        }

        /// <summary>
        /// 许可服务登录返回的动态密钥；进程内没有时取数据库中保存的值
        /// </summary>
        public static string DynamicKey
        {
            get
            {
                // Setting an empty value, or null, which the setter stores as empty, makes the
                // next read reload the key from the database.
                if (string.IsNullOrEmpty(_dynamicKey))
                {
                    _dynamicKey = ReadSystemValue(DynamicKeyVarId);
                }
                return _dynamicKey;
            }
            set { _dynamicKey = value ?? string.Empty; }
        }

        /// <summary>
        /// 把动态密钥存入系统参数，供其他进程（POS服务）取用
        /// </summary>
        public static void DbDynamicKey(string dynamicKey)
        {
            // This only persists the value. The in-process copy must be set separately through
            // DynamicKey, as LoginSoftV2 does.
            PubClass.SetSystemValue(DynamicKeyVarId, dynamicKey ?? string.Empty);
        }

        /// <summary>
        /// POST JSON到许可服务，返回应答文本
        /// </summary>
        public static string Post(string url, string body)
        {
            HttpWebRequest req = null;
            try
            {
                req = (HttpWebRequest)WebRequest.Create(url);
                req.Method = "POST";
                // Timeout is in milliseconds, so GetRequestStream and GetResponse can each wait up
                // to 8 seconds.
                req.Timeout = 8000;
                req.ContentType = "application/json;charset=utf-8";
                req.CachePolicy = new HttpRequestCachePolicy(HttpRequestCacheLevel.NoCacheNoStore);
                byte[] data = Encoding.UTF8.GetBytes(body ?? string.Empty);
                // ContentLength must equal the number of bytes written below, so it is taken from
                // the encoded array rather than the string length.
                req.ContentLength = data.Length;
                using (Stream reqStream = req.GetRequestStream())
                {
                    reqStream.Write(data, 0, data.Length);
                }
                using (WebResponse resp = req.GetResponse())
                using (var reader = new StreamReader(resp.GetResponseStream(), Encoding.UTF8))
                {
                    return reader.ReadToEnd();
                }
            }
            catch
            {
                // Any failure, including the WebException raised for an HTTP error status, aborts
                // the request and rethrows the original exception for Send to wrap.
                if (req != null)
                {
                    req.Abort();
                }
                throw;
            }
        }

        private static SqlConnectionStringBuilder ConnectionBuilder()
        {
            // The connection string is parsed anew on every DB_ADDR or DB_NAME read.
            return new SqlConnectionStringBuilder(DBHelper.ConnectionString);
        }

        private static string ReadSystemValue(string varId)
        {
            return PubClass.GetSystemValue(varId);
        }
    }
}
