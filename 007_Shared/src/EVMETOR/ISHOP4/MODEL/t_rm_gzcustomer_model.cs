/*
 * Holds one credit customer's temporary record as plain strings: temporary number, name, branch,
 * contact person, phone, address and two spare fields, with no logic.
 */
namespace EVMETOR.ISHOP4.MODEL
{
    /// <summary>
    /// 挂账客户（t_rm_gzcustomer_temp）
    /// </summary>
    public class t_rm_gzcustomer_model
    {
        public string temp_cust_no { get; set; }
        public string cust_name { get; set; }
        public string branch_no { get; set; }
        public string cust_man { get; set; }
        public string cust_tel { get; set; }
        public string cust_addr { get; set; }
        public string cust_other1 { get; set; }
        public string cust_other2 { get; set; }
    }
}
