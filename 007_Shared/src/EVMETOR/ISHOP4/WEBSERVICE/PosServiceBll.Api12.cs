using System;
using System.Collections.Generic;
using System.Data;
using EVMETOR.ISHOP4.WEBSERVICE.BLL;
using JalviNo.CalteNo.Application.Rpt;

namespace EVMETOR.ISHOP4.WEBSERVICE
{
    public partial class PosServiceBll
    {
        /// <summary>
        /// 套餐/疗程单号（VIPFLOW）的支付记录
        /// </summary>
        public DataTable GetCertbagsMobilePayExist(string out_no)
        {
            return Query("SELECT flow_no, card_id, sell_way, sale_amount, pay_way, oper_date FROM t_rm_payflow WHERE flow_no = @flow", P("@flow", out_no ?? ""));
        }
    }

    /// <summary>
    /// POSController.12调用PosServiceBll、PosTaxTicketBll的写法（out参数）
    /// </summary>
    public static class PosServiceBllApi12Extensions
    {
        /// <summary>新增会员疗程（同PosServiceBll.InCertbagFlow）</summary>
        public static bool InCertbagFlow(this PosServiceBll bll, string card_id, string flow_no, string oper_id, string sale_man, string branch_no, decimal amt, string pay_way, string pay_card, string memo,
            DataTable certDetail, out string err, string checkdata, string retmemo)
        {
            err = string.Empty;
            return bll.InCertbagFlow(card_id, flow_no, oper_id, sale_man, branch_no, amt, pay_way, pay_card, memo, certDetail, ref err, checkdata, retmemo);
        }

        /// <summary>疗程退款（同PosServiceBll.ReturnCertbagFlow）</summary>
        public static bool ReturnCertbagFlow(this PosServiceBll bll, string card_id, string flow_no, string oper_id, string sale_man, string branch_no, decimal amt, string pay_way, string pay_card, string memo,
            DataTable certDetail, out string err, string checkdata, string oriflow_no, decimal acc_num)
        {
            err = string.Empty;
            return bll.ReturnCertbagFlow(card_id, flow_no, oper_id, sale_man, branch_no, amt, pay_way, pay_card, memo, certDetail, ref err, checkdata, oriflow_no, acc_num);
        }

        /// <summary>疗程校验（同PosServiceBll.CertbagFlowValidator）</summary>
        public static bool CertbagFlowValidator(this PosServiceBll bll, string card_id, List<string> certbags_ids, DataTable certDetail, out string message)
        {
            message = string.Empty;
            return bll.CertbagFlowValidator(card_id, certbags_ids, certDetail, ref message);
        }

        /// <summary>保存采购单（同PosServiceBll.SavePiSheet）</summary>
        public static bool SavePiSheet(this PosServiceBll bll, string operId, string currentBranchNo, string supplierNo, string supplierSaleWay, string wareHouse, string buyer, string memo, DateTime expirationOfPay,
            DataTable details, out string message)
        {
            message = string.Empty;
            return bll.SavePiSheet(operId, currentBranchNo, supplierNo, supplierSaleWay, wareHouse, buyer, memo, expirationOfPay, details, ref message);
        }

        /// <summary>保存订货单（同PosServiceBll.SaveSOSheet）</summary>
        public static bool SaveSOSheet(this PosServiceBll bll, string operId, string currentBranchNo, string supplierNo, string wareHouse, string buyer, string memo, DateTime expirationOfPay,
            DataTable details, out string message)
        {
            message = string.Empty;
            return bll.SaveSOSheet(operId, currentBranchNo, supplierNo, wareHouse, buyer, memo, expirationOfPay, details, ref message);
        }

        /// <summary>开税票（同PosTaxTicketBll.CreateTaxTicket）</summary>
        public static bool CreateTaxTicket(this PosTaxTicketBll bll, RptTaxTicketMasterDTO entity, out string err)
        {
            err = string.Empty;
            return bll.CreateTaxTicket(entity, ref err);
        }

        /// <summary>删除税票（同PosTaxTicketBll.DeleteTaxTicket）</summary>
        public static bool DeleteTaxTicket(this PosTaxTicketBll bll, long id, out string err)
        {
            err = string.Empty;
            return bll.DeleteTaxTicket(id, ref err);
        }
    }
}
