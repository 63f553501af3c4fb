/*
 * Lists wholesale sales and return sheets through the base report service with the sheet column
 * set, and adds a batch update of their delivery status.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using EVMETOR.ISHOP4.DAL;

namespace JalviNo.CalteNo.Application.Wsm
{
    /// <summary>
    /// 批发单据查询：每张批发销售、退货单一行（客户、分店、业务员、出货状态、单据金额），可批量设出货状态
    /// </summary>
    public class RptWholesaleQueryAppService : RptWholesaleAppService<RptWholesaleQueryDTO>
    {
        public RptWholesaleQueryAppService() : base(WsmColumns.Sheet, WsmDim.Sheet)
        {
        }

        /// <summary>
        /// 批量出货：把所列批发单据的出货状态设为 deliveryStatus；没有单据或一张也没改到时返回false，error 说明原因
        /// </summary>
        public bool BatchDeliverStatus(List<string> sheetnos, string deliveryStatus, ref string error)
        {
            if (sheetnos == null || sheetnos.Count == 0)
            {
                error = "请选择要出货的单据！";
                return false;
            }
            var parameters = new List<SqlParameter> { new SqlParameter("@delivery_status", deliveryStatus ?? string.Empty) };
            // Builds one numbered parameter per sheet number, so three numbers give @sheet_no0,
            // @sheet_no1 and @sheet_no2.
            parameters.AddRange(sheetnos.Select((no, i) => new SqlParameter("@sheet_no" + i, no ?? string.Empty)));
            // The trans_no filter limits the update to SO and RI sheets, so a number belonging to
            // any other sheet type is counted as not found.
            int rows = DBHelper.ExecuteNonQuery("UPDATE t_pm_sheet_master SET delivery_status = @delivery_status WHERE trans_no IN ('SO', 'RI') AND sheet_no IN ("
                + string.Join(", ", sheetnos.Select((no, i) => "@sheet_no" + i)) + ")", parameters.ToArray());
            // rows counts the sheets actually updated, so success is reported even if only some of
            // the listed numbers matched.
            if (rows == 0)
            {
                error = "所选单据不存在！";
                return false;
            }
            return true;
        }
    }
}
