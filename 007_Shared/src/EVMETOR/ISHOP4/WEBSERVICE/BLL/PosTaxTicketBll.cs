/*
 * Reads e-invoice settings from system parameters and keeps invoice records for sale flow numbers
 * in t_rpt_tax_ticket_master, with lookups over that table and over t_rm_saleflow. CreateTaxTicket
 * checks that the flow number exists in the sales flow and has no record yet, then inserts a row
 * and writes the new identity back into the caller's entity. TaxTicketQuery and FindSaleFlow both
 * build their filters through Where. Where turns a column-to-value dictionary into parameterized
 * equality tests joined by AND, after checking each key against a fixed column list for that
 * table. All database work goes through DBHelper, and the class keeps no state beyond its static
 * column list.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using EVMETOR.ISHOP4.DAL;
using JalviNo.CalteNo.Application.Rpt;
using JalviNo.CalteNo.Common;

namespace EVMETOR.ISHOP4.WEBSERVICE.BLL
{
    /// <summary>
    /// 扫描开票：电子发票（百旺）参数与销售单的开票记录
    /// </summary>
    public class PosTaxTicketBll
    {
        /// <summary>
        /// This list is both the SELECT list and the set of allowed filter keys in TaxTicketQuery,
        /// so adding a column makes it readable and filterable at once; every name the row mapping
        /// reads must be in this list, or the DataRow lookup throws.
        /// </summary>
        private static readonly string[] TicketColumns = { "id", "flow_no", "branch_no", "buyer_name", "buyer_tax_no", "email", "ticket_amt", "ticket_code", "ticket_no", "ticket_url", "oper_id", "oper_date" };

        /// <summary>百旺开票参数（系统参数tax_url、tax_no、tax_seller、tax_drawer、tax_rate）</summary>
        public TaxTicketSetDTO GetTaxTicketSet()
        {
            decimal rate;
            // When the stored text is not a decimal, for example "13%", TryParse leaves rate at 0;
            // "0.13" parses to 0.13.
            decimal.TryParse(PubClass.GetSystemValue("tax_rate", "0"), out rate);
            return new TaxTicketSetDTO
            {
                tax_url = PubClass.GetSystemValue("tax_url", string.Empty),
                tax_no = PubClass.GetSystemValue("tax_no", string.Empty),
                seller_name = PubClass.GetSystemValue("tax_seller", string.Empty),
                drawer = PubClass.GetSystemValue("tax_drawer", string.Empty),
                tax_rate = rate
            };
        }

        /// <summary>记下销售单开具的发票：流水号须存在于销售流水，且未开过票</summary>
        public bool CreateTaxTicket(RptTaxTicketMasterDTO entity, ref string err)
        {
            // A null entity or an empty flow number stops here before any database call; err is
            // written only on the failure paths.
            if (entity == null || string.IsNullOrEmpty(entity.flow_no))
            {
                err = "销售流水号不能为空！";
                return false;
            }
            // COUNT counts rows, so a flow number with several item rows passes exactly like one
            // with a single row; only a count of zero is rejected.
            if (Convert.ToInt32(DBHelper.ExecuteScalar("SELECT COUNT(*) FROM t_rm_saleflow WHERE flow_no = @flow", DBHelper.Param("@flow", entity.flow_no))) == 0)
            {
                err = "销售流水[" + entity.flow_no + "]不存在！";
                return false;
            }
            // This check rejects a second record for the same flow number, so through this method
            // each sale gets at most one invoice row.
            if (Convert.ToInt32(DBHelper.ExecuteScalar("SELECT COUNT(*) FROM t_rpt_tax_ticket_master WHERE flow_no = @flow", DBHelper.Param("@flow", entity.flow_no))) > 0)
            {
                err = "销售流水[" + entity.flow_no + "]已开票！";
                return false;
            }
            // The insert and SCOPE_IDENTITY run in one batch, so the returned identity belongs to
            // this insert; oper_date comes from the database clock, not from the entity.
            object id = DBHelper.ExecuteScalar("INSERT INTO t_rpt_tax_ticket_master (flow_no, branch_no, buyer_name, buyer_tax_no, email, ticket_amt, ticket_code, ticket_no, ticket_url, oper_id, oper_date) " +
                "VALUES (@flow, @branch, @buyer, @taxno, @email, @amt, @code, @no, @url, @oper, GETDATE()); SELECT SCOPE_IDENTITY()",
                DBHelper.Param("@flow", entity.flow_no), DBHelper.Param("@branch", entity.branch_no), DBHelper.Param("@buyer", entity.buyer_name), DBHelper.Param("@taxno", entity.buyer_tax_no),
                DBHelper.Param("@email", entity.email), DBHelper.Param("@amt", entity.ticket_amt), DBHelper.Param("@code", entity.ticket_code), DBHelper.Param("@no", entity.ticket_no),
                DBHelper.Param("@url", entity.ticket_url), DBHelper.Param("@oper", entity.oper_id));
            // SCOPE_IDENTITY returns a numeric value, so it is converted to long before being
            // stored on the caller's entity as the new id.
            entity.id = Convert.ToInt64(id);
            return true;
        }

        /// <summary>删除开票记录</summary>
        public bool DeleteTaxTicket(long id, ref string err)
        {
            // Success means at least one row was deleted; zero rows is reported as a missing
            // record.
            if (DBHelper.ExecuteNonQuery("DELETE FROM t_rpt_tax_ticket_master WHERE id = @id", DBHelper.Param("@id", id)) > 0) return true;
            err = "发票记录[" + id + "]不存在！";
            return false;
        }

        /// <summary>按条件（列名=值）查开票记录</summary>
        public List<RptTaxTicketMasterDTO> TaxTicketQuery(Dictionary<string, object> condition)
        {
            var ps = new List<SqlParameter>();
            // Arguments are evaluated left to right, so Where fills ps while the SQL text is built
            // and only then does ps.ToArray() run; swapping the two would send no parameters.
            DataTable dt = DBHelper.GetData("SELECT " + string.Join(", ", TicketColumns) + " FROM t_rpt_tax_ticket_master" + Where(condition, TicketColumns, ps) + " ORDER BY id", ps.ToArray());
            var list = new List<RptTaxTicketMasterDTO>();
            foreach (DataRow row in dt.Rows)
            {
                // Every string column is trimmed, and DBNull becomes null rather than an empty
                // string.
                Func<string, string> s = c => row[c] == DBNull.Value ? null : row[c].ToString().Trim();
                list.Add(new RptTaxTicketMasterDTO
                {
                    id = Convert.ToInt64(row["id"]), flow_no = s("flow_no"), branch_no = s("branch_no"), buyer_name = s("buyer_name"), buyer_tax_no = s("buyer_tax_no"),
                    email = s("email"), ticket_amt = row["ticket_amt"] == DBNull.Value ? 0m : Convert.ToDecimal(row["ticket_amt"]), ticket_code = s("ticket_code"),
                    ticket_no = s("ticket_no"), ticket_url = s("ticket_url"), oper_id = s("oper_id"),
                    oper_date = row["oper_date"] == DBNull.Value ? (DateTime?)null : Convert.ToDateTime(row["oper_date"])
                });
            }
            return list;
        }

        /// <summary>按条件（列名=值）查销售流水</summary>
        public DataTable FindSaleFlow(Dictionary<string, object> condition)
        {
            var ps = new List<SqlParameter>();
            // Only flow_no, branch_no and item_no are accepted as keys here; a null or empty
            // condition returns every row of t_rm_saleflow, ordered by flow_id.
            return DBHelper.GetData("SELECT * FROM t_rm_saleflow" + Where(condition, new[] { "flow_no", "branch_no", "item_no" }, ps) + " ORDER BY flow_id", ps.ToArray());
        }

        private static string Where(Dictionary<string, object> condition, string[] columns, List<SqlParameter> ps)
        {
            var parts = new List<string>();
            // A null condition is treated as an empty dictionary, so it adds no filter instead of
            // throwing.
            foreach (var pair in condition ?? new Dictionary<string, object>())
            {
                if (Array.IndexOf(columns, pair.Key) < 0) throw new ArgumentException("不支持的查询条件：" + pair.Key);
                parts.Add(pair.Key + " = @" + pair.Key);
                ps.Add(DBHelper.Param("@" + pair.Key, pair.Value));
            }
            // The leading space lets callers append the result straight after the table name, and
            // an empty condition gives an empty string, which leaves the query unfiltered.
            return parts.Count == 0 ? string.Empty : " WHERE " + string.Join(" AND ", parts);
        }
    }
}
