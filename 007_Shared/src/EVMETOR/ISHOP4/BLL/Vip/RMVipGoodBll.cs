/*
 * Reads and maintains member gift records in t_rm_vip_good. The paged list and the single-row
 * lookup share the Columns and From fragments, so both return the same shape, and Params builds
 * one parameter set that both insert and update use.
 */
using System.Data;
using System.Data.SqlClient;
using EVMETOR.ISHOP4.DAL;
using EVMETOR.ISHOP4.MODEL;

namespace EVMETOR.ISHOP4.BLL
{
    /// <summary>
    /// 会员礼品（t_rm_vip_good）：积分兑换的商品（vg_type 0）或礼券（vg_type 1），按分店设置，ALL为所有分店
    /// </summary>
    public partial class RMVipGoodBll
    {
        /// <summary>
        /// item_name comes from the certificate when vg_type is '1' and from the item otherwise. A
        /// branch_no of 'ALL' shows the all-branches label instead of a branch_info lookup.
        /// </summary>
        private const string Columns = "g.flow_id, g.item_no, CASE WHEN g.vg_type = '1' THEN c.cert_name ELSE i.item_name END AS item_name, g.vg_type, "
            + "c.cert_name AS cert_type, c.cert_amt, g.vg_num, g.vip_limit_qty, g.vg_vip_num, g.vg_vip_cash, g.vg_bdate, g.vg_edate, g.branch_no, "
            + "CASE WHEN g.branch_no = 'ALL' THEN N'所有分店' ELSE b.branch_name END AS branch_name, g.branch_flag";

        /// <summary>
        /// item_no is joined both to items and to certificates, because it holds either kind of
        /// code depending on vg_type. The LEFT JOINs keep gifts whose item, certificate or branch
        /// record is missing.
        /// </summary>
        private const string From = "FROM t_rm_vip_good g LEFT JOIN t_bd_item_info i ON i.item_no = g.item_no LEFT JOIN t_rm_cert_info c ON c.cert_code = g.item_no "
            + "LEFT JOIN t_bd_branch_info b ON b.branch_no = g.branch_no";

        /// <summary>
        /// 礼品列表：总部（tradeType为0）看全部，门店只看本店与所有分店（ALL）的礼品；关键字匹配礼品编码、礼品名称、分店，分页
        /// </summary>
        public PagingBase GetGoodsList(PagingBase pmodel, string branchNo, string tradeType, string keyword)
        {
            // Null arguments are sent as empty strings. An empty keyword matches every row, and a
            // null tradeType is not '0', so only the branch's own and ALL gifts are listed. The
            // keyword sits inside LIKE, so a % or _ in it acts as a wildcard.
            return PagingQuery.Fill(pmodel, Columns,
                From + " WHERE (@trade = '0' OR g.branch_no IN (@branch, 'ALL')) AND (@key = '' OR g.item_no LIKE '%' + @key + '%' OR i.item_name LIKE '%' + @key + '%' "
                + "OR c.cert_name LIKE '%' + @key + '%' OR g.branch_no LIKE '%' + @key + '%' OR b.branch_name LIKE '%' + @key + '%')",
                "g.flow_id", new[] { "item_no", "item_name", "branch_no", "vg_vip_num", "vg_bdate", "vg_edate" },
                DBHelper.Param("@trade", tradeType ?? string.Empty), DBHelper.Param("@branch", branchNo ?? string.Empty), DBHelper.Param("@key", keyword ?? string.Empty));
        }

        /// <summary>
        /// 一条礼品（按流水号）
        /// </summary>
        public DataTable GetGoodsList(decimal flowId)
        {
            // Returns an empty table for an unknown flowId.
            return DBHelper.GetData("SELECT " + Columns + " " + From + " WHERE g.flow_id = @flow_id", DBHelper.Param("@flow_id", flowId));
        }

        /// <summary>
        /// 新增礼品
        /// </summary>
        public int InsertVipGoods(t_rm_vip_good model)
        {
            // flow_id is not inserted. The extra @flow_id parameter from Params is simply unused.
            return DBHelper.ExecuteNonQuery("INSERT INTO t_rm_vip_good (item_no, vg_type, vg_num, vip_limit_qty, vg_vip_num, vg_vip_cash, vg_bdate, vg_edate, branch_no, branch_flag) "
                + "VALUES (@item_no, @vg_type, @vg_num, @vip_limit_qty, @vg_vip_num, @vg_vip_cash, @vg_bdate, @vg_edate, @branch_no, @branch_flag)", Params(model));
        }

        /// <summary>
        /// 修改礼品（按流水号；商品、类型、分店不变）
        /// </summary>
        public int UpdateVipGoods(t_rm_vip_good model)
        {
            // Returns 0 when no gift has the model's flow_id.
            return DBHelper.ExecuteNonQuery("UPDATE t_rm_vip_good SET vg_num = @vg_num, vip_limit_qty = @vip_limit_qty, vg_vip_num = @vg_vip_num, vg_vip_cash = @vg_vip_cash, "
                + "vg_bdate = @vg_bdate, vg_edate = @vg_edate, branch_flag = @branch_flag WHERE flow_id = @flow_id", Params(model));
        }

        /// <summary>
        /// 删除礼品
        /// </summary>
        public int DelVipGoods(decimal flowId)
        {
            return DBHelper.ExecuteNonQuery("DELETE FROM t_rm_vip_good WHERE flow_id = @flow_id", DBHelper.Param("@flow_id", flowId));
        }

        /// <summary>
        /// Null model fields become DBNull through DBHelper.Param.
        /// </summary>
        private static SqlParameter[] Params(t_rm_vip_good m)
        {
            return new[]
            {
                DBHelper.Param("@flow_id", m.flow_id), DBHelper.Param("@item_no", m.item_no), DBHelper.Param("@vg_type", m.vg_type),
                DBHelper.Param("@vg_num", m.vg_num), DBHelper.Param("@vip_limit_qty", m.vip_limit_qty),
                DBHelper.Param("@vg_vip_num", m.vg_vip_num), DBHelper.Param("@vg_vip_cash", m.vg_vip_cash), DBHelper.Param("@vg_bdate", m.vg_bdate),
                DBHelper.Param("@vg_edate", m.vg_edate), DBHelper.Param("@branch_no", m.branch_no), DBHelper.Param("@branch_flag", m.branch_flag)
            };
        }
    }
}
