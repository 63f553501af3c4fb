/*
 * Asks the license service whether the KZ member feature is enabled for a registration code. The
 * request goes through NewRequest and RequestChecked, and the verified content is decrypted with
 * the message AES key. The ref overload does the work; the out overload only wraps it.
 */
using System;
using Newtonsoft.Json;

namespace JalviNo.CalteNo.Common
{
    /// <summary>
    /// 许可客户端：客至会员功能（开智注册码，系统参数vafunc_17）是否启用
    /// </summary>
    public static partial class LockOper
    {
        /// <summary>
        /// 向许可服务校验客至注册码：服务验签通过且应答代码为0时，Data为应答内容是否为“Y”。
        /// 请求失败（含服务拒绝）时返回-1，原因在msg
        /// </summary>
        public static int LockCheckKZMemberIsEnabled(string branchNo, string operId, string kzCode, ref LockOperResult<bool> result, ref string msg)
        {
            // Starting at the Exception code with false means any failure before parsing leaves
            // the feature reported as off.
            result = new LockOperResult<bool> { Code = LockOperResultCode.Exception, Message = string.Empty, Data = false };
            try
            {
                LicenseRequest dataReq = NewRequest(LicenseRequestId.iRequestCheckKZMemberV2, string.Empty, operId, branchNo, 0);
                dataReq.Data = kzCode ?? string.Empty;
                // Unlike online refresh, a failed signature check is raised as an error here, so
                // the call returns -1.
                DataContent content = RequestChecked(dataReq);
                if (content == null)
                {
                    throw new LicHelperException("许可服务返回的信息验签失败！");
                }
                Response<string> resp = JsonConvert.DeserializeObject<Response<string>>(SignatureTool.AESDecrypt(content.Content, "GB2312", AesKey, AesIv));
                if (resp == null)
                {
                    throw new LicHelperException("许可服务返回的信息异常！");
                }
                result.Code = (LockOperResultCode)resp.Code;
                result.Message = resp.Message ?? string.Empty;
                result.Version = resp.Version;
                // Data is true only for code 0 with the exact text Y; a lowercase y or any other
                // value counts as disabled.
                result.Data = resp.Code == 0 && "Y".Equals(resp.Data);
            }
            catch (Exception ex)
            {
                msg = ex.Message;
                result.Message = ex.Message;
                return -1;
            }
            return 0;
        }

        /// <summary>
        /// 同上，Web API的写法（out参数；C#不能只按ref/out重载，多一个可省的参数以区分）
        /// </summary>
        public static int LockCheckKZMemberIsEnabled(string branchNo, string operId, string kzCode, out LockOperResult<bool> result, out string msg, bool outForm = true)
        {
            result = null;
            msg = string.Empty;
            // Callers passing out arguments bind to this overload, because ref and out must match
            // at the call site. msg stays empty unless the call fails.
            return LockCheckKZMemberIsEnabled(branchNo, operId, kzCode, ref result, ref msg);
        }
    }
}
