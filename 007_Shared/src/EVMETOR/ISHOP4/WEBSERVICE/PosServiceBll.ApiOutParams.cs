/*
 * Adds a pay-flow lookup and JiCi consumption return and confirmation, which move stock through
 * one shared helper. It also holds two groups of extension methods that expose ref-parameter
 * methods of PosServiceBll and PosTaxTicketBll through out parameters. Each adapter sets its out
 * string to empty, passes it by ref and returns the inner result unchanged, so the message is
 * whatever the inner method leaves. A return adds counts back to the sheet and writes a "B" flow;
 * a confirmation only moves stock.
 */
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
            // A null out_no is searched as an empty flow number.
            return Query("SELECT flow_no, card_id, sell_way, sale_amount, pay_way, oper_date FROM t_rm_payflow WHERE flow_no = @flow", P("@flow", out_no ?? ""));
        }
    }

    /// <summary>
    /// POSController.StoreSheets调用PosServiceBll、PosTaxTicketBll的写法（out参数）
    /// </summary>
    public static class PosServiceBllSheetOutExtensions
    {
        /// <summary>新增会员疗程（同PosServiceBll.InCertbagFlow）</summary>
        public static bool InCertbagFlow(this PosServiceBll bll, string card_id, string flow_no, string oper_id, string sale_man, string branch_no, decimal amt, string pay_way, string pay_card, string memo,
            DataTable certDetail, out string err, string checkdata, string retmemo)
        {
            // An out value must be assigned before it can be passed by ref, so it starts empty and
            // keeps any message the inner call writes; every adapter below does the same.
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
            // The tax-ticket adapters use the same empty-then-ref pattern on PosTaxTicketBll.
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

namespace EVMETOR.ISHOP4.WEBSERVICE
{
    using JalviNo.CalteNo.Application.Core;
    using JalviNo.eShop.PosModel;

    public partial class PosServiceBll
    {
        /// <summary>计次卡退货：退回消费的次数与金额（consume_amt），记退货流水（sell_way B），库房不为空时按tbItem的商品退回库存</summary>
        public bool JiCiConsumeReturn(t_rm_vip_stored_saleflow sflow, string stockNo, t_rm_vip_stored stored, DataTable tbItem, ref string msg)
        {
            // The sheet number comes from the flow, or from the stored sheet when the flow has
            // none. A missing sheet fails with msg set before any write.
            string sheetNo = string.IsNullOrEmpty(sflow.sheet_no) ? stored.sheet_no : sflow.sheet_no;
            if (GetJiCiSheetInfo(sheetNo) == null)
            {
                msg = "办卡单[" + sheetNo + "]不存在！";
                return false;
            }
            InTransaction((conn, trans) =>
            {
                // Adds the flow's consume_count and consume_amt back to the sheet, records them as
                // a "B" flow, then returns tbItem stock with sign 1. Example: remain_count 4 plus
                // a returned consume_count 2 gives 6.
                Exec(conn, trans, "UPDATE t_rm_vip_stored SET remain_count = remain_count + @count, remain_amt = remain_amt + @amt WHERE sheet_no = @sheet",
                    P("@count", sflow.consume_count), P("@amt", sflow.consume_amt), P("@sheet", sheetNo));
                InsertJiCiFlow(conn, trans, sflow, sheetNo, "B", sflow.consume_count, sflow.consume_amt, null);
                MoveJiCiItems(conn, trans, stockNo, sheetNo, tbItem, 1);
            });
            return true;
        }

        /// <summary>次卡消费确认：按tbItem的商品从库房stockNo扣库存</summary>
        public bool JiCiConsumeQH(string sheetNo, string branchNo, string stockNo, DataTable tbItem, ref string msg)
        {
            if (GetJiCiSheetInfo(sheetNo) == null)
            {
                msg = "办卡单[" + sheetNo + "]不存在！";
                return false;
            }
            // An empty stockNo falls back to branchNo, and the items are deducted with sign -1.
            InTransaction((conn, trans) => MoveJiCiItems(conn, trans, string.IsNullOrEmpty(stockNo) ? branchNo : stockNo, sheetNo, tbItem, -1));
            return true;
        }

        private static void MoveJiCiItems(System.Data.SqlClient.SqlConnection conn, System.Data.SqlClient.SqlTransaction trans, string stockNo, string sheetNo, DataTable tbItem, int sign)
        {
            // Does nothing without a stock number or item table. Each row's item_qty is multiplied
            // by sign, so item_qty 2 moves +2 on return and -2 on confirmation, at item_price,
            // with sheetNo and "JC" passed along.
            if (string.IsNullOrEmpty(stockNo) || tbItem == null) return;
            foreach (DataRow row in tbItem.Rows)
            {
                MoveStock(conn, trans, stockNo, Str(row["item_no"]), sign * Dec(row["item_qty"]), Dec(row["item_price"]), sheetNo, "JC");
            }
        }

        /// <summary>次卡计时卡余额：办卡单的剩余金额；spFlag为0（证书卡）时须是该卡的疗程</summary>
        public string GetPlanRemainAmt(string cardId, string serverNo, string branchNo, int spFlag, string sheetNo)
        {
            // With spFlag 0 the card must hold this server at this branch, or "0" is returned;
            // other flags skip that check. A missing sheet also gives "0", and otherwise the
            // amount has two decimals, so 12.5 becomes "12.50".
            if (spFlag == 0 && !IsVipStoredExists(cardId, serverNo, branchNo)) return "0";
            t_rm_vip_stored sheet = GetJiCiSheetInfo(sheetNo);
            return sheet == null ? "0" : sheet.remain_amt.ToString("0.00");
        }

        /// <summary>会员卡类型的折扣</summary>
        public Result<decimal> GetVipStoredDiscount(string cardId)
        {
            var result = new Result<decimal>();
            // The discount comes from the card's type row. A null cardId is searched as empty, and
            // no match gives an error naming the card.
            DataTable dt = Query("SELECT t.discount FROM t_rm_vip_info v JOIN t_rm_vip_type t ON t.type_id = v.card_type WHERE v.card_id = @card", P("@card", cardId ?? ""));
            return dt.Rows.Count == 0 ? result.SetError("未找到会员卡[" + cardId + "]！") : result.SetData(Dec(dt.Rows[0]["discount"]));
        }
    }

    /// <summary>
    /// POSController.CountCardUse调用次卡消费的写法（out参数）
    /// </summary>
    public static class PosServiceBllJiCiOutExtensions
    {
        /// <summary>计次卡消费（同PosServiceBll.JiCiConsume）</summary>
        public static bool JiCiConsume(this PosServiceBll bll, t_rm_vip_stored_saleflow sflow, string stockNo, t_rm_vip_stored stored, out string msg)
        {
            // These adapters also start msg empty, pass it by ref and return the inner result
            // unchanged.
            msg = string.Empty;
            return bll.JiCiConsume(sflow, stockNo, stored, ref msg);
        }

        /// <summary>计次卡消费（同PosServiceBll.JiCiConsumeNew）</summary>
        public static bool JiCiConsumeNew(this PosServiceBll bll, t_rm_vip_stored_saleflow sflow, string stockNo, t_rm_vip_stored stored, DataTable tbItem, out string msg)
        {
            msg = string.Empty;
            return bll.JiCiConsumeNew(sflow, stockNo, stored, tbItem, ref msg);
        }

        /// <summary>计次卡退货（同PosServiceBll.JiCiConsumeReturn）</summary>
        public static bool JiCiConsumeReturn(this PosServiceBll bll, t_rm_vip_stored_saleflow sflow, string stockNo, t_rm_vip_stored stored, DataTable tbItem, out string msg)
        {
            msg = string.Empty;
            return bll.JiCiConsumeReturn(sflow, stockNo, stored, tbItem, ref msg);
        }

        /// <summary>次卡消费确认（同PosServiceBll.JiCiConsumeQH）</summary>
        public static bool JiCiConsumeQH(this PosServiceBll bll, string sheetNo, string branchNo, string stockNo, DataTable tbItem, out string msg)
        {
            msg = string.Empty;
            return bll.JiCiConsumeQH(sheetNo, branchNo, stockNo, tbItem, ref msg);
        }
    }
}
