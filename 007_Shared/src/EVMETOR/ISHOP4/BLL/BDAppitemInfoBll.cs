namespace EVMETOR.ISHOP4.BLL
{
    /// <summary>
    /// 新品申请（t_bd_appitem_info）
    /// </summary>
    public partial class BDAppitemInfoBll
    {
    }
}
