using EVMETOR.ISHOP4.DAL;
using EVMETOR.ISHOP4.MODEL;

namespace EVMETOR.ISHOP4.BLL
{
    public partial class BDPaymentInfoBll
    {
        /// <summary>
        /// 付款方式是否已存在（pay_flag为类别）
        /// </summary>
        public bool Exists(string payWay, string payFlag)
        {
            return DBHelper.GetData("SELECT pay_way FROM t_bd_payment_info WHERE pay_way = @pay_way AND pay_flag = @pay_flag",
                DBHelper.Param("@pay_way", payWay), DBHelper.Param("@pay_flag", payFlag)).Rows.Count > 0;
        }

        public int Insert(t_bd_payment_info model)
        {
            return DBHelper.ExecuteNonQuery("INSERT INTO t_bd_payment_info (pay_way, pay_flag, pay_name, rate, default_amt, jf_flag, acc_flag, pay_memo) "
                + "VALUES (@pay_way, @pay_flag, @pay_name, @rate, @default_amt, @jf_flag, @acc_flag, @pay_memo)",
                DBHelper.Param("@pay_way", model.pay_way), DBHelper.Param("@pay_flag", model.pay_flag), DBHelper.Param("@pay_name", model.pay_name),
                DBHelper.Param("@rate", model.rate), DBHelper.Param("@default_amt", model.default_amt), DBHelper.Param("@jf_flag", model.jf_flag),
                DBHelper.Param("@acc_flag", model.acc_flag), DBHelper.Param("@pay_memo", model.pay_memo));
        }
    }
}
