/*
 * Declares the wholesale item and class query reports, all using the Flow measure over SO and RI
 * sheets. They differ only in their dimensions, which RptWholesaleAppService turns into the SQL.
 * Reports using the Sheet dimension also return each sheet's type, date and customer.
 */
namespace JalviNo.CalteNo.Application.Wsm
{
    // 批发商品类别查询：批发与退货的数量金额，按单据、商品、类别、品牌。

    /// <summary>
    /// 批发商品类别查询-明细（每张单据每个商品一行）
    /// </summary>
    public class RptWholesaleItemClsQueryDetailAppService : RptWholesaleAppService<RptWholesaleItemClsQueryDetailDTO>
    {
        /// <summary>
        /// Sheet then Item, so group_key is sheet|item and each row is one item on one sheet.
        /// RptCustSaleQueryDetailDTO reuses this row type.
        /// </summary>
        public RptWholesaleItemClsQueryDetailAppService() : base(WsmColumns.Flow, WsmDim.Sheet, WsmDim.Item)
        {
        }
    }

    /// <summary>
    /// 批发商品类别查询-商品汇总
    /// </summary>
    public class RptWholesaleItemClsQueryItemSummaryAppService : RptWholesaleAppService<RptWholesaleItemClsQueryItemSummaryDTO>
    {
        public RptWholesaleItemClsQueryItemSummaryAppService() : base(WsmColumns.Flow, WsmDim.Item)
        {
        }
    }

    /// <summary>
    /// 批发商品类别查询-类别汇总
    /// </summary>
    public class RptWholesaleItemClsQueryClsSummaryAppService : RptWholesaleAppService<RptWholesaleItemClsQueryClsSummaryDTO>
    {
        public RptWholesaleItemClsQueryClsSummaryAppService() : base(WsmColumns.Flow, WsmDim.Cls)
        {
        }
    }

    /// <summary>
    /// 批发商品类别查询-品牌汇总
    /// </summary>
    public class RptWholesaleItemClsQueryBrandSummaryAppService : RptWholesaleAppService<RptWholesaleItemClsQueryBrandSummaryDTO>
    {
        public RptWholesaleItemClsQueryBrandSummaryAppService() : base(WsmColumns.Flow, WsmDim.Brand)
        {
        }
    }

    /// <summary>
    /// 批发商品类别查询-单据汇总
    /// </summary>
    public class RptWholesaleItemClsQuerySheetSummaryAppService : RptWholesaleAppService<RptWholesaleItemClsQuerySheetSummaryDTO>
    {
        /// <summary>
        /// With one dimension, rows sort by sheet_no and each row sums all items on a sheet.
        /// </summary>
        public RptWholesaleItemClsQuerySheetSummaryAppService() : base(WsmColumns.Flow, WsmDim.Sheet)
        {
        }
    }
}
