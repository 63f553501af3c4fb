namespace JalviNo.CalteNo.Application.Core
{
    /// <summary>
    /// 分店（选择框）
    /// </summary>
    public class BranchDTO
    {
        /// <summary>分店编号</summary>
        public string id { get; set; }
        /// <summary>分店名称</summary>
        public string name { get; set; }
    }

    /// <summary>
    /// 商品类别（选择框、类别树）
    /// </summary>
    public class ItemClassDTO
    {
        /// <summary>类别编号</summary>
        public string id { get; set; }
        /// <summary>类别名称</summary>
        public string name { get; set; }
    }

    /// <summary>
    /// 品牌（选择框）
    /// </summary>
    public class ItemBrandDTO
    {
        /// <summary>品牌编号</summary>
        public string id { get; set; }
        /// <summary>品牌名称</summary>
        public string name { get; set; }
    }
}
