/*
 * Builds one grouped SQL report query over approved wholesale sheets from two pieces that
 * subclasses pass in: a measure fragment from WsmColumns and an ordered list of WsmDim dimensions.
 * CreateReportSql puts the dimensions' columns, the measures and an optional group_key in SELECT.
 * It joins sheet master and detail with the item, branch and customer tables plus each dimension's
 * extra join, applies date, branch, sheet-type, state and request filters, and groups by the
 * dimensions' expressions. Subclasses change behavior only through TransWhere, StateWhere and
 * DefaultSortField, and every filter helper appends its SqlParameter objects to the one list
 * passed through the call.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using JalviNo.CalteNo.Application.Core;
using Newtonsoft.Json.Linq;

namespace JalviNo.CalteNo.Application.Wsm
{
    /// <summary>
    /// 批发报表的一个汇总维度：SELECT 中的列（含别名）、GROUP BY 的表达式、需要的关联表
    /// </summary>
    public class WsmDim
    {
        /// <summary>
        /// Select and GroupBy are raw SQL over the aliases m, d, i, b and s that CreateReportSql
        /// defines. The join is appended as is, so a non-empty value must begin with a space.
        /// </summary>
        public WsmDim(string key, string select, string groupBy, string join = "")
        {
            Key = key;
            Select = select;
            GroupBy = groupBy;
            Join = join;
        }

        /// <summary>维度的编号列（单维度报表的默认排序）</summary>
        public string Key { get; private set; }

        /// <summary>SELECT 中的列（含别名）</summary>
        public string Select { get; private set; }

        /// <summary>GROUP BY 的表达式</summary>
        public string GroupBy { get; private set; }

        /// <summary>需要的关联表（以 LEFT JOIN 开头，没有时为空串）</summary>
        public string Join { get; private set; }

        /// <summary>分店</summary>
        public static readonly WsmDim Branch = new WsmDim("branch_no", "m.branch_no, MAX(ISNULL(b.branch_name, '')) AS branch_name", "m.branch_no");

        /// <summary>分店区域（t_bd_branch_info.branch_clsno）</summary>
        public static readonly WsmDim BranchArea = new WsmDim("branch_clsno", "ISNULL(b.branch_clsno, '') AS branch_clsno, MAX(ISNULL(ba.branch_clsname, '')) AS branch_clsname",
            "ISNULL(b.branch_clsno, '')", " LEFT JOIN t_bd_branch_area ba ON ba.branch_clsno = b.branch_clsno");

        /// <summary>商品类别</summary>
        public static readonly WsmDim Cls = new WsmDim("item_clsno", "ISNULL(i.item_clsno, '') AS item_clsno, MAX(ISNULL(c.item_clsname, '')) AS item_clsname",
            "ISNULL(i.item_clsno, '')", " LEFT JOIN t_bd_item_cls c ON c.item_clsno = i.item_clsno");

        /// <summary>商品大类：商品类别所属的顶级类别（没有上级的类别，编码是商品类别的前缀）</summary>
        public static readonly WsmDim BigCls = new WsmDim("item_clsno", "ISNULL(g.item_clsno, '') AS item_clsno, MAX(ISNULL(g.item_clsname, '')) AS item_clsname",
            "ISNULL(g.item_clsno, '')", " LEFT JOIN t_bd_item_cls g ON ISNULL(g.cls_parent, '') = '' AND i.item_clsno LIKE g.item_clsno + '%'");

        /// <summary>品牌</summary>
        public static readonly WsmDim Brand = new WsmDim("item_brand", "ISNULL(i.item_brand, '') AS item_brand, MAX(ISNULL(r.item_brandname, '')) AS item_brandname",
            "ISNULL(i.item_brand, '')", " LEFT JOIN t_bd_item_brand r ON r.item_brand = i.item_brand");

        /// <summary>商品</summary>
        public static readonly WsmDim Item = new WsmDim("item_no", "d.item_no, MAX(ISNULL(i.item_name, '')) AS item_name", "d.item_no");

        /// <summary>单据（带单据的客户）</summary>
        public static readonly WsmDim Sheet = new WsmDim("sheet_no", "m.sheet_no, MAX(m.trans_no) AS trans_no, MAX(CONVERT(varchar(10), m.oper_date, 120)) AS oper_date,"
            + " MAX(ISNULL(m.supcust_no, '')) AS supcust_no, MAX(ISNULL(s.sup_name, '')) AS sup_name", "m.sheet_no");

        /// <summary>订货单（带有效期与客户）</summary>
        public static readonly WsmDim OrderSheet = new WsmDim("sheet_no", "m.sheet_no, MAX(CONVERT(varchar(10), m.oper_date, 120)) AS oper_date,"
            + " MAX(CONVERT(varchar(10), m.valid_date, 120)) AS valid_date, MAX(ISNULL(m.supcust_no, '')) AS supcust_no, MAX(ISNULL(s.sup_name, '')) AS sup_name", "m.sheet_no");

        /// <summary>客户</summary>
        public static readonly WsmDim Cust = new WsmDim("supcust_no", "ISNULL(m.supcust_no, '') AS supcust_no, MAX(ISNULL(s.sup_name, '')) AS sup_name", "ISNULL(m.supcust_no, '')");

        /// <summary>客户区域（t_bd_supcust_info.supcust_clsno）</summary>
        public static readonly WsmDim CustArea = new WsmDim("supcust_clsno", "ISNULL(s.supcust_clsno, '') AS supcust_clsno, MAX(ISNULL(a.supcust_clsname, '')) AS supcust_clsname",
            "ISNULL(s.supcust_clsno, '')", " LEFT JOIN t_bd_supcust_cls a ON a.supcust_clsno = s.supcust_clsno AND a.supcust_flag = 'C'");

        /// <summary>制单操作员</summary>
        public static readonly WsmDim Oper = new WsmDim("oper_id", "ISNULL(m.oper_id, '') AS oper_id, MAX(ISNULL(o.oper_name, '')) AS oper_name",
            "ISNULL(m.oper_id, '')", " LEFT JOIN t_sys_operator o ON o.oper_id = m.oper_id");

        /// <summary>业务员</summary>
        public static readonly WsmDim SaleMan = new WsmDim("sale_man", "ISNULL(m.sale_man, '') AS sale_man, MAX(ISNULL(sm.sale_name, '')) AS sale_name",
            "ISNULL(m.sale_man, '')", " LEFT JOIN t_rm_saleman sm ON sm.sale_id = m.sale_man");
    }

    /// <summary>
    /// 批发报表的数量金额列。单据在 t_pm_sheet_master m / t_pm_sheet_detail d：trans_no SO 批发销售（出库）、RI 批发退货（入库，数量金额记负）、
    /// SS 批发订货单（订货会）；明细的 real_qnty 为出库（退货、订货单为已出货）数量，sub_amt 为金额，cost_price 为成本价。
    /// </summary>
    public static class WsmColumns
    {
        /// <summary>
        /// Signs each detail line: RI counts -1 and every other type counts +1. For example, an SO
        /// line of 10 units for 100 and an RI line of 2 units for 20 give real_qnty 8 and real_amt
        /// 80, while Flow's so_qnty and ri_qnty stay 10 and 2.
        /// </summary>
        private const string Sign = "CASE WHEN m.trans_no = 'RI' THEN -1 ELSE 1 END";

        /// <summary>毛利：数量、金额、成本、毛利（退货为负）</summary>
        public const string Profit = "SUM(" + Sign + " * d.real_qnty) AS sale_qnty, SUM(" + Sign + " * d.sub_amt) AS sale_amt,"
            + " SUM(" + Sign + " * d.real_qnty * ISNULL(d.cost_price, 0)) AS cost_amt,"
            + " SUM(" + Sign + " * (d.sub_amt - d.real_qnty * ISNULL(d.cost_price, 0))) AS profit_amt";

        /// <summary>毛利汇总分析：批发、退货、实际金额，成本与毛利</summary>
        public const string Analyze = "SUM(CASE WHEN m.trans_no = 'SO' THEN d.sub_amt ELSE 0 END) AS so_amt,"
            + " SUM(CASE WHEN m.trans_no = 'RI' THEN d.sub_amt ELSE 0 END) AS ri_amt, SUM(" + Sign + " * d.sub_amt) AS real_amt,"
            + " SUM(" + Sign + " * d.real_qnty * ISNULL(d.cost_price, 0)) AS cost_amt,"
            + " SUM(" + Sign + " * (d.sub_amt - d.real_qnty * ISNULL(d.cost_price, 0))) AS profit_amt";

        /// <summary>批发、退货与实际的数量金额</summary>
        public const string Flow = "SUM(CASE WHEN m.trans_no = 'SO' THEN d.real_qnty ELSE 0 END) AS so_qnty,"
            + " SUM(CASE WHEN m.trans_no = 'SO' THEN d.sub_amt ELSE 0 END) AS so_amt,"
            + " SUM(CASE WHEN m.trans_no = 'RI' THEN d.real_qnty ELSE 0 END) AS ri_qnty,"
            + " SUM(CASE WHEN m.trans_no = 'RI' THEN d.sub_amt ELSE 0 END) AS ri_amt,"
            + " SUM(" + Sign + " * d.real_qnty) AS real_qnty, SUM(" + Sign + " * d.sub_amt) AS real_amt";

        /// <summary>销售提成：实际数量金额与提成（金额×商品提成比例%）</summary>
        public const string Commission = "SUM(" + Sign + " * d.real_qnty) AS real_qnty, SUM(" + Sign + " * d.sub_amt) AS real_amt,"
            + " SUM(" + Sign + " * d.sub_amt * ISNULL(i.commission_rate, 0) / 100) AS commission_amt";

        /// <summary>批发单据查询：分店、业务员、出货状态（delivery_status，没有时为0）与单据金额</summary>
        public const string Sheet = "MAX(m.branch_no) AS branch_no, MAX(ISNULL(b.branch_name, '')) AS branch_name, MAX(ISNULL(m.sale_man, '')) AS sale_man,"
            + " MAX(ISNULL(m.delivery_status, '0')) AS delivery_status, SUM(" + Sign + " * d.sub_amt) AS sheet_amt";

        /// <summary>订货单：订货、已出货、未出货的数量金额</summary>
        public const string Order = "SUM(d.order_qnty) AS order_qnty, SUM(d.order_qnty * d.item_price) AS order_amt, SUM(ISNULL(d.real_qnty, 0)) AS real_qnty,"
            + " SUM(d.order_qnty - ISNULL(d.real_qnty, 0)) AS left_qnty, SUM((d.order_qnty - ISNULL(d.real_qnty, 0)) * d.item_price) AS left_amt";
    }

    /// <summary>
    /// 批发报表的共同部分：已审核（approve_flag 1）的批发单据明细，按维度合计。
    /// 条件：start_date、end_date（单据日期，含当天）、branch_no（ALL或空为全部）、supcust_no（客户）、item_clsno（含下级类别）、item_brand、
    /// item_no、sale_man（业务员）、oper_id（操作员）、sheet_no；范围按单据的分店限定；汇总时间有值时只取那以前的单据。
    /// 多个维度时另有 group_key（各维度值以|相连），作默认排序。
    /// </summary>
    /// <typeparam name="T">报表行实体类</typeparam>
    public abstract class RptWholesaleAppService<T> : BaseReportAppService<T> where T : class, new()
    {
        /// <summary>批发销售与退货</summary>
        protected const string SaleSheets = " AND m.trans_no IN ('SO', 'RI')";

        /// <summary>批发订货单</summary>
        protected const string OrderSheets = " AND m.trans_no = 'SS'";

        /// <summary>
        /// This fragment is placed after the dimension columns in SELECT, so it must hold only
        /// aggregates or window expressions valid over the grouped rows.
        /// </summary>
        private readonly string _columns;
        /// <summary>
        /// Must hold at least one dimension, because DefaultSortField reads _dims[0] and the SELECT
        /// and GROUP BY lists come only from here. The order sets column order, GROUP BY order and
        /// how group_key is joined.
        /// </summary>
        private readonly WsmDim[] _dims;

        /// <param name="columns">数量金额列（WsmColumns）</param>
        /// <param name="dims">汇总维度，单维度时以它的编号列为默认排序</param>
        protected RptWholesaleAppService(string columns, params WsmDim[] dims)
        {
            _columns = columns;
            _dims = dims;
        }

        /// <summary>
        /// 单据类型的条件，默认为批发销售与退货
        /// </summary>
        protected virtual string TransWhere { get { return SaleSheets; } }

        /// <summary>
        /// 另外的条件（以 AND 开头）
        /// </summary>
        protected virtual string StateWhere(List<SqlParameter> parameters)
        {
            // The default adds nothing. An override may add SqlParameter objects to the shared
            // list and must return text starting with " AND". It runs while the SQL is built, so
            // its parameters land in the same list the query runs with.
            return string.Empty;
        }

        protected override string DefaultSortField
        {
            // With Cust alone, rows sort by supcust_no. With Cust and Item, they sort by the
            // group_key text.
            get { return _dims.Length > 1 ? "group_key" : _dims[0].Key; }
        }

        /// <summary>
        /// Nothing else emits the WHERE keyword, so the text from DateBranchWhere must begin the
        /// clause. The reportTime, branch and area scope are all handed to that helper.
        /// </summary>
        protected override string CreateReportSql(Dictionary<string, JToken> dicParams, string operId, string branchNo, string tradeType,
            bool isAreaLogin, string areaNo, DateTime? reportTime, List<SqlParameter> parameters)
        {
            // Every part of the key is a GROUP BY expression, so MAX only returns the group's
            // single value. For example, Cust and Brand give MAX(ISNULL(m.supcust_no, '') + '|' +
            // ISNULL(i.item_brand, '')), such as C01|B02. A single dimension adds no column.
            string groupKey = _dims.Length > 1 ? ", MAX(" + string.Join(" + '|' + ", _dims.Select(d => d.GroupBy)) + ") AS group_key" : string.Empty;
            // Approval and TransWhere restrict the sheet types before StateWhere and the equality
            // filters apply. Each EqualWhere call maps one request key to one column, and
            // i.item_brand can be used because t_bd_item_info is always joined.
            string where = DateBranchWhere("m", dicParams, branchNo, tradeType, isAreaLogin, areaNo, reportTime, parameters)
                + " AND m.approve_flag = '1'" + TransWhere + StateWhere(parameters)
                + EqualWhere("m.supcust_no", "supcust_no", dicParams, parameters) + EqualWhere("i.item_brand", "item_brand", dicParams, parameters)
                + EqualWhere("d.item_no", "item_no", dicParams, parameters) + EqualWhere("m.sale_man", "sale_man", dicParams, parameters)
                + EqualWhere("m.oper_id", "oper_id", dicParams, parameters) + EqualWhere("m.sheet_no", "sheet_no", dicParams, parameters);
            // The class filter is a prefix match: 01 becomes 01% and matches 01, 0102 and deeper
            // codes, so subclasses are included. A null or empty value skips the filter.
            string cls = ParamStr(dicParams, "item_clsno");
            if (!string.IsNullOrEmpty(cls))
            {
                where += " AND i.item_clsno LIKE @item_clsno";
                parameters.Add(new SqlParameter("@item_clsno", cls + "%"));
            }
            // The item, branch and customer tables are joined for every report because dimension
            // columns and joins refer to i, b and s. Dimension joins therefore come after them,
            // and GROUP BY lists the same expressions in the same order as SELECT.
            return "SELECT " + string.Join(", ", _dims.Select(d => d.Select)) + ", " + _columns + groupKey
                + " FROM t_pm_sheet_master m INNER JOIN t_pm_sheet_detail d ON d.sheet_no = m.sheet_no"
                + " LEFT JOIN t_bd_item_info i ON i.item_no = d.item_no LEFT JOIN t_bd_branch_info b ON b.branch_no = m.branch_no"
                + " LEFT JOIN t_bd_supcust_info s ON s.supcust_no = m.supcust_no" + string.Concat(_dims.Select(d => d.Join))
                + where + " GROUP BY " + string.Join(", ", _dims.Select(d => d.GroupBy));
        }
    }
}
