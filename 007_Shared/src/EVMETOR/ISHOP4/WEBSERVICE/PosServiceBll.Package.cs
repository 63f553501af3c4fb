/*
 * Handles count-based package cards: agreement sheets in t_rm_vip_stored_package that, once
 * approved, become one count sheet per course in t_rm_vip_stored, linked back through
 * package_sheet = agreement sheet_no. Sheets are created unapproved (approve_flag '0').
 * ApproveJiCiPackageSheet sets the flag to '1', builds the course sheets and records the payment.
 * JiCiPackageUpgrade ends those sheets with '4' and rebuilds them from the new package, deducting
 * the counts already used. JiCiPackageRetOrder sets the agreement and its sheets to '3' and writes
 * a refund. Each write runs inside InTransaction; the checks that decide whether to write run
 * before it as separate queries.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using EVMETOR.ISHOP4.WEBSERVICE.Model;

namespace EVMETOR.ISHOP4.WEBSERVICE
{
    /// <summary>
    /// 计次套卡：套卡（t_rm_vip_packageinfo及其疗程t_rm_vip_package_detail）、套卡协议单（t_rm_vip_stored_package），
    /// 审核后每个疗程生成一张已审核的计次办卡单（package_sheet为协议单号）
    /// </summary>
    public partial class PosServiceBll
    {
        /// <summary>
        /// Assumes the aliases p (agreement) and k (package info); any query using it must join
        /// with those names, and package_name is null when the LEFT JOIN finds no package.
        /// </summary>
        private const string PackageSheetColumns = "p.sheet_no, p.package_no, k.package_name, p.card_id, p.tel_no, p.cust_no, p.cust_name, p.branch_no, p.sheet_amt, p.approve_flag, p.oper_id, p.memo, p.oper_date";

        /// <summary>新增计次套卡协议单（未审核），返回单号</summary>
        public string AddJiCiPackageSheet(t_rm_vip_stored_package sheet)
        {
            // A caller-supplied sheet number is kept; a number is generated only when it is empty.
            string sheetNo = sheet.sheet_no;
            InTransaction((conn, trans) =>
            {
                // The number is drawn on the same connection and transaction as the insert that
                // uses it.
                if (string.IsNullOrEmpty(sheetNo)) sheetNo = NextSheetNo(conn, trans, "t_rm_vip_stored_package", "TC", sheet.branch_no);
                // A zero or negative sheet_amt falls back to the package's list price, e.g.
                // sheet_amt 0 with package_amt 980 stores 980.
                decimal amt = sheet.sheet_amt > 0 ? sheet.sheet_amt : Dec(Scalar(conn, trans, "SELECT package_amt FROM t_rm_vip_packageinfo WHERE package_no = @package", P("@package", sheet.package_no)));
                // New agreements always start unapproved ('0') with the server's current time as
                // oper_date.
                Exec(conn, trans, "INSERT INTO t_rm_vip_stored_package (sheet_no, package_no, card_id, tel_no, cust_no, cust_name, branch_no, sheet_amt, approve_flag, oper_id, memo, oper_date) " +
                    "VALUES (@sheet, @package, @card, @tel, @cust, @name, @branch, @amt, '0', @oper, @memo, GETDATE())",
                    P("@sheet", sheetNo), P("@package", sheet.package_no), P("@card", sheet.card_id), P("@tel", sheet.tel_no), P("@cust", sheet.cust_no), P("@name", sheet.cust_name),
                    P("@branch", sheet.branch_no), P("@amt", amt), P("@oper", sheet.oper_id), P("@memo", sheet.memo));
            });
            // Returns the generated or given number; if the transaction throws, control never
            // reaches here.
            return sheetNo;
        }

        /// <summary>计次套卡协议单查询（approveFlag为0-4时按状态）</summary>
        public DataTable GetJiCiPackageSheetList(string sheetNo, string telNo, string custNo, int approveFlag, string branchNo)
        {
            // An empty (or null) filter matches everything. approveFlag filters only when it is
            // 0–4, e.g. 2 keeps status '2', while -1 or 9 returns all statuses.
            return Query("SELECT " + PackageSheetColumns + " FROM t_rm_vip_stored_package p LEFT JOIN t_rm_vip_packageinfo k ON k.package_no = p.package_no " +
                "WHERE (@sheet = '' OR p.sheet_no = @sheet) AND (@tel = '' OR p.tel_no = @tel) AND (@cust = '' OR p.cust_no = @cust) AND (@flag NOT IN ('0', '1', '2', '3', '4') OR p.approve_flag = @flag) " +
                "AND (@branch = '' OR p.branch_no = @branch) ORDER BY p.sheet_no",
                P("@sheet", sheetNo ?? string.Empty), P("@tel", telNo ?? string.Empty), P("@cust", custNo ?? string.Empty), P("@flag", approveFlag.ToString()), P("@branch", branchNo ?? string.Empty));
        }

        /// <summary>计次套餐类型</summary>
        public DataTable GetJiCiPackageType()
        {
            return Query("SELECT type_no, type_name FROM t_rm_vip_package_type ORDER BY type_no");
        }

        /// <summary>门店可售的已审核套卡（package_id为空时不限，branch_no为空或含此门店）</summary>
        public DataTable GetJiCiPackageList(string package_id, string branchNo)
        {
            // branch_no holds a comma list; wrapping both sides in commas matches whole entries
            // only, e.g. "01,02" matches branch "02" but not "2". Empty branch_no means every
            // store, so an empty branchNo returns only unrestricted packages.
            return Query("SELECT package_no, package_name, package_type, package_amt, valid_days, branch_no FROM t_rm_vip_packageinfo WHERE approve_flag = '1' " +
                "AND (@package = '' OR package_no = @package) AND (ISNULL(branch_no, '') = '' OR ',' + branch_no + ',' LIKE '%,' + @branch + ',%') ORDER BY package_no",
                P("@package", package_id ?? string.Empty), P("@branch", branchNo ?? string.Empty));
        }

        /// <summary>套卡详情：Master套卡，Detail疗程及次数、金额</summary>
        public DataSet GetJiCiPackageDetailByPackageNo(string package_no, string stockNo)
        {
            var ds = new DataSet();
            DataTable master = Query("SELECT package_no, package_name, package_type, package_amt, valid_days FROM t_rm_vip_packageinfo WHERE package_no = @package", P("@package", package_no));
            master.TableName = "Master";
            // One row per course: store_count is its number of uses and item_amount its amount.
            // server_name is null when the service item is missing.
            DataTable detail = Query("SELECT d.package_no, d.server_no, i.server_name, d.store_count, d.item_amount FROM t_rm_vip_package_detail d " +
                "LEFT JOIN t_rm_vip_storedinfo i ON i.server_no = d.server_no WHERE d.package_no = @package ORDER BY d.server_no", P("@package", package_no));
            detail.TableName = "Detail";
            ds.Tables.Add(master);
            ds.Tables.Add(detail);
            return ds;
        }

        /// <summary>转让方案（TF开头的编号）详情：Master方案，Detail疗程；sheetNo不为空时带出该协议单各疗程的剩余次数</summary>
        public DataSet GetJiCiPackageDetailByPackagePlanNo(string package_planno, string stockNo, string sheetNo)
        {
            var ds = new DataSet();
            DataTable master = Query("SELECT package_planno, plan_name, approve_flag FROM t_rm_vip_packageplan_master WHERE package_planno = @plan", P("@plan", package_planno));
            master.TableName = "Master";
            // remain_count sums the remaining uses of the approved ('1') sheets of the given
            // agreement for the same service, 0 when there are none; a null sheetNo is passed as
            // an empty string.
            DataTable detail = Query("SELECT d.package_planno, d.server_no, i.server_name, d.store_count, d.item_amount, " +
                "(SELECT ISNULL(SUM(s.remain_count), 0) FROM t_rm_vip_stored s WHERE s.package_sheet = @sheet AND s.server_no = d.server_no AND s.approve_flag = '1') AS remain_count " +
                "FROM t_rm_vip_packageplan_detail d LEFT JOIN t_rm_vip_storedinfo i ON i.server_no = d.server_no WHERE d.package_planno = @plan ORDER BY d.server_no",
                P("@plan", package_planno), P("@sheet", sheetNo ?? string.Empty));
            detail.TableName = "Detail";
            ds.Tables.Add(master);
            ds.Tables.Add(detail);
            return ds;
        }

        /// <summary>套卡协议单生成的办卡单（includeZeroCount为false时只取尚有次数的）</summary>
        public DataTable GetJiciPackagePlanList(string sheetNo, bool includeZeroCount, string branchNo)
        {
            // With includeZeroCount false only sheets with remaining uses are returned (null
            // counts as 0); ended ('4') and returned ('3') sheets have remain_count set to 0, so
            // they drop out.
            return Query("SELECT " + JiCiSheetColumns + JiCiSheetFrom + "WHERE s.package_sheet = @sheet AND (@zero = 1 OR ISNULL(s.remain_count, 0) > 0) ORDER BY s.sheet_no",
                P("@sheet", sheetNo), P("@zero", includeZeroCount ? 1 : 0));
        }

        /// <summary>套卡协议单审核：每个疗程生成一张已审核的办卡单，付款记入付款流水</summary>
        public int ApproveJiCiPackageSheet(ApproveJiCiPackageSheetRequest request)
        {
            // Only an unapproved agreement is read, so approving twice returns 0 the second time
            // and creates no duplicate sheets.
            DataTable dt = Query("SELECT sheet_no, package_no, card_id, tel_no, cust_no, cust_name, branch_no, sheet_amt FROM t_rm_vip_stored_package WHERE sheet_no = @sheet AND approve_flag = '0'",
                P("@sheet", request.sheetNo));
            if (dt.Rows.Count == 0) return 0;
            DataRow m = dt.Rows[0];
            InTransaction((conn, trans) =>
            {
                Exec(conn, trans, "UPDATE t_rm_vip_stored_package SET approve_flag = '1', approve_man = @oper, approve_date = GETDATE(), flow_no = @flow WHERE sheet_no = @sheet",
                    P("@oper", request.operId), P("@flow", request.flowNo), P("@sheet", request.sheetNo));
                // used is null here, so every course gets its full count.
                CreatePackageJiCiSheets(conn, trans, m, Str(m["package_no"]), request.operId, request.flowNo, null);
                // The whole agreement amount is recorded as one payment, under the agreement's own
                // card and branch.
                WritePay(conn, trans, request.flowNo, Str(m["card_id"]), Str(m["branch_no"]), request.operId, request.sheetNo, Dec(m["sheet_amt"]), request.payWay);
            });
            return 1;
        }

        /// <summary>按套卡的疗程生成已审核的办卡单；used给出各疗程已用的次数（升级时从新套卡的次数中扣除）</summary>
        private void CreatePackageJiCiSheets(SqlConnection conn, SqlTransaction trans, DataRow m, string packageNo, string operId, string flowNo, DataTable used)
        {
            // Reuses the public detail query to list the package's courses.
            DataTable detail = GetJiCiPackageDetailByPackageNo(packageNo, string.Empty).Tables["Detail"];
            // Decimal days are truncated to int; 0 or less later means no expiry date.
            int validDays = (int)Dec(Scalar(conn, trans, "SELECT valid_days FROM t_rm_vip_packageinfo WHERE package_no = @package", P("@package", packageNo)));
            // Numbering continues after all sheets already linked to the agreement, whatever their
            // status, e.g. three existing sheets make the next ones "-04", "-05".
            int seq = Convert.ToInt32(Scalar(conn, trans, "SELECT COUNT(*) FROM t_rm_vip_stored WHERE package_sheet = @sheet", P("@sheet", Str(m["sheet_no"]))));
            foreach (DataRow d in detail.Rows)
            {
                decimal count = Dec(d["store_count"]);
                if (used != null)
                {
                    // Single quotes are doubled so the DataTable filter expression stays valid;
                    // e.g. store_count 10 with 4 used leaves 6.
                    foreach (DataRow u in used.Select("server_no = '" + Str(d["server_no"]).Replace("'", "''") + "'")) count -= Dec(u["used_count"]);
                }
                // Fully used courses get no sheet, and seq is not advanced, so numbers stay
                // consecutive.
                if (count <= 0) continue;
                string sheetNo = Str(m["sheet_no"]) + "-" + (++seq).ToString("00");
                // sheet_amt is the course's full item_amount even when used counts were deducted;
                // valid_date is today plus valid_days, e.g. 365 days from today.
                var sheet = new t_rm_vip_stored
                {
                    card_id = Str(m["card_id"]), branch_no = Str(m["branch_no"]),
                    store_count = count, sheet_amt = Dec(d["item_amount"]), oper_id = operId, flow_no = flowNo, package_sheet = Str(m["sheet_no"]),
                    valid_date = validDays > 0 ? DateTime.Today.AddDays(validDays) : (DateTime?)null
                };
                // Sheets are inserted already approved ("1").
                InsertJiCiSheet(conn, trans, sheetNo, sheet, new t_rm_vip_storedinfo { server_no = Str(d["server_no"]) }, "1");
            }
        }

        /// <summary>
        /// 计次套卡升级：已审核的套卡协议单改为新套卡（补差价payAmt），原办卡单结束（approve_flag 4），
        /// 按新套卡的疗程重新生成办卡单，已用的次数从中扣除
        /// </summary>
        public bool JiCiPackageUpgrade(JiCiPackageUpgradeRequest request)
        {
            // k joins on the new package, so package_amt is the new price, and no row comes back
            // unless the agreement is approved and the new package exists.
            DataTable dt = Query("SELECT p.sheet_no, p.package_no, p.card_id, p.tel_no, p.cust_no, p.cust_name, p.branch_no, p.sheet_amt, k.package_amt FROM t_rm_vip_stored_package p " +
                "JOIN t_rm_vip_packageinfo k ON k.package_no = @new WHERE p.sheet_no = @sheet AND p.approve_flag = '1'", P("@new", request.newPackageNo), P("@sheet", request.sheetNo));
            if (dt.Rows.Count == 0) return false;
            DataRow m = dt.Rows[0];
            // Amount paid so far plus the top-up must cover the new price, e.g. 1000 + 400 < 1500
            // is refused, 1000 + 500 passes.
            if (Dec(m["sheet_amt"]) + request.payAmt < Dec(m["package_amt"])) return false;
            // Used uses per service are read before the transaction, while the old sheets are
            // still '1' with their remaining counts; after the next update they would no longer be
            // found.
            DataTable used = Query("SELECT server_no, SUM(store_count - ISNULL(remain_count, 0)) AS used_count FROM t_rm_vip_stored WHERE package_sheet = @sheet AND approve_flag = '1' GROUP BY server_no",
                P("@sheet", request.sheetNo));
            InTransaction((conn, trans) =>
            {
                Exec(conn, trans, "UPDATE t_rm_vip_stored SET approve_flag = '4', remain_count = 0, remain_amt = 0 WHERE package_sheet = @sheet AND approve_flag = '1'",
                    P("@sheet", request.sheetNo));
                // The agreement amount grows by payAmt even when the payment rows come from
                // dtPayFlow.
                Exec(conn, trans, "UPDATE t_rm_vip_stored_package SET package_no = @new, sheet_amt = sheet_amt + @amt WHERE sheet_no = @sheet",
                    P("@new", request.newPackageNo), P("@amt", request.payAmt), P("@sheet", request.sheetNo));
                CreatePackageJiCiSheets(conn, trans, m, request.newPackageNo, request.operId, request.flowNo, used);
                // Payment rows, when given, are written one per row with their own amount and way;
                // otherwise a single payAmt is written unless it is zero. The branch comes from
                // the request, not the agreement.
                if (request.dtPayFlow != null && request.dtPayFlow.Rows.Count > 0)
                {
                    foreach (DataRow row in request.dtPayFlow.Rows)
                    {
                        WritePay(conn, trans, request.flowNo, Str(m["card_id"]), request.branchNo, request.operId, request.sheetNo, Dec(row["pay_amount"]), Str(row["pay_way"]));
                    }
                }
                else if (request.payAmt != 0)
                {
                    WritePay(conn, trans, request.flowNo, Str(m["card_id"]), request.branchNo, request.operId, request.sheetNo, request.payAmt, request.payWay);
                }
            });
            return true;
        }

        /// <summary>套卡退单明细：Master协议单，Detail其办卡单的剩余次数与金额</summary>
        public DataSet GetJiCiPackageRetOrderDetailBySheetNo(string sheet_no)
        {
            var ds = new DataSet();
            DataTable master = Query("SELECT " + PackageSheetColumns + " FROM t_rm_vip_stored_package p LEFT JOIN t_rm_vip_packageinfo k ON k.package_no = p.package_no WHERE p.sheet_no = @sheet",
                P("@sheet", sheet_no));
            master.TableName = "Master";
            // Includes sheets with no remaining uses so the full history shows.
            DataTable detail = GetJiciPackagePlanList(sheet_no, true, string.Empty);
            detail.TableName = "Detail";
            ds.Tables.Add(master);
            ds.Tables.Add(detail);
            return ds;
        }

        /// <summary>套卡退单：退款不超过各办卡单剩余金额之和，协议单与其办卡单均改为退单（3），记退单流水与退款</summary>
        public bool JiCiPackageRetOrder(JiCiPackageRetOrderDTO retDTO, string flow_no, string checkdata)
        {
            DataTable dt = Query("SELECT card_id, branch_no FROM t_rm_vip_stored_package WHERE sheet_no = @sheet AND approve_flag = '1'", P("@sheet", retDTO.sheet_no));
            if (dt.Rows.Count == 0) return false;
            // Sums remaining amounts of approved sheets, e.g. 300 + 200 = 500 allows a refund up
            // to 500.
            decimal remain = Dec(Scalar("SELECT ISNULL(SUM(remain_amt), 0) FROM t_rm_vip_stored WHERE package_sheet = @sheet AND approve_flag = '1'", P("@sheet", retDTO.sheet_no)));
            if (retDTO.ret_amt > remain) return false;
            InTransaction((conn, trans) =>
            {
                var flow = new t_rm_vip_stored_saleflow { flow_no = flow_no, branch_no = retDTO.branch_no, oper_id = retDTO.oper_id, memo = checkdata };
                // Sheets are read before the update below zeroes them, so each "R" flow row
                // records what was left; only sheets with remaining uses get a row.
                foreach (DataRow s in GetJiciPackagePlanList(retDTO.sheet_no, false, string.Empty).Rows)
                {
                    InsertJiCiFlow(conn, trans, flow, Str(s["sheet_no"]), "R", Dec(s["remain_count"]), Dec(s["remain_amt"]), retDTO.sheet_no);
                }
                // All still-approved sheets of the agreement become returned ('3') with nothing
                // left.
                Exec(conn, trans, "UPDATE t_rm_vip_stored SET approve_flag = '3', remain_count = 0, remain_amt = 0 WHERE package_sheet = @sheet AND approve_flag = '1'", P("@sheet", retDTO.sheet_no));
                Exec(conn, trans, "UPDATE t_rm_vip_stored_package SET approve_flag = '3', memo = @memo WHERE sheet_no = @sheet", P("@memo", retDTO.memo), P("@sheet", retDTO.sheet_no));
                // The refund is recorded as a negative payment, under the agreement's card and the
                // request's branch.
                WritePay(conn, trans, flow_no, Str(dt.Rows[0]["card_id"]), retDTO.branch_no, retDTO.oper_id, retDTO.sheet_no, -retDTO.ret_amt, retDTO.pay_way);
            });
            return true;
        }
    }
}
