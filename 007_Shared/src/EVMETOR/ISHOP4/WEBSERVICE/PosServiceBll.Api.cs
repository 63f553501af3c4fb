using System;
using System.Data;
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
            return Exec("DELETE FROM t_rm_function_diy WHERE branch_no = @branch", P("@branch", branchNo));
        }

        /// <summary>写入一个自定义功能键</summary>
        public int IntoDiyKey(t_rm_function_diy key)
        {
            return Exec("INSERT INTO t_rm_function_diy (flow_id, func_id, func_name, pos_key, flag, memo, type, branch_no) VALUES (@flow_id, @func_id, @func_name, @pos_key, @flag, @memo, @type, @branch_no)",
                P("@flow_id", key.flow_id), P("@func_id", key.func_id), P("@func_name", key.func_name), P("@pos_key", key.pos_key),
                P("@flag", key.flag), P("@memo", key.memo), P("@type", key.type), P("@branch_no", key.branch_no));
        }

        /// <summary>门店的自定义功能键</summary>
        public DataTable GetDiyKey(string branchNo)
        {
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
            string cardNo = query == null ? string.Empty : (query.card_no ?? string.Empty).Trim();
            string mobile = query == null ? string.Empty : (query.mobile ?? string.Empty).Trim();
            string vipName = query == null ? string.Empty : (query.vip_name ?? string.Empty).Trim();
            if (cardNo.Length == 0 && mobile.Length == 0 && vipName.Length == 0)
            {
                return result.SetError("请输入会员查询条件！");
            }
            DataTable dt = Query("SELECT card_id, card_no, card_type, card_status, vip_name, mobile, branch_no, acc_num, residual_amt, vip_end_date FROM t_rm_vip_info " +
                                 "WHERE (@card_no = '' OR card_no = @card_no) AND (@mobile = '' OR mobile = @mobile) AND (@vip_name = '' OR vip_name LIKE '%' + @vip_name + '%') ORDER BY card_id",
                P("@card_no", cardNo), P("@mobile", mobile), P("@vip_name", vipName));
            return dt.Rows.Count == 0 ? result.SetError("未找到符合条件的会员！") : result.SetData(dt);
        }

        /// <summary>
        /// 销售流水是否以多笔付款结算
        /// </summary>
        public bool IsMorePayToOrder(string flow_no)
        {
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
            passCode = string.Empty;
            return bll.CheckPosInfo(branchNo, posId, posMac, hddSn, ref passCode);
        }

        /// <summary>
        /// 写收银员交班记录（同PosServiceBll.InsertAccountRecord）
        /// </summary>
        public static bool InsertAccountRecord(this PosServiceBll bll, string branchNo, string cashierId, string posId, DateTime dtStart, DateTime dtEnd, decimal sumAmt, ref string errMsg)
        {
            return bll.InsertAccountRecord(branchNo, cashierId, posId, dtStart, dtEnd, sumAmt, out errMsg);
        }
    }
}
