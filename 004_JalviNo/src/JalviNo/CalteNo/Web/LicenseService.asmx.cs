/*
 * Exposes licensing and feature-check operations as ASMX web methods, mostly by forwarding each
 * call's arguments to one PosService object built in the constructor. The FunCheck methods share a
 * pattern: each passes a fixed code string with the branch and operator to ValidateCode, then
 * returns a ResponseDto holding the success flag and message, serialized as a JSON string.
 * LockRegister and TestWSConnect return constants and do not touch the service.
 */
using System.Web.Services;
using JalviNo.eShop.PosModel;
using Newtonsoft.Json;
using System.Data;

namespace JalviNo.CalteNo.Web
{
    /// <summary>
    /// LicenseService 的摘要说明
    /// </summary>
    [WebService(Namespace = "http://ishop4.pos-vendor.example/")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    [System.ComponentModel.ToolboxItem(false)]
    public class LicenseService : System.Web.Services.WebService
    {
        /// <summary>
        /// Each LicenseService instance creates its own PosService in the constructor, and every
        /// web method on that instance uses it.
        /// </summary>
        PosService service = null;
        public LicenseService()
        {
            service = new PosService();
        }

        [WebMethod]

        public string LockRegister(string operType, string macAddr, string ipAddr)
        {
            // Always answers "Y" whatever the arguments, without consulting the service.
            return "Y";
        }

        [WebMethod]
        public string LockRegister1(string operType, string macAddr, string ipAddr, string branchNo, string operId, string tradeV)
        {
            return service.LockRegister1(operType, macAddr, ipAddr, branchNo, operId, tradeV);
        }

        /// <summary>
        /// V4.2,POS报表日志上传
        /// </summary>
        [WebMethod]
        [Trace(TraceLevel = TraceLevel.KeyPoint)]
        public string LockRegisterV2(string jsonStr)
        {
            // The JSON string goes to PosService unparsed, and its reply is returned unchanged.
            var msg = service.LockRegisterV2(jsonStr);
            return msg;
        }

        [WebMethod]
        [Trace(TraceLevel = TraceLevel.Other)]
        public string GetLicenseV()
        {
            return service.GetLicenseV();
        }

        /// <summary>
        /// 测试WSDL的URI是否可访问
        /// </summary>
        [WebMethod]
        public bool TestWSConnect()
        {
            // Always true, so a caller learns only that the endpoint was reached and answered.
            return true;
        }

        [WebMethod]
        [Trace(TraceLevel = TraceLevel.Other)]
        public string GetGrantInfoSoftV2(string operId, string branchNo, string tradeV)
        {
            return service.GetGrantInfoSoftV2(operId, branchNo, tradeV);
        }

        /// <summary>
        /// This method has no WebMethod attribute, so it is not exposed as a web operation.
        /// PosService.ValidateCode fills message through the ref parameter, and only the Success
        /// flag of its result is returned.
        /// </summary>
        public bool ValidateCode(string key, string branch_no, string oper_id, ref string message)
        {
            var result = this.service.ValidateCode(key, branch_no, oper_id, ref message);
            return result.Success;
        }
        [WebMethod]
        [Trace(TraceLevel = TraceLevel.Other)]
        public string FunCheck18(string branch_no, string oper_id)
        {
            // Starting from an empty string means the JSON carries "" rather than null when the
            // service leaves the message unset.
            string message = string.Empty;
            bool b = ValidateCode("18", branch_no, oper_id, ref message);
            var rst = new ResponseDto()
            {
                success = b,
                message = message
            };
            // With default settings the output follows the ResponseDto member names, for example
            // {"success":true,"message":""} when validation passes with no message.
            var json = JsonConvert.SerializeObject(rst);
            return json;
        }
        [WebMethod]
        [Trace(TraceLevel = TraceLevel.Other)]
        public string FunCheck23(string branch_no, string oper_id)
        {
            string message = string.Empty;
            // Same pattern as FunCheck18, but checks code "23".
            bool b = ValidateCode("23", branch_no, oper_id, ref message);
            var rst = new ResponseDto()
            {
                success = b,
                message = message
            };
            var json = JsonConvert.SerializeObject(rst);
            return json;
        }

        [WebMethod]
        [Trace(TraceLevel = TraceLevel.Other)]
        public string FunCheck24(string branch_no, string oper_id)
        {
            string message = string.Empty;
            // Same pattern again, with code "24".
            bool b = ValidateCode("24", branch_no, oper_id, ref message);
            var rst = new ResponseDto()
            {
                success = b,
                message = message
            };
            var json = JsonConvert.SerializeObject(rst);
            return json;
        }
        /// <summary>
        /// 限定完成交易或不允许完成交易，31：允许交易，32：拒绝交易
        /// </summary>
        [WebMethod]
        [Trace(TraceLevel = TraceLevel.Other)]
        public string FunCheck31(string branch_no, string oper_id)
        {
            string message = string.Empty;
            // Only code "31" is checked here. Code "32" from the summary is not used in this
            // method.
            bool b = ValidateCode("31", branch_no, oper_id, ref message);
            var rst = new ResponseDto()
            {
                success = b,
                message = message
            };
            var json = JsonConvert.SerializeObject(rst);
            return json;
        }

        [WebMethod]
        [Trace(TraceLevel = TraceLevel.Sys)]
        public bool IsExistDifferFiles(string pos_id, int currentVersion)
        {
            return service.IsExistDifferFiles(pos_id, currentVersion);
        }


       /// <summary>
       /// 获取历史销售额和销售笔数
       /// </summary>
        [WebMethod]
        [Trace(TraceLevel = TraceLevel.Other)]
        public DataTable GetHistorySaleAmtAndSaleCount(string startDate, string endDate)
        {
            // The date strings are not parsed or checked here, and the DataTable from the service
            // is returned as is.
            return service.GetHistorySaleAmtAndSaleCount(startDate, endDate);
        }

        [WebMethod]
        public bool KZFunCheck(string branchNo, string operId)
        {
            return service.KZFunCheck(branchNo, operId);
        }
    }
}
