/*
 * Reads one charge-account customer from t_rm_gzcustomer_temp and updates the same set of fields.
 * Both operations use temp_cust_no as the key.
 */
using System.Data;
using EVMETOR.ISHOP4.DAL;
using EVMETOR.ISHOP4.MODEL;

namespace EVMETOR.ISHOP4.BLL
{
    /// <summary>
    /// 挂账客户（t_rm_gzcustomer_temp）
    /// </summary>
    public partial class t_rm_gzcustomer_bll
    {
        /// <summary>
        /// 一个客户的资料
        /// </summary>
        public DataTable GZCustomerByID(string tempCustNo)
        {
            // Returns an empty table when the number is unknown.
            return DBHelper.GetData("SELECT temp_cust_no, cust_name, branch_no, cust_man, cust_tel, cust_addr, cust_other1, cust_other2 FROM t_rm_gzcustomer_temp WHERE temp_cust_no = @no",
                DBHelper.Param("@no", tempCustNo));
        }

        /// <summary>
        /// 保存客户资料（按编号修改），成功为true
        /// </summary>
        public bool Update(t_rm_gzcustomer_model m)
        {
            // false means no row matched temp_cust_no. Null model fields are written as NULL
            // through DBHelper.Param.
            return DBHelper.ExecuteNonQuery("UPDATE t_rm_gzcustomer_temp SET cust_name = @name, branch_no = @branch, cust_man = @man, cust_tel = @tel, cust_addr = @addr, " +
                "cust_other1 = @other1, cust_other2 = @other2 WHERE temp_cust_no = @no",
                DBHelper.Param("@no", m.temp_cust_no), DBHelper.Param("@name", m.cust_name), DBHelper.Param("@branch", m.branch_no), DBHelper.Param("@man", m.cust_man),
                DBHelper.Param("@tel", m.cust_tel), DBHelper.Param("@addr", m.cust_addr), DBHelper.Param("@other1", m.cust_other1), DBHelper.Param("@other2", m.cust_other2)) > 0;
        }
    }
}
