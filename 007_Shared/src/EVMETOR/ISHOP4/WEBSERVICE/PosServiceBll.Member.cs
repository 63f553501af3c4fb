/*
 * Answers POS requests about member service-count vouchers, payment history, promotions, branch
 * stock, deposits, service orders, WeChat and Alipay binding, and stored-value payments. Every
 * method runs parameterised SQL through the class's Query, Scalar and Exec helpers. Writes that
 * span several rows run inside InTransaction, whose lambda gets the connection and transaction.
 * The methods that report a result set it as the lambda's last step, so a lambda that returns
 * early leaves the caller's default of false or -1. Multi-value inputs go through InList, which
 * adds parameters to a list and returns the names placed inside IN (...). IsLimit reuses
 * GetPlusCurrentMonthAmount, so the monthly spending total is computed in one place.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using EVMETOR.ISHOP4.WEBSERVICE.Model.Stock;
using JalviNo.CalteNo.Common;

namespace EVMETOR.ISHOP4.WEBSERVICE
{
    /// <summary>
    /// POS的会员计次、服务、押金、库存查询等业务
    /// </summary>
    public partial class PosServiceBll
    {
        #region 计次卡

        /// <summary>会员卡上计次服务的储值余额合计</summary>
        public decimal GetVipSpecSaveBalanceByCardId(string cardId)
        {
            // Sums the remaining amounts over all of the card's stored-service rows. ISNULL turns
            // an empty set into 0, so a card with no rows gives 0.
            return Dec(Scalar("SELECT ISNULL(SUM(remain_amt), 0) FROM t_rm_vip_stored WHERE card_id = @card", P("@card", cardId)));
        }

        /// <summary>会员卡信息（VipInfo）与卡上的计次服务（PlusPlan，cardType不为空时只取此服务）</summary>
        public DataSet GetVipPlusPlanAndInfo(string cardId, string cardType)
        {
            // Callers read the returned DataSet by table name, so the VipInfo and PlusPlan names
            // assigned below must not change.
            var ds = new DataSet();
            DataTable info = Query("SELECT card_id, card_no, vip_name, mobile, branch_no FROM t_rm_vip_info WHERE card_id = @card", P("@card", cardId));
            info.TableName = "VipInfo";
            string sql = "SELECT s.sheet_no, s.server_no, i.server_name, s.remain_count, s.remain_amt, s.valid_date FROM t_rm_vip_stored s " +
                         "LEFT JOIN t_rm_vip_storedinfo i ON i.server_no = s.server_no WHERE s.card_id = @card";
            var ps = new List<SqlParameter> { P("@card", cardId) };
            // A null or empty cardType leaves the filter off, so all of the card's services are
            // returned. Otherwise cardType is matched against server_no.
            if (!string.IsNullOrEmpty(cardType))
            {
                sql += " AND s.server_no = @server";
                ps.Add(P("@server", cardType));
            }
            DataTable plan = Query(sql, ps.ToArray());
            plan.TableName = "PlusPlan";
            ds.Tables.Add(info);
            ds.Tables.Add(plan);
            return ds;
        }

        /// <summary>计次券码验证：返回券的服务号；券不存在、已用或不属于此卡时返回错误说明（以“N”开头）</summary>
        public string PlusCertValidate(string plusNo, string cardId)
        {
            // Only the first row is examined, and the checks run in a fixed order: missing
            // voucher, then used voucher (com_flag 1), then a voucher owned by another card.
            DataTable dt = Query("SELECT server_no, card_id, com_flag FROM t_rm_vip_stored WHERE sheet_no = @no", P("@no", plusNo));
            if (dt.Rows.Count == 0) return "N\t计次券[" + plusNo + "]不存在！";
            if (Str(dt.Rows[0]["com_flag"]) == "1") return "N\t计次券[" + plusNo + "]已使用！";
            string owner = Str(dt.Rows[0]["card_id"]);
            // A voucher with no card_id yet passes for any card. Callers tell an error from a
            // service number by the leading N and tab.
            if (owner.Length > 0 && !owner.Equals(cardId)) return "N\t计次券[" + plusNo + "]不属于会员卡[" + cardId + "]！";
            return Str(dt.Rows[0]["server_no"]);
        }

        /// <summary>计次卡销售：券记到会员卡上，付款记入付款流水</summary>
        public bool BuyVipPlus(string cardId, string plusNo, string flowNo, string branchNo, string casherNo, string saleId, DataTable dtPayFlow, string sellWay, string memo)
        {
            bool ok = false;
            InTransaction((conn, trans) =>
            {
                // The ISNULL(card_id, '') = '' guard lets a voucher be claimed only while it is
                // unassigned. If it is already taken, zero rows change and the lambda returns
                // before any payment row is written, so ok stays false.
                if (Exec(conn, trans, "UPDATE t_rm_vip_stored SET card_id = @card, branch_no = @branch, oper_date = GETDATE(), flow_no = @flow WHERE sheet_no = @no AND ISNULL(card_id, '') = ''",
                    P("@card", cardId), P("@branch", branchNo), P("@flow", flowNo), P("@no", plusNo)) == 0) return;
                if (dtPayFlow != null)
                {
                    // Writes one payflow row per payment line, with sale_amount and pay_amount
                    // both taken from the line's pay_amount. dtPayFlow therefore needs pay_amount
                    // and pay_way columns, and a null table records the voucher without payments.
                    foreach (DataRow row in dtPayFlow.Rows)
                    {
                        Exec(conn, trans, "INSERT INTO t_rm_payflow (flow_no, card_id, sell_way, sale_amount, pay_way, pay_amount, branch_no, oper_id, sale_man, memo, oper_date) " +
                            "VALUES (@flow, @card, @way, @amt, @pay, @amt, @branch, @oper, @sale, @memo, GETDATE())",
                            P("@flow", flowNo), P("@card", cardId), P("@way", sellWay), P("@amt", Dec(row["pay_amount"])), P("@pay", Str(row["pay_way"])),
                            P("@branch", branchNo), P("@oper", casherNo), P("@sale", saleId), P("@memo", memo));
                    }
                }
                ok = true;
            });
            return ok;
        }

        /// <summary>会员卡上所有计次卡</summary>
        public DataTable GetVipPlusInfo(string cardId)
        {
            return Query("SELECT s.sheet_no, s.server_no, i.server_name, s.remain_count, s.valid_date, s.lastshowmsg_date FROM t_rm_vip_stored s " +
                "LEFT JOIN t_rm_vip_storedinfo i ON i.server_no = s.server_no WHERE s.card_id = @card ORDER BY s.sheet_no", P("@card", cardId));
        }

        /// <summary>记下计次到期通知已打印的时间</summary>
        public bool UpdateLastshowmsgDate(string cardId)
        {
            // Stamps every voucher row of the card, not a single voucher. Returns false when the
            // card has no rows.
            return Exec("UPDATE t_rm_vip_stored SET lastshowmsg_date = GETDATE() WHERE card_id = @card", P("@card", cardId)) > 0;
        }

        /// <summary>会员卡上未用完的计次</summary>
        public DataTable GetVipCertificate(string cardId)
        {
            // A null remain_count counts as used up. Ordering by valid_date puts the vouchers that
            // expire soonest first.
            return Query("SELECT sheet_no, server_no, remain_count, valid_date FROM t_rm_vip_stored WHERE card_id = @card AND ISNULL(remain_count, 0) > 0 ORDER BY valid_date",
                P("@card", cardId));
        }

        /// <summary>计次卡退卡：giftcert_nos为逗号分隔的券号，退掉的券从会员卡上解除</summary>
        public bool RefundVipPlus(string cardId, string flowNo, string giftcert_nos, string branchNo, string casherNo, string saleId, DataSet dsRet)
        {
            var ps = new List<SqlParameter> { P("@card", cardId), P("@flow", flowNo) };
            // InList turns the comma-separated voucher numbers into parameters with the g prefix
            // and appends them to ps. When it returns no names, the method returns false without
            // an update.
            string names = InList(giftcert_nos, "g", ps);
            if (names.Length == 0) return false;
            // Marks the listed vouchers with com_flag R. The card_id condition leaves out numbers
            // that belong to other cards, and the result is true if at least one row changed.
            return Exec("UPDATE t_rm_vip_stored SET com_flag = 'R', flow_no = @flow WHERE card_id = @card AND sheet_no IN (" + names + ")", ps.ToArray()) > 0;
        }

        /// <summary>会员计次卡本月已消费金额</summary>
        public decimal GetPlusCurrentMonthAmount(string cardId)
        {
            // Midnight on the first day of the current month. For example, on any day of a month,
            // all payflow rows with sell_way J from that month's first day onward are summed.
            DateTime first = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
            return Dec(Scalar("SELECT ISNULL(SUM(sale_amount), 0) FROM t_rm_payflow WHERE card_id = @card AND sell_way = 'J' AND oper_date >= @first",
                P("@card", cardId), P("@first", first)));
        }

        /// <summary>会员本月某服务商品的计次消费次数</summary>
        public DataTable GetPlusConsume(string cardId, string itemNo)
        {
            DateTime first = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
            // Counts luggage-info rows from the first of the month. GROUP BY gives at most one row
            // and no row when nothing was consumed, so callers get an empty table rather than a 0
            // count.
            return Query("SELECT item_no, COUNT(*) AS consume_num FROM t_rm_tend_luggage_info WHERE card_id = @card AND item_no = @item AND oper_date >= @first GROUP BY item_no",
                P("@card", cardId), P("@item", itemNo), P("@first", first));
        }

        /// <summary>会员计次卡的扣次流水（PlusFlow）</summary>
        public DataSet GetVipPlusFlow(string cardId)
        {
            var ds = new DataSet();
            // Newest first. The table is named PlusFlow because callers read the DataSet by that
            // name.
            DataTable dt = Query("SELECT flow_no, item_no, branch_no, sell_way, oper_date FROM t_rm_tend_luggage_info WHERE card_id = @card ORDER BY oper_date DESC", P("@card", cardId));
            dt.TableName = "PlusFlow";
            ds.Tables.Add(dt);
            return ds;
        }

        #endregion

        #region 促销、销售记录、库存

        /// <summary>促销计划适用门店</summary>
        public DataTable GetPromotionPlanQuery(DateTime beginDate, DateTime endDate, string plan_no, string item_no, string branch_no)
        {
            // Matches plans whose date range overlaps the requested one. A plan running from day 1
            // to day 10 matches a query for days 5 to 20, because its begin is on or before 20 and
            // its end is on or after 5. Null or empty plan, item or branch arguments become '',
            // which turns that filter off.
            return Query("SELECT plan_no, plan_name, item_no, branch_no, begin_date, end_date FROM t_pm_promotion_plan " +
                "WHERE begin_date <= @end AND end_date >= @begin AND (@plan = '' OR plan_no = @plan) AND (@item = '' OR item_no = @item) AND (@branch = '' OR branch_no = @branch) ORDER BY plan_no",
                P("@begin", beginDate), P("@end", endDate), P("@plan", plan_no ?? string.Empty), P("@item", item_no ?? string.Empty), P("@branch", branch_no ?? string.Empty));
        }

        /// <summary>会员的历史付款记录（vipType不为空时只取此销售方式）</summary>
        public DataTable GetOldSaleFlowNew(string vipType, string card_id)
        {
            // A null or empty vipType becomes '' and returns every sell_way. Rows come newest
            // first.
            return Query("SELECT flow_no, sell_way, sale_amount, pay_way, branch_no, oper_date FROM t_rm_payflow WHERE card_id = @card AND (@type = '' OR sell_way = @type) ORDER BY oper_date DESC",
                P("@card", card_id), P("@type", vipType ?? string.Empty));
        }

        /// <summary>按分号分隔的商品编号查门店库存</summary>
        public List<ItemStockDTO> FindStockByItemNos(string itemNos, string operId, string branchNo)
        {
            var result = new List<ItemStockDTO>();
            var ps = new List<SqlParameter> { P("@branch", branchNo) };
            // Semicolons become commas before InList, so 'A;B' and 'A,B' give the same parameters.
            // A null or empty input returns an empty list without a query.
            string names = InList((itemNos ?? string.Empty).Replace(';', ','), "i", ps);
            if (names.Length == 0) return result;
            // The left join keeps stock rows for items that have no entry in t_bd_item_info.
            DataTable dt = Query("SELECT s.branch_no, s.item_no, i.item_name, s.stock_qty FROM t_im_branch_stock s LEFT JOIN t_bd_item_info i ON i.item_no = s.item_no " +
                "WHERE s.branch_no = @branch AND s.item_no IN (" + names + ")", ps.ToArray());
            foreach (DataRow row in dt.Rows)
            {
                result.Add(new ItemStockDTO { branch_no = Str(row["branch_no"]), item_no = Str(row["item_no"]), item_name = Str(row["item_name"]), stock_qty = Dec(row["stock_qty"]) });
            }
            return result;
        }

        /// <summary>历史销售额与笔数（按日）</summary>
        public DataTable GetHistorySaleAmtAndSaleCount(string startDate, string endDate)
        {
            // Groups by the date part, using style 120 cut to 10 characters. The end bound is end
            // plus one day with a strict <, so the whole end day is included. sale_count counts
            // distinct flow_no, so a sale with many lines counts once. The date strings go through
            // Convert.ToDateTime, which throws on text it cannot parse.
            return Query("SELECT CONVERT(varchar(10), oper_date, 120) AS sale_date, ISNULL(SUM(sale_money), 0) AS sale_amt, COUNT(DISTINCT flow_no) AS sale_count FROM t_rm_saleflow " +
                "WHERE oper_date >= @start AND oper_date < DATEADD(day, 1, @end) GROUP BY CONVERT(varchar(10), oper_date, 120) ORDER BY sale_date",
                P("@start", Convert.ToDateTime(startDate)), P("@end", Convert.ToDateTime(endDate)));
        }

        #endregion

        #region 押金

        /// <summary>保存押金代收单及其付款</summary>
        public bool SaveDepositCollect(t_rm_salespe_info salespe, DataTable pay)
        {
            bool ok = false;
            InTransaction((conn, trans) =>
            {
                // The deposit is inserted with state DJ. UpdateDepositStatus requires this state
                // before it will set HS.
                Exec(conn, trans, "INSERT INTO t_rm_salespe_info (sheet_no, branch_no, flow_no, card_id, cust_name, mobile, deposit_amt, oper_id, memo, state, oper_date) " +
                    "VALUES (@sheet, @branch, @flow, @card, @cust, @mobile, @amt, @oper, @memo, 'DJ', GETDATE())",
                    P("@sheet", salespe.sheet_no), P("@branch", salespe.branch_no), P("@flow", salespe.flow_no), P("@card", salespe.card_id), P("@cust", salespe.cust_name),
                    P("@mobile", salespe.mobile), P("@amt", salespe.deposit_amt), P("@oper", salespe.oper_id), P("@memo", salespe.memo));
                if (pay != null)
                {
                    foreach (DataRow row in pay.Rows)
                    {
                        // Each payment line becomes a payflow row with sell_way Y, using the
                        // deposit's flow number, card and branch, and the same amount for pay and
                        // sale.
                        Exec(conn, trans, "INSERT INTO t_rm_payflow (flow_no, card_id, sell_way, pay_way, pay_amount, sale_amount, branch_no, oper_id, oper_date) VALUES (@flow, @card, 'Y', @pay, @amt, @amt, @branch, @oper, GETDATE())",
                            P("@flow", salespe.flow_no), P("@card", salespe.card_id), P("@pay", Str(row["pay_way"])), P("@amt", Dec(row["pay_amount"])), P("@branch", salespe.branch_no), P("@oper", salespe.oper_id));
                    }
                }
                ok = true;
            });
            return ok;
        }

        /// <summary>押金单查询（按门店、流水号或单号、状态）</summary>
        public DataTable GetDepositQuery(string branch_no, string flow_no, string state)
        {
            // @flow is compared with both flow_no and sheet_no, so either number finds the
            // deposit. An empty flow_no lists all of the branch's deposits in the given state.
            return Query("SELECT sheet_no, branch_no, flow_no, card_id, cust_name, mobile, deposit_amt, state, pay_no, pay_amount, oper_date FROM t_rm_salespe_info " +
                "WHERE branch_no = @branch AND (@flow = '' OR flow_no = @flow OR sheet_no = @flow) AND state = @state ORDER BY oper_date DESC",
                P("@branch", branch_no), P("@flow", flow_no ?? string.Empty), P("@state", state));
        }

        /// <summary>押金回收：记下回收单号、金额与操作员，状态改为已回收</summary>
        public bool UpdateDepositStatus(string sheetno, string payno, decimal payamount, string operid)
        {
            // The state = 'DJ' condition makes recovery happen once. A second call for the same
            // sheet changes nothing and returns false.
            return Exec("UPDATE t_rm_salespe_info SET state = 'HS', pay_no = @pay, pay_amount = @amt, back_oper = @oper, back_date = GETDATE() WHERE sheet_no = @sheet AND state = 'DJ'",
                P("@pay", payno), P("@amt", payamount), P("@oper", operid), P("@sheet", sheetno)) > 0;
        }

        #endregion

        #region 服务开单

        /// <summary>会员卡本月储值支付是否超限：超出会员类型的月限额时返回说明，否则为空串</summary>
        public string IsLimit(string cardNo, decimal payAmt)
        {
            // cardNo may be either a card_id or a card_no, and only the first match is used. When
            // no card matches or month_limit is null, there is no limit and an empty string is
            // returned.
            DataTable dt = Query("SELECT v.card_id, t.month_limit FROM t_rm_vip_info v JOIN t_rm_vip_type t ON t.type_id = v.card_type WHERE v.card_id = @card OR v.card_no = @card", P("@card", cardNo));
            if (dt.Rows.Count == 0 || dt.Rows[0]["month_limit"] == DBNull.Value) return string.Empty;
            decimal limit = Dec(dt.Rows[0]["month_limit"]);
            // Spending is looked up by the resolved card_id. For example, with a limit of 500 and
            // 420 used, a payAmt of 100 gives 520 > 500 and returns the message, while 80 gives
            // exactly 500, which is allowed.
            decimal used = GetPlusCurrentMonthAmount(Str(dt.Rows[0]["card_id"]));
            return used + payAmt > limit ? "本月储值支付已超出限额" + limit.ToString("0.00") + "！" : string.Empty;
        }

        /// <summary>门店可用的服务（按编号或名称搜索）</summary>
        public DataTable GetServiceInfo(string qTxt, string branchNo)
        {
            // qTxt is wrapped in % for a contains search on either number or name, and null lists
            // everything. A service appears when limit_sendbranch is null or 0, or when this
            // branch is listed for it in t_rm_vip_storedinfo_branch.
            return Query("SELECT i.server_no, i.server_name FROM t_rm_vip_storedinfo i WHERE (i.server_no LIKE @q OR i.server_name LIKE @q) " +
                "AND (ISNULL(i.limit_sendbranch, '0') = '0' OR EXISTS (SELECT 1 FROM t_rm_vip_storedinfo_branch b WHERE b.server_no = i.server_no AND b.branch_no = @branch)) ORDER BY i.server_no",
                P("@q", "%" + (qTxt ?? string.Empty) + "%"), P("@branch", branchNo));
        }

        /// <summary>服务的计次方案</summary>
        public DataTable GetJiCiPlanList3(string serverNo, string serviceId, string branchNo)
        {
            // Plans with an empty branch_no apply to every branch. A null or empty serviceId
            // returns all of the server's plans.
            return Query("SELECT plan_no, server_no, service_id, plan_name, plan_count, plan_price FROM t_rm_vip_jici_plan WHERE server_no = @server AND (@service = '' OR service_id = @service) " +
                "AND (ISNULL(branch_no, '') = '' OR branch_no = @branch) ORDER BY plan_no",
                P("@server", serverNo), P("@service", serviceId ?? string.Empty), P("@branch", branchNo));
        }

        /// <summary>会员卡上此服务的计次方案（卡上已有的剩余次数一并给出）</summary>
        public DataTable GetJiCiPlanList4(string cardId, string server_no, string serviceId, string branchNo)
        {
            DataTable dt = GetJiCiPlanList3(server_no, serviceId, branchNo);
            // Every plan row gets the same total. It sums remain_count over all of the card's rows
            // for this server_no, whatever their service_id.
            dt.Columns.Add("remain_count", typeof(decimal));
            decimal remain = Dec(Scalar("SELECT ISNULL(SUM(remain_count), 0) FROM t_rm_vip_stored WHERE card_id = @card AND server_no = @server", P("@card", cardId), P("@server", server_no)));
            foreach (DataRow row in dt.Rows) row["remain_count"] = remain;
            return dt;
        }

        /// <summary>门店服务预约的时间间隔（分钟），门店未设置时为-1</summary>
        public int GetAppIntervalByBranchNo(string branch_no)
        {
            object o = Scalar("SELECT app_interval FROM t_bd_branch_info WHERE branch_no = @branch", P("@branch", branch_no));
            // -1 covers both a branch that is not found and a null app_interval.
            return o == null || o == DBNull.Value ? -1 : Convert.ToInt32(o);
        }

        /// <summary>会员卡上是否已有此服务号与服务内码</summary>
        public bool IsVipStoredExists2(string card_no, string server_no, string service_id, string branchNo)
        {
            // The card is matched on card_no or card_id. A null service_id is compared as '',
            // which matches rows whose service_id is null or empty.
            return Convert.ToInt32(Scalar("SELECT COUNT(*) FROM t_rm_vip_stored s JOIN t_rm_vip_info v ON v.card_id = s.card_id WHERE (v.card_no = @card OR v.card_id = @card) " +
                "AND s.server_no = @server AND ISNULL(s.service_id, '') = @service", P("@card", card_no), P("@server", server_no), P("@service", service_id ?? string.Empty))) > 0;
        }

        /// <summary>美容外科临床单：主表Master、明细Detail</summary>
        public bool SaveGzwWOrder(DataSet ds)
        {
            // Requires a Master table with at least one row. Only its first row is saved as the
            // sheet header.
            if (ds == null || !ds.Tables.Contains("Master") || ds.Tables["Master"].Rows.Count == 0) return false;
            DataRow m = ds.Tables["Master"].Rows[0];
            InTransaction((conn, trans) =>
            {
                string sheet = Str(m["sheet_no"]);
                // The sheet is replaced as a whole: detail rows and then the master row are
                // deleted before reinsertion. Saving the same sheet_no again therefore overwrites
                // it instead of duplicating it.
                Exec(conn, trans, "DELETE FROM t_rm_worder_detail WHERE sheet_no = @sheet", P("@sheet", sheet));
                Exec(conn, trans, "DELETE FROM t_rm_worder_master WHERE sheet_no = @sheet", P("@sheet", sheet));
                Exec(conn, trans, "INSERT INTO t_rm_worder_master (sheet_no, branch_no, card_id, oper_id, memo, oper_date) VALUES (@sheet, @branch, @card, @oper, @memo, GETDATE())",
                    P("@sheet", sheet), P("@branch", Str(m["branch_no"])), P("@card", Str(m["card_id"])), P("@oper", Str(m["oper_id"])), P("@memo", Str(m["memo"])));
                // The Detail table is optional. Without it, only the master row is written.
                if (ds.Tables.Contains("Detail"))
                {
                    foreach (DataRow d in ds.Tables["Detail"].Rows)
                    {
                        Exec(conn, trans, "INSERT INTO t_rm_worder_detail (sheet_no, item_no, item_qty, memo) VALUES (@sheet, @item, @qty, @memo)",
                            P("@sheet", sheet), P("@item", Str(d["item_no"])), P("@qty", Dec(d["item_qty"])), P("@memo", Str(d["memo"])));
                    }
                }
            });
            return true;
        }

        #endregion

        #region 微信/支付宝绑定

        /// <summary>此微信或支付宝号是否已绑定到其它会员卡</summary>
        public bool IsExistJsfID(string wx_id, string ali_id, string card_id)
        {
            // Counts other cards (card_id <> @card) that hold either id. The <> '' checks keep a
            // blank or null id from counting as already taken.
            return Convert.ToInt32(Scalar("SELECT COUNT(*) FROM t_rm_vip_info WHERE card_id <> @card AND ((@wx <> '' AND wx_id = @wx) OR (@ali <> '' AND ali_id = @ali))",
                P("@card", card_id), P("@wx", wx_id ?? string.Empty), P("@ali", ali_id ?? string.Empty))) > 0;
        }

        /// <summary>按微信（iswx）或支付宝号取会员卡号</summary>
        public string GetCardIdByJsfID(string jsf_id, bool iswx)
        {
            // iswx selects the wx_id column; otherwise ali_id is searched. If several cards share
            // an id, TOP 1 without ORDER BY may return any of them.
            return Str(Scalar(iswx ? "SELECT TOP 1 card_id FROM t_rm_vip_info WHERE wx_id = @id" : "SELECT TOP 1 card_id FROM t_rm_vip_info WHERE ali_id = @id", P("@id", jsf_id)));
        }

        /// <summary>会员卡绑定（isBind）或解绑微信/支付宝号；给了手机号时一并记下</summary>
        public bool BindFaceId(string cardId, string faceId, string mobile, bool isBind, bool iswx)
        {
            // The column name is one of two fixed strings chosen by iswx. Unbinding passes null as
            // the new value. An empty or null mobile keeps the stored mobile through the CASE.
            string column = iswx ? "wx_id" : "ali_id";
            return Exec("UPDATE t_rm_vip_info SET " + column + " = @face, mobile = CASE WHEN @mobile = '' THEN mobile ELSE @mobile END WHERE card_id = @card",
                P("@face", isBind ? faceId : null), P("@mobile", mobile ?? string.Empty), P("@card", cardId)) > 0;
        }

        /// <summary>绑定收银员登录的微信openId：1收银员不存在，3成功</summary>
        public ExecuteResult<int> BindCashierLoginWxOpenId(string cashierId, string openId)
        {
            int rows = Exec("UPDATE t_sys_operator SET wx_openid = @open WHERE oper_id = @oper", P("@open", openId), P("@oper", cashierId));
            // Data is 3 when the operator row was updated and 1 when no operator has that id.
            // Success follows the same row count.
            return new ExecuteResult<int> { Success = rows > 0, Data = rows > 0 ? 3 : 1 };
        }

        #endregion

        #region 储值

        /// <summary>新办卡赠送的优惠券</summary>
        public DataTable GetNewCardSendCouponInfo(string cardId)
        {
            // Coupons are found through the card's type. An unknown card gives an empty table.
            return Query("SELECT c.coupon_no, c.coupon_name, c.coupon_amt, c.valid_date FROM t_rm_vip_info v JOIN t_rm_vip_type_coupon c ON c.type_id = v.card_type WHERE v.card_id = @card",
                P("@card", cardId));
        }

        /// <summary>门店是否独立储值（branch_no或area_no对应的门店chain_mode为1）</summary>
        public bool GetBranchChainModeInfo(string branch_no, string area_no)
        {
            // True when the branch itself has chain_mode 1, or, when area_no is given, any branch
            // in that area has chain_mode 1.
            return Convert.ToInt32(Scalar("SELECT COUNT(*) FROM t_bd_branch_info WHERE (branch_no = @branch OR (@area <> '' AND area_no = @area)) AND chain_mode = '1'",
                P("@branch", branch_no), P("@area", area_no ?? string.Empty))) > 0;
        }

        /// <summary>储值卡支付状态：卡面号正确时扣减储值余额与次数，返回扣后余额；卡不符或余额不足返回-1</summary>
        public decimal CheckSaveCardPayStatus(string branchNo, string flowNo, string cardId, string cardNo, decimal payAmt, decimal payNum)
        {
            decimal remain = -1m;
            InTransaction((conn, trans) =>
            {
                // The balance is read only when card_id and card_no both match, so a wrong card
                // number returns -1 and changes nothing.
                object bal = Scalar(conn, trans, "SELECT residual_amt FROM t_rm_vip_info WHERE card_id = @card AND card_no = @no", P("@card", cardId), P("@no", cardNo));
                // Too little balance also leaves the lambda before any write. For example, a
                // balance of 50 with a payAmt of 60 leaves remain at -1.
                if (bal == null || Residual(bal) < payAmt) return;
                // Adds payNum to the card's use count. ChangeBalance then books the negative
                // amount with type P under this flow.
                Exec(conn, trans, "UPDATE t_rm_vip_info SET use_num = ISNULL(use_num, 0) + @num WHERE card_id = @card", P("@num", payNum), P("@card", cardId));
                ChangeBalance(conn, trans, cardId, cardNo, -payAmt, flowNo, "P", "储值卡支付", branchNo, "", "");
                // Computed from the balance read at the start. For example, 200 minus a payAmt of
                // 60 returns 140.
                remain = Residual(bal) - payAmt;
            });
            return remain;
        }

        /// <summary>收银完成检查储值支付：此流水的储值记账合计须等于accNum，卡的余额须等于remainAcc</summary>
        public bool CheckVipPayStatus(string branchNo, string flowNo, string cardId, string cardNo, decimal accNum, decimal remainAcc)
        {
            // The savelist amounts are negated before the comparison. For example, debits of -30
            // and -20 for this flow give booked = 50, which must equal accNum.
            decimal booked = -Dec(Scalar("SELECT ISNULL(SUM(sav_amt), 0) FROM t_rm_vip_savelist WHERE card_id = @card AND flow_no = @flow", P("@card", cardId), P("@flow", flowNo)));
            // Both checks use exact decimal equality. A card_id/card_no mismatch gives no balance
            // row, and the result goes through Residual.
            decimal balance = Residual(Scalar("SELECT residual_amt FROM t_rm_vip_info WHERE card_id = @card AND card_no = @no", P("@card", cardId), P("@no", cardNo)));
            return booked == accNum && balance == remainAcc;
        }

        /// <summary>所有店铺（门店的收款店铺编码）</summary>
        public DataTable GetAllShopId()
        {
            return Query("SELECT branch_no, branch_name, shop_id FROM t_bd_branch_info WHERE ISNULL(shop_id, '') <> '' ORDER BY branch_no");
        }

        /// <summary>会员卡上各计次服务所在门店的店铺编码</summary>
        public DataTable GetSubShopidByCardId(string cardId)
        {
            // DISTINCT gives one row per service and branch pair, taken from the branch each
            // voucher row was recorded at.
            return Query("SELECT DISTINCT s.server_no, b.branch_no, b.shop_id FROM t_rm_vip_stored s JOIN t_bd_branch_info b ON b.branch_no = s.branch_no WHERE s.card_id = @card",
                P("@card", cardId));
        }

        /// <summary>订单（流水号）的微信支付店铺编码</summary>
        public string GetWXShopId(string orderno)
        {
            // Uses the branch of the first payflow row found for the order number.
            return Str(Scalar("SELECT TOP 1 b.shop_id FROM t_rm_payflow p JOIN t_bd_branch_info b ON b.branch_no = p.branch_no WHERE p.flow_no = @flow", P("@flow", orderno)));
        }

        /// <summary>把待上传的历史销售单标为已上传，返回处理的笔数</summary>
        public string UpgradeHistoryWaitUpload()
        {
            // Flags every row whose upload_flag is null or 0, and returns the number of affected
            // rows as text, for example "12".
            return Exec("UPDATE t_rm_saleflow SET upload_flag = '1' WHERE ISNULL(upload_flag, '0') = '0'").ToString();
        }

        /// <summary>记操作日志</summary>
        public void GetOperLog(string trans_no, string description, string modify_type, string modify_values, string table_name, string memo, string oper_id, string computer_name, string branch_no)
        {
            // oper_date is taken from the database clock, not the caller.
            Exec("INSERT INTO t_sys_operator_log (oper_date, oper_id, branch_no, computer_name, trans_no, modify_values, modify_type, description, table_name, memo) " +
                "VALUES (GETDATE(), @oper, @branch, @computer, @trans, @values, @type, @desc, @table, @memo)",
                P("@oper", oper_id), P("@branch", branch_no), P("@computer", computer_name), P("@trans", trans_no), P("@values", modify_values), P("@type", modify_type),
                P("@desc", description), P("@table", table_name), P("@memo", memo));
        }

        #endregion
    }
}
