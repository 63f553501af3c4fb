using System.Data;
using JalviNo.CalteNo.Application.Core;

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
    }
}
