/*
 * Tells whether any gift certificate in t_rm_gift_certificate has the given gift_type.
 */
using System;
using EVMETOR.ISHOP4.DAL;

namespace EVMETOR.ISHOP4.BLL
{
    /// <summary>
    /// 礼券（t_rm_gift_certificate）
    /// </summary>
    public partial class RMGiftCertificateBll
    {
        /// <summary>
        /// 礼券类别（基础代码GC）下是否有礼券
        /// </summary>
        public bool IsExsistGift(string giftType)
        {
            return Convert.ToInt32(DBHelper.ExecuteScalar("SELECT COUNT(*) FROM t_rm_gift_certificate WHERE gift_type = @gift_type",
                DBHelper.Param("@gift_type", giftType))) > 0;
        }
    }
}
