/*
 * Plain holder for one base-code row; all four fields are strings.
 */
namespace EVMETOR.ISHOP4.MODEL
{
    /// <summary>
    /// 基础代码（代码类别type_no下的编码、名称）
    /// </summary>
    public class t_bd_base_code
    {
        public string type_no { get; set; }
        public string code_id { get; set; }
        public string code_name { get; set; }
        public string memo { get; set; }
    }
}
