namespace Model
{
    /// <summary>
    /// This holds the database name and product names for each edition. The fields are static but
    /// neither readonly nor const, so any code can reassign them at run time.
    /// </summary>
    public partial class ProductInfo
    {
        /// <summary>
        /// eShop母婴DB Name
        /// </summary>
        public static string ehopYYT6_DB_Name = "CalteNo";

        /// <summary>
        /// eShop母婴 Name
        /// </summary>
        public static string ehopYYT6_Product_Name = "思迅eShop考拉母婴管理系统6";

        /// <summary>
        /// eShop母婴短名称 Name
        /// </summary>
        public static string ehopYYT6_Product_Short_Name = "eShop考拉母婴6";

        /// <summary>
        /// FS5 DB名称
        /// </summary>
        public static string ehopFS5_DB_Name = "eshopfs5";

        /// <summary>
        /// eShopFS5产品名称
        /// </summary>
        public static string ehopFS5_Product_Name = "思迅eShop服装5管理系统";

        /// <summary>
        /// eShopFS短名称
        /// </summary>
        public static string ehopFS5_Product_Short_Name = "eShop服装5";

        /// <summary>
        /// 通知其他系统
        /// </summary>
        public static string ohterTab = "会员其他发送设置";

        //eShop5标准版
        public static string ehopESHOP5_DB_Name = "eshop5";
        /// <summary>
        /// eShop5标准版
        /// </summary>
        public static string ehopESHOP5_Product_Name = "思迅eShop5管理系统";

        //eShop小象DB名称
        public static string ehopEWEIGHT5_DB_Name = "eweight5";
        /// <summary>
        /// eShop小象产品名称
        /// </summary>
        public static string ehopEWEIGHT5_Product_Name = "思迅eShop小象管理系统5.7";

        //eShop美丽管家数据库
        public static string ehopEBEAUTY5_DB_Name = "ebeauty5_5";
        /// <summary>
        /// eShop美丽管家产品名称
        /// </summary>
        public static string ehopEBEAUTY5_Product_Name = "思迅eShop美丽管家5.5管理系统";

        //eShop小牛云商6
        public static string eShopXN6_DB_Name = "eshopxn6";
        public static string eShopXN6_Product_Name = "eShop小牛云商6";
    }
}
