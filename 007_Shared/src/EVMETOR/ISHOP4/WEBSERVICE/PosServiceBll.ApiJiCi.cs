/*
 * Provides the JiCi sheet operations used by the Web API. These read transferable sheets and
 * package details, move remaining counts and amounts from one card's sheet to another, query
 * consumption flows, and save several sheets in one call. A transfer first validates every source
 * sheet and then, inside one InTransaction call, zeroes each source, records a "T" flow for it and
 * inserts an approved sheet for its target. The package queries share one SELECT and FROM text, so
 * the transfer view and the used-amount view return the same base columns.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using JalviNo.CalteNo.Application.Core;

namespace EVMETOR.ISHOP4.WEBSERVICE
{
    /// <summary>
    /// Web API（POSController）才用到的计次卡业务：转让、套卡明细、消费查询、批量办卡
    /// </summary>
    public partial class PosServiceBll
    {
        /// <summary>会员卡上可转让（已审核、有剩余次数、未过期）的办卡单</summary>
        public DataTable GetJiCiForTransfer(string branchNo, string cardId)
        {
            // Passes true as the third argument; the table returned is whatever GetJiCiForExchange
            // yields for that flag.
            return GetJiCiForExchange(branchNo, cardId, true);
        }

        /// <summary>
        /// 计次转让：办卡单flowRet.sheet_no的剩余次数与金额转为stored.card_id的新办卡单（同一疗程，已审核）
        /// </summary>
        public bool JiCiTransfer(string storeNo, string flowNo, t_rm_vip_stored_saleflow flowRet, t_rm_vip_stored stored)
        {
            // Wraps the single flow and target into one-element lists, so a single transfer
            // follows the same validation and write path as a package transfer.
            return JiCiPackageTransfer(storeNo, flowNo, new List<t_rm_vip_stored_saleflow> { flowRet }, new List<t_rm_vip_stored> { stored });
        }

        /// <summary>
        /// 计次转让（多张）：flowRets[i]的办卡单转给stored[i]的会员卡；任一张不可转让时全部不转
        /// </summary>
        public bool JiCiPackageTransfer(string storeNo, string flowNo, List<t_rm_vip_stored_saleflow> flowRets, List<t_rm_vip_stored> stored)
        {
            // flowRets[i] is paired with stored[i], so null, empty or unequal lists are rejected
            // before anything is read.
            if (flowRets == null || stored == null || flowRets.Count == 0 || flowRets.Count != stored.Count) return false;
            var olds = new List<t_rm_vip_stored>();
            // This validation pass runs before any write. It returns false with nothing changed
            // for a missing source sheet, a sheet not approved ("1"), a sheet with no remaining
            // count, or a target with an empty card_id. olds.Count is the index of the current
            // pair.
            foreach (t_rm_vip_stored_saleflow f in flowRets)
            {
                t_rm_vip_stored old = GetJiCiSheetInfo(f.sheet_no);
                if (old == null || old.approve_flag != "1" || old.remain_count <= 0 || string.IsNullOrEmpty(stored[olds.Count].card_id)) return false;
                olds.Add(old);
            }
            InTransaction((conn, trans) =>
            {
                for (int i = 0; i < olds.Count; i++)
                {
                    // The counts moved are the ones read in the validation pass, before the
                    // transaction began.
                    t_rm_vip_stored old = olds[i], to = stored[i];
                    t_rm_vip_stored_saleflow f = flowRets[i];
                    // A flow without its own flow_no takes the shared flowNo, and the target sheet
                    // below reuses that value.
                    f.flow_no = string.IsNullOrEmpty(f.flow_no) ? flowNo : f.flow_no;
                    // The source is zeroed and a "T" flow records what was taken. Example:
                    // remain_count 6 and remain_amt 300 become 0 and 0, the flow records 6 and
                    // 300, and the new sheet gets store_count 6 and sheet_amt 300.
                    Exec(conn, trans, "UPDATE t_rm_vip_stored SET remain_count = 0, remain_amt = 0 WHERE sheet_no = @sheet", P("@sheet", old.sheet_no));
                    InsertJiCiFlow(conn, trans, f, old.sheet_no, "T", old.remain_count, old.remain_amt, null);
                    to.server_no = old.server_no;
                    to.branch_no = storeNo;
                    to.flow_no = f.flow_no;
                    to.store_count = old.remain_count;
                    to.sheet_amt = old.remain_amt;
                    // The target keeps its own valid_date and memo when it has them; otherwise it
                    // inherits the source expiry and a memo naming the source sheet.
                    to.valid_date = to.valid_date ?? old.valid_date;
                    to.memo = string.IsNullOrEmpty(to.memo) ? "转让自" + old.sheet_no : to.memo;
                    // A new number with prefix "JC" is generated only when the caller left
                    // sheet_no empty. It is written back to to.sheet_no after the insert, so the
                    // caller can read it.
                    string sheetNo = string.IsNullOrEmpty(to.sheet_no) ? NextSheetNo(conn, trans, "t_rm_vip_stored", "JC", storeNo) : to.sheet_no;
                    InsertJiCiSheet(conn, trans, sheetNo, to, new t_rm_vip_storedinfo { server_no = old.server_no }, "1");
                    to.sheet_no = sheetNo;
                }
            });
            // true is returned once InTransaction returns; this method inspects no result from it.
            return true;
        }

        /// <summary>
        /// ISNULL turns a missing stored row into an empty sheet_no and zero remaining count and
        /// amount.
        /// </summary>
        private const string PackageTransferSelect = "SELECT d.package_no, d.server_no, i.server_name, d.store_count, d.item_amount, ISNULL(s.sheet_no, '') AS sheet_no, " +
            "ISNULL(s.remain_count, 0) AS remain_count, ISNULL(s.remain_amt, 0) AS remain_amt";

        /// <summary>
        /// The LEFT JOINs keep every detail row of the package. A stored row is matched on both
        /// package_sheet and server_no, so each service lines up with its own sheet.
        /// </summary>
        private const string PackageTransferFrom = " FROM t_rm_vip_package_detail d LEFT JOIN t_rm_vip_storedinfo i ON i.server_no = d.server_no " +
            "LEFT JOIN t_rm_vip_stored s ON s.package_sheet = @sheet AND s.server_no = d.server_no WHERE d.package_no = @package ORDER BY d.server_no";

        /// <summary>套卡的疗程明细，带出套卡单各疗程办卡单的剩余次数与金额</summary>
        public DataTable GetJiCiPackageDetailTransfer(string package_no, string sheetNo)
        {
            // A null sheetNo is sent as an empty string; the table is named PackageDetail, the
            // same name the variant below uses.
            DataTable dt = Query(PackageTransferSelect + PackageTransferFrom, P("@package", package_no), P("@sheet", sheetNo ?? string.Empty));
            dt.TableName = "PackageDetail";
            return dt;
        }

        /// <summary>套卡的疗程明细，带出剩余与已用的次数、金额</summary>
        public DataTable GetJiCiPackageDetailTransferYs(string package_no, string sheetNo)
        {
            // Used values are the stored values minus the remaining ones. Example: store_count 10
            // and remain_count 4 give used_count 6, and sheet_amt 500 with remain_amt 200 gives
            // used_amt 300. Both are 0 when there is no stored row.
            DataTable dt = Query(PackageTransferSelect + ", ISNULL(s.store_count, 0) - ISNULL(s.remain_count, 0) AS used_count, ISNULL(s.sheet_amt, 0) - ISNULL(s.remain_amt, 0) AS used_amt" +
                PackageTransferFrom, P("@package", package_no), P("@sheet", sheetNo ?? string.Empty));
            dt.TableName = "PackageDetail";
            return dt;
        }

        /// <summary>套卡的疗程明细</summary>
        public DataTable GetPackageDetail(string packageNo)
        {
            return Query("SELECT d.package_no, d.server_no, i.server_name, d.store_count, d.item_amount FROM t_rm_vip_package_detail d " +
                "LEFT JOIN t_rm_vip_storedinfo i ON i.server_no = d.server_no WHERE d.package_no = @package ORDER BY d.server_no", P("@package", packageNo));
        }

        /// <summary>疗程的项目，单价与数量先取办卡单上的，没有时取计划与商品档案的</summary>
        public DataTable GetJiCiPlanItemsPro(string serverNo, string sheetNo)
        {
            // Quantity comes from the sheet's own item row when one exists, else from the plan.
            // Price comes from the sheet's row, else from the item's sale_price.
            return Query("SELECT d.server_no, d.item_no, t.item_name, ISNULL(si.item_qty, d.item_qty) AS item_qty, ISNULL(si.item_price, t.sale_price) AS item_price FROM t_rm_vip_storedinfo_item d " +
                "LEFT JOIN t_rm_vip_stored_item si ON si.sheet_no = @sheet AND si.item_no = d.item_no LEFT JOIN t_bd_item_info t ON t.item_no = d.item_no WHERE d.server_no = @server ORDER BY d.item_no",
                P("@server", serverNo), P("@sheet", sheetNo ?? string.Empty));
        }

        /// <summary>计次消费流水：qTxt为单号、卡号、电话或客户号</summary>
        public DataTable GetJiciCiConsumeFlow(string qTxt, string branch_no)
        {
            // Only sell_way 'A' flows are returned. The single search text is compared with
            // sheet_no, card_id, tel_no and cust_no, and an empty or null branch_no searches every
            // branch.
            return Query("SELECT f.flow_id, f.flow_no, f.sheet_no, f.card_id, f.tel_no, f.cust_name, f.server_no, i.server_name, f.consume_count, f.consume_amt, f.branch_no, f.jishi_no, f.oper_date " +
                "FROM t_rm_vip_stored_saleflow f LEFT JOIN t_rm_vip_storedinfo i ON i.server_no = f.server_no WHERE f.sell_way = 'A' " +
                "AND (f.sheet_no = @q OR f.card_id = @q OR f.tel_no = @q OR f.cust_no = @q) AND (@branch = '' OR f.branch_no = @branch) ORDER BY f.flow_id",
                P("@q", qTxt ?? string.Empty), P("@branch", branch_no ?? string.Empty));
        }

        /// <summary>会员卡的计次消费记录</summary>
        public DataTable JiCiConsumeQuery(string cust_id)
        {
            // Calls the general list with the card id and two empty strings, then renames the
            // result table.
            DataTable dt = GetJiCiConsumeList(cust_id, string.Empty, string.Empty);
            dt.TableName = "JiCiConsumeQuery";
            return dt;
        }

        /// <summary>批量保存计次办卡单（门店为branch_no），返回以逗号分隔的单号</summary>
        public Result<string> MutiStoredSave(List<t_rm_vip_stored_ext> sheets, string branch_no)
        {
            var result = new Result<string>();
            if (sheets == null || sheets.Count == 0) return result.SetError("没有要保存的办卡单！");
            var sheetNos = new List<string>();
            // Each sheet is forced to branch_no and saved in order. The first failure returns its
            // message, and sheets saved before it are not undone here. On success the numbers are
            // comma-joined, e.g. two sheets give "first,second".
            foreach (t_rm_vip_stored_ext sheet in sheets)
            {
                sheet.branch_no = branch_no;
                Result<string> saved = AddJiCiSheet(sheet, sheet.dtItems, sheet.memo, null);
                if (!saved.Success) return result.SetError(saved.Message);
                sheetNos.Add(saved.Data);
            }
            return result.SetData(string.Join(",", sheetNos));
        }

        /// <summary>疗程是否存在、可以开单</summary>
        public Result<bool> CheckJiCiDate(string server_no)
        {
            // The plan counts as existing when GetJiCiPlanInfoByServerNo returns non-null Data; a
            // false result carries a message naming the server_no.
            bool exists = GetJiCiPlanInfoByServerNo(server_no).Data != null;
            var result = new Result<bool>().SetData(exists);
            if (!exists) result.Message = "疗程[" + server_no + "]不存在！";
            return result;
        }

        /// <summary>此客户（card_id记为客户号）是否已有此疗程（或单号sheetNo）的计次消费</summary>
        public Result<bool> CheckJiCiSheetUsingCustNo(string card_id, string server_no, string sheetNo)
        {
            // With a non-empty sheetNo, only that sheet's flows are counted. Otherwise flows are
            // counted by cust_no (bound from card_id) and server_no. Any count above zero gives
            // true.
            bool exists = Convert.ToInt32(Scalar("SELECT COUNT(*) FROM t_rm_vip_stored_saleflow WHERE (@sheet <> '' AND sheet_no = @sheet) OR (@sheet = '' AND cust_no = @cust AND server_no = @server)",
                P("@sheet", sheetNo ?? string.Empty), P("@cust", card_id), P("@server", server_no))) > 0;
            return new Result<bool>().SetData(exists);
        }
    }
}
