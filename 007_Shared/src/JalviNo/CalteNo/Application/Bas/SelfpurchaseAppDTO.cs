/*
 * Data carriers for a self-purchase item application: a header of supplier, branch, operator and
 * approval flag, which on submission also wraps a master header, its detail lines and an
 * auto-approve switch.
 */
namespace JalviNo.CalteNo.Application.Bas
{
    /// <summary>
    /// 自采商品申请单（主表）
    /// </summary>
    public class SelfpurchaseAppDTO
    {
        public string supcust_no { get; set; }
        public string branch_no { get; set; }
        public string oper_id { get; set; }
        public string approve_flag { get; set; }
        /// <summary>提交的申请单：主表、明细，是否同时审核</summary>
        public SelfpurchaseAppDTO master { get; set; }
        /// <summary>
        /// Stays null unless the sender supplies lines.
        /// </summary>
        public System.Collections.Generic.List<SelfpurchaseAppDetailDTO> detail { get; set; }
        public bool IsAutoApprove { get; set; }
    }

    /// <summary>
    /// 自采商品申请单明细
    /// </summary>
    public class SelfpurchaseAppDetailDTO
    {
        public string item_no { get; set; }
        public string item_subno { get; set; }
        public string item_name { get; set; }
        public string item_size { get; set; }
    }
}
