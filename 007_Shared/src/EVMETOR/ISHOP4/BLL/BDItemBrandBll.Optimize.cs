/*
 * Checks whether a brand code is held by more than one brand row when letter case is ignored.
 */
using System;
using EVMETOR.ISHOP4.DAL;

namespace EVMETOR.ISHOP4.BLL
{
    public partial class BDItemBrandBll
    {
        /// <summary>
        /// 品牌编码（不分大小写）是否被多个品牌使用
        /// </summary>
        public bool IsRepeat(string brandNo)
        {
            // A count of 1 is just the brand itself and is not a repeat; codes ab and AB together
            // count 2 and are.
            return Convert.ToInt32(DBHelper.ExecuteScalar("SELECT COUNT(*) FROM t_bd_item_brand WHERE UPPER(item_brand) = UPPER(@no)", DBHelper.Param("@no", brandNo))) > 1;
        }
    }
}
