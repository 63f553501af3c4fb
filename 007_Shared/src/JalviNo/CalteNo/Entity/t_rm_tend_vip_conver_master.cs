/*
 * Card conversion header holding card, operator, branch and salesperson ids; it declares no key.
 */
namespace JalviNo.CalteNo.Entity
{
    /// <summary>
    /// 会员卡转换单单据头
    /// </summary>
    public class t_rm_tend_vip_conver_master
    {
        public string card_id { get; set; }
        public string oper_id { get; set; }
        public string branch_no { get; set; }
        public string sale_man_id { get; set; }
    }
}
