/*
 * Two HTTP POST endpoints on the partial CommonController read contract template lookups from a
 * JSON body, pass them to ComAS, and wrap the results in response DTOs. QueryContracts checks that
 * rows and page are present and can drop paging through loadAll. It returns one page of rows plus
 * a total count. QueryContractById looks up a single code and fills data only when exactly one
 * match comes back. Validation problems and caught exceptions are reported through success and
 * message rather than thrown to the caller.
 */
using JalviNo.CalteNo.Application.Common;
using JalviNo.CalteNo.Application.Core;
using JalviNo.CalteNo.Common;
using JalviNo.CalteNo.Entity;
using EVMETOR.Common;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Web;
using System.Web.Http;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace JalviNo.CalteNo.WebApi.Common
{
    public partial class CommonController : BaseController
    {
        protected static readonly string _exportDirName = "ExportFiles";

        /// <summary>
        /// 合同模板查询
        /// </summary>
        /// <param name="data"></param>
        [HttpPost]
        public GridResponseDTO<ContractDTO> QueryContracts([FromBody]JObject data)
        {
            GridResponseDTO<ContractDTO> response = new GridResponseDTO<ContractDTO>();

            if (data == null)
            {
                response.success = false;
                response.message = string.Format(JalviNo.CalteNo.Common.Message.ArgNull, "data");
                return response;
            }
            // This checks only that the keys exist. The values are converted inside the try, so a
            // non-numeric value ends in the catch block with the conversion's message.
            if (data["rows"] == null)
            {
                response.success = false;
                response.message = string.Format(JalviNo.CalteNo.Common.Message.ArgNull, "rows");
                return response;
            }
            if (data["page"] == null)
            {
                response.success = false;
                response.message = string.Format(JalviNo.CalteNo.Common.Message.ArgNull, "page");
                return response;
            }

            try
            {
                int? rows = data["rows"].ToObject<int?>();
                int? page = data["page"].ToObject<int?>();
                // A missing loadAll counts as false. When it is true, page and rows become null so
                // ComAS is asked for the full result instead of one page.
                bool loadAll = data["loadAll"] != null ? data["loadAll"].ToObject<bool>() : false;
                if (loadAll)
                {
                    rows = null;
                    page = null;
                }

                // A missing query or flow_type is passed on as an empty string, not null.
                string query = data["query"] == null ? "" : data["query"].ToObject<string>();
                string flowType = data["flow_type"] == null ? "" : data["flow_type"].ToObject<string>();

                int count = 0;
                List<ContractDTO> contracts = ComAS.QueryContracts(query, flowType, page, rows, out count);
                // With loadAll the total comes from the list size, not from the out count. For
                // example, 37 returned contracts give a total of 37.
                if (loadAll)
                {
                    count = contracts.Count;
                }
                // A null or empty list leaves rows empty, but total is still set from count.
                if (contracts != null && contracts.Count > 0)
                {
                    response.rows.AddRange(contracts);
                }
                response.total = count;

                return response;
            }
            catch (Exception e)
            {
                response.success = false;
                response.message = e.Message;
                return response;
            }
        }

        /// <summary>
        /// 合同查询
        /// </summary>
        /// <param name="data"></param>
        [HttpPost]
        public QueryOneResponseDTO<ContractDTO> QueryContractById([FromBody]JObject data)
        {
            QueryOneResponseDTO<ContractDTO> response = new QueryOneResponseDTO<ContractDTO>();
            try
            {
                if (data == null)
                {
                    response.success = false;
                    response.message = string.Format(JalviNo.CalteNo.Common.Message.ArgNull, "data");
                    return response;
                }
                if (data["id"] == null)
                {
                    response.success = false;
                    response.message = string.Format(JalviNo.CalteNo.Common.Message.ArgNull, "id");
                    return response;
                }
                string code = data["id"].ToObject<string>();
                // The code is trimmed before the check, so an id of "   " is rejected as blank.
                if (string.IsNullOrEmpty(code.Trim()))
                {
                    response.success = false;
                    response.message = string.Format("请输入模板编码！", code);
                    return response;
                }

                List<ContractDTO> contracts = ComAS.QueryContractById(code);
                if (contracts != null && contracts.Count > 0)
                {
                    // Several matches are treated as ambiguous: data stays null, but count carries
                    // the number of matches. Two matches give data null and count 2, which lets
                    // the caller tell this apart from no match.
                    if (contracts.Count > 1)
                    {
                        response.data = null;
                        response.count = contracts.Count;

                    }
                    else
                    {
                        response.data = contracts[0];
                        response.count = contracts.Count;

                    }
                }
                else
                {
                    // No match gives count 0 and a message naming the code. success is not set to
                    // false on this path.
                    response.data = null;
                    response.count = 0;
                    response.message = string.Format("合同模板【{0}】不存在！", code);

                }


                return response;
            }
            catch (Exception e)
            {
                // Any exception in lookup or conversion becomes a failed response carrying the
                // exception's message.
                response.success = false;
                response.message = e.Message;
                return response;
            }
        }
    }
}
