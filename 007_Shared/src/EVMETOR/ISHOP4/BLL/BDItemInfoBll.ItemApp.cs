/*
 * Runs the same name and sub-number duplicate check as ItemExist, against the new-item application
 * table.
 */
namespace EVMETOR.ISHOP4.BLL
{
    public partial class BDItemInfoBll
    {
        /// <summary>
        /// 名称或自编码是否已被新品申请使用（type同ItemExist）
        /// </summary>
        public bool ItemExistApp(string value, string type)
        {
            return ItemExist(value, type, "t_bd_appitem_info");
        }
    }
}
