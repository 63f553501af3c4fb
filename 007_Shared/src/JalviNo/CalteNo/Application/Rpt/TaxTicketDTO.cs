/*
 * Plain data for electronic invoicing: TaxTicketSetDTO carries the issuing settings (service URL,
 * seller tax number and name, drawer, tax rate), and RptTaxTicketMasterDTO records one invoice for
 * a sale. It is linked to the sale by flow_no and branch_no and holds the buyer details, amount,
 * invoice code, number, URL, issuer and time.
 */
using System;

namespace JalviNo.CalteNo.Application.Rpt
{
    /// <summary>
    /// 电子发票（百旺）参数设置
    /// </summary>
    public class TaxTicketSetDTO
    {
        public string tax_url { get; set; }
        public string tax_no { get; set; }
        public string seller_name { get; set; }
        public string drawer { get; set; }
        public decimal tax_rate { get; set; }
    }

    /// <summary>
    /// 销售单开具的电子发票
    /// </summary>
    public class RptTaxTicketMasterDTO
    {
        public long id { get; set; }
        public string flow_no { get; set; }
        public string branch_no { get; set; }
        public string buyer_name { get; set; }
        public string buyer_tax_no { get; set; }
        public string email { get; set; }
        public decimal ticket_amt { get; set; }
        public string ticket_code { get; set; }
        public string ticket_no { get; set; }
        public string ticket_url { get; set; }
        public string oper_id { get; set; }
        public DateTime? oper_date { get; set; }
    }
}
