/*
 * Logs an operator in through a fixed sequence. Empty input, an unknown operator or a password
 * mismatch, and a status of "0" each stop with a message. NewGVar then builds the context, and
 * LoginSoftV2 must succeed by both its return code and its result code. The licence data is then
 * copied into the context before it is published and the browser is redirected to MainFrame.aspx.
 */
using System;
using System.Data;
using EVMETOR.ISHOP4.DAL;
using JalviNo.CalteNo.Common;
using JalviNo.CalteNo.Domain.Admin.Implement;
using JalviNo.CalteNo.PublicComponent;

namespace JalviNo.CalteNo.Web
{
    /// <summary>
    /// 登录：操作员与密码按操作员表（t_sys_operator）检查，再经许可服务登录；许可服务的拒绝原因显示给用户。
    /// 登录上下文只在许可登录成功后写入会话。
    /// </summary>
    public partial class AdminLogin
    {
        protected void btnLogin_Click(object sender, EventArgs e)
        {
            string operId = txtOperId.Text.Trim();
            // The password is not trimmed, unlike the operator id, so surrounding spaces count.
            string password = txtPassword.Text;
            if (string.IsNullOrEmpty(operId) || string.IsNullOrEmpty(password))
            {
                ShowMessage("请输入操作员编号和密码！");
                return;
            }

            DataTable oper = DBHelper.GetData(
                "SELECT oper_id, oper_name, oper_pw, branch_no, oper_status, data_grant_type, item_cls_grant, item_brand_grant, price_right, sale_id, is_area_oper, branch_area_no " +
                "FROM t_sys_operator WHERE oper_id = @oper_id",
                DBHelper.Param("@oper_id", operId));
            // The comparison with oper_pw is exact and case-sensitive; an unknown id and a wrong
            // password give the same message.
            if (oper.Rows.Count == 0 || !password.Equals(oper.Rows[0]["oper_pw"].ToString()))
            {
                ShowMessage("操作员编号或密码错误！");
                return;
            }
            DataRow row = oper.Rows[0];
            // Only a status of exactly "0" after trimming blocks login; any other value, including
            // empty, passes.
            if ("0".Equals(row["oper_status"].ToString().Trim()))
            {
                ShowMessage("该操作员已停用！");
                return;
            }

            GVar gvar = NewGVar(row);
            var sysSetting = new SysSettingService();
            LockOperResult<LockLoginResultData> lockResult;
            string msg;
            // The licence login receives the OperGuid newly made for this login, the operator, the
            // login branch and the WEBXKFWDBID system value.
            int code = LockOper.LoginSoftV2(gvar.OperGuid, gvar.OperId, gvar.LoginBranchNo, 0, "",
                sysSetting.GetSystemValByVarId("WEBXKFWDBID", "", false), out lockResult, out msg);
            // A nonzero return code shows msg; a zero code still needs lockResult.Code to be
            // Success, which is checked next.
            if (code != 0)
            {
                ShowMessage("许可登录失败：" + msg);
                return;
            }
            if (lockResult.Code != LockOperResultCode.Success)
            {
                ShowMessage("许可登录失败：" + lockResult.Message);
                return;
            }

            // Null strings from the licence result become empty, so later readers of the context
            // need no null checks.
            gvar.DynamicKey = lockResult.Data.DynamicKey ?? string.Empty;
            // Demo sets IsDemo and None sets IsNoneDog; any other lock type leaves both false.
            gvar.IsDemo = lockResult.Data.Type == LockType.Demo;
            gvar.IsNoneDog = lockResult.Data.Type == LockType.None;
            gvar.SysNewDate = lockResult.Data.SysNewDate ?? string.Empty;
            gvar.LockKey = lockResult.Data.LockNo ?? string.Empty;
            gvar.LockSerialNo = lockResult.Data.SerialNo ?? string.Empty;
            PublicComponent.GlobalContext.Gvar.Value = gvar;
            // Passing false for endResponse lets the request finish normally instead of aborting
            // the thread.
            Response.Redirect(Settings.Path + "/MainFrame.aspx", false);
        }

        /// <summary>
        /// 由操作员行、登录分店和系统参数（格式）建立登录上下文
        /// </summary>
        private static GVar NewGVar(DataRow oper)
        {
            var gvar = new GVar
            {
                OperId = oper["oper_id"].ToString().Trim(),
                OperName = oper["oper_name"].ToString().Trim(),
                LoginBranchNo = oper["branch_no"].ToString().Trim(),
                DataGrantType = oper["data_grant_type"].ToString().Trim(),
                ItemClsDataGrant = oper["item_cls_grant"].ToString().Trim(),
                ItemBrandDataGrant = oper["item_brand_grant"].ToString().Trim(),
                Sale_id = oper["sale_id"].ToString().Trim(),
                IsAreaOper = "1".Equals(oper["is_area_oper"].ToString().Trim()),
                CBranchAearNo = oper["branch_area_no"].ToString().Trim(),
                OperGuid = Guid.NewGuid().ToString("N"),
                LocalMac = "0"
            };
            string priceRight = oper["price_right"].ToString().Trim();
            // PriceRight is padded to six characters with '1'; for example, "10" becomes "101111",
            // "" becomes "111111", and longer values are kept whole.
            gvar.PriceRight = priceRight.Length >= 6 ? priceRight : priceRight.PadRight(6, '1');
            gvar.Sale_flag = !string.IsNullOrEmpty(gvar.Sale_id);

            DataTable branch = DBHelper.GetData("SELECT * FROM t_bd_branch_info WHERE branch_no = @branch_no",
                DBHelper.Param("@branch_no", gvar.LoginBranchNo));
            // With no branch row, LoginBranchName, IsVipOnly and TradeType keep their GVar
            // defaults.
            if (branch.Rows.Count > 0)
            {
                DataRow b = branch.Rows[0];
                gvar.LoginBranchName = b["branch_name"].ToString().Trim();
                // Columns are checked first so a branch table without isviponly or trade_type
                // still loads; IsVipOnly is "1" only for a trimmed "1", otherwise "0".
                gvar.IsVipOnly = branch.Columns.Contains("isviponly") && "1".Equals(b["isviponly"].ToString().Trim()) ? "1" : "0";
                if (branch.Columns.Contains("trade_type"))
                {
                    gvar.TradeType = b["trade_type"].ToString().Trim();
                }
            }
            gvar.DateFormat = PubClass.GetSystemValue("DateMask", gvar.DateFormat);
            gvar.AmountFormat = PubClass.GetSystemValue("MoneyMask", gvar.AmountFormat);
            gvar.NumberFormat = PubClass.GetSystemValue("NumberMask", gvar.NumberFormat);
            gvar.PriceFormat = PubClass.GetSystemValue("PriceMask", gvar.PriceFormat);
            gvar.RateFormat = PubClass.GetSystemValue("RateMask", gvar.RateFormat);
            return gvar;
        }

        private void ShowMessage(string message)
        {
            lblMsg.Text = message;
            BasePage.Alert(message, this);
        }
    }
}
