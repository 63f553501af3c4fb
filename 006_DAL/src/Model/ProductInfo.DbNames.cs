namespace Model
{
    /// <summary>
    /// 查询按产品数据库名称选择 SQL 时使用的名称，与上面同一产品的数据库名称一致
    /// </summary>
    public partial class ProductInfo
    {
        /// <summary>
        /// 母婴版数据库名称
        /// </summary>
        public static string cylalixYYT6_DB_Name
        {
            get { return ehopYYT6_DB_Name; }
        }

        /// <summary>
        /// 小象版数据库名称
        /// </summary>
        public static string cylalixEWEIGHT5_DB_Name
        {
            get { return ehopEWEIGHT5_DB_Name; }
        }

        /// <summary>
        /// 美丽管家版数据库名称
        /// </summary>
        public static string cylalixEBEAUTY5_DB_Name
        {
            get { return ehopEBEAUTY5_DB_Name; }
        }

        /// <summary>
        /// 标准版数据库名称
        /// </summary>
        public static string cylalixESHOP5_DB_Name
        {
            get { return ehopESHOP5_DB_Name; }
        }
    }
}
