namespace EVMETOR.ISHOP4.BLL
{
    /// <summary>
    /// 报表打印（页面持有一个实例；打印成员随调用的页面加入）
    /// </summary>
    public class CommReport
    {
    }
}
