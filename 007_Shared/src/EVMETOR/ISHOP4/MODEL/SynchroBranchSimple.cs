/*
 * Two data holders for the online-store branch sync: one store entry sent out and the reply read
 * back. In WxdSimpleResult, code is a string, so the success values 1 and 2 are compared as text.
 */
namespace EVMETOR.ISHOP4.MODEL
{
    /// <summary>
    /// 网店门店同步（上架、下架）的一条门店
    /// </summary>
    public class SynchroBranchSimple
    {
        public string ShopId { get; set; }
        public string BranchNo { get; set; }
        public string BranchName { get; set; }
        /// <summary>true上架，false下架</summary>
        public bool IsOnStore { get; set; }
        public string BranchAddress { get; set; }
        public string DescInfo { get; set; }
        public string Tel { get; set; }
    }

    /// <summary>
    /// 网店接口的应答：code为1或2成功，否则message为原因
    /// </summary>
    public class WxdSimpleResult
    {
        public string code { get; set; }
        public string message { get; set; }
    }
}
