/*
 * Serves POS requests for store sheets, member deposit sheets, sales rankings, data-change checks
 * and online orders by running SQL through the class's helpers Query, Exec, Scalar and
 * InTransaction, with values passed as parameters built by P. Requisition (DY, t_pm_* tables) and
 * transfer (AP, t_im_* tables) sheets share one pattern: the header and its detail lines are
 * written inside one InTransaction callback using the same connection and transaction. Edits,
 * deletes and approvals match only rows whose approve_flag is null or '0', and approval sets the
 * flag to '1'. Member deposit sheets follow the same flag rule, and approving one adds its
 * quantities and amounts to the member's stored items. Order methods read and change order_state,
 * where null or '0' counts as pending; DadaOrderSend also posts to an outside HTTP endpoint before
 * it updates the order row.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Net;
using System.Text;
using EVMETOR.ISHOP4.WEBSERVICE.Model.WOrder;
using JalviNo.CalteNo.Common;
using Newtonsoft.Json;

namespace EVMETOR.ISHOP4.WEBSERVICE
{
    /// <summary>
    /// POS（PosService.OnlineOrders）：要货单（DY）与调拨单（AP）、会员寄存单（CF）、畅销商品、资料变动检查、
    /// 微信订单（W单）、扫码购订单（S单）、礼品订单
    /// </summary>
    public partial class PosServiceBll
    {
        #region 要货单与调拨单

        /// <summary>门店的单据：transNo为AP时调拨单，否则要货单（DY）；SheetNO不为空时按单号；Status为0未审、1已审，其它不限；按制单日期</summary>
        public DataTable GetSheetList(string transNo, string branchNo, string sheetNo, int status, DateTime startDate, DateTime endDate)
        {
            // The two branches differ in table and in columns: only the requisition query returns
            // order_status, so a caller reading that column gets it for DY lists but not for AP
            // lists.
            string select = transNo == "AP"
                ? "SELECT sheet_no, trans_no, branch_no, d_branch_no, oper_id, approve_flag, memo, sheet_amt, oper_date FROM t_im_sheet_master WHERE trans_no = 'AP' "
                : "SELECT sheet_no, trans_no, branch_no, d_branch_no, oper_id, approve_flag, order_status, memo, sheet_amt, oper_date FROM t_pm_sheet_master WHERE trans_no = 'DY' ";
            // Each optional filter has the form "(@x = neutral value OR condition)". An empty
            // sheetNo drops the number filter, and a status other than 0 or 1 drops the approval
            // filter; a null approve_flag is compared as '0'. The end bound is midnight of the day
            // after endDate, tested with a strict less-than, so the whole end day is included
            // whatever time endDate carries; start and end on the same day cover that day from
            // 00:00 up to, but not including, 00:00 of the next day.
            return Query(select + "AND branch_no = @branch AND (@sheet = '' OR sheet_no = @sheet) AND (@status NOT IN (0, 1) OR ISNULL(approve_flag, '0') = CAST(@status AS varchar(1))) " +
                "AND oper_date >= @start AND oper_date < @end ORDER BY sheet_no",
                P("@branch", branchNo), P("@sheet", sheetNo ?? ""), P("@status", status), P("@start", startDate.Date), P("@end", endDate.Date.AddDays(1)));
        }

        /// <summary>要货单的单据头，没有时为null</summary>
        public t_pm_sheet_master GetDYSheetMaster(string sheetNo)
        {
            // The trans_no condition keeps a transfer sheet with the same number from being
            // returned as a requisition.
            DataTable dt = Query("SELECT sheet_no, trans_no, branch_no, d_branch_no, supcust_no, oper_id, approve_flag, order_status, confirm_man, memo, sheet_amt, oper_date " +
                "FROM t_pm_sheet_master WHERE sheet_no = @sheet AND trans_no = 'DY'", P("@sheet", sheetNo));
            // A missing sheet gives null, and GetDYPrintInfo relies on that to return an empty
            // string.
            if (dt.Rows.Count == 0) return null;
            DataRow r = dt.Rows[0];
            // Every column is converted through Str or Dec except oper_date, which has its own
            // DBNull check so that it can map to a nullable DateTime.
            return new t_pm_sheet_master
            {
                sheet_no = Str(r["sheet_no"]), trans_no = Str(r["trans_no"]), branch_no = Str(r["branch_no"]), d_branch_no = Str(r["d_branch_no"]),
                supcust_no = Str(r["supcust_no"]), oper_id = Str(r["oper_id"]), approve_flag = Str(r["approve_flag"]), order_status = Str(r["order_status"]),
                confirm_man = Str(r["confirm_man"]), memo = Str(r["memo"]), sheet_amt = Dec(r["sheet_amt"]),
                oper_date = r["oper_date"] == DBNull.Value ? (DateTime?)null : Convert.ToDateTime(r["oper_date"])
            };
        }

        /// <summary>要货单的明细</summary>
        public DataTable GetDYSheetDetail(string sheetNo)
        {
            // real_qnty is renamed to real_qty so requisition and transfer details expose the same
            // column names. The LEFT JOIN keeps lines whose item is no longer in t_bd_item_info,
            // and item_name is null for those lines.
            return Query("SELECT d.sheet_no, d.item_no, i.item_name, d.real_qnty AS real_qty, d.item_price, d.sub_amt FROM t_pm_sheet_detail d " +
                "LEFT JOIN t_bd_item_info i ON i.item_no = d.item_no WHERE d.sheet_no = @sheet ORDER BY d.item_no", P("@sheet", sheetNo));
        }

        /// <summary>调拨单的单据头，没有时为null</summary>
        public t_im_sheet_master GetAPSheetMaster(string sheetNo)
        {
            // This has the same shape as GetDYSheetMaster without supcust_no and order_status,
            // which this query does not select.
            DataTable dt = Query("SELECT sheet_no, trans_no, branch_no, d_branch_no, oper_id, approve_flag, confirm_man, memo, sheet_amt, oper_date " +
                "FROM t_im_sheet_master WHERE sheet_no = @sheet AND trans_no = 'AP'", P("@sheet", sheetNo));
            if (dt.Rows.Count == 0) return null;
            DataRow r = dt.Rows[0];
            return new t_im_sheet_master
            {
                sheet_no = Str(r["sheet_no"]), trans_no = Str(r["trans_no"]), branch_no = Str(r["branch_no"]), d_branch_no = Str(r["d_branch_no"]),
                oper_id = Str(r["oper_id"]), approve_flag = Str(r["approve_flag"]), confirm_man = Str(r["confirm_man"]), memo = Str(r["memo"]),
                sheet_amt = Dec(r["sheet_amt"]), oper_date = r["oper_date"] == DBNull.Value ? (DateTime?)null : Convert.ToDateTime(r["oper_date"])
            };
        }

        /// <summary>调拨单的明细</summary>
        public DataTable GetAPSheetDetail(string sheetNo)
        {
            // ApproveAPSheet reads real_qty and item_price from this result, so renaming these
            // columns changes what the stock moves receive.
            return Query("SELECT d.sheet_no, d.item_no, i.item_name, d.real_qty, d.item_price, d.sub_amt FROM t_im_sheet_detail d " +
                "LEFT JOIN t_bd_item_info i ON i.item_no = d.item_no WHERE d.sheet_no = @sheet ORDER BY d.item_no", P("@sheet", sheetNo));
        }

        /// <summary>新增要货单（单号新取），返回单号</summary>
        public string InDYSheet(t_pm_sheet_master mod)
        {
            // The number is taken before the transaction starts and is written back into mod, so
            // the caller's object carries it even if the inserts that follow throw.
            mod.sheet_no = EVMETOR.ISHOP4.BLL.CommonBLL.GetSheetNo("DY", mod.branch_no);
            InTransaction((conn, trans) =>
            {
                // Details are inserted first because the header's sheet_amt is the total that
                // WriteDetails returns; the header never gets any other amount.
                decimal amt = WriteDetails(conn, trans, "t_pm_sheet_detail", "real_qnty", mod.sheet_no, mod.detail_list);
                // A new sheet starts unapproved (approve_flag '0') with order_status '0', and a
                // null d_branch_no, supcust_no or memo is stored as an empty string.
                Exec(conn, trans, "INSERT INTO t_pm_sheet_master (sheet_no, trans_no, branch_no, d_branch_no, supcust_no, oper_id, approve_flag, order_status, memo, sheet_amt, oper_date) " +
                    "VALUES (@sheet, 'DY', @branch, @dbranch, @sup, @oper, '0', '0', @memo, @amt, GETDATE())",
                    P("@sheet", mod.sheet_no), P("@branch", mod.branch_no), P("@dbranch", mod.d_branch_no ?? ""), P("@sup", mod.supcust_no ?? ""), P("@oper", mod.oper_id),
                    P("@memo", mod.memo ?? ""), P("@amt", amt));
            });
            return mod.sheet_no;
        }

        /// <summary>新增调拨单（单号新取），返回单号</summary>
        public string InAPSheet(t_im_sheet_master mod)
        {
            // This follows the same flow as InDYSheet with the AP prefix and the transfer tables;
            // the transfer header has no supplier column.
            mod.sheet_no = EVMETOR.ISHOP4.BLL.CommonBLL.GetSheetNo("AP", mod.branch_no);
            InTransaction((conn, trans) =>
            {
                // The transfer detail table names its quantity column real_qty while the
                // requisition table uses real_qnty, so the column is passed in.
                decimal amt = WriteDetails(conn, trans, "t_im_sheet_detail", "real_qty", mod.sheet_no, mod.detail_list);
                Exec(conn, trans, "INSERT INTO t_im_sheet_master (sheet_no, trans_no, branch_no, d_branch_no, oper_id, approve_flag, memo, sheet_amt, oper_date) " +
                    "VALUES (@sheet, 'AP', @branch, @dbranch, @oper, '0', @memo, @amt, GETDATE())",
                    P("@sheet", mod.sheet_no), P("@branch", mod.branch_no), P("@dbranch", mod.d_branch_no ?? ""), P("@oper", mod.oper_id), P("@memo", mod.memo ?? ""), P("@amt", amt));
            });
            return mod.sheet_no;
        }

        /// <summary>修改未审核的要货单（单据头与明细），返回修改的单据数</summary>
        public int UpDYSheet(t_pm_sheet_master mod)
        {
            // rows is captured by the lambda so the count from inside the transaction can be
            // returned.
            int rows = 0;
            InTransaction((conn, trans) =>
            {
                // The approve_flag condition makes this header update the gate: an approved or
                // missing sheet updates 0 rows and nothing else runs.
                rows = Exec(conn, trans, "UPDATE t_pm_sheet_master SET d_branch_no = @dbranch, supcust_no = @sup, memo = @memo WHERE sheet_no = @sheet AND trans_no = 'DY' AND ISNULL(approve_flag, '0') = '0'",
                    P("@dbranch", mod.d_branch_no ?? ""), P("@sup", mod.supcust_no ?? ""), P("@memo", mod.memo ?? ""), P("@sheet", mod.sheet_no));
                // A null detail_list means a header-only edit, and the old lines and sheet_amt
                // stay as they are. An empty list instead deletes every line and sets sheet_amt to
                // 0.
                if (rows == 0 || mod.detail_list == null) return;
                // The lines are replaced as a whole rather than matched one by one, and the amount
                // is then recomputed from the new lines.
                Exec(conn, trans, "DELETE FROM t_pm_sheet_detail WHERE sheet_no = @sheet", P("@sheet", mod.sheet_no));
                decimal amt = WriteDetails(conn, trans, "t_pm_sheet_detail", "real_qnty", mod.sheet_no, mod.detail_list);
                // This second update has no approval condition and depends on the gated update
                // earlier in the same callback having matched.
                Exec(conn, trans, "UPDATE t_pm_sheet_master SET sheet_amt = @amt WHERE sheet_no = @sheet", P("@amt", amt), P("@sheet", mod.sheet_no));
            });
            return rows;
        }

        /// <summary>修改未审核的调拨单（单据头与明细），返回修改的单据数</summary>
        public int UpAPSheet(t_im_sheet_master mod)
        {
            int rows = 0;
            InTransaction((conn, trans) =>
            {
                // This is the same gate as in UpDYSheet; only the destination store and the memo
                // can be changed in a transfer header.
                rows = Exec(conn, trans, "UPDATE t_im_sheet_master SET d_branch_no = @dbranch, memo = @memo WHERE sheet_no = @sheet AND trans_no = 'AP' AND ISNULL(approve_flag, '0') = '0'",
                    P("@dbranch", mod.d_branch_no ?? ""), P("@memo", mod.memo ?? ""), P("@sheet", mod.sheet_no));
                if (rows == 0 || mod.detail_list == null) return;
                // A null list keeps the old lines and amount. Otherwise the lines are deleted and
                // rewritten, and sheet_amt is reset to their new total.
                Exec(conn, trans, "DELETE FROM t_im_sheet_detail WHERE sheet_no = @sheet", P("@sheet", mod.sheet_no));
                decimal amt = WriteDetails(conn, trans, "t_im_sheet_detail", "real_qty", mod.sheet_no, mod.detail_list);
                Exec(conn, trans, "UPDATE t_im_sheet_master SET sheet_amt = @amt WHERE sheet_no = @sheet", P("@amt", amt), P("@sheet", mod.sheet_no));
            });
            return rows;
        }

        /// <summary>
        /// Inserts one row per detail line and returns the sheet total. table and qtyColumn are
        /// placed directly into the SQL text, and the callers in this class pass only the fixed
        /// pairs t_pm_sheet_detail/real_qnty and t_im_sheet_detail/real_qty.
        /// </summary>
        private static decimal WriteDetails(SqlConnection conn, SqlTransaction trans, string table, string qtyColumn, string sheetNo, List<t_sheet_detail> details)
        {
            decimal total = 0m;
            // A null list writes nothing and returns 0.
            foreach (t_sheet_detail d in details ?? new List<t_sheet_detail>())
            {
                total += d.real_qty * d.item_price;
                Exec(conn, trans, "INSERT INTO " + table + " (sheet_no, item_no, " + qtyColumn + ", item_price, sub_amt) VALUES (@sheet, @item, @qty, @price, @amt)",
                    P("@sheet", sheetNo), P("@item", d.item_no), P("@qty", d.real_qty), P("@price", d.item_price), P("@amt", d.real_qty * d.item_price));
            }
            return total;
        }

        /// <summary>审核要货单（只改状态，不动库存），返回审核的单据数</summary>
        public int ApproveDYSheet(string sheetNo, string operId)
        {
            // Only the flag, the approver and the date change here, with no stock movement. A
            // second call finds approve_flag '1' and returns 0.
            return Exec("UPDATE t_pm_sheet_master SET approve_flag = '1', confirm_man = @oper, approve_date = GETDATE() WHERE sheet_no = @sheet AND trans_no = 'DY' AND ISNULL(approve_flag, '0') = '0'",
                P("@oper", operId), P("@sheet", sheetNo));
        }

        /// <summary>审核调拨单：调出门店减、调入门店加库存，返回审核的单据数（已审或不存在时为0）</summary>
        public int ApproveAPSheet(string sheetNo, string operId)
        {
            // The unapproved check happens here, before the transaction; the update inside the
            // transaction does not repeat it.
            DataTable master = Query("SELECT branch_no, d_branch_no FROM t_im_sheet_master WHERE sheet_no = @sheet AND trans_no = 'AP' AND ISNULL(approve_flag, '0') = '0'", P("@sheet", sheetNo));
            // For an approved, missing or non-AP sheet, nothing moves and 0 is returned.
            if (master.Rows.Count == 0) return 0;
            // branch_no is the sending store and d_branch_no the receiving store.
            string outBranch = Str(master.Rows[0]["branch_no"]), inBranch = Str(master.Rows[0]["d_branch_no"]);
            // The details are read outside the transaction through GetAPSheetDetail, so their
            // column names come from that query.
            DataTable details = GetAPSheetDetail(sheetNo);
            InTransaction((conn, trans) =>
            {
                foreach (DataRow row in details.Rows)
                {
                    // For each line, the same quantity leaves one store and enters the other. With
                    // real_qty 5, MoveStock receives -5 for the sending store and 5 for the
                    // receiving store, both at the line's item_price and tagged with the sheet
                    // number and "AP".
                    MoveStock(conn, trans, outBranch, Str(row["item_no"]), -Dec(row["real_qty"]), Dec(row["item_price"]), sheetNo, "AP");
                    MoveStock(conn, trans, inBranch, Str(row["item_no"]), Dec(row["real_qty"]), Dec(row["item_price"]), sheetNo, "AP");
                }
                // The flag is set after every line has been moved, inside the same callback.
                Exec(conn, trans, "UPDATE t_im_sheet_master SET approve_flag = '1', confirm_man = @oper, approve_date = GETDATE() WHERE sheet_no = @sheet", P("@oper", operId), P("@sheet", sheetNo));
            });
            // 1 is returned once the callback completes; the count from the final update is not
            // checked.
            return 1;
        }

        /// <summary>删除未审核的要货单，返回删除的单据数</summary>
        public int DelDYSheet(string sheetNo)
        {
            int rows = 0;
            InTransaction((conn, trans) =>
            {
                // The header delete carries the unapproved condition, and the lines are deleted
                // only when it matched, so an approved sheet keeps its lines.
                rows = Exec(conn, trans, "DELETE FROM t_pm_sheet_master WHERE sheet_no = @sheet AND trans_no = 'DY' AND ISNULL(approve_flag, '0') = '0'", P("@sheet", sheetNo));
                if (rows > 0) Exec(conn, trans, "DELETE FROM t_pm_sheet_detail WHERE sheet_no = @sheet", P("@sheet", sheetNo));
            });
            return rows;
        }

        /// <summary>删除未审核的调拨单，返回删除的单据数</summary>
        public int DelAPSheet(string sheetNo)
        {
            int rows = 0;
            InTransaction((conn, trans) =>
            {
                // Same rule as DelDYSheet: the transfer lines are removed only if an unapproved AP
                // header was deleted.
                rows = Exec(conn, trans, "DELETE FROM t_im_sheet_master WHERE sheet_no = @sheet AND trans_no = 'AP' AND ISNULL(approve_flag, '0') = '0'", P("@sheet", sheetNo));
                if (rows > 0) Exec(conn, trans, "DELETE FROM t_im_sheet_detail WHERE sheet_no = @sheet", P("@sheet", sheetNo));
            });
            return rows;
        }

        /// <summary>要货单的打印内容：单据头（master）与明细（details）的JSON，单据不存在时为空串</summary>
        public string GetDYPrintInfo(string sheetNo)
        {
            // The header lookup decides whether the sheet exists; the details are not queried for
            // a missing sheet.
            t_pm_sheet_master master = GetDYSheetMaster(sheetNo);
            if (master == null) return string.Empty;
            // The anonymous object gives the JSON property names master and details, and Json.NET
            // writes the DataTable as an array of row objects keyed by column name.
            return JsonConvert.SerializeObject(new { master, details = GetDYSheetDetail(sheetNo) });
        }

        #endregion

        #region 会员寄存单

        /// <summary>保存会员寄存单（未审核）：单据头与明细</summary>
        public bool InFillTendInfo(t_rm_tend_vip_conver_master mod, List<t_rm_tend_vip_conver_detail> detailList)
        {
            // The caller supplies sheet_no and sheet_amt. Unlike in UpFillTendInfo, the stored
            // amount is taken from mod rather than summed from the lines.
            InTransaction((conn, trans) =>
            {
                Exec(conn, trans, "INSERT INTO t_rm_tend_vip_conver_master (sheet_no, card_id, oper_id, branch_no, sale_man_id, sheet_amt, memo, approve_flag, oper_date) " +
                    "VALUES (@sheet, @card, @oper, @branch, @sale, @amt, @memo, '0', GETDATE())",
                    P("@sheet", mod.sheet_no), P("@card", mod.card_id), P("@oper", mod.oper_id), P("@branch", mod.branch_no), P("@sale", mod.sale_man_id ?? ""), P("@amt", mod.sheet_amt), P("@memo", mod.memo ?? ""));
                // The lines are written with the same connection and transaction as the header.
                WriteTendDetails(conn, trans, mod.sheet_no, detailList);
            });
            // true is returned once InTransaction returns; this method has no path that returns
            // false.
            return true;
        }

        /// <summary>修改未审核的会员寄存单：单据头与明细重写；已审核或不存在时为false</summary>
        public bool UpFillTendInfo(t_rm_tend_vip_conver_master mod, List<t_rm_tend_vip_conver_detail> detailList)
        {
            bool ok = false;
            InTransaction((conn, trans) =>
            {
                // sheet_amt is recomputed as the sum of num1 over the new lines: lines with num1
                // 30 and 20 give 50, and a null list gives 0.
                decimal amt = 0m;
                foreach (var d in detailList ?? new List<t_rm_tend_vip_conver_detail>()) amt += d.num1;
                // The header update with the unapproved condition is the gate. If it changes no
                // row, the lambda returns before the lines are touched and ok stays false.
                if (Exec(conn, trans, "UPDATE t_rm_tend_vip_conver_master SET sale_man_id = @sale, sheet_amt = @amt, memo = @memo WHERE sheet_no = @sheet AND ISNULL(approve_flag, '0') = '0'",
                    P("@sale", mod.sale_man_id ?? ""), P("@amt", amt), P("@memo", mod.memo ?? ""), P("@sheet", mod.sheet_no)) == 0) return;
                // The old lines are removed and the new list is written in full.
                Exec(conn, trans, "DELETE FROM t_rm_tend_vip_conver_detail WHERE sheet_no = @sheet", P("@sheet", mod.sheet_no));
                WriteTendDetails(conn, trans, mod.sheet_no, detailList);
                ok = true;
            });
            return ok;
        }

        private static void WriteTendDetails(SqlConnection conn, SqlTransaction trans, string sheetNo, List<t_rm_tend_vip_conver_detail> detailList)
        {
            // A null list writes no lines.
            foreach (var d in detailList ?? new List<t_rm_tend_vip_conver_detail>())
            {
                // num1 is stored as the line amount, which is the value that UpFillTendInfo sums
                // and AppTendSheet adds to tend_amt.
                Exec(conn, trans, "INSERT INTO t_rm_tend_vip_conver_detail (sheet_no, item_no, real_qty, old_qty, num1, old_amt, sale_price) VALUES (@sheet, @item, @qty, @oqty, @amt, @oamt, @price)",
                    P("@sheet", sheetNo), P("@item", d.item_no), P("@qty", d.real_qty), P("@oqty", d.old_qty), P("@amt", d.num1), P("@oamt", d.old_amt), P("@price", d.sale_price));
            }
        }

        /// <summary>审核会员寄存单：每行的数量与金额记入会员的寄存商品；已审核或不存在时为false</summary>
        public bool AppTendSheet(string sheetNo, string confirmMan)
        {
            bool ok = false;
            InTransaction((conn, trans) =>
            {
                // Reading card_id under the unapproved condition checks both that the sheet exists
                // and its state; a null result ends the callback with ok still false.
                object card = Scalar(conn, trans, "SELECT card_id FROM t_rm_tend_vip_conver_master WHERE sheet_no = @sheet AND ISNULL(approve_flag, '0') = '0'", P("@sheet", sheetNo));
                if (card == null) return;
                // branch_no is used only when a stored-item row has to be created.
                object branch = Scalar(conn, trans, "SELECT branch_no FROM t_rm_tend_vip_conver_master WHERE sheet_no = @sheet", P("@sheet", sheetNo));
                var details = new DataTable();
                // The command is bound to conn and trans so that the lines are read inside the
                // same transaction as the updates that follow.
                using (var cmd = new SqlCommand("SELECT item_no, real_qty, num1 FROM t_rm_tend_vip_conver_detail WHERE sheet_no = @sheet", conn, trans))
                {
                    cmd.Parameters.Add(P("@sheet", sheetNo));
                    details.Load(cmd.ExecuteReader());
                }
                foreach (DataRow row in details.Rows)
                {
                    // Each line is an upsert: this UPDATE adds to an existing row for the card and
                    // item, treating null totals as 0. For example, item_qty 3 and tend_amt 30
                    // plus a line of 2 and 20 become 5 and 50.
                    if (Exec(conn, trans, "UPDATE t_rm_tend_vip_info SET item_qty = ISNULL(item_qty, 0) + @qty, tend_amt = ISNULL(tend_amt, 0) + @amt, oper_date = GETDATE() WHERE card_id = @card AND item_no = @item",
                        P("@qty", Dec(row["real_qty"])), P("@amt", Dec(row["num1"])), P("@card", card), P("@item", Str(row["item_no"]))) == 0)
                    {
                        // When no row exists yet for this card and item, a new one starts at the
                        // line's quantity and amount, with the sheet's branch.
                        Exec(conn, trans, "INSERT INTO t_rm_tend_vip_info (card_id, item_no, item_qty, tend_amt, branch_no, oper_date) VALUES (@card, @item, @qty, @amt, @branch, GETDATE())",
                            P("@card", card), P("@item", Str(row["item_no"])), P("@qty", Dec(row["real_qty"])), P("@amt", Dec(row["num1"])), P("@branch", Str(branch)));
                    }
                }
                // The sheet is marked approved after all lines, so a later call finds approve_flag
                // '1' and returns false without adding the amounts again.
                Exec(conn, trans, "UPDATE t_rm_tend_vip_conver_master SET approve_flag = '1', confirm_man = @oper, approve_date = GETDATE() WHERE sheet_no = @sheet", P("@oper", confirmMan), P("@sheet", sheetNo));
                ok = true;
            });
            return ok;
        }

        /// <summary>会员寄存的商品（按卡号或卡面号）</summary>
        public DataTable GetTendVipInfoList(string card_id, string card_no)
        {
            // Rows match by card_id, or by card_no when card_no is not empty; the @no <> '' guard
            // keeps an empty card_no from matching members whose card_no is empty. The inner join
            // with t_rm_vip_info drops stored items whose card is not in the member table.
            return Query("SELECT t.card_id, t.item_no, i.item_name, t.item_qty, t.tend_amt, t.branch_no, t.oper_date FROM t_rm_tend_vip_info t " +
                "JOIN t_rm_vip_info v ON v.card_id = t.card_id LEFT JOIN t_bd_item_info i ON i.item_no = t.item_no " +
                "WHERE (v.card_id = @card OR (@no <> '' AND v.card_no = @no)) ORDER BY t.item_no", P("@card", card_id ?? ""), P("@no", card_no ?? ""));
        }

        /// <summary>会员寄存的商品中按编码或名称查找</summary>
        public DataTable GetTendVipInfoListOfSearch(string card_id, string condition)
        {
            // An empty condition returns all of the card's items; otherwise a row matches by exact
            // item number or by a name that contains the text.
            return Query("SELECT t.card_id, t.item_no, i.item_name, t.item_qty, t.tend_amt, t.branch_no, t.oper_date FROM t_rm_tend_vip_info t " +
                "LEFT JOIN t_bd_item_info i ON i.item_no = t.item_no WHERE t.card_id = @card AND (@key = '' OR t.item_no = @key OR i.item_name LIKE '%' + @key + '%') ORDER BY t.item_no",
                P("@card", card_id ?? ""), P("@key", condition ?? ""));
        }

        #endregion

        #region 畅销商品与资料变动

        /// <summary>门店近days天销售金额前topN的商品</summary>
        public DataTable GetCXItem(string branchNo, int days, int topN)
        {
            // The query returns every item sold since the cut-off, ordered by amount descending,
            // and the loop that follows trims rows from the end until topN remain. The cut-off is
            // midnight days days before today, so days = 7 covers today and the seven days before
            // it. A negative topN keeps every row, and 0 removes all of them.
            DataTable dt = Query("SELECT s.item_no, i.item_name, SUM(s.sale_qnty) AS sale_qnty, SUM(s.sale_money) AS sale_money FROM t_rm_saleflow s " +
                "LEFT JOIN t_bd_item_info i ON i.item_no = s.item_no WHERE s.branch_no = @branch AND s.oper_date >= @from GROUP BY s.item_no, i.item_name ORDER BY SUM(s.sale_money) DESC",
                P("@branch", branchNo), P("@from", DateTime.Today.AddDays(-days)));
            while (dt.Rows.Count > topN && topN >= 0) dt.Rows.RemoveAt(dt.Rows.Count - 1);
            dt.TableName = "CXItem";
            return dt;
        }

        /// <summary>各门店近30天销售金额前20的商品</summary>
        public DataTable GetGoodSaleItems()
        {
            // ROW_NUMBER restarts for each store and gives distinct ranks even when amounts are
            // equal, so each store contributes at most 20 rows. The window starts at midnight 30
            // days before today.
            DataTable dt = Query("SELECT * FROM (SELECT s.branch_no, s.item_no, SUM(s.sale_money) AS sale_money, " +
                "ROW_NUMBER() OVER (PARTITION BY s.branch_no ORDER BY SUM(s.sale_money) DESC) AS rn FROM t_rm_saleflow s WHERE s.oper_date >= @from GROUP BY s.branch_no, s.item_no) x " +
                "WHERE x.rn <= 20 ORDER BY x.branch_no, x.rn", P("@from", DateTime.Today.AddDays(-30)));
            dt.TableName = "GoodSaleItems";
            return dt;
        }

        /// <summary>
        /// 表tableName（须有branch_no与oper_date两列）在min之后是否有本门店或总部（branch_no为空）的新记录
        /// </summary>
        private static bool ChangedSince(string tableName, DateTime min, string branchNo)
        {
            // tableName is later concatenated into the SQL, so this first asks information_schema
            // whether a table of that name (compared case-insensitively) has both branch_no and
            // oper_date; the count must be exactly 2.
            int cols = Convert.ToInt32(Scalar("SELECT COUNT(*) FROM information_schema.columns WHERE LOWER(table_name) = LOWER(@t) AND LOWER(column_name) IN ('branch_no', 'oper_date')", P("@t", tableName ?? "")));
            if (cols != 2)
            {
                // Any other count, including 0 for an unknown table, throws instead of running the
                // query.
                throw new ArgumentException("表[" + tableName + "]不能用于检查变动！", "tableName");
            }
            // A row counts as a change when its oper_date is strictly after min and it belongs to
            // this store or has a null or empty branch_no (head office).
            return Convert.ToInt32(Scalar("SELECT COUNT(*) FROM " + tableName + " WHERE oper_date > @min AND (branch_no = @branch OR ISNULL(branch_no, '') = '')",
                P("@min", min), P("@branch", branchNo ?? ""))) > 0;
        }

        /// <summary>调价表在min之后是否有变动</summary>
        public bool CheckPrice(string tableName, DateTime min, string branchNo)
        {
            // This runs the same check as CheckPromotionProject; the caller's table name decides
            // which data is tested.
            return ChangedSince(tableName, min, branchNo);
        }

        /// <summary>促销方案表在min之后是否有变动</summary>
        public bool CheckPromotionProject(string tableName, DateTime min, string branchNo)
        {
            return ChangedSince(tableName, min, branchNo);
        }

        /// <summary>商品资料在时间oldTS之后是否有修改（oldTS不是时间时视为有修改）</summary>
        public bool CheckItemInfo(string oldTS)
        {
            DateTime ts;
            // An oldTS that does not parse as a time yields true, so the caller treats the item
            // data as changed.
            if (!DateTime.TryParse(oldTS, out ts)) return true;
            // The comparison is strictly greater than ts, so a row modified exactly at ts is not
            // counted.
            return Convert.ToInt32(Scalar("SELECT COUNT(*) FROM t_bd_item_info WHERE modify_date > @ts", P("@ts", ts))) > 0;
        }

        /// <summary>会员的专属营业员（cardIds为逗号分隔的卡号），只取此门店或不限门店的营业员</summary>
        public DataTable GetSaleManByCardIds(string cardIds, string branchNo)
        {
            // @branch is added first, and the card parameters go into the same list.
            var ps = new List<SqlParameter> { P("@branch", branchNo ?? "") };
            // InList receives cardIds, a name prefix and ps; the text it returns is placed inside
            // IN (...), and ps supplies the parameters.
            string list = InList(cardIds, "card", ps);
            // An empty list would produce "IN ()", which is not valid SQL, so '' is used instead.
            if (list.Length == 0) list = "''";
            // Only salesmen whose sale_status is null or '0' are returned. An empty branchNo skips
            // the store filter, and a salesman with no store matches any store.
            return Query("SELECT v.card_id, v.saleman_id AS sale_id, s.sale_name FROM t_rm_vip_info v JOIN t_rm_saleman s ON s.sale_id = v.saleman_id " +
                "WHERE v.card_id IN (" + list + ") AND ISNULL(s.sale_status, '0') = '0' AND (@branch = '' OR ISNULL(s.branch_no, '') = '' OR s.branch_no = @branch) ORDER BY v.card_id", ps.ToArray());
        }

        #endregion

        #region 微信订单（W单）

        /// <summary>
        /// The three W-order queries share this column list with the alias m, so their results have
        /// the same header columns.
        /// </summary>
        private const string WOrderColumns = "m.sheet_no, m.branch_no, m.card_id, m.order_state, m.flow_id, m.order_amt, m.print_flag, m.source_id, m.ret_status, " +
            "m.deliver_company, m.deliver_no, m.deliver_name, m.deliver_tel, m.deliver_state, m.modify_oper, m.modify_date, m.memo, m.oper_date";

        /// <summary>门店的未处理微信订单（strwhere不为空时按单号或会员卡号）</summary>
        public DataTable GetWOrderByWhere(string branchNo, string strwhere)
        {
            // Only pending orders are listed (order_state null or '0'); an empty strwhere lists
            // every pending order of the store.
            DataTable dt = Query("SELECT " + WOrderColumns + " FROM t_rm_worder_master m WHERE m.branch_no = @branch AND ISNULL(m.order_state, '0') = '0' " +
                "AND (@key = '' OR m.sheet_no = @key OR m.card_id = @key) ORDER BY m.oper_date", P("@branch", branchNo), P("@key", strwhere ?? ""));
            dt.TableName = "WOrder";
            return dt;
        }

        /// <summary>门店的微信订单（branchNo为空时取currentBranchNo；strwhere不为空时按单号或会员卡号）</summary>
        public DataTable GetWOrderNewByWhere(string currentBranchNo, string branchNo, string strwhere)
        {
            // Unlike GetWOrderByWhere, this has no state filter and lists the newest orders first.
            DataTable dt = Query("SELECT " + WOrderColumns + " FROM t_rm_worder_master m WHERE m.branch_no = @branch " +
                "AND (@key = '' OR m.sheet_no = @key OR m.card_id = @key) ORDER BY m.oper_date DESC",
                P("@branch", string.IsNullOrEmpty(branchNo) ? currentBranchNo : branchNo), P("@key", strwhere ?? ""));
            dt.TableName = "WOrder";
            return dt;
        }

        /// <summary>POS接收的微信订单（单据头与明细两表）</summary>
        public DataTable GetPosWOrder(string sheet_no, string branchNo)
        {
            // The inner join returns one row per detail line with the header columns repeated, so
            // an order without lines returns no rows, and DadaOrderSend treats that as not found.
            // The branch must match as well.
            DataTable dt = Query("SELECT " + WOrderColumns + ", d.item_no, d.item_qty, d.item_price FROM t_rm_worder_master m JOIN t_rm_worder_detail d ON d.sheet_no = m.sheet_no " +
                "WHERE m.sheet_no = @sheet AND m.branch_no = @branch ORDER BY d.item_no", P("@sheet", sheet_no), P("@branch", branchNo));
            dt.TableName = "PosWOrder";
            return dt;
        }

        /// <summary>微信订单的明细</summary>
        public DataTable GetWOrderNewDetail(string sheet_no)
        {
            // sub_amt is computed in the query as item_qty * item_price.
            DataTable dt = Query("SELECT d.sheet_no, d.item_no, i.item_name, d.item_qty, d.item_price, d.item_qty * d.item_price AS sub_amt, d.memo FROM t_rm_worder_detail d " +
                "LEFT JOIN t_bd_item_info i ON i.item_no = d.item_no WHERE d.sheet_no = @sheet ORDER BY d.item_no", P("@sheet", sheet_no));
            dt.TableName = "WOrderDetail";
            return dt;
        }

        /// <summary>微信订单的付款明细</summary>
        public DataTable GetWOrderPayList(string orderno)
        {
            return Query("SELECT sheet_no, pay_way, pay_amt FROM t_rm_worder_pay WHERE sheet_no = @sheet ORDER BY pay_way", P("@sheet", orderno));
        }

        /// <summary>微信订单记为已处理（状态1）</summary>
        public bool DealWOrder(string sheet_no)
        {
            // Only a pending order moves to '1', so a second call, or a call for an order already
            // handled, returns false.
            return Exec("UPDATE t_rm_worder_master SET order_state = '1', modify_date = GETDATE() WHERE sheet_no = @sheet AND ISNULL(order_state, '0') = '0'", P("@sheet", sheet_no)) > 0;
        }

        /// <summary>门店未处理的微信订单数</summary>
        public int CheckNewWOrder(string branchNo)
        {
            // This uses the same pending rule as GetWOrderByWhere, so the count matches the rows
            // that method lists.
            return Convert.ToInt32(Scalar("SELECT COUNT(*) FROM t_rm_worder_master WHERE branch_no = @branch AND ISNULL(order_state, '0') = '0'", P("@branch", branchNo)));
        }

        /// <summary>门店未处理的微信订单数（字符串）</summary>
        public string CheckNewWOrderNew(string branchNo)
        {
            return CheckNewWOrder(branchNo).ToString();
        }

        /// <summary>微信订单记下POS的来源单号；isWRD（退货单）时状态为R，否则为1</summary>
        public bool UpdateWorderState(string sheet_no, string source_id, bool isWRD)
        {
            // There is no state condition here, so any current state is overwritten; a return uses
            // R.
            return Exec("UPDATE t_rm_worder_master SET order_state = @state, source_id = @src, modify_date = GETDATE() WHERE sheet_no = @sheet",
                P("@state", isWRD ? "R" : "1"), P("@src", source_id ?? ""), P("@sheet", sheet_no)) > 0;
        }

        /// <summary>改微信订单状态为strType，记下POS流水号与操作员</summary>
        public bool UpdateWOrderNewState(string strType, string sheet_no, string curFlowID, string modify_oper)
        {
            // strType is written as given, with no check against the current state.
            return Exec("UPDATE t_rm_worder_master SET order_state = @state, flow_id = @flow, modify_oper = @oper, modify_date = GETDATE() WHERE sheet_no = @sheet",
                P("@state", strType), P("@flow", curFlowID ?? ""), P("@oper", modify_oper ?? ""), P("@sheet", sheet_no)) > 0;
        }

        /// <summary>微信订单的状态（不存在时为空串）</summary>
        public string checkWOrderNewState(string sheet_no)
        {
            return Str(Scalar("SELECT order_state FROM t_rm_worder_master WHERE sheet_no = @sheet", P("@sheet", sheet_no)));
        }

        /// <summary>在线订单（微信商城）的状态（不存在时为空串）</summary>
        public string checkCHOrderNewState(string sheet_no)
        {
            return Str(Scalar("SELECT order_state FROM t_rm_chorder_master WHERE sheet_no = @sheet", P("@sheet", sheet_no)));
        }

        /// <summary>微信订单的退货状态：Data为ret_status；订单不存在时失败</summary>
        public ExecuteResult<string> checkOrderRetStatus(string sheet_no)
        {
            // The row is read rather than a scalar, so a missing order can be told apart from one
            // whose ret_status is null.
            DataTable dt = Query("SELECT ret_status FROM t_rm_worder_master WHERE sheet_no = @sheet", P("@sheet", sheet_no));
            if (dt.Rows.Count == 0)
            {
                return new ExecuteResult<string> { Success = false, Data = string.Empty, Message = "订单[" + sheet_no + "]不存在！" };
            }
            return new ExecuteResult<string> { Success = true, Data = Str(dt.Rows[0]["ret_status"]) };
        }

        /// <summary>订单在POS上的流水号（微信订单，没有时取在线订单的；都没有时为空串）</summary>
        public string getFlowNo(string orderno)
        {
            // The W-order table is tried first, and the in-line order table only when the W-order
            // flow id comes back empty.
            string flow = Str(Scalar("SELECT flow_id FROM t_rm_worder_master WHERE sheet_no = @sheet", P("@sheet", orderno)));
            return flow.Length > 0 ? flow : Str(Scalar("SELECT flow_id FROM t_rm_chorder_master WHERE sheet_no = @sheet", P("@sheet", orderno)));
        }

        /// <summary>微信订单记为已打印</summary>
        public bool SetWOrderPrint(string orderno)
        {
            // false means no W-order row has this number.
            return Exec("UPDATE t_rm_worder_master SET print_flag = '1' WHERE sheet_no = @sheet", P("@sheet", orderno)) > 0;
        }

        /// <summary>在线订单记为已打印</summary>
        public bool SetCHOrderPrint(string orderno)
        {
            // false means no in-line order row has this number.
            return Exec("UPDATE t_rm_chorder_master SET print_flag = '1' WHERE sheet_no = @sheet", P("@sheet", orderno)) > 0;
        }

        /// <summary>记下订单的物流信息</summary>
        public bool UpdateOrderDeliver(UpdateOrderDeliverDTO orderDeliver)
        {
            // Only the W-order table is updated, and null delivery fields are stored as empty
            // strings.
            return Exec("UPDATE t_rm_worder_master SET deliver_company = @company, deliver_no = @no, deliver_name = @name, deliver_tel = @tel, modify_date = GETDATE() WHERE sheet_no = @sheet",
                P("@company", orderDeliver.deliver_company ?? ""), P("@no", orderDeliver.deliver_no ?? ""), P("@name", orderDeliver.deliver_name ?? ""),
                P("@tel", orderDeliver.deliver_tel ?? ""), P("@sheet", orderDeliver.sheet_no)) > 0;
        }

        /// <summary>
        /// 把订单（单据头与明细）以JSON发往配送平台（设置DadaOrderSendUrl）；平台应答成功（HTTP 2xx）后订单的配送状态记为1。
        /// 未设置地址或订单不存在时为false
        /// </summary>
        public bool DadaOrderSend(DadaOrderSendDTO orderSend)
        {
            // Both the address and the order must exist. The order is loaded through GetPosWOrder,
            // so an order with no lines, or one that belongs to another store, counts as missing.
            string url = ConfigurationManager.AppSettings["DadaOrderSendUrl"];
            DataTable order = GetPosWOrder(orderSend.sheet_no, orderSend.branch_no);
            if (string.IsNullOrEmpty(url) || order.Rows.Count == 0) return false;
            // The body is the UTF-8 JSON of sheet_no, branch_no, oper_id and the order rows, with
            // header and lines joined.
            byte[] body = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(new { orderSend.sheet_no, orderSend.branch_no, orderSend.oper_id, order }));
            var request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = "POST";
            request.ContentType = "application/json";
            // ContentLength is the byte count, not the character count; a typical Chinese
            // character in the JSON takes three bytes in UTF-8.
            request.ContentLength = body.Length;
            using (Stream s = request.GetRequestStream()) s.Write(body, 0, body.Length);
            // HttpWebRequest.GetResponse throws WebException for error statuses such as 4xx and
            // 5xx, so those leave the method as exceptions. The check that follows returns false
            // for any other response of 300 or above.
            using (var response = (HttpWebResponse)request.GetResponse())
            {
                if ((int)response.StatusCode >= 300) return false;
            }
            // This runs only after a 2xx answer, and the result reports whether the order row was
            // updated.
            return Exec("UPDATE t_rm_worder_master SET deliver_state = '1', modify_oper = @oper, modify_date = GETDATE() WHERE sheet_no = @sheet",
                P("@oper", orderSend.oper_id ?? ""), P("@sheet", orderSend.sheet_no)) > 0;
        }

        #endregion

        #region 扫码购订单（S单）与礼品订单

        /// <summary>门店的扫码购订单：SOrder（单据头）与SOrderDetail（明细）；isLoadAll为false时只取未处理的</summary>
        public DataSet GetSOrderByWhere(string branchNo, string strwhere, bool isLoadAll)
        {
            var ds = new DataSet();
            // @all = 1 disables the state filter, and an empty strwhere disables the order-number
            // filter.
            DataTable master = Query("SELECT order_no, branch_no, shopid, openid, tot_amt, order_state, oper_id, oper_date FROM t_rm_sorder_master " +
                "WHERE branch_no = @branch AND (@all = 1 OR ISNULL(order_state, '0') = '0') AND (@key = '' OR order_no = @key) ORDER BY oper_date",
                P("@branch", branchNo), P("@all", isLoadAll ? 1 : 0), P("@key", strwhere ?? ""));
            master.TableName = "SOrder";
            // The detail query repeats the master's filters through a join instead of using the
            // master rows, so the two tables cover the same orders as long as nothing changes
            // between the two queries.
            DataTable detail = Query("SELECT d.order_no, d.item_no, i.item_name, d.qty, d.price FROM t_rm_sorder_detail d JOIN t_rm_sorder_master m ON m.order_no = d.order_no " +
                "LEFT JOIN t_bd_item_info i ON i.item_no = d.item_no WHERE m.branch_no = @branch AND (@all = 1 OR ISNULL(m.order_state, '0') = '0') AND (@key = '' OR m.order_no = @key) ORDER BY d.order_no",
                P("@branch", branchNo), P("@all", isLoadAll ? 1 : 0), P("@key", strwhere ?? ""));
            detail.TableName = "SOrderDetail";
            // Callers look up the tables by the names SOrder and SOrderDetail.
            ds.Tables.Add(master);
            ds.Tables.Add(detail);
            return ds;
        }

        /// <summary>扫码购订单核销（状态1，记操作员）；dt为订单的shopid、openid、tot_amt；订单不存在或已处理时为false</summary>
        public bool DealSOrder(string orderNo, string operId, out DataTable dt)
        {
            // dt is filled before the update and whatever its outcome, so it holds the order's
            // data even when false is returned; it is empty when the order does not exist.
            dt = Query("SELECT order_no, shopid, openid, tot_amt FROM t_rm_sorder_master WHERE order_no = @order", P("@order", orderNo));
            // Only a pending order is changed, and true is returned only when one row moved to
            // '1'.
            return Exec("UPDATE t_rm_sorder_master SET order_state = '1', oper_id = @oper WHERE order_no = @order AND ISNULL(order_state, '0') = '0'",
                P("@oper", operId), P("@order", orderNo)) > 0;
        }

        /// <summary>门店的礼品订单（strwhere不为空时按单号或会员卡号）</summary>
        public DataTable GetGiftOrderMasterByWhere(string branchNo, string strwhere)
        {
            // A non-empty strwhere matches either the sheet number or the card id, and the newest
            // orders come first.
            DataTable dt = Query("SELECT sheet_no, branch_no, card_id, order_state, acc_num, oper_date FROM t_rm_giftorder_master WHERE branch_no = @branch " +
                "AND (@key = '' OR sheet_no = @key OR card_id = @key) ORDER BY oper_date DESC", P("@branch", branchNo), P("@key", strwhere ?? ""));
            dt.TableName = "GiftOrder";
            return dt;
        }

        /// <summary>门店礼品订单的明细（strwhere不为空时只取此单号）</summary>
        public DataTable GetGiftOrderDetailByWhere(string branchNo, string strwhere)
        {
            // Unlike the header query, strwhere matches only sheet_no here, so a search by card id
            // returns headers but no detail lines.
            DataTable dt = Query("SELECT d.sheet_no, d.item_no, i.item_name, d.qty, d.acc_num FROM t_rm_giftorder_detail d JOIN t_rm_giftorder_master m ON m.sheet_no = d.sheet_no " +
                "LEFT JOIN t_bd_item_info i ON i.item_no = d.item_no WHERE m.branch_no = @branch AND (@key = '' OR d.sheet_no = @key) ORDER BY d.sheet_no, d.item_no",
                P("@branch", branchNo), P("@key", strwhere ?? ""));
            dt.TableName = "GiftOrderDetail";
            return dt;
        }

        /// <summary>门店未处理的礼品订单数</summary>
        public int CheckNewGiftOrder(string branchNo)
        {
            // This uses the same pending rule, null or '0', as the W-order count.
            return Convert.ToInt32(Scalar("SELECT COUNT(*) FROM t_rm_giftorder_master WHERE branch_no = @branch AND ISNULL(order_state, '0') = '0'", P("@branch", branchNo)));
        }

        #endregion
    }
}
