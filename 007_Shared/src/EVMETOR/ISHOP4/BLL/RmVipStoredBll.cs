/*
 * Reports whether any count plan uses the given count type, by counting the plans with that
 * jici_type.
 */
using EVMETOR.ISHOP4.DAL;

namespace EVMETOR.ISHOP4.BLL
{
    /// <summary>
    /// 会员计次方案（t_rm_vip_storedinfo）的检查
    /// </summary>
    public partial class RmVipStoredBll
    {
        /// <summary>计次类型是否已有计次方案使用</summary>
        public bool IsJCTypeExistsInJiCiPlan(string jcType)
        {
            return System.Convert.ToInt32(DBHelper.ExecuteScalar("SELECT COUNT(*) FROM t_rm_vip_storedinfo WHERE jici_type = @jici_type", DBHelper.Param("@jici_type", jcType))) > 0;
        }
    }
}
