/*
 * Lists multi-unit items per spec code, counts them and pages them for export, all through one
 * shared select list and FROM clause.
 */
using System;
using System.Data;
using EVMETOR.ISHOP4.DAL;
using EVMETOR.ISHOP4.MODEL;

namespace EVMETOR.ISHOP4.BLL
{
    /// <summary>
    /// 微商城多单位商品（t_bd_item_multi_unit：规格编码spec_no为基础代码GG，每个规格下的商品及单位、数量、售价）
    /// </summary>
    public partial class BDItemMultiUnitBll
    {
        internal const string Columns = "u.spec_no, u.item_no, i.item_name, u.unit_no, u.unit_qty, ISNULL(p.sale_price, i.sale_price) AS sale_price";

        internal const string From = "FROM t_bd_item_multi_unit u LEFT JOIN t_bd_item_info i ON i.item_no = u.item_no"
            + " LEFT JOIN t_pc_branch_price p ON p.item_no = u.item_no AND p.branch_no = @branch_no";

        /// <summary>
        /// 规格specNo下的商品（售价取门店价格，没有时取商品档案）
        /// </summary>
        public DataTable SelectList(string specNo, string branchNo)
        {
            return DBHelper.GetData("SELECT " + Columns + " " + From + " WHERE u.spec_no = @spec_no ORDER BY u.item_no",
                DBHelper.Param("@spec_no", specNo), DBHelper.Param("@branch_no", branchNo));
        }

        /// <summary>
        /// 多单位商品的行数
        /// </summary>
        public int GetListCount()
        {
            return Convert.ToInt32(DBHelper.ExecuteScalar("SELECT COUNT(*) FROM t_bd_item_multi_unit"));
        }

        /// <summary>
        /// 一页多单位商品（导出用，售价取商品档案）
        /// </summary>
        public PagingBase GetPageData(PagingBase pageModel)
        {
            // The branch parameter is passed only because From needs it; rows are ordered by spec
            // code, then item.
            return PagingQuery.Fill(pageModel, Columns, From + " WHERE 1 = 1", "u.spec_no, u.item_no", null, DBHelper.Param("@branch_no", string.Empty));
        }
    }
}
