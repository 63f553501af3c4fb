namespace EVMETOR.ISHOP4.MODEL.Prc
{
    /// <summary>
    /// 会员某种券的已使用与剩余数量
    /// </summary>
    public class GiftCertStatisticsInfo
    {
        /// <summary>券编号</summary>
        public string cert_code { get; set; }
        /// <summary>已使用张数</summary>
        public int used_num { get; set; }
        /// <summary>未使用张数</summary>
        public int remain_num { get; set; }
    }
}
