/*
 * Serves picker lists and a few outbound calls: unapproved and report-scoped stock-check sheets,
 * visible storage places, contract templates, uploaded phone photos, message templates and
 * auto-reminder settings, plus SMS sending and service registration. Each list method joins a
 * shared SELECT constant with WHERE fragments and collects SqlParameters in one list, then passes
 * the text and the list to QueryPage or QueryRows. Helper fragments such as InSql and
 * BranchScopeSql add their parameters to that same list, so the SQL text and the list must be
 * built together. The two outbound calls share PostJson, and their addresses and accounts come
 * from appSettings.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Web;
using JalviNo.CalteNo.Common;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace JalviNo.CalteNo.Application.Common
{
    /// <summary>
    /// 通用服务：盘点批号、库位、合同模板、图片、短信与微服务注册
    /// </summary>
    public partial class CommonAppService
    {
        #region 盘点批号

        /// <summary>
        /// Shared by all check-sheet queries. The LEFT JOIN keeps sheets whose branch is missing
        /// from t_bd_branch_info, with a null name. check_status is the raw approve_flag value.
        /// </summary>
        private const string CheckNoSelect = "SELECT m.sheet_no AS id, b.branch_name AS name, m.branch_no, m.oper_date, m.approve_flag AS check_status"
            + " FROM t_im_check_master m LEFT JOIN t_bd_branch_info b ON b.branch_no = m.branch_no";

        /// <summary>
        /// 这些分店未审核的盘点批号
        /// </summary>
        public List<CheckNoDTO> QueryCheckNos(List<string> branches, string query, int? page, int? rows, out int total)
        {
            var ps = new List<SqlParameter> { Like(query) };
            string inSql = InSql("m.branch_no", branches, "branch", ps);
            // A null approve_flag counts as '0', so it is treated as unapproved. When InSql
            // returns an empty fragment, " AND 1 = 0" is appended so the query matches no rows
            // instead of every branch.
            string sql = CheckNoSelect + " WHERE ISNULL(m.approve_flag, '0') = '0' AND m.sheet_no LIKE @query" + (inSql == string.Empty ? " AND 1 = 0" : inSql);
            return QueryPage<CheckNoDTO>(sql, "id", ps, page, rows, out total);
        }

        /// <summary>
        /// 这些分店及以它们为店头的子仓未审核的盘点批号（总仓可见旗下子仓的盘点批号）
        /// </summary>
        public List<CheckNoDTO> QueryCheckNosNew(List<string> branches, string query, int? page, int? rows, out int total)
        {
            var ps = new List<SqlParameter>();
            string inSql = InSql("branch_header", branches, "header", ps);
            // Looks up only one level of children. For example, branches [A] plus sub-warehouses
            // A1 and A2 whose branch_header is A give [A, A1, A2]; a child of A1 is not added. If
            // InSql is empty, no lookup runs. ps here only feeds this lookup, and QueryCheckNos
            // builds its own list.
            var all = (branches ?? new List<string>()).Concat(inSql == string.Empty ? new List<string>()
                : GetData("SELECT branch_no FROM t_bd_branch_info WHERE 1 = 1" + inSql, ps).Rows.Cast<System.Data.DataRow>().Select(r => r["branch_no"].ToString().Trim()));
            return QueryCheckNos(all.Distinct().ToList(), query, page, rows, out total);
        }

        /// <summary>
        /// 手机端：这些分店未审核的盘点批号
        /// </summary>
        public List<CheckNoDTO> MQueryCheckNos(List<string> branches, string query, int? page, int? rows, out int total)
        {
            return QueryCheckNos(branches, query, page, rows, out total);
        }

        /// <summary>
        /// 按批号查盘点批号
        /// </summary>
        public List<CheckNoDTO> QueryCheckNoById(string id)
        {
            // A null id becomes "". There is no approval filter, so approved sheets are returned
            // too.
            return QueryRows<CheckNoDTO>(CheckNoSelect + " WHERE m.sheet_no = @id", new List<SqlParameter> { new SqlParameter("@id", (id ?? string.Empty).Trim()) });
        }

        /// <summary>
        /// 盘点分析报表的盘点批号：登录分店范围内的全部批号
        /// </summary>
        public List<CheckNoDTO> RptPDSheetAnalysisQueryCheckNos(bool isArea, string areaNo, string branchNo, string tradeType, string query, int? page, int? rows, string sort, string order, out int total)
        {
            // An empty typeStatus makes the "@type_status = ''" branch true, so sheets of every
            // approval status are returned.
            return RptPDSheetAnalysisQueryCheckNos(isArea, areaNo, branchNo, tradeType, query, string.Empty, page, rows, sort, order, out total);
        }

        /// <summary>
        /// 盘点分析报表的盘点批号：登录分店范围内、审核状态为 typeStatus（空为不限）的批号；按 sort（sheet_no、branch_no、oper_date）排序
        /// </summary>
        public List<CheckNoDTO> RptPDSheetAnalysisQueryCheckNos(bool isArea, string areaNo, string branchNo, string tradeType, string query, string typeStatus,
            int? page, int? rows, string sort, string order, out int total)
        {
            var ps = new List<SqlParameter> { Like(query), new SqlParameter("@type_status", (typeStatus ?? string.Empty).Trim()) };
            string sql = CheckNoSelect + " WHERE m.sheet_no LIKE @query AND (@type_status = '' OR ISNULL(m.approve_flag, '0') = @type_status)"
                + BranchScopeSql("m.branch_no", branchNo, tradeType, isArea, areaNo, ps);
            var columns = new Dictionary<string, string> { { "sheet_no", "id" }, { "branch_no", "branch_no" }, { "oper_date", "oper_date" } };
            // Only these three sort keys can reach the ORDER BY text; anything else, including
            // null, falls back to id. The order is ascending only for "asc" in any case. For
            // example, sort "oper_date" with order "ASC" gives "oper_date ASC", and sort "name"
            // with order null gives "id DESC".
            string orderBy = (columns.ContainsKey(sort ?? string.Empty) ? columns[sort] : "id") + (string.Equals(order, "asc", StringComparison.OrdinalIgnoreCase) ? " ASC" : " DESC");
            return QueryPage<CheckNoDTO>(sql, orderBy, ps, page, rows, out total);
        }

        #endregion

        #region 库位、合同模板

        private const string PlaceSelect = "SELECT place_no AS id, place_name AS name, branch_no FROM t_bd_place_info WHERE branch_no = @branch_no AND ISNULL(display_flag, '1') <> '0'";

        /// <summary>按编码查登录分店在用的库位</summary>
        public List<PlaceInfoDTO> QueryPalceInfoById(string id, string branchNo)
        {
            return QueryCodeById<PlaceInfoDTO>(PlaceSelect, "place_no", "place_name", id, new List<SqlParameter> { new SqlParameter("@branch_no", branchNo ?? string.Empty) });
        }

        /// <summary>登录分店在用的库位</summary>
        public List<PlaceInfoDTO> QueryPalceInfos(string query, int? page, int? rows, string branchNo, out int total)
        {
            return QueryCodes<PlaceInfoDTO>(PlaceSelect, "place_no", "place_name", null, query, page, rows, out total, new List<SqlParameter> { new SqlParameter("@branch_no", branchNo ?? string.Empty) });
        }

        private const string ContractSelect = "SELECT template_no AS id, template_name AS name, flow_type FROM t_bd_contract_template";

        /// <summary>合同模板（flowType 为流程类型，空为不限）</summary>
        public List<ContractDTO> QueryContracts(string query, string flowType, int? page, int? rows, out int total)
        {
            var ps = new List<SqlParameter> { new SqlParameter("@flow_type", (flowType ?? string.Empty).Trim()) };
            // An empty flowType makes the first condition true, so templates of every flow type
            // are listed.
            return QueryCodes<ContractDTO>(ContractSelect + " WHERE (@flow_type = '' OR flow_type = @flow_type)", "template_no", "template_name", null, query, page, rows, out total, ps);
        }

        /// <summary>按编码查合同模板</summary>
        public List<ContractDTO> QueryContractById(string code)
        {
            return QueryCodeById<ContractDTO>(ContractSelect, "template_no", "template_name", code);
        }

        #endregion

        #region 图片

        /// <summary>
        /// 手机端上传的图片（~/Photo 下 typeNo 目录里的文件，typeNo 为空时为 ~/Photo 本身），最新的在前
        /// </summary>
        public List<PhonePicture> QueryPhonePicture(Dictionary<string, object> query)
        {
            string typeNo = DicStr(query, "typeNo");
            // For example, typeNo "A" gives "~/Photo/A/", and an empty typeNo gives "~/Photo/".
            // pic_url keeps this app-relative form, not the mapped disk path.
            string relative = "~/Photo/" + (typeNo == string.Empty ? string.Empty : typeNo + "/");
            // MapPath needs a current HTTP request, so this works only while a request is being
            // served.
            string dir = HttpContext.Current.Server.MapPath(relative);
            if (!Directory.Exists(dir))
            {
                return new List<PhonePicture>();
            }
            // GetFiles() lists only the top directory, not subfolders. memo carries the last write
            // time as text, and the list is sorted newest first.
            return new DirectoryInfo(dir).GetFiles().OrderByDescending(f => f.LastWriteTime)
                .Select(f => new PhonePicture { id = f.Name, type_no = typeNo, pic_url = relative + f.Name, memo = f.LastWriteTime.ToString("yyyy-MM-dd HH:mm:ss") }).ToList();
        }

        #endregion

        #region 短信、微服务注册

        /// <summary>
        /// 常用短信模板
        /// </summary>
        public List<MessCommUsedDTO> QueryMessTemplates()
        {
            return QueryRows<MessCommUsedDTO>("SELECT template_id AS id, title, content FROM t_sys_mess_template ORDER BY template_id", new List<SqlParameter>());
        }

        /// <summary>
        /// 储值到期自动提醒的设置（系统参数 auto_mess_flag、auto_mess_days、auto_mess_content）
        /// </summary>
        public AutoMessSettingDTO QueryAutoMessSetting()
        {
            return new AutoMessSettingDTO
            {
                auto_flag = GetSystemVarById("auto_mess_flag", "0"),
                days = SIConverter.TryInt(GetSystemVarById("auto_mess_days", "0")),
                mess_content = GetSystemVarById("auto_mess_content", string.Empty)
            };
        }

        /// <summary>
        /// POST 一个 JSON 请求，返回应答的 JSON；没有应答时为 null
        /// </summary>
        private static JObject PostJson(string url, object body)
        {
            // UTF-8 encoding covers both the request body and the decoded reply, so Chinese
            // content survives the round trip.
            using (var client = new WebClient { Encoding = Encoding.UTF8 })
            {
                client.Headers[HttpRequestHeader.ContentType] = "application/json";
                try
                {
                    // UploadString posts the serialized body. Only a WebException is turned into
                    // null; a reply that is not a JSON object makes JObject.Parse throw out of
                    // this method.
                    return JObject.Parse(client.UploadString(url, JsonConvert.SerializeObject(body)));
                }
                catch (WebException)
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// 经短信网关（设置 messageSend，账号 userId / userPwd / linkID）发一条短信；网关应答 code 为 0 时成功，否则 message 为原因
        /// </summary>
        public bool SendMessageByJxt(string content, string mobile, ref string message)
        {
            string url = ConfigurationManager.AppSettings["messageSend"];
            if (string.IsNullOrWhiteSpace(url))
            {
                message = "未设置短信网关地址（messageSend）";
                return false;
            }
            // mobile must not be null, because Trim is called on it. The anonymous object's
            // property names become the JSON keys the gateway receives.
            JObject reply = PostJson(url, new
            {
                userId = ConfigurationManager.AppSettings["userId"] ?? string.Empty,
                userPwd = ConfigurationManager.AppSettings["userPwd"] ?? string.Empty,
                linkID = ConfigurationManager.AppSettings["linkID"] ?? string.Empty,
                mobile = mobile.Trim(),
                content
            });
            if (reply == null)
            {
                message = "短信网关无应答：" + url;
                return false;
            }
            // message is set from the reply even on success, and is empty when the reply has no
            // message key.
            message = (string)reply["message"] ?? string.Empty;
            // The string cast accepts both "0" and a numeric 0 in JSON. A missing code gives null
            // and so a failure.
            return (string)reply["code"] == "0";
        }

        /// <summary>
        /// 向微服务注册中心（设置 WapRegisterUrl）登记本系统各分店的网店编号；中心应答 code 为 0 时成功，没有设置地址时不登记
        /// </summary>
        public bool WapRegisterService()
        {
            string url = ConfigurationManager.AppSettings["WapRegisterUrl"];
            if (string.IsNullOrWhiteSpace(url))
            {
                return false;
            }
            // The body is {"shops":[{"shop_id":…,"shop_name":…}]}. The result is false when the
            // URL is unset, there is no reply, or code is not 0.
            JObject reply = PostJson(url, new { shops = QueryAllShopId().Select(s => new { shop_id = s.id, shop_name = s.name }) });
            return reply != null && (string)reply["code"] == "0";
        }

        #endregion
    }
}
