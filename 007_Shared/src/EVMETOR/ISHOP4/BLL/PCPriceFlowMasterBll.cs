namespace EVMETOR.ISHOP4.BLL
{
    /// <summary>
    /// 调价单
    /// </summary>
    public partial class PCPriceFlowMasterBll
    {
    }
}
