/*
 * Provides the member, deposit and receipt lookups used by the Web API, plus a package-to-package
 * transfer. Most methods are single parameterized queries. JiCiPackageTransferYs acts only after
 * JiCiPackageUpgrade succeeds, then rewrites the package's sheets in one InTransaction call.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using JalviNo.CalteNo.Application.Core;


namespace EVMETOR.ISHOP4.WEBSERVICE
{
    /// <summary>
    /// Web API（POSController.SaleReturns）才用到的会员、寄存、小票与套卡转让业务
    /// </summary>
    public partial class PosServiceBll
    {
        /// <summary>手机号当前有效的短信验证码（见InsertMsgCode、CheckCodeMsg）</summary>
        public Result<string> GetCodeMsg(string mobile)
        {
            // Takes the newest code sent to this mobile within the last MsgCodeMinutes() minutes;
            // with 5, a code sent 6 minutes ago no longer counts. An empty result is reported as
            // missing or expired.
            string code = Str(Scalar("SELECT TOP 1 code FROM t_sys_msg_code WHERE mobile = @mobile AND send_date >= @since ORDER BY send_date DESC",
                P("@mobile", mobile), P("@since", DateTime.Now.AddMinutes(-MsgCodeMinutes()))));
            return code.Length == 0 ? new Result<string>().SetError("验证码不存在或已过期！") : new Result<string>().SetData(code);
        }

        /// <summary>会员的营业员</summary>
        public bool UpdateVipSaleID(string sale_id, string card_id)
        {
            // Returns true only when a member row was updated, so an unknown card_id gives false.
            return Exec("UPDATE t_rm_vip_info SET sale_id = @sale WHERE card_id = @card", P("@sale", sale_id), P("@card", card_id)) > 0;
        }

        /// <summary>寄存单（按寄存单号）上未取完的寄存商品</summary>
        public DataTable IsJCSheetNOBySheetNo(string branchNo, string billNo)
        {
            // Only rows whose com_flag is '0' or null are returned; the bill number is matched
            // against reason_no.
            return Query("SELECT flow_no, card_id, card_no, cust_name, cust_tel, item_no, sell_way, branch_no, com_flag, oper_date FROM t_rm_tend_luggage_info " +
                "WHERE branch_no = @branch AND reason_no = @sheet AND ISNULL(com_flag, '0') = '0'", P("@branch", branchNo), P("@sheet", billNo));
        }

        /// <summary>寄存用的会员资料：ids为卡号列表、nos为卡面号列表（逗号分隔）</summary>
        public DataTable GetVipInfoJC(string ids, string nos)
        {
            var ps = new List<SqlParameter>();
            // InList fills ps and returns the placeholder text for one comma list. When both lists
            // are empty the method returns null instead of a table. An empty side becomes "1 = 0"
            // so the OR stays valid SQL; ids alone give card_id IN (...) OR 1 = 0.
            string idList = InList(ids, "i", ps), noList = InList(nos, "n", ps);
            if (idList.Length == 0 && noList.Length == 0) return null;
            return Query("SELECT card_id, card_no, card_type, card_status, vip_name, mobile, branch_no FROM t_rm_vip_info WHERE " +
                (idList.Length > 0 ? "card_id IN (" + idList + ")" : "1 = 0") + " OR " + (noList.Length > 0 ? "card_no IN (" + noList + ")" : "1 = 0") + " ORDER BY card_id", ps.ToArray());
        }

        /// <summary>寄存用的单张会员卡资料（不分区域、门店）</summary>
        public DataTable GetSingleVipCardJC(string cardId)
        {
            return Query("SELECT card_id, card_no, card_type, card_status, vip_name, mobile, branch_no, vip_end_date FROM t_rm_vip_info WHERE card_id = @card", P("@card", cardId));
        }

        /// <summary>一张小票按上传状态（upload_flag，未设为0）取的销售明细（t_rm_saleflow）与付款（t_rm_payflow）</summary>
        public DataSet GetSaleFlowByState(string flowNo, int state)
        {
            var ds = new DataSet();
            // Sale rows with a null upload_flag count as '0', and state is compared as text. Pay
            // rows are not filtered by state, so they cover the whole receipt.
            DataTable sale = Query("SELECT flow_no, branch_no, pos_id, item_no, sale_qnty, sale_money, sell_way, oper_id, sale_man, card_id, upload_flag, oper_date FROM t_rm_saleflow " +
                "WHERE flow_no = @flow AND ISNULL(upload_flag, '0') = @state ORDER BY flow_id", P("@flow", flowNo), P("@state", state.ToString()));
            sale.TableName = "t_rm_saleflow";
            DataTable pay = Query("SELECT flow_no, card_id, sell_way, sale_amount, pay_amount, oper_date FROM t_rm_payflow WHERE flow_no = @flow ORDER BY com_no", P("@flow", flowNo));
            pay.TableName = "t_rm_payflow";
            ds.Tables.Add(sale);
            ds.Tables.Add(pay);
            return ds;
        }

        /// <summary>客户（cust_no）在门店已审核、可转让的套卡协议单</summary>
        public DataTable GetJiCiPackageTransferList(string custNo, string branchNo)
        {
            // An empty or null branchNo lists the customer's approved package sheets across every
            // branch.
            return Query("SELECT " + PackageSheetColumns + PackageSheetFrom + "WHERE p.cust_no = @cust AND p.approve_flag = '1' AND (@branch = '' OR p.branch_no = @branch) ORDER BY p.sheet_no", P("@cust", custNo), P("@branch", branchNo ?? string.Empty));
        }

        /// <summary>
        /// 套卡转为另一套卡（见JiCiPackageUpgrade，补差价）：原套卡各疗程办卡单的剩余次数作废，按新套卡的疗程明细重新生成办卡单
        /// </summary>
        public bool JiCiPackageTransferYs(JiCiPackageUpgradeRequest request)
        {
            // Nothing is written unless JiCiPackageUpgrade returns true.
            if (request == null || !JiCiPackageUpgrade(request)) return false;
            InTransaction((conn, trans) =>
            {
                // Every sheet made from this package sheet is zeroed. Then one approved sheet with
                // full counts is inserted for each service of the package now on
                // t_rm_vip_stored_package, numbered as package sheet + "-" + server_no. Example:
                // P1 with service S2 (store_count 10, item_amount 500) yields P1-S2 with 10/10 and
                // 500/500. NOT EXISTS skips numbers already present, so such a row keeps the
                // zeroed values.
                Exec(conn, trans, "UPDATE t_rm_vip_stored SET remain_count = 0, remain_amt = 0 WHERE package_sheet = @sheet", P("@sheet", request.sheetNo));
                Exec(conn, trans, "INSERT INTO t_rm_vip_stored (sheet_no, card_id, server_no, branch_no, sheet_amt, store_count, remain_count, remain_amt, approve_flag, oper_id, approve_man, " +
                    "approve_date, flow_no, package_sheet, oper_date) SELECT s.sheet_no + '-' + d.server_no, s.card_id, d.server_no, s.branch_no, d.item_amount, d.store_count, d.store_count, " +
                    "d.item_amount, '1', @oper, @oper, GETDATE(), @flow, s.sheet_no, GETDATE() FROM t_rm_vip_stored_package s JOIN t_rm_vip_package_detail d ON d.package_no = s.package_no " +
                    "WHERE s.sheet_no = @sheet AND NOT EXISTS (SELECT 1 FROM t_rm_vip_stored o WHERE o.sheet_no = s.sheet_no + '-' + d.server_no)",
                    P("@oper", request.operId), P("@flow", request.flowNo ?? string.Empty), P("@sheet", request.sheetNo));
            });
            return true;
        }
    }
}
