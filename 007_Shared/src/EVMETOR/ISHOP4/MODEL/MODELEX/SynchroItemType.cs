/*
 * Plain holder for one category pushed to the online store; the bool IsOnStore is false unless set
 * explicitly.
 */
namespace EVMETOR.ISHOP4.MODEL.MODELEX
{
    /// <summary>
    /// 推送到网店的商品类别（上架、下架）
    /// </summary>
    public class SynchroItemType
    {
        public string type_no { get; set; }
        public string type_name { get; set; }
        public string parentno { get; set; }
        public bool IsOnStore { get; set; }
    }
}
