/*
 * Tells whether a salesperson with the given sale_id exists in t_rm_saleman.
 */
using EVMETOR.ISHOP4.DAL;

namespace EVMETOR.ISHOP4.BLL
{
    /// <summary>
    /// 营业员（t_rm_saleman）
    /// </summary>
    public partial class RMSalemanBll
    {
        /// <summary>营业员是否存在</summary>
        public bool Exists(string saleId)
        {
            return System.Convert.ToInt32(DBHelper.ExecuteScalar("SELECT COUNT(*) FROM t_rm_saleman WHERE sale_id = @sale_id", DBHelper.Param("@sale_id", saleId))) > 0;
        }
    }
}
