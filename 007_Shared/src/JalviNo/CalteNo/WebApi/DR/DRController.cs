/*
 * Decrypts the query in model.id, reads one technician's work times for a branch and date in time
 * order, and wraps them in a DRResult. Any failure, such as bad cipher text, invalid JSON, an
 * unparsable date or a database error, ends with success false, the exception message and an empty
 * data list.
 */
using System;
using System.Collections.Generic;
using System.Data;
using EVMETOR.ISHOP4.DAL;
using JalviNo.CalteNo.Common;
using JalviNo.CalteNo.WebApi.DR.Models;
using Newtonsoft.Json.Linq;

namespace JalviNo.CalteNo.WebApi.DR
{
    /// <summary>
    /// 服务预约：技师的可预约时间
    /// </summary>
    public class DRController
    {
        /// <summary>
        /// 技师某日的排班时间点（HH:mm）。model.id为AES加密的JSON：id技师、id2门店、date日期
        /// </summary>
        public DRResult<List<string>> QueryTechnicianWorkTimes(SearchModel model)
        {
            // data starts as an empty list, so the reply carries a list even when the query fails.
            var result = new DRResult<List<string>> { data = new List<string>() };
            try
            {
                JObject q = JObject.Parse(AESHelper.Decrypt(model.id));
                // Values are passed as parameters, and the date is parsed with DateTime.Parse
                // under the current culture; a missing JSON key turns into a null string.
                DataTable dt = DBHelper.GetData("SELECT work_time FROM t_rm_technician_worktime WHERE technician_no = @tech AND branch_no = @branch AND work_date = @date ORDER BY work_time",
                    DBHelper.Param("@tech", (string)q["id"]), DBHelper.Param("@branch", (string)q["id2"]), DBHelper.Param("@date", DateTime.Parse((string)q["date"])));
                foreach (DataRow row in dt.Rows)
                {
                    result.data.Add(row["work_time"].ToString().Trim());
                }
                // Set only after every row is read, so the reply never reports success with a
                // partial list.
                result.success = true;
            }
            catch (Exception ex)
            {
                result.message = ex.Message;
            }
            return result;
        }
    }
}

namespace JalviNo.CalteNo.WebApi.DR.Models
{
    /// <summary>预约查询参数（加密的JSON）</summary>
    public class SearchModel
    {
        public string id { get; set; }
    }

    /// <summary>预约接口应答</summary>
    public class DRResult<T>
    {
        public bool success { get; set; }
        public string message { get; set; }
        public T data { get; set; }
    }
}
