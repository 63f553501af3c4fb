/*
 * Declares the customer sales reports. Each one passes the Flow measure and its grouping
 * dimensions to RptWholesaleAppService, which builds and runs the SQL over SO and RI sheets.
 * Reports with one dimension sort by that dimension's code, and the others sort by group_key.
 */
namespace JalviNo.CalteNo.Application.Wsm
{
    // 客户销售查询：各客户的批发与退货数量金额，按客户区域、商品类别、大类、品牌、商品、操作员。

    /// <summary>
    /// 客户销售查询-客户区域汇总
    /// </summary>
    public class RptCustSaleQueryAreaSummaryAppService : RptWholesaleAppService<RptCustSaleQueryAreaSummaryDTO>
    {
        /// <summary>
        /// The area name comes from a LEFT JOIN limited to classes flagged 'C'. A customer without
        /// an area groups under '', and an area not flagged 'C' keeps its code but gets an empty
        /// name.
        /// </summary>
        public RptCustSaleQueryAreaSummaryAppService() : base(WsmColumns.Flow, WsmDim.CustArea)
        {
        }
    }

    /// <summary>
    /// 客户销售查询-客户类别汇总
    /// </summary>
    public class RptCustSaleQueryCusClsAppService : RptWholesaleAppService<RptCustSaleQueryCusClsDTO>
    {
        public RptCustSaleQueryCusClsAppService() : base(WsmColumns.Flow, WsmDim.Cust, WsmDim.Cls)
        {
        }
    }

    /// <summary>
    /// 客户销售查询-客户大类汇总
    /// </summary>
    public class RptCustSaleQueryCusBigClsAppService : RptWholesaleAppService<RptCustSaleQueryCusClsDTO>
    {
        /// <summary>
        /// This report shares its row type with the class report, but here item_clsno holds the
        /// top-level class whose code prefixes the item's class. For example, an item in 0102 falls
        /// under 01.
        /// </summary>
        public RptCustSaleQueryCusBigClsAppService() : base(WsmColumns.Flow, WsmDim.Cust, WsmDim.BigCls)
        {
        }
    }

    /// <summary>
    /// 客户销售查询-客户品牌汇总
    /// </summary>
    public class RptCustSaleQueryCusBrandAppService : RptWholesaleAppService<RptCustSaleQueryCusBrandDTO>
    {
        public RptCustSaleQueryCusBrandAppService() : base(WsmColumns.Flow, WsmDim.Cust, WsmDim.Brand)
        {
        }
    }

    /// <summary>
    /// 客户销售查询-客户商品汇总
    /// </summary>
    public class RptCustSaleQueryCusItemAppService : RptWholesaleAppService<RptCustSaleQueryCusItemDTO>
    {
        public RptCustSaleQueryCusItemAppService() : base(WsmColumns.Flow, WsmDim.Cust, WsmDim.Item)
        {
        }
    }

    /// <summary>
    /// 客户销售查询-客户操作员汇总
    /// </summary>
    public class RptCustSaleQueryCusOperAppService : RptWholesaleAppService<RptCustSaleQueryCusOperDTO>
    {
        public RptCustSaleQueryCusOperAppService() : base(WsmColumns.Flow, WsmDim.Cust, WsmDim.Oper)
        {
        }
    }

    /// <summary>
    /// 客户销售查询-客户汇总
    /// </summary>
    public class RptCustSaleQueryCusSummaryAppService : RptWholesaleAppService<RptCustSaleQueryCusSummaryDTO>
    {
        public RptCustSaleQueryCusSummaryAppService() : base(WsmColumns.Flow, WsmDim.Cust)
        {
        }
    }

    /// <summary>
    /// 客户销售查询-明细（每张单据每个商品一行）
    /// </summary>
    public class RptCustSaleQueryDetailAppService : RptWholesaleAppService<RptCustSaleQueryDetailDTO>
    {
        /// <summary>
        /// Sheet comes first, so group_key reads like SO001|1001 and rows sort by it. The Sheet
        /// dimension also supplies trans_no, date and customer for each line.
        /// </summary>
        public RptCustSaleQueryDetailAppService() : base(WsmColumns.Flow, WsmDim.Sheet, WsmDim.Item)
        {
        }
    }
}
