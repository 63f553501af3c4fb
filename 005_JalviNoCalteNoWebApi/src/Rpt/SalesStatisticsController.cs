/*
 * Sales dashboard POST endpoints. Four daily queries resolve a date from the body and call a daily
 * report service. Five monthly queries check for the body, monthDesc and branch_no, then call a
 * monthly report service. Both services are created once per controller instance and kept in
 * read-only fields, while the base controller gets its own separate daily service. Daily endpoints
 * never reject input and fall back to today; monthly endpoints return a failed response with an
 * argument-null message when the body or a required key is missing.
 */
using System;
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.Controllers;
using Newtonsoft.Json.Linq;
using JalviNo.CalteNo.Application.Core;
using JalviNo.CalteNo.Application.Rpt;
using JalviNo.eShop.Model;
using APP=JalviNo.CalteNo.Application;
using JalviNo.CalteNo.Common;
using JalviNo.eShop.PosModel;

namespace JalviNo.CalteNo.WebApi.Rpt
{
    /// <summary>
    /// 销售统计
    /// </summary>
    public class SalesStatisticsController : BaseController
    {
        /// <summary>
        /// Shared by the four daily endpoints. This is not the instance handed to the base
        /// constructor.
        /// </summary>
        private readonly DailySalesReportService _dailySalesReportService = new DailySalesReportService();
        /// <summary>
        /// Used only by the endpoints in the monthly region.
        /// </summary>
        private readonly MonthlySalesReportService _monthlySalesReportService = new MonthlySalesReportService();

        /// <summary>
        /// The base receives a fresh DailySalesReportService, a different object from
        /// _dailySalesReportService.
        /// </summary>
        public SalesStatisticsController() : base(new DailySalesReportService())
        {

        }

        /// <summary>
        /// 获取指定日期的总销售情况
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        [HttpPost]
        public APP.Core.CodeResponseDTO<Object> LoadDailySalesSummeries([FromBody]JObject data)
        {
            APP.Core.CodeResponseDTO<Object> response = new APP.Core.CodeResponseDTO<Object>();
            // Default when the body is null or has no date key. DateTime.Today has a midnight time
            // part.
            DateTime dt = DateTime.Today;
            // The indexer returns null only for an absent key. An explicit JSON null passes this
            // check, ToObject then gives null, and the empty test below catches it.
            if (data != null && data["date"]!=null)
            {
                string ds = data["date"].ToObject<String>();
                // TryParse uses the server's current culture and leaves DateTime.MinValue in dt on
                // failure, which is why dt is reset. A parsed time part is kept.
                if (string.IsNullOrEmpty(ds) || !DateTime.TryParse(ds, out dt))
                {
                    dt = DateTime.Today;
                }
            }
            // The service's response is returned as is; this method sets no status or message.
            response = _dailySalesReportService.GetSalesSummeries(dt);
            return response;
        }

        /// <summary>
        /// 获取各门店当日销售
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        [HttpPost]
        public APP.Core.CodeResponseDTO<Object> LoadDailyBranchSales([FromBody]JObject data)
        {
            APP.Core.CodeResponseDTO<Object> response = new APP.Core.CodeResponseDTO<Object>();
            // Same date rule as LoadDailySalesSummeries: a missing body, missing key, JSON null,
            // empty text or unparseable text all resolve to today.
            DateTime dt = DateTime.Today;
            if (data != null && data["date"]!=null)
            {
                string ds = data["date"].ToObject<String>();
                if (string.IsNullOrEmpty(ds) || !DateTime.TryParse(ds, out dt))
                {
                    // Needed because a failed TryParse overwrites dt with DateTime.MinValue.
                    dt = DateTime.Today;
                }
            }
            response = _dailySalesReportService.GetBranchSales(dt);
            return response;
        }

        /// <summary>
        /// 当日各项比例查询
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        [HttpPost]
        public APP.Core.CodeResponseDTO<Object> LoadDailyRates([FromBody]JObject data)
        {
            APP.Core.CodeResponseDTO<Object> response = new APP.Core.CodeResponseDTO<Object>();
            // Starts at today; a supplied date replaces it only if it parses.
            DateTime dt = DateTime.Today;
            if (data != null && data["date"]!=null)
            {
                string ds = data["date"].ToObject<String>();
                if (string.IsNullOrEmpty(ds) || !DateTime.TryParse(ds, out dt))
                {
                    // Undoes the DateTime.MinValue written by a failed TryParse.
                    dt = DateTime.Today;
                }
            }
            response = _dailySalesReportService.GetDailyRates(dt);
            return response;
        }

        /// <summary>
        /// 每小时的销售
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        [HttpPost]
        public APP.Core.CodeResponseDTO<Object> LoadDailyHourSales([FromBody]JObject data)
        {
            APP.Core.CodeResponseDTO<Object> response = new APP.Core.CodeResponseDTO<Object>();

            // Hour sales use the same fallback to today as the other daily endpoints.
            DateTime dt = DateTime.Today;
            if (data != null && data["date"]!=null)
            {
                string ds = data["date"].ToObject<String>();
                if (string.IsNullOrEmpty(ds) || !DateTime.TryParse(ds, out dt))
                {
                    // Without this reset, an unparseable date would query DateTime.MinValue.
                    dt = DateTime.Today;
                }
            }
            response = _dailySalesReportService.GetHourSales(dt);
            return response;
        }

        #region 月度报表

        /// <summary>
        /// 统计一个月的销售汇总
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        [HttpPost]
        public APP.Core.CodeResponseDTO<Object> LoadMonthlySalesSummeries([FromBody]JObject data)
        {
            // Starts as a failure template with code 0, success false, empty anonymous data and an
            // empty message, so each early return below only sets the message.
            APP.Core.CodeResponseDTO<Object> response = new APP.Core.CodeResponseDTO<Object>() { code = 0, success = false, data = new { }, message = "" };
            if (data == null)
            {
                response.success = false;
                // Message.ArgNull is a format string filled with the name of the missing argument,
                // here data.
                response.message = string.Format(Message.ArgNull, "data");
                return response;
            }

            // Stays null unless monthDesc parses, so null is what the service receives for an
            // unreadable month.
            DateTime? monthDesc = null;
            string branchNo = "";
            // Only an absent key is rejected. A present but unparseable value continues with
            // monthDesc still null.
            if (data["monthDesc"] == null)
            {
                response.success = false;
                response.message = string.Format(Message.ArgNull, "monthDesc");
                return response;
            }
            else
            {
                DateTime dt;
                // Appending -01 turns a yyyy-MM string into the first day of that month, which
                // TryParse can read as a full date.
                if (DateTime.TryParse(data["monthDesc"].ToObject<String>() + "-01", out dt))
                {
                    monthDesc = dt;
                }
            }

            // branch_no is required even when every branch is wanted; callers send ALL for that.
            if (data["branch_no"] == null)
            {
                response.success = false;
                response.message = string.Format(Message.ArgNull, "branch_no");
                return response;
            }
            else
            {
                // JValue overrides ToString, so a JSON string gives its text without quotes and a
                // number gives its digits.
                branchNo = ((Object)data["branch_no"]).ToString();
                // ALL becomes an empty string before the call. The comparison is case-sensitive,
                // so all or All pass through unchanged.
                branchNo = (branchNo == "ALL" ? "" : branchNo);
            }

            // monthDesc may still be null here. The monthly service's response is returned
            // unchanged.
            response = _monthlySalesReportService.GetSalesSummeries(monthDesc, branchNo);
            return response;
        }
        /// <summary>
        /// 统计一个月内每天的总销售
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        [HttpPost]
        public APP.Core.CodeResponseDTO<Object> LoadMonthlySalesDetail([FromBody]JObject data)
        {
            // Same template and check order as LoadMonthlySalesSummeries: body, then monthDesc,
            // then branch_no, and the first missing one ends the call.
            APP.Core.CodeResponseDTO<Object> response = new APP.Core.CodeResponseDTO<Object>() { code = 0, success = false, data = new { }, message = "" };
            if (data == null)
            {
                response.success = false;
                response.message = string.Format(Message.ArgNull, "data");
                return response;
            }

            DateTime? monthDesc = null;
            string branchNo = "";
            if (data["monthDesc"] == null)
            {
                response.success = false;
                response.message = string.Format(Message.ArgNull, "monthDesc");
                return response;
            }
            else
            {
                DateTime dt;
                // A parse failure is silent; monthDesc stays null and the request still goes to
                // the service.
                if (DateTime.TryParse(data["monthDesc"].ToObject<String>() + "-01", out dt))
                {
                    monthDesc = dt;
                }
            }

            if (data["branch_no"] == null)
            {
                response.success = false;
                response.message = string.Format(Message.ArgNull, "branch_no");
                return response;
            }
            else
            {
                branchNo = ((Object)data["branch_no"]).ToString();
                // ALL maps to an empty branch number before GetDailySales is called.
                branchNo = (branchNo == "ALL" ? "" : branchNo);
            }

            response = _monthlySalesReportService.GetDailySales(monthDesc, branchNo);
            return response;
        }
        /// <summary>
        /// 统计一个月内的金额分布
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        [HttpPost]
        public APP.Core.CodeResponseDTO<Object> LoadMonthlyAmountDistribution([FromBody]JObject data)
        {
            // Failure template. Success is left false here; it is never set to true in this
            // method.
            APP.Core.CodeResponseDTO<Object> response = new APP.Core.CodeResponseDTO<Object>() { code = 0, success = false, data = new { }, message = "" };
            if (data == null)
            {
                response.success = false;
                response.message = string.Format(Message.ArgNull, "data");
                return response;
            }

            DateTime? monthDesc = null;
            string branchNo = "";
            if (data["monthDesc"] == null)
            {
                response.success = false;
                response.message = string.Format(Message.ArgNull, "monthDesc");
                return response;
            }
            else
            {
                DateTime dt;
                // A yyyy-MM value plus -01 parses to the month's first day.
                if (DateTime.TryParse(data["monthDesc"].ToObject<String>() + "-01", out dt))
                {
                    monthDesc = dt;
                }
            }

            if (data["branch_no"] == null)
            {
                response.success = false;
                response.message = string.Format(Message.ArgNull, "branch_no");
                return response;
            }
            else
            {
                // A numeric branch_no such as 12 arrives here as the text 12.
                branchNo = ((Object)data["branch_no"]).ToString();
                branchNo = (branchNo == "ALL" ? "" : branchNo);
            }
            // Amount distribution for the resolved month and branch, returned as the service
            // builds it.
            response = _monthlySalesReportService.GetAmountDistribution(monthDesc, branchNo);
            return response;
        }
        /// <summary>
        /// 统计一个月的完成率
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        [HttpPost]
        public APP.Core.CodeResponseDTO<Object> LoadMonthlyCompletedRate([FromBody]JObject data)
        {
            // The same checks as the other monthly endpoints guard the completion rate query.
            APP.Core.CodeResponseDTO<Object> response = new APP.Core.CodeResponseDTO<Object>() { code = 0, success = false, data = new { }, message = "" };
            if (data == null)
            {
                response.success = false;
                response.message = string.Format(Message.ArgNull, "data");
                return response;
            }

            DateTime? monthDesc = null;
            string branchNo = "";
            if (data["monthDesc"] == null)
            {
                response.success = false;
                response.message = string.Format(Message.ArgNull, "monthDesc");
                return response;
            }
            else
            {
                DateTime dt;
                // Failure leaves monthDesc null rather than producing an error response.
                if (DateTime.TryParse(data["monthDesc"].ToObject<String>() + "-01", out dt))
                {
                    monthDesc = dt;
                }
            }

            if (data["branch_no"] == null)
            {
                response.success = false;
                response.message = string.Format(Message.ArgNull, "branch_no");
                return response;
            }
            else
            {
                branchNo = ((Object)data["branch_no"]).ToString();
                // ALL, exact case only, is sent as an empty string.
                branchNo = (branchNo == "ALL" ? "" : branchNo);
            }
            response = _monthlySalesReportService.GetCompletedRate(monthDesc, branchNo);
            return response;
        }
        /// <summary>
        /// 统计一个月内的会员销售
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        [HttpPost]
        public APP.Core.CodeResponseDTO<Object> LoadMonthlyMemberSales([FromBody]JObject data)
        {
            // Member sales follow the same validation: a null body, missing monthDesc or missing
            // branch_no returns early with success false.
            APP.Core.CodeResponseDTO<Object> response = new APP.Core.CodeResponseDTO<Object>() { code = 0, success = false, data = new { }, message = "" };
            if (data == null)
            {
                response.success = false;
                response.message = string.Format(Message.ArgNull, "data");
                return response;
            }

            DateTime? monthDesc = null;
            string branchNo = "";
            if (data["monthDesc"] == null)
            {
                response.success = false;
                response.message = string.Format(Message.ArgNull, "monthDesc");
                return response;
            }
            else
            {
                DateTime dt;
                // Appends -01 so a year-month value parses as the first day of that month.
                if (DateTime.TryParse(data["monthDesc"].ToObject<String>() + "-01", out dt))
                {
                    monthDesc = dt;
                }
            }

            if (data["branch_no"] == null)
            {
                response.success = false;
                response.message = string.Format(Message.ArgNull, "branch_no");
                return response;
            }
            else
            {
                branchNo = ((Object)data["branch_no"]).ToString();
                // Branch ALL is cleared to empty; any other text is passed as is.
                branchNo = (branchNo == "ALL" ? "" : branchNo);
            }

            // Forwards the possibly null month and the branch value to GetMemberSalesSummeries.
            response = _monthlySalesReportService.GetMemberSalesSummeries(monthDesc, branchNo);
            return response;
        }
        #endregion

    }

}
