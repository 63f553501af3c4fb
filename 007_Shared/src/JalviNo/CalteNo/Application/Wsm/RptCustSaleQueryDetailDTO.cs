namespace JalviNo.CalteNo.Application.Wsm
{
    /// <summary>
    /// 客户销售查询-明细 的报表行（与批发商品类别查询明细同列）
    /// </summary>
    public class RptCustSaleQueryDetailDTO : RptWholesaleItemClsQueryDetailDTO
    {
    }
}
