/*
 * Adds a POST action to the shared report controller that sets one delivery status on many sheets
 * at once. The body must carry a sheetnos array and a delivery_status string. After checking for
 * both, the action hands them to its own service instance and copies the boolean outcome and the
 * error text into the response. Missing keys and exceptions come back as success false with a
 * message.
 */
using JalviNo.CalteNo.Application.Core;
using JalviNo.CalteNo.Application.Wsm;
using JalviNo.CalteNo.Common;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Web.Http;

namespace JalviNo.CalteNo.WebApi.Wsm
{
    public class RptWholesaleQueryController : BaseReportController<RptWholesaleQueryDTO>
    {
        /// <summary>
        /// This is a second service instance, separate from the one passed to the base constructor;
        /// only BatchDeliverStatus uses it.
        /// </summary>
        private RptWholesaleQueryAppService _repWsAs;
        public RptWholesaleQueryController() : base(new RptWholesaleQueryAppService())
        {
            _repWsAs = new RptWholesaleQueryAppService();
        }


        /// <summary>
        /// 批量出货
        /// </summary>
        /// <param name="data">data需要{sheetnos:[],delivery_status:""}</param>
        /// <returns></returns>
        [HttpPost]
        public QueryOneResponseDTO<bool> BatchDeliverStatus([FromBody] JObject data)
        {
            var result = new QueryOneResponseDTO<bool>();
            try
            {
                // A missing body, sheetnos or delivery_status each returns at once with success
                // false and the key name in the ArgNull message.
                if (data == null)
                {
                    result.success = false;
                    result.message = string.Format(Message.ArgNull, "data");
                    return result;
                }
                if (data["sheetnos"] == null)
                {
                    result.success = false;
                    result.message = string.Format(Message.ArgNull, "sheetnos");
                    return result;
                }
                if (data["delivery_status"] == null)
                {
                    result.success = false;
                    result.message = string.Format(Message.ArgNull, "delivery_status");
                    return result;
                }
                // sheetnos must be a JSON array of strings; any other shape throws in ToObject and
                // is reported by the catch.
                List<string> sheetnos = data["sheetnos"].ToObject<List<string>>();
                string deliveryStatus = data["delivery_status"].ToObject<string>();
                string error = string.Empty;
                // The service's return value becomes success, and whatever it writes into error
                // becomes the message, which stays empty if nothing is written.
                result.success = _repWsAs.BatchDeliverStatus(sheetnos, deliveryStatus, ref error);
                result.message = error;
                return result;
            }
            catch (Exception ex)
            {
                // Exceptions, including conversion failures, return success false with data
                // explicitly set to false.
                result.success = false;
                result.message = ex.Message;
                result.data = false;
                return result;
            }
        }
    }
}
