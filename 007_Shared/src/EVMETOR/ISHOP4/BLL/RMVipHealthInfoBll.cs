/*
 * Writes one health-info row per member card into t_rm_vip_health_info from a t_rm_vip_info model.
 * Insert and Update build their SQL from the shared Columns list. Params reads each listed
 * property from the model by reflection, so column names, parameter names and model property names
 * must match exactly. Exists lets a caller decide between Insert and Update for a card.
 */
using System.Linq;
using EVMETOR.ISHOP4.DAL;
using EVMETOR.ISHOP4.MODEL;

namespace EVMETOR.ISHOP4.BLL
{
    /// <summary>
    /// 会员健康信息（t_rm_vip_health_info），资料页的健康信息一张卡一行
    /// </summary>
    public class RMVipHealthInfoBll
    {
        /// <summary>
        /// Each name serves as the column name, the parameter name and the t_rm_vip_info property
        /// name. A name with no matching property makes GetProperty return null, and Params then
        /// throws.
        /// </summary>
        private static readonly string[] Columns =
        {
            "Entity_type", "Dishn_age", "Intro_name", "Intro_id", "Intro_phone", "Hbalc", "Lately_case", "Hypertension", "Hyperlipidemia", "Hepatopathy",
            "Glycuresis", "Now_pharmacy", "Doctor_guide", "Diet", "Sport", "Metabolism", "Eye_disease", "Vessel_disease", "Nerve_disease", "Immune",
            "Synthesis", "Jl", "By_product", "Physical_truth", "Other_case", "Condition_describe", "Is_returnvisit"
        };

        public bool Exists(string cardId)
        {
            return System.Convert.ToInt32(DBHelper.ExecuteScalar("SELECT COUNT(*) FROM t_rm_vip_health_info WHERE card_id = @card_id", DBHelper.Param("@card_id", cardId))) > 0;
        }

        public int Insert(t_rm_vip_info model)
        {
            // check_date is set to the server time on insert only. Update leaves it unchanged.
            return DBHelper.ExecuteNonQuery("INSERT INTO t_rm_vip_health_info (card_id, check_date, " + string.Join(", ", Columns) + ") VALUES (@card_id, GETDATE(), "
                + string.Join(", ", Columns.Select(c => "@" + c)) + ")", Params(model));
        }

        public int Update(t_rm_vip_info model)
        {
            // Every listed column is overwritten. Properties that are null on the model are
            // written as NULL.
            return DBHelper.ExecuteNonQuery("UPDATE t_rm_vip_health_info SET " + string.Join(", ", Columns.Select(c => c + " = @" + c)) + " WHERE card_id = @card_id", Params(model));
        }

        private static System.Data.SqlClient.SqlParameter[] Params(t_rm_vip_info model)
        {
            // @card_id is appended after the column parameters. Null property values become
            // DBNull, so those columns are stored as NULL.
            return Columns.Select(c => DBHelper.Param("@" + c, typeof(t_rm_vip_info).GetProperty(c).GetValue(model, null) ?? System.DBNull.Value))
                .Concat(new[] { DBHelper.Param("@card_id", model.card_id) }).ToArray();
        }
    }
}
