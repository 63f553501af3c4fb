namespace EVMETOR.ISHOP4.BLL
{
    /// <summary>
    /// 用户（本系统的使用单位）资料；ChangeFiles、Signature页面只持有一个实例，成员随调用的页面加入
    /// </summary>
    public partial class SYSCustomerBll
    {
    }
}
