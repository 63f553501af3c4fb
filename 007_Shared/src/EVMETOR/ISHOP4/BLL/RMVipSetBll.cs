/*
 * Reads and saves a member level's gift setting for one give type. Saving tries an UPDATE first
 * and runs the INSERT only when the UPDATE matched no row, so an existing setting is changed in
 * place.
 */
using System.Data;
using EVMETOR.ISHOP4.DAL;

namespace EVMETOR.ISHOP4.BLL
{
    /// <summary>
    /// 会员赠送设置（t_rm_vip_give_set）：按会员等级、赠送类别（1新会员送积分）记是否赠送及赠送值
    /// </summary>
    public partial class RMVipSetBll
    {
        public DataTable GetVipGiveSetInfo(string vipType, string giveType)
        {
            return DBHelper.GetData("SELECT vip_type, give_type, give_flag, give_val FROM t_rm_vip_give_set WHERE vip_type = @vip_type AND give_type = @give_type",
                DBHelper.Param("@vip_type", vipType), DBHelper.Param("@give_type", giveType));
        }

        /// <summary>保存等级的赠送设置：已有则改，没有则加</summary>
        public void SaveVipGiveSet(string vipType, string giveType, string giveFlag, string giveVal, string operId)
        {
            // A null or empty giveVal is passed as null. Any other text must parse as a decimal,
            // or decimal.Parse throws before anything is written.
            var ps = new[] { DBHelper.Param("@vip_type", vipType), DBHelper.Param("@give_type", giveType), DBHelper.Param("@give_flag", giveFlag),
                DBHelper.Param("@give_val", string.IsNullOrEmpty(giveVal) ? (object)null : decimal.Parse(giveVal)), DBHelper.Param("@oper_id", operId) };
            // Zero rows updated means this level and give type have no setting yet, so the INSERT
            // below adds one. In both statements oper_date takes the server time.
            if (DBHelper.ExecuteNonQuery("UPDATE t_rm_vip_give_set SET give_flag = @give_flag, give_val = @give_val, oper_id = @oper_id, oper_date = GETDATE() "
                + "WHERE vip_type = @vip_type AND give_type = @give_type", ps) == 0)
            {
                // The insert gets its own, identically built parameter array rather than the ps
                // used by the update.
                DBHelper.ExecuteNonQuery("INSERT INTO t_rm_vip_give_set (vip_type, give_type, give_flag, give_val, oper_id, oper_date) "
                    + "VALUES (@vip_type, @give_type, @give_flag, @give_val, @oper_id, GETDATE())",
                    new[] { DBHelper.Param("@vip_type", vipType), DBHelper.Param("@give_type", giveType), DBHelper.Param("@give_flag", giveFlag),
                        DBHelper.Param("@give_val", string.IsNullOrEmpty(giveVal) ? (object)null : decimal.Parse(giveVal)), DBHelper.Param("@oper_id", operId) });
            }
        }
    }
}
