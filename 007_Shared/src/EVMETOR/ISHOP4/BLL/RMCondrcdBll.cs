/*
 * Inserts one prize-calculation record into t_bd_deduct_condrcd, copying each of the model's nine
 * fields into a parameter of the same name.
 */
using EVMETOR.ISHOP4.DAL;
using EVMETOR.ISHOP4.MODEL;

namespace EVMETOR.ISHOP4.BLL
{
    /// <summary>
    /// 提成计算记录（t_bd_deduct_condrcd）
    /// </summary>
    public class RMCondrcdBll
    {
        /// <summary>
        /// Fields go to the database with no defaulting or checks here. The result is
        /// ExecuteNonQuery's affected-row count.
        /// </summary>
        public int InsertPart(t_bd_deduct_condrcd model)
        {
            return DBHelper.ExecuteNonQuery("INSERT INTO t_bd_deduct_condrcd (deduct_no, oper_date, oper_id, deduct_type, deduct_priority, deduct_specitem, vippriceitem_join, begin_date, end_date) "
                + "VALUES (@deduct_no, @oper_date, @oper_id, @deduct_type, @deduct_priority, @deduct_specitem, @vippriceitem_join, @begin_date, @end_date)",
                DBHelper.Param("@deduct_no", model.deduct_no), DBHelper.Param("@oper_date", model.oper_date), DBHelper.Param("@oper_id", model.oper_id),
                DBHelper.Param("@deduct_type", model.deduct_type), DBHelper.Param("@deduct_priority", model.deduct_priority), DBHelper.Param("@deduct_specitem", model.deduct_specitem),
                DBHelper.Param("@vippriceitem_join", model.vippriceitem_join), DBHelper.Param("@begin_date", model.begin_date), DBHelper.Param("@end_date", model.end_date));
        }
    }
}
