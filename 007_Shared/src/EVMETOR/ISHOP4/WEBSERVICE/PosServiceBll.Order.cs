/*
 * Serves POS requests against the store database: weighed-goods deposits, price changes, member
 * birthday and new-customer plans, online and takeout orders, delivery notes, coupon bags,
 * distribution and purchase sheets, group-buy orders and stock-count lists. Each public method
 * builds parameterised SQL with P and runs it through Query, Scalar or Exec, and reads incoming
 * DataTables column by column through Col. Writes that span several rows run inside InTransaction,
 * which hands one connection and transaction to every Exec and to the number generators, so a new
 * number and the rows that use it are written together. Distribution and purchase sheets are saved
 * unapproved first and only change stock later, when their Approve method calls ApproveStockSheet
 * and MoveStock.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using EVMETOR.ISHOP4.WEBSERVICE.Model;
using JalviNo.CalteNo.Common;

namespace EVMETOR.ISHOP4.WEBSERVICE
{
    /// <summary>
    /// POS（PosService.TakeoutOrders）：称重与寄存、改价、会员生日与新客计划、微信在线订单、外卖、送货单、券包、配送与采购单据、拼多多订单、盘点单
    /// </summary>
    public partial class PosServiceBll
    {
        #region 公共

        /// <summary>DataTable某列的值（没有此列时为null）</summary>
        private static object Col(DataRow row, string column)
        {
            // Checks that the column exists before indexing, so callers can pass tables that lack
            // optional columns; a missing column yields null instead of an ArgumentException from
            // the DataRow indexer.
            return row.Table.Columns.Contains(column) ? row[column] : null;
        }

        /// <summary>
        /// 新单号：单据类型+门店+yyMMdd+4位序号，序号取表中同前缀单号的最大序号加1
        /// </summary>
        private static string NextSheetNo(SqlConnection conn, SqlTransaction trans, string table, string transNo, string branchNo)
        {
            // The prefix is the sheet type, the branch and today's date in yyMMdd form, so
            // numbering restarts each day for each type and branch.
            string prefix = transNo + branchNo + DateTime.Now.ToString("yyMMdd");
            // A LIKE on the prefix finds the highest number already issued today for this type and
            // branch; running on the caller's transaction keeps the read with the insert that
            // follows.
            object max = Scalar(conn, trans, "SELECT MAX(sheet_no) FROM " + table + " WHERE sheet_no LIKE @prefix + '%'", P("@prefix", prefix));
            int seq = 0;
            string last = Str(max);
            // Only text longer than the prefix has a sequence to parse; otherwise, or when the
            // suffix isn't numeric, seq stays 0 and the first number of the day ends in 0001.
            if (last.Length > prefix.Length)
            {
                int.TryParse(last.Substring(prefix.Length), out seq);
            }
            // Example: with prefix X, a stored maximum of X0007 parses to 7 and returns X0008; the
            // format pads to at least four digits.
            return prefix + (seq + 1).ToString("0000");
        }

        /// <summary>把编号列表拆成参数，返回IN (...)中的参数名列表（没有编号时为null）</summary>
        private static string ListParams(IEnumerable<string> values, string prefix, List<SqlParameter> ps)
        {
            // Parameter names come from the count of kept values, not from the loop position, so
            // skipped blanks leave no gaps: for "A", " ", " B " with prefix item the result is
            // "@item0,@item1", bound to A and B.
            var names = new List<string>();
            // A null list is treated as empty, so the method then returns null.
            foreach (string v in values ?? new List<string>())
            {
                if (string.IsNullOrWhiteSpace(v)) continue;
                string name = "@" + prefix + names.Count;
                names.Add(name);
                ps.Add(P(name, v.Trim()));
            }
            // Returning null instead of an empty string lets callers choose their own fallback,
            // either IN ('') so the query still parses, or stopping early as UpdatePdjSaleflowFlag
            // does.
            return names.Count == 0 ? null : string.Join(",", names);
        }

        #endregion

        #region 称重、寄存与改价

        /// <summary>会员积分可兑换的商品（称重收银）；branchNo为空而收银员有门店时附收银员门店的库存</summary>
        public DataTable GetGoodsByVipForWeight(string branchNo, decimal vipNum, string cashierNo)
        {
            // The cashier's branch is looked up only when no branch is given; a branch passed in
            // always wins over the cashier's own.
            string branch = branchNo;
            if (string.IsNullOrEmpty(branch) && !string.IsNullOrEmpty(cashierNo))
            {
                branch = Str(Scalar("SELECT branch_no FROM t_sys_operator WHERE oper_id = @oper", P("@oper", cashierNo)));
            }
            return GetGoodsByVip(branch, vipNum);
        }

        /// <summary>会员卡上有效的礼品券（branchNo不为空时只取此门店发的券）</summary>
        public DataTable GetVipGiftCertInfoForWeight(string cardId, string branchNo)
        {
            // The card argument is matched against both card_id and card_no, so either the
            // internal id or the printed number finds the member. A null status counts as valid
            // (0), and a null end date counts as never expiring. Certificates are listed earliest
            // expiry first.
            return Query("SELECT c.cert_no, c.card_id, c.cert_amt, c.begin_date, c.end_date, c.branch_no FROM t_rm_gift_cert c JOIN t_rm_vip_info v ON v.card_id = c.card_id " +
                "WHERE (v.card_id = @card OR v.card_no = @card) AND ISNULL(c.cert_status, '0') = '0' AND (c.end_date IS NULL OR c.end_date >= GETDATE()) " +
                "AND (@branch = '' OR c.branch_no = @branch) ORDER BY c.end_date",
                P("@card", cardId), P("@branch", branchNo ?? string.Empty));
        }

        /// <summary>
        /// 保存称重小票：第一张表的每行（branch_no、card_id、card_no、item_no、sale_qnty、memo）记为一条寄存，单号新取；
        /// isJC（拣货）时销售方式为J；returnflow不为空时原小票记为已取。返回sheet_no、result一行
        /// </summary>
        public DataTable SavePosLuggageForWeight(DataSet ds, bool isJC, string returnflow)
        {
            // The result always has exactly one row of sheet_no and result, so the caller can read
            // it the same way on success and on empty input.
            var ret = new DataTable("SavePosLuggageForWeight");
            ret.Columns.Add("sheet_no", typeof(string));
            ret.Columns.Add("result", typeof(bool));
            // Empty input returns an empty sheet number with false and touches no table.
            if (ds == null || ds.Tables.Count == 0 || ds.Tables[0].Rows.Count == 0)
            {
                ret.Rows.Add(string.Empty, false);
                return ret;
            }
            string sheetNo = string.Empty;
            InTransaction((conn, trans) =>
            {
                DataRow first = ds.Tables[0].Rows[0];
                // The new number uses the branch of the first row only, even when later rows name
                // another branch.
                sheetNo = NextLuggageNo(conn, trans, Str(Col(first, "branch_no")));
                int i = 0;
                foreach (DataRow row in ds.Tables[0].Rows)
                {
                    // New rows get com_flag 0, meaning not yet collected; the returnflow update
                    // below sets 1 on an earlier flow.
                    Exec(conn, trans, "INSERT INTO t_rm_tend_luggage_info (flow_id, flow_no, card_id, card_no, item_no, other2, branch_no, sell_way, com_flag, memo, oper_date) " +
                        "VALUES (@id, @flow, @card, @no, @item, @qty, @branch, @way, '0', @memo, GETDATE())",
                        P("@id", ++i), P("@flow", sheetNo), P("@card", Str(Col(row, "card_id"))), P("@no", Str(Col(row, "card_no"))), P("@item", Str(Col(row, "item_no"))),
                        P("@qty", Str(Col(row, "sale_qnty"))), P("@branch", Str(Col(row, "branch_no"))), P("@way", isJC ? "J" : "A"), P("@memo", Str(Col(row, "memo"))));
                }
                // Marking the earlier ticket happens in the same transaction as the new inserts,
                // so the old deposit is closed together with the new one being created.
                if (!string.IsNullOrEmpty(returnflow))
                {
                    Exec(conn, trans, "UPDATE t_rm_tend_luggage_info SET com_flag = '1' WHERE flow_no = @flow", P("@flow", returnflow));
                }
            });
            ret.Rows.Add(sheetNo, true);
            return ret;
        }

        /// <summary>
        /// Same daily numbering as NextSheetNo, but with a fixed JC prefix and the flow_no column
        /// of the deposit table. Example: if the highest number with the day's prefix ends in 0012,
        /// the next ends in 0013.
        /// </summary>
        private static string NextLuggageNo(SqlConnection conn, SqlTransaction trans, string branchNo)
        {
            string prefix = "JC" + branchNo + DateTime.Now.ToString("yyMMdd");
            object max = Scalar(conn, trans, "SELECT MAX(flow_no) FROM t_rm_tend_luggage_info WHERE flow_no LIKE @prefix + '%'", P("@prefix", prefix));
            int seq = 0;
            string last = Str(max);
            if (last.Length > prefix.Length) int.TryParse(last.Substring(prefix.Length), out seq);
            return prefix + (seq + 1).ToString("0000");
        }

        /// <summary>
        /// POS改门店售价：门店库存中的售价须仍为原价，改后记操作日志；原价已变时抛出异常
        /// </summary>
        public bool ChangeSalePrice(string itemNo, string branchNo, string operID, decimal oldSalePrice, decimal newSalePrice, string computerName)
        {
            bool ok = false;
            InTransaction((conn, trans) =>
            {
                // The WHERE clause compares against the old price, so the update succeeds only if
                // nobody changed the price since the POS read it; ISNULL makes an old price of 0
                // also match a stock row with no price.
                int rows = Exec(conn, trans, "UPDATE t_im_branch_stock SET sale_price = @new WHERE item_no = @item AND branch_no = @branch AND ISNULL(sale_price, 0) = @old",
                    P("@new", newSalePrice), P("@item", itemNo), P("@branch", branchNo), P("@old", oldSalePrice));
                // Zero rows means the price moved or the item has no stock row at this branch;
                // throwing leaves the lambda before the log insert and before ok is set.
                if (rows == 0)
                {
                    throw new InvalidOperationException("商品[" + itemNo + "]在门店[" + branchNo + "]的售价已不是" + oldSalePrice.ToString("0.00") + "！");
                }
                // The log keeps old and new price as text, for example 12.50->13.00, under
                // trans_no POS and table t_im_branch_stock.
                Exec(conn, trans, "INSERT INTO t_sys_operator_log (oper_date, oper_id, branch_no, computer_name, trans_no, modify_values, modify_type, description, table_name) " +
                    "VALUES (GETDATE(), @oper, @branch, @pc, 'POS', @values, 'U', @desc, 't_im_branch_stock')",
                    P("@oper", operID), P("@branch", branchNo), P("@pc", computerName ?? ""), P("@values", oldSalePrice.ToString("0.00") + "->" + newSalePrice.ToString("0.00")),
                    P("@desc", "POS改价：" + itemNo));
                // ok is set only after both statements ran; the method never returns false, since
                // failure shows up as an exception.
                ok = true;
            });
            return ok;
        }

        /// <summary>会员最近三笔消费（按流水）</summary>
        public DataTable GetVipSaleOfThree(string card_id)
        {
            // Grouping by flow and branch turns a multi-item sale into one line with summed money
            // and quantity, so TOP 3 counts three receipts, not three items.
            return Query("SELECT TOP 3 flow_no, branch_no, MAX(oper_date) AS oper_date, SUM(sale_money) AS sale_money, SUM(sale_qnty) AS sale_qnty FROM t_rm_saleflow " +
                "WHERE card_id = @card GROUP BY flow_no, branch_no ORDER BY MAX(oper_date) DESC", P("@card", card_id));
        }

        #endregion

        #region 会员生日与新客计划

        /// <summary>上传会员生日优惠流水（card_id、plan_no、flow_no、branch_no、dis_amt）</summary>
        public bool UploadVipBirthdayPlanFlow(DataTable dtFlow)
        {
            // All rows are inserted in one transaction; the method returns true without checking
            // any count.
            InTransaction((conn, trans) =>
            {
                foreach (DataRow row in dtFlow.Rows)
                {
                    // dis_amt goes through Dec, so the column is stored as a number; the other
                    // values are passed as text.
                    Exec(conn, trans, "INSERT INTO t_rm_vip_birthday_flow (card_id, plan_no, flow_no, branch_no, dis_amt, oper_date) VALUES (@card, @plan, @flow, @branch, @amt, GETDATE())",
                        P("@card", Str(Col(row, "card_id"))), P("@plan", Str(Col(row, "plan_no"))), P("@flow", Str(Col(row, "flow_no"))), P("@branch", Str(Col(row, "branch_no"))),
                        P("@amt", Dec(Col(row, "dis_amt"))));
                }
            });
            return true;
        }

        /// <summary>会员今年是否已享受过生日优惠</summary>
        public bool IsTheMembersEnjoyedABirthdayDiscount(string vipCardId)
        {
            // The year starts at 1 January 00:00 of the server's current local year, so a discount
            // taken last December does not count.
            return Convert.ToInt32(Scalar("SELECT COUNT(*) FROM t_rm_vip_birthday_flow WHERE card_id = @card AND oper_date >= @year",
                P("@card", vipCardId), P("@year", new DateTime(DateTime.Now.Year, 1, 1)))) > 0;
        }

        /// <summary>新客计划的商品明细；会员已有消费（不是新客）时为空表</summary>
        public DataTable GetNewCustomerPlanDetails(List<string> planNos, string cardId)
        {
            // The card parameter is always present because the NOT EXISTS clause uses it; a null
            // card becomes an empty string.
            var ps = new List<SqlParameter> { P("@card", cardId ?? "") };
            // With no plan numbers the list falls back to IN (''), so the query still runs.
            string list = ListParams(planNos, "plan", ps) ?? "''";
            // The NOT EXISTS test needs @card <> '', so an empty card never counts as a past buyer
            // and every plan line is returned; any sale on a non-empty card makes the result
            // empty.
            return Query("SELECT d.plan_no, d.item_no, i.item_name, d.new_price, d.limit_qty FROM t_rm_newcust_plan_detail d LEFT JOIN t_bd_item_info i ON i.item_no = d.item_no " +
                "WHERE d.plan_no IN (" + list + ") AND NOT EXISTS (SELECT 1 FROM t_rm_saleflow s WHERE s.card_id = @card AND @card <> '') ORDER BY d.plan_no, d.item_no", ps.ToArray());
        }

        #endregion

        #region 微信在线订单

        /// <summary>
        /// Shared column list for both order queries below, so both return the same shape under the
        /// table name CHOrder.
        /// </summary>
        private const string CHOrderColumns = "m.sheet_no, m.branch_no, m.card_id, m.order_state, m.flow_id, m.order_amt, m.back_reason, m.modify_oper, m.modify_date, m.memo, m.oper_date";

        /// <summary>
        /// 门店的在线订单：branchNo为空时取currentBranchNo；strwhere不为空时按单号或会员卡号查找
        /// </summary>
        public DataTable GetCHOrderNewByWhere(string currentBranchNo, string branchNo, string strwhere)
        {
            // An empty key turns off the filter; a non-empty key must equal the sheet number or
            // the member card exactly, with no partial match.
            DataTable dt = Query("SELECT " + CHOrderColumns + " FROM t_rm_chorder_master m WHERE m.branch_no = @branch " +
                "AND (@key = '' OR m.sheet_no = @key OR m.card_id = @key) ORDER BY m.oper_date DESC",
                P("@branch", string.IsNullOrEmpty(branchNo) ? currentBranchNo : branchNo), P("@key", strwhere ?? ""));
            dt.TableName = "CHOrder";
            return dt;
        }

        /// <summary>门店申请退货（状态R）的在线订单</summary>
        public DataTable GetToRetCHOrderByWhere(string currentBranchNo, string branchNo, string strwhere)
        {
            // Same lookup as GetCHOrderNewByWhere, limited to orders in state R.
            DataTable dt = Query("SELECT " + CHOrderColumns + " FROM t_rm_chorder_master m WHERE m.branch_no = @branch AND m.order_state = 'R' " +
                "AND (@key = '' OR m.sheet_no = @key OR m.card_id = @key) ORDER BY m.oper_date DESC",
                P("@branch", string.IsNullOrEmpty(branchNo) ? currentBranchNo : branchNo), P("@key", strwhere ?? ""));
            dt.TableName = "CHOrder";
            return dt;
        }

        /// <summary>处理在线订单：改状态并记退回原因</summary>
        public bool DealCHOrder(string sheet_no, string orderState, string backReason)
        {
            // Returns true only when a row with that sheet number existed; a null reason is stored
            // as an empty string.
            return Exec("UPDATE t_rm_chorder_master SET order_state = @state, back_reason = @reason, modify_date = GETDATE() WHERE sheet_no = @sheet",
                P("@state", orderState), P("@reason", backReason ?? ""), P("@sheet", sheet_no)) > 0;
        }

        /// <summary>改在线订单状态为strType，记下POS流水号与操作员</summary>
        public bool UpdateCHOrderNewState(string strType, string sheet_no, string curFlowID, string modify_oper)
        {
            // flow_id ties the order to the POS sale that handled it; null values are written as
            // empty strings, which clears earlier values.
            return Exec("UPDATE t_rm_chorder_master SET order_state = @state, flow_id = @flow, modify_oper = @oper, modify_date = GETDATE() WHERE sheet_no = @sheet",
                P("@state", strType), P("@flow", curFlowID ?? ""), P("@oper", modify_oper ?? ""), P("@sheet", sheet_no)) > 0;
        }

        /// <summary>在线订单的明细</summary>
        public DataTable GetCHOrderNewDetail(string sheet_no)
        {
            // sub_amt is worked out in SQL as quantity times price, for example 3 x 4.50 = 13.50;
            // LEFT JOIN keeps lines whose item is missing from the catalogue, with a null name.
            DataTable dt = Query("SELECT d.sheet_no, d.item_no, i.item_name, d.item_qty, d.item_price, d.item_qty * d.item_price AS sub_amt FROM t_rm_chorder_detail d " +
                "LEFT JOIN t_bd_item_info i ON i.item_no = d.item_no WHERE d.sheet_no = @sheet ORDER BY d.item_no", P("@sheet", sheet_no));
            dt.TableName = "CHOrderDetail";
            return dt;
        }

        /// <summary>门店未处理（状态0）的在线订单数</summary>
        public string CheckNewChOrderNew(string branchNo)
        {
            // A null order_state counts as 0 (new). The count is returned as text, for example
            // "3".
            return Convert.ToInt32(Scalar("SELECT COUNT(*) FROM t_rm_chorder_master WHERE branch_no = @branch AND ISNULL(order_state, '0') = '0'", P("@branch", branchNo))).ToString();
        }

        /// <summary>POS回传在线订单的状态（sheet_no、order_state、flow_id、modify_oper）</summary>
        public bool UpdatePosCHOrder(DataTable dtCHOrder)
        {
            // rows adds up the affected counts of all updates, so a single matching sheet makes
            // the result true even if other sheet numbers matched nothing.
            int rows = 0;
            InTransaction((conn, trans) =>
            {
                foreach (DataRow row in dtCHOrder.Rows)
                {
                    rows += Exec(conn, trans, "UPDATE t_rm_chorder_master SET order_state = @state, flow_id = @flow, modify_oper = @oper, modify_date = GETDATE() WHERE sheet_no = @sheet",
                        P("@state", Str(Col(row, "order_state"))), P("@flow", Str(Col(row, "flow_id"))), P("@oper", Str(Col(row, "modify_oper"))), P("@sheet", Str(Col(row, "sheet_no"))));
                }
            });
            return rows > 0;
        }

        #endregion

        #region 外卖

        /// <summary>线下门店在外卖平台（businessType）上的门店号，没有时为空串</summary>
        public string GetLineBranchNo(string businessType, string offline_branchNo)
        {
            // Looks up the mapping for one platform and one offline branch.
            return Str(Scalar("SELECT line_branch_no FROM t_rm_takeout_branch WHERE business_type = @type AND branch_no = @branch",
                P("@type", businessType), P("@branch", offline_branchNo)));
        }

        /// <summary>改外卖订单的退货申请状态</summary>
        public bool UpdateRetApplyState(string orderno, string branchNo, string businessType, string orderState)
        {
            // Matching on order number, branch and platform together keeps the same order number
            // on two platforms apart.
            return Exec("UPDATE t_rm_takeout_order SET ret_apply_state = @state, modify_date = GETDATE() WHERE order_no = @order AND branch_no = @branch AND business_type = @type",
                P("@state", orderState), P("@order", orderno), P("@branch", branchNo), P("@type", businessType)) > 0;
        }

        #endregion

        #region 促销商品与送货单

        /// <summary>门店在时段内有促销计划的商品</summary>
        public DataTable GetPXItemInfo(DateTime t1, DateTime t2, string branchNo)
        {
            // The date test is an overlap test: a plan running from the 1st to the 10th matches a
            // query for the 5th to the 20th. Plans with an empty branch apply to all branches and
            // are always included.
            return Query("SELECT p.plan_no, p.plan_name, p.item_no, i.item_name, i.sale_price, p.begin_date, p.end_date FROM t_pm_promotion_plan p " +
                "LEFT JOIN t_bd_item_info i ON i.item_no = p.item_no WHERE (p.branch_no = @branch OR ISNULL(p.branch_no, '') = '') " +
                "AND p.begin_date <= @t2 AND p.end_date >= @t1 ORDER BY p.plan_no, p.item_no",
                P("@branch", branchNo), P("@t1", t1), P("@t2", t2));
        }

        /// <summary>新增送货单</summary>
        public bool InsertCSFlow(t_rm_salecust_send send)
        {
            // New delivery notes start with send_flag 0, pending; UpdateCSFlow later sets 1.
            return Exec("INSERT INTO t_rm_salecust_send (sheet_no, branch_no, flow_no, cust_name, cust_tel, cust_addr, send_date, send_amt, send_flag, pay_flag, memo, oper_id, oper_date) " +
                "VALUES (@sheet, @branch, @flow, @name, @tel, @addr, @date, @amt, '0', @pay, @memo, @oper, GETDATE())",
                P("@sheet", send.sheet_no), P("@branch", send.branch_no), P("@flow", send.flow_no), P("@name", send.cust_name), P("@tel", send.cust_tel), P("@addr", send.cust_addr),
                new SqlParameter("@date", SqlDbType.DateTime) { Value = (object)send.send_date ?? DBNull.Value }, P("@amt", send.send_amt), P("@pay", send.pay_flag ?? "0"), P("@memo", send.memo), P("@oper", send.oper_id)) > 0;
        }

        /// <summary>送货单记为已送</summary>
        public bool UpdateCSFlow(string sheet_no)
        {
            // Returns false when no note with that number exists.
            return Exec("UPDATE t_rm_salecust_send SET send_flag = '1' WHERE sheet_no = @sheet", P("@sheet", sheet_no)) > 0;
        }

        /// <summary>门店的送货单（pay_flag、flow_no为空时不限）</summary>
        public DataTable GetCSOrderNewDetail(string branch_no, string pay_flag, string flow_no)
        {
            // Each empty filter turns itself off, so passing empty pay_flag and flow_no lists
            // every note of the branch, newest first.
            DataTable dt = Query("SELECT sheet_no, branch_no, flow_no, cust_name, cust_tel, cust_addr, send_date, send_amt, send_flag, pay_flag, memo, oper_id, oper_date FROM t_rm_salecust_send " +
                "WHERE branch_no = @branch AND (@pay = '' OR pay_flag = @pay) AND (@flow = '' OR flow_no = @flow) ORDER BY oper_date DESC",
                P("@branch", branch_no), P("@pay", pay_flag ?? ""), P("@flow", flow_no ?? ""));
            dt.TableName = "CSOrder";
            return dt;
        }

        /// <summary>一笔销售流水的商品明细</summary>
        public DataTable GetSaleFlowInfo(string branchNo, string flowNo)
        {
            // Lines come back in flow_id order, the order they were rung up; the table is named
            // SaleFlow for the caller.
            DataTable dt = Query("SELECT s.flow_no, s.flow_id, s.item_no, i.item_name, s.sale_qnty, s.sale_money, s.sell_way, s.card_id, s.oper_id, s.sale_man, s.oper_date FROM t_rm_saleflow s " +
                "LEFT JOIN t_bd_item_info i ON i.item_no = s.item_no WHERE s.branch_no = @branch AND s.flow_no = @flow ORDER BY s.flow_id", P("@branch", branchNo), P("@flow", flowNo));
            dt.TableName = "SaleFlow";
            return dt;
        }

        /// <summary>一笔销售流水的付款明细</summary>
        public DataTable GetPayFlowDetails(string branchNo, string flowNo)
        {
            // The payment name comes from the payment table by LEFT JOIN, so a payment way that
            // isn't listed there still comes back, with a null name.
            DataTable dt = Query("SELECT p.flow_no, p.pay_way, b.pay_name, p.sale_amount, p.pay_amount, p.card_id, p.oper_id, p.oper_date FROM t_rm_payflow p " +
                "LEFT JOIN t_bd_payment_info b ON b.pay_way = p.pay_way WHERE p.branch_no = @branch AND p.flow_no = @flow ORDER BY p.pay_way", P("@branch", branchNo), P("@flow", flowNo));
            dt.TableName = "PayFlow";
            return dt;
        }

        /// <summary>一笔销售流水的送货单</summary>
        public DataTable WsGetSelect(string branchNo, string flowNo)
        {
            // Unlike GetCSOrderNewDetail, both branch and flow are required here, and no order is
            // set.
            DataTable dt = Query("SELECT sheet_no, branch_no, flow_no, cust_name, cust_tel, cust_addr, send_date, send_amt, send_flag, pay_flag, memo, oper_id, oper_date FROM t_rm_salecust_send " +
                "WHERE branch_no = @branch AND flow_no = @flow", P("@branch", branchNo), P("@flow", flowNo));
            dt.TableName = "CusSend";
            return dt;
        }

        /// <summary>修改送货单的客户、地址、日期与备注，返回影响行数</summary>
        public int CusSend_Update(t_rm_salecust_send send)
        {
            // Every editable column is overwritten, including ones the caller leaves null;
            // send_date null is written as DBNull, pay_flag null as 0. The return value is the row
            // count, 0 when the sheet number doesn't exist.
            return Exec("UPDATE t_rm_salecust_send SET cust_name = @name, cust_tel = @tel, cust_addr = @addr, send_date = @date, send_amt = @amt, pay_flag = @pay, memo = @memo WHERE sheet_no = @sheet",
                P("@name", send.cust_name), P("@tel", send.cust_tel), P("@addr", send.cust_addr), new SqlParameter("@date", SqlDbType.DateTime) { Value = (object)send.send_date ?? DBNull.Value }, P("@amt", send.send_amt), P("@pay", send.pay_flag ?? "0"),
                P("@memo", send.memo), P("@sheet", send.sheet_no));
        }

        /// <summary>支付平台流水号是否已记入收款流水</summary>
        public bool IsExistEvmetorPayFlowNo(string value)
        {
            // A null value is searched as an empty string.
            return Convert.ToInt32(Scalar("SELECT COUNT(*) FROM t_rm_payflow WHERE pay_no = @no", P("@no", value ?? ""))) > 0;
        }

        /// <summary>
        /// 拣货/计次销售扣门店库存：每行（branch_no、item_no、sale_qnty、flow_no）减库存并记库存流水；isJC时单据类型为JC，否则为RS
        /// </summary>
        public bool SavePosJcItemStock(DataTable dtSale, bool isJC)
        {
            // Rows are handled one by one in a single transaction, so stock and flow records for
            // the whole sale go in together.
            InTransaction((conn, trans) =>
            {
                foreach (DataRow row in dtSale.Rows)
                {
                    // The sold quantity is subtracted, for example a stock of 10 and sale_qnty 3
                    // leave 7; a null stock counts as 0.
                    decimal qty = Dec(Col(row, "sale_qnty"));
                    int rows = Exec(conn, trans, "UPDATE t_im_branch_stock SET stock_qty = ISNULL(stock_qty, 0) - @qty WHERE branch_no = @branch AND item_no = @item",
                        P("@qty", qty), P("@branch", Str(Col(row, "branch_no"))), P("@item", Str(Col(row, "item_no"))));
                    // With no stock row yet, one is created holding the negative quantity, so
                    // selling 3 of an item never stocked leaves -3.
                    if (rows == 0)
                    {
                        Exec(conn, trans, "INSERT INTO t_im_branch_stock (branch_no, item_no, stock_qty) VALUES (@branch, @item, @qty)",
                            P("@branch", Str(Col(row, "branch_no"))), P("@item", Str(Col(row, "item_no"))), P("@qty", -qty));
                    }
                    // The stock flow always carries db_no '-' and the positive quantity, and uses
                    // the sale's flow_no as its sheet number; JC or RS tells the two sale kinds
                    // apart. sale_money is read even though the doc comment does not list it.
                    Exec(conn, trans, "INSERT INTO t_im_flow (branch_no, item_no, sheet_no, trans_no, db_no, qnty, amount, oper_date) VALUES (@branch, @item, @flow, @trans, '-', @qty, @amt, GETDATE())",
                        P("@branch", Str(Col(row, "branch_no"))), P("@item", Str(Col(row, "item_no"))), P("@flow", Str(Col(row, "flow_no"))), P("@trans", isJC ? "JC" : "RS"),
                        P("@qty", qty), P("@amt", Dec(Col(row, "sale_money"))));
                }
            });
            // Returns true once the transaction block finishes; problems show up only as
            // exceptions.
            return true;
        }

        #endregion

        #region 供应商与客户

        /// <summary>供应商（supcust_flag为S），branchNo不为空时只取此门店或总部的</summary>
        public DataTable GetSupplies(string branchNo)
        {
            // Passing an empty key lists every supplier the branch filter allows.
            return GetSuppliesByFilter(branchNo, string.Empty);
        }

        /// <summary>按编号或名称找供应商</summary>
        public DataTable GetSuppliesByFilter(string branchNo, string supNo)
        {
            // With an empty branch every supplier is listed; otherwise head-office rows (empty
            // branch) are listed alongside the branch's own. The key matches the number exactly or
            // any part of the name.
            return Query("SELECT supcust_no, sup_name, sale_way, branch_no FROM t_bd_supcust_info WHERE supcust_flag = 'S' " +
                "AND (@branch = '' OR ISNULL(branch_no, '') = '' OR branch_no = @branch) AND (@key = '' OR supcust_no = @key OR sup_name LIKE '%' + @key + '%') ORDER BY supcust_no",
                P("@branch", branchNo ?? ""), P("@key", supNo ?? ""));
        }

        /// <summary>按编号或名称找客户（supcust_flag为C）；操作员有门店时只取其门店或总部的</summary>
        public DataTable GetCustomersByFilter(string branchNo, string supNo, string operId)
        {
            // The operator's own branch is looked up first and, when present, replaces the
            // branchNo argument, so operators tied to a branch see only that branch and head
            // office.
            string operBranch = Str(Scalar("SELECT branch_no FROM t_sys_operator WHERE oper_id = @oper", P("@oper", operId ?? "")));
            string branch = operBranch.Length > 0 ? operBranch : (branchNo ?? "");
            return Query("SELECT supcust_no, sup_name, branch_no FROM t_bd_supcust_info WHERE supcust_flag = 'C' " +
                "AND (@branch = '' OR ISNULL(branch_no, '') = '' OR branch_no = @branch) AND (@key = '' OR supcust_no = @key OR sup_name LIKE '%' + @key + '%') ORDER BY supcust_no",
                P("@branch", branch), P("@key", supNo ?? ""));
        }

        #endregion

        #region 券包

        /// <summary>券包所含的券（certb_id为空时列出所有启用的券包）</summary>
        public DataTable GetCertbagsInfoList(string certb_id)
        {
            // A null status counts as enabled (1); one row per coupon in each bag, so a bag with
            // three coupons gives three rows.
            return Query("SELECT certb_id, certb_name, cert_no, cert_qty, cert_amt, certb_price, valid_days, branch_no FROM t_rm_certbags_info " +
                "WHERE ISNULL(status, '1') = '1' AND (@id = '' OR certb_id = @id) ORDER BY certb_id, cert_no", P("@id", certb_id ?? ""));
        }

        /// <summary>
        /// 购买券包前的校验：会员须存在，券包须启用；certDetail（certb_id、cert_no、cert_qty）中的券须属于所购券包
        /// </summary>
        public bool CertbagFlowValidator(string card_id, List<string> certbags_ids, DataTable certDetail, ref string message)
        {
            // Checks run in a fixed order: member, then each bag, then each coupon line, and the
            // first failure sets message and returns false.
            if (Convert.ToInt32(Scalar("SELECT COUNT(*) FROM t_rm_vip_info WHERE card_id = @card", P("@card", card_id ?? ""))) == 0)
            {
                message = "会员卡[" + card_id + "]不存在！";
                return false;
            }
            // A null bag list skips this loop, but then every coupon line below fails.
            foreach (string id in certbags_ids ?? new List<string>())
            {
                if (Convert.ToInt32(Scalar("SELECT COUNT(*) FROM t_rm_certbags_info WHERE certb_id = @id AND ISNULL(status, '1') = '1'", P("@id", id))) == 0)
                {
                    message = "券包[" + id + "]不存在或已停用！";
                    return false;
                }
            }
            if (certDetail != null)
            {
                foreach (DataRow row in certDetail.Rows)
                {
                    string bag = Str(Col(row, "certb_id"));
                    // The in-memory membership test comes first, so a line naming an unpurchased
                    // bag fails without a database call; otherwise the bag and coupon pair must
                    // exist in the bag table.
                    if (certbags_ids == null || !certbags_ids.Contains(bag)
                        || Convert.ToInt32(Scalar("SELECT COUNT(*) FROM t_rm_certbags_info WHERE certb_id = @id AND cert_no = @cert", P("@id", bag), P("@cert", Str(Col(row, "cert_no"))))) == 0)
                    {
                        message = "券[" + Str(Col(row, "cert_no")) + "]不在所购券包中！";
                        return false;
                    }
                }
            }
            // message is cleared on success so a message left over from an earlier call isn't
            // mistaken for an error.
            message = string.Empty;
            return true;
        }

        /// <summary>会员买到的券包（未退的），branch_no不为空时只取此门店的</summary>
        public DataTable GetCertbagsInfoByVip(string card_id, string branch_no)
        {
            // Only purchases (I) are listed, and a purchase line is dropped once a return (R)
            // points at the same flow and the same coupon, so a partly returned bag still shows
            // its remaining coupons.
            return Query("SELECT f.flow_no, f.certb_id, i.certb_name, f.cert_no, f.cert_qty, f.amt, f.branch_no, f.oper_date FROM t_rm_certbags_flow f " +
                "LEFT JOIN t_rm_certbags_info i ON i.certb_id = f.certb_id AND i.cert_no = f.cert_no " +
                "WHERE f.card_id = @card AND f.flow_type = 'I' AND (@branch = '' OR f.branch_no = @branch) " +
                "AND NOT EXISTS (SELECT 1 FROM t_rm_certbags_flow r WHERE r.flow_type = 'R' AND r.ori_flow_no = f.flow_no AND r.cert_no = f.cert_no) ORDER BY f.oper_date DESC",
                P("@card", card_id), P("@branch", branch_no ?? ""));
        }

        /// <summary>购买券包：每张券（certDetail：certb_id、cert_no、cert_qty、amt）记一条券包流水，并记收款流水</summary>
        public bool InCertbagFlow(string card_id, string flow_no, string oper_id, string sale_man, string branch_no, decimal amt, string pay_way, string pay_card, string memo,
            DataTable certDetail, ref string err, string checkdata, string retmemo)
        {
            // Purchases pass no original flow and 0 points, so SaveCertbagFlow leaves the member's
            // acc_num unchanged.
            return SaveCertbagFlow("I", card_id, flow_no, oper_id, sale_man, branch_no, amt, pay_way, pay_card, memo, certDetail, ref err, string.Empty, 0m);
        }

        /// <summary>退券包：原流水须有且未退；记退的券包流水（负数金额）与收款流水，扣回购买时给的积分acc_num</summary>
        public bool ReturnCertbagFlow(string card_id, string flow_no, string oper_id, string sale_man, string branch_no, decimal amt, string pay_way, string pay_card, string memo,
            DataTable certDetail, ref string err, string checkdata, string oriflow_no, decimal acc_num)
        {
            // The original flow must be a purchase by the same card; a null original number is
            // searched as an empty string.
            if (Convert.ToInt32(Scalar("SELECT COUNT(*) FROM t_rm_certbags_flow WHERE flow_no = @ori AND card_id = @card AND flow_type = 'I'", P("@ori", oriflow_no ?? ""), P("@card", card_id ?? ""))) == 0)
            {
                err = "原券包流水[" + oriflow_no + "]不存在！";
                return false;
            }
            // This check looks at any return that points at the original flow, whatever its card,
            // and stops a second return.
            if (Convert.ToInt32(Scalar("SELECT COUNT(*) FROM t_rm_certbags_flow WHERE ori_flow_no = @ori AND flow_type = 'R'", P("@ori", oriflow_no))) > 0)
            {
                err = "券包流水[" + oriflow_no + "]已退！";
                return false;
            }
            // Math.Abs then negation makes the amount negative whichever sign the caller used: 50
            // and -50 both become -50.
            return SaveCertbagFlow("R", card_id, flow_no, oper_id, sale_man, branch_no, -Math.Abs(amt), pay_way, pay_card, memo, certDetail, ref err, oriflow_no, acc_num);
        }

        /// <summary>
        /// Writes the coupon lines, one payment record and an optional points deduction in one
        /// transaction. Any exception is caught, its message goes to err and the method returns
        /// false instead of throwing.
        /// </summary>
        private bool SaveCertbagFlow(string flowType, string card_id, string flow_no, string oper_id, string sale_man, string branch_no, decimal amt, string pay_way, string pay_card,
            string memo, DataTable certDetail, ref string err, string oriFlowNo, decimal accNum)
        {
            try
            {
                InTransaction((conn, trans) =>
                {
                    foreach (DataRow row in certDetail.Rows)
                    {
                        // Each coupon line keeps its own amount; the payment record below uses the
                        // total amount passed in, not a sum of these.
                        decimal lineAmt = Dec(Col(row, "amt"));
                        // For returns each line amount is forced negative, matching the negative
                        // total, so a return of a 30 line stores -30.
                        Exec(conn, trans, "INSERT INTO t_rm_certbags_flow (flow_no, card_id, certb_id, cert_no, cert_qty, amt, pay_way, pay_card, oper_id, sale_man, branch_no, flow_type, ori_flow_no, memo, oper_date) " +
                            "VALUES (@flow, @card, @bag, @cert, @qty, @amt, @way, @paycard, @oper, @sale, @branch, @type, @ori, @memo, GETDATE())",
                            P("@flow", flow_no), P("@card", card_id), P("@bag", Str(Col(row, "certb_id"))), P("@cert", Str(Col(row, "cert_no"))), P("@qty", Dec(Col(row, "cert_qty"))),
                            P("@amt", flowType == "R" ? -Math.Abs(lineAmt) : lineAmt), P("@way", pay_way ?? ""), P("@paycard", pay_card ?? ""), P("@oper", oper_id), P("@sale", sale_man ?? ""),
                            P("@branch", branch_no), P("@type", flowType), P("@ori", oriFlowNo ?? ""), P("@memo", memo ?? ""));
                    }
                    // The same amount fills sale_amount and pay_amount; sell_way B marks a return
                    // and A a purchase.
                    Exec(conn, trans, "INSERT INTO t_rm_payflow (flow_no, card_id, sell_way, sale_amount, pay_amount, oper_date, branch_no, pay_way, oper_id, sale_man, memo) " +
                        "VALUES (@flow, @card, @way, @amt, @amt, GETDATE(), @branch, @payway, @oper, @sale, @memo)",
                        P("@flow", flow_no), P("@card", card_id), P("@way", flowType == "R" ? "B" : "A"), P("@amt", amt), P("@branch", branch_no), P("@payway", pay_way ?? ""),
                        P("@oper", oper_id), P("@sale", sale_man ?? ""), P("@memo", "券包" + (pay_card ?? "")));
                    // Points are taken only when accNum is non-zero; a null acc_num counts as 0,
                    // so 0 minus 20 leaves -20.
                    if (accNum != 0)
                    {
                        Exec(conn, trans, "UPDATE t_rm_vip_info SET acc_num = ISNULL(acc_num, 0) - @acc WHERE card_id = @card", P("@acc", accNum), P("@card", card_id));
                    }
                });
                err = string.Empty;
                return true;
            }
            catch (Exception ex)
            {
                err = ex.Message;
                return false;
            }
        }

        #endregion

        #region 配送单与采购收货单

        /// <summary>
        /// 新增配送出库单（DO）：从branchNo的仓库outWareHouse配送到receiveBranchNo；details（item_no、real_qty、item_price）
        /// </summary>
        public bool SaveDoSheet(string receiveBranchNo, string outWareHouse, string consigner, string operId, string branchNo, string memo, DataTable details, out string message)
        {
            // Validation runs before the transaction, so an empty sheet or unknown receiving
            // branch writes nothing and doesn't take a number.
            if (details == null || details.Rows.Count == 0)
            {
                message = "单据没有商品明细！";
                return false;
            }
            if (!BranchExists(receiveBranchNo))
            {
                message = "收货门店[" + receiveBranchNo + "]不存在！";
                return false;
            }
            string sheetNo = string.Empty;
            InTransaction((conn, trans) =>
            {
                // The DO number is drawn inside the transaction that writes the sheet, from the
                // branch that ships the goods.
                sheetNo = NextSheetNo(conn, trans, "t_im_sheet_master", "DO", branchNo);
                decimal total = 0m;
                foreach (DataRow row in details.Rows)
                {
                    // Line amount is quantity times price, for example 3 x 2.50 = 7.50, and the
                    // running total becomes the header's sheet_amt.
                    decimal qty = Dec(Col(row, "real_qty")), price = Dec(Col(row, "item_price"));
                    total += qty * price;
                    Exec(conn, trans, "INSERT INTO t_im_sheet_detail (sheet_no, item_no, real_qty, item_price, sub_amt) VALUES (@sheet, @item, @qty, @price, @amt)",
                        P("@sheet", sheetNo), P("@item", Str(Col(row, "item_no"))), P("@qty", qty), P("@price", price), P("@amt", qty * price));
                }
                // Detail rows are written before the header because the total is known only after
                // the loop; the header starts unapproved (0) until ApproveDoSheet.
                Exec(conn, trans, "INSERT INTO t_im_sheet_master (sheet_no, trans_no, branch_no, d_branch_no, warehouse, consigner, oper_id, approve_flag, memo, sheet_amt, oper_date) " +
                    "VALUES (@sheet, 'DO', @branch, @dbranch, @wh, @consigner, @oper, '0', @memo, @amt, GETDATE())",
                    P("@sheet", sheetNo), P("@branch", branchNo), P("@dbranch", receiveBranchNo), P("@wh", outWareHouse ?? ""), P("@consigner", consigner ?? ""), P("@oper", operId),
                    P("@memo", memo ?? ""), P("@amt", total));
            });
            // On success message holds the new sheet number, not a text message.
            message = sheetNo;
            return true;
        }

        /// <summary>审核配送出库单：出库门店减库存、收货门店加库存并记库存流水</summary>
        public bool ApproveDoSheet(string sheetNo, string operId, string branchNo, string memo, out string message)
        {
            // Shares the approval routine with purchase sheets, passing the DO tables and real_qty
            // as the quantity column.
            return ApproveStockSheet("t_im_sheet_master", "t_im_sheet_detail", "real_qty", "DO", sheetNo, operId, branchNo, memo, out message);
        }

        /// <summary>商品的采购件装数（未设时为1）</summary>
        public DataTable GetPackageRatioList(DataTable itemList)
        {
            // Blank item numbers are dropped by ListParams; with no items the IN ('') fallback
            // keeps the query valid.
            var ps = new List<SqlParameter>();
            var items = new List<string>();
            foreach (DataRow row in itemList.Rows) items.Add(Str(Col(row, "item_no")));
            string list = ListParams(items, "item", ps) ?? "''";
            // A null purchase_spec is reported as 1, so callers can always divide by it.
            return Query("SELECT item_no, item_name, ISNULL(purchase_spec, 1) AS purchase_spec FROM t_bd_item_info WHERE item_no IN (" + list + ") ORDER BY item_no", ps.ToArray());
        }

        /// <summary>新增采购收货单（PI）：供应商须存在；details（item_no、real_qnty、item_price）；成功时message为单号</summary>
        public bool SavePiSheet(string operId, string currentBranchNo, string supplierNo, string supplierSaleWay, string wareHouse, string buyer, string memo, DateTime expirationOfPay,
            DataTable details, ref string message)
        {
            // Both checks run before any number is taken or any row is written.
            if (details == null || details.Rows.Count == 0)
            {
                message = "单据没有商品明细！";
                return false;
            }
            // The lookup checks only the number, not supcust_flag, so a customer number would also
            // pass.
            if (Convert.ToInt32(Scalar("SELECT COUNT(*) FROM t_bd_supcust_info WHERE supcust_no = @sup", P("@sup", supplierNo ?? ""))) == 0)
            {
                message = "供应商[" + supplierNo + "]不存在！";
                return false;
            }
            string sheetNo = string.Empty;
            InTransaction((conn, trans) =>
            {
                // PI numbers come from the purchase sheet table and the current branch, with the
                // same daily sequence as DO sheets.
                sheetNo = NextSheetNo(conn, trans, "t_pm_sheet_master", "PI", currentBranchNo);
                decimal total = 0m;
                foreach (DataRow row in details.Rows)
                {
                    decimal qty = Dec(Col(row, "real_qnty")), price = Dec(Col(row, "item_price"));
                    total += qty * price;
                    // The received quantity is written as both ordered and real quantity, so the
                    // sheet reads as fully received.
                    Exec(conn, trans, "INSERT INTO t_pm_sheet_detail (sheet_no, item_no, order_qnty, real_qnty, item_price, sub_amt) VALUES (@sheet, @item, @qty, @qty, @price, @amt)",
                        P("@sheet", sheetNo), P("@item", Str(Col(row, "item_no"))), P("@qty", qty), P("@price", price), P("@amt", qty * price));
                }
                // The warehouse argument is stored in d_branch_no and the payment due date in
                // pay_date, which ApprovePiSheet later copies to the supplier account.
                Exec(conn, trans, "INSERT INTO t_pm_sheet_master (sheet_no, trans_no, branch_no, supcust_no, sale_way, d_branch_no, buyer, oper_id, memo, pay_date, sheet_amt, approve_flag, order_status, oper_date) " +
                    "VALUES (@sheet, 'PI', @branch, @sup, @way, @wh, @buyer, @oper, @memo, @pay, @amt, '0', '0', GETDATE())",
                    P("@sheet", sheetNo), P("@branch", currentBranchNo), P("@sup", supplierNo), P("@way", supplierSaleWay ?? ""), P("@wh", wareHouse ?? ""), P("@buyer", buyer ?? ""),
                    P("@oper", operId), P("@memo", memo ?? ""), P("@pay", expirationOfPay), P("@amt", total));
            });
            message = sheetNo;
            return true;
        }

        /// <summary>审核采购收货单：收货门店加库存、记库存流水与供应商往来账（进货 JH）</summary>
        public bool ApprovePiSheet(string sheetNo, string operId, string branchNo, string memo, out string message)
        {
            // The account entry is written only after approval succeeds, copying branch, supplier,
            // amount and due date from the header.
            bool ok = ApproveStockSheet("t_pm_sheet_master", "t_pm_sheet_detail", "real_qnty", "PI", sheetNo, operId, branchNo, memo, out message);
            if (ok)
            {
                // This insert runs after ApproveStockSheet's transaction, as a separate statement.
                Exec("INSERT INTO t_pm_supcust_account (branch_no, supcust_no, sheet_no, trans_type, sheet_amt, oper_date, pay_date) " +
                    "SELECT branch_no, supcust_no, sheet_no, 'JH', sheet_amt, GETDATE(), pay_date FROM t_pm_sheet_master WHERE sheet_no = @sheet", P("@sheet", sheetNo));
            }
            // The result is the approval result; the account insert's row count isn't checked.
            return ok;
        }

        /// <summary>
        /// 审核进出库单据：单据须未审核；DO单出库门店减、收货门店（d_branch_no）加库存，PI单收货门店加库存；记库存流水
        /// </summary>
        private static bool ApproveStockSheet(string masterTable, string detailTable, string qtyColumn, string transNo, string sheetNo, string operId, string branchNo, string memo, out string message)
        {
            // The header is matched on number and type together, so a DO number can't approve a PI
            // sheet or the other way round.
            DataTable master = Query("SELECT branch_no, d_branch_no, approve_flag FROM " + masterTable + " WHERE sheet_no = @sheet AND trans_no = @trans", P("@sheet", sheetNo), P("@trans", transNo));
            if (master.Rows.Count == 0)
            {
                message = "单据[" + sheetNo + "]不存在！";
                return false;
            }
            // Approval flag 1 stops a second approval, which would move stock twice.
            if (Str(master.Rows[0]["approve_flag"]) == "1")
            {
                message = "单据[" + sheetNo + "]已审核！";
                return false;
            }
            string outBranch = Str(master.Rows[0]["branch_no"]);
            // For DO the goods go from branch_no to d_branch_no; for PI both ends are branch_no,
            // and only the receiving move below runs.
            string inBranch = transNo == "DO" ? Str(master.Rows[0]["d_branch_no"]) : outBranch;
            // The quantity column name differs between tables (real_qty or real_qnty), so it's
            // aliased to qty and the loop reads one name.
            DataTable details = Query("SELECT item_no, " + qtyColumn + " AS qty, item_price FROM " + detailTable + " WHERE sheet_no = @sheet", P("@sheet", sheetNo));
            InTransaction((conn, trans) =>
            {
                foreach (DataRow row in details.Rows)
                {
                    decimal qty = Dec(row["qty"]);
                    // For DO each line gives two moves: with 4 units, -4 at the shipping branch
                    // and +4 at the receiving branch.
                    if (transNo == "DO")
                    {
                        MoveStock(conn, trans, outBranch, Str(row["item_no"]), -qty, Dec(row["item_price"]), sheetNo, transNo);
                    }
                    MoveStock(conn, trans, inBranch, Str(row["item_no"]), qty, Dec(row["item_price"]), sheetNo, transNo);
                }
                // The approval memo is appended to any existing memo, and the approver and time
                // are recorded in the same transaction as the stock moves.
                Exec(conn, trans, "UPDATE " + masterTable + " SET approve_flag = '1', confirm_man = @oper, approve_date = GETDATE(), memo = ISNULL(memo, '') + @memo WHERE sheet_no = @sheet",
                    P("@oper", operId), P("@memo", memo ?? ""), P("@sheet", sheetNo));
            });
            message = string.Empty;
            return true;
        }

        /// <summary>
        /// Adds a signed quantity to a branch's stock and writes one stock-flow row. The update is
        /// tried first; an insert runs only when the branch has no row for the item, and then uses
        /// the price as cost price.
        /// </summary>
        private static void MoveStock(SqlConnection conn, SqlTransaction trans, string branchNo, string itemNo, decimal qty, decimal price, string sheetNo, string transNo)
        {
            if (Exec(conn, trans, "UPDATE t_im_branch_stock SET stock_qty = ISNULL(stock_qty, 0) + @qty WHERE branch_no = @branch AND item_no = @item",
                P("@qty", qty), P("@branch", branchNo), P("@item", itemNo)) == 0)
            {
                Exec(conn, trans, "INSERT INTO t_im_branch_stock (branch_no, item_no, stock_qty, cost_price) VALUES (@branch, @item, @qty, @price)",
                    P("@branch", branchNo), P("@item", itemNo), P("@qty", qty), P("@price", price));
            }
            // The flow row keeps direction in db_no and a positive quantity: -5 at price 2 becomes
            // '-' with quantity 5 and amount 10.
            Exec(conn, trans, "INSERT INTO t_im_flow (branch_no, item_no, sheet_no, trans_no, db_no, qnty, amount, oper_date) VALUES (@branch, @item, @sheet, @trans, @db, @qty, @amt, GETDATE())",
                P("@branch", branchNo), P("@item", itemNo), P("@sheet", sheetNo), P("@trans", transNo), P("@db", qty < 0 ? "-" : "+"), P("@qty", Math.Abs(qty)), P("@amt", Math.Abs(qty) * price));
        }

        /// <summary>
        /// 商品的采购价：condition第一行的branch_no、supcust_no；供应商的商品进价（t_bd_supcust_item），没有时取门店库存成本价，再没有取商品进价
        /// </summary>
        public DataTable GetPurchasePrice(DataTable condition, DataTable items)
        {
            // Only the first condition row is read, so one call prices all items for a single
            // branch and supplier.
            DataRow c = condition.Rows[0];
            var ps = new List<SqlParameter> { P("@branch", Str(Col(c, "branch_no"))), P("@sup", Str(Col(c, "supcust_no"))) };
            var list = new List<string>();
            foreach (DataRow row in items.Rows) list.Add(Str(Col(row, "item_no")));
            string inList = ListParams(list, "item", ps) ?? "''";
            // Price precedence: the supplier's item price, then the branch's cost price, then the
            // catalogue purchase price; for example no supplier price and a cost of 3.20 gives
            // 3.20. Items missing from the catalogue are left out.
            return Query("SELECT i.item_no, i.item_name, ISNULL(si.in_price, ISNULL(s.cost_price, i.in_price)) AS item_price FROM t_bd_item_info i " +
                "LEFT JOIN t_bd_supcust_item si ON si.item_no = i.item_no AND si.supcust_no = @sup " +
                "LEFT JOIN t_im_branch_stock s ON s.item_no = i.item_no AND s.branch_no = @branch WHERE i.item_no IN (" + inList + ") ORDER BY i.item_no", ps.ToArray());
        }

        /// <summary>商品的配送价：condition第一行的branch_no（收货门店）；门店库存成本价，没有时取商品的配送价</summary>
        public DataTable GetDeliveryPrice(DataTable condition, DataTable items)
        {
            // Only branch_no from the first condition row is used; it's the receiving branch whose
            // cost price is looked up.
            DataRow c = condition.Rows[0];
            var ps = new List<SqlParameter> { P("@branch", Str(Col(c, "branch_no"))) };
            var list = new List<string>();
            foreach (DataRow row in items.Rows) list.Add(Str(Col(row, "item_no")));
            string inList = ListParams(list, "item", ps) ?? "''";
            // The branch cost price wins; when the branch has no row or a null cost, base_price
            // from the catalogue is used.
            return Query("SELECT i.item_no, i.item_name, ISNULL(s.cost_price, i.base_price) AS item_price FROM t_bd_item_info i " +
                "LEFT JOIN t_im_branch_stock s ON s.item_no = i.item_no AND s.branch_no = @branch WHERE i.item_no IN (" + inList + ") ORDER BY i.item_no", ps.ToArray());
        }

        #endregion

        #region 拼多多订单与盘点单

        /// <summary>门店的拼多多订单（按取货号number，为空时取未打印的）</summary>
        public DataTable GetPdjSaleflow(string branch_no, string number)
        {
            // A given number returns that order whether printed or not; an empty number returns
            // every unprinted order of the branch, with a null print_flag counted as unprinted.
            DataTable dt = Query("SELECT branch_no, flow_no, number, item_no, sale_qnty, sale_money, print_flag, oper_date FROM t_rm_pdj_saleflow " +
                "WHERE branch_no = @branch AND ((@num <> '' AND number = @num) OR (@num = '' AND ISNULL(print_flag, '0') = '0')) ORDER BY flow_no",
                P("@branch", branch_no), P("@num", number ?? ""));
            dt.TableName = "PdjSaleflow";
            return dt;
        }

        /// <summary>拼多多订单记为已打印</summary>
        public bool UpdatePdjSaleflowFlag(string branch_no, List<string> flowNoList)
        {
            // Flow numbers become numbered parameters next to the branch parameter, so the IN list
            // stays parameterised.
            var ps = new List<SqlParameter> { P("@branch", branch_no) };
            string list = ListParams(flowNoList, "flow", ps);
            // With no usable flow numbers the method returns false and runs no update.
            if (list == null) return false;
            // Only flows of this branch are marked; true means at least one row changed.
            return Exec("UPDATE t_rm_pdj_saleflow SET print_flag = '1' WHERE branch_no = @branch AND flow_no IN (" + list + ")", ps.ToArray()) > 0;
        }

        /// <summary>门店未审核的盘点批次（operId不为空时只取此操作员建的）</summary>
        public DataTable GetCheckNoList(string branchNo, string operId)
        {
            // A null approve_flag counts as unapproved; an empty or null operator lists every
            // operator's open batches.
            return Query("SELECT sheet_no, branch_no, oper_id, oper_date FROM t_im_check_master WHERE branch_no = @branch AND ISNULL(approve_flag, '0') = '0' " +
                "AND (@oper = '' OR oper_id = @oper) ORDER BY sheet_no", P("@branch", branchNo), P("@oper", operId ?? ""));
        }

        #endregion
    }
}
