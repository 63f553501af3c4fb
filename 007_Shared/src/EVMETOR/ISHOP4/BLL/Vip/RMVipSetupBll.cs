/*
 * Stores the default values for new members in t_rm_vip_setup, keyed by card_id, with an existence
 * check, a read, an insert and an update. Insert and update share one column list and one
 * parameter builder, and both set modify_date to the server time.
 */
using System.Data;
using EVMETOR.ISHOP4.DAL;
using EVMETOR.ISHOP4.MODEL.Vip;

namespace EVMETOR.ISHOP4.BLL.Vip
{
    /// <summary>
    /// 新会员默认值（t_rm_vip_setup）
    /// </summary>
    public partial class RMVipSetupBll
    {
        /// <summary>
        /// Shared by Select and Insert, so the VALUES list in Insert must follow this column order.
        /// </summary>
        private const string Columns = "card_type, sale_id, vip_sex, pass, vip_start_date, vip_end_date, sav_start_date, sav_end_date, vip_creditamt";

        public bool Exists(string cardId)
        {
            // COUNT(*) always returns a number, so the conversion always has a value to work with.
            return System.Convert.ToInt32(DBHelper.ExecuteScalar("SELECT COUNT(*) FROM t_rm_vip_setup WHERE card_id = @card_id", DBHelper.Param("@card_id", cardId))) > 0;
        }

        public DataTable Select(string cardId)
        {
            return DBHelper.GetData("SELECT card_id, " + Columns + " FROM t_rm_vip_setup WHERE card_id = @card_id", DBHelper.Param("@card_id", cardId));
        }

        public int Insert(t_rm_vip_setup model)
        {
            // Inserts without checking for an existing card_id; callers use Exists to choose
            // between Insert and Update.
            return DBHelper.ExecuteNonQuery("INSERT INTO t_rm_vip_setup (card_id, " + Columns + ", modify_date) VALUES (@card_id, @card_type, @sale_id, @vip_sex, @pass, "
                + "@vip_start_date, @vip_end_date, @sav_start_date, @sav_end_date, @vip_creditamt, GETDATE())", Params(model));
        }

        public int Update(t_rm_vip_setup model)
        {
            // Returns 0 when no row has the card_id.
            return DBHelper.ExecuteNonQuery("UPDATE t_rm_vip_setup SET card_type = @card_type, sale_id = @sale_id, vip_sex = @vip_sex, pass = @pass, vip_start_date = @vip_start_date, "
                + "vip_end_date = @vip_end_date, sav_start_date = @sav_start_date, sav_end_date = @sav_end_date, vip_creditamt = @vip_creditamt, modify_date = GETDATE() "
                + "WHERE card_id = @card_id", Params(model));
        }

        /// <summary>日期参数：空值也按日期类型传</summary>
        private static System.Data.SqlClient.SqlParameter Date(string name, System.DateTime? value)
        {
            // Typing the parameter as DateTime keeps a null date typed, so a null vip_end_date is
            // sent as a DateTime NULL rather than an untyped one.
            return new System.Data.SqlClient.SqlParameter(name, SqlDbType.DateTime) { Value = (object)value ?? System.DBNull.Value };
        }

        private static System.Data.SqlClient.SqlParameter[] Params(t_rm_vip_setup m)
        {
            // The four date fields go through Date, and the rest go through DBHelper.Param, which
            // maps null to DBNull.
            return new[]
            {
                DBHelper.Param("@card_id", m.card_id), DBHelper.Param("@card_type", m.card_type), DBHelper.Param("@sale_id", m.sale_id),
                DBHelper.Param("@vip_sex", m.vip_sex), DBHelper.Param("@pass", m.pass), Date("@vip_start_date", m.vip_start_date),
                Date("@vip_end_date", m.vip_end_date), Date("@sav_start_date", m.sav_start_date),
                Date("@sav_end_date", m.sav_end_date), DBHelper.Param("@vip_creditamt", m.vip_creditamt)
            };
        }
    }
}
