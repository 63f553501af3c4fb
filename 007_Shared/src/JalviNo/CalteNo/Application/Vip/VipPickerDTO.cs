namespace JalviNo.CalteNo.Application.Vip
{
    /// <summary>
    /// 计次套餐
    /// </summary>
    public class JiCiPackageMasterDTO
    {
        /// <summary>套餐编号</summary>
        public string id { get; set; }
        /// <summary>套餐名称</summary>
        public string name { get; set; }
        /// <summary>售价</summary>
        public decimal? sale_price { get; set; }
    }

    /// <summary>
    /// 会员卡类型
    /// </summary>
    public class CardTypeDTO
    {
        /// <summary>卡类型编号</summary>
        public string id { get; set; }
        /// <summary>卡类型名称</summary>
        public string name { get; set; }
        /// <summary>上级（卡类型所属分店类别）</summary>
        public string pid { get; set; }
    }
}
