/*
 * Process-wide static holder for product, customer, site and database connection settings. Each
 * property is a plain get/set over a private static field with no validation. Values are null
 * until something assigns them, and any assignment is seen by all code in the application domain.
 */
namespace WxMessageSend.Comm
{
    /// <summary>
    /// Because the class is static, there is exactly one copy of these settings. Nothing locks or
    /// signals changes, so readers must run after the values have been set.
    /// </summary>
    public static class ProductModel
    {
        /// <summary>
        /// 产品名称
        /// </summary>
        private static string _productName;
        /// <summary>
        /// 产品实例名称
        /// </summary>
        private static string _exampleName;
        /// <summary>
        /// 产品ID
        /// </summary>
        private static string _productId;
        /// <summary>
        /// 数据库端口
        /// </summary>
        private static string _DBPort;
        /// <summary>
        /// 数据库名称
        /// </summary>
        private static string _DBName;
        /// <summary>
        /// 数据库密码
        /// </summary>
        private static string _Password;
        /// <summary>
        /// 数据库账户
        /// </summary>
        private static string _Account;
        /// <summary>
        /// 产品来源
        /// </summary>
        private static string _Product;
        /// <summary>
        /// 客户简称
        /// </summary>
        private static string _CustomerName;
        /// <summary>
        /// 站点地址
        /// </summary>
        private static string _SiteUrl;


        public static string ProductName
        {
            get
            {
                return _productName;
            }
            set
            {
                _productName = value;
            }
        }


        public static string ExampleName
        {
            get
            {
                return _exampleName;
            }
            set
            {
                _exampleName = value;
            }
        }


        public static string ProductId
        {
            get
            {
                return _productId;
            }
            set
            {
                _productId = value;
            }
        }


        /// <summary>
        /// The port is kept as text and not parsed here, so any string is accepted.
        /// </summary>
        public static string DBPort
        {
            get
            {
                return _DBPort;
            }
            set
            {
                _DBPort = value;
            }
        }


        public static string DBName
        {
            get
            {
                return _DBName;
            }
            set
            {
                _DBName = value;
            }
        }


        /// <summary>
        /// The value is held as a plain string in static memory for as long as the application
        /// domain lives.
        /// </summary>
        public static string Password
        {
            get
            {
                return _Password;
            }
            set
            {
                _Password = value;
            }
        }


        public static string Account
        {
            get
            {
                return _Account;
            }
            set
            {
                _Account = value;
            }
        }


        public static string Product
        {
            get
            {
                return _Product;
            }
            set
            {
                _Product = value;
            }
        }


        public static string CustomerName
        {
            get
            {
                return _CustomerName;
            }
            set
            {
                _CustomerName = value;
            }
        }


        /// <summary>
        /// The address is stored exactly as given, with no scheme or trailing separator added.
        /// </summary>
        public static string SiteUrl
        {
            get
            {
                return _SiteUrl;
            }
            set
            {
                _SiteUrl = value;
            }
        }
    }
}
