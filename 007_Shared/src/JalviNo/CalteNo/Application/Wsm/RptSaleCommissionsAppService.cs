/*
 * Declares the salesman commission reports, each passing the Commission measure and dimensions led
 * by SaleMan to RptWholesaleAppService. Commission is the signed amount times the item's
 * commission_rate divided by 100. For example, an SO line of 200 at rate 5 yields 10, and an RI
 * line of 200 yields -10. Items without a rate count 0.
 */
namespace JalviNo.CalteNo.Application.Wsm
{
    // 销售提成：单据业务员（sale_man）的实际销售金额与提成（商品的提成比例 commission_rate，%）。

    /// <summary>
    /// 销售提成表（业务员汇总）
    /// </summary>
    public class RptSaleCommissionsSummaryAppService : RptWholesaleAppService<RptSaleCommissionsSummaryDTO>
    {
        public RptSaleCommissionsSummaryAppService() : base(WsmColumns.Commission, WsmDim.SaleMan)
        {
        }
    }

    /// <summary>
    /// 销售提成表-明细（每个业务员每张单据每个商品一行）
    /// </summary>
    public class RptSaleCommissionsDetailAppService : RptWholesaleAppService<RptSaleCommissionsDetailDTO>
    {
        /// <summary>
        /// With three dimensions, group_key reads salesman|sheet|item and rows sort by it.
        /// </summary>
        public RptSaleCommissionsDetailAppService() : base(WsmColumns.Commission, WsmDim.SaleMan, WsmDim.Sheet, WsmDim.Item)
        {
        }
    }

    /// <summary>
    /// 销售提成表-类别汇总
    /// </summary>
    public class RptSaleCommissionsClsAppService : RptWholesaleAppService<RptSaleCommissionsClsDTO>
    {
        public RptSaleCommissionsClsAppService() : base(WsmColumns.Commission, WsmDim.SaleMan, WsmDim.Cls)
        {
        }
    }

    /// <summary>
    /// 销售提成表-品牌汇总
    /// </summary>
    public class RptSaleCommissionsBrandAppService : RptWholesaleAppService<RptSaleCommissionsBrandDTO>
    {
        public RptSaleCommissionsBrandAppService() : base(WsmColumns.Commission, WsmDim.SaleMan, WsmDim.Brand)
        {
        }
    }

    /// <summary>
    /// 销售提成表-商品汇总
    /// </summary>
    public class RptSaleCommissionsItemAppService : RptWholesaleAppService<RptSaleCommissionsItemDTO>
    {
        public RptSaleCommissionsItemAppService() : base(WsmColumns.Commission, WsmDim.SaleMan, WsmDim.Item)
        {
        }
    }
}
