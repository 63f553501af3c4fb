namespace EVMETOR.ISHOP4.BLL
{
    /// <summary>
    /// 储值金额设置（SaveCardSetting建立它，未调用其成员）
    /// </summary>
    public partial class RMVipAmtSetBll
    {
    }
}
