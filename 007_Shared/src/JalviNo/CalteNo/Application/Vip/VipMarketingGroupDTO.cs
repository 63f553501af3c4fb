namespace JalviNo.CalteNo.Application.Vip
{
    /// <summary>
    /// 会员所在的营销分组（会员标签页显示）
    /// </summary>
    public class VipMarketingGroupDTO
    {
        /// <summary>分组编号</summary>
        public decimal flow_id { get; set; }
        /// <summary>分组名称</summary>
        public string group_name { get; set; }
        /// <summary>分组说明</summary>
        public string brief_desc { get; set; }
    }
}
