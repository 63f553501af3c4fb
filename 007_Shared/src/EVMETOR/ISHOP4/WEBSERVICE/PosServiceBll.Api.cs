/*
 * POS operations that only the Web API uses, built on the shared Exec, Query and Scalar helpers
 * with named parameters. Custom function keys per branch can be deleted, inserted one at a time
 * and listed in flow_id order. Member search, stock queries, coupon return and multi-payment
 * checks each run a single statement. Stored-value reversal is forwarded to SavCardAddAmt and
 * wrapped in a Result. The static class adapts ref and out parameters so that controller calls
 * using the other form bind to the existing PosServiceBll and RMVipInfoBll methods.
 */
using System;
using System.Collections.Generic;
using System.Data;
using JalviNo.CalteNo.Entity;
using JalviNo.CalteNo.Application.Core;
using JalviNo.eShop.PosModel;

namespace EVMETOR.ISHOP4.WEBSERVICE
{
    /// <summary>
    /// Web API（POSController）才用到的POS业务
    /// </summary>
    public partial class PosServiceBll
    {
        #region 自定义功能键

        /// <summary>删除门店的自定义功能键</summary>
        public int DelDiyKey(string branchNo)
        {
            // Returns the number of rows removed, 0 when the branch has no custom keys.
            return Exec("DELETE FROM t_rm_function_diy WHERE branch_no = @branch", P("@branch", branchNo));
        }

        /// <summary>写入一个自定义功能键</summary>
        public int IntoDiyKey(t_rm_function_diy key)
        {
            // Inserts one key per call, so a caller writing several keys calls this once for each.
            return Exec("INSERT INTO t_rm_function_diy (flow_id, func_id, func_name, pos_key, flag, memo, type, branch_no) VALUES (@flow_id, @func_id, @func_name, @pos_key, @flag, @memo, @type, @branch_no)",
                P("@flow_id", key.flow_id), P("@func_id", key.func_id), P("@func_name", key.func_name), P("@pos_key", key.pos_key),
                P("@flag", key.flag), P("@memo", key.memo), P("@type", key.type), P("@branch_no", key.branch_no));
        }

        /// <summary>门店的自定义功能键</summary>
        public DataTable GetDiyKey(string branchNo)
        {
            // Ordered by flow_id, so keys come back in the order of their flow_id values.
            return Query("SELECT flow_id, func_id, func_name, pos_key, flag, memo, type, branch_no FROM t_rm_function_diy WHERE branch_no = @branch ORDER BY flow_id",
                P("@branch", branchNo));
        }

        #endregion

        /// <summary>
        /// 按卡面号、手机号、姓名查询会员；没有条件或找不到时Message说明原因
        /// </summary>
        public Result<DataTable> QueryVipInfo(VipQueryRequest query)
        {
            var result = new Result<DataTable>();
            // A null request or null field becomes an empty string, and trimming stops spaces
            // alone from counting as a search condition.
            string cardNo = query == null ? string.Empty : (query.card_no ?? string.Empty).Trim();
            string mobile = query == null ? string.Empty : (query.mobile ?? string.Empty).Trim();
            string vipName = query == null ? string.Empty : (query.vip_name ?? string.Empty).Trim();
            // Without at least one condition the query would match every member, so it is refused
            // here.
            if (cardNo.Length == 0 && mobile.Length == 0 && vipName.Length == 0)
            {
                return result.SetError("请输入会员查询条件！");
            }
            // An empty parameter makes its "@x = ''" branch true and switches that filter off.
            // Card and mobile must match exactly, while the name matches any substring: only
            // mobile "13800000000" gives one exact mobile filter.
            DataTable dt = Query("SELECT card_id, card_no, card_type, card_status, vip_name, mobile, branch_no, acc_num, residual_amt, vip_end_date FROM t_rm_vip_info " +
                                 "WHERE (@card_no = '' OR card_no = @card_no) AND (@mobile = '' OR mobile = @mobile) AND (@vip_name = '' OR vip_name LIKE '%' + @vip_name + '%') ORDER BY card_id",
                P("@card_no", cardNo), P("@mobile", mobile), P("@vip_name", vipName));
            // An empty result is reported as an error rather than as an empty table.
            return dt.Rows.Count == 0 ? result.SetError("未找到符合条件的会员！") : result.SetData(ShowResidual(dt));
        }

        /// <summary>
        /// 门店商品库存（通用版）：itemType为1（捆绑商品）时为各组成商品的库存，否则为商品本身的库存；每行为商品编号与库存数量
        /// </summary>
        public Result<List<object>> GetItemStockQtyWithGeneral(string branchNo, string itemNo, int itemType)
        {
            // Type 1 reads the components from t_bd_item_combsplit; the LEFT JOIN keeps components
            // with no stock row, and ISNULL turns their sum into 0.
            string sql = itemType == 1
                ? "SELECT c.item_no, ISNULL(SUM(s.stock_qty), 0) AS stock_qty FROM t_bd_item_combsplit c LEFT JOIN t_im_branch_stock s ON s.item_no = c.item_no AND s.branch_no = @branch WHERE c.comb_item_no = @item GROUP BY c.item_no ORDER BY c.item_no"
                : "SELECT @item AS item_no, ISNULL(SUM(stock_qty), 0) AS stock_qty FROM t_im_branch_stock WHERE branch_no = @branch AND item_no = @item";
            var list = new List<object>();
            // A type-1 item with no components gives an empty list.
            foreach (DataRow row in Query(sql, P("@branch", branchNo), P("@item", itemNo)).Rows)
            {
                list.Add(new t_im_branch_stock { item_no = Str(row["item_no"]), stock_qty = Dec(row["stock_qty"]) });
            }
            return new Result<List<object>>().SetData(list);
        }

        /// <summary>
        /// 商品某条码在门店的实际库存
        /// </summary>
        public Result<decimal> GetItemBarcodeRealStockQty(string branchNo, string itemNo, string barcode)
        {
            // Sums across matching rows and gives 0 when the barcode has no stock row.
            return new Result<decimal>().SetData(Dec(Scalar("SELECT ISNULL(SUM(stock_qty), 0) FROM t_im_barcode_stock WHERE branch_no = @branch AND item_no = @item AND item_barcode = @barcode",
                P("@branch", branchNo), P("@item", itemNo), P("@barcode", barcode))));
        }

        /// <summary>
        /// 误操作归还：该流水用掉的券恢复为未用
        /// </summary>
        public bool UpdateGiftLYQReturn(string flowNo)
        {
            // Only coupons in status "1" on this flow are reset; true means at least one row
            // changed.
            return Exec("UPDATE t_rm_gift_cert SET cert_status = '0', flow_no = NULL, use_date = NULL WHERE flow_no = @flow AND cert_status = '1'", P("@flow", flowNo)) > 0;
        }

        /// <summary>
        /// 撤销储值付款（见SavCardAddAmt），付款明细为dsTendInfo的第一张表；Data为退回后的余额，失败时为-1
        /// </summary>
        public Result<decimal> SavCardAddAmt2(string branchNo, bool isManageByArea, string cardId, string cardNo, decimal addAmt, string flowNO, string cashierN0, int oriPayNum,
            bool bIsStudy, string payCardNum, DataSet dsTendInfo)
        {
            string mess = string.Empty;
            // Only the first table of dsTendInfo is passed on, and null is passed when the set is
            // null or has no tables.
            decimal remain = SavCardAddAmt(branchNo, isManageByArea, cardId, cardNo, addAmt, flowNO, cashierN0, oriPayNum, bIsStudy, payCardNum,
                dsTendInfo == null || dsTendInfo.Tables.Count == 0 ? null : dsTendInfo.Tables[0], ref mess);
            // Success follows the sign of the remaining balance, so a balance of exactly 0 counts
            // as success.
            return new Result<decimal> { Success = remain >= 0, Data = remain, Message = mess };
        }

        /// <summary>
        /// 销售流水是否以多笔付款结算
        /// </summary>
        public bool IsMorePayToOrder(string flow_no)
        {
            // True only when the flow has two or more payment rows; one row or none gives false.
            return Convert.ToInt32(Scalar("SELECT COUNT(*) FROM t_rm_payflow WHERE flow_no = @flow_no", P("@flow_no", flow_no))) > 1;
        }
    }

    /// <summary>
    /// Web API调用PosServiceBll的写法（out参数）
    /// </summary>
    public static class PosServiceBllApiExtensions
    {
        /// <summary>
        /// 检查POS终端（同PosServiceBll.CheckPosInfo）；passCode为失败原因
        /// </summary>
        public static Result<long> CheckPosInfo(this PosServiceBll bll, string branchNo, string posId, string posMac, string hddSn, out string passCode)
        {
            // An out parameter must be assigned before the method returns, so it starts empty and
            // is then filled by reference.
            passCode = string.Empty;
            // Passing ref cannot bind back to this extension, whose last parameter is out, so the
            // call reaches the instance method.
            return bll.CheckPosInfo(branchNo, posId, posMac, hddSn, ref passCode);
        }

        /// <summary>
        /// 修改储值卡密码（同PosServiceBll.SavCardUpdatePass）
        /// </summary>
        public static bool SavCardUpdatePass(this PosServiceBll bll, string cardNo, string cardId, string oldPass, string newPass, out string mess)
        {
            mess = string.Empty;
            // Same out-to-ref adaptation as CheckPosInfo.
            return bll.SavCardUpdatePass(cardNo, cardId, oldPass, newPass, ref mess);
        }

        /// <summary>
        /// 充值赠券包校验（同RMVipInfoBll.CertBagValidate）
        /// </summary>
        public static bool CertBagValidate(this EVMETOR.ISHOP4.BLL.RMVipInfoBll bll, Dictionary<string, string> data, out string msg)
        {
            msg = string.Empty;
            // Same out-to-ref adaptation, here over the RMVipInfoBll instance method.
            return bll.CertBagValidate(data, ref msg);
        }

        /// <summary>
        /// 写收银员交班记录（同PosServiceBll.InsertAccountRecord）
        /// </summary>
        public static bool InsertAccountRecord(this PosServiceBll bll, string branchNo, string cashierId, string posId, DateTime dtStart, DateTime dtEnd, decimal sumAmt, ref string errMsg)
        {
            // Reverse adaptation: the caller's ref variable is passed as out, so whatever it held
            // before is overwritten.
            return bll.InsertAccountRecord(branchNo, cashierId, posId, dtStart, dtEnd, sumAmt, out errMsg);
        }
    }
}
