/*
 * Holds the connection settings and send mode of the product currently being processed as static
 * state shared by the whole process. Each setter turns null into a fixed default (empty text, "0"
 * for SendType, "2" for Send_flag_wx), so getters never return null. Values persist until the next
 * assignment, so each product's settings overwrite the previous product's.
 */
namespace Model
{
    /// <summary>
    /// 当前处理产品的全局参数
    /// <para>发送程序按产品轮流处理：处理某个产品前，启动程序把该产品的连接参数和发送方式写到这里，
    /// SqlHelper 每次建立连接时从这里取服务器、数据库和登录信息。</para>
    /// </summary>
    public static class GlobalVar
    {
        /// <summary>
        /// The connection settings start empty until a product's values are assigned.
        /// </summary>
        private static string _serverName = string.Empty;
        private static string _dataBase = string.Empty;
        private static string _dbLogin = string.Empty;
        private static string _dbPassword = string.Empty;
        /// <summary>
        /// The default "0" means SMS only.
        /// </summary>
        private static string _sendType = "0";
        private static bool _onlySendWx = false;
        private static string _appCode = string.Empty;
        /// <summary>
        /// The default "2" marks records as needing no WeChat message.
        /// </summary>
        private static string _send_flag_wx = "2";

        /// <summary>
        /// 数据库服务器（实例名或地址）
        /// </summary>
        public static string ServerName
        {
            get { return _serverName; }
            set { _serverName = value ?? string.Empty; }
        }

        /// <summary>
        /// 数据库名称
        /// </summary>
        public static string DataBase
        {
            get { return _dataBase; }
            set { _dataBase = value ?? string.Empty; }
        }

        /// <summary>
        /// 数据库登录名
        /// </summary>
        public static string DbLogin
        {
            get { return _dbLogin; }
            set { _dbLogin = value ?? string.Empty; }
        }

        /// <summary>
        /// 数据库密码
        /// </summary>
        public static string DbPassword
        {
            get { return _dbPassword; }
            set { _dbPassword = value ?? string.Empty; }
        }

        /// <summary>
        /// 发送方式：0 只发短信；1 只记录给微信公众号发送；2 短信与微信（由 OnlySendWx 决定优先级）
        /// </summary>
        public static string SendType
        {
            get { return _sendType; }
            // For example, assigning null leaves "0", so an unset value falls back to SMS only.
            set { _sendType = value ?? "0"; }
        }

        /// <summary>
        /// 短信与微信同时存在时优先微信（已绑定微信的会员只记录微信，未绑定的发短信）
        /// </summary>
        public static bool OnlySendWx
        {
            get { return _onlySendWx; }
            set { _onlySendWx = value; }
        }

        /// <summary>
        /// 产品数据库标识（与 ProductInfo 中的数据库名称比较，决定使用哪种 SQL）
        /// </summary>
        public static string AppCode
        {
            get { return _appCode; }
            set { _appCode = value ?? string.Empty; }
        }

        /// <summary>
        /// 只发短信时写入发送记录的微信状态（0 待发微信，1 已发微信，2 无需发微信）
        /// </summary>
        public static string Send_flag_wx
        {
            get { return _send_flag_wx; }
            // Assigning null restores "2", the no-WeChat state, rather than storing null.
            set { _send_flag_wx = value ?? "2"; }
        }
    }
}
