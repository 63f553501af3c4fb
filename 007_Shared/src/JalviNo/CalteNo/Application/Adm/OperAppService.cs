/*
 * Builds the boss-assistant QR code address from the Boss3QcodeUrl application setting and reports
 * a missing setting through the response message.
 */
using System;
using System.Configuration;
using JalviNo.eShop.PosModel;

namespace JalviNo.CalteNo.Application.Adm
{
    /// <summary>
    /// 老板助手（手机端）相关的服务
    /// </summary>
    public class OperAppService
    {
        /// <summary>
        /// 老板助手绑定门店的二维码地址：设置 Boss3QcodeUrl 的地址带上加密锁号、门店、是否离线版与是否演示；没有设置地址时失败（原因在message）
        /// </summary>
        public ResponseDto<string> GetBoss3QcodeUrl(string lockKey, bool isOffline, string branchNo, bool isDemo)
        {
            var result = new ResponseDto<string>();
            string url = ConfigurationManager.AppSettings["Boss3QcodeUrl"];
            if (string.IsNullOrWhiteSpace(url))
            {
                result.message = "未设置老板助手地址（Boss3QcodeUrl）！";
                return result;
            }
            // The query joins with & when the setting already has one; null key or branch become
            // empty values, e.g. base bind, key K1, branch 001, offline, not demo gives
            // bind?lock_key=K1&branch_no=001&offline=1&demo=0.
            result.Result = url + (url.Contains("?") ? "&" : "?") + "lock_key=" + Uri.EscapeDataString(lockKey ?? string.Empty)
                + "&branch_no=" + Uri.EscapeDataString(branchNo ?? string.Empty) + "&offline=" + (isOffline ? "1" : "0") + "&demo=" + (isDemo ? "1" : "0");
            result.success = true;
            return result;
        }
    }
}
