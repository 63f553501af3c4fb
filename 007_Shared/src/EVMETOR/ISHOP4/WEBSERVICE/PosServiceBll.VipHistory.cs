/*
 * Answers the POS terminal's read queries about members and receipts: a member's purchase history
 * and favourite goods, stored services and gifts, sale, payment and deposit lines of a receipt,
 * return lookups, store messages and stock. Most methods run one parameterized query built from
 * shared column and FROM fragments, so the same receipt lines come back with the same columns.
 * Optional filters use the pattern "@x = '' OR column = @x": a null or empty argument is sent as
 * '' and turns that filter off. A few methods write data: the stored-service sheet, the gift send,
 * clearing temporary gift certificates and the promotion sold count.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using JalviNo.CalteNo.Common;

namespace EVMETOR.ISHOP4.WEBSERVICE
{
    /// <summary>
    /// POS的会员消费历史与小票查询：会员消费流水、常购商品、寄存与计次、销售与付款流水、退货与寄存单、门店消息、商品库存
    /// </summary>
    public partial class PosServiceBll
    {
        /// <summary>
        /// Sale columns shared by every sale-line query. The item name comes from the left-joined
        /// item table and is NULL for unknown items.
        /// </summary>
        private const string SaleColumns = "s.flow_id, s.flow_no, s.branch_no, s.item_no, i.item_name, s.sale_qnty, s.sale_money, s.sell_way, s.oper_id, s.sale_man, s.card_id, s.oper_date";
        private const string SaleFrom = " FROM t_rm_saleflow s LEFT JOIN t_bd_item_info i ON i.item_no = s.item_no ";
        /// <summary>
        /// Payment columns without a table alias. GetPayFlow adds the "p." prefix when it needs a
        /// join.
        /// </summary>
        private const string PayColumns = "flow_no, card_id, sell_way, sale_amount, pay_way, pay_amount, branch_no, oper_id, sale_man, memo, oper_date";

        #region 会员消费历史

        /// <summary>
        /// 会员消费流水：日期段内（startDate、endDate为yyyy-MM-dd），itemNo不为空时按商品（fuzzyQuery时商品编码或名称包含itemNo）
        /// </summary>
        public DataTable GetVipBillFlow(string cardID, string branchNo, string startDate, string endDate, string itemNo, bool fuzzyQuery)
        {
            // An empty branch is passed here, so no store filter applies to this overload.
            return VipBill("s.card_id = @card", cardID, string.Empty, startDate, endDate, itemNo, fuzzyQuery);
        }

        /// <summary>
        /// 会员消费流水（见GetVipBillFlow）；likeRange为1时按卡号包含cardID查找多张卡；按区域管理时只取本门店的流水
        /// </summary>
        public DataTable GetVipBillFlows(string cardID, string likeRange, bool isManageByArea, string branchNo, string startDate, string endDate, string itemNo, bool fuzzyQuery)
        {
            // likeRange "1" matches any card id that contains the input. Other values need an
            // exact id. The store filter is set only under area management.
            return VipBill(likeRange == "1" ? "s.card_id LIKE '%' + @card + '%'" : "s.card_id = @card", cardID, isManageByArea ? branchNo : string.Empty, startDate, endDate, itemNo, fuzzyQuery);
        }

        private static DataTable VipBill(string cardWhere, string cardId, string branchNo, string startDate, string endDate, string itemNo, bool fuzzyQuery)
        {
            DateTime from, to;
            // An unparseable or empty start date falls back to a fixed early date, so the range is
            // open at the start.
            if (!DateTime.TryParse(startDate, out from)) from = new DateTime(1900, 1, 1);
            // An unparseable or empty end date falls back to today.
            if (!DateTime.TryParse(endDate, out to)) to = DateTime.Today;
            // Without an item there is no item filter. Fuzzy mode matches the text anywhere in the
            // item code or the name; otherwise the item code must be equal.
            string itemWhere = string.IsNullOrEmpty(itemNo) ? string.Empty
                : fuzzyQuery ? " AND (s.item_no LIKE '%' + @item + '%' OR i.item_name LIKE '%' + @item + '%')" : " AND s.item_no = @item";
            // The upper bound is the start of the day after the end date, and it is exclusive. An
            // end date of day D therefore includes every sale made during day D, whatever its
            // time. @item is always sent, even when itemWhere does not use it.
            return Query("SELECT " + SaleColumns + SaleFrom + "WHERE " + cardWhere + " AND (@branch = '' OR s.branch_no = @branch) AND s.oper_date >= @from AND s.oper_date < @to" +
                itemWhere + " ORDER BY s.oper_date DESC, s.flow_id", P("@card", cardId), P("@branch", branchNo ?? ""), P("@from", from), P("@to", to.Date.AddDays(1)), P("@item", itemNo ?? ""));
        }

        /// <summary>会员最后一笔消费的明细</summary>
        public DataTable GetVipLastFlow(string cardID)
        {
            // The latest receipt is the one with the newest oper_date, with ties broken by the
            // highest flow_id. All of its lines are returned, including lines without this card.
            return Query("SELECT " + SaleColumns + SaleFrom + "WHERE s.flow_no = (SELECT TOP 1 flow_no FROM t_rm_saleflow WHERE card_id = @card ORDER BY oper_date DESC, flow_id DESC) ORDER BY s.flow_id",
                P("@card", cardID));
        }

        /// <summary>会员常购品牌（按购买金额从高到低前10）</summary>
        public DataTable GetVipUsualBrand(string cardID)
        {
            // Return lines (sell_way 'B') are left out, and a NULL sell_way counts as a sale. The
            // inner join drops sales of items missing from the item table.
            return Query("SELECT TOP 10 i.item_brand, b.item_brandname, SUM(s.sale_qnty) AS sale_qnty, SUM(s.sale_money) AS sale_money FROM t_rm_saleflow s " +
                "JOIN t_bd_item_info i ON i.item_no = s.item_no LEFT JOIN t_bd_item_brand b ON b.item_brand = i.item_brand " +
                "WHERE s.card_id = @card AND ISNULL(s.sell_way, 'A') <> 'B' GROUP BY i.item_brand, b.item_brandname ORDER BY SUM(s.sale_money) DESC", P("@card", cardID));
        }

        /// <summary>会员常购商品（按购买次数从多到少前10）</summary>
        public DataTable GetVipUsualGoods(string cardID)
        {
            // Popularity counts sale lines, not quantity. Ties are ordered by total money.
            return Query("SELECT TOP 10 s.item_no, i.item_name, COUNT(*) AS buy_count, SUM(s.sale_qnty) AS sale_qnty, SUM(s.sale_money) AS sale_money, MAX(s.oper_date) AS last_date " +
                "FROM t_rm_saleflow s LEFT JOIN t_bd_item_info i ON i.item_no = s.item_no WHERE s.card_id = @card AND ISNULL(s.sell_way, 'A') <> 'B' " +
                "GROUP BY s.item_no, i.item_name ORDER BY COUNT(*) DESC, SUM(s.sale_money) DESC", P("@card", cardID));
        }

        /// <summary>会员购买的商品与购买后的天数（buyDate起validDate止的购买）</summary>
        public DataTable GetVipGoodsUseDays(string cardID, string branchNo, string buyDate, string validDate, string itemNo)
        {
            DateTime from, to;
            if (!DateTime.TryParse(buyDate, out from)) from = new DateTime(1900, 1, 1);
            if (!DateTime.TryParse(validDate, out to)) to = DateTime.Today;
            // use_days is the number of whole days from each purchase to now. The date range works
            // the same way as in VipBill.
            return Query("SELECT s.item_no, i.item_name, s.sale_qnty, s.oper_date, DATEDIFF(day, s.oper_date, GETDATE()) AS use_days" + SaleFrom +
                "WHERE s.card_id = @card AND (@branch = '' OR s.branch_no = @branch) AND (@item = '' OR s.item_no = @item) AND s.oper_date >= @from AND s.oper_date < @to " +
                "AND ISNULL(s.sell_way, 'A') <> 'B' ORDER BY s.oper_date DESC", P("@card", cardID), P("@branch", branchNo ?? ""), P("@item", itemNo ?? ""), P("@from", from), P("@to", to.Date.AddDays(1)));
        }

        /// <summary>会员寄存的商品（按流水、商品、门店筛选，空值不限）</summary>
        public DataTable GetVipJicun(string cardID, string flowNo, string itemNo, string branchNo)
        {
            return Query("SELECT t.flow_no, t.card_id, t.item_no, i.item_name, t.sell_way, t.branch_no, t.com_flag, t.oper_date FROM t_rm_tend_luggage_info t " +
                "LEFT JOIN t_bd_item_info i ON i.item_no = t.item_no WHERE t.card_id = @card AND (@flow = '' OR t.flow_no = @flow) AND (@item = '' OR t.item_no = @item) " +
                "AND (@branch = '' OR t.branch_no = @branch) ORDER BY t.oper_date DESC", P("@card", cardID), P("@flow", flowNo ?? ""), P("@item", itemNo ?? ""), P("@branch", branchNo ?? ""));
        }

        /// <summary>会员的计次服务（剩余次数与有效期）</summary>
        public DataTable GetVipJici(string cardID)
        {
            // All stored services of the card are listed, including used-up and expired ones.
            return Query("SELECT s.sheet_no, s.card_id, s.server_no, f.server_name, s.remain_count, s.remain_amt, s.valid_date, s.branch_no, s.oper_date FROM t_rm_vip_stored s " +
                "LEFT JOIN t_rm_vip_storedinfo f ON f.server_no = s.server_no WHERE s.card_id = @card ORDER BY s.oper_date DESC", P("@card", cardID));
        }

        /// <summary>赠送计次服务：记一张已生效的计次单，单号为空时按时间生成，返回单号</summary>
        public string AddSendJiCiSheet(t_rm_vip_stored model)
        {
            // A missing sheet number becomes "JS" followed by a 17-digit timestamp down to
            // milliseconds.
            string sheetNo = string.IsNullOrEmpty(model.sheet_no) ? "JS" + DateTime.Now.ToString("yyyyMMddHHmmssfff") : model.sheet_no;
            // com_flag '1' marks the sheet as in force from the start. A null flow number is
            // stored as '' instead of NULL.
            Exec("INSERT INTO t_rm_vip_stored (sheet_no, card_id, server_no, branch_no, remain_count, remain_amt, valid_date, oper_date, com_flag, flow_no) " +
                "VALUES (@sheet, @card, @server, @branch, @cnt, @amt, CAST(@valid AS datetime), GETDATE(), '1', @flow)",
                P("@sheet", sheetNo), P("@card", model.card_id), P("@server", model.server_no), P("@branch", model.branch_no), P("@cnt", model.remain_count),
                P("@amt", model.remain_amt), P("@valid", model.valid_date), P("@flow", model.flow_no ?? ""));
            return sheetNo;
        }

        /// <summary>赠送会员礼品：selItemNo的礼品num件，在startDate至endDate间可领</summary>
        public void SendGiftGoodsVip(string selCardID, string selItemNo, string startDate, string endDate, string num, string giftOperID, string giftBranchNo, string sendFlowNo)
        {
            // Dates and quantity are converted before the insert, so an unparseable text throws
            // and nothing is written.
            Exec("INSERT INTO t_rm_vip_gift_send (card_id, item_no, start_date, end_date, gift_qty, oper_id, branch_no, flow_no, oper_date) " +
                "VALUES (@card, @item, @start, @end, @qty, @oper, @branch, @flow, GETDATE())",
                P("@card", selCardID), P("@item", selItemNo), P("@start", Convert.ToDateTime(startDate)), P("@end", Convert.ToDateTime(endDate)), P("@qty", Convert.ToDecimal(num)),
                P("@oper", giftOperID), P("@branch", giftBranchNo), P("@flow", sendFlowNo ?? ""));
        }

        #endregion

        #region 小票流水

        /// <summary>付款流水：按流水号，或（flowNO为空时）门店与会员手机号</summary>
        public DataTable GetPayFlow(string flowNO, string branchNo, string mobile)
        {
            // The mobile number decides the query. Without one, only the flow number is used and
            // branchNo is ignored.
            if (string.IsNullOrEmpty(mobile))
            {
                return Query("SELECT " + PayColumns + " FROM t_rm_payflow WHERE flow_no = @flow ORDER BY com_no", P("@flow", flowNO));
            }
            // Replace turns "flow_no, card_id, ..." into "flow_no, p.card_id, ...", and the
            // leading "p." covers the first column. Only payments made with a card linked to a
            // member with this mobile are returned.
            return Query("SELECT p." + PayColumns.Replace(", ", ", p.") + " FROM t_rm_payflow p JOIN t_rm_vip_info v ON v.card_id = p.card_id " +
                "WHERE v.mobile = @mobile AND (@flow = '' OR p.flow_no = @flow) AND (@branch = '' OR p.branch_no = @branch) ORDER BY p.com_no",
                P("@mobile", mobile), P("@flow", flowNO ?? ""), P("@branch", branchNo ?? ""));
        }

        /// <summary>销售流水</summary>
        public DataTable GetSaleFlow(string flowNO)
        {
            return Query("SELECT " + SaleColumns + SaleFrom + "WHERE s.flow_no = @flow ORDER BY s.flow_id", P("@flow", flowNO));
        }

        /// <summary>门店一张小票的销售流水</summary>
        public DataTable GetListSaleFlow(string storeNo, string flowNo)
        {
            return Query("SELECT " + SaleColumns + SaleFrom + "WHERE s.branch_no = @branch AND s.flow_no = @flow ORDER BY s.flow_id", P("@branch", storeNo), P("@flow", flowNo));
        }

        /// <summary>门店一张小票的付款流水</summary>
        public DataTable GetListPayFlow(string storeNo, string flowNo)
        {
            return Query("SELECT " + PayColumns + " FROM t_rm_payflow WHERE branch_no = @branch AND flow_no = @flow ORDER BY com_no", P("@branch", storeNo), P("@flow", flowNo));
        }

        /// <summary>门店一张小票已付款的合计</summary>
        public decimal GetBillSaleAmt(string branchNo, string flowNo)
        {
            return Dec(Scalar("SELECT ISNULL(SUM(pay_amount), 0) FROM t_rm_payflow WHERE branch_no = @branch AND flow_no = @flow", P("@branch", branchNo), P("@flow", flowNo)));
        }

        /// <summary>终端上小票流水号的最大值或最小值（flowNo不为空时在其前后找相邻的一张）</summary>
        public string GetHistoryFlowNo(bool bMaxOrMin, string branchNo, string posId, string flowNo)
        {
            return GetHistoryFlowNo(bMaxOrMin, branchNo, posId, flowNo, string.Empty);
        }

        /// <summary>终端上小票流水号的最大值或最小值；mobile不为空时只取此手机号会员的小票</summary>
        public string GetHistoryFlowNo(bool bMaxOrMin, string branchNo, string posId, string flowNo, string mobile)
        {
            // With a reference flow number, the max mode looks for the nearest lower number, which
            // is the previous receipt, and the min mode looks for the nearest higher number, the
            // next receipt. The comparison is on text.
            string cmp = string.IsNullOrEmpty(flowNo) ? string.Empty : bMaxOrMin ? " AND s.flow_no < @flow" : " AND s.flow_no > @flow";
            // The left join is there only for the optional mobile filter. An empty mobile keeps
            // receipts without a member.
            return Str(Scalar("SELECT " + (bMaxOrMin ? "MAX" : "MIN") + "(s.flow_no) FROM t_rm_saleflow s LEFT JOIN t_rm_vip_info v ON v.card_id = s.card_id " +
                "WHERE s.branch_no = @branch AND (@pos = '' OR s.pos_id = @pos) AND (@mobile = '' OR v.mobile = @mobile)" + cmp,
                P("@branch", branchNo), P("@pos", posId ?? ""), P("@mobile", mobile ?? ""), P("@flow", flowNo ?? "")));
        }

        /// <summary>按券号取使用（bf为false）或发放（bf为true）此券的小票流水号</summary>
        public string GetFlowNo(string rdm_no, bool bf)
        {
            // The bf flag selects the column: true gives the receipt that issued the certificate,
            // false the receipt that used it.
            return Str(Scalar("SELECT " + (bf ? "send_flow_no" : "flow_no") + " FROM t_rm_gift_cert WHERE cert_no = @no", P("@no", rdm_no)));
        }

        /// <summary>按凭证号（付款流水的备注）取小票流水号</summary>
        public string GetFlowNoByVoucherNo(string voucherNo)
        {
            // When several payments carry the same memo, the most recent com_no wins.
            return Str(Scalar("SELECT TOP 1 flow_no FROM t_rm_payflow WHERE memo = @voucher ORDER BY com_no DESC", P("@voucher", voucherNo)));
        }

        /// <summary>退货用：原小票（itemNo不为空时此商品）的销售行，附已退数量</summary>
        public DataTable GetReturnSaleFlow(string branchNo, string flowNo, string itemNo)
        {
            // ret_qnty adds up the quantities on return lines whose ret_flow_no points to this
            // receipt for the same item. With no returns, it is 0.
            return Query("SELECT " + SaleColumns + ", ISNULL((SELECT SUM(r.sale_qnty) FROM t_rm_saleflow r WHERE r.ret_flow_no = s.flow_no AND r.item_no = s.item_no AND r.sell_way = 'B'), 0) AS ret_qnty" +
                SaleFrom + "WHERE s.branch_no = @branch AND s.flow_no = @flow AND (@item = '' OR s.item_no = @item) AND ISNULL(s.sell_way, 'A') <> 'B' ORDER BY s.flow_id",
                P("@branch", branchNo), P("@flow", flowNo), P("@item", itemNo ?? ""));
        }

        /// <summary>门店的寄存（缺货）小票：未取完的寄存行</summary>
        public DataTable IsJCSheetNO(string branchNo, string billNo)
        {
            // Lines with com_flag NULL or '0' count as not yet collected.
            return Query("SELECT flow_no, card_id, card_no, item_no, sell_way, branch_no, com_flag, oper_date FROM t_rm_tend_luggage_info " +
                "WHERE branch_no = @branch AND flow_no = @flow AND ISNULL(com_flag, '0') = '0'", P("@branch", branchNo), P("@flow", billNo));
        }

        /// <summary>退货结算：原小票的付款方式与金额；virticalShop时只取非储值的付款</summary>
        public DataTable GetReturnPay(string branchNo, string billNo, bool virticalShop)
        {
            // With virticalShop false, @vertical is 0 and every payment counts. With it true, only
            // payments without a card id are returned. card_id is MAX per payment way, so there is
            // one value for each group.
            return Query("SELECT pay_way, SUM(pay_amount) AS pay_amount, MAX(card_id) AS card_id FROM t_rm_payflow WHERE branch_no = @branch AND flow_no = @flow " +
                "AND (@vertical = 0 OR ISNULL(card_id, '') = '') GROUP BY pay_way ORDER BY pay_way", P("@branch", branchNo), P("@flow", billNo), P("@vertical", virticalShop ? 1 : 0));
        }

        /// <summary>作废小票上暂存（未生效）的赠券</summary>
        public bool CanalGiftTempNo(string flowNo)
        {
            // Only certificates in status 'T' issued on this receipt are removed.
            Exec("DELETE FROM t_rm_gift_cert WHERE send_flow_no = @flow AND cert_status = 'T'", P("@flow", flowNo));
            // True is returned whether or not any rows were deleted.
            return true;
        }

        /// <summary>门店一张小票按商品汇总的销售</summary>
        public DataTable GetSaleFlowGatherWeb(string branchNo, string billNo)
        {
            return Query("SELECT s.item_no, i.item_name, SUM(s.sale_qnty) AS sale_qnty, SUM(s.sale_money) AS sale_money" + SaleFrom +
                "WHERE s.branch_no = @branch AND s.flow_no = @flow GROUP BY s.item_no, i.item_name ORDER BY s.item_no", P("@branch", branchNo), P("@flow", billNo));
        }

        /// <summary>一张小票的销售金额合计</summary>
        public decimal GetSaleFlowByAmount(string flowNo)
        {
            return Dec(Scalar("SELECT ISNULL(SUM(sale_money), 0) FROM t_rm_saleflow WHERE flow_no = @flow", P("@flow", flowNo)));
        }

        /// <summary>门店一张退货小票的退货行</summary>
        public DataTable GetListRetSaleFlow(string storeNo, string flowNo)
        {
            return Query("SELECT " + SaleColumns + SaleFrom + "WHERE s.branch_no = @branch AND s.flow_no = @flow AND s.sell_way = 'B' ORDER BY s.flow_id", P("@branch", storeNo), P("@flow", flowNo));
        }

        /// <summary>原小票上已有的退货行（退货小票的ret_flow_no为原小票）</summary>
        public DataTable GetSaleReturnList(string storeNo, string flowNo)
        {
            // This looks up returns by the original receipt's number in ret_flow_no, not by the
            // return receipt's own number.
            return Query("SELECT " + SaleColumns + SaleFrom + "WHERE s.branch_no = @branch AND s.ret_flow_no = @flow AND s.sell_way = 'B' ORDER BY s.flow_id", P("@branch", storeNo), P("@flow", flowNo));
        }

        /// <summary>门店一张小票的销售行（不含退货）</summary>
        public DataTable GetSaleList(string storeNo, string flowNo)
        {
            return Query("SELECT " + SaleColumns + SaleFrom + "WHERE s.branch_no = @branch AND s.flow_no = @flow AND ISNULL(s.sell_way, 'A') <> 'B' ORDER BY s.flow_id", P("@branch", storeNo), P("@flow", flowNo));
        }

        /// <summary>门店一张小票的退货行</summary>
        public DataTable GetReturnList(string storeNo, string flowNo)
        {
            // This simply delegates, so it returns the same rows as GetListRetSaleFlow.
            return GetListRetSaleFlow(storeNo, flowNo);
        }

        /// <summary>
        /// Shared deposit columns. other2 is the field that GetJCData's summary describes as the
        /// deposit quantity.
        /// </summary>
        private const string LuggageColumns = "t.flow_no, t.card_id, t.card_no, t.item_no, i.item_name, t.sell_way, t.branch_no, t.com_flag, t.other2, t.oper_date";
        private const string LuggageFrom = " FROM t_rm_tend_luggage_info t LEFT JOIN t_bd_item_info i ON i.item_no = t.item_no ";

        /// <summary>门店一张小票的寄存行</summary>
        public DataTable GetListJCSaleFlow(string storeNo, string flowNo)
        {
            // Lines are ordered by com_no, the same order used in every deposit query below.
            return Query("SELECT " + LuggageColumns + LuggageFrom + "WHERE t.branch_no = @branch AND t.flow_no = @flow ORDER BY t.com_no", P("@branch", storeNo), P("@flow", flowNo));
        }

        /// <summary>一张小票的寄存行（不限门店）</summary>
        public DataTable GetListJCSaleFlowNoNLimitBranchNo(string flowNo)
        {
            return Query("SELECT " + LuggageColumns + LuggageFrom + "WHERE t.flow_no = @flow ORDER BY t.com_no", P("@flow", flowNo));
        }

        /// <summary>一张寄存小票的寄存资料（other2为寄存数量）</summary>
        public DataTable GetJCData(string flowNo)
        {
            // This gives the same rows as the store-independent deposit query.
            return GetListJCSaleFlowNoNLimitBranchNo(flowNo);
        }

        /// <summary>一张寄存小票上已取的商品（已取的行com_flag为1）</summary>
        public DataTable GetYJCGoods(string flowNo)
        {
            // Only lines with com_flag exactly '1' are returned. A NULL flag counts as not
            // collected.
            return Query("SELECT " + LuggageColumns + LuggageFrom + "WHERE t.flow_no = @flow AND t.com_flag = '1' ORDER BY t.com_no", P("@flow", flowNo));
        }

        /// <summary>一张寄存小票上还未取的商品</summary>
        public DataTable GetYJCCHGoods(string flowNo)
        {
            return Query("SELECT " + LuggageColumns + LuggageFrom + "WHERE t.flow_no = @flow AND ISNULL(t.com_flag, '0') = '0' ORDER BY t.com_no", P("@flow", flowNo));
        }

        /// <summary>打印寄存单：门店一张小票的寄存行及会员姓名</summary>
        public DataTable GetPrintJC(string storeNo, string flowNo)
        {
            // The member join is a left join, so deposits without a known member still print, with
            // NULL name and mobile.
            return Query("SELECT " + LuggageColumns + ", v.vip_name, v.mobile" + LuggageFrom + "LEFT JOIN t_rm_vip_info v ON v.card_id = t.card_id " +
                "WHERE t.branch_no = @branch AND t.flow_no = @flow ORDER BY t.com_no", P("@branch", storeNo), P("@flow", flowNo));
        }

        /// <summary>退货小票退回的积分（此流水上扣减的积分）</summary>
        public ExecuteResult<decimal> GetThFlownoAcc(string flowno)
        {
            // The total covers only debit entries ('-') booked on this flow number. With none, it
            // is 0. Success is always true.
            decimal acc = Dec(Scalar("SELECT ISNULL(SUM(acc_num), 0) FROM t_rm_vip_acclist WHERE flow_no = @flow AND db_flag = '-'", P("@flow", flowno)));
            return new ExecuteResult<decimal> { Success = true, Data = acc };
        }

        #endregion

        #region 门店消息

        /// <summary>
        /// The filter takes only unread messages for the store. An empty operator accepts every
        /// message; otherwise messages with no operator or the given operator pass.
        /// </summary>
        private const string MailWhere = " FROM t_sys_mailmsg_info m JOIN t_sys_mailmsg_branch b ON b.msg_id = m.msg_id WHERE b.branch_no = @branch AND ISNULL(b.read_flag, '0') = '0' " +
            "AND (@oper = '' OR ISNULL(m.oper_id, '') = '' OR m.oper_id = @oper)";

        /// <summary>门店是否有未读消息</summary>
        public bool CheckNewMailMsg(string branchNo, string msgOper)
        {
            // The store has new mail when the unread count from the shared filter is above zero.
            return NewCheckNewMailMsg(branchNo, msgOper) > 0;
        }

        /// <summary>门店未读消息数</summary>
        public int NewCheckNewMailMsg(string branchNo, string msgOper)
        {
            return Convert.ToInt32(Scalar("SELECT COUNT(*)" + MailWhere, P("@branch", branchNo), P("@oper", msgOper ?? "")));
        }

        /// <summary>门店未读消息</summary>
        public DataTable GetMailMsgInfo(string branchNo, string msgOper)
        {
            return Query("SELECT m.msg_id, m.oper_id, m.msg_from, m.msg_subject, m.msg_detail, m.oper_date" + MailWhere + " ORDER BY m.msg_id", P("@branch", branchNo), P("@oper", msgOper ?? ""));
        }

        #endregion

        #region 商品库存

        /// <summary>门店商品库存</summary>
        public decimal GetItemStockQty(string branchNo, string itemNo)
        {
            // A single stock row is read. The result depends on how Dec handles an empty result
            // when the item has no stock row at the store.
            return Dec(Scalar("SELECT stock_qty FROM t_im_branch_stock WHERE branch_no = @branch AND item_no = @item", P("@branch", branchNo), P("@item", itemNo)));
        }

        /// <summary>门店商品某条码（批次）的库存</summary>
        public decimal GetItemBarcodeStockQty(string branchNo, string itemNo, string barcode)
        {
            // All barcode rows for the item are summed, and none gives 0.
            return Dec(Scalar("SELECT ISNULL(SUM(stock_qty), 0) FROM t_im_barcode_stock WHERE branch_no = @branch AND item_no = @item AND item_barcode = @barcode",
                P("@branch", branchNo), P("@item", itemNo), P("@barcode", barcode)));
        }

        /// <summary>门店商品今日的销售数量（退货为负）</summary>
        public decimal GetItemDaysum(string branchNo, string itemNo)
        {
            // Return lines subtract their quantity. Sales of 5 and a return of 2 give 3. The
            // window starts at midnight today.
            return Dec(Scalar("SELECT ISNULL(SUM(CASE WHEN sell_way = 'B' THEN -sale_qnty ELSE sale_qnty END), 0) FROM t_rm_saleflow WHERE branch_no = @branch AND item_no = @item AND oper_date >= @today",
                P("@branch", branchNo), P("@item", itemNo), P("@today", DateTime.Today)));
        }

        /// <summary>限量促销已售数量：促销行flowno的已售数加newsale</summary>
        public bool UpdateSoldqty(decimal newsale, decimal flowno)
        {
            // The sold count grows by newsale on the promotion row whose flow_id equals flowno.
            // The method returns false when no such row exists.
            return Exec("UPDATE t_pm_promotion_limit SET sold_qty = ISNULL(sold_qty, 0) + @qty WHERE flow_id = @flow", P("@qty", newsale), P("@flow", flowno)) > 0;
        }

        #endregion
    }
}
