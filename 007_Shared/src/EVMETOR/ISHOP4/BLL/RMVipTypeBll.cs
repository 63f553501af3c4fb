namespace EVMETOR.ISHOP4.BLL
{
    public partial class RMVipTypeBll
    {
    }
}
