/*
 * Headers and lines of POS documents: a stock transfer sheet, a purchase request sheet, member
 * deposit sheets, a delivery sheet and delivery logistics records. Both the stock and the purchase
 * header hold their goods in a detail_list of the same line type, so one line shape serves both
 * sheet kinds. The deposit header and its detail rows are separate objects joined only by
 * sheet_no, and the deposit info type holds the quantity and amount left per card, item and
 * branch. The delivery types record sender data and the sheet numbers passed to a delivery
 * platform.
 */
using System;
using System.Collections.Generic;

namespace EVMETOR.ISHOP4.WEBSERVICE
{
    /// <summary>
    /// 库存单据（AP调拨单）的单据头，detail_list为商品明细
    /// </summary>
    public class t_im_sheet_master
    {
        public string sheet_no { get; set; }
        public string trans_no { get; set; }
        public string branch_no { get; set; }
        /// <summary>
        /// Second branch on the sheet, kept beside branch_no for transfers and requests that
        /// involve two stores.
        /// </summary>
        public string d_branch_no { get; set; }
        public string oper_id { get; set; }
        public string approve_flag { get; set; }
        public string confirm_man { get; set; }
        public string memo { get; set; }
        /// <summary>
        /// Stored on its own; nothing here derives it from detail_list, so a line of real_qty 3 and
        /// item_price 2.50 adds 7.50 only when the caller sums it.
        /// </summary>
        public decimal sheet_amt { get; set; }
        public DateTime? oper_date { get; set; }
        /// <summary>
        /// Typed list of lines; may be null when a header is sent without lines.
        /// </summary>
        public List<t_sheet_detail> detail_list { get; set; }
    }

    /// <summary>
    /// 采购单据（DY要货单）的单据头，detail_list为商品明细
    /// </summary>
    public class t_pm_sheet_master
    {
        public string sheet_no { get; set; }
        public string trans_no { get; set; }
        public string branch_no { get; set; }
        public string d_branch_no { get; set; }
        public string supcust_no { get; set; }
        public string oper_id { get; set; }
        public string approve_flag { get; set; }
        public string order_status { get; set; }
        public string confirm_man { get; set; }
        public string memo { get; set; }
        public decimal sheet_amt { get; set; }
        public DateTime? oper_date { get; set; }
        /// <summary>
        /// Same line type as the stock sheet, so code that handles t_sheet_detail serves both sheet
        /// kinds.
        /// </summary>
        public List<t_sheet_detail> detail_list { get; set; }
    }

    /// <summary>
    /// 单据的商品明细（数量、单价）
    /// </summary>
    public class t_sheet_detail
    {
        public string item_no { get; set; }
        /// <summary>
        /// Decimal, so fractional quantities such as weighed goods fit.
        /// </summary>
        public decimal real_qty { get; set; }
        public decimal item_price { get; set; }
    }

    /// <summary>
    /// 会员寄存单（CF）的单据头
    /// </summary>
    public class t_rm_tend_vip_conver_master
    {
        public string sheet_no { get; set; }
        public string card_id { get; set; }
        public string oper_id { get; set; }
        public string branch_no { get; set; }
        public string sale_man_id { get; set; }
        public decimal sheet_amt { get; set; }
        public string memo { get; set; }
    }

    /// <summary>
    /// 会员寄存单的明细：本次寄存数量real_qty与金额num1，原寄存数量old_qty与金额old_amt，均价sale_price
    /// </summary>
    public class t_rm_tend_vip_conver_detail
    {
        /// <summary>
        /// Joins this line to its header; no object reference exists between the two.
        /// </summary>
        public string sheet_no { get; set; }
        public string item_no { get; set; }
        /// <summary>
        /// real_qty and num1 describe this deposit, while old_qty and old_amt keep the previous
        /// deposited quantity and amount for the same item.
        /// </summary>
        public decimal real_qty { get; set; }
        public decimal old_qty { get; set; }
        public decimal num1 { get; set; }
        public decimal old_amt { get; set; }
        public decimal sale_price { get; set; }
    }
    /// <summary>
    /// 会员寄存的商品
    /// </summary>
    [System.Serializable]
    public class t_rm_tend_vip_info
    {
        public string card_id { get; set; }
        public string item_no { get; set; }
        /// <summary>
        /// item_qty and tend_amt are what remains deposited for this card and item at the branch in
        /// branch_no.
        /// </summary>
        public decimal item_qty { get; set; }
        public decimal tend_amt { get; set; }
        public string branch_no { get; set; }
    }
}
namespace EVMETOR.ISHOP4.WEBSERVICE.Model
{
    /// <summary>
    /// 送货单
    /// </summary>
    public class t_rm_salecust_send
    {
        public string sheet_no { get; set; }
        public string branch_no { get; set; }
        public string flow_no { get; set; }
        public string cust_name { get; set; }
        public string cust_tel { get; set; }
        public string cust_addr { get; set; }
        /// <summary>
        /// Nullable, so a delivery sheet can exist before a send date is set.
        /// </summary>
        public System.DateTime? send_date { get; set; }
        public decimal send_amt { get; set; }
        /// <summary>
        /// Kept as a string flag rather than bool.
        /// </summary>
        public string pay_flag { get; set; }
        public string memo { get; set; }
        public string oper_id { get; set; }
    }
}
namespace EVMETOR.ISHOP4.WEBSERVICE.Model.WOrder
{
    /// <summary>
    /// 外卖/配送单的物流信息
    /// </summary>
    [Serializable]
    public class UpdateOrderDeliverDTO
    {
        /// <summary>
        /// Names the order that these logistics fields update.
        /// </summary>
        public string sheet_no { get; set; }
        public string deliver_company { get; set; }
        public string deliver_no { get; set; }
        public string deliver_name { get; set; }
        public string deliver_tel { get; set; }
    }

    /// <summary>
    /// 配送单发往配送平台的参数
    /// </summary>
    [Serializable]
    public class DadaOrderSendDTO
    {
        /// <summary>
        /// Only identifies the sheet, branch and operator; the order content itself is not carried.
        /// </summary>
        public string sheet_no { get; set; }
        public string branch_no { get; set; }
        public string oper_id { get; set; }
    }
}
