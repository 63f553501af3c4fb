/*
 * Manages count-based membership cards. Plans (t_rm_vip_storedinfo) define a service's count,
 * amount, validity and daily limit, and card sheets (t_rm_vip_stored) are opened from them. A
 * sheet is added unapproved with zero remaining; approval copies its count and amount into
 * remain_count and remain_amt and writes a 'J' payment row whose memo is the sheet number.
 * Consumption validates the sheet, then deducts count and amount under a guard, writes an 'A'
 * usage flow row and can reduce stock. Returns zero the sheet and write 'R' flows plus negative
 * 'J' payments, and exchanges move the rest into a new approved sheet with an 'E' flow row. Values
 * missing on a sheet are taken from its plan, and most writes share InTransaction.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using EVMETOR.ISHOP4.WEBSERVICE.Model;
using EVMETOR.ISHOP4.WEBSERVICE.Model.Vip.VipAccount;
using JalviNo.CalteNo.Common;

namespace EVMETOR.ISHOP4.WEBSERVICE
{
    /// <summary>
    /// 计次2.0：计次办卡单（t_rm_vip_stored，approve_flag 0未审 1已审 2作废 3退单 4已升级）、
    /// 计次办卡计划（疗程，t_rm_vip_storedinfo）与计次消费流水（t_rm_vip_stored_saleflow，sell_way A消费 R退单 E兑换）
    /// </summary>
    public partial class PosServiceBll
    {
        /// <summary>
        /// Used with JiCiSheetFrom, which supplies the aliases s, i and v. Member phone and name
        /// come from the member table through the join.
        /// </summary>
        private const string JiCiSheetColumns = "s.sheet_no, s.card_id, s.server_no, i.server_name, s.branch_no, v.mobile AS tel_no, v.vip_name AS cust_name, s.sheet_amt, s.store_count, " +
            "s.remain_count, s.remain_amt, s.approve_flag, s.oper_id, s.approve_man, s.valid_date, s.oper_date, s.flow_no, s.pay_way, s.pay_card, s.package_sheet, s.memo";

        /// <summary>
        /// Leading and trailing spaces let it sit between a column list and a WHERE clause without
        /// extra spacing.
        /// </summary>
        private const string JiCiSheetFrom = " FROM t_rm_vip_stored s LEFT JOIN t_rm_vip_storedinfo i ON i.server_no = s.server_no LEFT JOIN t_rm_vip_info v ON v.card_id = s.card_id ";

        private const string JiCiPlanColumns = "server_no, server_name, jici_type, branch_no, store_count, store_amt, valid_days, limit_use_times, limit_sendbranch, memo";

        /// <summary>可为空的日期参数（空值也按datetime传）</summary>
        private static SqlParameter PDate(string name, DateTime? value)
        {
            // The type is fixed to DateTime, so a null value is still sent as a typed DBNull date
            // rather than an untyped parameter.
            return new SqlParameter(name, SqlDbType.DateTime) { Value = (object)value ?? DBNull.Value };
        }

        #region 计次办卡计划（疗程）

        /// <summary>计次办卡计划新增，返回新增的条数（已存在时为0）</summary>
        public int AddJiCiPlan(t_rm_vip_storedinfo info)
        {
            // Checked outside any transaction; a plan number that already exists returns 0 without
            // inserting.
            if (isJiCiPlanExist(info.server_no)) return 0;
            // A null limit_sendbranch is stored as "0", which PlanInBranch treats as usable at
            // every branch.
            return Exec("INSERT INTO t_rm_vip_storedinfo (" + JiCiPlanColumns + ", oper_date) VALUES (@server, @name, @type, @branch, @count, @amt, @days, @limit, @sendbranch, @memo, GETDATE())",
                P("@server", info.server_no), P("@name", info.server_name), P("@type", info.jici_type), P("@branch", info.branch_no), P("@count", info.store_count),
                P("@amt", info.store_amt), P("@days", info.valid_days), P("@limit", info.limit_use_times), P("@sendbranch", info.limit_sendbranch ?? "0"), P("@memo", info.memo));
        }

        /// <summary>疗程编号是否存在</summary>
        public bool isJiCiPlanExist(string serverNo)
        {
            return Convert.ToInt32(Scalar("SELECT COUNT(*) FROM t_rm_vip_storedinfo WHERE server_no = @server", P("@server", serverNo))) > 0;
        }

        /// <summary>门店可用的计次办卡计划（serverNo为空时不限）</summary>
        public DataTable GetJiCiPlanList(string serverNo, string branchNo)
        {
            // An empty serverNo ('') lists every plan usable at the branch.
            return Query("SELECT " + JiCiPlanColumns + " FROM t_rm_vip_storedinfo i WHERE (@server = '' OR i.server_no = @server) AND " + PlanInBranch + " ORDER BY i.server_no",
                P("@server", serverNo ?? string.Empty), P("@branch", branchNo ?? string.Empty));
        }

        /// <summary>门店可用的全部计次办卡计划</summary>
        public DataTable GetJiCiPlanList(string branchNo)
        {
            return GetJiCiPlanList(string.Empty, branchNo);
        }

        private const string PlanInBranch = "(ISNULL(i.limit_sendbranch, '0') = '0' OR EXISTS (SELECT 1 FROM t_rm_vip_storedinfo_branch b WHERE b.server_no = i.server_no AND b.branch_no = @branch AND b.flag = '0'))";

        /// <summary>计次办卡计划详情（不存在时Data为null）</summary>
        public ExecuteResult<t_rm_vip_storedinfo> GetJiCiPlanInfoByServerNo(string serverNo)
        {
            // Looks up by number only, with no branch check; AddJiCiSheet and JiCiExchange rely on
            // this.
            DataTable dt = Query("SELECT " + JiCiPlanColumns + " FROM t_rm_vip_storedinfo WHERE server_no = @server", P("@server", serverNo));
            return new ExecuteResult<t_rm_vip_storedinfo> { Success = dt.Rows.Count > 0, Data = dt.Rows.Count == 0 ? null : ToPlan(dt.Rows[0]) };
        }

        /// <summary>门店可用的单个计次办卡计划（不可用或不存在时为null）</summary>
        public t_rm_vip_storedinfo GetJiCiPlanInfo(string server_no, string branch_no)
        {
            DataTable dt = GetJiCiPlanInfoDt(server_no, branch_no);
            return dt.Rows.Count == 0 ? null : ToPlan(dt.Rows[0]);
        }

        /// <summary>门店可用的单个计次办卡计划（DataTable）</summary>
        public DataTable GetJiCiPlanInfoDt(string server_no, string branchNo)
        {
            return Query("SELECT " + JiCiPlanColumns + " FROM t_rm_vip_storedinfo i WHERE i.server_no = @server AND " + PlanInBranch,
                P("@server", server_no), P("@branch", branchNo ?? string.Empty));
        }

        /// <summary>疗程的疗法（项目）消费计划</summary>
        public DataTable GetJiCiPlan(string server_no, string branch_no)
        {
            // The plan join is used only to apply the branch rule, so items of a plan not allowed
            // at this branch are not returned.
            return Query("SELECT d.server_no, d.item_no, t.item_name, d.item_qty FROM t_rm_vip_storedinfo_item d JOIN t_rm_vip_storedinfo i ON i.server_no = d.server_no " +
                "LEFT JOIN t_bd_item_info t ON t.item_no = d.item_no WHERE d.server_no = @server AND " + PlanInBranch + " ORDER BY d.item_no",
                P("@server", server_no), P("@branch", branch_no ?? string.Empty));
        }

        /// <summary>计次办卡计划的项目明细，带出库房（stockNo）的库存</summary>
        public DataTable GetJiCiPlanItems(string serverNo, string stockNo)
        {
            // The stock join is a LEFT JOIN keyed on the store number, so items with no stock row
            // show stock_qty 0.
            return Query("SELECT d.server_no, d.item_no, t.item_name, t.sale_price, d.item_qty, ISNULL(k.stock_qty, 0) AS stock_qty FROM t_rm_vip_storedinfo_item d " +
                "LEFT JOIN t_bd_item_info t ON t.item_no = d.item_no LEFT JOIN t_im_branch_stock k ON k.item_no = d.item_no AND k.branch_no = @stock WHERE d.server_no = @server ORDER BY d.item_no",
                P("@server", serverNo), P("@stock", stockNo ?? string.Empty));
        }

        /// <summary>计次类型</summary>
        public DataTable GetJiCiType()
        {
            return Query("SELECT type_no, type_name FROM t_rm_vip_jici_type ORDER BY type_no");
        }

        private static t_rm_vip_storedinfo ToPlan(DataRow row)
        {
            return new t_rm_vip_storedinfo
            {
                server_no = Str(row["server_no"]), server_name = Str(row["server_name"]), jici_type = Str(row["jici_type"]), branch_no = Str(row["branch_no"]),
                store_count = Dec(row["store_count"]), store_amt = Dec(row["store_amt"]), valid_days = (int)Dec(row["valid_days"]),
                limit_use_times = (int)Dec(row["limit_use_times"]), limit_sendbranch = Str(row["limit_sendbranch"]), memo = Str(row["memo"])
            };
        }

        #endregion

        #region 计次办卡单

        /// <summary>计次办卡单新增，返回单号</summary>
        public string AddJiCiSheet(t_rm_vip_stored sheet)
        {
            // Adds with no items, no memo and its own transaction, and returns only the sheet
            // number.
            return AddJiCiSheet(sheet, null, string.Empty, null).Data;
        }

        /// <summary>
        /// 计次办卡单新增（含项目明细）：未给单号时按JC+门店+日期编号；次数、金额未给时取计划的；memo不为空时为单据备注；
        /// trans不为空时在调用方的事务中写入
        /// </summary>
        public ExecuteResult<string> AddJiCiSheet(t_rm_vip_stored sheet, DataTable dtItems, string memo, IDbTransaction trans)
        {
            // The plan must exist; its values fill count, amount and valid date when the sheet
            // leaves them unset.
            t_rm_vip_storedinfo plan = GetJiCiPlanInfoByServerNo(sheet.server_no).Data;
            if (plan == null) return new ExecuteResult<string> { Success = false, Message = "疗程[" + sheet.server_no + "]不存在！" };
            if (!string.IsNullOrEmpty(memo)) sheet.memo = memo;
            string sheetNo = sheet.sheet_no;
            // sheetNo is captured by the lambda, so a number generated inside the transaction is
            // visible after it runs and is written back to sheet.
            Action<SqlConnection, SqlTransaction> work = (c, t) =>
            {
                if (string.IsNullOrEmpty(sheetNo)) sheetNo = NextSheetNo(c, t, "t_rm_vip_stored", "JC", sheet.branch_no);
                // The approval flag "0" makes InsertJiCiSheet store zero remaining count and
                // amount until approval.
                InsertJiCiSheet(c, t, sheetNo, sheet, plan, "0");
                WriteJiCiItems(c, t, sheetNo, dtItems);
            };
            // With a caller transaction, the statements run on that transaction's connection and
            // committing is left to the caller.
            if (trans != null) work((SqlConnection)trans.Connection, (SqlTransaction)trans);
            else InTransaction(work);
            sheet.sheet_no = sheetNo;
            return new ExecuteResult<string> { Success = true, Data = sheetNo };
        }

        private static void InsertJiCiSheet(SqlConnection conn, SqlTransaction trans, string sheetNo, t_rm_vip_stored s, t_rm_vip_storedinfo plan, string approveFlag)
        {
            // Zero or negative sheet values fall back to the plan. For example, a store_count of 0
            // on a plan with 10 stores 10.
            decimal count = s.store_count > 0 ? s.store_count : plan.store_count;
            decimal amt = s.sheet_amt > 0 ? s.sheet_amt : plan.store_amt;
            // An explicit valid_date wins. Otherwise a plan with valid_days 30 gives today plus 30
            // days, and 0 days leaves the date empty.
            DateTime? valid = s.valid_date ?? (plan.valid_days > 0 ? DateTime.Today.AddDays(plan.valid_days) : (DateTime?)null);
            // Only an approved insert (as in JiCiExchange) sets remaining count and amount,
            // approver and approval time.
            bool approved = approveFlag == "1";
            Exec(conn, trans, "INSERT INTO t_rm_vip_stored (sheet_no, card_id, server_no, branch_no, sheet_amt, store_count, remain_count, remain_amt, approve_flag, " +
                "oper_id, approve_man, approve_date, valid_date, flow_no, pay_way, pay_card, package_sheet, memo, oper_date) VALUES (@sheet, @card, @server, @branch, @amt, @count, @remain, @remain_amt, " +
                "@flag, @oper, @approver, @approve_date, @valid, @flow, @pay, @paycard, @package, @memo, GETDATE())",
                P("@sheet", sheetNo), P("@card", s.card_id), P("@server", plan.server_no), P("@branch", s.branch_no),
                P("@amt", amt), P("@count", count), P("@remain", approved ? count : 0m), P("@remain_amt", approved ? amt : 0m), P("@flag", approveFlag), P("@oper", s.oper_id),
                P("@approver", approved ? s.oper_id : null), PDate("@approve_date", approved ? DateTime.Now : (DateTime?)null), PDate("@valid", valid), P("@flow", s.flow_no), P("@pay", s.pay_way),
                P("@paycard", s.pay_card), P("@package", s.package_sheet), P("@memo", s.memo));
        }

        private static int WriteJiCiItems(SqlConnection conn, SqlTransaction trans, string sheetNo, DataTable dtItems)
        {
            // Null items leave existing item rows untouched. An empty table still runs the DELETE,
            // so it clears every item of the sheet.
            if (dtItems == null) return 0;
            Exec(conn, trans, "DELETE FROM t_rm_vip_stored_item WHERE sheet_no = @sheet", P("@sheet", sheetNo));
            foreach (DataRow row in dtItems.Rows)
            {
                Exec(conn, trans, "INSERT INTO t_rm_vip_stored_item (sheet_no, item_no, item_qty, item_price) VALUES (@sheet, @item, @qty, @price)",
                    P("@sheet", sheetNo), P("@item", Str(row["item_no"])), P("@qty", Dec(Col(row, "item_qty"))), P("@price", Dec(Col(row, "item_price"))));
            }
            return dtItems.Rows.Count;
        }

        /// <summary>修改未审核的计次办卡单，返回修改的单据数</summary>
        public int UpJiCiSheet(t_rm_vip_stored mod)
        {
            // The approve_flag '0' guard makes approved, voided or returned sheets return 0 and
            // stay unchanged.
            return Exec("UPDATE t_rm_vip_stored SET card_id = @card, server_no = @server, sheet_amt = @amt, store_count = @count, " +
                "valid_date = @valid, memo = @memo WHERE sheet_no = @sheet AND approve_flag = '0'",
                P("@card", mod.card_id), P("@server", mod.server_no), P("@amt", mod.sheet_amt),
                P("@count", mod.store_count), PDate("@valid", mod.valid_date), P("@memo", mod.memo), P("@sheet", mod.sheet_no));
        }

        /// <summary>修改未审核的计次办卡单及其项目明细</summary>
        public ExecuteResult<int> UpJiCiSheet(t_rm_vip_stored mod, DataTable dtItems)
        {
            int rows = UpJiCiSheet(mod);
            // The header update runs on its own. Items are replaced in a separate transaction only
            // when the header changed, so items of an approved sheet are never rewritten here.
            if (rows > 0) InTransaction((conn, trans) => WriteJiCiItems(conn, trans, mod.sheet_no, dtItems));
            return new ExecuteResult<int> { Success = rows > 0, Data = rows };
        }

        /// <summary>计次办卡项目批量修改（按sheet_no、item_no），返回修改的条数</summary>
        public ExecuteResult<int> SaveJiCiSheetItems(DataTable items)
        {
            int rows = 0;
            InTransaction((conn, trans) =>
            {
                foreach (DataRow row in items.Rows)
                {
                    // Pairs that do not exist add 0 to the count; Success is true when at least
                    // one row changed.
                    rows += Exec(conn, trans, "UPDATE t_rm_vip_stored_item SET item_qty = @qty, item_price = @price WHERE sheet_no = @sheet AND item_no = @item",
                        P("@qty", Dec(Col(row, "item_qty"))), P("@price", Dec(Col(row, "item_price"))), P("@sheet", Str(row["sheet_no"])), P("@item", Str(row["item_no"])));
                }
            });
            return new ExecuteResult<int> { Success = rows > 0, Data = rows };
        }

        /// <summary>删除未审核的计次办卡单</summary>
        public int DelJiCiSheet(string sheetNo)
        {
            int rows = 0;
            InTransaction((conn, trans) =>
            {
                rows = Exec(conn, trans, "DELETE FROM t_rm_vip_stored WHERE sheet_no = @sheet AND approve_flag = '0'", P("@sheet", sheetNo));
                // Items are deleted only when the header row was deleted, so approved sheets keep
                // both.
                if (rows > 0) Exec(conn, trans, "DELETE FROM t_rm_vip_stored_item WHERE sheet_no = @sheet", P("@sheet", sheetNo));
            });
            return rows;
        }

        /// <summary>计次办卡单审核：次数与金额记到卡上，付款记入付款流水（sell_way J），记操作日志</summary>
        public int ApproveJiCiSheet(string sheetNo, string operId, string flow_no, string pay_card, string other1, string other, string payway)
        {
            int rows = ApproveJiCiSheetCore(sheetNo, operId, flow_no, pay_card, payway);
            // The operation log is written only when a sheet was actually approved.
            if (rows > 0) GetOperLog(sheetNo, "计次办卡单审核", "审核", other1, "t_rm_vip_stored", other, operId, string.Empty, string.Empty);
            return rows;
        }

        /// <summary>计次办卡单审核（无操作日志）</summary>
        public int ApproveJiCiSheet2(ApproveJiCiSheetRequest request)
        {
            return ApproveJiCiSheetCore(request.sheetNo, request.operId, request.flowNo, request.payCard, request.payWay);
        }

        private int ApproveJiCiSheetCore(string sheetNo, string operId, string flowNo, string payCard, string payWay)
        {
            int rows = 0;
            InTransaction((conn, trans) =>
            {
                // remain_count and remain_amt are copied from the sheet's totals. The '0' guard
                // makes a second approval return 0 and skips the payment row.
                rows = Exec(conn, trans, "UPDATE t_rm_vip_stored SET approve_flag = '1', remain_count = store_count, remain_amt = sheet_amt, approve_man = @oper, approve_date = GETDATE(), " +
                    "flow_no = @flow, pay_card = @card, pay_way = @pay WHERE sheet_no = @sheet AND approve_flag = '0'",
                    P("@oper", operId), P("@flow", flowNo), P("@card", payCard), P("@pay", payWay), P("@sheet", sheetNo));
                if (rows > 0)
                {
                    // Sale and paid amount are both sheet_amt, and the memo is the sheet number.
                    // GetVipBalanceByJCSheetNo later joins on this memo to find a sheet's
                    // payments.
                    Exec(conn, trans, "INSERT INTO t_rm_payflow (flow_no, card_id, sell_way, sale_amount, pay_way, pay_amount, branch_no, oper_id, memo, oper_date) " +
                        "SELECT @flow, card_id, 'J', sheet_amt, @pay, sheet_amt, branch_no, @oper, sheet_no, GETDATE() FROM t_rm_vip_stored WHERE sheet_no = @sheet",
                        P("@flow", flowNo), P("@pay", payWay), P("@oper", operId), P("@sheet", sheetNo));
                }
            });
            return rows;
        }

        /// <summary>
        /// 计次办卡单批量审核：sheetNo为逗号分隔的单号，只审其中未审核且属于此会员（custNo内码或custTel手机，为空不限）、此疗程（serNo，为空不限）的单；
        /// validate不为空时为新的有效期。返回审核的单据数
        /// </summary>
        public int UpJiCiApprovedSheet(string sheetNo, string validate, string custNo, string custTel, string serNo)
        {
            // Empty validate becomes NULL, so ISNULL keeps each sheet's current valid_date. Text
            // that Convert.ToDateTime can't parse throws before any update.
            var ps = new List<SqlParameter> { PDate("@valid", string.IsNullOrEmpty(validate) ? (DateTime?)null : Convert.ToDateTime(validate)), P("@cust", custNo ?? string.Empty),
                P("@tel", custTel ?? string.Empty), P("@server", serNo ?? string.Empty) };
            // InList builds the IN clause text from the comma-separated numbers with prefix "s"
            // and the list ps. Empty text returns 0 without running the update.
            string names = InList(sheetNo, "s", ps);
            if (names.Length == 0) return 0;
            return Exec("UPDATE t_rm_vip_stored SET approve_flag = '1', remain_count = store_count, remain_amt = sheet_amt, approve_date = GETDATE(), valid_date = ISNULL(@valid, valid_date) " +
                "WHERE approve_flag = '0' AND sheet_no IN (" + names + ") AND (@cust = '' OR card_id = @cust) AND (@server = '' OR server_no = @server) " +
                "AND (@tel = '' OR card_id IN (SELECT card_id FROM t_rm_vip_info WHERE mobile = @tel))", ps.ToArray());
        }

        /// <summary>计次办卡单（主表）</summary>
        public t_rm_vip_stored GetJiCiSheetInfo(string sheetNo)
        {
            // Only the first matching row is mapped. Phone, name and dates other than valid_date
            // are queried but not copied into the object.
            DataTable dt = Query("SELECT " + JiCiSheetColumns + JiCiSheetFrom + "WHERE s.sheet_no = @sheet", P("@sheet", sheetNo));
            if (dt.Rows.Count == 0) return null;
            DataRow r = dt.Rows[0];
            return new t_rm_vip_stored
            {
                sheet_no = Str(r["sheet_no"]), card_id = Str(r["card_id"]), server_no = Str(r["server_no"]), branch_no = Str(r["branch_no"]), sheet_amt = Dec(r["sheet_amt"]), store_count = Dec(r["store_count"]), remain_count = Dec(r["remain_count"]),
                remain_amt = Dec(r["remain_amt"]), approve_flag = Str(r["approve_flag"]), oper_id = Str(r["oper_id"]), approve_man = Str(r["approve_man"]),
                valid_date = r["valid_date"] == DBNull.Value ? (DateTime?)null : Convert.ToDateTime(r["valid_date"]), flow_no = Str(r["flow_no"]), pay_way = Str(r["pay_way"]),
                pay_card = Str(r["pay_card"]), package_sheet = Str(r["package_sheet"]), memo = Str(r["memo"])
            };
        }

        /// <summary>记下办卡单是否为会员的首次办卡，返回是否有此单</summary>
        public bool IsJiCiSheetFirst(string sheet_no, bool isfirst)
        {
            // The flag is stored as "1" or "0". The return value only says whether a sheet with
            // this number was updated.
            return Exec("UPDATE t_rm_vip_stored SET first_flag = @first WHERE sheet_no = @sheet", P("@first", isfirst ? "1" : "0"), P("@sheet", sheet_no)) > 0;
        }

        /// <summary>
        /// 计次办卡单查询。approveFlag：0未审 1已审 2作废 3退单 4有未结束的退单 5部分退单已审 6部分退单未审；其它不限
        /// </summary>
        public DataTable GetJiCiSheetList(string sheetNo, string telNo, string custNo, int approveFlag, DateTime startDate, DateTime endDate, string branchNo)
        {
            // The end date is made exclusive by adding a day. For example, start 1st and end 3rd
            // matches oper_date from the 1st at midnight to before the 4th. Flags 4 to 6, or any
            // other value, are not in the list, so the status is not filtered at all.
            return Query("SELECT " + JiCiSheetColumns + JiCiSheetFrom + "WHERE (@sheet = '' OR s.sheet_no = @sheet) AND (@tel = '' OR v.mobile = @tel) AND (@cust = '' OR s.card_id = @cust) " +
                "AND (@flag NOT IN ('0', '1', '2', '3') OR s.approve_flag = @flag) AND s.oper_date >= @start AND s.oper_date < DATEADD(day, 1, @end) " +
                "AND (@branch = '' OR s.branch_no = @branch) ORDER BY s.sheet_no",
                P("@sheet", sheetNo ?? string.Empty), P("@tel", telNo ?? string.Empty), P("@cust", custNo ?? string.Empty), P("@flag", approveFlag.ToString()),
                P("@start", startDate.Date), P("@end", endDate.Date), P("@branch", branchNo ?? string.Empty));
        }

        /// <summary>计次消费可选的办卡单：qTxt为单号、卡号或手机；type不为"0"时只取此计次类型；includeExpired为false时不取已过期的</summary>
        public DataTable GetJiciSheetList2JiCiConsume(string qTxt, bool includeZeroCount, string branchNo, string type, bool includeExpired)
        {
            // No plan restriction is applied (serverNo empty).
            return JiCiConsumeSheets(qTxt, includeZeroCount, branchNo, type, string.Empty, includeExpired);
        }

        /// <summary>计次消费获取办卡单信息（jcNo不为空时只取此疗程，不取已过期的）</summary>
        public DataTable GetJiciSheetQuickJiCiConsume(string qTxt, bool includeZeroCount, string jcNo, string branchNo)
        {
            // Passing false means expired sheets are always left out here.
            return JiCiConsumeSheets(qTxt, includeZeroCount, branchNo, string.Empty, jcNo, false);
        }

        private static DataTable JiCiConsumeSheets(string qTxt, bool includeZeroCount, string branchNo, string type, string serverNo, bool includeExpired)
        {
            // qTxt is tried against sheet number, card id, mobile and card number at once. Only
            // approved sheets are returned, and includeZeroCount false drops sheets with no
            // remaining count.
            return Query("SELECT " + JiCiSheetColumns + JiCiSheetFrom + "WHERE s.approve_flag = '1' AND (s.sheet_no = @q OR s.card_id = @q OR v.mobile = @q OR v.card_no = @q) " +
                "AND (@zero = 1 OR ISNULL(s.remain_count, 0) > 0) AND (@type = '0' OR @type = '' OR i.jici_type = @type) AND (@server = '' OR s.server_no = @server) " +
                "AND (@expired = 1 OR s.valid_date IS NULL OR s.valid_date >= @today) AND (ISNULL(i.limit_sendbranch, '0') = '0' OR s.branch_no = @branch) ORDER BY s.sheet_no",
                P("@q", qTxt ?? string.Empty), P("@zero", includeZeroCount ? 1 : 0), P("@type", type ?? string.Empty), P("@server", serverNo ?? string.Empty),
                P("@expired", includeExpired ? 1 : 0), P("@today", DateTime.Today), P("@branch", branchNo ?? string.Empty));
        }

        /// <summary>办卡单在本门店的计次消费（ref_flow_id不为空时只取此消费流水）</summary>
        public DataTable GetJiciSheetQuickJiCiConsumeReturn(string sheetNo, string ref_flow_id, string branchNo)
        {
            // ref_flow_id is matched against flow_no, and only usage rows ('A') are listed.
            return Query("SELECT f.flow_id, f.flow_no, f.sheet_no, f.card_id, f.server_no, f.consume_count, f.consume_amt, f.jishi_no, f.oper_date FROM t_rm_vip_stored_saleflow f " +
                "WHERE f.sheet_no = @sheet AND f.sell_way = 'A' AND (@ref = '' OR f.flow_no = @ref) AND (@branch = '' OR f.branch_no = @branch) ORDER BY f.flow_id",
                P("@sheet", sheetNo), P("@ref", ref_flow_id ?? string.Empty), P("@branch", branchNo ?? string.Empty));
        }

        /// <summary>卡上是否已有此疗程的有效（已审核、尚有次数）办卡单</summary>
        public bool IsVipStoredExists(string card_no, string server_no, string branchNo)
        {
            // branchNo is accepted but not used in the query.
            return Convert.ToInt32(Scalar("SELECT COUNT(*) FROM t_rm_vip_stored WHERE card_id = @card AND server_no = @server AND approve_flag = '1' AND ISNULL(remain_count, 0) > 0",
                P("@card", card_no), P("@server", server_no))) > 0;
        }

        /// <summary>服务器上是否已有此卡此疗程的办卡单（sheetNo不为空时按单号）</summary>
        public ExecuteResult<bool> CheckJiCiSheet(string card_id, string server_no, string sheetNo)
        {
            // With a sheet number, only that number is checked. Without one, any sheet for this
            // card and plan counts, whatever its status.
            bool exists = Convert.ToInt32(Scalar("SELECT COUNT(*) FROM t_rm_vip_stored WHERE (@sheet <> '' AND sheet_no = @sheet) OR (@sheet = '' AND card_id = @card AND server_no = @server)",
                P("@sheet", sheetNo ?? string.Empty), P("@card", card_id), P("@server", server_no))) > 0;
            return new ExecuteResult<bool> { Success = true, Data = exists };
        }

        /// <summary>办卡单的项目，带出库房（stockNo）的库存</summary>
        public DataTable GetJiciStoreItemFromSheet(string sheetNo, string stockNo)
        {
            return Query("SELECT d.sheet_no, d.item_no, t.item_name, d.item_qty, d.item_price, ISNULL(k.stock_qty, 0) AS stock_qty FROM t_rm_vip_stored_item d " +
                "LEFT JOIN t_bd_item_info t ON t.item_no = d.item_no LEFT JOIN t_im_branch_stock k ON k.item_no = d.item_no AND k.branch_no = @stock WHERE d.sheet_no = @sheet ORDER BY d.item_no",
                P("@sheet", sheetNo), P("@stock", stockNo ?? string.Empty));
        }

        /// <summary>按办卡单的单次金额折算count次的金额</summary>
        public decimal GetJiciTcAmount(string sheetNo, int count)
        {
            DataTable dt = Query("SELECT sheet_amt, store_count FROM t_rm_vip_stored WHERE sheet_no = @sheet", P("@sheet", sheetNo));
            // A missing sheet or a zero store_count returns 0 and avoids dividing by zero.
            if (dt.Rows.Count == 0 || Dec(dt.Rows[0]["store_count"]) == 0) return 0m;
            // Rounds the per-use amount times count to cents. For example, sheet_amt 100,
            // store_count 3 and count 2 gives 100/3*2 = 66.666… and returns 66.67.
            return Math.Round(Dec(dt.Rows[0]["sheet_amt"]) / Dec(dt.Rows[0]["store_count"]) * count, 2);
        }

        /// <summary>会员今天、昨天与累计的计次消费金额（元）</summary>
        public DataTable GetJiCiYearDaySum(string custno)
        {
            // Today means from today's midnight and yesterday the previous midnight up to today;
            // the total has no date limit. The cust parameter matches cust_no or card_id, and
            // InsertJiCiFlow writes the card id into both.
            return Query("SELECT ISNULL(SUM(CASE WHEN f.oper_date >= @today THEN f.consume_amt ELSE 0 END), 0) AS today_amt, " +
                "ISNULL(SUM(CASE WHEN f.oper_date >= @yesterday AND f.oper_date < @today THEN f.consume_amt ELSE 0 END), 0) AS yesterday_amt, ISNULL(SUM(f.consume_amt), 0) AS total_amt " +
                "FROM t_rm_vip_stored_saleflow f WHERE f.sell_way = 'A' AND (f.cust_no = @cust OR f.card_id = @cust)",
                P("@today", DateTime.Today), P("@yesterday", DateTime.Today.AddDays(-1)), P("@cust", custno));
        }

        #endregion

        #region 计次消费、退单与兑换

        /// <summary>
        /// 验证计次消费：单据须已审核、未过期，剩余次数够consumetimes，且当天已消费次数加consumetimes不超过疗程的每日限用次数（limit_use_times，0不限）
        /// </summary>
        public ExecuteResult ValidateJiCiConsumeLimitUseTimes(string sheetNo, string serverNo, int consumetimes)
        {
            DataTable dt = Query("SELECT s.remain_count, s.valid_date, s.approve_flag, ISNULL(i.limit_use_times, 0) AS limit_use_times" + JiCiSheetFrom +
                "WHERE s.sheet_no = @sheet AND (@server = '' OR s.server_no = @server)", P("@sheet", sheetNo), P("@server", serverNo ?? string.Empty));
            // A missing sheet, a plan mismatch (when serverNo is given) and an unapproved sheet
            // all give the same message.
            if (dt.Rows.Count == 0 || Str(dt.Rows[0]["approve_flag"]) != "1") return ExecuteResult.Excute(false, "办卡单[" + sheetNo + "]不存在或未审核！");
            DataRow r = dt.Rows[0];
            // The sheet is still valid on its valid_date and expires from the next day.
            if (r["valid_date"] != DBNull.Value && Convert.ToDateTime(r["valid_date"]) < DateTime.Today) return ExecuteResult.Excute(false, "办卡单[" + sheetNo + "]已过期！");
            if (Dec(r["remain_count"]) < consumetimes) return ExecuteResult.Excute(false, "剩余次数" + Dec(r["remain_count"]).ToString("0") + "不足！");
            int limit = (int)Dec(r["limit_use_times"]);
            if (limit > 0)
            {
                // Sums today's usage rows for the sheet; returns ('R') and exchanges ('E') are not
                // counted.
                decimal today = Dec(Scalar("SELECT ISNULL(SUM(consume_count), 0) FROM t_rm_vip_stored_saleflow WHERE sheet_no = @sheet AND sell_way = 'A' AND oper_date >= @today",
                    P("@sheet", sheetNo), P("@today", DateTime.Today)));
                // For example, limit 3 with 2 used today rejects a request for 2, because 4 is
                // more than 3.
                if (today + consumetimes > limit) return ExecuteResult.Excute(false, "超出每日限用次数" + limit + "！");
            }
            return ExecuteResult.Excute(true);
        }

        /// <summary>
        /// 计次消费前检查卡上的疗程：返回"Y"可消费，或"N\t原因"。spFlag为1时不查卡，只查单据；storeNum为本次要用的次数
        /// </summary>
        public string CheckJiciPlan(string cardId, string serverNo, string branchNo, int curCount, int spFlag, string sheetNo, int storeNum)
        {
            // spFlag 1 skips the card check. Otherwise the card must hold an approved plan sheet
            // with a positive remaining count.
            if (spFlag != 1 && !IsVipStoredExists(cardId, serverNo, branchNo)) return "N\t会员卡[" + cardId + "]没有疗程[" + serverNo + "]！";
            ExecuteResult r = ValidateJiCiConsumeLimitUseTimes(sheetNo, serverNo, storeNum);
            if (!r.Success) return "N\t" + r.Message;
            t_rm_vip_stored sheet = GetJiCiSheetInfo(sheetNo);
            // curCount is the remaining count the client last read. A nonzero value that differs
            // from the database means the sheet changed, and the client must reload. 0 skips this
            // check.
            if (curCount > 0 && sheet.remain_count != curCount) return "N\t剩余次数已变更为" + sheet.remain_count.ToString("0") + "，请重新读取！";
            return "Y";
        }

        /// <summary>计次消费：验证后扣次数与金额（未给金额时按单次金额折算，用完最后的次数时扣完剩余金额）、记消费流水，库房（stockNo）不为空时按办卡单项目扣库存</summary>
        public bool JiCiConsume(t_rm_vip_stored_saleflow sflow, string stockNo, t_rm_vip_stored stored, ref string msg)
        {
            return JiCiConsumeNew(sflow, stockNo, stored, null, ref msg);
        }

        /// <summary>计次消费（同JiCiConsume）；tbItem有行时按其商品（item_no、item_qty、item_price）扣库存，否则按办卡单项目</summary>
        public bool JiCiConsumeNew(t_rm_vip_stored_saleflow sflow, string stockNo, t_rm_vip_stored stored, DataTable tbItem, ref string msg)
        {
            // The flow's sheet number takes precedence; the stored object is only a fallback
            // source for it.
            string sheetNo = string.IsNullOrEmpty(sflow.sheet_no) ? stored.sheet_no : sflow.sheet_no;
            ExecuteResult check = ValidateJiCiConsumeLimitUseTimes(sheetNo, sflow.server_no, (int)sflow.consume_count);
            if (!check.Success)
            {
                msg = check.Message;
                return false;
            }
            t_rm_vip_stored sheet = GetJiCiSheetInfo(sheetNo);
            // A given amount is used as is. Using the last remaining counts takes the whole
            // remaining amount, so rounding leftovers are not stranded. Otherwise the amount is
            // pro rata: with 100 over 3 counts, using 1 of 3 remaining deducts 33.33, and the last
            // use deducts whatever is left.
            decimal amt = sflow.consume_amt > 0 ? sflow.consume_amt
                : sflow.consume_count >= sheet.remain_count ? sheet.remain_amt : GetJiciTcAmount(sheetNo, (int)sflow.consume_count);
            bool ok = false;
            InTransaction((conn, trans) =>
            {
                // The remain_count guard repeats the check inside the transaction. A consume that
                // raced in after validation makes this match zero rows, and the method returns
                // false with the shortage message.
                if (Exec(conn, trans, "UPDATE t_rm_vip_stored SET remain_count = remain_count - @count, remain_amt = remain_amt - @amt WHERE sheet_no = @sheet AND remain_count >= @count",
                    P("@count", sflow.consume_count), P("@amt", amt), P("@sheet", sheetNo)) == 0) return;
                InsertJiCiFlow(conn, trans, sflow, sheetNo, "A", sflow.consume_count, amt, null);
                if (!string.IsNullOrEmpty(stockNo))
                {
                    bool given = tbItem != null && tbItem.Rows.Count > 0;
                    // Caller items are used as given. Otherwise the sheet's items are multiplied
                    // by the consumed count, so item_qty 2 with consume_count 3 moves -6.
                    foreach (DataRow row in (given ? tbItem : GetJiciStoreItemFromSheet(sheetNo, stockNo)).Rows)
                    {
                        // MoveStock receives a negative quantity for each item, tagged with the
                        // sheet number and "JC".
                        MoveStock(conn, trans, stockNo, Str(row["item_no"]), -Dec(row["item_qty"]) * (given ? 1 : sflow.consume_count), Dec(row["item_price"]), sheetNo, "JC");
                    }
                }
                ok = true;
            });
            if (!ok) msg = "剩余次数不足！";
            return ok;
        }

        private static void InsertJiCiFlow(SqlConnection conn, SqlTransaction trans, t_rm_vip_stored_saleflow f, string sheetNo, string sellWay, decimal count, decimal amt, string refFlow)
        {
            // Inserted with a SELECT from the sheet, so card, plan, phone and name come from the
            // database rather than from f. If the sheet doesn't exist, nothing is written.
            Exec(conn, trans, "INSERT INTO t_rm_vip_stored_saleflow (flow_no, sheet_no, card_id, server_no, sell_way, consume_count, consume_amt, branch_no, oper_id, jishi_no, tel_no, cust_no, cust_name, memo, ref_flow_id, oper_date) " +
                "SELECT @flow, s.sheet_no, s.card_id, s.server_no, @way, @count, @amt, @branch, @oper, @jishi, v.mobile, s.card_id, v.vip_name, @memo, @ref, GETDATE() FROM t_rm_vip_stored s " +
                "LEFT JOIN t_rm_vip_info v ON v.card_id = s.card_id WHERE s.sheet_no = @sheet",
                P("@flow", f.flow_no), P("@way", sellWay), P("@count", count), P("@amt", amt), P("@branch", f.branch_no), P("@oper", f.oper_id), P("@jishi", f.jishi_no),
                P("@memo", f.memo), P("@ref", refFlow), P("@sheet", sheetNo));
        }

        /// <summary>计次退单：退掉办卡单剩余的次数与金额（退款金额为sflow.consume_amt，未给时为剩余金额），记退单流水与退款</summary>
        public bool JiCiRetOrder(t_rm_vip_stored_saleflow sflow, string flow_no, string operGuid, string stockNo, string pay_way, DataTable dtPayFlow)
        {
            t_rm_vip_stored sheet = GetJiCiSheetInfo(sflow.sheet_no);
            if (sheet == null || sheet.approve_flag != "1") return false;
            // A refund amount above the remaining amount is refused before any write; no amount
            // means refund everything left.
            decimal retAmt = sflow.consume_amt > 0 ? sflow.consume_amt : sheet.remain_amt;
            if (retAmt > sheet.remain_amt) return false;
            InTransaction((conn, trans) =>
            {
                // The sheet becomes returned ('3') with nothing left. The earlier read still holds
                // the old remain_count, which the flow row records.
                Exec(conn, trans, "UPDATE t_rm_vip_stored SET approve_flag = '3', remain_count = 0, remain_amt = 0 WHERE sheet_no = @sheet", P("@sheet", sheet.sheet_no));
                // The caller's sflow is changed in place: it gets the new receipt number and, when
                // empty, the operator from operGuid.
                sflow.flow_no = flow_no;
                sflow.oper_id = string.IsNullOrEmpty(sflow.oper_id) ? operGuid : sflow.oper_id;
                // The return row's ref_flow_id is the receipt that paid for the sheet.
                InsertJiCiFlow(conn, trans, sflow, sheet.sheet_no, "R", sheet.remain_count, retAmt, sheet.flow_no);
                WriteRefund(conn, trans, flow_no, sheet.card_id, sheet.branch_no, sflow.oper_id, sheet.sheet_no, retAmt, pay_way, dtPayFlow);
            });
            return true;
        }

        private static void WriteRefund(SqlConnection conn, SqlTransaction trans, string flowNo, string cardId, string branchNo, string operId, string memo, decimal amt, string payWay, DataTable dtPayFlow)
        {
            // Given payment rows replace the single refund, and each amount is forced negative.
            // For example, 30 and -30 both become -30, and amt and payWay are then ignored.
            if (dtPayFlow != null && dtPayFlow.Rows.Count > 0)
            {
                foreach (DataRow row in dtPayFlow.Rows)
                {
                    WritePay(conn, trans, flowNo, cardId, branchNo, operId, memo, -Math.Abs(Dec(row["pay_amount"])), Str(row["pay_way"]));
                }
                return;
            }
            WritePay(conn, trans, flowNo, cardId, branchNo, operId, memo, -amt, payWay);
        }

        private static void WritePay(SqlConnection conn, SqlTransaction trans, string flowNo, string cardId, string branchNo, string operId, string memo, decimal amt, string payWay)
        {
            // Sale and pay amount are the same value with sell_way 'J', so refunds net against the
            // approval payment in GetVipBalanceByJCSheetNo.
            Exec(conn, trans, "INSERT INTO t_rm_payflow (flow_no, card_id, sell_way, sale_amount, pay_way, pay_amount, branch_no, oper_id, memo, oper_date) VALUES (@flow, @card, 'J', @amt, @pay, @amt, @branch, @oper, @memo, GETDATE())",
                P("@flow", flowNo), P("@card", cardId), P("@amt", amt), P("@pay", payWay), P("@branch", branchNo), P("@oper", operId), P("@memo", memo));
        }

        /// <summary>会员卡上可兑换（已审核、有剩余次数、未过期）的办卡单；isNow为false时带出已消费次数</summary>
        public DataTable GetJiCiForExchange(string branchNo, string cardId, bool isNow)
        {
            // The extra column is inserted between the column list and JiCiSheetFrom; used_count
            // sums only usage ('A') rows.
            string extra = isNow ? string.Empty : ", (SELECT ISNULL(SUM(f.consume_count), 0) FROM t_rm_vip_stored_saleflow f WHERE f.sheet_no = s.sheet_no AND f.sell_way = 'A') AS used_count";
            return Query("SELECT " + JiCiSheetColumns + extra + JiCiSheetFrom + "WHERE s.card_id = @card AND s.approve_flag = '1' AND ISNULL(s.remain_count, 0) > 0 " +
                "AND (s.valid_date IS NULL OR s.valid_date >= @today) AND (@branch = '' OR s.branch_no = @branch) ORDER BY s.sheet_no",
                P("@card", cardId), P("@branch", branchNo ?? string.Empty), P("@today", DateTime.Today));
        }

        /// <summary>
        /// 计次兑换：办卡单flowRet.sheet_no的剩余次数与金额转为新的已审核办卡单stored（疗程stored.server_no），差价按dtPayFlow收取
        /// </summary>
        public bool JiCiExchange(string storeNo, t_rm_vip_stored_saleflow flowRet, t_rm_vip_stored stored, DataTable dtPayFlow)
        {
            t_rm_vip_stored old = GetJiCiSheetInfo(flowRet.sheet_no);
            t_rm_vip_storedinfo plan = GetJiCiPlanInfoByServerNo(stored.server_no).Data;
            // Only an approved sheet with counts left can be exchanged, and the target plan must
            // exist. Otherwise the call returns false before writing.
            if (old == null || old.approve_flag != "1" || old.remain_count <= 0 || plan == null) return false;
            InTransaction((conn, trans) =>
            {
                // The old sheet keeps approve_flag '1' but is emptied; the 'E' row records the
                // count and amount it held.
                Exec(conn, trans, "UPDATE t_rm_vip_stored SET remain_count = 0, remain_amt = 0 WHERE sheet_no = @sheet", P("@sheet", old.sheet_no));
                InsertJiCiFlow(conn, trans, flowRet, old.sheet_no, "E", old.remain_count, old.remain_amt, null);
                // A new number is generated inside the transaction when stored has none. The card
                // defaults to the old sheet's, and the branch is always storeNo.
                string sheetNo = string.IsNullOrEmpty(stored.sheet_no) ? NextSheetNo(conn, trans, "t_rm_vip_stored", "JC", storeNo) : stored.sheet_no;
                stored.card_id = string.IsNullOrEmpty(stored.card_id) ? old.card_id : stored.card_id;
                stored.branch_no = storeNo;
                stored.flow_no = flowRet.flow_no;
                // Inserted as approved ("1"), so its remaining count and amount equal its count
                // and amount, taken from stored or else from the plan.
                InsertJiCiSheet(conn, trans, sheetNo, stored, plan, "1");
                stored.sheet_no = sheetNo;
                if (dtPayFlow != null)
                {
                    foreach (DataRow row in dtPayFlow.Rows)
                    {
                        // Payment amounts are written with the sign given and memo set to the new
                        // sheet number, so they count as that sheet's payments.
                        WritePay(conn, trans, flowRet.flow_no, stored.card_id, storeNo, flowRet.oper_id, sheetNo, Dec(row["pay_amount"]), Str(row["pay_way"]));
                    }
                }
            });
            return true;
        }

        /// <summary>会员卡（或疗程）的计次消费记录</summary>
        public DataTable GetJiCiConsumeList(string card_id, string server_no, string branchNo)
        {
            return Query("SELECT f.flow_id, f.flow_no, f.sheet_no, f.card_id, f.server_no, i.server_name, f.sell_way, f.consume_count, f.consume_amt, f.branch_no, f.jishi_no, f.oper_id, f.oper_date " +
                "FROM t_rm_vip_stored_saleflow f LEFT JOIN t_rm_vip_storedinfo i ON i.server_no = f.server_no WHERE f.card_id = @card AND (@server = '' OR f.server_no = @server) " +
                "AND (@branch = '' OR f.branch_no = @branch) ORDER BY f.flow_id",
                P("@card", card_id), P("@server", server_no ?? string.Empty), P("@branch", branchNo ?? string.Empty));
        }

        /// <summary>办卡单的消费记录</summary>
        public DataTable FindVipStoredConsumeRecordsBySheetNo(string sheetNo)
        {
            return Query("SELECT flow_id, flow_no, sheet_no, card_id, server_no, sell_way, consume_count, consume_amt, branch_no, jishi_no, oper_id, oper_date FROM t_rm_vip_stored_saleflow " +
                "WHERE sheet_no = @sheet ORDER BY flow_id", P("@sheet", sheetNo));
        }

        /// <summary>办卡单的付款（退款时按原付款方式与账户退回）</summary>
        public List<VipBalance> GetVipBalanceByJCSheetNo(string sheetNo)
        {
            var list = new List<VipBalance>();
            // Groups 'J' payments whose memo is this sheet number by card and payment method. A
            // sheet paid 100 in cash and later refunded -100 by WriteRefund sums to 0.
            DataTable dt = Query("SELECT p.card_id, p.pay_way, s.pay_card, SUM(p.pay_amount) AS amount FROM t_rm_payflow p JOIN t_rm_vip_stored s ON s.sheet_no = p.memo " +
                "WHERE p.memo = @sheet AND p.sell_way = 'J' GROUP BY p.card_id, p.pay_way, s.pay_card", P("@sheet", sheetNo));
            foreach (DataRow row in dt.Rows)
            {
                list.Add(new VipBalance { card_id = Str(row["card_id"]), pay_way = Str(row["pay_way"]), pay_card = Str(row["pay_card"]), amount = Dec(row["amount"]) });
            }
            return list;
        }

        #endregion

        #region 技师

        /// <summary>门店的技师（签名信息）</summary>
        public DataTable GetJiShiInfos(string branchNo)
        {
            return Query("SELECT technician_no, technician_name, branch_no, mobile, sign_pic FROM t_rm_technician WHERE (@branch = '' OR branch_no = @branch) ORDER BY technician_no",
                P("@branch", branchNo ?? string.Empty));
        }

        /// <summary>技师服务流水批量写入，返回写入的条数</summary>
        public int WriteTechInfoFlow(DataTable dt)
        {
            int rows = 0;
            InTransaction((conn, trans) =>
            {
                foreach (DataRow row in dt.Rows)
                {
                    // The count adds the rows each insert reports. technician_no is read directly
                    // from the row, while the other columns go through Col.
                    rows += Exec(conn, trans, "INSERT INTO t_rm_technician_flow (flow_no, sheet_no, technician_no, branch_no, consume_count, oper_date) VALUES (@flow, @sheet, @tech, @branch, @count, GETDATE())",
                        P("@flow", Str(Col(row, "flow_no"))), P("@sheet", Str(Col(row, "sheet_no"))), P("@tech", Str(row["technician_no"])), P("@branch", Str(Col(row, "branch_no"))),
                        P("@count", Dec(Col(row, "consume_count"))));
                }
            });
            return rows;
        }

        #endregion
    }
}
