/*
 * Two strings: a licence type code and its name.
 */
namespace EVMETOR.ISHOP4.MODEL
{
    /// <summary>
    /// 证照类型
    /// </summary>
    public class t_bd_licence_type
    {
        public string type_no { get; set; }
        public string type_name { get; set; }
    }
}
