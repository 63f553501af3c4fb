namespace JalviNo.CalteNo.Entity
{
    /// <summary>
    /// 单据明细导入、校验的错误行（导出为Excel）
    /// </summary>
    public class DetailError
    {
        /// <summary>行号</summary>
        public string row_no { get; set; }
        /// <summary>货号</summary>
        public string item_no { get; set; }
        /// <summary>品名</summary>
        public string item_name { get; set; }
        /// <summary>错误说明</summary>
        public string error_msg { get; set; }
    }
}
