/*
 * Holds static name strings for one product edition and its database.
 */
namespace Model
{
    public class Constant
    {
        /// <summary>
        /// eShop美丽管家5.5名称
        /// </summary>
        public static string ehop_EBEAUTY5_5_Name = "思迅eShop美丽管家管理系统5.5";
        public static string ehop_EBEAUTY5_5_DB_Name = "ebeauty5_5";
    }
}
