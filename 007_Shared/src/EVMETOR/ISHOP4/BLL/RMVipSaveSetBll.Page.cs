/*
 * Maintains the tiers that turn points into stored value. Listing and deleting work on card type
 * 0. Adding checks for an existing tier with the same card type and points in the same SQL
 * statement that inserts, so it does not read the table first.
 */
using System.Data;
using EVMETOR.ISHOP4.DAL;
using EVMETOR.ISHOP4.MODEL;

namespace EVMETOR.ISHOP4.BLL
{
    /// <summary>
    /// 积分转储值金额规则（t_vip_acctoamt_set，card_type为“0”）
    /// </summary>
    public partial class RMVipSaveSetBll
    {
        /// <summary>积分转储值金额规则，按积分档排序</summary>
        public DataTable GetAcctoAmtList()
        {
            return DBHelper.GetData("SELECT card_type, vip_acc, vip_amt, oper_id, oper_date FROM t_vip_acctoamt_set WHERE card_type = '0' ORDER BY vip_acc");
        }

        /// <summary>加一个积分档；该积分档已存在时不加，返回0</summary>
        public int InsertVipAcc2SavAmt(t_vip_acctoamt_set model)
        {
            // INSERT ... SELECT ... WHERE NOT EXISTS inserts only when no tier of this card type
            // has these points. It returns 1 when the tier was added and 0 when it already
            // existed.
            return DBHelper.ExecuteNonQuery("INSERT INTO t_vip_acctoamt_set (card_type, vip_acc, vip_amt, oper_id, oper_date) SELECT @card_type, @vip_acc, @vip_amt, @oper_id, @oper_date "
                + "WHERE NOT EXISTS (SELECT 1 FROM t_vip_acctoamt_set WHERE card_type = @card_type AND vip_acc = @vip_acc)",
                DBHelper.Param("@card_type", model.card_type), DBHelper.Param("@vip_acc", model.vip_acc), DBHelper.Param("@vip_amt", model.vip_amt),
                DBHelper.Param("@oper_id", model.oper_id), DBHelper.Param("@oper_date", model.oper_date));
        }

        /// <summary>删除一个积分档（vipAcc为所选行的积分）</summary>
        public bool DelVipAcc2SavAmt(string vipAcc)
        {
            decimal acc;
            // Text that does not parse as a decimal returns false without running a query.
            // Otherwise the result is true only when a row was deleted.
            return decimal.TryParse(vipAcc, out acc) && DBHelper.ExecuteNonQuery("DELETE FROM t_vip_acctoamt_set WHERE card_type = '0' AND vip_acc = @vip_acc",
                DBHelper.Param("@vip_acc", acc)) > 0;
        }
    }
}
